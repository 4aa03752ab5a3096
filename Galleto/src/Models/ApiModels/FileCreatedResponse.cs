/*
 * Wraps a FileData object found under the JSON key "data".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class FileCreatedResponse
{
    [JsonProperty("data")]
    public FileData? Data
    {
        get;
        set;
    }
}
