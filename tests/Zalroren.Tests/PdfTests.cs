/*
 * Exercises the report printing and PDF annotation services on a small in-memory project.
 * PrintAllPages runs the PrintDocument loop by hand: it queries page settings, draws each page
 * onto a 1169x827 bitmap and repeats while HasMorePages. Along the way it collects the progress
 * text announced for each page, and tests check those texts' order and count and sample page
 * pixels. Other tests parse a meeting note and drive the export dialog, checking what it keeps on
 * the project. Another writes annotations into a PDF with PdfSharp and reads them back.
 */
using System.Drawing.Printing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class PdfTests
{
    // One sheet with a plan photo, two zones with tasks (dates, notes, review, before/after photos) and a note pin.
    private static ZalrorenProject SmallProject(TestFiles files, int extraTasks = 0)
    {
        // Real image files from TestFiles give the photo pages something to draw; the photo is
        // 320x240.
        string plan = files.PlanImage();
        string photo = files.PlanImage("photo.png", 320, 240);
        var sheet = new FloorPlanSheet { Name = "Tầng 1", ImagePath = plan };
        var zoneA = new Pin { Name = "Khu A", RelX = 0.3f, RelY = 0.4f, ZoneImagePath = photo };
        var zoneB = new Pin { Name = "Khu B", RelX = 0.6f, RelY = 0.5f, HexColor = "#E74C3C" };
        var pour = new TaskItem
        {
            Title = "Đổ bê tông sàn", Assignee = "Nam", WorkType = "Bê tông", StartDate = new DateTime(2026, 8, 3), DurationDays = 3,
            Progress = 40, Notes = "- Kiểm tra cốp pha @Nam 20/8\n+ chừa lỗ kỹ thuật", Review = "Đạt yêu cầu",
            ImagePaths = { photo }, AfterImagePaths = { photo }
        };
        zoneA.Tasks.Add(pour);
        // This task has no start date and takes the first task as its predecessor.
        zoneA.Tasks.Add(new TaskItem { Title = "Bảo dưỡng", Assignee = "Lan", WorkType = "Bê tông", PredecessorTaskId = pour.Id, DurationDays = 7 });
        zoneB.Tasks.Add(new TaskItem { Title = "Xây tường", Assignee = "Lan", WorkType = "Xây", StartDate = new DateTime(2026, 8, 5), DurationDays = 5, Progress = 100 });
        // Extra tasks all go to zone B with one assignee and work type, lengthening that zone's
        // tables.
        for (int i = 0; i < extraTasks; i++)
            zoneB.Tasks.Add(new TaskItem { Title = "Trát tường " + (i + 1), Assignee = "Hùng", WorkType = "Hoàn thiện", StartDate = new DateTime(2026, 9, 1), DurationDays = 2 });
        sheet.Pins.Add(zoneA);
        sheet.Pins.Add(zoneB);
        sheet.Pins.Add(new Pin { Name = "Ghi chú", IsNote = true, NoteContent = "Lối vào tạm", RelX = 0.1f, RelY = 0.1f });
        var project = new ZalrorenProject { Name = "Nhà xưởng B" };
        // A new project already has an active sheet, so the list is cleared to leave this sheet as
        // the only one printed.
        project.Sheets.Clear();
        project.Sheets.Add(sheet);
        return project;
    }

    /// <summary>
    /// Turns every section on, meeting minutes and internal inspection included.
    /// </summary>
    private static PdfExportOptions AllSections(ZalrorenProject project) => new PdfExportOptions
    {
        ExportAllSheets = true,
        IncludeGeneralReport = true,
        IncludeTasks = true,
        IncludeGantt = true,
        GroupByWorkType = true,
        GroupByAssignee = true,
        IncludePunchList = true,
        MeetingMinutesOptions = new MeetingMinutesOptions { Enabled = true, ProjectName = project.Name, MeetingType = "giao ban tuần" },
        InternalInspectionOptions = new InternalInspectionOptions { Enabled = true }
    };

    // Prints every page the way PrintDocument does: page settings, then the page onto a bitmap, until no more pages.
    private static List<string> PrintAllPages(PdfPrintService service, ZalrorenProject project, PdfExportOptions options, List<Bitmap>? pages = null, int maxPages = 60)
    {
        var progress = new List<string>();
        // One progress text is expected per printed page, which is why tests compare its count
        // with the bitmaps.
        service.PageProgressChanged += (page, total, text) => progress.Add(text);
        var handlers = service.CreatePageHandlers(project, project.Sheets.ToList(), options);
        bool more = true;
        int count = 0;
        while (more)
        {
            // maxPages ends a loop whose handlers never clear HasMorePages; the default is 60.
            Assert.True(++count <= maxPages, "the report does not end");
            var settings = new PageSettings();
            handlers.QueryPageSettings(null!, new QueryPageSettingsEventArgs(settings));
            var bitmap = new Bitmap(1169, 827);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                // Margins sit 40 px in on each side: 1169 - 80 = 1089 wide and 827 - 80 = 747
                // high.
                var args = new PrintPageEventArgs(g, new Rectangle(40, 40, 1089, 747), new Rectangle(0, 0, 1169, 827), settings);
                handlers.PrintPage(null!, args);
                more = args.HasMorePages;
            }
            // Bitmaps are kept only when the caller passes a list, which then owns them.
            if (pages != null) pages.Add(bitmap); else bitmap.Dispose();
        }
        return progress;
    }

    private static bool HasInk(Bitmap page)
    {
        // Samples every seventh pixel in both directions, so thin marks between samples can go
        // unseen.
        for (int y = 0; y < page.Height; y += 7)
            for (int x = 0; x < page.Width; x += 7)
                if (page.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) return true;
        return false;
    }

    [Fact]
    public void EveryReportSectionIsDrawnPageAfterPageUntilTheLast()
    {
        using var files = new TestFiles();
        var project = SmallProject(files);
        var pages = new List<Bitmap>();
        var progress = PrintAllPages(new PdfPrintService(), project, AllSections(project), pages);

        // the page handlers announce each page; the sections come in the report's order
        string[] sections =
        {
            "Đang in biên bản họp",            // meeting minutes: attendance page, then the table pages
            "Đang in trang ảnh mặt bằng",      // plan photo pages
            "Đang in danh sách công việc",     // task list
            "Đang in phiếu kiểm tra nội bộ",   // internal inspection
            "Đang in tiến độ thi công",        // Gantt
            "Đang in công việc theo loại",     // by work type
            "Đang in theo người phụ trách",    // by assignee
            "Đang in trang bìa danh sách lỗi", // punch list cover
            "Đang in danh sách tồn đọng"       // punch list table
        };
        Assert.Equal(progress.Count, pages.Count);
        int last = -1;
        // Each section's first page must come after the previous section's last page. A section
        // may span pages but never interleaves with another, and the last section must end on the
        // last page.
        foreach (var section in sections)
        {
            int first = progress.FindIndex(p => p.StartsWith(section));
            Assert.True(first > last, section + " missing or out of order: " + string.Join(" | ", progress));
            last = progress.FindLastIndex(p => p.StartsWith(section));
        }
        Assert.Equal(progress.Count - 1, last);
        // The minutes take at least two pages.
        Assert.True(progress.Count(p => p.StartsWith(sections[0])) >= 2);
        Assert.All(pages, page => Assert.True(HasInk(page)));
        // the minutes table's first small plan (its grey frame 96 px, the 3:2 plan 92x61 in it) marks Khu A at (0.3, 0.4)
        var table = pages[1];
        // Scans row by row for the frame's first grey pixel; the plan starts 2 px right of it and
        // 17 px down. The point (0.3, 0.4) lands at +2+27 and +17+24, the casts truncating 27.6
        // and 24.4.
        var frame = Enumerable.Range(0, table.Width * table.Height).Select(i => new Point(i % table.Width, i / table.Width))
            .First(p => table.GetPixel(p.X, p.Y).ToArgb() == Color.FromArgb(200, 205, 210).ToArgb());
        Assert.Equal(Color.FromArgb(231, 76, 60).ToArgb(), table.GetPixel(frame.X + 2 + (int)(0.3f * 92), frame.Y + 17 + (int)(0.4f * 61)).ToArgb());
        pages.ForEach(p => p.Dispose());
    }

    [Fact]
    public void KanbanFormatDrawsTheGroupedTasksAsCards()
    {
        using var files = new TestFiles();
        var project = SmallProject(files);
        var options = new PdfExportOptions { ExportAllSheets = true, IncludeGeneralReport = true, IncludeTasks = false, IncludeGantt = false, KanbanFormat = true };
        var pages = new List<Bitmap>();
        var progress = PrintAllPages(new PdfPrintService(), project, options, pages);

        // photo page, then one page of cards per grouping
        Assert.Equal(3, pages.Count);
        // progress[0] is the photo page.
        Assert.StartsWith("Đang in công việc theo loại", progress[1]);
        Assert.StartsWith("Đang in theo người phụ trách", progress[2]);
        // a card carries the pin's colour band at its left edge
        var cards = pages[1];
        bool pinColour = false;
        // Looks in rows 100 to 399 and columns 40 to 1128 for an exact match of zone B's colour.
        for (int y = 100; y < 400 && !pinColour; y++)
            for (int x = 40; x < 1129 && !pinColour; x++)
                pinColour = cards.GetPixel(x, y).ToArgb() == ColorTranslator.FromHtml("#E74C3C").ToArgb();
        Assert.True(pinColour);
        pages.ForEach(p => p.Dispose());
    }

    [Fact]
    public void SectionsThatAreOffOrEmptyAreSkippedSheetBySheet()
    {
        using var files = new TestFiles();
        var project = SmallProject(files);
        project.Sheets.Add(new FloorPlanSheet { Name = "Tầng 2" }); // no pins: an empty punch list still has its cover and table
        // With only the punch list on, each sheet gives its cover and then its table. The texts
        // must match exactly, sheet names and trailing dots included.
        var options = new PdfExportOptions { ExportAllSheets = true, IncludeGeneralReport = false, IncludePunchList = true };
        var progress = PrintAllPages(new PdfPrintService(), project, options);

        Assert.Equal(new[]
        {
            "Đang in trang bìa danh sách lỗi Tầng 1...", "Đang in danh sách tồn đọng - Tầng 1...",
            "Đang in trang bìa danh sách lỗi Tầng 2...", "Đang in danh sách tồn đọng - Tầng 2..."
        }, progress);
    }

    [Fact]
    public void ALongTaskTableGoesOnOverThePagesItNeeds()
    {
        using var files = new TestFiles();
        var project = SmallProject(files, extraTasks: 60);
        // With tasks, Gantt and assignee grouping off, the report is the photo page plus the
        // work-type table.
        var options = new PdfExportOptions { ExportAllSheets = true, IncludeGeneralReport = true, IncludeTasks = false, IncludeGantt = false, GroupByAssignee = false };
        var progress = PrintAllPages(new PdfPrintService(), project, options);

        int tablePages = progress.Count(p => p.StartsWith("Đang in công việc theo loại"));
        // Sixty extra rows plus the three other tasks fill three or four table pages, and nothing
        // but the photo page is printed besides them.
        Assert.InRange(tablePages, 3, 4);
        Assert.Equal(1 + tablePages, progress.Count);
    }

    [Fact]
    public void MeetingNoteGivesItsAssigneeAndDeadline()
    {
        // The name after @ is the assignee. A day/month/two-digit-year date becomes two-digit day
        // and month with a four-digit year, and the text comes back unchanged.
        PdfPrintService.ParseMeetingNote("- Kiểm tra cốp pha @Anh Tuấn hạn 5/8/26", out var assignee, out var deadline, out var text);
        Assert.Equal("Anh Tuấn", assignee);
        Assert.Equal("05/08/2026", deadline);
        Assert.Equal("- Kiểm tra cốp pha @Anh Tuấn hạn 5/8/26", text);

        // An impossible day and month and no @ give empty strings, not null.
        PdfPrintService.ParseMeetingNote("Dọn vệ sinh 32/13", out assignee, out deadline, out _);
        Assert.Equal("", assignee);
        Assert.Equal("", deadline);
    }

    [Fact]
    public void ExportDialogReturnsTheOptionsChosen()
    {
        using var files = new TestFiles();
        var project = SmallProject(files);
        project.Sheets.Add(new FloorPlanSheet { Name = "Tầng 2" });
        // A ProjectService wrapping the project gives the dialog a place to keep its choices.
        var svc = new ProjectService { Project = project };
        string output = files.Path("baocao");

        // The dialog opens with xlsx chosen; the answer switches it to PDF.
        using var dialog = new PrintReportDialog(project, svc, "xlsx");
        var result = UiTestHelper.WhileModal(() => dialog.ShowDialog(), form =>
        {
            var all = UiTestHelper.All(form).ToList();
            all.OfType<RadioButton>().First(r => r.Text == "PDF").Checked = true;
            all.OfType<RadioButton>().First(r => r.Text == "Chọn bản vẽ:").Checked = true;
            // Item 1 of the sheet list is the second sheet.
            all.OfType<CheckedListBox>().Single().SetItemChecked(1, true);
            foreach (var box in all.OfType<CheckBox>())
                box.Checked = box.Text is "Biểu đồ tiến độ" or "Dạng thẻ Kanban" or "Danh sách tồn đọng" or "In phiếu kiểm tra nội bộ" or "Đánh số pin trên mặt bằng";
            // The output field is the text box sharing a parent with the ... browse button.
            var outputBox = all.OfType<TextBox>().First(t => t.Parent!.Controls.OfType<Button>().Any(b => b.Text == "..."));
            outputBox.Text = output;
            UiTestHelper.Click(form, "Xuất");
        });

        Assert.Equal(DialogResult.OK, result);
        Assert.Equal("PDF", dialog.ExportFormat);
        // The extension .pdf is appended to a path given without one.
        Assert.Equal(output + ".pdf", dialog.OutputFilePath);
        Assert.False(dialog.ExportAllSheets);
        Assert.Equal(new[] { "Tầng 2" }, dialog.SelectedSheets!.Select(s => s.Name));
        Assert.True(dialog.IncludeGantt && dialog.KanbanFormat && dialog.PunchListMode);
        Assert.False(dialog.IncludeGeneralReport || dialog.IncludeTasks || dialog.GroupByWorkType || dialog.GroupByAssignee || dialog.EditablePdfCallouts);
        Assert.False(dialog.MeetingOptions.Enabled);
        Assert.True(dialog.InspectionOptions.Enabled && dialog.InspectionOptions.NumberPins);
        Assert.False(dialog.InspectionOptions.BlackAndWhite);
        // kept for the next export
        Assert.Same(dialog.InspectionOptions, project.SavedInspectionOptions);
        // Only the chosen sheet's Id is saved for the next export.
        Assert.Equal(new[] { project.Sheets[1].Id }, project.SavedExportOptions.SelectedSheetIds);
    }

    [Fact]
    public void AnnotationsAreInjectedIntoAPdfAndReadBack()
    {
        using var files = new TestFiles();
        string path = files.Path("report.pdf");
        // A blank one-page PDF of 841x595 points is saved first for the service to write into in
        // place.
        using (var document = new PdfDocument())
        {
            var page = document.AddPage();
            page.Width = PdfSharp.Drawing.XUnit.FromPoint(841);
            page.Height = PdfSharp.Drawing.XUnit.FromPoint(595);
            document.Save(path);
        }
        // Markup and callout positions are screen coordinates, given alongside the page, draw and
        // viewport rectangles.
        var pageData = new FloorPlanPageAnnotationData
        {
            PageIndex = 0,
            PageBounds = new Rectangle(0, 0, 1169, 827),
            DrawBounds = new Rectangle(40, 100, 1089, 667),
            ViewportRect = new Rectangle(0, 0, 1089, 667),
            Markups =
            {
                new NativeMarkupData { ShapeType = PinShapeType.Rectangle, ShapeRectScreen = new Rectangle(100, 100, 200, 120) },
                new NativeMarkupData { ShapeType = PinShapeType.Arrow, StartPointScreen = new PointF(50, 50), EndPointScreen = new PointF(300, 260) },
                new NativeMarkupData { ShapeType = PinShapeType.Cloud, VerticesScreen = { new PointF(400, 100), new PointF(500, 120), new PointF(450, 220) } }
            },
            Callouts =
            {
                new NativeCalloutData
                {
                    Title = "Khu A", Note = "Kiểm tra lại", PinPointScreen = new PointF(320, 200), EdgePointScreen = new PointF(420, 160),
                    BoxRectScreen = new Rectangle(420, 100, 220, 90),
                    Tasks = { new NativeCalloutTaskData { Title = "Đổ bê tông", Assignee = "Nam", EffectiveEndDate = new DateTime(2026, 8, 20) } }
                }
            }
        };

        PdfAnnotationService.InjectAnnotations(path, new List<FloorPlanPageAnnotationData> { pageData }, true, true);

        using var read = PdfReader.Open(path, PdfDocumentOpenMode.Import);
        var annots = read.Pages[0].Elements.GetArray("/Annots")!;
        // Each /Annots entry is an indirect reference, resolved here to its dictionary; the
        // markups come first and the callout last.
        var dicts = Enumerable.Range(0, annots.Elements.Count).Select(i => (PdfDictionary)((PdfSharp.Pdf.Advanced.PdfReference)annots.Elements[i]).Value).ToList();
        // Rectangle, arrow, cloud and callout come out as Square, Line, Polygon and FreeText
        // annotations.
        Assert.Equal(new[] { "/Square", "/Line", "/Polygon", "/FreeText" }, dicts.Select(d => d.Elements.GetName("/Subtype")));
        // /BS /S /D is a dashed border, and /BE /S /C below is a cloudy border effect.
        Assert.Equal("/D", dicts[0].Elements.GetDictionary("/BS")!.Elements.GetName("/S"));
        Assert.Equal("/C", dicts[2].Elements.GetDictionary("/BE")!.Elements.GetName("/S"));
        var callout = dicts[3];
        Assert.Equal("/FreeTextCallout", callout.Elements.GetName("/IT"));
        // Each callout task line carries a box, the @assignee and the bracketed end date as
        // dd/MM/yyyy.
        Assert.Contains("☐ Đổ bê tông @Nam [20/08/2026]", callout.Elements.GetString("/Contents"));
        // the appearance stream is drawn with the font files the resolver reads
        Assert.NotNull(callout.Elements.GetDictionary("/AP"));
    }
}
