namespace Zalroren;

/// <summary>The UI font under the name the settings dialog's layout uses.</summary>
public static class LayoutManager
{
    public static string FontName => AppFonts.Primary;
}
