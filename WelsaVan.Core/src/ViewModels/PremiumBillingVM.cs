using WelsaVan.Core.Constants;

namespace WelsaVan.Core.ViewModels;

/// <summary>
/// Premium billing and eligibility contact details, fixed from the constants.
/// </summary>
public class PremiumBillingVM
{
    public string PhoneNumber => PhoneNumberConstants.PremiumBillingPhoneNumber;
    public string Fax => PhoneNumberConstants.PremiumBillingFax;
    public string Hours => $"Monday through Friday{Environment.NewLine}8:00 a.m. to 5:00 p.m.";
}
