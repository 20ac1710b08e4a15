using System.Collections.Generic;
using Sytazo.MediaDevice.Models;
namespace Sytazo.MediaDevice.Services.Videos
{
    /// <summary>
    /// 视频输入服务接口
    /// </summary>
    public interface IVideoInputService : IDeviceInputService
    {
        /// <summary>
        ///     获取所有的 可用 分辨率
        /// </summary>
        /// <returns></returns>
        IList<VideoInfo.Resolution> GetAllAvailableResolution(string devicePath);
        /// <summary>
        /// 获取所有的 支持的分辨率
        /// </summary>
        /// <param name="videoInfo"></param>
        /// <returns></returns>
        IList<VideoInfo.Resolution> GetAllAvailableResolution(IDeviceInfo videoInfo);

    }
}
