namespace WelsaVan.Core.Models;

using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The service's answer for one plan: the people on it and the plan itself.
/// </summary>
public class MemberDetails
{
    [JsonProperty("members")]
    public List<SubMember> Members { get; set; } = new List<SubMember>();

    [JsonProperty("plan")]
    public Plan Plan { get; set; } = new Plan();
}
