/*
 * Shared base for view models. It holds the API and key-store services passed to the constructor
 * and raises property-change notifications for bindings. Preference, e-mail and token calls pass
 * straight through to those services. Error and normal text colors come from the running
 * application's resources when they are available.
 */
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.KeyStore;
using System.ComponentModel;

namespace WelsaVan.Core.ViewModels
{
    public class BaseVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected IApi Api { get; set; }

        protected IKeyStore KeyStore { get; set; }

        /// <summary>
        /// These are the fallback colors. The constructor may replace them, which readonly allows
        /// only there.
        /// </summary>
        protected readonly Microsoft.Maui.Graphics.Color red = Microsoft.Maui.Graphics.Colors.Red;
        protected readonly Microsoft.Maui.Graphics.Color blackText = Microsoft.Maui.Graphics.Colors.Black;

        public BaseVM(IApi api, IKeyStore keyStore)
        {
            Api = api;
            KeyStore = keyStore;

            // Outside a running app Application.Current is null, so the lookups are skipped and
            // the fallbacks stay. A resource found under these keys that is not a Color makes the
            // cast throw InvalidCastException.
            if (Microsoft.Maui.Controls.Application.Current != null)
            {

                if (true == Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("Red", out var redColor))
                {
                    red = (Microsoft.Maui.Graphics.Color)redColor;
                }

                if (true == Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("Black", out var blackColor))
                {
                    blackText = (Microsoft.Maui.Graphics.Color)blackColor;
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call means raising with no subscribers does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public T GetKeystorePreference<T>(string key, T defaultValue)
        {
            return KeyStore.GetPreference(key, defaultValue);
        }

        public void SetKeystorePreference<T>(string key, T value)
        {
            KeyStore.SetPreference(key, value);
        }

        public string GetMemberEmail()
        {
            return Api.GetEmailFromToken();
        }

        public virtual void RemoveApiToken()
        {
            Api.RemoveToken();
        }
    }
}
