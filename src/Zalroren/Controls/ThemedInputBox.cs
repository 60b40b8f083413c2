/*
 * Shows a modal themed prompt that collects one line of text and returns it trimmed, or null if
 * the user cancels. The static Show method builds the dialog, picks an owner window and then runs
 * it modally. The private constructor lays out every control, with sizes scaled by screen DPI and
 * colours taken from the current light or dark theme. Value reads the text box only after the
 * dialog has closed with OK.
 */
using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>
/// 통일된 스타일의 입력 박스. 시스템 테두리 유지 (이동/닫기 가능),
/// 콘텐츠는 Columns/Patterns 과 동일한 Pretendard/Primary 톤.
/// </summary>
public class ThemedInputBox : Form
{
    /// <summary>
    /// Built in the constructor and read by Value once the dialog closes.
    /// </summary>
    private readonly TextBox _box;

    /// <summary>
    /// 부모 폼(보통 열고 있는 다이얼로그)을 Owner 로 붙여 화면 중앙에 표시.
    /// owner 가 null 이면 현재 활성화된 다이얼로그(또는 메인 폼)를 자동으로 사용.
    /// </summary>
    public static string? Show(string prompt, string defaultValue = "", string? title = null,
                               IWin32Window? owner = null)
    {
        using var dlg = new ThemedInputBox(prompt, defaultValue, title);
        IWin32Window? parent = owner;
        // A missing owner, or one without a window handle, falls back to the active form, but only
        // if that form has a handle and is visible.
        if (parent == null || parent.Handle == IntPtr.Zero)
        {
            var active = Form.ActiveForm;
            if (active != null && active.IsHandleCreated && active.Visible)
                parent = active;
            else if (Application.OpenForms.Count > 0)
            {
                // If there is no usable active form, a visible open form whose type name is
                // MainForm is preferred, then the last visible open form. Parent stays null if
                // none qualifies.
                var mainForm = Application.OpenForms.OfType<Form>()
                    .FirstOrDefault(f => f.GetType().Name == "MainForm" && f.IsHandleCreated && f.Visible)
                    ?? Application.OpenForms.Cast<Form>().LastOrDefault(f => f.IsHandleCreated && f.Visible);
                parent = mainForm;
            }
        }

        // Only a Form owner gets CenterParent placement. Any other window handle is just passed to
        // ShowDialog, and with no parent the dialog runs unowned.
        if (parent is Form pf)
        {
            dlg.Owner = pf;
            dlg.StartPosition = FormStartPosition.CenterParent;
            return dlg.ShowDialog(pf) == DialogResult.OK ? dlg.Value : null;
        }
        if (parent != null)
        {
            return dlg.ShowDialog(parent) == DialogResult.OK ? dlg.Value : null;
        }
        return dlg.ShowDialog() == DialogResult.OK ? dlg.Value : null;
    }

    /// <summary>
    /// Trimmed, so input that is only whitespace returns an empty string, not null. Show returns
    /// null only when the dialog is cancelled.
    /// </summary>
    public string Value => _box.Text.Trim();

