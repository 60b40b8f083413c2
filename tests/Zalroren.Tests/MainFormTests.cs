/*
 * Drives the real main form through the MainWindow harness. Each test builds a window and acts
 * through menus, hotkeys, synthesized canvas mouse events and private handlers called by
 * reflection. Modal dialogs are answered inside UiTestHelper.WhileModal with Answer, Type or
 * ChooseFile. Project files come from SavedProject, written by a separate ProjectService. Results
 * are read back from the form's private service, canvas, pin list and tabs, or from disk. The last
 * test instead runs the built executable under mono and checks its output and the file it
 * rewrites.
 */
using System.Diagnostics;
using System.Reflection;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

using static Zalroren.Tests.MainWindow;

namespace Zalroren.Tests;

/// <summary>The main window, created and driven as a user drives it: menus, canvas, pin list, dialogs.</summary>
public class MainFormTests
{
    /// <summary>
    /// Saves a one-sheet project with one red pin per name, all at relative (0.3, 0.4), and returns
    /// its path. AddPin relies on NewProject having set ActiveSheet.
    /// </summary>
    private static string SavedProject(TestFiles files, string name, params string[] pins)
    {
        using var service = new ProjectService();
        service.NewProject("Dự án thử");
        foreach (var pin in pins) service.AddPin(service.ActiveSheet!, 0.3f, 0.4f, pin, "#FF0000", null, true);
        string path = files.Path(name);
        service.SaveProjectAs(path);
        return path;
    }

    // ── the window ──

    [Fact]
    public void OpensWithMenusToolbarStatusBarPlanTabAndPinList()
    {
        using var window = new MainWindow();

        // Captions are compared without their & accelerator marks, and only the first seven
        // top-level menus are checked.
        var menus = window.Form.MainMenuStrip!.Items.OfType<ToolStripMenuItem>().Select(i => Plain(i.Text)).ToList();
        Assert.Equal(new[] { "Tệp", "Sửa", "Xem", "Bản vẽ", "Dữ liệu", "Công cụ", "Trợ giúp" }, menus.Take(7));
        Assert.Contains(window.Menu("Tệp").DropDownItems.Cast<ToolStripItem>(), i => Plain(i.Text) == "Lưu");
        var planTab = window.Tabs.TabPages[0];
        Assert.Equal("Mặt bằng", planTab.Text);
        Assert.Contains(window.Canvas, UiTestHelper.All(planTab));
        Assert.Contains(window.PinList, UiTestHelper.All(planTab));
        // The toolbar is the single ToolStrip beside the canvas under its parent; a second one
        // there would make Single throw.
        var toolbar = (ToolStrip)window.Canvas.Parent!.Controls.OfType<ToolStrip>().Single();
        Assert.Contains(toolbar.Items.Cast<ToolStripItem>(), i => i is ToolStripSplitButton && i.Text == "Điểm");
        var status = window.Form.Controls.OfType<StatusStrip>().Single();
        Assert.Contains(status.Items.Cast<ToolStripItem>(), i => i is ToolStripTextBox && i.Text == "100%" || i.Text.EndsWith("%"));
        Assert.StartsWith("Zalroren", window.Form.Text);
    }

    // ── projects ──

