/*
 * Reads the login reply: a token id plus a nested user object. The user object stays private and
 * is exposed only through three read-only string properties.
 */
using System.Runtime.Serialization;

namespace Sytazo.SEP.Foundation.Account {
    [DataContract]
    public class LoginResponse : BasicResponse {
        [DataMember( Name = "tokenId" )]
        public string TokenId { get; set; }

        [DataMember( Name = "user" )]
        UserInfo User { get; set; }

        /// <summary>
        /// Each accessor returns an empty string when the reply had no user object, so callers need
        /// no null check. A user object that is present but lacks a field still yields null for
        /// that field.
        /// </summary>
        public string UserId {
            get { return User == null ? string.Empty : User.UserId; }
        }

        public string UserName {
            get { return User == null ? string.Empty : User.UserName; }
        }
        
        public string UserPhoto {
            get { return User == null ? string.Empty : User.UserPhoto; }
        }

        [DataContract]
        private class UserInfo {
            [DataMember( Name = "userName" )]
            public string UserId { get; set; }

            [DataMember( Name = "cnname" )]
            public string UserName { get; set; }

            [DataMember( Name = "photoURL" )]
            public string UserPhoto { get; set; }
        }
    }

    /// <summary>
    /// Plain holder with no data contract attributes. It is a separate type from the private nested
    /// UserInfo that receives the deserialized user.
    /// </summary>
    public class UserInfo {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserPhoto { get; set; }
    }
}
