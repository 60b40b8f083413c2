/*
 * Gives the main form its short status messages, timeline simulation controls, report export flow,
 * window title, menu enabled states, unsaved-change prompts and the right-aligned quick-access
 * buttons on the menu strip. Export runs in a loop around PrintReportDialog. Excel goes straight
 * to the Excel service, while PDF export captures the live floor plan through callbacks, so the
 * sheet, maximized photo, zoom and pan are saved first and put back in a finally block.
 * UpdateTitle ends by calling UpdateMenuStates, which enables the project-dependent menus
 * according to HasMeaningfulProject. SetupQuickAccessButtons rebuilds its dropdown and buttons
 * from the comma-separated AppSettings.QuickAccessCommands and calls itself again after every
 * toggle.
 */
using ClosedXML.Excel;
using Microsoft.Win32;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;
using System.Diagnostics;

namespace Zalroren.Forms;

public partial class MainForm : Form
{
    /// <summary>
    /// Puts a localized Done or Failed text in the status label and in a floating label near the
    /// bottom-right corner, then arms a shared three-second timer that removes the label; a second
    /// call replaces the earlier toast and restarts the countdown.
    /// </summary>
    private void ShowResultToast(bool success)
    {
        // Does nothing once the form has no window handle or is disposed, because adding controls
        // and starting a timer would then act on a dead form.
        if (!IsHandleCreated || IsDisposed) return;
        string text = success
            ? Services.LocalizationService.T("完了しました", "Done")
            : Services.LocalizationService.T("失敗しました", "Failed");
        if (_statusLabel != null)
            _statusLabel.Text = text;
        // Any earlier toast is found by its control name and removed first, so only one label with
        // that name sits directly on the form.
        var oldLabels = Controls.Find("_toastLabel", false);
        foreach (var c in oldLabels)
            Controls.Remove(c);

        // The background alpha of 190 makes the dark box partly see-through, and AutoSize lets
        // PreferredWidth and PreferredHeight give its size for the placement below.
        var lbl = new Label
        {
            Name = "_toastLabel",
            Text = text,
            AutoSize = true,
            Font = new Font(AppTheme.UiFontFamily, 10f),
            ForeColor = Color.White,
            BackColor = Color.FromArgb(190, 20, 20, 25),
            Padding = new Padding(12, 8, 12, 8),
            Cursor = Cursors.Default,
        };
        Controls.Add(lbl);
        // BringToFront lifts the label above the docked controls already on the form.
        lbl.BringToFront();
        // The status strip height counts only while the strip is shown, so the toast sits just
        // above it. Example: a 1000x700 client area, a 22-pixel strip and a 120x36 label give X =
        // 1000-120-24 = 856 and Y = 700-22-36-16 = 626. Math.Max keeps both at least 10 on a tiny
        // window.
        int statusH = _statusStrip != null && _statusStrip.Visible ? _statusStrip.Height : 0;
        lbl.Location = new Point(Math.Max(10, ClientSize.Width - lbl.PreferredWidth - 24), Math.Max(10, ClientSize.Height - statusH - lbl.PreferredHeight - 16));

        // The timer is created once and then reused, and stopping it first restarts the full
        // three-second wait for the new toast.
        _toastTimer?.Stop();
        if (_toastTimer == null)
            _toastTimer = new System.Windows.Forms.Timer();
        _toastTimer.Interval = 3000;
        // Removing the handler before adding it keeps a single subscription, however many toasts
        // are shown.
        _toastTimer.Tick -= OnToastTimerTick;
        _toastTimer.Tick += OnToastTimerTick;
        _toastTimer.Start();
    }

    /// <summary>
    /// Stops the timer first so it fires once per toast, then removes every control named
    /// _toastLabel.
    /// </summary>
    private void OnToastTimerTick(object? sender, EventArgs e)
    {
        _toastTimer?.Stop();
        if (!IsHandleCreated || IsDisposed) return;
        var labels = Controls.Find("_toastLabel", false);
        foreach (var c in labels)
            Controls.Remove(c);
    }

    /// <summary>
    /// Only stops the autosave timer and clears the in-progress flag.
    /// </summary>
    private void OnAutosaveTimerTick(object? sender, EventArgs e)
    {
        _autosaveTimer?.Stop();
        _autosaveInProgress = false;
    }

