/*
 * Adds short link data under "data" to the inherited success flag.
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class ShortLinkResponse : Response
{
    [JsonProperty("data")]
    public ShortLinkData? Data;
}
