/*
 * Drives a login window with two faces through commands and events instead of calls into the view.
 * The constructor fills the server fields from the account's web address and the user name from
 * the cache. LoginCmd runs the login on a worker thread and hands the result back to the captured
 * context. OkCmd checks and stores a new server address. ViewSwitched tells the view which face or
 * busy state to show, and the view supplies CloseAction and InvalidServerIpAction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SEP.UI.Models_;
using Sytazo.SEP.Foundation;
using Sytazo.SEP.Foundation.Account;
using Sytazo.SEP.Foundation.Services;
using Sytazo.SEP.Foundation.ViewModels;

namespace SEP.UI.Views_.LoginWindow
{
    /// <summary>
    /// Carries the face that the view should switch to.
    /// </summary>
    public class ViewSwitchedEventArgs : EventArgs
    {
        public LoginView View { get; private set; }

        public ViewSwitchedEventArgs(LoginView view)
        {
            View = view;
        }
    }

    /// <summary>
    /// The login window's state: the login face (user name, password, error) and the server
    /// settings face (address and port of the cloud server).
    /// </summary>
    public class LoginWindowViewModel : NotificationObject
    {
        private readonly IAccountService _accountService;
        private string _userName;
        private string _serverIp;
        private string _serverPort;
        private string _errorMessage;
        private bool _hasError;

        public LoginWindowViewModel(IAccountService accountService)
        {
            _accountService = accountService;
            // UriBuilder splits the stored address into host and port for the two fields;
            // SaveServer joins them again with ':'.
            var address = new UriBuilder(accountService.WebAddress);
            _serverIp = address.Host;
            _serverPort = address.Port.ToString();
            _userName = accountService.Cache.GetLastUser();
            LoginCmd = new RelayCommand(Login);
            OkCmd = new RelayCommand(SaveServer);
            // SettingCmd only switches the face; nothing is saved until OkCmd runs.
            SettingCmd = new RelayCommand(() => RaiseViewSwitched(LoginView.Setting));
        }

        public event EventHandler<ViewSwitchedEventArgs> ViewSwitched;

        public IList<string> UserList
        {
            // Read from the cache each time it is asked for.
            get { return _accountService.Cache.UserList; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; RaisePropertyChanged("UserName"); }
        }

        /// <summary>
        /// Handed over by the login view whenever its password box changes.
        /// </summary>
        public string Password { get; set; }

        public string ServerIp
        {
            get { return _serverIp; }
            set { _serverIp = value; RaisePropertyChanged("ServerIp"); }
        }

        public string ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; RaisePropertyChanged("ServerPort"); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set { _errorMessage = value; RaisePropertyChanged("ErrorMessage"); }
        }

        /// <summary>
        /// Shows the error border; closing the border clears it.
        /// </summary>
        public bool HasError
        {
            get { return _hasError; }
            set { _hasError = value; RaisePropertyChanged("HasError"); }
        }

        public ICommand LoginCmd { get; private set; }

        public ICommand OkCmd { get; private set; }

        public ICommand SettingCmd { get; private set; }

        /// <summary>
        /// Called when the server address or port is not valid.
        /// </summary>
        public Action InvalidServerIpAction { get; set; }

        /// <summary>
        /// Called once the login has succeeded; the window closes itself with it.
        /// </summary>
        public Action CloseAction { get; set; }

        private void Login()
        {
            // A blank name stops here without contacting the server; the password is not checked
            // and is sent as it is.
            if (string.IsNullOrWhiteSpace(UserName))
            {
                ShowError("请输入用户名");
                return;
            }
            HasError = false;
            // The busy face is shown before the request starts; on failure OnLoginCompleted undoes
            // it with CancelLogining.
            RaiseViewSwitched(LoginView.Logining);
            var request = new LoginReqeust(UserName.Trim(), Password);
            // Captures the UI thread's context so that OnLoginCompleted runs there; without one, a
            // plain SynchronizationContext posts to the thread pool.
            var context = SynchronizationContext.Current ?? new SynchronizationContext();
            Task.Factory.StartNew(() =>
            {
                // Login returns only once the server has answered, which is why it runs off the UI
                // thread.
                var response = _accountService.Login(request);
                context.Post(state => OnLoginCompleted(response), null);
            });
        }

        private void OnLoginCompleted(LoginResponse response)
        {
            if (response.Succeed)
            {
                // On success the cache is written and UserLogined is raised before the window
                // closes.
                _accountService.OnLogined();
                var close = CloseAction;
                if (close != null)
                {
                    close();
                }
                return;
            }
            // Two status codes get their own messages; every other failure, such as no connection,
            // gets the server-settings message.
            ShowError(response.StatusCode == ResponseCode.UserNameNotExist ? "用户名不存在"
                : response.StatusCode == ResponseCode.PasswordIncorrect ? "密码错误"
                : "无法连接服务器，请检查服务器设置");
            RaiseViewSwitched(LoginView.CancelLogining);
        }

        /// <summary>
        /// A host name or IP address and a port from 1 to 65535 become the account's web address;
        /// anything else keeps the settings face.
        /// </summary>
        private void SaveServer()
        {
            int port;
            if (string.IsNullOrWhiteSpace(ServerIp) || Uri.CheckHostName(ServerIp.Trim()) == UriHostNameType.Unknown
                || !int.TryParse(ServerPort, out port) || port < 1 || port > 65535)
            {
                var action = InvalidServerIpAction;
                if (action != null)
                {
                    action();
                }
                return;
            }
            // Stored as host and port only.
            _accountService.Cache.SetWebAddress(ServerIp.Trim() + ":" + port);
            RaiseViewSwitched(LoginView.Login);
        }

        private void ShowError(string message)
        {
            ErrorMessage = message;
            HasError = true;
        }

        private void RaiseViewSwitched(LoginView view)
        {
            var handler = ViewSwitched;
            if (handler != null)
            {
                handler(this, new ViewSwitchedEventArgs(view));
            }
        }

        /// <summary>
        /// A command that can always execute. CanExecuteChanged keeps no handlers because the
        /// answer never changes.
        /// </summary>
        private class RelayCommand : ICommand
        {
            private readonly Action _execute;

            public RelayCommand(Action execute)
            {
                _execute = execute;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                _execute();
            }
        }
    }
}
