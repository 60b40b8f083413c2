/*
 * Implements the zone tab's commands and grid event handlers: row filtering, the progress bar, CSV
 * import and export, column visibility, the note plan editor, and many small handlers that pass
 * toolbar and menu clicks on to other members of the class. The grid handlers add typed values to
 * the combo lists, normalise date input, paint striped rows and row numbers, and lock some columns
 * on tasks that have child tasks. A CSV import or a column change calls MarkDirty on the project
 * service and then reloads the grid or rebuilds its columns. Note plan edits record a project
 * snapshot taken before the dialog opened.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls
{
    public partial class ZoneTabControl : UserControl
    {
        /// <summary>
        /// Shows or hides each grid row by comparing one chosen field of its TaskItem with
        /// _filterValue. The comparison ignores case and surrounding spaces, so a filter of " done
        /// " matches a status of "Done". When no filter column is set, every row is shown. Rows
        /// whose Tag is not a TaskItem keep their current visibility.
        /// </summary>
        private void ApplyFilter()
        {
            foreach (DataGridViewRow row in _grid.Rows)
            {
                // An empty filter column clears the filter. The check runs inside the loop, so
                // each row is made visible again.
                if (string.IsNullOrEmpty(_filterColumn))
                {
                    row.Visible = true;
                    continue;
                }

                if (row.Tag is not TaskItem task)
                    continue;

                // Date columns are compared as text in the default date pattern, using the
                // effective dates worked out against all of the pin's tasks. A missing date or
                // duration, or an unknown column name, becomes FilterValueEmpty.
                string value = _filterColumn switch
                {
                    AppText.FilterColumnTask => task.Title,
                    AppText.FilterColumnWorkType => task.WorkType,
                    AppText.FilterColumnPerson => task.Assignee,
                    AppText.FilterColumnStatus => task.Status,
                    AppText.FilterColumnStartDate => task.GetEffectiveStartDate(_pin.Tasks)
                        ?.ToString(AppText.DateFormatDefaultPattern) ?? AppText.FilterValueEmpty,
                    AppText.FilterColumnDuration => task.DurationDays?.ToString()
                        ?? AppText.FilterValueEmpty,
                    AppText.FilterColumnEndDate => task.GetEffectiveEndDate(_pin.Tasks)
                        ?.ToString(AppText.DateFormatDefaultPattern) ?? AppText.FilterValueEmpty,
                    AppText.FilterColumnQuantity => task.TotalQuantity,
                    AppText.FilterColumnActualQuantity => task.ActualQuantity,
                    AppText.FilterColumnRemarks => task.Workforce,
                    AppText.FilterColumnMethod => task.Method,
                    AppText.FilterColumnMaterial => task.Material,
                    AppText.FilterColumnDesignSpec => task.DesignSpec,
                    AppText.FilterColumnSupervisor => task.Supervisor,
                    AppText.FilterColumnNotes => task.Notes,
                    _ => AppText.FilterValueEmpty
                };

                // A null _filterValue is treated as FilterValueEmpty, so the filter then matches
                // rows whose field came out as that same value.
                bool match = string.Equals(value.Trim(), _filterValue?.Trim() ?? AppText.FilterValueEmpty, StringComparison.OrdinalIgnoreCase);
                row.Visible = match;
            }
        }

        /// <summary>
        /// Shows the pin's average progress and task count, and keeps the filter button near the
        /// right edge of its parent.
        /// </summary>
        private void UpdateProgress()
        {
            int pct = _pin.AverageProgress;
            // Only the bar is clamped, because its Value must lie in 0..100. The label still shows
            // the raw number, so 130 puts the bar at 100 and the label at 130.
            _progressBar.Value = Math.Clamp(pct, 0, 100);
            _progressLabel.Text = AppText.ProgressLabelFormat(pct, _pin.Tasks.Count);
            if (_filterButton != null && _filterButton.Parent != null)
            {
                int clientW = _filterButton.Parent.ClientSize.Width;
                // The button sits 6 px in from the right but never left of x = 180. With a 400 px
                // parent and a 90 px button, x is 304. With a 250 px parent the result would be
                // 154, so it is raised to 180.
                int x = Math.Max(180, clientW - _filterButton.Width - 6);
                _filterButton.Location = new Point(x, 36);
            }
        }

        /// <summary>
        /// Asks for a CSV file, appends the tasks read from it to this pin, marks the project dirty
        /// and reloads the grid. If reading throws, nothing is appended and the error message is
        /// shown instead.
        /// </summary>
        public void ImportCsv()
        {
            using var dlg = new OpenFileDialog
            {
                Filter = AppText.FileFilterCsv,
                Title = AppText.DeliverablesImportCsvTitle,
            };
            DialogResult result = dlg.ShowDialog(this);
            // Handles pending window messages, such as repainting the area the dialog covered,
            // before the import work starts.
            Application.DoEvents();
            if (result != DialogResult.OK) return;
            try
            {
                var imported = CsvService.ImportTasks(dlg.FileName);
                // The imported tasks are added after the current ones; existing tasks are not
                // replaced or checked for duplicates.
                _pin.Tasks.AddRange(imported);
                _projectService.MarkDirty();
                LoadData();
                ThemedMessageBox.Show(
                    AppText.CsvImportCompleteFormat(imported.Count),
                    AppText.CsvImportSuccessTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show(
                    AppText.CsvImportFailedPrefix + ex.Message,
                    AppText.DialogTitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes all of this pin's tasks to a CSV file the user chooses. The suggested file name
        /// is the pin name plus a fixed suffix. The project is not marked dirty, because nothing in
        /// it changes.
        /// </summary>
        public void ExportCsv()
        {
            using var dlg = new SaveFileDialog
            {
                Filter = AppText.FileFilterCsv,
                FileName = _pin.Name + AppText.FileNameDeliverablesCsvSuffix
            };
            DialogResult result = dlg.ShowDialog(this);
            Application.DoEvents();
            if (result != DialogResult.OK) return;
            try
            {
                CsvService.ExportTasks(_pin.Tasks, dlg.FileName);
                ThemedMessageBox.Show(
                    AppText.CsvExportComplete,
                    AppText.CsvImportSuccessTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show(
                    AppText.CsvImportFailedPrefix + ex.Message,
                    AppText.DialogTitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the column visibility dialog for this pin. On OK, the chosen hidden columns become
        /// this pin's set and the project default, and can also be copied to every pin on every
        /// sheet.
        /// </summary>
        private void ManageColumns()
        {
            using var dlg = new Forms.ColumnVisibilityDialog(_pin);
            if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
            {
                _pin.HiddenColumns = dlg.ResultHiddenColumns;
                // The project default gets its own copy of the list, so later changes to this
                // pin's list do not alter it.
                _projectService.Project.DefaultHiddenColumns = new List<string>(dlg.ResultHiddenColumns);
                _projectService.MarkDirty();

                if (dlg.ApplyToAllZones)
                {
                    foreach (var sheet in _projectService.Project.Sheets)
                    {
                        foreach (var pin in sheet.Pins)
                        {
                            // Each pin gets its own new list, so no two pins share one list
                            // instance.
                            pin.HiddenColumns = new List<string>(_pin.HiddenColumns);
                        }
                    }
                }
                // The grid is rebuilt after the apply-to-all loop, so this tab's columns match the
                // saved choice.
                RebuildColumns();
            }
        }

        /// <summary>
        /// Opens the note plan editor. A snapshot of the whole project is taken before the dialog
        /// opens and is recorded only when the user confirms. Cancelling therefore adds no undo
        /// entry, even if the dialog changed things.
        /// </summary>
        public void ShowNotePlanEditor()
        {
            string snapshotBefore = _projectService.GetSnapshotJson();
            using var dlg = new Forms.NotePlanEditorForm(_pin, _projectService, _zoneImage);
            if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
            {
                _projectService.RecordExplicitSnapshot(snapshotBefore);
                ReloadNoteData();
                // Listeners are told only after the local display has been reloaded.
                _onChanged?.Invoke(_pin);
            }
        }

        /// <summary>
        /// Refreshes everything this tab shows about the pin after an outside edit: name, toggle
        /// button, avatar photo, image buttons and grid.
        /// </summary>
        public void ReloadNoteData()
        {
            // The note task is ensured before LoadData, so the reloaded grid includes it.
            _pin.EnsureNoteTask();
            if (_nameLabel != null)
                _nameLabel.Text = _pin.Name;
            _toggleButton?.Invalidate();
            _zonePhoto = _pin.GetAvatarPhoto();
            UpdateZoneImageButtonState();
            UpdateAvatarDisplay();
            LoadData();
            _avatarBox?.Invalidate();
        }

        /// <summary>
        /// On an explicit dispose, releases the processed image bitmap and clears the field, so it
        /// cannot be drawn after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _processedImage?.Dispose();
                _processedImage = null;
            }
            base.Dispose(disposing);
        }

        private static string PromptZoneName(string prompt, string title = "")
        {
            // The prompt text is passed both as the message and as the starting value of the input
            // box. The box is owned by whichever form is active at the time.
            return ThemedInputBox.Show(prompt, title, prompt, Form.ActiveForm);
        }

        private void OnAvatarVisibleChanged(object? sender, EventArgs e)
        {
            // A repaint is asked for only when the control becomes visible and no original image
            // is loaded.
            if (Visible && _originalImage == null)
            {
                _avatarBox?.Invalidate();
            }
        }

        private void OnZoneTabResize(object? sender, EventArgs e)
        {
            // The splitter is adjusted after the current resize and layout pass has finished, not
            // during it.
            BeginInvoke(new Action(EnsureSplitterPosition));
        }

        /// <summary>
        /// Puts the splitter at 32% of the container width, but only when the container is wider
        /// than 500 px. For example, a 1000 px width gives 320.
        /// </summary>
        private void EnsureSplitterPosition()
        {
            try
            {
                if (_splitContainer.Width > 500)
                {
                    _splitContainer.SplitterDistance = (int)(_splitContainer.Width * 0.32);
                }
            }
            catch { }
        }

        private void OnZoomFitClick(object? sender, EventArgs e)
        {
            FitImage(true);
        }

        private void OnUndoClick(object? sender, EventArgs e)
        {
            UndoLastNoteChange();
        }

        private void OnPrevZoneClick(object? sender, EventArgs e)
        {
            NavigateZone(-1);
        }

        private void OnZoneListButtonClick(object? sender, EventArgs e)
        {
            ShowZoneListMenu(_btnPrevZone);
        }

        private void OnNextZoneClick(object? sender, EventArgs e)
        {
            NavigateZone(1);
        }

        private void OnRemoveZoneImageMouseEnter(object? sender, EventArgs e)
        {
            // On hover, the remove-image button turns a red shade; leaving it brings back the
            // muted text color.
            _removeZoneImageButton.ForeColor = Color.FromArgb(192, 57, 43);
        }

        private void OnRemoveZoneImageMouseLeave(object? sender, EventArgs e)
        {
            _removeZoneImageButton.ForeColor = ThemeManager.TextMuted;
        }

        private void OnZoneActionsClick(object? sender, EventArgs e)
        {
            ShowZoneActions();
        }

        private void OnUploadZoneImageClick(object? sender, EventArgs e)
        {
            ShowZoneImageMenu(_uploadZoneImageButton);
        }

        private void OnEditNoteClick(object? sender, EventArgs e)
        {
            OpenNotePlanEditor();
        }

        private void OnSettingsClick(object? sender, EventArgs e)
        {
            ShowSettingsMenu(_settingsButton);
        }

        /// <summary>
        /// When a zoom gesture ends at or below 1.02, the view snaps back to exactly 1x with no
        /// anchor. For example, 1.015 becomes 1, while 1.05 stays as it is.
        /// </summary>
        private void OnZoomSettled(object? sender, EventArgs e)
        {
            if (_zoomLevel <= 1.02f)
            {
                _zoomLevel = 1f;
                _zoomAnchor = PointF.Empty;
            }
            _avatarBox.Invalidate();
        }

        private void OnAvatarBoxMouseEnter(object? sender, EventArgs e)
        {
            // Focusing the image box on hover lets it receive mouse-wheel input without a click
            // first.
            _avatarBox.Focus();
        }

        private void OnNotePlanPinsChangedClick(object? sender, EventArgs e)
        {
            _avatarBox?.Invalidate();
        }

        private void OnLeftPanePaint(object? sender, PaintEventArgs e)
        {
            using var pen = new Pen(ThemeManager.Border, 1);
            // Draws a 1 px border line down the pane's left edge.
            e.Graphics.DrawLine(pen, 0, 0, 0, _leftPane.Height);
        }

        private void OnTogglePaneClick(object? sender, EventArgs e)
        {
            ToggleZonePane();
        }

        private void OnToggleLabelClick(object? sender, EventArgs e)
        {
            ToggleZonePane();
        }

        /// <summary>
        /// Hovering over the toggle label highlights both the label and the pane background;
        /// leaving restores the muted colors.
        /// </summary>
        private void OnToggleLabelMouseEnter(object? sender, EventArgs e)
        {
            _toggleLabel.ForeColor = ThemeManager.Primary;
            _leftPane.BackColor = ThemeManager.Surface;
        }

        private void OnToggleLabelMouseLeave(object? sender, EventArgs e)
        {
            _toggleLabel.ForeColor = ThemeManager.TextMuted;
            _leftPane.BackColor = ThemeManager.SurfaceAlt;
        }

        private void OnAvatarBoxClick(object? sender, EventArgs e)
        {
            OpenNotePlanEditor();
        }

        private void OnPasteZoneImageClick(object? sender, EventArgs e)
        {
            PasteZoneImageFromClipboard();
        }

        private void OnRemoveZoneImageClick(object? sender, EventArgs e)
        {
            RemoveZoneImage();
        }

        private void OnRainbowClick(object? sender, EventArgs e)
        {
            AutoUpdateRainbow();
        }

        private void OnRainbowMenuClick(object? sender, EventArgs e)
        {
            AutoUpdateRainbow();
        }

        private void OnToolPointClick(object? sender, EventArgs e)
        {
            SetTool(PinShapeType.Point);
        }

        private void OnToolRectangleClick(object? sender, EventArgs e)
        {
            SetTool(PinShapeType.Rectangle);
        }

        private void OnToolCircleClick(object? sender, EventArgs e)
        {
            SetTool(PinShapeType.Circle);
        }

        private void OnToolArrowClick(object? sender, EventArgs e)
        {
            SetTool(PinShapeType.Arrow);
        }

        private void OnToolLineClick(object? sender, EventArgs e)
        {
            SetTool(PinShapeType.Line);
        }

        private void OnToolCloudClick(object? sender, EventArgs e)
        {
            SetTool(PinShapeType.Cloud);
        }

        /// <summary>
        /// The timer fires once: it stops itself, clears the running flag and asks for one final
        /// repaint.
        /// </summary>
        private void OnProgressAnimTimerTick(object? sender, EventArgs e)
        {
            _progressAnimTimer.Stop();
            _progressAnimRunning = false;
            _avatarBox?.Invalidate();
        }

        private void OnZoomFitMenuClick(object? sender, EventArgs e)
        {
            FitImage(true);
        }

        /// <summary>
        /// Zoom in and zoom out use fixed factors of 1.15 and 0.85.
        /// </summary>
        private void OnZoomInClick(object? sender, EventArgs e)
        {
            ZoomBy(1.15f);
        }

        private void OnZoomOutClick(object? sender, EventArgs e)
        {
            ZoomBy(0.85f);
        }

        private void OnUndoMenuClick(object? sender, EventArgs e)
        {
            UndoLastNoteChange();
        }

        private void OnEditNoteMenuClick(object? sender, EventArgs e)
        {
            OpenNotePlanEditor();
        }

        /// <summary>
        /// Removing a grid column can affect the layout of the remaining ones, so the hidden-column
        /// settings are applied again.
        /// </summary>
        private void OnGridColumnsRemoved(object? sender, DataGridViewColumnEventArgs e)
        {
            ApplyHiddenColumns();
        }

        private void OnGridRowsAdded(object? sender, DataGridViewRowsAddedEventArgs e)
        {
            // Covers every newly added row. RowIndex 5 with RowCount 3 handles rows 5, 6 and 7.
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                InvalidateRowLayout(i);
            }
        }

        private void OnGridBeginEdit(object? sender, DataGridViewCellCancelEventArgs e)
        {
            // Takes a project snapshot at the moment a cell edit begins, so the state before the
            // edit stays available.
            _hiddenColumnsSnapshot = _projectService.GetSnapshotJson();
        }

        private void OnGridCellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Row and column both at -1 is the top-left header corner. Double-clicking there
            // auto-sizes the columns instead of handling a cell.
            if (e.RowIndex < 0 && e.ColumnIndex < 0)
            {
                AutoSizeGridColumns();
                return;
            }

            HandleCellDoubleClick(sender, e);
        }

        private void OnBtnRainbowClick(object? sender, EventArgs e)
        {
            _avatarBox?.Invalidate();
        }

        /// <summary>
        /// When a work type or person combo holds typed text that is not in its list, that text is
        /// added to the editor's list, the cell's list and the column's list, so the value becomes
        /// valid. Cancel is set for every data error, whether or not anything was added.
        /// </summary>
        private void OnGridDataError(object? sender, DataGridViewDataErrorEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && _grid.EditingControl is ComboBox combo)
            {
                string colName = _grid.Columns[e.ColumnIndex].Name;
                if (colName == AppText.ColWorkType || colName == AppText.ColPerson)
                {
                    string? val = combo.Text?.Trim();
                    if (!string.IsNullOrEmpty(val))
                    {
                        if (!combo.Items.Contains(val))
                            combo.Items.Add(val);
                        if (_grid.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell crossCell
                            && !crossCell.Items.Contains(val))
                            crossCell.Items.Add(val);
                        if (_grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn colDef
                            && !colDef.Items.Contains(val))
                            colDef.Items.Add(val);
                    }
                }
            }
            e.Cancel = true;
        }

        private void OnGridRowPrePaint(object? sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Guards against paint calls for header or out-of-range rows.
            if (e.RowIndex < 0 || e.RowIndex >= _grid.Rows.Count)
                return;

            var row = _grid.Rows[e.RowIndex];
            // Even rows, counting from 0, use GridRow and odd rows use GridRowAlt, which gives the
            // striped look.
            Color bg = e.RowIndex % 2 == 0
                ? ThemeManager.GridRow
                : ThemeManager.GridRowAlt;

            // The style is written only when it differs, so painting does not keep causing style
            // changes and more repaints.
            if (row.DefaultCellStyle.BackColor != bg)
                row.DefaultCellStyle.BackColor = bg;
            if (row.DefaultCellStyle.ForeColor != ThemeManager.Text)
                row.DefaultCellStyle.ForeColor = ThemeManager.Text;
        }

        /// <summary>
        /// Draws a 1-based row number right-aligned in the row header, 4 px in from its edge. Row
        /// index 0 shows "1". The number is white on a selected row and muted otherwise.
        /// </summary>
        private void OnGridRowPostPaint(object? sender, DataGridViewRowPostPaintEventArgs e)
        {
            var numberBounds = new Rectangle(
                e.RowBounds.Location.X,
                e.RowBounds.Location.Y,
                _grid.RowHeadersWidth - 4,
                e.RowBounds.Height);

            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            var fg = selected ? Color.White : ThemeManager.TextMuted;

            TextRenderer.DrawText(
                e.Graphics,
                (e.RowIndex + 1).ToString(),
                _grid.Font,
                numberBounds,
                fg,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// A single point through which callers ask for a grid refresh.
        /// </summary>
        private void RequestGridRefresh()
        {
            RefreshGrid();
        }

        /// <summary>
        /// A single point through which callers ask for a layout update.
        /// </summary>
        private void RequestLayoutUpdate()
        {
            UpdateLayoutMetrics();
        }

        /// <summary>
        /// Normalises typed values before the grid stores them. Combo text is trimmed and added to
        /// the column and cell lists, and an empty combo value becomes null. An empty date becomes
        /// DeliverablesEmptyValue, and a parsed date is replaced by its formatted text.
        /// </summary>
        private void OnGridCellParsing(object? sender, DataGridViewCellParsingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            string col = _grid.Columns[e.ColumnIndex].Name;

            if (col == AppText.ColWorkType || col == AppText.ColPerson)
            {
                string? text = e.Value?.ToString()?.Trim();
                if (!string.IsNullOrEmpty(text))
                {
                    // Adding the text to both the column list and the cell list lets the combo
                    // cell accept a value that was not listed before.
                    if (_grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn col3)
                    {
                        if (!col3.Items.Contains(text))
                            col3.Items.Add(text);
                    }
                    if (_grid.Rows[e.RowIndex].Cells[e.ColumnIndex] is DataGridViewComboBoxCell cell)
                    {
                        if (!cell.Items.Contains(text))
                            cell.Items.Add(text);
                    }
                    e.Value = text;
                    e.ParsingApplied = true;
                }
                else
                {
                    e.Value = null;
                    e.ParsingApplied = true;
                }
            }
            else if (col == AppText.ColStartDate || col == AppText.ColEndDate)
            {
                string? text = e.Value?.ToString()?.Trim();
                if (string.IsNullOrEmpty(text))
                {
                    e.Value = AppText.DeliverablesEmptyValue;
                    e.ParsingApplied = true;
                }
                else
                {
                    string formatted;
                    // If the date cannot be parsed, ParsingApplied stays false and the grid uses
                    // its own parsing on the original value.
                    if (SmartDateParser.TryParse(text, out _, out formatted))
                    {
                        e.Value = formatted;
                        e.ParsingApplied = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stops editing of status, dates, duration, quantities and remarks on any task that is the
        /// parent of another task in this pin. Other columns, and tasks without children, can still
        /// be edited.
        /// </summary>
        private void OnEditCell(object? sender, DataGridViewCellCancelEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;

            var row = _grid.Rows[e.RowIndex];
            if (!(row.Tag is TaskItem task)) return;

            // The task is matched by reference, not by value, so only the exact instance held in
            // this pin's list counts. A row whose task is not in the list is left editable.
            var zoneTask = _pin.Tasks.FirstOrDefault(t => ReferenceEquals(t, task));
            if (zoneTask == null) return;

            string column = _grid.Columns[e.ColumnIndex].Name;
            bool locked = column == AppText.ColStatus
                || column == AppText.ColEndDate
                || column == AppText.ColDuration
                || column == AppText.ColTotalQty
                || column == AppText.ColStartDate
                || column == AppText.ColRemarks
                || column == AppText.ColActualQty;
            // A task counts as a parent when any task in this pin has a ParentTaskId equal to its
            // Id.
            if (locked && _pin.Tasks.Any(t => t.ParentTaskId == zoneTask.Id))
            {
                e.Cancel = true;
            }
        }
    }
}
