/*
 * Provides the task grid's right-click menu, drag-and-drop reordering of tasks with their nested
 * children, indenting and outdenting, roll-up of child values into parent tasks, and helpers for
 * clipboard text and added blank rows. The drag handlers share _dropTargetRowIndex and _dropAbove:
 * DragOver sets them, DragLeave and DragDrop reset the index to -1, and Paint reads them to draw
 * the insertion marker. Each edit to the task hierarchy follows the same order: RecordSnapshot
 * before changing _pin.Tasks, then RecalculateAllParentProgress, MarkDirty, LoadData to rebuild
 * the grid, and SelectTaskInGrid to restore the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls
{
    public partial class ZoneTabControl : UserControl
    {
        /// <summary>
        /// Builds a new menu on every call, enabling each entry from the grid and clipboard state
        /// at the moment of opening; rowIndex is the clicked row and may be outside the grid, in
        /// which case no task-specific entries are added.
        /// </summary>
        private void ShowGridContextMenu(Point p, int rowIndex, int columnIndex)
        {
            ContextMenuStrip cms = new ContextMenuStrip { Font = new Font("Segoe UI", 9F) };
            cms.Renderer = new ToolStripProfessionalRenderer(new ZalrorenColorTable());
            cms.BackColor = ThemeManager.Surface;
            cms.ForeColor = ThemeManager.Text;

            bool hasSelection = zoneGridView.SelectedCells.Count > 0;
            bool hasClipboard = Clipboard.ContainsText();

            // A header click or a click below the last row gives an index outside 0..RowCount-1,
            // so targetTask stays null and the outdent entry is left out.
            TaskItem? targetTask = (rowIndex >= 0 && rowIndex < zoneGridView.RowCount) ? zoneGridView.Rows[rowIndex].Tag as TaskItem : null;

            var copyItem = new ToolStripMenuItem(LocalizationService.IsEnglish ? Translations.Copy.En : Translations.Copy.De, null, (s, e) => { CopySelectionToClipboard(); }) { Enabled = hasSelection };
            var pasteItem = new ToolStripMenuItem(LocalizationService.IsEnglish ? Translations.Paste.En : Translations.Paste.De, null, (s, e) => { PasteFromClipboard(); }) { Enabled = hasClipboard };
            var clearCellItem = new ToolStripMenuItem(LocalizationService.IsEnglish ? Translations.ClearCell.En : Translations.ClearCell.De, null, (s, e) => { ClearSelectedCells(); }) { Enabled = hasSelection };

            cms.Items.Add(copyItem);
            cms.Items.Add(pasteItem);
            cms.Items.Add(clearCellItem);
            cms.Items.Add(new ToolStripSeparator());

            // ModifierKeys is read inside the handler, so Shift is checked when the entry is
            // clicked, not when the menu opens.
            cms.Items.Add(new ToolStripMenuItem(LocalizationService.IsEnglish ? Translations.AddTask.En : Translations.AddTask.De, null, (s, e) => { AddNewTaskAt(rowIndex, ModifierKeys.HasFlag(Keys.Shift)); }));

            // Enabled by whole-row selection or by any selected cell, so a selection of single
            // cells can still delete rows.
            var deleteRowsItem = new ToolStripMenuItem(LocalizationService.IsEnglish ? Translations.DeleteRow.En : Translations.DeleteRow.De, null, (s, e) => { DeleteSelectedRows(); }) { Enabled = zoneGridView.SelectedRows.Count > 0 || hasSelection };
            
            cms.Items.Add(deleteRowsItem);

            if (targetTask != null)
            {
                cms.Items.Add(new ToolStripSeparator());
                // Enabled from the clicked row's task, but OutdentSelectedTask acts on the task
                // returned by GetSelectedTask.
                cms.Items.Add(new ToolStripMenuItem(LocalizationService.IsEnglish ? Translations.OutdentTask.En : Translations.OutdentTask.De, null, (s, e) => { OutdentSelectedTask(); }) { Enabled = targetTask.IndentLevel > 0 });
            }

            ThemeManager.ApplyMenuItems(cms.Items);
            cms.Show(zoneGridView, p);
        }

        /// <summary>
        /// Accepts only a dragged DataGridViewRow and works out which row the drop would land next
        /// to and whether the marker goes above or below it.
        /// </summary>
        private void ZoneGridView_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data != null && e.Data.GetDataPresent(typeof(DataGridViewRow)))
            {
                e.Effect = DragDropEffects.Move;

                Point clientPoint = zoneGridView.PointToClient(new Point(e.X, e.Y));
                var hitTest = zoneGridView.HitTest(clientPoint.X, clientPoint.Y);

                int oldTarget = _dropTargetRowIndex;
                bool oldAbove = _dropAbove;

                if (hitTest.RowIndex >= 0 && hitTest.RowIndex < zoneGridView.RowCount)
                {
                    Rectangle rowRect = zoneGridView.GetRowDisplayRectangle(hitTest.RowIndex, false);
                    _dropTargetRowIndex = hitTest.RowIndex;
                    // The upper half of a row means above; for a row with Top 100 and Height 22, Y
                    // 110 gives 10 <= 11 (above) and Y 112 gives 12 > 11 (below).
                    _dropAbove = (clientPoint.Y - rowRect.Top) <= (rowRect.Height / 2);
                }
                else if (hitTest.RowIndex < 0 && clientPoint.Y >= zoneGridView.ColumnHeadersHeight && zoneGridView.RowCount > 0)
                {
                    // The empty area under the last row, below the column headers, targets the
                    // last row with the marker under it, matching DragDrop's move to the end.
                    _dropTargetRowIndex = zoneGridView.RowCount - 1;
                    _dropAbove = false;
                }
                else
                {
                    _dropTargetRowIndex = -1;
                }

                // Repaints only when the target or side changes, so the grid is not redrawn on
                // every mouse move during the drag.
                if (oldTarget != _dropTargetRowIndex || oldAbove != _dropAbove)
                    zoneGridView.Invalidate(); // Redraw
            }
            else
            {
                e.Effect = DragDropEffects.None;
                // Other data clears any marker left by an earlier row drag.
                if (_dropTargetRowIndex != -1)
                {
                    _dropTargetRowIndex = -1;
                    zoneGridView.Invalidate();
                }
            }
        }

        private void ZoneGridView_DragLeave(object sender, EventArgs e)
        {
            if (_dropTargetRowIndex != -1)
            {
                _dropTargetRowIndex = -1;
                zoneGridView.Invalidate();
            }
        }

        private void ZoneGridView_Paint(object sender, PaintEventArgs e)
        {
            // A target of -1, or one left over after rows were removed, fails this range check, so
            // nothing is drawn.
            if (_dropTargetRowIndex >= 0 && _dropTargetRowIndex < zoneGridView.RowCount)
            {
                var rect = zoneGridView.GetRowDisplayRectangle(_dropTargetRowIndex, false);
                int y = _dropAbove ? rect.Top : rect.Bottom;
                
                // The line starts after the row headers when they are shown and runs to the
                // control's full width.
                int rowHeaderWidth = zoneGridView.RowHeadersVisible ? zoneGridView.RowHeadersWidth : 0;
                int x2 = zoneGridView.Width;

                using (Pen drawPen = new Pen(Color.FromArgb(41, 128, 185), 3f))
                {
                    e.Graphics.DrawLine(drawPen, rowHeaderWidth, y, x2, y);
                    
                    // Small arrowheads at the ends
                    using (SolidBrush drawBrush = new SolidBrush(Color.FromArgb(41, 128, 185)))
                    {
                        // Each triangle is 8 pixels tall and 6 pixels deep, pointing inward from
                        // its end of the line.
                        Point[] leftTri = { new Point(rowHeaderWidth, y - 4), new Point(rowHeaderWidth + 6, y), new Point(rowHeaderWidth, y + 4) };
                        Point[] rightTri = { new Point(x2, y - 4), new Point(x2 - 6, y), new Point(x2, y + 4) };
                        e.Graphics.FillPolygon(drawBrush, leftTri);
                        e.Graphics.FillPolygon(drawBrush, rightTri);
                    }
                }
            }
        }

        private void ZoneGridView_DragDrop(object sender, DragEventArgs e)
        {
            _dropTargetRowIndex = -1; // Reset drop target
            zoneGridView.Invalidate(); // Indicator remove

            Point clientPoint = zoneGridView.PointToClient(new Point(e.X, e.Y));
            var hitTest = zoneGridView.HitTest(clientPoint.X, clientPoint.Y);
            
            // The row object is the one placed in the drag data, so its Tag is the TaskItem being
            // moved.
            DataGridViewRow? draggedRow = e.Data?.GetData(typeof(DataGridViewRow)) as DataGridViewRow;
            
            if (draggedRow != null)
            {
                var draggedTask = draggedRow.Tag as TaskItem;
                if (draggedTask != null)
                {
                    // Collect descendants of the dragged task to move as a block
                    var subTasks = new List<TaskItem> { draggedTask };
                    int startIndex = _pin.Tasks.IndexOf(draggedTask);
                    if (startIndex >= 0)
                    {
                        // Only the unbroken run of descendants that directly follows the task is
                        // collected; the first task that is not a descendant ends the block.
                        for (int i = startIndex + 1; i < _pin.Tasks.Count; i++)
                        {
                            if (IsDescendant(_pin.Tasks[i], draggedTask))
                                subTasks.Add(_pin.Tasks[i]);
                            else
                                break;
                        }
                    }

                    // If somewhere over a valid row in the grid
                    if (hitTest.RowIndex >= 0 && hitTest.RowIndex < zoneGridView.RowCount)
                    {
                        var targetRow = zoneGridView.Rows[hitTest.RowIndex];
                        var targetTask = targetRow.Tag as TaskItem;

                        // When this check fails the drop does nothing, and no snapshot is
                        // recorded.
                        if (targetTask != null && !subTasks.Contains(targetTask)) // Cannot drop onto itself or its children
                        {
                            var targetRect = zoneGridView.GetRowDisplayRectangle(hitTest.RowIndex, false);
                            // Math.Max guards against a zero-height rectangle; the half-row rule
                            // matches the one DragOver uses for the marker.
                            float dropRatio = (float)(clientPoint.Y - targetRect.Top) / Math.Max(1, targetRect.Height);
                            bool dropAbove = dropRatio <= 0.5f;

                            _projectService.RecordSnapshot();

                            // Remove all subtasks from list first
                            foreach (var st in subTasks) _pin.Tasks.Remove(st);

                            // The target index is looked up after the block is removed because
                            // removal shifts later indices; with [A,B,C,D], dragging B below D
                            // removes B to give [A,C,D], D is at 2, and B goes in at 3, giving
                            // [A,C,D,B].
                            int targetIndex = _pin.Tasks.IndexOf(targetTask);
                            int insertIndex = dropAbove ? targetIndex : targetIndex + 1;

                            if (insertIndex < 0) insertIndex = 0;
                            if (insertIndex > _pin.Tasks.Count) insertIndex = _pin.Tasks.Count;

                            // The block keeps its internal order, and ParentTaskId and IndentLevel
                            // of the moved tasks are not changed here; only positions and
                            // OrderIndex change.
                            _pin.Tasks.InsertRange(insertIndex, subTasks);
                            
                            // Re-index
                            for (int i = 0; i < _pin.Tasks.Count; i++) _pin.Tasks[i].OrderIndex = i + 1;
                            
                            RecalculateAllParentProgress();
                            _projectService.MarkDirty();
                            
                            LoadData();
                            SelectTaskInGrid(draggedTask);
                        }
                    }
                    // Dropping in the empty space at the bottom of the grid moves to the end
                    else if (hitTest.RowIndex < 0 && clientPoint.Y >= zoneGridView.ColumnHeadersHeight)
                    {
                        // Same sequence as the row case, but the block is appended, so it lands
                        // after every remaining task.
                        _projectService.RecordSnapshot();
                        foreach (var st in subTasks) _pin.Tasks.Remove(st);
                        _pin.Tasks.AddRange(subTasks);
                        for (int i = 0; i < _pin.Tasks.Count; i++) _pin.Tasks[i].OrderIndex = i + 1;
                        RecalculateAllParentProgress();
                        _projectService.MarkDirty();
                        LoadData();
                        SelectTaskInGrid(draggedTask);
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the ParentTaskId chain from descendant, looking each parent up in _pin.Tasks;
        /// it returns false when it reaches a task without a parent or an id that matches no task
        /// in the list.
        /// </summary>
        private bool IsDescendant(TaskItem descendant, TaskItem ancestor)
        {
            Guid? parentId = descendant.ParentTaskId;
            while (parentId != null)
            {
                if (parentId.Value == ancestor.Id) return true;
                var p = _pin.Tasks.Find(t => t.Id == parentId);
                parentId = p?.ParentTaskId;
            }
            return false;
        }

        /// <summary>
        /// Makes task a direct child one level below parent and places it at the end of parent's
        /// block, after the parent and every following entry that either names parent as its parent
        /// or is indented deeper than parent.
        /// </summary>
        private void MoveTaskAsChild(TaskItem task, TaskItem parent)
        {
            task.ParentTaskId = parent.Id;
            task.IndentLevel = parent.IndentLevel + 1;
            
            // Remove from old pos
            _pin.Tasks.Remove(task);
            // The parent's index is taken after the removal so it matches the list that the insert
            // will use.
            int parentIndex = _pin.Tasks.IndexOf(parent);

            // Find end of parent's block
            int targetIndex = parentIndex + 1;
            while (targetIndex < _pin.Tasks.Count && 
                  (_pin.Tasks[targetIndex].ParentTaskId == parent.Id || _pin.Tasks[targetIndex].IndentLevel > parent.IndentLevel))
            {
                targetIndex++;
            }

            // Insert right after parent's last child
            _pin.Tasks.Insert(targetIndex, task);
        }
        /// <summary>
        /// Moves the selected task one level deeper relative to the task directly above it; the
        /// first task (index 0), or a task not found in the list, is left unchanged.
        /// </summary>
        private void IndentSelectedTask()
        {
            var task = GetSelectedTask();
            if (task == null) return;

            int index = _pin.Tasks.IndexOf(task);
            if (index <= 0) return;

            _projectService.RecordSnapshot();
            var prevTask = _pin.Tasks[index - 1];
            // The level is capped at one below the previous task: a task at level 3 under a
            // level-0 task becomes level 1, not 4.
            task.IndentLevel = Math.Min(task.IndentLevel + 1, prevTask.IndentLevel + 1);
            
            // One level deeper than the previous task makes the previous task the parent; the same
            // level makes it a sibling that shares the previous task's parent.
            if (task.IndentLevel > prevTask.IndentLevel) 
                task.ParentTaskId = prevTask.Id;
            else if (task.IndentLevel == prevTask.IndentLevel) 
                task.ParentTaskId = prevTask.ParentTaskId;

            RecalculateAllParentProgress();
            _projectService.MarkDirty();
            LoadData();
            SelectTaskInGrid(task);
        }

        /// <summary>
        /// Raises the selected task one level and picks its new parent from the tasks above it; a
        /// task already at level 0 is left alone.
        /// </summary>
        private void OutdentSelectedTask()
        {
            var task = GetSelectedTask();
            if (task == null || task.IndentLevel <= 0) return;

            _projectService.RecordSnapshot();
            task.IndentLevel--;
            
            if (task.IndentLevel == 0)
                task.ParentTaskId = null;
            else
            {
                int index = _pin.Tasks.IndexOf(task);
                Guid? newParentId = null;
                // The nearest earlier task exactly one level higher becomes the parent; a task
                // moving from 2 to 1 takes the closest task above at level 0, and ParentTaskId
                // becomes null if none is found.
                for (int i = index - 1; i >= 0; i--)
                {
                    if (_pin.Tasks[i].IndentLevel == (task.IndentLevel - 1))
                    {
                        newParentId = _pin.Tasks[i].Id;
                        break;
                    }
                }
                task.ParentTaskId = newParentId;
            }
            RecalculateAllParentProgress();
            _projectService.MarkDirty();
            LoadData();
            SelectTaskInGrid(task);
        }

        /// <summary>Aggregates parent tasks' progress from children, status, dates, duration, and quantities.</summary>
        public void RecalculateAllParentProgress()
        {
            // Collects each distinct referenced parent that still exists in the list, ordered by
            // descending OrderIndex; when OrderIndex follows list order and children come after
            // their parents, nested parents are updated before their ancestors read their values.
            var parentTasks = _pin.Tasks
                .Where(t => t.ParentTaskId != null)
                .Select(t => t.ParentTaskId!.Value)
                .Distinct()
                .ToList()
                .Select(id => _pin.Tasks.FirstOrDefault(tk => tk.Id == id))
                .Where(t => t != null)
                .OrderByDescending(t => t!.OrderIndex)
                .ToList();

            foreach (var parent in parentTasks)
            {
                if (parent == null) continue;

                // Only direct children are used; grandchildren count only through their own
                // parent's already updated values.
                var children = _pin.Tasks.Where(t => t.ParentTaskId == parent.Id).ToList();
                if (children.Count == 0) continue;

                // Average progress from all children
                parent.Progress = (int)Math.Round(children.Average(c => c.Progress));
                
                parent.Status = $"{parent.Progress}{Translations.PctWord}";

                // --- Datums-Aggregation (min Start, max Ende) ---
                var startDates = children.Where(c => c.StartDate != null).Select(c => c.StartDate!.Value).ToList();
                var endDates = children.Where(c => c.EndDate != null).Select(c => c.EndDate!.Value).ToList();

                // Dates are changed only when at least one child has one, so a parent whose
                // children have no dates keeps its own.
                if (startDates.Count > 0) parent.StartDate = startDates.Min();
                if (endDates.Count > 0) parent.EndDate = endDates.Max();

                // Dauer: aus Datums berechnen oder Summe der Kinder
                if (parent.StartDate != null && parent.EndDate != null && parent.EndDate >= parent.StartDate)
                {
                    // The count includes both ends: start and end on the same day give 1, and an
                    // end two days after the start gives 3.
                    parent.DurationDays = (int)(parent.EndDate.Value.Date - parent.StartDate.Value.Date).TotalDays + 1;
                }
                else
                {
                    // Kinder-Dauer summieren
                    int totalDuration = children.Where(c => c.DurationDays != null).Sum(c => c.DurationDays!.Value);
                    // Used only when the parent's dates are missing or the end is before the
                    // start; a sum of 0 leaves the existing duration in place.
                    if (totalDuration > 0) parent.DurationDays = totalDuration;
                }

                // --- Mengen-Aggregation (Summen formatieren mit angehaengter Einheit) ---
                string tMenge = SumQuantities(children.Select(c => c.TotalQuantity));
                if (!string.IsNullOrEmpty(tMenge)) parent.TotalQuantity = tMenge;

                string aMenge = SumQuantities(children.Select(c => c.ActualQuantity));
                if (!string.IsNullOrEmpty(aMenge)) parent.ActualQuantity = aMenge;

                // --- Personalbedarf-Aggregation (Summe aller Kinder) ---
                string workforceSum = SumQuantities(children.Select(c => c.Workforce));
                if (!string.IsNullOrEmpty(workforceSum)) parent.Workforce = workforceSum;
            }
        }

        /// <summary>
        /// Copies the selected cells in the formats that DataGridView.GetClipboardContent produces;
        /// nothing is copied when there is no selection or it returns null.
        /// </summary>
        private void CopySelectionToClipboard()
        {
            if (zoneGridView.SelectedCells.Count == 0) return;
            var clipboardContent = zoneGridView.GetClipboardContent();
            if (clipboardContent != null) Clipboard.SetDataObject(clipboardContent);
        }

        /// <summary>
        /// Splits tab-separated clipboard text into rows of trimmed cell strings; quotes switch
        /// quoted mode on and off, and inside quotes a doubled quote gives one literal quote, so
        /// tabs and line breaks there stay part of the value.
        /// </summary>
        private static List<List<string>> ParseClipboardData(string text)
        {
            var result = new List<List<string>>();
            if (string.IsNullOrEmpty(text)) return result;

            var currentRow = new List<string>();
            var currentValue = new StringBuilder();
            bool inQuotes = false;

            // For a, a tab, "b""c", CRLF and d, the result is two rows: [a, b"c] and [d].
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"')
                {
                    if (inQuotes && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        currentValue.Append('"');
                        i++;
                    }
                    else inQuotes = !inQuotes;
                }
                else if (!inQuotes && c == '\t')
                {
                    currentRow.Add(currentValue.ToString().Trim());
                    currentValue.Clear();
                }
                else if (!inQuotes && (c == '\r' || c == '\n'))
                {
                    // A CRLF pair ends one row, not two, because the following LF is skipped here.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    currentRow.Add(currentValue.ToString().Trim());
                    currentValue.Clear();
                    result.Add(currentRow);
                    currentRow = new List<string>();
                }
                else currentValue.Append(c);
            }

            // Keeps a last row that has no closing line break; text ending in a newline leaves
            // both parts empty, so no extra row is added.
            if (currentValue.Length > 0 || currentRow.Count > 0)
            {
                currentRow.Add(currentValue.ToString().Trim());
                result.Add(currentRow);
            }

            // Drops trailing rows whose cells are all blank, for example a final row that held
            // only tabs; blank rows in the middle are kept.
            while (result.Count > 0 && result[result.Count - 1].All(string.IsNullOrWhiteSpace))
                result.RemoveAt(result.Count - 1);

            return result;
        }

        /// <summary>
        /// Adds a non-blank value to the item lists of both the combo column and the combo cell
        /// when it is missing, so the cell can hold a value that is not in its list yet; other
        /// column or cell types are left unchanged.
        /// </summary>
        private static void AddValueToComboBoxColumn(DataGridViewColumn column, DataGridViewCell cell, string? value)
        {
            if (string.IsNullOrWhiteSpace(value)) return;
            if (column is DataGridViewComboBoxColumn comboCol && !comboCol.Items.Contains(value))
                comboCol.Items.Add(value);
            if (cell is DataGridViewComboBoxCell comboCell && !comboCell.Items.Contains(value))
                comboCell.Items.Add(value);
        }

        /// <summary>Aggregates quantity values: sums numeric values and keeps the common unit.</summary>
        private static string SumQuantities(IEnumerable<string?> values)
        {
            double sum = 0;
            string commonUnit = "";
            bool hasNumber = false;
            var regex = new Regex(Translations.NumExtractRegex);

            foreach (var v in values)
            {
                if (string.IsNullOrWhiteSpace(v)) continue;
                var match = regex.Match(v.Trim());
                // Group 1 is read as the number and group 2 as the unit; a comma is turned into a
                // dot before the invariant parse, so 2,5 and 2.5 both give 2.5.
                if (match.Success && double.TryParse(match.Groups[1].Value.Replace(',', '.'), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double num))
                {
                    sum += num;
                    hasNumber = true;
                    // The first matching value fixes the unit; later units are ignored even when
                    // they differ.
                    if (string.IsNullOrEmpty(commonUnit))
                        commonUnit = match.Groups[2].Value.Trim();
                }
            }

            if (!hasNumber) return Translations.Nix;

            // Whole sums print without decimals and others with one, so 2 + 3 gives 5 and 2.5 + 3
            // gives 5.5, followed by a space and the unit when there is one.
            string sumStr = (sum % 1 == 0) ? ((long)sum).ToString() : sum.ToString("F1", System.Globalization.CultureInfo.InvariantCulture);
            return !string.IsNullOrEmpty(commonUnit) ? $"{sumStr} {commonUnit}" : sumStr;
        }

        /// <summary>
        /// Adds blank tasks until the grid has at least requiredRows rows; each pass adds one task
        /// to _pin.Tasks and one row through AddTaskToGrid.
        /// </summary>
        private void ExpandRowsIfNeeded(int requiredRows)
        {
            if (zoneGridView.RowCount >= requiredRows) return;
            // New rows take the last task's color when it has one, and otherwise the color of _pin
            // itself.
            string defaultHexColor = (_pin.Tasks.Count > 0 && !string.IsNullOrEmpty(_pin.Tasks[_pin.Tasks.Count - 1].HexColor)) 
                                     ? _pin.Tasks[_pin.Tasks.Count - 1].HexColor 
                                     : _pin.HexColor;

            while (zoneGridView.RowCount < requiredRows)
            {
                // OrderIndex continues after the current list length, so new tasks are numbered
                // after the existing ones.
                var newTask = new TaskItem { Title = Translations.Nix, HexColor = defaultHexColor, OrderIndex = _pin.Tasks.Count + 1 };
                _pin.Tasks.Add(newTask);
                AddTaskToGrid(newTask);
            }
        }
    }
}
