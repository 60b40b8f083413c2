/*
 * Tests the project data spreadsheet form: edits typed into its task grid are written into the
 * project on save, and an out-of-range progress or an end date before the start date stops the
 * save and leaves the project unchanged. Each test builds a project with one sheet, one pin and
 * one task through ProjectWithOneTask, opens the form modally, and works its grid and buttons
 * through UiTestHelper. Grid columns are found by their localized names from Loc.T, so the tests
 * follow the current language.
 */
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class SpreadsheetTests
{
    /// <summary>
    /// The caller owns the returned service and disposes it.
    /// </summary>
    private static (ProjectService Service, TaskItem Task) ProjectWithOneTask()
    {
        var service = new ProjectService();
        service.NewProject();
        var sheet = service.AddSheet("Tầng 3");
        var pin = service.AddPin(sheet, 0.4f, 0.4f, "Khu C");
        var task = new TaskItem { Title = "Trát tường", Assignee = "Lan", Progress = 10 };
        // The task is added straight to the pin's list, so nothing below records it as a change.
        pin.Tasks.Add(task);
        // Clearing IsDirty means any later dirty state can only come from the form.
        service.IsDirty = false;
        return (service, task);
    }

    private static DataGridView TaskGrid(Form form) =>
        UiTestHelper.All(form).OfType<DataGridView>().First(g => g.Columns.Contains(Loc.T("MsgTaskTitle")));

    [Fact]
    public void SpreadsheetEditsATaskFieldIntoTheProject()
    {
        var (service, task) = ProjectWithOneTask();
        using (service)
        using (var editor = new ProjectDataSpreadsheetForm(service))
        {
            var result = UiTestHelper.WhileModal(editor.ShowDialog, form =>
            {
                TaskGrid(form).Rows[0].Cells[Loc.T("MsgAssignee")].Value = "Hoa";
                // The reset asks for confirmation and then reports that it is done; NextModals
                // answers those two boxes in order, "Có" and then "OK".
                using (UiTestHelper.NextModals(ask => UiTestHelper.Click(ask, "Có"), done => UiTestHelper.Click(done, "OK")))
                    UiTestHelper.Click(form, Loc.T("MsgResetChangedJson"));
                var row = TaskGrid(form).Rows.Cast<DataGridViewRow>().Single();
                // After the reset, the row shows the assignee from the project again, not the
                // edited value.
                Assert.Equal("Lan", row.Cells[Loc.T("MsgAssignee")].Value);
                row.Cells[Loc.T("MsgAssignee")].Value = "Minh";
                // Values are typed as text, the way a user would type them into the cells.
                row.Cells[Loc.T("MsgProgress")].Value = "60";
                row.Cells[Loc.T("MsgStartDate")].Value = "2026-03-02";
                row.Cells[Loc.T("MsgExpectedEndDate")].Value = "2026-03-06";
                // The save button shows a message box that must be closed with "OK" before the
                // click returns.
                UiTestHelper.WhileModal(() => { UiTestHelper.Click(form, Loc.T("MsgN750")); return 0; }, box => UiTestHelper.Click(box, "OK"));
            });

            Assert.Equal(DialogResult.OK, result);
            Assert.True(editor.DataSaved);
            // A start on 2 March and an end on 6 March give 5 days, which shows the start and end
            // days are both counted.
            Assert.Equal(("Minh", 60, new DateTime(2026, 3, 2), new DateTime(2026, 3, 6), 5),
                (task.Assignee, task.Progress, task.StartDate, task.EndDate, task.DurationDays));
            Assert.True(service.IsDirty);
            // The save is recorded as one undoable step.
            Assert.True(service.UndoRedo.CanUndo);

            // A later start with the same duration moves the end as the zone page computes it.
            using var again = new ProjectDataSpreadsheetForm(service);
            UiTestHelper.WhileModal(again.ShowDialog, form =>
            {
                TaskGrid(form).Rows.Cast<DataGridViewRow>().Single().Cells[Loc.T("MsgStartDate")].Value = "2026-03-03";
                UiTestHelper.WhileModal(() => { UiTestHelper.Click(form, Loc.T("MsgN750")); return 0; }, box => UiTestHelper.Click(box, "OK"));
            });
            // Moving the start to 3 March with the duration kept at 5 days gives an end of 7
            // March.
            Assert.Equal((new DateTime(2026, 3, 3), new DateTime(2026, 3, 7), 5), (task.StartDate, task.EndDate, task.DurationDays));
        }
    }

    [Fact]
    public void SpreadsheetRefusesABadProgressOrDatesAndKeepsTheProject()
    {
        var (service, task) = ProjectWithOneTask();
        using (service)
        using (var editor = new ProjectDataSpreadsheetForm(service))
        {
            UiTestHelper.WhileModal(editor.ShowDialog, form =>
            {
                var grid = TaskGrid(form);
                var row = grid.Rows.Cast<DataGridViewRow>().Single();
                // After a refused save the form stays visible, and the current cell moves to the
                // column that holds the bad value.
                void SaveIsRefusedAt(string column)
                {
                    UiTestHelper.WhileModal(() => { UiTestHelper.Click(form, Loc.T("MsgN750")); return 0; }, box => UiTestHelper.Click(box, "OK"));
                    Assert.True(form.Visible);
                    Assert.Equal(Loc.T(column), grid.CurrentCell.OwningColumn.Name);
                }

                row.Cells[Loc.T("MsgAssignee")].Value = "Minh";
                // A progress of 150 is out of range, so the save is refused at the progress
                // column.
                row.Cells[Loc.T("MsgProgress")].Value = "150";
                SaveIsRefusedAt("MsgProgress");

                row.Cells[Loc.T("MsgProgress")].Value = "50";
                row.Cells[Loc.T("MsgStartDate")].Value = "2026-02-01";
                row.Cells[Loc.T("MsgExpectedEndDate")].Value = "2026-01-01";
                // An end date a month before the start is refused at the end-date column.
                SaveIsRefusedAt("MsgExpectedEndDate");
                form.Close();
            });

            // Neither save went through, so the project keeps the task's first values and stays
            // unchanged.
            Assert.False(editor.DataSaved);
            Assert.Equal(("Lan", 10), (task.Assignee, task.Progress));
            Assert.False(service.IsDirty);
        }
    }
}
