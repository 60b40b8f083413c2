/*
 * Lets the separately written pieces of ZoneTabControl share one set of fields, handlers and
 * methods, each piece keeping its own names. Nearly every member here forwards to one declaration.
 * Aliases with setters write through to that field, and ref-returning aliases let callers change
 * the pan offset's X and Y in place. It also declares a few fields of its own, column-name aliases
 * that are looked up again on every read, and some task-row helpers: delete, reshape, unpin,
 * expand or collapse, shift dates, clear a column, open the data folder and export to Excel. The
 * unpin and date-shift helpers record an undo snapshot before changing a task, then mark the
 * project dirty and either repaint the map or repopulate the row.
 */
using System.Diagnostics;
using ClosedXML.Excel;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>
/// Joins the pieces of the zone page: each piece calls the fields of ZoneTabControl.cs and the members of the
/// other pieces under names of its own; here every such name points at the one declaration.
/// </summary>
public partial class ZoneTabControl
{
    // ── Fields under the pieces' names ────────────────────────────────────────
    private Pin _zone => _pin;
    /// <summary>
    /// Because it has a setter, assigning currentZone replaces _pin for the whole control, and
    /// every other pin alias reads the new value at once.
    /// </summary>
    private Pin currentZone { get => _pin; set => _pin = value; }
    private Pin _apin => _pin;
    private Pin pin => _pin;
    private Pin _section => _pin;
    private ProjectService _project => _projectService;
    private ProjectService projectService => _projectService;
    private ProjectService _aprojectService => _projectService;
    private Image? _image => _zoneImage;
    private Image? _originalImage => _zoneImage;
    /// <summary>
    /// Setting this replaces _zoneImage itself, so _image and _originalImage return the newly
    /// assigned image from then on.
    /// </summary>
    private Image? _processedImage { get => _zoneImage; set => _zoneImage = value; }
    private Image? _keyplanDisplayImage => _planImage;
    /// <summary>
    /// All six grid aliases return the same _taskGrid instance, so a handler attached or a row
    /// changed through one of them shows up through all the others.
    /// </summary>
    private ScrollableDataGridView zoneGridView => _taskGrid;
    private ScrollableDataGridView dgvTasks => _taskGrid;
    private ScrollableDataGridView _dataGridView => _taskGrid;
    private ScrollableDataGridView _grid => _taskGrid;
    private ScrollableDataGridView dataGridView => _taskGrid;
    private ScrollableDataGridView grid => _taskGrid;
    private TextBox _nameLabel => txtZoneName;
    private TextBox _txtSearch => txtZoneName;
    private CheckBox _chkShowAllResults => chkShowCompleted;
    private Button _settingsButton => _filterButton;
    private ToolStripButton? _btnCutPaste => _shapeBtn;
    private DateTimePicker dateCalendar => _datePicker;
    private DateTimePicker _inlineCalendar => _datePicker;
    /// <summary>
    /// Reads and writes go to editingDateCell, so each piece sees the same target cell for the date
    /// picker.
    /// </summary>
    private DataGridViewCell? _calendarTargetCell { get => editingDateCell; set => editingDateCell = value; }
    /// <summary>
    /// Both drag indices have setters, so a piece that updates them during a drag changes
    /// _dragSourceIndex and _dragOverIndex directly.
    /// </summary>
    private int _dragRowIndex { get => _dragSourceIndex; set => _dragSourceIndex = value; }
    private int _dropTargetRowIndex { get => _dragOverIndex; set => _dragOverIndex = value; }
    private Button _btnClearFilter => btnAddTask;
    private PinShapeType _focusedTaskShapeType => _selectedShape;
    private PinShapeType _drawingShape => _selectedShape;
    private PinShapeType _acurrentShapeType => _selectedShape;
    /// <summary>
    /// Setting _isDrawingTaskShape writes _isDrawing, so the read-only _aisDrawingShape sees the
    /// change on its next read.
    /// </summary>
    private bool _isDrawingTaskShape { get => _isDrawing; set => _isDrawing = value; }
    private bool _aisDrawingShape => _isDrawing;
    private Point? _taskDrawStart { get => _drawStart; set => _drawStart = value; }
    private Point? _adrawStartPos => _drawStart;
    private Point? _taskDrawEnd { get => _drawCurrentCursor; set => _drawCurrentCursor = value; }
    private Point? _adrawEndPos => _drawCurrentCursor;
    /// <summary>
    /// _taskDrawMousePos and _lastMouseMoveLocation both read and write _tracking, so setting one
    /// also changes what the other and _alastFreehandPos return.
    /// </summary>
    private Point? _taskDrawMousePos { get => _tracking; set => _tracking = value; }
    private Point? _lastMouseMoveLocation { get => _tracking; set => _tracking = value; }
    private Point? _alastFreehandPos => _tracking;
    /// <summary>
    /// List&lt;PointF&gt; is a reference type, so an Add or Clear made through any of these three
    /// aliases changes the single _markupPoints list.
    /// </summary>
    private List<PointF> _currentTaskPoints => _markupPoints;
    private List<PointF> _currentDrawingPoints => _markupPoints;
    private List<PointF> _adrawPoints => _markupPoints;
    private System.Windows.Forms.Timer _progressAnimTimer => _hotkeyHudHideTimer;
    /// <summary>
    /// Setting _progressAnimRunning changes _showHotkeyHud.
    /// </summary>
    private bool _progressAnimRunning { get => _showHotkeyHud; set => _showHotkeyHud = value; }
    private PictureBox _ximageBox => _pictureBox;
    private PictureBox _avatarBox => _pictureBox;
    private PictureBox _grpCanvas => _pictureBox;
    private PictureBox picTaskMap => _pictureBox;
    private Button _uploadZoneImageButton => _removeZoneImageButton;
    private Button btnFullScreen => _removeZoneImageButton;
    private Button btnResetView => _btnPrevZone;
    private bool _showPlaceholder => _isTogglingImage;
    private CheckBox? _chkAttachToZone => _chkShowSeqNos;
    private string? _pendingSnapshot { get => _hiddenColumnsSnapshot; set => _hiddenColumnsSnapshot = value; }
    private ZonePhoto? _activePhoto => _currentPhoto;
    private ZonePhoto? _zonePhoto { get => _currentPhoto; set => _currentPhoto = value; }
    private ZonePhoto? _aactivePhoto => _currentPhoto;
    private bool _isDraggingPin => _taskShapeWasDragged;
    private float _taskZoomLevel => _zoneZoom;
    private float zoneZoom { get => _zoneZoom; set => _zoneZoom = value; }
    private float _zoomLevel { get => _zoneZoom; set => _zoneZoom = value; }
    private float _zoom => _zoneZoom;
    /// <summary>
    /// The ref returns give callers the storage of _zonePan itself, not a copy. With them,
    /// _panOffset.X += 10 moves the real pan offset. A plain property would return a copy of the
    /// PointF struct, and the compiler rejects assigning to a member of that copy. All four aliases
    /// point at the same field.
    /// </summary>
    private ref PointF _taskPanOffset => ref _zonePan;
    private ref PointF zonePan => ref _zonePan;
    private ref PointF _zoomAnchor => ref _zonePan;
    private ref PointF _panOffset => ref _zonePan;
    /// <summary>
    /// Each alias reads the delegate as it is at the moment of the call, so handlers attached later
    /// are seen. The value is nullable, so callers invoke it with ?.Invoke.
    /// </summary>
    private Action<string>? _onStatusMessage => StatusPromptRequested;
    private Action<string>? StatusChanged => StatusPromptRequested;
    private Action<ZonePhoto>? _onPhotoChanged => CurrentPhotoChanged;
    private Action<Pin>? _onChanged => NoteContentChanged;

