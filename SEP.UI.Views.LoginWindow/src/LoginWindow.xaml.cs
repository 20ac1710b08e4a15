/*
 * Code-behind for the login window, which holds a login view, a settings view and a logining view
 * and is driven by the LoginWindowViewModel in its DataContext. Once the window has loaded, the
 * view model's ViewSwitched event picks a storyboard and a focus target for each view. The view
 * model also receives a close delegate and a focus action for an invalid server address. Enter is
 * routed by the current rotation angle, either to the login command or to copying the settings
 * text and running the OK command. The window can be dragged by its body and closed through the
 * standard Close command.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SEP.UI.Models_;
using SEP.UI.Views_.LoginWindow.Views;

namespace SEP.UI.Views_.LoginWindow
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    public partial class LoginWindow
    {
        /// <summary>
        /// Every handler below relies on DataContext already being a LoginWindowViewModel. This
        /// code-behind never sets it, so it must be assigned elsewhere before Loaded or any key
        /// press.
        /// </summary>
        private LoginWindowViewModel ViewModel
        {
            get
            {
                return (LoginWindowViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// 登陆窗口
        /// </summary>
        public LoginWindow()
        {
            this.InitializeComponent();

            // CanExecute always reports true, so any element bound to ApplicationCommands.Close
            // can close this window.
            var closeCmdBinding = new CommandBinding(ApplicationCommands.Close, CloseCmdExecuted, CloseCmdCanExecute);
            this.CommandBindings.Add(closeCmdBinding);
            this.Loaded += LoginWindow_OnLoaded;
        }

        private void LoginWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.ViewSwitched += (ss, ee) =>
            {
                Storyboard sb = null;
                // Each case starts one storyboard. Login and Setting also move keyboard focus to
                // the first field of the view being shown, while Logining and CancelLogining only
                // animate. Any other value starts nothing.
                switch (ee.View)
                {
                    case Models_.LoginView.Login:
                        sb = (Storyboard)this.FindResource("RotateSettingStoryboard");
                        this.LoginView.UserNameAutoComplete.Focus();
                        break;
                    case Models_.LoginView.Setting:
                        sb = (Storyboard)this.FindResource("RotateLoginStoryboard");
                        this.SettingView.ServerIp.Focus();
                        break;
                    case Models_.LoginView.Logining:
                        sb = (Storyboard)this.FindResource("OpenLoginingStoryboard");
                        break;
                    case Models_.LoginView.CancelLogining:
                        sb = (Storyboard)this.FindResource("CloseLoginingStoryboard");
                        break;
                    default:
                        break;
                }

                if (sb != null)
                {
                    sb.Begin();
                }
            };

            // 绑定自动完成列表
            this.LoginView.UserNameAutoComplete.AutoCompleteSource = ViewModel.UserList;
            // Lets the view model close the window without holding a reference to it.
            ViewModel.CloseAction = this.Close;
        }

        /// <summary>
        /// 关闭命令执行
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        private void CloseCmdExecuted(object target, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 是否能够执行关闭命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CloseCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void LoginWindow_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held down, so the state is checked
            // first.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void LoginWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 回车键
            if (e.Key == Key.Return)
            {
                // The angle is truncated to int, so only 0, 180 or 360 act. A value such as 179.5,
                // reached partway through a rotation, matches no case and Enter is ignored.
                switch ((int)this.AxisAngleRotation3D.Angle)
                {
                    case 0:
                        // Login runs only when the logining view's width is zero within 0.0001, so
                        // Enter does not start another login while that view has any width.
                        if (Math.Abs(LoginingView.Width - 0) < 0.0001)
                        {
                            ViewModel.LoginCmd.Execute(null);
                        }
                        break;
                    case 180:
                        // The typed address and port are copied into the view model first, so
                        // OkCmd works on what is currently in the boxes.
                        ViewModel.ServerIp = this.SettingView.ServerIp.Text;
                        ViewModel.ServerPort = this.SettingView.ServerPort.Text;
                        ViewModel.OkCmd.Execute(null);
                        break;
                    case 360:
                        if (Math.Abs(LoginingView.Width - 0) < 0.0001)
                        {
                            ViewModel.LoginCmd.Execute(null);
                        }
                        break;
                }
            }
        }

        private void SettingView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var settingView = sender as UcSettingView;
            if (settingView == null)
            {
                return;
            }

            // Gives the view model a way to return focus to the address box when it rejects the
            // server address, without referencing the view.
            ViewModel.InvalidServerIpAction = () => settingView.ServerIp.Focus();
        }
    }
}
