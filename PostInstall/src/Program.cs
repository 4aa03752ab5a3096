/*
 * Makes sure the machine-wide registry key stores a parseable GUID under MachineGuid, writing a
 * new random one when the value is missing, empty or malformed.
 */
using System;
using Microsoft.Win32;

namespace PostInstall
{
    internal class Program
    {
        static void Main(string[] args)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Galleto"))
            {
                var mguid = key?.GetValue("MachineGuid")?.ToString();

                try
                {
                    // Throwing here sends missing values to the same catch as malformed ones.
                    if (string.IsNullOrEmpty(mguid)) throw new FormatException();
                    Guid.Parse(mguid);
                }
                catch (FormatException)
                {
                    key?.SetValue("MachineGuid", Guid.NewGuid().ToString());
                }
            }
        }
    }
}
