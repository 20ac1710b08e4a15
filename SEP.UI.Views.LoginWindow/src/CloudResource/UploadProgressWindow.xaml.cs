/*
 * Singleton window that shows the shared upload progress control and hides itself when all queued
 * uploads finish. The constructor subscribes to AllUploadCompleted, which fires on the background
 * consumer thread. It then marshals the hide, the main-window activation and the success message
 * onto the UI dispatcher. On its first Loaded the window places itself near the top-right of the
 * main window, or of its screen when maximized, then unsubscribes so later loads leave the
 * position alone.
 */
using System;
using System.Windows;
using Sytazo.IO;
using Sytazo.Windows;
using Sytazo.Windows.Environments;
using CyriDex.Utils.MessageBox;

namespace SEP.UI.Views_.LoginWindow.CloudResource
{
    /// <summary>
    /// Interaction logic for UploadProgressWindow.xaml
    /// </summary>
    public partial class UploadProgressWindow : Window
    {
        #region 字段
        private static UploadProgressWindow _instance;
        private static readonly Object Lock = new object();
        #endregion

        #region 属性
        /// <summary>
        /// 是否已被显示
        /// </summary>
        public bool IsShow { get; set; }

        #endregion

        #region 方法

        #region  UploadProgressWindow
        /// <summary>
        /// 单例
        /// </summary>
        public static UploadProgressWindow Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (Lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new UploadProgressWindow();
                        }
                    }
                }
                return _instance;
            }
        }
        private UploadProgressWindow()
        {
            InitializeComponent();
            // The control is itself a singleton, so this window shows the same queue and counts
            // that AddTask feeds.
            Content = UploadProgressControl.Instance;
            UploadProgressControl.Instance.AllUploadCompleted += (sender, e) =>
            {
                //当上传完成之后，执行
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    Hide();
                    IsShow = false;
                    // Focus goes back to the main window before the success message box opens.
                    Application.Current.MainWindow.Activate();
                    VkeMessageBox.Show(Lang.Get("Lang.CloudResource.UploadSuccess"), Lang.Get("Lang.CyriDex"));
                }));

            };
            IsShow = false;
            Loaded += UploadProgressWindow_Loaded;
        }

        private void UploadProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            SetWindowLocation();
            // The handler removes itself so the position is set on the first load only.
            Loaded -= UploadProgressWindow_Loaded;
        }

        #region SetWindowLocation
        /// <summary>
        /// 设置进度条窗口的位置
        /// </summary>
        public void SetWindowLocation()
        {
            // The main window's own bounds are used unless it is maximized, in which case the
            // bounds of its screen are used.
            double top = ScreenHelper.MainWindowBounds.Top;
            double right = ScreenHelper.MainWindowBounds.Right;
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                top = ScreenHelper.MainWindowScreenBounds.Top;
                right = ScreenHelper.MainWindowScreenBounds.Right;

            }
            // Instance is this same window, so its rendered size is used; e.g. right 1920 and
            // width 300 give Left 1470, top 0 and height 100 give Top 50.
            Left = right - Instance.ActualWidth * 1.5;
            Top = top + Instance.ActualHeight / 2;
        }
        #endregion

        #endregion

        #endregion
    }
}
