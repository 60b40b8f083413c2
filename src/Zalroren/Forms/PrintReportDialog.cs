/*
 * Collects report export choices across four tabs and hands them to the caller through read-only
 * properties. The constructor takes the option objects the project saved, or new defaults, then
 * builds the pages and lets LoadOptions fill the controls. Accept reads every control back into
 * the properties and option objects, stores them on the project, marks the service dirty and
 * closes with OK. Cancel closes without touching the project, so callers should read the
 * properties only after an OK result.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>
/// The report export dialog (PDF or Excel): which sheets, which report sections, the meeting minutes, the internal
/// inspection and the punch list options, and the output file. It opens with the options the project saved last
/// time and saves them back on OK.
/// </summary>
public class PrintReportDialog : Form
{
    /// <summary>
    /// These are the only two values ExportFormat takes, and the Excel value is the file extension
    /// without its dot.
    /// </summary>
    public const string FormatPdf = "PDF";
    public const string FormatExcel = "xlsx";

    /// <summary>
    /// The project supplies the sheet list, the default project name and the saved options, and it
    /// receives the options back on Accept.
    /// </summary>
    private readonly ZalrorenProject _project;
    /// <summary>
    /// The service gives the active sheet first and carries the dirty flag Accept sets.
    /// </summary>
    private readonly ProjectService _svc;

    /// <summary>
    /// Pages are added in a fixed order (general, minutes, inspection, punch list), and the saved
    /// SelectedTabIndex refers to that order.
    /// </summary>
    private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
    private readonly RadioButton _rbPdf = new RadioButton { Text = "PDF", AutoSize = true };
    private readonly RadioButton _rbExcel = new RadioButton { Text = "Excel (.xlsx)", AutoSize = true };
    private readonly RadioButton _rbCurrentSheet = new RadioButton { AutoSize = true };
    private readonly RadioButton _rbAllSheets = new RadioButton { AutoSize = true };
    private readonly RadioButton _rbChosenSheets = new RadioButton { AutoSize = true };
    /// <summary>
    /// Item i is the name of _project.Sheets[i]. LoadOptions and Accept both depend on this index
    /// match to map checks to sheets.
    /// </summary>
    private readonly CheckedListBox _lstSheets = new CheckedListBox { CheckOnClick = true, Height = 96, Width = 300 };
    private readonly CheckBox _chkGeneralReport = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkAvatarOnly = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkTasks = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkGantt = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkByWorkType = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkByAssignee = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkKanban = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkPunchList = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkEditableCallouts = new CheckBox { AutoSize = true };
    private readonly TextBox _txtOutput = new TextBox { Width = 300 };

    private readonly CheckBox _chkMinutes = new CheckBox { AutoSize = true };
    /// <summary>
    /// Item 0 means ByZone, 1 ByAssignee and 2 ByWorkType, the mapping used by both LoadOptions and
    /// Accept.
    /// </summary>
    private readonly ComboBox _cmbMinutesGroup = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
    private readonly CheckBox _chkMinutesPhotos = new CheckBox { AutoSize = true };
    private readonly TextBox _txtMeetingProject = new TextBox { Width = 300 };
    private readonly TextBox _txtMeetingType = new TextBox { Width = 300 };
    private readonly TextBox _txtMeetingNumber = new TextBox { Width = 300 };
    private readonly TextBox _txtMeetingDate = new TextBox { Width = 140 };
    private readonly TextBox _txtMeetingTime = new TextBox { Width = 140 };
    private readonly TextBox _txtMeetingLocation = new TextBox { Width = 300 };
    /// <summary>
    /// AllowUserToAddRows leaves a trailing blank row, which Accept skips with IsNewRow.
    /// </summary>
    private readonly DataGridView _gridAttendees = new DataGridView { Width = 560, Height = 150, AllowUserToAddRows = true, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

    private readonly CheckBox _chkInspection = new CheckBox { AutoSize = true };
    private readonly TextBox _txtPackage = new TextBox { Width = 300 };
    private readonly TextBox _txtInspLocation = new TextBox { Width = 300 };
    private readonly TextBox _txtReportNumber = new TextBox { Width = 300 };
    private readonly TextBox _txtInspDate = new TextBox { Width = 140 };
    private readonly TextBox _txtStandard = new TextBox { Width = 300 };
    private readonly TextBox _txtDeadline = new TextBox { Width = 140 };
    private readonly TextBox _txtContractor = new TextBox { Width = 300 };
    private readonly TextBox _txtSupervisor = new TextBox { Width = 300 };
    private readonly CheckBox _chkInspAvatarOnly = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkNumberPins = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkBlackAndWhite = new CheckBox { AutoSize = true };

    /// <summary>
    /// Each punch-list combo's item order must follow its enum's integer values, since LoadOptions
    /// and Accept cast between index and enum.
    /// </summary>
    private readonly ComboBox _cmbPunchStatus = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
    private readonly ComboBox _cmbPunchGroup = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
    private readonly ComboBox _cmbPunchLayout = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
    private readonly CheckBox _chkBeforePhotos = new CheckBox { AutoSize = true };
    private readonly CheckBox _chkAfterPhotos = new CheckBox { AutoSize = true };

    /// <summary>
    /// This holds the constructor's normalised format until Accept replaces it with the format the
    /// user picked.
    /// </summary>
    public string ExportFormat { get; private set; }
    public string OutputFilePath { get; private set; } = "";
    public bool ExportAllSheets { get; private set; }
    /// <summary>
    /// Accept sets this to the active sheet whichever sheet mode was chosen.
    /// </summary>
    public FloorPlanSheet? SelectedSheet { get; private set; }
    /// <summary>
    /// This is null unless "chosen sheets" is selected. It can then be an empty list if nothing is
    /// checked.
    /// </summary>
    public List<FloorPlanSheet>? SelectedSheets { get; private set; }
    public bool IncludeGeneralReport { get; private set; }
    public bool IncludeTasks { get; private set; }
    public bool IncludeGantt { get; private set; }
    public bool GroupByWorkType { get; private set; }
    public bool GroupByAssignee { get; private set; }
    public bool KanbanFormat { get; private set; }
    public bool PunchListMode { get; private set; }
    public bool ExportAvatarOnly { get; private set; }
    public bool EditablePdfCallouts { get; private set; }
    /// <summary>
    /// These start as the project's saved objects when they exist, so Accept writes into those same
    /// objects.
    /// </summary>
    public MeetingMinutesOptions MeetingOptions { get; private set; }
    public PunchListReportOptions PunchListOptions { get; private set; }
    public InternalInspectionOptions InspectionOptions { get; private set; }

    /// <summary>
    /// Picks the Vietnamese or English text by the current UI language.
    /// </summary>
    private static string T(string vi, string en) => LocalizationService.IsEnglish ? en : vi;

    public PrintReportDialog(ZalrorenProject project, ProjectService svc, string format)
    {
        _project = project;
        _svc = svc;
        // Any format other than "xlsx" in any case becomes PDF. For example, "XLSX" gives "xlsx",
        // while "pdf" or "" gives "PDF".
        ExportFormat = string.Equals(format, FormatExcel, StringComparison.OrdinalIgnoreCase) ? FormatExcel : FormatPdf;
        MeetingOptions = project.SavedMeetingOptions ?? new MeetingMinutesOptions();
        PunchListOptions = project.SavedPunchListOptions ?? new PunchListReportOptions();
        InspectionOptions = project.SavedInspectionOptions ?? new InternalInspectionOptions();

        Text = T("Xuất báo cáo", "Export report");
        Font = new Font(AppFonts.Primary, 9f);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(640, 560);
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;

        // Each Build method fills its page's lists and combos, which must exist before LoadOptions
        // selects items in them.
        _tabs.TabPages.Add(BuildGeneralPage());
        _tabs.TabPages.Add(BuildMinutesPage());
        _tabs.TabPages.Add(BuildInspectionPage());
        _tabs.TabPages.Add(BuildPunchListPage());

        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 44, Padding = new Padding(8) };
        var btnCancel = new Button { Text = T("Hủy", "Cancel"), DialogResult = DialogResult.Cancel, Width = 96, FlatStyle = FlatStyle.Flat };
        var btnOk = new Button { Text = T("Xuất", "Export"), Width = 96, FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.Primary, ForeColor = Color.White };
        // Export has no DialogResult, so a click runs Accept's checks without closing the form.
        // Accept sets OK itself only after the path is settled.
        btnOk.Click += (_, _) => Accept();
        // In the right-to-left row, Cancel, added first, sits at the far right with Export to its
        // left.
        buttons.Controls.Add(btnCancel);
        buttons.Controls.Add(btnOk);
        AcceptButton = btnOk;
        CancelButton = btnCancel;

        // Adding the fill control before the bottom panel lets the panel keep its strip while the
        // tabs take the rest.
        Controls.Add(_tabs);
        Controls.Add(buttons);
        // This must run last, because it selects items in controls the page builders filled.
        LoadOptions();
    }

    /// <summary>
    /// Gives each page a vertical scrolling column. Rows added to the returned panel stack top to
    /// bottom.
    /// </summary>
    private static FlowLayoutPanel NewPage(TabPage page)
    {
        var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(10) };
        page.Controls.Add(flow);
        page.BackColor = ThemeManager.Surface;
        page.ForeColor = ThemeManager.Text;
        return flow;
    }

    /// <summary>
    /// The fixed 170-pixel label width keeps the fields on every labelled row in one column.
    /// </summary>
    private static Control Labeled(string label, Control field)
    {
        var row = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, WrapContents = false, Margin = new Padding(0, 2, 0, 2) };
        row.Controls.Add(new Label { Text = label, Width = 170, TextAlign = ContentAlignment.MiddleLeft, Height = 24 });
        row.Controls.Add(field);
        return row;
    }

    private static Label Heading(string text) => new Label { Text = text, AutoSize = true, Font = new Font(AppFonts.Primary, 9.5f, FontStyle.Bold), ForeColor = ThemeManager.Primary, Margin = new Padding(0, 8, 0, 4) };

    private TabPage BuildGeneralPage()
    {
        var page = new TabPage(T("Chung", "General"));
        var flow = NewPage(page);

        flow.Controls.Add(Heading(T("Định dạng", "Format")));
        var formats = new FlowLayoutPanel { AutoSize = true };
        formats.Controls.Add(_rbPdf);
        formats.Controls.Add(_rbExcel);
        flow.Controls.Add(formats);

        flow.Controls.Add(Heading(T("Bản vẽ", "Sheets")));
        _rbCurrentSheet.Text = T("Bản vẽ hiện tại", "Current sheet");
        _rbAllSheets.Text = T("Tất cả bản vẽ", "All sheets");
        _rbChosenSheets.Text = T("Chọn bản vẽ:", "Chosen sheets:");
        flow.Controls.Add(_rbCurrentSheet);
        flow.Controls.Add(_rbAllSheets);
        flow.Controls.Add(_rbChosenSheets);
        foreach (var sheet in _project.Sheets)
            _lstSheets.Items.Add(sheet.Name);
        // The handler only fires on a change, so LoadOptions also sets Enabled directly after
        // choosing the radio.
        _rbChosenSheets.CheckedChanged += (_, _) => _lstSheets.Enabled = _rbChosenSheets.Checked;
        flow.Controls.Add(_lstSheets);

        flow.Controls.Add(Heading(T("Nội dung", "Content")));
        _chkGeneralReport.Text = T("Báo cáo ảnh mặt bằng", "Plan photo pages");
        _chkAvatarOnly.Text = T("Chỉ ảnh đại diện", "Cover photo only");
        _chkTasks.Text = T("Danh sách công việc", "Task list");
        _chkGantt.Text = T("Biểu đồ tiến độ", "Gantt chart");
        _chkByWorkType.Text = T("Công việc theo loại", "Tasks by work type");
        _chkByAssignee.Text = T("Công việc theo người phụ trách", "Tasks by assignee");
        _chkKanban.Text = T("Dạng thẻ Kanban", "Kanban cards");
        _chkPunchList.Text = T("Danh sách tồn đọng", "Punch list");
        _chkEditableCallouts.Text = T("Chú thích sửa được trong PDF", "Editable PDF callouts");
        foreach (var box in new[] { _chkGeneralReport, _chkAvatarOnly, _chkTasks, _chkGantt, _chkByWorkType, _chkByAssignee, _chkKanban, _chkPunchList, _chkEditableCallouts })
            flow.Controls.Add(box);

        var output = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
        output.Controls.Add(_txtOutput);
        var browse = new Button { Text = "...", Width = 36, FlatStyle = FlatStyle.Flat };
        browse.Click += (_, _) => BrowseOutput();
        output.Controls.Add(browse);
        flow.Controls.Add(Heading(T("Tệp xuất", "Output file")));
        flow.Controls.Add(output);
        return page;
    }

    private TabPage BuildMinutesPage()
    {
        var page = new TabPage(T("Biên bản họp", "Meeting minutes"));
        var flow = NewPage(page);
        _chkMinutes.Text = T("In biên bản họp ở đầu báo cáo", "Print the meeting minutes first");
        flow.Controls.Add(_chkMinutes);
        // This item order matches the index mapping in LoadOptions and Accept.
        _cmbMinutesGroup.Items.AddRange(new object[] { T("Theo khu vực", "By zone"), T("Theo người phụ trách", "By assignee"), T("Theo công việc", "By task") });
        flow.Controls.Add(Labeled(T("Nhóm theo", "Group by"), _cmbMinutesGroup));
        _chkMinutesPhotos.Text = T("Kèm ảnh", "Include photos");
        flow.Controls.Add(_chkMinutesPhotos);
        flow.Controls.Add(Labeled(T("Dự án", "Project"), _txtMeetingProject));
        flow.Controls.Add(Labeled(T("Cuộc họp", "Meeting"), _txtMeetingType));
        flow.Controls.Add(Labeled(T("Số biên bản", "Number"), _txtMeetingNumber));
        flow.Controls.Add(Labeled(T("Ngày", "Date"), _txtMeetingDate));
        flow.Controls.Add(Labeled(T("Giờ", "Time"), _txtMeetingTime));
        flow.Controls.Add(Labeled(T("Địa điểm", "Location"), _txtMeetingLocation));
        flow.Controls.Add(Heading(T("Thành phần tham dự", "Attendees")));
        _gridAttendees.Columns.Add("Organization", T("Đơn vị", "Organization"));
        _gridAttendees.Columns.Add("FullName", T("Họ tên", "Name"));
        _gridAttendees.Columns.Add("Role", T("Chức vụ", "Role"));
        var status = new DataGridViewComboBoxColumn { Name = "Status", HeaderText = T("Tham dự", "Attendance") };
        // These three texts are the only values the status cell accepts. StatusItem and Accept
        // keep rows within them.
        status.Items.AddRange(TextResources.DefaultAttendeeStatus(), TextResources.AbsentAttendeeStatus(), TextResources.LateAttendeeStatus());
        _gridAttendees.Columns.Add(status);
        flow.Controls.Add(_gridAttendees);
        return page;
    }

    private TabPage BuildInspectionPage()
    {
        var page = new TabPage(T("Kiểm tra nội bộ", "Internal inspection"));
        var flow = NewPage(page);
        _chkInspection.Text = T("In phiếu kiểm tra nội bộ", "Print the internal inspection sheets");
        flow.Controls.Add(_chkInspection);
        flow.Controls.Add(Labeled(T("Gói thầu", "Package"), _txtPackage));
        flow.Controls.Add(Labeled(T("Vị trí", "Location"), _txtInspLocation));
        flow.Controls.Add(Labeled(T("Số phiếu", "Report number"), _txtReportNumber));
        flow.Controls.Add(Labeled(T("Ngày kiểm tra", "Inspection date"), _txtInspDate));
        flow.Controls.Add(Labeled(T("Tiêu chuẩn", "Standard"), _txtStandard));
        flow.Controls.Add(Labeled(T("Hạn khắc phục", "Deadline"), _txtDeadline));
        flow.Controls.Add(Labeled(T("Nhà thầu ký", "Contractor signer"), _txtContractor));
        flow.Controls.Add(Labeled(T("Giám sát ký", "Supervisor signer"), _txtSupervisor));
        _chkInspAvatarOnly.Text = T("Chỉ ảnh đại diện", "Cover photo only");
        _chkNumberPins.Text = T("Đánh số pin trên mặt bằng", "Number the pins on the plan");
        _chkBlackAndWhite.Text = T("In đen trắng", "Black and white");
        flow.Controls.Add(_chkInspAvatarOnly);
        flow.Controls.Add(_chkNumberPins);
        flow.Controls.Add(_chkBlackAndWhite);
        return page;
    }

    private TabPage BuildPunchListPage()
    {
        var page = new TabPage(T("Danh sách tồn đọng", "Punch list"));
        var flow = NewPage(page);
        // Status items 0 to 2 match PunchListStatusFilter's values, and the group and layout items
        // likewise match their enums.
        _cmbPunchStatus.Items.AddRange(new object[] { T("Tất cả", "All"), T("Chưa xong", "Pending only"), T("Đã xong", "Closed only") });
        _cmbPunchGroup.Items.AddRange(new object[] { T("Theo bản vẽ và khu vực", "By sheet and zone"), T("Theo người phụ trách", "By assignee"), T("Theo loại công việc", "By work type") });
        _cmbPunchLayout.Items.AddRange(new object[] { T("Thẻ", "Cards"), T("Bảng ký nhận", "Sign-off table") });
        flow.Controls.Add(Labeled(T("Trạng thái", "Status"), _cmbPunchStatus));
        flow.Controls.Add(Labeled(T("Nhóm theo", "Group by"), _cmbPunchGroup));
        flow.Controls.Add(Labeled(T("Bố cục", "Layout"), _cmbPunchLayout));
        _chkBeforePhotos.Text = T("Kèm ảnh trước", "Before photos");
        _chkAfterPhotos.Text = T("Kèm ảnh sau", "After photos");
        flow.Controls.Add(_chkBeforePhotos);
        flow.Controls.Add(_chkAfterPhotos);
        return page;
    }

    private void LoadOptions()
    {
        // A project with no saved export options starts from a new ExportReportOptions.
        var saved = _project.SavedExportOptions ?? new ExportReportOptions();
        (ExportFormat == FormatExcel ? _rbExcel : _rbPdf).Checked = true;

        // Sheets are matched by Id, not position. With saved ids {B} and sheets [A, B, C], only
        // item 1 is checked. If the saved ids match no current sheet, the chosen-sheets radio
        // still turns on with nothing checked.
        var chosen = saved.SelectedSheetIds ?? new List<Guid>();
        for (int i = 0; i < _project.Sheets.Count; i++)
            _lstSheets.SetItemChecked(i, chosen.Contains(_project.Sheets[i].Id));
        // An empty saved list, which Accept writes for the current and all-sheets modes, brings
        // back the current-sheet radio. All-sheets is never restored.
        if (chosen.Count > 0) _rbChosenSheets.Checked = true;
        else _rbCurrentSheet.Checked = true;
        _lstSheets.Enabled = _rbChosenSheets.Checked;

        _chkGeneralReport.Checked = saved.IncludeGeneralReport;
        _chkAvatarOnly.Checked = saved.ExportAvatarOnly;
        _chkTasks.Checked = saved.IncludeTasks;
        _chkGantt.Checked = saved.IncludeGantt;
        _chkByWorkType.Checked = saved.GroupByWorkType;
        _chkByAssignee.Checked = saved.GroupByAssignee;
        _chkKanban.Checked = saved.KanbanFormat;
        // The punch-list box follows the saved punch-list options, not the saved export options.
        _chkPunchList.Checked = PunchListOptions.Enabled;
        _chkEditableCallouts.Checked = saved.EditablePdfCallouts;
        // A saved index outside the current tab count is ignored, leaving the first tab selected.
        if (saved.SelectedTabIndex >= 0 && saved.SelectedTabIndex < _tabs.TabCount)
            _tabs.SelectedIndex = saved.SelectedTabIndex;

        var m = MeetingOptions;
        _chkMinutes.Checked = m.Enabled;
        // Any GroupBy value other than ByAssignee or ByWorkType shows as item 0.
        _cmbMinutesGroup.SelectedIndex = m.GroupBy == MeetingGroupMode.ByAssignee ? 1 : m.GroupBy == MeetingGroupMode.ByWorkType ? 2 : 0;
        _chkMinutesPhotos.Checked = m.IncludePhotos;
        // A blank saved project name falls back to the project's own name.
        _txtMeetingProject.Text = string.IsNullOrWhiteSpace(m.ProjectName) ? _project.Name : m.ProjectName;
        _txtMeetingType.Text = m.MeetingType;
        _txtMeetingNumber.Text = m.MeetingNumber;
        _txtMeetingDate.Text = m.MeetingDate;
        _txtMeetingTime.Text = m.MeetingTime;
        _txtMeetingLocation.Text = m.Location;
        // Each saved attendee becomes one row, with its status normalised so the combo cell gets a
        // value from its list.
        foreach (var a in m.Attendees)
            _gridAttendees.Rows.Add(a.Organization, a.FullName, a.Role, StatusItem(a.Status));

        var i2 = InspectionOptions;
        // The box is ticked if either the inspection options or the export options record
        // inspection as on.
        _chkInspection.Checked = i2.Enabled || saved.IncludeInternalInspection;
        _txtPackage.Text = i2.PackageName;
        _txtInspLocation.Text = i2.Location;
        _txtReportNumber.Text = i2.ReportNumber;
        _txtInspDate.Text = i2.InspectionDate;
        _txtStandard.Text = i2.Standard;
        _txtDeadline.Text = i2.DeadlineDate;
        _txtContractor.Text = i2.ContractorSigner;
        _txtSupervisor.Text = i2.SupervisorSigner;
        _chkInspAvatarOnly.Checked = i2.ExportAvatarOnly;
        _chkNumberPins.Checked = i2.NumberPins;
        _chkBlackAndWhite.Checked = i2.BlackAndWhite;

        var p = PunchListOptions;
        // The enum's integer value is used directly as the item index, so it has to fall within
        // the item count.
        _cmbPunchStatus.SelectedIndex = (int)p.StatusFilter;
        _cmbPunchGroup.SelectedIndex = (int)p.GroupBy;
        _cmbPunchLayout.SelectedIndex = (int)p.Layout;
        _chkBeforePhotos.Checked = p.IncludeBeforePhotos;
        _chkAfterPhotos.Checked = p.IncludeAfterPhotos;
    }

    /// <summary>
    /// Any status other than absent or late, including an empty or unknown text, becomes the
    /// default status.
    /// </summary>
    private static string StatusItem(string status) =>
        status == TextResources.AbsentAttendeeStatus() || status == TextResources.LateAttendeeStatus() ? status : TextResources.DefaultAttendeeStatus();

    /// <summary>
    /// The filter and suggested name follow the currently checked format radio. An existing path
    /// keeps only its file name with the extension swapped, so "plan.pdf" under Excel suggests
    /// "plan.xlsx". Cancelling leaves the text as it was.
    /// </summary>
    private void BrowseOutput()
    {
        bool excel = _rbExcel.Checked;
        using var sfd = new SaveFileDialog
        {
            Filter = excel ? T("Tệp Excel (*.xlsx)|*.xlsx", "Excel files (*.xlsx)|*.xlsx") : T("Tệp PDF (*.pdf)|*.pdf", "PDF files (*.pdf)|*.pdf"),
            FileName = string.IsNullOrWhiteSpace(_txtOutput.Text)
                ? _project.Name + (excel ? ".xlsx" : ".pdf")
                : Path.ChangeExtension(Path.GetFileName(_txtOutput.Text), excel ? ".xlsx" : ".pdf")
        };
        if (sfd.ShowDialog(this) == DialogResult.OK)
            _txtOutput.Text = sfd.FileName;
    }

    /// <summary>
    /// A blank path opens the save dialog. If the path is still blank afterward, Accept returns
    /// with the dialog open and nothing stored.
    /// </summary>
    private void Accept()
    {
        if (string.IsNullOrWhiteSpace(_txtOutput.Text))
        {
            BrowseOutput();
            if (string.IsNullOrWhiteSpace(_txtOutput.Text)) return;
        }

        ExportFormat = _rbExcel.Checked ? FormatExcel : FormatPdf;
        OutputFilePath = _txtOutput.Text.Trim();
        // The extension is appended when missing: "report" becomes "report.pdf", while
        // "report.PDF" is kept. Under Excel, "report.pdf" becomes "report.pdf.xlsx".
        if (!OutputFilePath.EndsWith(ExportFormat == FormatExcel ? ".xlsx" : ".pdf", StringComparison.OrdinalIgnoreCase))
            OutputFilePath += ExportFormat == FormatExcel ? ".xlsx" : ".pdf";

        ExportAllSheets = _rbAllSheets.Checked;
        // The service's active sheet takes precedence over the project's.
        SelectedSheet = _svc.ActiveSheet ?? _project.ActiveSheet;
        // The indexed Where relies on list item i matching _project.Sheets[i].
        SelectedSheets = _rbChosenSheets.Checked
            ? _project.Sheets.Where((s, i) => _lstSheets.GetItemChecked(i)).ToList()
            : null;
        IncludeGeneralReport = _chkGeneralReport.Checked;
        ExportAvatarOnly = _chkAvatarOnly.Checked;
        IncludeTasks = _chkTasks.Checked;
        IncludeGantt = _chkGantt.Checked;
        GroupByWorkType = _chkByWorkType.Checked;
        GroupByAssignee = _chkByAssignee.Checked;
        KanbanFormat = _chkKanban.Checked;
        PunchListMode = _chkPunchList.Checked;
        EditablePdfCallouts = _chkEditableCallouts.Checked;

        MeetingOptions.Enabled = _chkMinutes.Checked;
        MeetingOptions.GroupBy = _cmbMinutesGroup.SelectedIndex == 1 ? MeetingGroupMode.ByAssignee : _cmbMinutesGroup.SelectedIndex == 2 ? MeetingGroupMode.ByWorkType : MeetingGroupMode.ByZone;
        MeetingOptions.IncludePhotos = _chkMinutesPhotos.Checked;
        MeetingOptions.ProjectName = _txtMeetingProject.Text;
        MeetingOptions.MeetingType = _txtMeetingType.Text;
        MeetingOptions.MeetingNumber = _txtMeetingNumber.Text;
        MeetingOptions.MeetingDate = _txtMeetingDate.Text;
        MeetingOptions.MeetingTime = _txtMeetingTime.Text;
        MeetingOptions.Location = _txtMeetingLocation.Text;
        // Rows with a blank name, and the trailing new row, are dropped, and the rest are
        // renumbered from 1. Rows named A, blank, C give Stt 1 and 2. A missing status cell takes
        // the default status.
        MeetingOptions.Attendees = _gridAttendees.Rows.Cast<DataGridViewRow>()
            .Where(r => !r.IsNewRow && !string.IsNullOrWhiteSpace(r.Cells[1].Value as string))
            .Select((r, i) => new AttendeeItem
            {
                Stt = i + 1,
                Organization = r.Cells[0].Value as string ?? "",
                FullName = r.Cells[1].Value as string ?? "",
                Role = r.Cells[2].Value as string ?? "",
                Status = r.Cells[3].Value as string ?? TextResources.DefaultAttendeeStatus()
            }).ToList();

        InspectionOptions.Enabled = _chkInspection.Checked;
        // The inspection's project name always comes from the project, since the page has no field
        // for it.
        InspectionOptions.ProjectName = _project.Name;
        InspectionOptions.PackageName = _txtPackage.Text;
        InspectionOptions.Location = _txtInspLocation.Text;
        InspectionOptions.ReportNumber = _txtReportNumber.Text;
        InspectionOptions.InspectionDate = _txtInspDate.Text;
        InspectionOptions.Standard = _txtStandard.Text;
        InspectionOptions.DeadlineDate = _txtDeadline.Text;
        InspectionOptions.ContractorSigner = _txtContractor.Text;
        InspectionOptions.SupervisorSigner = _txtSupervisor.Text;
        InspectionOptions.ExportAvatarOnly = _chkInspAvatarOnly.Checked;
        InspectionOptions.NumberPins = _chkNumberPins.Checked;
        InspectionOptions.BlackAndWhite = _chkBlackAndWhite.Checked;

        // Punch-list output is switched on from the General tab's checkbox, not from the
        // punch-list page.
        PunchListOptions.Enabled = _chkPunchList.Checked;
        // Math.Max turns an index of -1 (no selection) into the enum's first value.
        PunchListOptions.StatusFilter = (PunchListStatusFilter)Math.Max(0, _cmbPunchStatus.SelectedIndex);
        PunchListOptions.GroupBy = (PunchListGroupBy)Math.Max(0, _cmbPunchGroup.SelectedIndex);
        PunchListOptions.Layout = (PunchListLayout)Math.Max(0, _cmbPunchLayout.SelectedIndex);
        PunchListOptions.IncludeBeforePhotos = _chkBeforePhotos.Checked;
        PunchListOptions.IncludeAfterPhotos = _chkAfterPhotos.Checked;

        // the next export starts from these choices
        var saved = _project.SavedExportOptions ?? new ExportReportOptions();
        // The saved format is written here, but LoadOptions picks the radio from the constructor's
        // format argument.
        saved.ExportFormat = ExportFormat;
        saved.SelectedTabIndex = _tabs.SelectedIndex;
        saved.IncludeGeneralReport = IncludeGeneralReport;
        saved.ExportAvatarOnly = ExportAvatarOnly;
        saved.IncludeTasks = IncludeTasks;
        saved.IncludeGantt = IncludeGantt;
        saved.GroupByWorkType = GroupByWorkType;
        saved.GroupByAssignee = GroupByAssignee;
        saved.KanbanFormat = KanbanFormat;
        saved.IncludeInternalInspection = InspectionOptions.Enabled;
        saved.EditablePdfCallouts = EditablePdfCallouts;
        // Modes other than chosen sheets store an empty list, which LoadOptions reads back as the
        // current-sheet mode.
        saved.SelectedSheetIds = SelectedSheets?.Select(s => s.Id).ToList() ?? new List<Guid>();
        _project.SavedExportOptions = saved;
        // The option objects are stored as they are, so the project and the caller share them
        // afterward.
        _project.SavedMeetingOptions = MeetingOptions;
        _project.SavedInspectionOptions = InspectionOptions;
        _project.SavedPunchListOptions = PunchListOptions;
        // Marking the service dirty lets the changed saved options reach the project file on the
        // next save.
        _svc.IsDirty = true;

        // Setting DialogResult to OK before closing makes ShowDialog return OK, which tells the
        // caller the properties are filled.
        DialogResult = DialogResult.OK;
        Close();
    }
}
