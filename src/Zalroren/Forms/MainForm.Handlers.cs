/*
 * Forwards each WinForms event of the menu bar, tabs, status bar, drawing toolbar, canvas,
 * collapse strip, simulation bar and pin list to a job. Most handlers pass the sender and
 * arguments unchanged to the _actions object, and the rest call MainForm's own methods. A few do
 * work here: New and Open first ask ConfirmDiscard, DuplicatePin computes an offset position,
 * OnSheetDeleted closes the removed sheet's tabs, and OnFormLoad makes sure the project has sheets
 * before the pin list is initialized and the active sheet shown. The handlers keep no state of
 * their own; what they touch lives in projectService, floorPlanControl and pinListPanel.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

// The handler names that InitializeForm (MainForm.Initialize.cs) wires, each joined to the body that does the job.
public partial class MainForm
{
    // ── menu bar ──
    private void OnNewClick(object? sender, EventArgs e) { if (ConfirmDiscard()) { CloseAllZoneTabs(); New_Click(); } }
    /// <summary>
    /// The open dialog appears only when ConfirmDiscard returns true; if it returns false, nothing
    /// happens and the current project stays loaded.
    /// </summary>
    private void OnOpenClick(object? sender, EventArgs e) { if (ConfirmDiscard()) OpenFileDialogAndLoad(); }
    /// <summary>
    /// The ! on sender only silences the nullable warning; a null sender still reaches _actions
    /// unchanged.
    /// </summary>
    private void OnCloseClick(object? sender, EventArgs e) => _actions.Exit_Click(sender!, e);
    private void OnSaveClick(object? sender, EventArgs e) => SaveFile();
    private void OnSaveAsClick(object? sender, EventArgs e) => SaveFileAs();
    /// <summary>
    /// The PDF and Excel export handlers call the same PrintToPdf method and differ only in the
    /// format string, "pdf" or "xlsx".
    /// </summary>
    private void OnExportPdfClick(object? sender, EventArgs e) => PrintToPdf("pdf");
    private void OnSettingsClick(object? sender, EventArgs e) => ShowSettingsDialog();
    private void OnUndoClick(object? sender, EventArgs e) => _actions.Undo_Click(sender!, e);
    private void OnRedoClick(object? sender, EventArgs e) => _actions.Redo_Click(sender!, e);
    private void OnViewItem1Click(object? sender, EventArgs e) => _actions.ToggleHeatmap_Click(sender!, e);
    private void OnViewItem2Click(object? sender, EventArgs e) => _actions.ToggleTaskCallouts_Click(sender!, e);
    private void OnShowMarkupClick(object? sender, EventArgs e) => _actions.MenuAction8_Click(sender!, e);
    private void OnPreviewClick(object? sender, EventArgs e) => _actions.FitView_Click(sender!, e);
    private void OnDuplicateClick(object? sender, EventArgs e) => _actions.MenuAction29_Click(sender!, e);
    private void OnViewItem3Click(object? sender, EventArgs e) => ShowSheetGantt();
    private void OnViewItem4Click(object? sender, EventArgs e) => ShowKanban();
    private void OnMarkupDialogClick(object? sender, EventArgs e) => ShowCommandPalette();
    private void OnFullScreenMenuClick(object? sender, EventArgs e) => _actions.ToggleFullScreen_Click(sender!, e);
    private void OnToolsItem1Click(object? sender, EventArgs e) => ShowProjectInfo();
    private void OnToolsItem2Click(object? sender, EventArgs e) => ShowProjectSpreadsheet();
    private void OnToolsItem3Click(object? sender, EventArgs e) => ShowFilesRegister();
    private void OnToolsItem4Click(object? sender, EventArgs e) => ManageZoneTemplates();
    private void OnToolsItem5Click(object? sender, EventArgs e) => ShowDataFilterDialog();
    /// <summary>
    /// The migration form is modal and owned by this window, and the using disposes it as soon as
    /// ShowDialog returns, whatever the result.
    /// </summary>
    private void OnToolsItem6Click(object? sender, EventArgs e) { using var form = new BatchMigrationForm(); form.ShowDialog(this); }
    private void OnUserGuideClick(object? sender, EventArgs e) => ShowShortcuts();
    private void OnWhatsNewClick(object? sender, EventArgs e) => OpenProductWebsite();
    /// <summary>
    /// The menu item reuses OnCheckUpdates with the same sender and arguments, so both routes
    /// behave alike.
    /// </summary>
    private void OnCheckUpdatesClick(object? sender, EventArgs e) => OnCheckUpdates(sender, e);
    private void OnAboutClick(object? sender, EventArgs e) => OnShowAbout(sender, e);
    private void OnMenuStripPaint(object? sender, PaintEventArgs e) => _actions.Panel_Paint(sender!, e);
    private void CustomizeMenuBar() => SetupQuickAccessButtons();

    // ── tabs ──
    private void OnMainTabsMouseDown(object? sender, MouseEventArgs e) => OnTabPageMouseDownToClose(sender, e);
    /// <summary>
    /// Tab changes go wholesale to _actions, while a mouse down on the tab strip is routed to
    /// OnTabPageMouseDownToClose.
    /// </summary>
    private void OnMainTabsSelectedIndexChanged(object? sender, EventArgs e) => _actions.Tabs_SelectedIndexChanged(sender!, e);

    // ── status bar: plan switcher, zoom ──
    private void OnPlanPrevClick(object? sender, EventArgs e) => _actions.StepBack_Click(sender!, e);
    private void OnPlanNextClick(object? sender, EventArgs e) => _actions.StepForward_Click(sender!, e);
    /// <summary>
    /// The plan-photo switcher menu is rebuilt each time the drop-down opens, so its items match
    /// the sheet and photos current at that moment.
    /// </summary>
    private void OnPlanPhotoDropDownOpening(object? sender, EventArgs e) => InitPlanPhotoSwitcherMenu();
    private void OnStatusActionClick(object? sender, EventArgs e) => ManageSheetPhotosFromStatusBar_Click();
    private void OnFillPlanFromToolsClick(object? sender, EventArgs e) => _actions.MenuAction23_Click(sender!, e);
    private void OnStatusStripLayout(object? sender, LayoutEventArgs e) => _actions.StatusStrip_Layout(sender!, e);
    private void OnZoomTextBoxKeyDown(object? sender, KeyEventArgs e) => _actions.ZoomBox_KeyDown(sender!, e);
    private void OnZoomTextBoxLostFocus(object? sender, EventArgs e) => _actions.ZoomBox_Leave(sender!, e);
    private void OnZoomTextBoxClick(object? sender, EventArgs e) => _actions.ZoomBox_Enter(sender!, e);
    /// <summary>
    /// This is not an event handler but a pass-through that registers a zoom preset, given as
    /// display text and zoom factor, with _actions.
    /// </summary>
    private void AddZoomPreset(string text, float zoom) => _actions.AddZoomPreset(text, zoom);
    private void OnZoomMenuItem1Click(object? sender, EventArgs e) => _actions.ActualSize_Click(sender!, e);
    private void OnZoomMenuItem2Click(object? sender, EventArgs e) => _actions.FitPage_Click(sender!, e);
    private void OnZoomMenuItem3Click(object? sender, EventArgs e) => _actions.FitWidth_Click(sender!, e);
    private void OnZoomInClick(object? sender, EventArgs e) => _actions.ZoomIn_Click(sender!, e);
    private void OnZoomOutClick(object? sender, EventArgs e) => _actions.MenuAction24_Click(sender!, e);

    // ── drawing toolbar: import / export, screenshot, plan image ──
    private void OnImportButtonClick(object? sender, EventArgs e) => _actions.MenuAction12_Click(sender!, e);
    private void OnImportExcelClick(object? sender, EventArgs e) => _actions.MenuAction13_Click(sender!, e);
    private void OnImportGridTemplateClick(object? sender, EventArgs e) => ManageZoneTemplates();
    private void OnImportChecklistsClick(object? sender, EventArgs e) => _actions.MenuAction18_Click(sender!, e);
    private void OnImportBk1Click(object? sender, EventArgs e) => _actions.MenuAction15_Click(sender!, e);
    private void OnImportExtraClick(object? sender, EventArgs e) => _actions.MenuAction12_Click(sender!, e);
    /// <summary>
    /// The Bk1 import item is enabled only while a zone tab control is active, and the check
    /// repeats on every opening, so it follows tab switches without extra bookkeeping.
    /// </summary>
    private void OnImportDropDownOpening(object? sender, EventArgs e) => _importBk1Item.Enabled = GetActiveZoneTabControl() != null;
    private void OnExportButtonClick(object? sender, EventArgs e) => PrintToPdf("pdf");
    private void OnExportExcelClick(object? sender, EventArgs e) => PrintToPdf("xlsx");
    private void OnExportHtmlReportClick(object? sender, EventArgs e) => PrintToPdf("pdf");
    /// <summary>
    /// The Summary export item opens the same data filter dialog as Tools item 5.
    /// </summary>
    private void OnExportSummaryClick(object? sender, EventArgs e) => ShowDataFilterDialog();
    private void OnExportChecklistsClick(object? sender, EventArgs e) => _actions.MenuAction14_Click(sender!, e);
    private void OnExportBk1Click(object? sender, EventArgs e) => _actions.MenuAction16_Click(sender!, e);
    private void OnExportMarkupBundleClick(object? sender, EventArgs e) => _actions.MenuAction17_Click(sender!, e);
    private void OnScreenshotClick(object? sender, EventArgs e) => _actions.MenuAction4_Click(sender!, e);
    private void OnToolbarActionClick(object? sender, EventArgs e) => _actions.MenuAction1_Click(sender!, e);

    // ── canvas ──
    private void OnCurrentToolChanged(PinShapeType tool) => _actions.OnShapeToolChanged(tool);
    /// <summary>
    /// A zoom change on the canvas only refreshes the zoom text box, while a pan change goes to
    /// _actions.OnCanvasRefreshed.
    /// </summary>
    private void OnFloorPlanZoomChanged() => UpdateZoomTextBox();
    private void OnFloorPlanPanChanged() => _actions.OnCanvasRefreshed();
    private void OnFloorPlanPinDoubleClicked(Pin pin) => _actions.OnPinActivated(pin);
    /// <summary>
    /// A double click on a callout opens the note editor for its pin, whereas a double click on the
    /// pin itself goes to _actions.OnPinActivated.
    /// </summary>
    private void OnCalloutDoubleClicked(Pin pin) => HandleNoteEdited(pin);
    private void OnFloorPlanPinSelected(Pin pin) => _actions.OnPinSelected(pin);
    private void OnPinFindRequested(Pin pin) => FocusPin(pin);
    private void OnPinMoved(Pin pin) => OnPinChanged(pin);
    /// <summary>
    /// These fire before a drag begins: pin drags call OnBeforePinMove and callout drags call
    /// OnBeforePinEdit, and a callout move then ends in OnPinEdited.
    /// </summary>
    private void OnBeforePinDrag() => _actions.OnBeforePinMove();
    private void OnBeforeCalloutDrag() => _actions.OnBeforePinEdit();
    private void OnCalloutMoved(Pin pin) => _actions.OnPinEdited(pin);
    private void OnPinDuplicateAt(Pin pin, float relX, float relY) => OnPinDuplicated(pin, relX, relY);
    /// <summary>
    /// Holding on a pin tries to create a linked pin at the held position, given in the same
    /// relative plan coordinates as the other canvas events.
    /// </summary>
    private void OnPinHoldAt(Pin pin, float relX, float relY) => TryCreateLinkedPinOnPlan(pin, relX, relY);
    private void OnFloorPlanPinDeleted(Pin pin) => DeletePin(pin);
    /// <summary>
    /// A request for a new pin at a relative position is passed to TryCreateOrMovePinOnPlan, which
    /// decides whether a pin is created or moved.
    /// </summary>
    private void OnNewPinRequested(float relX, float relY) => TryCreateOrMovePinOnPlan(relX, relY);
    private void OnNewShapeRequested(PinShapeType shape, float relX, float relY, float relWidth, float relHeight, List<PointF>? relPoints)
        => _actions.OnShapeDrawn(shape, relX, relY, relWidth, relHeight, relPoints!);
    /// <summary>
    /// A committed grid edit is reported as a pin edit, while a discarded one only redraws the
    /// canvas.
    /// </summary>
    private void OnGridEditCommitted(Pin pin) => _actions.OnPinEdited(pin);
    private void OnGridEditDiscarded(Pin pin) => floorPlanControl.Refresh();
    /// <summary>
    /// Dropped files arrive as paths and a dropped bitmap arrives as a possibly null Image, and
    /// each goes through its own photo-adding method.
    /// </summary>
    private void OnImageFilesDropped(string[] paths) => AddPhotosFromPaths(paths);
    private void OnImageDropped(Image? image) => AddPhotoFromImage(image);
    /// <summary>
    /// Editing a pin from here means renaming its zone through RenameZone.
    /// </summary>
    private void EditPin(Pin pin) => RenameZone(pin);

    // Places a copy of the pin a little below and to the right of it on the plan photo shown.
    private void DuplicatePin(Pin pin)
    {
        // A negative RelX or RelY on the active markup counts as unset, and the pin's own
        // coordinate is then used in its place.
        var markup = floorPlanControl.GetActiveMarkup(pin);
        float relX = markup.RelX >= 0 ? markup.RelX : pin.RelX;
        float relY = markup.RelY >= 0 ? markup.RelY : pin.RelY;
        // The snapshot is recorded before OnPinDuplicated adds the copy, so the undo step holds
        // the state from before the duplicate.
        projectService.RecordSnapshot();
        // Each coordinate is raised to at least 0, shifted by 0.03 and capped at 1; for example, a
        // position of 0.5, 0.98 gives a copy at 0.53, 1.0, and a value still negative after the
        // fallback becomes 0.03.
        OnPinDuplicated(pin, MathF.Min(Math.Max(relX, 0f) + 0.03f, 1f), MathF.Min(Math.Max(relY, 0f) + 0.03f, 1f));
    }

    // ── collapse strip, 4-D simulation bar ──
    private void OnCollapseStripPaint(object? sender, PaintEventArgs e) => _actions.ToggleButtonPanel_Paint(sender!, e);
    private void OnCollapseStripClick(object? sender, EventArgs e) => _actions.ToggleButtonPanel_Click(sender!, e);
    private void OnCollapseLabelClick(object? sender, EventArgs e) => _actions.ToggleButtonLabel_Click(sender!, e);
    private void OnCollapseLabelMouseEnter(object? sender, EventArgs e) => _actions.ToggleButton_MouseEnter(sender!, e);
    private void OnCollapseLabelMouseLeave(object? sender, EventArgs e) => _actions.ToggleButton_MouseLeave(sender!, e);
    private void OnSimPlayClick(object? sender, EventArgs e) => ToggleSimPlay();
    /// <summary>
    /// This calls the close-simulation action in _actions; the level combo below changes the
    /// simulation speed, and the track bar reports its value changes.
    /// </summary>
    private void OnCopyZoneClick(object? sender, EventArgs e) => _actions.CloseSimulation_Click(sender!, e);
    private void OnLevelComboChanged(object? sender, EventArgs e) => _actions.SimulationSpeed_SelectedIndexChanged(sender!, e);
    private void OnTrackBarValueChanged(object? sender, EventArgs e) => _actions.SimulationTrack_ValueChanged(sender!, e);
    /// <summary>
    /// Each simulation timer tick is handled by _actions, and StopPhotoSlide in MainForm.Jobs.cs
    /// stops this timer.
    /// </summary>
    private void OnSimTimerTick(object? sender, EventArgs e) => _actions.SimulationTimer_Tick(sender!, e);

    // ── pin list ──
    private PinPlanMarkup GetPinMarkup(Pin pin) => _actions.GetActiveMarkup(pin);
    /// <summary>
    /// A sheet picked in the pin list goes to _actions.OnSheetSelected, not to the form's own
    /// OnSheetSelected that OnSheetDeleted and OnFormLoad call.
    /// </summary>
    private void OnSheetChanged(FloorPlanSheet sheet) => _actions.OnSheetSelected(sheet);
    private void OnSheetAdded(FloorPlanSheet sheet) => _actions.OnSheetAdded(sheet);
    /// <summary>
    /// The sheet's current Name is passed as the new name, so the rename must already be applied to
    /// the sheet when this event fires.
    /// </summary>
    private void OnSheetRenamed(FloorPlanSheet sheet) => _actions.OnSheetRenamed(sheet, sheet.Name);
    private void OnSheetReordered(FloorPlanSheet sheet) => _actions.OnSheetChanged(sheet);
    private void OnSheetImageRequested(FloorPlanSheet sheet, string path) => _actions.OnSheetImageChanged(sheet, path);
    private void OnSheetImageReplaceRequested(FloorPlanSheet sheet, string path) => ImportSheetPhoto();
    private void OnListPinSelected(Pin pin) => _actions.OnPinListSelected(pin);
    private void OnListPinDoubleClicked(Pin pin) => b(pin);
    private void OnPinDuplicateRequested(Pin pin) => DuplicatePin(pin);
    private void OnPinDeleteRequested(Pin pin) => _actions.OnPinDeleteRequested(pin);
    /// <summary>
    /// The colour is first spread to the linked pins and only then is the edit reported, so
    /// OnPinEdited sees the linked pins already recoloured.
    /// </summary>
    private void OnPinColorChanged(Pin pin) { ApplyColorToLinkedPins(pin); _actions.OnPinEdited(pin); }
    private void OnPinCalloutToggled(Pin pin) => _actions.OnPinEdited(pin);
    private void OnListPinRenamed(Pin pin) => _actions.RenameLinkedPins(pin);
    private void OnPinShapeChanged(Pin pin, PinShapeType shape) => _actions.SetPinShape(pin, shape);
    private void OnEditGridRequested(Pin pin) => _actions.StartGridEdit(pin);
    /// <summary>
    /// The data transfer dialog is opened with null, so no item is passed in.
    /// </summary>
    private void OnDataTransferRequested() => ShowDataTransferDialog(null);
    private void OnAddZoneRequested() => _actions.AddUnplacedPin();
    private void OnAddZoneTemplateRequested(ZoneTemplate template) => _actions.ApplyZoneTemplate(template);
    private void OnOpenZoneTemplateManagerRequested() => _actions.OpenTemplateMarkerList();
    private void OnAddChecklistTemplateRequested(ChecklistWorkTypeTemplate template) => _actions.ApplyChecklistTemplate(template);
    private void OnZoneZoomInRequested(Pin pin) => _actions.ZoomToPin(pin);
    /// <summary>
    /// A reorder in the list is committed as an edit through _actions.CommitEdit.
    /// </summary>
    private void OnPinsReordered() => _actions.CommitEdit();

    // The deleted sheet's zone tabs close and the sheet the pin list now shows is loaded.
    private void OnSheetDeleted(FloorPlanSheet sheet)
    {
        // Any zone tab open for one of the deleted sheet's pins is closed, looked up by pin Id.
        foreach (var pin in sheet.Pins) CloseZoneTab(pin.Id);
        // ActiveSheet is read after the deletion, so the form shows whichever sheet projectService
        // now treats as active, and nothing is loaded if none is.
        if (projectService.ActiveSheet != null) OnSheetSelected(projectService.ActiveSheet);
        // The deletion changes the project, so the unsaved notice is raised even when no sheet
        // remains.
        NotifyUnsaved();
    }

    // ── form ──
    private void OnFormLoad(object? sender, EventArgs e)
    {
        // When the project has no sheets, NewProject is called with the default sheet name before
        // anything reads ActiveSheet.
        if (projectService.Project.Sheets.Count == 0) projectService.NewProject(LocalizationService.NewSheetName);
        // The pin list is initialized with the project and service before the active sheet is
        // shown.
        pinListPanel.Initialize(projectService.Project, projectService);
        if (projectService.ActiveSheet != null) OnSheetSelected(projectService.ActiveSheet);
        // The title and the undo/redo state are updated last, once the loaded state is in place.
        UpdateTitle();
        UpdateUndoRedoState();
    }

    /// <summary>
    /// The splitter is adjusted on Shown, after the window is first displayed, and then the zoom
    /// box is filled.
    /// </summary>
    private void OnFormShown(object? sender, EventArgs e) { _actions.AdjustSplitter(sender!, e); UpdateZoomTextBox(); }
    /// <summary>
    /// OnFormClosing receives the same FormClosingEventArgs, so it can set Cancel on it.
    /// </summary>
    private void OnMainFormClosing(object? sender, FormClosingEventArgs e) => OnFormClosing(sender, e);
}
