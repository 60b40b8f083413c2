/*
 * Shows a modal dialog in ThemeManager colours and the AppFonts font in place of MessageBox.Show.
 * It places an optional system icon beside a wrapping label, then a row of buttons built from the
 * MessageBoxButtons value. Each button carries its DialogResult, so clicking one closes the form
 * and ShowDialog returns that result.
 */
using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>A message box in the program's theme and font; returns the button pressed.</summary>
public static class ThemedMessageBox
{
    /// <summary>
    /// Without an owner, the dialog centres on the screen and is shown unowned.
    /// </summary>
    public static DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None) =>
        Show(null, text, caption, buttons, icon);

    public static DialogResult Show(IWin32Window? owner, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
    {
        using var form = new Form
        {
            Text = caption,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent,
            MinimizeBox = false,
            MaximizeBox = false,
            ShowInTaskbar = false,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            Padding = new Padding(16),
            BackColor = ThemeManager.Surface,
            ForeColor = ThemeManager.Text,
            Font = new Font(AppFonts.Primary, 9.5f)
        };
        // Column 0 holds the icon and column 1 the message. Row 1 holds the button row, which
        // spans both columns.
        var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
        // MessageBoxIcon.None and any value not listed here give no picture, which leaves column 0
        // empty.
        var iconImage = icon switch
        {
            MessageBoxIcon.Error => SystemIcons.Error,
            MessageBoxIcon.Warning => SystemIcons.Warning,
            MessageBoxIcon.Question => SystemIcons.Question,
            MessageBoxIcon.Information => SystemIcons.Information,
            _ => null
        };
        if (iconImage != null)
            layout.Controls.Add(new PictureBox { Image = iconImage.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize, Margin = new Padding(0, 0, 12, 0) }, 0, 0);
        // A MaximumSize height of 0 lets the label wrap at 460 pixels and grow downward as far as
        // the text needs.
        layout.Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(460, 0), Margin = new Padding(0, 6, 0, 12) }, 1, 0);

        var buttonRow = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
        // results[0] is the default button and is painted in the primary colour. Any value not
        // listed here, such as AbortRetryIgnore, gets a single OK button.
        var results = buttons switch
        {
            MessageBoxButtons.YesNo => new[] { DialogResult.Yes, DialogResult.No },
            MessageBoxButtons.YesNoCancel => new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel },
            MessageBoxButtons.OKCancel => new[] { DialogResult.OK, DialogResult.Cancel },
            MessageBoxButtons.RetryCancel => new[] { DialogResult.Retry, DialogResult.Cancel },
            _ => new[] { DialogResult.OK }
        };
        // The right-to-left row puts the first control added at the right, so adding in reverse
        // shows the buttons in array order. For YesNoCancel the controls are Cancel, No, Yes,
        // which reads Yes, No, Cancel on screen.
        foreach (var result in Enumerable.Reverse(results))
        {
            var button = new Button
            {
                Text = ButtonText(result),
                DialogResult = result,
                AutoSize = true,
                MinimumSize = new Size(84, 28),
                FlatStyle = FlatStyle.Flat,
                BackColor = result == results[0] ? ThemeManager.Primary : ThemeManager.SurfaceAlt,
                ForeColor = result == results[0] ? Color.White : ThemeManager.Text
            };
            buttonRow.Controls.Add(button);
        }
        layout.Controls.Add(buttonRow, 0, 1);
        layout.SetColumnSpan(buttonRow, 2);
        form.Controls.Add(layout);
        // The last control is results[0], so Enter picks it. The first control, which is the last
        // result, answers Escape: for YesNo that is No, and for OK alone both keys give OK.
        form.AcceptButton = (IButtonControl)buttonRow.Controls[buttonRow.Controls.Count - 1];
        form.CancelButton = (IButtonControl)buttonRow.Controls[0];
        return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
    }

    /// <summary>
    /// OK, and any result not listed, keep the same caption in both languages.
    /// </summary>
    private static string ButtonText(DialogResult result)
    {
        bool en = LocalizationService.IsEnglish;
        return result switch
        {
            DialogResult.Yes => en ? "Yes" : "Có",
            DialogResult.No => en ? "No" : "Không",
            DialogResult.Cancel => en ? "Cancel" : "Hủy",
            DialogResult.Retry => en ? "Retry" : "Thử lại",
            _ => "OK"
        };
    }
}
