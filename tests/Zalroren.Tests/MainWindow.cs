/*
 * Hosts a real MainForm for the UI tests. The constructor activates a trial licence, shows the
 * form at a fixed spot and size, and pumps messages. Field initializers snapshot the settings and
 * theme for Dispose to restore. Private members of the form and canvas are reached by reflection
 * through Get, Call, Mouse and At. The static helpers act on whichever form is topmost.
 */
using System.Reflection;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

/// <summary>The main window as the tests drive it: shown on a trial licence (or none), reached through its menus, hotkeys,
/// canvas and fields; disposing it puts back the settings, the theme and the machine's licence state.</summary>
internal sealed class MainWindow : IDisposable
{
    public MainForm Form { get; }
    /// <summary>
    /// Field initializers run before the constructor body, so the sandbox and the settings and
    /// theme snapshots exist before the trial is activated.
    /// </summary>
    private readonly LicenseSandbox _licence = new();
    /// <summary>
    /// The new(...) call copies the entries; Settings() itself is the live static dictionary, which
    /// Dispose clears and refills from this copy.
    /// </summary>
    private readonly Dictionary<string, string> _settings = new(Settings());
    private readonly string _theme = AppSettings.Theme;

    public MainWindow(string? startupFile = null, bool trial = true)
    {
        if (trial) Assert.True(LicenseService.ActivateTrial().success);
        Form = new MainForm(startupFile) { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(1400, 860) };
        Form.Show();
        Pump();
    }

    private static Dictionary<string, string> Settings() =>
        (Dictionary<string, string>)typeof(AppSettings).GetField("_values", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;

    public ProjectService Project => Get<ProjectService>("projectService");
    public FloorPlanControl Canvas => Get<FloorPlanControl>("floorPlanControl");
    public PinListPanel PinList => Get<PinListPanel>("pinListPanel");
    public TabControl Tabs => Get<TabControl>("tabControl");
    public FloorPlanSheet Sheet => Project.ActiveSheet!;
    public PlanPhoto? Photo => Get<PlanPhoto?>("currentPhoto");

    /// <summary>
    /// Tries a non-public instance field of MainForm, then a property of that name. A name matching
    /// neither throws NullReferenceException, and a wrong type throws InvalidCastException.
    /// </summary>
    public T Get<T>(string member)
    {
        var field = typeof(MainForm).GetField(member, BindingFlags.NonPublic | BindingFlags.Instance);
        if (field != null) return (T)field.GetValue(Form)!;
        return (T)typeof(MainForm).GetProperty(member, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(Form)!;
    }

    /// <summary>
    /// Matches by name and argument count, and checks no types when only one method matches. With
    /// several overloads, parameter types must equal the arguments' runtime types, a null counting
    /// as object, or First throws. Exceptions from the method arrive wrapped in
    /// TargetInvocationException.
    /// </summary>
    public object? Call(string method, params object?[] args)
    {
        var candidates = typeof(MainForm).GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
            .Where(m => m.Name == method && m.GetParameters().Length == args.Length).ToList();
        var target = candidates.Count == 1 ? candidates[0]
            : candidates.First(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a?.GetType() ?? typeof(object))));
        return target.Invoke(Form, args);
    }

