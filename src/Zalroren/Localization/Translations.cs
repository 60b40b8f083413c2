namespace Zalroren;

/// <summary>Texts of the task grid's context menu (En = English, De = the program's own language, Vietnamese) and the parent roll-up's pieces.</summary>
public static class Translations
{
    public static readonly (string En, string De) Copy = ("Copy", "Sao chép");
    public static readonly (string En, string De) Paste = ("Paste", "Dán");
    public static readonly (string En, string De) ClearCell = ("Clear cells", "Xóa nội dung ô");
    public static readonly (string En, string De) AddTask = ("Add task", "Thêm công việc");
    public static readonly (string En, string De) DeleteRow = ("Delete tasks", "Xóa công việc");
    public static readonly (string En, string De) OutdentTask = ("Outdent task", "Giảm cấp công việc");

    /// <summary>Suffix of a parent's status, which shows its rolled-up progress ("50%").</summary>
    public const string PctWord = "%";
    /// <summary>Empty value: a roll-up without numbers, a pasted row's new title.</summary>
    public const string Nix = "";
    /// <summary>A quantity: number (group 1, '.' or ',' decimals) and unit (group 2).</summary>
    public const string NumExtractRegex = @"^\s*([-+]?\d+(?:[.,]\d+)?)\s*(.*)$";
}
