/*
 * Adds a "data" field holding FoldersData to the inherited success flag.
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class FoldersResponse : Response
{
    [JsonProperty("data")]
    public FoldersData? Data;
}
