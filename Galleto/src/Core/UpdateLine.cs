/*
 * Checks a remote service for the newest application version, downloads its MSI installer into a
 * temp folder when that version is newer than the one in use, and publishes through an observable
 * whether an installer differing from the running version is stored. CheckForUpdates reads the
 * ProductVersion of any installer already stored by calling GetStoredFileVersion, both before and
 * after a download, so a file fetched in an earlier run is reused. StartUpdate runs whatever file
 * lies at the installer path, so a check that published true should come before it. The one
 * instance is created lazily through Instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Deployment.WindowsInstaller.Linq;
using Galleto.Models.ApiModels;
using Galleto.Utils;

namespace Galleto.Core
{
    public class UpdateLine
    {
        private const string BaseUrl = "https://api.galleto.example/";

        private static UpdateLine _updateLine;

        private readonly string _updaterPath;
        private readonly string _updateFolderPath;

        /// <summary>
        /// Starts at false, so subscribers see false until a check publishes its result.
        /// </summary>
        private readonly BehaviorSubject<bool> _isUpdateAvailableSubject = new BehaviorSubject<bool>(false);

        private UpdateLine()
        {
            _updateFolderPath = Path.GetTempPath() + "Galleto\\Update\\";
            _updaterPath = _updateFolderPath + "Update.msi";
        }

        /// <summary>
        /// Created on first access and reused by every later caller.
        /// </summary>
        public static UpdateLine Instance => _updateLine ?? (_updateLine = new UpdateLine());

        public IObservable<bool> IsUpdateAvailableObservable => _isUpdateAvailableSubject.AsObservable();

        public void StartUpdate()
        {
            Process.Start("msiexec.exe", "/i \"" + _updaterPath + "\" /qb INSTALLERRUNAFTERUPDATE=1 INSTALLERCLOSERUNNINGAPP=1");
        }

        public async Task CheckForUpdates()
        {
            // Read before the service is asked, so an installer already stored can count as the
            // update.
            var selectedStoredVersion = GetStoredFileVersion();
            var currentVersionString = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            var latestVersion = await ConnectionManager.GetLastApplicationVersion();
            // With no answer the subject keeps its last value.
            if (latestVersion == null) return;

            // Version.Parse throws on a malformed string, and the exception reaches the caller.
            var latestApplicationVersion = Version.Parse(latestVersion.Version);
            var currentVersion = Version.Parse(currentVersionString);
            var latestApplicationVersionUri = new Uri(BaseUrl + latestVersion.Url);

            var selectedVersion = currentVersion;

            if (selectedStoredVersion != default && selectedStoredVersion > currentVersion)
            {
                selectedVersion = selectedStoredVersion;
            }

            // A stored installer newer than the server's latest is deleted and the running version
            // used instead, e.g. stored 1.4, latest 1.3, running 1.2: the file goes and 1.3 is
            // then downloaded.
            if (latestApplicationVersion < selectedVersion)
            {
                if (File.Exists(_updaterPath))
                {
                    File.Delete(_updaterPath);
                }

                selectedVersion = currentVersion;
            }

            if (latestApplicationVersion > selectedVersion)
            {
                if (!Directory.Exists(_updateFolderPath))
                {
                    Directory.CreateDirectory(_updateFolderPath);
                }

                if (File.Exists(_updaterPath))
                {
                    File.Delete(_updaterPath);
                }

                await ConnectionManager.DownloadFileByUri(latestApplicationVersionUri, _updaterPath);

                // The downloaded file's own ProductVersion is published, and an unreadable file
                // gives null.
                selectedVersion = GetStoredFileVersion();
            }

            // True only for a readable installer whose version differs from the running one.
            _isUpdateAvailableSubject.OnNext(selectedVersion != default && selectedVersion != currentVersion);
        }

        /// <summary>
        /// Opens the stored MSI read-only and returns its ProductVersion, the last one if several
        /// rows match. On any exception it returns what result held at that point, null when no row
        /// was read.
        /// </summary>
        private Version GetStoredFileVersion()
        {
            // Null, the default the callers test for, while no readable installer is stored.
            Version result = null;

            try
            {
                System.Console.WriteLine("Stored updater parsing...");

                // The using block closes the database, so CheckForUpdates can delete or overwrite
                // the file later.
                using (var database = new QDatabase(_updaterPath, DatabaseOpenMode.ReadOnly))
                {
                    foreach (var entry in database.Properties.Where(entry => entry.Property == "ProductVersion"))
                    {
                        System.Console.WriteLine(entry.Property + " = " + entry.Value);
                        result = Version.Parse(entry.Value);
                    }

                    System.Console.WriteLine("-----------------------------------------------------------------------");

                    return result;
                }
            }
            catch
            {
                System.Console.WriteLine("Stored version is not exists");
                return result;
            }
        }
    }
}
