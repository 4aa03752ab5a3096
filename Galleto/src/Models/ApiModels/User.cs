/*
 * Holds a user's id, name, email and token from JSON. Id, Name and Email are written through
 * BaseInpc.SetProperty.
 */
using Newtonsoft.Json;
using Galleto.Core;

namespace Galleto.Models.ApiModels;

public class User : BaseInpc
{
    private int _id;

    [JsonProperty("id")]
    public int Id
    {
        get => _id;
        set => SetProperty(ref _id, value);
    }

    private string? _name;

    [JsonProperty("name")]
    public string? Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    private string? _email;

    [JsonProperty("email")]
    public string? Email
    {
        get => _email;
        set => SetProperty(ref _email, value);
    }

    /// <summary>
    /// Token is a plain auto-property and does not go through SetProperty.
    /// </summary>
    [JsonProperty("token")]
    public string? Token
    {
        get;
        set;
    }
}
