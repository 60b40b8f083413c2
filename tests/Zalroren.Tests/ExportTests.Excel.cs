/*
 * Exports a two-sheet project to an Excel workbook through ExcelService, then reopens the file
 * with ClosedXML to check what was written. ReportProject builds the shared input: duplicate zone
 * names, a zone name Excel cannot use as a sheet name, one task with a status and one with notes.
 * The first test exports every sheet with meeting minutes and checks sheet names, summary figures,
 * zone task rows, the Gantt bar, the work-type grouping, attendance marks and minutes lines. The
 * second test exports one target sheet without the general report and expects only the two meeting
 * sheets.
 */
using ClosedXML.Excel;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public partial class ExportTests
{
    /// <summary>
    /// Both pins on the first sheet are named "Khu A", so the workbook needs a second, distinct
    /// sheet name for the second zone ("Khu A (2)" in the first test).
    /// </summary>
    private static ZalrorenProject ReportProject()
    {
        var project = new ZalrorenProject { Name = "Nhà xưởng B", Contractor = "Công ty An Phát" };
        project.Sheets[0].Name = "Tầng 1";
        var a = new Pin { Name = "Khu A", Tasks = ZoneTasks() };
        a.Tasks[0].Status = "Đang làm";
        a.Tasks[1].Notes = "Kiểm tra cốp pha";
        project.Sheets[0].Pins.Add(a);
        project.Sheets[0].Pins.Add(new Pin { Name = "Khu A", Tasks = { new TaskItem { Title = "Lát gạch", Assignee = "Cường", WorkType = "Hoàn thiện" } } });
        // Excel sheet names are limited to 31 characters and may not contain characters such as
        // ':', '/', '[' or ']'. This zone name breaks both rules, and the first test expects those
        // characters replaced by '_' and the name cut to 31 characters.
        project.Sheets.Add(new FloorPlanSheet { Name = "Tầng 2", Pins = { new Pin { Name = "Sảnh: chính/phụ [B] có tên dài hơn ba mốt ký tự" } } });
        return project;
    }

    [Fact]
    public void ProjectExportsToAWorkbookWithItsSheetsTaskRowsAndMeetingMinutes()
    {
        using var files = new TestFiles();
        string xlsx = files.Path("report.xlsx");
        var minutes = new MeetingMinutesOptions { Enabled = true, MeetingNumber = "3",
            Attendees = { new AttendeeItem { FullName = "Bình", Role = "Giám sát", Status = "CÓ MẶT" }, new AttendeeItem { FullName = "Cường", Status = "VẮNG MẶT" } } };

        var project = ReportProject();
        // The appended line starts with a 🔹 marker; the last assertion of this test expects the
        // same text in the minutes with a 💡 marker instead.
        project.Sheets[0].Pins[0].Tasks[1].Notes += "\n🔹 Dùng cốp pha thép";
        new ExcelService().ExportToExcel(project, xlsx, new ExcelExportOptions { ExportAllSheets = true, MeetingMinutesOptions = minutes });

        using var book = new XLWorkbook(xlsx);
        // The asserted order puts the two meeting sheets first, followed by the summary, the zone
        // sheets, the work-type and people sheets of the first floor, and the shortened zone sheet
        // of the second floor.
        Assert.Equal(new[] { "ATTENDANCE", "MINUTES", "Báo cáo Tổng kết", "Khu A", "Khu A (2)", "Tầng 1 Cong viec", "Tầng 1 People",
                             "Sảnh_ chính_phụ _B_ có tên dài " },
                     book.Worksheets.Select(w => w.Name));

        var summary = book.Worksheet("Báo cáo Tổng kết");
        // The first zone holds two tasks, with progress 40 and 0, so its row reports 2 tasks at an
        // average of 20%.
        Assert.Equal(("Khu A", 2, "20%"), (summary.Cell(5, 2).GetString(), summary.Cell(5, 3).GetValue<int>(), summary.Cell(5, 4).GetString()));

        var zone = book.Worksheet("Khu A");
        Assert.Equal("Tên công việc", zone.Cell(4, 2).GetString());
        Assert.Equal(("1.1", "Móng, cột \"A\"", "Bê tông"), (zone.Cell(5, 1).GetString(), zone.Cell(5, 2).GetString(), zone.Cell(5, 3).GetString()));
        Assert.Equal(("1.2", "Cốp pha"), (zone.Cell(6, 1).GetString(), zone.Cell(6, 2).GetString()));
        // The parent task's start date appears on its row written day first, and row 4 carries the
        // same day as day/month over the first Gantt column.
        Assert.Equal("02/03/2026", zone.Row(5).Cells().Single(c => c.GetString() == "02/03/2026").GetString());
        int firstDay = zone.Row(4).CellsUsed().Single(c => c.GetString() == "02/03").Address.ColumnNumber;
        var bar = ColorTranslator.FromHtml(project.Sheets[0].Pins[0].Tasks[0].HexColor);
        Assert.Equal(bar.ToArgb(), zone.Cell(5, firstDay + 4).Style.Fill.BackgroundColor.Color.ToArgb()); // the Gantt bar, five days
        // The parent lasts five days, so the bar fills columns firstDay through firstDay + 4, and
        // the column just after the bar must keep a different fill.
        Assert.NotEqual(bar.ToArgb(), zone.Cell(5, firstDay + 5).Style.Fill.BackgroundColor.Color.ToArgb());

        var byType = book.Worksheet("Tầng 1 Cong viec");
        Assert.StartsWith("LOẠI CÔNG VIỆC: BÊ TÔNG (1", byType.Cell(4, 1).GetString());

        var attendance = book.Worksheet("ATTENDANCE");
        // Each attendee gets a row starting at row 7. Bình, present, is marked X in column 5;
        // Cường, absent, is marked X in column 6.
        Assert.Equal(("Bình", "Giám sát", "X", "Cường", "X"), (attendance.Cell(7, 3).GetString(), attendance.Cell(7, 4).GetString(), attendance.Cell(7, 5).GetString(),
                                                  attendance.Cell(8, 3).GetString(), attendance.Cell(8, 6).GetString()));
        var minutesRows = book.Worksheet("MINUTES").RowsUsed().Select(r => r.Cell(2).GetString()).ToList();
        Assert.Contains("Khu A", minutesRows);
        // The child task's title may be written with indentation and a ↳ prefix, so both are
        // stripped before comparing.
        Assert.Contains("Cốp pha", minutesRows.Select(s => s.Trim().TrimStart('↳').Trim()));
        Assert.Contains(minutesRows, s => s.EndsWith("Kiểm tra cốp pha"));
        Assert.Contains("💡 Dùng cốp pha thép", minutesRows);
    }

    [Fact]
    public void MeetingMinutesWithoutTheGeneralReportExportOnlyTheMinutesOfTheTargetSheet()
    {
        using var files = new TestFiles();
        string xlsx = files.Path("minutes.xlsx");
        var project = ReportProject();
        // Grouping by assignee puts assignee names such as "Cường" on their own rows, with each
        // task written as zone › title beneath them.
        var minutes = new MeetingMinutesOptions { Enabled = true, GroupBy = MeetingGroupMode.ByAssignee };

        new ExcelService().ExportToExcel(project, xlsx, new ExcelExportOptions
        {
            TargetSheet = project.Sheets[0], IncludeGeneralReport = false, MeetingMinutesOptions = minutes
        });

        using var book = new XLWorkbook(xlsx);
        Assert.Equal(new[] { "ATTENDANCE", "MINUTES" }, book.Worksheets.Select(w => w.Name));
        var rows = book.Worksheet("MINUTES").RowsUsed().Select(r => r.Cell(2).GetString()).ToList();
        Assert.Contains("Cường", rows);
        Assert.Contains("📍 Khu A  ›  Lát gạch", rows);
        // Only the target sheet is exported, so no row may mention the second floor, whose sheet
        // name would appear upper-cased.
        Assert.DoesNotContain(rows, s => s.Contains("TẦNG 2"));
    }
}
