/*
 * Code-behind for the login form. It mirrors the password box into the LoginWindowViewModel, shows
 * or hides a hint that overlays an empty password box, and hides the error message after a closing
 * storyboard. A right mouse button release is marked handled during tunnelling, before it reaches
 * child elements.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Threading.Timer;
using UserControl = System.Windows.Controls.UserControl;

namespace SEP.UI.Views_.LoginWindow.Views
{
    /// <summary>
    /// UcLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class UcLoginView
    {
        public UcLoginView()
        {
            this.InitializeComponent();

            this.PreviewMouseRightButtonUp += (sender, e) => e.Handled = true;
        }

        private void PwbPassword_OnGotFocus(object sender, RoutedEventArgs e)
        {
            this.InputPasswordPrompt.Visibility = Visibility.Hidden;

            // Puts the caret after the last character with nothing selected, using SetSelection.
            SetSelection(this.PwbPassword, this.PwbPassword.Password.Length, 0);
        }

        /// <summary>
        /// The value is copied on each change because PasswordBox.Password is not a bindable
        /// dependency property.
        /// </summary>
        private void PwbPassword_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LoginWindowViewModel)this.DataContext).Password = this.PwbPassword.Password;
        }

        private void PwbPassword_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty, so the hint reappears over it.
            if (string.IsNullOrEmpty(this.PwbPassword.Password.Trim()))
            {
                this.InputPasswordPrompt.Visibility = Visibility.Visible;
            }
        }

        private void InputPasswordPrompt_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.InputPasswordPrompt.Visibility = Visibility.Hidden;
            this.PwbPassword.Focus();
        }

        private void closeErrorMsg_Completed(object sender, System.EventArgs e)
        {
            this.ErrorMsgBorder.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// PasswordBox exposes no public Select, so the nonpublic one is called by reflection. This
        /// depends on that instance member existing with a (start, length) signature.
        /// </summary>
        void SetSelection(System.Windows.Controls.PasswordBox passwordBox, int start, int length)
        {
            passwordBox.GetType()
                       .GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic)
                       .Invoke(passwordBox, new object[] { start, length });
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var sb = (Storyboard)this.FindResource("CloseErrorMessageStoryBoard");
            if (sb != null)
            {
                // Removing the handler before adding it keeps a single Completed handler on the
                // storyboard, however many times the button is clicked.
                sb.Completed -= this.closeErrorMsg_Completed;
                sb.Completed += this.closeErrorMsg_Completed;
                sb.Begin();
            }
        }
    }
}
