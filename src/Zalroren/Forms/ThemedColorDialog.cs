/*
 * A color picker form that shows an 8x8 grid of preset swatches, an original/new preview pair, a
 * hex text box and three 0–255 numeric inputs, and exposes the current choice as SelectedColor.
 * Each input path (swatch click, hex typing, numeric change) funnels into SetColor, which updates
 * SelectedColor and the new-color preview, updates the inputs that did not start the change, and
 * repaints the grid so the selection mark follows. The shared _updating flag makes the input
 * change handlers return early while SetColor writes to them, so one edit never triggers another.
 * The Apply and Cancel buttons carry OK and Cancel dialog results.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalroren.Services;

namespace Zalroren.Forms;

public class ThemedColorDialog : Form
{
    /// <summary>
    /// Updated live by every input, not only on Apply, so it always holds the last edit whichever
    /// button closes the form.
    /// </summary>
    public Color SelectedColor { get; private set; }
    private Panel _preview;
    private Panel _originalPreview;
    private TextBox _hexInput;
    private NumericUpDown _rInput, _gInput, _bInput;
    private Panel _presetPanel;
    /// <summary>
    /// Re-entrancy guard: true while SetColor writes to the hex box and numeric inputs, so their
    /// change handlers return instead of calling SetColor again.
    /// </summary>
    private bool _updating = false;
    /// <summary>
    /// The color at open time, after the empty-color default is applied; it is shown in the left
    /// preview and never changes afterwards.
    /// </summary>
    private readonly Color _originalColor;

    public static readonly string[] PresetRow1HexColors = {
        "#DD2323", "#F78E2B", "#FFD500", "#BCDB31",
        "#389E8E", "#5E64B6", "#8C74BC", "#D2C5E6"
    };

    // 8x8 color grid; the first row is the row-1 palette
    private static readonly string[] PresetColors = {
        PresetRow1HexColors[0], PresetRow1HexColors[1], PresetRow1HexColors[2], PresetRow1HexColors[3],
        PresetRow1HexColors[4], PresetRow1HexColors[5], PresetRow1HexColors[6], PresetRow1HexColors[7],
        "#F78E2B", "#E9810D", "#DB7204", "#CD8413", "#BF7707", "#B16A06", "#A35D05", "#95500A",
        "#FFD500", "#EFCC12", "#DFC24B", "#CFB95B", "#BFAF6C", "#AFA57C", "#9F998D", "#8F8E9D",
        "#BCDB31", "#389E8E", "#42998D", "#4C948C", "#568F8B", "#608A89", "#6A8588", "#748087",
        "#21ABA5", "#228F8E", "#237B77", "#246760", "#255349", "#263F32", "#272B1B", "#280F04",
        "#2855B6", "#3035E3", "#387BE8", "#4081ED", "#4886F2", "#508BF7", "#5890FC", "#6095FF",
        "#5E64B6", "#A07AFC", "#5496AF", "#8EA3B2", "#B8B0B5", "#9CC9B8", "#9BC1DE", "#9FBDE5",
        "#8E50C1", "#E288D2", "#8A3AB9", "#E879D4", "#8236B1", "#E56ED6", "#7A32A9", "#E268D8"
    };

    /// <summary>
    /// Maps any integer onto the eight-entry palette with wrap-around: a negative index is negated
    /// first, then taken modulo 8. For example, 10 gives 2 and "#FFD500", and -3 gives 3 and
    /// "#BCDB31".
    /// </summary>
    public static string GetRow1Color(int index)
    {
        if (index < 0) index = -index;
        return PresetRow1HexColors[index % PresetRow1HexColors.Length];
    }

    public ThemedColorDialog(Color initialColor, string? title = null)
    {
        // An empty Color falls back to RGB 41,128,185, so the preview and inputs always start from
        // a real value.
        SelectedColor = initialColor.IsEmpty ? Color.FromArgb(41, 128, 185) : initialColor;
        _originalColor = SelectedColor;
        Text = title ?? (LocalizationService.IsEnglish ? "Choose Color" : "Gi\u00E1 tr\u1ECB");
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        ShowInTaskbar = false;
        ClientSize = new Size(380, 480);
        BackColor = ThemeManager.Surface;
        ForeColor = ThemeManager.Text;
        Font = new Font(FontConstants.VietnameseOrFallback(), 9.5f);

        // Title-bar theming needs the native window handle, so it waits until the handle exists.
        HandleCreated += (s, e) => ThemeManager.ApplyTitleBarTheme(Handle, ThemeManager.IsDark);

        var preset = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 12, 16, 12) };
        var presetLabel = new Label
        {
            Text = LocalizationService.IsEnglish ? "Quick Colors" : "Chọn nhanh màu",
            Font = new Font(FontConstants.VietnameseOrFallback(), 9.5f, FontStyle.Bold),
            ForeColor = ThemeManager.Text,
            Location = new Point(16, 10),
            AutoSize = true
        };
        preset.Controls.Add(presetLabel);

        int swatchSize = 34;
        int gap = 6;
        int cols = 8;
        // Grid width is 8 swatches of 34 px plus 7 gaps of 6 px, giving 314 px. The height works
        // out the same.
        int pw = cols * swatchSize + (cols - 1) * gap;
        int rows = 8;
        int ph = rows * swatchSize + (rows - 1) * gap;
        _presetPanel = new Panel
        {
            Location = new Point(16, 34),
            Size = new Size(pw, ph),
            BackColor = Color.Transparent
        };
        for (int i = 0; i < PresetColors.Length; i++)
        {
            // Row-major placement on a 40 px pitch, so each cell sits at (col*40, row*40). For
            // example, index 19 gives row 2, col 3 and (120, 80).
            int row = i / cols;
            int col = i % cols;
            // The parsed color is also stored in Tag, so the paint and click handlers read it back
            // from the sender panel.
            var color = ColorTranslator.FromHtml(PresetColors[i]);
            var swatch = new Panel
            {
                Location = new Point(col * (swatchSize + gap), row * (swatchSize + gap)),
                Size = new Size(swatchSize, swatchSize),
                BackColor = color,
                Cursor = Cursors.Hand,
                Tag = color
            };
            swatch.Paint += (s, e) =>
            {
                var p = (Panel)s;
                var c = (Color)p.Tag;
                // Compares R, G and B only, so alpha and how the Color was built don't matter.
                // Several hex values repeat in the grid (such as "#F78E2B" in rows one and two),
                // so every swatch with the matching value gets the mark.
                bool isSelected = c.R == SelectedColor.R && c.G == SelectedColor.G && c.B == SelectedColor.B;
                var borderColor = (ThemeManager.IsDark ? Color.FromArgb(70, 75, 85) : Color.FromArgb(200, 205, 215));
                if (isSelected)
                {
                    using var pen = new Pen(ThemeManager.Primary, 3);
                    // The 3 px border is inset by 1 px so the thick stroke stays inside the 34 px
                    // panel.
                    e.Graphics.DrawRectangle(pen, 1, 1, swatchSize - 3, swatchSize - 3);

                    // Draw a contrasting checkmark (black for light colors, white for dark) centered in the swatch
                    using var checkPen = new Pen(c.GetBrightness() > 0.6f ? Color.Black : Color.White, 2);
                    // The two segments form a check: from (8, 17) down to (15, 24), then up to
                    // (26, 8).
                    e.Graphics.DrawLine(checkPen, 8, swatchSize / 2f, swatchSize / 2f - 2, swatchSize - 10f);
                    e.Graphics.DrawLine(checkPen, swatchSize / 2f - 2, swatchSize - 10f, swatchSize - 8f, 8f);
                }
                else
                {
                    using var pen = new Pen(borderColor, 1);
                    e.Graphics.DrawRectangle(pen, 0, 0, swatchSize - 1, swatchSize - 1);
                }
            };
            swatch.Click += (s, e) =>
            {
                var p = (Panel)s;
                // A swatch click goes through the full SetColor, so the hex box and all three
                // numeric inputs update.
                SetColorFromPreset((Color)p.Tag);
            };
            _presetPanel.Controls.Add(swatch);
        }

        preset.Controls.Add(_presetPanel);

        // Main row: previews, HEX input, RGB inputs
        int mainRowY = 34 + ph + 12;

        // Original color preview swatch
        _originalPreview = new Panel
        {
            Location = new Point(16, mainRowY + 4),
            Size = new Size(36, 32),
            BackColor = _originalColor,
            BorderStyle = BorderStyle.FixedSingle
        };
        // A single ToolTip component serves both preview panels.
        var toolTip = new ToolTip();
        toolTip.SetToolTip(_originalPreview, LocalizationService.IsEnglish ? "Original color" : "Màu gốc");
        preset.Controls.Add(_originalPreview);

        // Arrow
        var arrowLabel = new Label
        {
            Text = "→",
            Font = new Font(FontConstants.VietnameseOrFallback(), 10f),
            ForeColor = ThemeManager.TextMuted,
            Location = new Point(54, mainRowY + 9),
            AutoSize = true
        };
        preset.Controls.Add(arrowLabel);

        // New color preview swatch
        _preview = new Panel
        {
            Location = new Point(74, mainRowY + 4),
            Size = new Size(44, 32),
            BackColor = SelectedColor,
            BorderStyle = BorderStyle.FixedSingle
        };
        toolTip.SetToolTip(_preview, LocalizationService.IsEnglish ? "New color" : "Màu mới");
        preset.Controls.Add(_preview);

        var hexLabel = new Label
        {
            Text = "U:",
            Font = new Font(FontConstants.VietnameseOrFallback(), 8.5f, FontStyle.Bold),
            ForeColor = ThemeManager.TextMuted,
            Location = new Point(126, mainRowY + 10),
            AutoSize = true
        };
        preset.Controls.Add(hexLabel);
        var hexDisplay = new TextBox
        {
            Text = ColorTranslator.ToHtml(SelectedColor),
            Location = new Point(156, mainRowY + 6),
            Width = 66,
            Font = new Font("Consolas", 9.5f, FontStyle.Bold),
            BackColor = ThemeManager.Background,
            ForeColor = ThemeManager.Text
        };
        _hexInput = hexDisplay;
        hexDisplay.TextChanged += (s, e) =>
        {
            if (_updating) return;
            // FromHtml throws on non-hex digits. The empty catch means invalid text simply leaves
            // the color unchanged.
            try
            {
                var hex = hexDisplay.Text.Trim();
                // The prefix makes "2980B9" and "#2980B9" equivalent.
                if (!hex.StartsWith("#")) hex = "#" + hex;
                // Only the complete seven-character form is applied. Partial text typed along the
                // way is ignored, and short forms such as "#FFF" are never applied.
                if (hex.Length == 7)
                {
                    var c = ColorTranslator.FromHtml(hex);
                    // updateHex is false so the box the user is typing in is not rewritten under
                    // them, while the RGB inputs follow the new value.
                    SetColor(c, updateHex: false, updateRGB: true);
                }
            }
            catch { }
        };
        preset.Controls.Add(hexDisplay);

        // R, G, B numeric inputs
        int rgbX = 230;
        // The row top is mainRowY = 34 + 314 + 12 = 360, just below the grid, and each numeric
        // sits 66 px right of the previous one. The form is then resized to a width of max(380,
        // 230 + 185) = 415 and a height of 360 + 95 = 455.
        _rInput = MakeNumeric(preset, "U", SelectedColor.R, rgbX, mainRowY);
        _gInput = MakeNumeric(preset, "I", SelectedColor.G, rgbX + 66, mainRowY);
        _bInput = MakeNumeric(preset, "R", SelectedColor.B, rgbX + 132, mainRowY);

        // Adjust form width to accommodate
        ClientSize = new Size(Math.Max(380, rgbX + 185), mainRowY + 95);

        // Bottom buttons
        var btnPanel = new Panel
        {
            Dock = DockStyle.Bottom,
            Height = 44,
            BackColor = ThemeManager.SurfaceAlt,
            Padding = new Padding(0, 6, 16, 6)
        };
        var okBtn = new Button
        {
            Text = LocalizationService.IsEnglish ? "Apply" : "Áp dụng",
            Dock = DockStyle.Right,
            Width = 90,
            FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.Primary,
            ForeColor = Color.White,
            Font = new Font(FontConstants.VietnameseOrFallback(), 9, FontStyle.Bold),
            DialogResult = DialogResult.OK,
            Cursor = Cursors.Hand
        };
        okBtn.FlatAppearance.BorderSize = 0;
        var spacer = new Panel { Dock = DockStyle.Right, Width = 8 };
        var cancelBtn = new Button
        {
            Text = LocalizationService.IsEnglish ? "Cancel" : "Hủy",
            Dock = DockStyle.Right,
            Width = 80,
            FlatStyle = FlatStyle.Flat,
            BackColor = ThemeManager.SurfaceAlt,
            ForeColor = ThemeManager.Text,
            Font = new Font(FontConstants.VietnameseOrFallback(), 9f),
            DialogResult = DialogResult.Cancel,
            Cursor = Cursors.Hand
        };
        cancelBtn.FlatAppearance.BorderColor = ThemeManager.Border;

        btnPanel.Controls.Add(okBtn);
        btnPanel.Controls.Add(spacer);
        btnPanel.Controls.Add(cancelBtn);

        Controls.Add(preset);
        Controls.Add(btnPanel);
        // Enter triggers Apply and Escape triggers Cancel. Both buttons carry dialog results, so
        // either one closes the form.
        AcceptButton = okBtn;
        CancelButton = cancelBtn;
    }

    /// <summary>
    /// Central update point for every input. The flags skip rewriting the control that originated
    /// the change, and SelectedColor and the new-color preview are always updated.
    /// </summary>
    private void SetColor(Color c, bool updateHex = true, bool updateRGB = true)
    {
        // The flag is raised before any control write, and the finally clears it even if a write
        // throws, so the handlers are never left permanently muted.
        _updating = true;
        try
        {
            SelectedColor = c;
            _preview.BackColor = c;
            if (updateHex) _hexInput.Text = ColorTranslator.ToHtml(c);
            if (updateRGB)
            {
                _rInput.Value = c.R;
                _gInput.Value = c.G;
                _bInput.Value = c.B;
            }
            // Invalidate(true) also repaints every child swatch, so the checkmark moves to the
            // swatches matching the new color.
            _presetPanel.Invalidate(true);
        }
        finally { _updating = false; }
    }

    private void SetColorFromPreset(Color c) => SetColor(c);

    /// <summary>
    /// Adds a label at xOffset and a 0–255 spinner 14 px to its right to the given panel, then
    /// returns the spinner so the caller can store it.
    /// </summary>
    private NumericUpDown MakeNumeric(Panel parent, string label, int value, int xOffset, int rowY)
    {
        var lbl = new Label
        {
            Text = label,
            Font = new Font(FontConstants.VietnameseOrFallback(), 8.5f, FontStyle.Bold),
            ForeColor = ThemeManager.TextMuted,
            Location = new Point(xOffset, rowY + 10),
            AutoSize = true
        };
        parent.Controls.Add(lbl);
        var nud = new NumericUpDown
        {
            Location = new Point(xOffset + 14, rowY + 6),
            Width = 46,
            Minimum = 0,
            Maximum = 255,
            Value = value,
            Font = new Font(FontConstants.VietnameseOrFallback(), 8.5f),
            BackColor = ThemeManager.Background,
            ForeColor = ThemeManager.Text
        };
        // The handler rebuilds the color from all three spinners, so it relies on all three fields
        // being assigned. Value is set in the initializer before the handler is attached, so
        // construction does not fire it.
        nud.ValueChanged += (s, e) =>
        {
            if (_updating) return;
            var c = Color.FromArgb((int)_rInput.Value, (int)_gInput.Value, (int)_bInput.Value);
            // updateRGB is false so the spinner that just changed is not written back.
            SetColor(c, updateHex: true, updateRGB: false);
        };
        parent.Controls.Add(nud);
        return nud;
    }
}
