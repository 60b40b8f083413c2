using Zalroren.Services;

namespace Zalroren;

/// <summary>Task-grid column names under the names the grid's click, edit and clear handlers use (the Names that ZoneTabControl.InitializeControls gives the columns).</summary>
public static class ColName
{
    public static string Title => LocalizationService.ColumnTitle;
    public static string WorkType => LocalizationService.ColumnWorkType;
    public static string Assignee => LocalizationService.ColumnAssignee;
    public static string Status => LocalizationService.ColumnStatus;
    public static string StartDate => LocalizationService.ColumnStartDate;
    public static string DurationDays => LocalizationService.ColumnDuration;
    public static string EndDate => LocalizationService.ColumnEndDate;
    public static string TotalQuantity => LocalizationService.ColumnPlannedQty;
    public static string ActualQuantity => LocalizationService.ColumnActualQty;
    public static string Workforce => LocalizationService.ColumnWorkforce;
    public static string Method => LocalizationService.ColumnMethod;
    public static string Material => LocalizationService.ColumnMaterial;
    public static string DesignSpec => LocalizationService.ColumnDesignSpec;
    public static string Supervisor => LocalizationService.ColumnSupervisor;
    public static string Notes => LocalizationService.ColumnDocs;
    public static string Review => LocalizationService.ColumnQC;
    /// <summary>The photo-count button column (opens the task's photos).</summary>
    public static string Actions => LocalizationService.ColumnPhotos;
    /// <summary>The button column beside the notes (opens the notes editor).</summary>
    public static string NotesIcon => LocalizationService.ColumnCheckin;
    /// <summary>The button column beside the review (opens the review editor).</summary>
    public static string ReviewIcon => aua.ben.aRK();
}
