/*
 * Drives the main window through its view, palette, quick-access, settings, licence and help
 * commands, using the same menus, hotkeys, toolbar items and dialogs a user would, and checks the
 * resulting canvas, tab, settings and licence state. Each test builds its own MainWindow,
 * sometimes with a plan loaded into TestFiles. Modal dialogs are handled by
 * UiTestHelper.WhileModal, which answers them from a callback while the triggering call is still
 * blocked. Handlers that are not public are reached by name through window.Call or by reflection.
 * The static import supplies WithPlan, Pump, Answer, Plain and Top, which the tests use
 * unqualified.
 */
using System.Net;
using System.Reflection;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

using static Zalroren.Tests.MainWindow;

namespace Zalroren.Tests;

/// <summary>The main window's view, palette, quick-access, settings, licence and help jobs, run as a user runs them.</summary>
public class MainFormJobsCTests
{
    // ── view ──

    [Fact]
    public void ZoomBoxPresetsFitResetAndZoomLock()
    {
        using var files = new TestFiles();
        // WithPlan loads a plan from the test files, which the zoom-to-fit checks below depend on.
        using var window = WithPlan(files);
        var canvas = window.Canvas;

        var box = window.Get<ToolStripTextBox>("_zoomTextBox");
        // A typed percentage only takes effect on Enter, so "250%" becomes a zoom of 2.5 only
        // after the key-down handler runs.
        box.Text = "250%";
        window.Call("OnZoomTextBoxKeyDown", box, new KeyEventArgs(Keys.Enter));
        Assert.Equal(2.5f, canvas.Zoom, 2);

        var presets = window.Get<ToolStripDropDownButton>("_zoomPresetBtn");
        presets.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "50%").PerformClick();
        Assert.Equal(0.5f, canvas.Zoom, 2);
        Assert.Equal("50%", box.Text);

        // Each zoom-in step multiplies the zoom by 1.2, so 0.5 becomes 0.6, Ctrl+Plus then gives
        // 0.72, and Ctrl+Minus divides back to 0.6.
        window.Menu("Xem", "Phóng to").PerformClick();
        Assert.Equal(0.6f, canvas.Zoom, 2);
        window.Key(Keys.Control | Keys.Oemplus);   // the keys the View menu shows
        Assert.Equal(0.72f, canvas.Zoom, 2);
        window.Key(Keys.Control | Keys.OemMinus);
        Assert.Equal(0.6f, canvas.Zoom, 2);
        window.Key(Keys.Control | Keys.D0);
        // Zoom-to-fit depends on the plan and the canvas size, so the test records the fitted
        // value instead of hard-coding it.
        float fit = canvas.Zoom;
        Assert.NotEqual(0.6f, fit, 2);
        // Moving away to 3 and then fitting from the menu shows that the menu and Ctrl+0 produce
        // the same fitted zoom.
        canvas.Zoom = 3f;
        window.Menu("Xem", "Vừa khung nhìn").PerformClick();
        Assert.Equal(fit, canvas.Zoom, 2);

