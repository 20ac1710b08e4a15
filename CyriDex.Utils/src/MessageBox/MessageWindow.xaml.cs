/*
 * A WPF dialog that shows a message under a caption, with an optional icon and up to three
 * buttons, and reports the user's choice through MessageBoxResult. Setting MessageBoxButton
 * decides which buttons are visible, stores each visible button's result in the ButtonResult
 * attached property, chooses the button Esc presses and sets the result used when the window
 * closes without a button press. A button click closes the window and then copies that button's
 * stored result into MessageBoxResult. On Loaded the window takes the size of its content and is
 * centred on its screen, and on SourceInitialized its native style is replaced. Caption and
 * Message pass through to the window title and the text block, and both are cleared on close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Sytazo.Windows;
using Sytazo.Windows.Environments;

namespace CyriDex.Utils.MessageBox
{
	public partial class MessageWindow
	{
	    public MessageWindow()
	    {
	        // This call must come first, because the MessageBoxButton setter below uses YesButton,
	        // NoButton and CancelButton, which only exist after the XAML is loaded.
	        this.InitializeComponent();

            // The handler is attached here because the native handle it needs does not exist until
            // SourceInitialized is raised.
            SourceInitialized += OnSourceInitialized;

	        // Clears the text on close so a closed window does not keep the message.
	        Closed += delegate { Message = string.Empty; Caption = string.Empty; };

	        // This sets a complete starting state: only YesButton is shown, it acts as OK, and the
	        // default result is OK, even if the caller never sets MessageBoxButton.
	        this.MessageBoxButton = MessageBoxButton.OK;

	        // The handler reads the result from the sender, so the value returned depends only on
	        // what SetButtonResult stored on the clicked button.
	        RoutedEventHandler onClose = delegate(object sender, RoutedEventArgs args)
	                                   	 {
	                                   	     this.Close();
	                                   	     // The result is assigned after Close, but ShowDialog
	                                   	     // only returns once this handler finishes, so the
	                                   	     // caller sees it.
	                                   	     MessageBoxResult = GetButtonResult((Button)sender);
	                                   	 };

            // The window is sized and centred before it is first drawn.
            Loaded += MessageWindow_Loaded;

	        // All three buttons share this handler, so the three buttons only differ in the
	        // results the MessageBoxButton setter gives them.
	        this.YesButton.Click += onClose;
            this.NoButton.Click += onClose;
            this.CancelButton.Click += onClose;
	    }

	    void MessageWindow_Loaded(object sender, EventArgs e)
	    {
	        // Measures within the Max limits (800x350) so long messages wrap instead of growing
	        // the window.
	        this.RootGrid.Measure(new Size(MaxWidth, MaxHeight));
	        // Arrange follows Measure so that DesiredSize, read below, holds the laid-out size. If
	        // the content needs 400x200, the window becomes 400x200.
	        this.RootGrid.Arrange(new Rect(0, 0, MaxWidth, MaxHeight));

            Width = this.RootGrid.DesiredSize.Width;
            Height = this.RootGrid.DesiredSize.Height;

	        // Worked example: a screen with Left 0 and Width 1920 and a window 400 wide give Left
	        // = 0 + (1920 - 400) / 2 = 760. On a screen whose Left is 1920, the same window gets
	        // Left = 2680.
	        var windowRect = ScreenHelper.GetScreenBoundsByWindow(this);

	        // Centres the window on the screen that holds it, not on the owner.
	        this.Top = windowRect.Top + (windowRect.Height - this.Height) / 2;
	        this.Left = windowRect.Left + (windowRect.Width - this.Width) / 2;
	    }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // The handle is only valid from SourceInitialized onward, which is why the style is
            // applied in this handler and not in the constructor.
            var hwnd = new WindowInteropHelper(this).Handle;

            // Replaces the whole window style after the handle exists. The value is applied as
            // given.
            Win32.SetWindowLong(hwnd, (int)WindowLongFlags.GWL_STYLE, 0x94C801C5u);
        }
	    /// <summary>
	    /// The window closes without MessageBoxResult being changed, so the caller gets the default
	    /// chosen by the MessageBoxButton setter.
	    /// </summary>
	    private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
            this.Close();
		}

        #region Support Method

#region MessageBoxResult ButtonResult Attached Property

        /// <summary>
        /// The shared click handler calls this to read the value SetButtonResult stored.
        /// </summary>
        private static MessageBoxResult GetButtonResult(Button element)
        {
            return (MessageBoxResult)element.GetValue(ButtonResultProperty);
        }

        /// <summary>
        /// Tag mirrors the result as text, for example for styles. Unlisted results clear the Tag.
        /// </summary>
        private static void SetButtonResult(Button element, MessageBoxResult value)
        {
            switch (value)
            {
                case MessageBoxResult.Yes:
                    element.Tag = YesTag;
                    break;
                case MessageBoxResult.No:
                    element.Tag = NoTag;
                    break;
                case MessageBoxResult.OK:
                    element.Tag = OKTag;
                    break;
                case MessageBoxResult.Cancel:
                    element.Tag = CancelTag;
                    break;
                default:
                    element.Tag = null;
                    break;
            }
            // A button that is left out of the current mode keeps its old result. For example,
            // after YesNo and then OK, NoButton still holds No but stays collapsed.
            element.SetValue(ButtonResultProperty, value);
        }

#endregion

        /// <summary>
        /// These strings are the Tag values SetButtonResult writes for each result.
        /// </summary>
        private const String YesTag = "Yes";
        private const String NoTag = "No";
        private const String OKTag = "OK";
        private const String CancelTag = "Cancel";

        public String Caption
        {
            get
            {
                return this.Title;
            }
            set
            {
                this.Title = value;
            }
        }

        /// <summary>
        /// Message is read straight from the text block, so it returns an empty string once the
        /// Closed handler has run.
        /// </summary>
        public String Message
        {
            get
            {
                return this.MessageTextBlock.Text;
            }
            set
            {
                this.MessageTextBlock.Text = value;
            }
        }

        /// <summary>
        /// Holds the value returned when the window is closed without pressing a button. It is set
        /// with the MessageBoxButton value.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; private set; }

         private MessageBoxButton _messageBoxButton;
        /// <summary>
        /// YesButton serves as the OK button. IsCancel picks the button that Esc presses, which
        /// matches the default result.
        /// </summary>
        public MessageBoxButton MessageBoxButton
        {
            get
            {
                return this._messageBoxButton;
            }
            set
            {
                this._messageBoxButton = value;
                // A value outside these four cases is stored, but it leaves visibility, IsCancel
                // and the default result as they were.
                switch (value)
                {
                    // Esc presses the only button, so Esc, a button click and closing the window
                    // all give OK.
                    case MessageBoxButton.OK:
                        {
                            MessageWindow.SetButtonResult(this.YesButton, MessageBoxResult.OK);
                            this.YesButton.IsCancel = true;
                            this.NoButton.IsCancel = false;
                            this.CancelButton.IsCancel = false;
                            this.MessageBoxResult = MessageBoxResult.OK;
                            this.YesButton.Visibility = Visibility.Visible;
                            this.NoButton.Visibility = Visibility.Collapsed;
                            this.CancelButton.Visibility = Visibility.Collapsed;
                            break;
                        }
                    case MessageBoxButton.OKCancel:
                        {
                            MessageWindow.SetButtonResult(this.YesButton, MessageBoxResult.OK);
                            MessageWindow.SetButtonResult(this.CancelButton, MessageBoxResult.Cancel);
                            this.YesButton.IsCancel = false;
                            this.NoButton.IsCancel = false;
                            this.CancelButton.IsCancel = true;
                            this.MessageBoxResult = MessageBoxResult.Cancel;
                            this.YesButton.Visibility = Visibility.Visible;
                            this.NoButton.Visibility = Visibility.Collapsed;
                            this.CancelButton.Visibility = Visibility.Visible;
                            break;
                        }
                    // There is no Cancel button here, so Esc maps to No and closing the window
                    // gives No.
                    case MessageBoxButton.YesNo:
                        {
                            MessageWindow.SetButtonResult(this.YesButton, MessageBoxResult.Yes);
                            MessageWindow.SetButtonResult(this.NoButton, MessageBoxResult.No);
                            this.YesButton.IsCancel = false;
                            this.NoButton.IsCancel = true;
                            this.CancelButton.IsCancel = false;
                            this.MessageBoxResult = MessageBoxResult.No;
                            this.YesButton.Visibility = Visibility.Visible;
                            this.NoButton.Visibility = Visibility.Visible;
                            this.CancelButton.Visibility = Visibility.Collapsed;
                            break;
                        }
                    // All three buttons are shown, and Esc, like closing the window, gives Cancel.
                    case MessageBoxButton.YesNoCancel:
                        {
                            MessageWindow.SetButtonResult(this.YesButton, MessageBoxResult.Yes);
                            MessageWindow.SetButtonResult(this.NoButton, MessageBoxResult.No);
                            MessageWindow.SetButtonResult(this.CancelButton, MessageBoxResult.Cancel);
                            this.YesButton.IsCancel = false;
                            this.NoButton.IsCancel = false;
                            this.CancelButton.IsCancel = true;
                            this.MessageBoxResult = MessageBoxResult.Cancel;
                            this.YesButton.Visibility = Visibility.Visible;
                            this.NoButton.Visibility = Visibility.Visible;
                            this.CancelButton.Visibility = Visibility.Visible;
                            break;
                        }
                }
            }
        }

        private VkeMessageBoxImage _messageBoxImage;
        /// <summary>
        /// A value other than None, Empty, CorruptedVideo or Caution makes the icon visible but
        /// keeps whatever source it had before.
        /// </summary>
        public VkeMessageBoxImage MessageBoxImage
        {
            get
            {
                return this._messageBoxImage;
            }
            set
            {
                this._messageBoxImage = value;
                // None hides the icon and does not change its source.
                this.IconImage.Visibility = (_messageBoxImage == VkeMessageBoxImage.None) ? Visibility.Collapsed : Visibility.Visible;
                switch (this._messageBoxImage)
                {
                    case VkeMessageBoxImage.Empty:
                    {
                        // FindResource throws if the key is not found in the window's resource
                        // scope, so each key must be defined for the case that uses it.
                        this.IconImage.Source = (System.Windows.Media.ImageSource) this.FindResource("EmptyTipSource");
                        break;
                    }
                    case VkeMessageBoxImage.CorruptedVideo:
                        {
                            this.IconImage.Source = (System.Windows.Media.ImageSource)this.FindResource("CorruptedVideoTipSource");
                            break;
                        }
                    case VkeMessageBoxImage.Caution:
                        {
                            this.IconImage.Source = (System.Windows.Media.ImageSource)this.FindResource("CautionTipSource");
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Stored only. The displayed icon depends on MessageBoxImage alone.
        /// </summary>
        public MessageBoxImage IrrelevantMessageBoxImage { get; set; }
        #endregion

	}
}
