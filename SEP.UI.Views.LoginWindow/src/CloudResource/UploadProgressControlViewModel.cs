/*
 * Four progress values for binding. Every setter raises PropertyChanged with its own name on every
 * set, even when the value is the same.
 */
using Sytazo.SEP.Foundation.ViewModels;

namespace SEP.UI.Views_.LoginWindow.CloudResource
{
    /// <summary>
    /// Progress of the upload queue: bytes of the current file, and files done of files queued.
    /// </summary>
    public class UploadProgressControlViewModel : NotificationObject
    {
        /// <summary>
        /// No range is checked here; the scale is whatever the writer uses.
        /// </summary>
        private double _currentProgress;
        private double _totalProgress;
        private int _currentProgressCount;
        private int _totalProgressCount;

        public double CurrentProgress
        {
            get { return _currentProgress; }
            // The name is passed as a string, so it must match the property for bindings to
            // refresh.
            set { _currentProgress = value; RaisePropertyChanged("CurrentProgress"); }
        }

        public double TotalProgress
        {
            get { return _totalProgress; }
            set { _totalProgress = value; RaisePropertyChanged("TotalProgress"); }
        }

        public int CurrentProgressCount
        {
            get { return _currentProgressCount; }
            set { _currentProgressCount = value; RaisePropertyChanged("CurrentProgressCount"); }
        }

        public int TotalProgressCount
        {
            get { return _totalProgressCount; }
            set { _totalProgressCount = value; RaisePropertyChanged("TotalProgressCount"); }
        }
    }
}
