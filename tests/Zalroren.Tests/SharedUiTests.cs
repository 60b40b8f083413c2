using Zalroren.Controls;

namespace Zalroren.Tests;

public class SharedUiTests
{
    [Fact]
    public void ThemedMessageBoxReturnsTheButtonPressed()
    {
        var result = UiTestHelper.WhileModal(
            () => ThemedMessageBox.Show("Xóa khu vực?", "Zalroren", MessageBoxButtons.YesNo, MessageBoxIcon.Question),
            form => UiTestHelper.Click(form, "Không"));
        Assert.Equal(DialogResult.No, result);
    }
}
