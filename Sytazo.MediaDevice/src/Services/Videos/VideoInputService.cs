/*
 * Enumerates DirectShow video input devices and inspects a chosen device's capture formats to
 * report the frame sizes it offers. GetDevicesInfo builds entries that keep each device's moniker.
 * The path-based lookup enumerates devices again, picks the first with an equal path and passes it
 * to the info-based scan. That scan builds a temporary filter graph, adds the device by its
 * moniker, and walks the media types of its capture pin. It discards earlier sizes whenever a
 * deeper bit depth appears. The COM objects it obtains are released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DirectShowLib;
using Sytazo.MediaDevice.Models;

namespace Sytazo.MediaDevice.Services.Videos
{
    public class VideoInputService : IVideoInputService
    {
        /// <summary>
        /// Each DirectShow video input device becomes a VideoInfo; the moniker is kept so the
        /// device can later be opened as a source filter.
        /// </summary>
        public IList<IDeviceInfo> GetDevicesInfo()
        {
            var devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);

            IList<IDeviceInfo> videos = new List<IDeviceInfo>();

            foreach (DsDevice device in devices)
            {
                VideoInfo info = new VideoInfo();
                info.DeviceName = device.Name;
                info.DevicePath = device.DevicePath;
                info.Moniker = device.Mon;
                videos.Add(info);
            }

            return videos;
        }

        /// <summary>
        /// Returns an empty list when no device has exactly this path or when the lookup throws.
        /// Otherwise it returns the info-based scan for the first match.
        /// </summary>
        public IList<VideoInfo.Resolution> GetAllAvailableResolution(string devicePath)
        {
            try
            {
                foreach (var dev in GetDevicesInfo())
                {
                    if (dev.DevicePath == devicePath)
                    {
                        return GetAllAvailableResolution(dev);
                    }
                }

            }
            catch (Exception)
            {
            }

            return new List<VideoInfo.Resolution>();
        }


        /// <summary>
        /// Opens the device as a source filter in a new graph and reads the formats offered by its
        /// first capture pin. Any error ends the scan and returns whatever was gathered up to that
        /// point. The graph, filter, pin and enumerator are released, and each media type freed.
        /// </summary>
        public IList<VideoInfo.Resolution> GetAllAvailableResolution(IDeviceInfo videoInfo)
        {
            List<VideoInfo.Resolution> resolutions = new List<VideoInfo.Resolution>();
            IBaseFilter deviceFilter = null;
            IFilterGraph2 graphBuilder = null;
            IPin capturePin = null;
            IEnumMediaTypes mediaTypeEnum = null;

            try
            {
                graphBuilder = new FilterGraph() as IFilterGraph2;

                // If the graph object lacks IFilterGraph2, the as-cast yields null and an empty
                // list is returned.
                if (graphBuilder != null)
                {
                    graphBuilder.AddSourceFilterForMoniker(videoInfo.Moniker, null,
                        videoInfo.DeviceName, out deviceFilter);
                }
                else
                {
                    return resolutions;
                }

                // Takes the first pin of the capture category (index 0). A device without one
                // yields an empty list.
                capturePin = DsFindPin.ByCategory(deviceFilter, PinCategory.Capture, 0);

                if (capturePin != null)
                {
                    capturePin.EnumMediaTypes(out mediaTypeEnum);

                    AMMediaType[] pinMediaTypes = new AMMediaType[1];
                    var fetched = IntPtr.Zero;
                    // Fetches one media type at a time into the single-slot array. The loop below
                    // relies on the slot being null once nothing more is fetched.
                    mediaTypeEnum.Next(1, pinMediaTypes, fetched);

                    var videoInfoHeader = new VideoInfoHeader();
                    var maxSize = 0;
                    var maxDepth = 0;
                    while (pinMediaTypes.Any() && pinMediaTypes[0] != null)
                    {
                        // Copies the format block into the header object before the media type is
                        // freed, so the fields read below do not depend on the freed memory.
                        Marshal.PtrToStructure(pinMediaTypes[0].formatPtr, videoInfoHeader);
                        DsUtils.FreeAMMediaType(pinMediaTypes[0]);

                        // Entries with a zero header size or a zero bit count are skipped.
                        if (videoInfoHeader.BmiHeader.Size != 0 && videoInfoHeader.BmiHeader.BitCount != 0)
                        {
                            // A deeper bit depth clears the sizes collected so far, but shallower
                            // entries seen later are still added. For example, 640x480 at 16 bits,
                            // then 1280x720 at 24 bits, then 320x240 at 16 bits leave 1280x720 and
                            // 320x240.
                            if (videoInfoHeader.BmiHeader.BitCount > maxDepth)
                            {
                                resolutions.Clear();
                                maxSize = 0;
                                maxDepth = videoInfoHeader.BmiHeader.BitCount;
                            }


                            resolutions.Add(new VideoInfo.Resolution { Width = videoInfoHeader.BmiHeader.Width, Height = videoInfoHeader.BmiHeader.Height });

                            if (videoInfoHeader.BmiHeader.Width > maxSize || videoInfoHeader.BmiHeader.Height > maxSize)
                            {
                                maxSize = Math.Max(videoInfoHeader.BmiHeader.Width, videoInfoHeader.BmiHeader.Height);
                            }
                        }
                        mediaTypeEnum.Next(1, pinMediaTypes, fetched);
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                Release(mediaTypeEnum);
                Release(capturePin);
                Release(deviceFilter);
                Release(graphBuilder);
            }

            // Resolution is a struct, so Distinct compares width and height by value and collapses
            // sizes repeated across pixel formats; the rest are sorted by ascending width.
            return resolutions.Distinct().OrderBy(d => d.Width).ToList();
        }

        /// <summary>
        /// Releases only real COM objects and ignores null or managed references, so the finally
        /// block can run after a partial setup.
        /// </summary>
        private static void Release(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.ReleaseComObject(comObject);
            }
        }
    }
}
