/*
 * Groups a full file record with its folder and user objects, read from the keys "file", "folder"
 * and "user".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class SnapFileFtpData
{
    [JsonProperty("file")]
    public SnapFileFtpFull? File
    {
        get;
        set;
    }

    [JsonProperty("folder")]
    public Folder? Folder
    {
        get;
        set;
    }

    [JsonProperty("user")]
    public User? User
    {
        get;
        set;
    }
}
