/*
 * Balance pairs a list of payments with the amount due, which is kept as display text and defaults
 * to "$0.00". Payment keeps its amount as the raw JSON string in a private field and exposes it as
 * a decimal through Amount, which parses and formats with the invariant culture.
 */
namespace WelsaVan.Core.Models;

using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

public class Balance
    {
        [JsonProperty("payments")]
        public List<Payment> Payments { get; set; } = new List<Payment>();

        [JsonProperty("balance")]
        public string AmountDue { get; set; } = "$0.00";
    }
    
public class Payment
{
    [JsonProperty("amount")]
    private string _amount = string.Empty;

    [JsonIgnore]
    public decimal Amount
    {
        get
        {
            // Text that fails to parse, such as "$12.50" with a symbol, gives 0 rather than
            // throwing. The service writes a dot decimal point whatever the phone's culture.
            if (!decimal.TryParse(_amount, NumberStyles.Number, CultureInfo.InvariantCulture, out var result))
                return 0;
            return result;
        }
        // Setting 12.5m stores "12.5", which the getter's invariant parse reads back as 12.5.
        set => _amount = value.ToString(CultureInfo.InvariantCulture);
    }

    [JsonProperty("paymentDate")]
    public string PaymentDate { get; set; } = string.Empty;

    [JsonProperty("transactionId")]
    public string TransactionId { get; set; } = string.Empty;

    [JsonProperty("paymentType")]
    public string PaymentType { get; set; } = string.Empty;

    [JsonProperty("receiptCode")]
    public string ReceiptCode { get; set; } = string.Empty;

    [JsonProperty("status")]
    public string Status { get; set; } = string.Empty;

    [JsonProperty("receiptCreateDate")]
    public string ReceiptCreateDate { get; set; } = string.Empty;
}
