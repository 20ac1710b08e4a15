/*
 * Static entry point that forwards every Show call to one shared DialogProvider. The static
 * constructor runs before any member is first used. It registers that same instance under the key
 * "Vke" in Sytazo.Windows.DialogService.Custom, so code that resolves dialogs through that service
 * gets the same window-based dialogs.
 */
using System;
using System.Windows;

namespace CyriDex.Utils.MessageBox
{
    public static class VkeMessageBox
	{
        public static readonly DialogProvider Default = new DialogProvider();

	    static VkeMessageBox()
        {
            Sytazo.Windows.DialogService.Custom["Vke"] = Default;
        }

        public static MessageBoxResult Show(String messageBoxText, DependencyObject owner = null)
        {
            return Default.Show(messageBoxText, owner);
        }

        public static MessageBoxResult Show(String messageBoxText, String caption, DependencyObject owner = null)
        {
            return Default.Show(messageBoxText, caption, owner);
        }

        public static MessageBoxResult Show(String messageBoxText, String caption, MessageBoxButton button, DependencyObject owner = null)
        {
            return Default.Show(messageBoxText, caption, button, owner);
        }

        public static MessageBoxResult Show(String messageBoxText, String caption, MessageBoxButton button, MessageBoxImage icon, DependencyObject owner = null)
        {
            return Default.Show(messageBoxText, caption, button, icon, owner);
        }

        /// <summary>
        /// Only this overload reaches the custom-icon Show, which the base provider does not
        /// declare.
        /// </summary>
        public static MessageBoxResult Show(String messageBoxText, String caption, MessageBoxButton button, VkeMessageBoxImage icon, DependencyObject owner = null)
        {
            return Default.Show(messageBoxText, caption, button, icon, owner);
        }
	}
}
