namespace Zalroren;

/// <summary>
/// Task-grid column names used by the clipboard paste (case labels, so constants). Each equals the Name that
/// ZoneTabControl.InitializeControls gives the column (the text of aua.ben.O(), .o(), .bt(), ...).
/// </summary>
public static class DynamicObjects
{
    public const string ColWorkItem = "Title";
    public const string ColWorkType = "WorkType";
    public const string ColWorker = "Assignee";
    public const string ColProgress = "Status";
    public const string ColPlanStart = "StartDate";
    public const string ColDurationDays = "DurationDays";
    public const string ColPlanEnd = "EndDate";
    public const string ColDailyReport = "Predecessor";
    public const string ColQuantity = "TotalQuantity";
    public const string ColQuantityActual = "ActualQuantity";
    public const string ColCrew = "Workforce";
    public const string ColProcedure = "Method";
    public const string ColMaterial = "Material";
    public const string ColPlanNumber = "DesignSpec";
    public const string ColInspector = "Supervisor";
    public const string ColNotes = "Notes";
    public const string ColAcceptance = "Review";
    // Columns a paste never writes: the read-only parent column and the three button columns.
    public const string ColZone = "ParentTask";
    public const string ColFloor = "Photos";
    public const string ColPlanVersion = "LocationPin";
    public const string ColPrimaryKeySeq = "ReviewIcon";
}