    /// <summary>
    /// Walks captions down from the main menu, showing and hiding each drop-down before reading its
    /// children; an empty path returns null.
    /// </summary>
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
        typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Form, new object[] { new Message(), keys });
        Pump();
    }

    /// <summary>
    /// Calls a protected Control handler on the canvas with the point in canvas coordinates; it
    /// does not pump.
    /// </summary>
    public void Mouse(string handler, Point at, MouseButtons button = MouseButtons.Left, int clicks = 1) =>
        typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(Canvas, new object[] { new MouseEventArgs(button, clicks, at.X, at.Y, 0) });

    public void Click(Point at) { Mouse("OnMouseDown", at); Mouse("OnMouseUp", at); Pump(); }

    /// <summary>
    /// The midpoint move splits the motion in two: a drag from (100,100) to (300,200) passes
    /// (200,150).
    /// </summary>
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
        // With an image rectangle at (50,20) sized 800x600, the position (0.25, 0.5) maps to (250,
        // 320); results are truncated to int.
        var rect = (RectangleF)typeof(FloorPlanControl).GetMethod("GetImageRectangle", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Canvas, null)!;
        return new Point((int)(rect.X + rect.Width * relX), (int)(rect.Y + rect.Height * relY));
    }

    // Runs a user action that opens one dialog or several one after another, answering each in turn.
    public void Run(Action action, params Action<Form>[] answers)
    {
        var answered = new HashSet<Form>();
        Exception? failure = null;
        int next = 0;
        using var timer = new System.Windows.Forms.Timer { Interval = 50 };
        // The 50 ms timer ticks inside the dialog's modal loop while action is blocked. Each tick
        // answers a new visible top form once, skipping the main form, forms already answered, and
        // any form after the answers run out.
        timer.Tick += (_, _) =>
        {
            if (Top == Form || answered.Contains(Top) || next >= answers.Length || !Top.Visible) return;
            var top = Top;
            answered.Add(top);
            // A failing answer closes its dialog so action can return; only the first failure is
            // kept and rethrown afterwards, and the count check below fails if fewer dialogs came
            // than answers.
            try { answers[next++](top); }
            catch (Exception ex) { failure ??= ex; top.Close(); }
        };
        timer.Start();
        action();
        Pump();
        if (failure != null) throw new Exception("answering " + failure.Message, failure);
        Assert.Equal(answers.Length, next);
    }

    // A window whose sheet has the test plan image, dropped on the canvas.
    public static MainWindow WithPlan(TestFiles files)
    {
        var window = new MainWindow();
        var dropped = typeof(FloorPlanControl).GetField("ImageFilesDropped", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(window.Canvas) as Action<string[]>;
        dropped!(new[] { files.PlanImage() });
        Pump();
        return window;
    }

    public void Dispose()
    {
        foreach (var owned in Form.OwnedForms) owned.Close();
        Form.Hide();
        // Clearing the dirty flag leaves no unsaved changes to ask about while the form goes away.
        Project.IsDirty = false;
        Form.Dispose();
        ThemeManager.SetTheme(_theme);
        var values = Settings();
        // Clearing before refilling also drops keys a test added, not just the ones it changed.
        values.Clear();
        foreach (var pair in _settings) values[pair.Key] = pair.Value;
        AppSettings.Save();
        _licence.Dispose();
    }

    // ── dialogs ──

    public static string Plain(string text) => text.Replace("&", "");

    /// <summary>
    /// Gives queued messages about 50 ms; work needing longer is not waited for.
    /// </summary>
    public static void Pump()
    {
        for (int i = 0; i < 5; i++) { Application.DoEvents(); Thread.Sleep(10); }
    }

    public static Form Top => Application.OpenForms[Application.OpenForms.Count - 1];

    public static void Answer(DialogResult result) =>
        UiTestHelper.All(Top).OfType<Button>().First(b => b.DialogResult == result).PerformClick();

    public static void Type(Form dialog, string text)
    {
        UiTestHelper.All(dialog).OfType<TextBox>().First(t => !t.ReadOnly).Text = text;
        UiTestHelper.All(dialog).OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
    }

    public static void ChooseFile(Form dialog, string path)
    {
        var box = UiTestHelper.All(dialog).FirstOrDefault(c => c is ComboBox { DropDownStyle: ComboBoxStyle.DropDown } || c is TextBox { ReadOnly: false });
        box!.Text = path;
        UiTestHelper.All(dialog).OfType<Button>().First(b => b.DialogResult == DialogResult.OK || Plain(b.Text) is "Open" or "Save").PerformClick();
    }
}
