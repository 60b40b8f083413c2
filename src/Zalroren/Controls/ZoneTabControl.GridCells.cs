/*
 * Custom-draws the cells of this control's task grid and handles the floating date picker that
 * edits date cells. For each column it handles, the paint handler draws only the background,
 * border and selection, then draws its own content (an indented coloured marker for descriptions,
 * badges for counts and assignee/section, a calendar glyph for dates, wrapped text for numeric
 * columns) and sets Handled so the grid skips its default drawing. The mouse-move handler uses the
 * same indent rule as the painter to show a hand cursor over the marker area. The calendar key
 * handler shares the editingDateCell field with the control: Escape and Delete clear it and hide
 * the picker. Small helpers compare pins by id and resolve column headers from per-pin overrides
 * before falling back to localized text.
 */
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.Json;
using System.Windows.Forms;
using System.Linq;
using ClosedXML.Excel;
using PdfSharp.Pdf;
using PdfSharp.Drawing;

namespace Zalroren.Controls;

public partial class ZoneTabControl : UserControl
{
    /// <summary>
    /// Every branch needs both indexes to be 0 or more, so header cells keep default painting;
    /// columns not listed below leave Handled false and are also painted by the grid.
    /// </summary>
    private void dataGridView_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
    {
        if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && dataGridView.Columns[e.ColumnIndex].Name == L_Desc)
        {
            var dgvRow = (DataGridViewRow)dataGridView.Rows[e.RowIndex];
            var task = dgvRow.Tag as TaskItem;
            // A description row whose Tag is not a TaskItem drops to the generic branch below,
            // which has no description case, so the grid paints it normally.
            if (task != null)
            {
                // Only background, border and (when selected) selection background are painted
                // here; the 0 for an unselected cell leaves the flag set unchanged, and all
                // content is drawn by hand below.
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | ((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ? DataGridViewPaintParts.SelectionBackground : 0));

                // Each indent level shifts the marker 20 px, capped at 140, so levels above 7 look
                // alike and negative levels clamp to 0; e.g. level 3 gives 60, putting the marker
                // centre 72 px from the cell's left edge.
                int indent = Math.Clamp(task.IndentLevel * 20, 0, 140);
                int markerRadius = task.IsSubTask ? 4 : 5;
                int centerX = e.CellBounds.Left + 12 + indent;
                int centerY = e.CellBounds.Top + e.CellBounds.Height / 2;

                // A null or empty HexColor falls back to a fixed grey fill.
                using (var fillBrush = new SolidBrush(ColorTranslator.FromHtml(string.IsNullOrEmpty(task.HexColor) ? "#9E9E9E" : task.HexColor)))
                {
                    e.Graphics!.FillEllipse(fillBrush, centerX - markerRadius, centerY - markerRadius, markerRadius * 2, markerRadius * 2);
                }
                using (var outerPen = new Pen(Color.White, 1.2f))
                {
                    e.Graphics!.DrawEllipse(outerPen, centerX - markerRadius, centerY - markerRadius, markerRadius * 2, markerRadius * 2);
                }

                // A task counts as a parent when any task in the pin names it as ParentTaskId;
                // this scans the whole task list for every painted description cell.
                var isParentTask = pin.Tasks.Any(t => t.ParentTaskId == task.Id);
                // Subtasks use 8.5 pt italic, parents 9.5 pt bold and all other tasks 9 pt
                // regular, in the cell style's font family or the control's when the style is
                // null.
                using var font = task.IsSubTask
                    ? new Font(e.CellStyle?.Font.FontFamily ?? this.Font.FontFamily, (float)8.5, FontStyle.Italic)
                    : isParentTask
                        ? new Font(e.CellStyle?.Font.FontFamily ?? this.Font.FontFamily, (float)9.5, FontStyle.Bold)
                        : new Font(e.CellStyle?.Font.FontFamily ?? this.Font.FontFamily, (float)9, FontStyle.Regular);
                // Subtask layout: with radius 4 the arrow glyph sits in a 16 px slot starting 10
                // px right of the marker centre, and the text starts 28 px right of it.
                if (task.IsSubTask)
                {
                    using var childFont = new Font(e.CellStyle?.Font.FontFamily ?? this.Font.FontFamily, (float)9, FontStyle.Regular);
                    var prefixTextColor = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected
                        ? e.CellStyle?.SelectionForeColor ?? Color.White
                        : ThemeManager.TextMuted;
                    var prefixRect = new Rectangle(centerX + markerRadius + 6, e.CellBounds.Top, 16, e.CellBounds.Height);
                    TextRenderer.DrawText(e.Graphics!, "↳", childFont, prefixRect, prefixTextColor, TextFormatFlags.VerticalCenter);

                    var tx = centerX + markerRadius + 24;
                    // The width subtracts the text's offset from the cell's left edge plus a 2 px
                    // right margin, so long text ends in an ellipsis inside the cell.
                    var textRect = new Rectangle(tx, e.CellBounds.Top, e.CellBounds.Width - (tx - e.CellBounds.Left + 2), e.CellBounds.Height);
                    TextRenderer.DrawText(
                        e.Graphics!,
                        e.Value?.ToString() ?? "",
                        font,
                        textRect,
                        (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected
                            ? e.CellStyle?.SelectionForeColor ?? Color.White
                            : e.CellStyle?.ForeColor ?? ThemeManager.Text,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix
                    );
                    e.Handled = true;
                }
                else
                {
                    // Parent tasks get a "▼ " prefix; other top-level tasks show the value alone,
                    // starting 6 px right of the marker's edge.
                    var textDrawn = (isParentTask ? "▼ " : "") + e.Value?.ToString();
                    var textRect = new Rectangle(centerX + markerRadius + 6, e.CellBounds.Top, e.CellBounds.Width - (centerX + markerRadius + 8 - e.CellBounds.Left), e.CellBounds.Height);
                    TextRenderer.DrawText(
                        e.Graphics!,
                        textDrawn,
                        font,
                        textRect,
                        (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected
                            ? e.CellStyle?.SelectionForeColor ?? Color.White
                            : e.CellStyle?.ForeColor ?? ThemeManager.Text,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix
                    );
                    e.Handled = true;
                }

                // Returning here keeps the generic column checks below from painting over the
                // description cell.
                return;
            }
        }

        if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
        {
            var colName = dataGridView.Columns[e.ColumnIndex].Name;
            var isSelected = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;

            if (colName == L_Count)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | (isSelected ? DataGridViewPaintParts.SelectionBackground : 0));
                // The count badge is inset 4 px horizontally and 3 px vertically, but never
                // smaller than 20 by 18 px.
                var pillRect = new Rectangle(e.CellBounds.X + 4, e.CellBounds.Y + 3, Math.Max(20, e.CellBounds.Width - 8), Math.Max(18, e.CellBounds.Height - 6));
                var bgColor = ThemeManager.IsDark ? Color.FromArgb(45, 50, 60) : Color.FromArgb(235, 240, 245);
                var outlineColor = ThemeManager.IsDark ? Color.FromArgb(70, 75, 88) : ThemeManager.Border;

                using (var pillBg = new SolidBrush(bgColor))
                    e.Graphics!.FillRectangle(pillBg, pillRect);
                using (var pillBorder = new Pen(outlineColor, 1))
                    e.Graphics!.DrawRectangle(pillBorder, pillRect);

                // A null value is shown as "0".
                var label = e.Value?.ToString() ?? "0";
                var textColor = ThemeManager.IsDark ? Color.FromArgb(220, 230, 240) : Color.FromArgb(40, 45, 55); // on a selected row too: the pill keeps its colour
                TextRenderer.DrawText(
                    e.Graphics!,
                    label,
                    e.CellStyle?.Font ?? dataGridView.Font,
                    pillRect,
                    textColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                );
                e.Handled = true;
                return;
            }

            // Assignee and section cells show a centred square badge with the fixed letter "A";
            // the cell's value is not drawn.
            if (colName == L_Assignee || colName == L_Section)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | (isSelected ? DataGridViewPaintParts.SelectionBackground : 0));
                // The side is the smallest of 24, width − 6 and height − 4; e.g. a 22 px tall, 80
                // px wide cell gives an 18 px badge.
                var pillSize = Math.Min(24, Math.Min(e.CellBounds.Width - 6, e.CellBounds.Height - 4));
                var pillRect = new Rectangle(e.CellBounds.X + (e.CellBounds.Width - pillSize) / 2, e.CellBounds.Y + (e.CellBounds.Height - pillSize) / 2, pillSize, pillSize);
                var bgColor = ThemeManager.IsDark ? Color.FromArgb(45, 50, 60) : Color.FromArgb(235, 240, 245);
                var outlineColor = ThemeManager.IsDark ? Color.FromArgb(70, 75, 88) : ThemeManager.Border;

