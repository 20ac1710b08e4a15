/*
 * Hosts the upload options dialog. The constructor creates an UploadingWindowViewModel, loads
 * cloud resource metadata into key/value lists and shows an UploadingPage in a frame. Each
 * navigation of the frame hands the window's DataContext to the page, fills the page from the
 * window's state and sets the title for the upload options page or the custom upload path page.
 * Both pages share the view model, which carries the current chapter, a custom chapter name and an
 * IsChanged flag across navigations. Raising the view model's BeginUploading closes the window,
 * and BeginUploadingEventArgs carries the upload information to handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Sytazo.Pipe.Http;
using Sytazo.SEP.CloudResource;
using Sytazo.SEP.Foundation.CloudResource;
using Sytazo.Windows;
using SEP.UI.Views_.LoginWindow.CloudResource;
using Binding = System.Windows.Data.Binding;
using MessageBox = System.Windows.MessageBox;
using Page = System.Windows.Controls.Page;

namespace SEP.UI.Views_.LoginWindow
{
    /// <summary>
    /// Interaction logic for UploadingWindow.xaml
    /// </summary>
    public partial class UploadingWindow
    {
        /// <summary>
        /// Set only through Filelist. It must be assigned before the first navigation completes,
        /// because Frame_OnNavigated reads its Count.
        /// </summary>
        private IList<string> _fileList;
        private readonly string _thumbImageSource;
        /// <summary>
        /// True until the first UploadingPage navigation has copied its one-time values. Later
        /// returns to that page skip them.
        /// </summary>
        private bool _firstTime;

        /// <summary>
        /// 用于设定上传文件名
        /// </summary>
        public IList<string> Filelist
        {
            set
            {
                this._fileList = value;
            }
        }

        public string DisplayName { get; set; }
        /// <summary>
        /// TypeSource and RangeSource are never filled here. Callers set them, and they are passed
        /// to UploadingPage unchanged.
        /// </summary>
        public IList<KeyValuePair<string, int>> TypeSource { get; set; }
        public IList<KeyValuePair<string, int>> RangeSource { get; set; }
        public IList<KeyValuePair<string, int>> TeachingProgressSource { get; set; }
        public IList<KeyValuePair<string, string>> StageSource { get; set; }
        public IList<KeyValuePair<string, string>> GradeSource { get; set; }
        public IList<KeyValuePair<string, string>> SubjectSource { get; set; }
        public IList<KeyValuePair<string, string>> VersionSource { get; set; }
        public UploadingWindowViewModel ViewModel
        {
            get
            {
                return (UploadingWindowViewModel)this.DataContext;
            }
        }
        public UploadingWindow(string thumbImageSource)
        {
            InitializeComponent();
            this.DataContext = new UploadingWindowViewModel();
            // If metadata fails to load, a message box is shown and every metadata-based source
            // list stays null.
            this.InitData();
            this._thumbImageSource = thumbImageSource;
            this._firstTime = true;
            // Setting the frame content starts a navigation, whose Navigated event runs
            // Frame_OnNavigated.
            this.Frame.Content = new UploadingPage();

        }

        /// <summary>
        /// 设置对话框所属窗口。
        /// </summary>
        /// <param name="window">窗口。</param>
        public void SetOwner(Window window)
        {
            this.Owner = window;
        }

        /// <summary>
        /// Loads metadata once, then copies stages, grades, subjects and versions as name/value
        /// pairs in service order.
        /// </summary>
        private void InitData()
        {
            var request = new GetMetadataRequest();
            var ret = CloudServiceManager.CloudResourceService.LoadMetadata(request);
            if (!ret.Succeed)
            {
                MessageBox.Show(Lang.Get("Lang.CloudResource.LoadMetadataFailedError"));
                return;
            }
            this.StageSource =
                CloudServiceManager.CloudResourceService.ResourceStages.Select(
                    item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();
            this.GradeSource =
                CloudServiceManager.CloudResourceService.ResourceGrades.Select(
                    item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();
            this.SubjectSource =
                CloudServiceManager.CloudResourceService.ResourceSubjects.Select(
                    item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();
            this.VersionSource =
                CloudServiceManager.CloudResourceService.ResourceVersions.Select(
                    item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();
            // Each entry's key is its ToString text and its value is its zero-based index, so
            // three items give 0, 1 and 2. Negative values stay free for the custom chapter added
            // during navigation.
            this.TeachingProgressSource =
                CloudServiceManager.CloudResourceService.TeachingProcessItems
                .Select((item, idx) => new KeyValuePair<string, int>(item.ToString(), idx)).ToList();
        }

        private void Frame_OnNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var userControl = this.Frame.Content as Page;
            if (userControl == null)
            {
                return;
            }
            // Both pages bind to the same view model, so choices made on one are visible after
            // navigating to the other.
            userControl.DataContext = this.DataContext;
            // 处理标题
            if (userControl is UploadingPage)
            {
                this.Title = Lang.Get("Lang.CloudResource.UploadOptionHeader");

                var uploadingPage = (userControl) as UploadingPage;
                if (this._firstTime)
                {
                    // The thumbnail string is parsed as a Uri and its LocalPath is checked. The
                    // preview stays empty when that file does not exist.
                    var imageUri = new Uri(this._thumbImageSource);
                    if (File.Exists(imageUri.LocalPath))
                    {
                        uploadingPage.PreviewImage.Source = new System.Windows.Media.Imaging.BitmapImage(imageUri);
                    }
                    uploadingPage.DisplayName = this.DisplayName;
                    uploadingPage.Filelist = this._fileList;
                    // The file name box is editable only when exactly one file is being uploaded.
                    uploadingPage.FilenameTextBox.IsEnabled = this._fileList.Count == 1;
                    uploadingPage.TypeSource = this.TypeSource;
                    uploadingPage.RangeSource = this.RangeSource;
                    uploadingPage.TeachingProgressSource = this.TeachingProgressSource;

                    // The raw teaching process items are handed to the view model once, on the
                    // first visit.
                    ViewModel.TeachingProcessItems = CloudServiceManager.CloudResourceService.TeachingProcessItems;
                    this._firstTime = false;
                }
                // 在后面增加其它资源
                if (ViewModel.IsChanged)
                {
                    // At most one custom chapter is kept. Any earlier entry with a negative value
                    // is removed before the new one is added. First throws when none exists, and
                    // that case is ignored. With no metadata loaded the list starts empty.
                    if (this.TeachingProgressSource == null)
                    {
                        this.TeachingProgressSource = new List<KeyValuePair<string, int>>();
                    }
                    try
                    {
                        var customKvp =
                            this.TeachingProgressSource.First(i => i.Value < 0);
                        this.TeachingProgressSource.Remove(customKvp);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    // The custom entry always gets -1, which is the negative value the next pass
                    // looks for and replaces.
                    this.TeachingProgressSource.Add(new KeyValuePair<string, int>(ViewModel.CustomChapterName, -1));
                    // Clearing the flag stops later returns to this page from re-adding the entry
                    // until IsChanged is set true again.
                    ViewModel.IsChanged = false;
                    // Assigning null first gives the page a different value before the same list
                    // instance is assigned again, so it does not receive an unchanged reference.
                    uploadingPage.TeachingProgressSource = null;
                    uploadingPage.TeachingProgressSource = this.TeachingProgressSource;
                }
            }
            else if (userControl is CustomUploadPathPage)
            {
                this.Title = Lang.Get("Lang.CloudResource.CustomizeHeader");

                var customUploadPathPage = (userControl) as CustomUploadPathPage;
                // The preview is set only when the thumbnail string itself names an existing file.
                if (File.Exists(this._thumbImageSource))
                {
                    customUploadPathPage.PreviewImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(_thumbImageSource));
                }
                customUploadPathPage.StageSource = this.StageSource;
                customUploadPathPage.GradeSource = this.GradeSource;
                customUploadPathPage.SubjectSource = this.SubjectSource;
                customUploadPathPage.VersionSource = this.VersionSource;
                // The page is told the chapter currently held in the view model.
                customUploadPathPage.UpdateChapter(this.ViewModel.CurrentChapter);
            }
            // Any later raise of BeginUploading closes this dialog.
            ViewModel.BeginUploading += (i, j) => this.Close();
        }

    }

    /// <summary>
    /// State shared by the window and both upload pages. IsChanged starts false and is reset by the
    /// window after it merges the custom chapter name.
    /// </summary>
    public class UploadingWindowViewModel
    {
        /// <summary>
        /// A public delegate field rather than an event, so RaiseBeginUploading invokes whatever
        /// delegate it currently holds.
        /// </summary>
        public EventHandler<BeginUploadingEventArgs> BeginUploading;

        public string CurrentChapter { get; set; }

        public string CustomChapter { get; set; }

        public string CustomChapterName { get; set; }

        public bool IsChanged { get; set; }

        public IList<TeachingProcessItem> TeachingProcessItems { get; set; }

        public UploadingWindowViewModel()
        {
            this.IsChanged = false;
        }

        /// <summary>
        /// 触发开始上传事件
        /// </summary>
        public void RaiseBeginUploading(Business.Models.UploadingInfo uploadingInfo)
        {
            // Copied into a local so the null check and the call use the same delegate, even if
            // the field changes in between.
            var handler = this.BeginUploading;
            if (handler != null)
            {
                handler(this, new BeginUploadingEventArgs(uploadingInfo));
            }
        }
    }

    /// <summary>
    /// 开始上传事件参数
    /// </summary>
    public class BeginUploadingEventArgs : EventArgs
    {
        /// <summary>
        /// 上传信息
        /// </summary>
        public Business.Models.UploadingInfo UploadingInfo { get; set; }

        /// <summary>
        /// 构造事件参数
        /// </summary>
        /// <param name="uploadingInfo">上传信息</param>
        public BeginUploadingEventArgs(Business.Models.UploadingInfo uploadingInfo)
        {
            this.UploadingInfo = uploadingInfo;
        }
    }
}
