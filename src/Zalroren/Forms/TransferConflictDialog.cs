/*
 * Builds a localized prompt from a ConflictItemInfo that shows the existing and incoming item side
 * by side and reports the user's pick through Choice and ApplyToAll. Each of the three buttons
 * closes the dialog with DialogResult.OK and sets Choice in its Click handler. Closing the dialog
 * without a button leaves Choice at KeepExisting, so callers can read Choice whatever the result.
 */
using Zalroren.Services;

namespace Zalroren.Forms;

/// <summary>
/// Asks what to do when a transferred plan, zone or task meets one of the same name in the target:
/// keep the existing one, overwrite it, or keep both; optionally for all remaining conflicts.
/// Closing the dialog keeps the existing item.
/// </summary>
public class TransferConflictDialog : Form
{
    private readonly CheckBox _chkApplyToAll;

    /// <summary>
    /// The default stays in place unless a choice button is clicked.
    /// </summary>
    public ConflictResolutionChoice Choice { get; private set; } = ConflictResolutionChoice.KeepExisting;
    public bool ApplyToAll => _chkApplyToAll.Checked;

    public TransferConflictDialog(ConflictItemInfo info)
    {
        // When English is off, every text below falls back to Vietnamese.
        bool en = LocalizationService.IsEnglish;
        // Any level other than Plan or Zone is worded as a task.
        string level = info.Level switch
        {
            TransferLevel.Plan => en ? "plan" : "bản vẽ",
            TransferLevel.Zone => en ? "zone" : "khu vực",
            _ => en ? "task" : "công việc"
        };

        Text = en ? "Transfer conflict" : "Xung đột khi chuyển";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = false;
        MaximizeBox = false;
        ShowInTaskbar = false;
        ClientSize = new Size(560, 330);
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;
        Font = new Font(Constants.DefaultFontFamily, 9.5f);

        // The Vietnamese sentence opens with the level word, so its first letter is upper-cased,
        // e.g. "khu vực" becomes "Khu vực"; level is never empty, so level[0] is defined.
        var header = new Label
        {
            Dock = DockStyle.Top,
            Height = 48,
            Padding = new Padding(12, 8, 12, 0),
            Font = new Font(Constants.DefaultFontFamily, 10f, FontStyle.Bold),
            ForeColor = ThemeManager.Primary,
            Text = en
                ? $"The {level} '{info.ItemName}' already exists in '{info.TargetParentName}'."
                : $"{char.ToUpper(level[0])}{level.Substring(1)} '{info.ItemName}' đã có trong '{info.TargetParentName}'."
        };

        var sides = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1, Padding = new Padding(12, 0, 12, 0) };
        sides.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        sides.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
        // Existing goes in column 0 and incoming in column 1, each half the width.
        sides.Controls.Add(SideBox(en ? "Existing" : "Hiện có", info.ExistingSummary, info.ExistingDetails), 0, 0);
        sides.Controls.Add(SideBox(en ? "Incoming" : "Được chuyển đến", info.IncomingSummary, info.IncomingDetails), 1, 0);

        _chkApplyToAll = new CheckBox
        {
            Dock = DockStyle.Bottom,
            Height = 28,
            Padding = new Padding(14, 0, 0, 0),
            Text = en ? "Do this for all remaining conflicts" : "Áp dụng cho tất cả xung đột còn lại",
            ForeColor = ThemeManager.Text
        };

        // With RightToLeft flow the first button added sits rightmost, so Keep existing is on the
        // right and Keep both on the left.
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 46, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8, 6, 8, 6) };
        buttons.Controls.Add(ChoiceButton(en ? "Keep existing" : "Giữ bản hiện có", ConflictResolutionChoice.KeepExisting, ThemeManager.SurfaceAlt, ThemeManager.Text));
        buttons.Controls.Add(ChoiceButton(en ? "Overwrite" : "Ghi đè", ConflictResolutionChoice.Overwrite, Color.FromArgb(231, 76, 60), Color.White));
        buttons.Controls.Add(ChoiceButton(en ? "Keep both" : "Giữ cả hai", ConflictResolutionChoice.KeepBoth, Color.FromArgb(41, 128, 185), Color.White));

        // Docking is laid out from the last-added control backward: header takes the top, buttons
        // the bottom, the checkbox sits above the buttons, and sides, added first, fills what is
        // left.
        Controls.Add(sides);
        Controls.Add(_chkApplyToAll);
        Controls.Add(buttons);
        Controls.Add(header);
        // The title-bar theme needs a window handle, so it is applied once the handle exists.
        HandleCreated += (_, _) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);
    }

    private static GroupBox SideBox(string title, string summary, string? details)
    {
        var box = new GroupBox { Text = title, Dock = DockStyle.Fill, ForeColor = ThemeManager.Text, Padding = new Padding(8) };
        box.Controls.Add(new Label
        {
            Dock = DockStyle.Fill,
            ForeColor = ThemeManager.TextMuted,
            Text = string.IsNullOrEmpty(details) ? summary : summary + "\n\n" + details
        });
        return box;
    }

    private Button ChoiceButton(string text, ConflictResolutionChoice choice, Color back, Color fore)
    {
        var button = new Button
        {
            Text = text,
            AutoSize = true,
            MinimumSize = new Size(110, 32),
            FlatStyle = FlatStyle.Flat,
            BackColor = back,
            ForeColor = fore,
            Cursor = Cursors.Hand,
            DialogResult = DialogResult.OK
        };
        button.FlatAppearance.BorderColor = ThemeManager.Border;
        button.Click += (_, _) => Choice = choice;
        return button;
    }
}
