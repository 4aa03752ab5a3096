/*
 * Wraps SnapFileFtpData under the JSON key "data".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class SnapFileFtpCreatedResponse
{
    [JsonProperty("data")]
    public SnapFileFtpData? Data
    {
        get;
        set;
    }
}
