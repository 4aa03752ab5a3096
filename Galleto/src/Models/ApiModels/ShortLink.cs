/*
 * Holds one URL string read from the JSON key "url".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class ShortLink
{
    [JsonProperty("url")]
    public string? Url
    {
        get;
        set;
    }
}
