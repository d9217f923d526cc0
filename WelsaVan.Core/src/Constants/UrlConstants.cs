using WelsaVan.Core.Properties;

namespace WelsaVan.Core.Constants;

/// <summary>
/// Every address the app calls or opens. Service addresses are built on Config's base addresses;
/// {0} is filled in by the caller with string.Format.
/// </summary>
public static class UrlConstants
{
    // Plan web service; the signed-in member comes from the token.
    public static readonly string MemberPlanHistory = Config.ApiUrl + "/member/planhistory";
    /// <summary>{0}: the selected plan's member id. Answers the plan's members and the plan.</summary>
    public static readonly string MemberDetails = Config.ApiUrl + "/member/{0}/details";
    /// <summary>{0}: the subscriber id.</summary>
    public static readonly string Billing = Config.ApiUrl + "/billing/{0}";
    public static readonly string PayNow = Config.ApiUrl + "/billing/{0}/paynow";
    public static readonly string LatestInvoiceStatement = Config.ApiUrl + "/billing/{0}/statement";
    public static readonly string EmailCard = Config.ApiUrl + "/card/email";
    public static readonly string FaxCard = Config.ApiUrl + "/card/fax";

    // Account service.
    /// <summary>{0}: the signed-in e-mail.</summary>
    public static readonly string ChangePassword = Config.AuthUrl + "/account/{0}/password";
    /// <summary>POST asks for a reset code, PUT applies it with the new password.</summary>
    public static readonly string PasswordReset = Config.AuthUrl + "/account/passwordreset";
    public static readonly string AccountPending = Config.AuthUrl + "/account/pending";
    /// <summary>{0}: the pending user id.</summary>
    public static readonly string UserPending = Config.AuthUrl + "/account/pending/{0}";
    public static readonly string CreateAccount = Config.AuthUrl + "/account/pending/{0}/create";

    // Web pages opened in the browser.
    public static readonly string TravelAssistanceUrl = "https://www.assistamerica.com";
    public static readonly string iOSAssistAmerica = "https://apps.apple.com/us/search?term=assist%20america";
    public static readonly string AndroidAssistAmerica = "https://play.google.com/store/search?q=assist%20america";
    public static readonly string WelsaVan = "https://www.welsavan.example";
    public static readonly string CoronaVirus = "https://www.welsavan.example/coronavirus";
}
