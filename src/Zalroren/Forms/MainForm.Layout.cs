/*
 * Builds the main window in three steps around the controls that InitializeForm creates.
 * InitializeLayout creates the shared handler object and picks out a few containers. BuildMenu
 * adds items to the File, Edit, View and Help menus and adds the Plan and Data menus. BuildToolbar
 * adds the drawing tools to the canvas toolbar and a zoom lock to the status bar. BuildMenu and
 * BuildToolbar wire their items to the _actions object that InitializeLayout creates, so
 * InitializeLayout has to run first. Most new items start with empty text and get Vietnamese or
 * English labels from ApplyMenuTexts, which finds some items by Name and others by position.
 */
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

// The constructor's three layout steps. InitializeForm (MainForm.Initialize.cs) builds the window: menu bar, tabs with
// the plan tab (drawing toolbar, canvas, collapse strip, 4-D simulation bar, pin list) and status bar.
// BuildMenu adds the menus and items the other pieces use that InitializeForm lacks, BuildToolbar the drawing
// tools and the zoom lock. The handler classes' events (UiHandlers, MainForm.MenuHandlers.cs / FormActions) are the
// bodies of most items.
public partial class MainForm
{
    /// <summary>
    /// Chooses between the two spellings each time it is called, so labels follow the language
    /// current at that moment. Calling ApplyMenuTexts again after a language switch relabels
    /// everything it covers. The no-argument instance method L() in the alias file is a separate
    /// overload, chosen by its parameters.
    /// </summary>
    private static string L(string vi, string en) => LocalizationService.IsEnglish ? en : vi;

    /// <summary>
    /// Order matters here: the handler object exists before the window is built, and the next lines
    /// read controls that only exist once InitializeForm has run.
    /// </summary>
    private void InitializeLayout()
    {
        _actions = new UiHandlers { Host = this };
        KeyPreview = true;
        InitializeForm();
        // Keeps the container the canvas sits in, read after InitializeForm has placed the canvas.
        _canvasHost = floorPlanControl.Parent;
        // The cast throws InvalidCastException if label1's parent is not a Panel.
        _actions.ToggleButtonPanel = (Panel)label1.Parent;
        // Both fields now refer to the same button object, so changing one changes what the other
        // shows.
        viewportEditButton = _fillPlanFromToolsBtn;
    }

