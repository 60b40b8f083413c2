/*
 * Gives the window's methods further names: each member forwards in one line to the method that
 * does the work, so a caller using any of the names reaches the same code and behaviour. Members
 * with the same name are overloads told apart only by their parameters, as with A, b, L and the
 * one-letter event handlers. The groups follow what the target does: refresh and dirty state,
 * guards, messages, sheets and photos, zones and pins, tools, quick-access buttons and palette
 * commands. Changing a target changes every alias that forwards to it.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

// One method, many names: the pieces call the window's methods under other names (the obfuscated one-letter
// names of MainForm.MenuHandlers.cs, MainForm.Input.cs, Forms/MainForm.cs and MainForm.LicenseAndImages.cs,
// and the readable spellings of the other pieces). Each is a one-line alias of the method that does the job.
public partial class MainForm
{
    // refresh after a change: title with the dirty mark, menu states, status bar
    private void W() => NotifyUnsaved();
    /// <summary>
    /// Refreshes the title, then the status indicators. It does not change the dirty flag; W, i,
    /// UpdateStatusBar and RefreshExplorer all end up here.
    /// </summary>
    private void NotifyUnsaved() { UpdateTitle(); UpdateStatusIndicators(); }
    /// <summary>
    /// The project is marked dirty before the refresh, so the title that NotifyUnsaved draws
    /// already sees the new state.
    /// </summary>
    private void MarkDirty() { projectService.MarkDirty(); NotifyUnsaved(); }
    private void UpdateWindowTitle() => UpdateTitle();
    private void UpdateStatusBar() => NotifyUnsaved();
    private void UpdateUI() => UpdateStatusIndicators();
    /// <summary>
    /// Reapplies every label before updating states, so a language switch and toolbar buttons
    /// created after BuildMenu both get their text.
    /// </summary>
    private void UpdateMenuState() { ApplyMenuTexts(); UpdateMenuStates(); }
    private void RefreshExplorer() => NotifyUnsaved();
    private void F() => UpdateStatusIndicators();
    private void S() => UpdateStatusIndicators();
    private void h() => UpdateZoomTextBox();
    private void i() => NotifyUnsaved();
    private void L() => UpdateToolButtonsState();
    private void k() => UpdateTaskCalloutsButtonText();
    private void UpdateToolbarLabelButtons() => UpdateTaskCalloutsButtonText();
    /// <summary>
    /// Takes the undo snapshot through the project service.
    /// </summary>
    private void SaveUndoState() => projectService.RecordSnapshot();

    // guards
    private bool aC() => !_pdfExporting;   // no editing while the PDF export moves through the sheets
    /// <summary>
    /// All three guards run the same sheet check and return its result, whatever the calling
    /// context.
    /// </summary>
    private bool EnsureProject() => EnsureSheetExistsOrWarn();
    private bool ConfirmSheetSelected() => EnsureSheetExistsOrWarn();
    private bool CheckDrawingModeAllowed() => EnsureSheetExistsOrWarn();
    private bool EnsureExportLicense() => RequireLicense();

    // messages and input
    private void b(string message) => ShowInfo(message);
    /// <summary>
    /// Errors and load failures go through the same ShowInfo path as plain information messages.
    /// </summary>
    private void ShowError(string message) => ShowInfo(message);
    private void HandleLoadError(string message) => ShowInfo(message);
    /// <summary>
    /// Both prompts are static and return ShowThemedInput's result unchanged, nullable string
    /// included.
    /// </summary>
    private static string? PromptPinName(string prompt, string defaultValue) => ShowThemedInput(prompt, defaultValue);
    private static string? PromptForText(string prompt, string defaultValue) => ShowThemedInput(prompt, defaultValue);

    // sheets and plan photos
    private void A(FloorPlanSheet sheet) => OnSheetSelected(sheet);
    private void a(FloorPlanSheet sheet) => OnSheetSelected(sheet);
    private void LoadSheet(FloorPlanSheet sheet) => OnSheetSelected(sheet);
    private void ShowFloorPlan(FloorPlanSheet sheet) => OnSheetSelected(sheet);
    /// <summary>
    /// The sheet and path may both be null; they are passed on unchanged to LoadSheetImage.
    /// </summary>
    private void A(FloorPlanSheet? sheet, string? path) => LoadSheetImage(sheet, path);
    private void LoadFloorPlanImage(FloorPlanSheet sheet, string? path) => LoadSheetImage(sheet, path);
    private void ShowPhotoView(PlanPhoto photo, bool force) => LoadPlanPhoto(photo, force);
    /// <summary>
    /// The second argument goes unchanged into LoadPlanPhoto's second parameter, whether the caller
    /// calls it force or suppressSaveOnSwitch.
    /// </summary>
    private void ActivatePlanPhoto(PlanPhoto photo, bool suppressSaveOnSwitch) => LoadPlanPhoto(photo, suppressSaveOnSwitch);
    private void AddPhotoFromPath(string savedPath, string name) => AddPlanPhotoToSheet(savedPath, name);
    private void RefreshPlanPhotoStrip() => UpdatePlanPhotoToolbar();
    private void RefreshSheetPhotos() => UpdatePlanPhotoToolbar();
    private void SaveCurrentViewState() => SyncCurrentPlanPhotoViewToModel();
    /// <summary>
    /// Creates a new restorer for each call, with this window as owner and the given sheet.
    /// </summary>
    private void RestoreSheetLayout(FloorPlanSheet sheet) => new ViewportRestorer { Owner = this, Sheet = sheet }.Restore();
    private void PasteActiveSheetPhotoFromClipboard() => PastePlan();
    private void MenuPlanManage_Click(object? sender, EventArgs e) => ManageSheetPhotosFromStatusBar_Click();
    /// <summary>
    /// A negative offset moves to an earlier photo and a positive one to a later photo, as aw and
    /// aX below pass -1 and 1.
    /// </summary>
    private void A(int offset) => SwitchPlanPhoto(offset);
    private void ImportImage() => AddPlan();

    // save and open
    private void SaveProject() => SaveFile();
    /// <summary>
    /// Goes to SaveFile exactly as SaveProject does; the xlsx output path is ExportExcel, which
    /// calls PrintToPdf with "xlsx".
    /// </summary>
    private void SaveExcel() => SaveFile();
    /// <summary>
    /// PrintToPdf takes the output format as a lower-case string, "pdf" or "xlsx" in this file.
    /// </summary>
    private void ExportPdf() => PrintToPdf("pdf");
    private void ExportExcel() => PrintToPdf("xlsx");

    // zone tabs and pins
    private ZoneTabControl? l() => GetActiveZoneTabControl();
    private ZoneTabControl? GetCurrentZoneTabControl() => GetActiveZoneTabControl();
    private void CloseSheetTab(Guid zoneId) => CloseZoneTab(zoneId);
    /// <summary>
    /// Returns whether any zone is being edited.
    /// </summary>
    private bool IsGridDomUndoTarget() => IsAnyZoneEditing();
    private void SelectPinByReference(Pin pin) => FocusPin(pin);
    private void B(Pin pin) => OnPinSelected(pin);
    private void b(Pin pin) => HandleSelect(pin);
    private void C(Pin pin) => ConfirmDeleteZone(pin);
    private void ApplyZoneTemplate(ZoneTemplate template) => UpgradeZoneToTakimWithTemplate(template);
    private void OpenTemplateMarkerList() => ManageZoneTemplates();
    /// <summary>
    /// The only alias here that goes through the handler object rather than a window method.
    /// </summary>
    private void AddNewPinAndTask() => _actions.AddUnplacedPin();
    private void A(Pin source, float relX, float relY, PinShapeType shape, float width, float height, List<PointF>? points)
        => InsertLinkedPin(source, relX, relY, shape, width, height, points);
    private void A(FloorPlanSheet sheet, Pin pin, TaskItem task) => GoToTaskOnSheet(sheet, pin, task);

    // tools and view
    private void A(PinShapeType tool, string label) => ApplyDrawingTool(tool, label);
    /// <summary>
    /// With a label the tool is applied under that label; with none, SelectDrawingTool picks it by
    /// shape alone.
    /// </summary>
    private void SetPinTool(PinShapeType tool, string? label = null) { if (label != null) ApplyDrawingTool(tool, label); else SelectDrawingTool(tool); }
    private void ToggleOrtho() => ToggleOrthoMode();
    private void ApplySelectionRotationStep() => ToggleOrthoMode();
    private void ToggleSidePanel() => TogglePinList();
    private void TogglePinDonemState() => ToggleSimulation();
    private void A(Graphics g) => PhotoView_DrawDashOverlay(g);
    private void ShowSettings() => ShowSettingsDialog();
    private void ShowLicenseTab(bool closeOnActivate) => ShowLicenseDialog(closeOnActivate);
    private void ShowQuickSearch() => ShowTaskSearchPalette();
    private void ShowHotkeyGuide() => ShowShortcuts();
    private void ShowTimeline() => ShowSheetGantt();
    private void ShowStatistics() => ShowDataFilterDialog();
    private void ShowReport() => PrintToPdf("pdf");
    /// <summary>
    /// Lower-cases the format first, so "PDF" reaches PrintToPdf as "pdf".
    /// </summary>
    private void LoadKanbanGrouped(string format) => PrintToPdf(format.ToLowerInvariant());

    // quick access
    private bool ExecuteGMenuAction(int index) => InvokeQuickAccessButton(index);
    /// <summary>
    /// All three names rebuild the quick-access buttons from scratch.
    /// </summary>
    private void UpdateQuickAccessToolbar() => SetupQuickAccessButtons();
    private void RefreshQuickAccessToolbar() => SetupQuickAccessButtons();
    private void UpdateQuickAccessCustomization() => SetupQuickAccessButtons();

    // the menu items of the handler class (MainForm.MenuHandlers.cs, MenuAction1..34)
    private void b() => AddPlan();
    private void C() => PastePlan();
    private void c() => BrowsePhotoAndImport();
    private void d() => BrowseScreenshotAndImport();
    private void E() => PrintToPdf("xlsx");
    private void V() => ToggleSimulation();
    private void z() => ToggleTheme();
    private void a(string? initialSection) => ShowDataTransferDialog(initialSection);
    private void Z() => ImportCsvToRoot();
    private void y() => ExportCsvForActiveZone();
    private void a(bool close_after) => ShowLicenseDialog(close_after);
    /// <summary>
    /// Rebuilds the photo switcher menu first, then opens its drop-down only if the switcher is
    /// visible.
    /// </summary>
    private void e() { InitPlanPhotoSwitcherMenu(); if (toolDropDown2.Visible) toolDropDown2.ShowDropDown(); }
    private void f() => ToggleCustomFloorPlanViewport();
    /// <summary>
    /// Divides the zoom by 1.2 unless it is locked, for example 1.5 becomes 1.25. While locked the
    /// zoom stays as it is.
    /// </summary>
    private void R() { if (!_zoomLocked) floorPlanControl.Zoom /= 1.2f; }
    private void s() => ToggleZoomLock();
    private void J() => ToggleHoldPinMode();
    private void j() => ToggleDuplicateMode();
    private void K() => ToggleOrthoMode();
    private void I() => ShowTaskSearchPalette();
    private void G() => AddSheet();
    private void g() => AddPlan();

    // the buttons of the quick-access bar (MainForm.Input.cs): handler and Alt+n action of each command
    private void c(object? s, EventArgs e) => OnQuickSave(s, e);
    private void D(object? s, EventArgs e) => OnQuickUndo(s, e);
    private void d(object? s, EventArgs e) => OnQuickRedo(s, e);
    private void E(object? s, EventArgs e) => OnNewClick(s, e);
    private void e(object? s, EventArgs e) => OnOpenClick(s, e);
    private void F(object? s, EventArgs e) => OnSaveAsClick(s, e);
    private void f(object? s, EventArgs e) => OnQuickExportPdf(s, e);
    private void G(object? s, EventArgs e) => OnQuickExportExcel(s, e);
    private void g(object? s, EventArgs e) => TogglePinList();
    private void H(object? s, EventArgs e) => OnToggleHeatmap(s, e);
    private void h(object? s, EventArgs e) => OnToggleLabels(s, e);
    private void I(object? s, EventArgs e) => OnToggleFullScreen(s, e);
    private void i(object? s, EventArgs e) => OnResetZoom(s, e);
    private void J(object? s, EventArgs e) => ToggleHoldPinMode();
    private void j(object? s, EventArgs e) => OnShowStatistics(s, e);
    private void K(object? s, EventArgs e) => ToggleOrthoMode();
    private void k(object? s, EventArgs e) => ShowDataTransferDialog(null);
    private void L(object? s, EventArgs e) => OnShowKanban(s, e);
    private void l(object? s, EventArgs e) => ToggleSimulation();
    private void M(object? s, EventArgs e) => ExportCsvForActiveZone();
    private void m(object? s, EventArgs e) => ShowProjectSpreadsheet();
    private void N(object? s, EventArgs e) => ShowProjectInfo();
    private void n(object? s, EventArgs e) => OnQuickSettings(s, e);
    private void O(object? s, EventArgs e) => OnCheckUpdates(s, e);
    private void o(object? s, EventArgs e) => OnShowShortcuts(s, e);
    /// <summary>
    /// The keyboard actions take no arguments, so they reuse the button handlers with an empty
    /// event.
    /// </summary>
    private void Bk() => c(null, EventArgs.Empty);
    private void BL() => D(null, EventArgs.Empty);
    private void Bl() => d(null, EventArgs.Empty);
    private void BM() => E(null, EventArgs.Empty);
    private void Bm() => e(null, EventArgs.Empty);
    private void BN() => F(null, EventArgs.Empty);
    private void Bn() => f(null, EventArgs.Empty);
    private void BO() => G(null, EventArgs.Empty);
    private void Bo() => g(null, EventArgs.Empty);
    private void BP() => H(null, EventArgs.Empty);
    private void Bp() => h(null, EventArgs.Empty);
    private void BQ() => I(null, EventArgs.Empty);
    private void Bq() => i(null, EventArgs.Empty);
    private void BR() => J(null, EventArgs.Empty);
    private void Br() => j(null, EventArgs.Empty);
    private void BS() => K(null, EventArgs.Empty);
    private void Bs() => k(null, EventArgs.Empty);
    private void BT() => L(null, EventArgs.Empty);
    private void Bt() => l(null, EventArgs.Empty);
    private void BU() => M(null, EventArgs.Empty);
    private void Bu() => m(null, EventArgs.Empty);
    private void BV() => N(null, EventArgs.Empty);
    private void Bv() => n(null, EventArgs.Empty);
    private void BW() => O(null, EventArgs.Empty);
    private void Bw() => o(null, EventArgs.Empty);

    // the commands of the command palette (Forms/MainForm.cs, in its order)
    private void aI() => E(null, EventArgs.Empty);
    private void ai() => e(null, EventArgs.Empty);
    private void aK() => PrintToPdf("pdf");
    private void ak() => PrintToPdf("xlsx");
    /// <summary>
    /// These pass the window as sender to the handler object's toggles.
    /// </summary>
    private void an() => _actions.ToggleHeatmap_Click(this, EventArgs.Empty);
    private void aO() => _actions.ToggleTaskCallouts_Click(this, EventArgs.Empty);
    private void aR() => floorPlanControl.ResetView();
    private void ar() => floorPlanControl.SetZoomActualSize();
    private void aS() => floorPlanControl.FitPage();
    private void @as() => floorPlanControl.FitWidth();
    /// <summary>
    /// Picks the shape tool without a label, through SelectDrawingTool.
    /// </summary>
    private void aU() => SelectDrawingTool(PinShapeType.Point);
    private void au() => SelectDrawingTool(PinShapeType.Rectangle);
    private void aV() => SelectDrawingTool(PinShapeType.Circle);
    private void av() => SelectDrawingTool(PinShapeType.Arrow);
    private void aW() => SelectDrawingTool(PinShapeType.Line);
    private void aw() => SwitchPlanPhoto(-1);
    private void aX() => SwitchPlanPhoto(1);
    private void ay() => ShowDataTransferDialog(null);
    private void BD() => PrintToPdf("pdf");
    private void BG() => PrintToPdf("xlsx");
    private void BI() => ShowLicenseDialog(false);
    /// <summary>
    /// Starts the update check with false as its argument.
    /// </summary>
    private void BJ() => CheckForUpdates(false);
}