    /// <summary>
    /// On the page list tab the toggle goes to the pin list. On any other tab it toggles the zone
    /// pane of the first ZoneTabControl directly inside the tab, and does nothing if the tab holds
    /// none.
    /// </summary>
    private void TogglePageList()
    {
        if (_mainTabControl?.SelectedTab == null) return;
        if (_mainTabControl.SelectedTab == _pageListTab)
        {
            TogglePinList();
            return;
        }
        foreach (Control c in _mainTabControl.SelectedTab.Controls)
        {
            if (c is ZoneTabControl ztc)
            {
                ztc.ToggleZonePane();
                break;
            }
        }
    }

    /// <summary>
    /// Shows or hides the simulation panel by flipping its current visibility, and keeps the menu
    /// check mark in step.
    /// </summary>
    private void ToggleSimulation()
    {
        bool show = !_simPanel.Visible;
        if (_simulationMenu != null) _simulationMenu.Checked = show;
        if (show)
        {
            // The range is the earliest start and latest end over the pins of the active sheet.
            // The two bounds are tracked separately, so a pin with only an end date still widens
            // max.
            DateTime? min = null, max = null;
            var sheet = _projectService.ActiveSheet;
            if (sheet != null)
            {
                foreach (var pin in sheet.Pins)
                {
                    var ps = pin.GetMinStartDate();
                    var pe = pin.GetMaxEndDate();
                    if (ps.HasValue && (!min.HasValue || ps.Value < min.Value)) min = ps.Value;
                    if (pe.HasValue && (!max.HasValue || pe.Value > max.Value)) max = pe.Value;
                }
            }
            // All sheets are scanned only when the active sheet gave neither bound. If it gave
            // just one, the other falls back to the default below.
            if (!min.HasValue && !max.HasValue)
            {
                if (_projectService.Project?.Sheets != null)
                {
                    foreach (var s in _projectService.Project.Sheets)
                    {
                        foreach (var pin in s.Pins)
                        {
                            var ps = pin.GetMinStartDate();
                            var pe = pin.GetMaxEndDate();
                            if (ps.HasValue && (!min.HasValue || ps.Value < min.Value)) min = ps.Value;
                            if (pe.HasValue && (!max.HasValue || pe.Value > max.Value)) max = pe.Value;
                        }
                    }
                }
            }
            // The fallback range runs from a week before today to thirty days after. If the range
            // is reversed, for example min 10 March and max 1 March, the end becomes 24 March,
            // fourteen days after the start.
            _simStart = min ?? DateTime.Today.AddDays(-7);
            _simEnd = max ?? DateTime.Today.AddDays(30);
            if (_simEnd < _simStart) _simEnd = _simStart.AddDays(14);

            // The track bar counts whole days from the start, truncated, with at least one step.
            // Example: 1 March 00:00 to 15 March 12:00 is 14.5 days, so Maximum is 14, and equal
            // dates still give 1.
            var days = Math.Max(1, (int)(_simEnd - _simStart).TotalDays);
            _simTrackBar.Minimum = 0;
            _simTrackBar.Maximum = days;
            _simTrackBar.Value = 0;
            _simDateStrip.Text = $"{_simStart:MM/dd} - {_simEnd:MM/dd}";
            // Setting SimulationDate shows the floor plan at the first day of the range, and
            // Refresh repaints it at once.
            _floorPlanControl.SimulationDate = _simStart;
            _simCurrentDateLabel.Text = $"{_simStart:yyyy/MM/dd}";
            _simPanel.Visible = true;
            _floorPlanControl.Refresh();
        }
        else
        {
            // Hiding also stops playback and resets the button label, and a null SimulationDate
            // returns the floor plan to its normal view.
            _simPlaying = false;
            _simTimer.Stop();
            _simPlayButton.Text = L("▶ Phát", "▶ Play");
            _floorPlanControl.SimulationDate = null;
            _simPanel.Visible = false;
            _floorPlanControl.Refresh();
        }
    }

    private void ToggleSimPlay()
    {
        if (_simPlaying)
        {
            _simPlaying = false;
            _simTimer.Stop();
            _simPlayButton.Text = L("▶ Phát", "▶ Play");
        }
        else
        {
            // When the slider already sits on the last day, playing starts over from day 0 instead
            // of ending at once.
            if (_simTrackBar.Value >= _simTrackBar.Maximum) _simTrackBar.Value = 0;
            _simPlaying = true;
            _simPlayButton.Text = L("‖ Dừng", "‖ Pause");
            _simTimer.Start();
        }
    }

