// Stand-in for TextBox.PlaceholderText (.NET Core 3.0+), which net48 lacks: a grey hint shown in the box while it is
// empty and has no focus. It is drawn by a label laid over the box's client area; a click on it focuses the box.
using System.Drawing;
using System.Runtime.CompilerServices;

namespace System.Windows.Forms;

internal static class TextBoxPlaceholderTextExtensions
{
    private static readonly ConditionalWeakTable<TextBox, Label> Hints = new();

    extension(TextBox textBox)
    {
        public string PlaceholderText
        {
            get => Hints.TryGetValue(textBox, out var hint) ? hint.Text : string.Empty;
            set
            {
                var hint = Hints.GetValue(textBox, Attach);
                hint.Text = value ?? string.Empty;
                Update(textBox, hint);
            }
        }
    }

    private static Label Attach(TextBox box)
    {
        var hint = new Label
        {
            AutoSize = false,
            AutoEllipsis = true,
            UseMnemonic = false,
            ForeColor = SystemColors.GrayText,
            Cursor = Cursors.IBeam
        };
        hint.Click += (_, _) => box.Focus();
        // Unlike .NET's own PlaceholderText, the hint here is a child Label, so it is listed among
        // the box's Controls.
        box.Controls.Add(hint);
        EventHandler update = (_, _) => Update(box, hint);
        box.TextChanged += update;
        box.GotFocus += update;
        box.LostFocus += update;
        box.Resize += update;
        box.FontChanged += update;
        box.BackColorChanged += update;
        return hint;
    }

    private static void Update(TextBox box, Label hint)
    {
        hint.Font = box.Font;
        hint.BackColor = box.BackColor;
        hint.Bounds = new Rectangle(1, 1, Math.Max(0, box.ClientSize.Width - 2), Math.Max(0, box.ClientSize.Height - 2));
        hint.TextAlign = box.TextAlign switch
        {
            HorizontalAlignment.Center => ContentAlignment.MiddleCenter,
            HorizontalAlignment.Right => ContentAlignment.MiddleRight,
            _ => ContentAlignment.MiddleLeft
        };
        hint.Visible = hint.Text.Length > 0 && box.TextLength == 0 && !box.Focused;
    }
}
