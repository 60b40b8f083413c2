namespace Zalroren.Services;

/// <summary>Gives a control that still has the system's default font the program's UI font before it paints.</summary>
public class FontForceMessageFilter : IMessageFilter
{
    private const int WM_PAINT = 0x000F;
    private static readonly string ForcedName = new Font(aua.ben.PV(), 9f).Name;

    public bool PreFilterMessage(ref Message m)
    {
        if (m.Msg == WM_PAINT && Control.FromHandle(m.HWnd) is Control control
            && control.Font.Name == Control.DefaultFont.Name && control.Font.Name != ForcedName)
        {
            control.Font = new Font(aua.ben.PV(), control.Font.Size, control.Font.Style);
        }
        return false;
    }
}
