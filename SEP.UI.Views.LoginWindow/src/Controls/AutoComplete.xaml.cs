/*
 * An editable combo box that suggests matching entries once typing pauses. A key press marks the
 * next text change as user input, and that change restarts a timer. When the timer fires on a
 * thread-pool thread, DropDown is posted to the dispatcher at idle priority. There it filters
 * AutoCompleteSource by prefix and keeps the list open only if something matches. Losing focus or
 * picking an item stops the timer, and clearing the text can empty the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Sytazo.IO.Log;
using Timer = System.Timers.Timer;

namespace SEP.UI.Views_.LoginWindow.Controls
{
    public partial class AutoComplete : ComboBox
    {
        private readonly Timer _interval;
        private bool _isKeyEvent;

        private const int DefaultDelay = 500;
        private int _maxRecords = 10;
        private bool _clearOnEmpty = true;
        /// <summary>
        /// Sizes the timer in the constructor; a later Delay change resizes it.
        /// </summary>
        private int _delay = DefaultDelay;

        /// <summary>
        /// The milliseconds of quiet after the last typed change before the list is filtered; a
        /// change after construction also updates the timer. With 300, typing "a" and then "p" 100
        /// ms apart filters 300 ms after the "p".
        /// </summary>
        [DefaultValue(DefaultDelay)]
        public int Delay
        {
            get { return _delay; }
            set
            {
                _delay = value;
                if (_interval != null) _interval.Interval = value;
            }
        }

        public int MaxRecords
        {
            get { return _maxRecords; }
            set { _maxRecords = value; }
        }

        public bool TypeAhead { get; set; }

        protected TextBox EditableTextBox
        {
            get { return GetTemplateChild("PART_EditableTextBox") as TextBox; }
        }

        /// <summary>
        /// Returns the typed text when no item is selected, otherwise the selected item's ToString.
        /// </summary>
        public string SelectedText
        {
            get
            {
                if (SelectedIndex == -1)
                {
                    return Text;
                }

                return SelectedItem.ToString();
            }
        }

        public bool ClearOnEmpty
        {
            get { return _clearOnEmpty; }
            set { _clearOnEmpty = value; }
        }

        public IList<string> AutoCompleteSource { get; set; }

        public AutoComplete()
        {
            this.InitializeComponent();

            // The timer is created only outside the designer, so _interval is null in design mode.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                _interval = new Timer(Delay) { AutoReset = true };
                _interval.Elapsed += this.Interval_Elapsed;
            }
        }

        /// <summary>
        /// AutoReset is true, so the timer is stopped here to make each restart fire once. The
        /// event runs off the UI thread, hence the dispatcher post. Clearing _isKeyEvent means
        /// later text changes restart the timer only after another key press.
        /// </summary>
        private void Interval_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this._isKeyEvent = false;

            this._interval.Stop();
            this.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                try
                                                {
                                                    this.DropDown();
                                                }
                                                catch (Exception ex)
                                                {
                                                    LogService.WriteError("error occur in AutoComplete.xaml.cs\n" + ex);
                                                }
                                            }), DispatcherPriority.ApplicationIdle);
        }

        private void DropDown()
        {
            try
            {
                IsDropDownOpen = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            // Empty text skips filtering and keeps the current items. The filter is a lazy,
            // case-sensitive StartsWith query over AutoCompleteSource. With {apple, apricot,
            // banana}, the text "ap" yields two items, while "x" yields none, so the last line
            // closes the list.
            if (!string.IsNullOrEmpty(this.Text))
            {
                if (AutoCompleteSource != null)
                {
                    ItemsSource =
                        AutoCompleteSource.Where(
                            item => item.StartsWith(Text));
                }

                // Without type-ahead the caret moves to the end, so typing continues after the
                // text.
                if (!TypeAhead)
                {
                    this.EditableTextBox.CaretIndex = this.Text.Length;
                }
            }

            IsDropDownOpen = Items.Count > 0;
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this._isKeyEvent = false;

            this.IsDropDownOpen = false;
            this._interval.Stop();

            try
            {
                // EditableTextBox is null when the template has no such part; the resulting
                // exception is caught and logged.
                this.EditableTextBox.CaretIndex = 0;
            }
            catch (Exception ex)
            {
                LogService.WriteError("error occur:" + ex);
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this._interval.Stop();
        }

        /// <summary>
        /// The handlers are removed before being added, so applying the template again does not
        /// attach them twice to the same text box.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (this.EditableTextBox != null)
            {
                this.EditableTextBox.PreviewKeyDown -= this.EditableTextBox_PreviewKeyDown;
                this.EditableTextBox.TextChanged -= this.EditableTextBox_TextChanged;
                this.EditableTextBox.GotFocus -= this.EditableTextBox_GotFocus;

                this.EditableTextBox.PreviewKeyDown += this.EditableTextBox_PreviewKeyDown;
                this.EditableTextBox.TextChanged += this.EditableTextBox_TextChanged;
                this.EditableTextBox.GotFocus += this.EditableTextBox_GotFocus;
            }
        }

        private void EditableTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.EditableTextBox.SelectionStart = this.EditableTextBox.Text.Length;
        }

        private void EditableTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this._isKeyEvent = true;
        }

        private void EditableTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With ClearOnEmpty, blank or whitespace text drops all items and does not restart the
            // timer.
            if (ClearOnEmpty && string.IsNullOrEmpty(this.EditableTextBox.Text.Trim()))
            {
                ItemsSource = null;
                return;
            }

            if (this._isKeyEvent)
            {
                this.ResetTimer();
            }
        }

        /// <summary>
        /// Stop then Start restarts the countdown, so a burst of keystrokes gives one filter after
        /// the last of them.
        /// </summary>
        protected void ResetTimer()
        {
            this._interval.Stop();
            this._interval.Start();
        }

        /// <summary>
        /// Opening the list shows the whole, unfiltered source.
        /// </summary>
        private void AutoComplete_OnDropDownOpened(object sender, EventArgs e)
        {
            ItemsSource = AutoCompleteSource;
            IsDropDownOpen = true;
        }
    }
}
