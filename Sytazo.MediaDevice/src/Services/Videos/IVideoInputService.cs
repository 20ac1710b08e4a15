/*
 * Video service contract: lists video devices and reports the frame sizes a device offers, looked
 * up by path or by info entry.
 */
using System.Collections.Generic;
using Sytazo.MediaDevice.Services;
using Sytazo.MediaDevice.Models;

namespace Sytazo.MediaDevice.Services.Videos
{
    public interface IVideoInputService : IDeviceInputService
    {
        IList<VideoInfo.Resolution> GetAllAvailableResolution(string devicePath);

        IList<VideoInfo.Resolution> GetAllAvailableResolution(IDeviceInfo videoInfo);
    }
}
