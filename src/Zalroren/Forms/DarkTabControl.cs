/*
 * Tab control that shows close buttons on tabs, placing each one at the rectangle
 * MainForm.GetTabCloseRect computes from the tab's bounds.
 */
using Zalroren.Controls;

namespace Zalroren.Forms;

public class DarkTabControl : ThemedTabControl
{
    public DarkTabControl()
    {
        ShowCloseButtons = true;
        CloseRectResolver = static tabRect => MainForm.GetTabCloseRect(tabRect);
    }
}
