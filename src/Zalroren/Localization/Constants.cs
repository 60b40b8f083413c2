/*
 * Supplies the data transfer dialog's font, project file filter, glyphs and joining strings. The
 * font and the filter are read on each access, while the rest are constants. The three Vn prefixes
 * exist only in Vietnamese and end with ": ".
 */
using Zalroren.Services;

namespace Zalroren;

/// <summary>Texts and symbols of the data transfer dialog.</summary>
public static partial class Constants
{
    public static string DefaultFontFamily => AppFonts.Primary;
    public static string DialogPnpFilter => LocalizationService.ProjectFilter;

    public const string EmojiPlan = "▦";
    public const string EmojiZone = "◉";
    public const string EmojiArrowLeft = "←";

    public const string StrComma = ", ";
    public const string StrSpace = " ";
    public const string PromptNewLine = "\n";

    public const string VnTask = "Công việc: ";
    public const string VnWorkType = "Loại công việc: ";
    public const string VnStatus = "Trạng thái: ";
}
