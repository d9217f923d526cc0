/*
 * Supplies customer service contact details as read-only properties: business hours, phone, fax,
 * TTD/TTY and a mailing address. The address text is also turned into a form for map navigation.
 * The bool constructor picks a different phone number when its flag is set.
 */
using WelsaVan.Core.Constants;

namespace WelsaVan.Core.ViewModels;

public class CustomerServiceVM
{
    private readonly string hours = $"Monday through Friday{Environment.NewLine}8:00 a.m. to 6:00 p.m.{Environment.NewLine}(excluding holidays)";
    private readonly string phone = PhoneNumberConstants.CustomerServicePhoneNumber;
    private readonly string fax = PhoneNumberConstants.CustomerServiceFax;
    /// <summary>
    /// Lines are split with Environment.NewLine, which the navigation conversion receives as-is.
    /// </summary>
    private readonly string address = $"100 Sample Plaza Dr.{Environment.NewLine}Suite 100{Environment.NewLine}Springfield, CA 90000";
    private readonly string ttdtty = PhoneNumberConstants.CustomerServiceTTDTTY;
    
    public CustomerServiceVM() { }

    public CustomerServiceVM(bool isSytanex)
    {
        // Field initializers run first, so this replaces the default phone only when the flag is
        // true; readonly fields may be assigned in a constructor.
        if (isSytanex) phone = PhoneNumberConstants.CustomerServiceSytanexPhoneNumber;
    }

    public string Address { get => address; }

    public string AddressMapNavigationFormatted
    {
        get
        {
            // Recomputed from Address on every read.
            return UtilityFunctions.GetNavigationAddress(Address);
        }
    }

    public string Hours { get => hours; }
    public string PhoneNumber { get => phone; }
    public string TTDTTY { get => ttdtty;}
    public string Fax { get => fax; }
}