    [Fact]
    public void NewProjectAsksBeforeDroppingUnsavedChanges()
    {
        using var window = new MainWindow();
        // A pin with a task plus MarkDirty gives the project unsaved changes, so the new-project
        // command asks before dropping them.
        var pin = window.Project.AddPin(window.Sheet, 0.5f, 0.5f, "Khu A", "#FF0000", null, true);
        pin.Tasks.Add(new TaskItem { Title = "Xây tường" });
        window.Project.MarkDirty();

        // WhileModal clicks the menu item while its callback answers the prompt; with No the
        // current project, pin included, is kept.
        UiTestHelper.WhileModal(() => { window.Menu("Tệp", "Dự án mới").PerformClick(); return 0; }, _ => Answer(DialogResult.No));
        Assert.Single(window.Sheet.Pins);
        window.Call("OnListPinDoubleClicked", pin);
        var grid = UiTestHelper.All(window.Tabs.SelectedTab!).OfType<DataGridView>().First();
        Assert.True(grid.Focus() && grid.BeginEdit(true));   // the zone page closes while its grid edits a cell

        // With Yes the project is replaced while that zone grid is still editing, which resets the
        // pins, the tabs, the dirty flag and the file path.
        UiTestHelper.WhileModal(() => { window.Menu("Tệp", "Dự án mới").PerformClick(); return 0; }, _ => Answer(DialogResult.Yes));
        Assert.Empty(window.Sheet.Pins);
        Assert.Equal(1, window.Tabs.TabCount);
        Assert.Contains(UiTestHelper.All(window.PinList).OfType<Label>(), l => l.Text == "Chưa chọn khu vực");   // the old zone's card is gone
        Assert.False(window.Project.IsDirty);
        Assert.Null(window.Project.CurrentFilePath);
    }

    [Fact]
    public void OpensAProjectFromTheStartArgumentTheRecentListAndTheOpenDialog()
    {
        using var files = new TestFiles();
        string first = SavedProject(files, "mot.pnp", "Khu A", "Khu B");
        string second = SavedProject(files, "hai.pnp", "Khu C");

        // Disposing this window at the end of the block restores settings and licence state before
        // the next window is built.
        using (var started = new MainWindow(first))
        {
            Assert.Equal(first, started.Project.CurrentFilePath);
            Assert.Equal(2, started.Sheet.Pins.Count);
            }

        using var window = new MainWindow();
        // The path enters the recent list before Menu opens the submenu, and its entry is found by
        // a tooltip ending in that path.
        AppSettings.AddRecentProject(second);
        var recent = window.Menu("Tệp", "Dự án gần đây");
        var entry = recent.DropDownItems.Cast<ToolStripItem>().First(i => i.ToolTipText.EndsWith(second));
        // A zone tab and a dirty flag set up both checks below: the prompt on switching projects
        // and the closing of the old zone tab.
        window.Call("OnListPinDoubleClicked", window.Project.AddPin(window.Sheet, 0.5f, 0.5f, "Khu mới", "#FF0000", null, true));
        window.Project.MarkDirty();
        UiTestHelper.WhileModal(() => { entry.PerformClick(); return 0; }, _ => Answer(DialogResult.No));
        Assert.Null(window.Project.CurrentFilePath);   // the unsaved project stays
        UiTestHelper.WhileModal(() => { entry.PerformClick(); return 0; }, _ => Answer(DialogResult.Yes));
        Pump();
        Assert.Equal(second, window.Project.CurrentFilePath);
        Assert.Equal("Khu C", window.Sheet.Pins.Single().Name);
        Assert.Equal(1, window.Tabs.TabCount);   // the old project's zone page is closed

        // ChooseFile types the path into the dialog's editable name field and presses OK, Open or
        // Save.
        UiTestHelper.WhileModal(() => { window.Menu("Tệp", "Mở...").PerformClick(); return 0; }, dialog => ChooseFile(dialog, first));
        Pump();
        Assert.Equal(first, window.Project.CurrentFilePath);
        Assert.Equal(2, window.Sheet.Pins.Count);
    }

