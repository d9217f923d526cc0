/*
 * Maps a member's id, eligibility, coverage dates and plan category from camelCase JSON. Both
 * flags are read through BoolJsonConverter rather than Json.NET's default bool handling.
 */
namespace WelsaVan.Core.Models;

using System;
using Newtonsoft.Json;

public class Member
{
    [JsonProperty("memberId")]
    public string MemberId { get; set; } = string.Empty;
    [JsonProperty("eligibilityIndicator")]
    public string EligibilityIndicator { get; set; } = string.Empty;
    /// <summary>
    /// Unlike the string dates in Invoice and Payment, these parse into DateTimeOffset and stay at
    /// the default value when the key is absent.
    /// </summary>
    [JsonProperty("effectiveDate")]
    public DateTimeOffset EffectiveDate { get; set; }
    [JsonProperty("termDate")]
    public DateTimeOffset TermDate { get; set; }

    [JsonProperty("isSubscriber")]
    [Newtonsoft.Json.JsonConverter(typeof(WelsaVan.Core.Services.BoolJsonConverter))]
    public bool IsSubscriber { get; set; }

    [JsonProperty("isActive")]
    [Newtonsoft.Json.JsonConverter(typeof(WelsaVan.Core.Services.BoolJsonConverter))]

    public bool IsActive { get; set; }
    [JsonProperty("planCategory")]
    public string PlanCategory { get; set; } = string.Empty;
}
