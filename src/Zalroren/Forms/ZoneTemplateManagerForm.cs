/*
 * Shows the zone templates held by ZoneTemplateCatalog on the left, filtered by category, and the
 * selected template's tasks, name and category on the right. Selecting a row runs
 * OnTemplateSelected, which calls DisplayEditorData to fill the task grid and editor boxes. Typing
 * a name or picking a category writes straight back into that template and saves the catalog. The
 * _loading flag is shared by every refill routine so that event handlers ignore changes made by
 * code. Dragging rows reorders the catalog and rebuilds the list, and Apply stores the chosen
 * template in SelectedTemplateForApply before closing with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>
/// Every control is built in the constructor. The only path that ends with DialogResult.OK and a
/// non-null SelectedTemplateForApply is ApplyTemplate.
/// </summary>
public class ZoneTemplateManagerForm : Form
{
    /// <summary>
    /// Used only to read ActiveSheet when capturing a template from the current zone.
    /// </summary>
    private readonly ProjectService _svc;
    private readonly SplitContainer _split;
    private readonly DataGridView _templatesGrid;
    /// <summary>
    /// Stands in for the grid's own scrollbars, which are turned off. SyncTemplateScroll, the
    /// scrollbar's Scroll handler and the wheel handler keep the two in step.
    /// </summary>
    private readonly DarkScrollBar _templatesScroll;
    /// <summary>
    /// Index 0 is always the "All categories" entry in the current language. The items after it
    /// come from ZoneTemplateCatalog.GetCategories.
    /// </summary>
    private readonly ComboBox _categoryFilterCombo;
    private readonly DataGridView _tasksGrid;
    private readonly TextBox _templateNameBox;
    private readonly ComboBox _categoryBox;
    private readonly Label _metaLabel;
    private readonly Button _applyBtn;

    /// <summary>
    /// Row i of _templatesGrid always shows _visibleTemplates[i]. Cell painting, selection and
    /// drag-and-drop all depend on that mapping, so the list and the grid rows must only be rebuilt
    /// together, as RefreshTemplates does.
    /// </summary>
    private List<ZoneTemplate> _visibleTemplates = new();
    /// <summary>
    /// The template the name and category boxes edit live. It is null when no row is selected or
    /// the filtered list is empty.
    /// </summary>
    private ZoneTemplate? _selectedTemplate;
    /// <summary>
    /// Set while code refills controls so SelectionChanged, TextChanged and SelectedIndexChanged
    /// handlers ignore those changes. It is a plain flag, not a count: DisplayEditorData clears it
    /// on exit even when called from RefreshTemplates, so any step that must stay suppressed has to
    /// run before that call.
    /// </summary>
    private bool _loading;

    // Drag & drop state
    private int _dragSourceIndex = -1;
    /// <summary>
    /// Mouse-down point of a possible drag. A drag starts only after the mouse moves past the
    /// system drag size from here, and only while _dragSourceIndex holds a valid row; -1 means no
    /// candidate row.
    /// </summary>
    private Point _dragStart = Point.Empty;
    /// <summary>
    /// Row the insertion line is drawn against during a drag; -1 means no line.
    /// </summary>
    private int _dropTargetIndex = -1;
    /// <summary>
    /// True when the insertion line goes below _dropTargetIndex rather than above it.
    /// </summary>
    private bool _dropAfter;

    /// <summary>
    /// Assigned only in ApplyTemplate just before the form closes with OK. Every other way of
    /// closing leaves it null.
    /// </summary>
    public ZoneTemplate? SelectedTemplateForApply { get; private set; }

    /// <summary>
    /// Builds both panels and the footer, applies the theme, then fills the filter before the list.
    /// RefreshTemplates reads the filter's selection, so that order matters.
    /// </summary>
    public ZoneTemplateManagerForm(ProjectService svc)
    {
        _svc = svc;
        var en = LocalizationService.IsEnglish;

        Text = en ? Sl.Tr("TASK_MANAGER") : Sl.Tr("TASK_MANAGER");
        Size = new Size(1100, 640);
        MinimumSize = new Size(900, 500);
        StartPosition = FormStartPosition.CenterParent;
        FormBorderStyle = FormBorderStyle.Sizable;
        MaximizeBox = true;
        MinimizeBox = false;
        ShowInTaskbar = false;
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;
        Font = new Font(Sl.UiFont(), 9.25f);
        KeyPreview = true;
        // Panel1 holds the template list at a fixed width. The splitter cannot be dragged, so the
        // width chosen on Shown is the one that stays.
        _split = new SplitContainer
        {
            Dock = DockStyle.Fill,
            Orientation = Orientation.Vertical,
            SplitterDistance = 385,
            SplitterWidth = 3,
            IsSplitterFixed = true,
            FixedPanel = FixedPanel.Panel1,
            BackColor = ThemeManager.Border
        };
        // The title bar theme is applied once when the handle exists and again on Shown.
        HandleCreated += (_, _) => Zalroren.Services.ThemeManager.ApplyTitleBarTheme(Handle, Zalroren.Services.ThemeManager.IsDark);
        Shown += (_, _) => {
            Zalroren.Services.ThemeManager.ApplyTitleBarTheme(Handle, Zalroren.Services.ThemeManager.IsDark);
            // Once real sizes are known, the list panel gets 35% of the split width with a floor
            // of 280. For example, a width of 1000 gives 350, while 700 gives 245, which is raised
            // to 280. Widths of 200 or less are skipped.
            if (_split.Width > 200)
                _split.SplitterDistance = Math.Max(280, (int)(_split.Width * 0.35f));
        };

        // ---- LEFT PANEL ----
        var leftPanel = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = ThemeManager.Surface,
            Padding = new Padding(12)
        };

        // Header: Templates
        var templatesHeader = new Label
        {
            Text = en ? "📂  TEMPLATE SOURCE — choose a template below to view its tasks" : "📂  MẪU NGUỒN — chọn một mẫu bên dưới để xem các công việc của nó",
            Dock = DockStyle.Top,
            Font = new Font(Sl.UiFont(), 9.5f, FontStyle.Bold),
            ForeColor = ThemeManager.Primary,
            Height = 26
        };

        // Category filter
        var filterPanel = new Panel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(0, 2, 0, 4) };
        var filterLabel = new Label
        {
            Text = en ? "Filter by: " : "Lọc: ",
            AutoSize = true,
            Location = new Point(0, 7),
            ForeColor = ThemeManager.TextMuted,
            Font = new Font(Sl.UiFont(), 9f)
        };
        _categoryFilterCombo = new ComboBox
        {
            DropDownStyle = ComboBoxStyle.DropDownList,
            Location = new Point(52, 4),
            Width = 145,
            Font = new Font(Sl.UiFont(), 9f)
        };
        // Changing the filter rebuilds the list. Refills of the combo itself run under _loading
        // and do not trigger this.
        _categoryFilterCombo.SelectedIndexChanged += (_, _) => { if (!_loading) RefreshTemplates(); };
        filterPanel.Controls.Add(filterLabel);
        filterPanel.Controls.Add(_categoryFilterCombo);

        // Templates list with a manual scrollbar.
        var templatesGridHost = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = ThemeManager.IsDark ? Color.FromArgb(32, 34, 40) : Color.White
        };

        // Hidden until there are more rows than fit, as decided by SyncTemplateScroll.
        _templatesScroll = new DarkScrollBar
        {
            IsVertical = true,
            Width = 14,
            Dock = DockStyle.Right,
            BackColor = ThemeManager.IsDark ? Color.FromArgb(32, 34, 40) : Color.White,
            Visible = false
        };

        // No headers and no scrollbars. Scrolling goes through _templatesScroll and the wheel
        // handler, and AllowDrop is needed for drag reordering.
        _templatesGrid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AllowUserToOrderColumns = false,
            AllowUserToResizeRows = false,
            AllowUserToResizeColumns = false,
            ReadOnly = true,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false,
            RowHeadersVisible = false,
            ColumnHeadersVisible = false,
            ScrollBars = ScrollBars.None,
            BackgroundColor = ThemeManager.IsDark ? Color.FromArgb(32, 34, 40) : Color.White,
            BorderStyle = BorderStyle.FixedSingle,
            GridColor = ThemeManager.Border,
            AllowDrop = true
        };
        // SyncTemplateScroll also uses this height to count how many rows fit, falling back to 32
        // if it is not positive.
        _templatesGrid.RowTemplate.Height = 32;

        // Template column
        var templateCol = new DataGridViewTextBoxColumn
        {
            Name = Sl.Sid("TemplateColumn"),
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
        };
        // A single fill column holds the template name. What the user sees is drawn by
        // TemplatesGrid_CellPainting instead.
        _templatesGrid.Columns.Add(templateCol);
        // Drag sequence: MouseDown records a source row, MouseMove starts the drag, DragOver
        // tracks the target, and DragDrop reorders. Paint draws the insertion line in between.
        _templatesGrid.MouseDown += TemplatesGrid_MouseDown;
        _templatesGrid.MouseMove += TemplatesGrid_MouseMove;
        _templatesGrid.DragOver += TemplatesGrid_DragOver;
        _templatesGrid.DragLeave += TemplatesGrid_DragLeave;
        _templatesGrid.DragDrop += TemplatesGrid_DragDrop;
        _templatesGrid.Paint += TemplatesGrid_Paint;

        // Custom cell painting
        _templatesGrid.CellPainting += TemplatesGrid_CellPainting;
        // SelectionChanged drives the right-hand panel through OnTemplateSelected.
        _templatesGrid.SelectionChanged += (_, _) => OnTemplateSelected();

        // Sync custom scrollbar with the grid.
        bool syncingTemplateScroll = false;
        // Works out how many whole rows fit and the highest first row. For example, a 330px client
        // at 32px per row fits 10 rows: with 14 templates max is 4 and the bar shows, with 8 max
        // is 0 and it hides. syncingTemplateScroll stops this and the Scroll handler from feeding
        // each other.
        void SyncTemplateScroll()
        {
            if (syncingTemplateScroll) return;
            syncingTemplateScroll = true;
            try
            {
                var rowH = _templatesGrid.RowTemplate.Height <= 0 ? 32 : _templatesGrid.RowTemplate.Height;
                var visible = Math.Max(1, _templatesGrid.ClientSize.Height / rowH);
                var max = Math.Max(0, _templatesGrid.RowCount - visible);
                // FirstDisplayedScrollingRowIndex is -1 when there are no rows, so 0 is used
                // instead.
                var first = _templatesGrid.FirstDisplayedScrollingRowIndex >= 0
                    ? _templatesGrid.FirstDisplayedScrollingRowIndex
                    : 0;
                // Passes a minimum of 0, the highest first row, the visible row count and the
                // current first row.
                _templatesScroll.SetScrollInfo(0, max, Math.Max(1, visible), first);
                _templatesScroll.Visible = max > 0;
            }
            catch { }
            finally { syncingTemplateScroll = false; }
        }

        // Moving the bar scrolls the grid so the bar's value becomes the first shown row. Values
        // outside the row range are ignored, and any grid-scroll error is swallowed.
        _templatesScroll.Scroll += (s, e) =>
        {
            if (syncingTemplateScroll) return;
            syncingTemplateScroll = true;
            try
            {
                if (_templatesScroll.Value >= 0 && _templatesScroll.Value < _templatesGrid.RowCount)
                    _templatesGrid.FirstDisplayedScrollingRowIndex = _templatesScroll.Value;
            }
            catch { }
            finally { syncingTemplateScroll = false; }
        };

        // Resync whenever the fit changes (resize) or the row count changes.
        _templatesGrid.Resize += (_, _) => SyncTemplateScroll();
        _templatesGrid.RowsAdded += (_, _) => SyncTemplateScroll();
        _templatesGrid.RowsRemoved += (_, _) => SyncTemplateScroll();

        // The mouse wheel over the list moves through the templates one row at a time.
        _templatesGrid.MouseWheel += (s, e) =>
        {
            // Each wheel event moves one row, whatever the size of Delta. A positive Delta (wheel
            // up) moves toward row 0.
            int dir = e.Delta > 0 ? -1 : 1;
            // Clamps to 0..Maximum. For example, at Value 4 with Maximum 4, scrolling down stays
            // at 4.
            int newVal = Math.Max(0, Math.Min(_templatesScroll.Maximum, _templatesScroll.Value + dir));
            // The bar is set first and the grid then follows the same value.
            _templatesScroll.Value = newVal;
            try
            {
                if (newVal >= 0 && newVal < _templatesGrid.RowCount)
                    _templatesGrid.FirstDisplayedScrollingRowIndex = newVal;
            }
            catch { }
        };

        // The fill grid is added first so the later-added, right-docked scrollbar claims its edge
        // before the grid fills the rest.
        templatesGridHost.Controls.Add(_templatesGrid);
        templatesGridHost.Controls.Add(_templatesScroll);

        // Template side action buttons
        var templatesButtons = new FlowLayoutPanel
        {
            Dock = DockStyle.Bottom,
            Height = 44,
            FlowDirection = FlowDirection.LeftToRight,
            Padding = new Padding(0, 6, 0, 0)
        };

        // Wider than the default 85 because of its longer label.
        var captureBtn = CreateActionButton(en ? "📸 Capture from current zone" : "📸 Lưu mẫu từ khu vực hiện tại", () => CaptureFromCurrentZone(), 135);
        captureBtn.Font = new Font(Sl.UiFont(), 8.75f, FontStyle.Bold);
        // Runs DeleteTemplate, which asks for confirmation first.
        var resetBtn = CreateActionButton(en ? "🗑 Delete" : "🗑 Xóa", () => DeleteTemplate(), 80);
        templatesButtons.Controls.Add(captureBtn);
        templatesButtons.Controls.Add(resetBtn);

        // Docking follows reverse add order: the header (added last) sits topmost, then the
        // filter, the buttons at the bottom, and the list fills what is left.
        leftPanel.Controls.Add(templatesGridHost);
        leftPanel.Controls.Add(templatesButtons);
        leftPanel.Controls.Add(filterPanel);
        leftPanel.Controls.Add(templatesHeader);

        _split.Panel1.Controls.Add(leftPanel);

        // ---- RIGHT PANEL ----
        var rightPanel = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = ThemeManager.Surface,
            Padding = new Padding(12)
        };

        // Header area
        var headerPanel = new Panel
        {
            Dock = DockStyle.Top,
            Height = 84,
            Padding = new Padding(0, 0, 0, 4)
        };

        // Row 1: Tasks Header
        var tasksHeader = new Label
        {
            Text = en ? "📋  TASKS — containers in the selected template" : "📋  CÔNG VIỆC — các công việc trong mẫu đã chọn",
            Dock = DockStyle.Top,
            Height = 24,
            Font = new Font(Sl.UiFont(), 9.5f, FontStyle.Bold),
            ForeColor = ThemeManager.Primary
        };

        // Row 2: Name, Category
        var topForm = new FlowLayoutPanel
        {
            Dock = DockStyle.Top,
            Height = 32,
            FlowDirection = FlowDirection.LeftToRight,
            WrapContents = false,
            Margin = new Padding(0),
            Padding = new Padding(0)
        };
        
        var lblName = new Label { Text = en ? "Template name:" : "Tên mẫu:", AutoSize = true, Margin = new Padding(0, 6, 6, 0) };
        _templateNameBox = new TextBox { Width = 280, Margin = new Padding(0, 3, 20, 0), Font = new Font(Sl.UiFont(), 9f) };
        _templateNameBox.TextChanged += TemplateEditor_Changed;

        var lblCat = new Label { Text = en ? "Category:" : "Nhóm:", AutoSize = true, Margin = new Padding(0, 6, 6, 0) };
        _categoryBox = new ComboBox { Width = 160, Margin = new Padding(0, 3, 0, 0), DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font(Sl.UiFont(), 9f) };
        // The five localized categories a template can be given. The list painter compares against
        // the same strings to pick an icon.
        _categoryBox.Items.AddRange(new[] { Sl.T("WATER_DRAINAGE"), Sl.T("FIRE"), Sl.T("HVAC"), Sl.T("ELECTRICAL"), Sl.T("GENERAL") });
        _categoryBox.SelectedIndexChanged += TemplateEditor_CategoryChanged;

        topForm.Controls.Add(lblName);
        topForm.Controls.Add(_templateNameBox);
        topForm.Controls.Add(lblCat);
        topForm.Controls.Add(_categoryBox);

        // Row 3: Meta Label
        _metaLabel = new Label
        {
            Text = Sl.T("SELECT_TEMPLATE"),
            Dock = DockStyle.Top,
            Height = 22,
            Font = new Font(Sl.UiFont(), 9f, FontStyle.Italic),
            ForeColor = ThemeManager.TextMuted,
            Padding = new Padding(0, 2, 0, 0)
        };

        // Added in reverse of the visual order: header on top, then the name and category row,
        // then the meta line.
        headerPanel.Controls.Add(_metaLabel);
        headerPanel.Controls.Add(topForm);
        headerPanel.Controls.Add(tasksHeader);

        // Tasks grid
        _tasksGrid = new DataGridView
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AllowUserToResizeRows = false,
            MultiSelect = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            BackgroundColor = ThemeManager.IsDark ? Color.FromArgb(30, 32, 38) : Color.White,
            GridColor = ThemeManager.Border,
            BorderStyle = BorderStyle.FixedSingle,
            RowHeadersVisible = false,
            EnableHeadersVisualStyles = false,
            Font = new Font(Sl.UiFont(), 9.25f)
        };
        // These header colours take effect because EnableHeadersVisualStyles is false.
        _tasksGrid.ColumnHeadersDefaultCellStyle.BackColor = ThemeManager.IsDark ? Color.FromArgb(40, 44, 52) : Color.FromArgb(235, 240, 248);
        _tasksGrid.ColumnHeadersDefaultCellStyle.ForeColor = ThemeManager.Text;
        _tasksGrid.ColumnHeadersDefaultCellStyle.Font = new Font(Sl.UiFont(), 9f, FontStyle.Bold);
        _tasksGrid.ColumnHeadersHeight = 30;
        _tasksGrid.RowTemplate.Height = 27;

        // Columns hold the 1-based number, title, predecessor text and duration in days, filled in
        // that order by DisplayEditorData.
        var colIndex = new DataGridViewTextBoxColumn { Name = Sl.Sid("IndexColumn"), HeaderText = Sl.T("NO"), Width = 45, DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter } };
        var colTitle = new DataGridViewTextBoxColumn { Name = Sl.Sid("TitleColumn"), HeaderText = en ? "Task (container) Title" : "Tên công việc", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
        var colDep = new DataGridViewTextBoxColumn { Name = Sl.Sid("DependencyColumn"), HeaderText = en ? Sl.Sid("DependencyColumn") : Sl.T("DEPENDENCY"), Width = 180 };
        var colDuration = new DataGridViewTextBoxColumn { Name = Sl.Sid("DurationColumn"), HeaderText = en ? "Duration" : "Thời gian", Width = 110, DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleCenter } };

        _tasksGrid.Columns.AddRange(new DataGridViewColumn[] { colIndex, colTitle, colDep, colDuration });

        // Footer bar
        var footerPanel = new Panel
        {
            Dock = DockStyle.Bottom,
            Height = 50,
            BackColor = ThemeManager.SurfaceAlt,
            Padding = new Padding(12, 8, 12, 8)
        };

        // Flows right to left, so the first button added (Close) sits rightmost. Reading left to
        // right, the order is Reset, Apply, Save, Close.
        var rightBtns = new FlowLayoutPanel
        {
            Dock = DockStyle.Right,
            Width = 520,
            Height = 34,
            WrapContents = false,
            FlowDirection = FlowDirection.RightToLeft,
            Margin = new Padding(0),
            Padding = new Padding(0)
        };

        var btnClose = new Button { Text = en ? "✕ Close" : "✕ Đóng", Height = 32, Width = 80, FlatStyle = FlatStyle.Flat, Font = new Font(Sl.UiFont(), 9f), BackColor = ThemeManager.Surface, ForeColor = ThemeManager.Text, Margin = new Padding(4, 0, 0, 0) };
        btnClose.Click += (_, _) => Close();

        // Name and category edits already save on every change. This button saves the catalog
        // again and shows a confirmation.
        var btnDelete = new Button { Text = en ? "💾 Save" : "💾 Lưu", Height = 32, Width = 80, FlatStyle = FlatStyle.Flat, Font = new Font(Sl.UiFont(), 9f, FontStyle.Bold), BackColor = Color.FromArgb(39, 174, 96), ForeColor = Color.White, Margin = new Padding(4, 0, 0, 0) };
        btnDelete.Click += (_, _) =>
        {
            ZoneTemplateCatalog.Save();
            ThemedMessageBox.Show(en ? Sl.Tr("TEMPLATES_SAVED") : Sl.Tr("TEMPLATES_SAVED"), Sl.T("APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        };

        // DisplayEditorData enables this only while a template is shown.
        _applyBtn = new Button { Text = en ? "✓ Apply to active zone" : "✓ Áp dụng cho khu vực đang chọn", Height = 32, AutoSize = true, FlatStyle = FlatStyle.Flat, Font = new Font(Sl.UiFont(), 9f, FontStyle.Bold), BackColor = Color.FromArgb(41, 128, 185), ForeColor = Color.White, Margin = new Padding(4, 0, 0, 0) };
        _applyBtn.Click += (_, _) => ApplyTemplate();

        // Runs ResetTemplates, which restores the catalog defaults after confirmation.
        var btnCancel = new Button { Text = en ? "↺ Reset" : "↺ Khôi phục", Height = 32, AutoSize = true, FlatStyle = FlatStyle.Flat, Font = new Font(Sl.UiFont(), 9f), BackColor = Zalroren.Services.ThemeManager.Surface, ForeColor = Zalroren.Services.ThemeManager.TextMuted, Margin = new Padding(4, 0, 0, 0) };
        btnCancel.Click += (_, _) => ResetTemplates();

        // Esc triggers btnClose, which closes without setting SelectedTemplateForApply.
        CancelButton = btnClose;

        rightBtns.Controls.Add(btnClose);
        rightBtns.Controls.Add(btnDelete);
        rightBtns.Controls.Add(_applyBtn);
        rightBtns.Controls.Add(btnCancel);

        var footerHintLabel = new Label
        {
            Text = en ? "Select a template above, edit name / category, then click 'Apply to active zone'." : "Chọn một mẫu bên trái, sửa tên / nhóm rồi bấm 'Áp dụng cho khu vực đang chọn'.",
            Dock = DockStyle.Fill,
            TextAlign = ContentAlignment.MiddleLeft,
            AutoEllipsis = true,
            Font = new Font(Sl.UiFont(), 8.75f, FontStyle.Italic),
            ForeColor = ThemeManager.TextMuted,
            Padding = new Padding(4, 0, 8, 0)
        };

        // The hint fills the space the right-docked button strip leaves.
        footerPanel.Controls.Add(footerHintLabel);
        footerPanel.Controls.Add(rightBtns);
        rightBtns.SendToBack();
        footerHintLabel.BringToFront();

        // Assembly
        rightPanel.Controls.Add(_tasksGrid);
        rightPanel.Controls.Add(headerPanel);

        _split.Panel2.Controls.Add(rightPanel);

        // The footer is sent to the back so it docks first and spans the full width under both
        // split panels; the split fills the remainder.
        Controls.Add(_split);
        Controls.Add(footerPanel);
        footerPanel.SendToBack();
        _split.BringToFront();

        // Applied after every control exists so the theme reaches all of them.
        ThemeManager.Apply(this);

        // Filter first, then list, because RefreshTemplates reads the filter's current item.
        RefreshCategoryFilterCombo();
        RefreshTemplates();
    }

    /// <summary>
    /// Gives the left-side buttons a common look and runs action on each click. Width defaults to
    /// 85.
    /// </summary>
    private Button CreateActionButton(string text, Action action, int width = 85)
    {
        var btn = new Button
        {
            Text = text,
            Width = width,
            Height = 28,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(Sl.UiFont(), 8.5f),
            BackColor = ThemeManager.SurfaceAlt,
            ForeColor = ThemeManager.Text,
            Margin = new Padding(0, 0, 6, 0)
        };
        btn.FlatAppearance.BorderColor = ThemeManager.Border;
        btn.Click += (_, _) => action();
        return btn;
    }

    // ------------------------------------------------------------------
    // Templates Management & Filter
    // ------------------------------------------------------------------
    private void RefreshCategoryFilterCombo()
    {
        // Rebuilds the filter with "All categories" at index 0 followed by the catalog's
        // categories, and selects index 0. _loading stops the combo's handler from refreshing
        // here, so the caller refreshes the list itself.
        _loading = true;
        try
        {
            _categoryFilterCombo.Items.Clear();
            var en = LocalizationService.IsEnglish;
            _categoryFilterCombo.Items.Add(en ? "All categories" : "Tất cả nhóm");
            string[] cats = ZoneTemplateCatalog.GetCategories().ToArray();
            foreach (string c in cats)
            {
                _categoryFilterCombo.Items.Add(c);
            }
            _categoryFilterCombo.SelectedIndex = 0;
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Like RefreshCategoryFilterCombo, but keeps the current filter if that category still exists
    /// and falls back to "All categories" if not. It does nothing while another refill is running,
    /// and both callers follow it with RefreshTemplates.
    /// </summary>
    private void RefreshCategoryFilterCombo_Soft()
    {
        if (_loading) return;
        string? currentSel = _categoryFilterCombo.SelectedItem?.ToString();
        _loading = true;
        try
        {
            _categoryFilterCombo.Items.Clear();
            var en = LocalizationService.IsEnglish;
            _categoryFilterCombo.Items.Add(en ? "All categories" : "Tất cả nhóm");
            string[] cats = ZoneTemplateCatalog.GetCategories().ToArray();
            foreach (string c in cats)
            {
                _categoryFilterCombo.Items.Add(c);
            }
            // Matched by string, so a category that survived a reset or capture stays selected.
            if (currentSel != null && _categoryFilterCombo.Items.Contains(currentSel))
            {
                _categoryFilterCombo.SelectedItem = currentSel;
            }
            else
            {
                _categoryFilterCombo.SelectedIndex = 0;
            }
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Rebuilds the rows and _visibleTemplates from the current filter, then reselects the
    /// previously selected template. If that template is gone, the first row is selected; if the
    /// list is empty, the editor is cleared.
    /// </summary>
    private void RefreshTemplates()
    {
        _loading = true;
        try
        {
            ZoneTemplate? prevSel = _selectedTemplate;
            _templatesGrid.Rows.Clear();

            string? catFilter = _categoryFilterCombo.SelectedItem?.ToString();
            // A missing selection is treated as "All categories".
            if (catFilter == null) catFilter = LocalizationService.IsEnglish ? "All categories" : "Tất cả nhóm";

            // Both language forms of the "All" entry are checked, so the test works whichever
            // language built the combo.
            if (catFilter == "All categories" || catFilter == "Tất cả nhóm")
                _visibleTemplates = ZoneTemplateCatalog.Templates.ToList();
            else
                _visibleTemplates = ZoneTemplateCatalog.GetByCategory(catFilter).ToList();

            foreach (var t in _visibleTemplates)
            {
                _templatesGrid.Rows.Add(t.Name);
            }

            if (_visibleTemplates.Count > 0)
            {
                // When the previous template is no longer listed, for example after deletion or
                // under a narrower filter, IndexOf gives -1 and the first row is taken instead.
                int selectIdx = prevSel != null ? _visibleTemplates.IndexOf(prevSel) : 0;
                if (selectIdx < 0) selectIdx = 0;
                // Selected and CurrentCell are set while _loading is still true, so
                // OnTemplateSelected ignores them. _selectedTemplate is then assigned directly.
                _templatesGrid.ClearSelection();
                _templatesGrid.Rows[selectIdx].Selected = true;
                _templatesGrid.CurrentCell = _templatesGrid.Rows[selectIdx].Cells[0];
                _selectedTemplate = _visibleTemplates[selectIdx];
                DisplayEditorData(_selectedTemplate);
            }
            else
            {
                _selectedTemplate = null;
                DisplayEditorData(null);
            }
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Selects and scrolls to t only if it is in the current visible list. It does not assign
    /// _selectedTemplate itself. A template hidden by the filter is left unselected.
    /// </summary>
    private void SelectTemplateByObject(ZoneTemplate? t)
    {
        if (t == null)
        {
            _templatesGrid.ClearSelection();
            DisplayEditorData(null);
            return;
        }
        int idx = _visibleTemplates.IndexOf(t);
        if (idx >= 0 && idx < _templatesGrid.RowCount)
        {
            _templatesGrid.ClearSelection();
            _templatesGrid.Rows[idx].Selected = true;
            _templatesGrid.CurrentCell = _templatesGrid.Rows[idx].Cells[0];
            // A failed scroll is ignored so the selection and editor still update.
            try { _templatesGrid.FirstDisplayedScrollingRowIndex = idx; } catch { }
            DisplayEditorData(t);
        }
    }

    // ------------------------------------------------------------------
    // Drag & Drop Reordering
    // ------------------------------------------------------------------
    private void TemplatesGrid_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
    {
        // Rows without a matching template fall back to default painting.
        if (e.RowIndex < 0 || e.RowIndex >= _visibleTemplates.Count) return;
        var tpl = _visibleTemplates[e.RowIndex];
        bool selected = (e.State & DataGridViewElementStates.Selected) != 0;

        using (var bgBrush = new SolidBrush(selected
            ? (ThemeManager.IsDark ? Color.FromArgb(50, 60, 75) : Color.FromArgb(220, 235, 250))
            : (ThemeManager.IsDark ? Color.FromArgb(32, 34, 40) : Color.White)))
        {
            // Background depends on selection and theme. The dot uses the template's hex colour,
            // or grey when HexColor is null.
            e.Graphics!.FillRectangle(bgBrush, e.CellBounds);
            using var colBrush = new SolidBrush(ColorTranslator.FromHtml(tpl.HexColor ?? "#95A5A6"));
            // A 12px dot 8px in from the left, centred vertically: a 32px row puts it 10px from
            // the top.
            var circleRect = new Rectangle(e.CellBounds.X + 8, e.CellBounds.Y + (e.CellBounds.Height - 12) / 2, 12, 12);
            e.Graphics!.FillEllipse(colBrush, circleRect);
            // The icon is chosen by comparing the category with the localized names the category
            // box offers. Any other value gets the folder icon.
            string iconPrefix = tpl.Category switch
            {
                var c when c == Sl.T("WATER_DRAINAGE") => "💧",
                var c when c == Sl.T("FIRE") => "🔥",
                var c when c == Sl.T("HVAC") => "❄️",
                var c when c == Sl.T("ELECTRICAL") => "⚡",
                _ => "📁"
            };
            var en = LocalizationService.IsEnglish;
            // Shows the icon, name and task count, for example "📁  Name   ·   5 tasks".
            string text = $"{iconPrefix}  {tpl.Name}   ·   {tpl.Tasks.Count} {(en ? "tasks" : "công việc")}";
            // Text starts at 26px, clear of the dot that ends at 20px.
            var textRect = new Rectangle(e.CellBounds.X + 26, e.CellBounds.Y, e.CellBounds.Width - 28, e.CellBounds.Height);
            TextRenderer.DrawText(e.Graphics!, text, e.CellStyle!.Font ?? this.Font, textRect, ThemeManager.Text, TextFormatFlags.VerticalCenter);
            if (selected)
            {
                using var pen = new Pen(ThemeManager.Primary, 1);
                e.Graphics!.DrawRectangle(pen, e.CellBounds.X, e.CellBounds.Y, e.CellBounds.Width - 1, e.CellBounds.Height - 1);
            }
            // Suppresses default painting so the raw name is not drawn over the custom text.
            e.Handled = true;
        }
    }

    /// <summary>
    /// A left press on a row makes it the drag candidate. A press outside the rows clears the
    /// candidate.
    /// </summary>
    private void TemplatesGrid_MouseDown(object? sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            var hit = _templatesGrid.HitTest(e.X, e.Y);
            if (hit.RowIndex >= 0 && hit.RowIndex < _templatesGrid.RowCount)
            {
                _dragSourceIndex = hit.RowIndex;
                _dragStart = e.Location;
            }
            else
            {
                _dragSourceIndex = -1;
            }
        }
    }

    /// <summary>
    /// The drag starts only when the mouse moves farther than SystemInformation.DragSize from the
    /// press point.
    /// </summary>
    private void TemplatesGrid_MouseMove(object? sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left && _dragSourceIndex >= 0 && _dragSourceIndex < _templatesGrid.RowCount)
        {
            int deltaX = Math.Abs(e.X - _dragStart.X);
            int deltaY = Math.Abs(e.Y - _dragStart.Y);
            if (deltaX > SystemInformation.DragSize.Width || deltaY > SystemInformation.DragSize.Height)
            {
                var row = _templatesGrid.Rows[_dragSourceIndex];
                // Cleared before DoDragDrop, which blocks until the drop ends, so later moves
                // cannot start a second drag.
                _dragSourceIndex = -1;
                // The payload is the row object. DragOver and DragDrop accept only DataGridViewRow
                // data, so other drags are refused.
                _templatesGrid.DoDragDrop(row, DragDropEffects.Move);
            }
        }
    }

    /// <summary>
    /// Tracks where the insertion line should go. The drag point arrives in screen coordinates and
    /// is converted to grid coordinates.
    /// </summary>
    private void TemplatesGrid_DragOver(object? sender, DragEventArgs e)
    {
        // Foreign data shows no drop effect and removes any line still drawn.
        if (e.Data == null || !e.Data.GetDataPresent(typeof(DataGridViewRow)))
        {
            e.Effect = DragDropEffects.None;
            if (_dropTargetIndex != -1) { _dropTargetIndex = -1; _templatesGrid.Invalidate(); }
            return;
        }

        e.Effect = DragDropEffects.Move;
        var client = _templatesGrid.PointToClient(new Point(e.X, e.Y));
        var hit = _templatesGrid.HitTest(client.X, client.Y);
        int oldTarget = _dropTargetIndex;
        bool oldAfter = _dropAfter;

        if (hit.RowIndex >= 0 && hit.RowIndex < _templatesGrid.RowCount)
        {
            var cellRect = _templatesGrid.GetRowDisplayRectangle(hit.RowIndex, false);
            _dropTargetIndex = hit.RowIndex;
            // The lower half of a row means "after". For example, a row at Top 64 with Height 32
            // and the cursor at y 85 gives 21 > 16, so after.
            _dropAfter = client.Y - cellRect.Top > cellRect.Height / 2;
        }
        else if (hit.RowIndex < 0 && _templatesGrid.RowCount > 0)
        {
            _dropTargetIndex = _templatesGrid.RowCount - 1;
            _dropAfter = true;
        }
        else
        {
            _dropTargetIndex = -1;
        }

        // Repaints only when the target changes, not on every mouse move.
        if (oldTarget != _dropTargetIndex || oldAfter != _dropAfter)
            _templatesGrid.Invalidate();
    }

    private void TemplatesGrid_DragLeave(object? sender, EventArgs e)
    {
        // Leaving the grid removes the insertion line.
        if (_dropTargetIndex != -1) { _dropTargetIndex = -1; _templatesGrid.Invalidate(); }
    }

    /// <summary>
    /// Draws a 3px line at the top or bottom of the target row, with small triangles at both ends.
    /// </summary>
    private void TemplatesGrid_Paint(object? sender, PaintEventArgs e)
    {
        if (_dropTargetIndex >= 0 && _dropTargetIndex < _templatesGrid.RowCount)
        {
            var rowRect = _templatesGrid.GetRowDisplayRectangle(_dropTargetIndex, false);
            int y = _dropAfter ? rowRect.Bottom : rowRect.Top;
            int left = 0;
            int right = _templatesGrid.Width;

            using var pen = new Pen(Color.FromArgb(41, 128, 185), 3);
            e.Graphics!.DrawLine(pen, left, y, right, y);

            using var brush = new SolidBrush(Color.FromArgb(41, 128, 185));
            var triLeft = new Point[] { new Point(left, y - 4), new Point(left + 6, y), new Point(left, y + 4) };
            var triRight = new Point[] { new Point(right, y - 4), new Point(right - 6, y), new Point(right, y + 4) };
            e.Graphics!.FillPolygon(brush, triLeft);
            e.Graphics!.FillPolygon(brush, triRight);
        }
    }

    /// <summary>
    /// Clears the indicator, then recomputes the target from the drop point rather than trusting
    /// DragOver's state. The catalog is reordered and the list rebuilt around the moved template.
    /// </summary>
    private void TemplatesGrid_DragDrop(object? sender, DragEventArgs e)
    {
        _dropTargetIndex = -1;
        _templatesGrid.Invalidate();

        if (e.Data?.GetData(typeof(DataGridViewRow)) is not DataGridViewRow droppedRow) return;
        // The dropped row's index must still map into _visibleTemplates.
        if (droppedRow.Index < 0 || droppedRow.Index >= _visibleTemplates.Count) return;

        var client = _templatesGrid.PointToClient(new Point(e.X, e.Y));
        var hit = _templatesGrid.HitTest(client.X, client.Y);

        int targetIdx = -1;
        bool after = false;
        if (hit.RowIndex >= 0 && hit.RowIndex < _visibleTemplates.Count)
        {
            var cellRect = _templatesGrid.GetRowDisplayRectangle(hit.RowIndex, false);
            after = client.Y - cellRect.Top > cellRect.Height / 2;
            // targetIdx is an insertion position in the visible list. For example, dropping on the
            // lower half of row 2 gives 3, so the template at row 3 is passed as the target with
            // after set.
            targetIdx = hit.RowIndex + (after ? 1 : 0);
        }
        else if (_visibleTemplates.Count > 0)
        {
            // Dropping outside the rows inserts at the end: targetIdx equals Count, so the target
            // template is null.
            targetIdx = _visibleTemplates.Count;
            after = true;
        }

        if (targetIdx >= 0)
        {
            var srcTpl = _visibleTemplates[droppedRow.Index];
            var targetTpl = targetIdx < _visibleTemplates.Count ? _visibleTemplates[targetIdx] : null;
            ZoneTemplateCatalog.Reorder(srcTpl, targetTpl, after);
            // The rebuild keeps the old selection. SelectTemplateByObject then moves the selection
            // to the dragged template.
            RefreshTemplates();
            SelectTemplateByObject(srcTpl);
        }
    }

    private void OnTemplateSelected()
    {
        // Ignores selection changes made by refill code or raised while the form is being
        // disposed.
        if (_loading || Disposing) return;
        if (_templatesGrid.CurrentRow != null && _templatesGrid.CurrentRow.Index >= 0 && _templatesGrid.CurrentRow.Index < _visibleTemplates.Count)
        {
            _selectedTemplate = _visibleTemplates[_templatesGrid.CurrentRow.Index];
            DisplayEditorData(_selectedTemplate);
        }
        else
        {
            _selectedTemplate = null;
            DisplayEditorData(null);
        }
    }

    /// <summary>
    /// Fills the editor and task grid under _loading, so the name and category handlers do not
    /// write these values back. A null template shows placeholder text and disables Apply.
    /// </summary>
    private void DisplayEditorData(ZoneTemplate? t)
    {
        _loading = true;
        try
        {
            _tasksGrid.Rows.Clear();
            if (t == null)
            {
                _templateNameBox.Text = Sl.T("SELECT_TEMPLATE");
                _categoryBox.Text = Sl.T("SELECT_TEMPLATE");
                _metaLabel.Text = Sl.T("SELECT_TEMPLATE");
                _applyBtn.Enabled = false;
                return;
            }

            _applyBtn.Enabled = true;
            _templateNameBox.Text = t.Name;
            _categoryBox.SelectedItem = t.Category;

            int totalDuration = 0;
            for (int i = 0; i < t.Tasks.Count; i++)
            {
                var task = t.Tasks[i];
                string depStr = LocalizationService.IsEnglish ? "independent container" : "không phụ thuộc";
                // PredecessorIndex is 0-based into the same task list. Null or out-of-range values
                // show the "independent" text.
                if (task.PredecessorIndex != null && task.PredecessorIndex.Value >= 0 && task.PredecessorIndex.Value < t.Tasks.Count)
                {
                    int prev = task.PredecessorIndex.Value;
                    // Shown 1-based: PredecessorIndex 0 displays as number 1 with that task's
                    // title.
                    depStr = $"{Sl.T("NO")}{prev + 1}: {t.Tasks[prev].Title}";
                }

                _tasksGrid.Rows.Add(i + 1, task.Title, depStr, task.DurationDays);
                // The sum of every task's days. Tasks of 3, 5 and 2 days give 10.
                totalDuration += task.DurationDays;
            }

            bool en = LocalizationService.IsEnglish;
            _metaLabel.Text = en
                ? $"{t.Tasks.Count} tasks  ·  Total duration {totalDuration} days"
                : $"{t.Tasks.Count} công việc  ·  Tổng thời gian {totalDuration} ngày";
        }
        finally
        {
            _loading = false;
        }
    }

    // ------------------------------------------------------------------
    // Actions
    // ------------------------------------------------------------------
    private void CaptureFromCurrentZone()
    {
        // Needs an active sheet with at least one pin. Unlinked pins are offered first, and all
        // pins are offered when every pin is linked. The chosen pin and name go to
        // ZoneTemplateCatalog.CreateFromZone under the GENERAL category.
        bool en = LocalizationService.IsEnglish;
        var sheet = _svc.ActiveSheet;
        if (sheet == null || sheet.Pins.Count == 0)
        {
            ThemedMessageBox.Show(en ? Sl.Tr("CAPTURE_NO_ZONE") : Sl.Tr("CAPTURE_NO_ZONE"), Sl.Tr("APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // pinFiltered fixes the order of the list box items, so a list index maps directly to a
        // pin.
        var pinFiltered = sheet.Pins.Where(p => !p.IsLinked).ToList();
        if (pinFiltered.Count == 0) 
        {
            pinFiltered = sheet.Pins.ToList();
        }

        // A throwaway modal dialog, disposed when the method ends.
        using var dialog = new Form
        {
            Text = en ? Sl.Tr("WIZARD_TEMPLATE_TITLE") : Sl.Tr("WIZARD_TEMPLATE_TITLE"),
            Size = new Size(460, 360),
            StartPosition = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            MaximizeBox = false,
            MinimizeBox = false,
            BackColor = ThemeManager.Surface,
            ForeColor = ThemeManager.Text,
            Font = new Font(Sl.UiFont(), 9.25f),
            KeyPreview = true
        };
        // Reading dialog.Handle creates the window handle here so the title bar theme can be
        // applied before the dialog is shown.
        ThemeManager.ApplyTitleBarTheme(dialog.Handle, ThemeManager.IsDark);

        var pinLabel = new Label { Text = en ? "Select the tagging point:" : "Chọn khu vực:", Location = new Point(16, 16), AutoSize = true };
        var pinList = new ListBox
        {
            Location = new Point(16, 42),
            Size = new Size(412, 160),
            Font = new Font(Sl.UiFont(), 9.5f),
            BackColor = ThemeManager.IsDark ? Color.FromArgb(32, 34, 40) : Color.White,
            ForeColor = ThemeManager.Text
        };
        foreach (var p in pinFiltered) pinList.Items.Add($"{p.Name}  ·  {p.Tasks.Count} {(en ? "tasks" : "công việc")}");
        if (pinList.Items.Count > 0) pinList.SelectedIndex = 0;

        var nameLabel = new Label { Text = en ? "Template name:" : "Tên mẫu:", Location = new Point(16, 215), AutoSize = true };
        // Starts with the first pin's name, matching the item selected by default.
        var nameBox = new TextBox
        {
            Location = new Point(130, 212),
            Width = 298,
            Font = new Font(Sl.UiFont(), 9f),
            Text = pinFiltered.Count > 0 ? pinFiltered[0].Name : Sl.T("SELECT_TEMPLATE")
        };

        // Choosing another pin replaces whatever name was typed with that pin's name.
        pinList.SelectedIndexChanged += (_, _) =>
        {
            if (pinList.SelectedIndex >= 0 && pinList.SelectedIndex < pinFiltered.Count)
            {
                nameBox.Text = pinFiltered[pinList.SelectedIndex].Name;
            }
        };

        var btnPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 48, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(12, 8, 12, 8) };
        // Buttons carrying a DialogResult close the modal dialog with that result when clicked.
        var btnCancel = new Button { Text = en ? Sl.Tr("GENERIC_CANCEL") : Sl.Tr("GENERIC_CANCEL"), DialogResult = DialogResult.Cancel, Width = 80, Height = 30, FlatStyle = FlatStyle.Flat };
        var btnCapture = new Button { Text = en ? "📸 Capture" : "📸 Lưu", DialogResult = DialogResult.OK, Width = 80, Height = 30, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(41, 128, 185), ForeColor = Color.White };
        btnPanel.Controls.Add(btnCancel);
        btnPanel.Controls.Add(btnCapture);
        dialog.CancelButton = btnCancel;

        // Esc also closes the dialog without capturing.
        dialog.KeyDown += (_, e) => { if (e.KeyCode == Keys.Escape) dialog.Close(); };
        dialog.Controls.Add(pinLabel); dialog.Controls.Add(pinList); dialog.Controls.Add(nameLabel); dialog.Controls.Add(nameBox); dialog.Controls.Add(btnPanel);
        ThemeManager.Apply(dialog);

        // Capturing needs both OK and a selected pin.
        if (dialog.ShowDialog(this) == DialogResult.OK && pinList.SelectedIndex >= 0)
        {
            var pin = pinFiltered[pinList.SelectedIndex];
            // A blank name falls back to the pin's name; otherwise the trimmed text is used.
            string name = string.IsNullOrWhiteSpace(nameBox.Text) ? pin.Name : nameBox.Text.Trim();
            var t = ZoneTemplateCatalog.CreateFromZone(pin, name, Sl.T("GENERAL"));
            // The soft refresh keeps the current filter. The new template is selected only if it
            // is visible under that filter.
            RefreshCategoryFilterCombo_Soft();
            RefreshTemplates();
            SelectTemplateByObject(t);
            string msg = en ?
                $"{Sl.T("CAPTURED_PREFIX")}'{name}'{Sl.T("WITH_TASKS_SUFFIX")}{pin.Tasks.Count}{Sl.T("TASK_BASED_ON_SUFFIX")}'{pin.Name}'" :
                $"{Sl.T("CAPTURED_PREFIX")}'{name}'{Sl.T("WITH_TASKS_SUFFIX")}{pin.Tasks.Count}{Sl.T("TASK_BASED_ON_SUFFIX")}'{pin.Name}'";
            ThemedMessageBox.Show(msg, Sl.T("APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    /// <summary>
    /// Runs on every keystroke: renames the selected template, sets DefaultPinName to the same text
    /// and saves the catalog. Blank or whitespace-only text is ignored, so the box cannot empty the
    /// name.
    /// </summary>
    private void TemplateEditor_Changed(object? sender, EventArgs e)
    {
        if (_loading) return;
        if (_selectedTemplate != null && !string.IsNullOrWhiteSpace(_templateNameBox.Text))
        {
            _selectedTemplate.Name = _templateNameBox.Text.Trim();
            _selectedTemplate.DefaultPinName = _templateNameBox.Text.Trim();
            ZoneTemplateCatalog.Save();
            // Repaints the list because the row text is drawn from the template's Name.
            _templatesGrid.Invalidate();
        }
    }

    /// <summary>
    /// Saves the new category at once. The list is not refiltered, so a template moved out of the
    /// current filter stays listed until the next rebuild.
    /// </summary>
    private void TemplateEditor_CategoryChanged(object? sender, EventArgs e)
    {
        if (_loading) return;
        if (_selectedTemplate != null && _categoryBox.SelectedItem != null)
        {
            _selectedTemplate.Category = _categoryBox.SelectedItem.ToString()!;
            ZoneTemplateCatalog.Save();
            _templatesGrid.Invalidate();
        }
    }

    /// <summary>
    /// After confirmation, removes the template and rebuilds the list. The removed template is no
    /// longer found there, so the first row becomes selected. The filter categories are not
    /// rebuilt.
    /// </summary>
    private void DeleteTemplate()
    {
        if (_selectedTemplate == null) return;
        if (ThemedMessageBox.Show(LocalizationService.IsEnglish ? Sl.Tr("YOU_WANT_DELETE") + _selectedTemplate.Name + Sl.Tr("DELETE_QUESTION") : Sl.Tr("YOU_WANT_DELETE") + _selectedTemplate.Name + Sl.Tr("DELETE_QUESTION"), Sl.T("APP_NAME"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ZoneTemplateCatalog.Remove(_selectedTemplate);
            RefreshTemplates();
        }
    }

    /// <summary>
    /// After confirmation, restores the catalog defaults, then rebuilds the filter (keeping the
    /// current choice if it still exists) and the list.
    /// </summary>
    private void ResetTemplates()
    {
        if (ThemedMessageBox.Show(LocalizationService.IsEnglish ? Sl.Tr("RETURN_DEFAULT_QUESTION") : Sl.Tr("RETURN_DEFAULT_QUESTION"), Sl.T("APP_NAME"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
        {
            ZoneTemplateCatalog.ResetToDefaults();
            RefreshCategoryFilterCombo_Soft();
            RefreshTemplates();
        }
    }

    /// <summary>
    /// Records the template and closes with OK so the opener can read SelectedTemplateForApply. The
    /// form does not apply the template itself.
    /// </summary>
    private void ApplyTemplate()
    {
        if (_selectedTemplate == null) return;
        SelectedTemplateForApply = _selectedTemplate;
        DialogResult = DialogResult.OK;
        Close();
    }
}
