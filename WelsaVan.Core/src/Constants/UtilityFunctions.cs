namespace WelsaVan.Core.Constants;

public static class UtilityFunctions
{
    /// <summary>
    /// Turns a multi-line address into one escaped line for a maps query, e.g.
    /// "1 Main St.\nSpringfield, CA" gives "1%20Main%20St.%2C%20Springfield%2C%20CA".
    /// </summary>
    public static string GetNavigationAddress(string address)
    {
        var lines = address.Split('\n', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        return Uri.EscapeDataString(string.Join(", ", lines));
    }
}
