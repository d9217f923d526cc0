/*
 * Models the plan part of the member details answer, read by Newtonsoft.Json from the camel-case
 * keys in each JsonProperty attribute. Strings and nested objects start empty rather than null.
 * View models can therefore read them without null checks when a key is absent from the answer.
 */
namespace WelsaVan.Core.Models;

using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A plan's card and benefit details. FamilyIndicator is a Y/N flag.
/// </summary>
public class Plan
{
    [JsonProperty("name")]
    public string Name { get; set; } = string.Empty;

    [JsonProperty("type")]
    public string Type { get; set; } = string.Empty;

    [JsonProperty("network")]
    public string Network { get; set; } = string.Empty;

    [JsonProperty("groupId")]
    public string GroupId { get; set; } = string.Empty;

    [JsonProperty("cardName")]
    public string CardName { get; set; } = string.Empty;

    [JsonProperty("rxNumber")]
    public string RXNumber { get; set; } = string.Empty;

    /// <summary>
    /// Read through BoolJsonConverter rather than as a plain JSON boolean; it stays false when the
    /// key is missing.
    /// </summary>
    [JsonProperty("familyIndicator")]
    [Newtonsoft.Json.JsonConverter(typeof(WelsaVan.Core.Services.BoolJsonConverter))]
    public bool FamilyIndicator { get; set; }

    [JsonProperty("productLimits")]
    public ProductLimits ProductLimits { get; set; } = new ProductLimits();

    /// <summary>
    /// MemberVM fills each entry's ApplyDeductible by matching its Location, with spaces removed
    /// and lower-cased, against the flags in the ApplyDeductible object below.
    /// </summary>
    [JsonProperty("copays")]
    public List<Copays> Copays { get; set; } = new List<Copays>();

    [JsonProperty("applyDeductible")]
    public ApplyDeductible ApplyDeductible { get; set; } = new ApplyDeductible();

    [JsonProperty("planPdf")]
    public string PlanPdf { get; set; } = string.Empty;
}

public class ProductLimits
{
    [JsonProperty("deductible")]
    public ProductLimit Deductible { get; set; } = new ProductLimit();

    [JsonProperty("outOfPocket")]
    public ProductLimit OutOfPocket { get; set; } = new ProductLimit();
}

/// <summary>
/// A limit for one person (Single) and for each person on a family plan (SingleFamily).
/// </summary>
public class ProductLimit
{
    /// <summary>
    /// Decimal keeps money amounts exact, with no binary rounding; zero when the key is absent.
    /// </summary>
    [JsonProperty("single")]
    public decimal Single { get; set; }

    [JsonProperty("singleFamily")]
    public decimal SingleFamily { get; set; }
}
