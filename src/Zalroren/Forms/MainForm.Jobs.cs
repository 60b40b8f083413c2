/*
 * Supplies MainForm methods that the other parts call: theme and licence reactions, sheet
 * selection and status bar updates, CSV import and export, modal views such as the Kanban board,
 * and the shortcuts and About dialogs. It also holds the licence dialog's trial and clear actions.
 * Most methods read or change projectService, floorPlanControl and pinListPanel, which the rest of
 * the window shares, and callbacks from static services reach the controls through RunOnUiThread.
 * A second part builds a new PDF render scope per call for the export page renderers, and a third
 * unhooks the static events and disposes projectService when the window is disposed.
 */
using System.Diagnostics;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

// Members that the pieces call and that no piece holds under any name: written from their callers.
public partial class MainForm
{
    /// <summary>
    /// Theme and licence changes are routed through RunOnUiThread before touching controls, while
    /// undo/redo changes update the buttons directly.
    /// </summary>
    private void OnThemeChanged(object? sender, EventArgs e) => RunOnUiThread(ApplyTheme);
    private void OnUndoRedoChanged() => UpdateUndoRedoState();
    private void OnLicenseChanged() => RunOnUiThread(() => ApplyLicenseState(LicenseService.IsLicensed));
    /// <summary>
    /// This opens the path stored in initialProjectFilePath.
    /// </summary>
    private void OpenInitialProject() => OpenProject(initialProjectFilePath);

    // The title shows the licence state (dev mode mark) and the licence item says whether a licence is active.
    private void ApplyLicenseState(bool licensed)
    {
        // A queued licence change can run after the window is disposed, so it returns early
        // instead of touching disposed menu items.
        if (IsDisposed) return;
        UpdateTitle();
        // The licence item is found by position and must sit directly above the About item in the
        // Help menu; if About is first the index becomes -1, and if About is missing it becomes
        // -2, and both throw.
        var licenceItem = _helpMenu.DropDownItems[_helpMenu.DropDownItems.IndexOf(_aboutMenuItem) - 1];
        licenceItem.Text = licensed ? L("Bản quyền...", "Licence...") : L("Kích hoạt bản quyền...", "Activate a licence...");
    }

    // Online checks of the licence (revocation, sync); the licence server is unreachable in this build, so they
    // fail at once and change nothing.
    private async Task RunStartupTasksAsync()
    {
        try
        {
            // Only a licensed copy runs the checks; the awaits run in order, so the sync starts
            // only after the revocation check completes, and any exception ends the sequence and
            // is discarded by the empty catch.
            if (LicenseService.IsLicensed)
            {
                await LicenseService.CheckOnlineRevocationAsync();
                await LicenseService.SyncLicenseToSupabaseAsync();
            }
        }
        catch { }
    }

