/*
 * Looks up template manager texts by string key and returns the Vietnamese or English half of the
 * stored pair, according to LocalizationService.IsEnglish at call time. Column keys map to fixed
 * names. Any unknown key comes back unchanged, so a missing entry shows its key on screen instead
 * of failing.
 */
using Zalroren.Services;

namespace Zalroren;

/// <summary>Texts of the zone template manager, by key, in the current language; grid column names.</summary>
public static class Sl
{
    /// <summary>
    /// Keys match case-sensitively under the default comparer. A duplicate key in this initializer
    /// would throw when the class is first used. The prefix and suffix entries join into one
    /// message: CAPTURED_PREFIX + "Pump room" + WITH_TASKS_SUFFIX + 5 + TASK_BASED_ON_SUFFIX + "B"
    /// gives "Saved template Pump room with 5 tasks from zone B".
    /// </summary>
    private static readonly Dictionary<string, (string Vi, string En)> _texts = new()
    {
        { "APP_NAME", ("Zalroren", "Zalroren") },
        { "TASK_MANAGER", ("Quản lý mẫu khu vực", "Zone template manager") },
        { "SELECT_TEMPLATE", ("Chọn một mẫu", "Select a template") },
        { "NO", ("#", "#") },
        { "DEPENDENCY", ("Phụ thuộc", "Dependency") },
        { "WATER_DRAINAGE", ("Cấp thoát nước", "Water & drainage") },
        { "FIRE", ("Phòng cháy chữa cháy", "Fire protection") },
        { "HVAC", ("Điều hòa thông gió", "HVAC") },
        { "ELECTRICAL", ("Điện", "Electrical") },
        { "GENERAL", ("Chung", "General") },
        { "CAPTURED_PREFIX", ("Đã lưu mẫu ", "Saved template ") },
        { "WITH_TASKS_SUFFIX", (" gồm ", " with ") },
        { "TASK_BASED_ON_SUFFIX", (" công việc từ khu vực ", " tasks from zone ") },
        { "CAPTURE_NO_ZONE", ("Bản vẽ hiện tại chưa có khu vực nào để lưu thành mẫu.", "The current plan has no zone to capture as a template.") },
        { "WIZARD_TEMPLATE_TITLE", ("Lưu mẫu từ khu vực", "Capture a template from a zone") },
        { "GENERIC_CANCEL", ("Hủy", "Cancel") },
        { "YOU_WANT_DELETE", ("Bạn có muốn xóa mẫu '", "Do you want to delete the template '") },
        { "DELETE_QUESTION", ("' không?", "'?") },
        { "RETURN_DEFAULT_QUESTION", ("Khôi phục danh sách mẫu mặc định? Các mẫu đã thêm hoặc sửa sẽ mất.", "Restore the default templates? Templates you added or edited will be lost.") },
        { "TEMPLATES_SAVED", ("Đã lưu các mẫu.", "The templates were saved.") },
    };

    /// <summary>
    /// These names are not translated: Sid returns the same English name whatever the language.
    /// </summary>
    private static readonly Dictionary<string, string> _columnNames = new()
    {
        { "TemplateColumn", "Template" },
        { "IndexColumn", "Index" },
        { "TitleColumn", "Title" },
        { "DependencyColumn", "Dependency" },
        { "DurationColumn", "Duration" },
    };

    /// <summary>
    /// A null key makes TryGetValue throw ArgumentNullException instead of falling back to the key.
    /// </summary>
    public static string T(string key) =>
        _texts.TryGetValue(key, out var text) ? (LocalizationService.IsEnglish ? text.En : text.Vi) : key;

    /// <summary>
    /// Tr is the same lookup as T under a second name.
    /// </summary>
    public static string Tr(string key) => T(key);

    public static string Sid(string key) => _columnNames.TryGetValue(key, out var name) ? name : key;

    /// <summary>
    /// Reads AppFonts.Primary on every call and keeps no copy.
    /// </summary>
    public static string UiFont() => AppFonts.Primary;
}
