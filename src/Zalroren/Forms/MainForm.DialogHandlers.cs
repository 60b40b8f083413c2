/*
 * Event handlers for the settings, layout and about dialogs, plus helper holders for drawing
 * objects and pin searches. Each handler class has public fields that the code building a dialog
 * must fill before wiring its methods to control events, because the methods dereference those
 * fields directly. Reset and save both write AppSettings, then reapply the theme, the canvas
 * background on ddz.m_canvas and ddz's language. The two pin finders create their match delegate
 * on first use and reuse it for every later sheet.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Controls;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Forms;

public partial class MainForm
{
    private sealed partial class azb
    {
        /// <summary>
        /// A confirmation other than Yes returns with nothing changed. After the defaults are
        /// restored, each dialog control is set to match them, so the dialog shows the reset values
        /// without being reopened.
        /// </summary>
        internal void OnResetClick(object? sender, EventArgs e)
        {
            if (ThemedMessageBox.Show(
            Services.LocalizationService.IsEnglish ? Properties.Resources.SettingsResetConfirmEn : Properties.Resources.SettingsResetConfirmJa,
            Properties.Resources.SettingsResetTitle,
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            AppSettings.ResetDefault();
            // In OnSaveClick, index 1 of dea means English, so 0 selects Japanese. Index 2 of deb
            // maps to ThemeDark, matching the SetTheme call below.
            dea.SelectedIndex = 0;
            deb.SelectedIndex = 2;
            ThemeManager.SetTheme(ThemeManager.ThemeDark);
            A(AppSettings.CanvasColorDefault);
            ddz.m_canvas?.UpdateCanvasBackground();
            ddz.ApplyLanguage();

            // The scale is shown as a percentage and the cast truncates. For example, 1.5 becomes
            // 150.
            ddu.Value = (int)(AppSettings.CalloutFontScale * 100f);
            ddt.Text = $"{AppSettings.CalloutFontScale.ToString("F1")}{LocalizationService.Get("TextPlaceholder")}";
            ddw.Value = AppSettings.CalloutOpacity;
            ddv.Text = $"{AppSettings.CalloutOpacity}";
            // Only the control value is clamped to 1–30; the text on the next line shows the
            // stored setting unclamped. For example, 45 gives a value of 30 and the text "45".
            ddy.Value = Math.Clamp(AppSettings.CalloutMaxTasks, 1, 30);
            ddx.Text = $"{AppSettings.CalloutMaxTasks}";
            dds?.Invalidate();

            ThemedMessageBox.Show(
            Services.LocalizationService.IsEnglish ? Properties.Resources.SettingsResetedEn : Properties.Resources.SettingsResetedJa,
            Properties.Resources.SettingsMenu,
            MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        internal void OnCloseClick(object? sender, EventArgs e) => ddp.Close();
        /// <summary>
        /// Previews the dialog's own texts in the chosen language without saving. Index 1 means
        /// English, and any other index, including -1, means Japanese. AppSettings.Language changes
        /// only in OnSaveClick.
        /// </summary>
        internal void OnLanguageChanged(object? sender, EventArgs e)
        {
            bool isEnglish = dea.SelectedIndex == 1;

            ddp.Text = isEnglish ? Zalroren.Properties.Resources.SettingsMenu_En : Zalroren.Properties.Resources.SettingsMenu_Ja;
            dec.Text = isEnglish ? Zalroren.Properties.Resources.SettingsTab_Theme_En : Zalroren.Properties.Resources.SettingsTab_Theme_Ja;
            ded.Text = isEnglish ? Zalroren.Properties.Resources.SettingsGroup_Lang_En : Zalroren.Properties.Resources.SettingsGroup_Lang_Ja;
            dee.Text = isEnglish ? Zalroren.Properties.Resources.SettingsGroup_Theme_En : Zalroren.Properties.Resources.SettingsGroup_Theme_Ja;
            def.Text = isEnglish ? Zalroren.Properties.Resources.SettingsGroup_Canvas_En : Zalroren.Properties.Resources.SettingsGroup_Canvas_Ja;
            deg.Text = isEnglish ? Zalroren.Properties.Resources.SettingsGroup_Callout_En : Zalroren.Properties.Resources.SettingsGroup_Callout_Ja;
            deh.Text = isEnglish ? Zalroren.Properties.Resources.SettingsCalloutFontScale_En : Zalroren.Properties.Resources.SettingsCalloutFontScale_Ja;
            dei.Text = isEnglish ? Zalroren.Properties.Resources.SettingsCalloutOpacity_En : Zalroren.Properties.Resources.SettingsCalloutOpacity_Ja;
            dej.Text = isEnglish ? Zalroren.Properties.Resources.SettingsCalloutMaxTasks_En : Zalroren.Properties.Resources.SettingsCalloutMaxTasks_Ja;
            dek.Text = isEnglish ? Zalroren.Properties.Resources.SettingsGroup_Quick_En : Zalroren.Properties.Resources.SettingsGroup_Quick_Ja;
            del.Text = isEnglish ? Zalroren.Properties.Resources.SettingsBtn_Save_En : Zalroren.Properties.Resources.SettingsBtn_Save_Ja;
            dem.Text = isEnglish ? Zalroren.Properties.Resources.SettingsBtn_Close_En : Zalroren.Properties.Resources.SettingsBtn_Close_Ja;
            den.Text = isEnglish ? Zalroren.Properties.Resources.SettingsGroup_Guide_En : Zalroren.Properties.Resources.SettingsGroup_Guide_Ja;
            deo.Text = isEnglish ? Zalroren.Properties.Resources.SettingsBtn_OpenHelp_En : Zalroren.Properties.Resources.SettingsBtn_OpenHelp_Ja;
            dep.Text = isEnglish ? Zalroren.Properties.Resources.SettingsBtn_QuickSettings_En : Zalroren.Properties.Resources.SettingsBtn_QuickSettings_Ja;
            deq.Text = isEnglish ? Zalroren.Properties.Resources.SettingsBtn_OpenRepo_En : Zalroren.Properties.Resources.SettingsBtn_OpenRepo_Ja;
            der.Text = isEnglish ? Zalroren.Properties.Resources.SettingsBtn_ResetDefaults_En : Zalroren.Properties.Resources.SettingsBtn_ResetDefaults_Ja;
        }
        /// <summary>
        /// Theme index 1 maps to Blue and 2 to Dark; every other index, including -1, falls through
        /// to Light. The canvas colour comes from ddr, which CanvasColorOptionHandler sets whenever
        /// a colour option is clicked.
        /// </summary>
        internal void OnSaveClick(object? sender, EventArgs e)
        {
            string lang = dea.SelectedIndex == 1 ? LocalizationService.LangEn : LocalizationService.LangJa;
            string themeColor = deb.SelectedIndex == 1 ? ThemeManager.ThemeBlue
                        : deb.SelectedIndex == 2 ? ThemeManager.ThemeDark
                        : ThemeManager.ThemeLight;

            AppSettings.Language = lang;
            AppSettings.Theme = themeColor;
            AppSettings.PlanCanvasBgColor = ddr;
            // Text that is not an integer, such as "abc", leaves the stored value unchanged. The
            // parsed value is not clamped here.
            if (int.TryParse(ddx.Text.Trim(), out int maxTasksSave))
                AppSettings.CalloutMaxTasks = maxTasksSave;
            // Settings are written before the theme and language are reapplied. The dialog closes
            // only after the user dismisses the confirmation.
            AppSettings.Save();
            ThemeManager.SetTheme(themeColor);
            ddz.m_canvas?.UpdateCanvasBackground();
            ddz.ApplyLanguage();
            ThemedMessageBox.Show(
            Services.LocalizationService.IsEnglish ? Properties.Resources.SettingsSavedEn : Properties.Resources.SettingsSavedJa,
            Properties.Resources.SettingsMenu,
            MessageBoxButtons.OK, MessageBoxIcon.Information);
            ddp.Close();
        }
    }
    /// <summary>
    /// There is one instance per colour option. A click records ColorHex in ddr, which is applied
    /// to AppSettings only when OnSaveClick runs, and repaints dds.
    /// </summary>
    private sealed class CanvasColorOptionHandler
    {
        public string ColorHex;
        public azb Settings;

        internal void OnClick(object? sender, System.EventArgs e)
        {
            Settings.ddr = ColorHex;
            Settings.A(ColorHex);
            Settings.dds?.Invalidate();
        }
    }
    /// <summary>
    /// Scrolling works by moving ContentPanel inside ViewportPanel: its Top is set to the negative
    /// scroll value, so a value of 200 shifts the content 200 px up.
    /// </summary>
    private sealed class SettingsLayoutHandler
    {
        public Form Dialog;
        public Panel ContentPanel;
        public DarkScrollBar ScrollBar;
        public Panel BorderPanel;
        public Panel ViewportPanel;
        public MainForm Owner;
        internal void OnHandleCreated(object? sender, EventArgs e) => ThemeManager.ApplyTitleBarTheme(Dialog.Handle, ThemeManager.IsDark);
        internal void OnScroll(object? sender, ScrollEventArgs e) => ContentPanel.Top = -ScrollBar.Value;
        internal void OnMouseWheel(object? sender, MouseEventArgs e)
        {
            // Integer division makes each 120-unit wheel notch scroll 40 px, while a partial delta
            // of 60 scrolls 0. Wheel-down deltas are negative, so subtracting the step increases
            // Value.
            int step = e.Delta / 120 * 40;
            // The upper bound is Maximum - LargeChange + 1. For example, a Maximum of 800 and a
            // LargeChange of 300 allow values 0–501.
            int maxValue = Math.Max(0, ScrollBar.Maximum - ScrollBar.LargeChange + 1);
            ScrollBar.Value = Math.Max(0, Math.Min(maxValue, ScrollBar.Value - step));
            ContentPanel.Top = -ScrollBar.Value;
        }
        /// <summary>
        /// The header is appended after existing controls, so the call order sets its position in
        /// ContentPanel.Controls.
        /// </summary>
        internal void AddSectionHeader(string text)
        {
            var header = new Label()
            {
                Text = text,
                Font = new Font(LayoutManager.FontName, 11.0f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary,
                AutoSize = true,
                Margin = new Padding(0, 14, 0, 6)
            };
            ContentPanel.Controls.Add(header);
        }
        /// <summary>
        /// The fixed 590 px row holds the label at x 8–193 and the value at x 198–583, leaving a 7
        /// px right edge.
        /// </summary>
        internal void AddInfoRow(string label, string value)
        {
            var row = new Panel()
            {
                Height = 25,
                Margin = new Padding(0, 1, 0, 1),
                Dock = DockStyle.None,
                Width = 590
            };
            var labelControl = new Label
            {
                Text = label,
                Font = new Font(LayoutManager.FontName, 9.0f, FontStyle.Bold),
                ForeColor = ThemeManager.Primary,
                Location = new Point(8, 2),
                Width = 185,
                TextAlign = ContentAlignment.MiddleLeft
            };
            var valueControl = new Label
            {
                Text = value,
                Font = new Font(LayoutManager.FontName, 9.0f),
                ForeColor = ThemeManager.Text,
                Location = new Point(198, 2),
                Width = 385,
                TextAlign = ContentAlignment.MiddleLeft
            };
            row.Controls.Add(labelControl);
            row.Controls.Add(valueControl);
            ContentPanel.Controls.Add(row);
        }
        internal void OnBorderPaint(object? sender, PaintEventArgs e)
        {
            using var pen = new Pen(Color.FromArgb(52, 152, 219), 1.5f);
            // Drawing to Width-1 and Height-1 keeps the right and bottom edges inside the panel's
            // bounds.
            e.Graphics.DrawRectangle(pen, 0, 0, BorderPanel.Width - 1, BorderPanel.Height - 1);
        }
        /// <summary>
        /// The scroll range is 0 to the content height, with the viewport height as the page size,
        /// and the current value is kept. The bar is hidden when the content fits; for example, 400
        /// px of content in a 500 px viewport gives an overflow of 0.
        /// </summary>
        internal void UpdateScrollBar()
        {
            int viewportHeight = ViewportPanel.ClientSize.Height;
            int contentHeight = ContentPanel.Height;
            int overflow = Math.Max(0, contentHeight - viewportHeight);
            ScrollBar.SetScrollInfo(0, contentHeight, viewportHeight, ScrollBar.Value);
            ScrollBar.Visible = overflow > 0;
        }
        /// <summary>
        /// Either size change alters the overflow, so both of these handlers recompute the bar.
        /// </summary>
        internal void OnContentSizeChanged(object? sender, EventArgs e) => this.UpdateScrollBar();
        internal void OnViewportResize(object? sender, EventArgs e) => this.UpdateScrollBar();
        /// <summary>
        /// The customize dialog is modal over Dialog and is disposed afterwards. Only an OK result
        /// updates the owner's quick access.
        /// </summary>
        internal void OnCustomizeClick(object? sender, EventArgs e)
        {
            using var dialog = new QuickAccessCustomizeDialog();
            if (dialog.ShowDialog(Dialog) == DialogResult.OK)
                Owner.UpdateQuickAccessCustomization();
        }
        internal void OnCloseClick(object? sender, EventArgs e) => Dialog.Close();
    }
    /// <summary>
    /// The title bar theme is applied both when the handle is created and whenever a theme is
    /// applied, so it follows later dark/light switches.
    /// </summary>
    private sealed class AboutDialogHandler
    {
        public Form Dialog;
        public LinkLabel UpdateLink;
        public Label VersionLabel;
        internal void OnHandleCreated(object? sender, EventArgs e) => ThemeManager.ApplyTitleBarTheme(Dialog.Handle, ThemeManager.IsDark);
        internal void OnThemeApplied(object? sender, EventArgs e) => ThemeManager.ApplyTitleBarTheme(Dialog.Handle, ThemeManager.IsDark);
        /// <summary>
        /// Runs on every layout of the version label, so the link stays 12 px to the right of the
        /// label's current right edge.
        /// </summary>
        internal void OnVersionLabelLayout(object? sender, EventArgs e) => UpdateLink.Location = new Point(VersionLabel.Right + 12, VersionLabel.Top);
        internal void OnUpdateLinkClicked(object? sender, EventArgs e) => UpdateService.ShowUpdateDialog(Dialog);
    }
    /// <summary>
    /// Groups the GDI objects used for one drawing pass. The struct has no disposal of its own, so
    /// whoever creates these objects must dispose them.
    /// </summary>
    private struct DrawingContext
    {
        public Graphics Graphics;
        public Font Font;
        public SolidBrush TextBrush;
        public Pen BorderPen;
        public SolidBrush BackgroundBrush;
        public StringFormat Format;
    }
    /// <summary>
    /// ContainsPin returns true when any pin on the sheet has TargetPin's Id. The first call stores
    /// HasSameId in IdMatch through ??=, and later sheets reuse it; a predicate assigned beforehand
    /// is used instead. TargetPin must be set before any sheet with pins is checked.
    /// </summary>
    private sealed class PinOwnerFinder
    {
        public Pin TargetPin;
        public Func<Pin, bool> IdMatch;
        internal bool ContainsPin(FloorPlanSheet sheet) => sheet.Pins.Any(IdMatch ??= HasSameId);
        internal bool HasSameId(Pin pin) => pin.Id == TargetPin.Id;
    }
    /// <summary>
    /// Same matching as PinOwnerFinder: it compares by Id and caches HasSameId in IdMatch on first
    /// use.
    /// </summary>
    private sealed class PinSheetFinder
    {
        public Pin TargetPin;
        public Func<Pin, bool> IdMatch;
        internal bool ContainsPin(FloorPlanSheet sheet) => sheet.Pins.Any(IdMatch ??= HasSameId);
        internal bool HasSameId(Pin pin) => pin.Id == TargetPin.Id;
    }
}
