/*
 * Tests the Kanban board and the per-sheet Gantt form against a small two-sheet project made by
 * ProjectService. The forms are driven through their own controls, through protected handlers
 * invoked by reflection, and through private event fields. TwoSheetProject builds the fixture and
 * clears IsDirty, so each test can show that its own edits mark the project dirty. Columns reads
 * back what the board displays, as card titles keyed by each column's ColumnKey. The tests cover
 * grouping, filtering, drag-and-drop, date edits in the Gantt popover, column hiding, and the
 * mouse wheel.
 */
using System.Reflection;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class KanbanGanttTests
{
    private static readonly DateTime Today = DateTime.Today;

    /// <summary>
    /// Looks up the handler on Control and invokes it with the given args, so no real input is
    /// needed; because invoking a virtual method by reflection dispatches on the target, any
    /// override in the target's own class (such as a column's OnDragDrop) is what runs.
    /// </summary>
    private static object? Invoke(Control target, string method, EventArgs args) =>
        typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)!
            .Invoke(target, new object[] { args });

    /// <summary>
    /// Adds "Tầng 1" then "Tầng 2", each with one zone pin at a different spot; a tuple whose Sheet
    /// is 1 puts its task on the first pin and any other number on the second. Tasks go straight
    /// into the pin lists, and IsDirty is reset last, so a test starts clean; the caller owns and
    /// disposes the returned service.
    /// </summary>
    private static (ProjectService Service, FloorPlanSheet Tang1, FloorPlanSheet Tang2) TwoSheetProject(params (int Sheet, TaskItem Task)[] tasks)
    {
        var service = new ProjectService();
        service.NewProject();
        var tang1 = service.AddSheet("Tầng 1");
        var tang2 = service.AddSheet("Tầng 2");
        var pin1 = service.AddPin(tang1, 0.2f, 0.2f, "Khu A");
        var pin2 = service.AddPin(tang2, 0.6f, 0.6f, "Khu B");
        foreach (var (sheet, task) in tasks)
            (sheet == 1 ? pin1 : pin2).Tasks.Add(task);
        service.IsDirty = false;
        return (service, tang1, tang2);
    }

    /// <summary>
    /// Maps each column's key to the titles of the cards it holds, in the order the controls
    /// appear, so assertions check both membership and order.
    /// </summary>
    private static Dictionary<string, string[]> Columns(Form board) =>
        UiTestHelper.All(board).OfType<KanbanColumnPanel>().ToDictionary(
            c => c.ColumnKey,
            c => UiTestHelper.All(c).OfType<KanbanCardControl>().Select(k => k.Data.Task.Title).ToArray());

    [Fact]
    public void KanbanGroupsTasksByStatusWorkTypeAssigneeAndSheetAndFilters()
    {
        var (service, tang1, tang2) = TwoSheetProject(
            (1, new TaskItem { Title = "Đào móng", WorkType = "Nền", Assignee = "Bình", Progress = 100 }),
            (1, new TaskItem { Title = "Đổ bê tông", WorkType = "Kết cấu", Assignee = "Bình", Progress = 40, EndDate = Today.AddDays(-1) }),
            (2, new TaskItem { Title = "Xây tường", WorkType = "Kết cấu", Assignee = "An" }),
            (2, new TaskItem { Title = "Chống thấm", IsDefect = true, Progress = 80 }));
        using (service)
        using (var board = new KanbanViewForm(service.Project, service))
        {
            board.Show();
            // The tests rely on control order: the first combo is the group-by choice and the
            // second is the sheet filter.
            var combos = UiTestHelper.All(board).OfType<ComboBox>().ToList();
            var groupBy = combos[0];
            var sheetBox = combos[1];
            Assert.Equal("Tầng 2", sheetBox.SelectedItem); // opens on the active sheet
            // Only the active sheet's tasks are shown at first; "Chống thấm" is a defect, so the
            // to-do column holds just "Xây tường".
            Assert.Equal(new[] { "Xây tường" }, Columns(board)["__status_todo__"]);
            // Index 0 shows every sheet, as the next assertions see tasks from both sheets.
            sheetBox.SelectedIndex = 0;

            // Progress 100 goes to done, 40 goes to in progress and no progress goes to to-do; the
            // defect task lands in the defect column despite its 80%.
            var byStatus = Columns(board);
            Assert.Equal(new[] { "Xây tường" }, byStatus["__status_todo__"]);
            Assert.Equal(new[] { "Đổ bê tông" }, byStatus["__status_inprog__"]);
            Assert.Equal(new[] { "Đào móng" }, byStatus["__status_done__"]);
            Assert.Equal(new[] { "Chống thấm" }, byStatus["__status_defect__"]);

            groupBy.SelectedIndex = 1;
            var byWork = Columns(board);
            // Named work types come first, then the general column for the task with no work type.
            Assert.Equal(new[] { "Kết cấu", "Nền", "__tipo_general__" }, byWork.Keys);
            Assert.Equal(new[] { "Đổ bê tông", "Xây tường" }, byWork["Kết cấu"]);

            groupBy.SelectedIndex = 2;
            // "Chống thấm" has no assignee, so it falls into the unassigned column, listed after
            // the named people.
            Assert.Equal(new[] { "An", "Bình", "__responsable_sin_asignar__" }, Columns(board).Keys);

            groupBy.SelectedIndex = 3;
            var bySheet = Columns(board);
            // Sheet columns are keyed by the sheet's Id as a string, and cards keep the order in
            // which the tasks were added.
            Assert.Equal(new[] { "Đào móng", "Đổ bê tông" }, bySheet[tang1.Id.ToString()]);
            Assert.Equal(new[] { "Xây tường", "Chống thấm" }, bySheet[tang2.Id.ToString()]);

            var tools = UiTestHelper.All(board).OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().ToList();
            Assert.Equal(160, tools.OfType<ToolStripTextBox>().Single().TextBox.Width); // the search box is drawn at its width
            tools.OfType<ToolStripTextBox>().Single().Text = "tường";
            Assert.Equal(new[] { "Xây tường" }, Columns(board).Values.SelectMany(v => v));
            // The search is emptied before the overdue toggle, so each filter is checked on its
            // own.
            tools.OfType<ToolStripTextBox>().Single().Text = "";
            tools.OfType<ToolStripButton>().Single(b => b.Text.Contains("quá hạn")).PerformClick();
            // Only the 40% task ended yesterday; the done task has no end date and the others have
            // none set either.
            Assert.Equal(new[] { "Đổ bê tông" }, Columns(board).Values.SelectMany(v => v));
            board.Close();
        }
    }

    [Fact]
    public void KanbanCardDroppedOnAnotherColumnChangesThatFieldOfTheTask()
    {
        // A single task is moved through the status, work-type and assignee columns in turn.
        var task = new TaskItem { Title = "Lát gạch", WorkType = "Hoàn thiện", Assignee = "Dũng" };
        var (service, _, _) = TwoSheetProject(
            (2, task),
            (2, new TaskItem { Title = "Sơn tường", WorkType = "Sơn", Assignee = "Hà" }));
        using (service)
        using (var board = new KanbanViewForm(service.Project, service))
        {
            board.Show();
            var groupBy = UiTestHelper.All(board).OfType<ComboBox>().First();

            // The card is looked up afresh on each call, so a board rebuilt after an earlier drop
            // is read again.
            void Drop(string columnKey)
            {
                var column = UiTestHelper.All(board).OfType<KanbanColumnPanel>().Single(c => c.ColumnKey == columnKey);
                var card = UiTestHelper.All(board).OfType<KanbanCardControl>().Single(c => c.Data.Task == task).Data;
                // DragEventArgs carries screen coordinates, so a point inside the column is
                // converted with PointToScreen.
                var at = column.PointToScreen(new Point(20, 80));
                Invoke(column, "OnDragDrop", new DragEventArgs(new DataObject(card), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move));
                Assert.Contains("Lát gạch", Columns(board)[columnKey]);
            }

            Drop("__status_done__");
            // Dropping on done sets progress to 100 with the status text "100%"; in progress then
            // sets 50.
            Assert.Equal((100, "100%"), (task.Progress, task.Status));
            Drop("__status_inprog__");
            Assert.Equal((50, "50%"), (task.Progress, task.Status));
            var cardControl = UiTestHelper.All(board).OfType<KanbanCardControl>().Single(c => c.Data.Task == task);   // its progress bar clicked
            ((Delegate)typeof(KanbanCardControl).GetField("ProgressChanged", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(cardControl)!).DynamicInvoke(cardControl.Data, 70);
            Assert.Equal((70, "70%"), (task.Progress, task.Status));

            // The "Sơn" column exists only because the second task has that work type.
            groupBy.SelectedIndex = 1;
            Drop("Sơn");
            Assert.Equal("Sơn", task.WorkType);

            groupBy.SelectedIndex = 2;
            Drop("Hà");
            Assert.Equal("Hà", task.Assignee);
            // The fixture cleared IsDirty, so this shows the drops marked the project changed.
            Assert.True(service.IsDirty);
            board.Close();
        }
    }

    [Fact]
    public void SheetGanttShowsTasksOnTheirDatesAndChangesATasksDates()
    {
        // The task runs from 5 days ago to 2 days ahead, which is 8 days counted inclusively; the
        // task on sheet 1 must not appear in this sheet's chart.
        var task = new TaskItem { Title = "Đổ sàn", StartDate = Today.AddDays(-5), EndDate = Today.AddDays(2), Progress = 30 };
        var (service, _, tang2) = TwoSheetProject(
            (2, task),
            (2, new TaskItem { Title = "Tháo cốp pha", StartDate = Today.AddDays(3), EndDate = Today.AddDays(4) }),
            (1, new TaskItem { Title = "Đào móng", StartDate = Today }));
        using (service)
        using (var gantt = new SheetGanttForm(tang2, service.Project, service))
        {
            gantt.Show();
            Application.DoEvents();
            var grid = UiTestHelper.All(gantt).OfType<DataGridView>().Single();
            // Row 0 is the zone row; task rows follow it, and their names come after the '└'
            // marker.
            Assert.EndsWith("Khu B", grid.Rows[0].Cells["TaskName"].Value.ToString());
            Assert.Equal(new[] { "Đổ sàn", "Tháo cốp pha" }, grid.Rows.Cast<DataGridViewRow>().Skip(1).Select(r => r.Cells["TaskName"].Value.ToString()!.Split('└')[1].Trim()));
            Assert.Equal(Today.AddDays(-5).ToString("MM/dd") + "~" + Today.AddDays(2).ToString("MM/dd"), grid.Rows[1].Cells["Date"].Value);

            // The chart starts two days before the first start, 32 px a day, 28 px a row (row 0 is the zone).
            var chart = UiTestHelper.All(gantt).OfType<PictureBox>().OrderByDescending(p => p.Height).First();
            chart.Refresh();
            // The chart starts at today minus 7, so x = 2*32+6 = 70 falls on day index 2 (today
            // minus 5, the task's start), and y = 28+10 = 38 falls in row 1, "Đổ sàn".
            Invoke(chart, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2 * 32 + 6, 28 + 10, 0));
            var popover = Application.OpenForms.OfType<TaskCalendarPopover>().Single();
            Assert.Equal("Đổ sàn", popover.Text);

            // Moving the start to tomorrow keeps the 8-day span: the end becomes today + 8 and
            // DurationDays stays 8.
            UiTestHelper.All(popover).OfType<DateTimePicker>().First().Value = Today.AddDays(1);
            UiTestHelper.Click(popover, "Lưu ngày");

            Assert.Equal((Today.AddDays(1), Today.AddDays(8), 8), (task.StartDate, task.EndDate, task.DurationDays));
            Assert.Equal(Today.AddDays(1).ToString("MM/dd") + "~" + Today.AddDays(8).ToString("MM/dd"), grid.Rows[1].Cells["Date"].Value);
            Assert.True(service.IsDirty);
            Assert.True(service.UndoRedo.CanUndo);
            // Saving closes the popover.
            Assert.Empty(Application.OpenForms.OfType<TaskCalendarPopover>());
            gantt.Close();
        }
    }

    [Fact]
    public void SheetGanttHidesTheColumnsTheZoneTaskGridHides()
    {
        // A new zone hides the predecessor and WBS columns; once the zone's HiddenColumns is set,
        // the Gantt follows that list instead.
        var (service, tang1, _) = TwoSheetProject((1, new TaskItem { Title = "Đào móng" }));
        using (service)
        {
            using (var gantt = new SheetGanttForm(tang1, service.Project, service))
            {
                var columns = UiTestHelper.All(gantt).OfType<DataGridView>().Single().Columns;
                Assert.True(columns.Contains(LocalizationService.ColumnWorkType));
                Assert.True(columns.Contains(LocalizationService.ColumnDuration));
                Assert.False(columns.Contains(LocalizationService.ColumnPredecessor)); // hidden on a new zone
                Assert.False(columns.Contains(LocalizationService.ColumnWBS));
            }

            tang1.Pins[0].HiddenColumns = new List<string> { LocalizationService.ColumnWorkType, LocalizationService.ColumnDuration };
            using (var gantt = new SheetGanttForm(tang1, service.Project, service))
            {
                var columns = UiTestHelper.All(gantt).OfType<DataGridView>().Single().Columns;
                Assert.False(columns.Contains(LocalizationService.ColumnWorkType));
                Assert.False(columns.Contains(LocalizationService.ColumnDuration));
                Assert.True(columns.Contains(LocalizationService.ColumnPredecessor));
                Assert.True(columns.Contains(LocalizationService.ColumnWBS));
            }
        }
    }

    [Fact]
    public void BoardsTakeTheMouseWheelWithoutUser32()
    {
        var (service, tang1, _) = TwoSheetProject((1, new TaskItem { Title = "Đào móng" }));
        // 0x020A is WM_MOUSEWHEEL, with -120 in the high word of wParam for one notch. lParam is
        // left zero, so the cursor is moved over the target first. A true return means the form's
        // message filter took the message.
        bool Wheel(Form form, Control over)
        {
            form.Show();
            Cursor.Position = over.PointToScreen(new Point(over.Width / 2, over.Height / 2));
            var wheel = Message.Create(form.Handle, 0x020A, new IntPtr(-120 << 16), IntPtr.Zero);
            return ((IMessageFilter)form).PreFilterMessage(ref wheel);
        }

        using (service)
        using (var gantt = new SheetGanttForm(tang1, service.Project, service))
        using (var board = new KanbanViewForm(service.Project, service))
        {
            // The Gantt is tested over itself and the board over its first column.
            Assert.True(Wheel(gantt, gantt));
            gantt.Close();
            Assert.True(Wheel(board, UiTestHelper.All(board).OfType<KanbanColumnPanel>().First()));
            board.Close();
        }
    }
}
