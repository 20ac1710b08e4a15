using System;
using System.Windows;
using System.Windows.Threading;

namespace Sytazo.Windows
{
    public static class DispatcherTask
    {
        /// <summary>
        /// Runs the action once on the UI dispatcher after the delay.
        /// </summary>
        public static void Start(int milliseconds, Action action)
        {
            var timer = new DispatcherTimer(DispatcherPriority.Normal, Application.Current.Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(milliseconds)
            };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                action();
            };
            timer.Start();
        }
    }
}
