/*
 * Invoice maps upper-case payload keys, reading both money fields as decimals and both dates as
 * plain text. InvoiceStatementSSO carries only a url.
 */
namespace WelsaVan.Core.Models;

using Newtonsoft.Json;

   
    public class Invoice
    {
        [JsonProperty("INVOICEID")]
        public string InvoiceId { get; set; } = string.Empty;

        /// <summary>
        /// Read as a number, unlike Balance.AmountDue, which stays formatted text.
        /// </summary>
        [JsonProperty("BALANCE")]
        public decimal Balance { get; set; }

        [JsonProperty("DUEDATE")]
        public string DueDate { get; set; } = string.Empty;

        [JsonProperty("BILLDATE")]
        public string BillDate { get; set; } = string.Empty;

        [JsonProperty("BILLEDAMOUNT")]
        public decimal BilledAmount { get; set; }
        [JsonProperty("BILLMESSAGE")]
        public string BillMessage { get; set; } = string.Empty;
    }

public class InvoiceStatementSSO
{
    [JsonProperty("url")]
    public string Url { get; set; } = string.Empty;
}
