/*
 * Plain data holder for one video input device, with the same fields as the audio entry. It also
 * nests a width-and-height pair that reports the frame sizes a device supports.
 */
using System.Runtime.InteropServices.ComTypes;

namespace Sytazo.MediaDevice.Models
{
    public class VideoInfo: IDeviceInfo
    {
        public struct Resolution
        {
            public double Width { get; set; }
            public double Height { get; set; }
        }

        public string DeviceName
        {
            get;
            set;
        }

        public string DevicePath
        {
            get;
            set;
        }

        public IMoniker Moniker
        {
            get;
            set;
        }


        public VideoInfo()
        {
            DevicePath = string.Empty;
            DeviceName = string.Empty;
        }
    }
}
