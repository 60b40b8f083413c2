/*
 * Holds the choices for one report export as a plain mutable settings object with no validation.
 * The sections and grouping flags start switched on. Kanban, internal inspection, avatar-only and
 * editable callouts start switched off. A project keeps one of these as its saved export settings,
 * so values set here carry over between exports.
 */
using System.Text.Json.Serialization;
using ui;

namespace Zalroren.Models;

public class ExportReportOptions
{
    private string exportFormat = aua.ben.tl();
    private bool includeGeneralReport = true;
    /// <summary>
    /// Starts at 0, and the setter takes any int without a range check, so whoever indexes with it
    /// must bound it.
    /// </summary>
    private int selectedTabIndex;
    private bool includeTasks = true;
    private bool includeGantt = true;
    private bool groupByWorkType = true;
    private bool groupByAssignee = true;
    private bool kanbanFormat;
    private bool includeInternalInspection;
    /// <summary>
    /// Stays null until assigned because no list is created here, so callers must null-check before
    /// enumerating.
    /// </summary>
    private List<Guid> selectedSheetIds;

    public int SelectedTabIndex
    {
        get { return selectedTabIndex; }
        set { selectedTabIndex = value; }
    }

    public string ExportFormat
    {
        get { return exportFormat; }
        set { exportFormat = value; }
    }

    public bool IncludeGeneralReport
    {
        get { return includeGeneralReport; }
        set { includeGeneralReport = value; }
    }

    public bool IncludeTasks
    {
        get { return includeTasks; }
        set { includeTasks = value; }
    }

    public bool IncludeGantt
    {
        get { return includeGantt; }
        set { includeGantt = value; }
    }

    public bool GroupByWorkType
    {
        get { return groupByWorkType; }
        set { groupByWorkType = value; }
    }

    public bool GroupByAssignee
    {
        get { return groupByAssignee; }
        set { groupByAssignee = value; }
    }

    public bool KanbanFormat
    {
        get { return kanbanFormat; }
        set { kanbanFormat = value; }
    }

    public bool IncludeInternalInspection
    {
        get { return includeInternalInspection; }
        set { includeInternalInspection = value; }
    }
    /// <summary>
    /// These two flags are auto-properties with explicit false defaults.
    /// </summary>
    public bool ExportAvatarOnly { get; set; } = false;
    public List<Guid> SelectedSheetIds
    {
        get { return selectedSheetIds; }
        set { selectedSheetIds = value; }
    }
    public bool EditablePdfCallouts { get; set; } = false;
}
