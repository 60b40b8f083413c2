/*
 * Reapplies the current theme colours to the control and its child controls. ThemeManager.Apply
 * runs first. The grid, canvas, buttons, search box and check boxes then get explicit colours,
 * each behind a null check so that controls not yet created are skipped.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class ZoneTabControl
{
    public void ApplyTheme()
    {
        ThemeManager.Apply(this);
        if (grid != null)
        {
            grid.BackgroundColor = ThemeManager.Background;
            grid.GridColor = ThemeManager.Border;

            grid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            grid.DefaultCellStyle.BackColor = ThemeManager.GridRow;
            grid.DefaultCellStyle.ForeColor = ThemeManager.Text;
            grid.AlternatingRowsDefaultCellStyle.BackColor = ThemeManager.GridRowAlt;
            grid.AlternatingRowsDefaultCellStyle.ForeColor = ThemeManager.Text;
            grid.RowHeadersDefaultCellStyle.BackColor = ThemeManager.SurfaceAlt;
            grid.RowHeadersDefaultCellStyle.ForeColor = ThemeManager.TextMuted;
            grid.RowHeadersDefaultCellStyle.SelectionBackColor = ThemeManager.Primary;
            grid.RowHeadersDefaultCellStyle.SelectionForeColor = Color.White;

            // Darker blue header for visual distinction
            grid.ColumnHeadersDefaultCellStyle.BackColor = ThemeManager.IsDark
                ? Color.FromArgb(32, 64, 96) : Color.FromArgb(41, 128, 185);
            grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            // The header selection colours equal the normal ones, so a selected column header
            // keeps its look.
            grid.ColumnHeadersDefaultCellStyle.SelectionBackColor =
                grid.ColumnHeadersDefaultCellStyle.BackColor;
            grid.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.White;

            // 动态重绘现有行的颜色
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                // Row-level styles take precedence over the grid defaults, so each existing row
                // gets its alternating colour again: even rows use GridRow and odd rows use
                // GridRowAlt.
                var row = grid.Rows[i];
                Color rowBack = (i % 2 == 0) ? ThemeManager.GridRow : ThemeManager.GridRowAlt;
                row.DefaultCellStyle.BackColor = rowBack;
                row.DefaultCellStyle.ForeColor = ThemeManager.Text;

                var task = row.Tag as TaskItem;
                if (task != null)
                {
                    // Row effects run after the base colours, so they are applied on top of them.
                    ApplyRowEffects(row, task);
                }
            }
            // The grid is repainted once, after every row is styled.
            grid.Invalidate();
        }
        if (_grpCanvas != null)
        {
            _grpCanvas.BackColor = ThemeManager.CanvasBg;
            _grpCanvas.Invalidate();
        }
        if (btnLegend != null)
        {
            UpdateLegendButtonStyle();
        }
        if (btnResetView != null)
        {
            btnResetView.BackColor = ThemeManager.SurfaceAlt;
            btnResetView.ForeColor = ThemeManager.Text;
            btnResetView.FlatAppearance.BorderColor = ThemeManager.Border;
        }
        if (btnFullScreen != null)
        {
            btnFullScreen.BackColor = ThemeManager.SurfaceAlt;
            // Unlike the reset button, the full-screen button uses the muted text colour.
            btnFullScreen.ForeColor = ThemeManager.TextMuted;
            btnFullScreen.FlatAppearance.BorderColor = ThemeManager.Border;
        }
        if (_txtSearch != null)
        {
            _txtSearch.BackColor = ThemeManager.Background;
            _txtSearch.ForeColor = ThemeManager.Text;
        }
        if (_btnClearFilter != null)
        {
            _btnClearFilter.BackColor = ThemeManager.SurfaceAlt;
            _btnClearFilter.ForeColor = ThemeManager.Text;
            _btnClearFilter.FlatAppearance.BorderColor = ThemeManager.Border;
        }
        if (_chkShowAllResults != null)
        {
            _chkShowAllResults.ForeColor = ThemeManager.Text;
        }
        if (_chkShowSeqNos != null)
        {
            _chkShowSeqNos.ForeColor = ThemeManager.Text;
            _chkShowSeqNos.FlatAppearance.BorderColor = ThemeManager.Border;
        }
    }
}
