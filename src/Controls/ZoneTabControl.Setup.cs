/*
 * Builds and refreshes the zone's task grid and toolbar text for the current language.
 * ApplyLanguage is the full refresh path: it resets control texts, rebuilds every grid column
 * through InitializeControls, then refills rows through LoadData. Column headers combine a
 * customisable name from GetColumnName with a suffix from GetOrigHeader, and column visibility
 * follows the hidden-column settings stored on currentZone. Each grid row keeps its TaskItem in
 * Row.Tag, and order numbering, the numbered combo list and row content all read it from there, so
 * rows must be added before those steps run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls
{
    public partial class ZoneTabControl : UserControl
    {
        /// <summary>
        /// Each control is null-checked, so this can run before every toolbar item exists. Because
        /// InitializeControls clears and recreates all columns, the language-dependent header and
        /// category combo texts are rebuilt here; LoadData must follow, since clearing the columns
        /// leaves the grid without usable rows.
        /// </summary>
        public void ApplyLanguage()
        {
            if (btnAddTask != null) btnAddTask.Text = AppIcon.AddPrefix + (LocalizationService.IsEnglish ? AppIcon.TaskShort : AppIcon.Subtask);
            UpdateAddTaskTooltip();
            if (btnExport != null) btnExport.Text = LocalizationService.T(aua.ben.Mx(), aua.ben.aQU());
            if (chkShowCompleted != null) chkShowCompleted.Text = (LocalizationService.IsEnglish ? aua.ben.aQV() : aua.ben.aQu());
            if (btnOpenFolder != null) btnOpenFolder.Text = LocalizationService.T(aua.ben.MZ(), aua.ben.aQw());
            if (btnWorkAssign != null) { btnWorkAssign.Text = aua.ben.aQX() + (LocalizationService.IsEnglish ? aua.ben.aQY() : aua.ben.aQx()); btnWorkAssign.ToolTipText = (LocalizationService.IsEnglish ? aua.ben.aQZ() : aua.ben.aQy()); }
            if (btnManageDropdown != null) btnManageDropdown.Text = LocalizationService.T(aua.ben.mn(), aua.ben.mO());
            if (lblPlacementInstructions != null) lblPlacementInstructions.Text = aua.ben.aap() + (LocalizationService.IsEnglish ? aua.ben.aqd() : aua.ben.aIk());
            if (btnPlacementCancel != null) btnPlacementCancel.Text = LocalizationService.T(aua.ben.lY(), aua.ben.ly());
            // The preserve-ratio checkbox reuses the add-task ToolTip instance for its own hint
            // rather than a separate ToolTip.
            if (chkPreserveRatio != null) { chkPreserveRatio.Text = aua.ben.aqf(); _btnAddTaskTooltip.SetToolTip(chkPreserveRatio, LocalizationService.IsEnglish ? aua.ben.aqg() : aua.ben.aqG()); }
            RefreshToolbarLabels();
            InitializeControls();
            LoadData();
            RefreshSummaryPanel();
        }

        /// <summary>
        /// Returns the header suffix for a column key: one suffix for staticScheduleColumn, a
        /// mode-dependent one for staticCompletionColumn (it changes with isPlacementMode), and a
        /// default for every other key.
        /// </summary>
        private string GetOrigHeader(string c)
        {
            if (staticScheduleColumn == c) return aua.ben.aRV();
            if (staticCompletionColumn == c) return isPlacementMode ? aua.ben.aRW() : aua.ben.aRv();
            return aua.ben.aBz();
        }

        /// <summary>
        /// Re-labels existing columns without rebuilding them, skipping any key the grid lacks. The
        /// by(), VA(), aRj() and aRK() columns are not in the list, so their headers stay as
        /// InitializeControls set them.
        /// </summary>
        private void ApplyCustomColumnHeaders()
        {
            string[] baseColumns = new[] { aua.ben.O(), aua.ben.v(), aua.ben.o(), aua.ben.bt(), aua.ben.bu(), aua.ben.bv(), aua.ben.bw(), aua.ben.bx(), aua.ben.m(), aua.ben.CA(), aua.ben.CB(), aua.ben.CC(), aua.ben.CD(), aua.ben.CE(), aua.ben.N(), aua.ben.Cf(), aua.ben.Cg() };
            foreach (string col in baseColumns)
            {
                if (dgvTasks.Columns.Contains(col))
                {
                    // Maps each column key to the default label it was created with in
                    // InitializeControls, so GetColumnName gets the same fallback as at creation;
                    // a key with no arm falls back to itself.
                    string orig = col switch
                    {
                        _ when col == aua.ben.O() => aua.ben.bs(),
                        _ when col == aua.ben.v() => aua.ben.uy(),
                        _ when col == aua.ben.o() => aua.ben.bT(),
                        _ when col == aua.ben.bt() => aua.ben.bU(),
                        _ when col == aua.ben.bu() => aua.ben.bV(),
                        _ when col == aua.ben.bv() => aua.ben.mT(),
                        _ when col == aua.ben.bw() => aua.ben.bX(),
                        _ when col == aua.ben.bx() => aua.ben.mW(),
                        _ when col == aua.ben.m() => aua.ben.bz(),
                        _ when col == aua.ben.CA() => aua.ben.Ca(),
                        _ when col == aua.ben.CB() => aua.ben.Cb(),
                        _ when col == aua.ben.CC() => aua.ben.Cc(),
                        _ when col == aua.ben.CD() => aua.ben.Cd(),
                        _ when col == aua.ben.CE() => aua.ben.Ce(),
                        _ when col == aua.ben.N() => aua.ben.CF(),
                        _ when col == aua.ben.Cf() => aua.ben.Ne(),
                        _ when col == aua.ben.Cg() => aua.ben.NG(),
                        _ => col
                    };
                    string custom = GetColumnName(col, orig);
                    // The suffix is appended after the custom name, so a renamed column still
                    // carries its schedule/completion suffix.
                    dgvTasks.Columns[col].HeaderText = custom + GetOrigHeader(col);
                }
            }
        }

        /// <summary>
        /// Clearing first keeps repeated calls, such as from ApplyLanguage, from stacking duplicate
        /// columns. Columns are added in display order, and the Name values are the keys that other
        /// code uses to look up cells.
        /// </summary>
        private void InitializeControls()
        {
            dgvTasks.Columns.Clear();
            // One style instance is shared by every centered column, so changing it on one column
            // changes all of them.
            var centerStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter };

            // Frozen on the first column keeps it in view while the rest scroll sideways.
            // Programmatic sort mode shows the sort glyph but leaves the sorting itself to code.
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.O(), HeaderText = GetColumnName(aua.ben.O(), aua.ben.bs()) + GetOrigHeader(aua.ben.O()), Width = 220, Frozen = true, SortMode = DataGridViewColumnSortMode.Programmatic });
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.v(), HeaderText = GetColumnName(aua.ben.v(), aua.ben.uy()) + GetOrigHeader(aua.ben.v()), Width = 140, ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic });
            var cmbCat = new DataGridViewComboBoxColumn
            {
                Name = aua.ben.o(),
                HeaderText = GetColumnName(aua.ben.o(), aua.ben.bT()) + GetOrigHeader(aua.ben.o()),
                Width = 140,
                FlatStyle = FlatStyle.Flat,
                SortMode = DataGridViewColumnSortMode.Programmatic
            };
            // The category choices are fixed at build time for the current language, so a language
            // switch needs this method to run again to swap the lists.
            object[] oaz = LocalizationService.IsEnglish ? new object[] { aua.ben.aRY(), aua.ben.aRy(), aua.ben.aRZ(), aua.ben.aRz(), aua.ben.rK(), aua.ben.arA(), aua.ben.ara(), aua.ben.arB(), aua.ben.arb(), aua.ben.arC() } : new object[] { aua.ben.rl(), aua.ben.sE(), aua.ben.sA(), aua.ben.aRw(), aua.ben.aRX(), aua.ben.rt(), aua.ben.rr(), aua.ben.Fu(), aua.ben.rP(), aua.ben.aRx() };
            cmbCat.Items.AddRange(oaz);
            dgvTasks.Columns.Add(cmbCat);
            dgvTasks.Columns.Add(new DataGridViewComboBoxColumn { Name = aua.ben.bt(), HeaderText = GetColumnName(aua.ben.bt(), aua.ben.bU()) + GetOrigHeader(aua.ben.bt()), Width = 130, FlatStyle = FlatStyle.Flat, SortMode = DataGridViewColumnSortMode.Programmatic });
            var colWorkPerson = new DataGridViewTextBoxColumn { Name = aua.ben.bu(), HeaderText = GetColumnName(aua.ben.bu(), aua.ben.bV()) + GetOrigHeader(aua.ben.bu()), Width = 110, SortMode = DataGridViewColumnSortMode.Programmatic, DefaultCellStyle = centerStyle };
            colWorkPerson.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colWorkPerson);
            var colFixedFrom = new DataGridViewTextBoxColumn { Name = aua.ben.bv(), HeaderText = GetColumnName(aua.ben.bv(), aua.ben.mT()) + GetOrigHeader(aua.ben.bv()), Width = 115, SortMode = DataGridViewColumnSortMode.Programmatic, DefaultCellStyle = centerStyle };
            colFixedFrom.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colFixedFrom);
            var colScheduledStart = new DataGridViewTextBoxColumn { Name = aua.ben.bw(), HeaderText = GetColumnName(aua.ben.bw(), aua.ben.bX()) + GetOrigHeader(aua.ben.bw()), Width = 80, SortMode = DataGridViewColumnSortMode.Programmatic, DefaultCellStyle = centerStyle };
            colScheduledStart.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colScheduledStart);
            var colFixedTo = new DataGridViewTextBoxColumn { Name = aua.ben.bx(), HeaderText = GetColumnName(aua.ben.bx(), aua.ben.mW()) + GetOrigHeader(aua.ben.bx()), Width = 115, SortMode = DataGridViewColumnSortMode.Programmatic, DefaultCellStyle = centerStyle };
            colFixedTo.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colFixedTo);
            // This combo starts empty; PopulateWorkPersonComboBox fills it after the rows load. It
            // is also not sortable and gets no GetOrigHeader suffix, unlike the text columns.
            var colScheduledEnd = new DataGridViewComboBoxColumn { Name = aua.ben.by(), HeaderText = GetColumnName(aua.ben.by(), aua.ben.bZ()), Width = 160, FlatStyle = FlatStyle.Flat, SortMode = DataGridViewColumnSortMode.NotSortable, DefaultCellStyle = centerStyle };
            colScheduledEnd.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colScheduledEnd);
            var colDuration = new DataGridViewTextBoxColumn { Name = aua.ben.m(), HeaderText = GetColumnName(aua.ben.m(), aua.ben.bz()) + GetOrigHeader(aua.ben.m()), Width = 110, SortMode = DataGridViewColumnSortMode.Programmatic, DefaultCellStyle = centerStyle };
            colDuration.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colDuration);
            var colIdealMaterial = new DataGridViewTextBoxColumn { Name = aua.ben.CA(), HeaderText = GetColumnName(aua.ben.CA(), aua.ben.Ca()) + GetOrigHeader(aua.ben.CA()), Width = 110, SortMode = DataGridViewColumnSortMode.Programmatic, DefaultCellStyle = centerStyle };
            colIdealMaterial.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colIdealMaterial);
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.CB(), HeaderText = GetColumnName(aua.ben.CB(), aua.ben.Cb()) + GetOrigHeader(aua.ben.CB()), Width = 110, SortMode = DataGridViewColumnSortMode.Programmatic });
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.CC(), HeaderText = GetColumnName(aua.ben.CC(), aua.ben.Cc()) + GetOrigHeader(aua.ben.CC()), Width = 140, SortMode = DataGridViewColumnSortMode.Programmatic });
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.CD(), HeaderText = GetColumnName(aua.ben.CD(), aua.ben.Cd()) + GetOrigHeader(aua.ben.CD()), Width = 140, SortMode = DataGridViewColumnSortMode.Programmatic });
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.CE(), HeaderText = GetColumnName(aua.ben.CE(), aua.ben.Ce()) + GetOrigHeader(aua.ben.CE()), Width = 140, SortMode = DataGridViewColumnSortMode.Programmatic });
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.N(), HeaderText = GetColumnName(aua.ben.N(), aua.ben.CF()) + GetOrigHeader(aua.ben.N()), Width = 130, SortMode = DataGridViewColumnSortMode.Programmatic });
            // Button columns have no GetColumnName lookup, so they cannot be renamed, and they
            // keep the button column's default of not being sortable.
            var colSpecial = new DataGridViewButtonColumn { Name = aua.ben.VA(), HeaderText = LocalizationService.T(aua.ben.Nc(), aua.ben.ND()), Width = 60, DefaultCellStyle = centerStyle };
            colSpecial.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colSpecial);
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.Cf(), HeaderText = GetColumnName(aua.ben.Cf(), aua.ben.Ne()) + GetOrigHeader(aua.ben.Cf()), Width = 240, SortMode = DataGridViewColumnSortMode.Programmatic });
            var colLocationPin = new DataGridViewButtonColumn { Name = aua.ben.aRj(), HeaderText = aua.ben.arc(), Width = 36, DefaultCellStyle = centerStyle };
            colLocationPin.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colLocationPin);
            dgvTasks.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.Cg(), HeaderText = GetColumnName(aua.ben.Cg(), aua.ben.NG()) + GetOrigHeader(aua.ben.Cg()), Width = 200, SortMode = DataGridViewColumnSortMode.Programmatic });
            // This pin button shares its header text with the aRj() pin column; its visibility is
            // tied to the Cg() column in ApplyColumnVisibility.
            var colMapOriginalPin = new DataGridViewButtonColumn { Name = aua.ben.aRK(), HeaderText = aua.ben.arc(), Width = 36, DefaultCellStyle = centerStyle };
            colMapOriginalPin.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvTasks.Columns.Add(colMapOriginalPin);

            ApplyColumnVisibility();
        }

        /// <summary>
        /// Layout is suspended so that toggling many columns triggers one relayout, and the finally
        /// block resumes it even if a zone lookup throws.
        /// </summary>
        private void ApplyColumnVisibility()
        {
            dgvTasks.SuspendLayout();
            try
            {
                foreach (DataGridViewColumn column in dgvTasks.Columns)
                {
                    // The O() and aRj() columns are never touched here, so zone settings cannot
                    // hide them.
                    if (column.Name != aua.ben.O() && column.Name != aua.ben.aRj())
                    {
                        if (column.Name == aua.ben.aRK())
                        {
                            // This pin column has no hidden-state entry of its own and shows or
                            // hides together with the Cg() column.
                            column.Visible = !currentZone.IsColumnHidden(aua.ben.Cg());
                        }
                        else
                        {
                            column.Visible = !currentZone.IsColumnHidden(column.Name);
                        }
                    }
                }
            }
            finally { dgvTasks.ResumeLayout(); }
            dgvTasks.Invalidate();
        }

        /// <summary>
        /// Fills the by() combo column, the one created as colScheduledEnd, with a
        /// language-dependent first entry followed by one numbered entry per task row. The counter
        /// advances only for rows whose Tag is a TaskItem. For example, rows titled A and B give
        /// the first entry, then bm()+"1"+oP()+"A", then bm()+"2"+oP()+"B".
        /// </summary>
        private void PopulateWorkPersonComboBox()
        {
            if (dgvTasks.Columns[aua.ben.by()] is not DataGridViewComboBoxColumn cmb) return;

            string snc = LocalizationService.IsEnglish ? aua.ben.ard() : aua.ben.arD();
            var names = new List<string> { snc };
            int c = 1;

            foreach (DataGridViewRow row in dgvTasks.Rows)
            {
                if (row.Tag is TaskItem t)
                {
                    names.Add($"{aua.ben.bm()}{c++}{aua.ben.oP()}{t.Title}");
                }
            }

            // The items are replaced wholesale, so a cell whose value is no longer in the list
            // will raise the grid's DataError when it is drawn.
            cmb.Items.Clear();
            cmb.Items.AddRange([.. names]);
        }

        /// <summary>
        /// Overwrites every task's OrderIndex with its list position, starting at 1. Three tasks
        /// get 1, 2 and 3 whatever values they held before.
        /// </summary>
        private void EnsureOrderIndex()
        {
            for (int i = 0; i < currentZone.Tasks.Count; i++)
                currentZone.Tasks[i].OrderIndex = i + 1;
        }

        /// <summary>
        /// Swaps in the given pin as the current zone and redraws the map and grid from it. The
        /// stored view is restored only when ZoneZoom is above 0.05; a stored zoom of 0 keeps the
        /// current zoneZoom and zonePan.
        /// </summary>
        public void UpdatePin(Pin restoredPin)
        {
            currentZone = restoredPin;
            if (txtZoneName != null) txtZoneName.Text = currentZone.Name;
            if (currentZone.ZoneZoom > 0.05f) { zoneZoom = currentZone.ZoneZoom; zonePan = new PointF(currentZone.ZonePanX, currentZone.ZonePanY); }
            SetupMap();
            LoadData();
            RefreshSummaryPanel();
        }

        /// <summary>
        /// Order matters here: indices are renumbered before rows are built, and the numbered combo
        /// list is built after the rows exist, because it reads their Tags. The map invalidate is
        /// null-conditional because the map picture box may not exist.
        /// </summary>
        public void LoadData()
        {
            EnsureOrderIndex();
            dgvTasks.Rows.Clear();
            foreach (var task in currentZone.Tasks)
                AddTaskToGrid(task);
            UpdateOrderNumbers();
            PopulateWorkPersonComboBox();
            UpdateSummary();
            ApplyRowHighlighting();
            RefreshSummaryPanel();
            UpdateMapPanel();
            picTaskMap?.Invalidate();
        }

        /// <summary>
        /// Does nothing unless the grid has a column named aRT(). Otherwise it shows each task's
        /// OrderIndex, falling back to the 1-based row position when the index is 0 or less or the
        /// row carries no TaskItem.
        /// </summary>
        private void UpdateOrderNumbers()
        {
            if (dgvTasks.Columns.Contains(aua.ben.aRT()))
                for (int i = 0; i < dgvTasks.Rows.Count; i++)
                {
                    if (dgvTasks.Rows[i].Tag is TaskItem t)
                        dgvTasks.Rows[i].Cells[aua.ben.aRT()].Value = t.OrderIndex > 0 ? t.OrderIndex : i + 1;
                    else
                        dgvTasks.Rows[i].Cells[aua.ben.aRT()].Value = i + 1;
                }
        }

        /// <summary>
        /// Adds one grid row for a task. The TaskItem is stored in Tag so later steps can map the
        /// row back to its task. Back colour alternates by row index, so index 0 gets GridRow and
        /// index 1 gets GridRowAlt. Cell values come from UpdateRowContent.
        /// </summary>
        private void AddTaskToGrid(TaskItem task)
        {
            int idx = dgvTasks.Rows.Add();
            DataGridViewRow row = dgvTasks.Rows[idx];
            row.Tag = task;
            Color rowColor = idx % 2 == 0 ? ThemeManager.GridRow : ThemeManager.GridRowAlt;
            row.DefaultCellStyle.BackColor = rowColor;
            row.DefaultCellStyle.ForeColor = ThemeManager.Text;
            UpdateRowContent(row, task);
        }
    }
}
