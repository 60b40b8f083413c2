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
}
