using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galleto.Models;
using Microsoft.Win32;

namespace Galleto.Utils
{
    /// <summary>
    /// Finds the programs Windows offers in "Open with" for screenshots (.png and .jpg files).
    /// </summary>
    public static class ExternalEditorManager
    {
        private static readonly string[] ImageExtensions = { ".png", ".jpg" };

        private const string FileExtsKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\";

        /// <summary>
        /// The programs registered to open .png or .jpg files whose executable exists, each once.
        /// ApplicationPath is the executable and ExecuteWithParamPath the registered command.
        /// </summary>
        public static IEnumerable<InstalledApplication> GetAllOpenWithApplications()
        {
            var commands = new List<string>();

            foreach (var extension in ImageExtensions)
            {
                // Programs listed by executable name, registered under HKCR\Applications.
                var executableNames = GetSubKeyNames(Registry.ClassesRoot, extension + @"\OpenWithList")
                    .Concat(GetSubKeyNames(Registry.ClassesRoot, @"SystemFileAssociations\" + extension + @"\OpenWithList"))
                    .Concat(GetSubKeyNames(Registry.ClassesRoot, @"SystemFileAssociations\image\OpenWithList"))
                    .Concat(GetValueNames(Registry.CurrentUser, FileExtsKeyPath + extension + @"\OpenWithList")
                        .Where(name => name != "MRUList")
                        .Select(name => GetValue(Registry.CurrentUser, FileExtsKeyPath + extension + @"\OpenWithList", name)));

                commands.AddRange(executableNames.Select(name => GetShellCommand(@"Applications\" + name)));

                // Programs listed by ProgID, registered under HKCR\<ProgID>.
                var progIds = GetValueNames(Registry.ClassesRoot, extension + @"\OpenWithProgids")
                    .Concat(GetValueNames(Registry.CurrentUser, FileExtsKeyPath + extension + @"\OpenWithProgids"));

                commands.AddRange(progIds.Select(GetShellCommand));
            }

            return commands
                .Where(command => !string.IsNullOrWhiteSpace(command))
                .Select(command => new { Command = command, Path = GetExecutablePath(command) })
                // Viewers run through rundll32 cannot be started with a file path alone.
                .Where(item => File.Exists(item.Path) &&
                               !string.Equals(Path.GetFileName(item.Path), "rundll32.exe", StringComparison.OrdinalIgnoreCase))
                .GroupBy(item => item.Path, StringComparer.OrdinalIgnoreCase)
                .Select(group => new InstalledApplication(group.Key) { ExecuteWithParamPath = group.First().Command })
                .ToList();
        }

        /// <summary>
        /// The open (or else edit) command of a class under HKCR, null when it has none.
        /// </summary>
        private static string GetShellCommand(string classKeyPath)
        {
            if (string.IsNullOrWhiteSpace(classKeyPath)) return null;

            return GetValue(Registry.ClassesRoot, classKeyPath + @"\shell\open\command", "") ??
                   GetValue(Registry.ClassesRoot, classKeyPath + @"\shell\edit\command", "");
        }

        /// <summary>
        /// The executable of a command line: the quoted first part, or the text up to ".exe".
        /// </summary>
        private static string GetExecutablePath(string command)
        {
            var commandLine = Environment.ExpandEnvironmentVariables(command).Trim();

            if (commandLine.StartsWith("\""))
            {
                var closingQuote = commandLine.IndexOf('"', 1);
                return closingQuote > 0 ? commandLine.Substring(1, closingQuote - 1) : commandLine.Trim('"');
            }

            var exeEnd = commandLine.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            return exeEnd > 0 ? commandLine.Substring(0, exeEnd + 4) : commandLine;
        }

        private static string[] GetSubKeyNames(RegistryKey root, string keyPath)
        {
            using (var key = root.OpenSubKey(keyPath))
            {
                return key?.GetSubKeyNames() ?? new string[0];
            }
        }

        private static string[] GetValueNames(RegistryKey root, string keyPath)
        {
            using (var key = root.OpenSubKey(keyPath))
            {
                return key?.GetValueNames() ?? new string[0];
            }
        }

        private static string GetValue(RegistryKey root, string keyPath, string valueName)
        {
            using (var key = root.OpenSubKey(keyPath))
            {
                return key?.GetValue(valueName) as string;
            }
        }
    }
}
