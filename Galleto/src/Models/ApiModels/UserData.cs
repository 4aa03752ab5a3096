/*
 * Wraps the User object found under the JSON key "user".
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class UserData
{
    [JsonProperty("user")]
    public User? User
    {
        get;
        set;
    }
}
