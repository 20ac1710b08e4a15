/*
 * Code-behind for the logining view, which only loads its XAML.
 */
using System.Windows;
using UserControl = System.Windows.Controls.UserControl;

namespace SEP.UI.Views_.LoginWindow.Views
{
    /// <summary>
    /// UcLoginingView.xaml 的交互逻辑
    /// </summary>
    public partial class UcLoginingView
    {
        public UcLoginingView()
        {
            this.InitializeComponent();
        }
    }
}