    [Fact]
    public void SavesAndSavesAs()
    {
        using var files = new TestFiles();
        string path = SavedProject(files, "du-an.pnp", "Khu A");
        using var window = new MainWindow(path);
        // The rename goes straight to the model, so MarkDirty is what marks the project as needing
        // a save.
        window.Sheet.Pins[0].Name = "Khu A đã sửa";
        window.Project.MarkDirty();

        // Save writes to the opened file with no dialog; a second ProjectService rereads it to
        // show the change reached disk.
        window.Menu("Tệp", "Lưu").PerformClick();
        Assert.False(window.Project.IsDirty);
        using (var reread = new ProjectService()) Assert.Equal("Khu A đã sửa", reread.OpenProject(path)!.Sheets[0].Pins[0].Name);

        string copy = files.Path("ban-sao.pnp");
        // Save As makes the dialog's path the new current file and the newest recent entry.
        UiTestHelper.WhileModal(() => { window.Menu("Tệp", "Lưu thành...").PerformClick(); return 0; }, dialog => ChooseFile(dialog, copy));
        Assert.Equal(copy, window.Project.CurrentFilePath);
        using (var reread = new ProjectService()) Assert.Equal("Khu A đã sửa", reread.OpenProject(copy)!.Sheets[0].Pins[0].Name);
        Assert.Equal(copy, AppSettings.GetRecentProjects()[0]);
    }

    [Fact]
    public void ClosingWithUnsavedChangesAsksFirst()
    {
        using var files = new TestFiles();
        string path = SavedProject(files, "dong.pnp", "Khu A");
        using var window = new MainWindow(path);
        window.Sheet.Pins[0].Name = "Khu A mới";
        window.Project.MarkDirty();

        UiTestHelper.WhileModal(() => { window.Form.Close(); return 0; }, _ => Answer(DialogResult.Cancel));
        Assert.True(window.Form.Visible);

        UiTestHelper.WhileModal(() => { window.Form.Close(); return 0; }, _ => Answer(DialogResult.Yes));
        Assert.False(window.Form.Visible);
        using var reread = new ProjectService();
        Assert.Equal("Khu A mới", reread.OpenProject(path)!.Sheets[0].Pins[0].Name);
    }

    // ── sheets, pins and shapes ──

    [Fact]
    public void AddsASheetAndItsPlanImage()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();

        // The typed name goes to a new sheet, added beside the one a new project starts with; the
        // new sheet becomes active.
        UiTestHelper.WhileModal(() => { window.Menu("Bản vẽ", "Thêm bản vẽ mới...").PerformClick(); return 0; }, dialog => Type(dialog, "Tầng 2"));
        Assert.Equal(2, window.Project.Project.Sheets.Count);
        Assert.Equal("Tầng 2", window.Sheet.Name);

        // Calling the canvas's private ImageFilesDropped delegate feeds its drop handling without
        // a real drag-and-drop.
        var dropped = typeof(FloorPlanControl).GetField("ImageFilesDropped", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window.Canvas) as Action<string[]>;
        dropped!(new[] { files.PlanImage("tang2.png") });
        Pump();
        // The image becomes the sheet's only photo and is marked avatar. It is stored where
        // ResolveDataPath finds a real file, and the canvas shows it as its plan.
        var photo = window.Sheet.Photos.Single();
        Assert.True(photo.IsAvatar);
        Assert.True(File.Exists(window.Project.ResolveDataPath(photo.ImagePath)));
        Assert.Equal(photo.Id, window.Canvas.CurrentPlanId);
        Assert.True(window.Project.IsDirty);

