using Sytazo.MediaDevice.Services.Audios;
using Sytazo.MediaDevice.Services.Videos;
namespace Sytazo.MediaDevice.Services
{
    /// <summary>
    /// Shared, process-wide service instances, created once when the type is first used. Every
    /// caller gets the same objects and event subscribers.
    /// </summary>
    public class DeviceServiceManager
    {
        /// <summary>
        ///     视频
        /// </summary>
        public static IVideoInputService VideoInputService = new VideoInputService();

        /// <summary>
        ///     音频对象
        /// </summary>
        public static IAudioInputService AudioInputService = new AudioInputService();
    }
}
