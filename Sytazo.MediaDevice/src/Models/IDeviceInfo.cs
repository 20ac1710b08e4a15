/*
 * Shared shape of a device entry: display name, device path and COM moniker.
 */
using System.Runtime.InteropServices.ComTypes;

namespace Sytazo.MediaDevice.Models
{
    public interface IDeviceInfo
    {
      string DeviceName { get; set; }

      string DevicePath { get; set; }

      IMoniker Moniker { get; set; }
        
    }
}
