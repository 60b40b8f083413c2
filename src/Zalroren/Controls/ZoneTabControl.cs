/*
 * Builds and runs one tab that edits a single pin as a zone. The constructor first makes sure the
 * pin's photos exist and restores zoom and pan, taking them from the avatar photo if it has a
 * usable zoom and otherwise from the pin's own zone fields. It then calls A, G and LoadData in
 * that order and subscribes c to VisibleChanged. A lays out a vertical SplitContainer: the left
 * side holds a header (hide button, zone name box, progress bar and label, filter button) above
 * egv, and the right side holds a toolbar above _taskGrid. Changes flow back to the host through
 * the events and through the shared Pin and ProjectService references.
 */
using Zalroren.Models;
using Zalroren.Services;
using ClosedXML.Excel;
using PdfSharp.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Zalroren.Controls
{
    public partial class ZoneTabControl : UserControl
    {
        public event Action<Pin>? PinDeleted;
        public event Action<Pin>? PinColorChanged;
        /// <summary>
        /// PinNameChanged carries no argument, so listeners must read the new name from their own
        /// reference to the pin; it is raised from the name box's Leave handler after the name has
        /// been written into _pin.
        /// </summary>
        public event Action? PinNameChanged;
        public event Action<Pin>? NoteContentChanged;
        public event Action<string>? StatusPromptRequested;

        /// <summary>
        /// The zone being edited; the name box writes straight into this object rather than into a
        /// copy.
        /// </summary>
        private Pin _pin;
        private string? eff;
        /// <summary>
        /// Shared project service; edits made in this tab call MarkDirty on it so the project is
        /// flagged as changed.
        /// </summary>
        private readonly ProjectService _projectService;
        /// <summary>
        /// Holds the floorImage passed to the constructor, which may be null.
        /// </summary>
        private Image? _keyplanImage;
        private Image? _zoneImage;
        private Image? _planImage;
        private bool _planImageShown;
        private PinPlanMarkup? _planMarkup;
        private Pin? _planPinOwner;
        private PlanPhoto? _planAttachment;
        private SplitContainer _splitContainer;
        private ScrollableDataGridView _taskGrid;
        private TextBox txtZoneName;
        private ProgressBar _progressBar;
        private Label _progressLabel;
        private CheckBox chkShowCompleted;
        private Button _toggleButton;
        private ToolStripButton btnExport;
        private ToolStripButton btnOpenFolder;
        private Button _filterButton;
        private ToolStripButton _shapeBtn;
        private bool _isCutMode;
        private ToolStripSplitButton btnWorkAssign;
        private ToolStripButton btnManageDropdown;
        private DateTimePicker _datePicker;
        private DataGridViewCell? editingDateCell;
        /// <summary>
        /// Both drag indices start at -1, a value no grid row index can take, so they read as "no
        /// row" until a drag sets them.
        /// </summary>
        private int _dragSourceIndex = -1;
        private int _dragOverIndex = -1;
        private bool _dropAbove;
        private Point _dragStartPoint;
        private bool _isDraggingOver;
        private Button btnAddTask;
        private PinShapeType _selectedShape;
        private bool _isDrawing;
        private Point? _drawStart;
        private Point? _drawCurrentCursor;
        private Point? _tracking;
        private string? _hotkeyHudTitle;
        private string? _hotkeyHudHotkey;
        private string? _hotkeyHudIcon;
        private List<PointF> _markupPoints = new List<PointF>();
        private PictureBox _pictureBox;
        private Panel egv;
        private Panel egw;
        private Panel _leftPane;
        private Label _toggleLabel;
        private bool egz;
        private Label? ehb;
        private Button ehc;
        private Button ehd;
        private Button _removeZoneImageButton;
        private Button ? btnLegend;
        private Button _btnPrevZone;
        private bool _isTogglingImage;
        private CheckBox? _chkShowSeqNos;
        // Set true the first time the user toggles the "Hide Pending"
        // checkbox in this tab. Once true, we stop auto-hiding when a
        // new PENDING row is added — otherwise a user who toggles the
        // filter off would see future PENDING tasks disappear again
        // the moment they touch them, which is hostile.
        private bool ehk;
        private bool _showSeqNos = true;
        private string? _filterColumn, _filterValue, _hiddenColumnsSnapshot;
        private int eha = 350;
        private System.Windows.Forms.Timer _hotkeyHudHideTimer;
        private bool _showHotkeyHud;
        private ZonePhoto? _currentPhoto;
        private Panel _zoneNavBar;
        private Button _zonePrevBtn;
        private Button _zonePicBtn;
        private Button _zoneNextBtn;
        private readonly System.Windows.Forms.ToolTip _btnAddTaskTooltip = new System.Windows.Forms.ToolTip();
        // Double-click-to-markup state for the photo panel.
        private (TaskItem Task, TaskMarkup? Extra)? _draggedTaskMarkup = null;
        private Point _taskDragLastMousePos;
        private bool _taskShapeWasDragged;
        private Point _taskPanStart;
        private bool _isPanningTask;
        private float _zoneZoom = 1f; // persistent zoom level for this tab instance
        private PointF _zonePan = PointF.Empty; // persistent pan offset for this tab instance
        /// <summary>
        /// Static, so every ZoneTabControl in the process shares one list; tasks placed here from
        /// one tab are visible to all the others.
        /// </summary>
        private static List<TaskItem> _taskClipboard = new List<TaskItem>();
        /// <summary>
        /// Read-only view of the photo chosen in the constructor; it is null when the pin has no
        /// avatar photo.
        /// </summary>
        public ZonePhoto? CurrentPhoto => _currentPhoto;
        public event Action<ZonePhoto>? CurrentPhotoChanged;
        /// <summary>
        /// A must run before G and LoadData because it assigns the header, toolbar, grid and split
        /// container fields that later code reads; zoom and pan are set first so they already hold
        /// their restored values when those calls run.
        /// </summary>
        public ZoneTabControl(Pin pin, ProjectService svc, Image? floorImage)
        {
            _pin = pin; _projectService = svc; _keyplanImage = floorImage;
            // Ensure photo list is populated — Zone tab shows photos, and
            // photos preferences (selected/zoom) must apply to this
            // zone's avatar.
            _pin.EnsurePhotosInitialized();
            _currentPhoto = _pin.GetAvatarPhoto();
            // Restore zoom and pan from the persisted photo (per-photo state wins).
            // Fall back to legacy zone-level fields if photo zoom was never set.
            if (_currentPhoto != null && _currentPhoto.Zoom > 0.05f)
            {
                _zoneZoom = _currentPhoto.Zoom;
                _zonePan = new PointF(_currentPhoto.PanX, _currentPhoto.PanY);
            }
            else if (_pin.ZoneZoom > 0.05f)
            {
                _zoneZoom = _pin.ZoneZoom;
                _zonePan = new PointF(_pin.ZonePanX, _pin.ZonePanY);
            }
            A();
            G();
            LoadData();
            // Subscribed last so the handler cannot fire while the layout is still being built.
            VisibleChanged += c;
        }

        /// <summary>
        /// Builds every child control and wires its handlers; it creates new controls each time it
        /// runs, so it is only meant to be called once, from the constructor.
        /// </summary>
        private void A()
        {
            Dock = DockStyle.Fill;
            BackColor = ThemeManager.Surface;
            var header = new Panel
            {
                Dock = DockStyle.Top,
                Height = 70,
                BackColor = Zalroren.Services.ThemeManager.Surface,
                Padding = new Padding(6)
            };
            header.Paint += (s, e) =>
            {
                // The line is drawn at Height - 1 so it lands on the last visible pixel row inside
                // the panel, forming a bottom border.
                e.Graphics.DrawLine(new Pen(Zalroren.Services.ThemeManager.Border), 0, header.Height - 1, header.Width, header.Height - 1);
            };
            _toggleButton = new Button
            {
                Text   = aua.ben.BG(),
                Location = new Point(6, 6),
                Size   = new Size(25, 25),
                FlatStyle = FlatStyle.Flat,
                BackColor = Zalroren.Services.ThemeManager.SurfaceAlt,
                Cursor = Cursors.Hand
            };
            _toggleButton.FlatAppearance.BorderColor = Zalroren.Services.ThemeManager.Border;
            _toggleButton.FlatAppearance.BorderSize = 1;
            _toggleButton.Paint += (s, e) =>
            {
                // Centers the text by hand: with a 25-pixel client width and text measured at 9
                // pixels, the x offset is (25 - 9) / 2 = 8. Integer division rounds odd gaps down,
                // shifting the text at most one pixel left or up.
                int num = (_toggleButton.ClientSize.Width - (int)e.Graphics.MeasureString(_toggleButton.Text, _toggleButton.Font).Width) / 2;
                int num2 = (_toggleButton.ClientSize.Height - (int)e.Graphics.MeasureString(_toggleButton.Text, _toggleButton.Font).Height) / 2;
                TextRenderer.DrawText(e.Graphics, _toggleButton.Text, _toggleButton.Font, new Point(num, num2),
                    ThemeManager.AccentDark, TextFormatFlags.NoClipping);
            };
            // Hides the whole tab control, which raises VisibleChanged and so reaches the c
            // handler subscribed in the constructor.
            _toggleButton.Click += (s, e) => Visible = false;
            // The width computed here is only a starting value; the header's Resize handler
            // recomputes it from the header's real width.
            txtZoneName = new TextBox
            {
                Text = _pin.Name,
                Location = new Point(36, 6),
                Width = Math.Max(120, header.Width - 44),
                Height = 25,
                // Width follows the header panel and is anchored so it
                // stretches with the panel on resize.
                Font = new Font(aua.ben.PV(), 10f, FontStyle.Bold),
                ForeColor = Zalroren.Services.ThemeManager.Text,
                BackColor = Zalroren.Services.ThemeManager.Background,
                BorderStyle = BorderStyle.FixedSingle,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            // Runs on every focus loss, even if the text is unchanged, so the project is marked
            // dirty and listeners are notified each time the box is left.
            txtZoneName.Leave += (s, e) =>
            {
                _pin.Name = txtZoneName.Text;
                _projectService.MarkDirty();
                PinNameChanged?.Invoke();
            };
            // The bar works in percent, so any value written to it must stay within 0 to 100 or
            // the ProgressBar will throw.
            _progressBar = new ProgressBar
            {
                Location = new Point(6, 42),
                Size = new Size(120, 16),
                Minimum = 0,
                Maximum = 100
            };
            _progressLabel = new Label
            {
                Location = new Point(132, 40),
                AutoSize = true,
                ForeColor = ThemeManager.IsDark ? Color.FromArgb(235, 240, 245) : Color.FromArgb(20, 25, 30),
                Font = new Font(aua.ben.PV(), 9f, FontStyle.Bold)
            };
            _filterButton = new Button
            {
                Text      = aua.ben.aQs(),
                Size      = new Size(32, 28),
                Anchor    = AnchorStyles.Top | AnchorStyles.Right,
                Location  = new Point(Math.Max(180, header.Width - 38), 36),
                FlatStyle = FlatStyle.Flat,
                BackColor = ThemeManager.IsDark ? Color.FromArgb(40, 70, 110) : Color.FromArgb(220, 240, 255),
                ForeColor = Color.FromArgb(41, 128, 185),
                Font      = new Font(aua.ben.PV(), (float)10, FontStyle.Regular),
                Cursor    = Cursors.Hand
            };
            _filterButton.FlatAppearance.BorderColor = Color.FromArgb(41, 128, 185);
            _btnAddTaskTooltip.SetToolTip(_filterButton, LocalizationService.IsEnglish
                ? aua.ben.aQt() : aua.ben.aQT());
            _filterButton.Click += (s, e) => OpenZoneDataPanel();
            // Re-lays out the header. With a 70-pixel-high, 400-pixel-wide header: num = (70 - 28)
            // / 2 = 21, _r = 356, the label goes to (228, 21), the filter button to (356, 21), and
            // the name box, starting at x = 36, gets width 388 - 36 = 352. The 184 floor stops the
            // button from sliding over the left-hand controls when the header is narrow.
            header.Resize += (s, e) =>
            {
                int num = Math.Max(0, (header.Height - 28) / 2);
                // Reserve space for the ⚡ button on the right
                int _r = Math.Max(184, header.Width - 44);
                _progressLabel.Location      = new Point(_r - 128, num);
                _filterButton.Location      = new Point(_r, num);
                // Keep name box right edge aligned with the ⚡ button's
                // right edge. MSDN: TextBox.Height cannot be set
                // independently of font size on modern WinForms.
                int _nameRight = _r + _filterButton.Width;
                txtZoneName.Width = Math.Max(40, _nameRight - txtZoneName.Left);
            };
            header.Controls.AddRange(new Control[]
            {
                _toggleButton, txtZoneName, _progressBar, _progressLabel, _filterButton
            });
            var toolbarPanel = new Panel
            {
                Dock = DockStyle.Top,
                Height = 70,
                BackColor = Zalroren.Services.ThemeManager.Surface,
                Padding = new Padding(4, 18, 4, 10)
            };
            toolbarPanel.Paint += (s, e) =>
            {
                e.Graphics.DrawLine(new Pen(Zalroren.Services.ThemeManager.Border), 0, 0, toolbarPanel.Width, 0);
            };
            var toolStrip = new ToolStrip
            {
                Dock = DockStyle.Fill,
                BackColor = Zalroren.Services.ThemeManager.Surface,
                GripStyle = ToolStripGripStyle.Hidden,
                Padding = new Padding(0),
                Font = new Font(aua.ben.PV(), 9f)
            };

            // Appends each button to the strip when called, so toolbar order matches the order of
            // these calls; the Action is wrapped so callers need not write an EventHandler.
            ToolStripButton AddToolButton(string text, Action onClick)
            {
                var button = new ToolStripButton(text);
                button.Click += (s, e) => onClick();
                toolStrip.Items.Add(button);
                return button;
            }

            // The export button comes first on the strip, and clicking it runs q.
            btnExport = AddToolButton(Zalroren.Services.LocalizationService.T(aua.ben.Mx(), aua.ben.aQU()), q);
            chkShowCompleted = new CheckBox
            {
                Text = Zalroren.Services.LocalizationService.IsEnglish ? aua.ben.aQV() : aua.ben.aQu(),
                AutoSize = true,
                Font = new Font(aua.ben.PV(), 8.5f),
                ForeColor = Zalroren.Services.ThemeManager.Text,
                BackColor = Color.Transparent,
                Margin = new Padding(2, 0, 4, 0),
                Checked = false
            };
            // Unified ToolStrip looks for ToolTipText on the host item, not
            // the inner control, so set it here.
            ToolStripControlHost val = new ToolStripControlHost(chkShowCompleted);
            val.ToolTipText = LocalizationService.IsEnglish
                ? aua.ben.aQW() : aua.ben.aQv();
            // The checkbox has to be wrapped in a ToolStripControlHost, because a ToolStrip can
            // only hold ToolStripItems, not plain controls.
            ToolStripControlHost val2 = val;
            toolStrip.Items.Add(val2);
            toolStrip.Items.Add(new ToolStripSeparator());
            btnOpenFolder = AddToolButton(Zalroren.Services.LocalizationService.T(aua.ben.MZ(), aua.ben.aQw()), r);
            toolStrip.Items.Add(new ToolStripSeparator());
            btnWorkAssign = new ToolStripSplitButton
            {
                Text = aua.ben.aQX() + (LocalizationService.IsEnglish ? aua.ben.aQY() : aua.ben.aQx()),
                ToolTipText = LocalizationService.IsEnglish ? aua.ben.aQZ() : aua.ben.aQy(),
                DisplayStyle = ToolStripItemDisplayStyle.Text
            };
            // Clicking the main part of the split button opens the same drop-down as its arrow, so
            // both parts behave alike.
            btnWorkAssign.ButtonClick += (s, e) =>
            {
                btnWorkAssign.ShowDropDown();
            };
            // The two drop-down entries run ExportTasksToCSV and ExportTasksToExcel respectively.
            ToolStripMenuItem val3 = new ToolStripMenuItem(
                (aua.ben.aQX() + (Zalroren.Services.LocalizationService.IsEnglish ? aua.ben.aqA() : aua.ben.aQz())), null,
                (EventHandler)delegate { ExportTasksToCSV(); });
            ToolStripMenuItem val4 = new ToolStripMenuItem(
                (aua.ben.aqa() + (Zalroren.Services.LocalizationService.IsEnglish ? aua.ben.aqb() : aua.ben.aqB())), null,
                (EventHandler)delegate { ExportTasksToExcel(); });
            btnWorkAssign.DropDownItems.Add(val3);
            btnWorkAssign.DropDownItems.Add(val4);
            toolStrip.Items.Add(btnWorkAssign);
            btnManageDropdown = AddToolButton(
                Zalroren.Services.LocalizationService.T(aua.ben.mn(), aua.ben.mO()),
                v);
            // Right alignment moves this button to the far end of the strip, apart from the
            // left-aligned items added before it.
            btnManageDropdown.Alignment = ToolStripItemAlignment.Right;
            toolbarPanel.Controls.Add(toolStrip);
            // Vertical orientation places Panel1 and Panel2 side by side, with a draggable 6-pixel
            // splitter between them.
            _splitContainer = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Orientation = Orientation.Vertical,
                BorderStyle = BorderStyle.None,
                SplitterWidth = 6
            };
            // egv and _taskGrid are added to the panels right after these two calls, so B and h
            // must have assigned those fields by the time they return.
            B();
            h();
            _splitContainer.Panel1.Controls.Add(egv);
            // WinForms lays out docked controls starting from the last one added, so the header
            // added here claims the top strip before egv is placed in the remaining space.
            _splitContainer.Panel1.Controls.Add(header);
            var _epGrid = new Panel { Dock = DockStyle.Fill };
            _epGrid.Controls.Add(_taskGrid);
            // The Fill-docked grid wrapper is added before the Top-docked toolbar, so the toolbar
            // takes the top of Panel2 and the grid fills what is left.
            _splitContainer.Panel2.Controls.Add(_epGrid);
            _splitContainer.Panel2.Controls.Add(toolbarPanel);
            Controls.Add(_splitContainer);
            // Called once from A; each extra call would subscribe D to HandleCreated again, and it
            // would then run once per subscription.
            HookHandleCreated();
        }
        private void HookHandleCreated()
        {
            HandleCreated += D;
        }
    }
}
