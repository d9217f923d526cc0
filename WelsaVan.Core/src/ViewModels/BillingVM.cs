/*
 * Loads the current subscriber's billing data from the API and exposes the invoice, balance and
 * payments as change-notifying properties for binding. LoadBilling looks up the current sub-member
 * and fetches Billing from a URL formatted with its subscriber id. It then either alerts that no
 * billing was found or replaces Invoice, Balance, Payments and IsEmpty. ResetBilling puts fresh
 * empty objects back. The two SSO methods post the sub-member's ids to the API and return the URL
 * it sends back, or an empty string when there is no current sub-member.
 */
using WelsaVan.Core.Constants;
using WelsaVan.Core.Helpers.Alerts;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.KeyStore;
using WelsaVan.Core.Services.MemberService;
using System.Globalization;
using System.Collections.ObjectModel;

namespace WelsaVan.Core.ViewModels;

public class BillingVM(IMemberService memberService, IAlertServiceFactory alertServiceFactory, IApi api, IKeyStore keyStore) : BaseVM(api, keyStore)
{
    private readonly IMemberService _memberService = memberService;

    public Invoice Invoice
    {
        get => _invoice;
        set
        {
            // Reference comparison, so assigning the same object raises nothing; BilledAmount is
            // also raised because it is computed from Invoice.
            if (_invoice != value)
            {
                _invoice = value;
                OnPropertyChanged(nameof(Invoice));
                OnPropertyChanged(nameof(BilledAmount));
            }
        }
    }
    public Balance Balance
    {
        get => _balance;
        set
        {
            if (_balance != value)
            {
                _balance = value;
                OnPropertyChanged(nameof(Balance));
            }
        }
    }
    public string BilledAmount
    {
        get
        {
            // Negative amounts are treated as credits: -42.5 becomes "$42.50 CR", while 100
            // becomes "$100.00", both in US currency format whatever the device culture.
            return Invoice.BilledAmount >= 0 ? string.Format(_usCulture, "{0:C}", Invoice.BilledAmount) : string.Format(_usCulture, "{0:C}", Math.Abs(Invoice.BilledAmount)) + " CR";
        }
    }

    public decimal? PaymentAmount
    {
        get => _paymentAmount;
        set
        {
            if (value != _paymentAmount)
            {
                _paymentAmount = value;
                OnPropertyChanged(nameof(PaymentAmount));
            }
        }
    }

    public ObservableCollection<Payment> Payments
    {
        get => _payments;
        set
        {
            if (value != _payments)
            {
                _payments = value;
                OnPropertyChanged(nameof(Payments));
            }
        }
    }

    public bool IsEmpty
    {
        get => _isEmpty;
        set
        {
            if (value != _isEmpty)
            {
                _isEmpty = value;
                OnPropertyChanged(nameof(IsEmpty));
            }
        }
    }

    /// <summary>
    /// Fixed culture so currency symbols and separators do not follow the device locale.
    /// </summary>
    private readonly CultureInfo _usCulture = new("en-US");

    /// <summary>
    /// Start as empty objects rather than null, so BilledAmount can be read before any load.
    /// </summary>
    private Invoice _invoice = new();
    private Balance _balance = new();
    private ObservableCollection<Payment> _payments = [];
    private bool _isEmpty;
    private decimal? _paymentAmount;

    public async Task LoadBilling()
    {
        var subMemberResult = _memberService.GetCurrentSubMember();
        // With no current sub-member the method returns quietly and keeps the existing state.
        if (subMemberResult is null) return;

        var result = await Api.GetAsync<Billing>(string.Format(UrlConstants.Billing, subMemberResult.SubscriberId));

        // An empty invoice id means no billing record, so the alert is shown and earlier values
        // stay in place.
        if (string.IsNullOrEmpty(result.Invoice.InvoiceId))
        {
            var alertService = alertServiceFactory.GetAlertService();
            await alertService.DisplayAlert("Billing", "Billing Not Found", "OK");
        }
        else
        {
            Invoice = result.Invoice;
            Balance = result.Balance;
            // Copied into a new collection so assigning Payments raises change notification for
            // the list.
            Payments = new ObservableCollection<Payment>(Balance.Payments);
            // Computed after Payments is set, so the empty state matches the list just loaded.
            IsEmpty = !Payments.Any();
        }
    }

    /// <summary>
    /// IsEmpty and PaymentAmount are left as they are.
    /// </summary>
    public void ResetBilling()
    {
        Invoice = new Invoice();
        Balance = new Balance();
        Payments = new ObservableCollection<Payment>();
    }

    public async Task<string> GetPayNowSSOUrl(decimal amount)
    {
        var subMemberResult = _memberService.GetCurrentSubMember();
        // Callers get an empty string rather than null when there is no current sub-member.
        if (subMemberResult is null) return string.Empty;

        var redirectUrl = "https://www.healthplan.example/ssocomplete";
        var requestResult = await Api.PostAsync<PayNowSSO>(string.Format(UrlConstants.PayNow, subMemberResult.SubscriberId),
           new
           {
               redirect_url = redirectUrl,
               subscriber_id = subMemberResult.SubscriberId,
               group_id = subMemberResult.GroupId,
               amount,
               email_address = GetMemberEmail(),
               is_mobile_app = true
           });

        // The URL comes straight from the API reply.
        return requestResult.Url;
    }

    public async Task<string> GetLastInvoiceSSOUrl()
    {
        var subMemberResult = _memberService.GetCurrentSubMember();
        if (subMemberResult is null) return string.Empty;


        var requestResult = await Api.PostAsync<InvoiceStatementSSO>(string.Format(UrlConstants.LatestInvoiceStatement, subMemberResult.SubscriberId),
           new
           {
               subscriber_id = subMemberResult.SubscriberId,
               group_id = subMemberResult.GroupId
           });

        return requestResult.Url;
    }

}
