using System.Collections.Generic;
using Sytazo.MediaDevice.Models;
namespace Sytazo.MediaDevice.Services
{
    /// <summary>
    ///     设备服务
    /// </summary>
    public interface IDeviceInputService
    {
        /// <summary>
        ///     获取所有 设备
        /// </summary>
        /// <returns></returns>
        IList<IDeviceInfo> GetDevicesInfo();
    }
}
