using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.KeyStore;

namespace WelsaVan.Core.ViewModels;

/// <summary>
/// The privacy preferences page: whether the sign-in page keeps the e-mail ("DisplayEmail", which
/// LoginVM reads) and whether location data may be collected. Values not yet saved come from the
/// stored preferences; Save stores both.
/// </summary>
public class PrivacyPreferencesVM(IApi api, IKeyStore keyStore) : BaseVM(api, keyStore)
{
    private bool? _saveEmailPreference;
    private bool? _collectGeolocationDataPreference;

    public bool SaveEmailPreference
    {
        get => _saveEmailPreference ?? KeyStore.GetPreference("DisplayEmail", false);
        set
        {
            _saveEmailPreference = value;
            OnPropertyChanged(nameof(SaveEmailPreference));
        }
    }

    public bool CollectGeolocationDataPreference
    {
        get => _collectGeolocationDataPreference ?? KeyStore.GetPreference("CollectGeolocationData", false);
        set
        {
            _collectGeolocationDataPreference = value;
            OnPropertyChanged(nameof(CollectGeolocationDataPreference));
        }
    }

    public void Save()
    {
        KeyStore.SetPreference("DisplayEmail", SaveEmailPreference);
        KeyStore.SetPreference("CollectGeolocationData", CollectGeolocationDataPreference);
        _saveEmailPreference = null;
        _collectGeolocationDataPreference = null;
    }
}
