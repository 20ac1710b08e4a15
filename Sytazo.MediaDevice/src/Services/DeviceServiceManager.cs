/*
 * Holds one shared video service and one shared audio service, created when this class is first
 * used.
 */
using Sytazo.MediaDevice.Services.Audios;
using Sytazo.MediaDevice.Services.Videos;

namespace Sytazo.MediaDevice.Services
{
    public class DeviceServiceManager
    {
        public static IVideoInputService VideoInputService = new VideoInputService();
        public static IAudioInputService AudioInputService = new AudioInputService();
    }
}
