using System.Net.Http;

namespace WelsaVan.Core.Helpers;

/// <summary>
/// Hands out the app's one HttpClient, the same instance that Auth is given.
/// </summary>
public class SingletonHttpClient(HttpClient client) : ISingletonHttpClient
{
    public HttpClient GetClient() => client;
}
