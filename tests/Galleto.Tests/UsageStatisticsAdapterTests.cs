/*
 * Stores a new GUID as MachineGuid under HKLM\SOFTWARE\Galleto and points the API base URL at an
 * ApiServer. It then reports one action through the adapter's singleton and checks that the posted
 * body carries that GUID and the action's numeric value.
 */
using System;
using Galleto.Properties;
using Galleto.Utils;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galleto.Tests
{
    [Collection("Settings")]
    public class UsageStatisticsAdapterTests
    {
        [Fact]
        public void EachAction_IsReportedWithTheMachineGuidThatPostInstallStores()
        {
            var machineGuid = Guid.NewGuid().ToString();
            using (var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Galleto"))
            {
                key.SetValue("MachineGuid", machineGuid);
            }

            var apiBaseUrl = Settings.Default.ApiBaseUrl;
            using var server = new ApiServer();
            Settings.Default["ApiBaseUrl"] = server.BaseUrl;
            try
            {
                server.Reply("POST /api/statistics", "{\"success\":true}");

                UsageStatisticsAdapter.GetInstance().SendMessage(AppAction.APP_STARTED);

                // TryTake waits at most 20 seconds, so the test fails with a message instead of
                // hanging if nothing is posted.
                Assert.True(server.Requests.TryTake(out var request, TimeSpan.FromSeconds(20)), "nothing was reported");
                var body = JObject.Parse(request.Body);
                Assert.Equal(machineGuid, (string)body["machine_guid"]);
                Assert.Equal((int)AppAction.APP_STARTED, (int)body["action"]);
            }
            finally
            {
                // The URL is restored before the using disposes the server.
                Settings.Default["ApiBaseUrl"] = apiBaseUrl;
            }
        }
    }
}
