using System.Diagnostics;
using System.Globalization;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

// Helpers of the settings dialog (MainForm.SettingsDialog.cs). Saving is the dialog closure's OnSaveClick
// (MainForm.DialogHandlers.cs), a swatch click its CanvasColorOptionHandler.
public partial class MainForm
{
    // plan canvas background swatches (hex colours, as AppSettings.PlanCanvasBgColor keeps them)
    private const string CODE_PICO_TERRACOTTA = "#E9C9B6";
    private const string CODE_PICO_CREAM = "#F6F0E1";
    private const string CODE_PICO_GRAPHITE = "#2E3236";
    private const string CODE_PICO_LIGHT_GRAY = "#E6E8EB";
    private azb? _settingsScope;

    private void ApplySettingsFromDialog(Form dialog)
    {
        // The track holds percent and the setting holds a factor: 120 becomes 1.2.
        AppSettings.CalloutFontScale = trkFontScale!.Value / 100f;
        AppSettings.CalloutOpacity = trkOpacity!.Value;
        // The values are set first, so the save handler runs with them already in place.
        SettingsScope(dialog).OnSaveClick(dialog, EventArgs.Empty);
        floorPlanControl.Invalidate();
    }

    /// <summary>
    /// The scope is reused while the same dialog is open; a different dialog gets a new one bound
    /// to it and to this form.
    /// </summary>
    private azb SettingsScope(Form dialog) => _settingsScope != null && _settingsScope.ddp == dialog
        ? _settingsScope
        : _settingsScope = new azb { ddp = dialog, ddz = this };

    private Button MakeBgSwatch(string label, string color)
    {
        var button = new Button
        {
            Text = label,
            Tag = color,
            Size = new Size(104, 28),
            Margin = new Padding(0, 0, 6, 0),
            FlatStyle = FlatStyle.Flat,
            BackColor = ColorFromPico(color),
            ForeColor = ColorFromPico(color).GetBrightness() < 0.5f ? Color.White : Color.FromArgb(30, 30, 30),
            Font = new Font(AppFonts.Primary, 7.5f),
            Cursor = Cursors.Hand,
        };
        var handler = new CanvasColorOptionHandler { ColorHex = color };
        button.Click += (s, e) =>
        {
            // The scope is looked up at click time, so the swatch uses the dialog it sits in.
            handler.Settings = SettingsScope(button.FindForm()!);
            handler.OnClick(s, e);
        };
        _bgSwatchButtons.Add((button, color));
        return button;
    }

    private void UpdateBgSwatchSelection(string color)
    {
        foreach (var (button, swatch) in _bgSwatchButtons)
        {
            // Case is ignored, since the stored hex may differ in case from the swatch.
            bool selected = string.Equals(swatch, color, StringComparison.OrdinalIgnoreCase);
            button.FlatAppearance.BorderSize = selected ? 3 : 1;
            button.FlatAppearance.BorderColor = selected ? ThemeManager.Primary : ThemeManager.Border;
        }
    }

    private void _UpdateBgSwatchLabels()
    {
        string[] vi = { " Đất nung", " Kem", " Than chì", " Xám nhạt" };
        string[] en = { " Terracotta", " Cream", " Graphite", " Gray" };
        // The labels follow the order the swatches were made in, and the loop stops at the shorter
        // list; each text is the hex code plus its name.
        for (int index = 0; index < _bgSwatchButtons.Count && index < vi.Length; index++)
            _bgSwatchButtons[index].Button.Text = _bgSwatchButtons[index].Color + L(vi[index], en[index]);
    }

