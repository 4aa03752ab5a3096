/*
 * Wraps the app version entry found under the JSON key "app".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class ApiVersionData
{
    [JsonProperty("app")]
    public ApiVersion? App
    {
        get;
        set;
    }
}
