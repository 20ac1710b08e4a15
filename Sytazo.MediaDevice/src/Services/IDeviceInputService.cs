/*
 * Common contract for services that list the available media devices of one kind as IDeviceInfo
 * entries.
 */
using System.Collections.Generic;

using Sytazo.MediaDevice.Models;

namespace Sytazo.MediaDevice.Services
{
    public interface IDeviceInputService
    {
        /// <summary>
        /// 获取所有多媒体信息设备.
        /// </summary>
        IList<IDeviceInfo> GetDevicesInfo();
    }
}
