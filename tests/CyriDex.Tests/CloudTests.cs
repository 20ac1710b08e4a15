/*
 * Runs AccountService and CloudResourceService over HTTP against the local CloudServer.Server,
 * started once for the class on a free loopback port with the data folder beside the tests. Each
 * test makes its own account through NewAccount, whose login cache is a new, uniquely named ini
 * file, so logins and cached users don't carry from one test to another. Tests log in as teacher
 * with password 123456 and then check metadata, the chapter tree, the teaching process, upload,
 * listing and download, along with the codes for an unknown user, a wrong password, an unreachable
 * server, a malformed address and a missing token.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Json;
using System.Text;
using SEP.Business.Account;
using SEP.Business.Models;
using Sytazo.SEP.CloudResource;
using Sytazo.SEP.Foundation;
using Sytazo.SEP.Foundation.Account;
using Sytazo.SEP.Foundation.CloudResource;
using Sytazo.SEP.Foundation.Models;
using Sytazo.SEP.Foundation.Utilities;
using Xunit;

namespace CyriDex.Tests
{
    /// <summary>
    /// The stand-in cloud server, on a free port of this machine, for every test of a class.
    /// </summary>
    public class CloudServerFixture : IDisposable
    {
        public CloudServerFixture()
        {
            // The server serves the data folder copied next to the test binaries and stays up
            // until Dispose stops it after the class's last test.
            Server = new CloudServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), FreePort());
            Server.Start();
        }

        public CloudServer.Server Server { get; private set; }

        public static int FreePort()
        {
            // Port 0 lets the operating system choose a free port; it is read and the listener
            // stopped so the server, or an offline account, can use that number.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// An account whose login cache (a file of its own) points at the given address.
        /// </summary>
        public static AccountService NewAccount(string address)
        {
            // A new file name for each account keeps cached users, passwords and login flags apart
            // between tests.
            var cache = new LoginCache("test-" + Guid.NewGuid().ToString("N") + ".ini");
            cache.SetWebAddress(address);
            return new AccountService(cache);
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class CloudTests : IClassFixture<CloudServerFixture>
    {
        private readonly CloudServerFixture _fixture;

        public CloudTests(CloudServerFixture fixture)
        {
            _fixture = fixture;
        }

        private CloudResourceService LoggedInService()
        {
            // Every call logs in a fresh account, so tests never share a token.
            var account = CloudServerFixture.NewAccount(_fixture.Server.Address);
            Assert.True(account.Login(new LoginReqeust("teacher", "123456")).Succeed);
            return new CloudResourceService(account);
        }

        [Fact]
        public void LoginAnswersUserOrWhyNot()
        {
            var account = CloudServerFixture.NewAccount(_fixture.Server.Address);
            var logined = false;
            account.UserLogined += (s, e) => logined = true;
            var response = account.Login(new LoginReqeust("teacher", "123456"));
            Assert.True(response.Succeed);
            Assert.Equal("Li Ming", response.UserName);
            Assert.False(string.IsNullOrEmpty(account.TokenId));
            Assert.True(account.IsLogged);
            Assert.Equal("teacher", account.CurrentUser.UserId);

            // OnLogined is called by hand after Login; only then are the event and the cached user
            // list and last user asserted.
            account.OnLogined();
            Assert.True(logined);
            Assert.Equal(new[] { "teacher" }, account.Cache.UserList);
            Assert.Equal("teacher", account.Cache.GetLastUser());
            // A second service on the same cache becomes logged in through LoadCache alone, which
            // shows the login was written to the cache.
            var reloaded = new AccountService(account.Cache);
            reloaded.LoadCache();
            Assert.True(reloaded.IsLogged);
            Assert.Equal("teacher", reloaded.CurrentUser.UserId);

            // Logout must clear the service's flag, the cache's flag and the token.
            account.Logout();
            Assert.False(account.IsLogged || account.Cache.GetIsLogged());
            Assert.Null(account.TokenId);

            Assert.Equal(ResponseCode.UserNameNotExist, account.Login(new LoginReqeust("nobody", "123456")).StatusCode);
            Assert.Equal(ResponseCode.PasswordIncorrect, account.Login(new LoginReqeust("teacher", "wrong")).StatusCode);
            Assert.False(account.IsLogged);
            // A free port with nothing listening gives WebError, while an address that can't form
            // a URI gives InvalidUri.
            var offline = CloudServerFixture.NewAccount("127.0.0.1:" + CloudServerFixture.FreePort());
            Assert.Equal(ResponseCode.WebError, offline.Login(new LoginReqeust("teacher", "123456")).StatusCode);
            Assert.Equal(ResponseCode.InvalidUri, CloudServerFixture.NewAccount("bad host:x").Login(new LoginReqeust("teacher", "123456")).StatusCode);
        }

        [Fact]
        public void LoginCacheRoundTrips()
        {
            var name = "test-" + Guid.NewGuid().ToString("N") + ".ini";
            var cache = new LoginCache(name);
            Assert.Empty(cache.UserList);
            // A new cache starts with no users and a default web address.
            Assert.Equal("http://class.example:9093", cache.GetWebAddress());
            cache.TryAddUser("a");
            cache.TryAddUser("b");
            // Adding a user who is already listed leaves one entry, so the list keeps first-added
            // order without duplicates.
            cache.TryAddUser("a");
            Assert.Equal(new[] { "a", "b" }, cache.UserList);
            cache.SetLastUser("b");
            Assert.Equal("b", cache.GetLastUser());
            cache.SetWebAddress("127.0.0.1:9000");
            Assert.Equal("http://127.0.0.1:9000", cache.GetWebAddress());
            cache.SetWebAddress("http://localhost:1");
            Assert.Equal("http://localhost:1", cache.GetWebAddress());
            cache.SetWebAddress("https://localhost:1");
            Assert.Equal("https://localhost:1", cache.GetWebAddress());

            string password;
            Assert.False(cache.TryGetPassword("a", out password));
            cache.SetPassword("a", "secret");
            cache.SetPortrait("a", "a.png");
            Assert.True(cache.TryGetPassword("a", out password));
            Assert.Equal("secret", password);
            cache.SetLoggedPassword("hidden");
            Assert.Equal("hidden", cache.GetLoggedPassword());
            // The raw ini file under the Personal folder must not hold either password as plain
            // text, although the getters return them.
            var file = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Velsatec", name));
            Assert.DoesNotContain("secret", file);
            Assert.DoesNotContain("hidden", file);
            string portrait;
            Assert.True(cache.TryGetPortrait("a", out portrait));
            Assert.Equal("a.png", portrait);
            // Removing a user also drops that user's stored password.
            cache.RemoveUser("a");
            Assert.False(cache.TryGetPassword("a", out password));
        }

        [Fact]
        public void TypeAndRangeCodesTravelAsBinaryStrings()
        {
            Assert.Equal("101", BinaryUtility.ConvertIntToBinaryString(5));
            // A negative number turns into "0", and an empty string reads back as 0.
            Assert.Equal("0", BinaryUtility.ConvertIntToBinaryString(-3));
            Assert.Equal(15, BinaryUtility.ConvertBinaryStringToInt("1111"));
            Assert.Equal(0, BinaryUtility.ConvertBinaryStringToInt(""));

            // Type and range flags are written as binary strings, "1010" and "111", and read back
            // into the same flag values.
            var json = Encoding.UTF8.GetString(JsonUtility.Serialize(new GetResourcesRequest(ResourceType.Courseware | ResourceType.WeiKe, ResourceRange.All)));
            Assert.Contains("\"type\":\"1010\"", json);
            Assert.Contains("\"range\":\"111\"", json);
            var read = JsonUtility.Deserialize<GetResourcesRequest>(Encoding.UTF8.GetBytes(json));
            Assert.Equal(ResourceType.Courseware | ResourceType.WeiKe, read.Type);
            Assert.Equal(ResourceRange.All, read.Range);
        }

        [Fact]
        public void MetadataCascadesAndIsCachedPerRequest()
        {
            var service = LoggedInService();
            var first = service.LoadMetadata(new GetMetadataRequest());
            Assert.True(first.Succeed);
            Assert.Equal(new[] { "Primary", "Junior" }, service.ResourceStages.Select(s => s.Name));
            Assert.Equal(new[] { "Chinese", "Maths" }, service.ResourceSubjects.Select(s => s.Name));

            // Choosing stage 2 replaces the subjects and grades with those of that stage; adding a
            // subject fills the versions.
            service.LoadMetadata(new GetMetadataRequest { Stage = "2" });
            Assert.Equal(new[] { "Physics" }, service.ResourceSubjects.Select(s => s.Name));
            Assert.Equal(new[] { "Grade 7" }, service.ResourceGrades.Select(s => s.Name));

            service.LoadMetadata(new GetMetadataRequest { Stage = "1", Subject = "12" });
            Assert.Equal(new[] { "1201", "1202" }, service.ResourceVersions.Select(s => s.Value));

            // Repeating the first request returns the very same response object from the cache and
            // puts back its subject list.
            Assert.Same(first, service.LoadMetadata(new GetMetadataRequest()));
            Assert.Equal(new[] { "Chinese", "Maths" }, service.ResourceSubjects.Select(s => s.Name));
        }

        [Fact]
        public void ChapterTreeAndTeachingProcess()
        {
            var service = LoggedInService();
            var chapter = service.GetResourceChapter(new GetResourceChapterRequest("1", "101", "12", "1201"));
            Assert.True(chapter.Succeed);
            Assert.Equal(new[] { "Numbers to 10", "Shapes" }, chapter.Nodes.Select(n => n.Name));
            Assert.Equal(new[] { "c1-1", "c1-2" }, chapter.Nodes[0].Children.Select(n => n.Id));
            // A leaf node has null Children, while an unknown chapter path gives an empty Nodes
            // list, not null.
            Assert.Null(chapter.Nodes[1].Children);
            Assert.Empty(service.GetResourceChapter(new GetResourceChapterRequest("9", "9", "9", "9")).Nodes);

            // The teaching process loads only when TeachingProcessItems is first read, so the flag
            // turns true after that read.
            Assert.False(service.TeachingProcessLoaded);
            var item = Assert.Single(service.TeachingProcessItems);
            Assert.True(service.TeachingProcessLoaded);
            // ToString joins the version, stage, grade and subject names with no separators.
            Assert.Equal("PEPPrimaryGrade 1Maths", item.ToString());
            Assert.Equal("c1-1", item.Chapter.Value);
        }

        [Fact]
        public void UploadThenListThenDownloadTheSameBytes()
        {
            var service = LoggedInService();
            var file = Path.GetTempFileName();
            // 200000 bytes of the pattern i·7 cut to a byte give content varied enough that any
            // lost or shifted chunk shows in the final comparison.
            var bytes = Enumerable.Range(0, 200000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(file, bytes);
            var name = "clip-" + Guid.NewGuid().ToString("N");
            var info = new UploadingInfo { Chapter = "c1-1", TypeCode = (int)ResourceType.WeiKe, RangeCode = (int)ResourceRange.Personal };
            var task = new UploadDownloadTask(service, file, name, info);
            long current = -1, total = -1;
            task.ProgressChanged += (s, e) => { current = e.CurrentProgress; total = e.TotalProgress; };
            var uploaded = task.Start();
            Assert.True(uploaded.Succeed, uploaded.StatusCode + " " + uploaded.ErrorMessage);
            // After upload the last progress report must give the full size for both the current
            // and the total count.
            Assert.Equal(bytes.Length, current);
            Assert.Equal(bytes.Length, total);

            // The keyword is the unique name, so exactly one item should come back; a Material
            // filter must then exclude this WeiKe item.
            var list = service.GetResources(new GetResourcesRequest(ResourceType.All, ResourceRange.All) { Chapter = "c1-1", KeyWords = name });
            Assert.True(list.Succeed, list.StatusCode + " " + list.ErrorMessage);
            var item = Assert.Single(list.Resources.Items);
            Assert.Equal(name, item.Name);
            Assert.Equal(ResourceType.WeiKe, item.Type);
            Assert.Equal(bytes.Length, item.Size);
            Assert.Empty(service.GetResources(new GetResourcesRequest(ResourceType.Material, ResourceRange.All) { KeyWords = name }).Resources.Items);

            var saved = Path.GetTempFileName();
            Assert.True(service.DownloadResource(new DownloadResourceRequest(item.Id, item.Type) { SavePath = saved }).Succeed);
            Assert.Equal(bytes, File.ReadAllBytes(saved));
            // An unknown resource id must fail rather than write or keep a file.
            Assert.False(service.DownloadResource(new DownloadResourceRequest("missing", item.Type) { SavePath = saved }).Succeed);
            File.Delete(file);
            File.Delete(saved);
        }

        [Fact]
        public void CallWithUnknownTokenIsRefused()
        {
            // This account never logged in, so its calls carry no valid token and the server
            // answers 401.
            var service = new CloudResourceService(CloudServerFixture.NewAccount(_fixture.Server.Address));
            var response = service.LoadMetadata(new GetMetadataRequest());
            Assert.False(response.Succeed);
            Assert.Equal((ResponseCode)401, response.StatusCode);
            Assert.Empty(service.ResourceStages);
            // Reading TeachingProcessItems after the refusal gives an empty list and leaves
            // TeachingProcessLoaded false.
            Assert.Empty(service.TeachingProcessItems);
            Assert.False(service.TeachingProcessLoaded);
        }
    }
}
