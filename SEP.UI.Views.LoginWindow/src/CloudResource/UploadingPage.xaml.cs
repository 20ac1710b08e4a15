/*
 * Form page that gathers upload settings into one UploadingInfo and hands it to the view model
 * serving as its DataContext. Those settings are file names, type, range and teaching-progress
 * chapter. Hosts fill the page through write-only properties: the file list, the display name and
 * three combo-box sources of KeyValuePair items. Picking a teaching-progress item sets the chapter
 * at once, either from the cloud service's item list or from the view model's custom chapter. The
 * upload button refuses to go on without a chapter, then builds the file-to-name map and type and
 * range codes and raises RaiseBeginUploading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SEP.Business.Models;
using Sytazo.SEP.CloudResource;
using Sytazo.SEP.Foundation.CloudResource;
using Sytazo.Windows;
using Sytazo.IO;

namespace SEP.UI.Views_.LoginWindow.CloudResource
{
    /// <summary>
    /// Interaction logic for UploadingPage.xaml
    /// </summary>
    public partial class UploadingPage : Page
    {
         #region 属性
        /// <summary>
        /// Cast on every read, so a DataContext of another type throws InvalidCastException here.
        /// </summary>
        private UploadingWindowViewModel ViewModel
        {
            get { return (UploadingWindowViewModel)DataContext; }
        }
        #endregion

        #region 字段
        /// <summary>
        /// Filled in across the page's lifetime: Chapter on each teaching-progress selection, the
        /// rest on each upload click; the same instance is passed every time.
        /// </summary>
        private readonly UploadingInfo _uploadingInfo;
        private IList<string> _fileList;
        #endregion

        #region 方法

        #region 构造函数
        public UploadingPage()
        {
            InitializeComponent();

            _uploadingInfo = new UploadingInfo();

            // The sources are KeyValuePair<string, int> lists, so each box shows Key and its
            // SelectedValue is the int Value.
            foreach (var comboBox in new[] { TypeComboBox, RangeComboBox, TeachingProgressComboBox })
            {
                comboBox.DisplayMemberPath = "Key";
                comboBox.SelectedValuePath = "Value";
            }

            TeachingProgressComboBox.SelectionChanged += (sender, e) =>
            {
                if (TeachingProgressComboBox.SelectedValue != null)
                {
                    // The selected value is the int Value of the chosen pair, read back through
                    // its string form.
                    var selectedValue = int.Parse(TeachingProgressComboBox.SelectedValue.ToString());
                    // A non-negative value indexes the service's TeachingProcessItems, a negative
                    // one selects the custom chapter; e.g. 2 takes the third item's chapter, -1
                    // takes ViewModel.CustomChapter.
                    if (selectedValue >=0)
                    {
                        TeachingProcessItem teachingProcessItem =
                        CloudServiceManager.CloudResourceService.TeachingProcessItems[selectedValue];
                        _uploadingInfo.Chapter = ((KeyValuePairInfo)teachingProcessItem.Chapter).Value;
                    }
                    else
                    {
                        _uploadingInfo.Chapter = ViewModel.CustomChapter;
                    }
                }
            };
        }
        #endregion

        #region 点击事件
        /// <summary>
        /// 点击开始上传
        /// </summary>
        private void BtnUploading_OnClick(object sender, RoutedEventArgs e)
        {

            //教学进度是必选的值
            if (string.IsNullOrEmpty(_uploadingInfo.Chapter))
            {
                MessageBox.Show(Lang.Get("Lang.CloudResource.EmptyTeachingProgress"));   
                return;
            }
            //收集上传信息
            _uploadingInfo.FileDictionary = new Dictionary<string, string>();
            // One file uses the name typed in the text box; several files each take their name
            // without extension, e.g. C:\docs\lesson.pptx becomes lesson.
            if (_fileList.Count == 1)
            {
                _uploadingInfo.FileDictionary.Add(_fileList.FirstOrDefault(), FilenameTextBox.Text);
            }
            else
            {
                // The filter skips paths already in the map, so a repeated path is kept once
                // instead of making Add throw.
                foreach (string file in _fileList.Where(file => !_uploadingInfo.FileDictionary.ContainsKey(file)))
                {
                    _uploadingInfo.FileDictionary.Add(file, System.IO.Path.GetFileNameWithoutExtension(file));
                }
            }

            // An empty selection yields -1 rather than a null code.
            Func<Object, int> convertValue = value => value == null ? -1 : ((int)value);
            _uploadingInfo.TypeCode = convertValue(TypeComboBox.SelectedValue);
            _uploadingInfo.RangeCode = convertValue(RangeComboBox.SelectedValue);

            ViewModel.RaiseBeginUploading(_uploadingInfo);
        }
        /// <summary>
        /// 点击自定义上传路径
        /// </summary>
        private void BtnCustom_OnClick(object sender, RoutedEventArgs e)
        {
            if (TeachingProgressComboBox.SelectedValue != null)
            {
                // Here the selected index, not the value, picks the item; an index at or past the
                // item count falls back to the custom chapter.
                var selectIndex = TeachingProgressComboBox.SelectedIndex;
                try
                {
                    if (selectIndex < CloudServiceManager.CloudResourceService.TeachingProcessItems.Count)
                    {
                        ViewModel.CurrentChapter = ((KeyValuePairInfo)CloudServiceManager.CloudResourceService.TeachingProcessItems[selectIndex].Chapter).Value;
                    }
                    else
                    {
                        ViewModel.CurrentChapter = ViewModel.CustomChapter;
                    }
                }
                catch (Exception)
                {
                    // Any failure while reading the item leaves the current chapter empty instead
                    // of propagating.
                    ViewModel.CurrentChapter = string.Empty;
                }
            }

            // NavigationService is null when the page is not hosted in a navigation container, and
            // then no navigation happens.
            if (NavigationService != null)
            {
                NavigationService.Navigate(new CustomUploadPathPage());
            }
        }
        #endregion

        #region 事件

        /// <summary>
        ///	文件名为空时禁用上传按钮
        /// </summary>
        private void FilenameTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only names disable the button just as empty ones do.
            if (string.IsNullOrWhiteSpace(FilenameTextBox.Text))
            {
                BtnUploading.IsEnabled = false;
            }
            else 
            {
                BtnUploading.IsEnabled = true;
            }
        }

        #endregion

        #region 生成属性
        public IList<string> Filelist
        {
            set { _fileList = value; }
        }

        public string DisplayName
        {
            set { FilenameTextBox.Text = value; }
        }

        public IList<KeyValuePair<string, int>> TypeSource
        {
            set
            {
                TypeComboBox.ItemsSource = value;
                if (value != null && value.Count > 0)
                {
                    // Preselecting the first entry keeps the type code from being -1 unless the
                    // list is empty.
                    TypeComboBox.SelectedIndex = 0;
                }
            }
        }

        public IList<KeyValuePair<string, int>> RangeSource
        {
            set
            {
                RangeComboBox.ItemsSource = value;
                if (value != null && value.Count > 0)
                {
                    RangeComboBox.SelectedIndex = 0;
                }
            }
        }

        public IList<KeyValuePair<string, int>> TeachingProgressSource
        {
            set
            {
                TeachingProgressComboBox.ItemsSource = value;
                if (value != null && value.Count > 0)
                {
                    // Preselects the last entry, which fires SelectionChanged and so sets the
                    // chapter right away.
                    TeachingProgressComboBox.SelectedIndex = value.Count - 1;
                }
            }
        }
        #endregion

        #endregion
    }
}
