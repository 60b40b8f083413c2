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
}
