/*
 * Exposes the advice nurse line's phone and TTY numbers from shared constants as read-only
 * bindable properties.
 */
using WelsaVan.Core.Constants;

namespace WelsaVan.Core.ViewModels;

public class AdviceNurseVM
{
    public AdviceNurseVM()
    {
    }

    public string PhoneNumber { get => phone; }
    public string VoiceTTY { get => voiceTTY; }

    public string SprintTTY { get => sprintTTY; }

    /// <summary>
    /// Set once per instance from the constants, with no setter or change notification.
    /// </summary>
    private readonly string phone = PhoneNumberConstants.NursePhoneNumber;
    private readonly string voiceTTY = PhoneNumberConstants.NurseVoiceTTY;
    private readonly string sprintTTY = PhoneNumberConstants.NurseSprintTTY;

}
