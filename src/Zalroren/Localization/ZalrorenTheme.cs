namespace Zalroren;

/// <summary>The UI font under the name the zone page's grid and shape menu use.</summary>
public static class ZalrorenTheme
{
    public static string UIFontFamily => AppFonts.Primary;
}
