/*
 * Presents a project's drawing sheets, standalone pins, their tasks, the work-type register and
 * linked image assets as grids on five tabs, and writes accepted edits back into the live project
 * model. The constructor serializes the project to a JSON snapshot and builds the tabs and grids.
 * LoadData then fills each grid and stores the model object, or a tuple of objects, in every row's
 * Tag. On Save, ValidateForSave checks the grids in tab order and stops at the first bad cell;
 * only after it passes and an undo snapshot is recorded does DoSave copy cell text back into the
 * tagged objects. The asset tab reads its list from the project service and changes files through
 * per-item callbacks at the moment a button is clicked, not on Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Text.Json;
using System.Linq;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>
/// Modal editor dialog. Callers read DataSaved, or the OK dialog result, to learn whether the
/// project model was changed through Save.
/// </summary>
public class ProjectDataSpreadsheetForm : Form
{
    /// <summary>
    /// The service whose Project object the grids edit. Row Tags point into this live model, so
    /// DoSave changes it in place rather than handing back a copy.
    /// </summary>
    private readonly ProjectService _projectSvc;
    /// <summary>
    /// JSON of the project taken in the constructor, before any grid exists, with the service's
    /// serializer options; only DoReset reads it.
    /// </summary>
    private readonly string _originalDataJson; // 백업용 스냅샷
    
    /// <summary>
    /// Holds five tabs in a fixed order: tasks, pins, sheets, register, assets. ValidateForSave and
    /// DoSave address them by index 0 to 4, so reordering the AddRange call in InitializeUI means
    /// updating those indexes too.
    /// </summary>
    private TabControl _tabControl;
    /// <summary>
    /// Each grid's column Names are Loc.T results, and every later read uses row.Cells[Loc.T(key)].
    /// A key used to read a cell must therefore be the exact key used as the Name when the column
    /// was added, which is not always the header key.
    /// </summary>
    private DataGridView _gridTasks;
    private DataGridView _gridPins;
    private DataGridView _gridSheets;
    private DataGridView _gridDocs;
    private DataGridView _gridAssets;
    // 사진 카테고리 필터 콤보
    private ComboBox _cmbAssetFilter;
    /// <summary>
    /// Shows totals over the full asset list, not just the filtered rows, and is rewritten each
    /// time RefreshAssetTabView runs.
    /// </summary>
    private Label    _lblAssetSummary;

    /// <summary>
    /// Unfiltered list from the project service, replaced wholesale by ReloadAssets. The filter
    /// combo only narrows what is shown from it, and DoSave counts missing files from it regardless
    /// of the current filter.
    /// </summary>
    private List<ProjectAssetItem> _allAssets = new();

    /// <summary>
    /// Set true only at the end of a successful DoSave. Cancel, Escape, Reset and closing the
    /// window leave it false.
    /// </summary>
    public bool DataSaved { get; private set; } = false;

    /// <summary>
    /// InitializeUI must run before LoadData, because LoadData fills grids that InitializeUI
    /// creates; swapping them would hit null grid fields.
    /// </summary>
    public ProjectDataSpreadsheetForm(ProjectService svc)
    {
        _projectSvc = svc;
        // Captured before any editing, so it reflects the project as it was when the dialog
        // opened.
        _originalDataJson = JsonSerializer.Serialize(_projectSvc.Project, ProjectService.JsonOpts);

        Text = LocalizationService.IsEnglish
            ? (Loc.T("MsgDataEditor")) + _projectSvc.Project.Name
            : (Loc.T("MsgDataEditor")) + _projectSvc.Project.Name;
        // Sets the starting size; MinimumSize keeps the header, filter bar and footer buttons from
        // being squeezed below a usable width.
        Size = new Size(1260, 760);
        MinimumSize = new Size(980, 580);
        StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.Sizable;
        MaximizeBox = true;
        MinimizeBox = false;
        ShowInTaskbar = false;
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;
        // The font family name comes from a localization lookup, the same lookup used for every
        // font built in this form.
        Font = new Font(Loc.T("MsgN442"), 9.5f);

        // Applying the title-bar theme needs a window handle, so it runs once the handle exists
        // and again at Shown.
        HandleCreated += (_, _) =>
        {
            ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);
        };

        Shown += (_, _) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);
        InitializeUI();
        LoadData(_projectSvc.Project);
    }

    /// <summary>
    /// Builds the header, the tab control with its five grids and the footer buttons; it only lays
    /// out controls and loads no data.
    /// </summary>
    private void InitializeUI()
    {
        // --- 헤더 ---
        var pnlHeader = new Panel { Dock = DockStyle.Top, Height = 60, BackColor = ThemeManager.SurfaceAlt, Padding = new Padding(16, 8, 16, 8) };
        // Draws a one-pixel line along the panel's bottom edge, recomputed from the current size
        // on every repaint so it follows resizes.
        pnlHeader.Paint += (s, e) =>
        {
            using var pen = new Pen(ThemeManager.Border, 1);
            e.Graphics.DrawLine(pen, 0, pnlHeader.Height - 1, pnlHeader.Width, pnlHeader.Height - 1);
        };

        var lblTitle = new Label
        {
            Text      = LocalizationService.IsEnglish ? (Loc.T("MsgDataTableEdit")) : (Loc.T("MsgDataTableEdit")),
            Font      = new Font(Loc.T("MsgN442"), 11, FontStyle.Bold),
            ForeColor = ThemeManager.Primary,
            Location  = new Point(14, 8),
            AutoSize  = true
        };
        var lblHint = new Label
        {
            Text      = LocalizationService.IsEnglish ? (Loc.T("MsgHintDataTableEdit")) : (Loc.T("MsgHintDataTableEdit")),
            Font      = new Font(Loc.T("MsgN442"), 8.5f),
            ForeColor = ThemeManager.TextMuted,
            Location  = new Point(14, 32),
            AutoSize  = true
        };
        pnlHeader.Controls.AddRange(new Control[] { lblTitle, lblHint });

        // --- 탭 컨트롤 (Dark 테마 커스텀) ---
        _tabControl = new DarkTabControl
        {
            Dock     = DockStyle.Fill,
            DrawMode = TabDrawMode.OwnerDrawFixed,
            ItemSize = new Size(165, 36),
            Font     = new Font(Loc.T("MsgN442"), 9.5f, FontStyle.Regular)
        };
        // The owner-draw mode set above means tab captions appear only because CustomDrawTab
        // paints them.
        _tabControl.DrawItem += CustomDrawTab;
        // Switching tabs lays out the tab's first child, the scroll-bar wrapper panel, again, so a
        // grid that was hidden during a form resize gets its size and bars recomputed.
        _tabControl.SelectedIndexChanged += (s, e) =>
        {
            // 현재 활성 탭의 그리드 레이아웃 갱신
            if (_tabControl.SelectedTab?.Controls.Count > 0)
                _tabControl.SelectedTab.Controls[0].PerformLayout();
        };

        // 그리드 초기화
        _gridTasks = CreateBaseGrid();
        // Each Init*Columns call must run before LoadData, since Rows.Add maps its values to
        // columns by position.
        InitTasksColumns(_gridTasks);
        var tabTasks = new TabPage(LocalizationService.IsEnglish ? (Loc.T("MsgDataTableTask")) : (Loc.T("MsgDataTableTask"))) { BackColor = ThemeManager.Background };
        // The tab holds the wrapper panel rather than the grid itself, so the custom scroll bars
        // sit beside the grid.
        tabTasks.Controls.Add(WrapGridWithScrollBars(_gridTasks));

        _gridPins = CreateBaseGrid();
        InitPinsColumns(_gridPins);
        var tabPins = new TabPage(LocalizationService.IsEnglish ? (Loc.T("MsgDataTablePin")) : (Loc.T("MsgDataTablePin"))) { BackColor = ThemeManager.Background };
        tabPins.Controls.Add(WrapGridWithScrollBars(_gridPins));

        _gridSheets = CreateBaseGrid();
        InitSheetsColumns(_gridSheets);
        var tabSheets = new TabPage(LocalizationService.IsEnglish ? (Loc.T("MsgDataTableDwg")) : (Loc.T("MsgDataTableDwg"))) { BackColor = ThemeManager.Background };
        tabSheets.Controls.Add(WrapGridWithScrollBars(_gridSheets));

        _gridDocs = CreateBaseGrid();
        InitDocsRegisterColumns(_gridDocs);
        var tabDocs = new TabPage(LocalizationService.IsEnglish ? (Loc.T("MsgDataTableDocs")) : (Loc.T("MsgDataTableDocs"))) { BackColor = ThemeManager.Background };
        tabDocs.Controls.Add(WrapGridWithScrollBars(_gridDocs));

        // 사진 관리 탭
        var tabAssets = new TabPage(LocalizationService.IsEnglish ? (Loc.T("MsgDataTablePhoto")) : (Loc.T("MsgDataTablePhoto"))) { BackColor = ThemeManager.Background };
        // The assets tab gets a filter bar stacked above the wrapped grid instead of the bare
        // wrapper.
        tabAssets.Controls.Add(CreateAssetsTabContent());

        // The order here defines tab indexes 0 to 4 used by validation, save and the missing-image
        // redirect.
        _tabControl.TabPages.AddRange(new[] { tabTasks, tabPins, tabSheets, tabDocs, tabAssets });

        // --- 푸터 (버튼) ---
        var pnlFooter = new Panel { Dock = DockStyle.Bottom, Height = 54, BackColor = ThemeManager.SurfaceAlt, Padding = new Padding(16, 9, 16, 9) };
        pnlFooter.Paint += (s, e) =>
        {
            using var pen = new Pen(ThemeManager.Border, 1);
            e.Graphics.DrawLine(pen, 0, 0, pnlFooter.Width, 0);
        };

        // The button's DialogResult closes the modal dialog with Cancel without running any
        // handler of this form.
        var btnCancel = new Button
        {
            Text      = LocalizationService.IsEnglish ? (Loc.T("MsgN803")) : (Loc.T("MsgN752")),
            DialogResult = DialogResult.Cancel,
            Width     = 90,
            Height    = 34,
            Dock      = DockStyle.Right
        };
        btnCancel.FlatStyle = FlatStyle.Flat;
        btnCancel.BackColor = ThemeManager.Surface;
        btnCancel.ForeColor = ThemeManager.Text;
        btnCancel.Font      = new Font(Loc.T("MsgN442"), 9);
        btnCancel.Cursor    = Cursors.Hand;
        btnCancel.FlatAppearance.BorderColor = ThemeManager.Border;

        var sp1 = new Panel { Dock = DockStyle.Right, Width = 10 };

        var btnReset = new Button
        {
            Text      = LocalizationService.IsEnglish ? (Loc.T("MsgResetChangedJson")) : (Loc.T("MsgResetChangedJson")),
            Width     = 190,
            Height    = 34,
            Dock      = DockStyle.Right
        };
        btnReset.FlatStyle = FlatStyle.Flat;
        btnReset.BackColor = ThemeManager.Surface;
        // Reset is drawn in the same red used elsewhere in this form for missing-image warnings.
        btnReset.ForeColor = Color.FromArgb(231, 76, 60);
        btnReset.Font      = new Font(Loc.T("MsgN442"), 9, FontStyle.Bold);
        btnReset.Cursor    = Cursors.Hand;
        btnReset.FlatAppearance.BorderColor = ThemeManager.Border;
        btnReset.Click += (s, e) => DoReset();

        var sp2 = new Panel { Dock = DockStyle.Right, Width = 10 };

        var btnSave = new Button
        {
            Text      = LocalizationService.IsEnglish ? (Loc.T("MsgN801")) : (Loc.T("MsgN750")),
            Width     = 185,
            Height    = 34,
            Dock      = DockStyle.Right
        };
        btnSave.FlatStyle = FlatStyle.Flat;
        btnSave.BackColor = ThemeManager.Primary;
        btnSave.ForeColor = Color.White;
        btnSave.Font      = new Font(Loc.T("MsgN442"), 9, FontStyle.Bold);
        btnSave.Cursor    = Cursors.Hand;
        btnSave.FlatAppearance.BorderSize = 0;
        btnSave.Click += (s, e) => DoSave();

        // With Dock Right, WinForms places the last-added control against the edge first. From
        // right to left the footer therefore shows Cancel, a 10-pixel spacer, Reset, a spacer,
        // then Save.
        pnlFooter.Controls.AddRange(new Control[] { btnSave, sp2, btnReset, sp1, btnCancel });

        // Form 에 컨트롤 추가 (헤더 - 그리드 - 푸터 순서로 Dock)
        Controls.Add(_tabControl);
        Controls.Add(pnlFooter);
        Controls.Add(pnlHeader);

        // Registers the cancel button with the form; Escape itself is intercepted earlier by
        // ProcessCmdKey.
        CancelButton = btnCancel;
    }
  
    /// <summary>
    /// Escape has two meanings here: while any grid cell is being edited it only cancels that edit,
    /// otherwise it closes the dialog with Cancel. All other keys go to the default handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // 우선 모든 그리드가 셀 편집 중이 아닌지 확인
        if (keyData == Keys.Escape)
        {
            // The null check covers grids that do not exist yet; the assets grid is included even
            // though all its columns are read-only.
            foreach (var gridView in new[] { _gridTasks, _gridPins, _gridSheets, _gridDocs, _gridAssets })
            {
                if (gridView != null && gridView.IsCurrentCellInEditMode)
                {
                    // Passing the key on lets the editing grid cancel its edit while the dialog
                    // stays open; a second Escape, with no cell in edit mode, then closes it.
                    return base.ProcessCmdKey(ref msg, keyData); // 그리드 안에서 ESC 누르면 셀 편집 취소만 (그리드 내부 처리)
                }
            }

            // 폼 단위 ESC: Dialog 취소
            DialogResult = DialogResult.Cancel;
            // Closing here skips DoSave, so DataSaved stays false and the model keeps whatever
            // state it had.
            Close();
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }
    /// <summary>
    /// Builds the assets tab: a Top-docked filter bar with the category combo, the optimize button
    /// and the summary label, and the wrapped asset grid below it. It also assigns _cmbAssetFilter,
    /// _lblAssetSummary and _gridAssets, which later code needs.
    /// </summary>
    private Control CreateAssetsTabContent()
    {
        var container = new Panel { Dock = DockStyle.Fill, BackColor = ThemeManager.Background };
        var pnlFilter = new Panel
        {
            Dock      = DockStyle.Top,
            Height    = 44,
            BackColor = ThemeManager.SurfaceAlt,
            Padding   = new Padding(12, 6, 12, 6)
        };
        pnlFilter.Paint += (s, e) =>
        {
            using var pen = new Pen(ThemeManager.Border, 1);
            e.Graphics.DrawLine(pen, 0, pnlFilter.Height - 1, pnlFilter.Width, pnlFilter.Height - 1);
        };

        var lblFilterTitle = new Label
        {
            Text = LocalizationService.IsEnglish ? (Loc.T("MsgImageQuery")) : (Loc.T("MsgImageQuery")),
            Font = new Font(Loc.T("MsgN442"), 9, FontStyle.Bold),
            ForeColor = ThemeManager.Text,
            AutoSize  = true,
            Location  = new Point(12, 12)
        };

        _cmbAssetFilter = new ComboBox
        {
            DropDownStyle = ComboBoxStyle.DropDownList,
            Width    = 260,
            Location = new Point(110, 8),
            Font     = new Font(Loc.T("MsgN442"), 9),
            BackColor = ThemeManager.Surface,
            ForeColor = ThemeManager.Text,
            FlatStyle = FlatStyle.Flat
        };
        // Item positions 0 to 5 are the filter codes RefreshAssetTabView switches on: 0 all, 1
        // floor plans, 2 zone photos, 3 before, 4 after, 5 missing. DoSave selects index 5
        // directly, so inserting an item shifts every code.
        _cmbAssetFilter.Items.AddRange(new object[] { Loc.T("MsgAllImages"), "🗺️ CAD/DWG", "📷 ZONE/PIN", Loc.T("MsgBeforePhotos"), Loc.T("MsgAfterPhotos"), Loc.T("MsgMissingImages") });
        // Set before the handler is attached, so no refresh runs here while _gridAssets does not
        // yet exist.
        _cmbAssetFilter.SelectedIndex = 0;
        _cmbAssetFilter.SelectedIndexChanged += (s, e) => RefreshAssetTabView();

        var btnOptimize = new Button
        {
            Text      = LocalizationService.IsEnglish ? (Loc.T("MsgN800")) : (Loc.T("MsgN749")),
            Width     = 210,
            Height    = 28,
            Location  = new Point(385, 7),
            FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.Surface,
            ForeColor = ThemeManager.Primary,
            Font      = new Font(Loc.T("MsgN442"), 8.5f, FontStyle.Bold),
            Cursor    = Cursors.Hand
        };
        btnOptimize.FlatAppearance.BorderColor = ThemeManager.Border;
        // Optimizing acts on the project's image files right away, not when Save is pressed.
        btnOptimize.Click += (s, e) => DoOptimizeAssets();

        _lblAssetSummary = new Label
        {
            Text      = Loc.T("MsgImageAnalysis"),
            Font      = new Font(Loc.T("MsgN442"), 9, FontStyle.Bold),
            ForeColor = ThemeManager.TextMuted,
            AutoSize  = true,
            Location  = new Point(615, 12)
        };

        pnlFilter.Controls.AddRange(new Control[] { lblFilterTitle, _cmbAssetFilter, btnOptimize, _lblAssetSummary });

        _gridAssets = CreateBaseGrid();
        // Rows are taller than the 28-pixel default so the 60 by 44 thumbnails fit. This height
        // also drives the visible-row count the wrapper uses for the vertical bar and wheel steps.
        _gridAssets.RowTemplate.Height = 52; // 썸네일 높이에 맞춤
        InitAssetsColumns(_gridAssets);
        // Content clicks drive the replace and delete button columns; double-clicks open a preview
        // or offer to relink a missing file.
        _gridAssets.CellContentClick += GridAssets_CellContentClick;
        _gridAssets.CellDoubleClick  += GridAssets_CellDoubleClick;

        // 자체 가로/세로 스크롤바 wrap (마우스 휠 default: 행 3줄)
        var docked = WrapGridWithScrollBars(_gridAssets);

        // The wrapper is added before the filter panel, so the Top-docked bar is laid out first
        // and the grid fills the rest.
        container.Controls.Add(docked);
        container.Controls.Add(pnlFilter);
        return container;
    }
    /// <summary>세로 행 기반 스크롤바 + 가로 픽셀 기반 스크롤바 + 마우스 휠 행 단위 (default 3줄).
    /// Shift+휠은 가로 스크롤. DataGridView 자체 스크롤바는 끄고 세로/가로 모두 DarkScrollBar 로 대체.</summary>
    private Panel WrapGridWithScrollBars(DataGridView grid)
    {
        // The container owns the grid and both bars. The vertical bar counts in rows and the
        // horizontal bar in pixels; both start hidden and appear only when content overflows.
        var container = new Panel { Dock = DockStyle.Fill, BackColor = ThemeManager.Background };
        var vsb = new Zalroren.Controls.DarkScrollBar
        {
            IsVertical = true,
            Width      = 14,
            Dock       = DockStyle.Right,
            BackColor  = ThemeManager.Background,
            Visible    = false
        };
        var hsb = new Zalroren.Controls.DarkScrollBar
        {
            IsVertical = false,
            Height     = 14,
            Dock       = DockStyle.Bottom,
            BackColor  = ThemeManager.Background,
            Visible    = false
        };

        // The grid's own bars are turned off so only the DarkScrollBars show. The grid still
        // scrolls internally through FirstDisplayedScrollingRowIndex and
        // HorizontalScrollingOffset, which the handlers below drive.
        grid.ScrollBars = ScrollBars.None;
        grid.Dock = DockStyle.Fill;

        // Re-entrancy guard shared by the closures below. Setting a bar value or a grid offset can
        // raise the other side's events, and this flag stops that from echoing back and forth.
        bool syncing = false;

        // Recomputes both bars' range, page size and position from the grid's current size, row
        // count and visible columns.
        void SyncFromGrid()
        {
            if (syncing) return;
            syncing = true;
            try
            {
                // Falls back to 28 pixels, the template default, so a zero row height can never
                // cause a division by zero.
                int rowH = grid.RowTemplate.Height <= 0 ? 28 : grid.RowTemplate.Height;
                // Example: client height 530, header height 30 and 52-pixel rows give 500 / 52 = 9
                // visible rows; with 40 rows maxRow is 31. At least one row always counts as
                // visible.
                int visibleRows = Math.Max(1, (grid.ClientSize.Height - grid.ColumnHeadersHeight) / rowH);
                int maxRow = Math.Max(0, grid.RowCount - visibleRows);
                int firstRow = grid.FirstDisplayedScrollingRowIndex >= 0 ? grid.FirstDisplayedScrollingRowIndex : 0;
                // The vertical bar runs from 0 to maxRow, with a page of visibleRows and a value
                // equal to the first displayed row. It hides when all rows fit.
                vsb.SetScrollInfo(0, maxRow, Math.Max(1, visibleRows), firstRow);
                vsb.Visible = maxRow > 0;

                // Total width is the row header plus all visible columns. For the tasks grid that
                // is 40 + 1980 = 2020; in a 1200-pixel view maxH is 820, and the page is never
                // below 20 pixels.
                int rhWidth = grid.RowHeadersVisible ? grid.RowHeadersWidth : 0;
                int totalWidth = rhWidth;
                foreach (DataGridViewColumn col in grid.Columns)
                    if (col.Visible) totalWidth += col.Width;
                int viewW = grid.ClientSize.Width;
                int maxH = Math.Max(0, totalWidth - viewW);
                hsb.SetScrollInfo(0, maxH, Math.Max(20, viewW), grid.HorizontalScrollingOffset);
                hsb.Visible = maxH > 0;
            }
            catch { }
            finally { syncing = false; }
        }

        // Dragging the vertical bar moves the grid's first displayed row to the bar value. The
        // RowCount bound keeps the index inside the current rows, since the grid rejects indexes
        // outside them.
        vsb.Scroll += (s, e) =>
        {
            if (syncing) return;
            syncing = true;
            try
            {
                if (grid.RowCount > 0 && vsb.Value < grid.RowCount)
                    grid.FirstDisplayedScrollingRowIndex = vsb.Value;
            }
            catch { }
            finally { syncing = false; }
        };

        // Dragging the horizontal bar sets the grid's pixel offset directly.
        hsb.Scroll += (s, e) =>
        {
            if (syncing) return;
            syncing = true;
            try { grid.HorizontalScrollingOffset = hsb.Value; }
            catch { }
            finally { syncing = false; }
        };

        // Ranges go stale whenever size, rows or column widths change, so each of these events
        // recomputes both bars.
        grid.Resize += (s, e) => SyncFromGrid();
        grid.RowsAdded += (s, e) => SyncFromGrid();
        grid.RowsRemoved += (s, e) => SyncFromGrid();
        grid.ColumnWidthChanged += (s, e) => SyncFromGrid();

        // grid 가 자체 스크롤 (키보드/드래그/셀 편집) 시 동기화
        grid.SelectionChanged += (s, e) =>
        {
            // Keyboard moves, clicks and editing can make the grid scroll itself; this copies its
            // new positions onto the bars. It does nothing while a bar-driven change is in
            // progress.
            if (syncing) return;
            if (grid.FirstDisplayedScrollingRowIndex >= 0
                && vsb.Value != grid.FirstDisplayedScrollingRowIndex)
                vsb.Value = grid.FirstDisplayedScrollingRowIndex;
            if (hsb.Value != grid.HorizontalScrollingOffset)
                hsb.Value = grid.HorizontalScrollingOffset;
        };

        // 마우스 휠: default 행 단위 (3줄), Shift+휠은 가로
        grid.MouseWheel += (s, e) =>
        {
            // Shift with the wheel scrolls sideways by 40 pixels per notch; without Shift it
            // scrolls by three rows.
            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                int step = 40;
                int totalWidth = grid.RowHeadersVisible ? grid.RowHeadersWidth : 0;
                foreach (DataGridViewColumn col in grid.Columns)
                    if (col.Visible) totalWidth += col.Width;
                int maxH = Math.Max(0, totalWidth - grid.ClientSize.Width);
                // Positive delta (wheel up) moves left: offset 100 becomes 60, and with negative
                // delta it becomes 140. The result is clamped to 0 through maxH.
                int newH = Math.Max(0, Math.Min(maxH, grid.HorizontalScrollingOffset - (e.Delta > 0 ? step : -step)));
                try { grid.HorizontalScrollingOffset = newH; hsb.Value = newH; }
                catch { }
            }
            else
            {
                const int step = 3;
                int curRow = grid.FirstDisplayedScrollingRowIndex >= 0 ? grid.FirstDisplayedScrollingRowIndex : 0;
                // Wheel up moves three rows toward the top: first row 10 becomes 7, and wheel down
                // makes it 13. The result is then clamped to 0 through maxRow so the last page
                // stays full.
                int newRow = curRow - (e.Delta > 0 ? step : -step);
                int rowH = grid.RowTemplate.Height <= 0 ? 28 : grid.RowTemplate.Height;
                int visibleRows = Math.Max(1, (grid.ClientSize.Height - grid.ColumnHeadersHeight) / rowH);
                int maxRow = Math.Max(0, grid.RowCount - visibleRows);
                newRow = Math.Max(0, Math.Min(maxRow, newRow));
                try
                {
                    if (grid.RowCount > 0 && newRow < grid.RowCount)
                    {
                        // The grid and the bar are set together here, so their positions agree
                        // without relying on the bar raising its own Scroll event.
                        grid.FirstDisplayedScrollingRowIndex = newRow;
                        vsb.Value = newRow;
                    }
                }
                catch { }
            }
        };

        // The grid is added first and then BringToFront makes it child 0, which WinForms docks
        // last. The bars take the right and bottom edges, and the grid fills the remaining area.
        container.Controls.Add(grid);
        container.Controls.Add(hsb);
        container.Controls.Add(vsb);
        grid.BringToFront();
        return container;
    }

    /// <summary>
    /// Common grid setup. Users cannot add or delete rows, so every row comes from LoadData or
    /// RefreshAssetTabView, and each of those gives its rows a Tag.
    /// </summary>
    private DataGridView CreateBaseGrid()
    {
        var view = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            BackgroundColor = ThemeManager.Background,
            BorderStyle = BorderStyle.None,
            CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
            GridColor = ThemeManager.Border,
            ScrollBars = ScrollBars.None,  // WrapGridWithScrollBars 의 DarkScrollBar 로 대체
            RowHeadersVisible = true,
            RowHeadersWidth = 40,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            RowHeadersDefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = ThemeManager.IsDark ? Color.FromArgb(30, 33, 40) : ThemeManager.SurfaceAlt,
                ForeColor = ThemeManager.TextMuted,
                SelectionBackColor = ThemeManager.IsDark ? Color.FromArgb(45, 60, 80) : Color.FromArgb(200, 220, 240),
                SelectionForeColor = ThemeManager.Text
            },
            DefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = ThemeManager.GridRow,
                ForeColor = ThemeManager.Text,
                SelectionBackColor = Color.FromArgb(52, 152, 219),
                SelectionForeColor = Color.White,
                Font = new Font(Loc.T("MsgN442"), 9)
            },
            ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = ThemeManager.IsDark ? Color.FromArgb(32, 64, 96) : Color.FromArgb(41, 128, 185),
                ForeColor = Color.White,
                Font = new Font(Loc.T("MsgN442"), 9, FontStyle.Bold)
            },
            EnableHeadersVisualStyles = false,
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None,
            RowTemplate = { Height = 28 }
        };

        // The top-left corner cell gets the row-header colour so the header strip looks
        // continuous.
        view.TopLeftHeaderCell.Style.BackColor = ThemeManager.IsDark ? Color.FromArgb(30, 33, 40) : ThemeManager.SurfaceAlt;
        // Paints a 1-based row number in the header after each row is drawn: row index 0 shows 1.
        // The number is right-aligned, 4 pixels in from the header's edge.
        view.RowPostPaint += (s, e) =>
        {
            var rowIdx = (e.RowIndex + 1).ToString();
            var headerBounds = new Rectangle(e.RowBounds.Location.X, e.RowBounds.Location.Y, view.RowHeadersWidth - 4, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, rowIdx, view.Font, headerBounds, ThemeManager.TextMuted,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        };

        return view;
    }

    /// <summary>작업 시트의 컬럼 규격</summary>
    private void InitTasksColumns(DataGridView view)
    {
        // Clearing first means calling this again rebuilds the columns instead of appending
        // duplicates.
        view.Columns.Clear();
        // 읽기 전용: 도면 이름 (참고용)
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgDwgName"), HeaderText = Loc.T("MsgDwgName"), Width = 110, ReadOnly = true });
        // 핀 이름 (읽기 전용)
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgPinName"), HeaderText = Loc.T("MsgPinName"), Width = 110, ReadOnly = true });
        // The Name and header come from different keys; DoSave reads this order value by the Name
        // key MsgN230.
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgN230"), HeaderText = Loc.T("MsgOrderNumber"), Width = 45 });
        // 작업 제목 (텍스트)
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgTaskTitle"), HeaderText = Loc.T("MsgTaskTitle"), Width = 190 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgAssignee"), HeaderText = Loc.T("MsgAssignee"), Width = 110 });
        // Free text column: validation strips a percent sign and requires a whole number from 0 to
        // 100.
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgProgress"), HeaderText = Loc.T("MsgProgress"), Width = 75 });
        // Status column, named by MsgN215. The assets grid reuses that key for its own status
        // column, which is fine because each grid has separate columns.
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgN215"), HeaderText = Loc.T("MsgN173"), Width = 95 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgStartDate"), HeaderText = Loc.T("MsgStartDate"), Width = 120 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgExpectedEndDate"), HeaderText = Loc.T("MsgExpectedEndDate"), Width = 120 });
        // A blank or non-positive value here lets DoSave compute the duration from the two dates.
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgDuration"), HeaderText = Loc.T("MsgDurationDays"), Width = 65 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgWorkType"), HeaderText = Loc.T("MsgWorkType"), Width = 130 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgTotalQty"), HeaderText = Loc.T("MsgTotalQty"), Width = 80 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgActualQty"), HeaderText = Loc.T("MsgActualQty"), Width = 80 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgMaterial"), HeaderText = Loc.T("MsgMaterialSpec"), Width = 130 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgMethodSpec"), HeaderText = Loc.T("MsgMethodSpec"), Width = 140 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgApplySpec"), HeaderText = Loc.T("MsgApplySpec"), Width = 130 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgSupervisor"), HeaderText = Loc.T("MsgSupervisor"), Width = 100 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgFieldNote"), HeaderText = Loc.T("MsgFieldNote"), Width = 150 });
    }

    /// <summary>핀개체 정보 시트의 컬럼 규격</summary>
    private void InitPinsColumns(DataGridView view)
    {
        view.Columns.Clear();
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgDwgName"), HeaderText = Loc.T("MsgDwgName"), Width = 140, ReadOnly = true });
        // Named by MsgPinId but captioned with MsgPinName, so reads must use MsgPinId.
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgPinId"), HeaderText = Loc.T("MsgPinName"), Width = 180 });
        // Validation does not check this column, and DoSave stores the trimmed text as the pin's
        // colour.
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgHexColor"), HeaderText = Loc.T("MsgHexColor"), Width = 110 });
        // Shape and embedded-task count are shown only and are never written back.
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgShapeType"), HeaderText = Loc.T("MsgShapeType"), Width = 130, ReadOnly = true });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgEmbeddedTask"), HeaderText = Loc.T("MsgEmbeddedTask"), Width = 75, ReadOnly = true });
        // Checkbox column whose cell value is a bool; DoSave copies it only when the value really
        // is a bool.
        view.Columns.Add(new DataGridViewCheckBoxColumn { Name = Loc.T("MsgHideCallout"), HeaderText = Loc.T("MsgHideCallout"), Width = 90 });
    }

    /// <summary>도면 시트의 컬럼 규격</summary>
    private void InitSheetsColumns(DataGridView view)
    {
        view.Columns.Clear();
        // Only the sheet name is editable; the path and the pin and photo counts are read-only
        // values from LoadData.
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgDwgName"), HeaderText = Loc.T("MsgDwgName"), Width = 220 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgCadRelativePath"), HeaderText = Loc.T("MsgCadRelativePath"), Width = 320, ReadOnly = true });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgPinCount"), HeaderText = Loc.T("MsgPinCount"), Width = 100, ReadOnly = true });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgPhotoCountLabel"), HeaderText = Loc.T("MsgPhotoCountLabel"), Width = 100, ReadOnly = true });
    }

    /// <summary>
    /// Register columns share their Name keys with the task grid's columns. The last three captions
    /// differ from their Names, so reads must use MsgMethodSpec, MsgApplySpec and MsgFieldNote.
    /// </summary>
    private void InitDocsRegisterColumns(DataGridView view)
    {
        view.Columns.Clear();
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgWorkType"), HeaderText = Loc.T("MsgWorkType"), Width = 180 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgMaterial"), HeaderText = Loc.T("MsgMaterial"), Width = 200 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgMethodSpec"), HeaderText = Loc.T("MsgRecommendedMethod"), Width = 220 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgApplySpec"), HeaderText = Loc.T("MsgRecommendedTool"), Width = 200 });
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgFieldNote"), HeaderText = Loc.T("MsgNote"), Width = 200 });
    }

    /// <summary>
    /// Clears the four data grids and refills them from the given project, then reloads the asset
    /// list. Rows appear grouped by sheet, and task rows by sheet and then pin.
    /// </summary>
    private void LoadData(ZalrorenProject project)
    {
        _gridTasks.Rows.Clear();
        _gridPins.Rows.Clear();
        _gridSheets.Rows.Clear();
        _gridDocs.Rows.Clear();

        // Each sheet adds one sheet row, then one row per standalone pin, then one row per task of
        // that pin.
        foreach (var sheet in project.Sheets)
        {
            int rSheetId = _gridSheets.Rows.Add(
                sheet.Name,
                sheet.ImagePath,
                sheet.Pins.Count(p => !p.IsLinked),
                sheet.Photos.Count
            );
            // The sheet object becomes the row Tag, which DoSave pattern-matches to write the name
            // back.
            _gridSheets.Rows[rSheetId].Tag = sheet;

            // Pins with IsLinked set get no pin row, and their tasks get no task rows, so they
            // cannot be edited in this dialog. The pin count above uses the same filter.
            var standalonePins = sheet.Pins.Where(p => !p.IsLinked);
            foreach (var pin in standalonePins)
            {
                // Values follow the pin grid's column order; the shape type is shown as its enum
                // name.
                int rPinId = _gridPins.Rows.Add(sheet.Name, pin.Name, pin.HexColor, pin.ShapeType.ToString(), pin.Tasks.Count, pin.HideCallout);
                // The (pin, sheet) tuple Tag is what DoSave matches to find the pin to update.
                _gridPins.Rows[rPinId].Tag = (pin, sheet);

                foreach (var task in pin.Tasks)
                {
                    // Dates are written as yyyy-MM-dd, the first format TryParseDateFlex tries; a
                    // missing date or duration becomes an empty cell.
                    string sStart = task.StartDate.HasValue ? task.StartDate.Value.ToString("yyyy-MM-dd") : "";
                    string sEnd   = task.EndDate.HasValue   ? task.EndDate.Value.ToString("yyyy-MM-dd") : "";
                    string sDur   = task.DurationDays.HasValue ? task.DurationDays.Value.ToString() : "";

                    // 컬럼 순서:
                    // 도면, 핀, 순서, 작업제목, 담당자, 진도율, 상태, 시작일, 종료일, 기간(일), 작업종류, 총수량, 실시량, 재료, 시공방법, 적용기준, 감리기술자, 현장비고
                    int rTaskId = _gridTasks.Rows.Add(
                        sheet.Name,
                        pin.Name,
                        task.OrderIndex,
                        task.Title,
                        task.Assignee,
                        task.Progress,
                        task.Status,
                        sStart,
                        sEnd,
                        sDur,
                        task.WorkType,
                        task.TotalQuantity,
                        task.ActualQuantity,
                        task.Material,
                        task.Method,
                        task.DesignSpec,
                        task.Supervisor,
                        task.Notes
                    );
                    // Keeping the pin in the Tag lets DoSave pass pin.Tasks to
                    // GetEffectiveEndDate.
                    _gridTasks.Rows[rTaskId].Tag = (task, pin, sheet);
                }
            }
        }

        // 작업 종류 레지스터
        if (project.DocsRegister != null)
        {
            // A null register leaves the tab empty; DoSave later assigns a new list in its place.
            foreach (var item in project.DocsRegister)
            {
                int rDocId = _gridDocs.Rows.Add(
                    item.WorkType, item.Material, item.Method, item.DesignSpec, item.Notes
                );
                // The Tag keeps the item so DoSave can reuse its Id when rebuilding the register.
                _gridDocs.Rows[rDocId].Tag = item;
            }
        }

        // The asset list is queried from the service, not from the project argument.
        ReloadAssets();
    }

    // 복원 (Reset)
    private void DoReset()
    {
        // Any answer other than Yes returns with the grids untouched.
        if (ThemedMessageBox.Show(LocalizationService.IsEnglish ? Loc.T("Confirm") : Loc.T("Confirm"), Loc.T("MsgConfirmTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
        try
        {
            // Deserializes the snapshot taken in the constructor; an exception there is caught
            // below and shown with its message.
            var originalData = JsonSerializer.Deserialize<ZalrorenProject>(_originalDataJson, ProjectService.JsonOpts);
            if (originalData != null)
            {
                LoadData(_projectSvc.Project);
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? Loc.T("MsgDataTableSuccess") : Loc.T("MsgDataTableSuccess"), Loc.T("MsgInfo"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            // Failures end in an error box, and the dialog stays open.
            ThemedMessageBox.Show(Loc.T("MsgDataTableRestoreFailed") + ex.Message, Loc.T("MsgZ07"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // 교차 시트 검증 & 저장
    /// <summary>저장 직전 유효성 검증. 문제 셀이 있으면 (errorMessage, tab, grid, row, column) 반환.
    /// 시트별 검사:
    ///   - 작업: 작업 제목 누락, 진도율 0-100 int 변환 실패/범위 초과, 날짜 parse 실패, 시작>종료 일자 역전
    ///   - 핀개체 정보: 핀 이름 누락
    ///   - 도면: 도면 이름 누락
    ///   - 문서등록대장: 작업 종류 없이 재료/방법/규격만 입력된 행</summary>
    private bool ValidateForSave(out string errorMessage, out TabPage tab, out DataGridView grid, out int rowIdx, out int colIdx)
    {
        // The out values start as "no cell": null tab and grid, row and column -1. DoSave checks
        // them before moving the selection.
        errorMessage = "";
        tab = null; grid = null; rowIdx = -1; colIdx = -1;

        // 각 그리드의 EndEdit 우선 — 사용자가 마지막 셀을 commit 안 하고 저장 누르는 케이스 차단
        _gridTasks.EndEdit();
        // Together with the call before it, this commits any cell still in edit mode, so the
        // checks read what was typed rather than the last committed value.
        _gridPins.EndEdit();
        _gridSheets.EndEdit();
        _gridDocs.EndEdit();

        // ── 1. 작업종류 (Tasks) 검증 ──
        for (int r = 0; r < _gridTasks.Rows.Count; r++)
        {
            // Checks run row by row and tab by tab, and the first failure returns. Later rows and
            // tabs are not examined until it is fixed.
            var row = _gridTasks.Rows[r];
            // 필수: 작업 제목
            string title = row.Cells[Loc.T("MsgTaskTitle")].Value?.ToString()?.Trim() ?? "";
            // Trim runs first, so a title of only spaces counts as missing.
            if (string.IsNullOrEmpty(title))
            {
                errorMessage = $"Công việc, dòng {r + 1}: cần nhập tên công việc.";
                tab = _tabControl.TabPages[0];
                grid = _gridTasks;
                rowIdx = r;
                colIdx = row.Cells[Loc.T("MsgTaskTitle")].ColumnIndex;
                return false;
            }
            // 진도율: 0-100 정수
            string strProgress = row.Cells[Loc.T("MsgProgress")].Value?.ToString()?.Replace("%", "")?.Trim() ?? "";
            if (!string.IsNullOrEmpty(strProgress))
            {
                // Example: "75%" becomes "75" and passes, while "120" or "abc" fails. A blank cell
                // skips the check, and DoSave then keeps the old progress.
                if (!int.TryParse(strProgress, out var pv) || pv < 0 || pv > 100) { errorMessage = $"Công việc, dòng {r + 1}: tiến độ '{strProgress}' phải là số nguyên từ 0 đến 100."; tab = _tabControl.TabPages[0]; grid = _gridTasks; rowIdx = r; colIdx = row.Cells[Loc.T("MsgProgress")].ColumnIndex; return false; }
            }
            // 시작일/종료일 parse + 일자 역전
            DateTime? sParsed = null;
            string strStart = row.Cells[Loc.T("MsgStartDate")].Value?.ToString()?.Trim() ?? "";
            if (!string.IsNullOrEmpty(strStart))
            {
                // A non-empty start date that no accepted format parses stops validation at this
                // cell.
                if (!TryParseDateFlex(strStart, out var d)) { errorMessage = $"Công việc, dòng {r + 1}: ngày bắt đầu '{strStart}' không đúng định dạng (nên dùng yyyy-MM-dd)."; tab = _tabControl.TabPages[0]; grid = _gridTasks; rowIdx = r; colIdx = row.Cells[Loc.T("MsgStartDate")].ColumnIndex; return false; }
                sParsed = d;
            }
            DateTime? eParsed = null;
            string strEnd = row.Cells[Loc.T("MsgExpectedEndDate")].Value?.ToString()?.Trim() ?? "";
            if (!string.IsNullOrEmpty(strEnd))
            {
                if (!TryParseDateFlex(strEnd, out var d)) { errorMessage = $"Công việc, dòng {r + 1}: ngày kết thúc '{strEnd}' không đúng định dạng (nên dùng yyyy-MM-dd)."; tab = _tabControl.TabPages[0]; grid = _gridTasks; rowIdx = r; colIdx = row.Cells[Loc.T("MsgExpectedEndDate")].ColumnIndex; return false; }
                eParsed = d;
            }
            // The order check runs only when both dates parsed; equal dates pass.
            if (sParsed.HasValue && eParsed.HasValue && eParsed.Value < sParsed.Value)
            {
                errorMessage = $"Công việc, dòng {r + 1}: ngày kết thúc ({eParsed.Value:yyyy-MM-dd}) sớm hơn ngày bắt đầu ({sParsed.Value:yyyy-MM-dd}).";
                tab = _tabControl.TabPages[0]; grid = _gridTasks; rowIdx = r; colIdx = row.Cells[Loc.T("MsgExpectedEndDate")].ColumnIndex;
                return false;
            }
        }

        // ── 2. 개체정보 (Pins) 검증 ──
        for (int r = 0; r < _gridPins.Rows.Count; r++)
        {
            var row = _gridPins.Rows[r];
            // Pin names may not be blank, since DoSave writes the trimmed text straight into the
            // pin.
            string pinNm = row.Cells[Loc.T("MsgPinId")].Value?.ToString()?.Trim() ?? "";
            if (string.IsNullOrEmpty(pinNm))
            {
                errorMessage = $"Khu vực, dòng {r + 1}: cần nhập tên khu vực.";
                tab = _tabControl.TabPages[1];
                grid = _gridPins;
                rowIdx = r;
                colIdx = row.Cells[Loc.T("MsgPinId")].ColumnIndex;
                return false;
            }
        }

        // ── 3. 시트 (Sheets) 검증 ──
        for (int r = 0; r < _gridSheets.Rows.Count; r++)
        {
            var row = _gridSheets.Rows[r];
            // Sheet names may not be blank for the same reason.
            string sNm = row.Cells[Loc.T("MsgDwgName")].Value?.ToString()?.Trim() ?? "";
            if (string.IsNullOrEmpty(sNm))
            {
                errorMessage = $"Bản vẽ, dòng {r + 1}: cần nhập tên bản vẽ.";
                tab = _tabControl.TabPages[2];
                grid = _gridSheets;
                rowIdx = r;
                colIdx = row.Cells[Loc.T("MsgDwgName")].ColumnIndex;
                return false;
            }
        }

        // ── 4. 문서등록대장 (Docs) 검증 ──
        for (int r = 0; r < _gridDocs.Rows.Count; r++)
        {
            var row = _gridDocs.Rows[r];
            string wType = row.Cells[Loc.T("MsgWorkType")].Value?.ToString()?.Trim() ?? "";
            // wType 이 비어도 다른 셀에 값이 있으면 누락으로 판정 (저장 시 wType 빈 항목은 skip 되므로
            // UI 에 값 있는데 모델에 반영 안 되는 silent loss 방지)
            string mat = row.Cells[Loc.T("MsgMaterial")].Value?.ToString()?.Trim() ?? "";
            string mt  = row.Cells[Loc.T("MsgMethodSpec")].Value?.ToString()?.Trim() ?? "";
            string sp  = row.Cells[Loc.T("MsgApplySpec")].Value?.ToString()?.Trim() ?? "";
            if (string.IsNullOrEmpty(wType))
            {
                // Example: a row with Material filled but Work type blank is rejected, because
                // DoSave would drop it and lose that text. A row with every checked cell blank
                // passes, and DoSave drops it.
                if (!string.IsNullOrEmpty(mat) || !string.IsNullOrEmpty(mt) || !string.IsNullOrEmpty(sp))
                {
                    errorMessage = $"Sổ hồ sơ, dòng {r + 1}: chưa nhập công tác nên vật liệu / biện pháp / chỉ dẫn sẽ không được lưu. Hãy nhập công tác.";
                    tab = _tabControl.TabPages[3];
                    grid = _gridDocs;
                    rowIdx = r;
                    colIdx = row.Cells[Loc.T("MsgWorkType")].ColumnIndex;
                    return false;
                }
                // 모두 빈 항목 → 저장 시 skip 됨 — 통과
            }
        }

        // Reached only when no row in any of the four grids failed.
        return true;
    }

    /// <summary>yyyy-MM-dd / yyyyMMdd / yyyy/MM/dd 와 .NET 기본 parse 모두 허용.</summary>
    private static bool TryParseDateFlex(string s, out DateTime dt)
    {
        // The exact formats are tried first with the invariant culture; "yyyy-M-d" also accepts
        // one-digit months and days. The fallback TryParse uses the current culture, so any other
        // forms accepted depend on the machine's settings.
        string[] formats = { "yyyy-MM-dd", "yyyyMMdd", "yyyy/MM/dd", "yyyy-M-d", "yyyy/M/d" };
        return DateTime.TryParseExact(s, formats, System.Globalization.CultureInfo.InvariantCulture,
                                       System.Globalization.DateTimeStyles.None, out dt)
            || DateTime.TryParse(s, out dt);
    }

    /// <summary>
    /// Validates, warns about missing images, records an undo snapshot, copies each grid back into
    /// its tagged model objects, rebuilds the register, marks the project dirty and closes with OK.
    /// Nothing in the model changes until both checks have passed.
    /// </summary>
    private void DoSave()
    {
        string errMsg;
        TabPage errTab;
        DataGridView errGrid;
        int errRow, errCol;
        // On failure the offending tab is selected and the bad cell becomes current, then the
        // message is shown.
        if (!ValidateForSave(out errMsg, out errTab, out errGrid, out errRow, out errCol))
        {
            // 문제 셀로 이동 + 강조
            if (errTab != null) _tabControl.SelectedTab = errTab;
            // Guards against the -1 defaults; setting CurrentCell also scrolls the grid so the
            // cell is visible.
            if (errGrid != null && errRow >= 0 && errCol >= 0)
            {
                errGrid.ClearSelection();
                errGrid.Rows[errRow].Selected = true;
                errGrid.CurrentCell = errGrid.Rows[errRow].Cells[errCol];
            }
            ThemedMessageBox.Show(errMsg, Loc.T("ValFailedFix"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // 누락된 이미지 (파일이 없는 항목) 안내
        int missingCount = _allAssets.Count(a => !a.Exists);
        if (missingCount > 0)
        {
            string warnMsg = LocalizationService.IsEnglish
                ? Loc.T("MissingLinkWarning") + missingCount + Loc.T("MissingLinkWarningTail")
                : Loc.T("MissingLinkWarning") + missingCount + Loc.T("MissingLinkWarningTail");
            // Any answer other than Yes aborts before the model is touched and shows the assets
            // tab filtered to missing images.
            if (ThemedMessageBox.Show(warnMsg, Loc.T("MsgMissingLinkTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                _tabControl.SelectedTab = _tabControl.TabPages[4];
                // Changing the index raises SelectedIndexChanged, which refreshes the grid; if
                // index 5 was already selected, nothing reloads.
                _cmbAssetFilter.SelectedIndex = 5;
                return;
            }
        }

        // 실행 취소(Undo)용 스냅샷을 먼저 기록
        _projectSvc.RecordSnapshot();

        // 그리드에서 수정한 값을 다시 Model 에 적용
        // 각 행의 Tag 에 Task/Pin 참조가 바인딩되어 있으므로 직접 속성 업데이트
        foreach (DataGridViewRow r in _gridTasks.Rows)
        {
            // Only rows whose Tag is a (task, pin, sheet) tuple are written; other rows are
            // skipped.
            if (r.Tag is (TaskItem task, Pin pin, FloorPlanSheet sheet))
            {
                // Text fields take the trimmed cell text, and an empty cell becomes an empty
                // string.
                task.Title    = r.Cells[Loc.T("MsgTaskTitle")].Value?.ToString()?.Trim() ?? "";
                task.Assignee = r.Cells[Loc.T("MsgAssignee")].Value?.ToString()?.Trim() ?? "";
                // Unparsable or blank progress keeps the previous value; parsed values are clamped
                // to 0 through 100.
                if (int.TryParse(r.Cells[Loc.T("MsgProgress")].Value?.ToString()?.Replace("%", "")?.Trim(), out int pv))
                    task.Progress = Math.Clamp(pv, 0, 100);
                task.Status   = r.Cells[Loc.T("MsgN215")].Value?.ToString()?.Trim() ?? "";
                DateTime tmp;
                // A blank or unparsable start date clears StartDate; .Date drops any time part
                // from the parsed value.
                if (TryParseDateFlex(r.Cells[Loc.T("MsgStartDate")].Value?.ToString()?.Trim() ?? "", out tmp))
                    task.StartDate = tmp.Date;
                else
                    task.StartDate = null;

                // The end date follows the same rule, but the line below may replace it.
                if (TryParseDateFlex(r.Cells[Loc.T("MsgExpectedEndDate")].Value?.ToString()?.Trim() ?? "", out tmp))
                    task.EndDate = tmp.Date;
                else
                    task.EndDate = null;

                // Duration days: 명시된 값 우선, 없으면 Date 차이로 계산
                if (int.TryParse(r.Cells[Loc.T("MsgDuration")].Value?.ToString()?.Trim(), out int dv) && dv > 0)
                    task.DurationDays = dv;
                else if (task.StartDate.HasValue && task.EndDate.HasValue && task.EndDate.Value >= task.StartDate.Value)
                    task.DurationDays = (task.EndDate.Value.Date - task.StartDate.Value.Date).Days + 1;
                // Duration comes from the lines above: a positive typed number wins; otherwise,
                // with both dates, it is the inclusive day count, so dates three days apart give
                // 4. Without either, DurationDays keeps its old value. EndDate is then overwritten
                // with GetEffectiveEndDate's result for this task among its pin's tasks, so the
                // parsed end date is an input to that call and not necessarily the stored value.
                task.EndDate = task.GetEffectiveEndDate(pin.Tasks);

                // The order index changes only when the cell parses as an integer; otherwise it
                // keeps the old value.
                if (int.TryParse(r.Cells[Loc.T("MsgN230")].Value?.ToString()?.Trim(), out int ot)) task.OrderIndex = ot;

                // The remaining text fields are overwritten unconditionally, so clearing a cell
                // clears the field.
                task.WorkType         = r.Cells[Loc.T("MsgWorkType")].Value?.ToString()?.Trim() ?? "";
                task.TotalQuantity    = r.Cells[Loc.T("MsgTotalQty")].Value?.ToString()?.Trim() ?? "";
                task.ActualQuantity   = r.Cells[Loc.T("MsgActualQty")].Value?.ToString()?.Trim() ?? "";
                task.Material         = r.Cells[Loc.T("MsgMaterial")].Value?.ToString()?.Trim() ?? "";
                task.Method           = r.Cells[Loc.T("MsgMethodSpec")].Value?.ToString()?.Trim() ?? "";
                task.DesignSpec       = r.Cells[Loc.T("MsgApplySpec")].Value?.ToString()?.Trim() ?? "";
                task.Supervisor       = r.Cells[Loc.T("MsgSupervisor")].Value?.ToString()?.Trim() ?? "";
                task.Notes            = r.Cells[Loc.T("MsgFieldNote")].Value?.ToString()?.Trim() ?? "";
            }
        }
        // Pin rows write back name, colour and the hide-callout flag; the read-only columns are
        // ignored.
        foreach (DataGridViewRow r in _gridPins.Rows)
        {
            if (r.Tag is (Pin pin, FloorPlanSheet sheet))
            {
                // A null cell keeps the old name; blank names were already rejected by validation.
                pin.Name           = r.Cells[Loc.T("MsgPinId")].Value?.ToString()?.Trim() ?? pin.Name;
                pin.HexColor       = r.Cells[Loc.T("MsgHexColor")].Value?.ToString()?.Trim() ?? pin.HexColor;
                // ShapeType 은 표시만 (읽기 전용)
                var cobVal = r.Cells[Loc.T("MsgHideCallout")].Value;
                // Only a real bool is copied, so an unset checkbox cell leaves HideCallout as it
                // was.
                if (cobVal is bool b) pin.HideCallout = b;
            }
        }
        // Sheet rows write back only the name; path and counts are display values.
        foreach (DataGridViewRow r in _gridSheets.Rows)
        {
            if (r.Tag is FloorPlanSheet sheet)
            {
                // As with pins, a null cell keeps the previous name.
                sheet.Name      = r.Cells[Loc.T("MsgDwgName")].Value?.ToString()?.Trim() ?? sheet.Name;
            }
        }

        // 문서 등록대장 갱신
        var newDocs = new List<DocsRegisterItem>();
        // The register is rebuilt from scratch in grid order instead of being edited in place.
        foreach (DataGridViewRow r in _gridDocs.Rows)
        {
            string wType = r.Cells[Loc.T("MsgWorkType")].Value?.ToString()?.Trim() ?? "";
            if (!string.IsNullOrEmpty(wType))
            {
                // Rows whose Tag holds an existing item keep that item's Id; any other row gets a
                // fresh Guid.
                newDocs.Add(new DocsRegisterItem
                {
                    Id         = r.Tag is DocsRegisterItem sourceItem ? sourceItem.Id : Guid.NewGuid(),
                    WorkType   = wType,
                    Material   = r.Cells[Loc.T("MsgMaterial")].Value?.ToString()?.Trim() ?? "",
                    Method     = r.Cells[Loc.T("MsgMethodSpec")].Value?.ToString()?.Trim() ?? "",
                    DesignSpec = r.Cells[Loc.T("MsgApplySpec")].Value?.ToString()?.Trim() ?? "",
                    Notes      = r.Cells[Loc.T("MsgFieldNote")].Value?.ToString()?.Trim() ?? ""
                });
            }
        }
        // Replaces the whole list. Blank-work-type rows, which validation allowed only when every
        // other checked cell was also empty, are not carried over.
        _projectSvc.Project.DocsRegister = newDocs;

        // Runs after all the grid writes, and DataSaved is set right after so the caller sees the
        // change.
        _projectSvc.MarkDirty();
        DataSaved = true;

        ThemedMessageBox.Show(LocalizationService.IsEnglish ? Loc.T("MsgDataSaved") : Loc.T("MsgDataSaved"), Loc.T("MsgInfo"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        // Setting OK before Close is what makes the modal call return OK.
        DialogResult = DialogResult.OK;
        Close();
    }



    // ── 다크 테마 전용 커스텀 탭 드로잉 ──
    private void CustomDrawTab(object? sender, DrawItemEventArgs e)
    {
        // Draws one tab header: background by selection state, a centred caption, and an underline
        // on the selected tab.
        var tabCtrl = (TabControl)sender!;
        var tabPage = tabCtrl.TabPages[e.Index];
        bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

        using (var bgBrush = new SolidBrush(isSelected ? ThemeManager.TabSelected : ThemeManager.TabUnselected))
            e.Graphics.FillRectangle(bgBrush, e.Bounds);

        using (var fnt = new Font(Loc.T("MsgN442"), 9, isSelected ? FontStyle.Bold : FontStyle.Regular))
        using (var textBrush = new SolidBrush(isSelected ? ThemeManager.Primary : ThemeManager.TabText))
        {
            // Centres the caption: a 165-pixel-wide tab with 85-pixel-wide text starts the text 40
            // pixels from its left edge.
            var size = e.Graphics.MeasureString(tabPage.Text, fnt);
            e.Graphics.DrawString(tabPage.Text, fnt, textBrush,
                e.Bounds.Left + (e.Bounds.Width - size.Width) / 2f,
                e.Bounds.Top + (e.Bounds.Height - size.Height) / 2f);

            // The selected tab gets a 3-pixel primary-colour underline, 2 pixels above its bottom
            // edge.
            if (isSelected)
            {
                using var pen = new Pen(ThemeManager.Primary, 3f);
                e.Graphics.DrawLine(pen, e.Bounds.Left, e.Bounds.Bottom - 2, e.Bounds.Right, e.Bounds.Bottom - 2);
            }
        }
    }
    // --- 연결된 사진 자산 관리 (Linked Image Assets Registry) ---
    private void InitAssetsColumns(DataGridView view)
    {
        // Every asset column is read-only. Only the two button columns act, through
        // GridAssets_CellContentClick.
        view.Columns.Clear();

        // 썸네일 (이미지)
        var colThumb = new DataGridViewImageColumn
        {
            Name = Loc.T("MsgDwgThumb"),
            HeaderText = Loc.T("MsgDwgThumbnailBlock"),
            Width = 70,
            ImageLayout = DataGridViewImageCellLayout.Zoom,
            ReadOnly = true
        };
        // Image column in Zoom layout, so the thumbnail keeps its aspect ratio inside the 70-pixel
        // column.
        view.Columns.Add(colThumb);

        // 분류 (CategoryName)
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgPinName"), HeaderText = Loc.T("MsgTagZone"), Width = 150, ReadOnly = true });

        // 위치 (LocationName)
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgDivisionName"), HeaderText = Loc.T("MsgDivisionNameType"), Width = 200, ReadOnly = true });

        // 이미지명 (제목)
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgPhotoNameShort"), HeaderText = Loc.T("MsgImageMemoTitle"), Width = 180, ReadOnly = true });

        // 매칭 상태
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgN215"), HeaderText = Loc.T("MsgN173"), Width = 135, ReadOnly = true });

        // 실제 파일 용량 + 포맷
        var colSize = new DataGridViewTextBoxColumn { Name = Loc.T("MsgSizeType"), HeaderText = Loc.T("MsgSizeColumnDimension"), Width = 160, ReadOnly = true };
        // Shows the size text, with the format appended in RefreshAssetTabView for files that
        // exist.
        view.Columns.Add(colSize);

        // 크기(픽셀)
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgDimensions"), HeaderText = Loc.T("MsgDimensions"), Width = 110, ReadOnly = true });

        // 파일 경로 (StoredPath)
        view.Columns.Add(new DataGridViewTextBoxColumn { Name = Loc.T("MsgFileRelativePath"), HeaderText = Loc.T("MsgFileRelativePath"), Width = 230, ReadOnly = true });

        // 교체 버튼
        var btnReplace = new DataGridViewButtonColumn
        {
            Name = Loc.T("MsgReplaceColumn"),
            HeaderText = Loc.T("MsgReplace"),
            Width = 75,
            Text = Loc.T("MsgReplace"),
            UseColumnTextForButtonValue = true,
            FlatStyle = FlatStyle.Flat
        };
        // UseColumnTextForButtonValue shows the same caption on every row; clicks are told apart
        // by the column Name key MsgReplaceColumn.
        view.Columns.Add(btnReplace);

        // 삭제 버튼
        var btnAction = new DataGridViewButtonColumn
        {
            Name = Loc.T("MsgActionColumn"),
            HeaderText = Loc.T("MsgDelete"),
            Width = 70,
            Text = Loc.T("MsgDelete"),
            UseColumnTextForButtonValue = true,
            FlatStyle = FlatStyle.Flat
        };
        // The delete column is identified by its Name key MsgActionColumn.
        view.Columns.Add(btnAction);
    }

    /// <summary>
    /// Runs the service-wide image optimization, reloads the asset list so sizes and formats
    /// update, and reports the counts. Errors are shown as a message.
    /// </summary>
    private void DoOptimizeAssets()
    {
        try
        {
            // Returns counts for the two conversion kinds and the bytes saved; the list is
            // reloaded right after.
            var (countCad, countPng, savedBytes) = Services.ImageHelper.OptimizeProjectImages(_projectSvc);

            ReloadAssets();

            // Chooses between the detailed summary and a short localized message by looking only
            // at countPng.
            if (countPng > 0)
            {
                string msg = LocalizationService.IsEnglish
                    ? "✅ High-Res CAD WebP compression completed successfully!\n" +
                      "  • Converted: " + countCad + " CAD/DWG files (.dwg/.png/.jpg) → WebP\n" +
                      "  • Converted: " + countPng + " large PNG files → WebP\n\n" +
                      "• Total storage saved: " + Services.ImageHelper.FormatBytes(savedBytes)
                    : "✅ Đã nén xong ảnh bản vẽ (CAD) độ phân giải cao!\n" +
                      "  • Chuyển CAD(.dwg/.png/.jpg) sang WebP: " + countCad + " tệp\n" +
                      "  • Chuyển PNG dung lượng lớn sang WebP: " + countPng + " tệp\n\n" +
                      "• Tổng dung lượng tiết kiệm được: " + Services.ImageHelper.FormatBytes(savedBytes);

                ThemedMessageBox.Show(msg, Loc.T("MsgZ01"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                string msg = LocalizationService.IsEnglish
                    ? Loc.T("MsgZ04")
                    : Loc.T("MsgZ03");

                ThemedMessageBox.Show(msg, Loc.T("MsgZ01"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            // Any exception from the optimization or the reload ends here, shown with its message.
            ThemedMessageBox.Show(Loc.T("MsgZ05") + ex.Message, Loc.T("MsgZ07"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // 이미지 교체 (경로변경 및 폴더 관리 작업)
    private void ReplaceAssetImage(ProjectAssetItem item)
    {
        // The dialog requires an existing file; cancelling returns before anything is copied.
        using var dialog = new OpenFileDialog
        {
            Title = LocalizationService.IsEnglish ? (Loc.T("MsgZ08")) + item.PhotoName : (Loc.T("MsgZ08")) + item.PhotoName,
            Filter = Loc.T("MsgDwgPngFilter"),
            CheckFileExists = true
        };

        if (dialog.ShowDialog(this) != DialogResult.OK) return;

        try
        {
            string sourcePath = dialog.FileName;
            // These defaults apply to any category without its own case below.
            string dataFolder = "photos";
            // Name is a prefix plus the first 8 of the 32 hex digits of a new Guid, for example
            // photo_ followed by 8 hex characters; the extension is left to
            // CompressAndSaveImageFile.
            string newFileName = "photo_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Both values are passed unchanged to CompressAndSaveImageFile; the floor-plan case
            // replaces them with 92 and 0.
            long targetMaxBytes = 82;
            int overrideMaxDim = 4096;

            // 1. 카테고리별 폴더 확인
            switch (item.Category)
            {
                case ProjectAssetCategory.FloorPlan:
                    dataFolder = "sheets";
                    newFileName = "sheet_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                    targetMaxBytes = 92;
                    overrideMaxDim = 0; // 고화질 원본 보존
                    break;
                case ProjectAssetCategory.ZonePhoto:
                    dataFolder = "photos";
                    newFileName = "zone_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                    break;
                case ProjectAssetCategory.TaskBefore:
                    dataFolder = "photos";
                    newFileName = "task_bf_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                    break;
                case ProjectAssetCategory.TaskAfter:
                    dataFolder = "photos";
                    newFileName = "task_af_" + Guid.NewGuid().ToString("N").Substring(0, 8);
                    break;
            }

            // The image is compressed into the category subfolder of the data folder, turned into
            // a project-relative path and handed to the item's OnReplace callback. That updates
            // the model right away, outside DoSave and its undo snapshot.
            string fullTargetFolder = Path.Combine(_projectSvc.EnsureDataFolder(), dataFolder);

            // 2. 해당 폴더에 이미지 복사 + 사이즈/포맷 압축
            string newFullPath = Services.ImageHelper.CompressAndSaveImageFile(
                sourcePath, fullTargetFolder, newFileName, true, targetMaxBytes, overrideMaxDim);

            // 3. 상대 경로 변환
            string newRelPath = _projectSvc.MakeRelativePath(newFullPath);

            // 4. 모델의 경로 갱신 (Callback)
            item.OnReplace?.Invoke(newRelPath);

            // 5. UI 갱신
            ReloadAssets();
            // Reached only after the callback and the reload finished without throwing.
            ThemedMessageBox.Show(LocalizationService.IsEnglish ? Loc.T("MsgN305") : Loc.T("MsgN305"), Loc.T("MsgInfo"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // A failure in any step, from copying to the callback, is reported here and the dialog
            // stays open.
            ThemedMessageBox.Show(Loc.T("MsgZ09") + ex.Message, Loc.T("MsgZ07"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // 연결된 이미지와 개체/도면 연결 삭제
    private void DeleteAssetAndLink(ProjectAssetItem item)
    {
        // The confirmation names the image and where it is linked.
        string confirmMsg = LocalizationService.IsEnglish
            ? Loc.T("MsgConfirmDeleteImage") + item.PhotoName + Loc.T("MsgConfirmDeleteFrom") + item.LocationName
            : Loc.T("MsgConfirmDeleteImage") + item.PhotoName + Loc.T("MsgConfirmDeleteFrom") + item.LocationName;
        // Anything but Yes returns without calling the delete callback.
        if (ThemedMessageBox.Show(confirmMsg, Loc.T("MsgDeleteImageTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        try
        {
            // 모델의 삭제 콜백 실행
            item.OnDelete?.Invoke();

            ReloadAssets();
        }
        catch (Exception ex)
        {
            ThemedMessageBox.Show(Loc.T("MsgZ10") + ex.Message, Loc.T("MsgZ07"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Routes clicks in the two button columns to replace or delete for the row's tagged asset.
    /// </summary>
    private void GridAssets_CellContentClick(object? sender, DataGridViewCellEventArgs e)
    {
        // The header row reports index -1 and is ignored.
        if (e.RowIndex < 0 || e.RowIndex >= _gridAssets.Rows.Count) return;

        var item = _gridAssets.Rows[e.RowIndex].Tag as ProjectAssetItem;
        if (item == null) return;

        // Columns are matched by Name, which is the localized string, so the comparison uses the
        // same Loc.T keys as InitAssetsColumns.
        string colName = _gridAssets.Columns[e.ColumnIndex].Name;

        if (colName == Loc.T("MsgReplaceColumn"))
        {
            ReplaceAssetImage(item);
        }
        else if (colName == Loc.T("MsgActionColumn"))
        {
            DeleteAssetAndLink(item);
        }
    }

    /// <summary>
    /// Double-click previews an existing image; for a missing one it offers to pick a replacement
    /// file.
    /// </summary>
    private void GridAssets_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0 || e.RowIndex >= _gridAssets.Rows.Count) return;
        var item = _gridAssets.Rows[e.RowIndex].Tag as ProjectAssetItem;
        if (item == null) return;

        // Both the item's Exists flag and a fresh disk check must hold; the flag was set when the
        // list was built, and the file may have gone since.
        if (item.Exists && File.Exists(item.ResolvedFullPath))
        {
            ShowImagePreview(item);
        }
        else
        {
            string relinkMsg = LocalizationService.IsEnglish
                ? Loc.T("RelinkMissing") + item.StoredPath + Loc.T("RelinkMissingTail")
                : Loc.T("RelinkMissing") + item.StoredPath + Loc.T("RelinkMissingTail");
            // Yes runs the same replace flow, so a missing file can be relinked from here.
            if (ThemedMessageBox.Show(relinkMsg, Loc.T("MsgMissingImageTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                ReplaceAssetImage(item);
            }
        }
    }

    /// <summary>
    /// Opens a modal viewer with the image zoomed to fit and a header line of path, dimensions,
    /// size and format.
    /// </summary>
    private void ShowImagePreview(ProjectAssetItem item)
    {
        var previewForm = new Form
        {
            Text          = Loc.T("MsgImagePreviewTitle") + item.PhotoName + Loc.T("MsgN704") + item.LocationName + Loc.T("MsgN710") + item.Dimensions + Loc.T("MsgAndFileSize") + item.FormattedSize + Loc.T("MsgN704"),
            Size          = new Size(1000, 750),
            StartPosition = FormStartPosition.CenterParent,
            BackColor     = ThemeManager.Surface,
            ForeColor     = ThemeManager.Text,
            MinimizeBox   = false,
            MaximizeBox   = true
        };

        // 타이틀바를 현재 테마에 맞게 전환
        previewForm.HandleCreated += (_, _) =>
        {
            ThemeManager.ApplyTitleBarTheme(previewForm.Handle, ThemeManager.IsDark);
        };

        var header = new Panel
        {
            Dock      = DockStyle.Top,
            Height    = 36,
            BackColor = ThemeManager.SurfaceAlt,
            Padding   = new Padding(12, 8, 12, 8)
        };
        var lblInfo = new Label
        {
            Text      = Loc.T("MsgRelativePath") + item.StoredPath + Loc.T("MsgP") + item.Dimensions + Loc.T("MsgSz") + item.FormattedSize + Loc.T("MsgN710") + item.Format + Loc.T("MsgN693"),
            Font      = new Font(Loc.T("MsgN442"), 9),
            ForeColor = ThemeManager.TextMuted,
            Dock      = DockStyle.Fill
        };
        header.Controls.Add(lblInfo);

        var pb = new PictureBox
        {
            Dock     = DockStyle.Fill,
            SizeMode = PictureBoxSizeMode.Zoom,
            BackColor= Color.FromArgb(24, 24, 28)
        };

        // A null result leaves the picture box empty, and the window still opens.
        var bmp = Services.ImageHelper.LoadImageNonLocking(item.ResolvedFullPath);
        if (bmp != null)
        {
            pb.Image = bmp;
            // PictureBox 의 Image 는 PictureBox.Image setter 가 자동 dispose 하지 않음 → form Closed 시 명시 해제
            previewForm.FormClosed += (_, _) =>
            {
                // The image is detached before it is disposed, so the picture box never paints a
                // disposed bitmap.
                pb.Image = null;
                bmp.Dispose();
            };
        }

        previewForm.Controls.Add(pb);
        previewForm.Controls.Add(header);
        // Blocks until the preview window closes.
        previewForm.ShowDialog(this);
    }

    /// <summary>
    /// Re-queries the service and redraws the grid. It runs on load and after each optimize,
    /// replace or delete.
    /// </summary>
    private void ReloadAssets()
    {
        _allAssets = _projectSvc.GetAllProjectAssets();
        RefreshAssetTabView();
    }

    private void RefreshAssetTabView()
    {
        // The grid is rebuilt completely on every refresh or filter change.
        _gridAssets.Rows.Clear();

        int filter = _cmbAssetFilter.SelectedIndex;
        // Index 0, or no selection, shows every item; cases 1 to 5 match the combo item order.
        IEnumerable<ProjectAssetItem> filtered = _allAssets;

        switch (filter)
        {
            case 1: filtered = filtered.Where(a => a.Category == ProjectAssetCategory.FloorPlan); break;
            case 2: filtered = filtered.Where(a => a.Category == ProjectAssetCategory.ZonePhoto); break;
            case 3: filtered = filtered.Where(a => a.Category == ProjectAssetCategory.TaskBefore); break;
            case 4: filtered = filtered.Where(a => a.Category == ProjectAssetCategory.TaskAfter); break;
            case 5: filtered = filtered.Where(a => !a.Exists); break;
        }

        foreach (var item in filtered)
        {
            Image? thumb = null;
            // Thumbnails are made only for files that exist on disk; other rows get the red
            // placeholder.
            if (item.Exists && File.Exists(item.ResolvedFullPath))
            {
                // A 60 by 44 thumbnail fits the 70-pixel column and 52-pixel row.
                thumb = Services.ImageHelper.CreateThumbnail(item.ResolvedFullPath, 60, 44);
            }
            else
            {
                // 누락된 이미지에 대한 Placeholder 썸네일 배치
                thumb = CreateMissingPlaceholder(60, 44);
            }

            // Values follow the column order; the format suffix is added only for existing files.
            int rIdx = _gridAssets.Rows.Add(
                thumb,
                item.CategoryName,
                item.LocationName,
                item.PhotoName,
                item.StatusText,
                item.FormattedSize + (item.Exists ? (Loc.T("MsgN710") + item.Format + Loc.T("MsgN693")) : ""),
                item.Dimensions,
                item.StoredPath
            );

            var row = _gridAssets.Rows[rIdx];
            // The item in the Tag is what the click and double-click handlers read back.
            row.Tag = item;

            // 텍스트 색상 마킹
            if (!item.Exists)
            {
                // Missing items get a bold red status cell so they stand out in the "all" view.
                row.Cells[Loc.T("MsgN215")].Style.ForeColor = Color.FromArgb(231, 76, 60);
                row.Cells[Loc.T("MsgN215")].Style.Font = new Font(Loc.T("MsgN442"), 9, FontStyle.Bold);
            }
        }

        // 상단 퀵 통계
        int total = _allAssets.Count;
        // Statistics cover the whole list, not the filtered rows. For example, 10 items with 2
        // missing give 8 valid, and the size total adds up only items whose files exist.
        int missingCount = _allAssets.Count(a => !a.Exists);
        int validCount = total - missingCount;

        long totalSize = _allAssets.Where(a => a.Exists).Sum(a => a.FileSizeBytes);

        _lblAssetSummary.Text = LocalizationService.IsEnglish
            ? Loc.T("MsgZ18") + total + Loc.T("MsgImageCountDetail") + Services.ImageHelper.FormatBytes(totalSize) + Loc.T("MsgZ19") + validCount + Loc.T("MsgZ20") + missingCount
            : Loc.T("MsgZ21") + total + Loc.T("MsgImageCountDetail") + Services.ImageHelper.FormatBytes(totalSize) + Loc.T("MsgN719") + validCount + Loc.T("MsgN720") + missingCount;

        // The summary turns red when any image is missing.
        _lblAssetSummary.ForeColor = missingCount > 0 ? Color.FromArgb(231, 76, 60) : ThemeManager.TextMuted;
    }

    /// <summary>
    /// Draws a small red-bordered placeholder with a centred localized label; the caller owns the
    /// bitmap, which goes into a grid cell.
    /// </summary>
    private static Bitmap CreateMissingPlaceholder(int w, int h)
    {
        var bmp = new Bitmap(w, h);
        using (var g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.FromArgb(40, 20, 20));
            using (var pen = new Pen(Color.FromArgb(231, 76, 60), 1.5f))
            {
                // The rectangle is inset by 1 pixel and sized w-2 by h-2 so the 1.5-pixel pen
                // stays inside the bitmap.
                g.DrawRectangle(pen, 1, 1, w - 2, h - 2);
                using (var b = new SolidBrush(Color.FromArgb(231, 76, 60)))
                using (var f = new Font(Loc.T("MsgN442"), 7, FontStyle.Bold))
                {
                    var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                    // Centred both ways inside the full bitmap.
                    g.DrawString(Loc.T("MsgN167"), f, b, new RectangleF(0, 0, w, h), sf);
                }
            }
        }
        // Returned undisposed because the grid cell displays it after this method returns.
        return bmp;
    }
}
