using System.Collections.Generic;
using System.Windows;

namespace Sytazo.Windows
{
    /// <summary>
    /// Shows the standard message box over the window that holds the owner.
    /// </summary>
    public class DialogProvider
    {
        protected virtual Window GetWindow(DependencyObject owner)
        {
            return owner == null ? null : Window.GetWindow(owner);
        }

        public virtual MessageBoxResult Show(string messageBoxText, DependencyObject owner = null)
        {
            return Show(messageBoxText, string.Empty, MessageBoxButton.OK, MessageBoxImage.None, owner);
        }

        public virtual MessageBoxResult Show(string messageBoxText, string caption, DependencyObject owner = null)
        {
            return Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.None, owner);
        }

        public virtual MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, DependencyObject owner = null)
        {
            return Show(messageBoxText, caption, button, MessageBoxImage.None, owner);
        }

        public virtual MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, DependencyObject owner = null)
        {
            var window = GetWindow(owner);
            return window == null
                ? MessageBox.Show(messageBoxText, caption, button, icon)
                : MessageBox.Show(window, messageBoxText, caption, button, icon);
        }
    }

    public static class DialogService
    {
        /// <summary>
        /// Providers registered by name.
        /// </summary>
        public static readonly IDictionary<string, DialogProvider> Custom = new Dictionary<string, DialogProvider>();
    }
}
