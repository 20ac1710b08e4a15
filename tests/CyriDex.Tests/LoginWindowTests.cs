/*
 * Drives LoginWindowViewModel through its commands and checks input validation, the order of views
 * raised through ViewSwitched, and what the account stores afterwards. Two cases build a new
 * account from CloudServerFixture.NewAccount pointed at the class fixture's server. The settings
 * case uses a fixed address instead, because it only edits and stores server settings.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using SEP.UI.Models_;
using SEP.UI.Views_.LoginWindow;
using Xunit;

namespace CyriDex.Tests
{
    /// <summary>
    /// IClassFixture makes xUnit create one CloudServerFixture for every case in this class and
    /// pass it to the constructor.
    /// </summary>
    public class LoginWindowTests : IClassFixture<CloudServerFixture>
    {
        private readonly CloudServerFixture _fixture;

        public LoginWindowTests(CloudServerFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void EmptyUserNameSendsNothing()
        {
            var account = CloudServerFixture.NewAccount(_fixture.Server.Address);
            var viewModel = new LoginWindowViewModel(account) { UserName = " ", Password = "123456" };
            var switched = false;
            viewModel.ViewSwitched += (s, e) => switched = true;
            // A user name that is a single space is rejected before anything is sent. An error
            // message is set, no view switch is raised, and the account stays logged out.
            viewModel.LoginCmd.Execute(null);
            Assert.True(viewModel.HasError);
            Assert.Equal("请输入用户名", viewModel.ErrorMessage);
            Assert.False(switched || account.IsLogged);
        }

        [Fact]
        public void LoginSucceedsOrSaysWhyNot()
        {
            var account = CloudServerFixture.NewAccount(_fixture.Server.Address);
            // Views arrive as the login proceeds, so TryTake with a timeout waits for each one in
            // order.
            var views = new BlockingCollection<LoginView>();
            var closed = new ManualResetEvent(false);
            var viewModel = new LoginWindowViewModel(account) { UserName = "teacher", Password = "wrong", CloseAction = () => closed.Set() };
            viewModel.ViewSwitched += (s, e) => views.Add(e.View);

            // A wrong password raises Logining and then CancelLogining, sets the password error,
            // and never calls CloseAction.
            viewModel.LoginCmd.Execute(null);
            LoginView view;
            Assert.True(views.TryTake(out view, 5000));
            Assert.Equal(LoginView.Logining, view);
            Assert.True(views.TryTake(out view, 5000));
            Assert.Equal(LoginView.CancelLogining, view);
            Assert.True(viewModel.HasError);
            Assert.Equal("密码错误", viewModel.ErrorMessage);
            Assert.False(closed.WaitOne(0));

            viewModel.Password = "123456";
            // With the right password the window closes. By then exactly one more view, Logining,
            // has been raised, and no CancelLogining follows.
            viewModel.LoginCmd.Execute(null);
            Assert.True(closed.WaitOne(5000));
            Assert.True(views.TryTake(out view, 0));
            Assert.Equal(LoginView.Logining, view);
            Assert.False(views.TryTake(out view, 0));
            Assert.False(viewModel.HasError);
            // Success marks the account and its cache as logged in and records the user in
            // UserList. A new view model on the same account starts with that user name filled in.
            Assert.True(account.IsLogged && account.Cache.GetIsLogged());
            Assert.Equal(new[] { "teacher" }, viewModel.UserList);
            Assert.Equal("teacher", new LoginWindowViewModel(account).UserName);
        }

        [Fact]
        public void ServerSettingsAreCheckedThenStored()
        {
            var account = CloudServerFixture.NewAccount("127.0.0.1:9093");
            var invalid = 0;
            var views = new List<LoginView>();
            var viewModel = new LoginWindowViewModel(account) { InvalidServerIpAction = () => invalid++ };
            viewModel.ViewSwitched += (s, e) => views.Add(e.View);
            // The view model splits the account's address into ServerIp and ServerPort.
            Assert.Equal("127.0.0.1", viewModel.ServerIp);
            Assert.Equal("9093", viewModel.ServerPort);

            viewModel.SettingCmd.Execute(null);
            // All five settings are invalid: a host containing a space, an empty host, port 0,
            // port 65536 (past the 16-bit range), and a non-numeric port. OkCmd therefore calls
            // InvalidServerIpAction each time, and WebAddress keeps its old value.
            foreach (var setting in new[] { new[] { "bad host", "80" }, new[] { "", "80" }, new[] { "127.0.0.1", "0" }, new[] { "127.0.0.1", "65536" }, new[] { "127.0.0.1", "x" } })
            {
                viewModel.ServerIp = setting[0];
                viewModel.ServerPort = setting[1];
                viewModel.OkCmd.Execute(null);
            }
            Assert.Equal(5, invalid);
            Assert.Equal("http://127.0.0.1:9093", account.WebAddress);

            viewModel.ServerIp = "cloud.school.local";
            viewModel.ServerPort = "8080";
            // A valid host and port are stored as an http address. The view list shows SettingCmd
            // switched to Setting, the rejected attempts switched nothing, and the accepted one
            // switched back to Login.
            viewModel.OkCmd.Execute(null);
            Assert.Equal(5, invalid);
            Assert.Equal("http://cloud.school.local:8080", account.WebAddress);
            Assert.Equal(new[] { LoginView.Setting, LoginView.Login }, views.ToArray());
        }
    }
}
