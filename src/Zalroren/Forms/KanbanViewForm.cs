/*
 * Shows a project's tasks as a Kanban board whose columns follow a chosen grouping. Data flows
 * from LoadAllCards into _allCards, through the toolbar filters into _filteredCards, and then to
 * UpdateMetrics and GenerateBoardPanels, which rebuilds every column. Single-card edits from
 * drags, progress changes or defect toggles instead update the task, record a snapshot and move
 * only that card through RefreshCard. The board scrolls sideways by shifting its panel under a
 * separate bar, which an application-wide wheel filter also drives. One calendar popover at a time
 * is tracked and closed on rebuilds, scrolls and navigation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms
{
    /// <summary>
    /// Acts as its own message filter, so wheel input anywhere in the application passes through
    /// PreFilterMessage first. The filter is registered in the constructor and removed when the
    /// form closes.
    /// </summary>
    public class KanbanViewForm : Form, IMessageFilter
    {
        /// <summary>
        /// The project whose sheets, pins and tasks feed the cards. Cards hold references to its
        /// task objects, so card edits write straight into the project.
        /// </summary>
        private readonly ZalrorenProject _project;
        /// <summary>
        /// Used to mark the project dirty, record snapshots, read the active sheet and pass to the
        /// popover and print dialog.
        /// </summary>
        private readonly ProjectService _svc;
        /// <summary>
        /// Current grouping; its value is cast directly from the group-by combo's selected index.
        /// </summary>
        private KanbanGroupBy _currentGroupBy = KanbanGroupBy.Status;
        /// <summary>
        /// Null means all sheets. Otherwise only this sheet's cards pass the filters, and the sheet
        /// grouping shows just its column.
        /// </summary>
        private FloorPlanSheet? _selectedSheet = null;
        /// <summary>
        /// Stored already trimmed; blank means no text filter.
        /// </summary>
        private string _searchText = "";
        private bool _onlyDefects = false;
        private bool _onlyOverdue = false;
        
        /// <summary>
        /// Every card built from the project. Only LoadAllCards rebuilds it: at startup, on F5 and
        /// after popover edits.
        /// </summary>
        private readonly List<KanbanCardData> _allCards = new List<KanbanCardData>();
        /// <summary>
        /// The subset of _allCards that passed ApplyFilterRules. Metrics and column contents come
        /// from it, and RefreshCard keeps it in step when a single card moves.
        /// </summary>
        private readonly List<KanbanCardData> _filteredCards = new List<KanbanCardData>();

        // UI Controles
        private KanbanColumnPanel? _activeBoardfor;
        /// <summary>
        /// The single open calendar popover, or null. Its own FormClosed handler also sets this
        /// field back to null, so a closed popover is not reused.
        /// </summary>
        private TaskCalendarPopover? _activePopover;
        private ToolStrip _toolbar = null!;
        private ThemedDarkComboBox _cbGroupBy = null!;
        private ToolStripControlHost _hostGroupBy = null!;
        private ThemedDarkComboBox _cbSheet = null!;
        private ToolStripControlHost _hostSheet = null!;
        private ToolStripTextBox _txtSearch = null!;
        private ToolStripButton _btnDefectsOnly = null!;
        private ToolStripButton _btnOverdueOnly = null!;
        private ToolStripSplitButton _btnExport = null!;
        private ToolStripButton _btnCopy = null!;
        private ToolStripButton _btnSave = null!;
        private ToolStripLabel _lblMetrics = null!;
        private KanbanScrollPanel _scrollPanel = null!;
        private KanbanBoardPanel _board = null!;
        private DarkScrollBar _hBar = null!;

        // Event
        public event Action<Pin, TaskItem>? TaskNavigateRequested;
        /// <summary>
        /// Raised just before the print dialog opens, with the grouping and the sheet the board is
        /// showing (null for all sheets).
        /// </summary>
        public event Action<KanbanGroupBy, FloorPlanSheet?>? ExportReportRequested;

        // User32 API para localizar el control bajo el cursor (ruedita)
        [DllImport("user32.dll")]
        private static extern IntPtr WindowFromPoint(Point p);
        
        /// <summary>
        /// Win32 message ids for the vertical and horizontal mouse wheel. The high word of wParam
        /// carries the signed wheel delta, which is 120 per notch.
        /// </summary>
        private const int WM_MOUSEWHEEL = 0x020A;
        private const int WM_MOUSEHWHEEL = 0x020E;

        /// <summary>
        /// Builds the window and hooks theme, resize, deactivate and drag events. It then runs
        /// CreateToolbar, LoadAllCards and ApplyFilters in that order, because filtering writes to
        /// the metrics label and board that CreateToolbar creates.
        /// </summary>
        public KanbanViewForm(ZalrorenProject project, ProjectService svc)
        {
            _project = project;
            _svc = svc;

            bool isEng = LocalizationService.IsEnglish;
            this.Text = isEng ? "Kanban - Progress Board: " + _project.Name : "Kanban - Bảng tiến độ: " + _project.Name;
            // Prefers an APP.ico beside the executable, then the executable's associated icon,
            // then the system default. Any failure is ignored and the form keeps its default icon.
            try
            {
                // Icono del directorio del EXE, o el asociado al ejecutable
                string iconPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "APP.ico");
                if (System.IO.File.Exists(iconPath))
                    this.Icon = new System.Drawing.Icon(iconPath);
                else
                    this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath) ?? System.Drawing.SystemIcons.Application;
            }
            catch { }
            // Starts at 1360 by 840 and cannot be shrunk below 960 by 600.
            this.Size = new Size(1360, 840);
            this.MinimumSize = new Size(960, 600);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.MaximizeBox = true;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;

            // Aplicar colores del tema al inicializar
            this.BackColor = ThemeManager.Background;
            this.ForeColor = ThemeManager.Text;
            this.Font = new Font("Segoe UI", 9.5f);
            
            // Aplicar tema de barra de título (Dark/Light mode nativo)
            this.HandleCreated += (s, e) => ThemeManager.ApplyTitleBarTheme(this.Handle, ThemeManager.IsDark);

            // Revalidar colores en cada apertura del formulario para sincronizar con cambios de tema
            this.Shown += (s, e) => ThemeManager.ApplyTitleBarTheme(this.Handle, ThemeManager.IsDark);

            // A resize changes the visible width, so the scroll range is recalculated.
            // SyncHBarRange returns early if the controls do not exist yet.
            this.Resize += (s, e) => SyncHBarRange();
            // When the form loses focus, the hovered-column highlight is dropped so that no column
            // stays marked active.
            this.Deactivate += (s, e) => SyncActiveBoardFor(null);

            // These are static events shared by all cards, so the FormClosed handler must detach
            // them. Otherwise a closed board would keep receiving drag notifications and stay
            // referenced.
            KanbanCardControl.DragStarted += OnCardDragStarted;
            KanbanCardControl.DragEnded += ResetAllDragStates;

            // Instalar el filtro de mensajes global
            Application.AddMessageFilter(this);

            // Undoes every global registration made above and closes any open popover, which is a
            // separate window.
            this.FormClosed += (s, e) => {
                KanbanCardControl.DragStarted -= OnCardDragStarted;
                KanbanCardControl.DragEnded -= ResetAllDragStates;
                Application.RemoveMessageFilter(this);
                if (_activePopover != null)
                {
                    _activePopover.Close();
                    _activePopover = null;
                }
            };

            CreateToolbar();
            LoadAllCards();
            ApplyFilters();
        }

        /// <summary>
        /// Creates the toolbar items, the scroll panel holding the board and the horizontal bar,
        /// then adds them to the form. Each combo's change handler is attached only after its
        /// initial selection is set, so no filtering runs before the board exists.
        /// </summary>
        private void CreateToolbar()
        {
            bool isEng = LocalizationService.IsEnglish;
            _toolbar = new ToolStrip
            {
                Dock = DockStyle.Top,
                GripStyle = ToolStripGripStyle.Hidden,
                BackColor = ThemeManager.Surface,
                ForeColor = ThemeManager.Text,
                Padding = new Padding(8, 6, 8, 6),
                Font = new Font("Segoe UI", 9f),
                Renderer = new DarkToolStripRenderer()
            };

            // 1. Agrupar por
            var lblGroup = new ToolStripLabel(isEng ? "Group by:" : "Nhóm theo:")
            {
                Font = new Font("Segoe UI", 9f, FontStyle.Bold),
                ForeColor = ThemeManager.Text
            };
            // Owner-drawn so the dropdown list follows theme colors. Its four items must stay in
            // the same order as the KanbanGroupBy values, because the selected index is cast
            // straight to the enum.
            _cbGroupBy = new ThemedDarkComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = 175,
                Font = new Font("Segoe UI", 9f),
                DrawMode = DrawMode.OwnerDrawFixed,
                ItemHeight = 22,
                BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White,
                ForeColor = ThemeManager.Text
            };
            _cbGroupBy.Items.AddRange(new object[] {
                isEng ? "Status (To Do - In Progress - Done)" : "Trạng thái (Chưa bắt đầu - Đang thực hiện - Hoàn thành)",
                isEng ? "Work Type (Plumbing, Electrical...)" : "Loại công việc (Cấp thoát nước, Điện...)",
                isEng ? "Responsible (Supervisor, Electrician...)" : "Người phụ trách (Giám sát, Thợ điện...)",
                isEng ? "Group by Plan (Sheet)" : "Nhóm theo bản vẽ"
            });
            // Fills the item background with the primary color when selected and the theme's input
            // color otherwise, then draws the text inset 4 by 3 pixels. Negative indices, sent
            // when nothing is selected, are skipped.
            _cbGroupBy.DrawItem += (s, i) =>
            {
                if (i.Index < 0) return;
                bool isSelected = (i.State & DrawItemState.Selected) == DrawItemState.Selected;
                using (SolidBrush bg = new SolidBrush(isSelected ? ThemeManager.Primary : (ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White)))
                {
                    i.Graphics.FillRectangle(bg, i.Bounds);
                    string text = _cbGroupBy.Items[i.Index]?.ToString() ?? "";
                    using (SolidBrush textBrush = new SolidBrush(isSelected ? Color.White : ThemeManager.Text))
                    using (Font f = new Font("Segoe UI", 9f))
                    {
                        i.Graphics.DrawString(text, f, textBrush, i.Bounds.X + 4, i.Bounds.Y + 3);
                    }
                }
            };
            // Set before the handler below is attached, so this initial selection does not trigger
            // ApplyFilters while the metrics label and board are still unbuilt.
            _cbGroupBy.SelectedIndex = 0;
            _cbGroupBy.SelectedIndexChanged += (s, i) =>
            {
                // The item index maps to the enum by position, so reordering the items above
                // changes which grouping each entry selects.
                _currentGroupBy = (KanbanGroupBy)_cbGroupBy.SelectedIndex;
                ApplyFilters();
            };
            // The host gets a fixed width equal to the combo's, so the tool strip does not size it
            // on its own.
            _hostGroupBy = new ToolStripControlHost(_cbGroupBy)
            {
                AutoSize = false,
                Width = 175,
                Margin = new Padding(2, 1, 6, 1)
            };

            // 2. Plano / Sheet
            var lblSheet = new ToolStripLabel(isEng ? "Plan:" : "Bản vẽ:")
            {
                ForeColor = ThemeManager.Text
            };
            _cbSheet = new ThemedDarkComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = 170,
                Font = new Font("Segoe UI", 9f),
                DrawMode = DrawMode.OwnerDrawFixed,
                ItemHeight = 22,
                BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White,
                ForeColor = ThemeManager.Text
            };
            // Painted exactly like the group-by list.
            _cbSheet.DrawItem += (s, i) =>
            {
                if (i.Index < 0) return;
                bool isSelected = (i.State & DrawItemState.Selected) == DrawItemState.Selected;
                using (SolidBrush bg = new SolidBrush(isSelected ? ThemeManager.Primary : (ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White)))
                {
                    i.Graphics.FillRectangle(bg, i.Bounds);
                    string text = _cbSheet.Items[i.Index]?.ToString() ?? "";
                    using (SolidBrush textBrush = new SolidBrush(isSelected ? Color.White : ThemeManager.Text))
                    using (Font f = new Font("Segoe UI", 9f))
                    {
                        i.Graphics.DrawString(text, f, textBrush, i.Bounds.X + 4, i.Bounds.Y + 3);
                    }
                }
            };
            // Fills the list and sets the initial selection before the change handler below is
            // attached, so no filtering happens during construction.
            RefreshSheetsList();
            _cbSheet.SelectedIndexChanged += (s, i) =>
            {
                // Index 0 is the all-sheets entry, and -1 (no selection) is treated the same way.
                if (_cbSheet.SelectedIndex <= 0)
                {
                    _selectedSheet = null;
                }
                else
                {
                    // El primer ítem es "Todos los planos", por lo que los Sheets están desplazados en -1
                    int actualIdx = _cbSheet.SelectedIndex - 1;
                    // Example: combo index 3 maps to Sheets[2]. If the index falls outside the
                    // sheet list, the previous selection is kept and the filters are reapplied
                    // anyway.
                    if (actualIdx >= 0 && actualIdx < _project.Sheets.Count)
                        _selectedSheet = _project.Sheets[actualIdx];
                }
                ApplyFilters();
            };
            _hostSheet = new ToolStripControlHost(_cbSheet)
            {
                AutoSize = false,
                Width = 170,
                Margin = new Padding(2, 1, 6, 1)
            };

            // 3. Búsqueda
            var lblSearch = new ToolStripLabel(isEng ? "Search:" : "Tìm:")
            {
                ForeColor = ThemeManager.TextMuted
            };
            _txtSearch = new ToolStripTextBox
            {
                AutoSize = false,
                Width = 160,
                Font = new Font("Segoe UI", 9f)
            };
            _txtSearch.TextBox.BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White;
            _txtSearch.TextBox.ForeColor = ThemeManager.Text;
            _txtSearch.TextBox.BorderStyle = BorderStyle.FixedSingle;
            _txtSearch.TextBox.MinimumSize = new Size(160, 0);   // Mono lays a tool strip's text box out at its text's width, not at its Width
            _txtSearch.ToolTipText = isEng ? "Filter by task name, worker, or location..." : "Lọc theo tên công việc, người phụ trách hoặc khu vực...";
            // Every keystroke re-runs the full filter and board rebuild with the trimmed text.
            _txtSearch.TextChanged += (s, i) =>
            {
                _searchText = _txtSearch.Text.Trim();
                ApplyFilters();
            };

            // 4. Filtros rápidos
            _btnDefectsOnly = new ToolStripButton(isEng ? "Rejects Only" : "Chỉ việc lỗi")
            {
                CheckOnClick = true,
                ToolTipText = isEng ? "Show rejected (defective) cards only" : "Chỉ hiện các thẻ công việc bị lỗi (không đạt)"
            };
            // CheckOnClick flips the checked state before Click is raised, so the new state
            // becomes the filter flag.
            _btnDefectsOnly.Click += (s, i) =>
            {
                _onlyDefects = _btnDefectsOnly.Checked;
                ApplyFilters();
            };

            // Same pattern as the rejects toggle, feeding the overdue filter.
            _btnOverdueOnly = new ToolStripButton(isEng ? " Overdue Only" : " Chỉ việc quá hạn")
            {
                CheckOnClick = true,
                ToolTipText = isEng ? "Show overdue tasks only" : "Chỉ hiện các công việc quá hạn"
            };
            _btnOverdueOnly.Click += (s, i) =>
            {
                _onlyOverdue = _btnOverdueOnly.Checked;
                ApplyFilters();
            };

            // 5. Botones de acción (Copiar, Guardar, Exportar)
            _btnExport = new ToolStripSplitButton(isEng ? "Export Full Report" : "Xuất báo cáo đầy đủ")
            {
                Font = new Font("Segoe UI", 9f, FontStyle.Bold),
                ForeColor = Color.FromArgb(41, 128, 185)
            };
            // The main part of the split button and the first menu entry open the export with the
            // same argument.
            _btnExport.ButtonClick += (s, i) => OpenIntegratedExport(false);
            _btnExport.DropDownItems.AddRange(new ToolStripItem[]
            {
                new ToolStripMenuItem(isEng ? "Export with Calendar Schedules" : "Xuất kèm lịch và tiến độ", null, (s, i) => OpenIntegratedExport(false)),
                new ToolStripMenuItem(isEng ? "Export Pure Kanban Board Image (PNG)" : "Xuất riêng ảnh bảng Kanban (PNG)", null, (s, i) => OpenIntegratedExport(true))
            });

            _btnCopy = new ToolStripButton(isEng ? "Copy Image" : "Sao chép ảnh")
            {
                ToolTipText = isEng ? "Copy Kanban image to clipboard" : "Sao chép ảnh bảng Kanban vào bộ nhớ tạm"
            };
            // Both image buttons render the board afresh through GenerateKanbanImage each time
            // they are pressed.
            _btnCopy.Click += (s, i) => CopyImageToClipboard();

            _btnSave = new ToolStripButton(isEng ? " Save Image" : " Lưu ảnh")
            {
                ToolTipText = isEng ? "Save Kanban image as PNG file" : "Lưu ảnh bảng Kanban thành tệp PNG"
            };
            _btnSave.Click += (s, i) => SaveImageToFile();

            // 6. Resumen de métricas visual (Alineado a la derecha)
            _lblMetrics = new ToolStripLabel
            {
                Alignment = ToolStripItemAlignment.Right,
                Font = new Font("Segoe UI", 9f, FontStyle.Regular),
                ForeColor = ThemeManager.TextMuted
            };

            // The order here is the left-to-right order on the toolbar. The metrics label ends up
            // at the far right because of its right alignment.
            _toolbar.Items.AddRange(new ToolStripItem[]
            {
                lblGroup, _hostGroupBy, new ToolStripSeparator(),
                lblSheet, _hostSheet, new ToolStripSeparator(),
                lblSearch, _txtSearch,
                _btnDefectsOnly, _btnOverdueOnly, new ToolStripSeparator(),
                _btnExport, _btnCopy, _btnSave,
                _lblMetrics
            });

            // AutoScroll is off. The panel never scrolls the board itself; the board moves only
            // when the horizontal bar changes its Left.
            _scrollPanel = new KanbanScrollPanel
            {
                Dock = DockStyle.Fill,
                BackColor = ThemeManager.CanvasBg,
                AutoScroll = false,
                Padding = new Padding(12)
            };

            // Auto-sizes around all columns in a single unwrapped row, so its width can exceed the
            // panel. That overflow decides whether the horizontal bar shows.
            _board = new KanbanBoardPanel
            {
                Location = new Point(12, 12),
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                WrapContents = false,
                FlowDirection = FlowDirection.LeftToRight,
                BackColor = ThemeManager.CanvasBg,
                Margin = new Padding(0),
                Padding = new Padding(0)
            };

            // Stays hidden until SyncHBarRange finds the columns wider than the visible area.
            _hBar = new DarkScrollBar
            {
                IsVertical = false,
                Height = 9,
                Dock = DockStyle.Bottom,
                BackColor = ThemeManager.CanvasBg,
                Visible = false
            };

            // Both events map the bar value to the board's offset. The 12 matches the scroll
            // panel's padding, so value 0 puts the board at its resting position.
            _hBar.Scroll += (s, e) => _board.Left = -_hBar.Value + 12;
            _hBar.ValueChanged += (s, e) => _board.Left = -_hBar.Value + 12;

            // The fill panel is added before the bottom bar and the top toolbar. WinForms docks
            // later-added controls first, so the bar and toolbar take their edges and the panel
            // fills what is left.
            _scrollPanel.Controls.Add(_board);
            this.Controls.Add(_scrollPanel);
            this.Controls.Add(_hBar);
            this.Controls.Add(_toolbar);
        }

        /// <summary>
        /// Rebuilds the sheet combo with the all-sheets entry first and one entry per sheet after
        /// it. It then selects the service's active sheet if that sheet belongs to this project,
        /// and the all-sheets entry otherwise.
        /// </summary>
        private void RefreshSheetsList()
        {
            bool isEng = LocalizationService.IsEnglish;
            _cbSheet.Items.Clear();
            _cbSheet.Items.Add(isEng ? "All Plans / All Sheets" : "Tất cả bản vẽ");
            foreach (var sheet in _project.Sheets)
            {
                _cbSheet.Items.Add(sheet.Name);
            }

            // Respectar la selección activa en el formulario principal al abrir Kanban
            if (_svc.ActiveSheet != null && _project.Sheets.Contains(_svc.ActiveSheet))
            {
                // Example: the active sheet at project index 2 becomes combo index 3.
                // _selectedSheet is also set directly, because on the first call the change
                // handler is not attached yet.
                int idx = _project.Sheets.IndexOf(_svc.ActiveSheet);
                _cbSheet.SelectedIndex = idx + 1; // +1 por el offset del primer item
                _selectedSheet = _svc.ActiveSheet;
            }
            else
            {
                _cbSheet.SelectedIndex = 0;
                _selectedSheet = null;
            }
        }

        /// <summary>
        /// Turns every task of every unlinked pin, sheet by sheet, into a card with a sequence
        /// label, an accent color and an overdue flag. Existing cards are discarded, so all card
        /// objects are new after each reload.
        /// </summary>
        private void LoadAllCards()
        {
            _allCards.Clear();
            // Today is read once, so every card in one load is judged against the same date.
            DateTime today = DateTime.Today;

            foreach (var sheet in _project.Sheets)
            {
                // The pin counter restarts at 1 on each sheet and counts only unlinked pins. The
                // task counter restarts for each pin, so the third task of a sheet's second pin is
                // labeled 2.3.
                int i = 1;
                foreach (var pin in sheet.Pins.Where(p => !p.IsLinked))
                {
                    int j = 1;
                    // This default accent is used when a pin has no color or its color string
                    // cannot be parsed. Parse failures are swallowed, so one bad color does not
                    // stop loading.
                    Color pinColor = Color.FromArgb(41, 128, 185); // Azul Fresh por defecto
                    if (!string.IsNullOrEmpty(pin.HexColor))
                    {
                        try { pinColor = ColorTranslator.FromHtml(pin.HexColor); } catch { }
                    }

                    foreach (var task in pin.Tasks)
                    {
                        bool overdue = false;
                        // A task is overdue only if it is unfinished and its end date falls before
                        // today. Tasks without an end date, or ending today, are never overdue.
                        // Example: progress 80 with yesterday's end date is overdue; at progress
                        // 100 it is not.
                        if (task.Progress < 100 && task.EndDate.HasValue)
                        {
                            if (task.EndDate.Value.Date < today)
                                overdue = true;
                        }

                        // The card keeps references to its task, pin and sheet, and every later
                        // edit goes through these references.
                        _allCards.Add(new KanbanCardData
                        {
                            Task = task,
                            Pin = pin,
                            Sheet = sheet,
                            SequenceText = $"{i}.{j}",
                            AccentColor = pinColor,
                            IsOverdue = overdue
                        });
                        j++;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Tests one card against each active filter in turn and returns false at the first one it
        /// fails. It reads only the form's filter fields, so RefreshCard can also use it to decide
        /// whether an edited card should still show.
        /// </summary>
        private bool ApplyFilterRules(KanbanCardData card)
        {
            // 1. Filtro por Plano
            if (_selectedSheet != null && card.Sheet != _selectedSheet)
                return false;

            // 2. Filtro rápido Solo Defectos
            if (_onlyDefects && !card.Task.IsDefect)
                return false;

            // 3. Filtro rápido Solo Atrasadas
            if (_onlyOverdue && !card.IsOverdue)
                return false;

            // 4. Filtro de Búsqueda de Texto
            if (!string.IsNullOrWhiteSpace(_searchText))
            {
                // Matching is a case-insensitive substring search: both sides are lowercased with
                // invariant rules, and null fields simply do not match.
                string search = _searchText.ToLowerInvariant();
                bool matchTitle = card.Task.Title != null && card.Task.Title.ToLowerInvariant().Contains(search);
                bool matchAssignee = card.Task.Assignee != null && card.Task.Assignee.ToLowerInvariant().Contains(search);
                bool matchPinName = card.Pin.Name != null && card.Pin.Name.ToLowerInvariant().Contains(search);
                bool matchWorkType = card.Task.WorkType != null && card.Task.WorkType.ToLowerInvariant().Contains(search);
                bool matchMaterial = card.Task.Material != null && card.Task.Material.ToLowerInvariant().Contains(search);
                bool matchNotes = card.Task.Notes != null && card.Task.Notes.ToLowerInvariant().Contains(search);

                // The card passes if any of the six fields contains the text. For example, 'elec'
                // matches a card whose work type or assignee contains 'Electric'.
                if (!matchTitle && !matchAssignee && !matchPinName && !matchWorkType && !matchMaterial && !matchNotes)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Recomputes the visible card set from _allCards and rebuilds the metrics and every
        /// column. This is the full refresh path used by filter changes, reloads and the fallback
        /// in RefreshCard.
        /// </summary>
        private void ApplyFilters()
        {
            // The popover is closed first because the columns it was opened from are about to be
            // replaced.
            _activePopover?.Close();
            _activePopover = null;

            _filteredCards.Clear();
            foreach (var card in _allCards)
            {
                if (ApplyFilterRules(card))
                    _filteredCards.Add(card);
            }

            UpdateMetrics();
            GenerateBoardPanels();
        }

        /// <summary>
        /// Writes the summary label from _filteredCards. The three progress counts use progress
        /// alone, so a defective task is also counted as to do, in progress or done here, unlike
        /// the status columns, which keep defects apart.
        /// </summary>
        private void UpdateMetrics()
        {
            bool isEng = LocalizationService.IsEnglish;
            int total = _filteredCards.Count;
            int completed = _filteredCards.Count(c => c.Task.Progress >= 100);
            int inProgress = _filteredCards.Count(c => c.Task.Progress > 0 && c.Task.Progress < 100);
            int todo = _filteredCards.Count(c => c.Task.Progress <= 0);
            int defects = _filteredCards.Count(c => c.Task.IsDefect);
            int overdue = _filteredCards.Count(c => c.IsOverdue);

            // Uses Math.Round's default midpoint-to-even rounding. 1 of 8 done gives 12.5, shown
            // as 12; 3 of 8 gives 37.5, shown as 38. With no cards the result is 0 instead of a
            // division by zero.
            int realPercent = total > 0 ? (int)Math.Round((completed * 100.0) / total) : 0;

            if (isEng)
                _lblMetrics.Text = $"Total: {total} Cards ({completed} Completed: {realPercent}%) | In Progress: {inProgress} | To Do: {todo} | Defects: {defects} | Overdue: {overdue}";
            else
                _lblMetrics.Text = $"Tổng: {total} thẻ ({completed} hoàn thành: {realPercent}%) | Đang thực hiện: {inProgress} | Chưa bắt đầu: {todo} | Lỗi: {defects} | Quá hạn: {overdue}";
        }

        /// <summary>
        /// Replaces all columns for the current grouping while layout is suspended, so the board
        /// lays out once after every new column is added. It then recalculates the scroll range for
        /// the new total width.
        /// </summary>
        private void GenerateBoardPanels()
        {
            _board.SuspendLayout();
            // The old columns are copied out before Clear and disposed afterwards, because
            // removing controls from a collection does not dispose them.
            var oldPanels = _board.Controls.Cast<Control>().ToList();
            _board.Controls.Clear();
            // Cleared because it would otherwise still point at a column that is about to be
            // disposed.
            _activeBoardfor = null;
            foreach (var oldPanel in oldPanels)
                oldPanel.Dispose();

            // There is no default branch, so a grouping value outside these four leaves the board
            // empty.
            switch (_currentGroupBy)
            {
                case KanbanGroupBy.Status:
                    GroupByStatus();
                    break;
                case KanbanGroupBy.WorkType:
                    GroupByWorkType();
                    break;
                case KanbanGroupBy.Assignee:
                    GroupByAssignee();
                    break;
                case KanbanGroupBy.Sheet:
                    GroupBySheet();
                    break;
            }

            _board.ResumeLayout(true);
            SyncHBarRange();
        }

        /// <summary>
        /// Shows the horizontal bar only when the columns are wider than the panel, with a range
        /// equal to the overflow. Example: four 320-pixel columns with 14-pixel margins total 1336.
        /// A 1000-wide panel leaves 976 after 12 pixels of padding on each side, so the range is 0
        /// to 360. Value 360 puts Left at -348, which ends the columns at 988, the panel's inner
        /// right edge.
        /// </summary>
        private void SyncHBarRange()
        {
            // Protects against Resize events that arrive before CreateToolbar has built these
            // controls.
            if (_scrollPanel == null || _board == null || _hBar == null) return;
            int boardRight = 0;
            foreach (Control c in _board.Controls)
                boardRight += c.Width + c.Margin.Right;

            int avail = _scrollPanel.ClientSize.Width - 24;
            if (boardRight > avail && avail > 0)
            {
                _hBar.Visible = true;
                _hBar.SetScrollInfo(0, boardRight - avail, avail, _hBar.Value);
                _board.Left = -_hBar.Value + 12;
            }
            else
            {
                // When everything fits, the bar is reset to 0 and the board returns to its padded
                // origin, so it is not left shifted.
                _hBar.Visible = false;
                _hBar.Value = 0;
                _board.Left = 12;
            }
        }

        /// <summary>
        /// Splits cards into four columns. Defects go only to the defect column, whatever their
        /// progress. The others are sorted by progress at or below 0, between 0 and 100, or at or
        /// above 100. The column keys must match the strings that GetColumnKeyForCard and
        /// ChangeCardColumn test.
        /// </summary>
        private void GroupByStatus()
        {
            bool isEng = LocalizationService.IsEnglish;
            var todoList = _filteredCards.Where(c => c.Task.Progress <= 0 && !c.Task.IsDefect).ToList();
            var inProgressList = _filteredCards.Where(c => c.Task.Progress > 0 && c.Task.Progress < 100 && !c.Task.IsDefect).ToList();
            var doneList = _filteredCards.Where(c => c.Task.Progress >= 100 && !c.Task.IsDefect).ToList();
            var defectList = _filteredCards.Where(c => c.Task.IsDefect).ToList();

            // All four columns are created even when empty, so any status can serve as a drop
            // target.
            var todoColumn = CreateColumnPanel($"__status_todo__", isEng ? "[ TO DO ]" : "[ CHƯA BẮT ĐẦU ]", Color.FromArgb(108, 122, 137), todoList);
            var progColumn = CreateColumnPanel($"__status_inprog__", isEng ? "[ IN PROGRESS ]" : "[ ĐANG THỰC HIỆN ]", Color.FromArgb(41, 128, 185), inProgressList);
            var doneColumn = CreateColumnPanel($"__status_done__", isEng ? "[ COMPLETED ]" : "[ HOÀN THÀNH ]", Color.FromArgb(39, 174, 96), doneList);
            var defectColumn = CreateColumnPanel($"__status_defect__", isEng ? "[ REJECTS / DEFECTS ]" : "[ LỖI / KHÔNG ĐẠT ]", Color.FromArgb(192, 57, 43), defectList);

            _board.Controls.Add(todoColumn);
            _board.Controls.Add(progColumn);
            _board.Controls.Add(doneColumn);
            _board.Controls.Add(defectColumn);
        }

        /// <summary>
        /// Makes one column per distinct trimmed work type, keyed and titled by that text. Tasks
        /// without a work type go under a general key whose spelling depends on the current
        /// language. That column is ordered last and the rest by their text.
        /// </summary>
        private void GroupByWorkType()
        {
            bool isEng = LocalizationService.IsEnglish;
            var groups = _filteredCards
                .GroupBy(c => !string.IsNullOrWhiteSpace(c.Task.WorkType) ? c.Task.WorkType.Trim() : (isEng ? "__worktype_general__" : "__tipo_general__"))
                .OrderBy(g => (g.Key == "__tipo_general__" || g.Key == "__worktype_general__") ? 1 : 0)
                .ThenBy(g => g.Key);

            // Column accents cycle through these six colors by position, so the seventh column
            // reuses the first color.
            Color[] fallbackColors = new Color[] {
                Color.FromArgb(41, 128, 185), Color.FromArgb(230, 126, 34), Color.FromArgb(142, 68, 173),
                Color.FromArgb(22, 160, 133), Color.FromArgb(211, 84, 0), Color.FromArgb(44, 62, 80)
            };

            int colorIndex = 0;
            foreach (var group in groups)
            {
                // Only non-empty groups get a column, so a work type with no visible cards has no
                // column to drop onto.
                var column = CreateColumnPanel(group.Key, group.Key, fallbackColors[colorIndex % fallbackColors.Length], group.ToList());
                _board.Controls.Add(column);
                colorIndex++;
            }
        }

        /// <summary>
        /// Follows the same scheme as the work-type grouping, using the trimmed assignee. Tasks
        /// without an assignee go under an unassigned key that is sorted last.
        /// </summary>
        private void GroupByAssignee()
        {
            bool isEng = LocalizationService.IsEnglish;
            var groups = _filteredCards
                .GroupBy(c => !string.IsNullOrWhiteSpace(c.Task.Assignee) ? c.Task.Assignee.Trim() : (isEng ? "__assignee_unassigned__" : "__responsable_sin_asignar__"))
                .OrderBy(g => (g.Key == "__responsable_sin_asignar__" || g.Key == "__assignee_unassigned__") ? 1 : 0)
                .ThenBy(g => g.Key);

            // Six accents, again cycled by column position.
            Color[] fallbackColors = new Color[] {
                Color.FromArgb(52, 73, 94), Color.FromArgb(41, 128, 185), Color.FromArgb(39, 174, 96),
                Color.FromArgb(243, 156, 18), Color.FromArgb(155, 89, 182), Color.FromArgb(231, 76, 60)
            };

            int colorIndex = 0;
            foreach (var group in groups)
            {
                var column = CreateColumnPanel(group.Key, group.Key, fallbackColors[colorIndex % fallbackColors.Length], group.ToList());
                _board.Controls.Add(column);
                colorIndex++;
            }
        }

        /// <summary>
        /// Makes one column per sheet, or for the selected sheet only, including sheets with no
        /// visible cards. Columns are keyed by sheet Id, titled with the sheet name, and colored
        /// from four cycling accents.
        /// </summary>
        private void GroupBySheet()
        {
            List<FloorPlanSheet> sheetsToDisplay;
            // With a sheet selected, the filters have already dropped other sheets' cards, so only
            // that sheet gets a column.
            if (_selectedSheet == null)
                sheetsToDisplay = _project.Sheets;
            else
                sheetsToDisplay = new List<FloorPlanSheet> { _selectedSheet };

            Color[] fallbackColors = new Color[] {
                Color.FromArgb(41, 128, 185), Color.FromArgb(39, 174, 96), Color.FromArgb(142, 68, 173), Color.FromArgb(230, 126, 34)
            };

            int colorIndex = 0;
            foreach (var s in sheetsToDisplay)
            {
                var cardsInSheet = _filteredCards.Where(c => c.Sheet == s).ToList();
                var column = CreateColumnPanel(s.Id.ToString(), s.Name, fallbackColors[colorIndex % fallbackColors.Length], cardsInSheet);
                _board.Controls.Add(column);
                colorIndex++;
            }
        }

        /// <summary>
        /// Builds one column 320 pixels wide, with a height of the scroll panel's client height
        /// minus 32 but never below 500, and wires its card events back to this form.
        /// ChangeCardColumn is handed over as the drop callback.
        /// </summary>
        private KanbanColumnPanel CreateColumnPanel(string key, string name, Color accent, List<KanbanCardData> cards)
        {
            var panel = new KanbanColumnPanel(key, name, accent, cards, ChangeCardColumn)
            {
                Width = 320,
                Height = Math.Max(500, _scrollPanel.ClientSize.Height - 32),
                Margin = new Padding(0, 0, 14, 0)
            };
            // A click opens the popover at the cursor's screen position. A double-click and the
            // navigate action both jump to the task on its plan.
            panel.CardClicked += (c) => ShowCalendarPopup(c, Cursor.Position);
            panel.CardDoubleClicked += (c) => NavigateToTask(c);
            panel.CardNavigateClicked += (c) => NavigateToTask(c);
            panel.CardProgressChanged += (c, prog) => UpdateCardProgress(c, prog);
            panel.CardDefectToggled += (c) => ToggleCardDefect(c);
            return panel;
        }

        // ============================================================
        // LÓGICA DE INTERACCIÓN DRAG & DROP REGENERABLE
        // ============================================================
        private void ChangeCardColumn(KanbanCardData card, string newColumnKey, int newPosition = -1)
        {
            // Handles a card dropped on another column. It writes the field that column stands for
            // into the task, recomputes the overdue flag, marks the project dirty, records a
            // snapshot and moves the card. A drop onto the card's own column does nothing.
            string currentKey = GetColumnKeyForCard(card);
            if (currentKey == newColumnKey) return;

            // 1. Aplicar cambios en el modelo de datos
            switch (_currentGroupBy)
            {
                case KanbanGroupBy.Status:
                    // To do resets progress to 0 and clears the defect flag.
                    if (newColumnKey == "__status_todo__")
                    {
                        card.Task.Progress = 0;
                        card.Task.IsDefect = false;
                    }
                    else if (newColumnKey == "__status_inprog__")
                    {
                        // A partial value such as 30 is kept. A task at 0 or 100 is set to 50, so
                        // it lands in this column rather than mapping back to to do or done.
                        if (card.Task.Progress <= 0 || card.Task.Progress >= 100)
                            card.Task.Progress = 50;
                        card.Task.IsDefect = false;
                    }
                    else if (newColumnKey == "__status_done__")
                    {
                        card.Task.Progress = 100;
                        card.Task.IsDefect = false;
                    }
                    else if (newColumnKey == "__status_defect__")
                    {
                        // Progress is left as it was. Because GetColumnKeyForCard checks the
                        // defect flag first, the card stays in the defect column at any progress.
                        card.Task.IsDefect = true;
                    }
                    // The status text is rebuilt in every status case from the progress followed
                    // by the localized percent word, for example 50 and that word.
                    card.Task.Status = $"{card.Task.Progress}{Translations.PctWord}";
                    break;

                case KanbanGroupBy.WorkType:
                    // The general column clears the work type to an empty string. Any other key is
                    // the trimmed work type itself and is stored as it is.
                    string assignedWorkType = (newColumnKey == ("__tipo_general__") || newColumnKey == ("__worktype_general__")) ? "" : newColumnKey;
                    card.Task.WorkType = assignedWorkType;
                    break;

                case KanbanGroupBy.Assignee:
                    // Same rule for assignees: the unassigned keys clear the field, and any other
                    // key becomes the assignee.
                    string assignedAssignee = (newColumnKey == ("__responsable_sin_asignar__") || newColumnKey == ("__assignee_unassigned__")) ? "" : newColumnKey;
                    card.Task.Assignee = assignedAssignee;
                    break;

                case KanbanGroupBy.Sheet:
                    // Returns before any model change, dirty mark, snapshot or card move.
                    return; 
            }

            DateTime today = DateTime.Today;
            // Overdue depends on progress, which a status drop may have just changed.
            card.IsOverdue = (card.Task.Progress < 100 && card.Task.EndDate.HasValue && card.Task.EndDate.Value.Date < today);

            _svc.MarkDirty();
            _svc.RecordSnapshot();
            // currentKey was read before the edit, which tells RefreshCard which column to take
            // the card out of.
            RefreshCard(card, currentKey, newColumnKey, newPosition);
        }

        /// <summary>
        /// Moves one card between existing columns without rebuilding the board. It re-runs the
        /// filters on the edited card, so the card disappears if it no longer qualifies, for
        /// example when only rejects are shown and it is dragged out of the defect column. If
        /// either column is missing from the board, it falls back to a full ApplyFilters.
        /// </summary>
        private void RefreshCard(KanbanCardData card, string oldColumnKey, string newColumnKey, int newPosition = -1)
        {
            // Columns are found by key, which must equal what GetColumnKeyForCard returns under
            // the same grouping.
            var oldPanel = _board.Controls.OfType<KanbanColumnPanel>().FirstOrDefault(p => p.ColumnKey == oldColumnKey);
            var newPanel = _board.Controls.OfType<KanbanColumnPanel>().FirstOrDefault(p => p.ColumnKey == newColumnKey);

            if (oldPanel != null && newPanel != null)
            {
                oldPanel.RemoveCard(card);

                if (ApplyFilterRules(card))
                {
                    newPanel.AddCard(card, newPosition);
                    // Checked first so that the filtered list holds each card only once.
                    if (!_filteredCards.Contains(card))
                        _filteredCards.Add(card);
                }
                else
                {
                    _filteredCards.Remove(card);
                }

                UpdateMetrics();
            }
            else
            {
                // Fallback de seguridad si por algún motivo el dropzone es inválido
                ApplyFilters();
            }
        }

        /// <summary>
        /// Returns the key of the column a card belongs to under the current grouping, mirroring
        /// the GroupBy methods. For status, the defect check runs first, then progress of 100 or
        /// more, then progress above 0. So a defect at 100 percent maps to the defect column, and
        /// negative progress maps to to do.
        /// </summary>
        private string GetColumnKeyForCard(KanbanCardData card)
        {
            switch (_currentGroupBy)
            {
                case KanbanGroupBy.Status:
                    if (card.Task.IsDefect) return "__status_defect__";
                    if (card.Task.Progress >= 100) return "__status_done__";
                    if (card.Task.Progress > 0) return "__status_inprog__";
                    return "__status_todo__";

                case KanbanGroupBy.WorkType:
                    if (!string.IsNullOrWhiteSpace(card.Task.WorkType)) return card.Task.WorkType.Trim();
                    // The fallback key depends on the current language, like the key used when the
                    // columns were built.
                    return LocalizationService.IsEnglish ? "__worktype_general__" : "__tipo_general__";

                case KanbanGroupBy.Assignee:
                    if (!string.IsNullOrWhiteSpace(card.Task.Assignee)) return card.Task.Assignee.Trim();
                    return LocalizationService.IsEnglish ? "__assignee_unassigned__" : "__responsable_sin_asignar__";

                case KanbanGroupBy.Sheet:
                    // Sheet columns are keyed by the string form of the sheet Id, as in
                    // GroupBySheet.
                    return card.Sheet.Id.ToString();

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Applies a progress value from a card, clamped to 0 through 100, so 120 becomes 100 and
        /// -5 becomes 0. It refreshes the status text and overdue flag and records the change. It
        /// then redraws the card in place, or moves it if its column key changed.
        /// </summary>
        private void UpdateCardProgress(KanbanCardData card, int targetPercent)
        {
            string oldKey = GetColumnKeyForCard(card);
            
            card.Task.Progress = Math.Clamp(targetPercent, 0, 100);
            card.Task.Status = $"{card.Task.Progress}{Translations.PctWord}";

            DateTime today = DateTime.Today;
            card.IsOverdue = (card.Task.Progress < 100 && card.Task.EndDate.HasValue && card.Task.EndDate.Value.Date < today);

            string newKey = GetColumnKeyForCard(card);
            _svc.MarkDirty();
            _svc.RecordSnapshot();

            // Example under status grouping: going from 40 to 70 stays in progress and is redrawn
            // in place, while going from 40 to 100 moves the card to completed. Under work-type
            // grouping, a progress change never changes the column.
            if (oldKey == newKey)
            {
                var panel = _board.Controls.OfType<KanbanColumnPanel>().FirstOrDefault(p => p.ColumnKey == oldKey);
                panel?.RefreshCard(card);
                UpdateMetrics();
            }
            else
            {
                RefreshCard(card, oldKey, newKey);
            }
        }

        /// <summary>
        /// Flips the defect flag and then takes the same in-place-or-move path as a progress
        /// change. Under status grouping this moves the card into the defect column, or out of it
        /// to the column its progress points to.
        /// </summary>
        private void ToggleCardDefect(KanbanCardData card)
        {
            string oldKey = GetColumnKeyForCard(card);

            card.Task.IsDefect = !card.Task.IsDefect;
            DateTime today = DateTime.Today;
            // Overdue is recomputed from progress and today's date; the defect flag itself plays
            // no part in it.
            card.IsOverdue = (card.Task.Progress < 100 && card.Task.EndDate.HasValue && card.Task.EndDate.Value.Date < today);

            string newKey = GetColumnKeyForCard(card);
            _svc.MarkDirty();
            _svc.RecordSnapshot();

            if (oldKey == newKey)
            {
                var panel = _board.Controls.OfType<KanbanColumnPanel>().FirstOrDefault(p => p.ColumnKey == oldKey);
                panel?.RefreshCard(card);
                UpdateMetrics();
            }
            else
            {
                RefreshCard(card, oldKey, newKey);
            }
        }

        /// <summary>
        /// Closes the popover, raises TaskNavigateRequested with the card's pin and task, and then
        /// closes this board.
        /// </summary>
        private void NavigateToTask(KanbanCardData card)
        {
            _activePopover?.Close();
            _activePopover = null;
            TaskNavigateRequested?.Invoke(card.Pin, card.Task);
            this.Close();
        }

        // ============================================================
        // MINI-CALENDARIO FLOTANTE (TaskCalendarPopover) de Detalles
        // ============================================================
        private void ShowCalendarPopup(KanbanCardData card, Point screenPos)
        {
            // The old popover's FormClosed handler clears the field, and a new popover replaces it
            // below.
            _activePopover?.Close();

            DateTime today = DateTime.Today;
            DateTime start;
            DateTime end;
            int duration;

            // Derives a consistent start, end and day count from whichever dates the task has.
            // With neither date set, the popover opens on a one-day span for today.
            if (card.Task.StartDate.HasValue || card.Task.EndDate.HasValue)
            {
                // With only an end date, start is DurationDays minus 1 days earlier, using 1 when
                // the duration is unset. An end on the 10th with 3 days gives a start on the 8th.
                start = card.Task.StartDate ?? 
                        (card.Task.EndDate.HasValue ? card.Task.EndDate.Value.AddDays(-(card.Task.DurationDays.GetValueOrDefault(1) - 1)) : today);
                
                duration = card.Task.DurationDays.GetValueOrDefault(1);
                if (duration <= 0) duration = 1;

                // With only a start date, end is start plus duration minus 1, so a start on the
                // 5th with 4 days ends on the 8th.
                end = card.Task.EndDate ?? start.AddDays(duration - 1);
                // An end before the start is raised to the start, so the span is always at least
                // one day.
                if (end < start) end = start;

                // Duration is recomputed from the final dates, so when both dates are set the
                // stored DurationDays is not used. The 1st to the 3rd gives 3.
                duration = (end - start).Days + 1; // Reajuste de consistencia de días
            }
            else
            {
                start = today;
                end = today;
                duration = 1;
            }

            _activePopover = new TaskCalendarPopover(card.Pin, card.Task, card.Sheet, start, end, duration, card.AccentColor, _svc);
            _activePopover.FormClosed += (s, e) => _activePopover = null;

            // This path closes the board before raising the event, whereas NavigateToTask raises
            // the event first and closes afterwards.
            _activePopover.NavigateToPlanRequested += (p, t) =>
            {
                _activePopover?.Close();
                _activePopover = null;
                this.Close(); // Cierra el tablero Kanban para regresar inmediatamente al plano seleccionado
                TaskNavigateRequested?.Invoke(p, t);
            };

            // A blank result leaves the title unchanged. Otherwise the trimmed name is stored, a
            // snapshot is recorded, and every card is reloaded and refiltered, which also closes
            // this popover through ApplyFilters.
            _activePopover.EditTaskRequested += (p, t) =>
            {
                string nv = ThemedInputBox.Show(LocalizationService.IsEnglish ? "Rename Task" : "Đổi tên công việc", t.Title, LocalizationService.IsEnglish ? "New clean task name:" : "Tên công việc mới:", this);
                if (!string.IsNullOrWhiteSpace(nv))
                {
                    t.Title = nv.Trim();
                    _svc.RecordSnapshot();
                    LoadAllCards();
                    ApplyFilters();
                }
            };

            // Date edits can change overdue flags and column contents, so the cards are rebuilt
            // from the project.
            _activePopover.DatesChanged += (p, t) => { LoadAllCards(); ApplyFilters(); };

            // Deletion requires a Yes in the confirmation. The task is removed from its pin's
            // list, so it yields no card after the reload.
            _activePopover.DeleteTaskRequested += (p, t) =>
            {
                if (ThemedMessageBox.Show(LocalizationService.IsEnglish ? $"Delete task '{t.Title}' permanently?" : $"Xóa vĩnh viễn công việc '{t.Title}'?", "Zalroren", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    p.Tasks.Remove(t);
                    _svc.RecordSnapshot();
                    LoadAllCards();
                    ApplyFilters();
                }
            };

            // Places the popover 10 pixels right of and 50 above the cursor. If it would pass the
            // screen's right edge, it flips to the cursor's left. It is then pulled inside the
            // working area with a 10-pixel margin on any side it overflows.
            int px = screenPos.X + 10;
            int py = screenPos.Y - 50;
            Rectangle wa = Screen.FromControl(this).WorkingArea;
            if (px + _activePopover.Width > wa.Right) px = screenPos.X - _activePopover.Width - 10;
            if (px < wa.Left) px = wa.Left + 10;
            if (py + _activePopover.Height > wa.Bottom) py = wa.Bottom - _activePopover.Height - 10;
            if (py < wa.Top) py = wa.Top + 10;

            _activePopover.Location = new Point(px, py);
            // Shown with the board as its owner, so it stays above the board.
            _activePopover.Show(this);
        }

        // ============================================================
        // EXPORTAR REPORTE E IMAGEN PNG
        // ============================================================
        private void OpenIntegratedExport(bool kanbanOnlyPNG)
        {
            // Presets the project's saved export options to match the board, creating them on the
            // project if absent. The same project is then handed to the print dialog. The event is
            // raised before the modal dialog opens.
            var currentOptions = _project.SavedExportOptions ?? (_project.SavedExportOptions = new ExportReportOptions());
            currentOptions.ExportFormat = "PDF";
            currentOptions.IncludeGeneralReport = true;
            currentOptions.IncludeTasks = true;
            currentOptions.KanbanFormat = true; // Formatear como tablero de Kanban
            
            // Work-type and assignee groupings map to the matching report grouping. Status and
            // sheet groupings turn on work-type grouping and leave the assignee setting as it was.
            if (_currentGroupBy == KanbanGroupBy.WorkType)
            {
                currentOptions.GroupByWorkType = true;
                currentOptions.GroupByAssignee = false;
            }
            else if (_currentGroupBy == KanbanGroupBy.Assignee)
            {
                currentOptions.GroupByAssignee = true;
                currentOptions.GroupByWorkType = false;
            }
            else
            {
                currentOptions.GroupByWorkType = true;
            }

            // With a sheet chosen, the report's sheet list is set to that one sheet. With all
            // sheets, the saved list is left as it was.
            if (_selectedSheet != null)
            {
                currentOptions.SelectedSheetIds = new List<Guid> { _selectedSheet.Id };
            }

            ExportReportRequested?.Invoke(_currentGroupBy, _selectedSheet);

            // The dialog is disposed when this method returns.
            using var dlg = new PrintReportDialog(_project, _svc, "PDF");
            dlg.ShowDialog(this);
        }

        /// <summary>
        /// Renders the current board into a new bitmap. A 54-pixel header shows the project name,
        /// scope and metrics text, and each column is then captured with DrawToBitmap and placed
        /// side by side from y 64. The caller owns the bitmap and must dispose it.
        /// </summary>
        private Bitmap GenerateKanbanImage()
        {
            // 1. Calcular tamaño lógico del lienzo virtual
            int canvasWidth = 0;
            int maxHeight = 0;
            foreach (Control c in _board.Controls)
            {
                canvasWidth += c.Width + c.Margin.Right;
                maxHeight = Math.Max(maxHeight, c.Height);
            }

            // The canvas is at least 1200 by 700. Example: four columns totaling 1336 give a width
            // of 1360, and 740-pixel columns give a height of 810, leaving room for the header
            // above them.
            canvasWidth = Math.Max(1200, canvasWidth + 24);
            maxHeight = Math.Max(700, maxHeight + 70);

            Bitmap bmp = new Bitmap(canvasWidth, maxHeight);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(ThemeManager.CanvasBg);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                // Barra de Título del reporte PNG
                using (SolidBrush hb = new SolidBrush(ThemeManager.Surface))
                    g.FillRectangle(hb, 0, 0, canvasWidth, 54);
                using (Pen p = new Pen(ThemeManager.Border, 1f))
                    g.DrawLine(p, 0, 54, canvasWidth, 54);

                using (Font fTitle = new Font("Segoe UI", 12f, FontStyle.Bold))
                using (Font fSub = new Font("Segoe UI", 9f))
                using (SolidBrush textPrimary = new SolidBrush(ThemeManager.Text))
                using (SolidBrush textMuted = new SolidBrush(ThemeManager.TextMuted))
                {
                    string scope = _selectedSheet != null ? _selectedSheet.Name : "Tất cả bản vẽ";
                    string mainTitle = $"[ KANBAN - PROGRESS BOARD / BẢNG TIẾN ĐỘ ]  |  {_project.Name.ToUpper()}";
                    // The metrics come from the toolbar label's current text, so the image states
                    // the same figures as the filtered board.
                    string subTitle = $"Scope / Phạm vi: {scope}  |  Metrics / Số liệu: {_lblMetrics.Text}  |  Xuất lúc: {DateTime.Now:dd/MM/yyyy HH:mm}";
                    g.DrawString(mainTitle, fTitle, textPrimary, 16, 8);
                    g.DrawString(subTitle, fSub, textMuted, 16, 30);
                }

                // Dibujar columnas una por una
                int curX = 14;
                int curY = 64;
                foreach (Control ctrl in _board.Controls)
                {
                    if (ctrl is KanbanColumnPanel panel)
                    {
                        using (var colBmp = new Bitmap(panel.Width, panel.Height))
                        {
                            // Each column is drawn to its own bitmap and then copied at a position
                            // counted from the left edge, so the board's horizontal scroll offset
                            // plays no part in the layout.
                            panel.DrawToBitmap(colBmp, new Rectangle(0, 0, panel.Width, panel.Height));
                            g.DrawImage(colBmp, curX, curY);
                            curX += panel.Width + panel.Margin.Right;
                        }
                    }
                }
            }

            return bmp;
        }

        /// <summary>
        /// Renders the board, puts it on the clipboard and confirms. Any exception from rendering
        /// or clipboard access is shown in an error box instead of propagating.
        /// </summary>
        private void CopyImageToClipboard()
        {
            try
            {
                using (Bitmap bmp = GenerateKanbanImage())
                {
                    Clipboard.SetImage(bmp);
                    ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Kanban image copied to clipboard!\nYou can paste it directly into any email or folder." : "Đã sao chép ảnh bảng Kanban vào bộ nhớ tạm!\nCó thể dán trực tiếp vào e-mail hoặc thư mục của dự án.", "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show("Lỗi khi sao chép ảnh: " + ex.Message, "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Asks for a file name first and renders only after OK, so cancelling skips the rendering.
        /// Exceptions from rendering or saving are shown in an error box.
        /// </summary>
        private void SaveImageToFile()
        {
            try
            {
                // The default file name combines the project name, the sheet name or an all-sheets
                // placeholder, and a yyyyMMdd_HHmm timestamp.
                string scope = _selectedSheet != null ? _selectedSheet.Name : "tat_ca_ban_ve";
                using (var dlg = new SaveFileDialog
                {
                    Title = LocalizationService.IsEnglish ? "Save Kanban Image" : "Lưu ảnh bảng Kanban",
                    Filter = "Ảnh PNG (*.png)|*.png",
                    FileName = $"Kanban_{_project.Name}_{scope}_{DateTime.Now:yyyyMMdd_HHmm}.png"
                })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        using (Bitmap bmp = GenerateKanbanImage())
                        {
                            bmp.Save(dlg.FileName);
                            ThemedMessageBox.Show(LocalizationService.IsEnglish ? "Kanban Image saved successfully!" : "Đã lưu ảnh bảng Kanban!", "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show("Lỗi khi lưu ảnh: " + ex.Message, "Zalroren", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ============================================================
        // ATAJOS GLOBALES DEL FORMULARIO
        // ============================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes an open popover first, and closes the board only when no popover is
            // open. Returning true marks each handled key as consumed.
            if (keyData == Keys.Escape)
            {
                if (_activePopover != null && !_activePopover.IsDisposed)
                {
                    _activePopover.Close();
                    _activePopover = null;
                    return true;
                }
                Close();
                return true;
            }

            // F5 rebuilds the cards from the project model, picking up any changes in it, and
            // reapplies the filters.
            if (keyData == Keys.F5)
            {
                LoadAllCards();
                ApplyFilters();
                return true;
            }

            // Ctrl+F moves to the search box with its text selected, so typing replaces it.
            if (keyData == (Keys.Control | Keys.F))
            {
                _txtSearch.Focus();
                _txtSearch.SelectAll();
                return true;
            }

            // Ctrl+P opens the same export as the main export button.
            if (keyData == (Keys.Control | Keys.P))
            {
                OpenIntegratedExport(false);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ============================================================
        // TAREAS DE FOCO, HOVER MOUSE y HORIZONTAL MOUSE WHEEL
        // ============================================================
        public bool PreFilterMessage(ref Message m)
        {
            // As an application-wide filter, this sees messages for every window, and it does
            // nothing while the board has no handle or is hidden. Returning true swallows a
            // message; returning false lets it reach its normal target.
            if (!IsHandleCreated || !Visible) return false;

            // Cualquier movimiento de la ruedita cierra el mini-calendario flotante
            if (m.Msg == WM_MOUSEHWHEEL || m.Msg == WM_MOUSEWHEEL)
            {
                // Any wheel movement closes the popover, whether or not the wheel is handled
                // further below.
                if (_activePopover != null)
                {
                    _activePopover.Close();
                    _activePopover = null;
                }
            }

            if (m.Msg == WM_MOUSEHWHEEL)
            {
                Point screenPos = Cursor.Position;
                // Wheel input outside this form's client area is left alone, because the filter
                // also receives input meant for other windows.
                if (!RectangleToScreen(ClientRectangle).Contains(screenPos)) return false;

                // The signed delta is the high word of wParam. A wParam of 0x00780000 gives +120,
                // and one of 0xFF880000 gives -120.
                short delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);
                KanbanColumnPanel? hoverP = GetPanelUnderCursor(screenPos);
                SyncActiveBoardFor(hoverP);

                if (hoverP != null)
                {
                    // Over a column, only a delta of 120 or more in size scrolls, so smaller tilt
                    // steps there are swallowed without moving. Elsewhere any delta scrolls 60
                    // pixels, and a positive delta reveals columns further right.
                    if (Math.Abs(delta) >= 120)
                        ScrollBoardHorizontal(delta > 0 ? 1 : -1, 60);
                    return true;
                }
                else
                {
                    ScrollBoardHorizontal(delta > 0 ? 1 : -1, 60);
                    return true;
                }
            }

            if (m.Msg == WM_MOUSEWHEEL)
            {
                Point screenPos = Cursor.Position;
                if (!RectangleToScreen(ClientRectangle).Contains(screenPos)) return false;

                short delta = (short)((m.WParam.ToInt64() >> 16) & 0xFFFF);

                // 1. Ctrl + Mouse Wheel -> Horizontal Scroll del tablero
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    // Ctrl with the vertical wheel scrolls sideways. Rolling forward (positive
                    // delta) moves toward the first columns, and rolling back moves toward the
                    // last ones.
                    ScrollBoardHorizontal(delta > 0 ? -1 : 1, 60); 
                    return true;
                }

                // 2. Mouse Wheel -> Scroll Vertical de la columna hovered
                KanbanColumnPanel? hoverP = GetPanelUnderCursor(screenPos);
                SyncActiveBoardFor(hoverP);

                if (hoverP != null)
                {
                    // Without Ctrl, the hovered column gets ScrollVertical with a step of 45 and
                    // direction -1 for a positive delta.
                    hoverP.ScrollVertical(delta > 0 ? -1 : 1, 45);
                    return true;
                }

                // Vertical wheel input inside the form but over no column is also swallowed, so no
                // other control here scrolls from it.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the bar value by direction times step, keeps it within the bar's range and shifts
        /// the board to match. It does nothing while the bar is hidden, which is when the columns
        /// already fit. Example: value 340 plus 60 with a maximum of 360 stops at 360.
        /// </summary>
        public void ScrollBoardHorizontal(int direction, int customStep = 60)
        {
            if (_hBar == null || !_hBar.Visible) return;
            int step = customStep;
            int targetVal = _hBar.Value + (step * direction);
            _hBar.Value = Math.Clamp(targetVal, _hBar.Minimum, _hBar.Maximum);
            _board.Left = -_hBar.Value + 12;
        }

        /// <summary>
        /// Keeps at most one column marked active, clearing the old one before marking the new one.
        /// Passing null clears the mark. Repeating the same panel returns at once, so wheel events
        /// do not re-toggle it.
        /// </summary>
        private void SyncActiveBoardFor(KanbanColumnPanel? panel)
        {
            if (_activeBoardfor == panel) return;
            _activeBoardfor?.SetActive(false);
            _activeBoardfor = panel;
            _activeBoardfor?.SetActive(true);
        }

        /// <summary>
        /// Finds the column under a screen point, first from the native window at that point and
        /// then by testing the screen rectangles of visible columns. Returns null when the point is
        /// over no column.
        /// </summary>
        private KanbanColumnPanel? GetPanelUnderCursor(Point screenPos)
        {
            IntPtr hWnd; try { hWnd = WindowFromPoint(screenPos); } catch (TypeLoadException) { hWnd = IntPtr.Zero; } // no user32 on Mono: the rectangle search below finds the column
            if (hWnd != IntPtr.Zero)
            {
                // The window that was hit may be a card or another child inside a column, so the
                // walk climbs parents until it meets a column or reaches this form.
                Control? c = Control.FromChildHandle(hWnd) ?? Control.FromHandle(hWnd);
                while (c != null)
                {
                    if (c is KanbanColumnPanel panel) return panel;
                    if (c == this) break;
                    c = c.Parent;
                }
            }

            // Fallback estricto por bounding rectangles visibles on the board
            if (_board != null)
            {
                // Reached when no window handle was found or the parent walk ended without finding
                // a column.
                foreach (Control ctrl in _board.Controls)
                {
                    if (ctrl is KanbanColumnPanel panel && panel.Visible)
                    {
                        Rectangle screenRect = panel.RectangleToScreen(panel.ClientRectangle);
                        if (screenRect.Contains(screenPos)) return panel;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Handler for the static drag-ended event. It clears drag-over highlighting on every
        /// column, since any of them may have shown it during the drag.
        /// </summary>
        private void ResetAllDragStates()
        {
            if (_board != null)
            {
                foreach (Control c in _board.Controls)
                {
                    if (c is KanbanColumnPanel panel)
                        panel.ResetDragOver();
                }
            }
        }

        /// <summary>
        /// Handler for the static drag-started event. It closes the popover as soon as any card
        /// drag begins, so it does not stay open over a board whose cards are moving.
        /// </summary>
        private void OnCardDragStarted()
        {
            _activePopover?.Close();
            _activePopover = null;
        }
    }
}