    private void BuildMenu()
    {
        // File: recent projects, plan images, exit
        menuItem39 = new ToolStripMenuItem(L("Dự án gần đây", "Recent projects"));
        // The recent list is rebuilt each time the submenu opens, so it reflects projects opened
        // since the window was built.
        menuItem39.DropDownOpening += (_, _) => UpdateRecentProjectsMenu();
        // Inserting at the cloud item's index puts Recent projects just above it. IndexOf returns
        // -1 if that item is not in the File menu, and Insert then throws.
        _fileMenu.DropDownItems.Insert(_fileMenu.DropDownItems.IndexOf(_openFromCloudMenuItem), menuItem39);
        _openFromCloudMenuItem.Visible = false;     // the cloud address of this build is lost
        // One past Save As, so the separator and the four photo items below it follow Save As
        // directly, in the order inserted.
        int afterSaveAs = _fileMenu.DropDownItems.IndexOf(_saveAsMenuItem) + 1;
        _fileMenu.DropDownItems.Insert(afterSaveAs, new ToolStripSeparator());
        _menuPhotoImport = new ToolStripMenuItem("", null, _actions.MenuAction1_Click);
        // ShortcutKeyDisplayString only shows the text and binds no key. With KeyPreview set in
        // InitializeLayout, the form sees key presses before its controls do.
        _menuPhotoImportClipboard = new ToolStripMenuItem("", null, _actions.MenuAction2_Click) { ShortcutKeyDisplayString = "Ctrl+Shift+V" };
        _menuPhotoFromScreenshot = new ToolStripMenuItem("", null, _actions.MenuAction4_Click);
        _fileMenu.DropDownItems.Insert(afterSaveAs + 1, _menuPhotoImport);
        _fileMenu.DropDownItems.Insert(afterSaveAs + 2, _menuPhotoImportClipboard);
        // Given a Name so that ApplyMenuTexts can find the item by key; renaming it there or here
        // alone leaves the item without a label.
        _fileMenu.DropDownItems.Insert(afterSaveAs + 3, new ToolStripMenuItem("", null, _actions.MenuAction3_Click) { Name = "FileEmbeddedJpeg" });
        _fileMenu.DropDownItems.Insert(afterSaveAs + 4, _menuPhotoFromScreenshot);
        // Computed after the photo items are inserted, so the index reflects the File menu as it
        // stands now. The Excel and project-info items land right after Export PDF.
        int afterPdf = _fileMenu.DropDownItems.IndexOf(_exportPdfMenuItem) + 1;
        _fileMenu.DropDownItems.Insert(afterPdf, new ToolStripMenuItem("", null, _actions.MenuAction5_Click) { Name = "FileExcel" });
        _fileMenu.DropDownItems.Insert(afterPdf + 1, new ToolStripMenuItem("", null, _actions.MenuAction6_Click) { Name = "FileProjectInfo" });

        // Edit: task search, delete the selected pin
        _mEditSearch = new ToolStripMenuItem("", null, _actions.MenuAction11_Click) { ShortcutKeyDisplayString = "Ctrl+F" };
        // Deletes the pin selected on the canvas first and falls back to the pin list's selection.
        // With neither selected the click does nothing.
        _mEditDeletePin = new ToolStripMenuItem("", null, (_, _) => { var pin = floorPlanControl.SelectedPin ?? pinListPanel.SelectedPin; if (pin != null) _actions.OnPinDeleteRequested(pin); });
        _editMenu.DropDownItems.Add(new ToolStripSeparator());
        _editMenu.DropDownItems.Add(_mEditSearch);
        _editMenu.DropDownItems.Add(_mEditDeletePin);

        // View: heatmap (Ctrl+H), task callouts (Ctrl+T), 4-D simulation, zoom, theme, pin list, ortho
        menuItem16 = new ToolStripMenuItem("", null, _actions.MenuAction7_Click) { CheckOnClick = false };
        // Placed directly after the hide-task-callouts item.
        _viewMenu.DropDownItems.Insert(_viewMenu.DropDownItems.IndexOf(_viewItem2) + 1, menuItem16);
        _mViewZoomIn = new ToolStripMenuItem("", null, _actions.ZoomIn_Click) { ShortcutKeyDisplayString = "Ctrl++" };
        _mViewZoomOut = new ToolStripMenuItem("", null, _actions.MenuAction24_Click) { ShortcutKeyDisplayString = "Ctrl+-" };
        // Both zoom items go before the layout preview item, zoom in first, since the second
        // insert is one index further down.
        int beforePreview = _viewMenu.DropDownItems.IndexOf(_layoutPreviewItem);
        _viewMenu.DropDownItems.Insert(beforePreview, _mViewZoomIn);
        _viewMenu.DropDownItems.Insert(beforePreview + 1, _mViewZoomOut);
        _layoutPreviewItem.ShortcutKeyDisplayString = "Ctrl+0";   // Mono shows Ctrl+D0
        menuItem18 = new ToolStripMenuItem("", null, _actions.MenuAction25_Click);
        // The index is looked up again because the two inserts above moved the preview item down.
        // The lock-zoom item lands just after it.
        _viewMenu.DropDownItems.Insert(_viewMenu.DropDownItems.IndexOf(_layoutPreviewItem) + 1, menuItem18);
        _mViewTheme = new ToolStripMenuItem("");
        _mViewLightTheme = new ToolStripMenuItem("", null, (_, _) => ThemeManager.SetTheme(ThemeManager.ThemeLight));
        _mViewDarkTheme = new ToolStripMenuItem("", null, (_, _) => ThemeManager.SetTheme(ThemeManager.ThemeDark));
        _mViewTheme.DropDownItems.AddRange(new ToolStripItem[] { _mViewLightTheme, _mViewDarkTheme, new ToolStripSeparator(),
            new ToolStripMenuItem(L("Đổi giao diện sáng/tối", "Toggle light/dark"), null, _actions.MenuAction9_Click) { ShortcutKeyDisplayString = "Alt+Shift+D" } });
        // Sets the two check marks like radio buttons from ThemeManager.IsDark each time the
        // submenu opens, so a theme change by Alt+Shift+D is reflected too.
        _mViewTheme.DropDownOpening += (_, _) => { _mViewLightTheme.Checked = !ThemeManager.IsDark; _mViewDarkTheme.Checked = ThemeManager.IsDark; };
        menuItem19 = new ToolStripMenuItem("", null, _actions.MenuAction10_Click) { ShortcutKeyDisplayString = "Ctrl+E" };
        // Each insert looks up Full screen's current index, so the result reads Theme, then Ortho,
        // then Full screen.
        _viewMenu.DropDownItems.Insert(_viewMenu.DropDownItems.IndexOf(_fullScreenMenuItem), _mViewTheme);
        _viewMenu.DropDownItems.Insert(_viewMenu.DropDownItems.IndexOf(_fullScreenMenuItem), menuItem19);
        _showMarkupDialogMenuItem.ShortcutKeyDisplayString = "Ctrl+Shift+B";
        // Every check mark in View is read from live state when the menu opens, rather than
        // updated at each change. _viewItem2 is checked when callouts are hidden, and the
        // zone-list item is checked when the pin list is not collapsed.
        _viewMenu.DropDownOpening += (_, _) =>
        {
            _viewItem1.Checked = floorPlanControl.HeatmapMode;
            _viewItem2.Checked = !floorPlanControl.ShowTaskCallouts;
            menuItem16.Checked = panel1.Visible;
            _showMarkupDialogMenuItem.Checked = !_pinListCollapsed;
            menuItem19.Checked = floorPlanControl.OrthoMode;
            menuItem18.Checked = floorPlanControl.ZoomLocked;
            _fullScreenMenuItem.Checked = isFullScreen;
        };

        // Plan: sheets and the photos of the active sheet
        var planMenu = new ToolStripMenuItem("");
        // The positions in this menu are fixed by the Add order: 0 new sheet, 1 separator, 2
        // previous photo, 3 next photo, 4 manage photos, 5 add independent image, 6 report frame.
        // ApplyMenuTexts labels items 0, 2, 3, 5 and 6 by these indexes.
        menuItem40 = new ToolStripMenuItem("", null, _actions.MenuAction22_Click);
        planMenu.DropDownItems.Add(new ToolStripMenuItem("", null, _actions.MenuAction32_Click));
        planMenu.DropDownItems.Add(new ToolStripSeparator());
        planMenu.DropDownItems.Add(new ToolStripMenuItem("", null, _actions.StepBack_Click) { ShortcutKeyDisplayString = "Alt+←" });
        planMenu.DropDownItems.Add(new ToolStripMenuItem("", null, _actions.StepForward_Click) { ShortcutKeyDisplayString = "Alt+→" });
        planMenu.DropDownItems.Add(menuItem40);
        planMenu.DropDownItems.Add(new ToolStripMenuItem("", null, _actions.MenuAction33_Click));
        planMenu.DropDownItems.Add(new ToolStripMenuItem("", null, _actions.MenuAction23_Click));
        // Runs the handler object's code each time the Plan menu opens, before its items are
        // shown.
        planMenu.DropDownOpening += _actions.SheetMenu_DropDownOpening;
        // Goes in front of Tools. The Data menu below is also inserted in front of Tools, so the
        // bar reads Plan, Data, Tools.
        menuStrip.Items.Insert(menuStrip.Items.IndexOf(_toolsMenu), planMenu);
        // The Plan menu is kept in _statusSheet; ApplyMenuTexts casts it back to ToolStripMenuItem
        // to reach its items by index.
        _statusSheet = planMenu;

        // Data: transfer between projects, CSV, pins data, templates
        menuItem38 = new ToolStripMenuItem("");
        _importCsvMenu = new ToolStripMenuItem("", null, _actions.MenuAction13_Click);
        _exportCsvMenu = new ToolStripMenuItem("", null, _actions.MenuAction14_Click);
        _exportListMenu = new ToolStripMenuItem("", null, _actions.MenuAction17_Click);
        // Not a new item: the pin-list field refers to the existing zone-list item in View.
        _pinListMenu = _showMarkupDialogMenuItem;
        // Positions in this list are used by ApplyMenuTexts: 0 transfer, 4 and 5 open-zone CSV, 8
        // import zone data, 10 Kanban, 11 optimize images. Adding or removing an entry shifts
        // them.
        menuItem38.DropDownItems.AddRange(new ToolStripItem[]
        {
            new ToolStripMenuItem("", null, _actions.MenuAction12_Click),
            new ToolStripSeparator(),
            _importCsvMenu, _exportCsvMenu,
            new ToolStripMenuItem("", null, _actions.MenuAction15_Click),
            new ToolStripMenuItem("", null, _actions.MenuAction16_Click),
            new ToolStripSeparator(),
            _exportListMenu,
            new ToolStripMenuItem("", null, _actions.MenuAction18_Click),
            new ToolStripSeparator(),
            new ToolStripMenuItem("", null, _actions.MenuAction20_Click),
            new ToolStripMenuItem("", null, _actions.MenuAction21_Click),
        });
        menuStrip.Items.Insert(menuStrip.Items.IndexOf(_toolsMenu), menuItem38);

        // Help: shortcuts and licence
        _mHelpShortcuts = new ToolStripMenuItem("", null, _actions.MenuAction34_Click) { ShortcutKeyDisplayString = "F1" };
        // Index 1 puts Shortcuts second in the Help menu, after whatever item InitializeForm put
        // first.
        _helpMenu.DropDownItems.Insert(1, _mHelpShortcuts);
        // Inserted just above About; ApplyMenuTexts finds it as the item at About's index minus
        // one, so nothing may go between them.
        _helpMenu.DropDownItems.Insert(_helpMenu.DropDownItems.IndexOf(_aboutMenuItem), new ToolStripMenuItem("", null, _actions.MenuAction19_Click));

        // Fills the recent list once so it is not empty before the first opening of the submenu.
        UpdateRecentProjectsMenu();
        // Labels all the items created above with empty text. The toolbar buttons are skipped here
        // if BuildToolbar has not created them yet.
        ApplyMenuTexts();
    }

