namespace Zalroren.Assets;

/// <summary>Glyphs of the undo/redo notices (the icon art is lost; plain glyph text stands for it).</summary>
public static class Icons
{
    public const string Undo = "↶";
    public const string Redo = "↷";
}
