namespace Zalroren.Controls;

public partial class ZoneTabControl : IMessageFilter
{
    private const int WM_KEYDOWN = 0x0100;

    // Ctrl+W anywhere in the zone page goes to the window first (it closes the tab), as under .NET: Mono's containers
    // (the page, its split panes) give it to the File menu's shortcut before their parents
    public bool PreFilterMessage(ref Message m)
    {
        if (m.Msg != WM_KEYDOWN || ((Keys)m.WParam.ToInt32() | ModifierKeys) != (Keys.Control | Keys.W)
            || !Contains(Control.FromChildHandle(m.HWnd)) || FindForm() is not { } form)
            return false;
        _taskGrid.EndEdit();   // Mono's grid takes the focus back from the tab strip while its cell is being edited
        return form.PreProcessMessage(ref m);
    }
}
