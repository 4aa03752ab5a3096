/*
 * Each test gets its own ApiServer, because xUnit constructs the class afresh for every test. The
 * constructor points the ApiBaseUrl setting at that server, and Dispose restores the setting and
 * stops the server. The tests call the static ConnectionManager methods and check their results,
 * the stored Account values and the requests the server recorded, which are taken in the order
 * they arrived. The "Settings" collection keeps these tests from running in parallel with the
 * other tests that change the shared Settings and Account objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galleto.Models;
using Galleto.Properties;
using Galleto.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galleto.Tests
{
    /// <summary>
    /// Sign-in, cloud folders and uploads through the API client, against ApiServer
    /// (Settings.ApiBaseUrl points the client at it) and, for the uploads, FtpServer on its host.
    /// </summary>
    [Collection("Settings")]
    public class ConnectionManagerTests : IDisposable
    {
        private readonly ApiServer _server = new ApiServer();
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value from before
        /// the redirect.
        /// </summary>
        private readonly string _apiBaseUrl = Settings.Default.ApiBaseUrl;

        public ConnectionManagerTests()
        {
            // The indexer changes the value in memory only; nothing here saves it.
            Settings.Default["ApiBaseUrl"] = _server.BaseUrl;
        }

        public void Dispose()
        {
            Settings.Default["ApiBaseUrl"] = _apiBaseUrl;
            _server.Dispose();
        }

        [Fact]
        public async Task SignIn_StoresTheAccountTheTokenBelongsTo()
        {
            _server.Reply("GET /api/user",
                "{\"success\":true,\"data\":{\"user\":{\"id\":7,\"name\":\"Ann\",\"email\":\"ann@example.com\"}}}");

            var user = await ConnectionManager.TrySaveUserCreds("aa.bb.cc");

            // Take blocks until the server has queued the request, and the token is expected back
            // as a Bearer Authorization header.
            Assert.Equal("Bearer aa.bb.cc", _server.Requests.Take().Authorization);
            Assert.Equal(("Ann", 7), (user.Name, Account.Default.UserId));
            Assert.Equal(("aa.bb.cc", "Ann", "ann@example.com"), (Account.Default.Token, Account.Default.Name, Account.Default.Email));
        }

        [Fact]
        public async Task SignIn_WithARefusedToken_FailsAndKeepsTheStoredAccount()
        {
            // The account is preset so that the test can show a refused token leaves it untouched.
            Account.Default.UserId = 3;
            Account.Default.Token = "kept";
            _server.Reply("GET /api/user", "{\"success\":false}");

            // A reply with "success" false must make TrySaveUserCreds throw instead of returning a
            // user.
            await Assert.ThrowsAsync<InvalidOperationException>(() => ConnectionManager.TrySaveUserCreds("xx.yy.zz"));

            Assert.Equal((3, "kept"), (Account.Default.UserId, Account.Default.Token));
        }

        [Fact]
        public async Task Folders_AreListedAndCreatedWithTheStoredToken()
        {
            Account.Default.Token = "tok";
            _server.Reply("GET /api/folders", "{\"success\":true,\"data\":{\"folders\":[{\"name\":\"Work\",\"hash\":\"h1\"}]}}");
            _server.Reply("POST /api/folders", "{\"success\":true}");

            var folders = (await ConnectionManager.GetFolderList()).ToList();
            var created = await ConnectionManager.CreateFolder("Trips");

            Assert.Equal(("Work", "h1"), (folders.Single().Name, folders.Single().Hash));
            Assert.True(created);
            // The first request is the GET for the listing and is dropped. The calls are awaited
            // one after the other, so the POST comes second.
            _server.Requests.Take();
            var creation = _server.Requests.Take();
            Assert.Equal("Bearer tok", creation.Authorization);
            // The folder name is expected in the body as a quoted JSON string.
            Assert.Contains("\"Trips\"", creation.Body);
        }

        [Fact]
        public async Task FoldersAndLinks_WhenTheServerRefusesOrIsGone_AreNullAndNotCreated()
        {
            _server.Reply("POST /api/folders", "{\"success\":false}");

            Assert.False(await ConnectionManager.CreateFolder("Trips"));

            // After this the port is closed, so each following call must fail softly with null or
            // false instead of throwing.
            _server.Dispose();

            Assert.Null(await ConnectionManager.GetFolderList());
            Assert.False(await ConnectionManager.CreateFolder("Trips"));
            Assert.Null(await ConnectionManager.GetShortLink("f1"));
            Assert.Null(await ConnectionManager.GetFileName("/f1"));
        }

        [Fact]
        public async Task Upload_SendsTheFileAndThumbnailByFtp_AndRegistersThemInTheFolder()
        {
            // A new GUID folder under the temp path keeps runs from reading each other's files.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var filePath = Path.Combine(folder, "shot.png");
            var thumbPath = Path.Combine(folder, "thumb.png");
            // The two files hold different bytes, so the check below would catch them being
            // swapped.
            File.WriteAllBytes(filePath, new byte[] { 137, 80, 78, 71, 0, 255, 13, 10 });
            File.WriteAllBytes(thumbPath, new byte[] { 137, 80, 78, 71, 26, 10 });
            // These credentials match the login the FtpServer below accepts.
            _server.Reply("GET /api/ftp/credentials", "{\"data\":{\"login\":\"uploader\",\"password\":\"secret\"}}");
            _server.Reply("POST /api/file/ftp", "{\"data\":{\"file\":{\"hash\":\"f1\",\"name\":\"shot\"}}}");

            // FtpServer binds the fixed port 21, so the port must be free when this test runs.
            using var ftp = new FtpServer("uploader", "secret");
            var file = await ConnectionManager.UploadFile(new UploadTaskRecord
            {
                FilePath = filePath,
                ThumbPath = thumbPath,
                DestFolder = "h1"
            });

            // The test expects the credentials fetch first and the registration POST second.
            _server.Requests.Take();
            var registration = JObject.Parse(_server.Requests.Take().Body);
            // The stored names are read from the registration body, so the test does not fix what
            // the client names the uploads.
            Assert.Equal(File.ReadAllBytes(filePath), ftp.Files[(string)registration["file_name"]]);
            Assert.Equal(File.ReadAllBytes(thumbPath), ftp.Files[(string)registration["thumb_name"]]);
            Assert.Equal(("png", "h1"), ((string)registration["file_extension"], (string)registration["folder"]));
            Assert.Equal("f1", file.Hash);
        }
    }
}
