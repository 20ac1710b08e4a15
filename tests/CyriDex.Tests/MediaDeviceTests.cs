/*
 * Checks the video and audio device services against a device list that DsDevice reads from the
 * file an environment variable names. Each line has "|"-separated fields: kind, name, device path
 * and, for video, space-separated WIDTHxHEIGHTxN formats. xUnit builds a new instance per case, so
 * the constructor writes the same three devices every time, and Dispose clears the variable and
 * deletes the file. The cases cover enumeration, resolution filtering, a missing device file, and
 * audio setup without a name.
 */
using System;
using System.IO;
using System.Linq;
using DirectShowLib;
using Sytazo.MediaDevice.Models;
using Sytazo.MediaDevice.Services;
using Xunit;

namespace CyriDex.Tests
{
    /// <summary>
    /// The DirectShow stand-in reads its devices from the file that an environment variable names,
    /// so these cases share one class and never run at the same time.
    /// </summary>
    public class MediaDeviceTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty, uniquely named file, which the constructor then fills.
        /// </summary>
        private readonly string _deviceFile = Path.GetTempFileName();

        public MediaDeviceTests()
        {
            File.WriteAllLines(_deviceFile, new[]
            {
                @"video|USB Camera|\\?\usb#cam1|640x480x16 1280x720x24 800x600x0 640x480x24 320x240x24 1280x720x24",
                @"video|Virtual Camera|\\?\root#cam2|",
                @"audio|Microphone (USB Audio)|\\?\usb#mic1"
            });
            Environment.SetEnvironmentVariable(DsDevice.DeviceFileVariable, _deviceFile);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(DsDevice.DeviceFileVariable, null);
            File.Delete(_deviceFile);
        }

        [Fact]
        public void DevicesComeFromTheDeviceFile()
        {
            // Both cameras are listed in file order, including the one with no formats. The single
            // audio line gives the only audio device.
            var videos = DeviceServiceManager.VideoInputService.GetDevicesInfo();
            Assert.Equal(new[] { "USB Camera", "Virtual Camera" }, videos.Select(v => v.DeviceName));
            Assert.Equal(@"\\?\usb#cam1", videos[0].DevicePath);
            Assert.IsType<VideoInfo>(videos[0]);
            Assert.NotNull(videos[0].Moniker);
            var audio = Assert.Single(DeviceServiceManager.AudioInputService.GetDevicesInfo());
            Assert.Equal("Microphone (USB Audio)", audio.DeviceName);
            Assert.IsType<AudioInfo>(audio);
        }

        [Fact]
        public void ResolutionsKeepTheDeepestFormatsOnceEachByWidth()
        {
            var service = DeviceServiceManager.VideoInputService;
            // Of the six formats, the one ending in 0 is dropped. 640x480 (at 16 and 24) and the
            // repeated 1280x720x24 each leave one entry, and the result is ordered by width: 320,
            // 640, 1280.
            var expected = new[] { "320x240", "640x480", "1280x720" };
            Assert.Equal(expected, service.GetAllAvailableResolution(@"\\?\usb#cam1").Select(r => r.Width + "x" + r.Height));
            Assert.Equal(expected, service.GetAllAvailableResolution(service.GetDevicesInfo()[0]).Select(r => r.Width + "x" + r.Height));
            // An unknown path, a camera with no formats, and a VideoInfo without a moniker all
            // give empty lists rather than errors.
            Assert.Empty(service.GetAllAvailableResolution(@"\\?\usb#none"));
            Assert.Empty(service.GetAllAvailableResolution(@"\\?\root#cam2"));
            Assert.Empty(service.GetAllAvailableResolution(new VideoInfo { DevicePath = "no moniker" }));
        }

        [Fact]
        public void NoDeviceFileMeansNoDevices()
        {
            // Clearing the variable inside the case leaves no device file to read. Dispose clears
            // it again afterwards.
            Environment.SetEnvironmentVariable(DsDevice.DeviceFileVariable, null);
            Assert.Empty(DeviceServiceManager.VideoInputService.GetDevicesInfo());
            Assert.Empty(DeviceServiceManager.AudioInputService.GetDevicesInfo());
            Assert.Empty(DeviceServiceManager.VideoInputService.GetAllAvailableResolution(@"\\?\usb#cam1"));
        }

        [Fact]
        public void AudioInputNeedsADeviceName()
        {
            // Both an empty and a null name make InitialAudioInput return false.
            Assert.False(DeviceServiceManager.AudioInputService.InitialAudioInput(string.Empty));
            Assert.False(DeviceServiceManager.AudioInputService.InitialAudioInput(null));
        }
    }
}