    // State that the pieces keep and ZoneTabControl.cs does not declare
    private bool _isClosingCalendar;
    /// <summary>
    /// ToggleAnimation flips this flag.
    /// </summary>
    private bool _isPlaying;
    private string? _cellInitialContentOnEdit;
    private string? _activeSortColumn;
    private bool _activeSortDescending;
    private Image? _scaledKeyplanCache;
    private bool _lightweightMode;
    // Controls of another layout that this one does not create (the code that uses them checks for null)
    private string? staticScheduleColumn, staticCompletionColumn;
    private bool isPlacementMode;
    private Label? lblPlacementInstructions;
    private Button? btnPlacementCancel;
    private CheckBox? chkPreserveRatio;
    private CheckBox? _chkLinkToPrevious;
    private Control? _ganttCanvas, _dashboardControl;

    // ── Grid column names under the pieces' names ─────────────────────────────
    private static string L_Desc => LocalizationService.ColumnTitle;
    /// <summary>
    /// These are expression-bodied, so each read asks LocalizationService or ColName again rather
    /// than keeping the text captured at start-up.
    /// </summary>
    private static string L_Date => LocalizationService.ColumnStartDate;
    private static string L_EndDate => LocalizationService.ColumnEndDate;
    private static string L_Count => LocalizationService.ColumnPhotos;
    private static string L_Assignee => LocalizationService.ColumnCheckin;
    private static string L_Section => aua.ben.aRK();
    private static string L_Forecast => LocalizationService.ColumnDuration;
    /// <summary>
    /// L_Forecast and L_ActualDays return the same ColumnDuration text, so a lookup by either name
    /// finds the same column.
    /// </summary>
    private static string L_ActualDays => LocalizationService.ColumnDuration;
    private static string L_Total => LocalizationService.ColumnPlannedQty;
    private static string L_Done => LocalizationService.ColumnActualQty;
    private static string L_People => LocalizationService.ColumnWorkforce;
    private static string L_Progress => LocalizationService.ColumnStatus;
    private static string ProgressColumnName => LocalizationService.ColumnPhotos;
    private static string StatusColumnName => ColName.NotesIcon;
    private static string ImageColumnName => ColName.ReviewIcon;
    private static string ExpandButtonColumnName => aua.ben.aRT();
    private static string TripColumnName => ColName.WorkType;
    private static string StartDateColumnName => ColName.StartDate;
    /// <summary>
    /// StartDateColumnName and StartDateColName, like the two end-date names below, return the same
    /// ColName value.
    /// </summary>
    private static string StartDateColName => ColName.StartDate;
    private static string EndDateColumnName => ColName.EndDate;
    private static string EndDateColName => ColName.EndDate;
    private static string TaskImageFolderName => AssetFolderService.TaskAssetFolder;

