using System.ComponentModel.Composition;

namespace CyriDex.UI.Views.Windows
{
    /// <summary>
    /// The program's shell window: the product name and version.
    /// </summary>
    [Export]
    public partial class SplashScreenWindow
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
        }
    }
}
