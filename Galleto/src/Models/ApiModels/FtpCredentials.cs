/*
 * Holds a login and password pair read from the JSON keys "login" and "password".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class FtpCredentials
{
    [JsonProperty("login")]
    public string? Login
    {
        get;
        set;
    }

    [JsonProperty("password")]
    public string? Password
    {
        get;
        set;
    }
}
