/*
 * Runs the main window's file and data-menu jobs end to end through MainWindow. A menu click
 * blocks while its dialogs are modal, so a timer answers each new dialog in turn with the
 * Action<Form> callbacks given to Run. The results are checked in the files written (an Excel
 * workbook read with ClosedXML, CSV text) and in the window's project.
 */
using System.Reflection;
using ClosedXML.Excel;
using Zalroren.Controls;
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

using static Zalroren.Tests.MainWindow;

namespace Zalroren.Tests;

/// <summary>The main window's export, CSV, pins-data and data-transfer jobs, run from their menu items.</summary>
public class MainFormJobsATests
{
    // Clicks the menu item, then answers each modal form that opens, in turn (the export's progress form is not one).
    private static void Run(ToolStripMenuItem item, params Action<Form>[] answers)
    {
        // A 50 ms timer keeps ticking inside the modal loops. On each tick it takes the newest
        // visible form not seen before, other than the progress form, and hands it to the next
        // answer; it stops once every answer is used.
        int next = 0;
        // Forms open before the click are marked seen, so none of them is mistaken for a dialog.
        var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (_, _) =>
        {
            if (next >= answers.Length) { timer.Stop(); return; }
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => !seen.Contains(f) && f.Visible && f is not PdfExportProgressForm);
            if (form == null) return;
            seen.Add(form);
            answers[next++](form);
        };
        timer.Start();
        // A disabled item would not run its job, so this is checked first.
        Assert.True(item.Enabled);
        try { item.PerformClick(); Pump(); }
        finally { timer.Dispose(); }
        // Fails if a dialog the test expected never opened.
        Assert.Equal(answers.Length, next);
    }

    private static void Press(Form form, DialogResult result) =>
        UiTestHelper.All(form).OfType<Button>().First(b => b.DialogResult == result || Plain(b.Text) == result.ToString()).PerformClick();

    private static Action<Form> Answer(DialogResult result) => form => Press(form, result);

    private static Action<Form> ChooseFile(string path) => dialog =>
    {
        // The path goes into the first editable combo (DropDown style) or writable text box, then
        // the OK, Open or Save button is pressed.
        var box = UiTestHelper.All(dialog).FirstOrDefault(c => c is ComboBox { DropDownStyle: ComboBoxStyle.DropDown } || c is TextBox { ReadOnly: false });
        box!.Text = path;
        UiTestHelper.All(dialog).OfType<Button>().First(b => b.DialogResult == DialogResult.OK || Plain(b.Text) is "Open" or "Save").PerformClick();
    };

    /// <summary>
    /// Fills the report dialog: the format radio, the task-list box, and the output box, which is
    /// the text box whose parent also holds a "..." button; then clicks Xuất.
    /// </summary>
    private static Action<Form> Report(string output, bool excel) => form =>
    {
        var all = UiTestHelper.All(form).ToList();
        all.OfType<RadioButton>().First(r => r.Text.StartsWith(excel ? "Excel" : "PDF")).Checked = true;
        all.OfType<CheckBox>().First(b => b.Text == "Danh sách công việc").Checked = true;
        all.OfType<TextBox>().First(t => t.Parent!.Controls.OfType<Button>().Any(b => b.Text == "...")).Text = output;
        UiTestHelper.Click(form, "Xuất");
    };

    private static Pin ZoneWithTask(MainWindow window, string name, string task)
    {
        var pin = window.Project.AddPin(window.Sheet, 0.4f, 0.4f, name, "#FF0000", null, true);
        pin.Tasks.Add(new TaskItem { Title = task, Assignee = "Bình", Progress = 30 });
        window.Call("UpdateTitle");   // as after a zone placed on the plan: the data menu items come on
        return pin;
    }

    [Fact]
    public void ExportsExcelFromTheFileMenu()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();
        ZoneWithTask(window, "Khu A", "Đổ bê tông");
        string output = files.Path("baocao.xlsx");

        // Answers the report dialog, then says No to the question that follows it.
        Run(window.Menu("Tệp", "Xuất Excel..."), Report(output, excel: true), Answer(DialogResult.No));

        using var book = new XLWorkbook(output);
        Assert.Contains(book.Worksheets.SelectMany(s => s.CellsUsed()), c => c.GetString() == "Đổ bê tông");
    }

    [Fact]
    public void ExportsThePdfReportUpToThePrintStep()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();
        ZoneWithTask(window, "Khu A", "Đổ bê tông");
        string? printForm = null;
        bool progressShown = false;

        // No "Microsoft Print to PDF" here: the report goes to the print dialog; cancelling it brings the report dialog back.
        Run(window.Menu("Tệp", "Xuất báo cáo PDF..."), Report(files.Path("baocao"), excel: false),
            print =>
            {
                printForm = print.Text;
                // The progress form must still be visible while the print dialog is up.
                progressShown = Application.OpenForms.OfType<PdfExportProgressForm>().Any(f => f.Visible);
                Press(print, DialogResult.Cancel);
            },
            Answer(DialogResult.Cancel));

        Assert.True(progressShown);
        Assert.Equal("Print", printForm);   // Mono's print dialog
        // The chosen format is kept in the project's saved export options even though printing was
        // cancelled.
        Assert.Equal("PDF", window.Project.Project.SavedExportOptions!.ExportFormat);
        Assert.False(File.Exists(files.Path("baocao.pdf")));
    }

    [Fact]
    public void ExportsAndImportsTheCsvOfTheOpenZone()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();
        var source = ZoneWithTask(window, "Khu A", "Đổ bê tông");
        var target = window.Project.AddPin(window.Sheet, 0.6f, 0.6f, "Khu B", "#00FF00", null, true);
        string csv = files.Path("khu-a.csv");

        // Opening the zone's page makes it the open zone that the CSV jobs act on.
        window.Call("OnListPinDoubleClicked", source);
        Run(window.Menu("Dữ liệu", "Xuất CSV của khu vực đang mở..."), ChooseFile(csv), Answer(DialogResult.OK));
        Assert.Contains("Đổ bê tông", File.ReadAllText(csv));

        window.Call("OnListPinDoubleClicked", target);
        // The target zone's page must now be the selected tab, so the import goes into "Khu B".
        Assert.IsType<ZoneTabControl>(window.Tabs.SelectedTab!.Controls[0]);
        Run(window.Menu("Dữ liệu", "Nhập CSV vào khu vực đang mở..."), ChooseFile(csv), Answer(DialogResult.OK));
        Assert.Equal(new[] { "Đổ bê tông" }, target.Tasks.Select(t => t.Title));
    }

    [Fact]
    public void ExportsAndImportsTheCsvOfTheWholeProject()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();
        ZoneWithTask(window, "Khu A", "Đổ bê tông");
        string csv = files.Path("du-an.csv");

        // The project CSV jobs ask only for the file, with no confirmation after it.
        Run(window.Menu("Dữ liệu", "Xuất CSV của dự án..."), ChooseFile(csv));
        Assert.Contains("Khu A", File.ReadAllText(csv));

        Run(window.Menu("Dữ liệu", "Nhập CSV vào dự án..."), ChooseFile(csv));
        // Importing adds a second "Khu A" zone rather than merging into the first.
        Assert.Equal(new[] { "Khu A", "Khu A" }, window.Sheet.Pins.Select(p => p.Name));
        Assert.Equal("Đổ bê tông", window.Sheet.Pins[1].Tasks.Single().Title);
        Assert.True(window.Project.IsDirty);
    }

    [Fact]
    public void ExportsAndImportsThePinsData()
    {
        using var files = new TestFiles();
        using var window = new MainWindow();
        ZoneWithTask(window, "Khu A", "Đổ bê tông");
        string data = files.Path("khu-vuc.csv");

        Run(window.Menu("Dữ liệu", "Xuất dữ liệu khu vực..."), ChooseFile(data), Answer(DialogResult.OK));
        Assert.Contains("Khu A", File.ReadAllText(data));

        Run(window.Menu("Dữ liệu", "Nhập dữ liệu khu vực..."), ChooseFile(data), Answer(DialogResult.OK));
        Assert.Equal(2, window.Sheet.Pins.Count(p => p.Name == "Khu A"));
    }

    [Fact]
    public void TransfersAPlanFromAnotherProject()
    {
        using var files = new TestFiles();
        string source = files.Path("nguon.pnp");
        // The source project is saved to a file and its service is disposed before the window
        // opens.
        using (var service = new ProjectService())
        {
            service.NewProject("Nguồn");
            service.AddPin(service.AddSheet("Tầng 2"), 0.5f, 0.5f, "Khu B").Tasks.Add(new TaskItem { Title = "Lát gạch" });
            service.SaveProjectAs(source);
        }
        using var window = new MainWindow();

        Run(window.Menu("Dữ liệu", "Nhập/xuất dữ liệu giữa các dự án..."),
            dialog =>
            {
                // Clicks "Chọn tệp" and answers the file dialog it opens with the source path.
                UiTestHelper.WhileModal(() => { UiTestHelper.Click(dialog, "Chọn tệp"); return 0; },
                    ChooseFile(source));
                var tree = UiTestHelper.All(dialog).OfType<TransferTreeView>().Single(t => t.CheckBoxes);
                // Ticks the node whose tag is the sheet "Tầng 2".
                Nodes(tree.Nodes).First(n => n.Tag is FloorPlanSheet { Name: "Tầng 2" }).Checked = true;
                UiTestHelper.Click(dialog, "Chuyển>>");
                UiTestHelper.Click(dialog, "Cập nhật dự án");
            },
            Answer(DialogResult.OK));

        var sheet = window.Project.Project.Sheets.Single(s => s.Name == "Tầng 2");
        Assert.Equal("Lát gạch", sheet.Pins.Single().Tasks.Single().Title);
    }

    /// <summary>
    /// Flattens the tree depth-first, each node before its children.
    /// </summary>
    private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes) =>
        nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
}
