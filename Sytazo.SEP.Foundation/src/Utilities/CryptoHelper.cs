/*
 * Turns a string into the lowercase hex form of the MD5 hash of its UTF-8 bytes. LoginReqeust uses
 * it for the password.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Sytazo.SEP.Foundation.Utilities {
    public class CryptoHelper {
        public static string Encrypt32( string valueToEncrypt ) {
            if ( valueToEncrypt == null ) {
                throw new ArgumentNullException( "valueToEncrypt" );
            }

            // 把原始数据转换成UTF8字节数组
            var bytes = Encoding.UTF8.GetBytes( valueToEncrypt );

            // MD5 yields 16 bytes and each byte becomes two hex digits, so every result is 32
            // characters long, even for an empty input.
            using ( MD5CryptoServiceProvider encryptionService = new MD5CryptoServiceProvider() ) {
                // 开始加密
                var passwordResults = encryptionService.ComputeHash( bytes );

                // 把每一个字节都转换为16进制的字符串
                StringBuilder stringBuilder = new StringBuilder();
                for ( int i = 0; i < passwordResults.Length; i++ ) {
                    // The x2 format pads to two lowercase digits, so a byte of 10 becomes 0a
                    // rather than a.
                    stringBuilder.Append( passwordResults[ i ].ToString( "x2" ) );
                }

                // 返回没个字符都转换为16进制字符串
                return stringBuilder.ToString();
            }
        }
    }
}