        // Picking index 0 returns to the first sheet, which has no pins, hence the 0 in the status
        // text.
        UiTestHelper.All(window.PinList).OfType<ComboBox>().Single().SelectedIndex = 0;   // the status bar follows the sheet picked
        Assert.Equal(window.Project.Project.Sheets[0].Name + " · 0 khu vực", window.Get<ToolStripStatusLabel>("statusLabel").Text);
    }

    [Fact]
    public void PlacesPinsAndShapesWithEachDrawingTool()
    {
        using var files = new TestFiles();
        using var window = WithPlan(files);

        // With the starting tool a click places a point pin, named through the dialog that
        // follows.
        UiTestHelper.WhileModal(() => { window.Click(window.At(0.2f, 0.2f)); return 0; }, dialog => Type(dialog, "Khu điểm"));
        var point = window.Sheet.Pins.Single();
        Assert.Equal(("Khu điểm", PinShapeType.Point), (point.Name, point.ShapeType));

        // Each tool is drawn on its own band: y runs 0.3, 0.42, 0.54, 0.66, 0.78. No shape spans
        // more than 0.1, so none starts on an earlier one.
        var tools = new (string Item, PinShapeType Shape)[]
        {
            ("Hình chữ nhật", PinShapeType.Rectangle), ("Hình tròn", PinShapeType.Circle), ("Mũi tên", PinShapeType.Arrow),
            ("Đường thẳng", PinShapeType.Line), ("Đám mây", PinShapeType.Cloud),
        };
        float y = 0.3f;
        foreach (var (item, shape) in tools)
        {
            var split = (ToolStripSplitButton)window.Canvas.Parent!.Controls.OfType<ToolStrip>().Single().Items[0];
            split.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();
            Assert.Equal(shape, window.Canvas.CurrentTool);
            window.Canvas.SelectedPins.Clear();
            window.Canvas.SelectedPin = null;
            // A line takes two clicks for its ends and a right-button press to finish. A cloud
            // takes three vertex clicks and a click on the OK button the canvas draws.
            if (shape == PinShapeType.Line)
            {
                window.Click(window.At(0.3f, y));
                window.Click(window.At(0.5f, y));
                window.Mouse("OnMouseDown", window.At(0.5f, y), MouseButtons.Right);
            }
            else if (shape == PinShapeType.Cloud)
            {
                window.Click(window.At(0.3f, y));
                window.Click(window.At(0.5f, y));
                window.Click(window.At(0.4f, y + 0.1f));
                var ok = window.Canvas.GetOkButtonRect();
                window.Click(new Point(ok.X + ok.Width / 2, ok.Y + ok.Height / 2));
            }
            else
                window.Drag(window.At(0.3f, y), window.At(0.5f, y + 0.1f));
            Pump();
            Assert.Contains(window.Sheet.Pins, p => p.ShapeType == shape);
            y += 0.12f;
        }
        // Six pins means the first point plus exactly one per tool, since each shape was found.
        Assert.Equal(6, window.Sheet.Pins.Count);
    }

    [Fact]
    public void SelectsMovesDuplicatesRenamesRecoloursAndDeletesPins()
    {
        using var files = new TestFiles();
        using var window = WithPlan(files);
        var pin = window.Project.AddPin(window.Sheet, 0.4f, 0.4f, "Khu A", "#FF0000", null, true);
        // The pin was added behind the UI, so the sheet is reselected and the grid refreshed to
        // show it.
        window.Call("OnSheetSelected", window.Sheet);
        window.PinList.RefreshPinGrid();

        window.Click(window.At(0.4f, 0.4f));
        Assert.Same(pin, window.Canvas.SelectedPin);
        Assert.Same(pin, window.PinList.SelectedPin);

        window.Drag(window.At(0.4f, 0.4f), window.At(0.6f, 0.5f));
        // The drag ends at relative x 0.6; the range allows for the int truncation in At.
        Assert.InRange(pin.RelX, 0.55f, 0.65f);
        Assert.True(window.Project.IsDirty);

        window.Call("OnPinDuplicateRequested", pin);
        Assert.Equal(2, window.Sheet.Pins.Count);

        UiTestHelper.WhileModal(() => { window.Call("EditPin", pin); return 0; }, dialog => Type(dialog, "Khu B"));
        Assert.Equal("Khu B", pin.Name);

        pin.HexColor = "#00FF00";
        window.Call("OnPinColorChanged", pin);
        // The pin is found by Id because its duplicate now shares the sheet.
        Assert.Equal("#00FF00", window.Sheet.Pins.Single(p => p.Id == pin.Id).HexColor);

        // After confirming with Yes no pin with this Id remains; the duplicate may stay.
        UiTestHelper.WhileModal(() => { window.Call("OnPinDeleteRequested", pin); return 0; }, _ => Answer(DialogResult.Yes));
        Assert.DoesNotContain(window.Sheet.Pins, p => p.Id == pin.Id);
    }

    [Fact]
    public void OpensAndClosesAZoneTab()
    {
        using var window = new MainWindow();
        var pin = window.Project.AddPin(window.Sheet, 0.4f, 0.4f, "Khu A", "#FF0000", null, true);

        window.Call("OnListPinDoubleClicked", pin);
        Assert.Equal(2, window.Tabs.TabCount);
        Assert.Equal("Khu A", window.Tabs.SelectedTab!.Text);
        Assert.IsType<ZoneTabControl>(window.Tabs.SelectedTab.Controls[0]);

        pin.Tasks.Add(new TaskItem { Title = "Xây tường", Progress = 40 });   // the zone list's % follows the page's tasks back on the plan tab
        window.Tabs.SelectedIndex = 0;
        var zones = UiTestHelper.All(window.PinList).OfType<DataGridView>().Single();
        // Column 2 of the pin's row shows progress in percent, so one task at 40 reads 40%.
        Assert.Equal("40%", zones.Rows.Cast<DataGridViewRow>().Single(r => r.Tag == pin).Cells[2].Value);
        Assert.Same(pin, zones.CurrentRow.Tag);
        window.Tabs.SelectedIndex = 1;

        // Ctrl+W, sent through ProcessCmdKey, closes the selected zone tab and leaves the plan
        // tab.
        window.Key(Keys.Control | Keys.W);
        Assert.Equal(1, window.Tabs.TabCount);
    }

    [Fact]
    public void UndoesAndRedoesAnAddedZone()
    {
        using var window = new MainWindow();
        UiTestHelper.WhileModal(() => { window.Call("OnAddZoneRequested"); return 0; }, dialog => Type(dialog, "Khu mới"));
        Assert.Single(window.Sheet.Pins);

        window.Key(Keys.Control | Keys.Z);
        Assert.Empty(window.Sheet.Pins);
        Assert.Contains(UiTestHelper.All(window.PinList).OfType<Label>(), l => l.Text == "Chưa chọn khu vực");   // not the removed zone's card
        window.Key(Keys.Control | Keys.Y);
        Assert.Equal("Khu mới", window.Sheet.Pins.Single().Name);
    }

    // ── the command-line modes ──

    private static string Run(params string[] args)
    {
        // The executable sits beside the test assembly and runs under mono. Each argument is
        // quoted, so a path with spaces stays one argument.
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zalroren.exe");
        var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true,
        };
        using var process = Process.Start(start)!;
        // Standard output is read to its end, then standard error, and both are returned joined;
        // the process must exit within 120000 ms.
        string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        Assert.True(process.WaitForExit(120000));
        return output;
    }

    [Fact]
    public void CommandLineSelfTestsPassAndThumbnailConversionBakesThumbnails()
    {
        Assert.Contains("[OK] Self-test passed", Run("--run-selftest"));
        Assert.Contains("[OK] File format self-test passed", Run("--run-io-selftest"));

        using var files = new TestFiles();
        string legacy = files.Path("cu.pnp");
        var old = new ZalrorenProject { Name = "Dự án cũ" };
        old.ActiveSheet.Pins.Add(new Pin { Name = "Khu A", RelX = 0.3f, RelY = 0.4f });
        // Serializing the model directly with System.Text.Json writes a plain-JSON project file
        // for the conversion to find.
        File.WriteAllText(legacy, System.Text.Json.JsonSerializer.Serialize(old));

        string output = Run("--bake-thumbs", files.Folder);

        Assert.Contains("cu.pnp", output);
        byte[] converted = File.ReadAllBytes(legacy);
        // Once converted, the file starts with the five header bytes given here and a .bak file
        // sits beside it. ProjectService still opens it with its pin.
        Assert.Equal(new byte[] { (byte)'P', (byte)'L', (byte)'N', (byte)'T', 3 }, converted.Take(5).ToArray());
        Assert.True(File.Exists(legacy + ".bak"));
        using var service = new ProjectService();
        Assert.Equal("Khu A", service.OpenProject(legacy)!.Sheets[0].Pins.Single().Name);
    }
}
