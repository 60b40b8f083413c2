/*
 * Shows one text value in a resizable multiline box and exposes the edited text as ResultText; the
 * title gains the work type after a dash when one is given.
 */
using Zalroren.Services;

namespace Zalroren.Forms
{
    /// <summary>Edits one long text cell of the documents register in a larger box.</summary>
    public class DocsTextEditorDialog : Form
    {
        private readonly TextBox _text;

        public string ResultText { get; private set; }

        public DocsTextEditorDialog(string header, string workType, string current)
        {
            // Starts as the given text, so cancelling or closing the window leaves the caller with
            // the unchanged value.
            ResultText = current;
            Text = string.IsNullOrEmpty(workType) ? header : $"{header} — {workType}";
            Size = new Size(520, 340);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            BackColor = ThemeManager.Surface;
            ForeColor = ThemeManager.Text;
            Font = new Font(Strings.FontDefault, 9.5f);

            _text = new TextBox
            {
                Multiline = true,
                AcceptsReturn = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                Text = current,
                BackColor = ThemeManager.Background,
                ForeColor = ThemeManager.Text
            };
            // Right-to-left flow puts the first added button, Cancel, at the right edge and OK to
            // its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 42, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 90, FlatStyle = FlatStyle.Flat, BackColor = ThemeManager.Primary, ForeColor = Color.White };
            var cancel = new Button { Text = LocalizationService.IsEnglish ? Strings.Cancel : Strings.Cancel_TR, DialogResult = DialogResult.Cancel, Width = 90, FlatStyle = FlatStyle.Flat };
            // ResultText is copied only on OK; the button's DialogResult then closes the dialog.
            ok.Click += (_, _) => ResultText = _text.Text;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // The text box is added before the bottom bar so the bar docks first and the box fills
            // the remaining space.
            Controls.Add(_text);
            Controls.Add(buttons);
            CancelButton = cancel;
        }
    }
}
