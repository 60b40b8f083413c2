global using ThemedDarkComboBox = Zalroren.Services.DarkComboBox;

namespace Zalroren.Services;

/// <summary>
/// Combo box in the program's theme: flat, with the theme's field and text colours. Owner-drawn lists
/// (DrawMode OwnerDrawFixed) are drawn by the caller's DrawItem handler. Also known as <c>ThemedDarkComboBox</c>.
/// </summary>
public class DarkComboBox : ComboBox
{
    public DarkComboBox()
    {
        FlatStyle = FlatStyle.Flat;
        BackColor = ThemeManager.IsDark ? Color.FromArgb(45, 48, 55) : Color.White;
        ForeColor = ThemeManager.Text;
    }
}