        window.Menu("Xem", "Khóa thu phóng").PerformClick();
        Assert.True(canvas.ZoomLocked);
        Assert.True(window.Menu("Xem", "Khóa thu phóng").Checked);
        // The lock is kept on the sheet as well as on the canvas, so it is stored with the plan.
        Assert.True(window.Sheet.ZoomLocked);
        window.Menu("Xem", "Phóng to").PerformClick();
        // While the lock is on, zooming in leaves the fitted zoom unchanged.
        Assert.Equal(fit, canvas.Zoom, 2);
        window.Menu("Xem", "Khóa thu phóng").PerformClick();
        Assert.False(canvas.ZoomLocked);
    }

    [Fact]
    public void ViewTogglesFromMenusHotkeysAndToolbar()
    {
        using var files = new TestFiles();
        using var window = WithPlan(files);
        var canvas = window.Canvas;

        window.Key(Keys.Control | Keys.E);
        Assert.True(canvas.OrthoMode);
        window.Menu("Xem", "Chế độ vuông góc (Ortho)").PerformClick();
        Assert.False(canvas.OrthoMode);

        // The starting callout state is read first, so the test only checks that each toggle flips
        // it and does not depend on the default.
        bool callouts = canvas.ShowTaskCallouts;
        window.Key(Keys.Control | Keys.B);
        Assert.Equal(!callouts, canvas.ShowTaskCallouts);
        window.Menu("Xem", "Ẩn chú thích công việc").PerformClick();
        Assert.Equal(callouts, canvas.ShowTaskCallouts);

        window.Menu("Xem", "Bản đồ nhiệt tiến độ").PerformClick();
        Assert.True(canvas.HeatmapMode);
        Assert.True(window.Menu("Xem", "Bản đồ nhiệt tiến độ").Checked);

        bool dark = ThemeManager.IsDark;
        window.Key(Keys.Alt | Keys.Shift | Keys.D);
        Assert.Equal(!dark, ThemeManager.IsDark);
        string theme = AppSettings.Theme;
        // Reloading from storage and comparing shows that the theme switch was saved and not only
        // applied in memory.
        AppSettings.Load();                            // kept as the program ends
        Assert.Equal(theme, AppSettings.Theme);

        // F11 enters full screen by removing the border and hiding the main menu, and a second F11
        // restores both.
        window.Key(Keys.F11);
        Assert.Equal(FormBorderStyle.None, window.Form.FormBorderStyle);
        Assert.False(window.Form.MainMenuStrip!.Visible);
        window.Key(Keys.F11);
        Assert.NotEqual(FormBorderStyle.None, window.Form.FormBorderStyle);
        Assert.True(window.Form.MainMenuStrip!.Visible);

        var pinList = window.Get<PinListPanel>("pinListPanel");
        // The zone list starts visible, so Ctrl+Shift+B hides it and the menu item shows it again.
        window.Key(Keys.Control | Keys.Shift | Keys.B);
        Assert.False(pinList.Visible);
        window.Menu("Xem", "Danh sách khu vực").PerformClick();
        Assert.True(pinList.Visible);

        // The same menu item turns viewport editing on and then off.
        window.Menu("Bản vẽ", "Chỉnh khung báo cáo của ảnh").PerformClick();
        Assert.True(canvas.IsEditingViewport);
        window.Menu("Bản vẽ", "Chỉnh khung báo cáo của ảnh").PerformClick();
        Assert.False(canvas.IsEditingViewport);
    }

    [Fact]
    public void TabsCycleAndClose()
    {
        using var window = new MainWindow();
        var a = window.Project.AddPin(window.Sheet, 0.3f, 0.3f, "Khu A", "#FF0000", null, true);
        var b = window.Project.AddPin(window.Sheet, 0.6f, 0.6f, "Khu B", "#00FF00", null, true);
        b.Tasks.Add(new TaskItem { Title = "Lát gạch" });
        // Double-clicking each zone in the list opens it in its own tab after the plan tab, giving
        // three tabs with the last one opened selected.
        window.Call("OnListPinDoubleClicked", a);
        window.Call("OnListPinDoubleClicked", b);
        Assert.Equal(3, window.Tabs.TabCount);
        Assert.Equal(2, window.Tabs.SelectedIndex);

        // Ctrl+Tab moves forward from the last tab (2) and wraps to 0. Ctrl+Shift+Tab goes back
        // from 0 and wraps to 2.
        window.Key(Keys.Control | Keys.Tab);
        Assert.Equal(0, window.Tabs.SelectedIndex);
        window.Key(Keys.Control | Keys.Shift | Keys.Tab);
        Assert.Equal(2, window.Tabs.SelectedIndex);

        var pageA = window.Tabs.TabPages[1];
        var close = MainForm.GetTabCloseRect(window.Tabs.GetTabRect(1));   // Khu A's close button, pressed while Khu B is shown
        // OnMouseDown is protected, so it is invoked by reflection at the centre of the close
        // rectangle to simulate a click.
        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(window.Tabs, new object[] { new MouseEventArgs(MouseButtons.Left, 1, close.X + close.Width / 2, close.Y + close.Height / 2, 0) });
        Assert.Equal(2, window.Tabs.TabCount);
        Assert.True(pageA.IsDisposed);   // not left to Mono's finalizer thread
        // The grid's cell editor is opened so that Ctrl+W reaches the window while focus is inside
        // the editor, and the test checks the key still closes the shown tab, leaving one.
        var grid = UiTestHelper.All(window.Tabs.SelectedTab!).OfType<DataGridView>().First();
        Assert.True(grid.Focus() && grid.BeginEdit(true));   // Khu B's page stays shown; the key comes from its grid's cell editor
        window.Key(Keys.Control | Keys.W);
        Assert.Equal(1, window.Tabs.TabCount);
    }

    [Fact]
    public void FourDSimulationPlaysTheTimeline()
    {
        using var window = new MainWindow();
        var pin = window.Project.AddPin(window.Sheet, 0.5f, 0.5f, "Khu A", "#FF0000", null, true);
        // The two tasks run 1–10 January and 1–10 February 2026, so the timeline spans from 1
        // January to at least 10 February.
        pin.Tasks.Add(new TaskItem { Title = "Đổ bê tông", StartDate = new DateTime(2026, 1, 1), DurationDays = 10 });
        pin.Tasks.Add(new TaskItem { Title = "Hoàn thiện", StartDate = new DateTime(2026, 2, 1), DurationDays = 10 });

        window.Menu("Xem", "Mô phỏng 4D theo thời gian").PerformClick();
        var panel = window.Get<Panel>("_simPanel");
        var track = window.Get<TrackBar>("_simTrackBar");
        Assert.True(panel.Visible);
        // Opening the simulation shows its panel and sets the canvas date to the earliest task
        // start.
        Assert.Equal(new DateTime(2026, 1, 1), window.Canvas.SimulationDate!.Value.Date);

        track.Value = track.Maximum;
        // Pump lets the track bar's change reach the canvas before the date is read.
        Pump();
        Assert.True(window.Canvas.SimulationDate!.Value.Date >= new DateTime(2026, 2, 10));

        // Play restarts from the beginning, setting the track to 0 and starting the timer. A
        // single manual tick must then move the track forward.
        window.Call("OnSimPlayClick", null, EventArgs.Empty);
        Assert.True(window.Get<System.Windows.Forms.Timer>("_simTimer").Enabled);
        Assert.Equal(0, track.Value);
        window.Call("OnSimTimerTick", null, EventArgs.Empty);
        Assert.True(track.Value > 0);

        // After this handler runs, the simulation panel is hidden and the canvas has no simulation
        // date.
        window.Call("OnCopyZoneClick", null, EventArgs.Empty);
        Assert.False(panel.Visible);
        Assert.Null(window.Canvas.SimulationDate);
    }

    // ── palettes ──

    [Fact]
    public void CommandPaletteRunsTheCommandPicked()
    {
        using var files = new TestFiles();
        using var window = WithPlan(files);
        var titles = new List<string>();
        int found = 0;
        // Opening the palette is blocking, so the callback lists every command title, types a
        // filter, records how many entries remain and presses Enter while the palette is still
        // open.
        UiTestHelper.WhileModal(() => { window.Menu("Xem", "Bảng lệnh...").PerformClick(); return 0; }, palette =>
        {
            var list = UiTestHelper.All(palette).OfType<ListBox>().Single();
            titles.AddRange(list.Items.Cast<CommandItem>().Select(c => c.DisplayTitle));
            UiTestHelper.All(palette).OfType<TextBox>().Single().Text = "vuông góc";
            found = list.Items.Count;
            // OnKeyDown is protected, so Enter is delivered by reflection, the same way a key
            // press on the palette would be.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(palette, new object[] { new KeyEventArgs(Keys.Enter) });
        });
        // The picked command runs only after the palette closes, so the message queue is pumped
        // before checking Ortho mode.
        Pump();
        Assert.Equal(1, found);
        Assert.True(window.Canvas.OrthoMode);
        // The palette lists 57 commands, and none of them has a blank title.
        Assert.Equal(57, titles.Count);
        Assert.DoesNotContain(titles, string.IsNullOrWhiteSpace);
    }

    [Fact]
    public void TaskSearchOpensTheZoneAtTheTask()
    {
        using var window = new MainWindow();
        var pin = window.Project.AddPin(window.Sheet, 0.5f, 0.5f, "Khu A", "#FF0000", null, true);
        pin.Tasks.Add(new TaskItem { Title = "Lát gạch" });
        var task = new TaskItem { Title = "Sơn tường" };
        pin.Tasks.Add(task);
        // The zone list is refreshed so it contains the new zone. The test then opens the zone tab
        // and switches back to tab 0, so the search itself has to bring the zone tab forward.
        window.Get<PinListPanel>("pinListPanel").RefreshPinGrid();
        window.Call("OnListPinDoubleClicked", pin);
        window.Tabs.SelectedIndex = 0;

        UiTestHelper.WhileModal(() => { window.Menu("Sửa", "Tìm công việc...").PerformClick(); return 0; }, palette =>
        {
            // "sơn" matches only "Sơn tường", so the search must ignore case and choose the second
            // task.
            UiTestHelper.All(palette).OfType<TextBox>().Single().Text = "sơn";
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(palette, new object[] { new KeyEventArgs(Keys.Enter) });
        });
        Pump();
        Assert.Equal("Khu A", window.Tabs.SelectedTab!.Text);
        var zone = (ZoneTabControl)window.Tabs.SelectedTab.Controls[0];
        // The task's grid row holds the task in its Tag, so the test finds the grid with a current
        // row and checks that row points at the searched task.
        Assert.Same(task, UiTestHelper.All(zone).OfType<DataGridView>().Single(g => g.CurrentRow != null).CurrentRow!.Tag);
        Assert.Same(pin, window.Get<PinListPanel>("pinListPanel").SelectedPin);
    }

    // ── quick access ──

    [Fact]
    public void QuickAccessBarDropdownAndCustomizeDialogShareTheirCommands()
    {
        using var window = new MainWindow();
        // An empty command list gives the default bar of five buttons.
        AppSettings.QuickAccessCommands = "";
        window.Call("SetupQuickAccessButtons");
        var buttons = window.Get<List<ToolStripButton>>("toolButtons");
        Assert.Equal(5, buttons.Count);

        UiTestHelper.WhileModal(() => { window.Call("OnAddZoneRequested"); return 0; }, dialog =>
        {
            UiTestHelper.All(dialog).OfType<TextBox>().First(t => !t.ReadOnly).Text = "Khu A";
            // Confirming the add-zone dialog creates one zone. Alt+2 and Alt+3 then run the second
            // and third quick-access buttons to undo and redo it.
            Answer(DialogResult.OK);
        });
        Assert.Single(window.Sheet.Pins);
        window.Key(Keys.Alt | Keys.D2);               // undo
        Assert.Empty(window.Sheet.Pins);
        window.Key(Keys.Alt | Keys.D3);               // redo
        Assert.Single(window.Sheet.Pins);

        var menu = window.Get<ToolStripDropDownButton>("toolDropDown1");
        menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Danh sách khu vực").PerformClick();
        // Picking a command from the dropdown appends its key to the comma-separated setting and
        // saves it, which the reload below confirms.
        Assert.EndsWith(",zonelist", AppSettings.QuickAccessCommands);
        AppSettings.Load();
        Assert.EndsWith(",zonelist", AppSettings.QuickAccessCommands);
        // The button list is read again after the change, giving six buttons. Alt+6 runs the new
        // sixth button, which hides the zone list.
        buttons = window.Get<List<ToolStripButton>>("toolButtons");
        Assert.Equal(6, buttons.Count);
        window.Key(Keys.Alt | Keys.D6);
        Assert.False(window.Get<PinListPanel>("pinListPanel").Visible);

        menu = window.Get<ToolStripDropDownButton>("toolDropDown1");
        UiTestHelper.WhileModal(() => { menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.StartsWith("Tùy chỉnh")).PerformClick(); return 0; }, dialog =>
        {
            var list = UiTestHelper.All(dialog).OfType<CheckedListBox>().Single();
            // The customize dialog starts with the six current commands checked.
            Assert.Equal(6, list.CheckedIndices.Count);
            // Every entry is unchecked except the heatmap one, so the saved list becomes just
            // "heatmap" and the bar has a single button that Alt+1 runs.
            for (int i = list.Items.Count - 1; i >= 0; i--) list.SetItemChecked(i, false);
            list.SetItemChecked(list.Items.Cast<string>().ToList().FindIndex(t => t.Contains("Bản đồ nhiệt tiến độ")), true);
            Answer(DialogResult.OK);
        });
        Assert.Equal("heatmap", AppSettings.QuickAccessCommands);
        buttons = window.Get<List<ToolStripButton>>("toolButtons");
        Assert.Single(buttons);
        menu = window.Get<ToolStripDropDownButton>("toolDropDown1");
        // None of the dropdown items is checked once only the heatmap command remains.
        Assert.True(menu.DropDownItems.OfType<ToolStripMenuItem>().All(i => !i.Checked));
        window.Key(Keys.Alt | Keys.D1);
        Assert.True(window.Canvas.HeatmapMode);
    }

    // ── settings ──

    [Fact]
    public void SettingsDialogSavesWhatTakesEffect()
    {
        using var window = new MainWindow();
        UiTestHelper.WhileModal(() => { window.Menu("Tệp", "Cài đặt...").PerformClick(); return 0; }, dialog =>
        {
            var combos = UiTestHelper.All(dialog).OfType<ComboBox>().ToList();
            combos.First(c => c.Items.Contains("English")).SelectedIndex = 0;
            // The combo with three entries is the theme list, and index 2 selects dark.
            combos.First(c => c.Items.Count == 3).SelectedIndex = 2;                // dark
            var tracks = UiTestHelper.All(dialog).OfType<TrackBar>().ToList();
            tracks[0].Value = 150;
            tracks[1].Value = 200;
            tracks[2].Value = 7;
            // Setting Value in code does not raise Scroll, so OnScroll is invoked on each track
            // bar, as it would be after a user drag.
            foreach (var t in tracks) typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(t, new object[] { EventArgs.Empty });
            // The first swatch whose colour differs from the current background is clicked, so the
            // saved background colour has to change.
            var swatch = UiTestHelper.All(dialog).OfType<Button>().First(b => b.Tag is string s && s != AppSettings.PlanCanvasBgColor);
            swatch.PerformClick();
            // Saving shows a message box, which the nested WhileModal answers.
            UiTestHelper.WhileModal(() => { UiTestHelper.All(dialog).OfType<Button>().First(b => b.Text == "Lưu").PerformClick(); return 0; }, _ => Answer(DialogResult.OK));
        });
        Assert.Equal("dark", AppSettings.Theme);
        Assert.True(ThemeManager.IsDark);
        UiTestHelper.WhileModal(() => { window.Menu("Tệp", "Cài đặt...").PerformClick(); return 0; }, dialog =>
        {
            UiTestHelper.All(dialog).OfType<ComboBox>().First(c => c.Items.Count == 3).SelectedIndex = 1;   // warm
            UiTestHelper.WhileModal(() => { UiTestHelper.All(dialog).OfType<Button>().First(b => b.Text == "Lưu").PerformClick(); return 0; }, _ => Answer(DialogResult.OK));
        });
        Assert.Equal("warm", AppSettings.Theme);
        Assert.False(ThemeManager.IsDark);
        // The callout values are read after the second save and still hold what the first save
        // set. A track value of 150 is stored as a scale of 1.5.
        Assert.Equal(1.5f, AppSettings.CalloutFontScale, 2);
        Assert.Equal(200, AppSettings.CalloutOpacity);
        Assert.Equal(7, AppSettings.CalloutMaxTasks);
        // The default colour setting means the canvas uses the theme background. Any other value
        // is parsed as an HTML colour.
        Assert.Equal(AppSettings.PlanCanvasBgColor == AppSettings.CanvasColorDefault ? ThemeManager.Background : ColorTranslator.FromHtml(AppSettings.PlanCanvasBgColor), window.Canvas.BackColor);
    }

    // ── licence ──

    [Fact]
    public void LicenceDialogShowsTheMachineCodeRefusesAWrongKeyStartsTheTrialAndClears()
    {
        // The window is built with no trial, so the session starts unlicensed.
        using var window = new MainWindow(trial: false);
        Assert.False(LicenseService.IsLicensed);
        var licence = window.Menu("Trợ giúp").DropDownItems.OfType<ToolStripMenuItem>().First(i => Plain(i.Text).Contains("bản quyền"));

        string? refusal = null;
        UiTestHelper.WhileModal(() => { licence.PerformClick(); return 0; }, dialog =>
        {
            // The first text box shows the machine code, and the second takes the key. The buttons
            // are taken in the order they sit in the key box's parent.
            var boxes = UiTestHelper.All(dialog).OfType<TextBox>().ToList();
            Assert.Equal(LicenseService.GetExportMachineCode(), boxes[0].Text);
            boxes[1].Text = "ZAL-0000-1111-2222-3333";
            var buttons = boxes[1].Parent!.Controls.OfType<Button>().ToList();
            // The first button submits the key, and the refusal message's first non-empty label is
            // recorded before it is dismissed. The licence must still be off afterwards.
            UiTestHelper.WhileModal(() => { buttons[0].PerformClick(); return 0; }, message => { refusal = UiTestHelper.All(message).OfType<Label>().First(l => l.Text.Length > 0).Text; Answer(DialogResult.OK); });
            Assert.False(LicenseService.IsLicensed);
            // The second button starts the trial, which both licenses the session and stores a
            // licence.
            UiTestHelper.WhileModal(() => { buttons[1].PerformClick(); return 0; }, _ => Answer(DialogResult.OK));
        });
        Assert.NotNull(refusal);
        Assert.True(LicenseService.IsLicensed);
        Assert.True(LicenseService.HasStoredLicense);

        UiTestHelper.WhileModal(() => { licence.PerformClick(); return 0; }, dialog =>
        {
            // The third button clears the stored licence. It is enabled now that a licence exists,
            // and answering Yes to its confirmation removes it.
            var clear = UiTestHelper.All(dialog).OfType<TextBox>().ToList()[1].Parent!.Controls.OfType<Button>().ToList()[2];
            Assert.True(clear.Enabled);
            UiTestHelper.WhileModal(() => { clear.PerformClick(); return 0; }, _ => Answer(DialogResult.Yes));
        });
        Assert.False(LicenseService.HasStoredLicense);
    }

    // ── help ──

    [Fact]
    public void HelpShowsShortcutsAboutAndChecksForUpdatesAtTheConfiguredServer()
    {
        using var window = new MainWindow();
        string? shortcuts = null;
        // F1 shows the shortcut list, and its controls' text is joined so the test can check for
        // an entry such as Ctrl+F.
        UiTestHelper.WhileModal(() => { window.Key(Keys.F1); return 0; }, message => { shortcuts = string.Join("\n", UiTestHelper.All(message).Select(c => c.Text)); Answer(DialogResult.OK); });
        Assert.Contains("Ctrl+F", shortcuts);

        string? about = null;
        // The last real menu item under Help, skipping separators, opens the About dialog, which
        // must show the current version.
        UiTestHelper.WhileModal(() => { window.Menu("Trợ giúp").DropDownItems.Cast<ToolStripItem>().Last(i => i is ToolStripMenuItem).PerformClick(); return 0; },
            dialog => { about = string.Join("\n", UiTestHelper.All(dialog).Select(c => c.Text)); Answer(DialogResult.OK); });
        Assert.Contains(UpdateService.CurrentVersion, about);

        // The port is varied by the tick count so that repeated runs do not always bind the same
        // port.
        int port = 18000 + Environment.TickCount % 2000;
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        // The listener answers one request only, sending a version file that reports 9.0, and then
        // closes the response.
        listener.BeginGetContext(result =>
        {
            var context = listener.EndGetContext(result);
            byte[] body = System.Text.Encoding.UTF8.GetBytes("{\"version\":\"9.0\",\"releaseNotes\":\"Bản thử\",\"downloadUrl\":\"http://127.0.0.1/\"}");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }, null);
        // AppSettings.Set is not public, so it is invoked by reflection to point the update check
        // at the local listener's version.json.
        typeof(AppSettings).GetMethod("Set", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new object[] { aua.ben.asL(), $"http://127.0.0.1:{port}/version.json" });

        string? result = null;
        var check = window.Menu("Trợ giúp").DropDownItems.Cast<ToolStripItem>().First(i => Plain(i.Text).Contains("cập nhật"));
        // the check waits on its own dialog and then shows the result in another one
        using (var poll = new System.Windows.Forms.Timer { Interval = 50 })
        {
            // The timer polls the topmost form until one whose title starts with "Kết quả"
            // appears. It then stops polling, saves that form's text and closes it, which lets the
            // blocked click return.
            poll.Tick += (_, _) =>
            {
                if (!Top.Text.StartsWith("Kết quả")) return;
                poll.Stop();
                result = string.Join("\n", UiTestHelper.All(Top).Select(c => c.Text));
                Top.Close();
            };
            poll.Start();
            // The click runs on the UI context, so the timer ticks while the update check waits on
            // its own dialogs.
            UiTestHelper.OnUiContext(check.PerformClick);
        }
        // Since 9.0 is reported, the result must name that version and announce a new release.
        Assert.Contains("9.0", result);
        Assert.Contains("PHIÊN BẢN MỚI", result);
    }
}
