/*
 * Every font name here resolves to AppFonts.Primary, which calls aua.ben.PV() on each read rather
 * than keeping a copy. AppTheme, FontConstants, AppFontManager and Services.FontManager are only
 * aliases of it, and SymbolFontFamily is the one fixed name.
 */
namespace Zalroren
{
    /// <summary>The program's UI font, under the names its screens use for it.</summary>
    public static class AppFonts
    {
        public static string Primary => aua.ben.PV();
        public static string SymbolFontFamily => "Segoe UI Symbol";
    }

    public static class AppTheme
    {
        public static string UiFontFamily => AppFonts.Primary;
    }

    public static class FontConstants
    {
        public static string VietnameseOrFallback() => AppFonts.Primary;
    }

    public static class AppFontManager
    {
        public static string GetSystemFontName() => AppFonts.Primary;
    }
}

namespace Zalroren.Services
{
    public static class FontManager
    {
        public static string GetPretendardFontName() => AppFonts.Primary;
    }
}
