/*
 * Holds the nested short link object from JSON key "short_url".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class ShortLinkData
{
    [JsonProperty("short_url")]
    public ShortLink? ShortUrl;
}
