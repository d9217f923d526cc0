/*
 * Holds a banner's title and description, both empty until JSON sets them.
 */
namespace WelsaVan.Core.Models;

using Newtonsoft.Json;

public class MessageBanner
{
    [JsonProperty("title")]
    public string Title { get; set; } = string.Empty;

    [JsonProperty("dexcription")]
    public string Description { get; set; } = string.Empty;
}
