namespace Zalroren.Services;

/// <summary>Track bar in the program's theme; it keeps the height its caller gives it.</summary>
public class ThemedTrackBar : TrackBar
{
    public ThemedTrackBar()
    {
        AutoSize = false;
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;
    }
}
