/*
 * Holds one account's login state in memory and mirrors part of it in a LoginCache file. Login
 * posts the request to the cache's web address and keeps the token and user on success; OnLogined
 * then writes that user to the cache and raises UserLogined; Logout clears both and raises
 * UserLogout. LoadCache restores the flag and user from the cache.
 */
using System;
using System.ComponentModel.Composition;
using Sytazo.SEP.Foundation;
using Sytazo.SEP.Foundation.Account;
using Sytazo.SEP.Foundation.Models;
using Sytazo.SEP.Foundation.Services;

namespace SEP.Business.Account
{
    /// <summary>
    /// The cloud account: logs in against the server that the login cache names, keeps the token
    /// and the user, and records logins in the cache.
    /// </summary>
    [Export(typeof(IAccountService))]
    public class AccountService : IAccountService
    {
        public const string CacheName = "SEPLogin.ini";

        /// <summary>
        /// Uses the cache file named by CacheName.
        /// </summary>
        public AccountService()
            : this(new LoginCache(CacheName))
        {
        }

        public AccountService(LoginCache cache)
        {
            Cache = cache;
        }

        public LoginCache Cache { get; private set; }

        public bool Alive
        {
            // Alive is kept by the cache, not by this object.
            get { return Cache.Alive; }
            set { Cache.Alive = value; }
        }

        public string WebAddress
        {
            get { return Cache.GetWebAddress(); }
        }

        public bool IsLogged { get; set; }

        public string TokenId { get; private set; }

        public UserInfo CurrentUser { get; private set; }

        public event EventHandler UserLogined;

        public event EventHandler UserLogout;

        /// <summary>
        /// Reads the logged flag and the logged user from the cache; the token is not cached, so
        /// cloud calls need a new login.
        /// </summary>
        public void LoadCache()
        {
            IsLogged = Cache.GetIsLogged();
            var user = Cache.GetLoggedUser();
            string portrait;
            Cache.TryGetPortrait(user, out portrait);
            // A missing or empty cached user leaves CurrentUser null; otherwise the cached
            // password and whatever portrait TryGetPortrait returned are taken along.
            CurrentUser = string.IsNullOrEmpty(user) ? null : new UserInfo { UserId = user, Password = Cache.GetLoggedPassword(), UserPhoto = portrait };
        }

        public LoginResponse Login(LoginReqeust request)
        {
            var response = ServerRequest.Post<LoginResponse>(WebAddress, request, null);
            // A failed response leaves the token, user and flag as they were, and it is returned
            // for the caller to read.
            if (response.Succeed)
            {
                TokenId = response.TokenId;
                CurrentUser = new UserInfo { UserId = response.UserId, UserName = response.UserName, UserPhoto = response.UserPhoto, Password = request.Password };
                IsLogged = true;
            }
            return response;
        }

        public void OnLogined()
        {
            // Reads CurrentUser, so it follows a successful Login; the id is added to the user
            // list and stored as both last and logged user.
            Cache.TryAddUser(CurrentUser.UserId);
            Cache.SetLastUser(CurrentUser.UserId);
            Cache.SetLoggedUser(CurrentUser.UserId);
            Cache.SetPortrait(CurrentUser.UserId, CurrentUser.UserPhoto);
            Cache.SetIsLogged(true);
            var handler = UserLogined;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Logout()
        {
            TokenId = null;
            CurrentUser = null;
            IsLogged = false;
            Cache.SetIsLogged(false);
            Cache.SetLoggedUser(string.Empty);
            var handler = UserLogout;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
