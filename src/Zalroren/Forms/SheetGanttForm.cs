/*
 * Shows the unlinked pins of one floor-plan sheet and their tasks as a two-pane Gantt view: a
 * read-only task grid on the left and a painted timeline on the right. CollectData flattens the
 * data into a list with one separator row per pin followed by one row per task, and derives the
 * date window. UpdateVisibleGanttData then drops the task rows of collapsed pins. The grid, the
 * chart and every click handler index into that visible list, so row i of the grid is always row i
 * of the chart at y = i * RowHeight. Custom scroll bars and a form-wide mouse-wheel filter move
 * both panes through SetVScroll and SetHScroll. A task popover's edit, delete and date events
 * rebuild the rows, the grid and the chart.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zalroren.Forms
{
    public class SheetGanttForm : Form, IMessageFilter
    {
        /// <summary>
        /// Native hit test for the window under a screen point. It is only called through the
        /// wrapper below, which catches the load failure so the fallback applies.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "WindowFromPoint")] private static extern IntPtr WindowFromPointNative(Point p);
        // Mono has no user32 WindowFromPoint: there the form itself stands for any window under a point on it.
        private IntPtr WindowFromPoint(Point p) { try { return WindowFromPointNative(p); } catch (TypeLoadException) { return RectangleToScreen(ClientRectangle).Contains(p) ? Handle : IntPtr.Zero; } }
        /// <summary>
        /// Wheel message ids. For both, the signed wheel delta sits in the high word of WParam,
        /// which PreFilterMessage and WndProc extract.
        /// </summary>
        private const int WM_MOUSEHWHEEL = 0x020E;
        private const int WM_MOUSEWHEEL = 0x020A;
        private readonly FloorPlanSheet _sheet;
        private readonly ZalrorenProject _project;
        private readonly Zalroren.Services.ProjectService _svc;
        /// <summary>
        /// Hit rectangles recorded during each on-screen chart paint. The paint clears the list
        /// first and mouse move and click read it, so clicks are matched only against what was last
        /// painted, in chart picture-box coordinates.
        /// </summary>
        private readonly List<GridBarBounds> _currentGridBars = new List<GridBarBounds>();
        /// <summary>
        /// At most one task popover is open at a time. It is closed on scroll, on Escape, on a
        /// click elsewhere, and before a new one opens.
        /// </summary>
        private TaskCalendarPopover? _currentActivePopover;
        private enum ZoomLevel { Day, Week, Month }
        private ZoomLevel _currentZoom = ZoomLevel.Day;
        /// <summary>
        /// Every pin and task row for the sheet, collapsed or not. It is rebuilt only by
        /// CollectData, so the collapse state lives in _collapsedPinIds and survives a rebuild.
        /// </summary>
        private List<GanttDataModel> _ganttData = new List<GanttDataModel>();
        /// <summary>
        /// Rows actually displayed. The grid row index, the chart row index and
        /// GridBarBounds.GridRowIndex all refer to positions in this list.
        /// </summary>
        private List<GanttDataModel> _visibleGanttData = new List<GanttDataModel>();
        private HashSet<Guid> _collapsedPinIds = new HashSet<Guid>();
        /// <summary>
        /// Day 0 of the timeline is _minDate. A date d is drawn at x = (d - _minDate).Days *
        /// _dayWidth. CollectData replaces these defaults before BuildUI reads them.
        /// </summary>
        private DateTime _minDate = DateTime.Today;
        private DateTime _maxDate = DateTime.Today.AddDays(30);
        private int _totalDays = 30;
        /// <summary>
        /// Assigned in BuildUI and its helpers. Several methods still null-check them because
        /// resize and layout events can fire while the controls are being built.
        /// </summary>
        private Panel _headerPanel = null!;
        private Label _lblTitle = null!;
        private Label _lblStats = null!;
        private PictureBox _picSheetAvatar = null!;
        private SplitContainer _splitContainer = null!;
        private DataGridView _dgTasks = null!;
        private Panel _panelGanttHeaderHost = null!;
        private PictureBox _picGanttHeader = null!;
        private Panel _panelChartArea = null!;
        private PictureBox _picGanttChart = null!;
        private Panel _panelCollapsedBand = null!;
        private Label _lblCollapsedInfo = null!;
        private Panel _panelStickyBand = null!;
        private Label _lblStickyInfo = null!;
        private DarkScrollBar _dsbVertical = null!;
        private DarkScrollBar _dsbHorizontal = null!;
        private DarkScrollBar _dsbChartVertical = null!;
        private DarkScrollBar _dsbChartHorizontal = null!;
        private ToolStrip _toolbarStrip = null!;
        private ToolStripButton _btnZoomDay = null!;
        private ToolStripButton _btnZoomWeek = null!;
        private ToolStripButton _btnZoomMonth = null!;
        /// <summary>
        /// Pixel width of one day. UpdateZoom sets it to 32, 18 or 8, and every x coordinate in the
        /// header, chart, scrolling and export scales with it.
        /// </summary>
        private int _dayWidth = 32;
        /// <summary>
        /// Shared by grid rows and chart rows. The two panes line up only because both use this
        /// height and scroll in whole rows.
        /// </summary>
        private const int RowHeight = 28;
        /// <summary>
        /// The timeline header is split at GanttHeaderHeight - 28. The top 22 pixels hold month
        /// labels and the bottom 28 hold day numbers, and the header click handler uses the same
        /// split.
        /// </summary>
        private const int GanttHeaderHeight = 50;
        /// <summary>
        /// Set while SetVScroll updates the grid and both vertical bars, so that a nested call
        /// arriving during that update returns at once instead of re-entering.
        /// </summary>
        private bool _isSyncingScroll = false;
        /// <summary>
        /// Optional columns present after the six fixed ones, in grid order. RefreshGanttGrid
        /// appends one cell per entry, so each row's cell count matches the column count.
        /// </summary>
        private readonly List<(string Name, string ZhName, int Width)> _activeColumns = new List<(string, string, int)>();

        /// <summary>
        /// Raised after this form has closed itself, when the popover asks to show a task on the
        /// plan.
        /// </summary>
        public event Action<Pin, TaskItem>? TaskNavigateRequested;

        /// <summary>
        /// CollectData must run before BuildUI, because BuildUI reads the task counts, the date
        /// range and _totalDays to size and label the controls.
        /// </summary>
        public SheetGanttForm(FloorPlanSheet sheet, ZalrorenProject project, Zalroren.Services.ProjectService svc)
        {
            _sheet = sheet; _project = project; _svc = svc;
            this.Text = LocalizationService.IsEnglish ? "Sheet Gantt Dashboard — " + _sheet.Name + " ／ " + _project.Name : "Biểu đồ Gantt của bản vẽ — " + _sheet.Name + " ／ " + _project.Name;
            try { string p = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zalroren.ico"); if (File.Exists(p)) Icon = new Icon(p); else Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath) ?? SystemIcons.Application; } catch { }
            Size = new Size(1220, 720); MinimumSize = new Size(880, 520); StartPosition = FormStartPosition.CenterParent; FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true; MinimizeBox = false; ShowInTaskbar = false;
            BackColor = ThemeManager.Surface; ForeColor = ThemeManager.Text; Font = new Font(JobSheetExportLabels.NotoSansFontName, 9.5f);
            // The filter is application-wide, so it is removed in FormClosed. PreFilterMessage
            // also ignores messages while the form is hidden or has no handle.
            Application.AddMessageFilter(this);
            HandleCreated += (s, e) => Services.ThemeManager.ApplyTitleBarTheme(Handle, Services.ThemeManager.IsDark);
            // Work that needs real sizes waits for Shown. The splitter goes to 40% of the width,
            // capped at width - 200 and then raised to at least 280. For 1200 pixels that gives
            // 480; for 600 it gives 240 and then 280. The sticky band and the scroll to today
            // follow.
            Shown += (s, e) =>
            {
                Services.ThemeManager.ApplyTitleBarTheme(Handle, Services.ThemeManager.IsDark);
                if (_splitContainer != null && _splitContainer.ClientSize.Width > 0)
                {
                    int sd = (int)(_splitContainer.ClientSize.Width * 0.4f);
                    _splitContainer.SplitterDistance = Math.Max(280, Math.Min(sd, (_splitContainer.ClientSize.Width - 200)));
                }
                UpdateCollapsedBand();
                OnToday();
            };
            // Closing the form also closes an open popover, which was shown with this form as its
            // owner.
            FormClosed += (s, e) =>
            {
                Application.RemoveMessageFilter(this);
                _currentActivePopover?.Close();
                _currentActivePopover = null;
            };
            CollectData(); BuildUI();
        }

        /// <summary>
        /// Sees every message of the UI thread. A wheel message is consumed only when the window
        /// under the cursor belongs to this form, found by walking parents up to this form.
        /// Returning true keeps the grid and panels from scrolling on their own, so all wheel
        /// scrolling goes through the synced scroll methods.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (!IsHandleCreated || !Visible) return false;
            if (m.Msg == WM_MOUSEHWHEEL)
            {
                Point p = Cursor.Position;
                IntPtr hWnd = WindowFromPoint(p);
                if (hWnd != IntPtr.Zero)
                {
                    // FromChildHandle resolves handles of inner windows such as an editing
                    // control. FromHandle covers the plain case.
                    Control? hovered = Control.FromChildHandle(hWnd) ?? Control.FromHandle(hWnd);
                    while (hovered != null && hovered != this) hovered = hovered.Parent;
                    if (hovered == this)
                    {
                        // Casting to short keeps the sign of the high word, so a positive delta
                        // means the wheel was tilted or turned one way and a negative delta the
                        // other.
                        short delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
                        // Determine if hovering over the task grid side
                        bool overGrid = false;
                        if (_splitContainer != null)
                        {
                            Rectangle panel1Screen = _splitContainer.Panel1.RectangleToScreen(_splitContainer.Panel1.ClientRectangle);
                            if (panel1Screen.Contains(p)) overGrid = true;
                        }
                        
                        // A tilt over the grid half scrolls the grid columns when its horizontal
                        // bar is showing. Anywhere else it scrolls the timeline.
                        if (overGrid && _dsbHorizontal != null && _dsbHorizontal.Visible)
                        {
                            ScrollHorizontalLeft(delta > 0 ? 1 : -1);
                        }
                        else
                        {
                            ScrollHorizontal(delta > 0 ? 1 : -1);
                        }
                        return true;
                    }
                }
            }
            else if (m.Msg == WM_MOUSEWHEEL)
            {
                Point p = Cursor.Position;
                IntPtr hWnd = WindowFromPoint(p);
                if (hWnd != IntPtr.Zero)
                {
                    Control? hovered = Control.FromChildHandle(hWnd) ?? Control.FromHandle(hWnd);
                    while (hovered != null && hovered != this) hovered = hovered.Parent;
                    if (hovered == this)
                    {
                        short delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
                        // Ctrl+wheel zooms one step per notch. Forward goes Month to Week to Day
                        // and back goes the other way. At either end nothing changes, but the
                        // message is still consumed.
                        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                        {
                            if (delta > 0)
                            {
                                if (_currentZoom == ZoomLevel.Month) UpdateZoom(ZoomLevel.Week);
                                else if (_currentZoom == ZoomLevel.Week) UpdateZoom(ZoomLevel.Day);
                            }
                            else
                            {
                                if (_currentZoom == ZoomLevel.Day) UpdateZoom(ZoomLevel.Week);
                                else if (_currentZoom == ZoomLevel.Week) UpdateZoom(ZoomLevel.Month);
                            }
                            return true;
                        }
                        else if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                        {
                            bool over = false;
                            if (_splitContainer != null && _splitContainer.Panel1.RectangleToScreen(_splitContainer.Panel1.ClientRectangle).Contains(p)) over = true;
                            
                            if (over && _dsbHorizontal != null && _dsbHorizontal.Visible)
                                ScrollHorizontalLeft(delta > 0 ? -1 : 1);
                            else
                                ScrollHorizontal(delta > 0 ? -1 : 1);
                            return true;
                        }
                        else
                        {
                            // A plain wheel moves three rows per notch. The position and limit
                            // come from the chart bar and fall back to the grid bar, since both
                            // hold the same row range. For example, row 10 scrolled forward
                            // becomes row 7, clamped to 0..Maximum.
                            int moveAmt = delta > 0 ? -3 : 3; int cur = _dsbChartVertical?.Value ?? _dsbVertical?.Value ?? 0; int max = _dsbChartVertical?.Maximum ?? _dsbVertical?.Maximum ?? 0;
                            int newVal = Math.Max(0, Math.Min(cur + moveAmt, max)); SetVScroll(newVal); return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A horizontal wheel message delivered to the form itself, rather than taken by the
        /// filter, also scrolls the timeline, and is marked as handled.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSEHWHEEL)
            {
                short delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
                ScrollHorizontal(delta > 0 ? 1 : -1);
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Linked pins are left out everywhere. A pin's position in this list plus one is the
        /// ordinal shown in separator rows and bands.
        /// </summary>
        private List<Pin> GetPins() => _sheet.Pins.Where(p => !p.IsLinked).ToList();

        /// <summary>
        /// Builds one separator row per pin followed by its task rows. Collapsed pins still get
        /// their task rows here; only the visible list leaves them out. The length stored on each
        /// row is recomputed from the derived dates, so given start and end dates take precedence
        /// over DurationDays.
        /// </summary>
        private void CollectData()
        {
            _ganttData.Clear(); DateTime today = DateTime.Today;
            foreach (var pin in GetPins())
            {
                bool isLocationCollapsed = _collapsedPinIds.Contains(pin.Id);
                _ganttData.Add(new GanttDataModel { IsSeparator = true, Pin = pin, Task = null, StartDate = today, EndDate = today, DurationDays = 0, HasDates = false, IsCollapsed = isLocationCollapsed });
                foreach (var t in pin.Tasks)
                {
                    bool hasAnyDate = t.StartDate.HasValue || t.EndDate.HasValue; DateTime sd, ed; int length;
                    if (hasAnyDate)
                    {
                        // With only an end date, the start is counted back by the duration, with a
                        // missing duration taken as 1. For example, end on the 12th and 3 days
                        // gives a start on the 10th (12 - 3 + 1).
                        sd = t.StartDate ?? (t.EndDate.HasValue ? t.EndDate.Value.AddDays(-(t.DurationDays ?? 1) + 1) : today);
                        length = t.DurationDays ?? 1; if (length <= 0) length = 1;
                        // With only a start date, the end comes from the duration, with zero or
                        // less treated as 1. For example, start on the 5th and 4 days gives an end
                        // on the 8th. An end before the start is pulled up to the start, giving
                        // length 1.
                        ed = t.EndDate ?? sd.AddDays(length - 1); if (ed < sd) ed = sd; length = (ed - sd).Days + 1;
                    }
                    else { sd = today; ed = today; length = 1; }
                    _ganttData.Add(new GanttDataModel { IsSeparator = false, Pin = pin, Task = t, StartDate = sd, EndDate = ed, DurationDays = length, HasDates = hasAnyDate, IsCollapsed = false });
                }
            }
            var actual = _ganttData.Where(x => !x.IsSeparator).ToList();
            // The window is padded 2 days before the earliest start and 5 after the latest end.
            // With no tasks it runs from today - 3 to today + 27.
            if (actual.Count > 0) { _minDate = actual.Min(x => x.StartDate).AddDays(-2); _maxDate = actual.Max(x => x.EndDate).AddDays(5); }
            else { _minDate = today.AddDays(-3); _maxDate = today.AddDays(27); }
            // Today is always kept inside the window. If every task starts later, only the start
            // edge moves, to today - 2. If every task has ended, only the end edge moves, to today
            // + 5.
            if (_minDate > today) _minDate = today.AddDays(-2); if (_maxDate < today) _maxDate = today.AddDays(5);
            // The day count is inclusive with a floor of 7. A window from the 1st to the 30th
            // gives 30 days.
            _totalDays = Math.Max(7, (_maxDate - _minDate).Days + 1);
            UpdateVisibleGanttData();
        }
        
        /// <summary>
        /// Separators always stay visible and get their IsCollapsed flag refreshed from the set.
        /// Task rows of collapsed pins are dropped. This must run after any change to
        /// _collapsedPinIds and before the grid and chart are refreshed.
        /// </summary>
        private void UpdateVisibleGanttData()
        {
            _visibleGanttData.Clear();
            foreach (var row in _ganttData)
            {
                if (row.IsSeparator)
                {
                    row.IsCollapsed = _collapsedPinIds.Contains(row.Pin.Id);
                    _visibleGanttData.Add(row);
                }
                else
                {
                    if (!_collapsedPinIds.Contains(row.Pin.Id)) _visibleGanttData.Add(row);
                }
            }
        }

        /// <summary>
        /// Docked controls lay out from the last added to the first. The fill panel is added before
        /// the top-docked header, so the header takes its strip first and panelMain fills the rest.
        /// The same order holds inside panelMain for the split container and the toolbar.
        /// </summary>
        private void BuildUI()
        {
            Controls.Clear();
            _headerPanel = new Panel { Dock = DockStyle.Top, Height = 76, BackColor = ThemeManager.SurfaceAlt, Padding = new Padding(16, 10, 16, 8) };
            _headerPanel.Paint += (s, e) => { using (Pen pen = new Pen(ThemeManager.Border, 1f)) e.Graphics.DrawLine(pen, 0, _headerPanel.Height - 1, _headerPanel.Width, _headerPanel.Height - 1); };
            // Progress of 100 or more counts as done, 1 to 99 as in progress, and exactly 0 as not
            // started. Only tt counts every task row.
            int cm = _ganttData.Count(x => !x.IsSeparator && x.Task?.Progress >= 100); int ip = _ganttData.Count(x => !x.IsSeparator && x.Task?.Progress > 0 && x.Task.Progress < 100); int ns = _ganttData.Count(x => !x.IsSeparator && x.Task?.Progress == 0); int tt = _ganttData.Count(x => !x.IsSeparator);
            _lblTitle = new Label { Text = (_project.Name ?? JobSheetExportLabels.DefaultProjectName) + " ╱ " + _sheet.Name, Font = new Font(JobSheetExportLabels.NotoSansFontName, 12f, FontStyle.Bold), ForeColor = ThemeManager.Primary, Location = new Point(16, 12), AutoSize = true };
            _lblStats = new Label { Text = (LocalizationService.IsEnglish ? "Tasks: " + tt + "  Done " + cm + " ／ In progress " + ip + " ／ Not started " + ns : "Công việc: " + tt + "  Hoàn thành " + cm + " ／ Đang thực hiện " + ip + " ／ Chưa bắt đầu " + ns) + "   " + _minDate.ToString("MM/dd") + " ～ " + _maxDate.ToString("MM/dd"), Font = new Font(JobSheetExportLabels.NotoSansFontName, 9f), ForeColor = ThemeManager.TextMuted, Location = new Point(16, 44), AutoSize = true };
            _headerPanel.Controls.Add(_lblTitle); _headerPanel.Controls.Add(_lblStats);
            // Runs after _headerPanel exists, because the thumbnail is placed from the header's
            // width and added to it.
            LoadSheetAvatarThumbnail();
            _toolbarStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, BackColor = ThemeManager.Surface, Renderer = new DarkToolStripRenderer(), Padding = new Padding(12, 4, 12, 4), Height = 36 };
            var btnToday = CreateToolbarButton("⏱ " + (LocalizationService.IsEnglish ? "Locate Today" : "Đến hôm nay"), () => OnToday(), ToolStripItemAlignment.Left);
            var btnExpand = CreateToolbarButton(IconHelper.TokenStr("Expand") + (LocalizationService.IsEnglish ? " Expand All" : " Mở rộng tất cả"), () => ExpandAll(), ToolStripItemAlignment.Left);
            var btnCollapse = CreateToolbarButton(IconHelper.TokenStr("Collapse") + (LocalizationService.IsEnglish ? " Collapse All" : " Thu gọn tất cả"), () => CollapseAll(), ToolStripItemAlignment.Left);
            var btnColumns = CreateToolbarButton(IconHelper.TokenStr("Columns") + (LocalizationService.IsEnglish ? " Columns" : " Ẩn/hiện cột"), () => ShowColumnMenu(), ToolStripItemAlignment.Left);
            var btnCopyPng = CreateToolbarButton("📷 " + (LocalizationService.IsEnglish ? "Copy PNG" : "Sao chép PNG"), () => ExportPng(), ToolStripItemAlignment.Left);
            var btnSavePng = CreateToolbarButton("📄 " + (LocalizationService.IsEnglish ? "Export PNG" : "Xuất PNG"), () => ExportPngFile(), ToolStripItemAlignment.Left);
            _toolbarStrip.Items.AddRange(new ToolStripItem[] { btnToday, new ToolStripSeparator { Alignment = ToolStripItemAlignment.Left }, btnExpand, btnCollapse, new ToolStripSeparator { Alignment = ToolStripItemAlignment.Left }, btnColumns, new ToolStripSeparator { Alignment = ToolStripItemAlignment.Left }, btnCopyPng, btnSavePng });
            // The zoom buttons are kept in fields so that UpdateZoomUI can check the one matching
            // the current level.
            _btnZoomMonth = CreateToolbarButton("📆 " + (LocalizationService.IsEnglish ? "Month" : "Tháng"), () => UpdateZoom(ZoomLevel.Month), ToolStripItemAlignment.Right);
            _btnZoomWeek = CreateToolbarButton("📅 " + (LocalizationService.IsEnglish ? "Week" : "Tuần"), () => UpdateZoom(ZoomLevel.Week), ToolStripItemAlignment.Right);
            _btnZoomDay = CreateToolbarButton("🗓️ " + (LocalizationService.IsEnglish ? "Day" : "Ngày"), () => UpdateZoom(ZoomLevel.Day), ToolStripItemAlignment.Right);
            _toolbarStrip.Items.Add(_btnZoomMonth); _toolbarStrip.Items.Add(_btnZoomWeek); _toolbarStrip.Items.Add(_btnZoomDay);
            var sepZoom = new ToolStripSeparator { Alignment = ToolStripItemAlignment.Right };
            _toolbarStrip.Items.Add(sepZoom);

            // 440 is only a starting distance. The Shown handler replaces it once the real width
            // is known.
            _splitContainer = new SplitContainer
            {
                Dock = DockStyle.Fill, Orientation = Orientation.Vertical, SplitterDistance = 440, SplitterWidth = 6, BackColor = ThemeManager.Border
            };
            _splitContainer.Panel1.BackColor = ThemeManager.Background; _splitContainer.Panel2.BackColor = ThemeManager.Background;
            // The right panel is built first. The left panel's RefreshGanttGrid calls
            // UpdateVerticalScrollBars, which returns early without the chart controls, and
            // UpdateCollapsedBand, which needs the sticky band and its label from the right panel.
            BuildRightPanel(); BuildLeftPanel();
            // The band widths follow each pane's width, less the vertical bar when it shows.
            _splitContainer.Panel1.Resize += (s, e) => { UpdateFrozenPanel(); };
            _splitContainer.Panel2.Resize += (s, e) => { UpdateFrozenPanel(); };

            var panelMain = new Panel { Dock = DockStyle.Fill, BackColor = ThemeManager.Background };
            panelMain.Controls.Add(_splitContainer);
            panelMain.Controls.Add(_toolbarStrip);
            Controls.Add(panelMain);
            Controls.Add(_headerPanel);
            // RefreshChart sizes both picture boxes from the date window and row count.
            // UpdateZoomUI then checks the Day button to match the initial zoom.
            RefreshChart(); UpdateZoomUI();
        }

        /// <summary>
        /// The image path comes from the avatar photo and falls back to the sheet image. It is
        /// resolved through the service's data path, then the static resolver, then used as given.
        /// Any failure leaves the header without a thumbnail.
        /// </summary>
        private void LoadSheetAvatarThumbnail()
        {
            try
            {
                string? path = _sheet.GetAvatarPhoto()?.ImagePath ?? _sheet.ImagePath;
                if (string.IsNullOrWhiteSpace(path)) return;
                
                string fullPath = _svc.ResolveDataPath(path);
                if (!File.Exists(fullPath)) fullPath = Zalroren.Services.ProjectService.ResolveFullPath(path);
                if (!File.Exists(fullPath) && File.Exists(path)) fullPath = path;

                if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
                {
                    // FileShare.ReadWrite lets the file be read even if it is open elsewhere.
                    // Copying into a new Bitmap means the picture no longer depends on the stream,
                    // which closes at the end of the using.
                    using (var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (Image img = Image.FromStream(fs))
                    {
                        Bitmap thumb = new Bitmap(img);
                        _picSheetAvatar = new PictureBox
                        {
                            Size = new Size(96, 56),
                            Anchor = AnchorStyles.Top | AnchorStyles.Right,
                            Location = new Point(_headerPanel.Width - 114, 10),
                            SizeMode = PictureBoxSizeMode.Zoom,
                            BackColor = ThemeManager.Background,
                            BorderStyle = BorderStyle.FixedSingle,
                            Image = thumb,
                            Cursor = Cursors.Hand
                        };
                        new ToolTip().SetToolTip(_picSheetAvatar, "Plan ▸ " + _sheet.Name);
                        _headerPanel.Controls.Add(_picSheetAvatar);
                        _picSheetAvatar.BringToFront();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The grid fills Panel1 and the two dark bars dock to the bottom and right edge. The
        /// floating band is not docked: at Top = 50 it sits just under the grid's 50-pixel column
        /// header, over the first data row.
        /// </summary>
        private void BuildLeftPanel()
        {
            // H-Scroll DarkScrollBar for the task grid columns
            _dsbHorizontal = new DarkScrollBar { IsVertical = false, Height = 14, Dock = DockStyle.Bottom, BackColor = ThemeManager.Background };
            _dsbHorizontal.Scroll += DsbHorizontal_Scroll;

            // V-Scroll DarkScrollBar
            _dsbVertical = new DarkScrollBar { IsVertical = true, Width = 14, Dock = DockStyle.Right, BackColor = ThemeManager.Background };
            _dsbVertical.Scroll += DsbVertical_Scroll;

            // Floating location band over the task grid
            _panelCollapsedBand = new Panel
            {
                Height = 28,
                Top = 50,
                Left = 0,
                Width = Math.Max(100, _splitContainer.Panel1.ClientSize.Width - 14),
                BackColor = ThemeManager.IsDark ? Color.FromArgb(32, 38, 50) : Color.FromArgb(230, 236, 245),
                Visible = false,
                Cursor = Cursors.Hand
            };
            _panelCollapsedBand.Paint += PanelCollapsedBand_Paint;
            _lblCollapsedInfo = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font(JobSheetExportLabels.NotoSansFontName, 9f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary,
                Padding = new Padding(12, 0, 0, 0),
                Cursor = Cursors.Hand
            };
            _panelCollapsedBand.Controls.Add(_lblCollapsedInfo);
            _panelCollapsedBand.Click += LblCollapsedInfo_Click;
            _lblCollapsedInfo.Click += LblCollapsedInfo_Click;

            // The grid's own scroll bars are off. The dark bars drive
            // FirstDisplayedScrollingRowIndex and HorizontalScrollingOffset, so rows can stay
            // aligned with the chart.
            _dgTasks = new DataGridView
            {
                Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AllowUserToResizeRows = false,
                ReadOnly = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
                BackgroundColor = ThemeManager.Background, BorderStyle = BorderStyle.None,
                CellBorderStyle = DataGridViewCellBorderStyle.Single, GridColor = ThemeManager.Border,
                RowHeadersVisible = false, ScrollBars = ScrollBars.None,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    BackColor = ThemeManager.GridRow, ForeColor = ThemeManager.Text,
                    SelectionBackColor = System.Drawing.Color.FromArgb(52, 152, 219), SelectionForeColor = System.Drawing.Color.White,
                    Font = new Font(JobSheetExportLabels.NotoSansFontName, 9f)
                },
                ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
                {
                    BackColor = ThemeManager.IsDark ? System.Drawing.Color.FromArgb(32, 64, 96) : System.Drawing.Color.FromArgb(41, 128, 185),
                    ForeColor = System.Drawing.Color.White, Font = new Font(JobSheetExportLabels.NotoSansFontName, 8.5f, FontStyle.Bold)
                },
                EnableHeadersVisualStyles = false, RowTemplate = { Height = RowHeight },
                AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = 50
            };
            
            // The number of whole rows that fit changes with the grid height, and that sets the
            // vertical scroll range.
            _dgTasks.Resize += (s, e) => UpdateVerticalScrollBars();
            BuildLeftColumns();
            RefreshGanttGrid();
            _dgTasks.CellClick += DgTasks_CellClick;
            _dgTasks.CellDoubleClick += DgTasks_CellDoubleClick;
            // The chart paints a highlight for the grid's current row, so a selection change
            // repaints it.
            _dgTasks.SelectionChanged += (s, e) => { _picGanttChart?.Invalidate(); };
            _splitContainer.Panel1.Controls.Add(_dgTasks);
            _splitContainer.Panel1.Controls.Add(_panelCollapsedBand);
            _splitContainer.Panel1.Controls.Add(_dsbHorizontal);
            _splitContainer.Panel1.Controls.Add(_dsbVertical);
            _panelCollapsedBand.BringToFront();
        }

        /// <summary>
        /// The header and chart picture boxes are drawn at full timeline size and scroll by moving
        /// their Left and Top inside clipping panels. AutoScroll is off so that only the dark bars
        /// move them.
        /// </summary>
        private void BuildRightPanel()
        {
            var panelRight = new Panel { Dock = DockStyle.Fill, BackColor = ThemeManager.Background };

            _dsbChartVertical = new DarkScrollBar { IsVertical = true, Width = 14, Dock = DockStyle.Right, BackColor = ThemeManager.Background };
            _dsbChartVertical.Scroll += DsbChartV_Scroll;
            _dsbChartHorizontal = new DarkScrollBar { IsVertical = false, Height = 14, Dock = DockStyle.Bottom, BackColor = ThemeManager.Background };
            _dsbChartHorizontal.Scroll += DsbChartH_Scroll;

            _panelGanttHeaderHost = new Panel { Dock = DockStyle.Top, Height = GanttHeaderHeight, BackColor = ThemeManager.Background };
            // This is a provisional width of at least 1200 pixels. RefreshChart resizes the header
            // to match the chart.
            _picGanttHeader = new PictureBox { Location = new Point(0, 0), Size = new Size(Math.Max(1200, _totalDays * _dayWidth + 40), GanttHeaderHeight), BackColor = ThemeManager.Background, Cursor = Cursors.Hand };
            _picGanttHeader.Paint += PictureBoxHeader_Paint;
            _picGanttHeader.MouseClick += PictureBoxHeader_MouseClick;
            new ToolTip().SetToolTip(_picGanttHeader, LocalizationService.IsEnglish ? "Click the month row to switch to Month view, the day row to switch Week/Day view" : "Nhấp hàng tháng để chuyển sang xem theo tháng, nhấp hàng ngày để chuyển xem theo tuần/ngày");
            _panelGanttHeaderHost.Controls.Add(_picGanttHeader);

            // Floating location band over the chart
            _panelStickyBand = new Panel
            {
                Height = 28,
                Top = 50,
                Left = 0,
                Width = Math.Max(100, _splitContainer.Panel2.ClientSize.Width - 14),
                BackColor = ThemeManager.IsDark ? Color.FromArgb(32, 38, 50) : Color.FromArgb(230, 236, 245),
                Visible = false,
                Cursor = Cursors.Hand
            };
            _panelStickyBand.Paint += PanelStickyBand_Paint;
            _lblStickyInfo = new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font(JobSheetExportLabels.NotoSansFontName, 9f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary,
                Padding = new Padding(12, 0, 0, 0),
                Cursor = Cursors.Hand
            };
            _panelStickyBand.Controls.Add(_lblStickyInfo);
            // Both bands share one click handler. The pin to toggle travels in the label's Tag,
            // which UpdateCollapsedBand sets.
            _panelStickyBand.Click += LblCollapsedInfo_Click;
            _lblStickyInfo.Click += LblCollapsedInfo_Click;

            _panelChartArea = new Panel { Dock = DockStyle.Fill, BackColor = ThemeManager.Background, AutoScroll = false };
            _picGanttChart = new PictureBox { Location = new Point(0, 0), BackColor = ThemeManager.Background, SizeMode = PictureBoxSizeMode.Normal };
            _picGanttChart.Paint += PictureBoxChart_Paint;
            _picGanttChart.MouseMove += PictureBoxChart_MouseMove;
            _picGanttChart.MouseClick += PictureBoxChart_MouseClick;
            _panelChartArea.Controls.Add(_picGanttChart);

            panelRight.Controls.Add(_panelChartArea);
            panelRight.Controls.Add(_panelStickyBand);
            panelRight.Controls.Add(_panelGanttHeaderHost);
            panelRight.Controls.Add(_dsbChartVertical);
            panelRight.Controls.Add(_dsbChartHorizontal);
            _panelStickyBand.BringToFront();
            _splitContainer.Panel2.Controls.Add(panelRight);
            // The chart box is at least as large as the visible area, so it is resized and the
            // scroll ranges recomputed whenever the area changes.
            _panelChartArea.Resize += (s, e) => { RefreshChart(); UpdateVerticalScrollBars(); };
        }

        /// <summary>
        /// The Id and TaskName columns are frozen, so they stay in place while the grid scrolls
        /// sideways. Id is hidden but still receives the pin name in every row.
        /// </summary>
        private void BuildLeftColumns()
        {
            _dgTasks.Columns.Clear();
            _activeColumns.Clear();
            
            var colId = new DataGridViewTextBoxColumn { Name = "Id", HeaderText = JobSheetExportLabels.ColId, Width = 90, Visible = false, Frozen = true };
            var colName = new DataGridViewTextBoxColumn { Name = "TaskName", HeaderText = LocalizationService.IsEnglish ? "Location/Task" : "Khu vực/Công việc", Width = 220, MinimumWidth = 140, Frozen = true };
            var colDate = new DataGridViewTextBoxColumn { Name = "Date", HeaderText = LocalizationService.IsEnglish ? "Date" : "Ngày", Width = 85 };
            var colProg = new DataGridViewTextBoxColumn { Name = "Progress", HeaderText = LocalizationService.IsEnglish ? "Prog" : "Tiến độ", Width = 45 };
            var colAssignee = new DataGridViewTextBoxColumn { Name = "Assignee", HeaderText = LocalizationService.IsEnglish ? "Owner" : "Phụ trách", Width = 75 };
            var colStatus = new DataGridViewTextBoxColumn { Name = "StatusText", HeaderText = LocalizationService.IsEnglish ? "Status" : "Trạng thái", Width = 75 };
            _dgTasks.Columns.AddRange(new DataGridViewColumn[] { colId, colName, colDate, colProg, colAssignee, colStatus });

            // Settings is both the grid column Name and the key that GetTaskColumnValue switches
            // on. DisplayZh is the header used when the UI is not in English.
            var customFields = new[]
            {
                (Settings: "WorkType", DisplayZh: TaskFieldCatalog.WorkType, DisplayEn: "Work Type", Width: 100),
                (Settings: "Status", DisplayZh: "Trạng thái", DisplayEn: "Status", Width: 80),
                (Settings: "DurationDays", DisplayZh: JobSheetExportLabels.ColDuration, DisplayEn: "Duration", Width: 55),
                (Settings: LocalizationService.ColumnPredecessor, DisplayZh: JobSheetExportLabels.ColPredecessor, DisplayEn: "PredecessorTaskId", Width: 85),
                (Settings: "TotalQuantity", DisplayZh: TaskFieldCatalog.TotalQuantity, DisplayEn: "Total Qty", Width: 75),
                (Settings: "ActualQuantity", DisplayZh: TaskFieldCatalog.ActualCompleted, DisplayEn: "Actual Qty", Width: 75),
                (Settings: "Workforce", DisplayZh: JobSheetExportLabels.ColWorkforce, DisplayEn: "Workforce", Width: 70),
                (Settings: "Method", DisplayZh: JobSheetExportLabels.ColMethod, DisplayEn: "Method", Width: 110),
                (Settings: "Material", DisplayZh: JobSheetExportLabels.ColMaterial, DisplayEn: "Material", Width: 100),
                (Settings: "DesignSpec", DisplayZh: JobSheetExportLabels.ColSpec, DisplayEn: "Spec", Width: 110),
                (Settings: "Supervisor", DisplayZh: TaskFieldCatalog.Supervisor, DisplayEn: "Supervisor", Width: 85),
                (Settings: "Notes", DisplayZh: TaskFieldCatalog.Notes, DisplayEn: "Notes", Width: 120),
                (Settings: "Review", DisplayZh: JobSheetExportLabels.ColReview, DisplayEn: "Review", Width: 100),
                (Settings: LocalizationService.ColumnWBS, DisplayZh: "Công việc con", DisplayEn: "Subtask", Width: 90)
            };

            foreach (var cf in customFields)
            {
                // An optional column is shown when at least one pin on this sheet leaves it
                // visible. Pins that hide it still get a cell in that column.
                if (GetPins().Any(p => !p.IsColumnHidden(cf.Settings)))
                {
                    string headerText = LocalizationService.IsEnglish ? cf.DisplayEn : cf.DisplayZh;
                    var col = new DataGridViewTextBoxColumn { Name = cf.Settings, HeaderText = headerText, Width = cf.Width };
                    _dgTasks.Columns.Add(col);
                    _activeColumns.Add((cf.Settings, headerText, cf.Width));
                }
            }
        }

        /// <summary>
        /// Rows are added in _visibleGanttData order, so grid row indexes match data indexes. Every
        /// cell list holds the pin name, the title, four fixed values and one value per active
        /// column. Since the row count changes, the scroll ranges and band are refreshed at the
        /// end.
        /// </summary>
        private void RefreshGanttGrid()
        {
            _dgTasks.Rows.Clear();
            var pins = GetPins();
            foreach (var row in _visibleGanttData)
            {
                if (row.IsSeparator)
                {
                    // The ordinal is 1-based, from the pin's position among the unlinked pins.
                    int ord = pins.IndexOf(row.Pin) + 1;
                    string icon = row.IsCollapsed ? IconHelper.TokenStr("CollapseMenu") : IconHelper.TokenStr("ExpandMenu");
                    // A collapsed separator also shows how many tasks the pin holds, because its
                    // task rows are hidden.
                    string titleStr = icon + " " + ord + ". " + row.Pin.Name + (row.IsCollapsed ? " (đã thu gọn, " + row.Pin.Tasks.Count + " công việc)" : "");
                    
                    var list = new List<object>
                    {
                        row.Pin.Name, titleStr,
                        "", "", "", ""
                    };
                    foreach (var c in _activeColumns) list.Add("");
                    var rowIdx = _dgTasks.Rows.Add(list.ToArray());
                    
                    var rObj = _dgTasks.Rows[rowIdx];
                    rObj.DefaultCellStyle.BackColor = ThemeManager.IsDark ? System.Drawing.Color.FromArgb(32, 38, 50) : System.Drawing.Color.FromArgb(230, 236, 245);
                    rObj.DefaultCellStyle.ForeColor = ThemeManager.Primary;
                    rObj.DefaultCellStyle.Font = new Font(_dgTasks.Font, FontStyle.Bold);
                    rObj.Height = RowHeight;
                }
                else
                {
                    string dStr = row.Task!.StartDate.HasValue ? row.Task.StartDate.Value.ToString("MM/dd") : "";
                    string eStr = row.Task.EndDate.HasValue ? row.Task.EndDate.Value.ToString("MM/dd") : "";
                    // The date cell uses the task's raw dates, not the derived ones. An end-only
                    // task shows "~MM/dd" and an undated task shows an empty cell.
                    var list = new List<object> { row.Pin.Name, "  　 └ " + row.Task.Title, dStr + (eStr != "" ? "~" + eStr : ""), row.Task.Progress + "%", row.Task.Assignee, row.Task.Status };
                    foreach (var c in _activeColumns)
                        list.Add(GetTaskColumnValue(row.Task, row.Pin, c.Name));
                    var rIdx = _dgTasks.Rows.Add(list.ToArray());
                    var rObj = _dgTasks.Rows[rIdx];
                    rObj.DefaultCellStyle.BackColor = ThemeManager.GridRow;
                    rObj.DefaultCellStyle.ForeColor = ThemeManager.Text;
                    rObj.Height = RowHeight;
                }
            }
            UpdateVerticalScrollBars(); UpdateCollapsedBand();
        }
        
        /// <summary>
        /// The predecessor is looked up only among the same pin's tasks, and an id with no match
        /// gives an empty cell. The subtask column marks any task that has a parent id. Unknown
        /// keys give an empty cell.
        /// </summary>
        private string GetTaskColumnValue(TaskItem t, Pin p, string colKey)
        {
            return colKey switch
            {
                "WorkType" => t.WorkType ?? "",
                "Status" => t.Status ?? "",
                "DurationDays" => t.DurationDays?.ToString() ?? "",
                _ when colKey == LocalizationService.ColumnPredecessor => t.PredecessorTaskId.HasValue ? p.Tasks.Find(x => x.Id == t.PredecessorTaskId.Value)?.Title ?? "" : "",
                "TotalQuantity" => t.TotalQuantity ?? "",
                "ActualQuantity" => t.ActualQuantity ?? "",
                "Workforce" => t.Workforce ?? "",
                "Method" => t.Method ?? "",
                "Material" => t.Material ?? "",
                "DesignSpec" => t.DesignSpec ?? "",
                "Supervisor" => t.Supervisor ?? "",
                "Notes" => t.Notes ?? "",
                "Review" => t.Review ?? "",
                _ when colKey == LocalizationService.ColumnWBS => t.ParentTaskId.HasValue ? "✔" : "",
                _ => ""
            };
        }

        /// <summary>
        /// Each band spans its pane minus the vertical bar when that bar is visible, with a floor
        /// of 100 pixels.
        /// </summary>
        private void UpdateFrozenPanel()
        {
            if (_panelCollapsedBand != null && _splitContainer != null)
            {
                int w = _splitContainer.Panel1.ClientSize.Width - (_dsbVertical != null && _dsbVertical.Visible ? _dsbVertical.Width : 0);
                _panelCollapsedBand.Width = Math.Max(100, w);
            }
            if (_panelStickyBand != null && _splitContainer != null)
            {
                int w = _splitContainer.Panel2.ClientSize.Width - (_dsbChartVertical != null && _dsbChartVertical.Visible ? _dsbChartVertical.Width : 0);
                _panelStickyBand.Width = Math.Max(100, w);
            }
        }

        /// <summary>
        /// Width is the larger of the visible area and days * dayWidth + 40. For example, 40 days
        /// in Week zoom gives 760, so an area of 900 keeps 900. Height is rows * 28 + 30, again at
        /// least the area height.
        /// </summary>
        private void RefreshChart()
        {
            int w = Math.Max(_panelChartArea.Width, _totalDays * _dayWidth + 40);
            int h = Math.Max(_panelChartArea.Height, _visibleGanttData.Count * RowHeight + 30);
            _picGanttHeader.Size = new Size(w, GanttHeaderHeight);
            _picGanttChart.Size = new Size(w, h);
            _picGanttHeader.Invalidate();
            _picGanttChart.Invalidate();
            UpdateVerticalScrollBars();
        }

        /// <summary>
        /// Vertical ranges are in rows. For example, a 500-pixel grid holds (500 - 50) / 28 = 16
        /// rows, so 30 visible rows give a maximum of 14. Both vertical bars get the same range so
        /// either one can drive SetVScroll. The chart's horizontal range is in pixels, and each bar
        /// hides when there is nothing to scroll.
        /// </summary>
        private void UpdateVerticalScrollBars()
        {
            if (_dgTasks == null || _picGanttChart == null || _panelChartArea == null) return;

            int visibleRows = Math.Max(1, (_dgTasks.Height - _dgTasks.ColumnHeadersHeight) / RowHeight);
            int maxV = Math.Max(0, _visibleGanttData.Count - visibleRows);
            
            if (_dsbVertical != null)
            {
                _dsbVertical.SetScrollInfo(0, maxV, Math.Max(1, visibleRows), _dsbVertical.Value);
                _dsbVertical.Visible = maxV > 0;
            }
            if (_dsbChartVertical != null)
            {
                _dsbChartVertical.SetScrollInfo(0, maxV, Math.Max(1, visibleRows), _dsbChartVertical.Value);
                _dsbChartVertical.Visible = maxV > 0;
            }

            // Calculate max horizontal scroll of the chart
            int maxH = Math.Max(0, _picGanttChart.Width - _panelChartArea.Width);
            if (_dsbChartHorizontal != null)
            {
                _dsbChartHorizontal.SetScrollInfo(0, maxH, Math.Max(50, _panelChartArea.Width / 2), _dsbChartHorizontal.Value);
                _dsbChartHorizontal.Visible = maxH > 0;
            }

            // Sync inner DataGridView columns horizontal width scroll (left panel)
            if (_dsbHorizontal != null && _dgTasks != null)
            {
                // The grid's scroll width counts only visible columns, so the hidden Id column
                // does not widen the range.
                int totalColWidth = 0;
                foreach (DataGridViewColumn col in _dgTasks.Columns)
                {
                    if (col.Visible) totalColWidth += col.Width;
                }
                int visibleWidth = _dgTasks.ClientSize.Width;
                int hMax = Math.Max(0, totalColWidth - visibleWidth);
                _dsbHorizontal.SetScrollInfo(0, hMax, Math.Max(20, visibleWidth), _dsbHorizontal.Value);
                _dsbHorizontal.Visible = hMax > 0;
            }

            UpdateFrozenPanel();
        }

        /// <summary>
        /// Takes a row index, clamps it to the last visible row, and moves the grid's first row,
        /// both bars and the chart box together. Index 5 puts the chart at Top = -140. An open
        /// popover is closed first, since the rows move under it. Exceptions are swallowed so a
        /// failed grid update does not escape.
        /// </summary>
        private void SetVScroll(int val)
        {
            if (_currentActivePopover != null)
            {
                _currentActivePopover.Close();
                _currentActivePopover = null;
            }
            if (_isSyncingScroll) return;
            _isSyncingScroll = true;
            try
            {
                int maxIdx = Math.Max(0, _visibleGanttData.Count - 1);
                int idx = Math.Max(0, Math.Min(val, maxIdx));
                if (_dgTasks != null && _dgTasks.RowCount > 0 && idx < _dgTasks.RowCount)
                {
                    _dgTasks.FirstDisplayedScrollingRowIndex = idx;
                }
                if (_dsbVertical != null) _dsbVertical.Value = idx;
                if (_dsbChartVertical != null) _dsbChartVertical.Value = idx;
                if (_picGanttChart != null) _picGanttChart.Top = -idx * RowHeight;
                UpdateCollapsedBand();
            }
            catch { }
            finally
            {
                _isSyncingScroll = false;
            }
        }

        /// <summary>
        /// Takes a pixel offset and moves the header and the chart together. Both are repainted
        /// because the month labels, separator titles and bar labels are placed relative to the
        /// scroll offset.
        /// </summary>
        private void SetHScroll(int val)
        {
            if (_currentActivePopover != null)
            {
                _currentActivePopover.Close();
                _currentActivePopover = null;
            }
            if (_picGanttHeader != null)
            {
                _picGanttHeader.Left = -val;
                _picGanttHeader.Invalidate();
            }
            if (_picGanttChart != null)
            {
                _picGanttChart.Left = -val;
                _picGanttChart.Invalidate();
            }
        }

        /// <summary>
        /// Moves the grid columns 40 pixels per step, clamped to the bar's range, and copies the
        /// bar value to the grid offset.
        /// </summary>
        public void ScrollHorizontalLeft(int direction)
        {
            if (_dsbHorizontal == null || !_dsbHorizontal.Visible) return;
            int moveAmt = 40;
            int val = _dsbHorizontal.Value + (direction > 0 ? moveAmt : -moveAmt);
            _dsbHorizontal.Value = Math.Max(0, Math.Min(val, _dsbHorizontal.Maximum));
            try
            {
                _dgTasks.HorizontalScrollingOffset = _dsbHorizontal.Value;
            }
            catch { }
        }

        /// <summary>
        /// Moves the timeline two days per step: 64 pixels in Day zoom, 36 in Week and 16 in Month,
        /// clamped to 0..Maximum.
        /// </summary>
        public void ScrollHorizontal(int direction)
        {
            if (_dsbChartHorizontal == null) return;
            int moveAmt = _dayWidth * 2;
            int val = _dsbChartHorizontal.Value + (direction > 0 ? moveAmt : -moveAmt);
            _dsbChartHorizontal.Value = Math.Max(0, Math.Min(val, _dsbChartHorizontal.Maximum));
            SetHScroll(_dsbChartHorizontal.Value);
        }

        /// <summary>
        /// Centres today in the chart area. For example, today 20 days into the window in Day zoom
        /// is at 640; with an 800-pixel area the target is 640 - 400 = 240, clamped to 0..maxH.
        /// CollectData keeps today inside the window, so the offset is normally never negative.
        /// </summary>
        private void OnToday()
        {
            if (_dsbChartHorizontal == null || _panelChartArea == null) return;
            int todayOffset = (DateTime.Today - _minDate).Days;
            if (todayOffset >= 0)
            {
                int maxH = Math.Max(0, _picGanttChart.Width - _panelChartArea.Width);
                int targetX = Math.Max(0, Math.Min(todayOffset * _dayWidth - _panelChartArea.Width / 2, maxH));
                _dsbChartHorizontal.Value = targetX;
                SetHScroll(targetX);
            }
        }

        /// <summary>
        /// When the top visible row is a task, both bands show its pin's ordinal and name and carry
        /// the pin id in their Tag. When the top row is a separator, or there are no rows, the
        /// bands hide, since that row already names its pin.
        /// </summary>
        private void UpdateCollapsedBand()
        {
            if (_panelCollapsedBand == null || _panelStickyBand == null || _lblCollapsedInfo == null || _lblStickyInfo == null) return;
            
            int topIndex = 0;
            try
            {
                // The grid's first displayed row is preferred. The chart bar's value is used when
                // the grid is empty or the read throws.
                if (_dgTasks != null && _dgTasks.RowCount > 0)
                {
                    topIndex = _dgTasks.FirstDisplayedScrollingRowIndex;
                }
                else if (_dsbChartVertical != null)
                {
                    topIndex = _dsbChartVertical.Value;
                }
            }
            catch 
            {
                topIndex = _dsbChartVertical?.Value ?? 0;
            }

            // FirstDisplayedScrollingRowIndex can be -1 when no row is displayed, so it is floored
            // to the first row.
            if (topIndex < 0) topIndex = 0;

            if (topIndex < _visibleGanttData.Count)
            {
                var topRow = _visibleGanttData[topIndex];
                if (!topRow.IsSeparator)
                {
                    // Top row is a task: show its location as a band above it
                    int index = GetPins().IndexOf(topRow.Pin) + 1;
                    string sticky = "📍 " + index + ". " + topRow.Pin.Name + "　(nhấp để thu gọn)";
                    _lblCollapsedInfo.Text = sticky;
                    _lblCollapsedInfo.Tag = topRow.Pin.Id;

                    _lblStickyInfo.Text = sticky;
                    _lblStickyInfo.Tag = topRow.Pin.Id;

                    UpdateFrozenPanel();
                    _panelCollapsedBand.Visible = true;
                    _panelStickyBand.Visible = true;
                    _panelCollapsedBand.BringToFront();
                    _panelStickyBand.BringToFront();
                    return;
                }
            }

            _panelCollapsedBand.Visible = false;
            _panelStickyBand.Visible = false;
        }

        /// <summary>
        /// A label click carries the pin id in its own Tag. A click on a band panel, which has no
        /// Tag, falls back to the left label's Tag, which UpdateCollapsedBand sets to the same id
        /// as the right label.
        /// </summary>
        private void LblCollapsedInfo_Click(object? sender, EventArgs e)
        {
            Guid? pinId = (sender as Control)?.Tag as Guid? ?? _lblCollapsedInfo.Tag as Guid?;
            if (pinId.HasValue)
            {
                ToggleCollapse(pinId.Value);
            }
        }

        /// <summary>
        /// Notes which pin is at the top before toggling, rebuilds the rows, grid and chart, then
        /// scrolls so the first row of that pin, its separator, is at the top. For example, with a
        /// task of pin B at the top, collapsing pin A above it moves B's separator up, and
        /// FindIndex lands on that new index. With no match, the old index is kept, clamped to the
        /// new row count.
        /// </summary>
        private void ToggleCollapse(Guid pinId)
        {
            int targetIndex = 0;
            try
            {
                if (_dgTasks != null && _dgTasks.RowCount > 0 && _dgTasks.FirstDisplayedScrollingRowIndex >= 0)
                {
                    targetIndex = _dgTasks.FirstDisplayedScrollingRowIndex;
                }
                else if (_dsbChartVertical != null)
                {
                    targetIndex = _dsbChartVertical.Value;
                }
            }
            catch
            {
                targetIndex = _dsbChartVertical?.Value ?? 0;
            }

            Guid? targetPinId = null;
            if (targetIndex >= 0 && targetIndex < _visibleGanttData.Count)
            {
                targetPinId = _visibleGanttData[targetIndex].Pin.Id;
            }

            if (_collapsedPinIds.Contains(pinId))
            {
                _collapsedPinIds.Remove(pinId);
            }
            else
            {
                _collapsedPinIds.Add(pinId);
            }
            
            UpdateVisibleGanttData();
            RefreshGanttGrid();
            RefreshChart();

            int newIndex = 0;
            if (targetPinId.HasValue)
            {
                int foundIndex = _visibleGanttData.FindIndex(x => x.Pin.Id == targetPinId.Value);
                if (foundIndex >= 0)
                {
                    newIndex = foundIndex;
                }
                else
                {
                    newIndex = Math.Min(targetIndex, Math.Max(0, _visibleGanttData.Count - 1));
                }
            }
            else
            {
                newIndex = Math.Min(targetIndex, Math.Max(0, _visibleGanttData.Count - 1));
            }
            SetVScroll(newIndex);
        }

        /// <summary>
        /// Clears every collapse and rebuilds. The scroll position is left to the refreshed bars.
        /// </summary>
        private void ExpandAll()
        {
            _collapsedPinIds.Clear();
            UpdateVisibleGanttData();
            RefreshGanttGrid();
            RefreshChart();
        }

        /// <summary>
        /// Collapses only this sheet's unlinked pins. Clearing first drops any ids left from pins
        /// that are no longer listed.
        /// </summary>
        private void CollapseAll()
        {
            _collapsedPinIds.Clear();
            foreach (var p in GetPins())
            {
                _collapsedPinIds.Add(p.Id);
            }
            UpdateVisibleGanttData();
            RefreshGanttGrid();
            RefreshChart();
        }

        /// <summary>
        /// The dialog starts from the first pin's settings. Each target pin gets its own copy of
        /// the result list, so pins never share one list object. ApplyToAllZones reaches the
        /// unlinked pins of every sheet in the project. The columns are rebuilt because the hidden
        /// settings decide which columns exist.
        /// </summary>
        private void ShowColumnMenu()
        {
            var firstPin = GetPins().FirstOrDefault();
            if (firstPin == null)
            {
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? "There are no locations on this sheet." : "Bản vẽ này chưa có khu vực nào.", "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            using (var dialog = new ColumnVisibilityDialog(firstPin))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    var hiddenList = dialog.ResultHiddenColumns;
                    if (dialog.ApplyToAllZones)
                    {
                        foreach (var sheet in _project.Sheets)
                        {
                            foreach (var pin in sheet.Pins.Where(x => !x.IsLinked))
                            {
                                pin.HiddenColumns = new List<string>(hiddenList);
                            }
                        }
                    }
                    else
                    {
                        foreach (var pin in GetPins())
                        {
                            pin.HiddenColumns = new List<string>(hiddenList);
                        }
                    }
                    
                    _svc.RecordSnapshot();
                    BuildLeftColumns();
                    RefreshGanttGrid();
                    RefreshChart();
                }
            }
        }

        /// <summary>
        /// Escape closes an open popover first and the form on a second press. Arrow, page and
        /// Home/End keys are handled here instead of by the grid, so the chart scrolls with it. End
        /// scrolls to the bar Maximum, which leaves the last page of rows in view.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                if (_currentActivePopover != null && !_currentActivePopover.IsDisposed)
                {
                    _currentActivePopover.Close();
                    _currentActivePopover = null;
                    return true;
                }
                Close();
                return true;
            }
            if (keyData == (Keys.Control | Keys.Home))
            {
                OnToday();
                return true;
            }
            if (keyData == (Keys.Control | Keys.D1))
            {
                UpdateZoom(ZoomLevel.Day);
                return true;
            }
            if (keyData == (Keys.Control | Keys.D2))
            {
                UpdateZoom(ZoomLevel.Week);
                return true;
            }
            if (keyData == (Keys.Control | Keys.D3))
            {
                UpdateZoom(ZoomLevel.Month);
                return true;
            }
            if (keyData == Keys.Up)
            {
                MoveSelectionRow(-1);
                return true;
            }
            if (keyData == Keys.Down)
            {
                MoveSelectionRow(1);
                return true;
            }
            if (keyData == Keys.PageUp)
            {
                MoveSelectionRow(-10);
                return true;
            }
            if (keyData == Keys.PageDown)
            {
                MoveSelectionRow(10);
                return true;
            }
            if (keyData == Keys.Home)
            {
                SetVScroll(0);
                return true;
            }
            if (keyData == Keys.End)
            {
                int max = _dsbChartVertical?.Maximum ?? 0;
                SetVScroll(max);
                return true;
            }
            // Space or Enter on a separator row toggles that pin. On a task row the key falls
            // through to the normal handling.
            if (keyData == Keys.Space || keyData == Keys.Enter)
            {
                int idx = _dgTasks.CurrentRow?.Index ?? -1;
                if (idx >= 0 && idx < _visibleGanttData.Count && _visibleGanttData[idx].IsSeparator)
                {
                    ToggleCollapse(_visibleGanttData[idx].Pin.Id);
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Moves the grid's current cell, using column 1 because column 0 is hidden. It scrolls
        /// only when the new row leaves the visible window. For example, with the first row at 10
        /// and 16 rows visible, moving to row 26 scrolls to 26 - 16 + 1 = 11, leaving row 26 at the
        /// bottom.
        /// </summary>
        private void MoveSelectionRow(int offset)
        {
            if (_dgTasks.RowCount == 0) return;
            int current = _dgTasks.CurrentRow?.Index ?? 0;
            int newIdx = Math.Max(0, Math.Min(current + offset, _dgTasks.RowCount - 1));

            int firstIdx = _dgTasks.FirstDisplayedScrollingRowIndex;
            _dgTasks.CurrentCell = _dgTasks.Rows[newIdx].Cells[1];
            if (newIdx < firstIdx)
            {
                SetVScroll(newIdx);
            }
            else
            {
                int visibleRows = (_dgTasks.Height - _dgTasks.ColumnHeadersHeight) / RowHeight;
                if (newIdx >= firstIdx + visibleRows)
                {
                    int target = Math.Max(0, newIdx - visibleRows + 1);
                    SetVScroll(target);
                }
            }
            _picGanttChart?.Invalidate();
        }

        /// <summary>
        /// Zoom changes only the pixels per day. The rows and date window stay as they are, and
        /// RefreshChart resizes and repaints both picture boxes.
        /// </summary>
        private void UpdateZoom(ZoomLevel level)
        {
            _currentZoom = level;
            switch (level)
            {
                case ZoomLevel.Day: _dayWidth = 32; break;
                case ZoomLevel.Week: _dayWidth = 18; break;
                case ZoomLevel.Month: _dayWidth = 8; break;
                default: _dayWidth = 32; break;
            }
            UpdateZoomUI();
            RefreshChart();
        }

        private void UpdateZoomUI()
        {
            _btnZoomDay.Checked = _currentZoom == ZoomLevel.Day;
            _btnZoomWeek.Checked = _currentZoom == ZoomLevel.Week;
            _btnZoomMonth.Checked = _currentZoom == ZoomLevel.Month;
        }

        /// <summary>
        /// Also called with a null sender to draw the exported image, in which case it still reads
        /// the live header box's width and scroll offset. Month blocks are built by walking the
        /// days and closing a block when the month or year changes. A window starting 29 March with
        /// 5 days gives March for days 0 to 2 and April for days 3 and 4.
        /// </summary>
        private void PictureBoxHeader_Paint(object? sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            int w = _picGanttHeader.Width;
            using (SolidBrush h = new SolidBrush(ThemeManager.IsDark ? Color.FromArgb(30, 36, 48) : Color.FromArgb(238, 242, 248)))
            {
                g.FillRectangle(h, 0, 0, w, GanttHeaderHeight);
                using (Pen gridPen = new Pen(ThemeManager.Border, 1f))
                using (SolidBrush textB = new SolidBrush(ThemeManager.Text))
                using (SolidBrush mutedB = new SolidBrush(ThemeManager.TextMuted))
                using (Font fMed = new Font(JobSheetExportLabels.NotoSansFontName, 8.5f, FontStyle.Bold))
                using (Font fSmall = new Font(JobSheetExportLabels.NotoSansFontName, 7.5f))
                {
                    int currentChartScroll = -_picGanttHeader.Left;
                    List<(DateTime MonthStart, int StartX, int EndX)> monthBlocks = new List<(DateTime, int, int)>();
                    int blockStartIdx = 0; DateTime prevDate = _minDate;
                    for (int i = 0; i < _totalDays; i++)
                    {
                        DateTime dt = _minDate.AddDays(i);
                        if (dt.Month != prevDate.Month || dt.Year != prevDate.Year)
                        {
                            monthBlocks.Add((prevDate, blockStartIdx, i - 1));
                            prevDate = dt; blockStartIdx = i;
                        }
                    }
                    monthBlocks.Add((prevDate, blockStartIdx, _totalDays - 1));
                    foreach (var block in monthBlocks)
                    {
                        int startXFull = block.StartX * _dayWidth;
                        int endXFull = (block.EndX + 1) * _dayWidth;
                        g.DrawLine(gridPen, endXFull, 0, endXFull, GanttHeaderHeight - 28);
                        
                        string suffix = _currentZoom == ZoomLevel.Month ? (LocalizationService.IsEnglish ? " (whole month)" : " (cả tháng)") : "";
                        string monthLabel = "📆 " + block.MonthStart.ToString(LocalizationService.IsEnglish ? "MMMM yyyy" : "'Tháng' MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + suffix;
                        var sz = g.MeasureString(monthLabel, fMed);
                        // The month label follows the view's left edge but stays inside its block.
                        // For example, a block spanning 0 to 992 pixels with a 120-pixel label and
                        // a scroll of 300 gives min(306, 868) = 306, then max(6, 306) = 306. Near
                        // the block end it stops at end - labelW - 4.
                        int labelW = (int)sz.Width + 4; int ideal = Math.Max(startXFull + 6, Math.Min(currentChartScroll + 6, endXFull - labelW - 4));
                        g.DrawString(monthLabel, fMed, textB, ideal, 3);
                    }
                    for (int i = 0; i < _totalDays; i++)
                    {
                        DateTime dt = _minDate.AddDays(i); int xOff = i * _dayWidth;
                        bool wk = (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday);
                        g.DrawLine(gridPen, xOff, GanttHeaderHeight - 28, xOff, GanttHeaderHeight);
                        // Day numbers and weekday names are drawn only in Day zoom (32 pixels).
                        // The 18- and 8-pixel widths get tick lines only.
                        if (_dayWidth >= 20)
                        {
                            string dayNumber = dt.Day.ToString();
                            // English uses the first two letters of the weekday name; the other
                            // branch maps weekdays to short codes.
                            string dayOfWeek = LocalizationService.IsEnglish ? dt.DayOfWeek.ToString().Substring(0, 2) : dt.DayOfWeek switch
                            {
                                DayOfWeek.Monday => "T2",
                                DayOfWeek.Tuesday => "T3",
                                DayOfWeek.Wednesday => "T4",
                                DayOfWeek.Thursday => "T5",
                                DayOfWeek.Friday => "T6",
                                DayOfWeek.Saturday => "T7",
                                _ => "CN"
                            };
                            g.DrawString(dayNumber, fMed, wk ? mutedB : textB, xOff + 2, GanttHeaderHeight - 26);
                            g.DrawString(dayOfWeek, fSmall, mutedB, xOff + 2, GanttHeaderHeight - 14);
                        }
                    }
                    g.DrawLine(gridPen, 0, GanttHeaderHeight - 1, w, GanttHeaderHeight - 1);
                    g.DrawLine(gridPen, 0, GanttHeaderHeight - 28, w, GanttHeaderHeight - 28);
                    // The today tag is centred on today's column. For example, 5 days in with Day
                    // zoom gives 5 * 32 + 16 = 176, so the 52-pixel box starts at 150.
                    int td = (DateTime.Today - _minDate).Days;
                    if (td >= 0 && td <= _totalDays)
                    {
                        int tx = td * _dayWidth + _dayWidth / 2;
                        using (SolidBrush tb = new SolidBrush(System.Drawing.Color.FromArgb(231, 76, 60)))
                        {
                            g.FillRectangle(tb, tx - 26, 2, 52, 18);
                            using (Font tf = new Font(JobSheetExportLabels.NotoSansFontName, 7.5f, FontStyle.Bold))
                                g.DrawString(LocalizationService.IsEnglish ? "Today" : "Hôm nay", tf, Brushes.White, tx - 22, 4);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A click in the top 22-pixel month band switches between Month and Day. A click in the
        /// day band goes to Week from Day and to Day from Week or Month.
        /// </summary>
        private void PictureBoxHeader_MouseClick(object? sender, MouseEventArgs e)
        {
            if (e.Y <= GanttHeaderHeight - 28) { if (_currentZoom == ZoomLevel.Month) UpdateZoom(ZoomLevel.Day); else UpdateZoom(ZoomLevel.Month); return; }
            if (_currentZoom == ZoomLevel.Day) UpdateZoom(ZoomLevel.Week); else UpdateZoom(ZoomLevel.Day);
        }

        /// <summary>
        /// Paints in layers: background, weekend shading and day lines, the highlight for the
        /// grid's current row, then separator and task rows. Hit rectangles are recorded only when
        /// painting the on-screen box. The export passes a null sender, so it leaves the list used
        /// for clicks untouched.
        /// </summary>
        private void PictureBoxChart_Paint(object? sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics; g.SmoothingMode = SmoothingMode.AntiAlias;
            if (sender == _picGanttChart) { _currentGridBars.Clear(); }
            int w = _picGanttChart.Width, h = _picGanttChart.Height; bool isDark = ThemeManager.IsDark;
            using (SolidBrush bgB = new SolidBrush(ThemeManager.Background))
            {
                g.FillRectangle(bgB, 0, 0, w, h);
                using (Pen gridPen = new Pen(ThemeManager.Border, 1f))
                using (SolidBrush textB = new SolidBrush(ThemeManager.Text))
                using (SolidBrush mutedB = new SolidBrush(ThemeManager.TextMuted))
                {
                    for (int d = 0; d < _totalDays; d++)
                    {
                        DateTime dt = _minDate.AddDays(d); int xOff = d * _dayWidth;
                        if (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday)
                        {
                            using (SolidBrush wb = new SolidBrush(isDark ? Color.FromArgb(36, 40, 48) : Color.FromArgb(245, 247, 250)))
                                g.FillRectangle(wb, xOff, 0, _dayWidth, h);
                        }
                        g.DrawLine(gridPen, xOff, 0, xOff, h);
                    }
                    // The grid's current row index is used directly as a chart row, which holds
                    // because both come from the visible list.
                    int sid = _dgTasks?.CurrentRow?.Index ?? -1;
                    if (sid >= 0 && sid < _visibleGanttData.Count)
                    {
                        int rY = sid * RowHeight;
                        using (SolidBrush rH = new SolidBrush(isDark ? Color.FromArgb(45, 55, 75) : Color.FromArgb(225, 238, 255)))
                            g.FillRectangle(rH, 0, rY, w, RowHeight);
                    }

                    for (int rIdx = 0; rIdx < _visibleGanttData.Count; rIdx++)
                    {
                        GanttDataModel rd = _visibleGanttData[rIdx]; int rY = rIdx * RowHeight;
                        if (rd.IsSeparator)
                        {
                            using (SolidBrush sbB = new SolidBrush(isDark ? Color.FromArgb(32, 38, 50) : Color.FromArgb(230, 236, 245)))
                            {
                                g.FillRectangle(sbB, 0, rY, w, RowHeight);
                                g.DrawLine(gridPen, 0, rY + RowHeight - 1, w, rY + RowHeight - 1);
                                using (Font tf = new Font(JobSheetExportLabels.NotoSansFontName, 8.5f, FontStyle.Bold))
                                using (SolidBrush pr = new SolidBrush(ThemeManager.Primary))
                                {
                                    int ord = GetPins().IndexOf(rd.Pin) + 1;
                                    string icon = rd.IsCollapsed ? IconHelper.TokenStr("CollapseMenu") : IconHelper.TokenStr("ExpandMenu");
                                    string titleStr = icon + " " + ord + ". " + rd.Pin.Name + (rd.IsCollapsed ? " (đã thu gọn, " + rd.Pin.Tasks.Count + " công việc)" : "");
                                    // Separator titles stay 12 pixels inside the visible left edge
                                    // while the chart scrolls.
                                    int scrollX = -_picGanttChart.Left;
                                    int textX = Math.Max(12, scrollX + 12);
                                    g.DrawString(titleStr, tf, pr, textX, rY + 6);
                                }
                            }
                            continue;
                        }
                        g.DrawLine(gridPen, 0, rY + RowHeight, w, rY + RowHeight);
                        // For example, a task starting 3 days into the window and lasting 4 days
                        // in Day zoom gives x = 96 and width 4 * 32 - 2 = 126. The 2-pixel gap
                        // separates bars on adjacent days, and 4 pixels is the minimum width.
                        int sx = (rd.StartDate - _minDate).Days;
                        int hW = Math.Max(1, (rd.EndDate - rd.StartDate).Days + 1);
                        int barX = sx * _dayWidth;
                        int barW = hW * _dayWidth - 2;
                        int barY = rY + 5;
                        int barH = 18;
                        if (barW < 4) barW = 4;

                        System.Drawing.Color calColor = GetGoogleCalendarColor(rd);
                        using (SolidBrush calB = new SolidBrush(calColor))
                        using (Pen calP = new Pen(System.Drawing.Color.FromArgb(180, calColor), 1f))
                        using (GraphicsPath calPath = GetRoundRect(new Rectangle(barX, barY, barW, barH), 4))
                        {
                            g.FillPath(calB, calPath);
                            g.DrawPath(calP, calPath);

                            // If progress is partially done, overlay progress portion
                            if (rd.Task!.Progress > 0 && rd.Task.Progress < 100)
                            {
                                int pW = (int)(barW * (rd.Task.Progress / 100f));
                                using (GraphicsPath progPath = GetRoundRect(new Rectangle(barX, barY, pW, barH), 4))
                                using (SolidBrush progB = new SolidBrush(System.Drawing.Color.FromArgb(60, System.Drawing.Color.White)))
                                {
                                    g.FillPath(progB, progPath);
                                }
                            }

                            string barLabel = rd.HasDates ? rd.Task.Title + " (" + rd.Task.Progress + "%)" : rd.Task.Title + " ⚠ chưa có ngày";
                            
                            // The visible span is the scrolled-off width to that plus the area
                            // width. For the export it is the whole image, so no bar counts as cut
                            // off there.
                            int screenLeft = sender == _picGanttChart ? -_picGanttChart.Left : 0;
                            int cw = sender == _picGanttChart ? (_panelChartArea?.ClientSize.Width ?? 800) : w;
                            int screenRight = screenLeft + cw;

                            // A bar entirely left of the view gets a pill label with an arrow,
                            // pinned 8 pixels inside the left edge. That pill becomes the bar's
                            // hit rectangle, and continue skips the normal label.
                            bool isCutOffLeft = (barX + barW < screenLeft);
                            bool isCutOffRight = (barX > screenRight);

                            if (isCutOffLeft)
                            {
                                using (Font labelCutF = new Font(JobSheetExportLabels.NotoSansFontName, 7.5f, FontStyle.Bold))
                                {
                                    string cutLabel = IconHelper.TokenStr("ArrowLeft") + barLabel;
                                    var szCut = g.MeasureString(cutLabel, labelCutF);
                                    int labelBoxW = (int)szCut.Width + 10;
                                    int labelX = screenLeft + 8;
                                    var labelRect = new Rectangle(labelX, barY, labelBoxW, barH);
                                    using (SolidBrush labelBg = new SolidBrush(System.Drawing.Color.FromArgb(isDark ? 220 : 240, isDark ? 25 : 245, isDark ? 32 : 248, isDark ? 45 : 252)))
                                    using (Pen labelP = new Pen(calColor, 1f))
                                    using (GraphicsPath lPath = GetRoundRect(labelRect, 3))
                                    {
                                        g.FillPath(labelBg, lPath);
                                        g.DrawPath(labelP, lPath);
                                        using (SolidBrush cutTextB = new SolidBrush(isDark ? System.Drawing.Color.FromArgb(220, 230, 242) : System.Drawing.Color.FromArgb(30, 40, 50)))
                                            g.DrawString(cutLabel, labelCutF, cutTextB, labelX + 4, barY + 1);

                                        if (sender == _picGanttChart) _currentGridBars.Add(new GridBarBounds { Bounds = labelRect, Pin = rd.Pin, Task = rd.Task, StartDate = rd.StartDate, EndDate = rd.EndDate, DurationDays = rd.DurationDays, BarColor = calColor, GridRowIndex = rIdx });
                                        continue;
                                    }
                                }
                            }

                            if (isCutOffRight)
                            {
                                using (Font labelCutF = new Font(JobSheetExportLabels.NotoSansFontName, 7.5f, FontStyle.Bold))
                                {
                                    string cutLabel = barLabel + IconHelper.TokenStr("ArrowRight");
                                    var szCut = g.MeasureString(cutLabel, labelCutF);
                                    int labelBoxW = (int)szCut.Width + 10;
                                    // A bar entirely right of the view gets its pill pinned 12
                                    // pixels inside the right edge, but never further left than 8
                                    // pixels inside the left edge.
                                    int labelX = Math.Max(screenLeft + 8, screenRight - labelBoxW - 12);
                                    var labelRect = new Rectangle(labelX, barY, labelBoxW, barH);
                                    using (SolidBrush labelBg = new SolidBrush(System.Drawing.Color.FromArgb(isDark ? 220 : 240, isDark ? 25 : 245, isDark ? 32 : 248, isDark ? 45 : 252)))
                                    using (Pen labelP = new Pen(calColor, 1f))
                                    using (GraphicsPath lPath = GetRoundRect(labelRect, 3))
                                    {
                                        g.FillPath(labelBg, lPath);
                                        g.DrawPath(labelP, lPath);
                                        using (SolidBrush cutTextB = new SolidBrush(isDark ? System.Drawing.Color.FromArgb(220, 230, 242) : System.Drawing.Color.FromArgb(30, 40, 50)))
                                            g.DrawString(cutLabel, labelCutF, cutTextB, labelX + 4, barY + 1);

                                        if (sender == _picGanttChart) _currentGridBars.Add(new GridBarBounds { Bounds = labelRect, Pin = rd.Pin, Task = rd.Task, StartDate = rd.StartDate, EndDate = rd.EndDate, DurationDays = rd.DurationDays, BarColor = calColor, GridRowIndex = rIdx });
                                        continue;
                                    }
                                }
                            }

                            // Bars wider than 80 pixels get a white label inside, clipped to the
                            // bar and slid to stay in view. For example, a bar at 100 and 400
                            // wide, with a 150-pixel label and a scroll of 250, gives min(256,
                            // 344) = 256, then max(106, 256) = 256.
                            if (barW > 80)
                            {
                                using (SolidBrush txtW = new SolidBrush(System.Drawing.Color.White))
                                using (Font lblF = new Font(JobSheetExportLabels.NotoSansFontName, 7.5f, FontStyle.Bold))
                                {
                                    var szLbl = g.MeasureString(barLabel, lblF);
                                    int textW = (int)szLbl.Width;
                                    int textX = Math.Max(barX + 6, Math.Min(screenLeft + 6, barX + barW - textW - 6));
                                    System.Drawing.Region oldClip = g.Clip; g.SetClip(new Rectangle(barX, barY, barW, barH));
                                    g.DrawString(barLabel, lblF, txtW, textX, barY + 2);
                                    g.Clip = oldClip;
                                    if (sender == _picGanttChart) 
                                        _currentGridBars.Add(new GridBarBounds { Bounds = new Rectangle(barX, barY, barW, barH), Pin = rd.Pin, Task = rd.Task, StartDate = rd.StartDate, EndDate = rd.EndDate, DurationDays = rd.DurationDays, BarColor = calColor, GridRowIndex = rIdx });
                                    continue;
                                }
                            }

                            // Narrower bars get the label to their right. If that label would
                            // start left of the view but within 150 pixels of it, it snaps to the
                            // view edge. The hit rectangle covers the bar and its label, at least
                            // 24 pixels wide, so clicking the text also opens the task.
                            using (Font lblOut = new Font(JobSheetExportLabels.NotoSansFontName, 7.5f))
                            {
                                int textX = barX + barW + 6;
                                if (textX < screenLeft + 6 && textX + 150 > screenLeft) textX = screenLeft + 6;
                                
                                var szLbl = g.MeasureString(barLabel, lblOut);
                                g.DrawString(barLabel, lblOut, textB, textX, barY + 1);
                                
                                if (sender == _picGanttChart)
                                {
                                    int labelRight = Math.Max(barX + barW, textX + (int)szLbl.Width + 6);
                                    Rectangle combined = new Rectangle(barX, barY, Math.Max(24, labelRight - barX), barH);
                                    _currentGridBars.Add(new GridBarBounds { Bounds = combined, Pin = rd.Pin, Task = rd.Task, StartDate = rd.StartDate, EndDate = rd.EndDate, DurationDays = rd.DurationDays, BarColor = calColor, GridRowIndex = rIdx });
                                }
                            }
                        }
                    }

                    // The dashed today line uses the same x as the header tag, so the two line up.
                    int td = (DateTime.Today - _minDate).Days;
                    if (td >= 0 && td <= _totalDays)
                    {
                        int tpx = td * _dayWidth + _dayWidth / 2;
                        using (Pen tPen = new Pen(System.Drawing.Color.FromArgb(231, 76, 60), 2f) { DashStyle = DashStyle.Dash }) g.DrawLine(tPen, tpx, 0, tpx, h);
                    }
                }
            }
        }

        /// <summary>
        /// Falls back to a square rectangle when the width or height is under twice the radius.
        /// With radius 4 that means under 8 pixels, which is common for thin progress overlays.
        /// </summary>
        private static System.Drawing.Drawing2D.GraphicsPath GetRoundRect(Rectangle r, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int rad2 = radius * 2;
            if (r.Width < rad2 || r.Height < rad2)
            {
                path.AddRectangle(r);
                return path;
            }
            path.AddArc(r.X, r.Y, rad2, rad2, 180, 90);
            path.AddArc(r.Right - rad2, r.Y, rad2, rad2, 270, 90);
            path.AddArc(r.Right - rad2, r.Bottom - rad2, rad2, rad2, 0, 90);
            path.AddArc(r.X, r.Bottom - rad2, rad2, rad2, 90, 90);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// The mouse position is already in the chart box's own coordinates, which are the paint
        /// coordinates, so the recorded rectangles need no scroll offset. Separator rows also get
        /// the hand cursor because clicking them toggles the pin.
        /// </summary>
        private void PictureBoxChart_MouseMove(object? sender, MouseEventArgs e)
        {
            if (_currentGridBars.FirstOrDefault(b => b.Bounds.Contains(e.Location)) != null)
            {
                _picGanttChart.Cursor = Cursors.Hand;
                return;
            }

            int ry = e.Y / RowHeight;
            if (ry >= 0 && ry < _visibleGanttData.Count && _visibleGanttData[ry].IsSeparator)
            {
                _picGanttChart.Cursor = Cursors.Hand;
                return;
            }
            _picGanttChart.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Bars are tried first, and where rectangles overlap the first recorded one wins. A bar
        /// click selects its grid row and opens the popover at the cursor. Otherwise the row under
        /// the cursor decides: a separator toggles its pin, and a task row is selected and any
        /// popover closed.
        /// </summary>
        private void PictureBoxChart_MouseClick(object? sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            var clicked = _currentGridBars.FirstOrDefault(b => b.Bounds.Contains(e.Location));
            if (clicked != null)
            {
                if (clicked.GridRowIndex >= 0 && clicked.GridRowIndex < _dgTasks.RowCount)
                {
                    _dgTasks.CurrentCell = _dgTasks.Rows[clicked.GridRowIndex].Cells[1];
                }
                var screenPos = _picGanttChart.PointToScreen(e.Location);
                ShowTaskPopover(clicked.Pin, clicked.Task, clicked.StartDate, clicked.EndDate, clicked.DurationDays, clicked.BarColor, screenPos);
            }
            else
            {
                int ry = e.Y / RowHeight;
                if (ry >= 0 && ry < _visibleGanttData.Count)
                {
                    var rd = _visibleGanttData[ry];
                    if (rd.IsSeparator)
                    {
                        ToggleCollapse(rd.Pin.Id);
                    }
                    else
                    {
                        if (ry < _dgTasks.RowCount) _dgTasks.CurrentCell = _dgTasks.Rows[ry].Cells[1];
                        _currentActivePopover?.Close(); _currentActivePopover = null;
                    }
                }
                else { _currentActivePopover?.Close(); _currentActivePopover = null; }
            }
        }

        /// <summary>
        /// Replaces any open popover. Its FormClosed handler clears the field so a stale instance
        /// is never reused. Date changes run the full CollectData, since they can move the window
        /// and bar lengths. The box opens 10 pixels right of and 50 above the point, flips to the
        /// left when it would pass the screen's right edge, and is then clamped into the working
        /// area.
        /// </summary>
        private void ShowTaskPopover(Pin pin, TaskItem task, DateTime start, DateTime end, int days, Color barColor, Point screenPos)
        {
            _currentActivePopover?.Close();
            _currentActivePopover = new TaskCalendarPopover(pin, task, _sheet, start, end, days, barColor, _svc);
            _currentActivePopover.FormClosed += (s, e) => { _currentActivePopover = null; };
            
            _currentActivePopover.NavigateToPlanRequested += (p, t) => Pin_NavigateToPlanRequested(p, t);
            _currentActivePopover.EditTaskRequested += (p, t) => Pin_EditTaskRequested(p, t);
            _currentActivePopover.DeleteTaskRequested += (p, t) => Pin_DeleteTaskRequested(p, t);
            _currentActivePopover.DatesChanged += (p, t) => { CollectData(); RefreshGanttGrid(); RefreshChart(); };
            int popX = screenPos.X + 10;
            int popY = screenPos.Y - 50;
            Rectangle screen = Screen.FromControl(this).WorkingArea;
            if (popX + _currentActivePopover.Width > screen.Right)
                popX = screenPos.X - _currentActivePopover.Width - 10;
            if (popX < screen.Left)
                popX = screen.Left + 10;
            if (popY + _currentActivePopover.Height > screen.Bottom)
                popY = screen.Bottom - _currentActivePopover.Height - 10;
            if (popY < screen.Top)
                popY = screen.Top + 10;

            _currentActivePopover.Location = new System.Drawing.Point(popX, popY);
            _currentActivePopover.Show(this);
        }

        /// <summary>
        /// Starts from a fixed default, replaced by the pin's hex colour when that parses. Invalid
        /// strings are ignored. Then fixed status colours override it, in this order: undated, then
        /// finished (progress 100 or more), then overdue (end date before today and under 100).
        /// Undated rows end today, so they could never match overdue anyway.
        /// </summary>
        private static Color GetGoogleCalendarColor(GanttDataModel row)
        {
            Color color = Color.FromArgb(52, 152, 219);
            if (!string.IsNullOrEmpty(row.Pin.HexColor))
            {
                try
                {
                    color = ColorTranslator.FromHtml(row.Pin.HexColor);
                }
                catch { }
            }
            if (!row.HasDates)
                color = Color.FromArgb(230, 126, 34);
            else if (row.Task != null && row.Task.Progress >= 100)
                color = Color.FromArgb(46, 204, 113);
            else if (row.Task != null && row.EndDate < DateTime.Today && row.Task.Progress < 100)
                color = Color.FromArgb(231, 76, 60);
            return color;
        }

        /// <summary>
        /// Draws the header, then moves the origin down by the header height and draws the rows,
        /// reusing both paint handlers. For 20 visible rows the height is 50 + 560 + 30 = 640.
        /// Collapsed pins are exported collapsed. The caller owns and disposes the bitmap.
        /// </summary>
        private Bitmap RenderGanttToBitmap()
        {
            int w = Math.Max(1200, _totalDays * _dayWidth + 40);
            int gh = GanttHeaderHeight + (_visibleGanttData.Count * RowHeight) + 30;
            Bitmap bmp = new Bitmap(w, gh);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                PaintEventArgs epH = new PaintEventArgs(g, new Rectangle(0, 0, w, GanttHeaderHeight));
                PictureBoxHeader_Paint(null, epH);
                g.TranslateTransform(0, GanttHeaderHeight);
                PaintEventArgs epC = new PaintEventArgs(g, new Rectangle(0, 0, w, gh - GanttHeaderHeight));
                PictureBoxChart_Paint(null, epC);
                g.ResetTransform();
                return bmp;
            }
        }

        private void ExportPng()
        {
            using (Bitmap bmp = RenderGanttToBitmap())
            {
                // The bitmap is disposed as soon as the clipboard call returns.
                Clipboard.SetImage(bmp); ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Copied to clipboard!" : "Đã sao chép vào bộ nhớ tạm!", "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void ExportPngFile()
        {
            // The suggested name joins "Gantt_", the sheet name as given, and a yyyyMMdd date
            // stamp.
            SaveFileDialog s = new SaveFileDialog { Title = LocalizationService.IsEnglish ? "Export PNG" : "Xuất PNG", Filter = JobSheetExportLabels.FileFilterPng, FileName = "Gantt_" + _sheet.Name + "_" + DateTime.Now.ToString("yyyyMMdd") + ".png" };
            using (s)
            {
                if (s.ShowDialog(this) == DialogResult.OK)
                {
                    using (Bitmap b = RenderGanttToBitmap())
                    {
                        b.Save(s.FileName); ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Exported successfully!" : "Xuất thành công!", "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Static and internal so other forms can build matching toolbar buttons. The action is
        /// wrapped in a Click handler that ignores the event arguments.
        /// </summary>
        internal static ToolStripButton CreateToolbarButton(string text, Action clickAction, ToolStripItemAlignment align = ToolStripItemAlignment.Left)
        {
            var btn = new ToolStripButton(text)
            {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                Font = new Font(JobSheetExportLabels.NotoSansFontName, 9f),
                ForeColor = ThemeManager.Text,
                Alignment = align
            };
            btn.Click += (s, e) => clickAction();
            return btn;
        }

        /// <summary>
        /// Only a bottom border line is drawn; the label fills the rest of the band.
        /// </summary>
        private void PanelCollapsedBand_Paint(object? sender, PaintEventArgs e)
        {
            using (Pen p = new Pen(ThemeManager.Border, 1f))
                e.Graphics.DrawLine(p, 0, _panelCollapsedBand.Height - 1, _panelCollapsedBand.Width, _panelCollapsedBand.Height - 1);
        }

        private void PanelStickyBand_Paint(object? sender, PaintEventArgs e)
        {
            using (Pen p = new Pen(ThemeManager.Border, 1f))
                e.Graphics.DrawLine(p, 0, _panelStickyBand.Height - 1, _panelStickyBand.Width, _panelStickyBand.Height - 1);
        }

        /// <summary>
        /// Copies the grid scroll bar's value into the grid's offset. Errors from the grid are
        /// swallowed.
        /// </summary>
        private void DsbHorizontal_Scroll(object? sender, ScrollEventArgs e)
        {
            if (_dgTasks != null)
            {
                try
                {
                    _dgTasks.HorizontalScrollingOffset = _dsbHorizontal.Value;
                }
                catch { }
            }
        }

        /// <summary>
        /// Either vertical bar goes through SetVScroll, so dragging one moves the other bar, the
        /// grid and the chart.
        /// </summary>
        private void DsbVertical_Scroll(object? sender, ScrollEventArgs e)
        {
            SetVScroll(_dsbVertical.Value);
        }

        private void DsbChartV_Scroll(object? sender, ScrollEventArgs e)
        {
            SetVScroll(_dsbChartVertical.Value);
        }

        /// <summary>
        /// The chart's horizontal bar also moves the header, through SetHScroll.
        /// </summary>
        private void DsbChartH_Scroll(object? sender, ScrollEventArgs e)
        {
            SetHScroll(_dsbChartHorizontal.Value);
        }

        /// <summary>
        /// A single click toggles only on separator rows. On task rows it just selects.
        /// </summary>
        private void DgTasks_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < _visibleGanttData.Count && _visibleGanttData[e.RowIndex].IsSeparator)
            {
                ToggleCollapse(_visibleGanttData[e.RowIndex].Pin.Id);
            }
        }

        /// <summary>
        /// A double click on a task row opens the popover at the top-right corner of the clicked
        /// cell. The column index is floored at 0 because it can be -1 for clicks outside the data
        /// cells.
        /// </summary>
        private void DgTasks_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < _visibleGanttData.Count)
            {
                var dm = _visibleGanttData[e.RowIndex];
                if (!dm.IsSeparator && dm.Task != null)
                {
                    var rect = _dgTasks.GetCellDisplayRectangle(Math.Max(0, e.ColumnIndex), e.RowIndex, true);
                    var screenPos = _dgTasks.PointToScreen(new Point(rect.Right, rect.Top));
                    ShowTaskPopover(dm.Pin, dm.Task, dm.StartDate, dm.EndDate, dm.DurationDays, GetGoogleCalendarColor(dm), screenPos);
                }
            }
        }

        /// <summary>
        /// The popover and this form close before the event is raised, so a subscriber runs with
        /// the Gantt view already gone.
        /// </summary>
        private void Pin_NavigateToPlanRequested(Pin pin, TaskItem task)
        {
            _currentActivePopover?.Close();
            _currentActivePopover = null;
            Close();
            TaskNavigateRequested?.Invoke(pin, task);
        }

        /// <summary>
        /// Only the title changes and rows hold the task objects themselves, so a visible-list
        /// refresh is enough without CollectData. Blank or cancelled input leaves the task
        /// unchanged and records no snapshot.
        /// </summary>
        private void Pin_EditTaskRequested(Pin pin, TaskItem task)
        {
            string txt = ThemedInputBox.Show(LocalizationService.IsEnglish ? "Edit Task" : "Sửa tên công việc", task.Title, LocalizationService.IsEnglish ? "Task Name:" : "Tên công việc:", this);
            if (!string.IsNullOrWhiteSpace(txt))
            {
                task.Title = txt.Trim();
                _svc.RecordSnapshot();
                UpdateVisibleGanttData();
                RefreshGanttGrid();
                RefreshChart();
            }
        }

        /// <summary>
        /// Removing a task changes the rows and possibly the date window, so the full CollectData
        /// runs after the snapshot.
        /// </summary>
        private void Pin_DeleteTaskRequested(Pin pin, TaskItem task)
        {
            if (ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Delete task \"" + task.Title + "\"?" : "Xóa công việc \"" + task.Title + "\"?", "Zalroren", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                pin.Tasks.Remove(task);
                _svc.RecordSnapshot();
                CollectData();
                RefreshGanttGrid();
                RefreshChart();
            }
        }

        /// <summary>
        /// One clickable area from the last on-screen paint, in chart box coordinates. It carries
        /// the derived dates and bar colour so the popover matches what was drawn. GridRowIndex is
        /// the row's position in the visible list.
        /// </summary>
        private class GridBarBounds
        {
            public Rectangle Bounds { get; set; }
            public Pin Pin { get; set; } = null!;
            public TaskItem Task { get; set; } = null!;
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public int DurationDays { get; set; }
            public System.Drawing.Color BarColor { get; set; }
            public int GridRowIndex { get; set; }
        }

        /// <summary>
        /// One displayed row. Separator rows have a null Task and placeholder dates of today, and
        /// IsCollapsed matters only for them. For task rows the dates are the derived ones from
        /// CollectData, not the task's raw values.
        /// </summary>
        private class GanttDataModel
        {
            public bool IsSeparator { get; set; }
            public Pin Pin { get; set; } = null!;
            public TaskItem? Task { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public int DurationDays { get; set; }
            public bool HasDates { get; set; }
            public bool IsCollapsed { get; set; }
        }
    }
}
