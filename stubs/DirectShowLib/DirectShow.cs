// Stand-in for DirectShow capture devices (DirectShowLib is not served here): own code written from
// what Sytazo.MediaDevice calls. The devices and each video device's formats come from the file that
// the environment variable DIRECTSHOW_DEVICE_FILE names, one device a line:
//   video|<name>|<device path>|<width>x<height>x<bit count> ...
//   audio|<name>|<device path>
// With no file there are no devices, as on a machine without cameras or microphones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid AudioInputDevice = new Guid("33d9a762-90c8-11d0-bd43-00a0c911ce86");
        public static readonly Guid VideoInputDevice = new Guid("860bb310-5d01-11d0-bd3b-00a0c911ce86");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("fb6c4281-0353-11d1-905f-0000c0cc16ba");
    }

    public class DsDevice
    {
        public const string DeviceFileVariable = "DIRECTSHOW_DEVICE_FILE";

        /// <summary>
        /// DirectShowLib's DsDevice has a public constructor that takes a system moniker; here only
        /// GetDevicesOfCat builds devices, from the fields of the device file.
        /// </summary>
        private DsDevice(string name, string devicePath, IList<int[]> formats)
        {
            Name = name;
            DevicePath = devicePath;
            Mon = new DeviceMoniker(this);
            Formats = formats;
        }

        public string Name { get; private set; }

        public string DevicePath { get; private set; }

        public IMoniker Mon { get; private set; }

        /// <summary>Width, height and bit count of each format, in the file's order.</summary>
        internal IList<int[]> Formats { get; private set; }

        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            var path = Environment.GetEnvironmentVariable(DeviceFileVariable);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new DsDevice[0];
            }
            // A category other than video or audio input matches no line and gives no devices,
            // whereas DirectShowLib asks the system device enumerator for any category.
            var kind = category == FilterCategory.VideoInputDevice ? "video" : category == FilterCategory.AudioInputDevice ? "audio" : null;
            return File.ReadAllLines(path)
                .Select(line => line.Split('|'))
                .Where(fields => fields.Length >= 3 && fields[0].Trim() == kind)
                .Select(fields => new DsDevice(fields[1].Trim(), fields[2].Trim(),
                    fields.Length > 3
                        ? fields[3].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(format => format.Split('x').Select(int.Parse).ToArray()).ToList()
                        : new List<int[]>()))
                .ToArray();
        }
    }

    /// <summary>
    /// The moniker that FilterGraph binds to its device; none of IMoniker's own members is used.
    /// </summary>
    internal class DeviceMoniker : IMoniker
    {
        internal DeviceMoniker(DsDevice device) { Device = device; }

        internal DsDevice Device { get; private set; }

        /// <summary>
        /// Each IMoniker member throws NotSupportedException here, unlike the device monikers that
        /// DirectShow enumerates, which implement them; FilterGraph reads this moniker through
        /// Device.
        /// </summary>
        public void GetDisplayName(IBindCtx pbc, IMoniker pmkToLeft, out string ppszDisplayName) { throw new NotSupportedException(); }
        public void BindToObject(IBindCtx pbc, IMoniker pmkToLeft, ref Guid riidResult, out object ppvResult) { throw new NotSupportedException(); }
        public void BindToStorage(IBindCtx pbc, IMoniker pmkToLeft, ref Guid riid, out object ppvObj) { throw new NotSupportedException(); }
        public void Reduce(IBindCtx pbc, int dwReduceHowFar, ref IMoniker ppmkToLeft, out IMoniker ppmkReduced) { throw new NotSupportedException(); }
        public void ComposeWith(IMoniker pmkRight, bool fOnlyIfNotGeneric, out IMoniker ppmkComposite) { throw new NotSupportedException(); }
        public void Enum(bool fForward, out IEnumMoniker ppenumMoniker) { throw new NotSupportedException(); }
        public int IsEqual(IMoniker pmkOtherMoniker) { throw new NotSupportedException(); }
        public void Hash(out int pdwHash) { throw new NotSupportedException(); }
        public int IsRunning(IBindCtx pbc, IMoniker pmkToLeft, IMoniker pmkNewlyRunning) { throw new NotSupportedException(); }
        public void GetTimeOfLastChange(IBindCtx pbc, IMoniker pmkToLeft, out System.Runtime.InteropServices.ComTypes.FILETIME pFileTime) { throw new NotSupportedException(); }
        public void Inverse(out IMoniker ppmk) { throw new NotSupportedException(); }
        public void CommonPrefixWith(IMoniker pmkOther, out IMoniker ppmkPrefix) { throw new NotSupportedException(); }
        public void RelativePathTo(IMoniker pmkOther, out IMoniker ppmkRelPath) { throw new NotSupportedException(); }
        public void ParseDisplayName(IBindCtx pbc, IMoniker pmkToLeft, string pszDisplayName, out int pchEaten, out IMoniker ppmkOut) { throw new NotSupportedException(); }
        public int IsSystemMoniker(out int pdwMksys) { throw new NotSupportedException(); }
        public void GetClassID(out Guid pClassID) { throw new NotSupportedException(); }
        public int IsDirty() { throw new NotSupportedException(); }
        public void Load(IStream pStm) { throw new NotSupportedException(); }
        public void Save(IStream pStm, bool fClearDirty) { throw new NotSupportedException(); }
        public void GetSizeMax(out long pcbSize) { throw new NotSupportedException(); }
    }

    public interface IBaseFilter
    {
    }

    public interface IFilterGraph2
    {
        int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter);
    }

    public class FilterGraph : IFilterGraph2
    {
        /// <summary>
        /// Binds the device that the moniker names; fails (null filter) for any other moniker.
        /// </summary>
        public int AddSourceFilterForMoniker(IMoniker pMoniker, IBindCtx pCtx, string lpcwstrFilterName, out IBaseFilter ppFilter)
        {
            var moniker = pMoniker as DeviceMoniker;
            ppFilter = moniker == null ? null : new CaptureFilter(moniker.Device);
            return moniker == null ? unchecked((int)0x80004005) : 0;
        }
    }

    internal class CaptureFilter : IBaseFilter
    {
        internal CaptureFilter(DsDevice device) { Device = device; }

        internal DsDevice Device { get; private set; }
    }

    public static class DsFindPin
    {
        /// <summary>
        /// A video device has one capture pin; anything else has none.
        /// </summary>
        public static IPin ByCategory(IBaseFilter vSource, Guid pinCategory, int iIndex)
        {
            var filter = vSource as CaptureFilter;
            return filter != null && pinCategory == PinCategory.Capture && iIndex == 0 && filter.Device.Formats.Count > 0
                ? new CapturePin(filter.Device.Formats)
                : null;
        }
    }

    public interface IPin
    {
        int EnumMediaTypes(out IEnumMediaTypes ppEnum);
    }

    public interface IEnumMediaTypes
    {
        int Next(int cMediaTypes, AMMediaType[] ppMediaTypes, IntPtr pcFetched);
    }

    internal class CapturePin : IPin, IEnumMediaTypes
    {
        private readonly IList<int[]> _formats;
        private int _next;

        internal CapturePin(IList<int[]> formats) { _formats = formats; }

        public int EnumMediaTypes(out IEnumMediaTypes ppEnum)
        {
            ppEnum = new CapturePin(_formats);
            return 0;
        }

        /// <summary>
        /// Fills the array with the next formats, null where none is left; each format block is
        /// unmanaged memory laid out as a VideoInfoHeader. S_FALSE (1) once the list runs out.
        /// </summary>
        public int Next(int cMediaTypes, AMMediaType[] ppMediaTypes, IntPtr pcFetched)
        {
            var fetched = 0;
            for (var i = 0; i < cMediaTypes; i++)
            {
                ppMediaTypes[i] = null;
                if (_next < _formats.Count)
                {
                    var format = _formats[_next++];
                    var header = new VideoInfoHeader();
                    header.BmiHeader.Size = Marshal.SizeOf(typeof(BitmapInfoHeader));
                    header.BmiHeader.Width = format[0];
                    header.BmiHeader.Height = format[1];
                    header.BmiHeader.Planes = 1;
                    header.BmiHeader.BitCount = (short)format[2];
                    var block = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(VideoInfoHeader)));
                    Marshal.StructureToPtr(header, block, false);
                    ppMediaTypes[i] = new AMMediaType { formatPtr = block };
                    fetched++;
                }
            }
            if (pcFetched != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcFetched, fetched);
            }
            return fetched == cMediaTypes ? 0 : 1;
        }
    }

    /// <summary>
    /// Only formatPtr is declared here; DirectShowLib's AMMediaType also has majorType, subType,
    /// formatType, formatSize and unkPtr, among others.
    /// </summary>
    public class AMMediaType
    {
        public IntPtr formatPtr;
    }

    public static class DsUtils
    {
        /// <summary>
        /// Frees the format block that the enumerator allocated.
        /// </summary>
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            // DirectShowLib's version also zeroes formatSize and releases unkPtr, fields this
            // AMMediaType lacks.
            if (mediaType.formatPtr != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(mediaType.formatPtr);
                mediaType.formatPtr = IntPtr.Zero;
            }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public DsRect SrcRect;
        public DsRect TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }
}
