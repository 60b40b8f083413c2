/*
 * Builds the main window's whole user interface in code: the menu bar, the tab control, the status
 * strip with plan navigation and zoom controls, and the layout tab. The layout tab holds a drawing
 * area and a pin list side by side. Every control is created, styled with ThemeManager colours,
 * given LocalizationService text and wired to handler methods. The order in which controls are
 * added to their containers and sent back or brought forward decides how WinForms docking lays
 * them out. Load, Shown and FormClosing are subscribed here too, so this must run before the form
 * is shown.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;
using SysFile = System.IO.File;

namespace Zalroren.Forms;

public partial class MainForm : Form
{
    /// <summary>
    /// Creates every control and event subscription the rest of the form uses; the fields it
    /// assigns are read by the handlers wired here, so it runs once before the form is first
    /// displayed.
    /// </summary>
    private void InitializeForm()
    {
        // App icon — try AppContext.BaseDirectory first, then StartupPath; fall back to the
        // executable's associated icon, and to the stock application icon on any failure.
        try
        {
            var iconPath = Path.Combine(AppContext.BaseDirectory, "assets", "appicon.ico");
            if (!SysFile.Exists(iconPath))
                iconPath = Path.Combine(Application.StartupPath, "assets", "appicon.ico");
            // Exists is tested again because the StartupPath candidate can be missing too; the ??
            // covers a null result from ExtractAssociatedIcon, and the catch covers an unreadable
            // .ico that makes the Icon constructor throw.
            if (SysFile.Exists(iconPath))
                Icon = new Icon(iconPath);
            else
                Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath) ?? SystemIcons.Application;
        }
        catch { Icon = SystemIcons.Application; }

        Text = "Zalroren";
        // The window opens at 1400×860, centred on screen; MinimumSize stops the user resizing it
        // below 1000×640.
        Size = new Size(1400, 860);
        MinimumSize = new Size(1000, 640);
        StartPosition = FormStartPosition.CenterScreen;

        // ── Menu bar ──────────────────────────────────────────────────────────
        _menu = new MenuStrip();
        // Top-level headings test LocalizationService.IsEnglish directly, while items pass both
        // language variants to LocalizationService.T.
        _fileMenu = new ToolStripMenuItem(LocalizationService.IsEnglish ? "&Project" : "&Plans");
        // ShortcutKeys fire the same Click handler as the menu item, so Ctrl+N, Ctrl+O, Ctrl+W,
        // Ctrl+S, Ctrl+Shift+S and Ctrl+P reach OnNewClick, OnOpenClick and the others without
        // extra key handling.
        _newMenuItem           = new ToolStripMenuItem(LocalizationService.T("&נרטיב חדש", "&New Narrative"), null, OnNewClick) { ShortcutKeys = Keys.Control | Keys.N };
        _openMenuItem          = new ToolStripMenuItem(LocalizationService.T("&פתח...", "&Open..."), null, OnOpenClick) { ShortcutKeys = Keys.Control | Keys.O };
        // Unlike its neighbours this item gets no Click handler and no shortcut at construction.
        _openFromCloudMenuItem = new ToolStripMenuItem(LocalizationService.T("פתח מהענן...", "&Open from Cloud"));
        _closeMenuItem         = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnCloseClick) { ShortcutKeys = Keys.Control | Keys.W };
        _saveMenuItem          = new ToolStripMenuItem(LocalizationService.T("&שמירה", "&Save"), null, OnSaveClick) { ShortcutKeys = Keys.Control | Keys.S };
        _saveAsMenuItem        = new ToolStripMenuItem(LocalizationService.T("שמירה בשם...", "Save &As..."), null, OnSaveAsClick) { ShortcutKeys = Keys.Control | Keys.Shift | Keys.S };
        _exportPdfMenuItem     = new ToolStripMenuItem(LocalizationService.T("ייצוא PDF...", "Export &PDF (B&W)..."), null, OnExportPdfClick) { ShortcutKeys = Keys.Control | Keys.P };
        _settingsMenuItem      = new ToolStripMenuItem(LocalizationService.T("הגדרות...", "&Settings..."), null, OnSettingsClick);
        // The Add order is the display order, and separators split the menu into open/close, save,
        // export and settings groups.
        _fileMenu.DropDownItems.Add(_newMenuItem);
        _fileMenu.DropDownItems.Add(_openMenuItem);
        _fileMenu.DropDownItems.Add(_openFromCloudMenuItem);
        _fileMenu.DropDownItems.Add(_closeMenuItem);
        _fileMenu.DropDownItems.Add(new ToolStripSeparator());
        _fileMenu.DropDownItems.Add(_saveMenuItem);
        _fileMenu.DropDownItems.Add(_saveAsMenuItem);
        _fileMenu.DropDownItems.Add(new ToolStripSeparator());
        _fileMenu.DropDownItems.Add(_exportPdfMenuItem);
        _fileMenu.DropDownItems.Add(new ToolStripSeparator());
        _fileMenu.DropDownItems.Add(_settingsMenuItem);

        _editMenu = new ToolStripMenuItem(LocalizationService.IsEnglish ? "&Edit" : "&Edit");
        // Undo and redo start disabled, so neither the menu nor Ctrl+Z/Ctrl+Y can invoke their
        // handlers until something enables them.
        _undoMenuItem = new ToolStripMenuItem(LocalizationService.T("&ביטול", "&Undo"), null, OnUndoClick) { ShortcutKeys = Keys.Control | Keys.Z, Enabled = false };
        _redoMenuItem = new ToolStripMenuItem(LocalizationService.T("&חזרה על הפעולה", "&Redo"), null, OnRedoClick) { ShortcutKeys = Keys.Control | Keys.Y, Enabled = false };
        _editMenu.DropDownItems.Add(_undoMenuItem);
        _editMenu.DropDownItems.Add(_redoMenuItem);

        _viewMenu = new ToolStripMenuItem(LocalizationService.IsEnglish ? "&View" : "&View");
        _viewItem1                 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnViewItem1Click) { ShortcutKeys = Keys.Control | Keys.H };
        _viewItem2                 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnViewItem2Click) { ShortcutKeys = Keys.Control | Keys.T };
        // Starts unchecked; no CheckOnClick is set, so the tick changes only when code sets
        // Checked.
        _showMarkupDialogMenuItem  = new ToolStripMenuItem(LocalizationService.T("הצג מרקאפ", "Show Markup"), null, OnShowMarkupClick) { Checked = false };
        // Keys.D0 is the top-row 0 key, so this is Ctrl+0.
        _layoutPreviewItem         = new ToolStripMenuItem(LocalizationService.T("🔍  תצוגה מקדימה", "🔍 Preview"), null, OnPreviewClick) { ShortcutKeys = Keys.Control | Keys.D0 };
        _duplicateMenuItem         = new ToolStripMenuItem(LocalizationService.T("שכפל קובץ", "Duplicate File"), null, OnDuplicateClick) { ShortcutKeys = Keys.Control | Keys.D };
        _viewMenu.DropDownItems.Add(_viewItem1);
        _viewMenu.DropDownItems.Add(_viewItem2);
        _viewMenu.DropDownItems.Add(new ToolStripSeparator());
        _viewMenu.DropDownItems.Add(_showMarkupDialogMenuItem);
        _viewMenu.DropDownItems.Add(new ToolStripSeparator());
        _viewMenu.DropDownItems.Add(_layoutPreviewItem);
        _viewMenu.DropDownItems.Add(new ToolStripSeparator());
        _viewMenu.DropDownItems.Add(_duplicateMenuItem);
        // These items are created and added one at a time, interleaved with the Add calls; they
        // still land in call order after the Duplicate item.
        _viewItem3 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnViewItem3Click) { ShortcutKeys = Keys.Control | Keys.G };
        _viewMenu.DropDownItems.Add(_viewItem3);
        _viewItem4 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnViewItem4Click) { ShortcutKeys = Keys.Control | Keys.Shift | Keys.C };
        _viewMenu.DropDownItems.Add(_viewItem4);
        _markupDialogItem = new ToolStripMenuItem(LocalizationService.T("⚙  מרקאפ", "⚙ Markup"), null, OnMarkupDialogClick) { ShortcutKeys = Keys.Control | Keys.K };
        _viewMenu.DropDownItems.Add(_markupDialogItem);
        _viewMenu.DropDownItems.Add(new ToolStripSeparator());
        // F11 needs no Control modifier. CheckOnClick is false, so a click does not flip the check
        // mark and OnFullScreenMenuClick decides what Checked shows.
        _fullScreenMenuItem = new ToolStripMenuItem(LocalizationService.T("מסך מלא", "Full screen"), null, OnFullScreenMenuClick) { ShortcutKeys = Keys.F11, CheckOnClick = false };
        _viewMenu.DropDownItems.Add(_fullScreenMenuItem);

        _toolsMenu = new ToolStripMenuItem(LocalizationService.IsEnglish ? "" : "");
        _toolsItem1 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnToolsItem1Click) { ShortcutKeys = Keys.Control | Keys.I };
        _toolsItem2 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnToolsItem2Click) { ShortcutKeys = Keys.Control | Keys.R };
        _toolsItem3 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnToolsItem3Click);
        _toolsItem4 = new ToolStripMenuItem(LocalizationService.T("", LocalizationService.IsEnglish ? "" : ""), null, OnToolsItem4Click);
        _toolsItem5 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnToolsItem5Click) { ShortcutKeys = Keys.Control | Keys.Shift | Keys.F };
        _toolsItem6 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnToolsItem6Click);
        _toolsMenu.DropDownItems.Add(_toolsItem1);
        _toolsMenu.DropDownItems.Add(new ToolStripSeparator());
        _toolsMenu.DropDownItems.Add(_toolsItem2);
        _toolsMenu.DropDownItems.Add(_toolsItem3);
        _toolsMenu.DropDownItems.Add(_toolsItem4);
        _toolsMenu.DropDownItems.Add(new ToolStripSeparator());
        _toolsMenu.DropDownItems.Add(_toolsItem5);
        _toolsMenu.DropDownItems.Add(new ToolStripSeparator());
        _toolsMenu.DropDownItems.Add(_toolsItem6);

        _helpMenu = new ToolStripMenuItem(LocalizationService.IsEnglish ? "&Help" : "&Help");
        _userGuideMenuItem    = new ToolStripMenuItem(LocalizationService.T("מדריך למשתמש", "&User Guide"), null, OnUserGuideClick);
        _whatsNewMenuItem     = new ToolStripMenuItem(LocalizationService.T("מה חדש...", "What's &New..."), null, OnWhatsNewClick);
        _checkUpdatesMenuItem = new ToolStripMenuItem(LocalizationService.T("בדיקת עדכונים...", "Check for &Updates..."), null, OnCheckUpdatesClick);
        _aboutMenuItem        = new ToolStripMenuItem(LocalizationService.T("מיוחד בעברית...", "Made in Ra'anana..."), null, OnAboutClick);
        _helpMenu.DropDownItems.Add(_userGuideMenuItem);
        _helpMenu.DropDownItems.Add(_whatsNewMenuItem);
        _helpMenu.DropDownItems.Add(new ToolStripSeparator());
        _helpMenu.DropDownItems.Add(_checkUpdatesMenuItem);
        _helpMenu.DropDownItems.Add(new ToolStripSeparator());
        _helpMenu.DropDownItems.Add(_aboutMenuItem);

        // Menus appear left to right in this Add order.
        _menu.Items.Add(_fileMenu);
        _menu.Items.Add(_editMenu);
        _menu.Items.Add(_viewMenu);
        _menu.Items.Add(_toolsMenu);
        _menu.Items.Add(_helpMenu);
        // The renderer draws the items, and the Paint handler then runs after the strip has
        // painted. CustomizeMenuBar is called only once every menu is added and the renderer is
        // set.
        _menu.Renderer = new DarkToolStripRenderer();
        _menu.Paint += OnMenuStripPaint;
        CustomizeMenuBar();

        // ItemSize fixes each tab header at 190×40 pixels, and Padding adds space around the
        // header text.
        _mainTabs = new DarkTabControl
        {
            Dock        = DockStyle.Fill,
            ItemSize    = new Size(190, 40),
            Padding     = new Point(14, 8),
            Font        = new Font("Segoe UI", 9.5f),
            BackColor   = ThemeManager.Surface,
        };
        _mainTabs.MouseDown += OnMainTabsMouseDown;
        _mainTabs.SelectedIndexChanged += OnMainTabsSelectedIndexChanged;

        // WinForms docks controls from the back of the z-order to the front. SendToBack makes the
        // menu dock first and claim the top edge, and BringToFront makes the Fill tab control dock
        // last and take whatever space remains.
        Controls.Add(_mainTabs);
        Controls.Add(_menu);
        // Registers _menu as the form's main menu strip.
        MainMenuStrip = _menu;

        _menu.SendToBack();
        _mainTabs.BringToFront();

        // ── Status bar ────────────────────────────────────────────────────────
        _statusStrip = new StatusStrip
        {
            BackColor = ThemeManager.SurfaceAlt,
            Font = new Font("Segoe UI", 8.5f),
            Padding = new Padding(6, 1, 6, 1)
        };
        // The status strip gets its own renderer instance instead of sharing the menu's.
        var statusRenderer = new DarkToolStripRenderer();
        _statusStrip.Renderer = statusRenderer;
        // The starting text shows a zero count; a handler wired here can replace it later.
        _statusCountLabel = new ToolStripStatusLabel
        {
            TextAlign = ContentAlignment.MiddleLeft,
            ForeColor = ThemeManager.TextMuted,
            Text = LocalizationService.T("0 סימונים", "0 markers")
        };

        // ── Spring (pushes the following items to the right) ──
        _peripheralStatusLabel = new ToolStripStatusLabel { Spring = true };

        // The previous, photo and next plan controls start hidden. They sit between two Spring
        // labels, so the leftover width is split between those labels and this group floats in the
        // middle rather than against either edge.
        _planPrevBtn = new ToolStripButton("", null, OnPlanPrevClick)
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            ToolTipText  = LocalizationService.IsEnglish ? "" : "",
            Font         = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            ForeColor    = ThemeManager.Text,
            Visible      = false
        };

        _planPhotoDropdown = new ToolStripDropDownButton("")
        {
            DisplayStyle        = ToolStripItemDisplayStyle.Text,
            ToolTipText         = LocalizationService.IsEnglish ? "" : "",
            Font                = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            ForeColor           = ThemeManager.Text,
            ShowDropDownArrow   = false,
            Visible             = false
        };
        // The dropdown gets no items here; the subscribed handler runs each time it is about to
        // open.
        _planPhotoDropdown.DropDownOpening += OnPlanPhotoDropDownOpening;

        // Hidden at start, like the previous button.
        _planNextBtn = new ToolStripButton("i", null, OnPlanNextClick)
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            ToolTipText  = LocalizationService.IsEnglish ? "" : "",
            Font         = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            ForeColor    = ThemeManager.Text,
            Visible      = false
        };

        // The action button follows the second Spring label, so it and every item after it are
        // pushed to the right end.
        _statusActionBtn = new ToolStripButton(LocalizationService.IsEnglish ? "" : "", null, OnStatusActionClick)
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            ToolTipText  = LocalizationService.IsEnglish ? "" : "",
            Font         = new Font("Segoe UI", 8.5f, FontStyle.Regular),
            ForeColor    = ThemeManager.Text,
            Visible      = false
        };

        // The second Spring label shares free width equally with _peripheralStatusLabel. For
        // example, with 300 spare pixels each gets 150, which is how the plan controls end up
        // roughly centred.
        _statusRightLabel = new ToolStripStatusLabel
        {
            Spring    = true,
            TextAlign = ContentAlignment.MiddleRight,
            Text      = ""
        };

        // ── Zoom controls ─────────────────────────────────────────────────────
        _zoomOutBtn = new ToolStripButton
        {
            Text         = "",
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            ToolTipText  = LocalizationService.IsEnglish ? "Zoom out" : "הקטן"
        };

        // The zoom box shows "100%" at start. Typed input can arrive through KeyDown or when focus
        // leaves the box, and Click is handled separately.
        _zoomTextBox = new ToolStripTextBox
        {
            Width            = 52,
            TextBoxTextAlign = HorizontalAlignment.Center,
            Font             = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            Margin           = new Padding(2, 0, 0, 0),
            Text             = "100%",
            ToolTipText      = LocalizationService.IsEnglish ? "" : ""
        };
        // Colours and border are set on the hosted TextBox, because the ToolStripTextBox wrapper
        // does not pass these through.
        _zoomTextBox.TextBox.BackColor = ThemeManager.Surface;
        _zoomTextBox.TextBox.ForeColor = ThemeManager.Text;
        _zoomTextBox.TextBox.BorderStyle = BorderStyle.FixedSingle;
        _zoomTextBox.KeyDown += OnZoomTextBoxKeyDown;
        _zoomTextBox.LostFocus += OnZoomTextBoxLostFocus;
        _zoomTextBox.Click += OnZoomTextBoxClick;

        // DisplayStyle None with a fixed 18-pixel width leaves only the dropdown arrow visible
        // beside the zoom box.
        _zoomPresetBtn = new ToolStripDropDownButton
        {
            Text              = "",
            DisplayStyle      = ToolStripItemDisplayStyle.None,
            AutoSize          = false,
            Width             = 18,
            Margin            = new Padding(0, 0, 4, 0),
            ShowDropDownArrow = true,
            ToolTipText       = LocalizationService.IsEnglish ? "" : ""
        };
        // Each call pairs a label with a scale factor, running from 4 down to 0.0833 (about 1/12,
        // hence "8.33%"). They are registered before the separator and the three extra items, in
        // this order.
        AddZoomPreset("100% ×4 (local review)", 4f);
        AddZoomPreset("100% ×2", 2f);
        AddZoomPreset("100%", 1f);
        AddZoomPreset("50%", 0.5f);
        AddZoomPreset("25%", 0.25f);
        AddZoomPreset("12.5%", 0.125f);
        AddZoomPreset("8.33%", 0.0833f);
        _zoomPresetBtn.DropDownItems.Add(new ToolStripSeparator());
        // These three items follow the separator and each has its own handler.
        _zoomMenuItem1 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnZoomMenuItem1Click);
        _zoomMenuItem2 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnZoomMenuItem2Click);
        _zoomMenuItem3 = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnZoomMenuItem3Click);
        _zoomPresetBtn.DropDownItems.Add(_zoomMenuItem1);
        _zoomPresetBtn.DropDownItems.Add(_zoomMenuItem2);
        _zoomPresetBtn.DropDownItems.Add(_zoomMenuItem3);

        _zoomInBtn = new ToolStripButton
        {
            Text         = "",
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            ToolTipText  = LocalizationService.IsEnglish ? "Zoom in" : "הגדל"
        };
        // The zoom buttons get handlers after construction because they were built with object
        // initialisers and no click argument.
        _zoomOutBtn.Click += OnZoomOutClick;
        _zoomInBtn.Click += OnZoomInClick;

        // Clicking runs OnFillPlanFromToolsClick; with CheckOnClick false the button never stays
        // pressed.
        _fillPlanFromToolsBtn = new ToolStripButton("נלק (הערכה)", null, OnFillPlanFromToolsClick)
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            Font         = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            ToolTipText  = LocalizationService.IsEnglish ? "Extract estimation from tools and inject into the plan datastore" : "הוצא הערכה מכלים והזן לנלק מקדים",
            CheckOnClick = false
        };

        // Add order is the left-to-right order on the strip: count, first spring, plan navigation,
        // second spring, action, fill, then the zoom group.
        _statusStrip.Items.Add(_statusCountLabel);
        _statusStrip.Items.Add(_peripheralStatusLabel);
        _statusStrip.Items.Add(_planPrevBtn);
        _statusStrip.Items.Add(_planPhotoDropdown);
        _statusStrip.Items.Add(_planNextBtn);
        _statusStrip.Items.Add(_statusRightLabel);
        _statusStrip.Items.Add(_statusActionBtn);
        _statusStrip.Items.Add(_fillPlanFromToolsBtn);
        _statusStrip.Items.Add(_zoomOutBtn);
        _statusStrip.Items.Add(_zoomTextBox);
        _statusStrip.Items.Add(_zoomPresetBtn);
        _statusStrip.Items.Add(_zoomInBtn);
        // Runs whenever the status strip lays out its items.
        _statusStrip.Layout += OnStatusStripLayout;

        Controls.Add(_statusStrip);
        // Adding the status strip last and sending it to the back makes it dock before the menu
        // and the tabs. It keeps the bottom edge at full width, and the Fill tab control shrinks
        // to fit above it.
        _statusStrip.SendToBack();

        // ── Layout tab ────────────────────────────────────────────────────────
        _layoutTab  = new TabPage(LocalizationService.T("π", "Tri-Spec")) { Padding = new Padding(0), BackColor = ThemeManager.Surface };
        _rightSplit = new SplitContainer
        {
            Dock              = DockStyle.Fill,
            Orientation       = Orientation.Vertical,
            BorderStyle       = BorderStyle.None,
            FixedPanel        = FixedPanel.Panel2 // keep the list panel at a fixed size when the window is resized; the drawing area absorbs any space change
        };

        // Shown fires after the form first becomes visible, which is later than Load (subscribed
        // at the end), so the two handlers run in that order however they are subscribed.
        Shown += OnFormShown;

        // Panel1: drawing toolbar + floor plan
        var designerPanel = new Panel { Dock = DockStyle.Fill };

        // ── Drawing toolbar ──
        var designerToolbar = new ToolStrip
        {
            Dock        = DockStyle.Top,
            BackColor   = ThemeManager.SurfaceAlt,
            Renderer    = new DarkToolStripRenderer(),
            GripStyle   = ToolStripGripStyle.Hidden,
        };

        // ── Import / Export split buttons ─────────────────────────────────────
        _importSplitBtn = new ToolStripSplitButton(LocalizationService.T("ייבוא", "Import"))
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text,
        };
        _importSplitBtn.ButtonClick += OnImportButtonClick;

        _importExcelItem     = new ToolStripMenuItem(LocalizationService.T("ייבוא Excel...", "Import Excel..."), null, OnImportExcelClick);
        _importGridItem      = new ToolStripMenuItem(LocalizationService.T("ייבוא טופס ביקורת...", "Import Grid Template..."), null, OnImportGridTemplateClick);
        _importChecklistItem = new ToolStripMenuItem(LocalizationService.T("ייבוא צ'קליסטס מ-Excel...", "Import Checklists from Excel..."), null, OnImportChecklistsClick);
        _importBk1Item       = new ToolStripMenuItem(LocalizationService.T("ייבוא נתוני בקשות מ-Excel...", "Import BK1 Request Data from Excel..."), null, OnImportBk1Click);
        _importSplitBtn.DropDownItems.Add(_importExcelItem);
        _importSplitBtn.DropDownItems.Add(_importGridItem);
        _importSplitBtn.DropDownItems.Add(_importChecklistItem);
        _importSplitBtn.DropDownItems.Add(new ToolStripSeparator());
        _importSplitBtn.DropDownItems.Add(_importBk1Item);
        _importSplitBtn.DropDownItems.Add(new ToolStripSeparator());
        _importExtraItem = new ToolStripMenuItem(LocalizationService.T("", ""), null, OnImportExtraClick);
        _importSplitBtn.DropDownItems.Add(_importExtraItem);
        // Runs every time the import list is about to open.
        _importSplitBtn.DropDownOpening += OnImportDropDownOpening;
        designerToolbar.Items.Add(_importSplitBtn);

        _exportSplitBtn = new ToolStripSplitButton(LocalizationService.T("ייצוא", "Export"))
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text,
        };
        _exportSplitBtn.ButtonClick += OnExportButtonClick;

        var expExcelItem     = new ToolStripMenuItem(LocalizationService.T("ייצוא Excel...", "Export Excel..."), null, OnExportExcelClick);
        var expHtmlItem      = new ToolStripMenuItem(LocalizationService.T("דוח HTML/PDF...", "HTML / PDF Report..."), null, OnExportHtmlReportClick);
        var expSummaryItem   = new ToolStripMenuItem(LocalizationService.T("דוח סיכום...", "Summary Report..."), null, OnExportSummaryClick);
        var expChecklistItem = new ToolStripMenuItem(LocalizationService.T("ייצוא צ'קליסטס ל-Excel...", "Export Checklists to Excel..."), null, OnExportChecklistsClick);
        var expBk1Item       = new ToolStripMenuItem(LocalizationService.T("ייצוא נתוני בקשות ל-Excel...", "Export BK1 Data to Excel..."), null, OnExportBk1Click);
        var expBundleItem    = new ToolStripMenuItem(LocalizationService.T("ייצא חבילת מרקאפ...", "Export Markup Bundle..."), null, OnExportMarkupBundleClick);
        // AddRange keeps this array order as the menu order.
        _exportSplitBtn.DropDownItems.AddRange(new ToolStripItem[] { expExcelItem, expHtmlItem, expSummaryItem, expChecklistItem, expBk1Item, expBundleItem });
        designerToolbar.Items.Add(_exportSplitBtn);

        designerToolbar.Items.Add(new ToolStripSeparator());

        _screenshotBtn = new ToolStripButton(LocalizationService.T("צילום מסך", "Screenshot"), null, OnScreenshotClick)
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            ToolTipText  = LocalizationService.IsEnglish ? "" : "",
            Font         = new Font("Segoe UI", 8.5f, FontStyle.Regular),
            ForeColor    = ThemeManager.Text
        };
        designerToolbar.Items.Add(_screenshotBtn);

        _toolbarActionBtn = new ToolStripButton(LocalizationService.T("", ""), null, OnToolbarActionClick)
        {
            DisplayStyle = ToolStripItemDisplayStyle.Text,
            ToolTipText  = LocalizationService.IsEnglish ? "" : "",
            Font         = new Font("Segoe UI", 8.5f, FontStyle.Regular),
            ForeColor    = ThemeManager.Text
        };
        designerToolbar.Items.Add(_toolbarActionBtn);

        // ── Floor plan ────────────────────────────────────────────────────────
        _floorPlanControl = new FloorPlanControl { Dock = DockStyle.Fill, Svc = _planService };
        _floorPlanControl.CurrentToolChanged   += OnCurrentToolChanged;
        _floorPlanControl.ZoomChanged          += OnFloorPlanZoomChanged;
        _floorPlanControl.PanChanged           += OnFloorPlanPanChanged;
        _floorPlanControl.PinDoubleClicked     += OnFloorPlanPinDoubleClicked;
        _floorPlanControl.CalloutDoubleClicked += OnCalloutDoubleClicked;
        _floorPlanControl.PinSelected          += OnFloorPlanPinSelected;
        _floorPlanControl.PinFindRequested     += OnPinFindRequested;
        _floorPlanControl.PinMoved             += OnPinMoved;
        _floorPlanControl.BeforePinDrag        += OnBeforePinDrag;
        _floorPlanControl.BeforeCalloutDrag    += OnBeforeCalloutDrag;
        _floorPlanControl.CalloutMoved         += OnCalloutMoved;
        _floorPlanControl.PinDuplicateAt       += OnPinDuplicateAt;
        // DuplicatePin and EditPin are subscribed directly as method groups, so their parameters
        // must match these events. EditPin also handles _pinList.PinEditRequested, so the canvas
        // rename and the list's edit request run the same code.
        _floorPlanControl.PinDuplicate         += DuplicatePin;
        _floorPlanControl.PinHoldAt            += OnPinHoldAt;
        _floorPlanControl.PinDeleted           += OnFloorPlanPinDeleted;
        _floorPlanControl.PinRenamed           += EditPin;
        _floorPlanControl.NewPinRequested      += OnNewPinRequested;
        _floorPlanControl.GridEditCommitted    += OnGridEditCommitted;
        _floorPlanControl.GridEditDiscarded    += OnGridEditDiscarded;
        _floorPlanControl.ImageFilesDropped    += OnImageFilesDropped;
        _floorPlanControl.ImageDropped         += OnImageDropped;
        _floorPlanControl.NewShapeRequested    += OnNewShapeRequested;

        // ── Collapse strip at the right edge of the designer area ─────────────
        var collapseStrip = new Panel { Dock = DockStyle.Right, Width = 16, BackColor = ThemeManager.SurfaceAlt, Cursor = Cursors.Hand };
        collapseStrip.Paint += OnCollapseStripPaint;
        // The label fills the strip and takes most of its clicks, so both the label and the strip
        // get a click handler.
        _collapseLabel = new Label
        {
            Text      = "i",
            AutoSize  = false,
            TextAlign = ContentAlignment.MiddleCenter,
            Dock      = DockStyle.Fill,
            Font      = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            ForeColor = ThemeManager.TextMuted,
            Cursor    = Cursors.Hand
        };
        _collapseLabel.Click += OnCollapseLabelClick;
        collapseStrip.Click += OnCollapseStripClick;
        _collapseLabel.MouseEnter += OnCollapseLabelMouseEnter;
        _collapseLabel.MouseLeave += OnCollapseLabelMouseLeave;
        collapseStrip.Controls.Add(_collapseLabel);

        // ── Bottom bar of the designer area ───────────────────────────────────
        _simPanel = new Panel { Dock = DockStyle.Bottom, Height = 44, BackColor = ThemeManager.SurfaceAlt, Visible = false, Padding = new Padding(8, 6, 8, 6) };
        _simPlayButton = new Button { Text = "i", Width = 40, Dock = DockStyle.Left, FlatStyle = FlatStyle.Flat, Font = new Font("Segoe UI", 9.5f, FontStyle.Bold), BackColor = ThemeManager.Primary, ForeColor = System.Drawing.Color.White };
        _simPlayButton.Click += OnSimPlayClick;
        _copyZoneBtn = new Button { Text = "⎘", Width = 32, Dock = DockStyle.Right, FlatStyle = FlatStyle.Flat, Font = new Font("Segoe UI", 8.5f, FontStyle.Bold), ForeColor = ThemeManager.TextMuted };
        _copyZoneBtn.Click += OnCopyZoneClick;
        // Set SelectedIndex to 0 before subscribing, so filling the combo does not raise
        // OnLevelComboChanged during setup.
        _simSpeedCombo = new Zalroren.Services.DarkComboBox { Width = 60, Dock = DockStyle.Right, DropDownStyle = ComboBoxStyle.DropDownList, Font = new Font("Segoe UI", 8.5f) };
        _simSpeedCombo.Items.AddRange(new object[] { "", "", "" });
        _simSpeedCombo.SelectedIndex = 0;
        _simSpeedCombo.SelectedIndexChanged += OnLevelComboChanged;
        _pinCountLabel = new Label { Dock = DockStyle.Right, Width = 140, TextAlign = ContentAlignment.MiddleRight, Font = new Font("Segoe UI", 8f), ForeColor = ThemeManager.TextMuted };
        _simCurrentDateLabel = new Label { Dock = DockStyle.Left, Width = 130, TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 9f, FontStyle.Bold), ForeColor = ThemeManager.Text };
        // The track bar spans 0 to 100 with no tick marks, and each change raises
        // OnTrackBarValueChanged.
        _simTrackBar = new TrackBar
        {
            Dock       = DockStyle.Fill,
            Minimum    = 0,
            Maximum    = 100,
            TickStyle  = TickStyle.None
        };
        _simTrackBar.ValueChanged += OnTrackBarValueChanged;

        // A WinForms Timer is created disabled; once enabled it raises Tick on the UI thread every
        // 400 ms.
        _simTimer = new System.Windows.Forms.Timer { Interval = 400 };
        _simTimer.Tick += OnSimTimerTick;

        // Docking runs from the last-added control to the first. Copy docks right first and is
        // outermost, then the speed combo and the count label move inward. The play button docks
        // left first, then the date label. The track bar, added first, fills what remains, giving:
        // play, date, track bar, count, speed, copy.
        _simPanel.Controls.Add(_simTrackBar);
        _simPanel.Controls.Add(_simCurrentDateLabel);
        _simPanel.Controls.Add(_simPlayButton);
        _simPanel.Controls.Add(_pinCountLabel);
        _simPanel.Controls.Add(_simSpeedCombo);
        _simPanel.Controls.Add(_copyZoneBtn);

        // The toolbar is added last, so it docks first and spans the full width at the top. The
        // collapse strip then takes the right edge below it, the bottom bar takes the bottom to
        // the left of the strip, and the floor plan fills the rest.
        designerPanel.Controls.Add(_floorPlanControl);
        designerPanel.Controls.Add(_simPanel);
        designerPanel.Controls.Add(collapseStrip);
        designerPanel.Controls.Add(designerToolbar);

        _rightSplit.Panel1.Controls.Add(designerPanel);

        // Panel2: data tables
        _pinList = new PinListPanel
        {
            Dock           = DockStyle.Fill,
            MarkupProvider = GetPinMarkup
        };
        // Sheet events and pin events from the list are routed to form handlers, several of which
        // (PinSelected, PinDoubleClicked, PinRenamed) pair with same-named floor-plan events
        // above.
        _pinList.SheetChanged               += OnSheetChanged;
        _pinList.SheetAdded                 += OnSheetAdded;
        _pinList.SheetRenamed               += OnSheetRenamed;
        _pinList.SheetDeleted               += OnSheetDeleted;
        _pinList.SheetImageRequested        += OnSheetImageRequested;
        _pinList.SheetImageReplaceRequested += OnSheetImageReplaceRequested;
        _pinList.SheetReordered             += OnSheetReordered;
        _pinList.PinSelected           += OnListPinSelected;
        _pinList.PinDoubleClicked      += OnListPinDoubleClicked;
        _pinList.PinEditRequested      += EditPin;
        _pinList.PinDuplicateRequested += OnPinDuplicateRequested;
        _pinList.PinDeleteRequested    += OnPinDeleteRequested;
        _pinList.PinColorChanged       += OnPinColorChanged;
        _pinList.PinCalloutToggled     += OnPinCalloutToggled;
        _pinList.PinRenamed            += OnListPinRenamed;
        _pinList.PinShapeChanged       += OnPinShapeChanged;
        _pinList.EditGridRequested      += OnEditGridRequested;
        _pinList.DataTransferRequested  += OnDataTransferRequested;
        _pinList.AddZoneRequested       += OnAddZoneRequested;
        _pinList.AddZoneTemplateRequested         += OnAddZoneTemplateRequested;
        _pinList.OpenZoneTemplateManagerRequested += OnOpenZoneTemplateManagerRequested;
        _pinList.AddChecklistTemplateRequested    += OnAddChecklistTemplateRequested;
        _pinList.ZoneZoomInRequested              += OnZoneZoomInRequested;
        _pinList.PinsReordered                    += OnPinsReordered;

        _rightSplit.Panel2.Controls.Add(_pinList);

        // The layout tab is added only after both split panels are filled.
        _layoutTab.Controls.Add(_rightSplit);
        _mainTabs.TabPages.Add(_layoutTab);

        // Load runs before the form is first shown and FormClosing runs when a close starts; both
        // are subscribed here so they are in place before either can fire.
        Load += OnFormLoad;
        FormClosing += OnMainFormClosing;
    }
}