                using (var pillBg = new SolidBrush(bgColor))
                    e.Graphics!.FillRectangle(pillBg, pillRect);
                using (var pillBorder = new Pen(outlineColor, 1))
                    e.Graphics!.DrawRectangle(pillBorder, pillRect);

                var letter = "A";
                var textColor = ThemeManager.IsDark ? Color.FromArgb(200, 215, 230) : Color.FromArgb(40, 50, 60); // on a selected row too: the pill keeps its colour
                using var avatarFont = new Font(AppFonts.SymbolFontFamily, 9, FontStyle.Bold);
                TextRenderer.DrawText(
                    e.Graphics!,
                    letter,
                    avatarFont,
                    pillRect,
                    textColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                );
                e.Handled = true;
                return;
            }

            if (colName == L_Date || colName == L_EndDate)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | (isSelected ? DataGridViewPaintParts.SelectionBackground : 0));
                var dateText = e.Value?.ToString() ?? "";
                // Text width leaves 24 px on the right for the calendar glyph, which is drawn in a
                // 14 px slot starting 16 px from the right edge.
                var textRect = new Rectangle(e.CellBounds.X + 6, e.CellBounds.Y, Math.Max(0, e.CellBounds.Width - 24), e.CellBounds.Height);
                TextRenderer.DrawText(
                    e.Graphics!,
                    dateText,
                    e.CellStyle?.Font ?? dataGridView.Font,
                    textRect,
                    isSelected ? e.CellStyle?.SelectionForeColor ?? Color.White : e.CellStyle?.ForeColor ?? ThemeManager.Text,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix
                );

                var iconRect = new Rectangle(e.CellBounds.Right - 16, e.CellBounds.Y, 14, e.CellBounds.Height);
                // The glyph turns plain white on selected rows, whatever SelectionForeColor the
                // style has.
                var calColor = isSelected ? Color.White : ThemeManager.TextMuted;
                using (var calFont = new Font(AppFonts.SymbolFontFamily, 7.5f))
                {
                    TextRenderer.DrawText(e.Graphics!, "📅", calFont, iconRect, calColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    e.Handled = true;
                }
                return;
            }

            // These columns use WordBreak without VerticalCenter, so long values wrap from the top
            // of a rectangle inset 6 px left and 3 px top and bottom.
            if (colName == L_Forecast || colName == L_ActualDays
                || colName == L_Total || colName == L_Done
                || colName == L_People || colName == L_Progress)
            {
                e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | (isSelected ? DataGridViewPaintParts.SelectionBackground : 0));
                var valueText = e.Value?.ToString() ?? "";
                var textRect = new Rectangle(e.CellBounds.X + 6, e.CellBounds.Y + 3, Math.Max(0, e.CellBounds.Width - 10), Math.Max(0, e.CellBounds.Height - 6));
                var txColor = isSelected ? e.CellStyle?.SelectionForeColor ?? Color.White : e.CellStyle?.ForeColor ?? ThemeManager.Text;
                TextRenderer.DrawText(
                    e.Graphics!,
                    valueText,
                    e.CellStyle?.Font ?? dataGridView.Font,
                    textRect,
                    txColor,
                    TextFormatFlags.Left | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix
                );
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// The hand cursor appears only over the description cell's first 24 px after the indent; a row
    /// without a TaskItem uses indent 0, and every other position restores the default cursor.
    /// </summary>
    private void dataGridView_CellMouseMove(object? sender, DataGridViewCellMouseEventArgs e)
    {
        if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && dataGridView.Columns[e.ColumnIndex].Name == L_Desc)
        {
            var cellRect = dataGridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            // The pointer comes from the screen cursor position converted to grid client
            // coordinates, which matches the display rectangle's coordinate space.
            var mousePos = dataGridView.PointToClient(Cursor.Position);
            
            var task = dataGridView.Rows[e.RowIndex].Tag as TaskItem;
            int indent = task != null ? Math.Clamp(task.IndentLevel * 20, 0, 140) : 0;

            // E.g. indent 40 gives a hand for offsets 40 through 64, which covers the marker drawn
            // at offset 52.
            if (mousePos.X - cellRect.Left >= indent && mousePos.X - cellRect.Left <= indent + 24)
            {
                dataGridView.Cursor = Cursors.Hand;
                return;
            }
        }
        dataGridView.Cursor = Cursors.Default;
    }

    // ── Helpers ──

    private void dateCalendar_ValueChanged(object? sender, EventArgs e) => commitCalendarDate();
    /// <summary>
    /// Both value changes and losing focus or closing commit through the same method, so every way
    /// of leaving the picker stores the date.
    /// </summary>
    private void dateCalendar_BlurOrCloseUp(object? sender, EventArgs e) => commitCalendarDate();

    private void dateCalendar_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter to commit, Esc to hide, Delete to clear
        if (e.KeyCode == Keys.Enter)
        {
            commitCalendarDate();
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Escape)
        {
            // Escape drops the edit target and hides the picker without writing any value.
            editingDateCell = null;
            dateCalendar.Visible = false;
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
        {
            // Clear the date on Delete/Backspace
            if (editingDateCell != null && editingDateCell.RowIndex >= 0 && editingDateCell.RowIndex < dataGridView.RowCount)
            {
                // The row index and column name are read before editingDateCell is cleared below,
                // because the row lookup and the editor jump still need them.
                int rowIdx = editingDateCell.RowIndex;
                string col = editingDateCell.OwningColumn.Name;
                var task = dataGridView.Rows[rowIdx].Tag as TaskItem;
                if (task != null)
                {
                    // The snapshot is recorded before the date is changed, and MarkDirty runs only
                    // after both the task and the cell have been cleared.
                    _projectService.RecordSnapshot();
                    if (col == L_Date) task.StartDate = null;
                    else if (col == L_EndDate) task.EndDate = null;
                    // Clearing the cell too lets the grid show the empty date without a reload.
                    editingDateCell.Value = null;
                    _projectService.MarkDirty();
                }
                editingDateCell = null;
                dateCalendar.Visible = false;
                // Open inline editor for the same row
                if (dataGridView.Columns.Contains(L_Desc) && rowIdx < dataGridView.RowCount)
                {
                    // BeginEdit(true) opens the description editor with its whole text selected.
                    dataGridView.CurrentCell = dataGridView.Rows[rowIdx].Cells[L_Desc];
                    dataGridView.BeginEdit(true);
                }
            }
            // Delete and Backspace are marked handled even when no date cell is being edited.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Both predicates compare only the pin id with this control's pin.
    /// </summary>
    private bool MatchesPin(Pin p) => p.Id == pin.Id;
    private bool MatchesLinked(Pin p) => p.Id == pin.Id;

    private void ReloadGrid()
    {
        // Any open cell editor is committed before ApplyViewPreset rebuilds the view.
        dataGridView.EndEdit();
        ApplyViewPreset();
    }

    /// <summary>Finds a task in the pin by its id.</summary>
    private TaskItem? FindTask(Guid id)
    {
        // Returns null when no task in the pin has the id.
        var t = pin.Tasks.Find(x => x.Id == id);
        return t;
    }

    /// <summary>
    /// True for this pin, the pin it links to, and any pin linked to the same target; when this pin
    /// has no link, the target is its own id, e.g. a pin linked to this one counts as in the
    /// project.
    /// </summary>
    private bool IsInMyProject(Pin p)
        => p.Id == pin.Id || p.Id == pin.LinkedPinId || p.LinkedPinId == (pin.LinkedPinId ?? pin.Id);

    private bool OwnsTask(Pin p) => p.Id == pin.Id;

    /// <summary>
    /// A per-pin header override wins; otherwise the text comes from localization under "Col." plus
    /// the key, with the given fallback.
    /// </summary>
    private string GetColText(string key, string fallback)
    {
        if (pin.ColumnHeaders.TryGetValue(key, out var h)) return h;
        return Zalroren.Services.LocalizationService.T("Col." + key, fallback);
    }

    private string GetHeaderText(string key, string fallback)
    {
        // Uses the same lookup order as GetColText: the pin's override, then the localized "Col."
        // key.
        if (pin.ColumnHeaders.TryGetValue(key, out var h)) return h;
        return Zalroren.Services.LocalizationService.T("Col." + key, fallback);
    }
}
