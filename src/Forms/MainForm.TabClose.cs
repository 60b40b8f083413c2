namespace Zalroren.Forms;

public partial class MainForm : Form
{
    /// <summary>The close glyph's rectangle inside a sheet tab (drawn by DarkTabControl, hit-tested on mouse down).</summary>
    public static Rectangle GetTabCloseRect(Rectangle r) =>
        new(r.Right - 24, r.Top + (r.Height - 18) / 2, 18, 18);
}
