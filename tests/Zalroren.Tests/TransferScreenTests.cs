/*
 * Tests the dialog that copies plans, zones and tasks from a saved project file into the open
 * project. SaveSource writes a source project with two sheets, three zones and one task in each
 * zone; the dialog shows it in a tree with check boxes beside a tree of the target project.
 * Transfers are applied to the target project while the dialog is open: "Cập nhật dự án" keeps
 * them, and closing with "Đóng" and answering "No" rolls them back. Node and All search the trees
 * depth-first by the model object in each node's Tag.
 */
using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class TransferScreenTests
{
    private static string SaveSource(TestFiles files)
    {
        // The source project is saved as a .pnp file in the test's temp folder and its service is
        // disposed, so the dialog can only read it from the file.
        string pnp = files.Path("nguon.pnp");
        using var service = new ProjectService();
        service.NewProject("Nguồn");
        var first = service.AddSheet("Tầng 1");
        var khuA = service.AddPin(first, 0.2f, 0.2f, "Khu A");
        // This task has the same title as a task in the target zone and is the one used for the
        // conflict case.
        khuA.Tasks.Add(new TaskItem { Title = "Đổ bê tông", Progress = 40, Assignee = "Bình" });
        var khuC = service.AddPin(first, 0.6f, 0.6f, "Khu C");
        khuC.Tasks.Add(new TaskItem { Title = "Trát tường", Progress = 10 });
        var second = service.AddSheet("Tầng 2");
        service.AddPin(second, 0.5f, 0.5f, "Khu B").Tasks.Add(new TaskItem { Title = "Lát gạch" });
        service.SaveProjectAs(pnp);
        return pnp;
    }

    private static TreeNode Node(TreeView tree, Func<object, bool> match) =>
        All(tree.Nodes).First(n => n.Tag != null && match(n.Tag));

    private static IEnumerable<TreeNode> All(TreeNodeCollection nodes) =>
        nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

    [Fact]
    public void TransferDialogBringsAPlanAZoneAndATaskFromAnotherProjectAndAsksOnAConflict()
    {
        using var files = new TestFiles();
        string source = SaveSource(files);
        using var target = new ProjectService();
        target.NewProject("Đích");
        var floor = target.AddSheet("Tầng 1");
        var khuA = target.AddPin(floor, 0.5f, 0.5f, "Khu A");
        // The target zone already has a task with this title, at 90% progress, which sets up the
        // conflict.
        khuA.Tasks.Add(new TaskItem { Title = "Đổ bê tông", Progress = 90, OrderIndex = 1 });
        target.IsDirty = false;
        // After the transfers, the target should hold its own sheets followed by one new "Tầng 2".
        var sheetNames = target.Project.Sheets.Select(s => s.Name).Append("Tầng 2").ToList();

        using var dialog = new DataTransferDialog(target, source);
        var result = UiTestHelper.WhileModal(dialog.ShowDialog, form =>
        {
            var trees = UiTestHelper.All(form).OfType<TransferTreeView>().ToList();
            // The source tree is the one with check boxes; the target tree has none.
            var sourceTree = trees.Single(t => t.CheckBoxes);
            var targetTree = trees.Single(t => !t.CheckBoxes);

            // A whole plan: checking it checks its zones and tasks, and the plan comes over once, with them.
            Node(sourceTree, o => o is FloorPlanSheet { Name: "Tầng 2" }).Checked = true;
            UiTestHelper.Click(form, "Chuyển>>");

            // A zone into the selected target plan.
            UiTestHelper.Click(form, "Bỏ chọn tất cả");
            Node(sourceTree, o => o is Pin { Name: "Khu C" }).Checked = true;
            // The selected node of the target tree decides which plan receives the zone.
            targetTree.SelectedNode = Node(targetTree, o => o == floor);
            UiTestHelper.Click(form, "Chuyển>>");

            // A task whose title the target zone already has: the dialog asks; overwrite it.
            UiTestHelper.Click(form, "Bỏ chọn tất cả");
            Node(sourceTree, o => o is TaskItem { Title: "Đổ bê tông" }).Checked = true;
            targetTree.SelectedNode = Node(targetTree, o => o == khuA);
            UiTestHelper.WhileModal(() => { UiTestHelper.Click(form, "Chuyển>>"); return 0; },
                ask => UiTestHelper.Click(ask, "Ghi đè"));

            // This button commits the transfers and closes the dialog with OK.
            UiTestHelper.Click(form, "Cập nhật dự án");
        });

        Assert.Equal(DialogResult.OK, result);
        var sheets = target.Project.Sheets;
        Assert.Equal(sheetNames, sheets.Select(s => s.Name));
        // The first sheet must be a different sheet from the plan that received zones, and it
        // stays without pins.
        Assert.Empty(sheets[0].Pins);
        var copied = sheets.Single(s => s.Name == "Tầng 2");
        Assert.Equal("Lát gạch", copied.Pins.Single(p => p.Name == "Khu B").Tasks.Single().Title);
        var targetFloor = sheets.Single(s => s.Name == "Tầng 1");
        // The moved zone comes after the zone that was already there.
        Assert.Equal(new[] { "Khu A", "Khu C" }, targetFloor.Pins.Select(p => p.Name));
        Assert.Equal("Trát tường", targetFloor.Pins[1].Tasks.Single().Title);
        var overwritten = targetFloor.Pins[0].Tasks.Single();
        // The overwritten task takes the source task's progress and assignee.
        Assert.Equal(("Đổ bê tông", 40, "Bình"), (overwritten.Title, overwritten.Progress, overwritten.Assignee));
        Assert.True(target.IsDirty);
    }

    [Fact]
    public void TransferDialogClosedWithoutSavingPutsTheProjectBack()
    {
        using var files = new TestFiles();
        string source = SaveSource(files);
        using var target = new ProjectService();
        target.NewProject("Đích");
        // Sheet ids are recorded so the rollback can be checked against the same objects, not only
        // the same names.
        var sheetIds = target.Project.Sheets.Select(s => s.Id).ToList();
        target.IsDirty = false;

        using var dialog = new DataTransferDialog(target, source);
        var result = UiTestHelper.WhileModal(dialog.ShowDialog, form =>
        {
            var sourceTree = UiTestHelper.All(form).OfType<TransferTreeView>().Single(t => t.CheckBoxes);
            Node(sourceTree, o => o is FloorPlanSheet { Name: "Tầng 2" }).Checked = true;
            UiTestHelper.Click(form, "Chuyển>>");
            // The transfer already shows in the target project while the dialog is still open.
            Assert.Contains(target.Project.Sheets, s => s.Name == "Tầng 2");
            // Closing asks whether to keep the changes, and answering "No" throws them away.
            UiTestHelper.WhileModal(() => { UiTestHelper.Click(form, "Đóng"); return 0; }, ask => UiTestHelper.Click(ask, "No"));
        });

        Assert.NotEqual(DialogResult.OK, result);
        Assert.Equal(sheetIds, target.Project.Sheets.Select(s => s.Id));
        // After the rollback the target has its first sheets again and is not marked as changed.
        Assert.False(target.IsDirty);
    }
}
