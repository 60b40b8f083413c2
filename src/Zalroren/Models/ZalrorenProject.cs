using ui;

namespace Zalroren.Models;

/// <summary>
/// The root project model, holding header names, a documents register, a list of floor-plan sheets,
/// timestamps and the last-used options for each report type. The sheets list starts with one blank
/// sheet, and ActiveSheet repairs an empty or null list on read. So callers going through
/// ActiveSheet always get a sheet, but ActiveSheetIndex itself may be out of range. The saved
/// option objects and hidden-column list stay null until some report or view stores them.
/// </summary>
public class ZalrorenProject
{
    private string name = aua.ben.OC();
    private string category = aua.ben.BG();
    private string contractor = aua.ben.BG();
    private string investor = aua.ben.BG();
    private string supervisor = aua.ben.BG();
    private string customLogoPath;
    private List<DocsRegisterItem> docsRegister = new();
    /// <summary>
    /// Seeded with one sheet so that a new project is never sheetless.
    /// </summary>
    private List<FloorPlanSheet> sheets = new()
    {
        new FloorPlanSheet()
    };
    /// <summary>
    /// Both stamps take local time at construction, and nothing here refreshes LastModified when
    /// other properties change, so savers must set it themselves.
    /// </summary>
    private DateTime createdAt = DateTime.Now;
    private DateTime lastModified = DateTime.Now;
    private int activeSheetIndex;
    private List<string> defaultHiddenColumns;
    private MeetingMinutesOptions savedMeetingOptions;
    private PunchListReportOptions savedPunchListOptions;
    private InternalInspectionOptions savedInspectionOptions;
    private ExportReportOptions savedExportOptions;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Category
    {
        get { return category; }
        set { category = value; }
    }

    public string Contractor
    {
        get { return contractor; }
        set { contractor = value; }
    }

    public string Investor
    {
        get { return investor; }
        set { investor = value; }
    }

    public string Supervisor
    {
        get { return supervisor; }
        set { supervisor = value; }
    }

    public List<DocsRegisterItem> DocsRegister
    {
        get { return docsRegister; }
        set { docsRegister = value; }
    }

    public List<FloorPlanSheet> Sheets
    {
        get { return sheets; }
        set { sheets = value; }
    }

    public DateTime CreatedAt
    {
        get { return createdAt; }
        set { createdAt = value; }
    }

    public DateTime LastModified
    {
        get { return lastModified; }
        set { lastModified = value; }
    }

    public string CustomLogoPath
    {
        get { return customLogoPath; }
        set { customLogoPath = value; }
    }

    public int ActiveSheetIndex
    {
        get { return activeSheetIndex; }
        set { activeSheetIndex = value; }
    }

    public List<string> DefaultHiddenColumns
    {
        get { return defaultHiddenColumns; }
        set { defaultHiddenColumns = value; }
    }

    public MeetingMinutesOptions SavedMeetingOptions
    {
        get { return savedMeetingOptions; }
        set { savedMeetingOptions = value; }
    }

    public PunchListReportOptions SavedPunchListOptions
    {
        get { return savedPunchListOptions; }
        set { savedPunchListOptions = value; }
    }

    public InternalInspectionOptions SavedInspectionOptions
    {
        get { return savedInspectionOptions; }
        set { savedInspectionOptions = value; }
    }

    public ExportReportOptions SavedExportOptions
    {
        get { return savedExportOptions; }
        set { savedExportOptions = value; }
    }

    public FloorPlanSheet ActiveSheet
    {
        // This getter can mutate state: a null or empty Sheets is replaced by a one-sheet list
        // before indexing.
        get
        {
            if (Sheets == null || Sheets.Count == 0)
                Sheets = new List<FloorPlanSheet> { new() };
            // The index is clamped for reading only and never written back. With 3 sheets, an
            // index of 7 reads sheet 2 and -1 reads sheet 0, while ActiveSheetIndex keeps 7 or -1.
            var index = Math.Clamp(ActiveSheetIndex, 0, Sheets.Count - 1);
            return Sheets[index];
        }
    }
}
