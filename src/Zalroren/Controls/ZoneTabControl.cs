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
        public event Action? PinNameChanged;
        public event Action<Pin>? NoteContentChanged;
        public event Action<string>? StatusPromptRequested;

        private Pin efe;
        private string? eff;
        private readonly ProjectService efg;
        private Image? efh;
        private Image? efi;
        private Image? efj;
        private bool efk;
        private PinPlanMarkup? efl;
        private Pin? efm;
        private PlanPhoto? efn;
        private SplitContainer efo;
        private ScrollableDataGridView efp;
        private TextBox efq;
        private ProgressBar efr;
        private Label efs;
        private CheckBox eft;
        private Button efu;
        private ToolStripButton efv;
        private ToolStripButton efw;
        private Button efx;
        private ToolStripButton efy;
        private bool efz;
        private ToolStripSplitButton ega;
        private ToolStripButton egb;
        private DateTimePicker egc;
        private DataGridViewCell? egd;
        private int egf = -1;
        private int egh = -1;
        private bool ege;
        private Point egg;
        private bool egi;
        private Button egj;
        private PinShapeType egk;
        private bool egl;
        private Point? egm;
        private Point? egn;
        private Point? egp;
        private string? egq;
        private string? egr;
        private string? egs;
        private List<PointF> ego = new List<PointF>();
        private PictureBox egu;
        private Panel egv;
        private Panel egw;
        private Panel egx;
        private Label egy;
        private bool egz;
        private Label? ehb;
        private Button ehc;
        private Button ehd;
        private Button ehe;
        private Button ? ehf;
        private Button ehg;
        private bool ehh;
        private CheckBox? ehi;
        // Set true the first time the user toggles the "Hide Pending"
        // checkbox in this tab. Once true, we stop auto-hiding when a
        // new PENDING row is added — otherwise a user who toggles the
        // filter off would see future PENDING tasks disappear again
        // the moment they touch them, which is hostile.
        private bool ehk;
        private bool egt = true;
        private string? ehl, ehm, ehn;
        private int eha = 350;
        private System.Windows.Forms.Timer eho;
        private bool ehp;
        private ZonePhoto? ehq;
        private Panel ehr;
        private Button ehs;
        private Button eht;
        private Button ehu;
        private readonly System.Windows.Forms.ToolTip ehj = new System.Windows.Forms.ToolTip();
        // Double-click-to-markup state for the photo panel.
        private (TaskItem task, TaskMarkup markup)? ehw = null;
        private Point ehx;
        private bool ehy;
        private Point eib;
        private bool eic;
        private float ehz = 1f; // persistent zoom level for this tab instance
        private PointF eia = PointF.Empty; // persistent pan offset for this tab instance
        private static List<TaskItem> eid = new List<TaskItem>();
        public ZonePhoto? CurrentPhoto => ehq;
        public event Action<ZonePhoto>? CurrentPhotoChanged;
        public ZoneTabControl(Pin pin, ProjectService svc, Image? floorImage)
        {
            efe = pin; efg = svc; efh = floorImage;
            // Ensure photo list is populated — Zone tab shows photos, and
            // photos preferences (selected/zoom) must apply to this
            // zone's avatar.
            efe.EnsurePhotosInitialized();
            ehq = efe.GetAvatarPhoto();
            // Restore zoom and pan from the persisted photo (per-photo state wins).
            // Fall back to legacy zone-level fields if photo zoom was never set.
            if (ehq != null && ehq.Zoom > 0.05f)
            {
                ehz = ehq.Zoom;
                eia = new PointF(ehq.PanX, ehq.PanY);
            }
            else if (efe.ZoneZoom > 0.05f)
            {
                ehz = efe.ZoneZoom;
                eia = new PointF(efe.ZonePanX, efe.ZonePanY);
            }
            A();
            G();
            LoadData();
            VisibleChanged += c;
        }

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
                e.Graphics.DrawLine(new Pen(Zalroren.Services.ThemeManager.Border), 0, header.Height - 1, header.Width, header.Height - 1);
            };
            efu = new Button
            {
                Text   = aua.ben.BG(),
                Location = new Point(6, 6),
                Size   = new Size(25, 25),
                FlatStyle = FlatStyle.Flat,
                BackColor = Zalroren.Services.ThemeManager.SurfaceAlt,
                Cursor = Cursors.Hand
            };
            efu.FlatAppearance.BorderColor = Zalroren.Services.ThemeManager.Border;
            efu.FlatAppearance.BorderSize = 1;
            efu.Paint += (s, e) =>
            {
                int num = (efu.ClientSize.Width - (int)e.Graphics.MeasureString(efu.Text, efu.Font).Width) / 2;
                int num2 = (efu.ClientSize.Height - (int)e.Graphics.MeasureString(efu.Text, efu.Font).Height) / 2;
                TextRenderer.DrawText(e.Graphics, efu.Text, efu.Font, new Point(num, num2),
                    ThemeManager.AccentDark, TextFormatFlags.NoClipping);
            };
            efu.Click += (s, e) => Visible = false;
            efq = new TextBox
            {
                Text = efe.Name,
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
            efq.Leave += (s, e) =>
            {
                efe.Name = efq.Text;
                efg.MarkDirty();
                PinNameChanged?.Invoke();
            };
            efr = new ProgressBar
            {
                Location = new Point(6, 42),
                Size = new Size(120, 16),
                Minimum = 0,
                Maximum = 100
            };
            efs = new Label
            {
                Location = new Point(132, 40),
                AutoSize = true,
                ForeColor = ThemeManager.IsDark ? Color.FromArgb(235, 240, 245) : Color.FromArgb(20, 25, 30),
                Font = new Font(aua.ben.PV(), 9f, FontStyle.Bold)
            };
            efx = new Button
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
            efx.FlatAppearance.BorderColor = Color.FromArgb(41, 128, 185);
            ehj.SetToolTip(efx, LocalizationService.IsEnglish
                ? aua.ben.aQt() : aua.ben.aQT());
            efx.Click += (s, e) => OpenZoneDataPanel();
            header.Resize += (s, e) =>
            {
                int num = Math.Max(0, (header.Height - 28) / 2);
                // Reserve space for the ⚡ button on the right
                int _r = Math.Max(184, header.Width - 44);
                efs.Location      = new Point(_r - 128, num);
                efx.Location      = new Point(_r, num);
                // Keep name box right edge aligned with the ⚡ button's
                // right edge. MSDN: TextBox.Height cannot be set
                // independently of font size on modern WinForms.
                int _nameRight = _r + efx.Width;
                efq.Width = Math.Max(40, _nameRight - efq.Left);
            };
            header.Controls.AddRange(new Control[]
            {
                efu, efq, efr, efs, efx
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

            ToolStripButton AddToolButton(string text, Action onClick)
            {
                var button = new ToolStripButton(text);
                button.Click += (s, e) => onClick();
                toolStrip.Items.Add(button);
                return button;
            }

            efv = AddToolButton(Zalroren.Services.LocalizationService.T(aua.ben.Mx(), aua.ben.aQU()), q);
            eft = new CheckBox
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
            ToolStripControlHost val = new ToolStripControlHost(eft);
            val.ToolTipText = LocalizationService.IsEnglish
                ? aua.ben.aQW() : aua.ben.aQv();
            ToolStripControlHost val2 = val;
            toolStrip.Items.Add(val2);
            toolStrip.Items.Add(new ToolStripSeparator());
            efw = AddToolButton(Zalroren.Services.LocalizationService.T(aua.ben.MZ(), aua.ben.aQw()), r);
            toolStrip.Items.Add(new ToolStripSeparator());
            ega = new ToolStripSplitButton
            {
                Text = aua.ben.aQX() + (LocalizationService.IsEnglish ? aua.ben.aQY() : aua.ben.aQx()),
                ToolTipText = LocalizationService.IsEnglish ? aua.ben.aQZ() : aua.ben.aQy(),
                DisplayStyle = ToolStripItemDisplayStyle.Text
            };
            ega.ButtonClick += (s, e) =>
            {
                ega.ShowDropDown();
            };
            ToolStripMenuItem val3 = new ToolStripMenuItem(
                (aua.ben.aQX() + (Zalroren.Services.LocalizationService.IsEnglish ? aua.ben.aqA() : aua.ben.aQz())), null,
                (EventHandler)delegate { ExportTasksToCSV(); });
            ToolStripMenuItem val4 = new ToolStripMenuItem(
                (aua.ben.aqa() + (Zalroren.Services.LocalizationService.IsEnglish ? aua.ben.aqb() : aua.ben.aqB())), null,
                (EventHandler)delegate { ExportTasksToExcel(); });
            ega.DropDownItems.Add(val3);
            ega.DropDownItems.Add(val4);
            toolStrip.Items.Add(ega);
            egb = AddToolButton(
                Zalroren.Services.LocalizationService.T(aua.ben.mn(), aua.ben.mO()),
                v);
            egb.Alignment = ToolStripItemAlignment.Right;
            toolbarPanel.Controls.Add(toolStrip);
            efo = new SplitContainer
            {
                Dock = DockStyle.Fill,
                Orientation = Orientation.Vertical,
                BorderStyle = BorderStyle.None,
                SplitterWidth = 6
            };
            B();
            h();
            efo.Panel1.Controls.Add(egv);
            efo.Panel1.Controls.Add(header);
            var _epGrid = new Panel { Dock = DockStyle.Fill };
            _epGrid.Controls.Add(efp);
            efo.Panel2.Controls.Add(_epGrid);
            efo.Panel2.Controls.Add(toolbarPanel);
            Controls.Add(efo);
            HookHandleCreated();
        }
        private void HookHandleCreated()
        {
            HandleCreated += D;
        }
    }
}
