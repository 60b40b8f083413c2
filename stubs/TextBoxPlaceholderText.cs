// Stand-in for TextBox.PlaceholderText (.NET Core 3.0+), which net48 lacks: the grey hint shown while the box is
// empty. It is a label inside the text box that hides as soon as the box has text, and clicking it focuses the box.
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
            get => Hints.TryGetValue(textBox, out var hint) ? hint.Text : "";
            set
            {
                if (!Hints.TryGetValue(textBox, out var hint))
                {
                    hint = new Label
                    {
                        AutoSize = false,
                        Dock = DockStyle.Fill,
                        BackColor = Color.Transparent,
                        ForeColor = SystemColors.GrayText,
                        Cursor = Cursors.IBeam,
                        TextAlign = ContentAlignment.MiddleLeft,
                    };
                    hint.Click += (_, _) => textBox.Focus();
                    textBox.TextChanged += (_, _) => hint.Visible = textBox.TextLength == 0;
                    textBox.FontChanged += (_, _) => hint.Font = textBox.Font;
                    hint.Font = textBox.Font;
                    textBox.Controls.Add(hint);
                    Hints.Add(textBox, hint);
                }
                hint.Text = value ?? "";
                hint.Visible = textBox.TextLength == 0;
            }
        }
    }
}
