/*
 * Holds the contact numbers as bare digit strings with no punctuation. Views show them through
 * PhoneNumberConverter, and dialing code can pass them on as they are.
 */
namespace WelsaVan.Core.Constants;

/// <summary>
/// Ten-digit numbers the app shows and dials; PhoneNumberConverter formats them.
/// </summary>
public static class PhoneNumberConstants
{
    /// <summary>
    /// Each value must stay ten ASCII digits. Adding a dash, space or parenthesis makes
    /// PhoneNumberConverter show the raw text instead of the formatted number.
    /// </summary>
    public static readonly string CustomerServicePhoneNumber = "5550100199";
    public static readonly string CustomerServiceSytanexPhoneNumber = "5550100142";
    public static readonly string CustomerServiceFax = "5550100150";
    public static readonly string CustomerServiceTTDTTY = "5550100151";
    public static readonly string NursePhoneNumber = "5550100160";
    public static readonly string NurseVoiceTTY = "5550100161";
    public static readonly string NurseSprintTTY = "5550100162";
    public static readonly string BehavioralHealthPhoneNumber = "5550100170";
    public static readonly string TravelAssistancePhoneNumber = "5550100180";
    public static readonly string PremiumBillingPhoneNumber = "5550100190";
    public static readonly string PremiumBillingFax = "5550100191";
}
