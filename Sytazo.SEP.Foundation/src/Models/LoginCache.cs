/*
 * Persists login state in an INI file inside a subfolder of the user's Personal folder, with every
 * entry in the Login section. Global flags, the remembered user list and the last or logged-in
 * user sit under keys starting with #. Each user's password and portrait are stored as one JSON
 * object under the user's own name as the key. Every access goes straight through Read and Write
 * to the Win32 profile functions, so nothing is held in memory and every get rereads the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using Sytazo.SEP.Foundation.Utilities;

namespace Sytazo.SEP.Foundation.Models {
    public class LoginCache {
        private const string HttpPrefix = "http://";
        private const string HttpsPrefix = "https://";
        private const string Section    = "Login";
        private readonly string _cachePath;

        /// <summary>
        /// Creates the folder on first use. The name becomes the INI file name inside it, so
        /// different names give separate caches.
        /// </summary>
        public LoginCache( string name ) {
            string userDataDirectory = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), "Velsatec" );
            if ( !Directory.Exists( userDataDirectory ) ) {
                Directory.CreateDirectory( userDataDirectory );
            }


            _cachePath = Path.Combine( userDataDirectory, name );
        }


        /// <summary>
        /// Stored as JSON array text. An absent, empty or unparsable value yields a new empty list
        /// rather than null.
        /// </summary>
        public IList<String> UserList {
            get {
                string value = Read( "#UserList", string.Empty );
                if ( string.IsNullOrEmpty( value ) ) {
                    return new List<string>();
                }
                try {
                    return JsonUtility.Deserialize<IList<string>>( Encoding.UTF8.GetBytes( value ) );
                } catch ( Exception ) {
                    return new List<string>();
                }
            }
            // The setter replaces the whole list. Changes made to a list returned by the getter
            // are not saved until that list is assigned back.
            set { Write( "#UserList", Encoding.UTF8.GetString( JsonUtility.Serialize( value ) ) ); }
        }

        /// <summary>
        /// Flags are stored as "1" or "0". Any other text, or a missing key, reads as false.
        /// </summary>
        public Boolean Alive {
            get { return Read( "#Alive", "0" ) == "1"; }
            set { Write( "#Alive", value ? "1" : "0" ); }
        }

        public bool GetIsLogged() {
            return Read( "#IsLogged", "0" ) == "1";
        }

        public void SetIsLogged( bool isLogged ) {
            Write( "#IsLogged", isLogged ? "1" : "0" );
        }

        public string GetLoggedUser() {
            return Read( "#LoggedUser", string.Empty );
        }

        public void SetLoggedUser( string user ) {
            Write( "#LoggedUser", user );
        }

        /// <summary>
        /// An empty stored value, or one that cannot be decrypted for the current Windows user,
        /// reads back as an empty string.
        /// </summary>
        public string GetLoggedPassword() {
            return Unprotect( Read( "#LoggedPassword", string.Empty ) );
        }

        public void SetLoggedPassword( string password ) {
            Write( "#LoggedPassword", Protect( password ) );
        }

        public string GetLastUser() {
            return Read( "#LastUser", string.Empty );
        }

        /// <summary>
        /// Reads the list, appends the name only if it is absent by case-sensitive comparison, and
        /// writes the list back. When nothing changes, nothing is written.
        /// </summary>
        public void TryAddUser( string user ) {
            List<string> users = UserList.ToList();
            if ( !users.Contains( user ) ) {
                users.Add( user );
                UserList = users;
            }
        }

        public void SetLastUser( string user ) {
            Write( "#LastUser", user );
        }

        public string GetWebAddress() {
            // Falls back to a built-in default address when the key is missing or empty.
            string address = Read( "#WebAddress", "class.example:9093" );
            return address.StartsWith( HttpPrefix ) || address.StartsWith( HttpsPrefix ) ? address : HttpPrefix + address;
        }

        public void SetWebAddress( string address ) {
            Write( "#WebAddress", address );
        }

        /// <summary>
        /// Returns true only when a stored entry exists and its password decrypts to non-empty
        /// text. An entry that holds only a portrait gives false.
        /// </summary>
        public bool TryGetPassword( string user, out string password ) {
            UserInfo info;
            if ( TryGetUserInfo( user, out info ) ) {
                password = Unprotect( info.Password );
                return !string.IsNullOrEmpty( password );
            }
            password = string.Empty;
            return false;
        }

        /// <summary>
        /// Reads the entry, changes it and writes it back, so an existing portrait survives while
        /// the password is replaced. A user with no entry gets a fresh one.
        /// </summary>
        public void SetPassword( string user, string password ) {
            UserInfo info;
            if ( !TryGetUserInfo( user, out info ) ) {
                info = new UserInfo();
            }
            info.Password = Protect( password );
            SetUserInfo( user, info );
        }

        /// <summary>
        /// Unlike TryGetPassword, this succeeds for any stored entry, and returns an empty string
        /// when the portrait is missing.
        /// </summary>
        public bool TryGetPortrait( string user, out string portrait ) {
            UserInfo info;
            if ( TryGetUserInfo( user, out info ) ) {
                portrait = info.UserPortrait ?? string.Empty;
                return true;
            }
            portrait = string.Empty;
            return false;
        }
        /// <summary>
        /// Uses the same read, change and write-back as SetPassword, so the stored password
        /// survives a portrait change.
        /// </summary>
        public void SetPortrait( string user, string portrait )
        {
            UserInfo info;
            if ( !TryGetUserInfo( user, out info ) )
            {
                info = new UserInfo();
            }
            info.UserPortrait = portrait;
            SetUserInfo( user, info );
        }

        /// <summary>
        /// Writes an empty value, which later reads treat as absent because TryRead counts empty as
        /// missing. The name is not removed from UserList.
        /// </summary>
        public void RemoveUser( string user ) {
            Write( user, string.Empty );
        }

        /// <summary>
        /// An empty value and JSON that fails to parse both return false with a blank UserInfo,
        /// which the setters then fill and save.
        /// </summary>
        private bool TryGetUserInfo( string userId, out UserInfo userInfo ) {
            string value = Read( userId, string.Empty );
            if ( string.IsNullOrEmpty( value ) ) {
                userInfo = new UserInfo();
                return false;
            }
            try {
                userInfo = JsonUtility.Deserialize<UserInfo>( Encoding.UTF8.GetBytes( value ) );
                return true;
            } catch ( Exception ) {
                userInfo = new UserInfo();
                return false;
            }
        }

        /// <summary>
        /// Overwrites the user's whole entry with the serialized object, so both fields are always
        /// written together.
        /// </summary>
        private void SetUserInfo( string userId, UserInfo userInfo ) {
            Write( userId, Encoding.UTF8.GetString( JsonUtility.Serialize( userInfo ) ) );
        }

        /// <summary>
        /// Private mirror of the stored per-user JSON. Password and Portrait are the keys inside
        /// each user's value.
        /// </summary>
        [DataContract]
        private class UserInfo {
            [DataMember( Name = "Password" )]
            public string Password { get; set; }

            [DataMember( Name = "Portrait" )]
            public string UserPortrait { get; set; }
        }

        // Passwords are kept encrypted for the current Windows user, never as plain text.
        private static string Protect( string value ) {
            // Null or empty input is stored as empty, and Unprotect maps empty back to empty.
            if ( string.IsNullOrEmpty( value ) ) {
                return string.Empty;
            }
            // DPAPI output is binary, so Base64 turns it into text that an INI value can hold.
            return Convert.ToBase64String( ProtectedData.Protect( Encoding.UTF8.GetBytes( value ), null, DataProtectionScope.CurrentUser ) );
        }

        private static string Unprotect( string value ) {
            if ( string.IsNullOrEmpty( value ) ) {
                return string.Empty;
            }
            // Bad Base64, or data protected under another Windows user, is caught and read as an
            // empty string.
            try {
                return Encoding.UTF8.GetString( ProtectedData.Unprotect( Convert.FromBase64String( value ), null, DataProtectionScope.CurrentUser ) );
            } catch ( Exception ) {
                return string.Empty;
            }
        }

        private void Write( string key, string value ) {
            // Each write goes to the file immediately.
            IniUtility.Write( Section, key, value, _cachePath );
        }

        private bool TryRead( string key, out string value ) {
            // The profile call returns an empty string both for a missing key and for a stored
            // empty value, so Read falls back to its default in both cases.
            value = IniUtility.ReadValue( Section, key, _cachePath );
            return !String.IsNullOrEmpty( value );
        }

        private string Read( string key, string defaultValue ) {
            string result;
            return TryRead( key, out result ) ? result : defaultValue;
        }
    }
}
