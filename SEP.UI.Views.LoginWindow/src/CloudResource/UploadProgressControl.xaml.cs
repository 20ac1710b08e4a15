/*
 * Queues upload tasks and runs them one at a time on a single background task, which the
 * singleton's constructor starts. Per-task progress and a completed/total count are mirrored into
 * the view model that serves as the control's DataContext. AddTask raises the total before it
 * enqueues. The consumer raises the completed count after each task's Start returns, and when the
 * two counts match it fires AllUploadCompleted and resets both to zero. Both count updates lock
 * the collection itself, and Stop ends adding so the consuming loop finishes once the queue
 * drains.
 */
using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using Sytazo.IO;
using Sytazo.Windows;
using SEP.Business.Models;
using Sytazo.Windows.Environments;
using CyriDex.Utils.MessageBox;

namespace SEP.UI.Views_.LoginWindow.CloudResource
{
    /// <summary>
    /// Interaction logic for UploadProgressControl.xaml
    /// </summary>
    public partial class UploadProgressControl : UserControl
    {
        #region 属性
        /// <summary>
        /// 是否已被显示
        /// </summary>
        public bool IsShow { get; set; }
        #endregion

        #region 字段
        /// <summary>
        /// Created lazily by Instance, where double-checked locking on Lock lets only one instance
        /// be built even when several threads read Instance at once.
        /// </summary>
        private static UploadProgressControl _instance;
        private static readonly Object Lock = new object();
        private readonly UploadProgressControlViewModel _viewModel;

        /// <summary>
        /// Shared by AddTask as producer and DoTask as the only consumer; it also serves as the
        /// lock object guarding the progress counts.
        /// </summary>
        private readonly BlockingCollection<UploadDownloadTask> _uploadTasks;

        /// <summary>
        /// Raised from the background consumer thread, not the UI thread, so handlers must marshal
        /// any UI work themselves.
        /// </summary>
        public EventHandler AllUploadCompleted;
        #endregion

        #region 方法

        #region UploadProgressWindow

        /// <summary>
        /// 单例
        /// </summary>
        public static UploadProgressControl Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new UploadProgressControl();
                        }
                    }
                }
                return _instance;
            }
        }
        private UploadProgressControl()
        {
            InitializeComponent();
            _uploadTasks = new BlockingCollection<UploadDownloadTask>();
            _viewModel = new UploadProgressControlViewModel();
            DataContext = _viewModel;
            IsShow = false;

            // The consumer starts before any task is queued and blocks in GetConsumingEnumerable
            // until AddTask supplies one.
            var t = new System.Threading.Tasks.Task(DoTask);
            t.Start();
        }

        #endregion

        #region DoTask
        /// <summary>
        /// 进行队列中的上传任务
        /// </summary>
        private void DoTask()
        {
            // Blocks while the queue is empty and ends only after Stop has called CompleteAdding
            // and the queue has drained.
            foreach (var task in _uploadTasks.GetConsumingEnumerable())
            {
                _viewModel.CurrentProgress = 0;
                _viewModel.TotalProgress = 0;
                // Attached before Start so progress reported from the very beginning of the task
                // reaches the view model.
                task.ProgressChanged += (sender, e) =>
                {
                    _viewModel.CurrentProgress = e.CurrentProgress;
                    _viewModel.TotalProgress = e.TotalProgress;
                };
                task.Start();
                // The counts change under a lock, so a task added meanwhile is not reset away.
                lock (_uploadTasks)
                {
                    // Example: with three tasks added the count goes 1, 2, 3; at 3 it equals the
                    // total, so the event fires once and both counts return to 0.
                    _viewModel.CurrentProgressCount++;
                    if (_viewModel.CurrentProgressCount == _viewModel.TotalProgressCount)
                    {
                        var eventHandler = AllUploadCompleted;
                        if (eventHandler != null) eventHandler(this, EventArgs.Empty);
                        ResetProgressControl();
                    }
                }
            }
        }
        #endregion

        #region Stop
        /// <summary>
        /// 停止添加上传任务
        /// </summary>
        public void Stop()
        {
            _uploadTasks.CompleteAdding();
        }
        #endregion

        #region AddTask
        /// <summary>
        /// 添加上传任务
        /// </summary>
        /// <param name="task"></param>
        public void AddTask(UploadDownloadTask task)
        {
            // Counting before the add means the consumer, which may pick the task up at once,
            // never compares against a total that leaves it out.
            lock (_uploadTasks) _viewModel.TotalProgressCount++;
            _uploadTasks.TryAdd(task);
        }
        #endregion 

        #region ResetProgressControl
        /// <summary>
        /// DoTask calls this after raising AllUploadCompleted while still holding the collection
        /// lock, so the next AddTask starts counting from zero.
        /// </summary>
        public void ResetProgressControl()
        {
            _viewModel.CurrentProgressCount = 0;
            _viewModel.TotalProgressCount = 0;
            IsShow = false;
        }
        #endregion

        #endregion
    }
}
