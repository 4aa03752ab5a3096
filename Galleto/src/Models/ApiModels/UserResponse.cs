/*
 * Adds user data under "data" to the inherited success flag.
 */
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class UserResponse : Response
{
    [JsonProperty("data")]
    public UserData? Data
    {
        get;
        set;
    }
}
