/*
 * A WinForms side panel that lists the pins of the project's active floor-plan sheet in a grid.
 * Above the grid sit a sheet picker with sheet buttons and a zone-template menu; below it, a
 * detail area shows the selected pin's name, task counts, date range and a thumbnail. Most pin
 * commands (edit, duplicate, delete, shape, zone and checklist adds) are raised as events for the
 * host to carry out. Sheet rename and reorder, pin rename and colour, column sorting and drag
 * reordering change the project directly through ProjectService, wrapped in RecordSnapshot and
 * MarkDirty. A shared _suppressEvents flag stops programmatic combo, grid and checkbox updates
 * from re-raising user events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>
/// The four regions are docked in reverse order of adding: the sheet panel and the zone header
/// stack at the top, the detail panel sits at the bottom, and the pin grid fills what remains.
/// Project data arrives only through Initialize, so the grid and the combo stay empty until the
/// host calls it.
/// </summary>
public class PinListPanel : UserControl
{
    /// <summary>
    /// Only builds the controls; no project is attached until Initialize supplies the
    /// ProjectService.
    /// </summary>
    public PinListPanel() => InitComponent();

    // --- Events ---
    public event Action<FloorPlanSheet>? SheetChanged;
    /// <summary>
    /// Raised after the new sheet has been added through ProjectService and the combo and grid have
    /// been rebuilt.
    /// </summary>
    public event Action<FloorPlanSheet>? SheetAdded;
    public event Action<FloorPlanSheet>? SheetRenamed;
    public event Action<FloorPlanSheet>? SheetDeleted;
    /// <summary>
    /// Raised by RequestSheetImage for the active sheet; the panel loads no image itself and leaves
    /// that work to the handler.
    /// </summary>
    public event Action<FloorPlanSheet, string>? SheetImageRequested;
    /// <summary>
    /// Move up and move down raise this just after SheetChanged, once the sheet list has been
    /// reordered and the active index moved with it.
    /// </summary>
    public event Action<FloorPlanSheet>? SheetReordered;
    public event Action<FloorPlanSheet, string>? SheetImageReplaceRequested;

    public event Action<Pin>? PinEditRequested;
    public event Action<Pin>? PinDuplicateRequested;
    /// <summary>
    /// Raised from the context menu, the delete button column and the Delete key, each time for a
    /// single pin.
    /// </summary>
    public event Action<Pin>? PinDeleteRequested;
    /// <summary>
    /// Raised on user-driven selection changes and on double-click; SelectPin suppresses it during
    /// programmatic selection.
    /// </summary>
    public event Action<Pin>? PinSelected;
    /// <summary>
    /// Besides grid double-clicks, a click on the detail name label raises this, passing the link
    /// target for a linked pin.
    /// </summary>
    public event Action<Pin>? PinDoubleClicked;
    public event Action<Pin>? PinColorChanged;
    public event Action<Pin>? PinRenamed;
    /// <summary>
    /// Raised after the markup's ShapeType and default geometry have already been changed, so
    /// handlers see the new shape in place.
    /// </summary>
    public event Action<Pin, PinShapeType>? PinShapeChanged;
    /// <summary>
    /// Raised only when the active pin's markup has both RelX and RelY at zero or above.
    /// </summary>
    public event Action<Pin>? EditGridRequested;
    public event Action<Pin>? PinCalloutToggled;
    public event Action? AddZoneRequested;
    public event Action<ZoneTemplate>? AddZoneTemplateRequested;
    public event Action? OpenZoneTemplateManagerRequested;
    public event Action<ChecklistWorkTypeTemplate>? AddChecklistTemplateRequested;
    public event Action<Pin>? ZoneZoomInRequested;
    /// <summary>
    /// Raised after the sheet's Pins list itself was reordered by a column sort or a row drop, not
    /// just the grid view.
    /// </summary>
    public event Action? PinsReordered;
    public event Action? DataTransferRequested;

    /// <summary>
    /// 供计划页等外部窗体提供按平面图切换的标签位置/文字/指引线 markup（平面图编辑模式）。
    /// </summary>
    public Func<Pin, PinPlanMarkup>? MarkupProvider { get; set; }

    /// <summary>
    /// Every shape, grid-button and callout decision in this panel reads markup through here. When
    /// no provider is set, it falls back to the pin's own GetPlanMarkup(Guid.Empty, true), so the
    /// host decides which sheet's markup gets edited by setting MarkupProvider.
    /// </summary>
    PinPlanMarkup 获取编辑用Markup(Pin pin)
        => MarkupProvider?.Invoke(pin) ?? pin.GetPlanMarkup(Guid.Empty, true);

    public Image? FloorPlanImage { get; set; }

    public Guid ActivePlanPhotoId { get; set; } = Guid.Empty;

    // --- Private ---
    ZalrorenProject Project => _projectService?.Project ?? new ZalrorenProject();

    /// <summary>
    /// Stays null until Initialize runs, and every sheet or pin mutation in this class goes through
    /// it.
    /// </summary>
    private ProjectService _projectService = null!;
    /// <summary>
    /// Set only by ShowPinThumbnail. It holds the pin that was passed in, which may be a linked
    /// pin, while the detail area shows that pin's link target.
    /// </summary>
    private Pin? _activePin;
    private DarkComboBox _cmbSheet;
    private DataGridView _dgvPins;
    private Panel _pnlDetail;
    private Label _lblPinName;
    private Label _lblInfo;
    private Label _lblDateRange;
    private PictureBox _picThumb;
    private Button _btnShape;
    private Button _btnEditGrid;
    private CheckBox _chkHideCallout;
    private Label _lblSheetsTitle;
    private Label _lblThumbnailHint;
    private Panel _pnlZoneButtons;
    private Button _btnAddZone;
    private Button _btnAddZoneMenu;
    private Button _btnAddSheet;
    private Button _btnRenameSheet;
    private Button _btnReplaceImage;
    private Button _btnDeleteSheet;
    /// <summary>
    /// Shared guard read by the combo, grid-selection and checkbox handlers. ShowPinThumbnail and
    /// RefreshPinGrid save and restore its old value, while RefreshSheetCombo and SelectPin reset
    /// it to false when they finish.
    /// </summary>
    private bool _suppressEvents;
    /// <summary>
    /// With _lastClickTime, this tracks the last clicked row so a slow second click on a name can
    /// start inline editing; -1 means no row.
    /// </summary>
    private int _lastClickRow = -1;
    private DateTime _lastClickTime = DateTime.MinValue;
    /// <summary>
    /// Row pressed with the left button, kept as a drag candidate until the pointer moves beyond
    /// the system drag size; -1 means no candidate.
    /// </summary>
    private int _dragRowIndex = -1;
    private Point _dragStartPoint = Point.Empty;
    /// <summary>
    /// Row next to which the drop indicator is drawn; _dropIsBelow picks its bottom or top edge,
    /// and -1 hides the line.
    /// </summary>
    private int _dropLineIndex = -1;
    private bool _dropIsBelow;
    /// <summary>
    /// Holds the Name of the column last sorted. It starts as the name of the first
    /// (running-number) column, so the first click on that header flips straight to descending.
    /// </summary>
    private string _columnSortMethod = aua.ben.apD();
    private bool _columnSortAsc = true;

    /// <summary>
    /// Returns _activePin as given to ShowPinThumbnail, which can be a linked pin rather than the
    /// pin tagged on the grid row.
    /// </summary>
    public Pin? SelectedPin => _activePin;

    // --------------------------------------------------------
    private void InitComponent()
    {
        Dock = DockStyle.Fill;
        // Colours are read from ThemeManager once here; ApplyTheme repaints them after a theme
        // switch.
        BackColor = ThemeManager.Surface;
        Padding = new Padding(4);

        // ── 分页区 ─────────────────────────────────────────────
        var panelSheets = new Panel { Dock = DockStyle.Top, Height = 86, Padding = new Padding(2) };
        _lblSheetsTitle = new Label
        {
            Text = aua.ben.lK(),
            Dock = DockStyle.Top,
            Height = 20,
            Font = new Font(aua.ben.PV(), 8.5f, FontStyle.Bold),
            ForeColor = ThemeManager.Text
        };

        var panelSheetRow = new Panel { Dock = DockStyle.Top, Height = 26 };

        var btnSheetDown = new Button
        {
            Text = aua.ben.alq(),
            Dock = DockStyle.Right,
            Width = 26,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(aua.ben.PV(), 8f),
            BackColor = ThemeManager.SurfaceAlt,
            ForeColor = ThemeManager.Text,
            Cursor = Cursors.Hand
        };
        btnSheetDown.FlatAppearance.BorderColor = ThemeManager.Border;
        // Does the same as the context-menu item, so both paths share MoveSheetDown's deferred
        // swap.
        btnSheetDown.Click += (_, _) => MoveSheetDown();
        var toolTipDown = new ToolTip();
        // The tooltip language is chosen once here; ApplyLanguage does not revisit tooltips.
        toolTipDown.SetToolTip(btnSheetDown, LocalizationService.IsEnglish ? aua.ben.apE() : aua.ben.apd());

        var btnSheetUp = new Button
        {
            Text = aua.ben.alP(),
            Dock = DockStyle.Right,
            Width = 26,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(aua.ben.PV(), 8f),
            BackColor = ThemeManager.SurfaceAlt,
            ForeColor = ThemeManager.Text,
            Cursor = Cursors.Hand
        };
        btnSheetUp.FlatAppearance.BorderColor = ThemeManager.Border;
        btnSheetUp.Click += (_, _) => MoveSheetUp();
        var toolTipUp = new ToolTip();
        toolTipUp.SetToolTip(btnSheetUp, LocalizationService.IsEnglish ? aua.ben.apF() : aua.ben.ape());

        _cmbSheet = new DarkComboBox
        {
            Dock = DockStyle.Fill,
            DropDownStyle = ComboBoxStyle.DropDownList,
            Height = 26,
            Font = new Font(aua.ben.PV(), 9f),
            DrawMode = DrawMode.OwnerDrawFixed,
            ItemHeight = 20
        };
        _cmbSheet.DrawItem += (_, e) =>
        {
            // A negative index is drawn when the combo has no item to show, so nothing is painted
            // for it.
            if (e.Index < 0) return;
            var selected = (e.State & DrawItemState.Selected) != 0;
            // The selected item gets the theme's Primary colour; other items use a fixed dark grey
            // or white depending on ThemeManager.IsDark.
            using var backBrush = new SolidBrush(selected
                ? ThemeManager.Primary
                : ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White);
            e.Graphics.FillRectangle(backBrush, e.Bounds);
            // Items are the sheet names added in RefreshSheetCombo, so the drawn text is the sheet
            // name.
            string text = _cmbSheet.Items[e.Index]?.ToString() ?? aua.ben.BG();
            using var foreBrush = new SolidBrush(selected ? Color.White : ThemeManager.Text);
            using var font = new Font(aua.ben.PV(), 9f);
            e.Graphics.DrawString(text, font, foreBrush, e.Bounds.X + 4, e.Bounds.Y + 2);
        };
        _cmbSheet.SelectedIndexChanged += CmbSheet_SelectedIndexChanged;

        var menuSheet = new ContextMenuStrip { Font = new Font(aua.ben.PV(), 9f) };
        menuSheet.Renderer = new DarkToolStripRenderer();
        // The menu is re-themed on every opening, so a theme change made after construction still
        // applies to it.
        menuSheet.Opening += (s, e) => ThemeManager.Apply(menuSheet);
        // Each label joins a fixed prefix from aua.ben with the localized text, chosen once at
        // construction.
        menuSheet.Items.Add(aua.ben.apf() + (LocalizationService.IsEnglish ? aua.ben.alQ() : aua.ben.alp()), null, (_, _) => 添加图纸());
        menuSheet.Items.Add(aua.ben.apG() + (LocalizationService.IsEnglish ? aua.ben.alr() : aua.ben.alR()), null, (_, _) => RenameSheet());
        menuSheet.Items.Add(new ToolStripSeparator());
        menuSheet.Items.Add(aua.ben.apg() + (LocalizationService.IsEnglish ? aua.ben.aph() : aua.ben.apH()), null, (_, _) => ReplaceSheetImage());
        menuSheet.Items.Add(aua.ben.apI() + (LocalizationService.IsEnglish ? aua.ben.apJ() : aua.ben.api()), null, (_, _) => RequestSheetImage());
        menuSheet.Items.Add(new ToolStripSeparator());
        menuSheet.Items.Add(aua.ben.aPB() + (LocalizationService.IsEnglish ? aua.ben.apK() : aua.ben.apj()), null, (_, _) => MoveSheetUp());
        menuSheet.Items.Add(aua.ben.aPG() + (LocalizationService.IsEnglish ? aua.ben.apL() : aua.ben.apk()), null, (_, _) => MoveSheetDown());
        menuSheet.Items.Add(new ToolStripSeparator());
        menuSheet.Items.Add(aua.ben.apl() + (LocalizationService.IsEnglish ? aua.ben.apm() : aua.ben.apM()), null, (_, _) => 删除活跃图纸());
        _cmbSheet.ContextMenuStrip = menuSheet;

        // Controls docked last are laid out first, so btnSheetDown takes the far right, btnSheetUp
        // sits left of it, and the combo fills the rest.
        panelSheetRow.Controls.Add(_cmbSheet);
        panelSheetRow.Controls.Add(btnSheetUp);
        panelSheetRow.Controls.Add(btnSheetDown);

        //--动作按钮--
        var panelBtns = new FlowLayoutPanel
        {
            Dock = DockStyle.Top,
            Height = 30,
            FlowDirection = FlowDirection.LeftToRight,
            Padding = new Padding(0, 2, 0, 0)
        };
        // CreateButton only wraps the action; ApplyLanguage later swaps these captions for the
        // current language.
        _btnAddSheet = CreateButton(aua.ben.apN(), new System.Action(添加图纸));
        _btnRenameSheet = CreateButton(aua.ben.Lt(), new System.Action(RenameSheet));
        _btnReplaceImage = CreateButton(aua.ben.apn(), new System.Action(ReplaceSheetImage));
        _btnDeleteSheet = CreateButton(aua.ben.MM(), new System.Action(删除活跃图纸));
        panelBtns.Controls.Add(_btnAddSheet);
        panelBtns.Controls.Add(_btnRenameSheet);
        panelBtns.Controls.Add(_btnReplaceImage);
        panelBtns.Controls.Add(_btnDeleteSheet);

        // Added in reverse of their top-to-bottom order: the title ends up first, then the sheet
        // row, then the button row.
        panelSheets.Controls.Add(panelBtns);
        panelSheets.Controls.Add(panelSheetRow);
        panelSheets.Controls.Add(_lblSheetsTitle);

        // ── 区域标题行 ─────────────────────────────────────────
        var panelZoneHeader = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(2, 2, 2, 2) };
        _lblThumbnailHint = new Label
        {
            Text = aua.ben.ll(),
            Dock = DockStyle.Left,
            AutoSize = true,
            Font = new Font(aua.ben.PV(), 8.5f, FontStyle.Bold),
            ForeColor = ThemeManager.Text,
            TextAlign = ContentAlignment.MiddleLeft,
            Padding = new Padding(0, 4, 0, 0)
        };
        // Fixed 116 px wide; the add button fills it except for the 22 px menu button docked on
        // its right.
        _pnlZoneButtons = new Panel { Dock = DockStyle.Right, Width = 116, Height = 24 };

        _btnAddZone = new Button
        {
            Text = LocalizationService.IsEnglish ? aua.ben.apo() : aua.ben.apO(),
            Dock = DockStyle.Fill,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(aua.ben.PV(), 8f, FontStyle.Bold),
            BackColor = ThemeManager.IsDark ? Color.FromArgb(41, 128, 185) : Color.FromArgb(52, 152, 219),
            ForeColor = Color.White,
            Cursor = Cursors.Hand
        };
        _btnAddZone.FlatAppearance.BorderSize = 0;
        // Only raises the event; creating the zone is up to the host.
        _btnAddZone.Click += (_, _) => AddZoneRequested?.Invoke();

        _btnAddZoneMenu = new Button
        {
            Text = aua.ben.aef(),
            Dock = DockStyle.Right,
            Width = 22,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(aua.ben.PV(), 8f, FontStyle.Bold),
            BackColor = ThemeManager.IsDark ? Color.FromArgb(31, 97, 141) : Color.FromArgb(41, 128, 185),
            ForeColor = Color.White,
            Cursor = Cursors.Hand
        };
        _btnAddZoneMenu.FlatAppearance.BorderSize = 0;
        // Opens the template, checklist, manager and transfer menu below the button pair.
        _btnAddZoneMenu.Click += (_, _) => ShowZoneTemplateMenu();

        _pnlZoneButtons.Controls.Add(_btnAddZone);
        _pnlZoneButtons.Controls.Add(_btnAddZoneMenu);
        panelZoneHeader.Controls.Add(_pnlZoneButtons);
        panelZoneHeader.Controls.Add(_lblThumbnailHint);

        // ── 详情面板 ───────────────────────────────────────────
        _pnlDetail = new Panel
        {
            Dock = DockStyle.Bottom,
            Height = 236,
            BackColor = ThemeManager.SurfaceAlt,
            BorderStyle = BorderStyle.FixedSingle,
            Padding = new Padding(6, 4, 6, 4)
        };

        // 42 px holds the 20 px name label and the 20 px status row stacked at the top.
        var panelDetailTitle = new Panel { Dock = DockStyle.Top, Height = 42, Padding = new Padding(0) };

        _lblPinName = new Label
        {
            Text = aua.ben.lN(),
            Dock = DockStyle.Top,
            Height = 20,
            Font = new Font(aua.ben.PV(), 9f, FontStyle.Bold),
            ForeColor = ThemeManager.Text,
            AutoEllipsis = true,
            Cursor = Cursors.Hand
        };

        var toolTipPinName = new ToolTip();
        toolTipPinName.SetToolTip(_lblPinName, LocalizationService.IsEnglish ? aua.ben.app() : aua.ben.apP());
        // The hover styling is applied only while a pin is shown; MouseLeave resets it
        // unconditionally.
        _lblPinName.MouseEnter += (_, _) =>
        {
            if (_activePin == null) return;
            _lblPinName.ForeColor = ThemeManager.Primary;
            _lblPinName.Font = new Font(aua.ben.PV(), 9f, FontStyle.Bold | FontStyle.Underline);
        };
        _lblPinName.MouseLeave += (_, _) => { _lblPinName.ForeColor = ThemeManager.Text; _lblPinName.Font = new Font(aua.ben.PV(), 9f, FontStyle.Bold); };
        // For a linked pin, looks up the pin its LinkedPinId points to on the active sheet and
        // opens that one. If there is no active sheet or no match, it falls back to the active pin
        // itself.
        _lblPinName.Click += (_, _) =>
        {
            if (_activePin == null) return;
            var target = _activePin.IsLinked && _activePin.LinkedPinId.HasValue
                ? Project.ActiveSheet?.Pins.FirstOrDefault(p => p.Id == _activePin.LinkedPinId.Value) ?? _activePin
                : _activePin;
            PinDoubleClicked?.Invoke(target);
        };

        // 第二行：状态左对齐，日期填充其余空间
        var panelStatusMain = new Panel { Dock = DockStyle.Top, Height = 20, Padding = new Padding(0) };

        // Status is fixed at 100 px on the left; the date range fills the remaining width.
        _lblInfo = new Label
        {
            Text = aua.ben.BG(),
            Dock = DockStyle.Left,
            Width = 100,
            Height = 20,
            Font = new Font(aua.ben.PV(), 8.5f),
            ForeColor = ThemeManager.TextMuted,
            AutoEllipsis = true
        };

        _lblDateRange = new Label
        {
            Text = aua.ben.BG(),
            Dock = DockStyle.Fill,
            Height = 20,
            Font = new Font(aua.ben.PV(), 8.5f),
            ForeColor = ThemeManager.TextMuted,
            AutoEllipsis = true
        };

        // The Fill label is added before the Left one so the Left label is docked first and the
        // date takes the leftover space.
        panelStatusMain.Controls.Add(_lblDateRange);
        panelStatusMain.Controls.Add(_lblInfo);

        panelDetailTitle.Controls.Add(panelStatusMain);
        panelDetailTitle.Controls.Add(_lblPinName);

        // --- Thumbnail ---
        var panelThumbBar = new Panel { Dock = DockStyle.Bottom, Height = 34, Padding = new Padding(2, 3, 2, 3) };
        // Disabled until ShowPinThumbnail has a pin, so toggling it can never run without
        // _activePin.
        _chkHideCallout = new CheckBox
        {
            Text = LocalizationService.T(aua.ben.lq(), aua.ben.lR()),
            Dock = DockStyle.Left,
            AutoSize = true,
            Font = new Font(aua.ben.PV(), 8.25f),
            ForeColor = ThemeManager.Text,
            BackColor = Color.Transparent,
            FlatStyle = FlatStyle.Flat,
            Cursor = Cursors.Hand,
            Enabled = false
        };
        _chkHideCallout.FlatAppearance.BorderColor = ThemeManager.Border;
        _chkHideCallout.CheckedChanged += ChkHideCallout_CheckedChanged;

        // Starts disabled; ShowPinThumbnail, ChangeSelectedPinShape and ApplyTheme recompute its
        // state and colours from the active markup.
        _btnEditGrid = new Button
        {
            Text = LocalizationService.IsEnglish ? aua.ben.apq() : aua.ben.apQ(),
            Dock = DockStyle.Right,
            Width = 84,
            Height = 28,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(aua.ben.PV(), 8.25f, FontStyle.Bold),
            BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.FromArgb(240, 240, 240),
            ForeColor = ThemeManager.TextMuted,
            Cursor = Cursors.Hand,
            Enabled = false
        };
        _btnEditGrid.FlatAppearance.BorderSize = 1;
        _btnEditGrid.FlatAppearance.BorderColor = ThemeManager.IsDark ? Color.FromArgb(70, 75, 85) : Color.FromArgb(200, 210, 220);
        // Markup coordinates below zero mean the pin is not placed on the plan, and then the click
        // does nothing.
        _btnEditGrid.Click += (s, e) =>
        {
            if (_activePin != null)
            {
                var markup = this.获取编辑用Markup(_activePin);
                if (markup.RelX >= 0 && markup.RelY >= 0)
                {
                    EditGridRequested?.Invoke(_activePin);
                }
            }
        };

        _btnShape = new Button
        {
            Text = LocalizationService.IsEnglish ? aua.ben.apr() : aua.ben.apR(),
            Dock = DockStyle.Right,
            Width = 92,
            Height = 28,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(aua.ben.PV(), 8.25f),
            BackColor = ThemeManager.IsDark ? Color.FromArgb(50, 54, 62) : Color.FromArgb(235, 240, 245),
            ForeColor = ThemeManager.Text,
            Cursor = Cursors.Hand,
            Enabled = false
        };
        _btnShape.FlatAppearance.BorderSize = 1;
        _btnShape.FlatAppearance.BorderColor = ThemeManager.IsDark ? Color.FromArgb(70, 75, 85) : Color.FromArgb(200, 210, 220);
        _btnShape.Click += (s, e) => ShowShapeSelectionMenu();

        // The checkbox docks left; _btnShape, added last, takes the far right, and _btnEditGrid
        // sits just left of it.
        panelThumbBar.Controls.Add(_chkHideCallout);
        panelThumbBar.Controls.Add(_btnEditGrid);
        panelThumbBar.Controls.Add(_btnShape);

        _picThumb = new PictureBox
        {
            Dock = DockStyle.Fill,
            SizeMode = PictureBoxSizeMode.Zoom,
            BackColor = ThemeManager.CanvasBg
        };
        // The picture fills the space between the thumb bar at the bottom and the title block at
        // the top.
        _pnlDetail.Controls.Add(_picThumb);
        _pnlDetail.Controls.Add(panelThumbBar);
        _pnlDetail.Controls.Add(panelDetailTitle);

        // --- Grid ---
        _dgvPins = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AllowUserToOrderColumns = false,
            ReadOnly = false,
            EditMode = DataGridViewEditMode.EditProgrammatically,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            BackgroundColor = Color.White,
            BorderStyle = BorderStyle.None,
            RowHeadersVisible = false,
            ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.FromArgb(41, 128, 185),
                ForeColor = Color.White,
                Font = new Font(aua.ben.PV(), 8f, FontStyle.Bold),
                SelectionBackColor = Color.FromArgb(41, 128, 185)
            },
            EnableHeadersVisualStyles = false,
            AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None,
            AllowUserToResizeRows = false,
            RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing,
            RowTemplate = { Height = 28 },
            AllowDrop = true
        };
        // Editing is programmatic only, so the name column opens for editing only from F2 or a
        // slow second click in Dgv_CellClick.
        _dgvPins.ColumnHeaderMouseClick += Dgv_ColumnHeaderMouseClick;
        _dgvPins.CellDoubleClick += Dgv_CellDoubleClick;
        _dgvPins.CellClick += Dgv_CellClick;
        _dgvPins.CellEndEdit += Dgv_CellEndEdit;
        _dgvPins.KeyDown += Dgv_KeyDown;
        // Two MouseDown handlers run: the first moves selection to a right-clicked row so the
        // context menu acts on it, the second records a left-press drag candidate.
        _dgvPins.MouseDown += Dgv_RightMouseDown;
        _dgvPins.MouseDown += Dgv_MouseDown;
        _dgvPins.MouseMove += Dgv_MouseMove;
        _dgvPins.DragOver += Dgv_DragOver;
        _dgvPins.DragLeave += Dgv_DragLeave;
        _dgvPins.DragDrop += Dgv_DragDrop;
        _dgvPins.Paint += Dgv_Paint;

        // Every item reads _dgvPins.CurrentRow, which Dgv_RightMouseDown has already moved to the
        // row under the pointer.
        var menuPins = new ContextMenuStrip { Font = new Font(aua.ben.PV(), 9f) };
        menuPins.Renderer = new DarkToolStripRenderer();
        menuPins.Opening += (_, e) => ThemeManager.Apply(menuPins);
        menuPins.Items.Add(LocalizationService.IsEnglish ? aua.ben.aps() : aua.ben.apS(), null, (_, _) =>
        {
            // Copies only the name; a null name is replaced by a fixed string from aua.ben.
            if (_dgvPins.CurrentRow?.Tag is Pin p) Clipboard.SetText(p.Name ?? aua.ben.BG());
        });
        menuPins.Items.Add(LocalizationService.IsEnglish ? aua.ben.apt() : aua.ben.apT(), null, (_, _) =>
        {
            if (_dgvPins.CurrentRow?.Tag is Pin p) ZoneZoomInRequested?.Invoke(p);
        });
        menuPins.Items.Add(new ToolStripSeparator());
        menuPins.Items.Add(LocalizationService.IsEnglish ? aua.ben.LU() : aua.ben.apU(), null, (_, _) =>
        {
            if (_dgvPins.CurrentRow?.Tag is Pin p) PinEditRequested?.Invoke(p);
        });
        menuPins.Items.Add(LocalizationService.IsEnglish ? aua.ben.KR() : aua.ben.mi(), null, (_, _) =>
        {
            if (_dgvPins.CurrentRow?.Tag is Pin p) PinDuplicateRequested?.Invoke(p);
        });
        menuPins.Items.Add(LocalizationService.IsEnglish ? aua.ben.Mm() : aua.ben.MM(), null, (_, _) =>
        {
            if (_dgvPins.CurrentRow?.Tag is Pin p) PinDeleteRequested?.Invoke(p);
        });
        _dgvPins.ContextMenuStrip = menuPins;
        _dgvPins.SelectionChanged += Dgv_SelectionChanged;
        _dgvPins.CellPainting += Dgv_CellPainting;
        _dgvPins.CellMouseMove += Dgv_CellMouseMove;

        // Column order is an invariant: index 0 holds the running number, 1 the editable name, 2
        // progress, and 3 to 5 the buttons. Dgv_CellPainting and Dgv_CellMouseMove test these
        // indices directly, so reordering columns here breaks their drawing and cursors.
        _dgvPins.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.apD(), HeaderText = aua.ben.bm(), Width = 32, SortMode = DataGridViewColumnSortMode.Programmatic, ReadOnly = true });
        _dgvPins.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.akX(), HeaderText = aua.ben.lP(), Width = 110, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, SortMode = DataGridViewColumnSortMode.Programmatic, ReadOnly = false });
        _dgvPins.Columns.Add(new DataGridViewTextBoxColumn { Name = aua.ben.akU(), HeaderText = aua.ben.bp(), Width = 38, SortMode = DataGridViewColumnSortMode.Programmatic, ReadOnly = true });
        // The button columns use the same strings for header and cell value; RefreshPinGrid writes
        // those values into each row.
        _dgvPins.Columns.Add(new DataGridViewButtonColumn { Name = aua.ben.aCy(), HeaderText = aua.ben.amN(), Width = 32, DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter }, ReadOnly = true });
        _dgvPins.Columns.Add(new DataGridViewButtonColumn { Name = aua.ben.apu(), HeaderText = aua.ben.adN(), Width = 32, DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter }, ReadOnly = true });
        _dgvPins.Columns.Add(new DataGridViewButtonColumn { Name = aua.ben.apV(), HeaderText = aua.ben.apv(), Width = 32, DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter }, ReadOnly = true });

        // The Fill grid is added first so the docked panels added after it claim their edges
        // before the grid takes the remainder.
        Controls.Add(_dgvPins);
        Controls.Add(_pnlDetail);
        Controls.Add(panelZoneHeader);
        Controls.Add(panelSheets);
        // Run once here so the initial captions match the current language.
        ApplyLanguage();
    }

    /// <summary>语言切换时刷新本面板静态文字。</summary>
    public void ApplyLanguage()
    {
        // Labels go through LocalizationService.T with two strings; the buttons pick between two
        // strings by IsEnglish.
        _lblSheetsTitle.Text = LocalizationService.T(aua.ben.lj(), aua.ben.lK());
        _lblThumbnailHint.Text = LocalizationService.T(aua.ben.lL(), aua.ben.ll());
        _lblPinName.Text = LocalizationService.T(aua.ben.lm(), aua.ben.lN());
        _btnAddSheet.Text = LocalizationService.IsEnglish ? aua.ben.apW() : aua.ben.apN();
        _btnRenameSheet.Text = LocalizationService.IsEnglish ? aua.ben.LU() : aua.ben.Lt();
        _btnReplaceImage.Text = LocalizationService.IsEnglish ? aua.ben.apX() : aua.ben.apw();
        _btnDeleteSheet.Text = LocalizationService.IsEnglish ? aua.ben.Mm() : aua.ben.MM();

        if (_btnShape != null)
        {
            _btnShape.Text = LocalizationService.IsEnglish ? aua.ben.apr() : aua.ben.apR();
        }
        if (_chkHideCallout != null)
        {
            _chkHideCallout.Text = LocalizationService.T(aua.ben.lq(), aua.ben.lR());
        }
        if (_btnAddZone != null)
        {
            _btnAddZone.Text = LocalizationService.IsEnglish ? aua.ben.apo() : aua.ben.apO();
        }
        // Only the name column's header is retranslated; the other headers keep their
        // construction-time text.
        if (_dgvPins.Columns[aua.ben.akX()] != null)
            _dgvPins.Columns[aua.ben.akX()].HeaderText = LocalizationService.T(aua.ben.lo(), aua.ben.lP());
    }

    // --------------------------------------------------------
    void ShowZoneTemplateMenu()
    {
        // A new menu is built on every call, so catalog changes show up the next time it opens.
        var menu = new ContextMenuStrip { Font = new Font(aua.ben.PV(), 9f) };
        bool isEnglish = LocalizationService.IsEnglish;

        var zoneRoot = new ToolStripMenuItem(isEnglish ? aua.ben.anX() : aua.ben.anw())
        {
            Font = new Font(aua.ben.PV(), 8.75f, FontStyle.Bold)
        };
        foreach (string category in ZoneTemplateCatalog.GetCategories())
        {
            var templates = ZoneTemplateCatalog.GetByCategory(category).ToList();
            // Categories with no templates are left out instead of showing an empty submenu.
            if (templates.Count == 0) continue;

            string icon;
            // The icon comes from matching the category text against fixed strings; any category
            // that matches none gets the default icon.
            if (category == aua.ben.Fu()) icon = aua.ben.aOk();
            else if (category == aua.ben.dC()) icon = aua.ben.aOL();
            else if (category == aua.ben.sx()) icon = aua.ben.aOl();
            else if (category == aua.ben.TK()) icon = aua.ben.aOM();
            else icon = aua.ben.aDd();

            var categoryItem = new ToolStripMenuItem(icon + aua.ben.oP() + category)
            {
                Font = new Font(aua.ben.PV(), 8.75f, FontStyle.Bold)
            };
            foreach (var template in templates)
            {
                // The caption shows the template name and its task count. C# gives each foreach
                // pass a fresh template variable, so each item raises its own template.
                var item = new ToolStripMenuItem(
                    $"{template.Name}{aua.ben.db()}{template.Tasks.Count}{aua.ben.oP()}{(isEnglish ? aua.ben.aON() : aua.ben.aOm())}{aua.ben.aU()}",
                    null, (_, _) => AddZoneTemplateRequested?.Invoke(template));
                categoryItem.DropDownItems.Add(item);
            }
            zoneRoot.DropDownItems.Add(categoryItem);
        }
        menu.Items.Add(zoneRoot);
        menu.Items.Add(new ToolStripSeparator());

        var checklistRoot = new ToolStripMenuItem(isEnglish ? aua.ben.apY() : aua.ben.apx())
        {
            Font = new Font(aua.ben.PV(), 8.75f, FontStyle.Bold)
        };
        var checklistFirst = new ToolStripMenuItem(isEnglish ? aua.ben.apZ() : aua.ben.apy())
        {
            Font = new Font(aua.ben.PV(), 8.75f, FontStyle.Regular)
        };
        // The two checklist submenus list the catalog categories for the same two strings that the
        // icon match above tests first and second.
        foreach (var checklist in InspectionChecklistCatalog.GetByCategory(aua.ben.dC()))
        {
            checklistFirst.DropDownItems.Add(new ToolStripMenuItem(checklist.MenuTitle, null, (_, _) => AddChecklistTemplateRequested?.Invoke(checklist)));
        }
        checklistRoot.DropDownItems.Add(checklistFirst);

        var checklistSecond = new ToolStripMenuItem(isEnglish ? aua.ben.aQA() : aua.ben.apz())
        {
            Font = new Font(aua.ben.PV(), 8.75f, FontStyle.Regular)
        };
        foreach (var checklist in InspectionChecklistCatalog.GetByCategory(aua.ben.Fu()))
        {
            checklistSecond.DropDownItems.Add(new ToolStripMenuItem(checklist.MenuTitle, null, (_, _) => AddChecklistTemplateRequested?.Invoke(checklist)));
        }
        checklistRoot.DropDownItems.Add(checklistSecond);
        menu.Items.Add(checklistRoot);
        menu.Items.Add(new ToolStripSeparator());

        var manageItem = new ToolStripMenuItem(isEnglish ? aua.ben.aQB() : aua.ben.aQa(), null, OpenZoneTemplateManager_Click)
        {
            Font = new Font(aua.ben.PV(), 8.75f, FontStyle.Bold)
        };
        menu.Items.Add(manageItem);
        var transferItem = new ToolStripMenuItem(isEnglish ? aua.ben.jQ() : aua.ben.jp(), null, DataTransfer_Click)
        {
            Font = new Font(aua.ben.PV(), 8.75f, FontStyle.Regular)
        };
        menu.Items.Add(transferItem);

        menu.Renderer = new DarkToolStripRenderer();
        ThemeManager.Apply(menu);
        // Shown just below the button pair, left-aligned with it.
        Control anchor = _pnlZoneButtons ?? (Control)_btnAddZone;
        menu.Show(anchor, new Point(0, anchor.Height));
    }

    // --------------------------------------------------------
    void AddShapeMenuItem(ContextMenuStrip menu, PinPlanMarkup markup, string 标签, PinShapeType 类型)
    {
        // The check mark shows the shape the current markup already has; choosing it again is a
        // no-op in ChangeSelectedPinShape.
        var item = new ToolStripMenuItem(标签, null, (s, e) => ChangeSelectedPinShape(类型))
        {
            Checked = markup.ShapeType == 类型
        };

        menu.Items.Add(item);
    }

    /// <summary>
    /// Does nothing without an active pin. Seven shapes are offered, and None is not one of them.
    /// </summary>
    void ShowShapeSelectionMenu()
    {
        if (_activePin == null) return;

        var markup = this.获取编辑用Markup(_activePin);
        var menu = new ContextMenuStrip { Font = new Font(aua.ben.PV(), 9f) };
        menu.Renderer = new DarkToolStripRenderer();
        ThemeManager.Apply(menu);

        AddShapeMenuItem(menu, markup, LocalizationService.T(aua.ben.kE(), aua.ben.aQb()), PinShapeType.Point);
        AddShapeMenuItem(menu, markup, LocalizationService.T(aua.ben.kf(), aua.ben.kG()), PinShapeType.Rectangle);
        AddShapeMenuItem(menu, markup, LocalizationService.T(aua.ben.kH(), aua.ben.kh()), PinShapeType.Circle);
        AddShapeMenuItem(menu, markup, LocalizationService.T(aua.ben.kl(), aua.ben.kM()), PinShapeType.Polygon);
        AddShapeMenuItem(menu, markup, LocalizationService.T(aua.ben.ki(), aua.ben.aCF()), PinShapeType.Arrow);
        AddShapeMenuItem(menu, markup, LocalizationService.T(aua.ben.kK(), aua.ben.aQC()), PinShapeType.Line);
        AddShapeMenuItem(menu, markup, LocalizationService.T(aua.ben.kN(), aua.ben.kn()), PinShapeType.Cloud);

        menu.Show(_btnShape, new System.Drawing.Point(0, _btnShape.Height));
    }

    /// <summary>
    /// The new shape and any default geometry are written onto the markup object that 获取编辑用Markup
    /// returns. This panel saves nothing itself; the host learns of the change only through
    /// PinShapeChanged. Choosing the current shape returns early.
    /// </summary>
    public void ChangeSelectedPinShape(PinShapeType newType)
    {
        if (_activePin == null) return;
        var mk = this.获取编辑用Markup(_activePin);
        if (mk.ShapeType == newType) return;

        Pin pin = this._activePin;
        mk.ShapeType = newType;

        // 针对不同类型，顺便自动初始化默认尺寸/坐标边界
        switch (newType)
        {
            case PinShapeType.Rectangle:
                // If either side is about zero, both are replaced: a width of 0.2 with a height of
                // 0 becomes 0.12 by 0.08.
                if (mk.RelWidth <= 0.001f || mk.RelHeight <= 0.001f) { mk.RelWidth = 0.12f; mk.RelHeight = 0.08f; }
                break;
            case PinShapeType.Circle:
                // A circle checks only the width, so an existing height is left untouched.
                if (mk.RelWidth <= 0.001f) { mk.RelWidth = 0.06f; }
                break;
            case PinShapeType.Arrow:
            case PinShapeType.Line:
                // Uses Math.Abs so a negative extent still counts as a real size; the defaults
                // apply only when both extents are near zero.
                if (Math.Abs(mk.RelWidth) <= 0.001f && Math.Abs(mk.RelHeight) <= 0.001f)
                {
                    mk.RelWidth = 0.08f; mk.RelHeight = 0.05f;
                }
                break;
            case PinShapeType.Polygon:
            case PinShapeType.Cloud:
                // With fewer than three points, a four-corner box is built from the anchor. For
                // example, RelX = -1 (unplaced) with zero size gives (0.5,0.5), (0.6,0.5),
                // (0.6,0.58) and (0.5,0.58).
                if (mk.RelPoints == null || mk.RelPoints.Count < 3)
                {
                    float x = mk.RelX >= 0 ? mk.RelX : 0.5f;
                    float y = mk.RelY >= 0 ? mk.RelY : 0.5f;
                    float w = mk.RelWidth > 0.001f ? mk.RelWidth : 0.1f;
                    float h = mk.RelHeight > 0.001f ? mk.RelHeight : 0.08f;

                    mk.RelPoints = new System.Collections.Generic.List<System.Drawing.PointF>
                    {
                        new System.Drawing.PointF(x, y),
                        new System.Drawing.PointF(x + w, y),
                        new System.Drawing.PointF(x + w, y + h),
                        new System.Drawing.PointF(x, y + h)
                    };
                }
                break;
            case PinShapeType.Point:
                break;
        }

        PinShapeChanged?.Invoke(pin, newType);

        // Unlike ShowPinThumbnail, this also requires a shape other than None; with None the
        // button is hidden altogether.
        bool isPlaced = (mk.RelX >= 0 && mk.RelY >= 0 && mk.ShapeType != PinShapeType.None);
        this._btnEditGrid.Visible = (mk.ShapeType != PinShapeType.None);
        this._btnEditGrid.Enabled = isPlaced;
        if (isPlaced)
        {
            this._btnEditGrid.BackColor = ThemeManager.IsDark ? Color.FromArgb(35, 60, 50) : Color.FromArgb(220, 245, 230);
            this._btnEditGrid.ForeColor = Color.FromArgb(46, 204, 113);
        }
        else
        {
            this._btnEditGrid.BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.FromArgb(240, 240, 240);
            this._btnEditGrid.ForeColor = ThemeManager.TextMuted;
        }
    }

    // --------------------------------------------------------
    public void ShowPinThumbnail(Pin? pin)
    {
        // Assigned before the null check, so passing null also clears the active pin that the
        // other handlers test.
        _activePin = pin;
        if (pin == null)
        {
            _btnShape.Enabled = false;
            this._btnEditGrid.Visible = false;
            this._btnEditGrid.Enabled = false;
            this._btnEditGrid.BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.FromArgb(240, 240, 240);
            this._btnEditGrid.ForeColor = ThemeManager.TextMuted;
            if (_chkHideCallout != null)
            {
                _chkHideCallout.Enabled = false;
                // The checkbox is unchecked under suppression so ChkHideCallout_CheckedChanged
                // writes nothing back.
                bool oldSuppress = _suppressEvents;
                _suppressEvents = true;
                _chkHideCallout.Checked = false;
                _suppressEvents = oldSuppress;
            }
            _lblPinName.Text = LocalizationService.IsEnglish ? aua.ben.aQD() : aua.ben.aQc();
            _lblInfo.Text = aua.ben.BG();
            _lblDateRange.Text = aua.ben.BG();
            // The old image is disposed before clearing, since the PictureBox only drops its
            // reference.
            _picThumb.Image?.Dispose();
            _picThumb.Image = null;
            return;
        }

        this._btnShape.Enabled = true;
        this._btnEditGrid.Text = LocalizationService.IsEnglish ? aua.ben.aQd() : aua.ben.aol();

        var mk = this.获取编辑用Markup(pin);
        if (_chkHideCallout != null)
        {
            _chkHideCallout.Enabled = true;
            // Restoring the saved value instead of false keeps an outer SelectPin's suppression in
            // force after this call.
            bool oldSuppress = _suppressEvents;
            _suppressEvents = true;
            _chkHideCallout.Checked = mk.HideCallout;
            _suppressEvents = oldSuppress;
        }

        // Here placement needs only non-negative coordinates; an unplaced pin keeps a visible but
        // disabled button.
        bool isPlaced = (mk.RelX >= 0 && mk.RelY >= 0);
        this._btnEditGrid.Visible = true;
        this._btnEditGrid.Enabled = isPlaced;
        if (isPlaced)
        {
            this._btnEditGrid.BackColor = ThemeManager.IsDark ? Color.FromArgb(35, 60, 50) : Color.FromArgb(220, 245, 230);
            this._btnEditGrid.ForeColor = Color.FromArgb(46, 204, 113);
        }
        else
        {
            this._btnEditGrid.BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.FromArgb(240, 240, 240);
            this._btnEditGrid.ForeColor = ThemeManager.TextMuted;
        }

        // The name, counts, dates and image come from the link target, but the status mark
        // reflects whether the passed pin itself is linked.
        var target = pin.IsLinked && pin.LinkedPinId.HasValue
            ? Project.ActiveSheet?.Pins.FirstOrDefault(p => p.Id == pin.LinkedPinId.Value) ?? pin
            : pin;
        string statusMark = pin.IsLinked ? aua.ben.adL() : aua.ben.aaO();
        _lblPinName.Text = statusMark + aua.ben.oP() + target.Name + aua.ben.Cn() + target.AverageProgress + aua.ben.ps();

        int total = target.Tasks.Count;
        // A task counts as finished when its Status equals any of three fixed strings from
        // aua.ben.
        int finished = target.Tasks.Count(t => t.Status == aua.ben.qA() || t.Status == aua.ben.abZ() || t.Status == aua.ben.Vk());
        // A pin with no tasks gets a dedicated message instead of a zero count.
        if (total == 0)
            _lblInfo.Text = LocalizationService.IsEnglish ? aua.ben.aQe() : aua.ben.aQE();
        else
            _lblInfo.Text = aua.ben.wt() + total
                + (LocalizationService.IsEnglish ? aua.ben.aQG() : aua.ben.aQF())
                + finished
                + (LocalizationService.IsEnglish ? aua.ben.aQg() : aua.ben.aQf())
                + target.AverageProgress + aua.ben.ps();

        // Effective dates are computed against the sibling tasks, and tasks without a start or end
        // date are skipped.
        var starts = target.Tasks.Select(t => t.GetEffectiveStartDate(target.Tasks)).Where(d => d.HasValue).Select(d => d!.Value).ToList();
        var ends = target.Tasks.Select(t => t.GetEffectiveEndDate(target.Tasks)).Where(d => d.HasValue).Select(d => d!.Value).ToList();
        if (starts.Count > 0 && ends.Count > 0)
        {
            // Earliest start and latest end are found separately, so the range can span two
            // different tasks.
            var earliest = starts.Min();
            var latest = ends.Max();
            _lblDateRange.Text = aua.ben.Vm() + earliest.ToString(aua.ben.bQ()) + aua.ben.CI() + latest.ToString(aua.ben.bQ());
        }
        else if (starts.Count > 0)
        {
            // With only start dates, the label shows the earliest start; with only end dates, the
            // next branch shows the latest end; with neither, a fixed message is shown.
            _lblDateRange.Text = LocalizationService.IsEnglish ? aua.ben.aQh() + starts.Min().ToString(aua.ben.bQ()) : aua.ben.aQH() + starts.Min().ToString(aua.ben.bQ());
        }
        else if (ends.Count > 0)
        {
            _lblDateRange.Text = LocalizationService.IsEnglish ? aua.ben.aQi() + ends.Max().ToString(aua.ben.bQ()) : aua.ben.aQI() + ends.Max().ToString(aua.ben.bQ());
        }
        else
        {
            _lblDateRange.Text = LocalizationService.IsEnglish ? aua.ben.aQj() : aua.ben.aQJ();
        }

        // The image falls back in order: the target's avatar photo, the pin's avatar photo, the
        // photo's path, then the target's and finally the pin's ZoneImagePath.
        var photo = target.GetAvatarPhoto() ?? pin.GetAvatarPhoto();
        var imgPath = photo?.ImagePath ?? target.ZoneImagePath ?? pin.ZoneImagePath;
        if (!string.IsNullOrEmpty(imgPath))
        {
            // The data-relative resolution is tried first, and ResolveFullPath is used only when
            // that file does not exist.
            var full = _projectService.ResolveDataPath(imgPath);
            if (!File.Exists(full)) full = Zalroren.Services.ProjectService.ResolveFullPath(imgPath);
            if (File.Exists(full))
            {
                // Any failure while opening or rendering falls through to the keyplan thumbnail
                // below.
                try
                {
                    // FileShare.ReadWrite lets the file open even while another handle writes to
                    // it. The annotated thumbnail is rendered while the stream and the source
                    // image are still open, and both are disposed on return.
                    using var fs = new FileStream(full, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using var img = Image.FromStream(fs);
                    _picThumb.Image?.Dispose();
                    _picThumb.Image = FloorPlanControl.CreateAnnotatedThumbnail(
                        target, img,
                        Math.Max(180, _picThumb.Width), Math.Max(120, _picThumb.Height), photo?.Id);
                    return;
                }
                catch { }
            }
        }

        // The keyplan fallback receives the passed pin rather than the link target. A null result
        // or an exception leads on to clearing the picture.
        if (Project?.ActiveSheet != null)
        {
            try
            {
                var kpt = FloorPlanControl.GenerateKeyplanThumbnail(Project.ActiveSheet, pin, Math.Max(180, _picThumb.Width), Math.Max(120, _picThumb.Height), _projectService);
                if (kpt != null)
                {
                    _picThumb.Image?.Dispose();
                    _picThumb.Image = kpt;
                    return;
                }
            }
            catch { }
        }

        _picThumb.Image?.Dispose();
        _picThumb.Image = null;
    }

    // --------------------------------------------------------
    public void ApplyTheme()
    {
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;

        // Background and text colours only; the owner-draw handler reads ThemeManager directly, so
        // Invalidate is enough to repaint the items.
        _cmbSheet.BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White;
        _cmbSheet.ForeColor = ThemeManager.Text;
        _cmbSheet.Invalidate();

        _pnlDetail.BackColor = ThemeManager.SurfaceAlt;
        _lblPinName.ForeColor = ThemeManager.Text;
        _lblInfo.ForeColor = ThemeManager.TextMuted;
        _lblDateRange.ForeColor = ThemeManager.TextMuted;
        _picThumb.BackColor = ThemeManager.CanvasBg;

        _dgvPins.BackgroundColor = ThemeManager.Background;
        _dgvPins.DefaultCellStyle.BackColor = ThemeManager.GridRow;
        _dgvPins.DefaultCellStyle.ForeColor = ThemeManager.Text;
        _dgvPins.GridColor = ThemeManager.Border;
        // Preserve header colors; don't override with theme BackColor
        _dgvPins.ColumnHeadersDefaultCellStyle.BackColor = ThemeManager.IsDark
            ? Color.FromArgb(32, 64, 96) : Color.FromArgb(41, 128, 185);
        _dgvPins.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        _dgvPins.Invalidate();
        // Both context menus get the current theme now as well as on their next opening.
        if (_dgvPins.ContextMenuStrip is { } m) ThemeManager.Apply(m);
        if (_cmbSheet.ContextMenuStrip is { } cm) ThemeManager.Apply(cm);

        if (_btnAddZone != null)
        {
            _btnAddZone.BackColor = ThemeManager.IsDark ? Color.FromArgb(41, 128, 185) : Color.FromArgb(52, 152, 219);
            _btnAddZone.ForeColor = Color.White;
        }
        if (_btnAddZoneMenu != null)
        {
            _btnAddZoneMenu.BackColor = ThemeManager.IsDark ? Color.FromArgb(31, 97, 141) : Color.FromArgb(41, 128, 185);
            _btnAddZoneMenu.ForeColor = Color.White;
        }
        if (_btnShape != null)
        {
            _btnShape.BackColor = ThemeManager.IsDark ? Color.FromArgb(50, 54, 62) : Color.FromArgb(235, 240, 245);
            _btnShape.ForeColor = ThemeManager.Text;
            _btnShape.FlatAppearance.BorderColor = ThemeManager.IsDark ? Color.FromArgb(70, 75, 85) : Color.FromArgb(200, 210, 220);
        }
        if (_btnEditGrid != null)
        {
            // Visibility here follows placement alone, and Enabled is left as it was. Caption and
            // colours are recomputed from the active markup.
            PinPlanMarkup? mkActive = _activePin != null ? 获取编辑用Markup(_activePin) : null;
            this._btnEditGrid.Visible = (mkActive != null && mkActive.RelX >= 0 && mkActive.RelY >= 0);
            bool isPlaced = (mkActive != null && mkActive.RelX >= 0 && mkActive.RelY >= 0);
            this._btnEditGrid.Text = LocalizationService.IsEnglish ? aua.ben.aQd() : aua.ben.aol();
            this._btnEditGrid.BackColor = isPlaced ? (ThemeManager.IsDark ? Color.FromArgb(35, 60, 50) : Color.FromArgb(220, 245, 230)) : (ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.FromArgb(240, 240, 240));
            this._btnEditGrid.ForeColor = isPlaced ? Color.FromArgb(46, 204, 113) : ThemeManager.TextMuted;
            this._btnEditGrid.FlatAppearance.BorderColor = ThemeManager.IsDark ? Color.FromArgb(70, 75, 85) : Color.FromArgb(200, 210, 220);
        }
        if (_chkHideCallout != null)
        {
            _chkHideCallout.ForeColor = ThemeManager.Text;
            _chkHideCallout.FlatAppearance.BorderColor = ThemeManager.Border;
        }
    }

    // --------------------------------------------------------
    public void Initialize(ZalrorenProject project, ProjectService svc)
    {
        // Only the service is stored; Project always reads through it. The combo is rebuilt before
        // the grid.
        _projectService = svc;
        RefreshSheetCombo();
        RefreshPinGrid();
    }

    /// <summary>
    /// Rebuilds the items from Project.Sheets, so combo index and sheet index match. The clamp
    /// turns an ActiveSheetIndex of 5 with three sheets into 2; with no sheets, Math.Clamp gets max
    /// -1 below min 0 and throws, and 删除活跃图纸 refuses to remove the last sheet.
    /// </summary>
    public void RefreshSheetCombo()
    {
        _suppressEvents = true;
        try
        {
            _cmbSheet.Items.Clear();
            foreach (var sheet in Project.Sheets)
                _cmbSheet.Items.Add(sheet.Name);
            _cmbSheet.SelectedIndex = Math.Clamp(Project.ActiveSheetIndex, 0, _cmbSheet.Items.Count - 1);
        }
        finally
        {
            _suppressEvents = false;
        }
    }

    /// <summary>
    /// Linked pins are left out of the grid. Row numbers count the shown rows from 1, not positions
    /// in the Pins list, and each row's Tag carries the pin that every grid handler reads back.
    /// </summary>
    public void RefreshPinGrid()
    {
        bool oldSuppress = _suppressEvents;
        _suppressEvents = true;   // Mono's grid reports a row being cleared as selected
        _dgvPins.Rows.Clear();
        _suppressEvents = oldSuppress;
        // Assumes the project has an active sheet; the result is not checked for null.
        var active = Project.ActiveSheet!.Pins
            .Where(p => !p.IsLinked)
            .ToList();
        int seq = 1;
        foreach (var p in active)
        {
            int idx = _dgvPins.Rows.Add();
            _dgvPins.Rows[idx].Tag = p;
            _dgvPins.Rows[idx].Cells[aua.ben.apD()].Value = seq++;
            _dgvPins.Rows[idx].Cells[aua.ben.akX()].Value = p.Name;
            _dgvPins.Rows[idx].Cells[aua.ben.akU()].Value = $"{p.AverageProgress}{aua.ben.bp()}";
            _dgvPins.Rows[idx].Cells[aua.ben.aCy()].Value = aua.ben.amN();
            _dgvPins.Rows[idx].Cells[aua.ben.apu()].Value = aua.ben.adN();
            _dgvPins.Rows[idx].Cells[aua.ben.apV()].Value = aua.ben.apv();
        }
    }

    /// <summary>
    /// Runs entirely under suppression, so the grid raises no PinSelected; the thumbnail is updated
    /// directly instead. A linked pin selects the row of its link target, since linked pins have no
    /// rows. If no row matches, nothing changes.
    /// </summary>
    public void SelectPin(Pin? pin)
    {
        _suppressEvents = true;
        try
        {
            if (pin == null)
            {
                _dgvPins.ClearSelection();
                ShowPinThumbnail(null);
                return;
            }

            var targetPin = pin.IsLinked && pin.LinkedPinId.HasValue
                ? Project.ActiveSheet!.Pins.FirstOrDefault(p => p.Id == pin.LinkedPinId.Value) ?? pin
                : pin;

            foreach (DataGridViewRow row in _dgvPins.Rows)
            {
                if (row.Tag is Pin p && p.Id == targetPin.Id)
                {
                    row.Selected = true;
                    _dgvPins.CurrentCell = row.Cells[aua.ben.akX()];
                    // Any exception from scrolling is ignored so the selection still completes.
                    try { _dgvPins.FirstDisplayedScrollingRowIndex = row.Index; } catch { }
                    // Gets the originally passed pin, so the detail area marks it as linked while
                    // the row shows the target.
                    ShowPinThumbnail(pin);
                    _dgvPins.Refresh();
                    return;
                }
            }
        }
        finally
        {
            _suppressEvents = false;
        }
    }

    // --------------------------------------------------------
    void CmbSheet_SelectedIndexChanged(object? s, EventArgs e)
    {
        // Skipped while RefreshSheetCombo fills the list. Otherwise the combo index is passed
        // straight to SetActiveSheet, which works because the items follow Project.Sheets order.
        if (_suppressEvents) return;
        _projectService.SetActiveSheet(_cmbSheet.SelectedIndex);
        RefreshPinGrid();
        SheetChanged?.Invoke(Project.ActiveSheet!);
    }

    /// <summary>
    /// A null answer from Prompt cancels. The new sheet's name is whatever the user typed.
    /// </summary>
    void 添加图纸()
    {
        string? name = Prompt(aua.ben.aQK(), aua.ben.aQk());
        if (name == null) return;
        var sheet = _projectService.AddSheet(name);
        RefreshSheetCombo();
        // Runs outside suppression, so if it moves the index, CmbSheet_SelectedIndexChanged also
        // fires and raises SheetChanged.
        _cmbSheet.SelectedIndex = Project.ActiveSheetIndex;
        RefreshPinGrid();
        SheetAdded?.Invoke(sheet);
    }

    /// <summary>
    /// Any non-null answer is applied after a snapshot, even one equal to the old name.
    /// </summary>
    void RenameSheet()
    {
        var sheet = Project.ActiveSheet!;
        string? name = Prompt(aua.ben.aQL(), sheet.Name);
        if (name == null) return;
        _projectService.RecordSnapshot();
        sheet.Name = name;
        _projectService.MarkDirty();
        RefreshSheetCombo();
        SheetRenamed?.Invoke(sheet);
    }

    void ReplaceSheetImage()
    {
        SheetImageReplaceRequested?.Invoke(Project.ActiveSheet!, aua.ben.BG());
    }

    /// <summary>
    /// The swap is deferred with BeginInvoke after opening the dropdown, and then the dropdown is
    /// reopened in a second deferral so the moved list stays visible. For sheets A, B, C with index
    /// 2: C is removed and reinserted at 1, giving A, C, B with 1 active. The first sheet and no
    /// selection return early.
    /// </summary>
    void MoveSheetUp()
    {
        int idx = _cmbSheet.SelectedIndex;
        if (idx <= 0) return;

        _cmbSheet.Focus();
        _cmbSheet.DroppedDown = true;
        BeginInvoke(new Action(() =>
        {
            _cmbSheet.DroppedDown = false;
            _projectService.RecordSnapshot();
            var sheet = Project.Sheets[idx];
            Project.Sheets.RemoveAt(idx);
            Project.Sheets.Insert(idx - 1, sheet);
            _projectService.SetActiveSheet(idx - 1);
            _projectService.MarkDirty();
            RefreshSheetCombo();
            SheetChanged?.Invoke(Project.ActiveSheet!);
            SheetReordered?.Invoke(Project.ActiveSheet!);
            BeginInvoke(new Action(() => { _cmbSheet.Focus(); _cmbSheet.DroppedDown = true; }));
        }));
    }

    /// <summary>
    /// Mirror of MoveSheetUp. Index 0 of A, B, C gives B, A, C with 1 active; the last sheet
    /// returns early.
    /// </summary>
    void MoveSheetDown()
    {
        int idx = _cmbSheet.SelectedIndex;
        if (idx < 0 || idx >= Project.Sheets.Count - 1) return;

        _cmbSheet.Focus();
        _cmbSheet.DroppedDown = true;
        BeginInvoke(new Action(() =>
        {
            _cmbSheet.DroppedDown = false;
            _projectService.RecordSnapshot();
            var sheet = Project.Sheets[idx];
            Project.Sheets.RemoveAt(idx);
            Project.Sheets.Insert(idx + 1, sheet);
            _projectService.SetActiveSheet(idx + 1);
            _projectService.MarkDirty();
            RefreshSheetCombo();
            SheetChanged?.Invoke(Project.ActiveSheet!);
            SheetReordered?.Invoke(Project.ActiveSheet!);
            BeginInvoke(new Action(() => { _cmbSheet.Focus(); _cmbSheet.DroppedDown = true; }));
        }));
    }

    void RequestSheetImage()
    {
        SheetImageRequested?.Invoke(Project.ActiveSheet!, aua.ben.BG());
    }

    /// <summary>
    /// At least one sheet must remain. The confirmation shows the sheet name and its pin count, and
    /// removal goes by Id after a snapshot.
    /// </summary>
    void 删除活跃图纸()
    {
        if (Project.Sheets.Count <= 1)
        {
            ThemedMessageBox.Show(aua.ben.aQl(), aua.ben.aQM(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        var sheet = Project.ActiveSheet!;
        if (ThemedMessageBox.Show(
            $"{aua.ben.aQm()}{sheet.Name}{aua.ben.aQN()}{sheet.Pins.Count}{aua.ben.aQn()}",
            aua.ben.Og(), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            return;

        _projectService.RecordSnapshot();
        _projectService.RemoveSheet(sheet.Id);

        RefreshSheetCombo();
        RefreshPinGrid();
        // Handlers get the removed sheet object, which is no longer in Project.Sheets.
        SheetDeleted?.Invoke(sheet);
    }

    // --------------------------------------------------------
    void Dgv_CellDoubleClick(object? s, DataGridViewCellEventArgs e)
    {
        // Header double-clicks have row index -1 and are ignored; PinSelected is raised before
        // PinDoubleClicked.
        if (e.RowIndex < 0) return;
        if (_dgvPins.Rows[e.RowIndex].Tag is Pin pin)
        {
            PinSelected?.Invoke(pin);
            PinDoubleClicked?.Invoke(pin);
        }
    }

    /// <summary>
    /// Both the pin's flag and its edit markup's flag are set to the same value before the event is
    /// raised.
    /// </summary>
    void ChkHideCallout_CheckedChanged(object? s, EventArgs e)
    {
        if (_suppressEvents || _activePin == null) return;
        bool hide = _chkHideCallout.Checked;
        _activePin.HideCallout = hide;
        获取编辑用Markup(_activePin).HideCallout = hide;
        PinCalloutToggled?.Invoke(_activePin);
    }

    /// <summary>
    /// Ctrl+C copies the selected pins' names in grid order, one per line; with no selected rows it
    /// uses the current row. For example, rows 3 and 1 selected copy row 1's name, then row 3's.
    /// </summary>
    void Dgv_KeyDown(object? s, KeyEventArgs e)
    {
        if (e.Control && e.KeyCode == Keys.C)
        {
            var names = _dgvPins.SelectedRows
                .Cast<DataGridViewRow>()
                .OrderBy(r => r.Index)
                .Select(r => r.Tag as Pin)
                .Where(p => p != null)
                .Select(p => p!.Name)
                .ToList();

            if (names.Count == 0)
            {
                if (_dgvPins.CurrentRow?.Tag is Pin p) names.Add(p.Name);
            }

            if (names.Count > 0)
            {
                Clipboard.SetText(string.Join(Environment.NewLine, names));
                e.Handled = true;
            }
        }
        else
        {
            // F2 always edits the name cell of the current row, whatever cell has focus.
            if (e.KeyCode == Keys.F2 && _dgvPins.CurrentRow?.Tag is Pin)
            {
                _dgvPins.CurrentCell = _dgvPins.CurrentRow.Cells[aua.ben.akX()];
                _dgvPins.BeginEdit(true);
                e.Handled = true;
                return;
            }
            // Delete acts only on the current row, even when several rows are selected.
            if (e.KeyCode == Keys.Delete && _dgvPins.CurrentRow?.Tag is Pin pin)
            {
                PinDeleteRequested?.Invoke(pin);
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// Right-clicking a row selects only that row, so the context menu items reading CurrentRow act
    /// on it; clicks outside rows leave the selection alone.
    /// </summary>
    void Dgv_RightMouseDown(object? s, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Right)
        {
            var hit = _dgvPins.HitTest(e.X, e.Y);
            if (hit.RowIndex >= 0 && hit.RowIndex < _dgvPins.Rows.Count)
            {
                _dgvPins.ClearSelection();
                _dgvPins.Rows[hit.RowIndex].Selected = true;
                _dgvPins.CurrentCell = _dgvPins.Rows[hit.RowIndex].Cells[aua.ben.akX()];
            }
        }
    }

    /// <summary>
    /// Also stamps the click row and time, so the first click on a new row can never start editing
    /// at once.
    /// </summary>
    void Dgv_SelectionChanged(object? s, EventArgs e)
    {
        if (_suppressEvents) return;
        if (_dgvPins.CurrentRow?.Tag is Pin pin)
        {
            _lastClickRow = _dgvPins.CurrentRow.Index;
            _lastClickTime = DateTime.Now;
            ShowPinThumbnail(pin);
            PinSelected?.Invoke(pin);
        }
    }

    // --------------------------------------------------------
    // Name column: color dot + text; button columns: boxed labels
    // --------------------------------------------------------
    void Dgv_CellPainting(object? s, DataGridViewCellPaintingEventArgs e)
    {
        // Column 1 is the name column, drawn as a colour dot followed by the name.
        if (e.RowIndex >= 0 && e.ColumnIndex == 1 && _dgvPins.Rows[e.RowIndex].Tag is Pin pin)
        {
            // While this cell is being edited, painting is left to the grid so the editor shows.
            if (_dgvPins.IsCurrentCellInEditMode
                && _dgvPins.CurrentCellAddress.X == e.ColumnIndex
                && _dgvPins.CurrentCellAddress.Y == e.RowIndex)
                return;
            if (e.Graphics == null) return;

            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            // Paints only the background, border and, when selected, the selection background; the
            // content is drawn below.
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | (selected ? DataGridViewPaintParts.SelectionBackground : 0));
            int radius = 5;
            // The dot's centre is 10 px from the left with radius 5, covering 5 to 15 px. Text
            // starts at 21 px and is 23 px narrower than the cell, so a 110 px cell gives 87 px of
            // text.
            int centerX = e.CellBounds.Left + 10;
            int centerY = e.CellBounds.Top + e.CellBounds.Height / 2;
            // An empty HexColor falls back to a fixed colour string from aua.ben.
            using (var dotBrush = new SolidBrush(ColorTranslator.FromHtml(string.IsNullOrEmpty(pin.HexColor) ? aua.ben.pg() : pin.HexColor)))
            {
                e.Graphics.FillEllipse(dotBrush, centerX - radius, centerY - radius, radius * 2, radius * 2);
            }
            using (var dotPen = new Pen(Color.White, 1.2f))
            {
                e.Graphics.DrawEllipse(dotPen, centerX - radius, centerY - radius, radius * 2, radius * 2);
            }
            var textRect = new Rectangle(centerX + radius + 6, e.CellBounds.Top,
                e.CellBounds.Width - (centerX + radius + 8 - e.CellBounds.Left), e.CellBounds.Height);
            var textFont = e.CellStyle?.Font ?? Font;
            Color textColor = selected
                ? (e.CellStyle?.SelectionForeColor ?? Color.White)
                : (e.CellStyle?.ForeColor ?? ThemeManager.Text);
            TextRenderer.DrawText(e.Graphics, pin.Name, textFont, textRect, textColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            // Marking the event handled stops the grid from drawing the cell value over the custom
            // drawing.
            e.Handled = true;
            return;
        }

        // Columns 3 to 5 are drawn as boxes inset by 3 px; a 32 by 28 cell gives a 26 by 22 box
        // with its text centred by MeasureString.
        if (e.RowIndex >= 0 && e.ColumnIndex >= 3 && e.ColumnIndex <= 5)
        {
            if (e.Graphics == null) return;
            e.PaintBackground(e.ClipBounds, (e.State & DataGridViewElementStates.Selected) != 0);
            var box = new Rectangle(e.CellBounds.X + 3, e.CellBounds.Y + 3, e.CellBounds.Width - 6, e.CellBounds.Height - 6);
            using var boxBrush = new SolidBrush(ThemeManager.IsDark ? Color.FromArgb(48, 52, 60) : Color.FromArgb(235, 238, 242));
            using var boxPen = new Pen(ThemeManager.Border, 1f);
            e.Graphics.FillRectangle(boxBrush, box);
            e.Graphics.DrawRectangle(boxPen, box);
            string text = e.Value?.ToString() ?? aua.ben.BG();
            using var font = new Font(aua.ben.VK(), 8.5f);
            var size = e.Graphics.MeasureString(text, font);
            using var textBrush = new SolidBrush(ThemeManager.Text);
            e.Graphics.DrawString(text, font, textBrush, box.X + (box.Width - size.Width) / 2f, box.Y + (box.Height - size.Height) / 2f);
            e.Handled = true;
        }
    }

    /// <summary>
    /// The hand cursor covers the button columns and the first 24 px of the name cell, the same
    /// zone that Dgv_CellClick treats as the colour dot.
    /// </summary>
    void Dgv_CellMouseMove(object? s, DataGridViewCellMouseEventArgs e)
    {
        if (e.RowIndex >= 0 && e.ColumnIndex >= 3 && e.ColumnIndex <= 5)
        {
            _dgvPins.Cursor = Cursors.Hand;
            return;
        }
        if (e.RowIndex >= 0 && e.ColumnIndex == 1)
        {
            var cellRect = _dgvPins.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            _dgvPins.Cursor = _dgvPins.PointToClient(Cursor.Position).X - cellRect.Left <= 24 ? Cursors.Hand : Cursors.Default;
            return;
        }
        _dgvPins.Cursor = Cursors.Default;
    }

    // --------------------------------------------------------
    void Dgv_CellClick(object? s, DataGridViewCellEventArgs e)
    {
        // Header clicks and rows without a pin are ignored.
        if (e.RowIndex < 0) return;
        if (_dgvPins.Rows[e.RowIndex].Tag is not Pin pin) return;

        var col = _dgvPins.Columns[e.ColumnIndex].Name;
        if (col == aua.ben.akX())
        {
            // If clicking on color marker, open color picker
            var cellRect = _dgvPins.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            var mouse = _dgvPins.PointToClient(Cursor.Position);
            // The 24 px zone is a little wider than the dot's 15 px, so clicks just past its edge
            // still open the picker.
            if (mouse.X - cellRect.Left <= 24)
            {
                using var dialog = new ThemedColorDialog(ColorTranslator.FromHtml(string.IsNullOrEmpty(pin.HexColor) ? aua.ben.pg() : pin.HexColor), LocalizationService.IsEnglish ? aua.ben.aon() : aua.ben.aoN());
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // A snapshot is taken only when the dialog is confirmed, so cancelling leaves
                    // no undo step.
                    _projectService.RecordSnapshot();
                    pin.HexColor = ColorTranslator.ToHtml(dialog.SelectedColor);
                    _projectService.MarkDirty();
                    _dgvPins.InvalidateCell(e.ColumnIndex, e.RowIndex);
                    PinColorChanged?.Invoke(pin);
                }
                return;
            }

            // Second slow click on the name -> Edit
            if (_lastClickRow == e.RowIndex)
            {
                // SelectionChanged has already stamped the first click on a row, so an immediate
                // click there gives a diff below DoubleClickTime. A second click between
                // DoubleClickTime and 3500 ms later starts editing; later clicks just restart the
                // timer.
                var diff = (DateTime.Now - _lastClickTime).TotalMilliseconds;
                if (diff >= SystemInformation.DoubleClickTime && diff <= 3500)
                {
                    _dgvPins.CurrentCell = _dgvPins.Rows[e.RowIndex].Cells[aua.ben.akX()];
                    _dgvPins.BeginEdit(true);
                    return;
                }
            }
            _lastClickRow = e.RowIndex;
            _lastClickTime = DateTime.Now;
            return;
        }
        else
        {
            // Clicks in other columns also reset the tracking, so a name click after a button
            // click counts as a first click.
            _lastClickRow = e.RowIndex;
            _lastClickTime = DateTime.Now;
        }

        // The button columns dispatch by column Name; the number and progress columns do nothing
        // here.
        if (col == aua.ben.aCy())
        {
            PinEditRequested?.Invoke(pin);
        }
        else if (col == aua.ben.apu())
        {
            PinDuplicateRequested?.Invoke(pin);
        }
        else if (col == aua.ben.apV())
        {
            PinDeleteRequested?.Invoke(pin);
        }
    }

    // --------------------------------------------------------
    // Inline edit save
    // --------------------------------------------------------
    void Dgv_CellEndEdit(object? s, DataGridViewCellEventArgs e)
    {
        // Runs for any edited cell, but only the name column is editable.
        if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
        if (_dgvPins.Rows[e.RowIndex].Tag is not Pin pin) return;

        // The value is trimmed, so editing to "  A1 " stores "A1". An empty result or an unchanged
        // name puts pin.Name back into the cell, undoing whitespace-only edits.
        string newName = _dgvPins.Rows[e.RowIndex].Cells[aua.ben.akX()].Value?.ToString()?.Trim() ?? aua.ben.BG();
        if (!string.IsNullOrEmpty(newName) && newName != pin.Name)
        {
            _projectService.RecordSnapshot();
            pin.Name = newName;
            _projectService.MarkDirty();
            PinRenamed?.Invoke(pin);
        }
        else
        {
            _dgvPins.Rows[e.RowIndex].Cells[aua.ben.akX()].Value = pin.Name;
        }
    }

    // --------------------------------------------------------
    // Column header sort: single-Click, second-Click toggles asc/desc; auto-reset asc on switching columns
    // --------------------------------------------------------
    void Dgv_ColumnHeaderMouseClick(object? s, DataGridViewCellMouseEventArgs e)
    {
        // Button columns do not sort.
        string col = _dgvPins.Columns[e.ColumnIndex].Name;
        if (col == aua.ben.aCy() || col == aua.ben.apu() || col == aua.ben.apV()) return;

        // Clicking the same column flips the direction; a new column starts ascending.
        if (_columnSortMethod == col) _columnSortAsc = !_columnSortAsc; else { _columnSortMethod = col; _columnSortAsc = true; }

        var pins = Project.ActiveSheet!.Pins;
        // The copy keeps the pre-sort order for PinCompare, since positions in the list being
        // sorted change as it sorts.
        var order = new List<Pin>(pins);
        _projectService.RecordSnapshot();
        // Sorts the sheet's real Pins list, linked pins included, not just the view. List.Sort is
        // not stable, so pins that compare equal may swap places.
        pins.Sort((a, b) => PinCompare(col, a, b, order));
        _projectService.MarkDirty();
        RefreshPinGrid();
        PinsReordered?.Invoke();
    }

    /// <summary>
    /// The name column compares names by current culture, and the progress column compares
    /// AverageProgress. The number column compares original positions, so ascending keeps the old
    /// order and descending reverses it.
    /// </summary>
    int PinCompare(string column, Pin a, Pin b, List<Pin> pins)
    {
        int result;
        if (column == aua.ben.akX())
            result = string.Compare(a.Name, b.Name, StringComparison.CurrentCulture);
        else if (column == aua.ben.akU())
            result = a.AverageProgress.CompareTo(b.AverageProgress);
        else
            result = pins.IndexOf(a).CompareTo(pins.IndexOf(b));
        // Descending simply negates the result, so a 2 becomes -2.
        return _columnSortAsc ? result : -result;
    }

    // --------------------------------------------------------
    // Row drag sort
    // --------------------------------------------------------
    void Dgv_MouseDown(object? s, MouseEventArgs e)
    {
        // Only a left press on a data cell becomes a drag candidate; presses on headers or empty
        // space clear it.
        if (e.Button == MouseButtons.Left)
        {
            var hit = _dgvPins.HitTest(e.X, e.Y);
            if (hit.RowIndex >= 0 && hit.RowIndex < _dgvPins.RowCount && hit.ColumnIndex >= 0)
            {
                // 只允许按住任何可选行直接拖动进行调序
                _dragRowIndex = hit.RowIndex;
                _dragStartPoint = e.Location;
            }
            else
            {
                _dragRowIndex = -1;
            }
        }
    }

    /// <summary>
    /// A drag starts only once the pointer moves beyond the system drag size in either axis, and
    /// never while a cell is being edited.
    /// </summary>
    void Dgv_MouseMove(object? s, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left && _dragRowIndex >= 0 && _dragRowIndex < _dgvPins.RowCount)
        {
            if (_dgvPins.IsCurrentCellInEditMode) return;
            int deltaX = Math.Abs(e.X - _dragStartPoint.X);
            int deltaY = Math.Abs(e.Y - _dragStartPoint.Y);
            if ((deltaX > SystemInformation.DragSize.Width) || (deltaY > SystemInformation.DragSize.Height))
            {
                DataGridViewRow row = _dgvPins.Rows[_dragRowIndex];
                // Cleared before DoDragDrop, which blocks until the drop ends, so one press can
                // start only one drag.
                _dragRowIndex = -1;
                _dgvPins.DoDragDrop(row, DragDropEffects.Move);
            }
        }
    }

    /// <summary>
    /// Only dragged grid rows are accepted. The indicator goes above a row in its upper half and
    /// below it in its lower half; for a row with top 50 and height 28, Y = 70 is past the midpoint
    /// 64, so the line goes below.
    /// </summary>
    void Dgv_DragOver(object? s, DragEventArgs e)
    {
        if (e.Data != null && e.Data.GetDataPresent(typeof(DataGridViewRow)))
        {
            e.Effect = DragDropEffects.Move;

            var mousePos = _dgvPins.PointToClient(new Point(e.X, e.Y));
            var hit = _dgvPins.HitTest(mousePos.X, mousePos.Y);

            int oldDropIndex = _dropLineIndex;
            bool oldIsBelow = _dropIsBelow;

            if (hit.RowIndex >= 0 && hit.RowIndex < _dgvPins.RowCount)
            {
                var rectangle = _dgvPins.GetRowDisplayRectangle(hit.RowIndex, false);
                _dropLineIndex = hit.RowIndex;
                _dropIsBelow = mousePos.Y > rectangle.Top + rectangle.Height / 2;
            }
            else if (hit.RowIndex < 0 && mousePos.Y >= _dgvPins.ColumnHeadersHeight && _dgvPins.RowCount > 0)
            {
                _dropLineIndex = _dgvPins.RowCount - 1;
                _dropIsBelow = true;
            }
            else
            {
                _dropLineIndex = -1;
            }

            // Repaints only when the indicator moves, which avoids repainting on every mouse move.
            if (oldDropIndex != _dropLineIndex || oldIsBelow != _dropIsBelow)
            {
                _dgvPins.Invalidate();
            }
        }
        else
        {
            e.Effect = DragDropEffects.None;
            if (_dropLineIndex != -1)
            {
                _dropLineIndex = -1;
                _dgvPins.Invalidate();
            }
        }
    }

    /// <summary>
    /// Hides the indicator when the drag leaves the grid without a drop.
    /// </summary>
    void Dgv_DragLeave(object? s, EventArgs e)
    {
        if (_dropLineIndex != -1)
        {
            _dropLineIndex = -1;
            _dgvPins.Invalidate();
        }
    }

    // --------------------------------------------------------
    // Grid drag indicator line drawing
    // --------------------------------------------------------
    void Dgv_Paint(object? s, PaintEventArgs e)
    {
        // A 3 px line runs across the full width at the chosen row edge, with a small triangle at
        // each end pointing inward.
        if (_dropLineIndex >= 0 && _dropLineIndex < _dgvPins.RowCount)
        {
            var rectangle = _dgvPins.GetRowDisplayRectangle(_dropLineIndex, false);
            int lineY = _dropIsBelow ? rectangle.Bottom : rectangle.Top;
            int startX = _dgvPins.RowHeadersVisible ? _dgvPins.RowHeadersWidth : 0;
            int width = _dgvPins.Width;

            using var pen = new Pen(Color.FromArgb(41, 128, 185), 3);
            e.Graphics.DrawLine(pen, startX, lineY, width, lineY);
            using var brush = new SolidBrush(Color.FromArgb(41, 128, 185));
            var p1 = new Point[] { new Point(startX, lineY - 4), new Point(startX + 6, lineY), new Point(startX, lineY + 4) };
            var p2 = new Point[] { new Point(width, lineY - 4), new Point(width - 6, lineY), new Point(width, lineY + 4) };
            e.Graphics.FillPolygon(brush, p1);
            e.Graphics.FillPolygon(brush, p2);
        }
    }

    /// <summary>
    /// The indicator is cleared before the drop is handled. Positions refer to the sheet's full
    /// Pins list, which also holds the linked pins the grid leaves out.
    /// </summary>
    void Dgv_DragDrop(object? s, DragEventArgs e)
    {
        _dropLineIndex = -1;
        _dgvPins.Invalidate();
        var mousePos = _dgvPins.PointToClient(new Point(e.X, e.Y));
        var hit = _dgvPins.HitTest(mousePos.X, mousePos.Y);

        if (e.Data?.GetData(typeof(DataGridViewRow)) is DataGridViewRow draggedRow && draggedRow.Tag is Pin draggedPin)
        {
            if (hit.RowIndex >= 0 && hit.RowIndex < _dgvPins.RowCount)
            {
                if (_dgvPins.Rows[hit.RowIndex].Tag is Pin targetPin && targetPin != draggedPin)
                {
                    var rectangle = _dgvPins.GetRowDisplayRectangle(hit.RowIndex, false);
                    // Math.Max guards against a zero-height rectangle, which would otherwise mean
                    // dividing by zero.
                    float relY = (float)(mousePos.Y - rectangle.Top) / Math.Max(1, rectangle.Height);

                    _projectService.RecordSnapshot();
                    Project.ActiveSheet!.Pins.Remove(draggedPin);

                    // The target index is taken after removal. Dropping A on the lower half of C
                    // in A, B, C, D gives B, C, A, D.
                    int newIdx = Project.ActiveSheet!.Pins.IndexOf(targetPin);
                    if (relY > 0.5f) newIdx++;

                    if (newIdx < 0) newIdx = 0;
                    if (newIdx > Project.ActiveSheet!.Pins.Count) newIdx = Project.ActiveSheet!.Pins.Count;

                    Project.ActiveSheet!.Pins.Insert(newIdx, draggedPin);
                    _projectService.MarkDirty();

                    RefreshPinGrid();
                    // Re-selects the moved pin and refreshes its thumbnail without raising
                    // PinSelected.
                    SelectPin(draggedPin);
                    PinsReordered?.Invoke();
                }
            }
            else if (hit.RowIndex < 0 && mousePos.Y >= _dgvPins.ColumnHeadersHeight)
            {
                _projectService.RecordSnapshot();
                Project.ActiveSheet!.Pins.Remove(draggedPin);
                Project.ActiveSheet!.Pins.Add(draggedPin);
                _projectService.MarkDirty();
                RefreshPinGrid();
                SelectPin(draggedPin);
                PinsReordered?.Invoke();
            }
        }
    }

    // --------------------------------------------------------
    private static string? Prompt(string label, string initial = "")
    {
        // The label is passed as both prompt and caption. Callers treat a null result as cancel,
        // and the owner is whichever form is active, possibly none.
        return ThemedInputBox.Show(label, initial, label, Form.ActiveForm);
    }

    /// <summary>
    /// Gives a fixed 62 by 25 button with no Dock, so the flow layout places it; the callback runs
    /// on every click.
    /// </summary>
    internal static Button CreateButton(string label, Action cb)
    {
        var btn = new Button
        {
            Text = label,
            Width = 62,
            Height = 25,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(aua.ben.PV(), 8f),
            BackColor = ThemeManager.SurfaceAlt,
            ForeColor = ThemeManager.Text,
            Cursor = Cursors.Hand
        };
        btn.FlatAppearance.BorderColor = ThemeManager.Border;
        btn.FlatAppearance.BorderSize = 1;
        btn.Click += (_, _) => cb();
        return btn;
    }

    /// <summary>
    /// Forwards the menu click to the host.
    /// </summary>
    private void OpenZoneTemplateManager_Click(object? f, EventArgs g)
    {
        OpenZoneTemplateManagerRequested?.Invoke();
    }

    /// <summary>
    /// Forwards the menu click to the host.
    /// </summary>
    private void DataTransfer_Click(object? f, EventArgs g)
    {
        DataTransferRequested?.Invoke();
    }
}