    /// <summary>
    /// Shows the report dialog again until the user cancels it, an export succeeds, or a PDF export
    /// is cancelled from the progress window. An exception shows a message and loops back to the
    /// dialog with the last chosen format preselected.
    /// </summary>
    private void PrintToPdf(string defaultFormat = "xlsx")
    {
        // Nothing is shown when EnsureExportLicense returns false.
        if (!EnsureExportLicense()) return;
        
        string currentFormat = defaultFormat;
        while (true)
        {
                using var dialog = new PrintReportDialog(_projectService.Project!, _projectService, currentFormat);
                if (dialog.ShowDialog(this) != DialogResult.OK) break;

                // Keeping the chosen format means the dialog reopens on the same format after a
                // failure.
                currentFormat = dialog.ExportFormat;
                try
                {
                    // Excel export writes the file and returns; it needs none of the view capture
                    // below, so the live view is left as it is.
                    if (dialog.ExportFormat == "xlsx")
                    {
                        var options = new ExcelExportOptions
                        {
                            ExportAllSheets = dialog.ExportAllSheets,
                            TargetSheet     = dialog.SelectedSheet,
                            SelectedSheets  = dialog.SelectedSheets,
                            IncludeGeneralReport = dialog.IncludeGeneralReport,
                            IncludeGantt    = dialog.IncludeGantt,
                            GroupByWorkType = dialog.GroupByWorkType,
                            GroupByAssignee = dialog.GroupByAssignee,
                            MeetingMinutesOptions = dialog.MeetingOptions,
                            PunchListReportOptions = dialog.PunchListOptions,
                        };
                        _excelService.ExportToExcel(_projectService.Project!, dialog.OutputFilePath, options);
                        var answer = ThemedMessageBox.Show(
                            Services.LocalizationService.IsEnglish
                                ? "Excel exported.\n" + dialog.OutputFilePath + "\n\nOpen now?"
                                : "Đã xuất Excel.\n" + dialog.OutputFilePath + "\n\nMở ngay?",
                            "Zalroren", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                        if (answer == DialogResult.Yes)
                        {
                            // The shell opens the file with the program registered for its type. A
                            // failed launch is ignored because the file is already written.
                            try { Process.Start(new ProcessStartInfo(dialog.OutputFilePath) { UseShellExecute = true }); }
                            catch { }
                        }
                        return;
                    }

                    // Any format other than xlsx takes the PDF path, which carries more options
                    // than the Excel one.
                    var pdfOptions = new PdfExportOptions
                    {
                        ExportAllSheets = dialog.ExportAllSheets,
                        TargetSheet     = dialog.SelectedSheet,
                        SelectedSheets  = dialog.SelectedSheets,
                        IncludeGeneralReport = dialog.IncludeGeneralReport,
                        IncludeGantt    = dialog.IncludeGantt,
                        GroupByWorkType = dialog.GroupByWorkType,
                        GroupByAssignee = dialog.GroupByAssignee,
                        IncludePunchList = dialog.PunchListMode,
                        IncludeTasks    = dialog.IncludeTasks,
                        KanbanFormat     = dialog.KanbanFormat,
                        MeetingMinutesOptions = dialog.MeetingOptions,
                        PunchListReportOptions = dialog.PunchListOptions,
                        InternalInspectionOptions = dialog.InspectionOptions,
                        ExportAvatarOnly = dialog.ExportAvatarOnly,
                        EditablePdfCallouts = dialog.EditablePdfCallouts,
                    };

                    // 現在のシート・アクティブ写真・ズーム/パンを覚えておく(出力後に戻す)
                    var originalSheet = _projectService.ActiveSheet;
                    // The PDF callbacks switch sheets and photos on the live floor plan to take
                    // captures, so this state must be put back afterwards.
                    var originalPhoto = _maximizedPhoto;
                    var origZoom = _floorPlanControl.Zoom;
                    var origPan  = _floorPlanControl.Pan;

                    // _pdfExporting stays true for the whole capture and is cleared in the finally
                    // block below, even when the export throws.
                    StopPhotoSlide();
                    _pdfExporting = true;

                    // 進捗ポップアップ
                    var progress = new PdfExportProgressForm();
                    try
                    {
                        // Centres the progress window on the main form by hand. Math.Max keeps it
                        // from starting left of or above the form when it is larger than the form.
                        progress.StartPosition = FormStartPosition.Manual;
                        progress.Location = new System.Drawing.Point(
                            Location.X + Math.Max(0, (Width - progress.Width) / 2),
                            Location.Y + Math.Max(0, (Height - progress.Height) / 2));
                        progress.Show(this);
                        // DoEvents lets the progress window paint before the export occupies the
                        // UI thread.
                        Application.DoEvents();

                        var exporter = new PdfPrintService();
                        // The exporter reports pages through the progress window and polls its
                        // IsCancelled flag so it can stop early.
                        exporter.PageProgressChanged += progress.SetProgress;
                        exporter.IsCancellationRequested = () => progress.IsCancelled;

                        bool success = false, cancelled = false;
                        // The task-position callback fills annotationPages while pages are drawn,
                        // and the list is only read after the PDF is saved.
                        var annotationPages = new List<FloorPlanPageAnnotationData>();
                        try
                        {
                            // sheetToReportImage passes the floor plan control only when a photo
                            // is given, and null for captures of a sheet alone.
                            success = exporter.ExportToPdf(_projectService.Project!, dialog.OutputFilePath, pdfOptions, this,
                                sheetToImage: (sheet, photo) => CaptureViewSurface(_floorPlanControl, sheet, photo, dialog),
                                projectService: _projectService,
                                sheetToReportImage: (sheet, photo) => CaptureReportView(photo != null ? _floorPlanControl : null, sheet, photo, dialog),
                                updateTaskPositions: (g, fpA, photoA, sheet, photo, pgNum) => UpdateDashViewportForPdf(g, fpA, photoA, sheet, photo, pgNum, annotationPages, dialog));

                            // Editable callouts are injected into the finished file as a second
                            // step. This happens only when the export succeeded, was not
                            // cancelled, collected at least one annotation page and the file
                            // exists.
                            if (success && !progress.IsCancelled)
                            {
                                // 編集可能コールアウト: 保存済み PDF に注釈を注入する
                                if (pdfOptions.EditablePdfCallouts && annotationPages.Count > 0
                                    && File.Exists(dialog.OutputFilePath))
                                {
                                    progress.SetStatus(Services.LocalizationService.IsEnglish ? "Enabling editable callouts…" : "Đang chuyển chú thích sang dạng sửa được…");
                                    PdfAnnotationService.InjectAnnotations(dialog.OutputFilePath, annotationPages, true, true);
                                }
                                progress.SetCompleted();
                                // The short pause keeps the completed state visible before the
                                // window closes.
                                System.Threading.Thread.Sleep(300);
                            }
                        }
                        finally
                        {
                            // The cancel flag is read before the progress window closes, and the
                            // view is restored on every exit from the export, including
                            // exceptions.
                            cancelled = progress.IsCancelled;
                            progress.Close();

                            // 出力前の状態に戻す
                            if (originalSheet != null)
                            {
                                // The active index is set before SelectSheet so that both agree on
                                // the restored sheet.
                                _projectService.Project!.ActiveSheetIndex = _projectService.Project.Sheets.IndexOf(originalSheet);
                                SelectSheet(originalSheet);
                            }
                            // A maximized photo is reopened. Otherwise the saved zoom and pan are
                            // reapplied only when the zoom is above 0.05, so a zero or near-zero
                            // zoom is not restored.
                            if (originalPhoto != null)
                                ShowPhotoView(originalPhoto, true);
                            else if (origZoom > 0.05f)
                                _floorPlanControl.SetZoomAndPan(origZoom, origPan.X, origPan.Y);

                            _pdfExporting = false;
                            _floorPlanControl.Invalidate();
                        }

                        // Cancelling in the progress window leaves the loop without showing the
                        // dialog again.
                        if (cancelled)
                            break;

                        // When success is false without a cancel, the loop reopens the dialog
                        // without any message.
                        if (success)
                        {
                            if (ThemedMessageBox.Show(this,
                                Services.LocalizationService.IsEnglish
                                    ? "PDF exported.\n" + dialog.OutputFilePath + "\n\nOpen now?"
                                    : "Đã xuất PDF.\n" + dialog.OutputFilePath + "\n\nMở ngay?",
                                "Zalroren", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                            {
                                try { Process.Start(new ProcessStartInfo(dialog.OutputFilePath) { UseShellExecute = true }); }
                                catch { /* 失敗してもメインアプリ停止しない */ }
                            }
                            break;
                        }
                    }
                    finally { progress.Dispose(); }

                    // 成功時はループを抜け済み。エラー表示後にダイアログを再表示
                }
                catch (Exception ex)
                {
                    // Errors from either export path end up here, and the loop then reopens the
                    // dialog.
                    ShowInfo(L("Xuất báo cáo thất bại: ", "The export failed: ") + ex.Message);
                }
        }
    }

    /// <summary>
    /// Builds the caption from the project name, the file name or a New Project placeholder, an
    /// unsaved marker while IsDirty is true and a dev-mode tag, then refreshes the menu enabled
    /// states.
    /// </summary>
    private void UpdateTitle()
    {
        string fileName = string.IsNullOrEmpty(_projectService.CurrentFilePath)
            ? Services.LocalizationService.T("新規プロジェクト", "New Project")
            : Path.GetFileName(_projectService.CurrentFilePath);
        string dirty = _projectService.IsDirty ? L(" ● chưa lưu", " ● unsaved") : "";
        string projName = _projectService.Project.Name == aua.ben.OC() && Services.LocalizationService.IsEnglish ? aua.ben.Oc() : _projectService.Project.Name;
        string ecoTag = Services.LicenseService.IsDevMode ? " [🌿 Eco-Edition / Dev Mode]" : "";
        Text = $"Zalroren — {projName} (Win) — {fileName}{dirty}{ecoTag}";
        UpdateMenuStates();
    }

    /// <summary>
    /// Treats the project as worth saving or reporting once any of these holds, checked in order:
    /// it has a file path, a background image is loaded, it has more than one sheet, or the active
    /// (else first) sheet has an image path, plan markup on a photo, or at least one pin. A new
    /// unsaved project with one empty sheet returns false.
    /// </summary>
    private bool HasMeaningfulProject()
    {
        if (!string.IsNullOrEmpty(_projectService.CurrentFilePath)) return true;
        if (_backgroundImage != null) return true;
        if (_projectService.Project != null)
        {
            if (_projectService.Project.Sheets.Count > 1) return true;
            var sheet = _projectService.ActiveSheet ?? _projectService.Project.Sheets.FirstOrDefault();
            if (sheet != null)
            {
                if (!string.IsNullOrEmpty(sheet.ImagePath)) return true;
                // A photo counts when any pin on the sheet has existing plan markup for that
                // photo's Id.
                if (sheet.Photos != null && sheet.Photos.Any(p => sheet.Pins.Any(pin => pin.GetExistingPlanMarkup(p.Id) != null))) return true;
                if (sheet.Pins != null && sheet.Pins.Count > 0) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Enables or disables the project-dependent menus together from one check, skipping any menu
    /// field that is null.
    /// </summary>
    private void UpdateMenuStates()
    {
        bool enable = HasMeaningfulProject();

        if (_saveMenu != null) _saveMenu.Enabled = enable;
        if (_reportMenu != null) _reportMenu.Enabled = enable;
        if (_pinListMenu != null) _pinListMenu.Enabled = enable;
        if (_importCsvMenu != null) _importCsvMenu.Enabled = enable;
        if (_exportCsvMenu != null) _exportCsvMenu.Enabled = enable;
        if (_exportListMenu != null) _exportListMenu.Enabled = enable;
        if (_saveAsMenu != null) _saveAsMenu.Enabled = enable;
    }

    /// <summary>
    /// Returns true at once when nothing is unsaved. Otherwise only a Yes answer lets the caller
    /// continue, so No keeps the work.
    /// </summary>
    private bool ConfirmDiscard()
    {
        if (!_projectService.IsDirty) return true;
        return ThemedMessageBox.Show(this,
            Services.LocalizationService.T("未保存の変更があります。破棄して続行しますか？", "There are unsaved changes. Discard and continue?"),
            Services.LocalizationService.T("未保存の変更", "Unsaved Changes"),
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Warning) == DialogResult.Yes;
    }

    /// <summary>
    /// With unsaved changes, Cancel keeps the form open, Yes calls SaveProject before closing and
    /// No closes without saving.
    /// </summary>
    private void OnFormClosing(object? s, FormClosingEventArgs e)
    {
        if (!_projectService.IsDirty) return;
        var r = ThemedMessageBox.Show(this,
            Services.LocalizationService.T("終了する前に保存しますか？", "Save before closing?"), "Zalroren",
            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        if (r == DialogResult.Cancel) { e.Cancel = true; return; }
        if (r == DialogResult.Yes) SaveProject();
    }

    /// <summary>
    /// While _gMenuOpen is set, paints yellow badges over menu items: F, S, P and B over four
    /// menus, a gear over user settings, and digits 1 to 9 over the first nine quick-access
    /// buttons, where digit n marks index n-1.
    /// </summary>
    private void PhotoView_DrawDashOverlay(Graphics g)
    {
        if (!_gMenuOpen || _menuStrip == null) return;

        using var mapleBrush = new SolidBrush(Color.FromArgb(255, 235, 59));
        using var brownPen = new Pen(Color.FromArgb(120, 95, 0), 1f);
        using var blackBrush = new SolidBrush(Color.Black);
        using var largeFont = new Font(AppTheme.UiFontFamily, 8f, FontStyle.Bold);
        var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

        void DrawMenu(ToolStripItem? item, string text)
        {
            // Missing or hidden items get no badge, and each badge fills the item's Bounds.
            if (item == null || !item.Visible) return;
            var bounds = item.Bounds;
            g.FillRectangle(mapleBrush, bounds);
            g.DrawRectangle(brownPen, bounds);
            g.DrawString(text, largeFont, blackBrush, bounds, sf);
        }

        DrawMenu(_fileMenu, "F");
        DrawMenu(_saveMenu, "S");
        DrawMenu(_reportMenu, "P");
        DrawMenu(_pinListMenu, "B");
        DrawMenu(_userSettingsMenu, "⚙");

        for (int i = 0; i < _quickAccessButtons.Count && i < 9; i++)
        {
            DrawMenu(_quickAccessButtons[i], (i + 1).ToString());
        }
    }

    /// <summary>
    /// Runs a quick-access button by zero-based index. An Action stored in Tag is called directly;
    /// otherwise the button's click is raised. Returns false for an index out of range or a
    /// disabled button.
    /// </summary>
    private bool InvokeQuickAccessButton(int index)
    {
        if (index >= 0 && index < _quickAccessButtons.Count)
        {
            var button = _quickAccessButtons[index];
            if (button.Enabled && button.Tag is Action action)
            {
                action.Invoke();
                return true;
            }
            if (button.Enabled)
            {
                button.PerformClick();
                return true;
            }
        }
        return false;
    }

 // Quick Access menu customization (9 slots) implementation
    private void SetupQuickAccessButtons()
    {
        // Old buttons and the old dropdown are removed and disposed first, so calling this again
        // does not stack duplicates on the strip.
        if (_menuStrip == null) return;
        
        // Remove existing buttons
        foreach (var btn in _quickAccessButtons)
        {
            _menuStrip.Items.Remove(btn);
            btn.Dispose();
        }
        _quickAccessButtons.Clear();

        if (_quickAccessMenu != null)
        {
            _menuStrip.Items.Remove(_quickAccessMenu);
            _quickAccessMenu.Dispose();
            _quickAccessMenu = null;
        }

        // Load settings
        string cmdSetting = AppSettings.QuickAccessCommands;
        // The setting is a comma-separated list with blank entries and surrounding spaces dropped.
        // An empty result falls back to the dialog's default commands.
        string[] commands = cmdSetting.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        if (commands.Length == 0)
        {
            commands = QuickAccessCustomizeDialog.DefaultCommands;
        }

        _quickAccessMenu = new ToolStripDropDownButton(L("Truy cập nhanh ▾", "Quick access ▾"))
        {
            Alignment = ToolStripItemAlignment.Right,
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            Font = new Font(AppTheme.UiFontFamily, 8.5f),
            ForeColor = Services.ThemeManager.TextMuted,
            ShowDropDownArrow = false,
            ToolTipText = Services.LocalizationService.IsEnglish ? "Customize menu bar shortcuts" : "Chọn các nút truy cập nhanh trên thanh menu (tối đa 9)"
        };

        // Each entry pairs a command tag with a Vietnamese and an English label; the tuple field
        // named ja holds the Vietnamese one.
        var availableItems = new[]
        {
            (aua.ben.aeD(), "Lưu", "Save"),
            (aua.ben.aed(), "Hoàn tác", "Undo"),
            (aua.ben.aeE(), "Làm lại", "Redo"),
            (aua.ben.aep(), "Dự án mới", "New project"),
            (aua.ben.aeo(), "Mở dự án", "Open project"),
            (aua.ben.aeR(), "Báo cáo PDF", "PDF report"),
            (aua.ben.aeF(), "Xuất Excel", "Export Excel"),
            (aua.ben.aee(), "Danh sách khu vực", "Zone list"),
            (aua.ben.aeS(), "Cài đặt", "Settings")
        };

        // Tags are matched without regard to case, so a setting stored in different case still
        // checks its item.
        var commandSet = new HashSet<string>(commands, StringComparer.OrdinalIgnoreCase);

        foreach (var (tag, ja, en) in availableItems)
        {
            var item = new ToolStripMenuItem(
                Services.LocalizationService.IsEnglish ? en : ja)
            {
                Checked = commandSet.Contains(tag)
            };

            // Clicking toggles the tag: every case variant of an existing tag is removed, and a
            // new tag is appended at the end unless nine are already present. The new list is
            // saved and the whole menu is rebuilt, which also refreshes the check marks.
            item.Click += (s, e) =>
            {
                // Joining and splitting again builds a separate list, so the commands array itself
                // is left unchanged.
                var current = string.Join(",", commands);
                var list = current.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

                if (list.Contains(tag, StringComparer.OrdinalIgnoreCase))
                {
                    list.RemoveAll(x => x.Equals(tag, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    // The cap of nine matches the nine digit badges the overlay draws. At the
                    // limit the message is shown and the settings stay as they were.
                    if (list.Count >= 9)
                    {
                        ThemedMessageBox.Show(
                            Services.LocalizationService.T("最大9つまで指定できます。", "Maximum 9 items allowed."),
                            "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    list.Add(tag);
                }

                AppSettings.QuickAccessCommands = string.Join(",", list);
                AppSettings.Save();
                SetupQuickAccessButtons();
            };

            _quickAccessMenu.DropDownItems.Add(item);
        }

        _quickAccessMenu.DropDownItems.Add(new ToolStripSeparator());
        _quickAccessMenu.DropDownItems.Add(new ToolStripMenuItem(L("Tùy chỉnh...", "Customize..."), null, OnCustomizeQuickAccess));
        var resetItem = new ToolStripMenuItem(
            Services.LocalizationService.IsEnglish ? "Reset to the default buttons" : "Về các nút mặc định",
            null, ResetQuickAddButtons);
        _quickAccessMenu.DropDownItems.Add(resetItem);

        // Right-aligned items are laid out from the right edge in the order they are added, so the
        // dropdown, added first, sits rightmost.
        _menuStrip.Items.Add(_quickAccessMenu);

        // Recreate enabled buttons
        var activeButtons = new List<ToolStripButton>();
        // Tags for which CreateQuickAccessButton returns null are skipped, and _quickAccessButtons
        // keeps setting order, so index 0 is the first usable tag.
        for (int i = 0; i < commands.Length; i++)
        {
            string tag = commands[i];
            var btn = CreateQuickAccessButton(tag, i);
            if (btn != null)
            {
                activeButtons.Add(btn);
                _quickAccessButtons.Add(btn);
            }
        }

        // Add actual target buttons
        for (int i = activeButtons.Count - 1; i >= 0; i--)
        {
            // Adding in reverse puts the first command leftmost in the group. With tags A, B and C
            // the strip reads A B C followed by the dropdown.
            activeButtons[i].Alignment = ToolStripItemAlignment.Right;
            _menuStrip.Items.Add(activeButtons[i]);
        }

        // Shortcuts are assigned after the button list is rebuilt, and Invalidate repaints the
        // strip with the new items.
        AssignKeyboardShortcuts();
        _menuStrip.Invalidate();
    }
}
