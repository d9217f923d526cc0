/*
 * Exposes the behavioral health phone number, taken from shared constants, as one read-only
 * bindable property.
 */
using WelsaVan.Core.Constants;

namespace WelsaVan.Core.ViewModels;

public class BehavioralHealthVM
{
    public BehavioralHealthVM() { }

    public string PhoneNumber { get => phone; }

    private readonly string phone = PhoneNumberConstants.BehavioralHealthPhoneNumber;
}