    // A value typed in the box moves the track bar; out of range or unreadable gives the default.
    private void SyncTrack(TrackBar track, TextBox box, int min, int max, int defaultValue)
    {
        // The box shows the font scale as "1.5×", so the suffix is dropped before parsing.
        string text = box.Text.Trim().TrimEnd('×').Trim();
        bool scaled = track == trkFontScale;
        int value = defaultValue;
        // The current culture is tried first, then the invariant one, so both "1,5" and "1.5" are
        // read.
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out var typed)
            || float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out typed))
            value = (int)Math.Round(scaled ? typed * 100 : typed);
        // Out-of-range input is replaced by the default, not clamped to the nearest end.
        if (value < min || value > max) value = defaultValue;
        track.Value = value;
        // The box is rewritten in its normal form, e.g. 150 becomes "1.5×".
        box.Text = scaled ? $"{value / 100f:F1}×" : $"{value}";
        // Any track other than font scale or opacity is taken as the max-tasks track.
        if (track == trkFontScale) _pendingFontScale = value / 100f;
        else if (track == trkOpacity) _pendingOpacity = value;
        else _pendingMaxTasks = value;
        _calloutPreview?.Invalidate();
    }

    private void _DigitInputFilter(object? sender, KeyPressEventArgs e)
    {
        // Only digits, both decimal separators and control keys such as Backspace get through.
        if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.' && e.KeyChar != ',')
            e.Handled = true;
    }

    private void LocalizeControl(Control control)
    {
        ThemeManager.ApplyTitleBarTheme(control.Handle, ThemeManager.IsDark);
        ThemeManager.Apply(control);
    }

    private bool HasUnsavedChanges()
    {
        // Before the dialog controls exist, there is nothing to compare.
        if (cmbTheme == null || cmbLanguage == null) return false;
        string theme = AppSettings.Theme.ToLowerInvariant();
        // Dark maps to 2, "warm" to 1 and anything else to 0; this has to follow the order of the
        // theme combo items.
        int themeIndex = theme == ThemeManager.ThemeDark ? 2 : theme == "warm" ? 1 : 0;
        bool english = AppSettings.Language == AppSettings.LanguageEnglish;
        return cmbTheme.SelectedIndex != themeIndex
            || cmbLanguage.SelectedIndex != (english ? 1 : 0)
            || !string.Equals(_pendingPlanCanvasBg, AppSettings.PlanCanvasBgColor, StringComparison.OrdinalIgnoreCase)
            || trkFontScale!.Value != (int)(AppSettings.CalloutFontScale * 100)
            || trkOpacity!.Value != AppSettings.CalloutOpacity
            || trkMaxTasks!.Value != AppSettings.CalloutMaxTasks;
    }

    private static bool TryParsePico(string? code, out Color color)
    {
        color = Color.Empty;
        if (string.IsNullOrWhiteSpace(code)) return false;
        // FromHtml throws on bad input; that gives false and Color.Empty.
        try { color = ColorTranslator.FromHtml(code!.Trim()); return true; }
        catch { return false; }
    }

    private static bool TryParsePico(string? code, out object color)
    {
        bool parsed = TryParsePico(code, out Color value);
        color = value;
        return parsed;
    }

    /// <summary>
    /// An unreadable code falls back to the theme's plan background.
    /// </summary>
    private static Color ColorFromPico(string code) => TryParsePico(code, out Color color) ? color : ThemeManager.PlanCanvasBg;

    private static PicoPaletteColors? TryParsePicoFromString(string? code) =>
        TryParsePico(code, out Color color) ? PicoPaletteColors.FromSurface(color) : null;

    // Branch e-mail: the address is kept in the settings; sending opens the mail program with it.
    private void SetBranchEmail()
    {
        var address = ShowThemedInput(L("Địa chỉ e-mail của chi nhánh:", "E-mail address of the branch:"), AppSettings.BranchEmail);
        if (address == null) return;
        AppSettings.BranchEmail = address.Trim();
        AppSettings.Save();
    }

    private void SendBranchEmailDirect()
    {
        string address = AppSettings.BranchEmail;
        // The address is asked for once; if it is cancelled or left blank, nothing is sent.
        if (string.IsNullOrWhiteSpace(address)) { SetBranchEmail(); address = AppSettings.BranchEmail; }
        if (string.IsNullOrWhiteSpace(address)) return;
        // The values are escaped so that spaces or '&' do not break the mailto query.
        string subject = Uri.EscapeDataString(projectService.Project.Name);
        string body = Uri.EscapeDataString(projectService.CurrentFilePath ?? "");
        try { Process.Start(new ProcessStartInfo($"mailto:{address}?subject={subject}&body={body}") { UseShellExecute = true }); }
        catch (Exception ex) { ShowInfo(ex.Message); }
    }

    // Backups: a copy of the saved project file in the settings folder; restoring opens one of them.
    private static string BackupFolder => Path.Combine(AppSettings.AppDataFolder, "backups");

    private void CreateBackup()
    {
        // An unsaved project first gets Save As; if that is cancelled, the check below returns.
        if (string.IsNullOrEmpty(projectService.CurrentFilePath)) SaveFileAs();
        string? path = projectService.CurrentFilePath;
        if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
        // The project is saved so that the copy holds the current edits.
        if (projectService.IsDirty) projectService.SaveProject();
        Directory.CreateDirectory(BackupFolder);
        string target = Path.Combine(BackupFolder, $"{Path.GetFileNameWithoutExtension(path)}_{DateTime.Now.ToString(DateTimeFileFormat)}{ExtProject}");
        // A name with the same timestamp is overwritten.
        File.Copy(path!, target, true);
        ThemedMessageBox.Show(L("Đã tạo bản sao lưu:\n", "Backup created:\n") + target, aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void OpenRestoreTab()
    {
        Directory.CreateDirectory(BackupFolder);
        using var dialog = new OpenFileDialog { InitialDirectory = BackupFolder, Filter = LocalizationService.ProjectFilter };
        // The discard confirmation comes only after a file has been picked.
        if (dialog.ShowDialog(this) != DialogResult.OK || !ConfirmDiscard()) return;
        OpenProject(dialog.FileName);
    }
}

/// <summary>Colours of a callout drawn on a plan background: the background, its header and its item text.</summary>
internal readonly struct PicoPaletteColors
{
    public Color Surface { get; }
    public Color Shadow { get; }
    public Color Primary { get; }

    private PicoPaletteColors(Color surface, Color shadow, Color primary)
    {
        Surface = surface;
        Shadow = shadow;
        Primary = primary;
    }

    /// <summary>Palette of an accent colour: a pale surface of it, the colour darkened for the header and the colour itself.</summary>
    public static PicoPaletteColors FromPrimary(Color primary) =>
        new(Blend(primary, Color.White, 0.85f), Blend(primary, Color.Black, 0.35f), primary);

    /// <summary>Palette on a given background: dark text on a light one, light text on a dark one.</summary>
    public static PicoPaletteColors FromSurface(Color surface) => surface.GetBrightness() < 0.5f
        ? new(surface, Color.White, Color.FromArgb(220, 220, 220))
        : new(surface, Color.FromArgb(30, 30, 30), Color.FromArgb(70, 70, 70));

    /// <summary>
    /// amount runs from 0 (from) to 1 (to): R 200 blended 0.85 toward white gives 200 + 55 × 0.85 =
    /// 246.
    /// </summary>
    private static Color Blend(Color from, Color to, float amount) => Color.FromArgb(
        (int)(from.R + (to.R - from.R) * amount), (int)(from.G + (to.G - from.G) * amount), (int)(from.B + (to.B - from.B) * amount));
}

internal static class FloorPlanControlCanvasExtensions
{
    /// <summary>Takes the plan background colour of the settings (ThemeManager.PlanCanvasBg) and repaints.</summary>
    public static void UpdateCanvasBackground(this FloorPlanControl canvas)
    {
        canvas.BackColor = ThemeManager.PlanCanvasBg;
        canvas.Invalidate();
    }
}
