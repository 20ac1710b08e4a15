using System;
namespace Sytazo.MediaDevice.Models
{
    /// <summary>
    ///     音频模型
    /// </summary>
    public class AudioEventArgs : EventArgs
    {
        /// <summary>
        ///     最新 峰值
        /// </summary>
        public float LastPeak;
    }
}
