/*
 * Registers a private attached MessageBoxResult property, ButtonResult, on MessageWindow,
 * defaulting to None.
 */
using System.Windows;
namespace CyriDex.Utils.MessageBox
{
    public partial class MessageWindow
    {
        private static readonly DependencyProperty ButtonResultProperty = DependencyProperty.RegisterAttached("ButtonResult", typeof(MessageBoxResult), typeof(MessageWindow), new PropertyMetadata(MessageBoxResult.None));
    }
}
