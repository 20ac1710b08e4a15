/*
 * Lets the user pick a stage, grade, subject, textbook version and chapter from cascading combo
 * boxes, then hands the chosen chapter to the view model and returns to the previous page. A
 * change of stage, subject or version asks the cloud resource service to reload metadata and
 * refills the lists below that box. That change, like a grade change, then reloads the chapter
 * tree on a background task. The chapter list holds only the leaves of that tree, and
 * _chapterRequestId lets only the newest chapter reply through. The yes and no buttons record the
 * outcome on the DataContext view model and navigate back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Sytazo.SEP.CloudResource;
using Sytazo.SEP.Foundation.CloudResource;

namespace SEP.UI.Views_.LoginWindow.CloudResource
{
    /// <summary>
    /// 自定义上传路径页
    /// </summary>
    public partial class CustomUploadPathPage : Page
    {
        #region 数据

        /// <summary>
        /// 是否启用更新章节
        /// </summary>
        private readonly bool _enableUpdateChapter;

        /// <summary>
        /// The latest chapter request; an answer to an earlier one is dropped.
        /// </summary>
        private int _chapterRequestId;

        #endregion
        #region 属性

        /// <summary>
        /// A hard cast, so the DataContext must be an UploadingWindowViewModel by the time either
        /// button is clicked.
        /// </summary>
        private UploadingWindowViewModel ViewModel => (UploadingWindowViewModel)DataContext;

        /// <summary>
        /// Each write-only list setter swaps in the items and selects the first one when the list
        /// is non-empty. Selecting it raises SelectionChanged if the selection changed, so a refill
        /// of a hooked box can re-enter ComboBox_SelectionChanged. A null or empty list leaves
        /// nothing selected, which later reads as an empty string through ConvertToString.
        /// </summary>
        public IList<KeyValuePair<string, string>> StageSource
        {
            set
            {
                StageInfoComboBox.ItemsSource = value;
                if (value != null && value.Count > 0)
                {
                    StageInfoComboBox.SelectedIndex = 0;
                }
            }
        }

        public IList<KeyValuePair<string, string>> GradeSource
        {
            set
            {
                GradeInfoComboBox.ItemsSource = value;
                if (value != null && value.Count > 0)
                {
                    GradeInfoComboBox.SelectedIndex = 0;
                }
            }
        }

        public IList<KeyValuePair<string, string>> SubjectSource
        {
            set
            {
                SubjectInfoComboBox.ItemsSource = value;
                if (value != null && value.Count > 0)
                {
                    SubjectInfoComboBox.SelectedIndex = 0;
                }
            }
        }

        public IList<KeyValuePair<string, string>> VersionSource
        {
            set
            {
                VersionInfoComboBox.ItemsSource = value;
                if (value != null && value.Count > 0)
                {
                    VersionInfoComboBox.SelectedIndex = 0;
                }
            }
        }

        public IList<KeyValuePair<string, string>> ChapterSource
        {
            set
            {
                ChapterComboBox.ItemsSource = value;
                if (value != null && value.Count > 0)
                {
                    ChapterComboBox.SelectedIndex = 0;
                }
            }
        }

        #endregion

        public CustomUploadPathPage()
        {
            InitializeComponent();

            _enableUpdateChapter = false;

            // The handlers are attached while _enableUpdateChapter is still false, so a selection
            // change raised during construction makes no service call. The chapter box is not
            // hooked, so picking a chapter loads nothing.
            foreach (var comboBox in new[] {StageInfoComboBox, GradeInfoComboBox, SubjectInfoComboBox, VersionInfoComboBox})
            {
                comboBox.DisplayMemberPath = "Key";
                comboBox.SelectedValuePath = "Value";
                comboBox.SelectionChanged += ComboBox_SelectionChanged;
            }

            ChapterComboBox.DisplayMemberPath = "Key";
            ChapterComboBox.SelectedValuePath = "Value";

            _enableUpdateChapter = true;
        }

        #region 事件处理

        private void BtnYes_OnClick(object sender, RoutedEventArgs e)
        {
            // Without a selected chapter the page goes back with IsChanged left as it was.
            // CustomChapter gets the chapter's Value, the node Id, while the display name joins
            // the visible texts in version, stage, grade, subject, chapter order with no
            // separator.
            if (ChapterComboBox.SelectedValue != null)
            {
                ViewModel.IsChanged = true;
                ViewModel.CustomChapter = ConvertToString(ChapterComboBox.SelectedValue);
                ViewModel.CustomChapterName = VersionInfoComboBox.Text
                                              + StageInfoComboBox.Text
                                              + GradeInfoComboBox.Text
                                              + SubjectInfoComboBox.Text
                                              + ChapterComboBox.Text;
            }

            NavigationService?.GoBack();
        }

        private void BtnNo_OnClick(object sender, RoutedEventArgs e)
        {
            // Cancel marks the view model as unchanged before navigating back.
            ViewModel.IsChanged = false;
            NavigationService?.GoBack();
        }

        private void ComboBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (!_enableUpdateChapter)
            {
                return;
            }

            // The request carries the changed level plus the levels above it, in stage, subject,
            // version order. Grade does not feed metadata, so a grade change sets request to null
            // and only the chapters reload.
            GetMetadataRequest request = new GetMetadataRequest();
            if (StageInfoComboBox == sender)
            {
                request.Stage = ConvertToString(StageInfoComboBox.SelectedValue);
            }
            else if (SubjectInfoComboBox == sender)
            {
                request.Stage = ConvertToString(StageInfoComboBox.SelectedValue);
                request.Subject = ConvertToString(SubjectInfoComboBox.SelectedValue);
            }
            else if (VersionInfoComboBox == sender)
            {
                request.Stage = ConvertToString(StageInfoComboBox.SelectedValue);
                request.Subject = ConvertToString(SubjectInfoComboBox.SelectedValue);
                request.Version = ConvertToString(VersionInfoComboBox.SelectedValue);
            }
            else if (GradeInfoComboBox == sender)
            {
                request = null;
            }

            if (request != null)
            {
                // LoadMetadata runs synchronously on the UI thread. On success the new lists are
                // read from the service's ResourceSubjects, ResourceVersions and ResourceGrades,
                // not from the response. On failure no list changes and the chapters are not
                // reloaded.
                var response = CloudServiceManager.CloudResourceService.LoadMetadata(request);
                if (response.Succeed)
                {
                    // Only the lists below the changed box are refilled: stage refreshes subject,
                    // version and grade, subject refreshes version and grade, and version
                    // refreshes grade. Each refill may run that box's own handler first, so
                    // several chapter requests can be in flight at once.
                    if (StageInfoComboBox == sender)
                    {
                        SubjectSource =
                            CloudServiceManager.CloudResourceService.ResourceSubjects.Select(
                                item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();

                        VersionSource =
                            CloudServiceManager.CloudResourceService.ResourceVersions.Select(
                                item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();

                        GradeSource =
                            CloudServiceManager.CloudResourceService.ResourceGrades.Select(
                                item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();
                    }
                    else if (SubjectInfoComboBox == sender)
                    {
                        VersionSource =
                            CloudServiceManager.CloudResourceService.ResourceVersions.Select(
                                item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();

                        GradeSource =
                            CloudServiceManager.CloudResourceService.ResourceGrades.Select(
                                item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();
                    }
                    else if (VersionInfoComboBox == sender)
                    {
                        GradeSource =
                            CloudServiceManager.CloudResourceService.ResourceGrades.Select(
                                item => new KeyValuePair<string, string>(item.Name, item.Value)).ToList();
                    }

                    UpdateChapter();
                }
            }
            else
            {
                UpdateChapter();
            }
        }

        #endregion

        #region 扩展方法

        /// <summary>
        /// Reads all four selected values on the UI thread before the task starts, since WPF
        /// controls belong to that thread. The optional chapter is a node Id to reselect after the
        /// list is rebuilt; an empty string keeps the first item.
        /// </summary>
        public void UpdateChapter(string chapter = "")
        {
            GetResourceChapterRequest chapterRequest = new GetResourceChapterRequest(
                ConvertToString(StageInfoComboBox.SelectedValue),
                ConvertToString(GradeInfoComboBox.SelectedValue),
                ConvertToString(SubjectInfoComboBox.SelectedValue),
                ConvertToString(VersionInfoComboBox.SelectedValue));
            // Each call takes a new id, and a reply is applied only if no later call has been
            // made. For example, with requests 1 and 2 started in that order, reply 1 is dropped
            // whenever it is handled after request 2 was issued, even if it arrives before reply
            // 2.
            var requestId = ++_chapterRequestId;

            //获取章节信息
            Task.Factory.StartNew(() =>
            {
                var chapterResponse = CloudServiceManager.CloudResourceService.GetResourceChapter(chapterRequest);

                // A failed reply is ignored, which leaves the previous chapter list in place.
                if (chapterResponse.Succeed)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                                                          {
                                                              if (requestId != _chapterRequestId)
                                                              {
                                                                  return;
                                                              }
                                                              IList<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
                                                              GetLeaf(list, chapterResponse.Nodes);
                                                              ChapterSource = list;

                                                              if (!string.IsNullOrEmpty(chapter))
                                                              {
                                                                  // SelectedValue is matched against the Value path,
                                                                  // that is, the node Id.
                                                                  ChapterComboBox.SelectedValue = chapter;
                                                              }
                                                          }));
                }
            });
        }

        #endregion

        /// <summary>
        /// Turns a missing selection into an empty string, so requests and the stored chapter never
        /// hold null.
        /// </summary>
        private static string ConvertToString(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Flattens the chapter tree depth first. A node whose Children is null is a leaf and is
        /// added as (Name, Id) in tree order; any other node adds only its descendants. For A with
        /// children B and C, and C with child D, the result is B, D. A node with an empty, non-null
        /// Children list adds nothing.
        /// </summary>
        private static void GetLeaf(ICollection<KeyValuePair<string, string>> pairs,
                                    IEnumerable<ResourceChapterNode> nodes)
        {
            if (nodes == null)
            {
                return;
            }

            foreach (var node in nodes)
            {
                if (node.Children == null)
                {
                    pairs.Add(new KeyValuePair<string, string>(node.Name, node.Id));
                }
                else
                {
                    GetLeaf(pairs, node.Children);
                }
            }
        }
    }
}
