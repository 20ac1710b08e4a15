using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;
using DirectShowLib;
using System.Runtime.InteropServices.ComTypes;
using Sytazo.MediaDevice.Models;
namespace Sytazo.MediaDevice.Services.Videos
{
    /// <summary>
    ///     获取相机
    /// </summary>
    public class VideoInputService : IVideoInputService
    {
        /// <summary>
        /// One entry per DirectShow video input device. Each carries the moniker needed later for
        /// resolution lookup.
        /// </summary>
        public IList<IDeviceInfo> GetDevicesInfo()
        {
            DsDevice[] cameraDevicesInfos = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
            IList<IDeviceInfo> result = new List<IDeviceInfo>();
            foreach (DsDevice cameraDevicesInfo in cameraDevicesInfos)
            {
                VideoInfo cameraInfo = new VideoInfo()
                {
                    DeviceName = cameraDevicesInfo.Name,
                    DevicePath = cameraDevicesInfo.DevicePath,
                    Moniker = cameraDevicesInfo.Mon
                };
                result.Add(cameraInfo);
            }
            return result;
        }
        /// <summary>
        ///     获取所有的 可用 分辨率
        /// </summary>
        /// <returns></returns>
        public IList<VideoInfo.Resolution> GetAllAvailableResolution(string devicePath)
        {
            try
            {
                // Re-enumerates and takes the first device whose path matches exactly. An unknown
                // path or a failure returns an empty list.
                var deviceInfos = this.GetDevicesInfo();
                foreach (var videoInfo in deviceInfos)
                {
                    if (videoInfo.DevicePath == devicePath)
                    {
                        return this.GetAllAvailableResolution(videoInfo);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
            //返回 空 对象
            return new List<VideoInfo.Resolution>();
        }

        public IList<VideoInfo.Resolution> GetAllAvailableResolution(IDeviceInfo videoInfo)
        {
            List<VideoInfo.Resolution> result = new List<VideoInfo.Resolution>();
            try
            {
                IBaseFilter capFilter = null;
                // If the graph lacks IFilterGraph2, an empty list is returned.
                if (new FilterGraph() is IFilterGraph2 m_FilterGraph)
                {
                    m_FilterGraph.AddSourceFilterForMoniker(videoInfo.Moniker, null,
                        videoInfo.DeviceName, out capFilter);
                }
                else
                {
                    return result;
                }
                // First capture pin only. Media types on other pins are not considered.
                var pinOut = DsFindPin.ByCategory(capFilter, PinCategory.Capture, 0);
                VideoInfoHeader v = new VideoInfoHeader();
                pinOut.EnumMediaTypes(out IEnumMediaTypes enumMediaTypes);
                AMMediaType[] mediaTypes = new AMMediaType[1];
                var zero = IntPtr.Zero;
                enumMediaTypes.Next(1, mediaTypes, zero);
                //对比分辨率  记录最大宽度，和最大位数的 分辨率
                var maxWidth = 0;
                var maxBitCount = 0;
                while (mediaTypes.Any() && mediaTypes[0] != null)
                {
                    // Copies the format block into the same VideoInfoHeader instance on every
                    // pass, overwriting the previous values.
                    Marshal.PtrToStructure(mediaTypes[0].formatPtr, v as object);
                    // Skips formats whose bitmap header is empty or has no bit depth.
                    if (v.BmiHeader.Size != 0 && v.BmiHeader.BitCount != 0)
                    {
                        // A deeper bit count discards everything collected so far. Only
                        // resolutions at the highest depth seen remain. For example, 16-bit
                        // entries are dropped once a 24-bit one appears.
                        if (v.BmiHeader.BitCount > maxBitCount)
                        {
                            result.Clear();
                            maxWidth = 0;
                            maxBitCount = v.BmiHeader.BitCount;
                        }
                        result.Add(new VideoInfo.Resolution()
                        {
                            Width = v.BmiHeader.Width,
                            Height = v.BmiHeader.Height
                        });
                        if (v.BmiHeader.Width > maxWidth || v.BmiHeader.Height > maxWidth)
                        {
                            maxWidth = Math.Max(v.BmiHeader.Width, v.BmiHeader.Height);
                        }
                    }

                    // The loop ends when Next leaves the slot null, that is, when the enumeration
                    // is exhausted.
                    enumMediaTypes.Next(1, mediaTypes, zero);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            // Formats differing only in subtype or frame rate repeat a size, so Distinct collapses
            // them. Sorted by width ascending. After an exception, whatever had been collected is
            // still returned.
            return result.Distinct().OrderBy(d => d.Width).ToList();
        }

    }
}
