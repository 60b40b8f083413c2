/*
 * Fills and styles grid rows from a zone's task list, and handles cutting, pasting, adding,
 * recolouring and deleting tasks in that list. PopulateRow writes one TaskItem into one
 * DataGridViewRow: it resolves parent, predecessor and effective dates against _pin.Tasks and
 * locks the columns a parent task does not edit directly. Changes to the list first call
 * projectService.RecordSnapshot, then projectService.MarkDirty, then refresh the grid. Cut and
 * paste shares clones through the static TaskClipboard, with _isCutMode deciding whether the next
 * button press copies or pastes.
 */
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;
using Zalroren.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Zalroren.Controls
{
    public partial class ZoneTabControl : UserControl
    {
        // ── Synchronised row population ──────────────────────────────────────
        private void PopulateRow(DataGridViewRow row, TaskItem t)
        {
            // Show sequential order number in code column if present
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnCode))
            {
                // A positive OrderIndex is shown as stored; otherwise the row position stands in,
                // so a task with OrderIndex 0 in grid row 4 shows 5.
                int codeValue = t.OrderIndex > 0 ? t.OrderIndex : row.Index + 1;
                row.Cells[LocalizationService.ColumnCode].Value = codeValue;
            }
            row.Cells[LocalizationService.ColumnTitle].Value = t.Title;

            if (_dataGridView.Columns.Contains(LocalizationService.ColumnWBS))
            {
                // The WBS cell names the parent by number and title; a task with no parent, or
                // whose parent Id is not in _pin.Tasks, gets the root value.
                if (t.ParentTaskId.HasValue)
                {
                    var parent = _pin.Tasks.Find(p => p.Id == t.ParentTaskId.Value);
                    if (parent != null)
                    {
                        // Same fallback as the code column but by list position: a parent with
                        // OrderIndex 0 at list index 2 is shown as number 3.
                        int parentOrder = parent.OrderIndex > 0 ? parent.OrderIndex : _pin.Tasks.IndexOf(parent) + 1;
                        row.Cells[LocalizationService.ColumnWBS].Value = $"{LocalizationService.NumberSign}{parentOrder}  {parent.Title}";
                    }
                    else
                    {
                        row.Cells[LocalizationService.ColumnWBS].Value = LocalizationService.RootWBS;
                    }
                }
                else
                {
                    row.Cells[LocalizationService.ColumnWBS].Value = LocalizationService.RootWBS;
                }
            }

            // A work type not yet among the combo column's items is added first, so the cell value
            // is always one of the column's items.
            if (!string.IsNullOrEmpty(t.WorkType))
            {
                var comboCol = _dataGridView.Columns[LocalizationService.ColumnWorkType] as DataGridViewComboBoxColumn;
                if (comboCol != null && !comboCol.Items.Contains(t.WorkType))
                    comboCol.Items.Add(t.WorkType);
                row.Cells[LocalizationService.ColumnWorkType].Value = t.WorkType;
            }
            else
            {
                // An empty work type clears the cell rather than leaving the value from a row that
                // was filled earlier.
                row.Cells[LocalizationService.ColumnWorkType].Value = null;
            }

            // Assignee
            if (!string.IsNullOrEmpty(t.Assignee))
            {
                var comboCol = _dataGridView.Columns[LocalizationService.ColumnAssignee] as DataGridViewComboBoxColumn;
                if (comboCol != null && !comboCol.Items.Contains(t.Assignee))
                    comboCol.Items.Add(t.Assignee);
                row.Cells[LocalizationService.ColumnAssignee].Value = t.Assignee;
            }
            else
            {
                row.Cells[LocalizationService.ColumnAssignee].Value = null;
            }

            row.Cells[LocalizationService.ColumnStatus].Value = t.Status;

            // Dates shown are the effective ones computed against the whole task list, not the raw
            // StartDate and EndDate fields.
            var effectiveStart = t.GetEffectiveStartDate(_pin.Tasks);
            var effectiveEnd = t.GetEffectiveEndDate(_pin.Tasks);

            row.Cells[LocalizationService.ColumnStartDate].Value = effectiveStart.HasValue
                ? effectiveStart.Value.ToString("yyyy-MM-dd") : LocalizationService.EmptyValue;
            row.Cells[LocalizationService.ColumnDuration].Value = t.DurationDays.HasValue ? t.DurationDays.ToString() : LocalizationService.EmptyValue;
            row.Cells[LocalizationService.ColumnEndDate].Value = effectiveEnd.HasValue
                ? effectiveEnd.Value.ToString("yyyy-MM-dd") : LocalizationService.EmptyValue;

            // The predecessor number is its list position plus one, not its OrderIndex, unlike the
            // WBS parent number. When the Id is not found the cell is not written.
            if (t.PredecessorTaskId.HasValue)
            {
                var predecessor = _pin.Tasks.Find(p => p.Id == t.PredecessorTaskId.Value);
                if (predecessor != null)
                {
                    int predecessorIndex = _pin.Tasks.IndexOf(predecessor);
                    row.Cells[LocalizationService.ColumnPredecessor].Value = $"{LocalizationService.NumberSign}{predecessorIndex + 1} {predecessor.Title}";
                }
            }
            else
            {
                // With no predecessor the cell gets a value from aua.ben, with the method picked
                // by LocalizationService.IsEnglish.
                row.Cells[LocalizationService.ColumnPredecessor].Value = LocalizationService.IsEnglish ? aua.ben.ard() : aua.ben.arD();
            }

            // These optional columns are written only when the grid has them, so the same method
            // works for grids built with fewer columns.
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnPlannedQty))
                row.Cells[LocalizationService.ColumnPlannedQty].Value = t.TotalQuantity;
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnActualQty))
                row.Cells[LocalizationService.ColumnActualQty].Value = t.ActualQuantity;
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnWorkforce))
                row.Cells[LocalizationService.ColumnWorkforce].Value = t.Workforce;
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnMethod))
                row.Cells[LocalizationService.ColumnMethod].Value = t.Method;
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnMaterial))
                row.Cells[LocalizationService.ColumnMaterial].Value = t.Material;
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnDesignSpec))
                row.Cells[LocalizationService.ColumnDesignSpec].Value = t.DesignSpec;
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnSupervisor))
                row.Cells[LocalizationService.ColumnSupervisor].Value = t.Supervisor;

            int photoCount = t.ImagePaths?.Count ?? 0;
            int afterCount = t.AfterImagePaths?.Count ?? 0;
            // Before and after photos are shown apart only when both exist: 3 before and 2 after
            // gives the symbol, 3, the arrow and 2, while 0 before and 2 after gives the symbol
            // and 2.
            if (photoCount > 0 && afterCount > 0)
                row.Cells[LocalizationService.ColumnPhotos].Value = $"{LocalizationService.PhotoSymbol}{photoCount} {LocalizationService.ArrowRight}{afterCount}";
            else if (photoCount + afterCount > 0)
                row.Cells[LocalizationService.ColumnPhotos].Value = $"{LocalizationService.PhotoSymbol}{photoCount + afterCount}";
            else
                row.Cells[LocalizationService.ColumnPhotos].Value = LocalizationService.EmptyValue;
            row.Cells[LocalizationService.ColumnDocs].Value = t.Notes;
            // The check-in cell is always set to the not-signed-in value here, whatever the task
            // holds.
            row.Cells[LocalizationService.ColumnCheckin].Value = LocalizationService.NotSignedIn;
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnQC))
                row.Cells[LocalizationService.ColumnQC].Value = t.Review;
            if (_dataGridView.Columns.Contains(LocalizationService.ColumnDocType))
                row.Cells[LocalizationService.ColumnDocType].Value = LocalizationService.NotSignedIn;

            var lockedBgColor = ThemeManager.IsDark ? Color.FromArgb(48, 48, 52) : Color.FromArgb(240, 242, 245);
            var lockedFgColor = ThemeManager.IsDark ? Color.FromArgb(140, 140, 140) : Color.Gray;

            // A task is a parent when any task in the list points to it through ParentTaskId; its
            // status, dates, quantities and workforce are locked and greyed in the theme colours
            // above.
            bool hasChildren = _pin.Tasks.Any(p => p.ParentTaskId.HasValue && p.ParentTaskId.Value == t.Id);
            if (hasChildren)
            {
                var autoManagedCols = new[] {
                    LocalizationService.ColumnStatus, LocalizationService.ColumnStartDate,
                    LocalizationService.ColumnDuration, LocalizationService.ColumnEndDate,
                    LocalizationService.ColumnPlannedQty, LocalizationService.ColumnActualQty,
                    LocalizationService.ColumnWorkforce
                };
                foreach (var colName in autoManagedCols)
                {
                    if (_dataGridView.Columns.Contains(colName))
                    {
                        row.Cells[colName].ReadOnly = true;
                        row.Cells[colName].Style.BackColor = lockedBgColor;
                        row.Cells[colName].Style.ForeColor = lockedFgColor;
                    }
                }
            }
            else
            {
                // A leaf task unlocks these five columns and clears their colours back to
                // Color.Empty. This matters because rows can be refilled after a task loses its
                // children.
                var freeCols = new[] {
                    LocalizationService.ColumnStatus, LocalizationService.ColumnDuration,
                    LocalizationService.ColumnPlannedQty, LocalizationService.ColumnActualQty,
                    LocalizationService.ColumnWorkforce
                };
                foreach (var colName in freeCols)
                {
                    if (_dataGridView.Columns.Contains(colName))
                    {
                        row.Cells[colName].ReadOnly = false;
                        row.Cells[colName].Style.BackColor = Color.Empty;
                        row.Cells[colName].Style.ForeColor = Color.Empty;
                    }
                }

                // For leaf tasks the two date cells are locked one by one by the task's own flags,
                // so a leaf can have a fixed start but an editable end.
                if (t.IsStartDateLocked)
                {
                    row.Cells[LocalizationService.ColumnStartDate].ReadOnly = true;
                    row.Cells[LocalizationService.ColumnStartDate].Style.BackColor = lockedBgColor;
                    row.Cells[LocalizationService.ColumnStartDate].Style.ForeColor = lockedFgColor;
                }
                else
                {
                    row.Cells[LocalizationService.ColumnStartDate].ReadOnly = false;
                    row.Cells[LocalizationService.ColumnStartDate].Style.BackColor = Color.Empty;
                    row.Cells[LocalizationService.ColumnStartDate].Style.ForeColor = Color.Empty;
                }

                if (t.IsEndDateLocked)
                {
                    row.Cells[LocalizationService.ColumnEndDate].ReadOnly = true;
                    row.Cells[LocalizationService.ColumnEndDate].Style.BackColor = lockedBgColor;
                    row.Cells[LocalizationService.ColumnEndDate].Style.ForeColor = lockedFgColor;
                }
                else
                {
                    row.Cells[LocalizationService.ColumnEndDate].ReadOnly = false;
                    row.Cells[LocalizationService.ColumnEndDate].Style.BackColor = Color.Empty;
                    row.Cells[LocalizationService.ColumnEndDate].Style.ForeColor = Color.Empty;
                }
            }

            // Applied last so the grid-wide style is laid over the colours set above.
            ApplyGridStyle(row.Index);
        }

        // ── Cut / Paste Task ──────────────────────────────────────────────

        public static List<TaskItem> TaskClipboard
        {
            // Static, so every ZoneTabControl instance reads and writes the same list, and tasks
            // copied in one zone can be pasted into another.
            get { return _taskClipboard; }
            set { _taskClipboard = value; }
        }

        /// <summary>
        /// Shows a paste label with the count only while in cut mode with a non-empty clipboard.
        /// Any other state also forces _isCutMode back to false, so the flag never stays set with
        /// nothing to paste.
        /// </summary>
        private void UpdateCutPasteButtonState()
        {
            if (_btnCutPaste == null)
                return;

            if (_isCutMode && TaskClipboard != null && TaskClipboard.Count > 0)
            {
                _btnCutPaste.Text = LocalizationService.IsEnglish
                    ? $"Paste Tasks ({TaskClipboard.Count})"
                    : $"Dán công việc ({TaskClipboard.Count})";
                _btnCutPaste.ForeColor = Color.FromArgb(46, 204, 113);
                return;
            }

            _isCutMode = false;
            _btnCutPaste.Text = LocalizationService.IsEnglish ? "Cut / Paste" : "Cắt / Dán";
            _btnCutPaste.ForeColor = ThemeManager.Text;
        }

        /// <summary>
        /// One button, two steps: the first press copies the selection and enters cut mode, the
        /// next press pastes.
        /// </summary>
        private void ToggleCutMode()
        {
            if (_isCutMode)
            {
                PasteTasksFromClipboard();
                return;
            }
            CopyCutTasks();
        }

        /// <summary>
        /// Collects the selection as clones in grid order. The original tasks stay in _pin.Tasks;
        /// this method removes nothing.
        /// </summary>
        private void CopyCutTasks()
        {
            var selectedTasks = new List<TaskItem>();
            var selectedRowIndices = new HashSet<int>();

            // Whole-row and single-cell selections are merged into one set of row indices, so a
            // row picked both ways is taken once.
            foreach (DataGridViewRow row in _dataGridView.SelectedRows)
                if (row.Index >= 0) selectedRowIndices.Add(row.Index);

            foreach (DataGridViewCell cell in _dataGridView.SelectedCells)
                if (cell.RowIndex >= 0) selectedRowIndices.Add(cell.RowIndex);

            // Sorting the indices keeps the clipboard in grid order whatever order the user
            // selected in; rows whose Tag is not a TaskItem are skipped.
            foreach (int idx in selectedRowIndices.OrderBy(i => i))
            {
                if (idx < _dataGridView.Rows.Count)
                {
                    var task = _dataGridView.Rows[idx].Tag as TaskItem;
                    if (task != null)
                        selectedTasks.Add(task);
                }
            }

            if (selectedTasks.Count == 0)
            {
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Please select tasks to copy." : "Vui lòng chọn công việc cần sao chép.", LocalizationService.TitleWarning, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Clones are taken now, so later edits to the originals do not change what gets
            // pasted.
            TaskClipboard = selectedTasks.Select(t => CloneTask(t)).ToList();
            _isCutMode = true;

            UpdateCutPasteButtonState();
        }

        private void PasteTasksFromClipboard()
        {
            if (TaskClipboard == null || TaskClipboard.Count == 0)
            {
                _isCutMode = false;
                UpdateCutPasteButtonState();
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Clipboard is empty." : "Bộ nhớ tạm đang trống.", LocalizationService.TitleWarning, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The snapshot is taken before any task is added, so one undo removes the whole paste.
            projectService.RecordSnapshot();

            // Pasted tasks are numbered after the current highest OrderIndex: with orders 1, 2 and
            // 5, two pasted tasks get 6 and 7. An empty list starts at 1.
            int maxOrder = _pin.Tasks.Count > 0 ? _pin.Tasks.Max(t => t.OrderIndex) + 1 : 1;
            var newTasks = new List<TaskItem>();

            foreach (var clipTask in TaskClipboard)
            {
                // Each paste clones the clipboard again, giving new Ids, so the same clipboard can
                // be pasted more than once without two tasks sharing an Id.
                var newTask = CloneTask(clipTask);
                newTask.OrderIndex = maxOrder++;
                // -1 pin coordinates leave the pasted task without a position on the floor plan.
                newTask.PinX = -1;
                newTask.PinY = -1;
                newTask.PhotoMarkups.Clear();

                _pin.Tasks.Add(newTask);
                newTasks.Add(newTask);
            }

            // The dirty flag is set before the refreshes, and dropdowns are rebuilt before the
            // grid is refilled so the combo columns already hold the pasted values.
            projectService.MarkDirty();
            PopulateDropdowns();
            RefreshGrid();
            ClearFloorPlan();
            _dashboardControl?.Invalidate();
            NotifyTaskCollectionChanged();

            if (newTasks.Count > 0)
                SelectTaskInGrid(newTasks[0]);

            // Cut mode ends after a paste, so the button goes back to copying.
            _isCutMode = false;
            UpdateCutPasteButtonState();
        }

        /// <summary>
        /// Produces a new task with a fresh Id and the listed fields copied. Fields not listed,
        /// such as ParentTaskId, IndentLevel, photo lists and the date-lock flags, keep the values
        /// a new TaskItem starts with. PredecessorTaskId is copied as is and still holds the source
        /// task's predecessor Id.
        /// </summary>
        private static TaskItem CloneTask(TaskItem source)
        {
            return new TaskItem
            {
                Id = Guid.NewGuid(),
                Title = source.Title,
                Assignee = source.Assignee,
                Progress = source.Progress,
                Status = source.Status,
                Notes = source.Notes,
                WorkType = source.WorkType,
                Priority = source.Priority,
                IsDefect = source.IsDefect,
                OrderIndex = source.OrderIndex,
                TotalQuantity = source.TotalQuantity,
                ActualQuantity = source.ActualQuantity,
                Workforce = source.Workforce,
                Method = source.Method,
                Material = source.Material,
                DesignSpec = source.DesignSpec,
                Supervisor = source.Supervisor,
                Review = source.Review,
                StartDate = source.StartDate,
                EndDate = source.EndDate,
                DurationDays = source.DurationDays,
                HexColor = source.HexColor,
                PredecessorTaskId = source.PredecessorTaskId
            };
        }

        // ── Grid Operations ───────────────────────────────────────────────
        private void AddTask()
        {
            // Snapshot first so the insert and the renumbering below undo as one step.
            projectService.RecordSnapshot();

            var selectedTask = GetSelectedTask();
            // Colour falls back in order: the selected task's colour, then the last task's colour,
            // then the zone pin's colour.
            string defaultColor;
            if (selectedTask != null && !string.IsNullOrEmpty(selectedTask.HexColor))
            {
                defaultColor = selectedTask.HexColor;
            }
            else if (_pin.Tasks.Count > 0 && !string.IsNullOrEmpty(_pin.Tasks[_pin.Tasks.Count - 1].HexColor))
            {
                defaultColor = _pin.Tasks[_pin.Tasks.Count - 1].HexColor;
            }
            else
            {
                defaultColor = _pin.HexColor;
            }

            var newTask = new TaskItem
            {
                Title = LocalizationService.UntitledTask,
                HexColor = defaultColor
            };

            // Linking needs the checkbox ticked and a selected task. The new task then starts the
            // day after the predecessor's end; when DurationDays has no value, or is zero or less,
            // a one-day length is used, so the start and end fall on the same day.
            if (_chkLinkToPrevious != null && _chkLinkToPrevious.Checked && selectedTask != null)
            {
                newTask.PredecessorTaskId = selectedTask.Id;
                if (selectedTask.EndDate.HasValue)
                {
                    newTask.StartDate = selectedTask.EndDate.Value.AddDays(1);
                    int dur = newTask.DurationDays ?? 1;
                    if (dur <= 0) dur = 1;
                    newTask.EndDate = newTask.StartDate.Value.AddDays(dur - 1);
                }
            }

            // The new task takes the selected task's parent and indent so it sits as a sibling,
            // and is inserted straight after it, or appended when the selected task is last or not
            // in the list.
            if (selectedTask != null)
            {
                newTask.IndentLevel = selectedTask.IndentLevel;
                newTask.ParentTaskId = selectedTask.ParentTaskId;

                int insertIdx = _pin.Tasks.IndexOf(selectedTask);
                if (insertIdx >= 0)
                {
                    int newIdx = insertIdx + 1;
                    if (newIdx < _pin.Tasks.Count)
                        _pin.Tasks.Insert(newIdx, newTask);
                    else
                        _pin.Tasks.Add(newTask);
                }
                else
                {
                    _pin.Tasks.Add(newTask);
                }
            }
            else
            {
                _pin.Tasks.Add(newTask);
            }

            // Every task is renumbered 1..n by list position, so OrderIndex matches list order
            // after the insert.
            for (int i = 0; i < _pin.Tasks.Count; i++)
                _pin.Tasks[i].OrderIndex = i + 1;

            projectService.MarkDirty();
            LoadData();

            // LoadData rebuilds the rows, so the new task's row is found by comparing each row's
            // Tag with the new object's reference, and its title cell is opened for editing.
            int rowIdx = -1;
            for (int i = 0; i < _dataGridView.RowCount; i++)
            {
                if (_dataGridView.Rows[i].Tag == newTask)
                {
                    rowIdx = i;
                    break;
                }
            }
            if (rowIdx >= 0)
            {
                _dataGridView.CurrentCell = _dataGridView.Rows[rowIdx].Cells[LocalizationService.ColumnTitle];
                _dataGridView.BeginEdit(true);
            }
        }

        private void ChangeTaskColor(TaskItem task)
        {
            // A task with no colour opens the dialog on the default pin colour.
            using (var dlg = new ThemedColorDialog(ColorTranslator.FromHtml(string.IsNullOrEmpty(task.HexColor) ? LocalizationService.DefaultPinHexColor : task.HexColor), LocalizationService.IsEnglish ? "Select Color" : "Chọn màu"))
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // The snapshot and dirty flag are set only when the user confirms, so
                    // cancelling leaves no undo step.
                    projectService.RecordSnapshot();
                    task.HexColor = ColorTranslator.ToHtml(dlg.SelectedColor);
                    projectService.MarkDirty();
                    _dashboardControl?.Invalidate();
                    _dataGridView.Invalidate();
                }
            }
        }

        private void ChangeSelectedTaskColor()
        {
            var task = GetSelectedTask();
            if (task == null)
            {
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Please select a task or project first." : "Vui lòng chọn một công việc hoặc dự án trước.", LocalizationService.TitleInfo, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ChangeTaskColor(task);
        }

        /// <summary>
        /// Picks the targets in three steps: selected rows, else the rows of selected cells, else
        /// the current cell's row. seenIds keeps one entry per task Id.
        /// </summary>
        private void DeleteSelectedTasks()
        {
            var tasksToDelete = new List<TaskItem>();
            var seenIds = new HashSet<Guid>();

            foreach (DataGridViewRow row in _dataGridView.SelectedRows)
            {
                if (row.Tag is TaskItem task && seenIds.Add(task.Id))
                    tasksToDelete.Add(task);
            }

            if (tasksToDelete.Count == 0)
            {
                foreach (DataGridViewCell cell in _dataGridView.SelectedCells)
                {
                    if (cell.RowIndex >= 0 && cell.RowIndex < _dataGridView.RowCount)
                    {
                        if (_dataGridView.Rows[cell.RowIndex].Tag is TaskItem task && seenIds.Add(task.Id))
                            tasksToDelete.Add(task);
                    }
                }
            }

            if (tasksToDelete.Count == 0 && _dataGridView.CurrentCell != null)
            {
                int row = _dataGridView.CurrentCell.RowIndex;
                if (row >= 0 && row < _dataGridView.RowCount)
                {
                    if (_dataGridView.Rows[row].Tag is TaskItem task && seenIds.Add(task.Id))
                        tasksToDelete.Add(task);
                }
            }

            // With nothing found the method returns before asking, so no dialog appears on an
            // empty selection.
            if (tasksToDelete.Count == 0) return;

            // The message names the task when exactly one is deleted and gives the count when
            // there are several.
            string messageText = tasksToDelete.Count > 1
                ? (LocalizationService.IsEnglish ? $"Are you sure you want to delete these {tasksToDelete.Count} selected tasks?" : $"Bạn có chắc muốn xóa {tasksToDelete.Count} công việc đã chọn?")
                : (LocalizationService.IsEnglish ? $"Are you sure you want to delete task '{tasksToDelete[0].Title}'?" : $"Bạn có chắc muốn xóa công việc \"{tasksToDelete[0].Title}\"?");

            string titleText = LocalizationService.IsEnglish ? "Confirm Delete" : "Xác nhận xóa";
            var result = ThemedMessageBox.Show(messageText, titleText, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (result != DialogResult.Yes) return;

            // The snapshot is recorded only after the user answers Yes, so a refused delete adds
            // no undo step.
            projectService.RecordSnapshot();
            foreach (var t in tasksToDelete)
            {
                foreach (var task in _pin.Tasks)
                {
                    // Tasks that followed a deleted task lose their predecessor link rather than
                    // keeping an Id that no longer exists.
                    if (task.PredecessorTaskId.HasValue && task.PredecessorTaskId.Value == t.Id)
                        task.PredecessorTaskId = null;

                    // Children of a deleted task move up to its parent and lose one indent level,
                    // never going below 0: if C is under B and B under A, deleting B puts C under
                    // A and its indent goes from 2 to 1.
                    if (task.ParentTaskId.HasValue && task.ParentTaskId.Value == t.Id)
                    {
                        task.ParentTaskId = t.ParentTaskId;
                        task.IndentLevel = Math.Max(0, task.IndentLevel - 1);
                    }
                }
                _pin.Tasks.Remove(t);
            }

            // After the removals, parent progress is recalculated before LoadData refills the
            // grid, so parent rows show values based on the remaining children.
            RefreshAfterTaskDeletion();
            projectService.MarkDirty();
            RecalculateAllParentProgress();
            LoadData();
        }
    }
}
