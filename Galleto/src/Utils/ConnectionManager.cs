using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Galleto.Models;
using Galleto.Models.ApiModels;
using Galleto.Properties;
using Galleto.ViewModels.Pages;

namespace Galleto.Utils
{
    /// <summary>
    /// Client of the product API. Requests carry the stored account token as a bearer token. Every
    /// await continues off the caller's context, so callers may block on .Result from the UI thread.
    /// </summary>
    public static class ConnectionManager
    {
        private const string DownloadEndpoint = "api/file/download/";

        private static readonly HttpClient _httpClient = new HttpClient();

        /// <summary>
        /// The API's address (Settings.ApiBaseUrl); its host also takes the FTP uploads.
        /// </summary>
        private static Uri BaseUri => new Uri(Settings.Default.ApiBaseUrl);

        /// <summary>
        /// Reads the user the token belongs to and stores the account (token, id, name, email).
        /// Throws when the server does not accept the token.
        /// </summary>
        public static async Task<User> TrySaveUserCreds(string token)
        {
            var response = await SendAsync<UserResponse>(HttpMethod.Get, "api/user", token: token).ConfigureAwait(false);
            var user = response?.Data?.User;

            if (response == null || !response.Success || user == null || user.Id == 0)
            {
                throw new InvalidOperationException(Localization.Localization.AuthErrorAlert);
            }

            user.Token = token;

            Account.Default.Token = token;
            Account.Default.UserId = user.Id;
            Account.Default.Name = user.Name ?? "";
            Account.Default.Email = user.Email ?? "";
            Account.Default.Save();

            return user;
        }