    // ── Handlers wired in ZoneTabControl.cs (B, b, ctor) ──────────────────────
    private void A(object? s, PaintEventArgs e) => ImageBox_Paint(s, e);
    /// <summary>
    /// Several of these one- and two-letter names are overloaded. A alone has five overloads, for
    /// PaintEventArgs, MouseEventArgs, KeyEventArgs, DragEventArgs and EventArgs. When a name is
    /// attached to an event, the compiler picks the overload that matches the event's delegate
    /// type: A attached to Paint binds the PaintEventArgs version, and A attached to DragEnter
    /// binds the DragEventArgs one.
    /// </summary>
    private void a(object? s, MouseEventArgs e) => PictureBox_MouseDown(s, e);
    private void B(object? s, MouseEventArgs e) => PictureBox_MouseMove(s, e);
    private void b(object? s, MouseEventArgs e) => PictureBox_MouseUp(s, e);
    private void C(object? s, MouseEventArgs e) => OnPictureBoxMouseDown(s, e);
    private void A(object? s, MouseEventArgs e) => PictureBox_MouseWheel(s, e);
    private void A(object? s, KeyEventArgs e) => PictureBox_KeyDown(s, e);
    private void A(object? s, DragEventArgs e) => ImageBox_DragEnter(s, e);
    private void a(object? s, DragEventArgs e) => ImageBox_DragOver(s, e);
    private void A(object? s, EventArgs e) => ImageBox_DragLeave(s, e);
    private void B(object? s, DragEventArgs e) => ImageBox_DragDrop(s, e);
    private void J(object? s, EventArgs e) => OnZoomSettled(s, e);
    private void j(object? s, EventArgs e) => OnAvatarBoxMouseEnter(s, e);
    private void K(object? s, EventArgs e) => OnBtnRainbowClick(s, e);
    private void B(object? s, PaintEventArgs e) => OnLeftPanePaint(s, e);
    private void L(object? s, EventArgs e) => OnTogglePaneClick(s, e);
    private void k(object? s, EventArgs e) => OnToggleLabelClick(s, e);
    private void l(object? s, EventArgs e) => OnToggleLabelMouseEnter(s, e);
    private void M(object? s, EventArgs e) => OnToggleLabelMouseLeave(s, e);
    private void d(object? s, EventArgs e) => OnZoneListButtonClick(s, e);
    /// <summary>
    /// E drops its sender and arguments and calls the parameterless c(), which is a different
    /// overload from the two-argument c further down.
    /// </summary>
    private void E(object? s, EventArgs e) => c();
    private void e(object? s, EventArgs e) => OnPrevZoneClick(s, e);
    private void F(object? s, EventArgs e) => OnZoomFitClick(s, e);
    private void f(object? s, EventArgs e) => OnNextZoneClick(s, e);
    private void G(object? s, EventArgs e) => OnRemoveZoneImageMouseEnter(s, e);
    private void g(object? s, EventArgs e) => OnRemoveZoneImageMouseLeave(s, e);
    private void H(object? s, EventArgs e) => OnUploadZoneImageClick(s, e);
    private void h(object? s, EventArgs e) => OnRemoveZoneImageClick(s, e);
    private void I(object? s, EventArgs e) => d();
    /// <summary>
    /// Both i and m add a task the same way and ignore their sender and arguments, so two different
    /// controls can trigger the same action.
    /// </summary>
    private void i(object? s, EventArgs e) => AddTask();
    private void m(object? s, EventArgs e) => AddTask();
    private void N(object? s, EventArgs e) => BrowseAndAttachZoneImage();
    private void n(object? s, EventArgs e) => OnDeleteCurrentZonePhoto();
    /// <summary>
    /// When the check box exists, this flips its Checked state. WinForms then raises
    /// CheckedChanged, so any handler on the box runs just as it would for a click. When there is
    /// no check box, nothing happens.
    /// </summary>
    private void O(object? s, EventArgs e) { if (_chkShowSeqNos != null) _chkShowSeqNos.Checked = !_chkShowSeqNos.Checked; }
    private void c(object? s, EventArgs e) => OnAvatarVisibleChanged(s, e);
    private void D(object? s, EventArgs e) => OnZoneTabResize(s, e);
    /// <summary>
    /// q, r and v are parameterless wrappers, so menu items or key handlers can call the export,
    /// folder and column actions without event arguments.
    /// </summary>
    private void q() => ExportTasksToExcel();
    private void r() => OpenDataFolder();
    private void v() => ManageColumns();
    /// <summary>
    /// Passes _filterButton as the sender along with EventArgs.Empty, so OnSettingsClick receives
    /// the same sender it would get from that button's own click.
    /// </summary>
    private void OpenZoneDataPanel() => OnSettingsClick(_filterButton, EventArgs.Empty);
    private void ExportTasksToCSV() => ExportCsv();
    private void HotkeyHudHideTimer_Tick(object? s, EventArgs e) => OnProgressAnimTimerTick(s, e);

