namespace aua;

internal partial class ben
{
    /// <summary>The text in the UI language, through the program's translation table.</summary>
    internal static string TranslateUiText(string text) => Zalroren.Services.LocalizationService.T(text);
}
