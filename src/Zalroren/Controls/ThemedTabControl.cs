using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>
/// Tab control in the program's theme: owner-drawn tabs and, with <see cref="ShowCloseButtons"/>, a close glyph
/// on each closable tab, inside the rectangle that <see cref="CloseRectResolver"/> gives for the tab's bounds
/// (the same rectangle the window hit-tests to close the tab). The first tab is the window's fixed start page
/// (the main window closes only the tabs after it), so it has no close glyph. A DrawItem handler of the
/// caller paints over the themed tab.
/// </summary>
public class ThemedTabControl : TabControl
{
    private bool _showCloseButtons;
    private int _hoverCloseIndex = -1;

    public ThemedTabControl()
    {
        DrawMode = TabDrawMode.OwnerDrawFixed;
        SizeMode = TabSizeMode.Fixed;
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
    }

    public bool ShowCloseButtons
    {
        get => _showCloseButtons;
        set { _showCloseButtons = value; Invalidate(); }
    }

    /// <summary>Gives the close-glyph rectangle for a tab's rectangle.</summary>
    public Func<Rectangle, Rectangle>? CloseRectResolver { get; set; }

    private Rectangle CloseRect(Rectangle tabRect) =>
        CloseRectResolver?.Invoke(tabRect) ?? new Rectangle(tabRect.Right - 22, tabRect.Top + (tabRect.Height - 16) / 2, 16, 16);

    private bool HasCloseButton(int index) => _showCloseButtons && index > 0 && index < TabCount;

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
        if (e.Index < 0 || e.Index >= TabCount) return;
        var g = e.Graphics;
        var bounds = GetTabRect(e.Index);
        bool selected = e.Index == SelectedIndex;

        using (var back = new SolidBrush(selected ? ThemeManager.TabSelected : ThemeManager.TabUnselected))
            g.FillRectangle(back, bounds);
        if (selected)
        {
            using var accent = new Pen(ThemeManager.Primary, 3f);
            g.DrawLine(accent, bounds.Left, bounds.Bottom - 2, bounds.Right, bounds.Bottom - 2);
        }

        var textRect = Rectangle.FromLTRB(bounds.Left + Padding.X, bounds.Top, bounds.Right - (HasCloseButton(e.Index) ? bounds.Right - CloseRect(bounds).Left + 2 : Padding.X), bounds.Bottom);
        TextRenderer.DrawText(g, TabPages[e.Index].Text, Font, textRect, selected ? ThemeManager.Text : ThemeManager.TabText,
            TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);

        if (HasCloseButton(e.Index))
        {
            var close = CloseRect(bounds);
            bool hover = e.Index == _hoverCloseIndex;
            if (hover)
            {
                using var hoverBrush = new SolidBrush(Color.FromArgb(232, 17, 35));
                g.FillEllipse(hoverBrush, close);
            }
            using var pen = new Pen(hover ? Color.White : ThemeManager.TextMuted, 1.6f);
            int inset = Math.Max(4, close.Width / 3);
            g.DrawLine(pen, close.Left + inset, close.Top + inset, close.Right - inset, close.Bottom - inset);
            g.DrawLine(pen, close.Right - inset, close.Top + inset, close.Left + inset, close.Bottom - inset);
        }

        base.OnDrawItem(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        int hover = -1;
        for (int i = 0; i < TabCount; i++)
        {
            if (HasCloseButton(i) && CloseRect(GetTabRect(i)).Contains(e.Location)) { hover = i; break; }
        }
        if (hover != _hoverCloseIndex)
        {
            _hoverCloseIndex = hover;
            Invalidate();
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        if (_hoverCloseIndex != -1)
        {
            _hoverCloseIndex = -1;
            Invalidate();
        }
    }
}
