/*
 * Handles keyboard, mouse and editing events for the task grid of a zone tab. Shortcuts go to undo
 * and redo, clipboard, clear, delete and indent actions, and clicks open the remark, narrative and
 * row-action editors. Date cells open an inline calendar: ShowInlineCalendar stores the target
 * cell in _calendarTargetCell, and CloseInlineCalendar writes the picked date into that row's
 * TaskItem, rederives the other date or the duration, then clears the target. _dragRowIndex and
 * _dragStartPoint are set on mouse down, read on mouse move to start a row drag, and reset on
 * mouse up. Edits record a project snapshot before changing a task and mark the project dirty
 * afterwards.
 */
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class ZoneTabControl : UserControl
{
    /// <summary>
    /// Redoes the last undone change, through the main form when the control is hosted in one and
    /// through the project service otherwise.
    /// </summary>
    public void PerformRedo()
    {
        // Any pending cell edit is discarded first so an uncommitted value is not written back
        // over the redone state; a failure while cancelling is ignored.
        try { _dataGridView.CancelEdit(); } catch { }
        if (FindForm() is MainForm mainForm)
        {
            mainForm.Redo();
        }
        else if (_projectService.Redo() != null)
        {
            // Without a main form, the pin with the same Id is looked up again in the active
            // sheet, so the control rebinds to the sheet's current pin object rather than the one
            // it held before the redo. A null result from Redo means nothing was redone and the
            // view is left as is.
            var task = _projectService.ActiveSheet?.Pins?.FirstOrDefault(p => p.Id == _pin.Id);
            if (task != null) UpdatePin(task);
        }
    }

    /// <summary>
    /// For the Assignee column only, puts the trimmed text of the editing combo box into the item
    /// lists it may be checked against, then flags the edit as changed so the grid commits it.
    /// </summary>
    private void DataGrid_EditingControl_DropDownStyleChanged(object? sender, EventArgs e)
    {
        if (sender is ComboBox comboBox)
        {
            if (_dataGridView.CurrentCell?.OwningColumn.Name == ColName.Assignee)
            {
                var newText = comboBox.Text?.Trim();
                if (!string.IsNullOrEmpty(newText))
                {
                    // Each Contains check keeps the editor, column and cell lists free of
                    // duplicates when the same name is entered more than once.
                    if (!comboBox.Items.Contains(newText))
                    {
                        comboBox.Items.Add(newText);
                    }

                    if (_dataGridView.Columns[ColName.Assignee] is DataGridViewComboBoxColumn column && comboBox.SelectedIndex >= 0 && !column.Items.Contains(newText)) // a typed name joins the column's list when the edit is parsed
                    {
                        column.Items.Add(newText);
                    }

                    if (_dataGridView.CurrentCell is DataGridViewComboBoxCell currentCell && !currentCell.Items.Contains(newText))
                    {
                        currentCell.Items.Add(newText);
                    }
                }

                // Setting EditingControlValueChanged and NotifyCurrentCellDirty makes the grid
                // treat the cell as holding a pending edit, so the value is parsed and committed
                // when the cell is left.
                if (comboBox is DataGridViewComboBoxEditingControl editingControl)
                {
                    editingControl.EditingControlValueChanged = true;
                    _dataGridView.NotifyCurrentCellDirty(true);
                }
            }
        }
    }

    /// <summary>
    /// Applies the same steps as the Assignee handler to the WorkType column, running when the user
    /// commits a choice from the drop-down list.
    /// </summary>
    private void DataGrid_EditingControl_SelectionChangeCommitted(object? sender, EventArgs e)
    {
        if (sender is ComboBox comboBox)
        {
            if (_dataGridView.CurrentCell?.OwningColumn.Name == ColName.WorkType)
            {
                var newText = comboBox.Text?.Trim();
                if (!string.IsNullOrEmpty(newText))
                {
                    if (!comboBox.Items.Contains(newText))
                    {
                        comboBox.Items.Add(newText);
                    }

                    if (_dataGridView.Columns[ColName.WorkType] is DataGridViewComboBoxColumn column && comboBox.SelectedIndex >= 0 && !column.Items.Contains(newText)) // a typed name joins the column's list when the edit is parsed
                    {
                        column.Items.Add(newText);
                    }

                    if (_dataGridView.CurrentCell is DataGridViewComboBoxCell currentCell && !currentCell.Items.Contains(newText))
                    {
                        currentCell.Items.Add(newText);
                    }
                }

                if (comboBox is DataGridViewComboBoxEditingControl editingControl)
                {
                    editingControl.EditingControlValueChanged = true;
                    _dataGridView.NotifyCurrentCellDirty(true);
                }
            }
        }
    }

    /// <summary>
    /// In a text editing control, Backspace or Delete on an empty field is taken over.
    /// Whitespace-only text counts as empty because of the Trim.
    /// </summary>
    private void DataGrid_EditingControl_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
        {
            if (sender is TextBox textBox)
            {
                var text = textBox.Text?.Trim();
                if (string.IsNullOrEmpty(text))
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    // BeginInvoke runs ApplyEmptyDateChange after this key event has returned,
                    // rather than inside the editing control's key handling.
                    BeginInvoke(new Action(ApplyEmptyDateChange));
                }
            }
        }
    }

    /// <summary>
    /// Owner-draws drop-down list items with theme colours: the primary colour with white text when
    /// selected, otherwise a dark fixed shade or white behind the theme text colour.
    /// </summary>
    private void DataGrid_DrawItem(object? sender, DrawItemEventArgs e)
    {
        if (sender is not ComboBox comboBox || e.Index < 0 || e.Index >= comboBox.Items.Count)
            return;

        // The edit portion of the combo box is left to default drawing; only entries in the opened
        // list are custom-painted.
        if ((e.State & DrawItemState.ComboBoxEdit) != 0)
            return;

        bool selected = (e.State & DrawItemState.Selected) != 0;

        var backgroundColor = selected
            ? ThemeManager.Primary
            : ThemeManager.IsDark
                ? Color.FromArgb(45, 48, 55)
                : Color.White;

        var textColor = selected
            ? Color.White
            : ThemeManager.Text;

        using (var backgroundBrush = new SolidBrush(backgroundColor))
        {
            e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
        }

        var itemText = comboBox.Items[e.Index]?.ToString() ?? string.Empty;
        // The font and brushes are created for each item and disposed by the using declarations
        // when the method returns.
        using var textFont = new Font("Microsoft YaHei UI", 9);
        using var textSolidBrush = new SolidBrush(textColor);

        e.Graphics.DrawString(itemText, textFont, textSolidBrush, e.Bounds.X + 4, e.Bounds.Y + 2);
        e.DrawFocusRectangle();
    }

    /// <summary>
    /// Double-click opens the remark or narrative editor for the text or icon column, or the inline
    /// calendar for an editable date cell. Rows without a TaskItem tag are ignored.
    /// </summary>
    private void DataGrid_CellDoubleClick_Async(object? sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0 || e.ColumnIndex < 0)
            return;

        var colName = _dataGridView.Columns[e.ColumnIndex].Name;
        var row = _dataGridView.Rows[e.RowIndex];
        var task = row.Tag as TaskItem;
        if (task == null)
            return;

        // EndEdit commits any edit in progress before the editor opens.
        if (colName == ColName.Notes || colName == ColName.NotesIcon)
        {
            _dataGridView.EndEdit();
            ShowRemarkEditor(task, row);
            return;
        }

        if (colName == ColName.Review || colName == ColName.ReviewIcon)
        {
            _dataGridView.EndEdit();
            ShowNarrativeEditor(task, row);
            return;
        }

        if (colName == ColName.StartDate)
        {
            // A date is editable here only when it is not locked and no other task in the pin has
            // this task as its ParentTaskId with IsSubTask set. A null date opens the calendar at
            // today.
            var isNextTask = _pin.Tasks.Any(other => other.ParentTaskId == task.Id && other.IsSubTask);
            if (!task.IsStartDateLocked && !isNextTask)
            {
                ShowInlineCalendar(e.ColumnIndex, e.RowIndex, task.StartDate ?? DateTime.Today);
                return;
            }
        }
        else if (colName == ColName.EndDate)
        {
            var isNextTask = _pin.Tasks.Any(other => other.ParentTaskId == task.Id && other.IsSubTask);
            if (!task.IsEndDateLocked && !isNextTask)
            {
                ShowInlineCalendar(e.ColumnIndex, e.RowIndex, task.EndDate ?? DateTime.Today);
            }
        }
    }

    /// <summary>
    /// A single click opens the remark or narrative editor from the icon columns, toggles expansion
    /// from the Title caret, or opens the row actions menu. Any other click hides the inline
    /// calendar.
    /// </summary>
    private void DataGrid_CellClick_Async(object? sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0 || e.ColumnIndex < 0)
            return;

        var colName = _dataGridView.Columns[e.ColumnIndex].Name;
        var row = _dataGridView.Rows[e.RowIndex];
        var task = row.Tag as TaskItem;
        if (task == null)
            return;

        if (colName == ColName.NotesIcon)
        {
            ShowRemarkEditor(task, row);
            return;
        }

        if (colName == ColName.ReviewIcon)
        {
            ShowNarrativeEditor(task, row);
            return;
        }

        if (colName == ColName.Title)
        {
            var bounds = _dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            var point = _dataGridView.PointToClient(Cursor.Position);
            // The caret sits after 20 pixels of indent per level, capped at 140, and its hit zone
            // is 24 pixels wide. Example: IndentLevel 2 gives a zone from 40 to 64 pixels into the
            // cell; level 10 is clamped to 140, giving 140 to 164. The position is read from
            // Cursor.Position when the click is handled.
            var caretWidth = Math.Clamp(task.IndentLevel * 20, 0, 140);
            if (point.X - bounds.Left >= caretWidth && point.X - bounds.Left <= caretWidth + 24)
            {
                ToggleRowExpanded(task);
                return;
            }
        }

        if (colName == ColName.Actions)
        {
            ShowRowActions(task, row);
            return;
        }

        if (_inlineCalendar.Visible)
        {
            _inlineCalendar.Visible = false;
        }
    }

    /// <summary>
    /// Overlays the shared calendar control exactly on the cell's visible rectangle and focuses it.
    /// CloseInlineCalendar later writes the chosen date to the cell recorded here.
    /// </summary>
    private void ShowInlineCalendar(int columnIndex, int rowIndex, DateTime value)
    {
        // The rectangle is clipped to the visible area, so a cell scrolled fully out of view gives
        // an empty rectangle and no calendar is shown.
        var bounds = _dataGridView.GetCellDisplayRectangle(columnIndex, rowIndex, true);
        if (bounds.IsEmpty)
            return;

        _calendarTargetCell = _dataGridView.Rows[rowIndex].Cells[columnIndex];
        _inlineCalendar.Location = new Point(bounds.Left, bounds.Top);
        _inlineCalendar.Size = new Size(bounds.Width, bounds.Height);
        _inlineCalendar.Value = value;
        _inlineCalendar.Visible = true;
        _inlineCalendar.BringToFront();
        _inlineCalendar.Focus();
    }

    /// <summary>
    /// Writes the calendar date into the target task, keeps start, end and duration consistent,
    /// refreshes the affected rows and summaries, then hides the calendar.
    /// </summary>
    private void CloseInlineCalendar()
    {
        // _isClosingCalendar stops a nested call from running while a close is already in
        // progress; the finally block always clears the flag, the target cell and the calendar's
        // visibility.
        if (_isClosingCalendar)
            return;

        _isClosingCalendar = true;
        try
        {
            if (_calendarTargetCell != null && _calendarTargetCell.RowIndex >= 0 && _calendarTargetCell.RowIndex < _dataGridView.RowCount)
            {
                var row = _dataGridView.Rows[_calendarTargetCell.RowIndex];
                if (row.Tag is TaskItem task)
                {
                    var colName = _dataGridView.Columns[_calendarTargetCell.ColumnIndex].Name;
                    var selectedDate = _inlineCalendar.Value.Date;

                    // A snapshot is recorded only when the picked date differs from the stored
                    // one, and before any field changes, so one undo restores the previous dates
                    // and duration. The recalculation below runs in either case.
                    if ((colName == ColName.StartDate && task.StartDate != selectedDate) ||
                        (colName == ColName.EndDate && task.EndDate != selectedDate))
                    {
                        _projectService.RecordSnapshot();
                    }

                    // Start date: if the end is on or after the new start, the duration becomes
                    // the inclusive day count, so a start of the 3rd and an end of the 5th give 3
                    // days.
                    if (colName == ColName.StartDate)
                    {
                        task.StartDate = selectedDate;
                        if (task.EndDate.HasValue)
                        {
                            if (task.EndDate.Value >= task.StartDate.Value)
                            {
                                task.DurationDays = (task.EndDate.Value.Date - task.StartDate.Value.Date).Days + 1;
                            }
                            else
                            {
                                // If the end falls before the new start, the duration is kept (1
                                // when missing, raised to 1 when below 1) and the end is moved.
                                // Example: duration 4 and a start of the 10th give an end of the
                                // 13th.
                                var duration = task.DurationDays.GetValueOrDefault(1);
                                if (duration < 1) duration = 1;
                                task.EndDate = task.StartDate.Value.AddDays(duration - 1);
                            }
                        }
                        else if (task.DurationDays.HasValue && task.DurationDays.Value > 0)
                        {
                            task.EndDate = task.StartDate.Value.AddDays(task.DurationDays.Value - 1);
                        }
                    }
                    else if (colName == ColName.EndDate)
                    {
                        task.EndDate = selectedDate;
                        // End date: the duration is counted from the effective start that
                        // GetEffectiveStartDate derives from the pin's tasks, which need not be
                        // the task's own StartDate.
                        var effectiveStart = task.GetEffectiveStartDate(_pin.Tasks);
                        if (effectiveStart.HasValue)
                        {
                            if (task.EndDate.Value >= effectiveStart.Value.Date)
                            {
                                task.DurationDays = (task.EndDate.Value.Date - effectiveStart.Value.Date).Days + 1;
                            }
                            else
                            {
                                // An end before the effective start collapses the task to a single
                                // day starting and ending on the picked date.
                                task.StartDate = task.EndDate.Value;
                                task.DurationDays = 1;
                            }
                        }
                        else if (task.DurationDays.HasValue && task.DurationDays.Value > 0)
                        {
                            // With no start but a positive duration, the start is derived
                            // backwards. Example: an end of the 20th and a duration of 5 give a
                            // start of the 16th.
                            task.StartDate = task.EndDate.Value.AddDays(-(task.DurationDays.Value - 1));
                        }
                    }

                    // Logic: Update Parent Progress
                    if (task.ParentTaskId.HasValue)
                    {
                        // A subtask's date change can alter the parent's progress, so all parent
                        // progress is recalculated and only the first row whose task Id matches
                        // the parent is redrawn.
                        RecalculateAllParentProgress();
                        foreach (DataGridViewRow r in _dataGridView.Rows)
                        {
                            if (r.Tag is TaskItem t && t.Id == task.ParentTaskId.Value)
                            {
                                UpdateRow(r, t);
                                break;
                            }
                        }
                    }

                    _projectService.MarkDirty();
                    UpdateRow(row, task);
                    RefreshSummaryRow();
                    UpdateQuantitySummary();
                }
            }
        }
        finally
        {
            _calendarTargetCell = null;
            _inlineCalendar.Visible = false;
            _isClosingCalendar = false;
        }
    }

    /// <summary>
    /// Maps keys to grid actions; each branch that acts sets Handled and returns, so at most one
    /// action runs per key press.
    /// </summary>
    private void DataGrid_KeyDown_Async(object? sender, KeyEventArgs e)
    {
        // F4 / Alt+Down: open date picker for start or end date
        if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))
        {
            if (_dataGridView.CurrentCell != null)
            {
                var colName = _dataGridView.CurrentCell.OwningColumn.Name;
                var rowIdx = _dataGridView.CurrentCell.RowIndex;
                var colIdx = _dataGridView.CurrentCell.ColumnIndex;

                if (rowIdx >= 0 && _dataGridView.Rows[rowIdx].Tag is TaskItem task)
                {
                    var isNextTask = _pin.Tasks.Any(other => other.ParentTaskId == task.Id && other.IsSubTask);

                    if (colName == ColName.StartDate && !task.IsStartDateLocked && !isNextTask)
                    {
                        ShowInlineCalendar(colIdx, rowIdx, task.StartDate ?? DateTime.Today);
                        e.Handled = true;
                        return;
                    }
                    else if (colName == ColName.EndDate && !task.IsEndDateLocked && !isNextTask)
                    {
                        ShowInlineCalendar(colIdx, rowIdx, task.EndDate ?? DateTime.Today);
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        // Ctrl+Enter: batch commit inline edits
        if (e.KeyCode == Keys.Enter && e.Control)
        {
            // Ctrl+Enter is consumed only when CommitInlineEdits reports that it committed
            // something; otherwise the key falls through to the checks below.
            if (CommitInlineEdits())
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
        }

        // Ctrl+Z: Undo
        if (e.KeyCode == Keys.Z && e.Control)
        {
            // Undo and redo act even while a cell is being edited.
            PerformUndo();
            e.Handled = true;
            return;
        }
        // Ctrl+Y: Redo
        if (e.KeyCode == Keys.Y && e.Control)
        {
            PerformRedo();
            e.Handled = true;
            return;
        }

        // Ctrl+C: Copy
        if (e.KeyCode == Keys.C && e.Control)
        {
            // Copy, paste, cut and Backspace act on the selection only when no cell is in edit
            // mode.
            if (!_dataGridView.IsCurrentCellInEditMode)
            {
                CopySelection();
                e.Handled = true;
                return;
            }
        }
        // Ctrl+V: Paste
        if (e.KeyCode == Keys.V && e.Control)
        {
            if (!_dataGridView.IsCurrentCellInEditMode)
            {
                PasteClipboard();
                e.Handled = true;
                return;
            }
        }
        // Ctrl+X: Cut
        if (e.KeyCode == Keys.X && e.Control)
        {
            if (!_dataGridView.IsCurrentCellInEditMode)
            {
                // Cut copies first and then clears, so the clipboard holds the values before the
                // clear snapshot is taken.
                CopySelection();
                ClearSelectedCells();
                e.Handled = true;
                return;
            }
        }
        // Backspace: Clear selected cells
        if (e.KeyCode == Keys.Back)
        {
            if (!_dataGridView.IsCurrentCellInEditMode)
            {
                ClearSelectedCells();
                e.Handled = true;
                return;
            }
        }
        // Delete: Logic depends on selection
        if (e.KeyCode == Keys.Delete)
        {
            // Shift+Delete: always delete rows
            if (e.Shift)
            {
                // Shift+Delete is tested before the edit-mode check, so it deletes rows even while
                // a cell is being edited.
                DeleteSelectedRows();
                e.Handled = true;
                return;
            }
            
            // If not in edit mode, handle logic
            if (!_dataGridView.IsCurrentCellInEditMode)
            {
                var selectedRowsCount = _dataGridView.SelectedRows.Count;
                var selectedCellsCount = _dataGridView.SelectedCells.Count;
                // Whole rows are assumed when the selected cell count equals selected rows times
                // columns. Example: 2 rows and 10 columns with 20 selected cells delete the rows;
                // any other count only clears cells. Math.Max keeps the column count at least 1.
                var colCount = Math.Max(1, _dataGridView.Columns.Count);

                bool allRowsSelected = selectedRowsCount > 0 &&
                                     (selectedRowsCount * colCount == selectedCellsCount);

                if (allRowsSelected)
                {
                    DeleteSelectedRows();
                }
                else
                {
                    ClearSelectedCells();
                }

                e.Handled = true;
                return;
            }
        }
        // Tab / Shift+Tab: Indent or outdent tasks
        if (e.KeyCode == Keys.Tab)
        {
            // Tab indents and Shift+Tab outdents the selected tasks, but only outside edit mode.
            if (!_dataGridView.IsCurrentCellInEditMode)
            {
                if (e.Shift)
                {
                    OutdentSelectedTasks();
                }
                else
                {
                    IndentSelectedTasks();
                }
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// Blanks each editable selected cell and the matching field of its TaskItem, under one
    /// snapshot so a single undo restores the whole batch.
    /// </summary>
    private void ClearSelectedCells()
    {
        if (_dataGridView.SelectedCells.Count == 0) return;

        // Record one snapshot before batch clear
        _projectService.RecordSnapshot();

        foreach (DataGridViewCell cell in _dataGridView.SelectedCells)
        {
            // Read-only cells and rows whose Tag is not a TaskItem are left unchanged.
            if (cell.ReadOnly) continue;
            if (cell.RowIndex < 0 || cell.RowIndex >= _dataGridView.RowCount) continue;
            var row = _dataGridView.Rows[cell.RowIndex];
            if (row.Tag is not TaskItem task) continue;

            var colName = cell.OwningColumn.Name;
            switch (colName)
            {
                case var n when n == ColName.Title:
                    task.Title = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.WorkType:
                    task.WorkType = string.Empty;
                    cell.Value = null;
                    break;
                case var n when n == ColName.Assignee:
                    task.Assignee = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.Status:
                    task.Status = string.Empty;
                    // Clearing the status also resets the task's progress to 0.
                    task.Progress = 0;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.StartDate:
                    task.StartDate = null;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.EndDate:
                    task.EndDate = null;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.DurationDays:
                    task.DurationDays = null;
                    cell.Value = null;
                    break;
                case var n when n == ColName.TotalQuantity:
                    task.TotalQuantity = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.ActualQuantity:
                    task.ActualQuantity = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.Workforce:
                    task.Workforce = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.Method:
                    task.Method = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.Material:
                    task.Material = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.DesignSpec:
                    task.DesignSpec = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.Supervisor:
                    task.Supervisor = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.Notes:
                    task.Notes = string.Empty;
                    cell.Value = string.Empty;
                    break;
                case var n when n == ColName.Review:
                    task.Review = string.Empty;
                    cell.Value = string.Empty;
                    break;
                default:
                    // Columns not listed only have the cell value blanked; no task field changes.
                    cell.Value = string.Empty;
                    break;
            }
        }
        _projectService.MarkDirty();
        _dataGridView.Invalidate();
    }

    /// <summary>
    /// Left press arms a possible row drag; right press adjusts the selection and opens the context
    /// menu.
    /// </summary>
    private void DataGrid_MouseDown_Async(object? sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            DataGridView.HitTestInfo info = _dataGridView.HitTest(e.X, e.Y);
            // Dragging starts from the row header, or from any cell of a row while Alt is held;
            // any other left press disarms it with -1.
            bool isOnHeaderOrRowHeader = info.Type == DataGridViewHitTestType.RowHeader || (info.RowIndex >= 0 && info.ColumnIndex < 0);
            
            // 按住 Alt 键时也允许在单元格上拖拽
            bool isAltHeld = (ModifierKeys & Keys.Alt) == Keys.Alt && info.RowIndex >= 0;
            
            if (info.RowIndex >= 0 && info.RowIndex < _dataGridView.RowCount && (isOnHeaderOrRowHeader || isAltHeld))
            {
                _dragRowIndex = info.RowIndex;
                _dragStartPoint = e.Location;
            }
            else
            {
                _dragRowIndex = -1;
            }

        }
        else if (e.Button == MouseButtons.Right)
        {
            DataGridView.HitTestInfo info = _dataGridView.HitTest(e.X, e.Y);
            if (info.RowIndex >= 0 && info.ColumnIndex >= 0)
            {
                // A right-click inside the current selection keeps it, so the menu applies to all
                // selected cells; otherwise the clicked cell becomes the only selection.
                if (!_dataGridView.Rows[info.RowIndex].Cells[info.ColumnIndex].Selected)
                {
                    _dataGridView.ClearSelection();
                    _dataGridView.CurrentCell = _dataGridView.Rows[info.RowIndex].Cells[info.ColumnIndex];
                    _dataGridView.Rows[info.RowIndex].Cells[info.ColumnIndex].Selected = true;
                }
                ShowCellContextMenu(e.Location, info.RowIndex, info.ColumnIndex);
            }
            else if (info.RowIndex >= 0)
            {
                // A right-click on a row header selects the whole row and opens the menu with
                // column index -1.
                if (!_dataGridView.Rows[info.RowIndex].Selected)
                {
                    _dataGridView.ClearSelection();
                    _dataGridView.Rows[info.RowIndex].Selected = true;
                }
                ShowCellContextMenu(e.Location, info.RowIndex, -1);
            }
        }
    }

    /// <summary>
    /// Shows the move cursor over row headers and starts the row drag once the pointer has moved
    /// far enough with the left button down.
    /// </summary>
    private void DataGrid_MouseMove_Async(object? sender, MouseEventArgs e)
    {
        if (!_dataGridView.IsCurrentCellInEditMode)
        {
            DataGridView.HitTestInfo info = _dataGridView.HitTest(e.X, e.Y);
            if (info.Type == DataGridViewHitTestType.RowHeader || (info.RowIndex >= 0 && info.ColumnIndex < 0))
            {
                _dataGridView.Cursor = Cursors.SizeAll;
            }
            else if (_dataGridView.Cursor == Cursors.SizeAll)
            {
                // The cursor is reset only when it was SizeAll, leaving other cursors set by the
                // grid alone.
                _dataGridView.Cursor = Cursors.Default;
            }
        }

        if (e.Button == MouseButtons.Left && _dragRowIndex >= 0 && _dragRowIndex < _dataGridView.RowCount && !_dataGridView.IsCurrentCellInEditMode)
        {
            // 计算移动距离
            int dragX = Math.Abs(e.X - _dragStartPoint.X);
            int dragY = Math.Abs(e.Y - _dragStartPoint.Y);

            // The drag begins only after movement exceeds the system drag rectangle on either
            // axis, so a small jitter during a click is not taken as a drag.
            if (dragX > SystemInformation.DragSize.Width || dragY > SystemInformation.DragSize.Height)
            {
                var rowToDrag = _dataGridView.Rows[_dragRowIndex];
                _dragRowIndex = -1; // 阻止连续触发
                // The DataGridViewRow itself is passed as the drag data, with Move as the only
                // allowed effect.
                _dataGridView.DoDragDrop(rowToDrag, DragDropEffects.Move);
            }
        }
    }

    private void DataGrid_MouseUp_Async(object? sender, MouseEventArgs e)
    {
        // 释放左键时取消准备拖拽状态，防止误判单纯的点击为拖拽
        _dragRowIndex = -1;
    }

    /// <summary>
    /// Restores the default cursor if the move cursor was left on when the pointer exits the grid.
    /// </summary>
    private void DataGrid_MouseLeave_Async(object? sender, EventArgs e)
    {
        if (_dataGridView.Cursor == Cursors.SizeAll)
        {
            _dataGridView.Cursor = Cursors.Default;
        }
    }
}
