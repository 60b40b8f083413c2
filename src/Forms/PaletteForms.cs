/*
 * A reusable search palette with two concrete pickers. The base class docks a search box over a
 * list and refills the list from the subclass's Find each time the text changes and once when the
 * form is shown. When an entry is chosen, the form closes and then passes that entry to the
 * subclass's Pick. CommandPaletteForm filters a given command list and runs the chosen command's
 * Action. TaskSearchPaletteForm walks every sheet, pin and task of a project and reports the
 * chosen hit through a callback.
 */
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms
{
    /// <summary>A search box over a list; Enter or a double click picks the selected entry and closes.</summary>
    public abstract class PaletteFormBase<T> : Form where T : class
    {
        protected readonly TextBox SearchBox;
        protected readonly ListBox ResultList;

        protected PaletteFormBase(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            // With KeyPreview on, the form's KeyDown sees Escape, Enter and the arrow keys even
            // while the search box has focus, so the user can move through the list without
            // leaving the text field.
            KeyPreview = true;
            Size = new Size(560, 420);
            BackColor = ThemeManager.Surface;
            ForeColor = ThemeManager.Text;
            Font = new Font(AppFonts.Primary, 10f);
            SearchBox = new TextBox { Dock = DockStyle.Top, BackColor = ThemeManager.Background, ForeColor = ThemeManager.Text };
            ResultList = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, BackColor = ThemeManager.Background, ForeColor = ThemeManager.Text, BorderStyle = BorderStyle.None };
            Controls.Add(ResultList);
            // The Fill list is added before the Top box, the usual WinForms docking order, so the
            // box takes the top strip and the list fills only the space left.
            Controls.Add(SearchBox);
            SearchBox.TextChanged += (_, _) => Refill();
            ResultList.DoubleClick += (_, _) => PickSelected();
            // Up and Down move only while a neighbour exists. At either end, Handled stays false
            // and the key goes on to the focused control.
            KeyDown += (_, e) =>
            {
                if (e.KeyCode == Keys.Escape) Close();
                else if (e.KeyCode == Keys.Enter) { PickSelected(); e.Handled = true; }
                else if (e.KeyCode == Keys.Down && ResultList.SelectedIndex < ResultList.Items.Count - 1) { ResultList.SelectedIndex++; e.Handled = true; }
                else if (e.KeyCode == Keys.Up && ResultList.SelectedIndex > 0) { ResultList.SelectedIndex--; e.Handled = true; }
            };
            // Refill runs on Shown, not in the constructor. Find is abstract, and subclass fields
            // such as _commands are only assigned after this base constructor returns.
            Shown += (_, _) => { Refill(); SearchBox.Focus(); };
        }

        protected abstract IEnumerable<T> Find(string text);

        protected abstract void Pick(T item);

        /// <summary>
        /// Find gets the trimmed text, so "  door " searches for "door". Selecting index 0 lets
        /// Enter pick the top match straight away. With no matches, nothing is selected and Enter
        /// does nothing.
        /// </summary>
        protected void Refill()
        {
            ResultList.BeginUpdate();
            ResultList.Items.Clear();
            foreach (var item in Find(SearchBox.Text.Trim())) ResultList.Items.Add(item);
            if (ResultList.Items.Count > 0) ResultList.SelectedIndex = 0;
            ResultList.EndUpdate();
        }

        private void PickSelected()
        {
            // With no selection, SelectedItem is null, the type test fails and the form stays
            // open. Otherwise the form is marked OK and closed before Pick runs.
            if (ResultList.SelectedItem is not T item) return;
            DialogResult = DialogResult.OK;
            Close();
            Pick(item);
        }

        /// <summary>
        /// An empty query matches every entry, and null fields are skipped. For example, "pl"
        /// matches "Floor Plan" because the case-insensitive IndexOf returns 6.
        /// </summary>
        protected static bool Matches(string text, params string?[] fields) =>
            text.Length == 0 || fields.Any(f => f != null && f.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
    }

    /// <summary>Runs one of the main window's commands, found by its title, category or shortcut.</summary>
    public class CommandPaletteForm : PaletteFormBase<CommandItem>
    {
        private readonly List<CommandItem> _commands;

        public CommandPaletteForm(List<CommandItem> commands) : base(LocalizationService.IsEnglish ? "Commands" : "Lệnh")
        {
            _commands = commands;
            ResultList.Format += (_, e) =>
            {
                var c = (CommandItem)e.ListItem;
                e.Value = $"{c.Icon}  {c.DisplayTitle}    {c.DisplayCategory}{(string.IsNullOrEmpty(c.Shortcut) ? "" : "   " + c.Shortcut)}";
            };
            // The Format handler above builds the list text only while FormattingEnabled is true;
            // it gives icon, title, category and, if set, the shortcut.
            ResultList.FormattingEnabled = true;
        }

        protected override IEnumerable<CommandItem> Find(string text) =>
            _commands.Where(c => Matches(text, c.DisplayTitle, c.DisplayCategory, c.Shortcut));

        protected override void Pick(CommandItem item) => item.Action();
    }

    /// <summary>Finds a task of the project by its text and hands back its sheet, pin and task.</summary>
    public class TaskSearchPaletteForm : PaletteFormBase<TaskSearchPaletteForm.Hit>
    {
        /// <summary>
        /// No Format handler is set for this list, so ListBox shows each hit through ToString. Find
        /// always fills all three properties.
        /// </summary>
        public sealed class Hit
        {
            public FloorPlanSheet Sheet { get; set; } = null!;
            public Pin Pin { get; set; } = null!;
            public TaskItem Task { get; set; } = null!;
            public override string ToString() => $"{Task.Title}    {Pin.Name} · {Sheet.Name}";
        }

        private readonly ZalrorenProject _project;
        private readonly Action<FloorPlanSheet, Pin, TaskItem> _onSelected;

        public TaskSearchPaletteForm(ZalrorenProject project, Action<FloorPlanSheet, Pin, TaskItem> onSelected)
            : base(LocalizationService.IsEnglish ? "Find task" : "Tìm công việc")
        {
            _project = project;
            _onSelected = onSelected;
        }

        /// <summary>
        /// A pin whose Tasks is null yields no hits. The pin name is one of the matched fields, so
        /// typing a pin's name lists all of its tasks, in sheet, pin, task order.
        /// </summary>
        protected override IEnumerable<Hit> Find(string text) =>
            _project.Sheets.SelectMany(s => s.Pins.SelectMany(p => (p.Tasks ?? new List<TaskItem>())
                .Where(t => Matches(text, t.Title, t.Notes, t.Assignee, t.WorkType, p.Name))
                .Select(t => new Hit { Sheet = s, Pin = p, Task = t })));

        protected override void Pick(Hit item) => _onSelected(item.Sheet, item.Pin, item.Task);
    }
}
