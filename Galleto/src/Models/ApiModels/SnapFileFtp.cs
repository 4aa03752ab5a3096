/*
 * Describes a file's name, file name, thumbnail name, extension and folder as they map to JSON.
 * SnapFileFtpFull extends it.
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class SnapFileFtp
{
    [JsonProperty("name")]
    public string? Name
    {
        get;
        set;
    }

    [JsonProperty("file_name")]
    public string? FileName
    {
        get;
        set;
    }

    [JsonProperty("thumb_name")]
    public string? ThumbName
    {
        get;
        set;
    }

    [JsonProperty("file_extension")]
    public string? FileExtension
    {
        get;
        set;
    }

    [JsonProperty("folder")]
    public string? Folder
    {
        get;
        // Folder starts as an empty string rather than null when no value is assigned.
        set;
    } = string.Empty;
}
