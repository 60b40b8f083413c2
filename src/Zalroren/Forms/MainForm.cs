/*
 * Runs the main editor window for a floor-plan project. The constructor subscribes to theme,
 * undo/redo and license events, then builds the layout, menu and toolbar before theming and
 * localizing them. OnShown restricts the UI when the app is unlicensed, starts startup work on a
 * background thread and opens a project path given at construction. ApplyTheme recolors the form,
 * its status strip, menu and tab pages, and WndProc forwards the operating system's theme change
 * to ThemeManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>
/// Main editor window.
/// </summary>
public partial class MainForm : Form
{
    /// <summary>
    /// Each form creates its own service instances, so project, CSV and Excel state is not shared
    /// with other windows.
    /// </summary>
    private readonly ProjectService projectService = new();
    private readonly CsvService csvService = new();
    private readonly ExcelService excelService = new();
    private TabControl tabControl = null!;
    private TabPage planTabPage = null!;
    private SplitContainer splitContainer = null!;
    private FloorPlanControl floorPlanControl = null!;
    private PinListPanel pinListPanel = null!;
    private Image? planImage;
    private MenuStrip menuStrip = null!;
    private ToolStripMenuItem menuItem1 = null!;
    private ToolStripMenuItem menuItem2 = null!;
    private ToolStripMenuItem menuItem3 = null!;
    private ToolStripMenuItem menuItem4 = null!;
    private ToolStripMenuItem menuItem5 = null!;
    private ToolStripMenuItem menuItem6 = null!;
    private ToolStripMenuItem menuItem7 = null!;
    private ToolStripMenuItem menuItem8 = null!;
    private ToolStripMenuItem menuItem9 = null!;
    private ToolStripMenuItem menuItem10 = null!;
    private ToolStripMenuItem menuItem11 = null!;
    private ToolStripMenuItem menuItem12 = null!;
    private ToolStripMenuItem menuItem13 = null!;
    private ToolStripButton toolButton1 = null!;
    private ToolStripButton toolButton2 = null!;
    private ToolStripButton toolButton3 = null!;
    private readonly List<ToolStripButton> toolButtons = new();
    private ToolStripDropDownButton toolDropDown1 = null!;
    private bool stateFlag1;
    private bool stateFlag2;
    private ToolStripMenuItem menuItem14 = null!;
    private ToolStripMenuItem menuItem15 = null!;
    private ToolStripMenuItem menuItem16 = null!;
    private ToolStripMenuItem menuItem17 = null!;
    private ToolStripMenuItem menuItem18 = null!;
    private ToolStripMenuItem menuItem19 = null!;
    private ToolStripMenuItem menuItem20 = null!;
    private ToolStripMenuItem menuItem21 = null!;
    private ToolStripMenuItem menuItem22 = null!;
    private ToolStripMenuItem menuItem23 = null!;
    private bool isFullScreen;
    private FormWindowState savedWindowState;
    private FormBorderStyle savedBorderStyle;
    private Rectangle savedBounds;
    private System.Windows.Forms.Timer timer1 = null!;
    private System.Windows.Forms.Timer timer2 = null!;
    private bool stateFlag3;
    private bool stateFlag4;
    private ToolStripMenuItem menuItem24 = null!;
    private ToolStripMenuItem menuItem25 = null!;
    private ToolStripMenuItem menuItem26 = null!;
    private ToolStripMenuItem menuItem27 = null!;
    private ToolStripMenuItem menuItem28 = null!;
    private ToolStripMenuItem menuItem29 = null!;
    private ToolStripMenuItem menuItem30 = null!;
    private ToolStripMenuItem menuItem31 = null!;
    private ToolStripMenuItem menuItem32 = null!;
    private ToolStripMenuItem menuItem33 = null!;
    private ToolStripMenuItem menuItem34 = null!;
    private ToolStripMenuItem menuItem35 = null!;
    /// <summary>
    /// Holds the constructor argument, which may be null; OnShown opens it only if it is non-empty
    /// and names an existing file.
    /// </summary>
    private readonly string initialProjectFilePath;
    private ToolStripSplitButton splitButton1 = null!;
    private ToolStripMenuItem menuItem36 = null!;
    private ToolStripMenuItem menuItem37 = null!;
    private ToolStripMenuItem menuItem38 = null!;
    private ToolStripMenuItem menuItem39 = null!;
    private ToolStripMenuItem menuItem40 = null!;
    private PlanPhoto? currentPhoto;
    private ToolStripButton toolButton4 = null!;
    private ToolStripDropDownButton toolDropDown2 = null!;
    private ToolStripButton toolButton5 = null!;
    private ToolStripButton viewportEditButton = null!;
    private ToolStripSplitButton splitButton2 = null!;
    private ToolStripButton orthoButton = null!;
    private ToolStripButton toolButton6 = null!;
    private ToolStripButton toolButton7 = null!;
    private ToolStripButton toolButton8 = null!;
    private StatusStrip statusStrip = null!;
    private ToolStripStatusLabel statusLabel = null!;
    private ToolStripStatusLabel statusLabel2 = null!;
    private ToolStripButton toolButton9 = null!;
    private ToolStripTextBox statusTextBox = null!;
    private ToolStripDropDownButton statusDropDown = null!;
    private ToolStripMenuItem menuItem41 = null!;
    private ToolStripMenuItem menuItem42 = null!;
    private ToolStripMenuItem menuItem43 = null!;
    private ToolStripButton toolButton10 = null!;
    private ToolStripStatusLabel statusLabel3 = null!;
    private bool stateFlag5;
    private bool stateFlag6;
    /// <summary>
    /// Starting width, in pixels, before any resizing.
    /// </summary>
    private int panelWidth = 320;
    private Label label1 = null!;
    private Panel panel1 = null!;
    private Button button1 = null!;
    private TrackBar trackBar1 = null!;
    private Label label2 = null!;
    private Label label3 = null!;
    private ComboBox comboBox1 = null!;
    private Button button2 = null!;
    private System.Windows.Forms.Timer timer3 = null!;
    /// <summary>
    /// Both dates are taken when the form is constructed, not when it is shown.
    /// </summary>
    private DateTime firstDate = DateTime.Today;
    private DateTime secondDate = DateTime.Today;
    private bool stateFlag7;
    /// <summary>
    /// Decimal form of the message number compared against Message.Msg below.
    /// </summary>
    private const int WmSettingChange = 26;

    // Windows sends WM_SETTINGCHANGE (0x1A) to every top-level window when the OS theme changes.
    // When the message arrives with "ImmersiveColorSet" as its payload, the theme manager is notified.
    protected override void WndProc(ref Message m)
    {
        // The base handler runs first, so normal message processing happens for every message,
        // including the setting change.
        base.WndProc(ref m);
        if (m.Msg != WmSettingChange) { return; }

        // PtrToStringUni returns null for a zero LParam; the fallback to an empty string makes
        // such a message fail the comparison below instead of throwing.
        var payload = Marshal.PtrToStringUni(m.LParam) ?? "";
        // The comparison ignores case; any other setting name is ignored.
        if (!payload.Equals("ImmersiveColorSet", StringComparison.OrdinalIgnoreCase)) { return; }

        ThemeManager.NotifyChanged();
    }

    // Apply the DWM immersive-dark-mode title bar as soon as the native handle exists, before the
    // window becomes visible. This avoids the brief light-title-bar flash that otherwise appears.
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        ThemeManager.ApplyTitleBarTheme(this.Handle, ThemeManager.IsDark);
    }

    public MainForm(string? initialProjectFilePath = null)
    {
        this.initialProjectFilePath = initialProjectFilePath;
        // ThemeManager.ThemeChanged and LicenseService.LicenseChanged are raised on the classes,
        // not on an instance.
        ThemeManager.ThemeChanged += OnThemeChanged;

        // Subscribe to undo/redo availability changes so toolbar and edit-menu
        // buttons stay in sync with the document history regardless of how the
        // edit was made (keyboard, ribbon, or context action).
        projectService.UndoRedoChanged += OnUndoRedoChanged;

        // Unlocking the app changes which tabs and menu items are available —
        // re-run the visibility pass whenever the license state flips.
        LicenseService.LicenseChanged += OnLicenseChanged;

        // Layout, menu and toolbar are built before ApplyTheme so its status strip, menu and tab
        // branches find their controls; each branch still null-checks in case a control is absent.
        InitializeLayout();
        BuildMenu();
        BuildToolbar();
        ApplyTheme();
        ApplyLanguage();
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        // A licensed app keeps the UI as built; only the unlicensed case needs the restricted
        // state applied here.
        if (!LicenseService.IsLicensed)
        {
            ApplyLicenseState(false);
        }

        // The startup tasks run on a thread-pool thread and are not awaited, so the first paint is
        // not blocked; any UI work they do must marshal back to the UI thread.
        _ = Task.Run(RunStartupTasksAsync);

        // A missing or empty path is skipped silently, leaving an empty editor.
        if (!string.IsNullOrEmpty(initialProjectFilePath) && File.Exists(initialProjectFilePath))
        {
            // OnShown already runs on the UI thread, so RunOnUiThread calls OpenInitialProject
            // directly here.
            RunOnUiThread(OpenInitialProject);
        }
    }

    private void RunOnUiThread(Action action)
    {
        // A disposed form drops the action without running it.
        if (IsDisposed) { return; }
        // InvokeRequired is only checked once a handle exists; before that the action runs inline
        // on the calling thread. Invoke is synchronous, so a background caller waits until the UI
        // thread finishes the action.
        if (IsHandleCreated && InvokeRequired)
        {
            Invoke(action);
        }
        else
        {
            action();
        }
    }

    private void ApplyTheme()
    {
        ThemeManager.Apply(this);
        // The panels are null-conditional because they may not exist yet when this runs.
        floorPlanControl?.ApplyTheme();
        pinListPanel?.ApplyTheme();
        if (statusStrip != null)
        {
            statusStrip.BackColor = ThemeManager.SurfaceAlt;
            statusLabel.ForeColor = ThemeManager.TextMuted;
            if (statusTextBox != null)
            {
                statusTextBox.TextBox.BackColor = ThemeManager.Surface;
                statusTextBox.TextBox.ForeColor = ThemeManager.Text;
            }
            if (statusDropDown != null)
            {
                statusDropDown.ForeColor = ThemeManager.Text;
                // The drop-down's items are themed separately, because theming the button itself
                // leaves its child items unchanged.
                if (statusDropDown.DropDown != null) { ThemeManager.ApplyMenuItems(statusDropDown.DropDownItems); }
            }
            if (viewportEditButton != null)
            {
                // Viewport editing is shown by color, not by the checked state: amber text on a
                // pale amber or dark brown background while the floor plan is editing its
                // viewport, otherwise theme text on a transparent background.
                var blocked = floorPlanControl != null && floorPlanControl.IsEditingViewport;
                // Checked is cleared so the state is conveyed only by the custom colors set below.
                viewportEditButton.Checked = false;
                viewportEditButton.BackColor = blocked
                    ? (ThemeManager.IsDark ? Color.FromArgb(70, 50, 20) : Color.FromArgb(254, 245, 220))
                    : Color.Transparent;
                viewportEditButton.ForeColor = blocked
                    ? (ThemeManager.IsDark ? Color.FromArgb(243, 156, 18) : Color.FromArgb(180, 100, 0))
                    : ThemeManager.Text;
            }
            if (orthoButton != null)
            {
                // Ortho mode follows the same pattern: green text on a light or dark green
                // background when on, theme colors when off.
                var ortho = floorPlanControl != null && floorPlanControl.OrthoMode;
                orthoButton.Checked = false;
                orthoButton.ForeColor = ortho ? Color.FromArgb(46, 204, 113) : ThemeManager.Text;
                orthoButton.BackColor = ortho
                    ? (ThemeManager.IsDark ? Color.FromArgb(40, 70, 50) : Color.FromArgb(215, 245, 225))
                    : Color.Transparent;
            }
            // Status indicators are refreshed only when the status strip exists.
            UpdateStatusIndicators();
        }
        if (menuStrip != null)
        {
            // A new renderer instance is assigned on every call, before the menu items are
            // recolored.
            menuStrip.Renderer = new DarkToolStripRenderer();
            ThemeManager.ApplyMenuItems(menuStrip.Items);
        }

        tabControl?.Invalidate();
        if (tabControl != null)
        {
            // The tab control background is set after the Invalidate call above.
            tabControl.BackColor = ThemeManager.Surface;
            // Walk every tab page and reach into any ZoneTabControl hosts so
            // per-cell marker colors and primary-tab selection refresh too.
            foreach (TabPage tabPage in tabControl.TabPages)
            {
                var pageControl = (Control)tabPage;
                pageControl.BackColor = ThemeManager.Surface;
                // Only direct children of each page are checked; a ZoneTabControl nested inside
                // another container on the page is not reached here.
                foreach (Control child in pageControl.Controls)
                {
                    if (child is ZoneTabControl zone)
                    {
                        zone.ApplyTheme();
                    }
                }
            }
        }
    }
}
