/*
 * Holds the folder list from JSON key "folders" as a public field.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Galleto.Models.ApiModels;

public class FoldersData
{
    [JsonProperty("folders")]
    public IEnumerable<Folder>? Folders;
}
