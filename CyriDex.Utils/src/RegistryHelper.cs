/*
 * Reads, writes and deletes values under one registry key through a single shared instance. The
 * key is HKEY_LOCAL_MACHINE by default, with a subkey derived from the assembly title. Every
 * operation reopens the key from BaseRegistryKey and SubKey, so changing either property redirects
 * later calls. Read and Write upper-case value names. Failures are logged instead of thrown and
 * are reported as null, false or -1, depending on the method.
 */
using Sytazo.IO.Log;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CyriDex.Utils
{
    public class RegistryHelper
    {
        #region Singleton

        private RegistryHelper()
        {}

        /// <summary>
        /// The only instance; the private constructor keeps callers on GetInstance.
        /// </summary>
        private static readonly RegistryHelper RegistryHelperObj = new RegistryHelper();

        public static RegistryHelper GetInstance()
        {
            return RegistryHelperObj;
        }

        #endregion

        #region Properties

        private String _subKey = String.Empty;
        private RegistryKey _baseRegistryKey = Registry.LocalMachine;

        public string SubKey
        {
            get
            {
                // Derived lazily. A title "Foo" gives "SOFTWARE\Foo". An empty title leaves the
                // field empty, so the name is derived again on each call and comes back empty.
                // With no title attribute, the name is the assembly file name without its
                // extension and without the SOFTWARE prefix.
                if (String.IsNullOrEmpty(_subKey))
                {
                    var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(
                        typeof(AssemblyTitleAttribute), false);
                    if (attributes.Length > 0)
                    {
                        var titleAttribute = (AssemblyTitleAttribute)attributes[0];
                        if (titleAttribute.Title != "")
                        {
                            _subKey = "SOFTWARE\\" + titleAttribute.Title;
                        }
                    }
                    else
                    {
                        _subKey = System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
                    }
                }
                return _subKey;
            }
            // Assigning null or empty makes the getter derive the name again.
            set
            {
                _subKey = value;
            }
        }

        public RegistryKey BaseRegistryKey
        {
            get
            {
                return _baseRegistryKey;
            }
            set
            {
                _baseRegistryKey = value;
            }
        }


        #endregion

        #region Methods

        public String Read(String keyName)
        {
            // The key is opened read-only and outside the try, so an error while opening it
            // propagates to the caller. A missing key or a missing value gives null.
            using (var rk = _baseRegistryKey.OpenSubKey(SubKey))
            {
                if (rk == null) return null;
                try
                {
                    var value = rk.GetValue(keyName.ToUpper());
                    return value == null ? (String)null : value.ToString();
                }
                catch (Exception e)
                {
                    ShowErrorMessage(e, "Reading registry " + keyName.ToUpper());
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns 1 after storing the value, 0 if the subkey could not be created, and -1 after
        /// logging an exception. The subkey is created if it is absent.
        /// </summary>
        public int Write(String keyName, object Value, RegistryValueKind kind = RegistryValueKind.Unknown)
        {
            int result = 0;
            try
            {
                RegistryKey rk = _baseRegistryKey;

                using (var rk2 = rk.CreateSubKey(SubKey))
                {
                    if (rk2 != null)
                    {
                        rk2.SetValue(keyName.ToUpper(), Value, kind);
                        result = 1;
                    }
                }
            }
            catch (Exception e)
            {
                ShowErrorMessage(e, "Writing registry " + keyName.ToUpper());
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Removes the value KeyName, not a key, and does not upper-case the name; registry names
        /// ignore case, so it still matches what Write stored. The subkey is created if it is
        /// absent. A missing value throws, and that exception is logged and gives false.
        /// </summary>
        public bool DeleteKey(String KeyName)
        {
            try
            {
                RegistryKey rk = _baseRegistryKey;
                using (var sk1 = rk.CreateSubKey(SubKey))
                {
                    if (sk1 == null)
                        return true;
                    else
                        sk1.DeleteValue(KeyName);
                }

                return true;
            }
            catch (Exception e)
            {
                ShowErrorMessage(e, "Deleting SubKey " + SubKey);
                return false;
            }
        }

        /// <summary>
        /// Deletes SubKey together with everything beneath it; an absent subkey still counts as
        /// success.
        /// </summary>
        public bool DeleteSubKeyTree()
        {
            try
            {
                RegistryKey rk = _baseRegistryKey;
                using (var sk1 = rk.OpenSubKey(SubKey))
                {
                    if (sk1 != null) rk.DeleteSubKeyTree(SubKey);
                }

                return true;
            }
            catch (Exception e)
            {
                ShowErrorMessage(e, "Deleting SubKey " + SubKey);
                return false;
            }
        }

        /// <summary>
        /// Returns 0 when the subkey does not exist and -1 after a logged error; ValueCount follows
        /// the same rule.
        /// </summary>
        public int SubKeyCount()
        {
            try
            {
                RegistryKey rk = _baseRegistryKey;
                using (var sk1 = rk.OpenSubKey(SubKey))
                {
                    return sk1 != null ? sk1.SubKeyCount : 0;
                }
            }
            catch (Exception e)
            {
                ShowErrorMessage(e, "Retriving subkeys of " + SubKey);
                return -1;
            }
        }

        public int ValueCount()
        {
            try
            {
                RegistryKey rk = _baseRegistryKey;
                using (var sk1 = rk.OpenSubKey(SubKey))
                {
                    return sk1 != null ? sk1.ValueCount : 0;
                }
            }
            catch (Exception e)
            {
                ShowErrorMessage(e, "Retriving keys of " + SubKey);
                return -1;
            }
        }

        /// <summary>
        /// Only writes to the log through LogService; nothing is shown to the user.
        /// </summary>
        private void ShowErrorMessage(Exception ex, string title)
        {
            LogService.WriteError(title, ex);
        }

        #endregion
    }
}
