/*
 * Yes/no confirmation dialog whose answer is reported through DialogResult, which also closes the
 * window when it is shown with ShowDialog.
 */
using System.Windows;

namespace DrareNex
{
  /// <summary>
  /// Interaction logic for UpdatePrompt.xaml
  /// </summary>
  public partial class UpdatePrompt : Window
  {
    public UpdatePrompt()
    {
      InitializeComponent();
      NoButton.Click += (s, e) => this.DialogResult = false;
      YesButton.Click += (s, e) => this.DialogResult = true;
      this.MouseLeftButtonDown += (s, e) => DragMove();
    }
  }
}
