/*
 * Runs a modal dialog that copies plans, zones and tasks from a source project into the live
 * target project held by ProjectService, and lets the user reorder or delete items in the target.
 * The source is either a PNP file or the current project, loaded through MultiLevelTransferService
 * and shown as a filterable, checkable tree; the target tree is rebuilt from
 * ProjectService.Project after every change. Transfers start from the Transfer button or from a
 * drag onto the target tree, and both paths resolve a target sheet, zone and task before calling
 * ExecuteTransfer. All edits change the target project directly. A JSON snapshot taken in the
 * constructor is deserialized back on close unless the user saves, so discarding reverts every
 * change.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

public class DataTransferDialog : Form
{
    // === State ===
    private readonly ProjectService _projectService;
    /// <summary>
    /// Bound to the same ProjectService, so transfers write straight into the target project; it
    /// also holds the loaded source project, is cleaned up in OnFormClosing and disposed in
    /// Dispose.
    /// </summary>
    private readonly MultiLevelTransferService _transferService;
    /// <summary>
    /// Serialized once in the constructor before any edit can happen; OnFormClosing deserializes it
    /// to undo every transfer, delete and reorder when the dialog closes without saving.
    /// </summary>
    private readonly string _initialSnapshotJson; // initial project state JSON snapshot
    /// <summary>
    /// Once true, OnFormClosing neither prompts nor rolls back, so it must be set before Close is
    /// called.
    /// </summary>
    private bool _saved; // mark saved on apply
    /// <summary>
    /// Set only when a transfer created something or a delete or reorder ran; together with an
    /// unsaved state it is what triggers the save prompt on close.
    /// </summary>
    private bool _targetChanged; // did any mutation happen in target?
    /// <summary>
    /// Restored together with the snapshot, so discarding leaves the project's dirty flag exactly
    /// as it was when the dialog opened.
    /// </summary>
    private readonly bool _originalDirty; // original dirty state
    /// <summary>
    /// Kept separately from the text box so that switching the source mode back to file can reload
    /// the same file.
    /// </summary>
    private string? _sourcePath; // initial source path
    /// <summary>
    /// Filled when a drag starts in the source tree (checked nodes plus the dragged one) and handed
    /// to ExecuteTransfer on a cross-panel drop; drags inside the target tree do not update it.
    /// </summary>
    private List<TreeNode> _dragNodes = [];
    /// <summary>
    /// Relative image paths for the item being previewed, with duplicates skipped; _previewIndex
    /// points into this list and wraps around.
    /// </summary>
    private List<string> _previewImages = [];

    // === Source panel controls ===
    private RadioButton _rbCurrentProject = null!;
    private RadioButton _rbOtherProject = null!;
    private Panel _sourceFilePanel = null!;
    private TextBox _txtSourcePath = null!;
    private Button _btnBrowse = null!;
    private Label _lblSourceInfo = null!;
    private TextBox _txtSearch = null!;

    // === Conflict UI ===
    private TransferTreeView _sourceTree = null!;
    private Button _btnExpandSource = null!;
    private Button _btnCollapseSource = null!;
    private Button _btnCheckAll = null!;
    private Button _btnClearAll = null!;
    private Button _btnTransfer = null!;
    private Button _btnDelete = null!;
    private ComboBox _cboConflictPolicy = null!;

    // === Target panel controls ===
    private Label _lblTargetInfo = null!;
    private TransferTreeView _targetTree = null!;
    private Button _btnExpandTarget = null!;
    private Button _btnCollapseTarget = null!;
    private PictureBox _previewImage = null!;
    private Button _btnPrevImage = null!;
    private Button _btnNextImage = null!;
    private Label _lblImageCounter = null!;
    private Label _lblPreviewTitle = null!;
    private Label _lblPreviewDetails = null!;
    private Button _btnSave = null!;
    private Button _btnClose = null!;

    // === Drag & Drop ===
    private TreeNode? _dragNode;

    // === Preview ===
    private int _previewIndex;

    /// <summary>
    /// Chooses which side resolves image paths first in UpdatePreviewImage: the source project for
    /// source-tree items, the target data folder otherwise.
    /// </summary>
    private bool _previewIsSource;
    private bool _suppressCheck; // suppress event during programmatic check

    /// <summary>
    /// Throws on a null service. The order matters: the snapshot and dirty flag are captured before
    /// anything can change the project, and the controls must exist before LoadSource writes into
    /// them.
    /// </summary>
    public DataTransferDialog(ProjectService projectService, string? initialSourcePath = null)
    {
        _projectService = projectService ?? throw new ArgumentNullException(nameof(projectService));
        _transferService = new MultiLevelTransferService(_projectService);
        // Taken before BuildUI and before any source is loaded, so the snapshot reflects the
        // target exactly as it was when the dialog opened.
        _initialSnapshotJson = System.Text.Json.JsonSerializer.Serialize(_projectService.Project, ProjectService.JsonOpts);
        _originalDirty = _projectService.IsDirty;
        // An initial path is only loaded when the file exists; otherwise the dialog opens with no
        // source tree and the path is still remembered for the radio switch.
        BuildUI();
        _sourcePath = initialSourcePath;
        if (!string.IsNullOrEmpty(initialSourcePath) && File.Exists(initialSourcePath))
        {
            _rbCurrentProject.Checked = true;
            LoadSource(initialSourcePath);
        }
        else
        {
            _rbCurrentProject.Checked = true;
        }

        // First build of the target tree; with no prior nodes this counts as the initial load, so
        // the whole tree is expanded.
        RefreshTargetTree(null);
    }

    /// <summary>
    /// The theme calls need native window handles, so they run here after the base call and not in
    /// BuildUI.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);
        ThemeManager.SetDarkControlTheme(_sourceTree.Handle);
        ThemeManager.SetDarkControlTheme(_targetTree.Handle);
    }

    /// <summary>
    /// Runs for every close path (Close button, Escape, Update Project, title bar). Yes behaves
    /// like Update Project; No falls through to the rollback; Cancel aborts the close before
    /// rollback and staging cleanup.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        base.OnFormClosing(e);

        // Prompt if user made changes to target but hasn't saved
        if (!_saved && _targetChanged)
        {
            var en = LocalizationService.IsEnglish;
            var r = MessageBox.Show(
                en
                    ? "You have made changes to the target project. Do you want to save before closing?"
                    : "Bạn đã thay đổi dự án đích. Bạn có muốn lưu trước khi đóng không?",
                en ? "Unsaved Changes" : "Thay đổi chưa lưu",
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            // Marks as saved so the rollback below is skipped, and records the snapshot and dirty
            // state the same way the Update Project button does.
            if (r == DialogResult.Yes)
            {
                _saved = true;
                _projectService.RecordSnapshot();
                _projectService.MarkDirty();
                DialogResult = DialogResult.OK;
            }
            else if (r == DialogResult.Cancel)
            {
                // Returning here skips both the rollback and CleanupStaging, leaving the dialog
                // open with its edits intact.
                e.Cancel = true;
                return;
            }
        }

        // Rollback: restore target project from initial snapshot
        if (!_saved)
        {
            // Deserializing produces a fresh object graph, which replaces the edited project
            // wholesale; a failed or null result leaves the edited project in place.
            try
            {
                var restored = System.Text.Json.JsonSerializer.Deserialize<ZalrorenProject>(
                    _initialSnapshotJson, ProjectService.JsonOpts);
                if (restored != null)
                {
                    _projectService.Project = restored;
                    _projectService.IsDirty = _originalDirty;
                }
            }
            catch
            {
                // ignore restore errors
            }
        }

        // Runs after both a save and a discard, but not after a cancelled close.
        _transferService.CleanupStaging();
    }

    // ============================================================
    // UI Construction
    // ============================================================

    private void BuildUI()
    {
        // Builds the whole layout: header, footer buttons, a preview strip, and a three-column
        // body of source tree, action buttons and target tree.
        var en = LocalizationService.IsEnglish;
        Text = en ? "Zalroren - Transfer in Program" : "Zalroren - Chuyển trong chương trình";
        Size = new Size(1100, 720);
        MinimumSize = new Size(950, 600);
        StartPosition = FormStartPosition.CenterParent;
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;
        Font = new Font(Constants.DefaultFontFamily, 9.5f);

        // Header
        var headerPanel = new Panel
        {
            Dock = DockStyle.Top, Height = 40, BackColor = ThemeManager.SurfaceAlt, Padding = new Padding(14, 8, 14, 8)
        };
        var lblTitle = new Label
        {
            Text = en ? "Transfer In Project" : "Chuyển trong dự án",
            Font = new Font(Constants.DefaultFontFamily, 9.5f, FontStyle.Bold), ForeColor = ThemeManager.Primary,
            Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft
        };
        headerPanel.Controls.Add(lblTitle);

        // Footer
        var footerPanel = new Panel
        {
            Dock = DockStyle.Bottom, Height = 52, BackColor = ThemeManager.SurfaceAlt,
            Padding = new Padding(16, 9, 16, 9)
        };
        var btnClose = new Button
        {
            Text = en ? "Close" : "Đóng", Width = 95, Height = 34, Dock = DockStyle.Right,
            FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.Surface, ForeColor = ThemeManager.Text,
            Font = new Font(Constants.DefaultFontFamily, 9f),
            Cursor = Cursors.Hand
        };
        _btnClose = btnClose;
        btnClose.FlatAppearance.BorderColor = ThemeManager.Border;
        btnClose.Click += (_, _) => { Close(); };

        var btnSave = new Button
        {
            Text = en ? "Update Project" : "Cập nhật dự án", Width = 110, Height = 34, Dock = DockStyle.Right,
            FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(39, 174, 96), ForeColor = Color.White,
            Font = new Font(Constants.DefaultFontFamily, 9.5f, FontStyle.Bold), Cursor = Cursors.Hand
        };
        _btnSave = btnSave;
        btnSave.FlatAppearance.BorderSize = 0;
        // _saved is set before Close so that OnFormClosing skips both the unsaved-changes prompt
        // and the rollback to the initial snapshot.
        btnSave.Click += (_, _) =>
        {
            _saved = true;
            _projectService.RecordSnapshot();
            _projectService.MarkDirty();
            DialogResult = DialogResult.OK;
            Close();
        };

        // Right-docked controls added later take the outer edge first, so Close ends up rightmost,
        // then the spacer, then Update Project to its left.
        footerPanel.Controls.Add(btnSave);
        footerPanel.Controls.Add(new Panel { Dock = DockStyle.Right, Width = 10 });
        footerPanel.Controls.Add(btnClose);

        // ====== PREVIEW PANEL (BOTTOM) ======
        var previewPanel = new Panel
        {
            Dock = DockStyle.Bottom, Height = 118, BackColor = ThemeManager.Background,
            Padding = new Padding(12, 6, 12, 6)
        };
        // Draws a one-pixel border line across the top edge of the preview strip to separate it
        // from the body.
        previewPanel.Paint += (s, e) =>
        {
            using var p = new Pen(ThemeManager.Border);
            e.Graphics.DrawLine(p, 0, 0, previewPanel.Width, 0);
        };

        var previewRight = new Panel { Dock = DockStyle.Left, Width = 145, Padding = new Padding(0) };
        _previewImage = new PictureBox
        {
            Dock = DockStyle.Top, Height = 80, SizeMode = PictureBoxSizeMode.Zoom,
            BackColor = ThemeManager.SurfaceAlt, BorderStyle = BorderStyle.FixedSingle
        };

        // The counter label fills the space between the two arrow buttons; both buttons start
        // disabled until UpdatePreviewImage finds more than one image.
        var navPanel = new Panel { Dock = DockStyle.Bottom, Height = 26, Padding = new Padding(0, 2, 0, 0) };
        _btnPrevImage = new Button
        {
            Text = "<", Dock = DockStyle.Left, Width = 28, Height = 22, FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.SurfaceAlt, ForeColor = ThemeManager.Text,
            Font = new Font(Constants.DefaultFontFamily, 7.5f), Cursor = Cursors.Hand, Enabled = false
        };
        _btnPrevImage.FlatAppearance.BorderColor = ThemeManager.Border;
        _btnPrevImage.Click += (s, e) => PreviewNav(-1);
        _btnNextImage = new Button
        {
            Text = ">", Dock = DockStyle.Right, Width = 28, Height = 22, FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.SurfaceAlt, ForeColor = ThemeManager.Text,
            Font = new Font(Constants.DefaultFontFamily, 7.5f), Cursor = Cursors.Hand, Enabled = false
        };
        _btnNextImage.FlatAppearance.BorderColor = ThemeManager.Border;
        _btnNextImage.Click += (s, e) => PreviewNav(1);
        _lblImageCounter = new Label
        {
            Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font(Constants.DefaultFontFamily, 7.5f), ForeColor = ThemeManager.TextMuted,
            Text = en ? "No image" : "Không có ảnh"
        };
        navPanel.Controls.Add(_lblImageCounter);
        navPanel.Controls.Add(_btnPrevImage);
        navPanel.Controls.Add(_btnNextImage);
        previewRight.Controls.Add(_previewImage);
        previewRight.Controls.Add(navPanel);

        var previewLeft = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12, 0, 0, 0) };
        _lblPreviewTitle = new Label
        {
            Dock = DockStyle.Top, Height = 24, Font = new Font(Constants.DefaultFontFamily, 9.5f, FontStyle.Bold),
            ForeColor = ThemeManager.Text, Text = en ? "Select an item to preview" : "Chọn một mục để xem"
        };
        _lblPreviewDetails = new Label
        {
            Dock = DockStyle.Fill, Font = new Font(Constants.DefaultFontFamily, 9f),
            ForeColor = ThemeManager.TextMuted, Text = en ? "No content" : "Không có nội dung"
        };
        previewLeft.Controls.Add(_lblPreviewDetails);
        previewLeft.Controls.Add(_lblPreviewTitle);

        previewPanel.Controls.Add(previewLeft);
        previewPanel.Controls.Add(previewRight);

        // ====== BODY PANEL (FIXED - NO SPLITTERS) ======
        var bodyPanel = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 3,
            RowCount = 1,
            Padding = new Padding(12, 6, 12, 6)
        };
        // The source and target columns share the free width 47 to 53, while the middle action
        // column stays fixed at 130 pixels.
        bodyPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 47));
        bodyPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
        bodyPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 53));

        var sourcePanel = BuildSourcePanel();
        bodyPanel.Controls.Add(sourcePanel, 0, 0);

        var actionPanel = BuildActionPanel();
        bodyPanel.Controls.Add(actionPanel, 1, 0);

        var targetPanel = BuildTargetPanel();
        bodyPanel.Controls.Add(targetPanel, 2, 0);

        // The fill body is added first and the edge panels after it, so the header and footer take
        // their edges first, the preview sits above the footer, and the body gets the rest.
        Controls.Add(bodyPanel);
        Controls.Add(previewPanel);
        Controls.Add(footerPanel);
        Controls.Add(headerPanel);

        // Escape is also caught in ProcessCmdKey; both routes call Close, so the save prompt and
        // rollback still apply.
        CancelButton = _btnClose;
    }

    /// <summary>
    /// Escape closes the dialog even when a child control such as a tree or combo box has focus,
    /// going through the same OnFormClosing logic.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape)
        {
            Close();
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ============================================================
    // Source Panel
    // ============================================================

    private Panel BuildSourcePanel()
    {
        var en = LocalizationService.IsEnglish;
        var panel = new Panel { Dock = DockStyle.Fill };

        var radioPanel = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(0, 2, 0, 2) };
        // Despite the field name, this button carries the "Select Other Project" label and is the
        // file mode; _rbOtherProject carries "Use Current Project". SourceModeChanged only tests
        // _rbOtherProject.
        _rbCurrentProject = new RadioButton
        {
            Text = en ? "Select Other Project" : "Chọn dự án khác", Dock = DockStyle.Left, AutoSize = true,
            Checked = true, Cursor = Cursors.Hand, Font = new Font(Constants.DefaultFontFamily, 9f, FontStyle.Bold),
            ForeColor = ThemeManager.Text
        };
        // Both radios share one handler, which can run once per radio on a switch; it reads only
        // the current state, so a repeated run repeats the same load.
        _rbCurrentProject.CheckedChanged += SourceModeChanged;
        _rbOtherProject = new RadioButton
        {
            Text = en ? "Use Current Project" : "Dùng dự án hiện tại", Dock = DockStyle.Left, AutoSize = true,
            Margin = new Padding(12, 0, 0, 0), Cursor = Cursors.Hand,
            Font = new Font(Constants.DefaultFontFamily, 9f, FontStyle.Bold), ForeColor = ThemeManager.Text
        };
        _rbOtherProject.CheckedChanged += SourceModeChanged;
        radioPanel.Controls.Add(_rbOtherProject);
        radioPanel.Controls.Add(_rbCurrentProject);

        _sourceFilePanel = new Panel { Dock = DockStyle.Top, Height = 48, Padding = new Padding(0, 2, 0, 4) };
        var filePanel = new Panel { Dock = DockStyle.Top, Height = 26 };
        _btnBrowse = new Button
        {
            Text = en ? "Select File" : "Chọn tệp", Dock = DockStyle.Right, Width = 85, FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.SurfaceAlt, ForeColor = ThemeManager.Text,
            Font = new Font(Constants.DefaultFontFamily, 8.5f), Cursor = Cursors.Hand
        };
        _btnBrowse.FlatAppearance.BorderColor = ThemeManager.Border;
        _btnBrowse.Click += BrowseFile_Click;
        _txtSourcePath = new TextBox
        {
            Dock = DockStyle.Fill, ReadOnly = true, BackColor = ThemeManager.Background, ForeColor = ThemeManager.Text,
            BorderStyle = BorderStyle.FixedSingle, Font = new Font(Constants.DefaultFontFamily, 9f)
        };
        filePanel.Controls.Add(_txtSourcePath);
        filePanel.Controls.Add(_btnBrowse);
        _lblSourceInfo = new Label
        {
            Dock = DockStyle.Bottom, Height = 16, Font = new Font(Constants.DefaultFontFamily, 8f),
            ForeColor = ThemeManager.TextMuted, Text = en ? "No source selected" : "Chưa chọn nguồn"
        };
        _sourceFilePanel.Controls.Add(_lblSourceInfo);
        _sourceFilePanel.Controls.Add(filePanel);

        var searchPanel = new Panel { Dock = DockStyle.Top, Height = 58, Padding = new Padding(0, 4, 0, 4) };
        var searchBox = new Panel { Dock = DockStyle.Top, Height = 26 };
        _txtSearch = new TextBox
        {
            Dock = DockStyle.Fill, PlaceholderText = en ? "Search plans, zones, tasks..." : "Tìm bản vẽ, khu vực, công việc...",
            BackColor = ThemeManager.Background,
            ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle,
            Font = new Font(Constants.DefaultFontFamily, 9f)
        };
        _txtSearch.TextChanged += SearchText_Changed;
        searchBox.Controls.Add(_txtSearch);

        var toolbar = new FlowLayoutPanel
        {
            Dock = DockStyle.Bottom, Height = 26, WrapContents = false, Padding = new Padding(0, 2, 0, 0)
        };
        // Check All and Clear All set the roots' Checked state, which raises AfterCheck and
        // cascades down each subtree as well as the explicit recursion.
        _btnExpandSource = CreateSmallButton(en ? "Expand" : "Mở rộng", () => _sourceTree.ExpandAll());
        _btnCollapseSource = CreateSmallButton(en ? "Collapse" : "Thu gọn", CollapseWithPriority);
        _btnCheckAll = CreateSmallButton(en ? "Check All" : "Chọn tất cả", () => SetChildrenChecked(_sourceTree.Nodes, true));
        _btnClearAll = CreateSmallButton(en ? "Clear All" : "Bỏ chọn tất cả", () => SetChildrenChecked(_sourceTree.Nodes, false));
        toolbar.Controls.Add(_btnExpandSource);
        toolbar.Controls.Add(_btnCollapseSource);
        toolbar.Controls.Add(_btnCheckAll);
        toolbar.Controls.Add(_btnClearAll);

        searchPanel.Controls.Add(toolbar);
        searchPanel.Controls.Add(searchBox);

        // Checkboxes mark what to transfer; drops are disabled here because the source tree is
        // only ever a drag origin.
        _sourceTree = new TransferTreeView
        {
            Dock = DockStyle.Fill, CheckBoxes = true, ShowNodeToolTips = true, BackColor = ThemeManager.Background,
            ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle,
            Font = new Font(Constants.DefaultFontFamily, 9.5f), ItemHeight = 24, AllowDrop = false
        };
        _sourceTree.AfterCheck += SourceTree_AfterCheck;
        _sourceTree.AfterSelect += SourceTree_AfterSelect;
        _sourceTree.ItemDrag += SourceTree_ItemDrag;

        panel.Controls.Add(_sourceTree);
        panel.Controls.Add(searchPanel);
        panel.Controls.Add(_sourceFilePanel);
        panel.Controls.Add(radioPanel);

        return panel;
    }

    /// <summary>
    /// In current-project mode the browse button is disabled and the project itself is loaded as
    /// the source. In file mode the remembered path is reloaded if it still exists; otherwise the
    /// source tree is cleared.
    /// </summary>
    private void SourceModeChanged(object? sender, EventArgs e)
    {
        var en = LocalizationService.IsEnglish;
        if (_rbOtherProject.Checked)
        {
            _btnBrowse.Enabled = false;
            _txtSourcePath.Text = en ? "Current Project: " + _projectService.Project.Name : "Dự án hiện tại: " + _projectService.Project.Name;
            _transferService.LoadCurrentProjectAsSource();
            UpdateSourceInfo();
            RebuildSourceTree();
        }
        else
        {
            _btnBrowse.Enabled = true;
            _txtSourcePath.Text = _sourcePath ?? "";
            if (!string.IsNullOrEmpty(_sourcePath) && File.Exists(_sourcePath))
                LoadSource(_sourcePath);
            else
            {
                _lblSourceInfo.Text = en ? "No source loaded" : "Chưa tải nguồn";
                _sourceTree.Nodes.Clear();
            }
        }
    }

    /// <summary>
    /// Shows counts for the loaded source. For example, two plans with 3 and 2 zones, each zone
    /// holding 4 tasks, show "2 plans, 5 zones, 20 tasks"; null collections count as zero.
    /// </summary>
    private void UpdateSourceInfo()
    {
        var en = LocalizationService.IsEnglish;
        var p = _transferService.SourceProject;
        if (p == null)
        {
            _lblSourceInfo.Text = en ? "No source selected" : "Chưa chọn nguồn";
            return;
        }

        var totalPins = p.Sheets?.Sum(s => s.Pins?.Count ?? 0) ?? 0;
        var totalTasks = p.Sheets?.Sum(s => s.Pins?.Sum(pin => pin.Tasks?.Count ?? 0) ?? 0) ?? 0;
        _lblSourceInfo.Text = en
            ? $"Project: {p.Name}  |  {p.Sheets?.Count ?? 0} plans, {totalPins} zones, {totalTasks} tasks"
            : $"Dự án: {p.Name}  |  {p.Sheets?.Count ?? 0} bản vẽ, {totalPins} khu vực, {totalTasks} công việc";
    }

    // ============================================================
    // Action Panel (conflict policy + transfer button)
    // ============================================================

    private Panel BuildActionPanel()
    {
        var en = LocalizationService.IsEnglish;
        // The large top padding pushes the action buttons down, roughly level with the start of
        // the trees beside them.
        var panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(6, 60, 6, 10) };

        _btnTransfer = new Button
        {
            Text = en ? "Transfer>>" : "Chuyển>>", Dock = DockStyle.Top, Height = 38, FlatStyle = FlatStyle.Flat,
            BackColor = Color.FromArgb(41, 128, 185), ForeColor = Color.White,
            Font = new Font(Constants.DefaultFontFamily, 10f, FontStyle.Bold), Cursor = Cursors.Hand
        };
        _btnTransfer.FlatAppearance.BorderSize = 0;
        _btnTransfer.Click += DoTransfer_Click;

        _btnDelete = new Button
        {
            Text = en ? "Delete<<" : "Xóa<<", Dock = DockStyle.Top, Height = 34, FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.SurfaceAlt, ForeColor = Color.FromArgb(231, 76, 60),
            Font = new Font(Constants.DefaultFontFamily, 9.5f, FontStyle.Bold), Cursor = Cursors.Hand
        };
        _btnDelete.FlatAppearance.BorderColor = Color.FromArgb(231, 76, 60);
        _btnDelete.Click += DeleteFromTarget_Click;

        var conflictGroup = new GroupBox
        {
            Text = en ? "Conflict Policy" : "Chính sách xung đột", Dock = DockStyle.Top, Height = 65,
            ForeColor = ThemeManager.Text, Font = new Font(Constants.DefaultFontFamily, 8.5f),
            Padding = new Padding(6, 4, 6, 4),
            Margin = new Padding(0, 16, 0, 0)
        };
        _cboConflictPolicy = new ComboBox
        {
            Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList, BackColor = ThemeManager.SurfaceAlt,
            ForeColor = ThemeManager.Text,
            FlatStyle = FlatStyle.Flat, Font = new Font(Constants.DefaultFontFamily, 8.5f)
        };
        if (en)
        {
            // Item order is significant: ExecuteTransfer maps index 0 to asking each time and
            // indexes 1 to 3 to KeepBoth, Overwrite and KeepExisting.
            _cboConflictPolicy.Items.AddRange(["Ask each time on conflict", "Keep both", "Overwrite", "Keep existing"]);
        }
        else
        {
            _cboConflictPolicy.Items.AddRange(["Hỏi từng lần khi xung đột", "Giữ cả hai", "Ghi đè", "Giữ tồn tại"]);
        }

        _cboConflictPolicy.SelectedIndex = 0;
        conflictGroup.Controls.Add(_cboConflictPolicy);

        var hint = new Label
        {
            Text = en
                ? "Ctrl+click for multiple source items.\nDrag to reorder (Right-click for options)."
                : "Ctrl+click để chọn nhiều mục từ nguồn.\nKéo để thay đổi thứ tự (Chọn phải chuột để sắp xếp).",
            Dock = DockStyle.Bottom, Height = 60,
            Font = new Font(Constants.DefaultFontFamily, 8f), ForeColor = ThemeManager.TextMuted, TextAlign = ContentAlignment.MiddleCenter
        };

        // Top-docked controls added later sit higher, so the final order from the top is Transfer,
        // spacer, Delete, spacer, conflict policy, with the hint pinned at the bottom.
        panel.Controls.Add(hint);
        panel.Controls.Add(conflictGroup);
        panel.Controls.Add(new Panel { Dock = DockStyle.Top, Height = 10 });
        panel.Controls.Add(_btnDelete);
        panel.Controls.Add(new Panel { Dock = DockStyle.Top, Height = 8 });
        panel.Controls.Add(_btnTransfer);

        return panel;
    }

    // ============================================================
    // Target Panel
    // ============================================================

    private Panel BuildTargetPanel()
    {
        var en = LocalizationService.IsEnglish;
        var panel = new Panel { Dock = DockStyle.Fill };

        var tHeader = new Panel { Dock = DockStyle.Top, Height = 48, Padding = new Padding(0, 2, 0, 4) };
        var tTitle = new Label
        {
            Text = en ? "Target Project" : "Dự án đích", Dock = DockStyle.Top, Height = 18,
            Font = new Font(Constants.DefaultFontFamily, 9f, FontStyle.Bold), ForeColor = ThemeManager.Text
        };
        // Initial text only; RebuildTargetTree rewrites it after every change so the plan count
        // stays current.
        _lblTargetInfo = new Label
        {
            Dock = DockStyle.Fill, Font = new Font(Constants.DefaultFontFamily, 9.5f, FontStyle.Bold),
            ForeColor = Color.FromArgb(39, 174, 96),
            Text = (en ? "Project: " : "Dự án: ") + _projectService.Project.Name + (en ? "  |  " : "  |  ") +
                   (_projectService.Project.Sheets?.Count ?? 0) + (en ? " plans" : " bản vẽ"),
            TextAlign = ContentAlignment.MiddleLeft
        };
        tHeader.Controls.Add(_lblTargetInfo);
        tHeader.Controls.Add(tTitle);

        var toolbar = new Panel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(0, 4, 0, 4) };
        var toolFlow = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
        _btnExpandTarget = CreateSmallButton(en ? "Expand" : "Mở rộng", () => _targetTree.ExpandAll());
        _btnCollapseTarget = CreateSmallButton(en ? "Collapse" : "Thu gọn", CollapseTargetWithPriority);
        toolFlow.Controls.Add(_btnExpandTarget);
        toolFlow.Controls.Add(_btnCollapseTarget);
        toolbar.Controls.Add(toolFlow);

        // HideSelection is off so the highlighted drop or transfer target stays visible while the
        // user works in the source tree; AllowDrop enables both cross-panel drops and in-tree
        // reordering.
        _targetTree = new TransferTreeView
        {
            Dock = DockStyle.Fill, ShowNodeToolTips = true, HideSelection = false, BackColor = ThemeManager.Background,
            ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.FixedSingle,
            Font = new Font(Constants.DefaultFontFamily, 9.5f), ItemHeight = 24, AllowDrop = true
        };
        _targetTree.AfterSelect += TargetTree_AfterSelect;
        _targetTree.DragEnter += TargetTree_DragEnter;
        _targetTree.DragOver += TargetTree_DragOver;
        _targetTree.DragLeave += TargetTree_DragLeave;
        _targetTree.DragDrop += TargetTree_DragDrop;
        _targetTree.ItemDrag += TargetTree_ItemDrag;
        // Pressing Delete in the target tree runs the same deletion path as the Delete button.
        _targetTree.KeyDown += TargetTree_KeyDown;

        panel.Controls.Add(_targetTree);
        panel.Controls.Add(toolbar);
        panel.Controls.Add(tHeader);

        return panel;
    }

    // ============================================================
    // Event Handlers — Source
    // ============================================================

    private void BrowseFile_Click(object? sender, EventArgs e)
    {
        var en = LocalizationService.IsEnglish;
        using var dlg = new OpenFileDialog
        {
            Title = en ? "Select source PNP file" : "Chọn tệp PNP nguồn",
            Filter = Constants.DialogPnpFilter
        };
        // A cancelled dialog leaves the previous path and source tree untouched.
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        _sourcePath = dlg.FileName;
        LoadSource(dlg.FileName);
    }

    /// <summary>
    /// The path text, info label and tree are only updated after LoadSourcePnp returns without
    /// throwing; any exception is shown to the user and the wait cursor is always reset.
    /// </summary>
    private void LoadSource(string path)
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            _transferService.LoadSourcePnp(path);
            _txtSourcePath.Text = path;
            UpdateSourceInfo();
            RebuildSourceTree();
        }
        catch (Exception ex)
        {
            MessageBox.Show(
                $"Cannot load file:\n{ex.Message}", "Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    private void SearchText_Changed(object? sender, EventArgs e)
    {
        RebuildSourceTree();
    }

    /// <summary>
    /// Rebuilt from scratch on every search keystroke. A plan is kept if it matches or has kept
    /// zones; a zone is kept if it or its plan matches, or it has kept tasks; a task is kept if it,
    /// its zone or its plan matches.
    /// </summary>
    private void RebuildSourceTree()
    {
        _sourceTree.BeginUpdate();
        _sourceTree.Nodes.Clear();

        var source = _transferService.SourceProject;
        if (source?.Sheets == null)
        {
            _sourceTree.EndUpdate();
            return;
        }

        // Both the query and every compared text are lowercased and stripped of diacritics, so a
        // query without accents still finds accented Vietnamese names.
        var originalQuery = _txtSearch.Text.Trim().ToLowerInvariant();
        var query = RemoveDiacritics(originalQuery);
        Regex? wildcard = null;
        // Regex.Escape turns * and ? into \* and \?, which are then swapped for .* and ., and the
        // pattern is anchored at both ends. For example "ph*ng" becomes "^ph.*ng$" and must match
        // the whole normalized text.
        if (query.Contains('*') || query.Contains('?'))
        {
            var pattern = "^" + Regex.Escape(query)
                .Replace(@"\*", ".*")
                .Replace(@"\?", ".") + "$";
            try
            {
                wildcard = new Regex(pattern, RegexOptions.IgnoreCase);
            }
            catch
            {
            }
        }

        var en = LocalizationService.IsEnglish;

        foreach (var sheet in source.Sheets)
        {
            var sheetPasses = MatchText(sheet.Name, query, wildcard);
            var sheetNode = new TreeNode(
                $"{Constants.EmojiPlan} {sheet.Name}  ({sheet.Pins?.Count ?? 0} {(en ? "zones" : "khu vực")})")
            {
                Tag = sheet,
                ToolTipText = (en ? "Plan: " : "Bản vẽ: ") + sheet.Name
            };

            if (sheet.Pins != null)
                foreach (var pin in sheet.Pins)
                {
                    var zonePasses = MatchText(pin.Name, query, wildcard) || MatchText(pin.Code, query, wildcard);
                    var zoneNode = new TreeNode(
                        $"{Constants.EmojiZone} {pin.Name}  ({pin.Tasks?.Count ?? 0} {(en ? "tasks" : "công việc")})")
                    {
                        Tag = pin,
                        ToolTipText = (en ? "Zone: " : "Khu vực: ") + pin.Name + " | " + (pin.Code ?? "-")
                    };

                    if (pin.Tasks != null)
                        foreach (var task in pin.Tasks)
                        {
                            var taskPasses = MatchText(task.Title, query, wildcard) ||
                                             MatchText(task.Assignee, query, wildcard) ||
                                             MatchText(task.WorkType, query, wildcard);
                            // A matching plan or zone pulls in all its tasks, so searching for a
                            // plan name shows its complete contents.
                            if (taskPasses || zonePasses || sheetPasses)
                            {
                                var taskNode = new TreeNode($"{task.Title} ({task.Progress}%)")
                                    { Tag = task };
                                taskNode.ToolTipText = (en ? "Task: " : Constants.VnTask) + task.Title +
                                                       Constants.PromptNewLine + (en ? "Progress: " : "Tiến độ: ") +
                                                       task.Progress + "% | " +
                                                       (en ? "Assignee: " : "Người phụ trách: ") + task.Assignee;
                                zoneNode.Nodes.Add(taskNode);
                            }
                        }

                    // A zone that does not match itself still appears when one of its tasks
                    // matched, giving that task a path back to its plan.
                    if (zonePasses || sheetPasses || zoneNode.Nodes.Count > 0)
                        sheetNode.Nodes.Add(zoneNode);
                }

            if (sheetPasses || sheetNode.Nodes.Count > 0)
                _sourceTree.Nodes.Add(sheetNode);
        }

        // Filtered results are always fully expanded so matches deep in the tree are visible.
        _sourceTree.ExpandAll();
        _sourceTree.EndUpdate();
    }

    /// <summary>
    /// An empty query matches everything and an empty text matches nothing. A match is then a plain
    /// substring match, then every space-separated token being present in any order, then the
    /// wildcard pattern when one was built.
    /// </summary>
    private static bool MatchText(string? text, string normQuery, Regex? wildcard)
    {
        if (string.IsNullOrWhiteSpace(normQuery)) return true;
        if (string.IsNullOrWhiteSpace(text)) return false;

        var lowerText = text.ToLowerInvariant();
        var normText = RemoveDiacritics(lowerText);

        if (normText.Contains(normQuery, StringComparison.OrdinalIgnoreCase)) return true;

        // Tokens catch reordered words: query "khu tang" is not a substring of "tang 2 khu a", but
        // both tokens occur in it, so it matches. A single-word query skips this step.
        var tokens = normQuery.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (tokens.Length > 1 && tokens.All(t => normText.Contains(t, StringComparison.OrdinalIgnoreCase)))
            return true;

        if (wildcard != null && wildcard.IsMatch(normText)) return true;

        return false;
    }

    /// <summary>
    /// Decomposes to FormD, drops the combining marks, then recomposes. For example "Tiến độ"
    /// becomes "Tien do". Null and empty input are returned unchanged.
    /// </summary>
    private static string RemoveDiacritics(string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var normalized = text.Normalize(NormalizationForm.FormD);
        var sb = new System.Text.StringBuilder();
        foreach (var c in normalized)
        {
            var category = CharUnicodeInfo.GetUnicodeCategory(c);
            if (category != UnicodeCategory.NonSpacingMark)
            {
                sb.Append(c);
            }
        }

        // The stroked d is its own letter and not a base letter plus a mark, so decomposition
        // leaves it alone and it must be replaced by hand.
        return sb.ToString().Normalize(NormalizationForm.FormC).Replace('đ', 'd').Replace('Đ', 'D');
    }

    // ============================================================
    // Event Handlers — Target
    // ============================================================

    private void RefreshTargetTree(object? itemsToSelect = null)
    {
        // Normalizes the selection argument. Null means no selection, a sequence of objects is
        // passed through, and any single object, including a bare Guid, is wrapped in a
        // one-element array.
        if (itemsToSelect == null)
        {
            RebuildTargetTree(null);
            return;
        }

        if (itemsToSelect is IEnumerable<object> items)
        {
            RebuildTargetTree(items);
            return;
        }

        RebuildTargetTree(new[] { itemsToSelect });
    }

    /// <summary>
    /// Rebuilds the target tree from ProjectService.Project while keeping expanded plans and zones
    /// expanded, then selects, reveals and previews the given items. Items match by reference or by
    /// Id, so objects from a freshly restored or rebuilt project are still found.
    /// </summary>
    private void RebuildTargetTree(IEnumerable<object>? itemsToSelect)
    {
        _targetTree.BeginUpdate();

        // Preserve expanded states before clearing
        var expandedGuids = new HashSet<Guid>();
        // With no nodes before the rebuild, nothing has been expanded yet, so the whole tree is
        // expanded below.
        var isInitialLoad = _targetTree.Nodes.Count == 0;
        var ctx = new PreserveTreeState { GuidSet = expandedGuids };
        // Expanded plans and zones are recorded by Id before the nodes are cleared, since the new
        // nodes are new objects.
        SavePreserveTreeState(_targetTree.Nodes, ref ctx);

        _targetTree.Nodes.Clear();

        var target = _projectService.Project;
        if (target?.Sheets == null)
        {
            _targetTree.EndUpdate();
            return;
        }

        var en = LocalizationService.IsEnglish;
        _lblTargetInfo.Text = (en ? "Project: " : "Dự án: ") + target.Name + (en ? "  |  " : "  |  ") +
                              target.Sheets.Count + (en ? " plans" : " bản vẽ");

        // Nulls are dropped. Plans, zones, tasks and raw Guids contribute Ids; other objects can
        // still match by reference through the Any checks below.
        var selectedItems =
            itemsToSelect == null ? new List<object>() : itemsToSelect.Where(i => i != null).ToList();
        var selectedIds = new HashSet<Guid>();
        foreach (var item in selectedItems)
            switch (item)
            {
                case FloorPlanSheet sheet:
                    selectedIds.Add(sheet.Id);
                    break;
                case Pin pin:
                    selectedIds.Add(pin.Id);
                    break;
                case TaskItem task:
                    selectedIds.Add(task.Id);
                    break;
                case Guid g:
                    selectedIds.Add(g);
                    break;
            }

        var selectedNodes = new List<TreeNode>();

        foreach (var sheet in target.Sheets)
        {
            // The active plan is marked with an arrow suffix and a blue color so the user can see
            // where zone transfers land by default.
            var isActiveSheet = sheet == _projectService.ActiveSheet;
            var sheetNode = new TreeNode(Constants.EmojiPlan + Constants.StrSpace + sheet.Name + " (" +
                                         (en
                                             ? $"{sheet.Pins?.Count ?? 0} zones"
                                             : $"{sheet.Pins?.Count ?? 0} khu vực") + ")" +
                                         (isActiveSheet ? " " + Constants.EmojiArrowLeft + " current" : ""))
            {
                Tag = sheet,
                ForeColor = isActiveSheet ? Color.FromArgb(41, 128, 185) : ThemeManager.Text
            };

            if (selectedItems.Any(i => i == sheet) || selectedIds.Contains(sheet.Id))
                selectedNodes.Add(sheetNode);

            if (sheet.Pins != null)
                foreach (var pin in sheet.Pins)
                {
                    var zoneNode = new TreeNode(Constants.EmojiZone + Constants.StrSpace + pin.Name + " (" +
                                                (en
                                                    ? $"{pin.Tasks?.Count ?? 0} tasks"
                                                    : $"{pin.Tasks?.Count ?? 0} công việc") + ")")
                    {
                        Tag = pin
                    };

                    if (selectedItems.Any(i => i == pin) || selectedIds.Contains(pin.Id))
                        selectedNodes.Add(zoneNode);

                    if (pin.Tasks != null)
                        foreach (var task in pin.Tasks)
                        {
                            var taskNode =
                                new TreeNode($"{task.Title} ({task.Progress}%)")
                                    { Tag = task };

                            if (selectedItems.Any(i => i == task) || selectedIds.Contains(task.Id))
                                selectedNodes.Add(taskNode);

                            zoneNode.Nodes.Add(taskNode);
                        }

                    sheetNode.Nodes.Add(zoneNode);
                    if (expandedGuids.Contains(pin.Id)) zoneNode.Expand();
                }

            _targetTree.Nodes.Add(sheetNode);

            // The && binds tighter than ||, so a plan is expanded if it was expanded before, or on
            // the initial load when it is the active plan.
            if (expandedGuids.Contains(sheet.Id) || isInitialLoad && isActiveSheet)
                sheetNode.Expand();
        }

        // On the initial load the saved set is always empty, so the whole tree is expanded.
        if (isInitialLoad && expandedGuids.Count == 0)
            _targetTree.ExpandAll();

        // Every ancestor of a selected node is expanded so it is visible, and a selected plan or
        // zone also shows its children. The first match becomes the focused node and drives the
        // preview.
        if (selectedNodes.Count > 0)
        {
            foreach (var node in selectedNodes)
            {
                for (var p = node.Parent; p != null; p = p.Parent)
                    p.Expand();
                if (node.Nodes.Count > 0)
                    node.Expand();
            }

            _targetTree.SetMultiSelectedNodes(selectedNodes);
            var first = selectedNodes.FirstOrDefault();
            if (first != null)
            {
                _targetTree.SelectedNode = first;
                first.EnsureVisible();
                ShowPreview(first.Tag);
            }

            _targetTree.Focus();
        }
        else if (_targetTree.Nodes.Count > 0 && _targetTree.SelectedNode == null)
        {
            // With nothing to select, the first plan becomes the selected node so the Transfer
            // button and Delete key always have a target.
            _targetTree.ClearMultiSelection();
            _targetTree.SelectedNode = _targetTree.Nodes[0];
        }

        _targetTree.EndUpdate();
        _targetTree.Invalidate();
    }

    /// <summary>
    /// Checking or clearing a node applies the same state to its whole subtree.
    /// </summary>
    private void SourceTree_AfterCheck(object? sender, TreeViewEventArgs e)
    {
        if (_suppressCheck || e.Node == null) return;
        // Setting child.Checked raises AfterCheck again for every child; the flag stops those
        // nested events from re-walking subtrees that the outer call already handles.
        _suppressCheck = true;
        SetChildrenChecked(e.Node, e.Node.Checked);
        _suppressCheck = false;
    }

    /// <summary>
    /// Callers must pass a non-null node; the null-forgiving operator means a null would throw on
    /// the Nodes access.
    /// </summary>
    private static void SetChildrenChecked(TreeNode? node, bool chk)
    {
        foreach (TreeNode child in node!.Nodes)
        {
            child.Checked = chk;
            SetChildrenChecked(child, chk);
        }
    }

    private static void SetChildrenChecked(TreeNodeCollection nodes, bool chk)
    {
        foreach (TreeNode node in nodes)
        {
            node.Checked = chk;
            SetChildrenChecked(node, chk);
        }
    }

    private void SourceTree_AfterSelect(object? sender, TreeViewEventArgs e)
    {
        ShowPreview(e.Node?.Tag, true);
    }

    private void TargetTree_AfterSelect(object? sender, TreeViewEventArgs e)
    {
        ShowPreview(e.Node?.Tag);
    }

    /// <summary>
    /// Resets the image list and index, fills the title, details and image list for a plan, zone or
    /// task, then shows the first image. Any other tag, including null, shows the placeholder
    /// texts.
    /// </summary>
    private void ShowPreview(object? tag, bool isSource = false)
    {
        _previewIsSource = isSource;
        _previewImages.Clear();
        _previewIndex = 0;

        var en = LocalizationService.IsEnglish;

        if (tag is FloorPlanSheet sheet)
        {
            _lblPreviewTitle.Text = (en ? "Plan: " : "Bản vẽ: ") + sheet.Name;
            _lblPreviewDetails.Text = (en ? "Photos: " : "Số ảnh: ") + (sheet.Photos?.Count ?? 0) + Constants.StrComma + (en ? "Zones: " : "Số khu vực: ") + (sheet.Pins?.Count ?? 0) + "\n" + (en ? "Path: " : "Đường dẫn: ") + sheet.ImagePath;

            // The plan image comes first, then each plan photo not already in the list.
            if (!string.IsNullOrEmpty(sheet.ImagePath)) _previewImages.Add(sheet.ImagePath);
            if (sheet.Photos != null)
                foreach (var p in sheet.Photos)
                    if (!string.IsNullOrEmpty(p.ImagePath) && !_previewImages.Contains(p.ImagePath))
                        _previewImages.Add(p.ImagePath);
        }
        else if (tag is Pin pin)
        {
            _lblPreviewTitle.Text = (en ? "Zone: " : "Khu vực: ") + pin.Name + " (" + (pin.Code ?? "-") + ")";
            // A negative RelX stands for a zone with no position; otherwise both relative
            // coordinates are shown to three decimals, for example "0.250, 0.600".
            var coord = pin.RelX >= 0 ? $"{pin.RelX:F3}, {pin.RelY:F3}" : (en ? "Not set" : "Chưa đặt");
            _lblPreviewDetails.Text = "Shape: " + pin.ShapeType + " | Coordinate: " + coord + "\n" +
                                      (en ? "Tasks: " : "Công việc: ") + (pin.Tasks?.Count ?? 0) + Constants.StrComma +
                                      (en ? "Photos: " : "Số ảnh: ") + (pin.Photos?.Count ?? 0);

            // The avatar photo takes priority over the zone image and is listed first, followed by
            // any remaining photos.
            var avatarPath = pin.GetAvatarPhoto()?.ImagePath ?? pin.ZoneImagePath;
            if (!string.IsNullOrEmpty(avatarPath)) _previewImages.Add(avatarPath);
            if (pin.Photos != null)
                foreach (var p in pin.Photos)
                    if (!string.IsNullOrEmpty(p.ImagePath) && !_previewImages.Contains(p.ImagePath))
                        _previewImages.Add(p.ImagePath);
        }
        else if (tag is TaskItem task)
        {
            _lblPreviewTitle.Text = $"{(en ? "Task: " : "Công việc: ")}{task.Title} ({task.Progress}%)";
            _lblPreviewDetails.Text = (en ? "Work Type: " : Constants.VnWorkType) + task.WorkType + Constants.StrComma + (en ? "Assignee: " : "Người phụ trách: ") + task.Assignee + Constants.StrComma + (en ? "Status: " : Constants.VnStatus) + task.Status +
                                      "\n" + task.StartDate + " Days: " + task.DurationDays + " End: " + task.EndDate +
                                      (!string.IsNullOrEmpty(task.Notes) ? "\nNotes: " + task.Notes : "");

            // Before images come first, then after images, each path appearing only once.
            foreach (var p in task.ImagePaths)
                if (!string.IsNullOrEmpty(p) && !_previewImages.Contains(p))
                    _previewImages.Add(p);
            foreach (var p in task.AfterImagePaths)
                if (!string.IsNullOrEmpty(p) && !_previewImages.Contains(p))
                    _previewImages.Add(p);
        }
        else
        {
            _lblPreviewTitle.Text = en ? "Select an item to preview" : "Chọn một mục để xem";
            _lblPreviewDetails.Text = en ? "No content" : "Không có nội dung";
        }

        UpdatePreviewImage();
    }

    /// <summary>
    /// Steps through the list with wrap-around. With 3 images at index 0, a step of -1 gives (0 - 1
    /// + 3) % 3 = 2, the last image; a step of +1 from index 2 gives 0.
    /// </summary>
    private void PreviewNav(int dir)
    {
        if (_previewImages.Count == 0) return;
        _previewIndex = (_previewIndex + dir + _previewImages.Count) % _previewImages.Count;
        UpdatePreviewImage();
    }

    /// <summary>
    /// Shows the image at _previewIndex, updates the counter, and enables the arrows only when
    /// there is more than one image. An image that cannot be found or decoded leaves the box empty
    /// and does not report an error.
    /// </summary>
    private void UpdatePreviewImage()
    {
        // The previous bitmap is disposed before being replaced so repeated previews do not keep
        // GDI handles open.
        _previewImage.Image?.Dispose();
        _previewImage.Image = null;

        var en = LocalizationService.IsEnglish;
        if (_previewImages.Count == 0)
        {
            _lblImageCounter.Text = en ? "No image" : "Không có ảnh";
            _btnPrevImage.Enabled = false;
            _btnNextImage.Enabled = false;
            return;
        }

        _lblImageCounter.Text = $"{_previewIndex + 1} / {_previewImages.Count}";
        _btnPrevImage.Enabled = _previewImages.Count > 1;
        _btnNextImage.Enabled = _previewImages.Count > 1;

        var path = _previewImages[_previewIndex];
        // Resolves against the owning side first, then the other side, because a transferred item
        // in the target can still refer to an image that only exists in the source folder.
        var fullPath = _previewIsSource ? _transferService.ResolveSourcePath(path) : _projectService.ResolveDataPath(path);
        if (!File.Exists(fullPath))
        {
            fullPath = _previewIsSource ? _projectService.ResolveDataPath(path) : _transferService.ResolveSourcePath(path);
        }

        if (File.Exists(fullPath))
        {
            try
            {
                // A Bitmap built from a stream needs that stream for its lifetime, so it is copied
                // into a new Bitmap and the file is closed right away; ReadWrite sharing lets
                // files that are open elsewhere be read.
                using var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using var bmp = new Bitmap(fs);
                _previewImage.Image = new Bitmap(bmp);
            }
            catch
            {
            }
        }
    }

    // ============================================================
    // Transfer Actions
    // ============================================================

    private void DoTransfer_Click(object? sender, EventArgs e)
    {
        // Transfers checked source items, or the selected source node, to the place picked in the
        // target tree. A selected task means "insert at this task", a selected zone means "into
        // this zone", a selected plan means "into this plan".
        var en = LocalizationService.IsEnglish;

        var selectedItems = GetCheckedSourceItems();
        if (selectedItems.Count == 0)
        {
            MessageBox.Show(
                en ? "Please check at least one item in the source tree." : "Vui lòng chọn ít nhất một mục trong cây nguồn.",
                en ? "Notice" : "Thông báo",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        var targetNode = _targetTree.SelectedNode;

        // Determine target sheet
        FloorPlanSheet? targetSheet = null;
        Pin? targetPin = null;
        TaskItem? targetTask = null;

        // The target node's ancestors supply the missing levels: a zone's parent is its plan, and
        // a task's parent and grandparent are its zone and plan.
        if (targetNode?.Tag is FloorPlanSheet ts)
        {
            targetSheet = ts;
        }
        else if (targetNode?.Tag is Pin tp)
        {
            targetPin = tp;
            targetSheet = targetNode.Parent?.Tag as FloorPlanSheet;
        }
        else
        {
            var targetTaskNode = targetNode?.Tag as TaskItem;
            if (targetTaskNode != null)
            {
                targetTask = targetTaskNode;
                targetPin = targetNode?.Parent?.Tag as Pin;
                targetSheet = targetNode?.Parent?.Parent?.Tag as FloorPlanSheet;
            }
        }

        // When only a zone is known, its plan is searched for in the project; failing that, the
        // active plan and then the first plan are used.
        if (targetSheet == null && targetPin != null)
            targetSheet = _projectService.Project.Sheets?.FirstOrDefault(s => s.Pins != null && s.Pins.Contains(targetPin));

        if (targetSheet == null)
        {
            targetSheet = _projectService.ActiveSheet ?? _projectService.Project.Sheets?.FirstOrDefault();
        }

        ExecuteTransfer(selectedItems, targetSheet, targetPin, targetTask);
    }

    /// <summary>
    /// Collects checked nodes without descending into checked ones, so a checked plan is
    /// transferred once as a whole and not again as its zones and tasks. With nothing checked the
    /// selected source node is used.
    /// </summary>
    private List<TreeNode> GetCheckedSourceItems()
    {
        var ctx = new SourceSelectContext { Items = new List<TreeNode>() };
        CollectCheckedNodes(_sourceTree.Nodes, ref ctx);

        if (ctx.Items.Count == 0 && _sourceTree.SelectedNode != null)
            ctx.Items.Add(_sourceTree.SelectedNode);

        return ctx.Items;
    }

    /// <summary>
    /// Transfers each node by the type in its Tag and collects what was created so the target tree
    /// can select it afterwards. Nodes whose needed target level cannot be found are skipped
    /// without a message.
    /// </summary>
    private void ExecuteTransfer(
        List<TreeNode> nodes, FloorPlanSheet? targetSheet, Pin? targetPin, TaskItem? dropBeforeTask = null,
        bool dropInsertBelow = true)
    {
        var hasGlobal = false;
        // Index 0 yields null, which means the service is given ResolveConflictUI to ask the user
        // on each conflict; other indexes fix one answer for the whole batch.
        var choice = _cboConflictPolicy.SelectedIndex switch
        {
            1 => ConflictResolutionChoice.KeepBoth,
            2 => ConflictResolutionChoice.Overwrite,
            3 => ConflictResolutionChoice.KeepExisting,
            _ => (ConflictResolutionChoice?)null
        };

        // Both values are passed by ref and reused across the loop, so any change the service
        // makes to them carries over to the later items in the same batch; hasGlobal stays false
        // in this method.
        var optionChosen = choice.HasValue;
        var globalIdx = choice ?? ConflictResolutionChoice.KeepBoth;
        var createdObjects = new List<object>();

        try
        {
            Cursor = Cursors.WaitCursor;
            foreach (var node in nodes)
            {
                // Plans ignore the target position and are always added at the project level.
                if (node.Tag is FloorPlanSheet sheet)
                {
                    var success = _transferService.TransferPlan(sheet, choice, ResolveConflictUI,
                        ref optionChosen, ref globalIdx, hasGlobal, out var created);
                    if (success && created != null)
                        createdObjects.Add(created);
                }
                else if (node.Tag is Pin pin)
                {
                    // The fallback is written into the parameter, so every later zone in the same
                    // batch goes to the same plan.
                    if (targetSheet == null)
                        targetSheet = _projectService.ActiveSheet ?? _projectService.Project.Sheets?.FirstOrDefault();

                    if (targetSheet != null)
                    {
                        var sourceSheetOfPin = node.Parent?.Tag as FloorPlanSheet;
                        var success = _transferService.TransferZone(pin, targetSheet, true, choice, ResolveConflictUI,
                            ref optionChosen, ref globalIdx, hasGlobal, sourceSheetOfPin, targetPin, dropInsertBelow, out var created);
                        if (success && created != null)
                            createdObjects.Add(created);
                    }
                }
                else if (node.Tag is TaskItem task)
                {
                    // Tasks fall back to the first zone of the target plan; if that plan has no
                    // zones the task is skipped.
                    if (targetPin == null)
                        targetPin = targetSheet?.Pins?.FirstOrDefault();

                    if (targetPin != null)
                    {
                        var sourcePinOfTask = node.Parent?.Tag as Pin;
                        var success = _transferService.TransferTask(task, targetPin, choice, ResolveConflictUI, ref optionChosen,
                            ref globalIdx, hasGlobal, sourcePinOfTask, dropBeforeTask, dropInsertBelow, out var created);
                        if (success && created != null)
                            createdObjects.Add(created);
                    }
                }
            }

            // Only actual creations count as a change; a batch where every conflict kept the
            // existing item does not trigger the save prompt.
            if (createdObjects.Count > 0)
                _targetChanged = true;

            // Always rebuilt, so the new items are selected and previewed, or the tree simply
            // refreshes when nothing was created.
            RebuildTargetTree(createdObjects);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Shows the conflict dialog modally and returns its Choice and ApplyToAll state, whichever way
    /// the dialog was closed.
    /// </summary>
    private ConflictResolutionChoice ResolveConflictUI(ConflictItemInfo info, out bool applyToAll)
    {
        using var dlg = new TransferConflictDialog(info);
        dlg.ShowDialog(this);
        applyToAll = dlg.ApplyToAll;
        return dlg.Choice;
    }

    // ============================================================
    // Delete from Target
    // ============================================================

    private void TargetTree_KeyDown(object? sender, KeyEventArgs e)
    {
        // Marked handled so the tree does not also process the Delete key.
        if (e.KeyCode == Keys.Delete)
        {
            DeleteFromTarget_Click(null, EventArgs.Empty);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Deletes from the live target project. Several selected items need one confirmation; a single
    /// task is removed without asking; a single zone or plan asks first; the last remaining plan is
    /// never removed.
    /// </summary>
    private void DeleteFromTarget_Click(object? sender, EventArgs e)
    {
        // Gather selected nodes: multi-selected, or single selected node
        var selectedNodes = _targetTree.MultiSelectedNodes.ToList();
        var singleNode = _targetTree.SelectedNode;
        // The multi-selection takes priority; the focused node is used only when nothing is
        // multi-selected.
        if (selectedNodes.Count == 0 && singleNode != null)
            selectedNodes.Add(singleNode);

        if (selectedNodes.Count == 0)
            // Nothing selected → nothing to do
            return;

        var en2 = LocalizationService.IsEnglish;

        // Ask for confirmation when deleting multiple items
        if (selectedNodes.Count > 1)
        {
            var msg = en2
                ? $"Delete {selectedNodes.Count} selected items from the target project?"
                : $"Xóa {selectedNodes.Count} mục đã chọn khỏi dự án đích?";
            if (MessageBox.Show(msg, en2 ? "Confirm Delete" : "Xác nhận xóa", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // Track the parent of the last deleted item to select it afterwards
            object? deletedParent = null;
            // Tasks are removed first, then zones, then plans, and the remaining tasks in a zone
            // are renumbered from 1. For example, removing B from A, B, C leaves A = 1 and C = 2.
            foreach (var node in selectedNodes.Where(nodeItem => nodeItem.Tag is TaskItem))
            {
                var task = (TaskItem)node.Tag!;
                var parentZone = node.Parent?.Tag as Pin;
                if (parentZone?.Tasks != null)
                {
                    parentZone.Tasks.Remove(task);
                    for (var i = 0; i < parentZone.Tasks.Count; i++)
                        parentZone.Tasks[i].OrderIndex = i + 1;
                    deletedParent = parentZone;
                }
            }

            foreach (var node in selectedNodes.Where(nodeItem => nodeItem.Tag is Pin))
            {
                var zone = (Pin)node.Tag!;
                if (node.Parent?.Tag is FloorPlanSheet parentSheet && parentSheet.Pins != null)
                {
                    parentSheet.Pins.Remove(zone);
                    deletedParent = parentSheet;
                }
            }

            foreach (var node in selectedNodes.Where(nodeItem => nodeItem.Tag is FloorPlanSheet))
            {
                var plan = (FloorPlanSheet)node.Tag!;
                // The check runs for each plan, so when every plan is selected all but the last
                // processed one are removed and that one is kept without a message.
                if ((_projectService.Project.Sheets?.Count ?? 0) > 1)
                {
                    _projectService.Project.Sheets?.Remove(plan);
                    // Deleting the active plan resets the active index to the first plan so
                    // ActiveSheet still points at a plan that exists.
                    if (_projectService.ActiveSheet == plan) _projectService.Project.ActiveSheetIndex = 0;
                    deletedParent = _projectService.Project.Sheets?.FirstOrDefault();
                }
                // If it's the last sheet, skip it silently
            }

            // The parent of the last removed item, or else the first plan, becomes the selection
            // after the rebuild.
            _projectService.MarkDirty();
            _targetChanged = true;
            _targetTree.ClearMultiSelection();
            // Show preview of the containing sheet or the first sheet
            RefreshTargetTree(deletedParent ?? _projectService.Project.Sheets?.FirstOrDefault());
            return;
        }

        // Single item deletion
        var tNode = selectedNodes[0];

        // Single tasks are removed without confirmation, and the remaining tasks are renumbered
        // the same way as in the multi-item path.
        if (tNode.Tag is TaskItem task2)
        {
            var parentZone = tNode.Parent?.Tag as Pin;
            if (parentZone?.Tasks != null)
            {
                parentZone.Tasks.Remove(task2);
                for (var i = 0; i < parentZone.Tasks.Count; i++)
                    parentZone.Tasks[i].OrderIndex = i + 1;

                _projectService.MarkDirty();
                _targetChanged = true;
                _targetTree.ClearMultiSelection();
                RefreshTargetTree(parentZone);
            }
        }
        else if (tNode.Tag is Pin zone)
        {
            // Only a zone whose parent node is a plan with a zone list can be removed; otherwise
            // nothing happens and no prompt appears.
            if (tNode.Parent?.Tag is FloorPlanSheet parentSheet && parentSheet.Pins != null &&
                MessageBox.Show(
                    en2
                        ? $"Delete zone '{zone.Name}' and all its tasks from the target project?"
                        : $"Xóa khu vực '{zone.Name}' và toàn bộ công việc khỏi dự án đích?",
                    en2 ? "Confirm Delete" : "Xác nhận xóa", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
            {
                parentSheet.Pins.Remove(zone);
                _projectService.MarkDirty();
                _targetChanged = true;
                _targetTree.ClearMultiSelection();
                RefreshTargetTree(parentSheet);
            }
        }
        else if (tNode.Tag is FloorPlanSheet sheet)
        {
            // A project must keep at least one plan, so a single remaining plan is refused with a
            // warning before the confirmation prompt.
            if ((_projectService.Project.Sheets?.Count ?? 0) <= 1)
            {
                MessageBox.Show(
                    en2
                        ? "Not allowed: the target project must have at least one plan."
                        : "Không được: dự án đích phải có ít nhất một bản vẽ.",
                    en2 ? "Notice" : "Thông báo",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            if (MessageBox.Show(
                    en2
                        ? $"Delete plan '{sheet.Name}' and all its zones/tasks from the target project?"
                        : $"Xóa bản vẽ '{sheet.Name}' và toàn bộ khu vực/công việc khỏi dự án đích?",
                    en2 ? "Confirm Delete" : "Xác nhận xóa", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.Yes)
            {
                _projectService.Project.Sheets?.Remove(sheet);
                if (_projectService.ActiveSheet == sheet) _projectService.Project.ActiveSheetIndex = 0;
                _projectService.MarkDirty();
                _targetChanged = true;
                _targetTree.ClearMultiSelection();
                RefreshTargetTree(_projectService.Project.Sheets?.FirstOrDefault());
            }
        }
    }

    // ============================================================
    // Drag & Drop
    // ============================================================

    private void SourceTree_ItemDrag(object? sender, ItemDragEventArgs e)
    {
        // The drag carries the dragged node plus every checked node, so dragging one item while
        // others are checked moves them all.
        if (e.Item is not TreeNode node) return;
        _dragNode = node;
        _dragNodes = GetCheckedSourceItems();
        if (!_dragNodes.Contains(node)) _dragNodes.Add(node);
        DoDragDrop(node, DragDropEffects.Copy);
    }

    /// <summary>
    /// Target drags are Move drags and are only used for reordering inside the target tree.
    /// </summary>
    private void TargetTree_ItemDrag(object? sender, ItemDragEventArgs e)
    {
        if (e.Item is not TreeNode node) return;
        _dragNode = node;
        DoDragDrop(node, DragDropEffects.Move);
    }

    /// <summary>
    /// The effect depends on which tree the drag came from; drags that did not start in one of the
    /// trees are refused.
    /// </summary>
    private void TargetTree_DragEnter(object? sender, DragEventArgs e)
    {
        if (_dragNode != null)
            e.Effect = _dragNode.TreeView == _targetTree ? DragDropEffects.Move : DragDropEffects.Copy;
        else
            e.Effect = DragDropEffects.None;
    }

    /// <summary>
    /// Picks the node under the cursor and whether the drop goes above or below it, which the tree
    /// uses to draw the insertion marker.
    /// </summary>
    private void TargetTree_DragOver(object? sender, DragEventArgs e)
    {
        var pt = _targetTree.PointToClient(new Point(e.X, e.Y));
        var node = _targetTree.GetNodeAt(pt);

        // The previous marker state is kept so the tree repaints only when the marker actually
        // moves, not on every mouse move.
        var prevTarget = _targetTree.DragTargetNode;
        var prevBelow = _targetTree.DragInsertBelow;

        if (node != null)
        {
            e.Effect = _dragNode?.TreeView == _targetTree ? DragDropEffects.Move : DragDropEffects.Copy;

            // Detect top/bottom half for drop indicator
            _targetTree.DragTargetNode = node;
            // Halfway down the row decides the side. For a row at top 48 with height 24, mid is
            // 60, so y 61 inserts below and y 59 inserts above.
            var mid = node.Bounds.Top + node.Bounds.Height / 2;
            _targetTree.DragInsertBelow = pt.Y > mid;
        }
        else if (_targetTree.Nodes.Count > 0 && pt.Y >= 0)
        {
            e.Effect = _dragNode?.TreeView == _targetTree ? DragDropEffects.Move : DragDropEffects.Copy;
            // Empty space below the last row targets the last plan, inserting below it.
            _targetTree.DragTargetNode = _targetTree.Nodes[_targetTree.Nodes.Count - 1];
            _targetTree.DragInsertBelow = true;
        }
        else
        {
            e.Effect = DragDropEffects.None;
            _targetTree.DragTargetNode = null;
        }

        // Trigger repaint if indicator changes
        if (prevTarget != _targetTree.DragTargetNode || prevBelow != _targetTree.DragInsertBelow)
            _targetTree.Invalidate();
    }

    /// <summary>
    /// Clears the marker when the cursor leaves the tree without dropping.
    /// </summary>
    private void TargetTree_DragLeave(object? sender, EventArgs e)
    {
        if (_targetTree.DragTargetNode != null)
        {
            _targetTree.DragTargetNode = null;
            _targetTree.Invalidate();
        }
    }

    private void TargetTree_DragDrop(object? sender, DragEventArgs e)
    {
        // Capture drop indicator info before clearing
        var dropNode = _targetTree.DragTargetNode;
        // Read before the marker is cleared, since clearing resets the drop node that the transfer
        // needs.
        var dropBelow = _targetTree.DragInsertBelow;

        // Clear drag indicator
        _targetTree.DragTargetNode = null;
        _targetTree.Invalidate();

        // Drops not started by this dialog's ItemDrag handlers are ignored.
        if (_dragNode == null) return;

        // Intra-target reorder
        if (_dragNode.TreeView == _targetTree)
        {
            // Reordering uses only the drop node; the above or below half is not passed on.
            ReorderWithinTarget(_dragNode, dropNode);
            _dragNode = null;
            return;
        }

        // Cross-panel drag & drop
        FloorPlanSheet? targetSheet = null;
        Pin? targetPin = null;
        TaskItem? dropBeforeTask = null;

        // Resolves the target plan, zone and insertion task the same way as DoTransfer_Click, but
        // also forwards which side of the node the item was dropped on.
        if (dropNode?.Tag is FloorPlanSheet ts)
        {
            targetSheet = ts;
        }
        else if (dropNode?.Tag is Pin tp)
        {
            targetPin = tp;
            targetSheet = dropNode.Parent?.Tag as FloorPlanSheet;
        }
        else
        {
            var dt = dropNode?.Tag as TaskItem;
            if (dt != null)
            {
                dropBeforeTask = dt;
                targetPin = dropNode!.Parent?.Tag as Pin;
                targetSheet = dropNode.Parent?.Parent?.Tag as FloorPlanSheet;
            }
        }

        if (targetSheet == null && targetPin != null)
            targetSheet = _projectService.Project.Sheets?.FirstOrDefault(s => s.Pins != null && s.Pins.Contains(targetPin));

        if (targetSheet == null)
        {
            targetSheet = _projectService.ActiveSheet ?? _projectService.Project.Sheets?.FirstOrDefault();
        }

        ExecuteTransfer(_dragNodes, targetSheet, targetPin, dropBeforeTask, dropBelow);
        _dragNode = null;
    }

    /// <summary>
    /// Reorders only between items of the same kind, by their indexes in the shared parent list;
    /// dropping a plan on a zone, or an item on itself, does nothing.
    /// </summary>
    private void ReorderWithinTarget(TreeNode? draggedNode, TreeNode? targetNode)
    {
        if (draggedNode == null || targetNode == null || draggedNode == targetNode) return;

        // Determine object type and parent to reorder
        if (draggedNode.Tag is FloorPlanSheet draggedSheet && targetNode.Tag is FloorPlanSheet targetSheet)
        {
            var list = _projectService.Project.Sheets;
            var oldIdx = list.IndexOf(draggedSheet);
            var newIdx = list.IndexOf(targetSheet);
            if (oldIdx >= 0 && newIdx >= 0)
            {
                MultiLevelTransferService.ReorderList(list, oldIdx, newIdx);
                _projectService.MarkDirty();
                _targetChanged = true;
                RefreshTargetTree(draggedSheet);
            }
        }
        else if (draggedNode.Tag is Pin draggedPin && targetNode.Tag is Pin targetPin)
        {
            // The list comes from the dragged zone's own plan, so dropping on a zone of another
            // plan gives an index of -1 and the move is ignored.
            var sheet = draggedNode.Parent?.Tag as FloorPlanSheet ?? targetNode.Parent?.Tag as FloorPlanSheet;
            if (sheet?.Pins != null)
            {
                var list = sheet.Pins;
                var oldIdx = list.IndexOf(draggedPin);
                var newIdx = list.IndexOf(targetPin);
                if (oldIdx >= 0 && newIdx >= 0)
                {
                    MultiLevelTransferService.ReorderList(list, oldIdx, newIdx);
                    _projectService.MarkDirty();
                    _targetChanged = true;
                    RefreshTargetTree(draggedPin);
                }
            }
        }
        else if (draggedNode.Tag is TaskItem draggedTask && targetNode.Tag is TaskItem targetTask)
        {
            // As with zones, the task list comes from the dragged task's zone, so dropping on a
            // task in another zone does nothing.
            var pin = draggedNode.Parent?.Tag as Pin ?? targetNode.Parent?.Tag as Pin;
            if (pin?.Tasks != null)
            {
                var list = pin.Tasks;
                var oldIdx = list.IndexOf(draggedTask);
                var newIdx = list.IndexOf(targetTask);
                if (oldIdx >= 0 && newIdx >= 0)
                {
                    MultiLevelTransferService.ReorderList(list, oldIdx, newIdx);
                    _projectService.MarkDirty();
                    _targetChanged = true;
                    RefreshTargetTree(draggedTask);
                }
            }
        }
    }

    // ============================================================
    // Helpers
    // ============================================================

    private static Button CreateSmallButton(string text, Action onClick)
    {
        // Auto-sized flat button for the tree toolbars; the click just runs the given action.
        var btn = new Button
        {
            Text = text, AutoSize = true, Height = 24, FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.SurfaceAlt, ForeColor = ThemeManager.Text,
            Font = new Font(Constants.DefaultFontFamily, 8f),
            Cursor = Cursors.Hand, Margin = new Padding(0, 0, 4, 0)
        };
        btn.FlatAppearance.BorderColor = ThemeManager.Border;
        btn.Click += (_, _) => onClick();
        return btn;
    }

    /// <summary>
    /// Collapses one level per click from the deepest expanded level up: task nodes if any are
    /// expanded, otherwise zones, otherwise plans. Repeated clicks fold the tree back step by step.
    /// </summary>
    private static void ToggleExpandCollapse(TreeView tree)
    {
        tree.BeginUpdate();
        try
        {
            // Only zones that are expanded and have children count toward the zone level, and the
            // scan stops at the first expanded task node it finds.
            var hasDepth3Expanded = false;
            var hasDepth2Expanded = false;
            foreach (TreeNode depth1 in tree.Nodes)
            {
                foreach (TreeNode depth2 in depth1.Nodes)
                {
                    if (depth2.IsExpanded && depth2.Nodes.Count > 0)
                    {
                        foreach (TreeNode depth3 in depth2.Nodes)
                        {
                            if (depth3.IsExpanded)
                            {
                                hasDepth3Expanded = true;
                                break;
                            }
                        }

                        if (hasDepth3Expanded) break;
                        hasDepth2Expanded = true;
                    }
                }

                if (hasDepth3Expanded) break;
            }

            if (hasDepth3Expanded)
            {
                // Collapse depth3 (tasks)
                foreach (TreeNode depth1 in tree.Nodes)
                    foreach (TreeNode depth2 in depth1.Nodes)
                        foreach (TreeNode depth3 in depth2.Nodes)
                            depth3.Collapse();
            }
            else if (hasDepth2Expanded)
            {
                // Collapse depth2 (pins)
                foreach (TreeNode depth1 in tree.Nodes)
                    foreach (TreeNode depth2 in depth1.Nodes)
                        depth2.Collapse();
            }
            else
            {
                // Collapse depth1 (plans)
                foreach (TreeNode depth1 in tree.Nodes)
                    depth1.Collapse();
            }
        }
        finally
        {
            tree.EndUpdate();
        }
    }

    private void CollapseWithPriority()
    {
        ToggleExpandCollapse(_sourceTree);
    }

    private void CollapseTargetWithPriority()
    {
        ToggleExpandCollapse(_targetTree);
    }

    /// <summary>
    /// Walks the whole tree and records the Ids of expanded plan and zone nodes; tasks have no
    /// children, so their state is not kept.
    /// </summary>
    private static void SavePreserveTreeState(
        TreeNodeCollection nodes, ref PreserveTreeState state)
    {
        foreach (TreeNode node in nodes)
        {
            if (node.IsExpanded)
            {
                if (node.Tag is FloorPlanSheet sh)
                    state.GuidSet.Add(sh.Id);
                else if (node.Tag is Pin pin)
                    state.GuidSet.Add(pin.Id);
            }

            SavePreserveTreeState(node.Nodes, ref state);
        }
    }

    /// <summary>
    /// Adds a checked node and stops there; only unchecked nodes are descended into, which is what
    /// stops a checked plan from also yielding its checked zones and tasks.
    /// </summary>
    private static void CollectCheckedNodes(TreeNodeCollection nodes, ref SourceSelectContext ctx)
    {
        foreach (TreeNode node in nodes)
        {
            if (node.Checked) ctx.Items.Add(node);
            else CollectCheckedNodes(node.Nodes, ref ctx);
        }
    }

    /// <summary>
    /// Releases the preview bitmap and the transfer service along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _previewImage?.Image?.Dispose();
            _transferService?.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Carries the expanded-Id set through SavePreserveTreeState's recursion by ref.
    /// </summary>
    private struct PreserveTreeState
    {
        public HashSet<Guid> GuidSet;
    }

    /// <summary>
    /// Carries the list of checked nodes through CollectCheckedNodes' recursion by ref.
    /// </summary>
    private struct SourceSelectContext
    {
        public List<TreeNode> Items;
    }
}
