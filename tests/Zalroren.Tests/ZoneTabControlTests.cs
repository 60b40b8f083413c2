/*
 * UI tests for ZoneTabControl, the page of one zone pin. Each test builds a Page: a project whose
 * active sheet has a generated plan image and a zone "Khu A" holding the given tasks, hosted in a
 * visible window. Tests drive the control by calling its protected On... handlers through
 * reflection, by feeding key messages, and by acting on the modal dialogs it opens. Results are
 * checked against the model (Pin, TaskItem, ZonePhoto), the grid cells and pixels rendered from
 * the canvas. The tests cover grid editing with undo, indenting, dragging, the clipboard,
 * deleting, columns, sorting and filtering, photos and shapes, note editors, CSV and Excel export,
 * reload and theme, events, and pane commands.
 */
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
        /// <summary>
        /// The page owns its files, project service and window, and releases all three in Dispose.
        /// </summary>
        public readonly TestFiles Files = new();
        public readonly ProjectService Service = new();
        public readonly Pin Zone;
        /// <summary>
        /// A fixed 1400×900 window at the screen origin gives every test the same layout, which the
        /// pixel and scrolling checks depend on.
        /// </summary>
        public readonly Form Window = new() { Size = new Size(1400, 900), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
        /// <summary>
        /// Stays null until Open builds the control, so tests can change the zone before the
        /// control reads it.
        /// </summary>
        public ZoneTabControl Control = null!;

        public Page(params TaskItem[] tasks)
        {
            Service.NewProject("Dự án");
            var sheet = Service.ActiveSheet!;
            // The plan image is written into ZalrorenImages and stored as a relative path, so the
            // keyplan view has a sheet image to draw.
            string plan = ImageHelper.CompressAndSaveImageFile(Files.PlanImage(), Path.Combine(Service.EnsureDataFolder(), "ZalrorenImages"), "plan", true, 92L, 0);
            sheet.ImagePath = Service.MakeRelativePath(plan);
            Zone = Service.AddPin(sheet, 0.5f, 0.5f, "Khu A");
            // An empty list shows every column. Tests that want the default hidden set assign null
            // instead.
            Zone.HiddenColumns = new List<string>();
            Zone.Tasks.AddRange(tasks);
        }

        public Page Open()
        {
            // The third constructor argument is passed as null.
            Control = new ZoneTabControl(Zone, Service, null);
            Window.Controls.Add(Control);
            Window.Show();
            // Pumps pending messages so that handles, layout and the first load finish before any
            // test reads the grid.
            Application.DoEvents();
            return this;
        }

        public DataGridView Grid => UiTestHelper.All(Control).OfType<DataGridView>().Single();
        /// <summary>
        /// Each grid row carries its TaskItem in Tag; rows are found by title, so titles must be
        /// unique within a test.
        /// </summary>
        public DataGridViewRow Row(string title) => Grid.Rows.Cast<DataGridViewRow>().Single(r => ((TaskItem)r.Tag).Title == title);
        public string[] Titles => Grid.Rows.Cast<DataGridViewRow>().Select(r => ((TaskItem)r.Tag).Title).ToArray();
        /// <summary>
        /// Rows hidden by a filter stay in Rows, so the filter test reads only the visible ones.
        /// </summary>
        public string[] VisibleTitles => Grid.Rows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => ((TaskItem)r.Tag).Title).ToArray();

        /// <summary>
        /// Calls OnKeyDown directly and skips the pre-processing that Press goes through.
        /// </summary>
        public void Key(Keys key) => Raise<Control>(Grid, "OnKeyDown", new KeyEventArgs(key));

        /// <summary>Presses a key without modifiers as the message loop delivers it: the grid's pre-processing, then its window procedure.</summary>
        public void Press(Keys key)
        {
            // 0x100 is WM_KEYDOWN, with the key code as wParam.
            var message = Message.Create(Grid.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            // Keys such as Tab and the arrows may be consumed during pre-processing. Only a
            // message that is not consumed goes on to WndProc, which is protected and so is
            // invoked through reflection.
            if (Grid.PreProcessControlMessage(ref message) != PreProcessControlState.MessageProcessed)
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Grid, new object[] { message });
        }

        /// <summary>Types <paramref name="text"/> into a cell and leaves it, as the user does.</summary>
        public void Type(DataGridViewRow row, string column, string text)
        {
            Grid.CurrentCell = row.Cells[column];
            // BeginEdit(true) must succeed, or the cell is read-only and the typed text would be
            // lost.
            Assert.True(Grid.BeginEdit(true));
            switch (Grid.EditingControl)
            {
                // A DropDownList combo box accepts only one of its items, so the value is
                // selected; this case must come before the general editor case, which sets Text.
                case ComboBox { DropDownStyle: ComboBoxStyle.DropDownList } list: list.SelectedItem = text; break;
                case Control editor: editor.Text = text; break;
            }
            // EndEdit commits the value to the TaskItem, and DoEvents lets any work the commit
            // posted run before the test checks it.
            Grid.EndEdit();
            Application.DoEvents();
        }

        public void SelectRow(string title)
        {
            // Clears the selection first so that only the named row ends up selected.
            Grid.ClearSelection();
            Grid.CurrentCell = Row(title).Cells[LocalizationService.ColumnTitle];
            Row(title).Selected = true;
        }

        public void Dispose()
        {
            // The window, and with it the control, goes first; then the project service; the test
            // files last.
            Window.Dispose();
            Service.Dispose();
            Files.Dispose();
        }
    }

    /// <summary>Calls a protected On... method (virtual, so the control's own override runs).</summary>
    private static void Raise<T>(T control, string method, EventArgs args) where T : Control =>
        typeof(T).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)!
            .Invoke(control, new object[] { args });

    /// <summary>
    /// Status holds the percentage text ("40%") when progress is above 0 and is empty otherwise.
    /// </summary>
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
        // The zone bar shows the mean of its tasks' progress: (40 + 80) / 2 = 60.
        Assert.Equal(60, progress.Value);

        page.SelectRow("Xây tường");
        // The grid is drawn into an off-screen bitmap, so colours can be read without a screen
        // capture.
        using var shot = new Bitmap(page.Grid.Width, page.Grid.Height);
        page.Grid.DrawToBitmap(shot, new Rectangle(Point.Empty, page.Grid.Size));
        var cell = page.Grid.GetCellDisplayRectangle(page.Grid.Columns[LocalizationService.ColumnTitle].Index, 1, false);   // the selected title is drawn on the selection colour
        Assert.Equal(page.Row("Xây tường").Cells[LocalizationService.ColumnTitle].InheritedStyle.SelectionBackColor.ToArgb(), shot.GetPixel(cell.Right - 4, cell.Top + cell.Height / 2).ToArgb());
        foreach (var other in new[] { "StartDate", "DurationDays", "Status" }.Select(name => page.Grid.GetCellDisplayRectangle(page.Grid.Columns[name].Index, 1, false)))   // so are its date, days and status
            Assert.Equal(page.Row("Xây tường").Cells["Status"].InheritedStyle.SelectionBackColor.ToArgb(), shot.GetPixel(other.X + 2, other.Y + 2).ToArgb());

        page.Grid.CurrentCell = page.Row("Đổ bê tông").Cells["LocationPin"];   // the ✍ "A" of the selected row stays dark on its light pill
        page.Row("Xây tường").Selected = true;
        page.Grid.DrawToBitmap(shot, new Rectangle(Point.Empty, page.Grid.Size));
        var pill = page.Grid.GetCellDisplayRectangle(page.Grid.Columns["LocationPin"].Index, 1, false);
        // Searches every pixel of the pill cell for at least one dark pixel (brightness below
        // 0.35), which shows the letter is drawn dark.
        Assert.Contains(Enumerable.Range(0, pill.Width * pill.Height), i => shot.GetPixel(pill.X + i % pill.Width, pill.Y + i / pill.Width).GetBrightness() < 0.35f);
    }

    [Fact]
    public void AddsATaskAndEditsItsCells()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        page.Row("Đổ bê tông").Cells["Title"].Selected = true;
        page.Grid.CurrentCell = page.Row("Đổ bê tông").Cells["Title"];
        // The add button's text is AppIcon.AddPrefix followed by AppIcon.Subtask; the new task is
        // appended after the current one.
        UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text == AppIcon.AddPrefix + AppIcon.Subtask).PerformClick();
        Application.DoEvents();

        Assert.Equal(2, page.Zone.Tasks.Count);
        var added = page.Zone.Tasks[1];
        Assert.Equal(LocalizationService.UntitledTask, added.Title);
        // Ends any edit in progress before the next cells are typed into.
        page.Grid.EndEdit();

        var first = page.Zone.Tasks[0];
        page.Type(page.Grid.Rows[0], "StartDate", "2025-03-03");
        page.Type(page.Grid.Rows[0], "DurationDays", "5");
        Assert.Equal(new DateTime(2025, 3, 3), first.StartDate);
        // With the start counted as the first day, 5 days from day 3 end on day 3 + 5 − 1 = 7.
        Assert.Equal(new DateTime(2025, 3, 7), first.EndDate);
        Assert.Equal("2025-03-07", page.Grid.Rows[0].Cells["EndDate"].Value);

        var row = page.Grid.Rows[1];
        page.Type(row, "Title", "Trát tường");
        page.Type(row, "Status", "50%");
        page.Type(row, "Assignee", "Minh");
        // The predecessor is chosen by its display text, the row number with "#" followed by the
        // title.
        page.Type(row, "Predecessor", "#1 Đổ bê tông");
        Assert.Equal("Trát tường", added.Title);
        Assert.Equal(50, added.Progress);
        Assert.Equal("Minh", added.Assignee);
        Assert.Equal(first.Id, added.PredecessorTaskId);
        // A task with a predecessor starts the day after the predecessor ends: day 7 + 1 = 8.
        Assert.Equal(new DateTime(2025, 3, 8), added.GetEffectiveStartDate(page.Zone.Tasks));
        Assert.Equal("2025-03-08", page.Grid.Rows[1].Cells["StartDate"].Value);

        // Each cell edit is one step of undo and redo.
        page.Key(Keys.Control | Keys.Z);
        // The first undo takes back only the latest edit, the predecessor, which shows as
        // "(Không)"; the assignee stays.
        Assert.Equal("(Không)", page.Grid.Rows[1].Cells["Predecessor"].Value);
        Assert.Equal("Minh", page.Grid.Rows[1].Cells["Assignee"].Value);
        page.Key(Keys.Control | Keys.Z);
        // The second undo clears the assignee back to its empty (null) cell value.
        Assert.Null(page.Grid.Rows[1].Cells["Assignee"].Value);
        page.Key(Keys.Control | Keys.Y);
        Assert.Equal("Minh", ((TaskItem)page.Grid.Rows[1].Tag).Assignee);
    }

    [Fact]
    public void IndentsUnderAParentWhoseProgressFollowsAndOutdents()
    {
        using var page = new Page(Task("Phần thô"), Task("Móng", 40), Task("Cột", 80));
        page.Zone.HiddenColumns = null;   // the columns hidden by default, which Mono's grid counts in its scrolling
        page.Open().SelectRow("Móng");
        // Tab on "Móng" makes it a child of the row above, "Phần thô".
        page.Press(Keys.Tab);
        var bar = page.Grid.Controls.OfType<HScrollBar>().Single();   // the scroll bar reaches the last column, and Left brings the title back
        // Maximum − LargeChange + 1 is the highest value a user can scroll to.
        bar.Value = bar.Maximum - bar.LargeChange + 1;
        // Setting Value does not raise Scroll, so OnScroll is called to make the grid follow the
        // bar.
        Raise<ScrollBar>(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.ThumbPosition, bar.Value));
        page.Grid.Refresh();
        // The last column, LocationPin, must end inside the visible client area, so it is fully
        // reachable.
        Assert.InRange(page.Grid.GetColumnDisplayRectangle(page.Grid.Columns["LocationPin"].Index, false).Right, 1, page.Grid.ClientSize.Width);
        // Ten Left presses are enough to walk back from the far columns to the title.
        for (int i = 0; i < 10; i++) page.Press(Keys.Left);
        page.Grid.Refresh();
        Assert.Equal(LocalizationService.ColumnTitle, page.Grid.CurrentCell.OwningColumn.Name);
        // The title column must be scrolled back into view, not just current with zero visible
        // width.
        Assert.NotEqual(0, page.Grid.GetColumnDisplayRectangle(page.Grid.CurrentCell.ColumnIndex, false).Width);
        page.SelectRow("Cột");
        // Tab on "Cột", below the child "Móng", makes it a sibling at level 1 under the same
        // parent, not a grandchild.
        page.Press(Keys.Tab);

        var (parent, footing, column) = (page.Zone.Tasks[0], page.Zone.Tasks[1], page.Zone.Tasks[2]);
        Assert.Equal(parent.Id, footing.ParentTaskId);
        Assert.Equal((1, parent.Id), (column.IndentLevel, column.ParentTaskId!.Value));
        // The parent's progress is the mean of its children: (40 + 80) / 2 = 60. Its status cell
        // becomes read-only because it is computed.
        Assert.Equal(60, parent.Progress);
        Assert.Equal("60%", page.Row("Phần thô").Cells["Status"].Value);
        Assert.True(page.Row("Phần thô").Cells["Status"].ReadOnly);

        page.Type(page.Row("Móng"), "Status", "100%");
        // Setting "Móng" to 100% changes the parent to (100 + 80) / 2 = 90.
        Assert.Equal(90, parent.Progress);
        Assert.Equal("90%", page.Row("Phần thô").Cells["Status"].Value);

        page.SelectRow("Cột");
        page.Key(Keys.Tab | Keys.Shift);
        Assert.Equal((0, (Guid?)null), (column.IndentLevel, column.ParentTaskId));
        // After outdenting "Cột" only "Móng" is left as a child, so the parent takes its 100.
        // "Cột" becomes editable again as a top-level task.
        Assert.Equal(100, parent.Progress);
        Assert.False(page.Row("Cột").Cells["Status"].ReadOnly);
    }

    [Fact]
    public void ReordersTasksByDraggingARowWithItsChildren()
    {
        using var page = new Page(Task("A"), Task("B"), Task("B1"), Task("C")).Open();
        page.SelectRow("B1");
        // Tab makes "B1" a child of "B", so dragging "B" must carry "B1" with it.
        page.Key(Keys.Tab);

        // Drag B (with its child B1) onto the lower half of C.
        var target = page.Grid.GetRowDisplayRectangle(page.Row("C").Index, false);
        // A point 3 px above the bottom of row C is in its lower half, which drops the dragged
        // rows after C.
        var drop = page.Grid.PointToScreen(new Point(target.Left + 60, target.Bottom - 3));
        // The data format is the full type name of DataGridViewRow, carrying row B as the dragged
        // item.
        var data = new DataObject(typeof(DataGridViewRow).FullName!, page.Row("B"));
        Raise<Control>(page.Grid, "OnDragDrop", new DragEventArgs(data, 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));

        Assert.Equal(new[] { "A", "C", "B", "B1" }, page.Zone.Tasks.Select(t => t.Title));
        Assert.Equal(new[] { "A", "C", "B", "B1" }, page.Titles);
        // Order indices are renumbered 1 to 4 to follow the new order.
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
        // Trim drops any line ending that the copied cell text may carry.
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
        // Pasting from the "Xây tường" title overwrites that row and appends two rows for the
        // rest, giving 4 tasks in all.
        Assert.Equal(new[] { "Đổ bê tông", "Trát tường", "Sơn nước", "Lát sàn\"gạch\"" }, page.Zone.Tasks.Select(t => t.Title));
        // The work type is the column right after the title among the default columns, so the
        // second field of each row fills it.
        Assert.All(page.Zone.Tasks.Skip(1), t => Assert.Equal("Hoàn thiện", t.WorkType));
        Assert.Equal(4, grid.Rows.Count);

        // Ctrl+X copies and empties the cell.
        grid.ClearSelection();
        grid.CurrentCell = page.Row("Sơn nước").Cells["Title"];
        page.Key(Keys.Control | Keys.X);
        Assert.Equal("Sơn nước", Clipboard.GetText().Trim());
        // Cutting leaves an empty string in the title, not null.
        Assert.Equal("", page.Zone.Tasks[2].Title);
    }

    [Fact]
    public void DeletesTasksWithUndoAndRedo()
    {
        using var page = new Page(Task("Đổ bê tông"), Task("Xây tường"), Task("Trát")).Open();
        // Records a snapshot before deleting, as the state that undo goes back to.
        page.Service.RecordSnapshot();
        page.SelectRow("Xây tường");
        // Delete opens a confirmation box; "Có" confirms it.
        UiTestHelper.WhileModal(() => { page.Key(Keys.Delete); return 0; }, box => UiTestHelper.Click(box, "Có"));
        Assert.Equal(new[] { "Đổ bê tông", "Trát" }, page.Titles);
        Assert.Equal(new[] { "Đổ bê tông", "Trát" }, page.Zone.Tasks.Select(t => t.Title));

        page.Key(Keys.Control | Keys.Z);
        Assert.Equal(new[] { "Đổ bê tông", "Xây tường", "Trát" }, page.Titles);
        page.Key(Keys.Control | Keys.Y);
        Assert.Equal(new[] { "Đổ bê tông", "Trát" }, page.Titles);

        // A "No" keeps the task.
        page.SelectRow("Trát");
        // "Không" cancels, so the task stays.
        UiTestHelper.WhileModal(() => { page.Key(Keys.Delete); return 0; }, box => UiTestHelper.Click(box, "Không"));
        Assert.Equal(new[] { "Đổ bê tông", "Trát" }, page.Titles);
    }

    /// <summary>The context menu the control has just shown (Mono keeps every ToolStrip in a list).</summary>
    private static ContextMenuStrip ShownMenu() =>
        ((List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic)!.GetValue(null)!)
            .Select(w => w.Target).OfType<ContextMenuStrip>().Last(m => m.Visible);

    private static void ClickItem(ToolStripItemCollection items, string text)
    {
        // Exactly one item must carry the text; otherwise Single throws and the test fails.
        var item = items.OfType<ToolStripItem>().Single(i => i.Text == text);
        // Hides the menu before clicking, then pumps messages so the control's response has run
        // before the test goes on.
        item.Owner?.Hide();
        item.PerformClick();
        Application.DoEvents();
    }

    private static ContextMenuStrip HeaderMenu(Page page, string column)
    {
        // Row index −1 is the header row; the simulated left click lands 5 px inside the header
        // cell.
        var cell = page.Grid.GetCellDisplayRectangle(page.Grid.Columns[column].Index, -1, true);
        Raise<DataGridView>(page.Grid, "OnColumnHeaderMouseClick", new DataGridViewCellMouseEventArgs(page.Grid.Columns[column].Index, -1, 5, 5,
            new MouseEventArgs(MouseButtons.Left, 1, cell.Left + 5, cell.Top + 5, 0)));
        return ShownMenu();
    }

    [Fact]
    public void HidesAndShowsColumnsThroughTheColumnDialog()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        // Clicks the "Quản lý" tool item and acts on the column dialog that opens as a modal.
        void Manage(Action<Form> act) => UiTestHelper.WhileModal(() => { UiTestHelper.ClickTool(page.Window, "Quản lý"); return 0; }, act);

        Manage(dialog =>
        {
            // Columns are found by their code at the end of each check box label; unchecking
            // Workforce and Status hides those two.
            foreach (var box in UiTestHelper.All(dialog).OfType<CheckBox>().Where(c => c.Text.EndsWith("(Mã: Workforce)") || c.Text.EndsWith("(Mã: Status)")))
                box.Checked = false;
            UiTestHelper.Click(dialog, "Áp dụng thay đổi");
        });
        Assert.False(page.Grid.Columns["Workforce"].Visible);
        Assert.False(page.Grid.Columns["Status"].Visible);
        Assert.True(page.Grid.Columns["Assignee"].Visible);
        // HiddenColumns stores the column names; they are sorted here because their order is not
        // part of the check.
        Assert.Equal(new[] { "Status", "Workforce" }, page.Zone.HiddenColumns.OrderBy(c => c));
        // Hiding other columns must leave the title cell's value alone.
        Assert.Equal("Đổ bê tông", page.Row("Đổ bê tông").Cells["Title"].Value);

        Manage(dialog => { UiTestHelper.Click(dialog, "✅ Hiện tất cả"); UiTestHelper.Click(dialog, "Áp dụng thay đổi"); });
        Assert.True(page.Grid.Columns["Workforce"].Visible);
        // "Hiện tất cả" followed by applying leaves no hidden columns.
        Assert.Empty(page.Zone.HiddenColumns);
    }

    [Fact]
    public void HeaderMenuSortsAndFiltersTheTasks()
    {
        using var page = new Page(Task("Cột", 0, "Bình"), Task("Móng", 0, "An"), Task("Dầm", 0, "Bình")).Open();

        ClickItem(HeaderMenu(page, "Title").Items, "↓ Giảm dần");
        // Sorting through the header menu reorders the zone's task list as well as the grid (next
        // line).
        Assert.Equal(new[] { "Móng", "Dầm", "Cột" }, page.Titles);
        Assert.Equal(new[] { "Móng", "Dầm", "Cột" }, page.Zone.Tasks.Select(t => t.Title));
        ClickItem(HeaderMenu(page, "Title").Items, "↑ Tăng dần");
        Assert.Equal(new[] { "Cột", "Dầm", "Móng" }, page.Titles);

        var filter = HeaderMenu(page, "Assignee").Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Lọc theo giá trị");
        // The filter menu lists "(Hiện tất cả)", an item with empty text, then the distinct
        // assignees in order.
        Assert.Equal(new[] { "(Hiện tất cả)", "", "An", "Bình" }, filter.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        ClickItem(filter.DropDownItems, "Bình");
        // Filtering on "Bình" hides "Móng", whose assignee is "An".
        Assert.Equal(new[] { "Cột", "Dầm" }, page.VisibleTitles);

        ClickItem(HeaderMenu(page, "Assignee").Items, "Bỏ lọc");
        // "Bỏ lọc" shows all three rows again.
        Assert.Equal(new[] { "Cột", "Dầm", "Móng" }, page.VisibleTitles);
    }

    private static string Photo(TestFiles files, string name, Color color)
    {
        string path = files.Path(name + ".png");
        // A solid 400×300 image in one colour, so any pixel of the drawn photo shows which photo
        // is on screen.
        using var bmp = new Bitmap(400, 300);
        using (var g = Graphics.FromImage(bmp)) g.Clear(color);
        bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        return path;
    }

    private static PictureBox Canvas(Page page) => UiTestHelper.All(page.Control).OfType<PictureBox>().Single();

    private static Bitmap Render(PictureBox canvas)
    {
        var bmp = new Bitmap(canvas.Width, canvas.Height);
        using var g = Graphics.FromImage(bmp);
        // Calls OnPaint with a bitmap's Graphics, so the canvas renders off screen exactly as it
        // paints.
        Raise<Control>(canvas, "OnPaint", new PaintEventArgs(g, canvas.ClientRectangle));
        return bmp;
    }

    private static bool Near(Color a, Color b, int tolerance = 30) =>
        Math.Abs(a.R - b.R) <= tolerance && Math.Abs(a.G - b.G) <= tolerance && Math.Abs(a.B - b.B) <= tolerance;

    private static void Drop(PictureBox canvas, params string[] files) =>
        Raise<Control>(canvas, "OnDragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

    [Fact]
    public void ZonePhotosAreAddedSwitchedAndRemoved()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        var shown = new List<ZonePhoto?>();
        page.Control.CurrentPhotoChanged += p => shown.Add(p);
        var canvas = Canvas(page);

        Drop(canvas, Photo(page.Files, "mat-tien", Color.SteelBlue), Photo(page.Files, "san-sau", Color.Olive));
        // Photo names are the file names without extension, in drop order; the first one becomes
        // the cover.
        Assert.Equal(new[] { "mat-tien", "san-sau" }, page.Zone.Photos.Select(p => p.Name));
        Assert.True(page.Zone.Photos[0].IsAvatar);
        Assert.All(page.Zone.Photos, p => Assert.True(File.Exists(page.Service.ResolveDataPath(p.ImagePath))));
        // The last dropped photo is the one shown afterwards.
        Assert.Same(page.Zone.Photos[1], page.Control.CurrentPhoto);
        using (var bmp = Render(canvas))
            Assert.True(Near(bmp.GetPixel(canvas.Width / 2, canvas.Height / 2), Color.Olive));

        // The photo bar: previous / next cycle through the zone's photos.
        var nav = UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text.StartsWith(aua.ben.aap())).Parent!;
        Assert.Contains("2/2", nav.Controls[1].Text);
        ((Button)nav.Controls[2]).PerformClick();
        Assert.Same(page.Zone.Photos[0], page.Control.CurrentPhoto);
        Assert.Contains("1/2", nav.Controls[1].Text);
        using (var bmp = Render(canvas))
            Assert.True(Near(bmp.GetPixel(canvas.Width / 2, canvas.Height / 2), Color.SteelBlue));
        // CurrentPhotoChanged reported the switch with the photo now shown.
        Assert.Equal(page.Zone.Photos[0], shown.Last());

        // ✕ removes the photo shown, after a confirmation; the next one becomes the cover.
        var remove = UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text == AppIcon.Delete);
        // The removal runs only after "Có" in the confirmation box.
        UiTestHelper.WhileModal(() => { remove.PerformClick(); return 0; }, box => UiTestHelper.Click(box, "Có"));
        Assert.Equal(new[] { "san-sau" }, page.Zone.Photos.Select(p => p.Name));
        Assert.True(page.Zone.Photos[0].IsAvatar);
        // The remaining photo becomes both the cover and the photo shown.
        Assert.Same(page.Zone.Photos[0], page.Control.CurrentPhoto);
    }

    [Fact]
    public void DrawsATasksShapeOnThePhotoAndShowsTheZoneOnTheKeyplan()
    {
        using var page = new Page(Task("Đổ bê tông"), Task("Xây tường"));
        // The zone colour (#1E90FF) is looked for on the keyplan later. The task colour, red, is
        // expected inside the drawn shape.
        page.Zone.HexColor = "#1E90FF";
        page.Zone.Tasks[0].HexColor = "#FF0000";
        page.Open();
        var canvas = Canvas(page);
        // A white photo lets the red shape and the white background be told apart by pixel.
        Drop(canvas, Photo(page.Files, "mat-tien", Color.White));

        // ⚡ opens the drawing tools; the rectangle tool draws the selected task's shape by dragging.
        UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text == "⚡").PerformClick();
        // The drawing menu opened by ⚡ is the last visible context menu, and the rectangle is
        // chosen from it.
        ClickItem(ShownMenu().Items, "▭ Hình chữ nhật");
        page.SelectRow("Đổ bê tông");
        int cx = canvas.Width / 2, cy = canvas.Height / 2;
        // The drag runs from 60 px left of and 40 px above the canvas centre to the mirror point,
        // a box of 120×80 px.
        Raise<Control>(canvas, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, cx - 60, cy - 40, 0));
        Raise<Control>(canvas, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, cx + 60, cy + 40, 0));
        Raise<Control>(canvas, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, cx + 60, cy + 40, 0));

        var photo = page.Zone.Photos[0];
        // The shape is stored for this photo on the task that was selected.
        var mark = page.Zone.Tasks[0].GetPhotoMarkup(photo.Id, true);
        Assert.Equal(PinShapeType.Rectangle, mark.ShapeType);
        Assert.True(mark.RelWidth > 0.1f && mark.RelHeight > 0.1f);
        // The stored point lies left of and above the photo's centre, where the drag began.
        Assert.True(mark.PinX < 0.5f && mark.PinY < 0.5f);
        Assert.Equal(mark.PinX, page.Zone.Tasks[0].PinX); // the cover photo's shape is also the task's own
        // The other task has no shape on this photo, shown by a negative PinX.
        Assert.True(page.Zone.Tasks[1].GetPhotoMarkup(photo.Id, true).PinX < 0);
        using (var bmp = Render(canvas))
        {
            var inside = bmp.GetPixel(cx + 20, cy + 20);
            // Inside the shape the pixel is reddish: red stays high while green and blue drop
            // below white.
            Assert.True(inside.R > 200 && inside.G < 235 && inside.B < 235, inside.ToString());
            // Outside the shape the photo stays white within 5 per channel.
            Assert.True(Near(bmp.GetPixel(cx - 100, cy + 70), Color.White, 5));
        }

        // The plan toggle shows the sheet's plan with the zone marked on it.
        var toggle = UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text == AppIcon.Next && b.Parent!.Width == 72);
        toggle.PerformClick();
        using (var bmp = Render(canvas))
        {
            // The zone sits at 0.5 by 0.5 on the plan, so its mark is searched for in a 40×40 box
            // at the canvas centre.
            var pixels = Enumerable.Range(0, 40).SelectMany(dx => Enumerable.Range(0, 40).Select(dy => bmp.GetPixel(cx - 20 + dx, cy - 20 + dy)));
            Assert.Contains(pixels, p => Near(p, Color.FromArgb(0x1E, 0x90, 0xFF), 40));
        }
        // Toggling again brings the photo back with its white background.
        toggle.PerformClick();
        using (var bmp = Render(canvas))
            Assert.True(Near(bmp.GetPixel(cx - 100, cy + 70), Color.White, 5));
    }

    [Fact]
    public void NotesAndReviewEditorsSaveTheirText()
    {
        using var page = new Page(Task("Đổ bê tông"), Task("Xây tường")).Open();
        var row = page.Row("Xây tường");
        // Opens an editor through the given action, types into its one multiline box, and presses
        // the named button.
        string Edit(Action open, string text, string save) => UiTestHelper.WhileModal(() => { open(); return ""; }, editor =>
        {
            var box = UiTestHelper.All(editor).OfType<TextBox>().Single(b => b.Multiline);
            box.Text = text;
            UiTestHelper.Click(editor, save);
        });

        // The double-click's first click begins the cell's edit, which ends after the editor saved.
        page.Grid.CurrentCell = row.Cells["Notes"];
        Assert.True(page.Grid.BeginEdit(false));
        // The double-click on the notes cell opens the note editor as a modal, while the cell edit
        // begun above is still open.
        Edit(() => Raise<DataGridView>(page.Grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(page.Grid.Columns["Notes"].Index, row.Index)),
            "Kiểm tra cốt thép trước khi đổ", "Lưu");
        page.Grid.EndEdit();
        // The saved text reaches both the task and the cell.
        Assert.Equal("Kiểm tra cốt thép trước khi đổ", page.Zone.Tasks[1].Notes);
        Assert.Equal("Kiểm tra cốt thép trước khi đổ", row.Cells["Notes"].Value);

        page.Grid.CurrentCell = row.Cells["Review"];
        Assert.True(page.Grid.BeginEdit(false));
        Edit(() => Raise<DataGridView>(page.Grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(page.Grid.Columns["Review"].Index, row.Index)),
            "Đạt — KS. Minh", "Lưu");
        page.Grid.EndEdit();
        Assert.Equal("Đạt — KS. Minh", page.Zone.Tasks[1].Review);
        Assert.Equal("Đạt — KS. Minh", row.Cells["Review"].Value);

        // Cancel keeps the text, and an unchanged text is no change.
        Edit(() => Raise<DataGridView>(page.Grid, "OnCellClick", new DataGridViewCellEventArgs(page.Grid.Columns[LocalizationService.ColumnCheckin].Index, row.Index)),
            "bỏ", "Hủy");
        Assert.Equal("Kiểm tra cốt thép trước khi đổ", page.Zone.Tasks[1].Notes);
    }

    /// <summary>Runs <paramref name="open"/> and acts on each modal window it shows, in turn.</summary>
    private static void Modals(Action open, params Action<Form>[] acts)
    {
        int next = 0;
        Form? last = null;
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (_, _) =>
        {
            var top = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] : null;
            // Acts only on a new modal top window, so the same window is never acted on twice and
            // extra windows are left alone.
            if (top == null || top == last || !top.Modal || next >= acts.Length) return;
            last = top;
            acts[next++](top);
        };
        timer.Start();
        try { open(); }
        finally { timer.Dispose(); }
        // Every act must have run; a dialog that never opened fails the test here.
        Assert.Equal(acts.Length, next);
    }

    /// <summary>Mono's file dialog: types the path as the file name and confirms.</summary>
    private static Action<Form> ChooseFile(string path, string button) => dialog =>
    {
        // The file name box is the only editable (DropDown) combo box in the dialog; the full path
        // is typed there.
        UiTestHelper.All(dialog).OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
        UiTestHelper.Click(dialog, button);
    };

    [Fact]
    public void ExportsTheZonesTasksToCsvAndImportsThemAgain()
    {
        // A comma and quotes in the second title exercise CSV quoting on export and import.
        using var page = new Page(Task("Đổ bê tông", 40, "Bình"), Task("Xây tường, tầng \"2\"", 0, "An"));
        page.Zone.Tasks[0].StartDate = new DateTime(2025, 3, 3);
        // A 2-day duration from day 3 ends on day 3 + 2 − 1 = 4, which the import check reads
        // back.
        page.Zone.Tasks[0].DurationDays = 2;
        page.Open();
        string csv = page.Files.Path("khu-a.csv");
        // The export commands sit in the control's one split button.
        var export = UiTestHelper.All(page.Control).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripSplitButton>()).Single();

        // The export asks for a file name, then shows a message box that is closed with OK.
        Modals(() => ClickItem(export.DropDownItems, "⇩ Xuất CSV"), ChooseFile(csv, "Save"), box => UiTestHelper.Click(box, "OK"));
        Assert.True(File.Exists(csv));

        // The tasks are cleared first, so after the import everything in the grid comes from the
        // file.
        page.Zone.Tasks.Clear();
        // ImportCsv is called directly and goes through the same file dialog and message box.
        Modals(page.Control.ImportCsv, ChooseFile(csv, "Open"), box => UiTestHelper.Click(box, "OK"));
        Assert.Equal(new[] { "Đổ bê tông", "Xây tường, tầng \"2\"" }, page.Titles);
        var first = page.Zone.Tasks[0];
        Assert.Equal((40, "Bình", new DateTime(2025, 3, 3), 2), (first.Progress, first.Assignee, first.StartDate!.Value, first.DurationDays!.Value));
        Assert.Equal("2025-03-04", page.Row("Đổ bê tông").Cells["EndDate"].Value);
    }

    [Fact]
    public void ExportsTheZonesTasksToAnExcelWorkbook()
    {
        using var page = new Page(Task("Đổ bê tông", 40, "Bình"), Task("Xây tường"));
        // Null gives the default columns, which the check below expects in the first four workbook
        // columns.
        page.Zone.HiddenColumns = null!;
        page.Open();
        string xlsx = page.Files.Path("khu-a.xlsx");
        var export = UiTestHelper.All(page.Control).OfType<ToolStrip>().SelectMany(t => t.Items.OfType<ToolStripSplitButton>()).Single();

        Modals(() => ClickItem(export.DropDownItems, "▦ Xuất Excel"), ChooseFile(xlsx, "Save"), box => UiTestHelper.Click(box, "OK"));

        using var book = new ClosedXML.Excel.XLWorkbook(xlsx);
        var sheet = book.Worksheet(1);
        // The header row holds the column captions in display order: title, work type, assignee,
        // status.
        Assert.Equal(new[] { "Tên công việc", "Công tác", "Người phụ trách", "Trạng thái" }, Enumerable.Range(1, 4).Select(c => sheet.Cell(1, c).GetString()));
        // An empty work type is written as an empty cell, and progress as the status text "40%".
        Assert.Equal(new[] { "Đổ bê tông", "", "Bình", "40%" }, Enumerable.Range(1, 4).Select(c => sheet.Cell(2, c).GetString()));
        Assert.Equal("Xây tường", sheet.Cell(3, 1).GetString());
        // Row 4 is empty, so only the two tasks were written under the header.
        Assert.True(sheet.Cell(4, 1).IsEmpty());
    }

    [Fact]
    public void TheMainWindowReloadsRethemesAndRefreshesThePage()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();

        page.Zone.Tasks.Add(Task("Xây tường"));
        // LoadData picks up tasks added to the model behind the control's back.
        page.Control.LoadData();
        Assert.Equal(new[] { "Đổ bê tông", "Xây tường" }, page.Titles);
        page.Control.SelectTaskInGrid(page.Zone.Tasks[1]);
        // SelectTaskInGrid makes the task's row the current row.
        Assert.Same(page.Zone.Tasks[1], page.Grid.CurrentRow!.Tag);

        // A note edited elsewhere: the page reloads the zone's name and tasks.
        page.Zone.Name = "Khu A (sửa)";
        page.Zone.Tasks.RemoveAt(0);
        // ReloadNoteData rereads both the zone name and its task list.
        page.Control.ReloadNoteData();
        Assert.Equal("Khu A (sửa)", UiTestHelper.All(page.Control).OfType<TextBox>().First().Text);
        Assert.Equal(new[] { "Xây tường" }, page.Titles);

        // A new plan image for the sheet shows on the keyplan after RefreshKeyplan.
        var canvas = Canvas(page);
        // Switches the canvas to the keyplan before the plan image changes.
        UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text == AppIcon.Next && b.Parent!.Width == 72).PerformClick();
        string green = ImageHelper.CompressAndSaveImageFile(Photo(page.Files, "plan2", Color.SeaGreen), Path.Combine(page.Service.EnsureDataFolder(), "ZalrorenImages"), "plan2", true, 92L, 0);
        // Points the sheet's first photo at the new green image.
        page.Service.ActiveSheet!.Photos[0].ImagePath = page.Service.MakeRelativePath(green);
        // RefreshKeyplan makes the canvas load the new plan.
        page.Control.RefreshKeyplan();
        using (var bmp = Render(canvas))
            Assert.True(Near(bmp.GetPixel(canvas.Width / 2, canvas.Height / 2 + 100), Color.SeaGreen));

        page.Control.ApplyLanguage();
        Assert.Equal(new[] { "Xây tường" }, page.Titles);
        // After ApplyLanguage the rows remain and the add button has the same text.
        Assert.Equal(AppIcon.AddPrefix + AppIcon.Subtask, UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text.StartsWith(AppIcon.AddPrefix)).Text);

        // The theme is saved and restored in finally, so the dark theme does not carry over into
        // other tests.
        string theme = AppSettings.Theme;
        try
        {
            ThemeManager.SetDark(true);
            page.Control.ApplyTheme();
            Assert.Equal(ThemeManager.Background, page.Grid.BackgroundColor);
            Assert.Equal(ThemeManager.GridRow, page.Grid.Rows[0].DefaultCellStyle.BackColor);
            Assert.Equal(ThemeManager.CanvasBg, canvas.BackColor);
        }
        finally { ThemeManager.SetTheme(theme); }
    }

    [Fact]
    public void EventsTellTheMainWindowOfNameToolAndPhotoChanges()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        int renamed = 0;
        var prompts = new List<string>();
        page.Control.PinNameChanged += () => renamed++;
        page.Control.StatusPromptRequested += prompts.Add;

        var name = UiTestHelper.All(page.Control).OfType<TextBox>().First();
        name.Text = "Khu B";
        // The name is committed on OnLeave. This raises PinNameChanged once and marks the project
        // as changed.
        Raise<Control>(name, "OnLeave", EventArgs.Empty);
        Assert.Equal(("Khu B", 1), (page.Zone.Name, renamed));
        Assert.True(page.Service.IsDirty);

        page.Control.SetTool(PinShapeType.Line);
        page.Control.SetTool(PinShapeType.Cloud);
        // Each SetTool call raises StatusPromptRequested once, in call order, with the text for
        // that tool.
        Assert.Equal(new[] { aua.ben.aCD(), aua.ben.aCE() }, prompts);
        // The first call, with the cloud tool active, returns true; the second returns false.
        Assert.True(page.Control.CancelDrawingOrResetToPoint());
        Assert.False(page.Control.CancelDrawingOrResetToPoint());
    }

    [Fact]
    public void PolygonToolHudPaneAndFitCommands()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        var canvas = Canvas(page);
        Drop(canvas, Photo(page.Files, "mat-tien", Color.White));
        var photo = page.Zone.Photos[0];
        int cx = canvas.Width / 2, cy = canvas.Height / 2;

        // Polygon: a click per vertex, Enter closes it on the selected task.
        page.SelectRow("Đổ bê tông");
        page.Control.SetTool(PinShapeType.Polygon);
        // Each mouse down adds one vertex: three clicks make a triangle.
        foreach (var (x, y) in new[] { (cx - 50, cy - 50), (cx + 50, cy - 40), (cx, cy + 50) })
            Raise<Control>(canvas, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        // Enter closes the polygon and stores it on the selected task.
        Raise<Control>(canvas, "OnKeyDown", new KeyEventArgs(Keys.Enter));
        var mark = page.Zone.Tasks[0].GetPhotoMarkup(photo.Id, true);
        Assert.Equal((PinShapeType.Polygon, 3), (mark.ShapeType, mark.RelPoints!.Count));

        // The wheel zooms the photo; F fits it again.
        Raise<Control>(canvas, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, cx, cy, 120));
        Assert.True(photo.Zoom > 1.1f);
        // F resets the zoom to 1 and the pan to 0.
        Raise<Control>(canvas, "OnKeyDown", new KeyEventArgs(Keys.F));
        Assert.Equal((1f, 0f, 0f), (photo.Zoom, photo.PanX, photo.PanY));

        // The hotkey HUD shows over the canvas and hides after a second.
        var hud = new Point(cx, canvas.Height - 24 - 94 / 2);
        Color before;
        // The pixel is read before the HUD is shown, to compare with after it hides.
        using (var bmp = Render(canvas)) before = bmp.GetPixel(hud.X, hud.Y);
        page.Control.ShowHotkeyHud("Hình chữ nhật", "R");
        using (var bmp = Render(canvas))
            Assert.True(bmp.GetPixel(hud.X, hud.Y).GetBrightness() < 0.2f);
        var until = DateTime.Now.AddSeconds(1.5);
        // Pumps messages for 1.5 s so the HUD's timer can fire and hide it.
        while (DateTime.Now < until) { Application.DoEvents(); Thread.Sleep(20); }
        using (var bmp = Render(canvas))
            Assert.Equal(before, bmp.GetPixel(hud.X, hud.Y));

        // The photo pane folds to a thin strip and back.
        var split = UiTestHelper.All(page.Control).OfType<SplitContainer>().Single();
        // The open splitter position is saved to compare with after the pane is restored.
        int open = split.SplitterDistance;
        page.Control.ToggleZonePane();
        // Folding collapses the splitter to its minimum panel size and hides the canvas's parent.
        Assert.True(split.SplitterDistance <= split.Panel1MinSize + 1);
        Assert.False(canvas.Parent!.Visible);
        page.Control.ToggleZonePane();
        // Unfolding restores the earlier position, or 200 if that was smaller.
        Assert.Equal(Math.Max(200, open), split.SplitterDistance);
        Assert.True(canvas.Parent!.Visible);
    }

    [Fact]
    public void NotePlanEditorAndPhotoManagerOpenFromThePage()
    {
        using var page = new Page(Task("Đổ bê tông")).Open();
        Pin? changed = null;
        page.Control.NoteContentChanged += p => changed = p;

        UiTestHelper.WhileModal(() => { page.Control.ShowNotePlanEditor(); return 0; }, editor =>
        {
            UiTestHelper.All(editor).OfType<TextBox>().Single(b => b.Multiline).Text = "Kiểm tra thép chờ";
            UiTestHelper.Click(editor, "Lưu");
        });
        // Saving the note raises NoteContentChanged with this zone.
        Assert.Same(page.Zone, changed);
        Assert.Equal("Kiểm tra thép chờ", page.Zone.NoteContent);
        // The note edit also leaves a step that can be undone.
        Assert.True(page.Service.UndoRedo.CanUndo);

        // The photo manager button is found by the text that LocalizationService.T gives for these
        // two icons.
        var photos = UiTestHelper.All(page.Control).OfType<Button>().Single(b => b.Text == LocalizationService.T(AppIcon.LinkBreak, AppIcon.Link));
        Form? manager = null;
        // The form is only recorded and closed at once; the test checks only its type.
        UiTestHelper.WhileModal(() => { photos.PerformClick(); return 0; }, form => { manager = form; form.Close(); });
        Assert.IsType<Zalroren.Forms.PhotosManageForm>(manager);
    }
}