    private void BuildToolbar()
    {
        // Uses the first ToolStrip among the canvas container's controls. First throws if there is
        // none, and the null-forgiving Parent assumes the canvas has a parent.
        var toolbar = (ToolStrip)floorPlanControl.Parent!.Controls.OfType<ToolStrip>().First();

        // drawing tool: the button places points, the drop-down picks a shape
        splitButton2 = new ToolStripSplitButton(LocalizationService.T(aua.ben.kB(), aua.ben.kb())) { DisplayStyle = ToolStripItemDisplayStyle.Text };
        // ButtonClick fires only for the button part, not for the arrow. The drop-down items start
        // the individual shape tools.
        splitButton2.ButtonClick += _actions.AddPointTool_Click;
        splitButton2.DropDownItems.AddRange(new ToolStripItem[]
        {
            new ToolStripMenuItem(LocalizationService.T(aua.ben.kE(), aua.ben.kb()), null, _actions.AddPoint_Click) { ShortcutKeyDisplayString = "Alt+Shift+P" },
            new ToolStripMenuItem(LocalizationService.T(aua.ben.kf(), aua.ben.kG()), null, _actions.AddRectangle_Click) { ShortcutKeyDisplayString = "Alt+Shift+R" },
            new ToolStripMenuItem(LocalizationService.T(aua.ben.kH(), aua.ben.kh()), null, _actions.AddCircle_Click) { ShortcutKeyDisplayString = "Alt+Shift+C" },
            new ToolStripMenuItem(LocalizationService.T(aua.ben.ki(), aua.ben.aCF()), null, _actions.AddArrow_Click) { ShortcutKeyDisplayString = "Alt+Shift+A" },
            new ToolStripMenuItem(LocalizationService.T(aua.ben.kK(), aua.ben.aTB()), null, _actions.AddLine_Click) { ShortcutKeyDisplayString = "Alt+Shift+L" },
            new ToolStripMenuItem(LocalizationService.T(aua.ben.kN(), aua.ben.aCf()), null, _actions.AddCloud_Click) { ShortcutKeyDisplayString = "Alt+Shift+W" },
        });

        toolButton6 = new ToolStripButton("", null, _actions.MenuAction28_Click) { DisplayStyle = ToolStripItemDisplayStyle.Text };
        toolButton7 = new ToolStripButton("", null, _actions.MenuAction29_Click) { DisplayStyle = ToolStripItemDisplayStyle.Text };
        orthoButton = new ToolStripButton("", null, _actions.MenuAction30_Click) { DisplayStyle = ToolStripItemDisplayStyle.Text };
        // Starts checked to match the canvas's current callout setting.
        toolButton8 = new ToolStripButton("", null, _actions.ToggleTaskCallouts_Click) { DisplayStyle = ToolStripItemDisplayStyle.Text, Checked = floorPlanControl.ShowTaskCallouts };
        // The fixed indexes 0 to 6 put the new tools ahead of whatever InitializeForm placed in
        // the toolbar: tool button, separator, the four toggles, separator.
        toolbar.Items.Insert(0, splitButton2);
        toolbar.Items.Insert(1, new ToolStripSeparator());
        toolbar.Items.Insert(2, toolButton6);
        toolbar.Items.Insert(3, toolButton7);
        toolbar.Items.Insert(4, orthoButton);
        toolbar.Items.Insert(5, toolButton8);
        toolbar.Items.Insert(6, new ToolStripSeparator());
        _tsbFit = new ToolStripButton(L("⊡ Vừa khung", "⊡ Fit"), null, _actions.FitView_Click) { DisplayStyle = ToolStripItemDisplayStyle.Text };
        _tsbSearch = new ToolStripButton(L("Tìm", "Find"), null, _actions.MenuAction31_Click) { DisplayStyle = ToolStripItemDisplayStyle.Text };
        // Right alignment keeps the settings button at the far end of the toolbar whatever its
        // width.
        _tsbSettings = new ToolStripButton("⚙", null, OnSettingsClick) { DisplayStyle = ToolStripItemDisplayStyle.Text, Alignment = ToolStripItemAlignment.Right };
        toolbar.Items.Add(_tsbFit);
        toolbar.Items.Add(_tsbSearch);
        toolbar.Items.Add(_tsbSettings);

        // zoom lock beside the zoom box of the status bar
        toolButton9 = new ToolStripButton(aua.ben.aBd(), null, _actions.MenuAction25_Click) { DisplayStyle = ToolStripItemDisplayStyle.Text };
        // Inserted just before the zoom-out button, which keeps the lock to the left of the zoom
        // controls.
        statusStrip.Items.Insert(statusStrip.Items.IndexOf(_zoomOutBtn), toolButton9);
        // Brings the new buttons' text and state in line with the canvas once they exist.
        UpdateTaskCalloutsButtonText();
        UpdateToolButtonsState();

        // Mono's table layout of a StatusStrip sizes the bar and its items to the items' heights added up (a bar
        // of several rows); a horizontal stack with the zoom controls at the right edge gives the one-row bar.
        if (Type.GetType("Mono.Runtime") != null)
        {
            statusStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            // Takes _statusRightLabel and every item after it. ToList copies them first, because
            // the loop changes the collection it came from. If the label is absent, the list is
            // empty and nothing moves.
            var rightSide = statusStrip.Items.Cast<ToolStripItem>().SkipWhile(item => item != _statusRightLabel).Reverse().ToList();
            // Right-aligned items are laid out from the right edge in collection order, so
            // re-adding them reversed keeps their order. For example, label, lock, out, box, in is
            // re-added as in, box, out, lock, label, and the zoom-in control ends up rightmost.
            foreach (var item in rightSide)
            {
                statusStrip.Items.Remove(item);
                item.Alignment = ToolStripItemAlignment.Right;
                statusStrip.Items.Add(item);
            }
        }
    }