    private bool EnsureSheetExistsOrWarn()
    {
        // This returns true at once when a sheet is active; otherwise it shows an information box
        // and returns false, so callers stop before using ActiveSheet.
        if (projectService.ActiveSheet != null) return true;
        ThemedMessageBox.Show(L("Hãy thêm hoặc chọn một bản vẽ trước.", "Add or select a sheet first."),
            aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
    }

    // Opening, creating or loading another project waits until the window's own dialogs are closed.
    private bool CheckAllDialogsClosed()
    {
        // Any visible owned form blocks the action, hidden owned forms do not count, and with no
        // owned forms All returns true.
        if (OwnedForms.All(f => !f.Visible)) return true;
        ThemedMessageBox.Show(L("Hãy đóng các cửa sổ đang mở trước.", "Close the open windows first."),
            aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
    }

    // Status bar: number of zones of the sheet and the zoom box.
    private void UpdateStatusIndicators()
    {
        // This can run before the controls exist, so it returns quietly while either is null.
        if (statusLabel == null || floorPlanControl == null) return;
        var sheet = projectService.ActiveSheet;
        // Linked pins are left out of the count, so a sheet with 5 pins of which 2 are linked
        // shows 3 zones; with no sheet the label is emptied.
        int zones = sheet?.Pins.Count(p => !p.IsLinked) ?? 0;
        statusLabel.Text = sheet == null ? "" : L($"{sheet.Name} · {zones} khu vực", $"{sheet.Name} · {zones} zones");
        UpdateZoomTextBox();
    }

    private void SelectSheet(FloorPlanSheet sheet)
    {
        int index = projectService.Project.Sheets.IndexOf(sheet);
        // A sheet that is not in the project is ignored.
        if (index < 0) return;
        // The view state is saved and the active index moved only when the sheet actually changes;
        // reselecting the current sheet just reloads it through OnSheetSelected.
        if (!ReferenceEquals(projectService.ActiveSheet, sheet))
        {
            // SaveCurrentViewState runs before SetActiveSheet, so the view state is stored for the
            // sheet being left.
            SaveCurrentViewState();
            projectService.SetActiveSheet(index);
            pinListPanel.RefreshSheetCombo();
            pinListPanel.RefreshPinGrid();
        }
        OnSheetSelected(sheet);
    }

    // Leaves a drawing tool or a grid edit when another sheet is shown.
    private void ResetEditingState()
    {
        // A grid edit is discarded, not committed, and any tool other than Pointer is replaced
        // through ApplyDrawingTool with PinShapeType.Point.
        if (floorPlanControl.IsGridEditMode) floorPlanControl.DiscardGridEdit();
        if (floorPlanControl.CurrentTool != FloorPlanControl.PinTool.Pointer)
            ApplyDrawingTool(PinShapeType.Point, LocalizationService.T(aua.ben.kE(), aua.ben.kb()));
    }

    // Pauses the 4-D playback (the canvas must stand still while pages are rendered).
    private void StopPhotoSlide()
    {
        // When playback is already off this does nothing; otherwise it clears the flag, stops the
        // timer and resets the play button text.
        if (!_simPlaying) return;
        _simPlaying = false;
        _simTimer.Stop();
        _simPlayButton.Text = aua.ben.xI();
    }

    private void ShowProjectOverview()
    {
        // The canvas is emptied by passing it a new empty list, which leaves the sheet's own pins
        // untouched, and the list selection is cleared.
        currentPhoto = null;
        floorPlanControl.ClearImage();
        floorPlanControl.SetPins(new List<Pin>());
        pinListPanel.SelectPin(null);
    }

    private void ReturnFromBackViewToPin(Guid pinId)
    {
        // The pin is looked up by Id on the active sheet, the first tab is selected, and the pin
        // is focused only if it still exists there.
        var pin = projectService.ActiveSheet?.Pins.FirstOrDefault(p => p.Id == pinId);
        tabControl.SelectedIndex = 0;
        if (pin != null) FocusPin(pin);
    }

    private void ShowQuickNotes(string? noteKey)
    {
        // The canvas selection takes precedence over the list selection, and with nothing selected
        // no editor opens.
        var pin = floorPlanControl.SelectedPin ?? pinListPanel.SelectedPin;
        if (pin != null) HandleNoteEdited(pin);
    }

    // The zones of the whole project, with their tasks, as CSV (CsvService.ExportAll / ImportPins).
    private void ExecuteRootCsvAction(string title)
    {
        if (!EnsureProject()) return;
        const string filter = "CSV (*.csv)|*.csv";
        // The title decides the direction: the import title runs the import branch, and any other
        // title exports.
        if (title == Strings.ImportCsvToRootTitle)
        {
            using var open = new OpenFileDialog { Title = title, Filter = filter };
            if (open.ShowDialog(this) != DialogResult.OK) return;
            try
            {
                // Pins are parsed before the snapshot is recorded, so a file that fails to parse
                // goes to the catch without adding an undo step.
                var pins = csvService.ImportPins(open.FileName);
                projectService.RecordSnapshot();
                // Imported pins are appended to the active sheet's list, and the ! assumes a sheet
                // is active at this point.
                projectService.ActiveSheet!.Pins.AddRange(pins);
                projectService.MarkDirty();
                floorPlanControl.SetPins(projectService.ActiveSheet.Pins);
                floorPlanControl.Refresh();
                pinListPanel.RefreshPinGrid();
                NotifyUnsaved();
                ShowResultToast(true);
            }
            catch (Exception ex) { ShowInfo(Strings.DataImportFailed + ex.Message); }
            // This return keeps an import from falling through to the export dialog.
            return;
        }
        // The export file name defaults to the project name plus .csv.
        using var save = new SaveFileDialog { Title = title, Filter = filter, FileName = projectService.Project.Name + ".csv" };
        if (save.ShowDialog(this) != DialogResult.OK) return;
        try
        {
            // Export is given the whole Project, not only the active sheet; its errors show the
            // bare message, while import errors are prefixed with DataImportFailed.
            csvService.ExportAll(projectService.Project, save.FileName);
            ShowResultToast(true);
        }
        catch (Exception ex) { ShowInfo(ex.Message); }
    }

    // The window's transient notice is the toast label (ShowResultToast).
    private void CloseInfoPopup(bool force, bool restoreParentFocus)
    {
        // Unless forced, a running toast timer is left alone; otherwise the tick handler is called
        // directly to end the toast now.
        if (!force && (_toastTimer?.Enabled ?? false)) return;
        OnToastTimerTick(this, EventArgs.Empty);
        if (restoreParentFocus) Focus();
    }

    private void RefreshLockToggleState()
    {
        // The lock state is read from the canvas first and then shown on the button, which may not
        // exist yet.
        _zoomLocked = floorPlanControl.ZoomLocked;
        if (_zoomLockButton != null) _zoomLockButton.Text = _zoomLocked ? aua.ben.aBx() : aua.ben.aBd();
    }

    // Full screen: the status bar says how to leave it (ExitFullScreen puts the ready text back).
    private void A(bool keepHint)
    {
        // Unless keepHint is set, the status label receives the full-screen hint; with keepHint
        // set or no label, nothing changes.
        if (_statusLabel != null && !keepHint) _statusLabel.Text = L("Toàn màn hình - nhấn F11 để thoát", "Full screen - press F11 to leave");
    }

    private void ApplyHandMoveVisuals(bool on)
    {
        if (floorPlanControl != null) floorPlanControl.Cursor = on ? Cursors.SizeAll : Cursors.Default;
    }

    private void DisableHandMoveSheetPhotoTool()
    {
        // This clears the hand-move flag and restores the default canvas cursor.
        _isHandMovingPinSelection = false;
        ApplyHandMoveVisuals(false);
    }

    private void OnSelectionAnimTimerTick(object? sender, EventArgs e)
    {
        // The timer stops on its first tick, so the animation ends after one interval; the cursor
        // then follows the hand-move flag and the canvas is repainted.
        _selectionAnimTimer?.Stop();
        _isAnimatingSelection = false;
        ApplyHandMoveVisuals(_isHandMovingPinSelection);
        floorPlanControl?.Invalidate();
    }

    private void AddSheet()
    {
        var name = ShowThemedInput(L("Tên bản vẽ mới:", "Name of the new sheet:"), LocalizationService.NewSheetName);
        // A null from the input box means the user cancelled, and nothing is added.
        if (name == null) return;
        // The snapshot precedes AddSheet, so the undo step holds the sheet list from before the
        // new sheet.
        projectService.RecordSnapshot();
        var sheet = projectService.AddSheet(name);
        pinListPanel.RefreshSheetCombo();
        pinListPanel.RefreshPinGrid();
        _actions.OnSheetAdded(sheet);
    }

    private void ShowKanban()
    {
        using var form = new KanbanViewForm(projectService.Project, projectService);
        bool changed = false;   // a card moved, renamed or deleted (each records an undo step): the zone list and open zone pages show it
        // OnBoardChange only sets the flag; it is attached to UndoRedoChanged while the dialog is
        // open and removed right after ShowDialog returns.
        void OnBoardChange() => changed = true;
        void ReloadChanged()
        {
            // Clearing the flag makes a later call a no-op, so a reload done before a task
            // navigation is not repeated at close unless more changes arrive.
            if (!changed) return;
            changed = false;
            RefreshZoneList();
            // Every ZoneTabControl on every tab page reloads its data, because a card change can
            // touch any zone.
            foreach (var page in tabControl.TabPages.Cast<TabPage>().SelectMany(t => t.Controls.OfType<ZoneTabControl>())) page.LoadData();
            floorPlanControl.Invalidate();
        }
        projectService.UndoRedoChanged += OnBoardChange;
        form.TaskNavigateRequested += (pin, task) =>
        {
            ReloadChanged();
            // The lists are reloaded before the jump, the pin's sheet is then found by searching
            // all sheets, and a pin in no sheet is ignored.
            var sheet = projectService.Project.Sheets.FirstOrDefault(s => s.Pins.Contains(pin));
            if (sheet != null) GoToTaskOnSheet(sheet, pin, task);
        };
        form.ExportReportRequested += OnKanbanGroupingRequested;
        form.ShowDialog(this);
        projectService.UndoRedoChanged -= OnBoardChange;
        ReloadChanged();
        // Only a project left dirty raises the unsaved notice after the board closes.
        if (projectService.IsDirty) NotifyUnsaved();
    }

    // The zone list rebuilt (its % column follows the tasks) with the window's selected zone kept: the rebuild alone selects its first row.
    private void RefreshZoneList()
    {
        // PinSelected is unhooked around the rebuild so that the rebuild's own selection does not
        // reach OnListPinSelected; the canvas's selected pin is then reselected in the list.
        pinListPanel.PinSelected -= OnListPinSelected;
        pinListPanel.RefreshPinGrid();
        pinListPanel.PinSelected += OnListPinSelected;
        pinListPanel.SelectPin(floorPlanControl.SelectedPin);
    }

    private void ShowShortcuts()
    {
        string text = L(
            "Ctrl+N  Dự án mới\nCtrl+O  Mở dự án\nCtrl+S  Lưu\nCtrl+Shift+S  Lưu thành\nCtrl+P  Báo cáo PDF\n" +
            "Ctrl+Z / Ctrl+Y  Hoàn tác / Làm lại\nCtrl+F  Tìm công việc\nCtrl+Shift+F  Lọc dữ liệu\nCtrl+G  Biểu đồ Gantt\n" +
            "Ctrl+R  Bảng tính dữ liệu\nCtrl+B  Chú thích công việc\nCtrl+E / F8  Vuông góc\nCtrl+0  Vừa khung nhìn\n" +
            "Ctrl+Shift+B  Danh sách khu vực\nCtrl+Shift+V  Dán ảnh bản vẽ\nCtrl+Tab  Thẻ tiếp theo\nCtrl+W  Đóng thẻ khu vực\n" +
            "Alt+Shift+P/R/C/A/L/W  Điểm / Chữ nhật / Tròn / Mũi tên / Đường / Đám mây\nAlt+Shift+D  Sáng / tối\n" +
            "Alt+1..9  Nút truy cập nhanh\nF11  Toàn màn hình\nEsc  Về công cụ điểm",
            "Ctrl+N  New project\nCtrl+O  Open project\nCtrl+S  Save\nCtrl+Shift+S  Save as\nCtrl+P  PDF report\n" +
            "Ctrl+Z / Ctrl+Y  Undo / Redo\nCtrl+F  Find a task\nCtrl+Shift+F  Data filter\nCtrl+G  Gantt chart\n" +
            "Ctrl+R  Data spreadsheet\nCtrl+B  Task callouts\nCtrl+E / F8  Ortho\nCtrl+0  Fit to view\n" +
            "Ctrl+Shift+B  Zone list\nCtrl+Shift+V  Paste plan image\nCtrl+Tab  Next tab\nCtrl+W  Close zone tab\n" +
            "Alt+Shift+P/R/C/A/L/W  Point / Rectangle / Circle / Arrow / Line / Cloud\nAlt+Shift+D  Light / dark\n" +
            "Alt+1..9  Quick-access buttons\nF11  Full screen\nEsc  Back to the point tool");
        ThemedMessageBox.Show(this, text, L("Phím tắt", "Keyboard shortcuts"), MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    // About: name, version and licence state, with a link that checks for updates (the dialog closure
    // AboutDialogHandler of MainForm.DialogHandlers.cs).
    private void ShowAbout()
    {
        // The dialog is built in code on each call and disposed by the using when ShowDialog
        // returns.
        using var dialog = new Form
        {
            Text = L("Giới thiệu", "About"),
            Size = new Size(460, 250),
            StartPosition = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            MaximizeBox = false, MinimizeBox = false, ShowInTaskbar = false,
            BackColor = ThemeManager.Surface, ForeColor = ThemeManager.Text,
            Font = new Font(AppFonts.Primary, 9.5f),
        };
        var title = new Label { Text = aua.ben.g(), Font = new Font(AppFonts.Primary, 16f, FontStyle.Bold), ForeColor = ThemeManager.Primary, AutoSize = true, Location = new Point(20, 16) };
        var version = new Label { Text = $"{UpdateService.CurrentVersion} ({UpdateService.BuildDate})", AutoSize = true, Location = new Point(22, 56) };
        var updateLink = new LinkLabel { Text = L("Kiểm tra cập nhật", "Check for updates"), AutoSize = true, LinkColor = ThemeManager.Primary };
        var about = new Label
        {
            Text = L("Theo dõi công trường trên mặt bằng: khu vực, công việc, ảnh, báo cáo PDF và Excel.",
                     "Site tracking on floor plans: zones, tasks, photos, PDF and Excel reports.") + "\n\n" + LicenseService.CurrentLicense.StatusText,
            Location = new Point(22, 86), Size = new Size(400, 70),
        };
        var close = new Button { Text = L("Đóng", "Close"), DialogResult = DialogResult.OK, Location = new Point(340, 166), Size = new Size(90, 30), FlatStyle = FlatStyle.Flat };
        // The handler holds the dialog, link and version label, and its methods are attached
        // before the controls are added.
        var handler = new AboutDialogHandler { Dialog = dialog, UpdateLink = updateLink, VersionLabel = version };
        dialog.HandleCreated += handler.OnHandleCreated;
        version.Layout += handler.OnVersionLabelLayout;
        updateLink.LinkClicked += handler.OnUpdateLinkClicked;
        dialog.Controls.AddRange(new Control[] { title, version, updateLink, about, close });
        // AcceptButton makes Enter close the dialog with OK.
        dialog.AcceptButton = close;
        // OnVersionLabelLayout is also called once directly, so its layout is applied before the
        // first show and not only on later Layout events.
        handler.OnVersionLabelLayout(version, EventArgs.Empty);
        dialog.ShowDialog(this);
    }

    private void CheckForUpdates(bool silent)
    {
        // A silent call does nothing at all; only a non-silent call shows the update dialog.
        if (silent) return;
        UpdateService.ShowUpdateDialog(this);
    }

    // Jobs of other builds that this one reaches through its own reports.
    private void ExportSheetKrokiCommentExcel() => PrintToPdf("xlsx");
    private void ExportSheetKrokiCommentPhoto() => PrintToPdf("pdf");
    private void UploadExcelToDrive() => PrintToPdf("xlsx");
    private void ExportVehicleDeclaration() => PrintToPdf("xlsx");

    private void AssignKeyboardShortcuts()
    {
        // Only the first nine tool buttons get a description: index 0 gets Alt+1, index 8 gets
        // Alt+9, and any later button gets null.
        for (int index = 0; index < toolButtons.Count; index++)
            toolButtons[index].AccessibleDescription = index < 9 ? "Alt+" + (index + 1) : null;
    }

    private void ResetQuickAddButtons(object? sender, EventArgs e)
    {
        // The stored list is cleared and saved before SetupQuickAccessButtons rebuilds, so the
        // rebuild starts from an empty setting.
        AppSettings.QuickAccessCommands = "";
        AppSettings.Save();
        SetupQuickAccessButtons();
    }

    // Licence dialog: start the program's own trial, or clear the stored licence.
    private void bw()
    {
        // ActivateTrial returns a flag and a message; the message is always shown, as information
        // or as a warning, and the licence dialog closes only on success.
        var (success, message) = LicenseService.ActivateTrial();
        ThemedMessageBox.Show(message, aua.ben.g(), MessageBoxButtons.OK, success ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        if (success) CloseLicenseDialog();
    }

    private void bx()
    {
        // Nothing is cleared unless the user answers Yes.
        if (ThemedMessageBox.Show(L("Xóa bản quyền đã lưu trên máy này?", "Clear the licence stored on this computer?"),
                aua.ben.g(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
        LicenseService.ClearLicense();
        CloseLicenseDialog();
    }

    private void CloseLicenseDialog()
    {
        // the licence dialog is the topmost modal form once its message box has closed (Mono lists no owned
        // forms for a dialog shown with an owner, and has no active form under a bare X server)
        var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f != this);
        // Setting DialogResult on the modal form closes it with OK, and with no match nothing
        // happens.
        if (dialog != null && dialog != this) dialog.DialogResult = DialogResult.OK;
    }
}

// The PDF export's page renderers (PrintToPdf), joined to the export closures of MainForm.PinHandlers.cs.
public partial class MainForm
{
    /// <summary>
    /// The page is rendered through a new scope that has no annotations.
    /// </summary>
    private Bitmap? CaptureViewSurface(FloorPlanControl canvas, FloorPlanSheet sheet, PlanPhoto? photo, PrintReportDialog dialog) =>
        PdfScope(dialog, null).RenderPage(sheet, photo);

    /// <summary>
    /// With no canvas, no bitmap is produced.
    /// </summary>
    private Bitmap? CaptureReportView(FloorPlanControl? canvas, FloorPlanSheet sheet, PlanPhoto? photo, PrintReportDialog dialog) =>
        canvas == null ? null : new InspectionRenderScope { Dialog = dialog, Owner = this }.RenderSheet(sheet, photo);

    /// <summary>
    /// The page overlay is drawn through a scope that carries this page's annotations.
    /// </summary>
    private void UpdateDashViewportForPdf(Graphics g, Rectangle pageBounds, Rectangle imageBounds, FloorPlanSheet sheet, PlanPhoto? photo,
        int pageNumber, List<FloorPlanPageAnnotationData> annotations, PrintReportDialog dialog) =>
        PdfScope(dialog, annotations).DrawPageOverlay(g, pageBounds, imageBounds, sheet, photo, pageNumber);

    /// <summary>
    /// Each call builds a new scope: the options copy only EditablePdfCallouts from the dialog,
    /// null annotations become an empty list, and the render scope points back at this window.
    /// </summary>
    private PdfExportScope PdfScope(PrintReportDialog dialog, List<FloorPlanPageAnnotationData>? annotations) => new()
    {
        Options = new PdfExportOptions { EditablePdfCallouts = dialog.EditablePdfCallouts },
        Annotations = annotations ?? new List<FloorPlanPageAnnotationData>(),
        RenderScope = new InspectionRenderScope { Dialog = dialog, Owner = this },
    };
}

// The window leaves the static events it joined in its constructor and closes the project's session folder.
public partial class MainForm
{
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // These static events reference this window through its handlers, so removing them
            // stops callbacks on a disposed form.
            ThemeManager.ThemeChanged -= OnThemeChanged;
            LicenseService.LicenseChanged -= OnLicenseChanged;
            // projectService is disposed together with the window, so it must not be used after
            // Dispose.
            projectService.Dispose();
        }
        base.Dispose(disposing);
    }
}
