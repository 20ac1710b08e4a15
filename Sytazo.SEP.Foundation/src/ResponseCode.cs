using System.Runtime.Serialization.Json;
using System.IO.Compression;
using System.Net.Sockets;

namespace Sytazo.SEP.Foundation
{
    /// <summary>
    /// 响应码状态枚举
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// 未知错误
        /// </summary>
        Unknow = -1,
        /// <summary>
        /// Web请求错误
        /// </summary>
        WebError = 1,
        /// <summary>
        /// 不正确的地址
        /// </summary>
        InvalidUri,
        /// <summary>
        /// 请求超时
        /// </summary>
        TimeOut,
        /// <summary>
        /// 用户名不存在
        /// </summary>
        UserNameNotExist = 402,
        /// <summary>
        /// 密码错误
        /// </summary>
        PasswordIncorrect = 403,
        /// <summary>
        /// OK
        /// </summary>
        OK = 200
    }
}