    private ThemedInputBox(string prompt, string defaultValue, string? title)
    {
        Text = !string.IsNullOrEmpty(title) ? title! : (LocalizationService.IsEnglish ? "Enter" : "Nhập");
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        KeyPreview = true;

        // The scale is DPI divided by 96. For example, 144 DPI gives 1.5, so contentW becomes 735
        // and pad 33. It falls back to 1 if the Graphics call throws, and it is clamped so layouts
        // never shrink below their 96-DPI size.
        float scale = 1f;
        try
        {
            using (var gg = CreateGraphics()) scale = gg.DpiX / 96f;
        }
        catch { scale = 1f; }
        scale = Math.Max(1f, scale);

        bool dark = ThemeManager.IsDark;
        BackColor = dark ? Color.FromArgb(32, 34, 40) : Color.White;
        ForeColor = dark ? Color.FromArgb(240, 242, 245) : Color.FromArgb(30, 30, 30);
        Font = new Font(Zalroren.Services.FontManager.GetPretendardFontName(), 9.75f);

        // 시스템 다크 타이틀바 적용
        this.HandleCreated += (_, _) => ThemeManager.ApplyTitleBarTheme(this.Handle, dark);
        // The title bar theme is applied both on handle creation and on Shown, using the dark flag
        // captured at construction.
        this.Shown += (_, _) => ThemeManager.ApplyTitleBarTheme(this.Handle, dark);

        int contentW = (int)(490 * scale);
        int pad = (int)(22 * scale);
        int innerPad = (int)(18 * scale);

        // 하단 액션 바 (Primary OK + Secondary 취소)
        int actionH = (int)(56 * scale);
        var actionBar = new Panel
        {
            Dock = DockStyle.Bottom,
            Height = actionH,
            BackColor = dark ? Color.FromArgb(24, 26, 30) : Color.FromArgb(245, 246, 248),
            Padding = new Padding(0, (int)(11 * scale), pad, (int)(11 * scale))
        };
        // Draws a one-pixel border line across the top edge of the action bar.
        actionBar.Paint += (_, e) =>
        {
            using var pen = new Pen(ThemeManager.Border, 1f);
            e.Graphics.DrawLine(pen, 0, 0, actionBar.Width, 0);
        };

        int btnW = (int)(96 * scale);
        int btnH = (int)(34 * scale);

        var ok = new Button
        {
            Text = "OK",
            DialogResult = DialogResult.OK,
            Width = btnW,
            Height = btnH,
            Dock = DockStyle.Right,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(Zalroren.Services.FontManager.GetPretendardFontName(), 9.5f, FontStyle.Bold),
            BackColor = ThemeManager.Primary,
            ForeColor = Color.White,
            Cursor = Cursors.Hand
        };
        ok.FlatAppearance.BorderSize = 0;
        ok.Click += (_, _) => { DialogResult = DialogResult.OK; Close(); };

        var spacer = new Panel { Dock = DockStyle.Right, Width = (int)(10 * scale) };

        var cancel = new Button
        {
            Text = LocalizationService.IsEnglish ? "Cancel" : "Hủy",
            DialogResult = DialogResult.Cancel,
            Width = btnW,
            Height = btnH,
            Dock = DockStyle.Right,
            FlatStyle = FlatStyle.Flat,
            Font = new Font(Zalroren.Services.FontManager.GetPretendardFontName(), 9.5f),
            BackColor = dark ? Color.FromArgb(48, 52, 60) : Color.FromArgb(235, 238, 242),
            ForeColor = dark ? Color.FromArgb(220, 225, 230) : Color.FromArgb(50, 50, 50),
            Cursor = Cursors.Hand
        };
        cancel.FlatAppearance.BorderColor = ThemeManager.Border;
        cancel.FlatAppearance.BorderSize = 1;
        cancel.Click += (_, _) => { DialogResult = DialogResult.Cancel; Close(); };

        // Right-docked controls are laid out from the last one added. Cancel therefore sits at the
        // right edge, inset by the bar's right padding, and the spacer and OK sit to its left.
        actionBar.Controls.Add(ok);
        actionBar.Controls.Add(spacer);
        actionBar.Controls.Add(cancel);
        // Enter triggers OK and Escape triggers Cancel, even while the text box has focus.
        AcceptButton = ok;
        CancelButton = cancel;

        // 상단 안내 라벨
        var labelFont = new Font(Zalroren.Services.FontManager.GetPretendardFontName(), 9.75f);
        // The prompt is measured with no width limit, so only explicit line breaks add height. The
        // label is at least 24 * scale tall.
        var sz = TextRenderer.MeasureText(prompt, labelFont);
        int labelH = Math.Max(sz.Height, (int)(24 * scale));

        var label = new Label
        {
            Text = prompt,
            AutoSize = false,
            Font = labelFont,
            ForeColor = ForeColor,
            Location = new Point(pad, innerPad),
            Size = new Size(contentW - pad * 2, labelH)
        };

        // 입력 박스
        int tbTop = innerPad + labelH + (int)(16 * scale);
        _box = new TextBox
        {
            Text = defaultValue,
            Font = new Font(Zalroren.Services.FontManager.GetPretendardFontName(), 10.5f),
            Location = new Point(pad, tbTop),
            Width = contentW - pad * 2,
            BackColor = dark ? Color.FromArgb(40, 44, 52) : Color.White,
            ForeColor = ForeColor,
            BorderStyle = BorderStyle.FixedSingle
        };

        Controls.Add(label);
        Controls.Add(_box);
        // The action bar is added last and docks to the bottom, under the absolutely placed label
        // and text box.
        Controls.Add(actionBar);

        int contentBottom = _box.Bottom + (int)(22 * scale);
        // The height is at least 175 * scale. At scale 1, a box bottom of 85 gives 85 + 22 + 56 =
        // 163, so the height becomes 175.
        int formHeight = Math.Max((int)(175 * scale), contentBottom + actionH);
        ClientSize = new Size(contentW, formHeight);

        // KeyPreview routes keys here first, so Escape cancels wherever focus is.
        KeyDown += (_, k) =>
        {
            if (k.KeyCode == Keys.Escape) { DialogResult = DialogResult.Cancel; Close(); }
        };

        // Selecting the default text means the first keystroke replaces it.
        Shown += (_, _) => { _box.Focus(); _box.SelectAll(); };
    }
}
