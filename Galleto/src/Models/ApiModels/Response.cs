/*
 * Base response shape that gives derived responses the JSON "success" flag.
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class Response
{
    [JsonProperty("success")]
    public bool Success
    {
        get;
        set;
    }
}
