/*
 * Maps one location's copay and coinsurance and derives display text from them. Amount prefers the
 * percentage: Coinsurance 20 gives "20%", while Coinsurance 0 with Copay 25 gives "$25".
 */
namespace WelsaVan.Core.Models;

using System;
using Newtonsoft.Json;


public class Copays
{
    [JsonProperty("location")]
    public string Location { get; set; } = string.Empty;

    [JsonProperty("copay")]
    public int Copay { get; set; }

    [JsonProperty("coinsurance")]
    public int Coinsurance { get; set; }

    /// <summary>
    /// Ignored by JSON, so it stays false unless code sets it.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool ApplyDeductible { get; set; }

    [Newtonsoft.Json.JsonIgnore]
    public string Amount
    {
        get
        {
            if (Coinsurance != 0)
                return $"{Coinsurance}%";
            return $"${Copay}";
        }
    }
    
    [Newtonsoft.Json.JsonIgnore]
    public string FormattedLocation
    {
        get{
            // Each space becomes a line break, so "Urgent Care" shows on two lines.
            return Location.Replace(" ", "\n");
        }
    }
}
