/*
 * Pastes clipboard text into the task grid and copies each pasted value onto the TaskItem held in
 * the row's Tag. HandlePasteClipboard parses the text into rows of values and takes one snapshot.
 * It then either fills every selected cell with a single value, or lays out a block from a
 * top-left anchor across the visible columns in display order. For each cell it calls
 * ApplyClipboardToCell, sets the cell value, then calls ApplyClipboardToTaskFromGrid, which maps
 * the column name to a task field and keeps start, end and duration consistent. After all cells,
 * the project is marked dirty once and the grid, layout, zone filter, canvas and summary are
 * refreshed.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class ZoneTabControl
{
    private void HandlePasteClipboard()
    {
        if (!Clipboard.ContainsText()) return;
        string text = Clipboard.GetText();
        if (string.IsNullOrWhiteSpace(text)) return;

        var rows = ParseClipboardText(text);
        // When parsing yields no rows or only empty rows, the method returns before any snapshot
        // is recorded or any cell changes.
        if (rows.Count == 0 || rows.All(r => r.Count == 0)) return;

        // One snapshot is taken before any edit, so the whole paste forms a single recorded state
        // however many cells change.
        _projectService.RecordSnapshot();

        // Visible columns sorted by DisplayIndex give the on-screen left-to-right order that a
        // pasted block follows, which can differ from the order of column indices.
        var visibleCols = grid.Columns.Cast<DataGridViewColumn>()
            .Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
        if (visibleCols.Count == 0) return;

        // ── Single value → fill all selected cells ──────────────────────
        if (rows.Count == 1 && rows[0].Count == 1 && grid.SelectedCells.Count > 1)
        {
            // A single value with more than one selected cell is copied into each selected cell;
            // with only one cell selected, the block path below handles it.
            string val = rows[0][0];
            foreach (DataGridViewCell cell in grid.SelectedCells)
            {
                if (cell.RowIndex < 0 || cell.RowIndex >= grid.RowCount) continue;
                if (cell.ColumnIndex < 0 || cell.ColumnIndex >= grid.ColumnCount) continue;

                var col = grid.Columns[cell.ColumnIndex];
                if (col.ReadOnly || !col.Visible) continue;
                string colName = col.Name;
                // Zone, floor, plan version and sequence key columns are never overwritten by a
                // paste.
                if (colName == DynamicObjects.ColZone || colName == DynamicObjects.ColFloor
                    || colName == DynamicObjects.ColPlanVersion || colName == DynamicObjects.ColPrimaryKeySeq)
                    continue;

                var task = grid.Rows[cell.RowIndex].Tag as TaskItem;
                if (task == null) continue;
                // True when some task in the pin names this task as its parent; such rows keep
                // their progress, date, duration, quantity and crew columns unchanged.
                bool taskExists = _pin.Tasks.Any(t => t.ParentTaskId == task.Id);

                bool isComputedCol = colName == DynamicObjects.ColProgress || colName == DynamicObjects.ColPlanStart
                    || colName == DynamicObjects.ColPlanEnd || colName == DynamicObjects.ColDurationDays
                    || colName == DynamicObjects.ColQuantity || colName == DynamicObjects.ColQuantityActual
                    || colName == DynamicObjects.ColCrew;
                if (taskExists && isComputedCol) continue;

                ApplyClipboardToCell(col, cell, val);
                cell.Value = val;
                // The task field receives the same text as the cell, so the grid and the model get
                // one value.
                ApplyClipboardToTaskFromGrid(cell.RowIndex, cell.ColumnIndex, val);
            }
        }
        else
        {
            // Without a multi-cell selection the block starts at the current cell, or at row 0,
            // column 0 when there is none.
            int startRow = grid.CurrentCell?.RowIndex ?? 0;
            int startCol = grid.CurrentCell?.ColumnIndex ?? 0;

            if (grid.SelectedCells.Count > 1)
            {
                // The anchor is the smallest row and the smallest column over all selected cells,
                // which may come from different cells; e.g. selected cells (4,2) and (2,5) give
                // anchor row 2, column 2.
                startRow = grid.SelectedCells.Cast<DataGridViewCell>().Min(c => c.RowIndex);
                int selMinCol = grid.SelectedCells.Cast<DataGridViewCell>().Min(c => c.ColumnIndex);
                var selFirstCol = grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Index == selMinCol);
                if (selFirstCol != null)
                    startCol = selFirstCol.Index;
            }

            // colStart is a position in visibleCols, not a grid column index; pasted value c goes
            // to visibleCols[colStart + c].
            int colStart = visibleCols.FindIndex(c => c.Index == startCol);
            if (colStart < 0)
            {
                var anchorCol = grid.Columns[startCol];
                colStart = visibleCols.FindIndex(c => c.Index == anchorCol.Index);
                // A hidden anchor column is not found in visibleCols, so the paste then starts at
                // the first visible column.
                if (colStart < 0) colStart = 0;
            }

            int needRows = startRow + rows.Count;
            // Rows are requested up to startRow + rows.Count, e.g. anchor row 3 with 2 clipboard
            // rows asks for 5; the loop still stops at grid.RowCount.
            EnsureRows(needRows);

            for (int r = 0; r < rows.Count; r++)
            {
                int gridRow = startRow + r;
                if (gridRow >= grid.RowCount) break;
                var dataTask = grid.Rows[gridRow].Tag as TaskItem;
                // A row without a TaskItem tag is skipped but still uses up one clipboard row.
                if (dataTask == null) continue;

                bool taskExists = _pin.Tasks.Any(t => t.ParentTaskId == dataTask.Id);
                var cellValues = rows[r];

                for (int c = 0; c < cellValues.Count; c++)
                {
                    int gridCol = colStart + c;
                    // Values past the last visible column are dropped; e.g. colStart 6 with 8
                    // visible columns keeps only the first two values of each row.
                    if (gridCol >= visibleCols.Count) break;

                    var col = visibleCols[gridCol];
                    string colName = col.Name;
                    if (col.ReadOnly) continue;
                    if (colName == DynamicObjects.ColZone || colName == DynamicObjects.ColFloor
                        || colName == DynamicObjects.ColPlanVersion || colName == DynamicObjects.ColPrimaryKeySeq)
                        continue;

                    bool isComputedCol = colName == DynamicObjects.ColProgress || colName == DynamicObjects.ColPlanStart
                        || colName == DynamicObjects.ColPlanEnd || colName == DynamicObjects.ColDurationDays
                        || colName == DynamicObjects.ColQuantity || colName == DynamicObjects.ColQuantityActual
                        || colName == DynamicObjects.ColCrew;
                    if (taskExists && isComputedCol) continue;

                    // The cell is addressed by the column's real Index, because positions in
                    // visibleCols differ from grid indices.
                    int actualColIdx = col.Index;
                    var cell = grid.Rows[gridRow].Cells[actualColIdx];
                    string val = cellValues[c];

                    ApplyClipboardToCell(col, cell, val);
                    cell.Value = val;
                    ApplyClipboardToTaskFromGrid(gridRow, actualColIdx, val);
                }
            }
        }

        // Sync everything
        _projectService.MarkDirty();
        // These refresh steps run once after all edits, not once per cell.
        RefreshGridFromPin();
        ApplyOmgLayout();
        SyncZoneFilterFromSelection();
        _grpCanvas?.Invalidate();
        UpdateSummary();
        grid.Invalidate();
    }

    /// <summary>
    /// Maps a pasted value onto the field of row r's task that column c stands for; a column name
    /// not listed here leaves the task unchanged.
    /// </summary>
    private void ApplyClipboardToTaskFromGrid(int r, int c, string v)
    {
        var task = grid.Rows[r].Tag as TaskItem;
        if (task == null) return;

        string colName = grid.Columns[c].Name;

        switch (colName)
        {
            case DynamicObjects.ColWorkItem:      task.Title = v;      return;
            case DynamicObjects.ColWorkType:      task.WorkType = v;   return;
            case DynamicObjects.ColWorker:        task.Assignee = v;   return;
            // Status always gets the raw text, while Progress changes only for a number or a known
            // word: "75%" gives 75, "150" is clamped to 100, "Done" gives 100, "Pending" gives 0,
            // and any other text keeps the old Progress.
            case DynamicObjects.ColProgress:
                task.Status = v;
                if (int.TryParse(v.Replace("%", "").Trim(), out int pv))
                    task.Progress = Math.Clamp(pv, 0, 100);
                else if (v.Equals("Completed", StringComparison.OrdinalIgnoreCase)
                      || v.Equals("Done", StringComparison.OrdinalIgnoreCase))
                    task.Progress = 100;
                else if (v.Equals("Pending", StringComparison.OrdinalIgnoreCase)
                      || v.Equals("Not started", StringComparison.OrdinalIgnoreCase))
                    task.Progress = 0;
                RecalculateAllParentProgress();
                return;
            case DynamicObjects.ColNotes:         task.Notes = v;      return;
            case DynamicObjects.ColAcceptance:    task.Review = v;     return;
            case DynamicObjects.ColQuantity:      task.TotalQuantity = v; return;
            case DynamicObjects.ColQuantityActual: task.ActualQuantity = v; return;
            case DynamicObjects.ColCrew:          task.Workforce = v;  return;
            case DynamicObjects.ColProcedure:     task.Method = v;     return;
            case DynamicObjects.ColMaterial:      task.Material = v;   return;
            case DynamicObjects.ColPlanNumber:    task.DesignSpec = v; return;
            case DynamicObjects.ColInspector:     task.Supervisor = v; return;
            // Duration counts both ends, so with an effective start on day 10 and 5 days the end
            // becomes day 14. With no start but an existing end, the start is moved back instead.
            // A non-positive or unparsable value only clears DurationDays.
            case DynamicObjects.ColDurationDays:
                if (int.TryParse(v, out int dp) && dp > 0)
                {
                    task.DurationDays = dp;
                    if (task.GetEffectiveStartDate(_pin.Tasks) is { } sp)
                        task.EndDate = sp.AddDays(dp - 1);
                    else if (task.EndDate.HasValue)
                        task.StartDate = task.EndDate.Value.AddDays(-(dp - 1));
                }
                else
                    task.DurationDays = null;
                return;
            case DynamicObjects.ColPlanStart:
                // A locked start ignores the paste, empty text clears the start, and text that
                // cannot be parsed changes nothing.
                if (task.IsStartDateLocked) return;
                if (string.IsNullOrEmpty(v)) { task.StartDate = null; return; }
                if (SmartDateParser.TryParse(v, out DateTime psd, out _))
                {
                    task.StartDate = psd.Date;
                    // An existing end not earlier than the new start sets the duration (start day
                    // 10, end day 14 gives 5); otherwise an existing positive duration moves the
                    // end.
                    if (task.EndDate.HasValue && task.EndDate.Value >= task.StartDate.Value)
                        task.DurationDays = (task.EndDate.Value.Date - task.StartDate.Value.Date).Days + 1;
                    else if (task.DurationDays.HasValue && task.DurationDays.Value > 0)
                        task.EndDate = task.StartDate.Value.AddDays(task.DurationDays.Value - 1);
                }
                return;
            case DynamicObjects.ColPlanEnd:
                if (task.IsEndDateLocked) return;
                if (string.IsNullOrEmpty(v)) { task.EndDate = null; return; }
                if (SmartDateParser.TryParse(v, out DateTime ped, out _))
                {
                    task.EndDate = ped.Date;
                    // Unlike the start case, duration is measured from GetEffectiveStartDate; when
                    // that is missing or later than the new end, an existing duration moves
                    // StartDate back instead.
                    var eStart = task.GetEffectiveStartDate(_pin.Tasks);
                    if (eStart.HasValue && task.EndDate.Value >= eStart.Value.Date)
                        task.DurationDays = (task.EndDate.Value.Date - eStart.Value.Date).Days + 1;
                    else if (task.DurationDays.HasValue && task.DurationDays.Value > 0)
                        task.StartDate = task.EndDate.Value.AddDays(-(task.DurationDays.Value - 1));
                }
                return;
            case DynamicObjects.ColDailyReport:
                ApplyDailyReportToTask(task, v);
                return;
        }
    }
}
