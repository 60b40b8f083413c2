namespace Zalroren.Controls;

public partial class ZoneTabControl
{
    private const int WM_KEYDOWN = 0x0100;

    static ZoneTabControl() => Application.AddMessageFilter(new CloseKeyFilter());

    // Ctrl+W anywhere in a zone page goes to the window first (it closes the tab), as under .NET: Mono's containers
    // (the page, its split panes) give it to the File menu's shortcut before their parents
    private sealed class CloseKeyFilter : IMessageFilter
    {
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_KEYDOWN || ((Keys)m.WParam.ToInt32() | ModifierKeys) != (Keys.Control | Keys.W))
                return false;
            for (var control = Control.FromChildHandle(m.HWnd); control != null; control = control.Parent)
                if (control is ZoneTabControl page && page.FindForm() is { } form)
                    return form.PreProcessMessage(ref m);
            return false;
        }
    }

    internal void EndTaskEdit() => _taskGrid.EndEdit();
}
