using System.Diagnostics;
using System.Reflection;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

/// <summary>The main window, created and driven as a user drives it: menus, canvas, pin list, dialogs.</summary>
public class MainFormTests
{
    // ── the window and its helpers ──

    private sealed class Window : IDisposable
    {
        public MainForm Form { get; }
        private readonly LicenseSandbox _licence = new();
        private readonly string _settings;

        public Window(string? startupFile = null, bool trial = true)
        {
            _settings = AppSettings.QuickAccessCommands;
            if (trial) Assert.True(LicenseService.ActivateTrial().success);
            Form = new MainForm(startupFile) { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(1400, 860) };
            Form.Show();
            Pump();
        }

        public ProjectService Project => Get<ProjectService>("projectService");
        public FloorPlanControl Canvas => Get<FloorPlanControl>("floorPlanControl");
        public PinListPanel PinList => Get<PinListPanel>("pinListPanel");
        public TabControl Tabs => Get<TabControl>("tabControl");
        public FloorPlanSheet Sheet => Project.ActiveSheet!;

        public T Get<T>(string field) => (T)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Form)!;

        public object? Call(string method, params object?[] args)
        {
            var candidates = typeof(MainForm).GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == method && m.GetParameters().Length == args.Length).ToList();
            var target = candidates.Count == 1 ? candidates[0]
                : candidates.First(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a?.GetType() ?? typeof(object))));
            return target.Invoke(Form, args);
        }

        public ToolStripMenuItem Menu(params string[] path)
        {
            ToolStripItemCollection items = Form.MainMenuStrip!.Items;
            ToolStripMenuItem? item = null;
            foreach (var text in path)
            {
                item = items.OfType<ToolStripMenuItem>().First(i => Plain(i.Text) == text);
                item.ShowDropDown();
                item.HideDropDown();
                items = item.DropDownItems;
            }
            return item!;
        }

        public void Key(Keys keys)
        {
            var message = new Message();
            typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Form, new object[] { message, keys });
            Pump();
        }

        public void Mouse(string handler, Point at, MouseButtons button = MouseButtons.Left, int clicks = 1) =>
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)!
                .Invoke(Canvas, new object[] { new MouseEventArgs(button, clicks, at.X, at.Y, 0) });

        public void Click(Point at) { Mouse("OnMouseDown", at); Mouse("OnMouseUp", at); Pump(); }

        public void Drag(Point from, Point to)
        {
            Mouse("OnMouseDown", from);
            Mouse("OnMouseMove", new Point((from.X + to.X) / 2, (from.Y + to.Y) / 2));
            Mouse("OnMouseMove", to);
            Mouse("OnMouseUp", to);
            Pump();
        }

        // The canvas point of a relative plan position.
        public Point At(float relX, float relY)
        {
            var rect = (RectangleF)typeof(FloorPlanControl).GetMethod("GetImageRectangle", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Canvas, null)!;
            return new Point((int)(rect.X + rect.Width * relX), (int)(rect.Y + rect.Height * relY));
        }

        public void Dispose()
        {
            Form.Hide();
            typeof(ProjectService).GetProperty("IsDirty")!.SetValue(Project, false);
            Form.Dispose();
            AppSettings.QuickAccessCommands = _settings;
            _licence.Dispose();
        }
    }

    private static string Plain(string text) => text.Replace("&", "");

    private static void Pump()
    {
        for (int i = 0; i < 5; i++) { Application.DoEvents(); Thread.Sleep(10); }
    }

    private static void Answer(DialogResult result) =>
        UiTestHelper.All(Application.OpenForms[Application.OpenForms.Count - 1]).OfType<Button>().First(b => b.DialogResult == result).PerformClick();

    private static void Type(Form dialog, string text)
    {
        UiTestHelper.All(dialog).OfType<TextBox>().First(t => !t.ReadOnly).Text = text;
        UiTestHelper.All(dialog).OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
    }

    private static void ChooseFile(Form dialog, string path)
    {
        var box = UiTestHelper.All(dialog).FirstOrDefault(c => c is ComboBox { DropDownStyle: ComboBoxStyle.DropDown } || c is TextBox { ReadOnly: false });
        box!.Text = path;
        UiTestHelper.All(dialog).OfType<Button>().First(b => b.DialogResult == DialogResult.OK || Plain(b.Text) is "Open" or "Save").PerformClick();
    }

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
        using var window = new Window();

        var menus = window.Form.MainMenuStrip!.Items.OfType<ToolStripMenuItem>().Select(i => Plain(i.Text)).ToList();
        Assert.Equal(new[] { "Tệp", "Sửa", "Xem", "Bản vẽ", "Dữ liệu", "Công cụ", "Trợ giúp" }, menus.Take(7));
        Assert.Contains(window.Menu("Tệp").DropDownItems.Cast<ToolStripItem>(), i => Plain(i.Text) == "Lưu");
        var planTab = window.Tabs.TabPages[0];
        Assert.Equal("Mặt bằng", planTab.Text);
        Assert.Contains(window.Canvas, UiTestHelper.All(planTab));
        Assert.Contains(window.PinList, UiTestHelper.All(planTab));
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
        using var window = new Window();
        window.Project.AddPin(window.Sheet, 0.5f, 0.5f, "Khu A", "#FF0000", null, true);
        window.Project.MarkDirty();

        UiTestHelper.WhileModal(() => { window.Menu("Tệp", "Dự án mới").PerformClick(); return 0; }, _ => Answer(DialogResult.No));
        Assert.Single(window.Sheet.Pins);

        UiTestHelper.WhileModal(() => { window.Menu("Tệp", "Dự án mới").PerformClick(); return 0; }, _ => Answer(DialogResult.Yes));
        Assert.Empty(window.Sheet.Pins);
        Assert.False(window.Project.IsDirty);
        Assert.Null(window.Project.CurrentFilePath);
    }

    [Fact]
    public void OpensAProjectFromTheStartArgumentTheRecentListAndTheOpenDialog()
    {
        using var files = new TestFiles();
        string first = SavedProject(files, "mot.pnp", "Khu A", "Khu B");
        string second = SavedProject(files, "hai.pnp", "Khu C");

        using (var started = new Window(first))
        {
            Assert.Equal(first, started.Project.CurrentFilePath);
            Assert.Equal(2, started.Sheet.Pins.Count);
            }

        using var window = new Window();
        AppSettings.AddRecentProject(second);
        var recent = window.Menu("Tệp", "Dự án gần đây");
        recent.DropDownItems.Cast<ToolStripItem>().First(i => i.ToolTipText.EndsWith(second)).PerformClick();
        Pump();
        Assert.Equal(second, window.Project.CurrentFilePath);
        Assert.Equal("Khu C", window.Sheet.Pins.Single().Name);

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
        using var window = new Window(path);
        window.Sheet.Pins[0].Name = "Khu A đã sửa";
        window.Project.MarkDirty();

        window.Menu("Tệp", "Lưu").PerformClick();
        Assert.False(window.Project.IsDirty);
        using (var reread = new ProjectService()) Assert.Equal("Khu A đã sửa", reread.OpenProject(path)!.Sheets[0].Pins[0].Name);

        string copy = files.Path("ban-sao.pnp");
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
        using var window = new Window(path);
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
        using var window = new Window();

        UiTestHelper.WhileModal(() => { window.Menu("Bản vẽ", "Thêm bản vẽ mới...").PerformClick(); return 0; }, dialog => Type(dialog, "Tầng 2"));
        Assert.Equal(2, window.Project.Project.Sheets.Count);
        Assert.Equal("Tầng 2", window.Sheet.Name);

        var dropped = typeof(FloorPlanControl).GetField("ImageFilesDropped", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window.Canvas) as Action<string[]>;
        dropped!(new[] { files.PlanImage("tang2.png") });
        Pump();
        var photo = window.Sheet.Photos.Single();
        Assert.True(photo.IsAvatar);
        Assert.True(File.Exists(window.Project.ResolveDataPath(photo.ImagePath)));
        Assert.Equal(photo.Id, window.Canvas.CurrentPlanId);
        Assert.True(window.Project.IsDirty);
    }

    private static Window WithPlan(TestFiles files)
    {
        var window = new Window();
        var dropped = typeof(FloorPlanControl).GetField("ImageFilesDropped", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window.Canvas) as Action<string[]>;
        dropped!(new[] { files.PlanImage() });
        Pump();
        return window;
    }

    [Fact]
    public void PlacesPinsAndShapesWithEachDrawingTool()
    {
        using var files = new TestFiles();
        using var window = WithPlan(files);

        UiTestHelper.WhileModal(() => { window.Click(window.At(0.2f, 0.2f)); return 0; }, dialog => Type(dialog, "Khu điểm"));
        var point = window.Sheet.Pins.Single();
        Assert.Equal(("Khu điểm", PinShapeType.Point), (point.Name, point.ShapeType));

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
        Assert.Equal(6, window.Sheet.Pins.Count);
    }

    [Fact]
    public void SelectsMovesDuplicatesRenamesRecoloursAndDeletesPins()
    {
        using var files = new TestFiles();
        using var window = WithPlan(files);
        var pin = window.Project.AddPin(window.Sheet, 0.4f, 0.4f, "Khu A", "#FF0000", null, true);
        window.Call("OnSheetSelected", window.Sheet);
        window.PinList.RefreshPinGrid();

        window.Click(window.At(0.4f, 0.4f));
        Assert.Same(pin, window.Canvas.SelectedPin);
        Assert.Same(pin, window.PinList.SelectedPin);

        window.Drag(window.At(0.4f, 0.4f), window.At(0.6f, 0.5f));
        Assert.InRange(pin.RelX, 0.55f, 0.65f);
        Assert.True(window.Project.IsDirty);

        window.Call("OnPinDuplicateRequested", pin);
        Assert.Equal(2, window.Sheet.Pins.Count);

        UiTestHelper.WhileModal(() => { window.Call("EditPin", pin); return 0; }, dialog => Type(dialog, "Khu B"));
        Assert.Equal("Khu B", pin.Name);

        pin.HexColor = "#00FF00";
        window.Call("OnPinColorChanged", pin);
        Assert.Equal("#00FF00", window.Sheet.Pins.Single(p => p.Id == pin.Id).HexColor);

        UiTestHelper.WhileModal(() => { window.Call("OnPinDeleteRequested", pin); return 0; }, _ => Answer(DialogResult.Yes));
        Assert.DoesNotContain(window.Sheet.Pins, p => p.Id == pin.Id);
    }

    [Fact]
    public void OpensAndClosesAZoneTab()
    {
        using var window = new Window();
        var pin = window.Project.AddPin(window.Sheet, 0.4f, 0.4f, "Khu A", "#FF0000", null, true);

        window.Call("OnListPinDoubleClicked", pin);
        Assert.Equal(2, window.Tabs.TabCount);
        Assert.Equal("Khu A", window.Tabs.SelectedTab!.Text);
        Assert.IsType<ZoneTabControl>(window.Tabs.SelectedTab.Controls[0]);

        window.Key(Keys.Control | Keys.W);
        Assert.Equal(1, window.Tabs.TabCount);
    }

    [Fact]
    public void UndoesAndRedoesAnAddedZone()
    {
        using var window = new Window();
        UiTestHelper.WhileModal(() => { window.Call("OnAddZoneRequested"); return 0; }, dialog => Type(dialog, "Khu mới"));
        Assert.Single(window.Sheet.Pins);

        window.Key(Keys.Control | Keys.Z);
        Assert.Empty(window.Sheet.Pins);
        window.Key(Keys.Control | Keys.Y);
        Assert.Equal("Khu mới", window.Sheet.Pins.Single().Name);
    }

    // ── the command-line modes ──

    private static string Run(params string[] args)
    {
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zalroren.exe");
        var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
        {
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true,
        };
        using var process = Process.Start(start)!;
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
        File.WriteAllText(legacy, System.Text.Json.JsonSerializer.Serialize(old));

        string output = Run("--bake-thumbs", files.Folder);

        Assert.Contains("cu.pnp", output);
        byte[] converted = File.ReadAllBytes(legacy);
        Assert.Equal(new byte[] { (byte)'P', (byte)'L', (byte)'N', (byte)'T', 3 }, converted.Take(5).ToArray());
        Assert.True(File.Exists(legacy + ".bak"));
        using var service = new ProjectService();
        Assert.Equal("Khu A", service.OpenProject(legacy)!.Sheets[0].Pins.Single().Name);
    }
}
