/*
 * Modal window that shows the Vke license status in one of three layouts (trial, authorized, free)
 * and lets the user enter a serial code to activate. The owning client hands it an ActivatingArgs;
 * the setter cancels that pending request, copies the current serial into it and subscribes to its
 * async result. The Activate button fills in the serial and calls ActivateAsync. The result is
 * posted back to the UI dispatcher and rendered by ShowActivateResult, which refreshes the shared
 * state and reloads the layout on success. A one-shot message from SetNextMessage replaces the
 * default prompt text in the next window built.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Interop;

using Sytazo.Windows;
using Sytazo.IO.Log;
using Sytazo.Platform;
using CyriDex.Business;
using System.ComponentModel;
using System.Globalization;

namespace CyriDex.Authorization
{
    /// <summary>
    /// CyriDexActivationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CyriDexActivationWindow : Window
    {

        #region 外部消息显示

        /// <summary>
        /// Static, so it reaches whichever window is constructed next, and cleared at
        /// ApplicationIdle priority. A window therefore sees it only if it is created before the
        /// dispatcher goes idle after SetNextMessage.
        /// </summary>
        private static string _nextMessage;

        private static readonly Action ClearNextMessageAction = () => { _nextMessage = null; };

        /// <summary>
        /// VkeClient.OnFunctionVerified calls this right before e.Activate(). The message lives
        /// only until the application dispatcher next reaches idle.
        /// </summary>
        public static void SetNextMessage(string message)
        {
            _nextMessage = message;
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, ClearNextMessageAction);
        }

        #endregion

        #region 交互状态

        private static bool IsInTrial
        {
            get { return VkeActivationState.EnVkeState.IsTrial; }
        }

        private static bool IsAuthorized
        {
            get { return VkeActivationState.EnVkeState.IsPermanent; }
        }

        /// <summary>
        /// Free means neither trial nor permanent, so a state whose IsTrial is still true with no
        /// days left counts as trial, not free.
        /// </summary>
        private static bool IsInFree
        {
            get { return !IsInTrial && !IsAuthorized; }
        }

        #endregion

        #region 构造

        /// <summary>
        /// Dashes and surrounding whitespace are removed, e.g. " ABCD-EFGH " becomes "ABCDEFGH". A
        /// blank or all-dash entry yields an empty string.
        /// </summary>
        public string SerialCode { get { return SerialTextBox.Text.Replace("-", "").Trim(); } }

        private ActivatingArgs _activatingArgs;
        public ActivatingArgs ActivatingArgs
        {
            get
            {
                return _activatingArgs;
            }
            // The setter dereferences value, so assigning null throws. It cancels the incoming
            // request first so nothing proceeds until the user presses Activate.
            set
            {
                //仅处理首次的激活请求
                value.Cancel();
                value.SerialCode = SerialCode;
                value.ActivateAsyncCallback += ActivateAsyncCallback;
                _activatingArgs = value;
            }
        }


        public CyriDexActivationWindow()
        {
            InitializeComponent();

            //加载教鞭激活窗口显示的文案
            string message = _nextMessage;
            // A pending message overwrites both outer prompts and blanks the authorize tip.
            if (!string.IsNullOrEmpty(message))
            {
                TrialOuterMessageTextBlock.Text = message;
                FreeOuterMessageTextBlock.Text = message;
                AuthorizeTipTextBlock.Text = string.Empty;
            }

            //初始化教鞭激活窗口的交互，默认时不显示信息激活框
            TrialActivePanel.Visibility = Visibility.Collapsed;

            // The layout is chosen in OnLoaded, after a possible state refresh, rather than here.
            Loaded += OnLoaded;
            // Any previous activation error disappears as soon as the user edits the serial.
            SerialTextBox.TextChanged += (sender, args) => { ErrorTipTextBlock.Text = string.Empty; };
            // The window style is replaced with a fixed value once the native handle exists;
            // SourceInitialized is the earliest point that handle is available.
            SourceInitialized += (sender, args) => Win32.SetWindowLong(new WindowInteropHelper((Window)sender).Handle, (int)WindowLongFlags.GWL_STYLE, 0x94C801C5);
        }

        #endregion

        #region 窗口加载交互

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only a change of calendar day since LastCheckedTime triggers a refresh; on the same
            // day the cached state is used as is.
            if (DateTime.Now.Date != AuthorizationModule.LastCheckedTime.Date)
            {
                VkeActivationState.EnVkeState.UpdateActivationState();
            }

            LoadUI();
        }

        /// <summary>
        /// 加载教鞭界面视图
        /// </summary>
        private void LoadUI()
        {
            // Trial is tested before authorized, so a state reporting both shows the trial layout.
            if (IsInTrial)
            {
                LoadTrialUI();
            }
            else if (IsAuthorized)
            {
                LoadAuthorizedUI();
            }
            else
            {
                LoadFreeUI();//免费版
            }
        }

        /// <summary>
        /// 加载教鞭未激活视图
        /// </summary>
        private void LoadFreeUI()
        {
            // The free layout reuses the trial foreground, hides the days counter and shows and
            // focuses the serial entry.
            BackgroundImage.Source = (ImageSource)FindResource("Background.Free"); //背景信息

            TrialForePanel.Visibility = Visibility.Visible;  //教鞭前景交互
            DaysLeftPanel.Visibility = Visibility.Hidden;
            TrialTipPanel.Visibility = Visibility.Collapsed;
            FreeTipPanel.Visibility = Visibility.Visible;
            TrialActivePanel.Visibility = Visibility.Visible;
            SerialTextBox.Focus();

            AuthorizedForePanel.Visibility = Visibility.Collapsed;//已授权交互

            DaysLeftTextBlock.Text = "00";
            DaysLeftTextBlock.Opacity = 0.1;
            TrialDaysLeftTipTextBlock.Text = string.Empty;

            CloseButton.Tag = CloseTagNormal;
        }

        /// <summary>
        /// 加载教鞭试用期界面视图
        /// </summary>
        private void LoadTrialUI()
        {
            BackgroundImage.Source = (ImageSource)FindResource("Background.Trial.En");  //背景信息

            TrialForePanel.Visibility = Visibility.Visible;  //教鞭前景
            DaysLeftPanel.Visibility = Visibility.Visible;
            TrialTipPanel.Visibility = Visibility.Visible;
            FreeTipPanel.Visibility = Visibility.Collapsed;

            AuthorizedForePanel.Visibility = Visibility.Collapsed; //已授权交互

            // CloseButton.Tag records the state as a string: TrialEnd once TimeLeft is zero or
            // negative, Trial otherwise.
            CloseButton.Tag = VkeActivationState.EnVkeState.TimeLeft <= TimeSpan.Zero ? CloseTagTrialEnd : CloseTagTrial;

            // The end date is now plus TimeLeft, truncated to a date. For example, 3.5 days added
            // to the afternoon of the 10th gives the 14th.
            TrialDaysLeftTipTextBlock.Text = Lang.Get("Lang.Auth.DayTrialLeft",
                (DateTime.Now.AddDays(VkeActivationState.EnVkeState.TimeLeft.TotalDays)).Date.ToShortDateString()); 
            // TotalDays is printed unrounded with the invariant culture and padded to two
            // characters, so 5 becomes "05" but 2.5 stays "2.5".
            DaysLeftTextBlock.Text = VkeActivationState.EnVkeState.TimeLeft.TotalDays.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
            }

        /// <summary>
        /// 教鞭已授权视图
        /// </summary>
        private void LoadAuthorizedUI()
        {
            //加载已授权教鞭交互
            BackgroundImage.Source = (ImageSource)FindResource("Background.Authorized");     //背景信息

            TrialForePanel.Visibility = Visibility.Collapsed;  //教鞭前景交互
            AuthorizedForePanel.Visibility = Visibility.Visible; //已授权交互

            CloseButton.Tag = CloseTagNormal;
            }

        #endregion

        #region 激活交互

        /// <summary>
        /// 激活点击按钮交互
        /// </summary>
        private void ActivateButton_Click(object sender, RoutedEventArgs e)
        {
            // Without ActivatingArgs there is no request to submit, so the button does nothing.
            if (ActivatingArgs == null)
            {
                return;
            }

            //验证序列号字符串
            if (string.IsNullOrEmpty(SerialCode))
            {
                TrialActivePanel.Visibility = Visibility.Visible;
                SerialTextBox.Focus();
                return;
            }

            // _isActivating blocks closing until ShowActivateResult clears it, and the disabled
            // root panel prevents a second click meanwhile.
            _isActivating = true;
            ErrorTipTextBlock.Text = string.Empty;

            //处于等待交互
            RootPanel.IsEnabled = false;

            //激活请求信息
            ActivatingArgs.SerialCode = SerialCode;

            //设置教鞭的授权客户端为CyriDex客户端
            AuthorizationService.CurrentClient = VkeClient.Instance;

            //激活请求异步激活
            ActivatingArgs.ActivateAsync();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private bool _isActivating;
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing, including through CancelButton, is refused while a request is outstanding;
            // it works again once ShowActivateResult resets the flag.
            if (_isActivating)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        private void ActivateAsyncCallback(ActivatedArgs e)
        {
            // The result is posted to the window's dispatcher so controls are touched only on the
            // UI thread, whichever thread raises the callback.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
            {
                ShowActivateResult(e);

            }));
        }

        private void ShowActivateResult(ActivatedArgs e)
        {
            RootPanel.IsEnabled = true;
            _isActivating = false;

            // A result other than the four listed only re-enables the panel, with no message.
            switch (e.Result)
            {
                case ActivationResult.Success:
                    // Both clients' cached state is refreshed before LoadUI so the layout reflects
                    // the new license. This leaves the service's current client set to Vke.
                    VkeActivationState.EnVkeState.UpdateActivationState();
                    LoadUI();
                    AuthorizedTextBlock.Text = Lang.Get("Lang.Auth.ActivateSuccessfullyContent");
                    break;
                case ActivationResult.BadRequest:
                case ActivationResult.SystemError:
                    // The error code is shown and also forms the resource key, e.g. code 12 looks
                    // up "Lang.Auth.Error.12".
                    ErrorTipTextBlock.Text = e.ErrorCode + ": " + Lang.Get("Lang.Auth.Error." + e.ErrorCode);
                    LogService.WriteError(e.Exception);
                    SerialTextBox.Focus();
                    break;
                case ActivationResult.Exception:
                    ErrorTipTextBlock.Text = Lang.Get("Lang.Auth.ActivateFailedContent");
                    LogService.WriteError(e.Exception);
                    SerialTextBox.Focus();
                    break;
            }
        }

        #endregion

        #region 添加关闭按钮标签
        private const string CloseTagNormal = "Normal";
        private const string CloseTagTrial = "Trial";
        private const string CloseTagTrialEnd = "TrialEnd";
        #endregion
    }
}
