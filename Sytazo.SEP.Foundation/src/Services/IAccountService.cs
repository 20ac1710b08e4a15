using System;
using System.Runtime.Serialization.Json;
using Sytazo.SEP.Foundation.Models;
using Sytazo.SEP.Foundation.Account;

namespace Sytazo.SEP.Foundation.Services
{
    /// <summary>
    /// 账户服务
    /// </summary>
    public interface IAccountService
    {
        /// <summary>
        /// 缓存
        /// </summary>
        LoginCache Cache { get; }
        /// <summary>
        /// 序列化是否成功
        /// </summary>
        bool Alive { get; set; }
        /// <summary>
        /// 登陆地址
        /// </summary>
        string WebAddress { get; }
        /// <summary>
        /// 是否登陆
        /// </summary>
        bool IsLogged { get; set; }
        /// <summary>
        /// 当前登陆的用户的tokenId
        /// </summary>
        string TokenId { get; }
        /// <summary>
        /// 当前登陆用户
        /// </summary>
        UserInfo CurrentUser { get; }

        /// <summary>
        /// 加载缓存
        /// </summary>
        void LoadCache();
        /// <summary>
        /// 登录成功后执行
        /// </summary>
        void OnLogined();
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        LoginResponse Login(LoginReqeust request);

        /// <summary>
        /// 退出登录
        /// </summary>
        void Logout();


        /// <summary>
        /// 用户登录事件
        /// </summary>
        event EventHandler UserLogined;
        /// <summary>
        /// 用户退出登录事件
        /// </summary>
        event EventHandler UserLogout;
    }
}
