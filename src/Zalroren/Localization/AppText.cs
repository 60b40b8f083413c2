/*
 * Keeps the services' fixed names and codes as constants and their visible texts as properties.
 * Each property tests LocalizationService.IsEnglish on every read, so a language switch shows on
 * the next access because nothing is cached. Constants are used where a compile-time value is
 * needed, such as switch labels for the task-grid filters. Grid column texts forward to
 * LocalizationService, and some texts alias others, so one edit changes both.
 */
namespace Zalroren.Services;

/// <summary>Fixed texts and codes shared by the services.</summary>
public static class AppText
{
    /// <summary>
    /// Because this is a const, ZalrorenRes.hwidk must itself be a compile-time constant, and its
    /// value is fixed into this field when the code is built.
    /// </summary>
    public const string LicenseTrialTier = ZalrorenRes.hwidk;
    public static string LicenseDefaultStatus => LocalizationService.IsEnglish ? "No licence" : "Chưa có giấy phép";

    // The program assembly of this (net48) build is its executable.
    public const string IntegrityAssemblyFileName = "Zalroren.exe";
    /// <summary>
    /// An alias of IntegrityAssemblyFileName, so both names give "Zalroren.exe" and renaming the
    /// executable means changing one line.
    /// </summary>
    public const string IntegrityExecutableFileName = IntegrityAssemblyFileName;
    /// <summary>
    /// Both texts end with a space so a value can follow directly, as in "Expires: " plus the date
    /// text.
    /// </summary>
    public static string LicenseExpiryPrefix => LocalizationService.IsEnglish ? "Expires: " : "Hết hạn: ";
    public static string LicenseNoExpiry => LocalizationService.IsEnglish ? "No expiry" : "Không thời hạn";
    public static string LicenseActivationFailed => LocalizationService.IsEnglish
        ? "The approval code was not accepted. Check that it was issued for this machine's request code."
        : "Mã phê duyệt không được chấp nhận. Hãy kiểm tra mã có đúng cho mã yêu cầu của máy này không.";

    // Zone page task grid: filter keys (switch labels, so constants) equal the grid's column Names
    // (the texts of aua.ben.O(), .o(), .bt(), ... that ZoneTabControl.InitializeControls gives the columns).
    public const string FilterColumnTask = "Title";
    /// <summary>
    /// These filter keys are fixed English identifiers, the same in both languages, whereas the Col
    /// properties below read LocalizationService on each access.
    /// </summary>
    public const string FilterColumnWorkType = "WorkType";
    public const string FilterColumnPerson = "Assignee";
    public const string FilterColumnStatus = "Status";
    public const string FilterColumnStartDate = "StartDate";
    public const string FilterColumnDuration = "DurationDays";
    public const string FilterColumnEndDate = "EndDate";
    public const string FilterColumnQuantity = "TotalQuantity";
    public const string FilterColumnActualQuantity = "ActualQuantity";
    /// <summary>
    /// Despite its Remarks name, this key holds "Workforce", the Name of the Workforce column;
    /// DynamicObjects.ColCrew holds the same text.
    /// </summary>
    public const string FilterColumnRemarks = "Workforce";
    public const string FilterColumnMethod = "Method";
    public const string FilterColumnMaterial = "Material";
    public const string FilterColumnDesignSpec = "DesignSpec";
    public const string FilterColumnSupervisor = "Supervisor";
    public const string FilterColumnNotes = "Notes";
    /// <summary>The value of an empty cell in the filter lists.</summary>
    public const string FilterValueEmpty = "";
    /// <summary>Dates as the grid shows them.</summary>
    public const string DateFormatDefaultPattern = "yyyy-MM-dd";
    /// <summary>
    /// Each Col property forwards to a LocalizationService column name, so it returns whatever that
    /// member gives at the moment of the call.
    /// </summary>
    public static string ColWorkType => LocalizationService.ColumnWorkType;
    public static string ColPerson => LocalizationService.ColumnAssignee;
    public static string ColStatus => LocalizationService.ColumnStatus;
    public static string ColStartDate => LocalizationService.ColumnStartDate;
    public static string ColDuration => LocalizationService.ColumnDuration;
    public static string ColEndDate => LocalizationService.ColumnEndDate;
    public static string ColTotalQty => LocalizationService.ColumnPlannedQty;
    public static string ColActualQty => LocalizationService.ColumnActualQty;
    public static string ColRemarks => LocalizationService.ColumnWorkforce;
    /// <summary>What an emptied date cell shows (as the grid shows a task without that date).</summary>
    public static string DeliverablesEmptyValue => LocalizationService.EmptyValue;
    /// <summary>
    /// Puts both numbers into the label as given; for example, (75, 12) gives "75% · 12 tasks" in
    /// English and "75% · 12 công việc" otherwise.
    /// </summary>
    public static string ProgressLabelFormat(int percent, int taskCount) => LocalizationService.IsEnglish
        ? $"{percent}% · {taskCount} tasks"
        : $"{percent}% · {taskCount} công việc";
    /// <summary>
    /// Each filter is a description and a pattern joined by "|", the form a file dialog's Filter
    /// property takes; only the description half is translated.
    /// </summary>
    public static string FileFilterCsv => LocalizationService.IsEnglish ? "CSV files (*.csv)|*.csv" : "Tệp CSV (*.csv)|*.csv";
    public static string FileFilterXlsx => LocalizationService.IsEnglish ? "Excel workbooks (*.xlsx)|*.xlsx" : "Tệp Excel (*.xlsx)|*.xlsx";
    /// <summary>
    /// The suffixes are the same in both languages; with a base name in front, "Block A" gives
    /// "Block A_tasks.csv" or "Block A_tasks.xlsx".
    /// </summary>
    public const string FileNameDeliverablesCsvSuffix = "_tasks.csv";
    public const string FileNameTasksXlsxSuffix = "_tasks.xlsx";
    public static string ExcelTasksSheetName => LocalizationService.IsEnglish ? "Tasks" : "Công việc";
    public static string DeliverablesImportCsvTitle => LocalizationService.IsEnglish ? "Import tasks from CSV" : "Nhập công việc từ CSV";
    /// <summary>
    /// For a count of 3, the English text is "3 tasks imported." and the Vietnamese one is "Đã nhập
    /// 3 công việc."; the count is written as given.
    /// </summary>
    public static string CsvImportCompleteFormat(int count) => LocalizationService.IsEnglish
        ? $"{count} tasks imported."
        : $"Đã nhập {count} công việc.";
    public static string CsvImportSuccessTitle => LocalizationService.IsEnglish ? "Done" : "Hoàn tất";
    public static string CsvExportComplete => LocalizationService.IsEnglish ? "The tasks were exported." : "Đã xuất danh sách công việc.";
    /// <summary>
    /// Excel export reuses the CSV message, so both exports say "The tasks were exported." in
    /// English.
    /// </summary>
    public static string ExcelExportComplete => CsvExportComplete;
    /// <summary>
    /// Ends with ": " so the failure text can follow on the same line.
    /// </summary>
    public static string CsvImportFailedPrefix => LocalizationService.IsEnglish ? "The operation failed: " : "Thao tác thất bại: ";
    public static string DialogTitleError => LocalizationService.IsEnglish ? "Error" : "Lỗi";
}
