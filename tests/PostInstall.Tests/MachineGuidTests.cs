using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace PostInstall.Tests
{
    /// <summary>
    /// Runs the built PostInstall.exe under mono, with mono's emulated registry kept in a
    /// temporary folder, and reads back the MachineGuid it leaves in HKLM\SOFTWARE\Galleto.
    /// </summary>
    public class MachineGuidTests : IDisposable
    {
        private readonly string _registry = Path.Combine(Path.GetTempPath(), "postinstall-" + Guid.NewGuid());

        private string ValuesFile => Path.Combine(_registry, "LocalMachine", "software", "galleto", "values.xml");

        public void Dispose()
        {
            if (Directory.Exists(_registry)) Directory.Delete(_registry, true);
        }

        [Fact]
        public void NothingStored_GetsAGuid()
        {
            RunPostInstall();

            Assert.True(Guid.TryParse(ReadMachineGuid(), out _));
        }

        [Fact]
        public void ValidGuid_IsKept()
        {
            var stored = Guid.NewGuid().ToString();
            Store(stored);

            RunPostInstall();

            Assert.Equal(stored, ReadMachineGuid());
        }

        [Fact]
        public void InvalidValue_IsReplaced()
        {
            Store("not-a-guid");

            RunPostInstall();

            var value = ReadMachineGuid();
            Assert.NotEqual("not-a-guid", value);
            Assert.True(Guid.TryParse(value, out _));
        }

        private void Store(string machineGuid)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ValuesFile));
            new XElement("values",
                new XElement("value", new XAttribute("name", "MachineGuid"), new XAttribute("type", "string"), machineGuid))
                .Save(ValuesFile);
        }

        private string ReadMachineGuid()
        {
            foreach (var value in XElement.Load(ValuesFile).Elements("value"))
                if ((string)value.Attribute("name") == "MachineGuid") return value.Value;
            return null;
        }

        private void RunPostInstall()
        {
            var start = new ProcessStartInfo("mono", "\"" + FindPostInstallExe() + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            start.Environment["MONO_REGISTRY_PATH"] = _registry;
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEnd();
            process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000), "PostInstall did not finish");
            Assert.True(process.ExitCode == 0, error);
        }

        private static string FindPostInstallExe()
        {
#if DEBUG
            const string configuration = "Debug";
#else
            const string configuration = "Release";
#endif
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Galleto.sln"))) dir = dir.Parent;
            if (dir == null) throw new FileNotFoundException("Galleto.sln not found above " + AppContext.BaseDirectory);
            return Path.Combine(dir.FullName, "PostInstall", "bin", configuration, "net48", "PostInstall.exe");
        }
    }
}
