using System.Runtime.InteropServices.ComTypes;
namespace Sytazo.MediaDevice.Models
{
    /// <summary>
    ///     视频信息
    /// </summary>
    public class VideoInfo : IDeviceInfo
    {
        /// <summary>
        /// Starts with empty strings. Moniker stays null until enumeration sets it, and resolution
        /// lookup needs it.
        /// </summary>
        public VideoInfo()
        {
            DevicePath = string.Empty;
            DeviceName = string.Empty;
        }
        /// <summary>
        ///     设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        ///     设备路径
        /// </summary>
        public string DevicePath { get; set; }

        /// <summary>
        /// Set from DsDevice.Mon. Resolution lookup adds the source filter with it, so a null here
        /// yields an empty list.
        /// </summary>
        public IMoniker Moniker { get; set; }
        /// <summary>
        ///     分辨率
        /// </summary>
        public struct Resolution
        {
            /// <summary>
            ///     宽度
            /// </summary>
            public double Width { get; set; }
            /// <summary>
            ///     高度
            /// </summary>
            public double Height { get; set; }
        }
    }
}
