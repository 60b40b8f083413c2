namespace Zalroren.Forms;

/// <summary>Toolbar and row glyphs by name (the icon art is lost; plain glyph text stands for it).</summary>
public static class IconHelper
{
    public static string TokenStr(string key) => key switch
    {
        "Expand" => "⊞",
        "Collapse" => "⊟",
        "Columns" => "☰",
        "ExpandMenu" => "▾",
        "CollapseMenu" => "▸",
        "ArrowLeft" => "◀",
        "ArrowRight" => "▶",
        _ => ""
    };
}
