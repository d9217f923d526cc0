/*
 * Exposes an HttpClient to callers through GetClient.
 */
using System.Net.Http;

namespace WelsaVan.Core.Helpers;
public interface ISingletonHttpClient
{
    HttpClient GetClient();
}
