/*
 * Exposes the Android resource designer identifiers under this project's namespace.
 */
namespace WelsaVan.Core
{
	public class Resource : _Microsoft.Android.Resource.Designer.Resource
	{
	}
}