        /// <summary>
        /// The latest published version of the application, or null when the server cannot be
        /// reached or has none.
        /// </summary>
        public static async Task<ApiVersion> GetLastApplicationVersion()
        {
            try
            {
                var response = await SendAsync<ApiVersionResponse>(HttpMethod.Get, "api/app/version").ConfigureAwait(false);

                return response != null && response.Success ? response.Data?.App : null;
            }
            catch (Exception e) when (IsConnectionError(e))
            {
                Console.WriteLine("Version check failed: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Downloads the resource into the file, replacing it.
        /// </summary>
        public static async Task DownloadFileByUri(Uri uri, string filePath)
        {
            using (var response = await _httpClient.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();

                using (var source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                using (var target = File.Create(filePath))
                {
                    await source.CopyToAsync(target).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// The signed-in user's cloud folders, or null when they cannot be read.
        /// </summary>
        public static async Task<IEnumerable<Folder>> GetFolderList()
        {
            try
            {
                var response = await SendAsync<FoldersResponse>(HttpMethod.Get, "api/folders").ConfigureAwait(false);

                return response != null && response.Success ? response.Data?.Folders : null;
            }
            catch (Exception e) when (IsConnectionError(e))
            {
                Console.WriteLine("Folder list not read: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates a cloud folder; false when the server refuses or cannot be reached.
        /// </summary>
        public static async Task<bool> CreateFolder(string name)
        {
            try
            {
                var response = await SendAsync<Response>(HttpMethod.Post, "api/folders", new { name }).ConfigureAwait(false);

                return response != null && response.Success;
            }
            catch (Exception e) when (IsConnectionError(e))
            {
                Console.WriteLine("Folder not created: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Name of the uploaded file that a download link points at; shortName is the part of the
        /// link after "api/file/download". Null when it cannot be read.
        /// </summary>
        public static async Task<string> GetFileName(string shortName)
        {
            try
            {
                var response = await SendAsync<FileCreatedResponse>(HttpMethod.Get,
                    "api/file/info/" + shortName.TrimStart('/')).ConfigureAwait(false);

                return response?.Data?.File?.Name;
            }
            catch (Exception e) when (IsConnectionError(e))
            {
                Console.WriteLine("File name not read: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Opens the cloud storage page in the browser.
        /// </summary>
        public static void OpenStorage()
        {
            Process.Start(AccountSettingsPageViewModel.OpenStorageUrlString);
        }

        /// <summary>
        /// Uploads the file and its thumbnail by FTP under new unique names, then registers them as
        /// a file of the account in the folder named by DestFolder (a folder hash; empty for none).
        /// </summary>
        public static async Task<SnapFileFtpFull> UploadFile(UploadTaskRecord task)
        {
            var credentials = await GetFtpCredentials().ConfigureAwait(false);
            var networkCredential = new NetworkCredential(credentials.Login, credentials.Password);

            var extension = Path.GetExtension(task.FilePath);
            var uploadName = Guid.NewGuid().ToString("N");
            var fileName = uploadName + extension;
            var thumbName = uploadName + "_thumb" + Path.GetExtension(task.ThumbPath);

            await FtpUpload(task.FilePath, fileName, networkCredential).ConfigureAwait(false);
            await FtpUpload(task.ThumbPath, thumbName, networkCredential).ConfigureAwait(false);

            var response = await SendAsync<SnapFileFtpCreatedResponse>(HttpMethod.Post, "api/file/ftp", new SnapFileFtp
            {
                Name = Path.GetFileNameWithoutExtension(task.FilePath),
                FileName = fileName,
                ThumbName = thumbName,
                FileExtension = extension.TrimStart('.'),
                Folder = task.DestFolder ?? string.Empty
            }).ConfigureAwait(false);

            return response?.Data?.File ?? throw new InvalidOperationException("The uploaded file was not registered");
        }

        /// <summary>
        /// Short link of an uploaded file, or null when the server gives none or cannot be reached.
        /// </summary>
        public static async Task<string> GetShortLink(string hash)
        {
            try
            {
                var response = await SendAsync<ShortLinkResponse>(HttpMethod.Get, "api/file/short-link/" + hash).ConfigureAwait(false);

                return response != null && response.Success ? response.Data?.ShortUrl?.Url : null;
            }
            catch (Exception e) when (IsConnectionError(e))
            {
                Console.WriteLine("Short link not read: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Link of the uploaded file's page.
        /// </summary>
        public static string GetFileLink(string hash)
        {
            return new Uri(BaseUri, "file/" + hash).ToString();
        }

        /// <summary>
        /// Link that downloads the uploaded file itself (the one a resnap hands back to the app).
        /// </summary>
        public static string GetDirectLink(string hash)
        {
            return new Uri(BaseUri, DownloadEndpoint + hash).ToString();
        }

        private static async Task<FtpCredentials> GetFtpCredentials()
        {
            var response = await SendAsync<FtpCredentialsResponse>(HttpMethod.Get, "api/ftp/credentials").ConfigureAwait(false);

            return response?.Data ?? throw new InvalidOperationException("No FTP credentials");
        }

        private static async Task FtpUpload(string localPath, string remoteName, NetworkCredential credential)
        {
            var request = (FtpWebRequest)WebRequest.Create("ftp://" + BaseUri.Host + "/" + remoteName);
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = credential;
            request.UseBinary = true;

            using (var source = File.OpenRead(localPath))
            using (var target = await request.GetRequestStreamAsync().ConfigureAwait(false))
            {
                await source.CopyToAsync(target).ConfigureAwait(false);
            }

            using (await request.GetResponseAsync().ConfigureAwait(false))
            {
            }
        }

        /// <summary>
        /// Sends the request with the token (the stored one unless given), the body as JSON, and
        /// reads the JSON reply; a status other than success throws HttpRequestException.
        /// </summary>
        private static async Task<T> SendAsync<T>(HttpMethod method, string path, object body = null, string token = null)
        {
            using (var request = new HttpRequestMessage(method, new Uri(BaseUri, path)))
            {
                var authToken = token ?? Account.Default.Token;

                if (!string.IsNullOrEmpty(authToken))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
                }

                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                }

                using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();

                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
        }

        /// <summary>
        /// Failures of the network or of the server's reply, as opposed to faults of the program.
        /// </summary>
        private static bool IsConnectionError(Exception e)
        {
            return e is HttpRequestException || e is TaskCanceledException || e is JsonException;
        }
    }
}