    // Texts of the menus and buttons whose labels InitializeForm leaves empty or in another language
    // (ApplyLanguage sets the items that it names).
    private void ApplyMenuTexts()
    {
        // The ampersand marks the Alt access letter in each label.
        _fileMenu.Text = L("&Tệp", "&File");
        _editMenu.Text = L("&Sửa", "&Edit");
        _viewMenu.Text = L("&Xem", "&View");
        _toolsMenu.Text = L("&Công cụ", "&Tools");
        _helpMenu.Text = L("Trợ &giúp", "&Help");
        menuItem38.Text = L("&Dữ liệu", "&Data");
        _exportPdfMenuItem.Text = L("Xuất báo cáo &PDF...", "Export &PDF report...");
        _settingsMenuItem.Text = L("&Cài đặt...", "&Settings...");
        // Found by the Name given when the item was inserted. The null-forgiving indexer throws
        // NullReferenceException if no item has that Name.
        _fileMenu.DropDownItems["FileEmbeddedJpeg"]!.Text = L("Nhập ảnh JPEG nhúng trong tệp...", "Import the JPEG embedded in a file...");
        _fileMenu.DropDownItems["FileExcel"]!.Text = L("Xuất &Excel...", "Export &Excel...");
        _fileMenu.DropDownItems["FileProjectInfo"]!.Text = L("Thông tin &dự án...", "Project &information...");
        _viewItem1.Text = L("Bản đồ &nhiệt tiến độ", "Progress &heatmap");
        _viewItem2.Text = L("Ẩn chú thích &công việc", "Hide &task callouts");
        menuItem16.Text = L("Mô phỏng &4D theo thời gian", "&4-D timeline simulation");
        menuItem18.Text = L("Khóa thu phóng", "Lock zoom");
        menuItem19.Text = L("Chế độ vuông góc (Ortho)", "Ortho mode");
        _showMarkupDialogMenuItem.Text = L("Danh sách khu vực", "Zone list");
        _viewItem3.Text = L("Biểu đồ &Gantt của bản vẽ...", "Sheet &Gantt chart...");
        _viewItem4.Text = L("Bảng &Kanban...", "&Kanban board...");
        _markupDialogItem.Text = L("Bảng lệnh...", "Command palette...");
        _fullScreenMenuItem.Text = L("Toàn màn hình", "Full screen");
        _toolsItem1.Text = L("Thông tin dự án...", "Project information...");
        _toolsItem2.Text = L("Bảng tính dữ liệu dự án...", "Project data spreadsheet...");
        _toolsItem3.Text = L("Sổ đăng ký hồ sơ...", "Documents register...");
        _toolsItem4.Text = L("Quản lý mẫu khu vực...", "Zone templates...");
        _toolsItem5.Text = L("Lọc dữ liệu...", "Data filter...");
        _toolsItem6.Text = LocalizationService.T(aua.ben.jz());
        // Throws if BuildMenu has not yet stored the Plan menu in _statusSheet, so this method
        // runs only after BuildMenu has built it.
        var plan = (ToolStripMenuItem)_statusSheet!;
        // Index 1 is a separator and index 4 is menuItem40, which is labelled through its field,
        // so only 0, 2, 3, 5 and 6 are set by position.
        plan.DropDownItems[0].Text = L("Thêm bản vẽ mới...", "New sheet...");
        plan.DropDownItems[2].Text = L("Ảnh bản vẽ trước", "Previous plan photo");
        plan.DropDownItems[3].Text = L("Ảnh bản vẽ sau", "Next plan photo");
        menuItem40.Text = L("Quản lý ảnh bản vẽ...", "Manage plan photos...");
        plan.DropDownItems[5].Text = L("Thêm ảnh bản vẽ độc lập...", "Add independent plan image...");
        plan.DropDownItems[6].Text = L("Chỉnh khung báo cáo của ảnh", "Edit the report frame of the photo");
        // Labels by the positions given in BuildMenu's Data list; entries reached through fields
        // are set by name below.
        menuItem38.DropDownItems[0].Text = L("Nhập/xuất dữ liệu giữa các dự án...", "Transfer data between projects...");
        _importCsvMenu!.Text = L("Nhập CSV vào dự án...", "Import CSV into the project...");
        _exportCsvMenu!.Text = L("Xuất CSV của dự án...", "Export the project as CSV...");
        menuItem38.DropDownItems[4].Text = L("Nhập CSV vào khu vực đang mở...", "Import CSV into the open zone...");
        menuItem38.DropDownItems[5].Text = L("Xuất CSV của khu vực đang mở...", "Export the open zone as CSV...");
        _exportListMenu!.Text = L("Xuất dữ liệu khu vực...", "Export zone data...");
        menuItem38.DropDownItems[8].Text = L("Nhập dữ liệu khu vực...", "Import zone data...");
        menuItem38.DropDownItems[10].Text = L("Bảng Kanban...", "Kanban board...");
        menuItem38.DropDownItems[11].Text = L("Tối ưu dung lượng ảnh...", "Optimize images...");
        // The licence item is found one above About, where BuildMenu inserted it.
        _helpMenu.DropDownItems[_helpMenu.DropDownItems.IndexOf(_aboutMenuItem) - 1].Text = L("Bản quyền...", "Licence...");
        _importSplitBtn.Text = L("Nhập", "Import");
        _importExcelItem.Text = L("Nhập CSV vào dự án...", "Import CSV into the project...");
        _importGridItem.Text = L("Quản lý mẫu khu vực...", "Zone templates...");
        _importChecklistItem.Text = L("Nhập dữ liệu khu vực...", "Import zone data...");
        _importBk1Item.Text = L("Nhập CSV vào khu vực đang mở...", "Import CSV into the open zone...");
        _importExtraItem.Text = L("Nhập dữ liệu từ dự án khác...", "Import from another project...");
        _exportSplitBtn.Text = L("Xuất", "Export");
        // Positions 0 to 5 of the export drop-down as InitializeForm built it; the list must have
        // at least six items.
        _exportSplitBtn.DropDownItems[0].Text = L("Xuất Excel...", "Export Excel...");
        _exportSplitBtn.DropDownItems[1].Text = L("Báo cáo PDF...", "PDF report...");
        _exportSplitBtn.DropDownItems[2].Text = L("Thống kê và lọc công việc...", "Task statistics and filter...");
        _exportSplitBtn.DropDownItems[3].Text = L("Xuất CSV của dự án...", "Export the project as CSV...");
        _exportSplitBtn.DropDownItems[4].Text = L("Xuất CSV của khu vực đang mở...", "Export the open zone as CSV...");
        _exportSplitBtn.DropDownItems[5].Text = L("Xuất dữ liệu khu vực...", "Export zone data...");
        _screenshotBtn.Text = L("Chụp màn hình", "Screenshot");
        _screenshotBtn.ToolTipText = L("Chụp một vùng màn hình làm ảnh bản vẽ", "Capture a screen region as a plan photo");
        _toolbarActionBtn.Text = L("⊕ Thêm ảnh bản vẽ", "⊕ Add plan image");
        _toolbarActionBtn.ToolTipText = LocalizationService.AddIndependentDrawingImage;
        _fillPlanFromToolsBtn.Text = L("⊡ Khung báo cáo", "⊡ Report frame");
        _fillPlanFromToolsBtn.ToolTipText = L("Chỉnh khung của ảnh trên trang báo cáo", "Edit the frame of the photo on the report page");
        _statusActionBtn.Text = L("Quản lý ảnh", "Manage photos");
        // The previous and next photo buttons take the same two strings that the collapse label
        // and play button use below.
        _planPrevBtn.Text = aua.ben.xh();
        _planPrevBtn.ToolTipText = L("Ảnh bản vẽ trước", "Previous plan photo");
        _planNextBtn.Text = aua.ben.xI();
        _planNextBtn.ToolTipText = L("Ảnh bản vẽ sau", "Next plan photo");
        _zoomPresetBtn.ToolTipText = L("Mức thu phóng", "Zoom levels");
        _zoomTextBox.ToolTipText = L("Tỉ lệ thu phóng (Enter để áp dụng)", "Zoom (Enter applies)");
        _zoomMenuItem1.Text = L("Kích thước thật (100%)", "Actual size (100%)");
        _zoomMenuItem2.Text = L(aua.ben.Le(), "Fit page");
        _zoomMenuItem3.Text = L(aua.ben.LG(), "Fit width");
        // Picks between the two strings according to whether the pin list is collapsed, so this
        // line has to run again after the state changes.
        _collapseLabel.Text = _pinListCollapsed ? aua.ben.xh() : aua.ben.xI();
        // Left alone while the simulation plays, so relabelling during playback does not reset the
        // play button's current text.
        if (!_simPlaying) _simPlayButton.Text = aua.ben.xI();
        _copyZoneBtn.Text = "✕";
        // Replaces the first three entries in place, so the speed combo must already hold at least
        // three items.
        _simSpeedCombo.Items[0] = "1×";
        _simSpeedCombo.Items[1] = "2×";
        _simSpeedCombo.Items[2] = "5×";
        // BuildMenu calls this method before BuildToolbar creates these buttons. The guard skips
        // them then, and a later call, such as UpdateMenuState in the alias file, labels them.
        if (splitButton2 != null)
        {
            toolButton6.Text = L("↪ Ghim vào ảnh", "↪ Hold pin");
            toolButton6.ToolTipText = L("Đặt khu vực đang chọn lên ảnh bản vẽ này", "Place the selected zone on this plan photo");
            toolButton7.Text = L("❐ Nhân bản", "❐ Duplicate");
            toolButton7.ToolTipText = L("Nhấp lên bản vẽ để đặt bản sao của khu vực đang chọn", "Click the plan to place a copy of the selected zone");
            orthoButton.Text = L("⊾ Vuông góc", "⊾ Ortho");
            orthoButton.ToolTipText = "Ctrl+E / F8";
        }
    }
}
