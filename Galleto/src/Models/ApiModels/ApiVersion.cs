/*
 * Describes an app version entry read from JSON: a version string, a URL and a date kept as text.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using Galleto.Core;

namespace Galleto.Models.ApiModels;

public class ApiVersion : BaseInpc
{
    [JsonProperty("version")]
    public string? Version
    {
        get;
        set;
    }

    [JsonProperty("url")]
    public string? Url
    {
        get;
        set;
    }

    [JsonProperty("date")]
    public string? StringDate
    {
        get;
        set;
    }

    /// <summary>
    /// Parses the date text in one exact invariant format. Null or empty text yields the current
    /// local time, and text in any other format makes ParseExact throw FormatException.
    /// </summary>
    public DateTime Date =>
        !string.IsNullOrEmpty(StringDate)
            ? DateTime.ParseExact(StringDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
            : DateTime.Now;
}