    // ── Grid handlers wired in SetupTaskGrid ──────────────────────────────────
    private void TaskGrid_ColumnWidthChanged(object? s, DataGridViewColumnEventArgs e) => AutoSizeAllRows();
    /// <summary>
    /// These grid handlers only forward to the methods that do the work, so changing a behaviour
    /// means editing the target method, not the name used in the wiring.
    /// </summary>
    private void TaskGrid_RowsAdded(object? s, DataGridViewRowsAddedEventArgs e) => OnGridRowsAdded(s, e);
    private void TaskGrid_CellBeginEdit(object? s, DataGridViewCellCancelEventArgs e) => OnEditCell(s, e);
    private void TaskGrid_CellBeginEditTrackInitial(object? s, DataGridViewCellCancelEventArgs e) => OnGridBeginEdit(s, e);
    private void TaskGrid_CellEndEdit(object? s, DataGridViewCellEventArgs e) => OnCellDoubleClick(s!, e);
    private void TaskGrid_CellClick(object? s, DataGridViewCellEventArgs e) => DataGrid_CellClick_Async(s, e);
    private void TaskGrid_CellDoubleClick(object? s, DataGridViewCellEventArgs e) => OnGridCellDoubleClick(s, e);
    /// <summary>
    /// A change of selected row repaints the picture box through RefreshTaskMarkers, so the map is
    /// redrawn against the new selection.
    /// </summary>
    private void TaskGrid_SelectionChanged(object? s, EventArgs e) => RefreshTaskMarkers();
    /// <summary>
    /// The ! only suppresses the nullable warning for a target that takes a non-nullable sender. It
    /// checks nothing at run time, so a null sender still reaches ShowGridFilterMenu.
    /// </summary>
    private void TaskGrid_ColumnHeaderMouseClick(object? s, DataGridViewCellMouseEventArgs e) => ShowGridFilterMenu(s!, e);
    private void TaskGrid_DataError(object? s, DataGridViewDataErrorEventArgs e) => OnGridDataError(s, e);
    private void TaskGrid_KeyDown(object? s, KeyEventArgs e) => DataGrid_KeyDown_Async(s, e);
    private void TaskGrid_RowPrePaint(object? s, DataGridViewRowPrePaintEventArgs e) => OnGridRowPrePaint(s, e);
    private void TaskGrid_RowPostPaint(object? s, DataGridViewRowPostPaintEventArgs e) => OnGridRowPostPaint(s, e);
    private void TaskGrid_MouseDown(object? s, MouseEventArgs e) => DataGrid_MouseDown_Async(s, e);
    private void TaskGrid_MouseMove(object? s, MouseEventArgs e) => DataGrid_MouseMove_Async(s, e);
    private void TaskGrid_MouseUp(object? s, MouseEventArgs e) => DataGrid_MouseUp_Async(s, e);
    private void TaskGrid_MouseLeave(object? s, EventArgs e) => DataGrid_MouseLeave_Async(s, e);
    private void TaskGrid_DragOver(object? s, DragEventArgs e) => ZoneGridView_DragOver(s!, e);
    private void TaskGrid_DragLeave(object? s, EventArgs e) => ZoneGridView_DragLeave(s!, e);
    private void TaskGrid_DragDrop(object? s, DragEventArgs e) => ZoneGridView_DragDrop(s!, e);
    private void TaskGrid_CellParsing(object? s, DataGridViewCellParsingEventArgs e) => OnGridCellParsing(s, e);
    private void TaskGrid_CellPainting(object? s, DataGridViewCellPaintingEventArgs e) => dataGridView_CellPainting(s, e);
    private void TaskGrid_CellMouseMove(object? s, DataGridViewCellMouseEventArgs e) => dataGridView_CellMouseMove(s, e);
    /// <summary>
    /// Closing the dropdown and moving focus away both end in dateCalendar_BlurOrCloseUp, so the
    /// picker is handled the same way whichever way it is dismissed.
    /// </summary>
    private void DatePicker_CloseUp(object? s, EventArgs e) => dateCalendar_BlurOrCloseUp(s, e);
    private void DatePicker_Leave(object? s, EventArgs e) => dateCalendar_BlurOrCloseUp(s, e);
    private void DatePicker_KeyDown(object? s, KeyEventArgs e) => dateCalendar_KeyDown(s, e);
    private void TeamComboBox_DrawItem(object? s, DrawItemEventArgs e) => DataGrid_DrawItem(s, e);
    private void TeamGridComboBox_TextChanged(object? s, EventArgs e) => DataGrid_EditingControl_DropDownStyleChanged(s, e);
    private void TaskGridEditableComboBox_TextChanged(object? s, EventArgs e) => DataGrid_EditingControl_SelectionChangeCommitted(s, e);
    private void MemoTextBox_KeyDown(object? s, KeyEventArgs e) => DataGrid_EditingControl_KeyDown(s, e);

