/*
 * Reads one person from the member details answer. MemberVM matches Id against the selected plan's
 * MemberId to pick whom to show first, and falls back to an empty SubMember when none matches.
 */
namespace WelsaVan.Core.Models;

using System;
using Newtonsoft.Json;

/// <summary>
/// One person on a plan. PrimaryCareProvider is null when the member has no doctor.
/// </summary>
public class SubMember
{
    [JsonProperty("id")]
    public string Id { get; set; } = string.Empty;

    [JsonProperty("firstName")]
    public string FirstName { get; set; } = string.Empty;

    [JsonProperty("lastName")]
    public string LastName { get; set; } = string.Empty;

    /// <summary>
    /// Parsed by BoolJsonConverter; MemberVM turns it into the subscriber or member badge text.
    /// </summary>
    [JsonProperty("isSubscriber")]
    [Newtonsoft.Json.JsonConverter(typeof(WelsaVan.Core.Services.BoolJsonConverter))]
    public bool IsSubscriber { get; set; }

    [JsonProperty("subscriberId")]
    public string SubscriberId { get; set; } = string.Empty;

    [JsonProperty("groupId")]
    public string GroupId { get; set; } = string.Empty;

    [JsonProperty("planEffectiveDate")]
    public DateTimeOffset PlanEffectiveDate { get; set; }

    /// <summary>
    /// MemberVM and ProviderVM both allow for null here; ProviderVM puts a new Pcp in its place.
    /// </summary>
    [JsonProperty("primaryCareProvider")]
    public Pcp? PrimaryCareProvider { get; set; }
}
