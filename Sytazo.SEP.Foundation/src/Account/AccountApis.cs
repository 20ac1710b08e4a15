/*
 * Holds the path prefix and relative path for the login endpoint.
 */
using System;
using System.Security.Cryptography;

namespace Sytazo.SEP.Foundation.Account {
    class AccountApis {
        public const String Prefix = "/iclass/ws/";

        public const String Login = "user/authen";
    }
}
