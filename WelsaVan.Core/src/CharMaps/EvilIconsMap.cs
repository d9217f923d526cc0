namespace WelsaVan.Core.CharMaps;

/// <summary>
/// Code points of the EvilIcons font that the pages use.
/// </summary>
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public static class EvilIconsMap
{
    public static readonly string ShareApple = "\uF138";
}
