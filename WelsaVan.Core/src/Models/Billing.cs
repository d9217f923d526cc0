/*
 * Pairs an invoice with a balance; both start non-null, so a missing JSON key leaves an empty
 * object.
 */
namespace WelsaVan.Core.Models;

using Newtonsoft.Json;

public class Billing
    {
        [JsonProperty("invoice")]
        public Invoice Invoice { get; set; } = new Invoice();

        [JsonProperty("balance")]
        public Balance Balance { get; set; } = new Balance();
    }