    // ── Members called under another name ─────────────────────────────────────
    private void G() => LoadZoneImage();
    /// <summary>
    /// h() builds the grid by calling SetupTaskGrid.
    /// </summary>
    private void h() => SetupTaskGrid();
    private void A(bool force) => RefreshZonePlanBackground(force);
    private void LoadKeyplan(bool force) => RefreshZonePlanBackground(force);
    private void SetupMap() => LoadZoneImage();
    private void UpdateAvatarDisplay() => LoadZoneImage();
    private void ZoomImage(float factor) => A(factor);
    private void ZoomBy(float factor) => A(factor);
    private void NavigateZone(int step) => A(step);
    private void SelectPhoto(ZonePhoto photo) => A(photo);
    private void AddPhoto(string path, string name) => AddZonePhotoFromFile(path, name);
    private void AddPhoto() => BrowseAndAttachZoneImage();
    private void RemoveZoneImage() => OnDeleteCurrentZonePhoto();
    private void ShowZoneListMenu(Control anchor) => ShowZonePhotoListMenu(anchor);
    private void ShowZoneImageMenu(Control anchor) => A(anchor);
    private void ShowSettingsMenu(Control anchor) => ShowShapeMenu(anchor);
    private void ShowZoneActions() => d();
    private void OpenReferenceGallery() => d();
    private void UpdateZoneTooltipLabel() => C();
    private void UpdateMapPanel() => C();
    private void UpdateAddTaskTooltip() => C();
    private void UpdateImageToggleButton() => D();
    private void UpdateZoneImageButtonState() => D();
    private void UpdateLegendButtonStyle() => D();
    private void RefreshToolbarLabels() => D();
    private void DrawPlaceholder(Graphics g, Rectangle bounds, bool isFullScreen) => DrawKeyplan(g, bounds, isFullScreen);
    private bool IsHighlightedOnKeyplan(Pin p) => IsInMyProject(p);
    private RectangleF GetImageRect() => GetTaskImageRect();
    private RectangleF GetImageDrawRect() => GetTaskImageRect();
    private TaskItem? HitTestTask(Point location) => FindTaskMarkupHitAt(location);
    private TaskItem? GetSelectedTask() => GetFocusedTask();
    private void PinTaskHazard(PinShapeType shape, float x, float y, float w, float h, List<PointF>? points) => AddTaskWithShape(shape, x, y, w, h, points);
    private void ShowTaskConfigContextMenu(TaskItem task, TaskMarkup? extra, Point pt) => OpenShapeContextMenu(task, extra, pt);
    private void OpenNotePlanEditor() => ShowNotePlanEditor();
    private void UndoLastNoteChange() => PerformUndo();
    private string GetColumnName(string key, string fallback) => GetColText(key, fallback);
    private void CreateColumns() => InitializeControls();
    private void ApplyHiddenColumns() => ApplyColumnVisibility();
    /// <summary>
    /// Order matters here: the controls are re-initialised before LoadData runs, so the data is
    /// loaded into the rebuilt columns.
    /// </summary>
    private void RebuildColumns() { InitializeControls(); LoadData(); }
    private void RefreshGrid() => LoadData();
    private void RefreshGridDisplay() => LoadData();
    private void ApplyViewPreset() => LoadData();
    private void RefreshGridFromPin() => RefreshAllRowStyles();
    private void ApplyRowHighlighting() => ApplyFilter();
    private void SyncZoneFilterFromSelection() => ApplyFilter();
    /// <summary>
    /// All four names do a full PopulateRow, so updating a row's content, style or effects always
    /// rewrites the whole row from the task.
    /// </summary>
    private void UpdateRowContent(DataGridViewRow row, TaskItem t) => PopulateRow(row, t);
    private void UpdateRow(DataGridViewRow row, TaskItem t) => PopulateRow(row, t);
    private void UpdateRowStyle(DataGridViewRow row, TaskItem t) => PopulateRow(row, t);
    private void ApplyRowEffects(DataGridViewRow row, TaskItem t) => PopulateRow(row, t);
    private void ApplyGridStyle(int rowIndex) => AutoSizeRow(rowIndex);
    private void InvalidateRowLayout(int rowIndex) => AutoSizeRow(rowIndex);
    private void AutoSizeGridColumns() => AutoSizeAllRows();
    private void ApplyOmgLayout() => AutoSizeAllRows();
    /// <summary>
    /// Seven names here all lead to one UpdateProgress call, so each of these summaries is
    /// refreshed together by the same method.
    /// </summary>
    private void UpdateSummary() => UpdateProgress();
    private void RefreshSummaryPanel() => UpdateProgress();
    private void RefreshSummaryRow() => UpdateProgress();
    private void RefreshHeaderCounts() => UpdateProgress();
    private void UpdateQuantitySummary() => UpdateProgress();
    private void UpdateSectionTabsDisplay() => UpdateProgress();
    private void NotifyTaskCollectionChanged() => UpdateProgress();
    private void RefreshPredecessorChoices() => PopulateWorkPersonComboBox();
    private void PopulateDropdowns() => PopulateWorkPersonComboBox();
    /// <summary>
    /// EnsureOrderIndex always runs before UpdateOrderNumbers when renumbering.
    /// </summary>
    private void RenumberTasks() { EnsureOrderIndex(); UpdateOrderNumbers(); }
    /// <summary>
    /// Invalidate only queues a repaint of the picture box and recomputes nothing here. The ?.
    /// makes this a no-op while _pictureBox is null.
    /// </summary>
    private void RefreshTaskMarkers() => _pictureBox?.Invalidate();
    /// <summary>
    /// ClearFloorPlan, RefreshAfterTaskDeletion and AutoUpdateRainbow all resolve to this same
    /// repaint of the map.
    /// </summary>
    private void ClearFloorPlan() => RefreshTaskMarkers();
    private void RefreshAfterTaskDeletion() => RefreshTaskMarkers();
    private void AutoUpdateRainbow() => RefreshTaskMarkers();
    private void UpdateShapeButtonLabel() => C();
    private void UpdateLayoutMetrics() => EnsureSplitterPosition();
    private void HandleCellDoubleClick(object? s, DataGridViewCellEventArgs e) => DataGrid_CellDoubleClick_Async(s, e);
    private void ShowCellContextMenu(Point p, int rowIndex, int columnIndex) => ShowGridContextMenu(p, rowIndex, columnIndex);
    private void ShowRemarkEditor(TaskItem task, DataGridViewRow row) => ShowNotesEditor(task, row);
    private void ShowNarrativeEditor(TaskItem task, DataGridViewRow row) => ShowReviewEditor(task, row);
    private void ShowRowActions(TaskItem task, DataGridViewRow row) => ShowImageGallery(task, row);
    private void commitCalendarDate() => CloseInlineCalendar();
    private bool CommitInlineEdits() => ExtendTaskByRightClick();
    /// <summary>
    /// EndEdit commits whatever value is in the grid's current edit to its cell and closes the
    /// editor.
    /// </summary>
    private void ApplyEmptyDateChange() => _taskGrid.EndEdit();
    private void ApplyDailyReportToTask(TaskItem task, string value) => HandlePredecessorChange(task, value);
    private void CopySelection() => CopySelectionToClipboard();
    private void PasteFromClipboard() => HandlePasteClipboard();
    private void PasteClipboard() => HandlePasteClipboard();
    private List<List<string>> ParseClipboardText(string text) => ParseClipboardData(text);
    private void ApplyClipboardToCell(DataGridViewColumn column, DataGridViewCell cell, string? value) => AddValueToComboBoxColumn(column, cell, value);
    private void EnsureRows(int requiredRows) => ExpandRowsIfNeeded(requiredRows);
    private void DeleteSelectedRows() => DeleteSelectedTasks();
    private void IndentSelectedTasks() => IndentSelectedTask();
    private void OutdentSelectedTasks() => OutdentSelectedTask();
    private void AddNewTaskAt(int rowIndex, bool before) => AddTask();
    private void OpenTaskMemoForWrite(TaskItem task) => ShowNotesEditor(task, RowOf(task)!);
    private void ShowTaskDropdown(TaskItem task, DataGridViewRow row) => SelectTaskInGrid(task);
    private void ShowTaskDropdownForTask(TaskItem task) => SelectTaskInGrid(task);
    /// <summary>
    /// The column's current header text is the fallback passed to GetColText.
    /// </summary>
    private string GetColumnHeader(string name) => GetColText(name, _taskGrid.Columns[name].HeaderText);

