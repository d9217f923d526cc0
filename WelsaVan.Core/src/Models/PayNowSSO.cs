namespace WelsaVan.Core.Models;

using Newtonsoft.Json;

/// <summary>
/// Carries a single url read from JSON, empty when absent.
/// </summary>
public class PayNowSSO
{
    [JsonProperty("url")]
    public string Url { get; set; } = string.Empty;
}
