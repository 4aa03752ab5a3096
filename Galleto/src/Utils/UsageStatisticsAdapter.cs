using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;
using Galleto.Properties;
using Newtonsoft.Json;

namespace Galleto.Utils
{
    /// <summary>
    /// Reports application events to the product API together with the machine id that the
    /// post-install step stores. Sending runs in the background and never throws.
    /// </summary>
    public class UsageStatisticsAdapter
    {
        private const string StatisticsEndpoint = "api/statistics";

        private static UsageStatisticsAdapter _instance;

        private readonly HttpClient _httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        private string _machineGuid;

        private UsageStatisticsAdapter()
        {
        }

        public static UsageStatisticsAdapter GetInstance() =>
            _instance ??= new UsageStatisticsAdapter();

        /// <summary>
        /// Sends the action in the background; failures are ignored. The task ends when the
        /// report is sent or has failed, for a caller that must not leave before.
        /// </summary>
        public Task SendMessage(AppAction action)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var body = JsonConvert.SerializeObject(new
                    {
                        machine_guid = GetMachineGuid(),
                        action = (int)action
                    });

                    using (var content = new StringContent(body, Encoding.UTF8, "application/json"))
                    {
                        var response = await _httpClient.PostAsync(new Uri(new Uri(Settings.Default.ApiBaseUrl), StatisticsEndpoint), content).ConfigureAwait(false);
                        response.Dispose();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Usage statistics not sent: " + e.Message);
                }
            });
        }

        /// <summary>
        /// MachineGuid written by PostInstall to HKLM\SOFTWARE\Galleto; empty when missing.
        /// </summary>
        private string GetMachineGuid()
        {
            if (_machineGuid != null) return _machineGuid;

            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Galleto"))
            {
                _machineGuid = key?.GetValue("MachineGuid")?.ToString() ?? "";
            }

            return _machineGuid;
        }
    }
}
