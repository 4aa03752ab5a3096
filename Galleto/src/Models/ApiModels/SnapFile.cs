/*
 * Describes one file as it appears in JSON: a name and hash, plus data, folder, thumbnail and
 * extension strings. The CanBeNull attribute marks only those last four strings as possibly
 * absent; name and hash carry no such mark.
 */
using Newtonsoft.Json;
using Galleto.Annotations;

namespace Galleto.Models.ApiModels;

public class SnapFile
{
    [JsonProperty("name")]
    public string? Name
    {
        get;
        set;
    }

    [JsonProperty("hash")]
    public string? Hash
    {
        get;
        set;
    }

    [JsonProperty("data")]
    [CanBeNull]
    public string? Data
    {
        get;
        set;
    }

    [JsonProperty("folder")]
    [CanBeNull]
    public string? Folder
    {
        get;
        set;
    }

    [JsonProperty("thumb")]
    [CanBeNull]
    public string? Thumb
    {
        get;
        set;
    }

    [JsonProperty("file_extension")]
    [CanBeNull]
    public string? FileExtension
    {
        get;
        set;
    }
}
