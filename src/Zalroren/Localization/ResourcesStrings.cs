/*
 * Gives the zone prompts and zone menu texts in the current language. Each property calls Pick on
 * every read. This class is separate from the Strings class in the Zalroren namespace.
 */
using Zalroren.Services;

namespace Zalroren.Resources;

/// <summary>Texts of the zone prompts and the zone tab's menu of the main window.</summary>
public static class Strings
{
    /// <summary>
    /// Pick takes the Vietnamese text first and the English one second, so swapping the arguments
    /// swaps the languages.
    /// </summary>
    private static string Pick(string vi, string en) => LocalizationService.IsEnglish ? en : vi;
    public static string AddPin => Pick("Tên khu vực mới:", "Name of the new zone:");
    public static string ConfirmRename => Pick("Tên mới của khu vực:", "New name of the zone:");
    public static string PinNoteEditCtx => Pick("Sửa ghi chú...", "Edit the note...");
    public static string RenamePin => Pick("Đổi tên...", "Rename...");
    public static string DeletePin => Pick("Xóa khu vực", "Delete the zone");
    /// <summary>
    /// This is a composite format string: string.Format(ImportDataSuccess, 4) gives "4 zones
    /// imported.".
    /// </summary>
    public static string ImportDataSuccess => Pick("Đã nhập {0} khu vực.", "{0} zones imported.");
}
