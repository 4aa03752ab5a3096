/*
 * Extends SnapFileFtp with server-side details. The creation time stays raw text. The class adds a
 * hash, a size, a width and height, a view count, a nested short link, and extension and thumbnail
 * strings.
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class SnapFileFtpFull : SnapFileFtp
{
    [JsonProperty("created_at")]
    public string? CreatedAt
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

    [JsonProperty("size")]
    public int Size
    {
        get;
        set;
    }

    [JsonProperty("width")]
    public int Width
    {
        get;
        set;
    }

    [JsonProperty("height")]
    public int Height
    {
        get;
        set;
    }

    [JsonProperty("view_count")]
    public int ViewCount
    {
        get;
        set;
    }

    [JsonProperty("short_url")]
    public ShortLink? ShortUrl
    {
        get;
        set;
    }

    /// <summary>
    /// The "ext" key is separate from the inherited "file_extension" key, so each is filled
    /// independently.
    /// </summary>
    [JsonProperty("ext")]
    public string? Extension
    {
        get;
        set;
    }

    [JsonProperty("thumb")]
    public string? Thumb
    {
        get;
        set;
    }
}
