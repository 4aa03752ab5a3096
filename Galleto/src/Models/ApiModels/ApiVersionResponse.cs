/*
 * Adds version data under "data" to the inherited success flag.
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class ApiVersionResponse : Response
{
    [JsonProperty("data")]
    public ApiVersionData? Data
    {
        get;
        set;
    }
}
