/*
 * A WinForms pane that shows photo records as a wrapping flow of cards under a header bar. The bar
 * holds a count, a replace-selected toggle, an export button and a split add button. _items is the
 * ordered source of truth. Mutations renumber OrderIndex from list position, raise PhotosReordered
 * and rebuild every card through RefreshCards. Images arrive from the clipboard, a file dialog, a
 * screen capture or dropped files, are saved through host handlers or into the project data
 * folder, and pass through AddImageItem. Cards support selection, inline rename, context actions,
 * and drag reordering within a pane or moves between panes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls
{
    public class PhotoManagementPane : UserControl
    {
        /// <summary>
        /// Supplies path resolution, the data folder and dirty marking; it is set once in the
        /// constructor.
        /// </summary>
        private readonly ProjectService _svc;
        /// <summary>
        /// The list index is the display order; OrderIndex on each item is rewritten from it
        /// whenever the order changes.
        /// </summary>
        private readonly List<PhotoItemModel> _items = new();
        /// <summary>
        /// Set together with _selectedCard by SelectItem. RefreshCards re-points _selectedCard at
        /// the new card whose item has the same Id, because the old cards are disposed on each
        /// rebuild.
        /// </summary>
        private PhotoItemModel? _selectedItem;
        private Panel? _selectedCard;      // 被选中的卡，至多一个
        /// <summary>
        /// Non-null only while a rename box is open. HandleKeyDown yields to it while it has focus,
        /// and CommitInlineRename finishes it from outside.
        /// </summary>
        private TextBox? _inlineRenameBox;

        private Panel? _tabBarPanel;
        private Label? _themeDot;
        private Label? _headerLabel;
        private Label? _countLabel;
        private CheckBox? _replaceSelectedCheckBox;
        private Button? _tabExportBtn;
        private Button? _tabAddBtn;
        private Button? _tabAddArrowBtn;
        private FlowLayoutPanel? _cardPanel;
        private Label? _dropHintLabel;

        private bool _allowPdfImport;
        private bool _showAvatarOption;
        /// <summary>
        /// Drives the thick theme-colored pane frame and, when the pane sits in a SplitterPanel,
        /// whether shortcut keys are handled here.
        /// </summary>
        private bool _isSelectedPane;

        /// <summary>
        /// The null checks keep the property usable before InitUi has created the label; a write
        /// made at that point is dropped.
        /// </summary>
        public string HeaderTitle {
            get => _headerLabel?.Text ?? Localization.PL;
            set { if (_headerLabel != null) _headerLabel.Text = value; }
        }

        /// <summary>
        /// Default theme color. Setting ThemeColor recolors the header label and both add buttons,
        /// darkens the arrow half with ControlPaint.Dark at 0.15, and invalidates the dot, which
        /// reads this field when it paints.
        /// </summary>
        private Color _themeColor = Color.FromArgb(41, 128, 185);
        public Color ThemeColor {
            get => _themeColor;
            set {
                _themeColor = value;
                if (_headerLabel != null) _headerLabel.ForeColor = value;
                _themeDot?.Invalidate();
                if (_tabAddBtn != null) _tabAddBtn.BackColor = value;
                if (_tabAddArrowBtn != null)
                    _tabAddArrowBtn.BackColor = ControlPaint.Dark(value, 0.15f);
            }
        }

        public bool AllowPdfImport { get => _allowPdfImport; set => _allowPdfImport = value; }
        public bool ShowAvatarOption { get => _showAvatarOption; set => _showAvatarOption = value; }
        public bool IsSelectedPane { get => _isSelectedPane; set => _isSelectedPane = value; }

        /// <summary>
        /// Null-safe wrapper that reads false if the checkbox does not exist. The file-drop path
        /// reads it through this property, while paste, file and capture read the checkbox
        /// directly.
        /// </summary>
        public bool ReplaceSelectedChecked {
            get => _replaceSelectedCheckBox?.Checked ?? false;
            set { if (_replaceSelectedCheckBox != null) _replaceSelectedCheckBox.Checked = value; }
        }

        public PhotoItemModel? SelectedItem => _selectedItem;

        /// <summary>
        /// A read-only wrapper over the live list: callers see later changes but cannot add or
        /// remove items through it.
        /// </summary>
        public IReadOnlyList<PhotoItemModel> Items => _items.AsReadOnly();

        /// <summary>
        /// Optional host hook that takes a pasted or captured image and returns the saved path; a
        /// null or empty result skips adding. When it is unset, the pane compresses the image into
        /// its own data subfolder.
        /// </summary>
        public Func<Image, string>? SavePastedImageHandler { get; set; }

        /// <summary>
        /// Optional host hook that maps a chosen or dropped source file to its saved path; when it
        /// is unset, SaveFileToPhotosDir stores a compressed copy.
        /// </summary>
        public Func<string, string>? SaveFileImageHandler { get; set; }

        /// <summary>
        /// Invoked from the add menu's PDF entry, which exists only while AllowPdfImport is true.
        /// </summary>
        public Action? RequestPdfImportHandler { get; set; }

        /// <summary>
        /// Raised on every SelectItem call, including the clear that happens on a click in empty
        /// card-panel space.
        /// </summary>
        public event Action<PhotoItemModel>? PhotoSelected;
        public event Action<PhotoItemModel>? PhotoDeleted;
        public event Action<PhotoItemModel, string>? PhotoRenamed;
        public event Action<List<PhotoItemModel>>? PhotosReordered;
        /// <summary>
        /// A subscriber replaces the built-in markup preview entirely; see OpenMarkupPreview.
        /// </summary>
        public event Action<PhotoItemModel>? PhotoDoubleClicked;
        public event Action<PhotoItemModel>? PhotoSetAsAvatar;
        public event Action? PaneClicked;

        /// <summary>
        /// Applies the double-buffered style flags, theme colors and fill docking, then builds the
        /// controls. The click wiring must come after InitUi because it dereferences the tab bar
        /// and card panel that InitUi creates.
        /// </summary>
        public PhotoManagementPane(ProjectService svc)
        {
            _svc = svc;
            // With AllPaintingInWmPaint and OptimizedDoubleBuffer, the pane paints through an
            // off-screen buffer, so redrawing the selection frame does not flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            BackColor = ThemeManager.Surface;
            ForeColor = ThemeManager.Text;
            Font = new Font(Localization.uh, 9.5f);
            Dock = DockStyle.Fill;
            Padding = new Padding(2);

            InitUi();
            // Clicks on the pane, the tab bar or empty card-panel space all activate the pane;
            // only the card-panel click also clears the selection.
            Click += (_, _) => NotifyPaneClicked();
            _tabBarPanel!.Click += (_, _) => NotifyPaneClicked();
            _cardPanel!.Click += (_, _) => {
                NotifyPaneClicked();
                SelectItem(null, null);
            };
        }

        /// <summary>
        /// Focuses the pane and raises PaneClicked before invalidating, so the repaint shows any
        /// IsSelectedPane change the host made in its handler.
        /// </summary>
        private void NotifyPaneClicked()
        {
            Focus();
            PaneClicked?.Invoke();
            Invalidate();
        }

        // ============================================================
        // UI
        // ============================================================
        private void InitUi()
        {
            // TabBar
            _tabBarPanel = new Panel {
                Dock = DockStyle.Top,
                Height = 44,
                BackColor = ThemeManager.SurfaceAlt,
                Padding = new Padding(8, 4, 8, 4)
            };
            // 左侧色点
            var dot = new Label { Dock = DockStyle.Left, Width = 16, Margin = new Padding(0, 0, 4, 0) };
            // The dot reads _themeColor on each paint, so ThemeColor only has to invalidate it.
            // The 10-pixel circle is centred vertically: a dot height of 36 gives a top of (36 -
            // 10) / 2 = 13.
            dot.Paint += (_, e) => {
                using var b = new SolidBrush(_themeColor);
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                e.Graphics.FillEllipse(b, 2, (dot.Height - 10) / 2, 10, 10);
            };
            _themeDot = dot;
            _headerLabel = new Label
            {
                Dock = DockStyle.Left, AutoSize = true, Font = new Font(Localization.uh, 9.5f, FontStyle.Bold),
                ForeColor = _themeColor, TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(0, 7, 0, 0)
            };
            _countLabel = new Label
            {
                Text = Localization.PY,
                Dock = DockStyle.Left, AutoSize = true, Font = new Font(Localization.uh, 9f),
                ForeColor = ThemeManager.TextMuted, TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(4, 8, 0, 0)
            };

            // The right-docked panel auto-sizes to its flow, which keeps the checkbox, export
            // button and split add button in one row without wrapping.
            var rightPanel = new Panel { Dock = DockStyle.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            var rightFlow = new FlowLayoutPanel {
                Dock = DockStyle.Fill, AutoSize = true, FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false
            };

            _replaceSelectedCheckBox = new CheckBox
            {
                Text = LocalizationService.IsEnglish ? Localization.ld : Localization.Oz,
                AutoSize = true, ForeColor = ThemeManager.TextMuted,
                Font = new Font(Localization.uh, 8.2f), Margin = new Padding(0, 8, 6, 0),
                Cursor = Cursors.Hand,
            };
            // A single ToolTip instance serves every tooltip in the tab bar.
            var tip = new ToolTip();
            tip.SetToolTip(_replaceSelectedCheckBox, LocalizationService.IsEnglish ? Localization.le : Localization.OA);

            _tabExportBtn = new Button
            {
                Text = Localization.zR, Size = new Size(30, 28),
                FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.Surface, ForeColor = ThemeManager.Text,
                Font = new Font(Localization.uh, 9.5f), Margin = new Padding(0, 4, 6, 0),
                Cursor = Cursors.Hand
            };
            _tabExportBtn.FlatAppearance.BorderColor = ThemeManager.Border;
            _tabExportBtn.Click += (_, _) => ExportAllAsFiles();
            tip.SetToolTip(_tabExportBtn, LocalizationService.IsEnglish ? Localization.lf : Localization.OB);

            // 添加：主按钮 + 右侧折叠箭头（分裂按钮）
            var connectWrap = new Panel {
                Height = 28, Width = 142,
                Margin = new Padding(0, 4, 0, 0),
            };
            // Arrow half of the split button: 26 pixels wide, docked right, opening the add menu
            // anchored below itself. Its back color is a darker shade of the theme so the two
            // halves read as one control.
            _tabAddArrowBtn = new Button
            {
                Text = Localization.zv, Dock = DockStyle.Right, Width = 26,
                FlatStyle = FlatStyle.Flat, BackColor = ControlPaint.Dark(_themeColor, 0.15f),
                ForeColor = Color.White, Font = new Font(Localization.uh, 9f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            _tabAddArrowBtn.FlatAppearance.BorderSize = 0;
            _tabAddArrowBtn.Click += (_, _) => ShowCaptureMenu(_tabAddArrowBtn);
            // Main half of the split button; CardPasteFromClipboard pastes when the clipboard
            // holds an image and otherwise opens the file dialog.
            _tabAddBtn = new Button
            {
                Text = LocalizationService.IsEnglish ? Localization.lg : Localization.OC,
                Dock = DockStyle.Fill,
                FlatStyle = FlatStyle.Flat, BackColor = _themeColor, ForeColor = Color.White,
                Font = new Font(Localization.uh, 8.5f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            _tabAddBtn.FlatAppearance.BorderSize = 0;
            _tabAddBtn.Click += CardPasteFromClipboard;
            tip.SetToolTip(_tabAddBtn, LocalizationService.IsEnglish ? Localization.lh : Localization.OD);
            tip.SetToolTip(_tabAddArrowBtn, LocalizationService.IsEnglish ? Localization.li : Localization.OE);
            connectWrap.Controls.Add(_tabAddBtn);
            connectWrap.Controls.Add(_tabAddArrowBtn);

            rightFlow.Controls.Add(_replaceSelectedCheckBox);
            rightFlow.Controls.Add(_tabExportBtn);
            rightFlow.Controls.Add(connectWrap);
            rightPanel.Controls.Add(rightFlow);
            // WinForms docks the last-added child first, so adding count, header, dot and then the
            // right panel leaves the left side reading dot, header, count, with the right panel at
            // the far right.
            _tabBarPanel.Controls.Add(_countLabel);
            _tabBarPanel.Controls.Add(_headerLabel);
            _tabBarPanel.Controls.Add(dot);
            _tabBarPanel.Controls.Add(rightPanel);

            // 卡片流
            _cardPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoScroll = true,
                BackColor = ThemeManager.Background,
                Padding = new Padding(8),
                AllowDrop = true,
            };
            // These panel-level handlers cover drops on empty space and external files; each card
            // wires its own handlers for drops at a position.
            _cardPanel.DragEnter += CardsDragEnter;
            _cardPanel.DragOver += CardsDragOver;
            _cardPanel.DragLeave += CardsDragLeave;
            _cardPanel.DragDrop += CardsDragDrop;

            // 拖放提示浮标
            _dropHintLabel = new Label
            {
                AutoSize = true,
                BackColor = Color.FromArgb(235, 24, 26, 32),
                ForeColor = Color.White,
                Font = new Font(Localization.uh, 9f, FontStyle.Bold),
                Padding = new Padding(8, 4, 8, 4),
                Visible = false
            };
            _dropHintLabel.Paint += DropHint_Paint;

            Controls.Add(_dropHintLabel);
            Controls.Add(_cardPanel);
            Controls.Add(_tabBarPanel);
            // The BringToFront calls fix the final z-order. The tab bar ends up at the back, so it
            // docks first and takes the top strip; the card panel fills the rest; the undocked
            // drop hint floats above both.
            _tabBarPanel.BringToFront();
            _cardPanel.BringToFront();
            _dropHintLabel.BringToFront();
            Paint += PaneBorder_Paint;
        }

        /// <summary>
        /// Replaces the whole list without marking the project dirty or raising list events. The
        /// selection fields are kept, and RefreshCards re-binds the selected card when an item with
        /// the same Id is still present.
        /// </summary>
        public void SetPhotos(IEnumerable<PhotoItemModel> items)
        {
            _items.Clear();
            _items.AddRange(items);
            UpdateCountLabel();
            RefreshCards();
        }

        /// <summary>
        /// Appends and selects the item without MarkDirty or PhotosReordered, unlike AddImageItem.
        /// OrderIndex is assigned by RefreshCards from the list position.
        /// </summary>
        public void AddPhotoItem(PhotoItemModel item)
        {
            _items.Add(item);
            UpdateCountLabel();
            RefreshCards();
            SelectItem(item, null);
        }

        private void UpdateCountLabel()
        {
            if (_countLabel != null)
                _countLabel.Text = $"{Localization.YS}{_items.Count}{Localization.aU}";
        }

        /// <summary>
        /// Invalidates both the previous and the new card so the old highlight is erased and the
        /// new one drawn, skipping cards already disposed by a rebuild. If an item is passed with a
        /// null card, PaintCard still highlights it through the Id match.
        /// </summary>
        public void SelectItem(PhotoItemModel? item, Panel? card)
        {
            var previous = _selectedCard;
            _selectedItem = item;
            _selectedCard = card;
            if (previous != null && !previous.IsDisposed)
                previous.Invalidate();
            if (_selectedCard != null && !_selectedCard.IsDisposed)
                _selectedCard.Invalidate();
            // Also fires when the selection is cleared.
            PhotoSelected?.Invoke(_selectedItem!);
        }

        /// <summary>
        /// Disposes every child of the card panel and rebuilds from _items. With an empty list it
        /// shows a placeholder label as wide as the panel minus 30, but at least 260: a panel 400
        /// wide gives 370, one 200 wide gives 260. Otherwise it renumbers OrderIndex by position
        /// and re-points _selectedCard at the new card for the selected Id. SuspendLayout and
        /// ResumeLayout bracket both paths, so the flow lays out once.
        /// </summary>
        public void RefreshCards()
        {
            _cardPanel!.SuspendLayout();
            foreach (var control in _cardPanel.Controls.Cast<Control>().ToList())
            {
                if (control.Tag is PhotoItemModel)
                {
                    // Each card owns its thumbnail bitmap, so it is released here. Clearing
                    // picture.Image before the dispose means the PictureBox never holds a disposed
                    // image.
                    var picture = control.Controls.OfType<PictureBox>().FirstOrDefault();
                    if (picture?.Image != null)
                    {
                        var image = picture.Image;
                        picture.Image = null;
                        image.Dispose();
                    }
                }
                control.Dispose();
            }
            _cardPanel.Controls.Clear();

            if (_items.Count == 0)
            {
                // The placeholder is a plain Label, so card lookups by Panel type skip it.
                var empty = new Label
                {
                    Text = LocalizationService.IsEnglish ? Localization.aox : Localization.aoX,
                    AutoSize = false,
                    Size = new Size(Math.Max(260, _cardPanel.Width - 30), 80),
                    ForeColor = ThemeManager.TextMuted,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font = new Font(Localization.uh, 9f, FontStyle.Italic),
                    Margin = new Padding(10, 40, 10, 10)
                };
                _cardPanel.Controls.Add(empty);
                _cardPanel.ResumeLayout();
                return;
            }

            for (int i = 0; i < _items.Count; i++)
            {
                var item = _items[i];
                item.OrderIndex = i;
                var card = CreateCard(item);
                // Matching by Id rather than reference keeps the selection across SetPhotos calls
                // that pass new record objects.
                if (_selectedItem?.Id == item.Id)
                    _selectedCard = card;
                _cardPanel.Controls.Add(card);
            }
            _cardPanel.ResumeLayout();
        }

        /// <summary>
        /// Builds one 160x185 card with a thumbnail, a name label, a delete button, a context menu,
        /// and click, drag and drop handlers that all close over item and card. It also resolves
        /// item.FullPath and stores it on the item.
        /// </summary>
        private Panel CreateCard(PhotoItemModel item)
        {
            var card = new Panel
            {
                Size = new Size(160, 185),
                Margin = new Padding(6),
                BackColor = ThemeManager.Surface,
                AllowDrop = true,
                Tag = item
            };
            card.Paint += (_, e) => PaintCard(e.Graphics, card, item);

            // Path resolution order: keep FullPath if that file exists; otherwise resolve
            // StoredPath against the data folder, and if that file is missing, use the static
            // ResolveFullPath. The last candidate is stored even when it does not exist, so copy
            // and export later find no file.
            var path = item.FullPath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                path = _svc.ResolveDataPath(item.StoredPath);
                if (!File.Exists(path))
                    path = ProjectService.ResolveFullPath(item.StoredPath);
            }
            item.FullPath = path;
            bool exists = File.Exists(path);

            // A missing file gets a generated 156x140 placeholder and the default cursor, and its
            // name label is drawn in red.
            var picture = new PictureBox
            {
                Size = new Size(156, 140),
                Location = new Point(2, 2),
                SizeMode = PictureBoxSizeMode.Zoom,
                Image = exists ? LoadThumbnail(path) : ProjectService.CreateNotFoundPhoto(156, 140),
                Cursor = exists ? Cursors.Hand : Cursors.Default,
                Tag = item,
                BackColor = ThemeManager.CanvasBg
            };

            // Falls back to the file name of the resolved path when DisplayName is empty. The
            // label gets the avatar prefix for the avatar item and the ordinary prefix otherwise.
            var name = !string.IsNullOrEmpty(item.DisplayName) ? item.DisplayName : Path.GetFileName(path);
            var nameLabel = new Label
            {
                Text = (item.IsAvatar ? Localization.aeZ : Localization.PL) + name,
                Location = new Point(4, 146),
                Size = new Size(122, 34),
                Font = new Font(Localization.uh, 8.5f),
                ForeColor = exists ? ThemeManager.Text : Color.FromArgb(231, 76, 60),
                AutoEllipsis = true,
                Cursor = Cursors.Hand
            };

            var deleteBtn = new Button
            {
                Text = Localization.Zz,
                Location = new Point(130, 146),
                Size = new Size(26, 26),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(192, 57, 43),
                ForeColor = Color.White,
                Font = new Font(Localization.uh, 8f, FontStyle.Bold),
                Cursor = Cursors.Hand
            };
            deleteBtn.FlatAppearance.BorderSize = 0;
            deleteBtn.Click += (_, _) => DeleteItem(item);

            var tip = new ToolTip();
            tip.SetToolTip(nameLabel, name + Localization.aoy);
            tip.SetToolTip(picture, Localization.aoZ);

            // 单击选中；在名称上隔一会儿再单击进入重命名
            var lastLabelClick = DateTime.MinValue;
            // Every click target on the card goes through here, so selecting a card also activates
            // the pane.
            void SelectCard()
            {
                NotifyPaneClicked();
                SelectItem(item, card);
            }
            card.Click += (_, _) => SelectCard();
            picture.Click += (_, _) => SelectCard();
            // Rename starts on a second label click that comes 450 to 2200 ms after the previous
            // one. Example: clicks at t=0 and t=1000 ms start a rename, and the stamp is reset to
            // MinValue so a third click only records its time. A first click, a second click under
            // 450 ms, or one after 2200 ms just records the new time.
            nameLabel.Click += (_, _) => {
                SelectCard();
                double elapsed = (DateTime.Now - lastLabelClick).TotalMilliseconds;
                if (elapsed > 450 && elapsed < 2200)
                {
                    RenameItem(item);
                    lastLabelClick = DateTime.MinValue;
                    return;
                }
                lastLabelClick = DateTime.Now;
            };
            // Double-clicking the picture or the card background opens the preview; the name label
            // has no double-click handler.
            picture.DoubleClick += (_, _) => OpenMarkupPreview(item);
            card.DoubleClick += (_, _) => OpenMarkupPreview(item);

            // One menu instance is shared by the card, picture and label. Each entry is a fixed
            // prefix followed by the caption for the current language.
            var menu = new ContextMenuStrip { Font = new Font(Localization.uh, 9f) };
            menu.Renderer = new DarkToolStripRenderer();
            menu.Items.Add(new ToolStripMenuItem(Localization.aoz + (LocalizationService.IsEnglish ? Localization.aPa : Localization.aPA), null, (_, _) => OpenMarkupPreview(item)));
            menu.Items.Add(new ToolStripMenuItem(Localization.aPB + (LocalizationService.IsEnglish ? Localization.aPC : Localization.aPb), null, (_, _) => RenameItem(item)));
            menu.Items.Add(new ToolStripMenuItem(Localization.aLV + (LocalizationService.IsEnglish ? Localization.aPD : Localization.aPc), null, (_, _) => CopyToClipboard(item)));
            menu.Items.Add(new ToolStripMenuItem(Localization.aPd + (LocalizationService.IsEnglish ? Localization.aPe : Localization.aPE), null, (_, _) => ExportFile(item)));
            // The avatar entry exists only if ShowAvatarOption was true when this card was built.
            // It sets IsAvatar on this item and clears it on all others, so exactly one item in
            // the pane holds it.
            if (ShowAvatarOption)
            {
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(new ToolStripMenuItem(Localization.aeZ + (LocalizationService.IsEnglish ? Localization.aPf : Localization.aPF), null, (_, _) => {
                    foreach (var other in _items)
                        other.IsAvatar = other.Id == item.Id;
                    PhotoSetAsAvatar?.Invoke(item);
                    RefreshCards();
                }));
            }
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(new ToolStripMenuItem(Localization.aPG + (LocalizationService.IsEnglish ? Localization.aPH : Localization.aPg), null, (_, _) => DeleteItem(item)));
            card.ContextMenuStrip = menu;
            picture.ContextMenuStrip = menu;
            nameLabel.ContextMenuStrip = menu;

            // 拖动排序：按下后移动超过系统拖动阈值才开始拖放
            var dragStart = Point.Empty;
            // Set on a left press and cleared on release or once the drag starts, so one press
            // starts at most one drag.
            bool dragArmed = false;
            void BeginDrag(MouseEventArgs e)
            {
                if (e.Button != MouseButtons.Left) return;
                dragStart = e.Location;
                dragArmed = true;
                SelectCard();
            }
            // Starts the drag only after the pointer moves further than the system drag size on
            // either axis. Example: with a 4x4 drag size, moving 5 pixels right starts it, while
            // moving 3 pixels each way does not.
            void ContinueDrag(MouseEventArgs e)
            {
                if (!dragArmed || e.Button != MouseButtons.Left) return;
                int dx = Math.Abs(e.X - dragStart.X);
                int dy = Math.Abs(e.Y - dragStart.Y);
                if (dx > SystemInformation.DragSize.Width || dy > SystemInformation.DragSize.Height)
                {
                    dragArmed = false;
                    // DoDragDrop blocks until the drop ends. The payload carries this pane so the
                    // drop target can tell a local reorder from a cross-pane move.
                    card.DoDragDrop(new PhotoPaneDragData(item, card, this), DragDropEffects.Move);
                }
            }
            card.MouseDown += (_, e) => BeginDrag(e);
            picture.MouseDown += (_, e) => BeginDrag(e);
            card.MouseMove += (_, e) => ContinueDrag(e);
            picture.MouseMove += (_, e) => ContinueDrag(e);
            card.MouseUp += (_, _) => dragArmed = false;
            picture.MouseUp += (_, _) => dragArmed = false;

            picture.AllowDrop = true;
            nameLabel.AllowDrop = true;

            // Accepts only pane drag payloads. The half of the card under the cursor decides
            // whether the drop goes before or after it. The shared _dragOverCard and _dragAfterSet
            // pair is updated, and the old and new cards repainted, only when one of them changes,
            // so moving within one half does not repaint. A hint describing the insert position
            // then follows the cursor.
            void CardDragOver(DragEventArgs e)
            {
                if (e.Data?.GetDataPresent(typeof(PhotoPaneDragData)) != true) return;
                var data = (PhotoPaneDragData)e.Data!.GetData(typeof(PhotoPaneDragData))!;
                e.Effect = DragDropEffects.Move;
                var pt = card.PointToClient(new Point(e.X, e.Y));
                // Example: on a card 160 wide, client X 81 means after and X 80 means before.
                bool after = pt.X > card.Width / 2;
                if (_dragOverCard != card || _dragAfterSet != after)
                {
                    var previous = _dragOverCard;
                    _dragOverCard = card;
                    _dragAfterSet = after;
                    if (previous != null && !previous.IsDisposed) previous.Invalidate();
                    card.Invalidate();
                }

                // Hint selection: dragging a card onto itself; before the first card; after the
                // last card; or between two neighbours, which are index-1 and index when the drop
                // is before, and index and index+1 when it is after.
                int index = _items.IndexOf(item);
                bool en = LocalizationService.IsEnglish;
                string hint;
                if (data.SourcePane == this && data.Item.Id == item.Id)
                    hint = en ? Localization.ats : Localization.atS;
                else if (!after && index == 0)
                    hint = Localization.atT + (en ? Localization.atU + item.DisplayName + Localization.aU : Localization.att + item.DisplayName + Localization.aU);
                else if (after && index == _items.Count - 1)
                    hint = Localization.apb + (en ? Localization.atV + item.DisplayName + Localization.aU : Localization.atu + item.DisplayName + Localization.aU);
                else if (!after && index > 0)
                    hint = Localization.atv + (en
                        ? Localization.atX + _items[index - 1].DisplayName + Localization.atx + item.DisplayName
                        : Localization.atW + _items[index - 1].DisplayName + Localization.atw + item.DisplayName);
                else if (after && index < _items.Count - 1)
                    hint = Localization.atv + (en
                        ? Localization.atX + item.DisplayName + Localization.atx + _items[index + 1].DisplayName
                        : Localization.atW + item.DisplayName + Localization.atw + _items[index + 1].DisplayName);
                else
                    hint = after
                        ? (en ? Localization.atz + item.DisplayName : Localization.atZ + item.DisplayName)
                        : (en ? Localization.aty + item.DisplayName : Localization.atY + item.DisplayName);

                ShowDropHint(hint, e.X, e.Y);
            }

            // DragLeave is also raised when the cursor moves onto the card's own child controls.
            // The highlight is therefore cleared only if the cursor is outside the card's client
            // area and this card still owns the highlight.
            void CardDragLeave()
            {
                var pt = card.PointToClient(Cursor.Position);
                if (!card.ClientRectangle.Contains(pt) && _dragOverCard == card)
                {
                    _dragOverCard = null;
                    card.Invalidate();
                    _dropHintLabel!.Visible = false;
                }
            }

            // Hides the hint and clears the highlight first, then takes the insert index as this
            // card's position, plus one if the last hover was on its right half. Within this pane
            // the dragged item is removed first; if it came from before the target, the index
            // drops by one to make up for the removal. Example: for [A,B,C,D], dragging A onto C's
            // right half gives target 3, then 2 after removal, and the result is [B,C,A,D].
            void CardDrop(DragEventArgs e)
            {
                _dropHintLabel!.Visible = false;
                ClearDragOverCard();
                if (e.Data?.GetDataPresent(typeof(PhotoPaneDragData)) != true) return;
                var data = (PhotoPaneDragData)e.Data!.GetData(typeof(PhotoPaneDragData))!;
                int target = _items.IndexOf(item);
                if (target < 0) target = 0;
                if (_dragAfterSet) target++;

                if (data.SourcePane == this)
                {
                    if (data.Item.Id == item.Id) return;
                    int from = _items.FindIndex(i => i.Id == data.Item.Id);
                    if (from < 0) return;
                    var moved = _items[from];
                    _items.RemoveAt(from);
                    if (from < target) target--;
                    // Keeps the index within 0..Count of the shortened list before the insert.
                    target = Math.Clamp(target, 0, _items.Count);
                    _items.Insert(target, moved);
                    for (int k = 0; k < _items.Count; k++) _items[k].OrderIndex = k;
                    PhotosReordered?.Invoke(_items);
                    RefreshCards();
                    return;
                }

                // 跨窗格：从源窗格移除后插入到目标位置
                data.SourcePane.RemoveItemSilent(data.Item);
                // By this point the source pane has removed and renumbered its own list, rebuilt
                // its cards and raised its own PhotosReordered. The index is clamped because it
                // was computed on this pane's list before the insert.
                target = Math.Clamp(target, 0, _items.Count);
                _items.Insert(target, data.Item);
                for (int k = 0; k < _items.Count; k++) _items[k].OrderIndex = k;
                UpdateCountLabel();
                PhotosReordered?.Invoke(_items);
                RefreshCards();
            }

            // Drag events go to the control under the cursor, so the card, picture and label all
            // forward to the same handlers; the delete button is not wired.
            card.DragOver += (_, e) => CardDragOver(e);
            picture.DragOver += (_, e) => CardDragOver(e);
            nameLabel.DragOver += (_, e) => CardDragOver(e);
            card.DragLeave += (_, _) => CardDragLeave();
            picture.DragLeave += (_, _) => CardDragLeave();
            nameLabel.DragLeave += (_, _) => CardDragLeave();
            card.DragDrop += (_, e) => CardDrop(e);
            picture.DragDrop += (_, e) => CardDrop(e);
            nameLabel.DragDrop += (_, e) => CardDrop(e);

            // The name label is the only Label on the card, which is how StartInlineRename and
            // CommitInlineRename find it.
            card.Controls.Add(picture);
            card.Controls.Add(nameLabel);
            card.Controls.Add(deleteBtn);
            return card;
        }

        /// <summary>
        /// The border is orange at 2.5 pixels for the avatar, blue at 2.5 for the selection, and 1
        /// pixel in the theme border color otherwise; the avatar color wins over selection.
        /// Selection matches by card reference or item Id, so a rebuilt card still shows as
        /// selected. On the drag target it adds a 5-pixel blue bar at the left edge, or 6 pixels in
        /// from the right edge, with a white centre line and top and bottom triangles pointing into
        /// the card.
        /// </summary>
        private void PaintCard(Graphics g, Panel card, PhotoItemModel item)
        {
            bool selected = _selectedCard == card || _selectedItem?.Id == item.Id;
            var color = item.IsAvatar ? Color.FromArgb(243, 156, 18)
                : selected ? Color.FromArgb(41, 128, 185) : ThemeManager.Border;
            float width = item.IsAvatar || selected ? 2.5f : 1f;
            using var pen = new Pen(color, width);
            g.DrawRectangle(pen, 0, 0, card.Width - 1, card.Height - 1);
            if (_dragOverCard != card) return;

            // 插入位置指示条：卡片左侧或右侧
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            int x = _dragAfterSet ? card.Width - 6 : 1;
            using var brush = new SolidBrush(Color.FromArgb(52, 152, 219));
            g.FillRectangle(brush, x, 0, 5, card.Height);
            using var linePen = new Pen(Color.White, 1.5f);
            g.DrawLine(linePen, x + 2, 8, x + 2, card.Height - 8);
            g.FillPolygon(brush, new[] { new Point(x - 4, 0), new Point(x + 8, 0), new Point(x + 2, 7) });
            g.FillPolygon(brush, new[] { new Point(x - 4, card.Height), new Point(x + 8, card.Height), new Point(x + 2, card.Height - 7) });
        }

        /// <summary>
        /// Reads the whole file into memory and copies it into a new Bitmap, so the result holds no
        /// file or stream handle and the file can change on disk while it is shown. Any load
        /// failure returns the 156x140 placeholder instead of throwing.
        /// </summary>
        private static Image LoadThumbnail(string path)
        {
            try
            {
                using var stream = new MemoryStream(File.ReadAllBytes(path));
                using var image = Image.FromStream(stream);
                return new Bitmap(image);
            }
            catch
            {
                return ProjectService.CreateNotFoundPhoto(156, 140);
            }
        }

        /// <summary>
        /// Shows an information box and returns if the clipboard has no image. Replace mode needs
        /// both the checkbox and a selection. A host handler's path is used as returned, and an
        /// empty one skips adding. Without a handler the image is compressed into the data
        /// subfolder under a timestamped file name, and the new item is named with the next
        /// ordinal: with three photos present, Count + 1 gives 4. Any exception is shown in an
        /// error box.
        /// </summary>
        public void PasteFromClipboard()
        {
            if (!Clipboard.ContainsImage())
            {
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? Localization.aPI : Localization.aPh,
                    LocalizationService.IsEnglish ? Localization.aIP : Localization.jl, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            try
            {
                // The clipboard image is disposed when this block ends, so the handler must finish
                // with it before returning.
                using var image = Clipboard.GetImage();
                if (image == null) return;
                bool replace = _replaceSelectedCheckBox!.Checked && _selectedItem != null;
                if (SavePastedImageHandler != null)
                {
                    var savedPath = SavePastedImageHandler(image);
                    if (!string.IsNullOrEmpty(savedPath))
                        AddImageItem(savedPath, replace, Localization.aPi);
                }
                else
                {
                    var dir = Path.Combine(_svc.EnsureDataFolder(), Localization.DJ);
                    Directory.CreateDirectory(dir);
                    var savedPath = ImageHelper.SaveCompressedImage(image, dir,
                        Localization.aPJ + DateTime.Now.ToString(Localization.Dh), true, 82L, 4096);
                    AddImageItem(savedPath, replace, $"{Localization.aPj}{_items.Count + 1}");
                }
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show(Localization.aPK + ex.Message, Localization.OP, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Multiselect is off in replace mode, where only the first chosen file replaces the
        /// selected item. With the checkbox on but nothing selected, the single chosen file is
        /// appended instead.
        /// </summary>
        public void AddFromFile()
        {
            using var dlg = new OpenFileDialog
            {
                Title = LocalizationService.IsEnglish ? Localization.aPL : Localization.aPk,
                Filter = Localization.aPl,
                Multiselect = !_replaceSelectedCheckBox!.Checked
            };

            if (dlg.ShowDialog(FindForm()) != DialogResult.OK) return;

            if (_replaceSelectedCheckBox.Checked && _selectedItem != null && dlg.FileNames.Length != 0)
            {
                var first = dlg.FileNames[0];
                var savedPath = SaveFileImageHandler != null ? SaveFileImageHandler(first) : SaveFileToPhotosDir(first);
                AddImageItem(savedPath, replaceItem: true, Path.GetFileNameWithoutExtension(first));
                return;
            }

            foreach (var file in dlg.FileNames)
            {
                var savedPath = SaveFileImageHandler != null ? SaveFileImageHandler(file) : SaveFileToPhotosDir(file);
                AddImageItem(savedPath, replaceItem: false, Path.GetFileNameWithoutExtension(file));
            }
        }

        /// <summary>
        /// Stores a compressed copy in the same subfolder as pasted images, naming it after the
        /// source file behind a fixed prefix. The returned path is what AddImageItem records.
        /// </summary>
        private string SaveFileToPhotosDir(string sourcePath)
        {
            var dir = Path.Combine(_svc.EnsureDataFolder(), Localization.DJ);
            Directory.CreateDirectory(dir);
            var name = Path.GetFileNameWithoutExtension(sourcePath);
            return ImageHelper.CompressAndSaveImageFile(sourcePath, dir, Localization.aPM + name, true, 82L, 4096);
        }

        /// <summary>
        /// A null capture result returns without changes. Otherwise the bitmap belongs to this
        /// method and is disposed once it has been saved, before the item is added; the item is
        /// named with a prefix and the current time.
        /// </summary>
        public void CropFromScreen()
        {
            var bitmap = ScreenCaptureHelper.CaptureScreenRegion(FindForm());
            if (bitmap == null) return;

            try
            {
                bool replace = _replaceSelectedCheckBox!.Checked && _selectedItem != null;
                string savedPath;
                if (SavePastedImageHandler != null)
                {
                    savedPath = SavePastedImageHandler(bitmap);
                }
                else
                {
                    var dir = Path.Combine(_svc.EnsureDataFolder(), Localization.DJ);
                    Directory.CreateDirectory(dir);
                    savedPath = ImageHelper.SaveCompressedImage(bitmap, dir,
                        Localization.aPm + DateTime.Now.ToString(Localization.Dh), true, 82L, 4096);
                }
                bitmap.Dispose();
                if (!string.IsNullOrEmpty(savedPath))
                    AddImageItem(savedPath, replace, Localization.aPN + DateTime.Now.ToString(Localization.aPn));
            }
            catch (Exception ex)
            {
                ThemedMessageBox.Show(Localization.aPO + ex.Message, Localization.OP, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Single entry point for new image files. The path is made relative through the project
        /// service and resolved again, so StoredPath holds the relative form and FullPath the
        /// resolved one. In replace mode the selected item keeps its Id, name and position and only
        /// points at the new file. Otherwise a new item is appended, becomes the avatar only if it
        /// is the first item and avatars are enabled, is selected, and PhotosReordered is raised.
        /// </summary>
        private void AddImageItem(string filePath, bool replaceItem, string displayName)
        {
            var relative = _svc.MakeRelativePath(filePath);
            var full = _svc.ResolveDataPath(relative);

            if (replaceItem && _selectedItem != null)
            {
                _selectedItem.StoredPath = relative;
                _selectedItem.FullPath = full;
                _svc.MarkDirty();
                RefreshCards();
                // A replacement raises only PhotoRenamed, carrying the unchanged display name, so
                // hosts can pick up the new path.
                PhotoRenamed?.Invoke(_selectedItem, _selectedItem.DisplayName);
                return;
            }

            var item = new PhotoItemModel
            {
                Id = Guid.NewGuid().ToString(),
                StoredPath = relative,
                FullPath = full,
                DisplayName = displayName,
                OrderIndex = _items.Count,
                IsAvatar = _items.Count == 0 && ShowAvatarOption
            };
            _items.Add(item);
            _svc.MarkDirty();
            UpdateCountLabel();
            RefreshCards();
            SelectItem(item, null);
            PhotosReordered?.Invoke(_items);
        }

        // 添加菜单：粘贴 / 文件 / 截图 + （可选）PDF
        private void ShowCaptureMenu(Control anchor) {
            // A new menu is built on each click and opened at the anchor's bottom-left corner.
            var menu = new ContextMenuStrip { Font = new Font(Localization.uh, 9f) };
            menu.Renderer = new DarkToolStripRenderer();
            menu.Items.Add(new ToolStripMenuItem(LocalizationService.IsEnglish ? Localization.lw : Localization.OR, null, (_, _) => PasteFromClipboard()));
            menu.Items.Add(new ToolStripMenuItem(LocalizationService.IsEnglish ? Localization.lx : Localization.OS, null, (_, _) => AddFromFile()));
            menu.Items.Add(new ToolStripMenuItem(LocalizationService.IsEnglish ? Localization.Nk : Localization.Ol, null, (_, _) => CropFromScreen()));
            if (AllowPdfImport) {
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add(new ToolStripMenuItem(LocalizationService.IsEnglish ? Localization.PE : Localization.Sb, null, (_, _) => RequestPdfImportHandler?.Invoke()));
            }
            // 锚到按钮下方
            menu.Show(anchor, new Point(0, anchor.Height));
        }

        /// <summary>
        /// A PhotoDoubleClicked subscriber takes over completely. Otherwise a modal preview opens
        /// on every stored path, starting at this item, and the cards are rebuilt on each save and
        /// again after the form closes, so thumbnails show edited files.
        /// </summary>
        private void OpenMarkupPreview(PhotoItemModel item) {
            if (PhotoDoubleClicked != null) { PhotoDoubleClicked(item); return; }
            var filePaths = _items.Select(i => i.StoredPath!).ToList();
            int index = _items.IndexOf(item);
            if (index < 0) index = 0;
            using var form = new ImageMarkupPreviewForm(filePaths, index, _svc, (TaskItem?)null, ResolveDisplayName);
            form.ImageSaved += _ => RefreshCards();
            form.ShowDialog(FindForm());
            RefreshCards();
        }

        /// <summary>
        /// The first item with a matching StoredPath supplies the name; a path with no match falls
        /// back to its file name.
        /// </summary>
        private string ResolveDisplayName(string storedPath)
        {
            return _items.FirstOrDefault(i => i.StoredPath == storedPath)?.DisplayName ?? Path.GetFileName(storedPath);
        }

        /// <summary>
        /// Activates the pane, then focuses the selected card if it is still alive, or else the
        /// first child of the card panel, which may be the empty-list label.
        /// </summary>
        public void ActivatePane()
        {
            NotifyPaneClicked();
            _cardPanel!.Focus();
            if (_selectedCard != null && !_selectedCard.IsDisposed)
            {
                _selectedCard.Focus();
                return;
            }
            if (_cardPanel.Controls.Count > 0)
                _cardPanel.Controls[0].Focus();
        }

        /// <summary>
        /// Applies the same single-avatar rule as the card menu to the current selection; does
        /// nothing when nothing is selected.
        /// </summary>
        public void SetAvatarForSelected()
        {
            if (_selectedItem != null)
            {
                foreach (var item in _items)
                    item.IsAvatar = item.Id == _selectedItem.Id;
                PhotoSetAsAvatar?.Invoke(_selectedItem);
                RefreshCards();
            }
        }

        /// <summary>
        /// Finds the live card through its Tag Id; if no card shows this item, nothing happens.
        /// </summary>
        public void RenameItem(PhotoItemModel item)
        {
            // 找到对应的 Card，触发 inline rename
            var card = _cardPanel!.Controls.OfType<Panel>()
                .FirstOrDefault(p => (p.Tag as PhotoItemModel)?.Id == item.Id);
            if (card != null)
                StartInlineRename(item, card);
        }

        /// <summary>
        /// Finishes any open rename first, so at most one rename box exists at a time. The box
        /// covers the name label at the same position and is tagged with the item, so
        /// CommitInlineRename can finish it from outside. Commit and Cancel share the committed
        /// flag: whichever runs first does the work, and later Enter, Escape or LostFocus calls
        /// return at once.
        /// </summary>
        public void StartInlineRename(PhotoItemModel item, Panel card)
        {
            CommitInlineRename();

            // 找到名称标签
            var label = card.Controls.OfType<Label>().FirstOrDefault();
            if (label == null) return;

            label.Visible = false;

            var box = new TextBox
            {
                Location = new Point(4, 146),
                Size = new Size(122, 24),
                Text = item.DisplayName,
                Font = new Font(Localization.uh, 9f),
                BackColor = ThemeManager.Background,
                ForeColor = ThemeManager.Text,
                BorderStyle = BorderStyle.FixedSingle,
                Tag = item
            };

            bool committed = false;
            // Keeps a trimmed name only if it is non-blank and differs from the current one, then
            // marks the project dirty and raises PhotoRenamed; blank or unchanged input keeps the
            // old name. The label text is rebuilt with its prefix either way.
            void Commit()
            {
                if (committed) return;
                committed = true;
                _inlineRenameBox = null;

                var newName = box.Text.Trim();
                if (string.IsNullOrWhiteSpace(newName) == false && newName != item.DisplayName)
                {
                    item.DisplayName = newName;
                    _svc.MarkDirty();
                    PhotoRenamed?.Invoke(item, newName);
                }

                label.Text = (item.IsAvatar ? Localization.aeZ : Localization.PL) + item.DisplayName;
                label.Visible = true;
                if (card.Controls.Contains(box))
                {
                    card.Controls.Remove(box);
                    box.Dispose();
                }

                // Removing the box and focusing the card can raise LostFocus on the box; the
                // committed flag turns that call into a no-op.
                card.Focus();
            }

            void Cancel()
            {
                if (committed) return;
                committed = true;
                _inlineRenameBox = null;
                label.Visible = true;
                if (card.Controls.Contains(box))
                {
                    card.Controls.Remove(box);
                    box.Dispose();
                }

                card.Focus();
            }

            // Enter and Escape are marked handled and their key press suppressed, so the TextBox
            // does not act on them as well.
            box.KeyDown += (_, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    Commit();
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    Cancel();
                }
            };

            // Clicking or tabbing away commits the edit rather than cancelling it.
            box.LostFocus += (_, _) => Commit();

            _inlineRenameBox = box;
            card.Controls.Add(box);
            box.BringToFront();
            box.Focus();
            box.SelectAll();
        }

        /// <summary>
        /// Finishes an open rename from outside its closures, repeating Commit's save logic through
        /// the box's Tag and Parent. It does not set the closure's committed flag, so a LostFocus
        /// raised during removal can still run the local Commit. By then DisplayName already holds
        /// the new text, so no second PhotoRenamed is raised.
        /// </summary>
        public void CommitInlineRename()
        {
            if (_inlineRenameBox != null && !_inlineRenameBox.IsDisposed)
            {
                // Directly commit via the stored item
                var box = _inlineRenameBox;
                _inlineRenameBox = null;

                var item = box.Tag as PhotoItemModel;
                if (item != null)
                {
                    var newName = box.Text.Trim();
                    if (string.IsNullOrWhiteSpace(newName) == false && newName != item.DisplayName)
                    {
                        item.DisplayName = newName;
                        _svc.MarkDirty();
                        PhotoRenamed?.Invoke(item, newName);
                    }
                }

                var card = box.Parent as Panel;
                if (card != null)
                {
                    var label = card.Controls.OfType<Label>().FirstOrDefault();
                    if (label != null)
                    {
                        var item2 = box.Tag as PhotoItemModel;
                        if (item2 != null)
                            label.Text = (item2.IsAvatar ? Localization.aeZ : Localization.PL) + item2.DisplayName;
                        label.Visible = true;
                    }

                    card.Controls.Remove(box);
                }

                box.Dispose();
            }
        }

        /// <summary>
        /// Asks for confirmation first; any answer except Yes leaves everything unchanged. Removing
        /// the avatar passes that role to the new first item when avatars are shown. The rest are
        /// renumbered, PhotoDeleted fires before PhotosReordered, and this method touches only the
        /// record, not the image file.
        /// </summary>
        private void DeleteItem(PhotoItemModel item)
        {
            if (ThemedMessageBox.Show(LocalizationService.IsEnglish ? Localization.aeX + item.DisplayName + Localization.tC : Localization.aeY + item.DisplayName + Localization.tC,
                    LocalizationService.IsEnglish ? Localization.OV : "Xác nhận xóa", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            _items.Remove(item);
            if (_selectedItem?.Id == item.Id)
            {
                _selectedItem = null;
                _selectedCard = null;
            }

            if (item.IsAvatar && _items.Count > 0 && ShowAvatarOption)
                _items[0].IsAvatar = true;

            // Reorder remaining
            for (int i = 0; i < _items.Count; i++)
                _items[i].OrderIndex = i;

            _svc.MarkDirty();
            UpdateCountLabel();
            PhotoDeleted?.Invoke(item);
            PhotosReordered?.Invoke(_items);
            RefreshCards();
        }

        /// <summary>
        /// Does nothing if the file is missing. Image.FromFile holds the file only inside the using
        /// block, and load or clipboard errors are shown in an error box.
        /// </summary>
        private void CopyToClipboard(PhotoItemModel item)
        {
            if (File.Exists(item.FullPath!))
            {
                try
                {
                    using var img = Image.FromFile(item.FullPath!);
                    Clipboard.SetImage(img);
                }
                catch (Exception ex)
                {
                    ThemedMessageBox.Show(Localization.aeW + ex.Message, Localization.OP, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Warns and returns if the file is missing; otherwise copies the file unchanged to the
        /// chosen path, overwriting any existing file, and reports success or the error.
        /// </summary>
        private void ExportFile(PhotoItemModel item)
        {
            if (!File.Exists(item.FullPath!))
            {
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? Localization.aeU : Localization.aeV, Localization.OP, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using var dlg = new SaveFileDialog
            {
                Title = LocalizationService.IsEnglish ? Localization.aeR : Localization.OF,
                Filter = Localization.IJ,
                FileName = Path.GetFileName(item.FullPath!)
            };

            if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
            {
                try
                {
                    File.Copy(item.FullPath!, dlg.FileName, true);
                    ThemedMessageBox.Show(LocalizationService.IsEnglish ? Localization.aeS : Localization.aeT, Localization.aPw, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    ThemedMessageBox.Show(Localization.zn + ex.Message, Localization.OP, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// With a selection, only that photo is exported through ExportFile. Otherwise every
        /// existing file is copied into the chosen folder under its own file name, overwriting any
        /// file already there. Missing files and failed copies are skipped without a message and
        /// only successes are counted: five items with one missing report 4.
        /// </summary>
        private void ExportAllAsFiles()
        {
            if (_selectedItem != null)
            {
                ExportFile(_selectedItem);
                return;
            }

            if (_items.Count == 0)
            {
                ThemedMessageBox.Show(LocalizationService.IsEnglish ? Localization.aeP : Localization.aPX, Localization.jl, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using var dlg = new FolderBrowserDialog
            {
                Description = LocalizationService.IsEnglish ? Localization.aeQ : Localization.aPY
            };

            if (dlg.ShowDialog(FindForm()) == DialogResult.OK)
            {
                int exported = 0;
                foreach (var item in _items)
                {
                    if (File.Exists(item.FullPath!))
                    {
                        try
                        {
                            var dest = Path.Combine(dlg.SelectedPath, Path.GetFileName(item.FullPath!));
                            File.Copy(item.FullPath!, dest, true);
                            exported++;
                        }
                        catch { }
                    }
                }

                ThemedMessageBox.Show(
                    LocalizationService.IsEnglish
                        ? $"{Localization.apA}{exported}{Localization.apa}{dlg.SelectedPath}{Localization.CJ}"
                        : $"{Localization.aPZ}{exported}{Localization.aPz}{dlg.SelectedPath}{Localization.CJ}",
                    LocalizationService.IsEnglish ? Localization.apB : Localization.OF, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        // ============================================================
        // CardPanel 拖放
        // ============================================================
        private void CardsDragEnter(object? sender, DragEventArgs e)
        {
            // Accepts both external file lists and pane payloads with Copy; DragOver then switches
            // pane payloads to Move.
            if (e.Data != null && (e.Data.GetDataPresent(DataFormats.FileDrop) ||
                                   e.Data.GetDataPresent(typeof(PhotoPaneDragData))))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Over empty card-panel space, a pane payload targets the end of the list: the last card
        /// becomes the drag target with the after flag set, so PaintCard draws its right-edge bar.
        /// With no cards, the target is null. External files keep the Copy effect and get no hint.
        /// </summary>
        private void CardsDragOver(object? sender, DragEventArgs e) {
            if (e.Data?.GetDataPresent(typeof(PhotoPaneDragData)) != true) {
                if (e.Data?.GetDataPresent(DataFormats.FileDrop) == true) e.Effect = DragDropEffects.Copy;
                else e.Effect = DragDropEffects.None;
                return;
            }
            e.Effect = DragDropEffects.Move;
            // 空白处：指示插入到最后一张卡之后
            var last = _cardPanel!.Controls.OfType<Panel>().LastOrDefault();
            if (last != _dragOverCard) {
                var previous = _dragOverCard;
                _dragOverCard = last;
                _dragAfterSet = true;
                if (previous != null && !previous.IsDisposed) previous.Invalidate();
                if (_dragOverCard != null && !_dragOverCard.IsDisposed) _dragOverCard.Invalidate();
            }
            ShowDropHint(Localization.apb + (LocalizationService.IsEnglish ? Localization.apc : Localization.apC), e.X, e.Y);
        }

        /// <summary>
        /// Ignores leave events raised while the cursor is still inside the panel, such as when it
        /// moves onto a card.
        /// </summary>
        private void CardsDragLeave(object? sender, EventArgs e) {
            var p = _cardPanel!.PointToClient(Cursor.Position);
            if (_cardPanel.ClientRectangle.Contains(p)) return;
            ClearDragOverCard();
            _dropHintLabel!.Visible = false;
        }

        /// <summary>
        /// Places the hint 16 pixels right of and 20 below the cursor in pane coordinates, clamped
        /// so it stays inside the pane. Example: pane 400 wide, hint 150 wide, cursor at x=300: 316
        /// clamps to 400 - 150 - 16 = 234. Math.Max(8, ...) keeps the clamp's upper bound at least
        /// its lower bound when the hint is wider than the pane, since Math.Clamp throws if min
        /// exceeds max.
        /// </summary>
        private void ShowDropHint(string text, int screenX, int screenY) {
            var p = PointToClient(new Point(screenX, screenY));
            _dropHintLabel!.Text = text;
            int x = Math.Clamp(p.X + 16, 8, Math.Max(8, Width - _dropHintLabel.PreferredWidth - 16));
            int y = Math.Clamp(p.Y + 20, 8, Math.Max(8, Height - _dropHintLabel.PreferredHeight - 8));
            _dropHintLabel.Location = new Point(x, y);
            _dropHintLabel.Visible = true;
            _dropHintLabel.BringToFront();
        }

        /// <summary>
        /// Clears the shared drag target and repaints the card that held it, so its insertion bar
        /// disappears.
        /// </summary>
        private void ClearDragOverCard() {
            if (_dragOverCard == null) return;
            var previous = _dragOverCard;
            _dragOverCard = null;
            if (!previous.IsDisposed) previous.Invalidate();
        }

        // 卡片区空白处接收拖放：本窗格的卡移到末尾，其他窗格的卡追加到末尾，外部文件导入为图片
        private void CardsDragDrop(object? sender, DragEventArgs e) {
            // For a card from this pane, the move happens only if it is not already last: [A,B,C]
            // with A dropped gives [B,C,A]. Both pane paths mark the project dirty. Dropped files
            // are added one by one through AddImageItem; in replace mode only the first file
            // replaces the selection.
            _dropHintLabel!.Visible = false;
            ClearDragOverCard();
            if (e.Data?.GetDataPresent(typeof(PhotoPaneDragData)) == true) {
                var src = (PhotoPaneDragData)e.Data.GetData(typeof(PhotoPaneDragData))!;
                if (src.SourcePane == this) {
                    var fromIdx = _items.FindIndex(i => i.Id == src.Item.Id);
                    if (fromIdx >= 0 && fromIdx != _items.Count - 1) {
                        var moved = _items[fromIdx];
                        _items.RemoveAt(fromIdx);
                        _items.Add(moved);
                        for (int k = 0; k < _items.Count; k++) _items[k].OrderIndex = k;
                        _svc.MarkDirty();
                        PhotosReordered?.Invoke(_items);
                        RefreshCards();
                    }
                    return;
                }
                // 跨窗格：从源窗格移除后追加
                src.SourcePane.RemoveItemSilent(src.Item);
                _items.Add(src.Item);
                for (int k = 0; k < _items.Count; k++) _items[k].OrderIndex = k;
                _svc.MarkDirty();
                UpdateCountLabel();
                PhotosReordered?.Invoke(_items);
                RefreshCards();
                return;
            }
            if (e.Data?.GetDataPresent(DataFormats.FileDrop) == true) {
                // The extension check ignores case, so .JPG and .jpg both pass. Other files in the
                // drop are skipped, and a drop with no image files does nothing.
                var files = ((string[])e.Data.GetData(DataFormats.FileDrop)!)
                    .Where(f => new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }
                        .Contains(Path.GetExtension(f), StringComparer.OrdinalIgnoreCase)).ToList();
                if (files.Count == 0) return;
                if (ReplaceSelectedChecked && _selectedItem != null) {
                    var savedPath = SaveFileImageHandler != null ? SaveFileImageHandler(files[0]) : SaveFileToPhotosDir(files[0]);
                    AddImageItem(savedPath, replaceItem: true, Path.GetFileNameWithoutExtension(files[0]));
                } else {
                    foreach (var file in files) {
                        var savedPath = SaveFileImageHandler != null ? SaveFileImageHandler(file) : SaveFileToPhotosDir(file);
                        AddImageItem(savedPath, replaceItem: false, Path.GetFileNameWithoutExtension(file));
                    }
                }
            }
        }

        // ----- Drag-and-drop state -----
        private Panel? _dragOverCard;
        /// <summary>
        /// True means insert after _dragOverCard; written by the DragOver handlers and read by
        /// CardDrop and PaintCard.
        /// </summary>
        private bool _dragAfterSet;

        /// <summary>
        /// Runs on the source pane during a cross-pane move. It removes the first item that matches
        /// by Id or, when the given item has a stored path, by equal StoredPath. It then clears the
        /// selection if it pointed at that item, renumbers, marks dirty and rebuilds. It asks for
        /// no confirmation and raises only PhotosReordered, not PhotoDeleted.
        /// </summary>
        public void RemoveItemSilent(PhotoItemModel item)
        {
            var existing = _items.FirstOrDefault(i => i.Id == item.Id ||
                (!string.IsNullOrEmpty(item.StoredPath) && i.StoredPath == item.StoredPath));
            if (existing != null)
                _items.Remove(existing);
            else
                _items.Remove(item);

            if (_selectedItem?.Id == item.Id)
            {
                _selectedItem = null;
                _selectedCard = null;
            }

            for (int i = 0; i < _items.Count; i++)
                _items[i].OrderIndex = i;

            _svc.MarkDirty();
            UpdateCountLabel();
            RefreshCards();
            PhotosReordered?.Invoke(_items);
        }

        /// <summary>
        /// Returns true when it handled the key. Ctrl+V and Ctrl+Shift+V paste only if the
        /// clipboard holds an image, so other pastes pass through. F2 renames the selection, and
        /// Delete deletes it after the usual confirmation.
        /// </summary>
        public bool HandleKeyDown(Keys keyData)
        {
            // 如果正在重命名，由 InlineRenameBox 处理
            if (_inlineRenameBox != null && _inlineRenameBox.Focused)
                return false;

            if ((keyData == (Keys.Control | Keys.Shift | Keys.V) || keyData == (Keys.Control | Keys.V)) &&
                Clipboard.ContainsImage())
            {
                PasteFromClipboard();
                return true;
            }

            if (keyData == Keys.F2 && _selectedItem != null)
            {
                RenameItem(_selectedItem);
                return true;
            }

            if (keyData == Keys.Delete && _selectedItem != null)
            {
                DeleteItem(_selectedItem);
                return true;
            }

            return false;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 位于分隔面板中且不是选中窗格时，不处理快捷键
            if (Parent is SplitterPanel && !IsSelectedPane)
                return base.ProcessCmdKey(ref msg, keyData);
            // Keys that HandleKeyDown does not handle fall through to the base implementation.
            if (HandleKeyDown(keyData))
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Action of the main add button: paste when the clipboard holds an image, otherwise open
        /// the file dialog. Screen capture and PDF import are reachable only from the arrow menu.
        /// </summary>
        private void CardPasteFromClipboard(object? sender, EventArgs e)
        {
            if (Clipboard.ContainsImage())
                PasteFromClipboard();
            else
                AddFromFile();
        }

        /// <summary>
        /// Outlines the hint label in the theme color after the label's own painting.
        /// </summary>
        private void DropHint_Paint(object? sender, PaintEventArgs e) {
            using var pen = new Pen(_themeColor, 1.5f);
            e.Graphics.DrawRectangle(pen, 0, 0, _dropHintLabel!.Width - 1, _dropHintLabel.Height - 1);
        }

        /// <summary>
        /// Draws a 3-pixel theme-colored frame inset by 1 pixel while this pane is the selected
        /// one; NotifyPaneClicked invalidates the pane so the frame follows changes.
        /// </summary>
        private void PaneBorder_Paint(object? sender, PaintEventArgs e) {
            if (_isSelectedPane) {
                using var pen = new Pen(_themeColor, 3f);
                e.Graphics.DrawRectangle(pen, 1, 1, Width - 3, Height - 3);
            }
        }
    }
}
