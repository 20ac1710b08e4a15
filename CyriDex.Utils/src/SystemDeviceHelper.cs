/*
 * Asks the Windows multimedia API (winmm) how many wave output devices exist and what each one is
 * called.
 */
using System;
using System.Runtime.InteropServices;

namespace CyriDex.Utils
{
    public static class SystemDeviceHelper
    {
        /// <summary>
        /// Field order and sizes mirror the native WAVEOUTCAPS layout; szPname is marshaled as an
        /// inline buffer of 32 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct WAVEOUTCAPS
        {
            public ushort wMid;
            public ushort wPid;
            public uint vDriverVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szPname;
            public uint dwFormats;
            public ushort wChannels;
            public ushort wReserved1;
            public uint dwSupport;
        }

        [DllImport("winmm.dll", SetLastError = true)]
        private static extern uint waveOutGetNumDevs();

        [DllImport("winmm.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint waveOutGetDevCaps(
            uint hwo,
            ref WAVEOUTCAPS pwoc,
            uint cbwoc);

        public static bool HasWaveOutputDevice()
        {
            // Queries the device count twice, once to print it to the console and once to produce
            // the result.
            Console.WriteLine(waveOutGetNumDevs());
            return waveOutGetNumDevs() != 0;
        }

        public static string[] GetSoundDevices()
        {
            var count = waveOutGetNumDevs();
            var names = new string[count];
            WAVEOUTCAPS caps = default(WAVEOUTCAPS);
            // Device ids run from 0 to count-1. One caps struct is reused, and its marshaled size
            // is passed so the API knows how much to fill.
            for (uint i = 0; i < count; i++)
            {
                waveOutGetDevCaps(i, ref caps, (uint)Marshal.SizeOf(caps));
                names[i] = caps.szPname;
            }
            return names;
        }
    }
}
