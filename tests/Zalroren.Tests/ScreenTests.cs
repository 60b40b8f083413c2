using Zalroren.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Tests;

public class ScreenTests
{
    [Fact]
    public void ColumnDialogReturnsTheGridColumnsLeftUnchecked()
    {
        var pin = new Pin();
        using var dialog = new ColumnVisibilityDialog(pin);
        var result = UiTestHelper.WhileModal(dialog.ShowDialog, form =>
        {
            var boxes = UiTestHelper.All(form).OfType<CheckBox>().ToList();
            boxes.Single(b => b.Text.EndsWith("(Mã: " + LocalizationService.ColumnTitle + ")")).Checked = false;
            boxes.Single(b => b.Text.EndsWith("(Mã: " + LocalizationService.ColumnSupervisor + ")")).Checked = true;
            UiTestHelper.Click(form, "Áp dụng thay đổi");
        });

        Assert.Equal(DialogResult.OK, result);
        Assert.Contains(LocalizationService.ColumnTitle, dialog.ResultHiddenColumns);
        Assert.DoesNotContain(LocalizationService.ColumnSupervisor, dialog.ResultHiddenColumns);
        Assert.Contains(LocalizationService.ColumnPlannedQty, dialog.ResultHiddenColumns);
        Assert.DoesNotContain(LocalizationService.ColumnWorkType, dialog.ResultHiddenColumns);
    }

    [Fact]
    public void DocumentsRegisterAddsEditsAndRemovesRows()
    {
        using var service = new ProjectService();
        service.NewProject();
        using var register = new DocsRegisterForm(service);
        UiTestHelper.WhileModal(register.ShowDialog, form =>
        {
            var grid = UiTestHelper.All(form).OfType<DataGridView>().Single();
            Assert.Equal(8, grid.Rows.Count);
            UiTestHelper.ClickTool(form, "+ Thêm dòng");
            grid.EndEdit();
            var added = grid.Rows[grid.Rows.Count - 1];
            added.Cells[Strings.Prop_WorkType].Value = "Trát tường";
            added.Cells[Strings.Prop_Material].Value = "Vữa M75";
            grid.CurrentCell = grid.Rows[0].Cells[0];
            UiTestHelper.ClickTool(form, "− Xóa dòng");
            UiTestHelper.WhileModal(() => { UiTestHelper.Click(form, "Lưu"); return 0; }, box => UiTestHelper.Click(box, "OK"));
        });

        var saved = service.Project.DocsRegister;
        Assert.Equal(8, saved.Count);
        Assert.Contains(saved, d => d.WorkType == "Trát tường" && d.Material == "Vữa M75");
        Assert.DoesNotContain(saved, d => d.WorkType == Strings.W_Hub_Shield_Title);
        Assert.True(service.IsDirty);
    }

    [Fact]
    public void DataFilterFindsOverdueAndUpcomingTasksAndNavigatesToOne()
    {
        using var service = new ProjectService();
        service.NewProject();
        var sheet = service.AddSheet("Tầng 5");
        var pin = service.AddPin(sheet, 0.3f, 0.3f, "Khu E");
        var late = new TaskItem { Title = "Chống thấm", EndDate = DateTime.Today.AddDays(-2), Progress = 50 };
        var soon = new TaskItem { Title = "Lát gạch", StartDate = DateTime.Today.AddDays(3) };
        var done = new TaskItem { Title = "Đổ sàn", EndDate = DateTime.Today.AddDays(-9), Progress = 100 };
        pin.Tasks.AddRange(new[] { late, soon, done });

        (FloorPlanSheet, Pin, TaskItem)? navigated = null;
        using var filter = new DataFilterForm(service);
        filter.TaskNavigateRequested += (s, p, t) => navigated = (s, p, t);
        UiTestHelper.WhileModal(filter.ShowDialog, form =>
        {
            var combo = UiTestHelper.All(form).OfType<ComboBox>().Single();
            var grid = UiTestHelper.All(form).OfType<DataGridView>().First(g => g.Columns.Contains("Title"));
            combo.SelectedIndex = 1;
            Assert.Equal(new[] { "Chống thấm" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Title"].Value));
            combo.SelectedIndex = 2;
            Assert.Equal(new[] { "Lát gạch" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Title"].Value));
            typeof(DataGridView).GetMethod("OnCellDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
        });

        Assert.Equal((sheet, pin, soon), navigated);
        Assert.False(filter.DataModified);
    }
}
