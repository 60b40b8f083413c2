/*
 * Commits a double-clicked cell's text into the TaskItem held in that grid row's Tag, then derives
 * related values: progress from status, start, end and duration from one another, and blank
 * material, method and spec fields from the project's docs register. Every edit then goes through
 * one shared tail that recalculates parent progress, records at most one undo entry from the
 * pending pre-edit snapshot, marks the project dirty and repaints the row styles, header counts
 * and Gantt canvas. Modal dialogs edit long note and review text and show the task's images, then
 * write the result back to both the task and its row. Row heights are clamped between a
 * single-line floor and roughly three lines of text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Zalroren.Models;
using Zalroren.Services;
using Zalroren.Forms;
using static Zalroren.Strings;

namespace Zalroren.Controls;

/// <summary>
/// Custom user control for editing a Zone's tasks using a flat DataGridView and a timeline Gantt chart.
/// </summary>
public partial class ZoneTabControl : UserControl
{
    /// <summary>
    /// Each branch reads the edited cell back by column name, so renaming a localized column name
    /// without updating its branch stops that column from reaching the model.
    /// </summary>
    private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
        // A negative row index is the column header, and rows whose Tag is not a TaskItem have no
        // model to update, so both return before any dirty marking or repaint.
        if (e.RowIndex < 0) return;
        var row = _grid.Rows[e.RowIndex];
        if (row.Tag is not TaskItem task) return;

        // The column is found by its Name matched against the Loc column names, so at most one
        // branch runs per edit before the shared tail below.
        var col = _grid.Columns[e.ColumnIndex].Name;
        if (col == Loc.Col_Title)
        {
            task.Title = row.Cells[Loc.Col_Title].Value?.ToString() ?? Loc.Dlg_NewTask;
            // Predecessor choices are rebuilt right after a title change, before the shared tail
            // refreshes styles and the chart.
            RefreshPredecessorChoices();
        }
        else if (col == Loc.Col_WorkType)
        {
            string? wt = row.Cells[Loc.Col_WorkType].Value?.ToString() ?? Loc.Dlg_NewTask;
            task.WorkType = wt;
            if (!string.IsNullOrEmpty(wt))
            {
                // The new value is added to the combo column's Items so that the cell's value
                // stays among the column's listed choices.
                var cbCol = _grid.Columns[Loc.Col_WorkType] as DataGridViewComboBoxColumn;
                if (cbCol != null && !cbCol.Items.Contains(wt)) cbCol.Items.Add(wt);

                if (_projectService.Project.DocsRegister != null && _projectService.Project.DocsRegister.Count > 0)
                {
                    // The register is searched with both sides trimmed and case ignored, and the
                    // first match wins; for example a cell value of " Plastering " matches a
                    // register entry whose WorkType is "plastering".
                    var match = _projectService.Project.DocsRegister.FirstOrDefault(d => string.Equals(d.WorkType?.Trim(), wt.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (match != null)
                    {
                        // Only blank task fields are filled from the register, so values the user
                        // already typed are never overwritten; the grid cell is updated only when
                        // its column exists.
                        if (string.IsNullOrWhiteSpace(task.Material) && !string.IsNullOrWhiteSpace(match.Material))
                        {
                            task.Material = match.Material!;
                            if (_grid.Columns.Contains(Loc.Col_Material)) row.Cells[Loc.Col_Material].Value = match.Material;
                        }
                        if (string.IsNullOrWhiteSpace(task.Method) && !string.IsNullOrWhiteSpace(match.Method))
                        {
                            task.Method = match.Method!;
                            if (_grid.Columns.Contains(Loc.Col_Method)) row.Cells[Loc.Col_Method].Value = match.Method;
                        }
                        if (string.IsNullOrWhiteSpace(task.DesignSpec) && !string.IsNullOrWhiteSpace(match.DesignSpec))
                        {
                            task.DesignSpec = match.DesignSpec!;
                            if (_grid.Columns.Contains(Loc.Col_DesignSpec)) row.Cells[Loc.Col_DesignSpec].Value = match.DesignSpec;
                        }
                    }
                }
            }
        }
        else if (col == Loc.Col_Assignee)
        {
            // The assignee is trimmed before it is stored and added to the combo's Items, so the
            // same name with extra spaces does not create a second entry.
            string? assigned = row.Cells[Loc.Col_Assignee].Value?.ToString()?.Trim() ?? Loc.Dlg_NewTask;
            task.Assignee = assigned;
            
            if (!string.IsNullOrEmpty(assigned))
            {
                var cbCol = _grid.Columns[Loc.Col_Assignee] as DataGridViewComboBoxColumn;
                if (cbCol != null && !cbCol.Items.Contains(assigned))
                {
                    cbCol.Items.Add(assigned);
                }
            }
            
            _projectService.MarkDirty();
        }
        else if (col == Loc.Col_Status)
        {
            task.Status = row.Cells[Loc.Col_Status].Value?.ToString() ?? Loc.Dlg_NewTask;
            // Set progress from status keyword so parent% and bar reflect the new state immediately
            if (int.TryParse(task.Status.Replace("%", Loc.Dlg_NewTask).Trim(), out int pctParsed))
                task.Progress = Math.Clamp(pctParsed, 0, 100);
            else if (task.Status.Equals(Loc.TmDone, StringComparison.OrdinalIgnoreCase) ||
                     task.Status.Equals(Loc.TmComplete, StringComparison.OrdinalIgnoreCase))
                task.Progress = 100;
            else if (task.Status.Equals(Loc.TmNotStarted, StringComparison.OrdinalIgnoreCase) ||
                     task.Status.Equals(Loc.TmPending, StringComparison.OrdinalIgnoreCase))
                task.Progress = 0;
            // The parent roll-up and header counts run here, before the shared tail, so a parent's
            // percentage follows the new progress value.
            RecalculateAllParentProgress();
            RefreshHeaderCounts();
            _ganttCanvas?.Invalidate();
        }
        else if (col == Loc.Col_Notes)
        {
            task.Notes = row.Cells[Loc.Col_Notes].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_Review)
        {
            task.Review = row.Cells[Loc.Col_Review].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_TotalQty)
        {
            task.TotalQuantity = row.Cells[Loc.Col_TotalQty].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_ActualQty)
        {
            task.ActualQuantity = row.Cells[Loc.Col_ActualQty].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_Workforce)
        {
            task.Workforce = row.Cells[Loc.Col_Workforce].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_Method)
        {
            task.Method = row.Cells[Loc.Col_Method].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_Material)
        {
            task.Material = row.Cells[Loc.Col_Material].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_DesignSpec)
        {
            task.DesignSpec = row.Cells[Loc.Col_DesignSpec].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_Supervisor)
        {
            task.Supervisor = row.Cells[Loc.Col_Supervisor].Value?.ToString() ?? Loc.Dlg_NewTask;
        }
        else if (col == Loc.Col_StartDate && !task.IsStartDateLocked) // a locked start date is left unchanged
        {
            // When the start date is locked this branch is skipped and no later branch matches, so
            // the edit only reaches the shared tail and the task keeps its start date.
            var startStr = row.Cells[Loc.Col_StartDate].Value?.ToString()?.Trim();
            if (!string.IsNullOrEmpty(startStr) &&
                SmartDateParser.TryParse(startStr, out var parsedStart, out var formattedStartStr))
            {
                // The time part is dropped and the cell is rewritten in the parser's formatted
                // form; then a valid end on or after the new start wins, so a start on day 5 with
                // an end on day 9 gives a duration of 9 - 5 + 1 = 5, otherwise a positive duration
                // moves the end.
                task.StartDate = parsedStart.Date;
                row.Cells[Loc.Col_StartDate].Value = formattedStartStr;

                // Priority logic when start date changes:
                if (task.EndDate.HasValue && task.EndDate.Value >= task.StartDate.Value)
                {
                    // End date preserved -> Update Duration
                    task.DurationDays = (task.EndDate.Value.Date - task.StartDate.Value.Date).Days + 1;
                }
                else if (task.DurationDays.HasValue && task.DurationDays.Value > 0)
                {
                    // Duration preserved (or End date was invalidated) -> Update End Date
                    task.EndDate = task.StartDate.Value.AddDays(task.DurationDays.Value - 1);
                }
            }
            else
            {
                // An empty or unparseable entry clears the start and resets the cell, leaving end
                // date and duration as they were.
                task.StartDate = null; // clear — empty string or unrecognised format
                row.Cells[Loc.Col_StartDate].Value = Loc.Dlg_NewTask;
            }
        }
        else if (col == Loc.Col_Duration)
        {
            // Only a positive whole number is accepted; zero, negative or non-numeric text clears
            // the duration and leaves both dates untouched.
            if (int.TryParse(row.Cells[Loc.Col_Duration].Value?.ToString(), out var dur) && dur > 0)
            {
                task.DurationDays = dur;

                // Priority logic when duration changes:
                var effStart = task.GetEffectiveStartDate(_zone.Tasks);
                // The effective start comes from GetEffectiveStartDate with the zone's tasks, not
                // only from StartDate, so a task with no typed start can still have its end moved
                // here.
                if (effStart.HasValue)
                {
                    // Durations count both end days, so an effective start on day 10 with a
                    // duration of 3 gives an end on day 12.
                    task.EndDate = effStart.Value.AddDays(dur - 1);
                }
                else if (task.EndDate.HasValue)
                {
                    // No effective start: End Date is preserved, move Start Date.
                    task.StartDate = task.EndDate.Value.AddDays(-(dur - 1));
                }
            }
            else
            {
                // Clearing the duration does not clear the dates, so the bar can still be drawn
                // from start and end.
                task.DurationDays = null;
            }
        }
        else if (col == Loc.Col_EndDate && !task.IsEndDateLocked) // a locked end date is left unchanged
        {
            // As with the start date, a locked end date skips this branch and the edit only
            // reaches the shared tail.
            var endStr = row.Cells[Loc.Col_EndDate].Value?.ToString()?.Trim();
            if (!string.IsNullOrEmpty(endStr) &&
                SmartDateParser.TryParse(endStr, out var parsedEnd, out var formattedEndStr))
            {
                task.EndDate = parsedEnd.Date;
                row.Cells[Loc.Col_EndDate].Value = formattedEndStr;

                // Priority logic when end date changes:
                var effStart = task.GetEffectiveStartDate(_zone.Tasks);
                // The new end is measured against the effective start, so a start on day 4 with a
                // new end on day 6 gives a duration of 3.
                if (effStart.HasValue)
                {
                    if (task.EndDate.Value >= effStart.Value.Date)
                    {
                        task.DurationDays = (task.EndDate.Value.Date - effStart.Value.Date).Days + 1;
                    }
                    else
                    {
                        // Overlap protection: End Date is BEFORE the Start Date.
                        task.StartDate = task.EndDate.Value; // Snap start date back to end date
                        // Pulling the start onto the end keeps start no later than end; when there
                        // is no effective start but a positive duration, the start is instead
                        // moved back duration - 1 days from the end.
                        task.DurationDays = 1; // 1 day duration
                    }
                }
                else if (task.DurationDays.HasValue && task.DurationDays.Value > 0)
                {
                    // Preserve end date, move start date
                    task.StartDate = task.EndDate.Value.AddDays(-(task.DurationDays.Value - 1));
                }
            }
            else
            {
                // An empty or unparseable entry clears only the end date and resets the cell text.
                task.EndDate = null; // clear — empty string or unrecognised format
                row.Cells[Loc.Col_EndDate].Value = Loc.Dlg_NewTask;
            }
        }
        else if (col == Loc.Col_Predecessor)
        {
            // The displayed choice text is parsed back into a task id by HandlePredecessorChange.
            HandlePredecessorChange(task, row.Cells[Loc.Col_Predecessor].Value?.ToString());
        }

        // After ANY edit: recalculate parent cascade and refresh parent row display
        if (task.ParentTaskId.HasValue)
        {
            // Any edit to a child task can change the parent's progress and dates, so the roll-up
            // runs and the parent row is found by Id and restyled.
            RecalculateAllParentProgress();
            // Refresh parent grid row to show updated progress/dates
            foreach (DataGridViewRow pr in _grid.Rows)
            {
                // The loop stops at the first row whose TaskItem Id equals the child's
                // ParentTaskId.
                if (pr.Tag is TaskItem pt && pt.Id == task.ParentTaskId.Value)
                {
                    UpdateRowStyle(pr, pt);
                    break;
                }
            }
        }

        // Single atomic snapshot: ONE undo entry covers all ripple changes
        // (parent cascade, date shifts) that occurred above, so Undo is always a single step.
        if (_pendingSnapshot != null)
        {
            // Only commit this undo entry if the current state actually differs from the pre-edit snapshot
            {
                // The pending snapshot holds the project JSON captured before the edit; it is
                // recorded as an undo entry only when the current JSON differs, so a double-click
                // that changes nothing adds no entry, while a real edit adds one entry covering
                // the status, date and parent changes made above.
                var currentSnapshot = _projectService.GetSnapshotJson();
                if (currentSnapshot != _pendingSnapshot)
                {
                    _projectService.RecordExplicitSnapshot(_pendingSnapshot);
                }
            }
            // Cleared whether or not it was recorded, so a later edit cannot commit a stale
            // pre-edit state.
            _pendingSnapshot = null;
        }
        // The project is marked dirty after every edit, even when no undo entry was recorded.
        _projectService.MarkDirty();
        UpdateRowStyle(row, task);
        // All rows are restyled, not just the edited one, because a date or predecessor change can
        // affect how other rows are displayed.
        RefreshAllRowStyles();
        RefreshHeaderCounts();
        _ganttCanvas?.Invalidate();
    }

    /// <summary>
    /// Out-of-range indexes return at once, and any exception thrown while measuring is swallowed
    /// so that resizing a row cannot break an edit or dialog.
    /// </summary>
    private void AutoSizeRow(int rowIndex)
    {
        if (rowIndex < 0 || rowIndex >= _grid.RowCount) return;
        try
        {
            var row = _grid.Rows[rowIndex];
            // Measure preferred height for the row purely — do NOT touch AutoSizeRowsMode
            // (setting rows to AllCells after initial load causes an O(N × colWidths) relayout
            //  on every single cell edit).
            int preferred = row.GetPreferredHeight(rowIndex, DataGridViewAutoSizeRowMode.AllCells, true);
            // The preferred height is clamped between 28 and three font heights plus 16, never
            // below 62; with a 15-pixel font the ceiling is 45 + 16 = 61, raised to 62, so a
            // preferred 100 becomes 62 and a preferred 20 becomes 28.
            int minH = 28;   // single-line floor
            int maxH = (int)Math.Ceiling(_grid.Font.GetHeight() * 3f) + 16; // ~3-line content ceiling
            if (maxH < 62) maxH = 62;
            int target = Math.Clamp(preferred, minH, maxH);
            // Height is assigned only when it changes, which avoids extra layout work on rows that
            // are already the right size.
            if (row.Height != target) row.Height = target;
        }
        catch { }
    }

    /// <summary>
    /// Layout is suspended around the loop so the grid lays out once at the end, and the finally
    /// block resumes it even if a row throws.
    /// </summary>
    private void AutoSizeAllRows()
    {
        _grid.SuspendLayout();
        try
        {
            for (int i = 0; i < _grid.RowCount; i++)
                AutoSizeRow(i);
        }
        finally
        {
            _grid.ResumeLayout();
        }
    }

    /// <summary>
    /// The dialog works on a copy of the text; the task changes only on OK with different text, so
    /// Cancel, Escape or an unchanged save leaves the task, the undo history and the dirty flag
    /// untouched.
    /// </summary>
    private void ShowNotesEditor(TaskItem task, DataGridViewRow row)
    {
        using var form = new Form
        {
            Text = $"{Loc.Dlg_EditNoteTitle}{task.Title}",
            Size = new Size(580, 440),
            StartPosition = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            BackColor = ThemeManager.Surface,
            ForeColor = ThemeManager.Text,
            Font = new Font(Loc.FontFamily, 9.5f)
        };
        form.HandleCreated += (s, ev) =>
        {
            if (s is Form f) f.FindForm();
        };

        var txtNotes = new TextBox
        {
            Multiline = true,
            ScrollBars = ScrollBars.Vertical,
            AcceptsReturn = true,
            Dock = DockStyle.Fill,
            Text = task.Notes,
            BackColor = ThemeManager.Background,
            ForeColor = ThemeManager.Text,
            BorderStyle = BorderStyle.FixedSingle,
            Font = new Font(Loc.FontFamily, 10.5f),
        };

        var btnPanel = new FlowLayoutPanel
        {
            Dock = DockStyle.Bottom,
            Height = 48,
            FlowDirection = FlowDirection.RightToLeft,
            BackColor = ThemeManager.SurfaceAlt,
            Padding = new Padding(0, 8, 12, 8),
        };

        var btnOk = new Button
        {
            Text = Loc.Btn_Save,
            Width = 120,
            Height = 32,
            FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.Primary,
            ForeColor = Color.White,
            Font = new Font(Loc.FontFamily, 9f, FontStyle.Bold),
            DialogResult = DialogResult.OK
        };
        btnOk.FlatAppearance.BorderSize = 0;

        var btnCancel = new Button
        {
            Text = Loc.Btn_Cancel,
            Width = 80,
            Height = 32,
            FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.SurfaceAlt,
            ForeColor = ThemeManager.Text,
            Font = new Font(Loc.FontFamily, 9f),
            DialogResult = DialogResult.Cancel,
        };
        btnCancel.FlatAppearance.BorderColor = ThemeManager.Border;
        // CancelButton and the form-level Escape handler (active through KeyPreview) both close
        // the dialog with a non-OK result, so nothing is saved.
        form.CancelButton = btnCancel;

        // ESC cancels, Ctrl+Enter saves
        form.KeyPreview = true;
        form.KeyDown += (s, ev) => { if (ev.KeyCode == Keys.Escape) form.Close(); };
        txtNotes.KeyDown += (s, ev) =>
        {
            // Ctrl+Enter sets OK and closes; suppressing the key stops the multiline box from also
            // inserting a newline.
            if (ev.Control && ev.KeyCode == Keys.Enter) { form.DialogResult = DialogResult.OK; form.Close(); ev.SuppressKeyPress = true; }
        };

        // The panel flows right to left, so the first control added, Cancel, sits at the right
        // edge with Save to its left.
        btnPanel.Controls.Add(btnCancel);
        btnPanel.Controls.Add(btnOk);

        var hint = new Label
        {
            Text = LocalizationService.IsEnglish ? Loc.Hint_NoteKeys : Loc.Hint_NoteKeys,
            Dock = DockStyle.Bottom,
            Height = 22,
            Font = new Font(Loc.FontFamily, 8.5f, FontStyle.Italic),
            ForeColor = ThemeManager.TextMuted,
            TextAlign = ContentAlignment.MiddleRight,
        };

        var contentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12) };
        contentPanel.Controls.Add(txtNotes);
        contentPanel.Controls.Add(hint);

        // Docking takes the most recently added control first, so the bottom button panel claims
        // its strip and the content panel fills the rest; inside it, the hint docks at the bottom
        // before the text box fills the remaining space.
        form.Controls.Add(contentPanel);
        form.Controls.Add(btnPanel);

        if (form.ShowDialog(this) == DialogResult.OK)
        {
            if (task.Notes != txtNotes.Text)
            {
                // The snapshot is recorded before the note is assigned so that Undo restores the
                // old text.
                _projectService.RecordSnapshot();
                task.Notes = txtNotes.Text;
                row.Cells[Loc.Col_Notes].Value = task.Notes;
                _projectService.MarkDirty();
                AutoSizeRow(row.Index);
            }
        }
    }

    /// <summary>
    /// Follows the same dialog flow and save rules as the notes editor, but for the Review field.
    /// </summary>
    private void ShowReviewEditor(TaskItem task, DataGridViewRow row)
    {
        using var form = new Form
        {
            Text = $"{Loc.Dlg_EditReviewTitle}{task.Title}",
            Size = new Size(580, 440),
            StartPosition = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            BackColor     = ThemeManager.Surface,
            ForeColor     = ThemeManager.Text,
            Font = new Font(Loc.FontFamily, 9.5f)
        };
        form.HandleCreated += (s, ev) => { if (s is Form f) f.FindForm(); };

        var txtReview = new TextBox
        {
            Multiline = true,
            ScrollBars = ScrollBars.Vertical,
            AcceptsReturn = true,
            Dock = DockStyle.Fill,
            Text = task.Review,
            BackColor = ThemeManager.Background,
            ForeColor = ThemeManager.Text,
            BorderStyle = BorderStyle.FixedSingle,
            Font = new Font(Loc.FontFamily, 10.5f),
        };

        var btnPanel = new FlowLayoutPanel
        {
            Dock = DockStyle.Bottom,
            Height = 48,
            FlowDirection = FlowDirection.RightToLeft,
            BackColor = ThemeManager.SurfaceAlt,
            Padding = new Padding(0, 8, 12, 8),
        };

        var btnOk = new Button
        {
            Text = LocalizationService.IsEnglish ? Loc.Btn_Save : Loc.Dlg_TabAddZone,
            Width = 120,
            Height = 32,
            FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.Primary,
            ForeColor = Color.White,
            Font = new Font(Loc.FontFamily, 9f, FontStyle.Bold),
            DialogResult = DialogResult.OK
        };
        btnOk.FlatAppearance.BorderSize = 0;

        var btnCancel = new Button
        {
            Text = LocalizationService.IsEnglish ? Loc.Btn_Cancel : Loc.Btn_Cancel,
            Width = 80,
            Height = 32,
            FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.SurfaceAlt,
            ForeColor = ThemeManager.Text,
            Font = new Font(Loc.FontFamily, 9f),
            DialogResult = DialogResult.Cancel,
        };
        btnCancel.FlatAppearance.BorderColor = ThemeManager.Border;
        form.CancelButton = btnCancel;

        // ESC cancels, Ctrl+Enter saves
        form.KeyPreview = true;
        form.KeyDown += (s, ev) => { if (ev.KeyCode == Keys.Escape) form.Close(); };
        txtReview.KeyDown += (s, ev) =>
        {
            if (ev.Control && ev.KeyCode == Keys.Enter) { form.DialogResult = DialogResult.OK; form.Close(); ev.SuppressKeyPress = true; }
        };

        btnPanel.Controls.Add(btnCancel);
        btnPanel.Controls.Add(btnOk);

        var hint = new Label
        {
            Text = LocalizationService.IsEnglish ? Loc.Hint_NoteKeys : Loc.Hint_NoteKeys,
            Dock = DockStyle.Bottom,
            Height = 22,
            Font = new Font(Loc.FontFamily, 8.5f, FontStyle.Italic),
            ForeColor = ThemeManager.TextMuted,
            TextAlign = ContentAlignment.MiddleRight,
        };

        var contentPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12) };
        contentPanel.Controls.Add(txtReview);
        contentPanel.Controls.Add(hint);

        form.Controls.Add(contentPanel);
        form.Controls.Add(btnPanel);

        if (form.ShowDialog(this) == DialogResult.OK)
        {
            if (task.Review != txtReview.Text)
            {
                _projectService.RecordSnapshot();
                task.Review = txtReview.Text;
                // The Review cell is written only when that column exists in the grid; the task is
                // updated either way.
                if (_grid.Columns.Contains(Loc.Col_Review))
                    row.Cells[Loc.Col_Review].Value = task.Review;
                _projectService.MarkDirty();
                AutoSizeRow(row.Index);
            }
        }
    }

    /// <summary>
    /// Only the end date is cleared, and only when it is locked.
    /// </summary>
    private void ClearLockedFields(TaskItem task)
    {
        if (task.IsEndDateLocked)    task.EndDate   = null;
    }

    /// <summary>
    /// The display text is turned into a PredecessorTaskId; blank text and the two special Loc
    /// entries clear the link, while text that cannot be parsed leaves the current link unchanged.
    /// </summary>
    private void HandlePredecessorChange(TaskItem task, string? display)
    {
        // null / blank / "(None)" → clear the predecessor link; user sets Start Date manually
        if (string.IsNullOrEmpty(display) || display == Loc.Dlg_NewTask || display == Loc.Msg_PredecessorDuplicate)
        {
            task.PredecessorTaskId = null;
            return;
        }

        if (display.StartsWith(LocalizationService.NumberSign))
        {
            int spaceIdx = display.IndexOf(' ');
            // The first character is skipped and the digits up to the first space are parsed; for
            // a display of a number sign, "3" and a space, spaceIdx is 2 and Substring(1, 1)
            // yields 3.
            if (spaceIdx > 0 && int.TryParse(display.Substring(1, spaceIdx - 1), out int rowNum))
            {
                rowNum--; // convert from 1-based display to 0-based index
                // The 1-based number 3 selects _zone.Tasks[2]; out-of-range numbers are ignored,
                // and so is a choice pointing at the task itself, so a task cannot become its own
                // predecessor.
                if (rowNum >= 0 && rowNum < _zone.Tasks.Count && _zone.Tasks[rowNum] != task)
                {
                    task.PredecessorTaskId = _zone.Tasks[rowNum].Id;
                }
            }
        }
    }

    /// <summary>
    /// Restyles every row that carries a TaskItem; rows without one are skipped.
    /// </summary>
    private void RefreshAllRowStyles()
    {
        foreach (DataGridViewRow r in _grid.Rows)
        {
            if (r.Tag is TaskItem t)
                UpdateRowStyle(r, t);
        }
    }

    /// <summary>
    /// The gallery form edits the task's image lists directly; after it closes, the summary cell is
    /// rebuilt from the two list counts, with a null list counting as zero.
    /// </summary>
    private void ShowImageGallery(TaskItem task, DataGridViewRow row)
    {
        using var dlg = new ImageGalleryForm(task, _projectService);
        dlg.ShowDialog(this);
        // Refresh image summary cell after dialog closes
        int bc = task.ImagePaths?.Count ?? 0, ac = task.AfterImagePaths?.Count ?? 0;
        // With 2 work images and 3 after images both counts are shown; if only one kind exists,
        // the total is shown under the work label; with none the cell is set to Loc.Dlg_NewTask.
        if (bc > 0 && ac > 0)
            row.Cells[Loc.Col_Images].Value = $"{Loc.SumWork}{bc}{Loc.SumAfter}{ac}";
        else if (bc + ac > 0)
            row.Cells[Loc.Col_Images].Value = $"{Loc.SumWork}{bc + ac}";
        else
            row.Cells[Loc.Col_Images].Value = Loc.Dlg_NewTask;
        // The project is marked dirty whenever the gallery closes, whether or not any image
        // changed.
        _projectService.MarkDirty();
    }

    /// <summary>
    /// Opens the gallery for the current row, and does nothing when no row is current or the row
    /// carries no TaskItem.
    /// </summary>
    private void ShowCurrentRowImages()
    {
        if (_grid.CurrentRow == null) return;
        var task = _grid.CurrentRow.Tag as TaskItem;
        if (task == null) return;
        ShowImageGallery(task, _grid.CurrentRow);
    }
}
