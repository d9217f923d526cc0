/*
 * Stores and reads typed preferences by string key, with reads taking a default value alongside
 * the key.
 */
namespace WelsaVan.Core.Services.KeyStore
{
    public interface IKeyStore
    {
        T GetPreference<T>(string key, T defaultValue);

        void SetPreference<T>(string key, T value);
    }
}
