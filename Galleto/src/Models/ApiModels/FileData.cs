/*
 * Wraps a SnapFile object found under the JSON key "file".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class FileData
{
    [JsonProperty("file")]
    public SnapFile? File
    {
        get;
        set;
    }
}
