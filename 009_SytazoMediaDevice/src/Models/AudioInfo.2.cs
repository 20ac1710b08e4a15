using System.Runtime.InteropServices.ComTypes;
namespace Sytazo.MediaDevice.Models
{
    /// <summary>
    ///     音频信息
    /// </summary>
    public class AudioInfo : IDeviceInfo
    {
        /// <summary>
        /// Empty strings rather than null. Moniker stays null until the object is filled from
        /// enumeration.
        /// </summary>
        public AudioInfo()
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
        /// DirectShow moniker used to bind the device. It is null unless set.
        /// </summary>
        public IMoniker Moniker { get; set; }
    }
}
