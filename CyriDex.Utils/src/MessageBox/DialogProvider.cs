/*
 * Shows modal message dialogs in a custom MessageWindow instead of the system message box, as a
 * subclass of the Sytazo.Windows provider. The shorter Show overloads fill in an empty caption, an
 * OK button and no icon, then pass everything to the full override. A separate overload takes the
 * custom VkeMessageBoxImage icon. Each call builds a window, takes its owner from the given
 * element or the application's main window, blocks on ShowDialog and returns the result the window
 * recorded.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using Sytazo.Windows;

namespace CyriDex.Utils.MessageBox
{
    public class DialogProvider : Sytazo.Windows.DialogProvider
    {
        private const MessageBoxButton DefaultMessageBoxButton = MessageBoxButton.OK;
        private const MessageBoxImage DefaultMessageBoxImage = MessageBoxImage.None;

        /// <summary>
        /// Resolves the window that hosts owner. With no owner it falls back to the main window
        /// only on the application's UI thread, since only that thread may touch
        /// Application.MainWindow; on any other thread it returns null.
        /// </summary>
        protected override Window GetWindow(DependencyObject owner)
        {
            if (Application.Current.Dispatcher == Dispatcher.CurrentDispatcher)
            {
                return owner != null ? Window.GetWindow(owner) : Application.Current.MainWindow;
            }
            return owner != null ? Window.GetWindow(owner) : null;
        }

        public override MessageBoxResult Show(string messageBoxText, DependencyObject owner = null)
        {
            return this.Show(messageBoxText, string.Empty, DefaultMessageBoxButton, DefaultMessageBoxImage, owner);
        }

        public override MessageBoxResult Show(string messageBoxText, string caption, DependencyObject owner = null)
        {
            return this.Show(messageBoxText, caption, DefaultMessageBoxButton, DefaultMessageBoxImage, owner);
        }

        public override MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, DependencyObject owner = null)
        {
            return this.Show(messageBoxText, caption, button, DefaultMessageBoxImage, owner);
        }

        public override MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, DependencyObject owner = null)
        {
            // A window of its own for each call, so a dialog opened from inside another one leaves
            // the outer result alone.
            var messageWindow = new MessageWindow
            {
                Message = messageBoxText,
                Caption = caption,
                MessageBoxButton = button,
                IrrelevantMessageBoxImage = icon
            };

            // An owner that sits outside any window, so that GetWindow returns null, also falls
            // back to the main window.
            if (owner != null && GetWindow(owner) != null)
            {
                messageWindow.Owner = GetWindow(owner);
            }
            else
            {
                messageWindow.Owner = Application.Current.MainWindow;
            }

            // Blocks until the dialog closes, so the result read below is final.
            messageWindow.ShowDialog();

            return messageWindow.MessageBoxResult;
        }

        /// <summary>
        /// This overload is not an override, so it is reached only through this concrete type, as
        /// VkeMessageBox does. It sets MessageBoxImage rather than IrrelevantMessageBoxImage.
        /// </summary>
        public MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, VkeMessageBoxImage icon, DependencyObject owner = null)
        {
            // A window of its own for each call, so a dialog opened from inside another one leaves
            // the outer result alone.
            var messageWindow = new MessageWindow
            {
                Message = messageBoxText,
                Caption = caption,
                MessageBoxButton = button,
                MessageBoxImage = icon
            };

            if (owner != null && GetWindow(owner) != null)
            {
                messageWindow.Owner = GetWindow(owner);
            }
            else
            {
                messageWindow.Owner = Application.Current.MainWindow;
            }

            messageWindow.ShowDialog();

            return messageWindow.MessageBoxResult;
        }
    }
}
