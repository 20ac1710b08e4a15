/*
 * Builds the POST body for the login endpoint. It sends the user id and password under the JSON
 * names userName and userPassword. By default the password is replaced with the lowercase hex MD5
 * hash from CryptoHelper.Encrypt32.
 */
using System.Runtime.Serialization;
using Sytazo.Pipe.Http;
using Sytazo.SEP.Foundation.Utilities;

namespace Sytazo.SEP.Foundation.Account
{
    [Reqeust(AccountApis.Login, ReqeustType.Post, ApiPrefix = AccountApis.Prefix)]
    [DataContract]
    public class LoginReqeust : BasicPostRequest {
        [DataMember( Name = "userName" )]
        public string UserId { get; set; }

        [DataMember( Name = "userPassword" )]
        public string Password { get; set; }
        

        public LoginReqeust( string userId, string password, bool autoEncrypt = true ) {
            UserId = userId;
            // A null password is hashed as an empty string, because Encrypt32 throws on null. With
            // autoEncrypt false the value is sent exactly as given, null included.
            if ( autoEncrypt ) {
                Password = CryptoHelper.Encrypt32( password ?? string.Empty ).ToLower();
            } else {
                Password = password;
            }
        }
    }
}
