/*
 * Wraps FtpCredentials under "data"; this class does not derive from Response.
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class FtpCredentialsResponse
{
    [JsonProperty("data")]
    public FtpCredentials? Data
    {
        get;
        set;
    }
}
