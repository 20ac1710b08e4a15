/*
 * Wraps the Win32 private profile functions from kernel32 to write and read single key values,
 * addressed by section, in an INI file.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Sytazo.SEP.Foundation.Utilities {
    public class IniUtility {
        [DllImport( "kernel32" )]
        private static extern long WritePrivateProfileString( string section, string key, string val, string filePath );

        [DllImport( "kernel32" )]
        private static extern int GetPrivateProfileString( string section, string key, string def, StringBuilder retVal, int size, string filePath );

        /// <summary>
        /// In the Win32 function, a null value deletes the key and a null key deletes the whole
        /// section.
        /// </summary>
        public static void Write( string section, string key, string value, string path ) {
            WritePrivateProfileString( section, key, value, path );
        }

        public static string ReadValue( string section, string key, string path ) {
            // Reads through a fixed 1024-character buffer, so longer values come back cut to 1023
            // characters. A missing key or file yields the empty default.
            StringBuilder temp = new StringBuilder( 1024 );
            GetPrivateProfileString( section, key, "", temp, 1024, path );

            return temp.ToString();
        }
    }
}
