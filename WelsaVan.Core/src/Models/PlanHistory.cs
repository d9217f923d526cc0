namespace WelsaVan.Core.Models;

using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Every plan year of the signed-in member, one Member entry per plan.
/// </summary>
public class PlanHistory
{
    [JsonProperty("planHistories")]
    public List<Member> PlanHistories { get; set; } = new List<Member>();
}
