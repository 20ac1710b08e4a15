/*
 * Code-behind for the server settings view. KeyDown filters limit which keys the address and port
 * boxes accept, and focusing either box puts the caret at the end of its text. A right mouse
 * button release is marked handled during tunnelling.
 */
using System.Windows;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;

namespace SEP.UI.Views_.LoginWindow.Views
{
    /// <summary>
    /// UcSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class UcSettingView
    {
        public UcSettingView()
        {
            this.InitializeComponent();

            this.PreviewMouseRightButtonUp += (sender, e) => e.Handled = true;
        }

        /// <summary>
        /// Accepts top-row digits without Shift, keypad digits, letters with or without Shift,
        /// Shift+Oem1, unshifted Oem2, OemMinus and OemPeriod, the keypad decimal and Tab. On a US
        /// layout those Oem keys give ':', '/', '-' and '.'. Any other key is marked handled.
        /// </summary>
        private void ServerIp_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Shift is excluded so shifted digit keys, which type symbols, are rejected.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 && !(e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift)))
            {
                return;
            }
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                return;
            }
            if (e.Key >= Key.A && e.Key <= Key.Z)
            {
                return;
            }
            if (e.Key == Key.Oem1 && (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift)))
            {
                return;
            }
            if (e.Key == Key.Oem2 && (!e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift)))
            {
                return;
            }
            if (e.Key == Key.OemMinus && (!e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift)))
            {
                return;
            }
            if (e.Key == Key.OemPeriod && (!e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift)))
            {
                return;
            }
            if (e.Key == Key.Decimal || e.Key == Key.Tab)
            {
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// The port box accepts only unshifted top-row digits, keypad digits and Tab, and marks
        /// every other key handled.
        /// </summary>
        private void ServerPort_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key >= Key.D0 && e.Key <= Key.D9 && !(e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift)))
            {
                return;
            }
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
            {
                return;
            }
            if (e.Key == Key.Tab)
            {
                return;
            }
            e.Handled = true;
        }

        private void ServerIp_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // The caret goes after the last character without selecting anything.
            this.ServerIp.SelectionStart = this.ServerIp.Text.Length;
        }

        private void ServerPort_OnGotFocus(object sender, RoutedEventArgs e)
        {
            this.ServerPort.SelectionStart = this.ServerPort.Text.Length;
        }
    }
}
