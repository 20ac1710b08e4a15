using System.Runtime.InteropServices.ComTypes;
namespace Sytazo.MediaDevice.Models
{
    /// <summary>
    ///     设备信息 接口
    /// </summary>
    public interface IDeviceInfo
    {
        /// <summary>
        ///     设备名称
        /// </summary>
        string DeviceName { get; set; }
        /// <summary>
        ///     设备路径
        /// </summary>
        string DevicePath { get; set; }
        /// <summary>
        /// DirectShow moniker from enumeration. GetAllAvailableResolution binds the capture filter
        /// through it.
        /// </summary>
        IMoniker Moniker { get; set; }
    }
}
