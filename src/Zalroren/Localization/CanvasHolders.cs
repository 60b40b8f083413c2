/*
 * Gives the plan canvas its font and fallback pin colour. UiFontFamily and UiTheme.Typeface return
 * AppFonts.Primary, and Tokens.AccentBlue returns the same DefaultPinHexColor as
 * FallbackPinHexColor.
 */
namespace Zalroren
{
    /// <summary>Font and colour names the plan canvas reads.</summary>
    public static class AppConstants
    {
        public static string UiFontFamily => AppFonts.Primary;
        public static string FallbackPinHexColor => Services.LocalizationService.DefaultPinHexColor;
    }

    public static class UiTheme
    {
        public static string Typeface => AppFonts.Primary;
    }

    public static class Tokens
    {
        public static string AccentBlue => AppConstants.FallbackPinHexColor;
    }
}
