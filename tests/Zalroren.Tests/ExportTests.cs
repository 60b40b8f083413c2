/*
 * Round-trips zones and tasks through CsvService and checks that what comes back matches what went
 * out. ZoneTasks supplies a parent task whose title needs CSV quoting and whose notes contain
 * CRLF, plus an indented child linked to it. AssertSameTasks compares every copied field and
 * checks that the child's parent and predecessor links point at the imported parent's new id. The
 * last test writes a hand-made file to show that columns are matched by header text, and that a
 * task import without a title column is refused.
 */
using System.Text;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public partial class ExportTests
{
    private static List<TaskItem> ZoneTasks()
    {
        // The comma and the double quotes force the title to be quoted and its quotes doubled, and
        // the CRLF in the notes must survive inside a quoted field.
        var parent = new TaskItem { Title = "Móng, cột \"A\"", WorkType = "Bê tông", Assignee = "Bình", Progress = 40,
            StartDate = new DateTime(2026, 3, 2), DurationDays = 5, Notes = "Dòng 1\r\nDòng 2" };
        // The child sets only EndDate, so the round trip must keep a task with no start date or
        // duration.
        var child = new TaskItem { Title = "Cốp pha", IndentLevel = 1, ParentTaskId = parent.Id, PredecessorTaskId = parent.Id, EndDate = new DateTime(2026, 3, 20) };
        return new List<TaskItem> { parent, child };
    }

    /// <summary>
    /// Imported tasks get new ids, so links cannot be compared with the originals. Instead the
    /// child's parent and predecessor must both equal the imported parent's id, and the parent must
    /// have no parent.
    /// </summary>
    private static void AssertSameTasks(List<TaskItem> expected, List<TaskItem> actual)
    {
        Assert.Equal(expected.Select(t => (t.Title, t.WorkType, t.Assignee, t.Progress, t.StartDate, t.DurationDays, t.EndDate, t.Notes, t.IndentLevel)),
                     actual.Select(t => (t.Title, t.WorkType, t.Assignee, t.Progress, t.StartDate, t.DurationDays, t.EndDate, t.Notes, t.IndentLevel)));
        Assert.Null(actual[0].ParentTaskId);
        Assert.Equal((actual[0].Id, actual[0].Id), (actual[1].ParentTaskId!.Value, actual[1].PredecessorTaskId!.Value));
    }

    [Fact]
    public void ZonesWithTheirTasksExportToCsvAndImportAgain()
    {
        using var files = new TestFiles();
        string csv = files.Path("pins.csv");
        var project = new ZalrorenProject();
        var withTasks = new Pin { Name = "Khu A", Code = "A-01", RelX = 0.25f, RelY = 0.125f, HexColor = "#e11d48", Tasks = ZoneTasks() };
        var empty = new Pin { Name = "Khu A", RelX = 0.5f, RelY = 0.5f };
        project.Sheets[0].Pins.AddRange(new[] { withTasks, empty });

        new CsvService().ExportAll(project, csv);

        byte[] bytes = File.ReadAllBytes(csv);
        // The file must begin with the UTF-8 byte order mark EF BB BF.
        Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3));
        // CSV escapes an embedded quote by doubling it, so the title "Móng, cột "A"" is written as
        // "Móng, cột ""A""" inside surrounding quotes.
        Assert.Contains("\"Móng, cột \"\"A\"\"\"", Encoding.UTF8.GetString(bytes));

        var pins = new CsvService().ImportPins(csv);

        Assert.Equal(2, pins.Count);
        Assert.Equal(("Khu A", "A-01", 0.25f, 0.125f, "#e11d48"), (pins[0].Name, pins[0].Code, pins[0].RelX, pins[0].RelY, pins[0].HexColor));
        AssertSameTasks(withTasks.Tasks, pins[0].Tasks);
        // A zone with the same name but no tasks and no code still comes back as its own pin, with
        // a null code and an empty task list.
        Assert.Equal(("Khu A", (string?)null, 0.5f), (pins[1].Name, pins[1].Code, pins[1].RelX));
        Assert.Empty(pins[1].Tasks);
        Assert.NotEqual(withTasks.Id, pins[0].Id);
    }

    [Fact]
    public void ZoneTasksExportToCsvAndImportAgain()
    {
        using var files = new TestFiles();
        string csv = files.Path("tasks.csv");
        var tasks = ZoneTasks();

        CsvService.ExportTasks(tasks, csv);
        var imported = CsvService.ImportTasks(csv);

        AssertSameTasks(tasks, imported);
        // ImportTasks numbers tasks from 1 in file order, so the two rows get OrderIndex 1 and 2.
        Assert.Equal(new[] { 1, 2 }, imported.Select(t => t.OrderIndex));
        Assert.NotEqual(tasks[0].Id, imported[0].Id);
    }

    [Fact]
    public void CsvColumnsAreFoundByHeaderAndAFileWithoutTitlesIsRefused()
    {
        using var files = new TestFiles();
        string csv = files.Path("hand.csv");
        // The headers are in an unfamiliar order and include an unknown column. The first record
        // has a quoted line break in its notes and is missing its last field; a blank line
        // follows, and the last record ends in CRLF.
        File.WriteAllText(csv, "Ghi chú,Tên công việc,Cột lạ\n\"a\nb\",Trát tường\n\n,\"Sơn, bả\",x\r\n", new UTF8Encoding(false));

        var tasks = CsvService.ImportTasks(csv);

        // The unknown column is ignored, the blank line produces no task, and a missing or empty
        // notes field becomes an empty string rather than null.
        Assert.Equal(new[] { ("Trát tường", "a\nb"), ("Sơn, bả", "") }, tasks.Select(t => (t.Title, t.Notes)));

        File.WriteAllText(csv, "Khu vực,Ghi chú\nKhu A,x\n");
        var error = Assert.Throws<InvalidDataException>(() => CsvService.ImportTasks(csv));
        Assert.Contains("Tên công việc", error.Message);
        // The same file is still valid for zone import, which reads the zone name from its "Khu
        // vực" column.
        Assert.Equal("Khu A", new CsvService().ImportPins(csv).Single().Name);
    }
}
