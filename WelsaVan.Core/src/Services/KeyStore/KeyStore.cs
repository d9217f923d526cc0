/*
 * Thin wrapper over MAUI IPreferences that reads values by key, returning the caller's default
 * when the key is absent, and writes values by key.
 */
using Microsoft.Maui.Storage;

namespace WelsaVan.Core.Services.KeyStore;

public class KeyStore(IPreferences preferences) : IKeyStore
{
	private readonly IPreferences _preferences = preferences;

	public T GetPreference<T>(string key, T defaultValue)
	{
		return _preferences.Get(key, defaultValue)!;
	}

	public void SetPreference<T>(string key, T value)
	{
		_preferences.Set(key, value);
	}
}
