using System.Reflection;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class ZoneTabControlTests
{
    /// <summary>A zone page on "Khu A" of the active sheet, shown in a window.</summary>
    private sealed class Page : IDisposable
    {
        public readonly TestFiles Files = new();
        public readonly ProjectService Service = new();
        public readonly Pin Zone;
        public readonly Form Window = new() { Size = new Size(1400, 900), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
        public ZoneTabControl Control = null!;

        public Page(params TaskItem[] tasks)
        {
            Service.NewProject("Dự án");
            var sheet = Service.ActiveSheet!;
            string plan = ImageHelper.CompressAndSaveImageFile(Files.PlanImage(), Path.Combine(Service.EnsureDataFolder(), "ZalrorenImages"), "plan", true, 92L, 0);
            sheet.ImagePath = Service.MakeRelativePath(plan);
            Zone = Service.AddPin(sheet, 0.5f, 0.5f, "Khu A");
            Zone.HiddenColumns = new List<string>();
            Zone.Tasks.AddRange(tasks);
        }

        public Page Open()
        {
            Control = new ZoneTabControl(Zone, Service, null);
            Window.Controls.Add(Control);
            Window.Show();
            Application.DoEvents();
            return this;
        }

        public DataGridView Grid => UiTestHelper.All(Control).OfType<DataGridView>().Single();
        public DataGridViewRow Row(string title) => Grid.Rows.Cast<DataGridViewRow>().Single(r => ((TaskItem)r.Tag).Title == title);
        public string[] Titles => Grid.Rows.Cast<DataGridViewRow>().Select(r => ((TaskItem)r.Tag).Title).ToArray();
        public string[] VisibleTitles => Grid.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => ((TaskItem)r.Tag).Title).ToArray();

        public void Key(Keys key) => Raise<Control>(Grid, "OnKeyDown", new KeyEventArgs(key));

        /// <summary>Types <paramref name="text"/> into a cell and leaves it, as the user does.</summary>
        public void Type(DataGridViewRow row, string column, string text)
        {
            Grid.CurrentCell = row.Cells[column];
            Assert.True(Grid.BeginEdit(true));
            switch (Grid.EditingControl)
            {
                case ComboBox { DropDownStyle: ComboBoxStyle.DropDownList } list: list.SelectedItem = text; break;
                case Control editor: editor.Text = text; break;
            }
            Grid.EndEdit();
            Application.DoEvents();
        }

        public void SelectRow(string title)
        {
            Grid.ClearSelection();
            Grid.CurrentCell = Row(title).Cells[LocalizationService.ColumnTitle];
            Row(title).Selected = true;
        }

        public void Dispose()
        {
            Window.Dispose();
            Service.Dispose();
            Files.Dispose();
        }
    }

    /// <summary>Calls a protected On... method (virtual, so the control's own override runs).</summary>
    private static void Raise<T>(T control, string method, EventArgs args) where T : Control =>
        typeof(T).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)!
            .Invoke(control, new object[] { args });

    private static TaskItem Task(string title, int progress = 0, string assignee = "") => new() { Title = title, Progress = progress, Status = progress > 0 ? progress + "%" : "", Assignee = assignee };

    [Fact]
    public void OpensOnAZonePinWithItsTasksInTheGrid()
    {
        using var page = new Page(Task("Đổ bê tông", 40, "Bình"), Task("Xây tường", 80)).Open();

        Assert.Equal(new[] { "Đổ bê tông", "Xây tường" }, page.Titles);
        var first = page.Row("Đổ bê tông");
        Assert.Equal("Bình", first.Cells["Assignee"].Value);
        Assert.Equal("40%", first.Cells["Status"].Value);
        Assert.Equal(LocalizationService.EmptyValue, first.Cells["StartDate"].Value);
        Assert.Equal("Khu A", UiTestHelper.All(page.Control).OfType<TextBox>().First().Text);
        var progress = UiTestHelper.All(page.Control).OfType<ProgressBar>().Single();
        Assert.Equal(60, progress.Value);
    }

    [Fact]
    public void AddsATaskAndEditsItsCells()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        page.Row("Đổ bê tông").Cells["Title"].Selected = true;
        page.Grid.CurrentCell = page.Row("Đổ bê tông").Cells["Title"];
        UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text == AppIcon.AddPrefix + AppIcon.Subtask).PerformClick();
        Application.DoEvents();

        Assert.Equal(2, page.Zone.Tasks.Count);
        var added = page.Zone.Tasks[1];
        Assert.Equal(LocalizationService.UntitledTask, added.Title);
        page.Grid.EndEdit();

        var first = page.Zone.Tasks[0];
        page.Type(page.Grid.Rows[0], "StartDate", "2025-03-03");
        page.Type(page.Grid.Rows[0], "DurationDays", "5");
        Assert.Equal(new DateTime(2025, 3, 3), first.StartDate);
        Assert.Equal(new DateTime(2025, 3, 7), first.EndDate);
        Assert.Equal("2025-03-07", page.Grid.Rows[0].Cells["EndDate"].Value);

        var row = page.Grid.Rows[1];
        page.Type(row, "Title", "Trát tường");
        page.Type(row, "Status", "50%");
        page.Type(row, "Assignee", "Minh");
        page.Type(row, "Predecessor", "#1 Đổ bê tông");
        Assert.Equal("Trát tường", added.Title);
        Assert.Equal(50, added.Progress);
        Assert.Equal("Minh", added.Assignee);
        Assert.Equal(first.Id, added.PredecessorTaskId);
        Assert.Equal(new DateTime(2025, 3, 8), added.GetEffectiveStartDate(page.Zone.Tasks));
        Assert.Equal("2025-03-08", page.Grid.Rows[1].Cells["StartDate"].Value);
    }

    [Fact]
    public void IndentsUnderAParentWhoseProgressFollowsAndOutdents()
    {
        using var page = new Page(Task("Phần thô"), Task("Móng", 40), Task("Cột", 80)).Open();
        page.SelectRow("Móng");
        page.Key(Keys.Tab);
        page.SelectRow("Cột");
        page.Key(Keys.Tab);

        var (parent, footing, column) = (page.Zone.Tasks[0], page.Zone.Tasks[1], page.Zone.Tasks[2]);
        Assert.Equal(parent.Id, footing.ParentTaskId);
        Assert.Equal((1, parent.Id), (column.IndentLevel, column.ParentTaskId!.Value));
        Assert.Equal(60, parent.Progress);
        Assert.Equal("60%", page.Row("Phần thô").Cells["Status"].Value);
        Assert.True(page.Row("Phần thô").Cells["Status"].ReadOnly);

        page.Type(page.Row("Móng"), "Status", "100%");
        Assert.Equal(90, parent.Progress);
        Assert.Equal("90%", page.Row("Phần thô").Cells["Status"].Value);

        page.SelectRow("Cột");
        page.Key(Keys.Tab | Keys.Shift);
        Assert.Equal((0, (Guid?)null), (column.IndentLevel, column.ParentTaskId));
        Assert.Equal(100, parent.Progress);
        Assert.False(page.Row("Cột").Cells["Status"].ReadOnly);
    }

    [Fact]
    public void ReordersTasksByDraggingARowWithItsChildren()
    {
        using var page = new Page(Task("A"), Task("B"), Task("B1"), Task("C")).Open();
        page.SelectRow("B1");
        page.Key(Keys.Tab);

        // Drag B (with its child B1) onto the lower half of C.
        var target = page.Grid.GetRowDisplayRectangle(page.Row("C").Index, false);
        var drop = page.Grid.PointToScreen(new Point(target.Left + 60, target.Bottom - 3));
        var data = new DataObject(typeof(DataGridViewRow).FullName!, page.Row("B"));
        Raise<Control>(page.Grid, "OnDragDrop", new DragEventArgs(data, 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));

        Assert.Equal(new[] { "A", "C", "B", "B1" }, page.Zone.Tasks.Select(t => t.Title));
        Assert.Equal(new[] { "A", "C", "B", "B1" }, page.Titles);
        Assert.Equal(new[] { 1, 2, 3, 4 }, page.Zone.Tasks.Select(t => t.OrderIndex));
    }

    [Fact]
    public void CopiesCutsAndPastesCellsAlsoFromClipboardText()
    {
        using var page = new Page(Task("Đổ bê tông", 0, "Bình"), Task("Xây tường"));
        page.Zone.HiddenColumns = null!; // the default columns: title, work type, assignee, status, dates
        page.Open();
        var grid = page.Grid;

        // Ctrl+C on one cell, Ctrl+V on another.
        grid.ClearSelection();
        grid.CurrentCell = page.Row("Đổ bê tông").Cells["Assignee"];
        page.Key(Keys.Control | Keys.C);
        Assert.Equal("Bình", Clipboard.GetText().Trim());
        grid.ClearSelection();
        grid.CurrentCell = page.Row("Xây tường").Cells["Assignee"];
        page.Key(Keys.Control | Keys.V);
        Assert.Equal("Bình", page.Zone.Tasks[1].Assignee);

        // Text copied elsewhere (two rows of title and work type) fills the grid from the current cell,
        // adding the rows it needs.
        Clipboard.SetText("Trát tường\tHoàn thiện\r\nSơn nước\tHoàn thiện\r\n\"Lát sàn\"\"gạch\"\"\"\tHoàn thiện\r\n");
        grid.ClearSelection();
        grid.CurrentCell = page.Row("Xây tường").Cells["Title"];
        page.Key(Keys.Control | Keys.V);
        Assert.Equal(new[] { "Đổ bê tông", "Trát tường", "Sơn nước", "Lát sàn\"gạch\"" }, page.Zone.Tasks.Select(t => t.Title));
        Assert.All(page.Zone.Tasks.Skip(1), t => Assert.Equal("Hoàn thiện", t.WorkType));
        Assert.Equal(4, grid.Rows.Count);

        // Ctrl+X copies and empties the cell.
        grid.ClearSelection();
        grid.CurrentCell = page.Row("Sơn nước").Cells["Title"];
        page.Key(Keys.Control | Keys.X);
        Assert.Equal("Sơn nước", Clipboard.GetText().Trim());
        Assert.Equal("", page.Zone.Tasks[2].Title);
    }

    [Fact]
    public void DeletesTasksWithUndoAndRedo()
    {
        using var page = new Page(Task("Đổ bê tông"), Task("Xây tường"), Task("Trát")).Open();
        page.Service.RecordSnapshot();
        page.SelectRow("Xây tường");
        UiTestHelper.WhileModal(() => { page.Key(Keys.Delete); return 0; }, box => UiTestHelper.Click(box, "Có"));
        Assert.Equal(new[] { "Đổ bê tông", "Trát" }, page.Titles);
        Assert.Equal(new[] { "Đổ bê tông", "Trát" }, page.Zone.Tasks.Select(t => t.Title));

        page.Key(Keys.Control | Keys.Z);
        Assert.Equal(new[] { "Đổ bê tông", "Xây tường", "Trát" }, page.Titles);
        page.Key(Keys.Control | Keys.Y);
        Assert.Equal(new[] { "Đổ bê tông", "Trát" }, page.Titles);

        // A "No" keeps the task.
        page.SelectRow("Trát");
        UiTestHelper.WhileModal(() => { page.Key(Keys.Delete); return 0; }, box => UiTestHelper.Click(box, "Không"));
        Assert.Equal(new[] { "Đổ bê tông", "Trát" }, page.Titles);
    }

    /// <summary>The context menu the control has just shown (Mono keeps every ToolStrip in a list).</summary>
    private static ContextMenuStrip ShownMenu() =>
        ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic)!.GetValue(null)!)
            .Select(w => w.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);

    private static void ClickItem(ToolStripItemCollection items, string text)
    {
        var item = items.OfType<ToolStripItem>().Single(i => i.Text == text);
        item.Owner?.Hide();
        item.PerformClick();
        Application.DoEvents();
    }

    private static ContextMenuStrip HeaderMenu(Page page, string column)
    {
        var cell = page.Grid.GetCellDisplayRectangle(page.Grid.Columns[column].Index, -1, true);
        Raise<DataGridView>(page.Grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(page.Grid.Columns[column].Index, -1, 5, 5,
            new MouseEventArgs(MouseButtons.Left, 1, cell.Left + 5, cell.Top + 5, 0)));
        return ShownMenu();
    }

    [Fact]
    public void HidesAndShowsColumnsThroughTheColumnDialog()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        void Manage(Action<Form> act) => UiTestHelper.WhileModal(() => { UiTestHelper.ClickTool(page.Window, "Quản lý"); return 0; }, act);

        Manage(dialog =>
        {
            foreach (var box in UiTestHelper.All(dialog).OfType<CheckBox>().Where(c => c.Text.EndsWith("(Mã: Workforce)") || c.Text.EndsWith("(Mã: Status)")))
                box.Checked = false;
            UiTestHelper.Click(dialog, "Áp dụng thay đổi");
        });
        Assert.False(page.Grid.Columns["Workforce"].Visible);
        Assert.False(page.Grid.Columns["Status"].Visible);
        Assert.True(page.Grid.Columns["Assignee"].Visible);
        Assert.Equal(new[] { "Status", "Workforce" }, page.Zone.HiddenColumns.OrderBy(c => c));
        Assert.Equal("Đổ bê tông", page.Row("Đổ bê tông").Cells["Title"].Value);

        Manage(dialog => { UiTestHelper.Click(dialog, "✅ Hiện tất cả"); UiTestHelper.Click(dialog, "Áp dụng thay đổi"); });
        Assert.True(page.Grid.Columns["Workforce"].Visible);
        Assert.Empty(page.Zone.HiddenColumns);
    }

    [Fact]
    public void HeaderMenuSortsAndFiltersTheTasks()
    {
        using var page = new Page(Task("Cột", 0, "Bình"), Task("Móng", 0, "An"), Task("Dầm", 0, "Bình")).Open();

        ClickItem(HeaderMenu(page, "Title").Items, "↓ Giảm dần");
        Assert.Equal(new[] { "Móng", "Dầm", "Cột" }, page.Titles);
        Assert.Equal(new[] { "Móng", "Dầm", "Cột" }, page.Zone.Tasks.Select(t => t.Title));
        ClickItem(HeaderMenu(page, "Title").Items, "↑ Tăng dần");
        Assert.Equal(new[] { "Cột", "Dầm", "Móng" }, page.Titles);

        var filter = HeaderMenu(page, "Assignee").Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Lọc theo giá trị");
        Assert.Equal(new[] { "(Hiện tất cả)", "", "An", "Bình" }, filter.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        ClickItem(filter.DropDownItems, "Bình");
        Assert.Equal(new[] { "Cột", "Dầm" }, page.VisibleTitles);

        ClickItem(HeaderMenu(page, "Assignee").Items, "Bỏ lọc");
        Assert.Equal(new[] { "Cột", "Dầm", "Móng" }, page.VisibleTitles);
    }
}
