/*
 * Shows the state of an update (in progress, already newest, complete or failed) using localized
 * text and images looked up through Update.GetLan. A window showing an update in progress can be
 * hidden to a tray icon. The constructor wires the tray and button handlers before
 * InitializeWindow picks the layout for the given type. SetProgress is then called as the download
 * advances to show the progress bar and percentage.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace DrareNex
{
  /// <summary>
  /// Interaction logic for UpdateInfoWindow.xaml
  /// </summary>
  public partial class UpdateInfoWindow : Window
  {
    public NotifyIcon TaskbarIcon;
    /// <summary>
    /// True while the window is hidden through the minimize button, and reset when the tray icon is
    /// clicked.
    /// </summary>
    public bool IsHide = false;

    public UpdateInfoWindow(UpdateWindowType type, string content)
    {
      InitializeComponent();
      // The tray icon reuses the executable's own icon and starts hidden.
      TaskbarIcon = new NotifyIcon
      {
        Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath),
        Visible = false,
        Text = Update.GetLan("txtBeingUpdate")
      };
      TaskbarIcon.MouseClick += (s, e) =>
      {
        Visibility = Visibility.Visible;
        TaskbarIcon.Visible = false;
        IsHide = false;
      };
      this.MinimizeButton.Click += (s, e) =>
      {
        Visibility = Visibility.Hidden;
        TaskbarIcon.Visible = true;
        IsHide = true;
      };
      this.OkButton.Click += (s, e) => this.Close();
      this.MouseLeftButtonDown += (s, e) => DragMove();
      // Keeps the tray icon showing whenever the window is not visible, whatever hid it.
      this.IsVisibleChanged += (s, e) => TaskbarIcon.Visible = Visibility != Visibility.Visible;
      InitializeWindow(type, content);
    }

    private void InitializeWindow(UpdateWindowType type, string content)
    {
      // Only an update in progress can be minimized. Every other state gets an OK button that
      // closes the window.
      if (type != UpdateWindowType.BeingUpdate)
      {
        this.MinimizeButton.Visibility = Visibility.Collapsed;
        this.OkButton.Visibility = Visibility.Visible;
      }
      else
      {
        this.OkButton.Visibility = Visibility.Collapsed;
      }
      switch (type)
      {
        case UpdateWindowType.BeingUpdate:
          // Text passed in by the caller replaces the default message. Null or empty text falls
          // back to the localized string.
          this.UpdateText.Text = (string.IsNullOrEmpty(content) ? Update.GetLan("txtBeingUpdate") : content);
          this.UpdateImage.NormalImage = Update.GetLan("DownloadPath");
          this.UpdateImage.PressedImage = Update.GetLan("DownloadPath");
          return;
        case UpdateWindowType.IsNewest:
          this.UpdateText.Text = (string.IsNullOrEmpty(content) ? Update.GetLan("txtIsNewest") : content);
          this.UpdateImage.NormalImage = Update.GetLan("NewestPath");
          this.UpdateImage.PressedImage = Update.GetLan("NewestPath");
          return;
        case UpdateWindowType.UpdateComplete:
          // Completion shows no text, only the finish image and the WechatPanel.
          this.UpdateText.Text = "";
          this.UpdateImage.NormalImage = Update.GetLan("UpdateFinishPath");
          this.UpdateImage.PressedImage = Update.GetLan("UpdateFinishPath");
          this.WechatPanel.Visibility = Visibility.Visible;
          return;
        case UpdateWindowType.UpdateFailed:
          this.UpdateText.Text = (string.IsNullOrEmpty(content) ? Update.GetLan("txtUpdateFailed") : content);
          this.UpdateImage.NormalImage = Update.GetLan("UpdateFailedPath");
          this.UpdateImage.PressedImage = Update.GetLan("UpdateFailedPath");
          return;
        default:
          return;
      }
    }

    public void SetProgress(int progress, int total)
    {
      // Switches to the in-progress layout, whatever type the window was created with.
      this.OkButton.Visibility = Visibility.Collapsed;
      this.MinimizeButton.Visibility = Visibility.Visible;
      this.ProgressGrid.Visibility = Visibility.Visible;
      this.UpdateProgressBar.Maximum = total;
      this.UpdateProgressBar.Minimum = 0;
      this.UpdateProgressBar.Value = progress;
      // Integer division truncates. For example, progress 37 of total 200 gives 3700 / 200 = 18,
      // shown as "18%". A total of zero shows "100%".
      int percentU = total != 0 ? progress * 100 / total : 100;
      this.PercentText.Text = (total != 0 ? percentU.ToString(System.Globalization.CultureInfo.InvariantCulture) + "%" : "100%");
    }
  }
}
