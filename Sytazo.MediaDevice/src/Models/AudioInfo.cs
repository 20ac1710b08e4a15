/*
 * Plain data holder for one audio input device: name, path and COM moniker. Name and path start
 * empty and the moniker starts null.
 */
using System.Runtime.InteropServices.ComTypes;

namespace Sytazo.MediaDevice.Models
{
    public class AudioInfo: IDeviceInfo
    {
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

        public AudioInfo()
        {
            DevicePath = string.Empty;
            DeviceName = string.Empty;
        }
    }
}
