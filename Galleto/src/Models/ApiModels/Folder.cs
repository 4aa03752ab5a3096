/*
 * Holds a folder record mapped from JSON: name, hash, public and default flags, owning user id and
 * creation time. Newtonsoft.Json converts created_at straight into a DateTime while deserializing.
 */
using System;
using Newtonsoft.Json;
using Galleto.Core;

namespace Galleto.Models.ApiModels;

public class Folder : BaseInpc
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

    [JsonProperty("public")]
    public bool Public
    {
        get;
        set;
    }

    [JsonProperty("user_id")]
    public int UserId
    {
        get;
        set;
    }

    [JsonProperty("created_at")]
    public DateTime CreatedAt
    {
        get;
        set;
    }

    [JsonProperty("default")]
    public bool Default
    {
        get;
        set;
    }
}