    // ── Members no piece defines, written from their callers ──────────────────
    internal Pin Zone => _pin;
    /// <summary>
    /// Zone and Service give other types in this assembly the control's current pin and project
    /// service. Being internal, they are not visible outside it.
    /// </summary>
    internal ProjectService Service => _projectService;

    /// <summary>
    /// Scans the grid's rows in order and compares each Tag with the task by reference. It returns
    /// the first row that holds this exact TaskItem, or null when no row does.
    /// </summary>
    private DataGridViewRow? RowOf(TaskItem task) => _taskGrid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == task);

    private void DeleteTask(TaskItem task)
    {
        // Works through the selection: SelectTaskInGrid runs first, so DeleteSelectedTasks acts on
        // whatever selection that call leaves.
        SelectTaskInGrid(task);
        DeleteSelectedTasks();
    }

    private void EditTaskShape(TaskItem task)
    {
        SelectTaskInGrid(task);
        // The markup key is the current photo's Id, or Guid.Empty when no photo is shown. The
        // second argument is true only when the current photo is the pin's first photo. With
        // photos P1 and P2 and P2 shown, the call gets P2.Id and false. With no photos at all, the
        // flag is false.
        var key = _currentPhoto?.Id ?? Guid.Empty;
        // The drawing tool is switched to the shape type already stored on this task's markup for
        // the shown photo.
        SetTool(task.GetPhotoMarkup(key, _pin.Photos.Count > 0 && _pin.Photos[0].Id == key).ShapeType);
    }

    private void DeleteFocusedTaskPin()
    {
        var task = GetFocusedTask();
        if (task == null) return;
        var key = _currentPhoto?.Id ?? Guid.Empty;
        // Looks up the focused task's markup for the shown photo, using the same key and
        // first-photo rule as EditTaskShape.
        var pm = task.GetPhotoMarkup(key, _pin.Photos.Count > 0 && _pin.Photos[0].Id == key);
        // A negative PinX or PinY marks a markup that has no position on this photo. In that case
        // there is nothing to remove, and no snapshot is taken.
        if (pm.PinX < 0 || pm.PinY < 0) return;
        // The snapshot is taken before any field changes, so an undo restores the pin as it was.
        _projectService.RecordSnapshot();
        // Resetting to a Point with every coordinate and size at -1 and no points leaves the
        // markup in exactly the unplaced state that the check above tests for.
        pm.ShapeType = PinShapeType.Point;
        pm.PinX = -1; pm.PinY = -1;
        pm.RelWidth = -1; pm.RelHeight = -1;
        pm.RelPoints = null;
        // Only when the shown photo is the avatar is the change also passed to
        // SyncLegacyMarkupFromPhoto. For any other photo that call is skipped.
        if (_currentPhoto != null && _currentPhoto.IsAvatar)
            task.SyncLegacyMarkupFromPhoto(key);
        _projectService.MarkDirty();
        // The map is repainted so the removed marker disappears straight away.
        _pictureBox.Invalidate();
    }

    private void ToggleAnimation()
    {
        // This only flips the flag and repaints. Nothing here starts or stops a timer.
        _isPlaying = !_isPlaying;
        _pictureBox.Invalidate();
    }

    private void ToggleRowExpanded(TaskItem task)
    {
        // Collects every grid row whose task IsDescendant reports as under the given task. The
        // list is built before any row changes, so hiding rows does not alter which rows are
        // handled.
        var rows = _taskGrid.Rows.Cast<DataGridViewRow>().Where(r => r.Tag is TaskItem t && IsDescendant(t, task)).ToList();
        // If any descendant row is hidden, all of them are shown; otherwise all are hidden. With
        // three children and one hidden, all three become visible. With all three visible, all
        // three are hidden.
        bool show = rows.Any(r => !r.Visible);
        foreach (var row in rows)
        {
            // A row whose Visible change the grid refuses with InvalidOperationException keeps its
            // state, and the loop carries on with the remaining rows.
            try { row.Visible = show; } catch (InvalidOperationException) { }
        }
    }

    private void ExtendStartDateByDay(TaskItem task, DataGridViewRow row)
    {
        var start = task.GetEffectiveStartDate(_pin.Tasks);
        // Nothing changes when no start date can be worked out or the start date is locked.
        if (!start.HasValue || task.IsStartDateLocked) return;
        _projectService.RecordSnapshot();
        // Sets an explicit StartDate one day before the effective start, so a start that
        // GetEffectiveStartDate worked out from the pin's tasks becomes a stored date.
        task.StartDate = start.Value.AddDays(-1);
        if (task.EndDate.HasValue)
            task.DurationDays = (task.EndDate.Value.Date - task.StartDate.Value.Date).Days + 1;
        _projectService.MarkDirty();
        PopulateRow(row, task);
    }

    private void ExtendEndDateByDay(TaskItem task, DataGridViewRow row)
    {
        var end = task.GetEffectiveEndDate(_pin.Tasks);
        // Nothing changes when no end date can be worked out from the pin's tasks.
        if (!end.HasValue) return;
        _projectService.RecordSnapshot();
        task.EndDate = end.Value.AddDays(1);
        // The start is read after EndDate is set. Effective end day 14 becomes day 15, and with a
        // start of day 10 the duration becomes (15 − 10) + 1 = 6.
        var start = task.GetEffectiveStartDate(_pin.Tasks);
        if (start.HasValue)
            task.DurationDays = (task.EndDate.Value.Date - start.Value.Date).Days + 1;
        _projectService.MarkDirty();
        // The row is redrawn from the updated task, so the grid shows the new dates and duration.
        PopulateRow(row, task);
    }

    private void ClearColumnValues(string columnName, string header)
    {
        // An unknown column name returns early, before the grid's selection is touched.
        if (!_taskGrid.Columns.Contains(columnName)) return;
        // The earlier selection is cleared first, so when ClearSelectedCells runs the selection
        // holds only this column's cells in the visible rows.
        _taskGrid.ClearSelection();
        foreach (DataGridViewRow row in _taskGrid.Rows)
            if (row.Visible) row.Cells[columnName].Selected = true;
        ClearSelectedCells();
    }

    private void OpenDataFolder()
    {
        // EnsureDataFolder supplies the folder path. UseShellExecute is required for the operating
        // system to open a folder path in its file browser. Any failure is shown in a message box,
        // not thrown.
        try { Process.Start(new ProcessStartInfo(_projectService.EnsureDataFolder()) { UseShellExecute = true }); }
        catch (Exception ex) { ThemedMessageBox.Show(ex.Message, aua.ben.QZ(), MessageBoxButtons.OK, MessageBoxIcon.Error); }
    }

    /// <summary>Writes the zone's tasks as the grid shows them (visible columns, their headers) to an .xlsx file.</summary>
    private void ExportTasksToExcel()
    {
        // The suggested file name is the pin's name followed by the tasks suffix.
        using var dlg = new SaveFileDialog
        {
            Filter = AppText.FileFilterXlsx,
            FileName = _pin.Name + AppText.FileNameTasksXlsxSuffix
        };
        // If the dialog is cancelled, the method returns without writing anything.
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        try
        {
            // The completion message appears only if writing the workbook raised no exception.
            WriteTasksWorkbook(dlg.FileName);
            ThemedMessageBox.Show(AppText.ExcelExportComplete, aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Any exception from writing or saving is shown to the user with its message instead
            // of being passed to the caller.
            ThemedMessageBox.Show(AppText.CsvImportFailedPrefix + ex.Message, AppText.DialogTitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void WriteTasksWorkbook(string path)
    {
        // Only visible, non-button columns are exported, ordered by DisplayIndex, so the sheet
        // follows the column order the user has arranged in the grid.
        var columns = _taskGrid.Columns.Cast<DataGridViewColumn>()
            .Where(c => c.Visible && c is not DataGridViewButtonColumn)
            .OrderBy(c => c.DisplayIndex).ToList();
        using var workbook = new XLWorkbook();
        var sheet = workbook.Worksheets.Add(AppText.ExcelTasksSheetName);
        for (int c = 0; c < columns.Count; c++)
        {
            // GetOrigHeader gives an ending that is cut off the header when the header ends with
            // it. A header "AB" with ending "B" is written as "A"; a header without that ending is
            // written unchanged.
            string header = columns[c].HeaderText, suffix = GetOrigHeader(columns[c].Name);
            sheet.Cell(1, c + 1).Value = header.EndsWith(suffix) ? header.Substring(0, header.Length - suffix.Length) : header;
        }
        sheet.Row(1).Style.Font.Bold = true;
        // ClosedXML counts rows and cells from 1, so data starts in row 2, below the header row.
        int r = 2;
        foreach (DataGridViewRow row in _taskGrid.Rows)
        {
            // Rows whose Tag is not a TaskItem are skipped. Since r grows only for written rows,
            // the sheet has no empty gaps.
            if (row.Tag is not TaskItem) continue;
            for (int c = 0; c < columns.Count; c++)
                sheet.Cell(r, c + 1).Value = row.Cells[columns[c].Index].Value?.ToString() ?? string.Empty;
            r++;
        }
        // Column widths are fitted to the written text before saving. The using block then
        // disposes the workbook.
        sheet.Columns().AdjustToContents();
        workbook.SaveAs(path);
    }
}
