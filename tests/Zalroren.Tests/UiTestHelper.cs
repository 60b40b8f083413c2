namespace Zalroren.Tests;

/// <summary>Drives a modal dialog: once it is shown, <paramref name="act"/> runs on it (e.g. clicks a button).</summary>
internal static class UiTestHelper
{
    /// <summary>
    /// ShowDialog blocks, but this WinForms timer ticks inside the modal loop on the same thread,
    /// so act runs once the dialog is up.
    /// </summary>
    public static T WhileModal<T>(Func<T> showDialog, Action<Form> act)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        // A count above the one before the call means the dialog opened; the last open form is
        // taken to be it.
        int openBefore = Application.OpenForms.Count;
        timer.Tick += (_, _) =>
        {
            if (Application.OpenForms.Count <= openBefore) return;
            // Stopped before act, which may open a modal of its own, so the tick never acts twice.
            timer.Stop();
            act(Application.OpenForms[Application.OpenForms.Count - 1]);
        };
        timer.Start();
        // If the dialog never opens, act never runs; the timer is disposed either way.
        try { return showDialog(); }
        finally { timer.Dispose(); }
    }

    /// <summary>Runs <paramref name="acts"/> on the modal forms that open after this call, one each, in order.</summary>
    public static IDisposable NextModals(params Action<Form>[] acts)
    {
        var queue = new Queue<Action<Form>>(acts);
        // Forms already open are never acted on.
        var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (_, _) =>
        {
            var shown = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !seen.Contains(f));
            if (shown == null) return;
            seen.Add(shown);
            var act = queue.Dequeue();
            // Stopped once the last act is taken, so modals beyond the acts given are left alone.
            if (queue.Count == 0) timer.Stop();
            act(shown);
        };
        timer.Start();
        // Disposing the returned timer stops any acts still waiting.
        return timer;
    }

    /// <summary>Runs <paramref name="action"/> with a synchronization context that posts to this thread's message loop, as
    /// the program's own loop does, so that a handler which awaits resumes here. (Tests run on changing pool threads, and
    /// the context that Mono installs with each new control posts to the first thread that used it.)</summary>
    public static void OnUiContext(Action action)
    {
        var previous = SynchronizationContext.Current;
        using var context = new ThisThreadContext();
        SynchronizationContext.SetSynchronizationContext(context);
        // Off so that controls created inside action keep this context; turned back on afterwards.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        try { action(); }
        finally
        {
            WindowsFormsSynchronizationContext.AutoInstall = true;
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    private sealed class ThisThreadContext : SynchronizationContext, IDisposable
    {
        private readonly Control _control = new();
        /// <summary>
        /// Reading Handle creates the window now, on this thread, so BeginInvoke posts here.
        /// </summary>
        public ThisThreadContext() => _ = _control.Handle;
        public override void Post(SendOrPostCallback callback, object? state) => _control.BeginInvoke(callback, state);
        public void Dispose() => _control.Dispose();
    }

    public static IEnumerable<Control> All(Control root) =>
        root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    public static void Click(Form form, string buttonText) =>
        All(form).OfType<Button>().First(b => b.Text == buttonText).PerformClick();

    public static void ClickTool(Form form, string itemText) =>
        All(form).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).First(i => i.Text == itemText).PerformClick();
}

/// <summary>The program's font filter, installed as Program.Main does until disposed; counts per control how often it gave
/// the control a new font. A font that resolves to the family the control already has (the UI font not installed) is not
/// set again on each paint.</summary>
internal sealed class FontResets : IMessageFilter, IDisposable
{
    private readonly Zalroren.Services.FontForceMessageFilter _filter = new();
    public readonly Dictionary<Control, int> Resets = new();

    public FontResets() => Application.AddMessageFilter(this);
    public void Dispose() => Application.RemoveMessageFilter(this);

    public bool PreFilterMessage(ref Message m)
    {
        var control = Control.FromHandle(m.HWnd);
        // The font is read before the filter runs; a different instance afterwards counts as one
        // reset.
        var font = control?.Font;
        bool handled = _filter.PreFilterMessage(ref m);
        if (control != null && !ReferenceEquals(font, control.Font)) Resets[control] = Resets.TryGetValue(control, out int n) ? n + 1 : 1;
        return handled;
    }

    /// <summary>Runs the action from the modal loop (which applies the message filters) once the dialog has painted for a while.</summary>
    public void After(int milliseconds, Action action)
    {
        var timer = new System.Windows.Forms.Timer { Interval = milliseconds };
        // One-shot: disposed on its first tick.
        timer.Tick += (_, _) => { timer.Dispose(); action(); };
        timer.Start();
    }
}
