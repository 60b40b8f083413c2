/*
 * Holds the glyphs and short texts of the zone tab's photo header and info bar as compile-time
 * constants. The glyphs come first and do not depend on the language. Each text after them comes
 * as a pair: the English text first and the Vietnamese one on the next line, paired by order
 * rather than by name. FontFamilyName returns AppFonts.Primary, read on each access.
 */
namespace Zalroren.Controls;

/// <summary>
/// Glyphs and short texts of the zone tab's photo header and info bar (the icon art is lost; plain glyph
/// text stands for it). Pairs read as <c>IsEnglish ? English : Vietnamese</c>.
/// </summary>
public static class AppIcon
{
    public static string FontFamilyName => AppFonts.Primary;

    public const string Previous = "◀";
    public const string Next = "▶";
    /// <summary>
    /// ExpandHorizontal and Collapse reuse the same arrow glyphs as Previous and Next, but they are
    /// separate constants, so changing one pair leaves the other as it is.
    /// </summary>
    public const string ExpandHorizontal = "◀";
    public const string Collapse = "▶";
    /// <summary>
    /// Fit has only a Vietnamese text and no English twin, so it reads the same in both languages.
    /// </summary>
    public const string Fit = "⤢ Vừa khung";
    public const string Add = "+";
    public const string Delete = "✕";
    /// <summary>
    /// These joining pieces carry their own spaces, so parts join without extra spacing; for
    /// example, "2" + Slash + "5" gives "2/5", and a name + OpenParen + "3" + CloseParen gives
    /// "name (3)".
    /// </summary>
    public const string AddPrefix = "+ ";
    public const string OpenParen = " (";
    public const string CloseParen = ")";
    public const string Slash = "/";
    public const string Separator = "  ·  ";
    public const string TaskCountPrefix = "☰ ";

    /// <summary>
    /// ArrowLeft holds the English text and PreviousPin the Vietnamese text of the same tooltip;
    /// the pairs below follow that order too.
    /// </summary>
    public const string ArrowLeft = "Previous photo";
    public const string PreviousPin = "Ảnh trước";
    public const string NoImage = "Zone photo";
    public const string WithoutAttachment = "Ảnh khu vực";
    public const string NoImageHeader = "Zone plan";
    public const string WithoutAttachmentHeader = "Mặt bằng khu vực";
    public const string Avatar = "Ảnh chính";
    /// <summary>
    /// Both suffixes start with a space so they go straight after a count: 3 gives "3 tasks" or "3
    /// công việc".
    /// </summary>
    public const string TasksSuffix = " tasks";
    public const string SubtasksSuffix = " công việc";
    public const string OriginalImageSize = "Back to the zone photo";
    public const string RestoreOriginalImageSize = "Quay lại ảnh khu vực";
    public const string CompleteImage = "Show the plan";
    public const string FitWholeImage = "Xem mặt bằng";
    public const string LinkBreak = "↪ Link";
    public const string Link = "↪ Liên kết";
    public const string TaskShort = "Task";
    public const string Subtask = "Công việc";
    public const string Show = "Theo ảnh";
    public const string ShowTasksToggle = "Show only the tasks of this photo";
    public const string ShowAssignedTasksTooltip = "Chỉ hiện công việc của ảnh này";
    public const string AddTask = "Add task";
    public const string AddNewTask = "Thêm công việc";
    public const string Image = "Add photo...";
    public const string AddAttachment = "Thêm ảnh...";
    public const string RemoveImage = "Remove this photo";
    public const string RemoveAttachment = "Xóa ảnh này";
    public const string VisibleTasks = "Show tasks of all photos";
    public const string VisibleTasksInverted = "Hiện công việc của mọi ảnh";
}
