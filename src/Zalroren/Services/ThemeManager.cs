/*
 * Works out whether the UI should be dark or light, provides the matching colour palette, and
 * paints WinForms control trees and native title bars to match. The stored theme setting is
 * resolved by Detect into the shared IsDark flag, either directly or by reading the system
 * preference from the registry. Every colour getter reads that flag each time it is called, so
 * after SetTheme, NotifyChanged or a system preference change raises ThemeChanged, a listener must
 * call Apply again to repaint existing controls. The same class also draws the shield logo and the
 * header brand image as bitmaps that belong to the caller.
 */
namespace Zalroren.Services;

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;

/// <summary>
/// Windows theme support — follows system dark/light by default, user can override.
/// Reads the registry to detect the system theme, and uses DWM attributes for native title bars.
/// </summary>
public static class ThemeManager {
    /// <summary>
    /// Returns an HRESULT, where zero means success; ApplyTitleBarTheme retries with the older
    /// attribute id only when this call returns nonzero.
    /// </summary>
    [DllImport("dwmapi.dll", EntryPoint = "DwmSetWindowAttribute")]
    private static extern int DwmSetWindowAttribute(nint p0, int p1, ref int p2, int p3);

    /// <summary>
    /// SetDarkControlTheme passes null as the sub-id list, so only the sub-app name picks the
    /// visual style.
    /// </summary>
    [DllImport("uxtheme.dll", EntryPoint = "SetWindowTheme", ExactSpelling = true, CharSet = CharSet.Unicode)]
    public static extern int SetWindowTheme(nint hWnd, string pszSubAppName, string? pszSubIdList);

    /// <summary>
    /// Attribute id 20 is tried first and 19 is the fallback, each given a 1 or 0 flag the size of
    /// an int.
    /// </summary>
    private const int DWMWA_USE_IMMERSIVE_DARK_MODE_BEFORE_20H1 = 19;
    private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;

    /// <summary>
    /// Does nothing for a zero handle or a major OS version below 10, and swallows any native
    /// failure, so a window can keep its default title bar without any error being reported.
    /// </summary>
    public static void ApplyTitleBarTheme(nint handle, bool isDark) {
        if (Environment.OSVersion.Version.Major >= 10 && handle != IntPtr.Zero) {
            try {
                int val = isDark ? 1 : 0;
                if (DwmSetWindowAttribute(handle, DWMWA_USE_IMMERSIVE_DARK_MODE, ref val, sizeof(int)) != 0) {
                    DwmSetWindowAttribute(handle, DWMWA_USE_IMMERSIVE_DARK_MODE_BEFORE_20H1, ref val, sizeof(int));
                }
            } catch { /* suppressed native HWND/DWM style application */ }
        }
    }

    /// <summary>
    /// Picks one of two sub-app names from the current IsDark value, so this must run again after a
    /// theme change to restyle a handle.
    /// </summary>
    public static void SetDarkControlTheme(nint handle) {
        if (Environment.OSVersion.Version.Major >= 10 && handle != IntPtr.Zero) {
            try {
                SetWindowTheme(handle, IsDark ? global::aua.ben.Rt() : global::aua.ben.RT(), null);
            } catch { /* suppressed native HWND visual styling injection */ }
        }
    }

    /// <summary>
    /// Only Detect writes this flag, and every palette getter below reads it at call time.
    /// </summary>
    public static bool IsDark { get; private set; }

    /// <summary>
    /// Raised with a null sender. SetTheme always raises it, while NotifyChanged and the system
    /// preference handler raise it only when IsDark actually flips.
    /// </summary>
    public static event EventHandler? ThemeChanged;

    /// <summary>
    /// Detect runs before the subscription so that IsDark is already valid when any colour is first
    /// read.
    /// </summary>
    static ThemeManager() {
        Detect();
        try {
            global::Microsoft.Win32.SystemEvents.UserPreferenceChanged += (s, e) => {
                // The system change is followed only while the stored theme equals this one name;
                // with an explicit dark, light or warm choice, system changes are ignored.
                if (global::Zalroren.Services.AppSettings.Theme.Equals(global::aua.ben.Bw(), StringComparison.OrdinalIgnoreCase)) {
                    bool oldDark = IsDark;
                    Detect();
                    if (oldDark != IsDark) {
                        ThemeChanged?.Invoke(null, EventArgs.Empty);
                    }
                }
            };
        } catch { /* suppressed static constructor event subscription failure */ }
    }

    /// <summary>
    /// Tries the first value name and falls back to the second. Only an integer counts, and 0 means
    /// dark, so 0 gives true and 1 gives false. A missing key, a non-integer value or any exception
    /// gives false, which means light.
    /// </summary>
    public static bool GetSystemIsDark() {
        try {
            using var key = global::Microsoft.Win32.Registry.CurrentUser.OpenSubKey(global::aua.ben.RU());
            if (key != null) {
                var val = key.GetValue(global::aua.ben.Ru()) ?? key.GetValue(global::aua.ben.RV());
                if (val is int i) {
                    return i == 0;
                }
            }
        } catch { /* suppressed theme detection registry lookup failure */ }
        return false;
    }

    /// <summary>Read theme setting and resolve Auto to actual system theme.</summary>
    public static void Detect() {
        // Example: a Theme of "warm" (ThemeBlue) sets IsDark to false whatever the system uses,
        // and any name not matched here falls through to the registry lookup.
        string pref = global::Zalroren.Services.AppSettings.Theme;
        if (pref.Equals(global::aua.ben.Rv(), StringComparison.OrdinalIgnoreCase)) {
            IsDark = true;
        } else if (pref.Equals(global::aua.ben.RW(), StringComparison.OrdinalIgnoreCase) || pref.Equals(ThemeBlue, StringComparison.OrdinalIgnoreCase)) {
            IsDark = false;
        } else {
            // Follow device
            IsDark = GetSystemIsDark();
        }
    }

    /// <summary>Set dark mode on/off.</summary>
    public static void SetDark(bool dark) {
        // Writes an explicit name, so toggling while the app follows the system leaves it on a
        // fixed theme from then on.
        SetTheme(dark ? global::aua.ben.Rv() : global::aua.ben.RW());
    }

    /// <summary>Toggle between dark and light.</summary>
    public static void ToggleDark() {
        SetDark(!IsDark);
    }

    /// <summary>Set theme by name, store it in the settings and notify listeners.</summary>
    public static void SetTheme(string theme) {
        // The order matters: Detect reads AppSettings.Theme, so the new value must be assigned
        // before Detect runs. The event is raised even when the resolved darkness did not change.
        global::Zalroren.Services.AppSettings.Theme = theme;
        global::Zalroren.Services.AppSettings.Save();
        Detect();
        ThemeChanged?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>Re-detect device theme without changing user preference. Fires ThemeChanged only if actually changed.</summary>
    public static void NotifyChanged() {
        // Compares the value from before and after Detect so that listeners are not asked to
        // repaint when nothing changed.
        bool oldDark = IsDark;
        Detect();
        if (oldDark != IsDark) {
            ThemeChanged?.Invoke(null, EventArgs.Empty);
        }
    }

    // -- Colors --

    public static Color Background => IsDark ? Color.FromArgb(30, 30, 30) : Color.White;
    /// <summary>
    /// These getters return a new value on every read, so any colour a caller has stored keeps its
    /// old theme until Apply runs again.
    /// </summary>
    public static Color Surface => IsDark ? Color.FromArgb(37, 37, 38) : Color.FromArgb(245, 247, 250);
    public static Color SurfaceAlt => IsDark ? Color.FromArgb(45, 45, 48) : Color.FromArgb(236, 240, 241);
    /// <summary>
    /// Primary and PrimaryDark are the same in both themes, which lets ApplyToControl recognise
    /// accent-coloured panels, labels and buttons on every pass.
    /// </summary>
    public static Color Primary => Color.FromArgb(41, 128, 185);
    public static Color PrimaryDark => Color.FromArgb(26, 82, 118);
    public static Color Text => IsDark ? Color.FromArgb(220, 220, 220) : Color.FromArgb(30, 30, 30);
    public static Color TextMuted => IsDark ? Color.FromArgb(140, 140, 140) : Color.FromArgb(100, 100, 100);
    public static Color Border => IsDark ? Color.FromArgb(60, 60, 60) : Color.FromArgb(200, 200, 200);
    public static Color GridRow => IsDark ? Color.FromArgb(37, 37, 38) : Color.White;
    public static Color GridRowAlt => IsDark ? Color.FromArgb(45, 45, 48) : Color.FromArgb(248, 249, 250);
    public static Color CanvasBg => IsDark ? Color.FromArgb(25, 25, 25) : Color.FromArgb(230, 230, 230);
    public static Color MenuBg => Surface;
    public static Color TextPrimary => Text;
    public static Color Secondary => TextMuted;
    public static Color AccentDark => PrimaryDark;
    public static Color DangerText => IsDark ? Color.FromArgb(255, 110, 100) : Color.FromArgb(192, 57, 43);

    // -- Theme names stored in the settings --

    public static string ThemeDark => global::aua.ben.Rv();
    public static string ThemeLight => global::aua.ben.RW();
    /// <summary>
    /// Detect treats this name as light, so it only changes colours that other code reads from the
    /// stored setting.
    /// </summary>
    public static string ThemeBlue => "warm";

    // Returns the plan canvas background color override; falls back to CanvasBg.
    public static Color PlanCanvasBg {
        get {
            // A non-empty override wins in both themes. For example "#191919" parses to RGB
            // 25,25,25, while text that cannot be parsed silently falls back to CanvasBg.
            string override_ = global::Zalroren.Services.AppSettings.PlanCanvasBgColor;
            if (!string.IsNullOrEmpty(override_)) {
                try { return System.Drawing.ColorTranslator.FromHtml(override_); }
                catch { /* suppressed CSS hex color parser exception */ }
            }
            return CanvasBg;
        }
    }
    public static Color HeaderBg => Primary;
    public static Color TabSelected => IsDark ? Color.FromArgb(37, 37, 38) : Color.White;
    public static Color TabUnselected => IsDark ? Color.FromArgb(50, 50, 50) : Color.FromArgb(220, 222, 226);
    public static Color TabText => IsDark ? Color.FromArgb(200, 200, 200) : Color.FromArgb(70, 70, 70);

    /// <summary>Apply theme colors recursively to a control tree.</summary>
    public static void Apply(global::System.Windows.Forms.Control root) {
        // Visits the tree pre-order, parent before children. Only controls present at the time of
        // the call are themed, so controls added later need their own Apply call.
        ApplyToControl(root);
        foreach (global::System.Windows.Forms.Control child in root.Controls) {
            Apply(child);
        }
    }

    private static void ApplyToControl(global::System.Windows.Forms.Control ctrl) {
        // Forms, panels and other scrollable containers get the native themed style only if their
        // handle already exists.
        if (ctrl is global::System.Windows.Forms.ScrollableControl sc && sc.IsHandleCreated) {
            SetDarkControlTheme(sc.Handle);
        }

        // The case order is required because the first matching type wins. MenuStrip and
        // ContextMenuStrip derive from ToolStrip, and TabPage derives from Panel, so they must
        // come before those cases.
        switch (ctrl) {
            case global::System.Windows.Forms.Form f:
                f.BackColor = Surface;
                f.ForeColor = Text;
                if (f.IsHandleCreated) {
                    ApplyTitleBarTheme(f.Handle, IsDark);
                }
                // Both handlers read IsDark when the event fires, so the title bar matches the
                // theme current at creation or first display.
                f.HandleCreated += (s, e) => ApplyTitleBarTheme(f.Handle, IsDark);
                f.Shown += (s, e) => ApplyTitleBarTheme(f.Handle, IsDark);
                break;
            case global::System.Windows.Forms.ScrollBar sb:
                if (sb.IsHandleCreated) SetDarkControlTheme(sb.Handle);
                else sb.HandleCreated += (s, e) => SetDarkControlTheme(sb.Handle); // a handle made before its grid's stays on Mono's parking window: the bar never shows
                break;
            case global::System.Windows.Forms.MenuStrip ms:
                ms.BackColor = Surface;
                ms.ForeColor = Text;
                ms.Renderer = new DarkToolStripRenderer();
                ApplyMenuItems(ms.Items);
                break;
            case global::System.Windows.Forms.ContextMenuStrip ctx:
                ctx.BackColor = Surface;
                ctx.ForeColor = Text;
                ctx.Renderer = new DarkToolStripRenderer();
                ApplyMenuItems(ctx.Items);
                break;
            case global::System.Windows.Forms.ToolStrip ts:
                ts.BackColor = SurfaceAlt;
                ts.ForeColor = Text;
                ts.Renderer = new DarkToolStripRenderer();
                ApplyMenuItems(ts.Items);
                break;
            // Column headers turn dark blue in dark mode and use the Primary blue in light mode.
            // Selection colours are copied from the normal colours so that selecting a row does
            // not recolour the headers.
            case global::System.Windows.Forms.DataGridView dgv:
                dgv.BackgroundColor = Background;
                dgv.DefaultCellStyle.BackColor = GridRow;
                dgv.DefaultCellStyle.ForeColor = Text;
                dgv.AlternatingRowsDefaultCellStyle.BackColor = GridRowAlt;
                dgv.AlternatingRowsDefaultCellStyle.ForeColor = Text;
                dgv.GridColor = Border;
                dgv.RowHeadersBorderStyle = global::System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
                dgv.ColumnHeadersBorderStyle = global::System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;

                dgv.RowHeadersDefaultCellStyle.BackColor = SurfaceAlt;
                dgv.RowHeadersDefaultCellStyle.ForeColor = TextMuted;
                dgv.RowHeadersDefaultCellStyle.SelectionBackColor = Primary;
                dgv.RowHeadersDefaultCellStyle.SelectionForeColor = Color.White;

                dgv.ColumnHeadersDefaultCellStyle.BackColor = IsDark ? Color.FromArgb(32, 64, 96) : Color.FromArgb(41, 128, 185);
                dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
                dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = dgv.ColumnHeadersDefaultCellStyle.BackColor;
                dgv.ColumnHeadersDefaultCellStyle.SelectionForeColor = Color.White;

                // Without this, the header cell styles set above are ignored in favour of the
                // system's header rendering.
                dgv.EnableHeadersVisualStyles = false;

                // Explicitly paint default cell background and cell text so unselected cells follow dark mode
                dgv.RowTemplate.DefaultCellStyle.BackColor = GridRow;
                dgv.RowTemplate.DefaultCellStyle.ForeColor = Text;
                // Example: row 0 gets GridRow and row 1 gets GridRowAlt. The per-row style
                // overrides the alternating style, while rows added later use RowTemplate plus
                // AlternatingRowsDefaultCellStyle.
                for (int i = 0; i < dgv.Rows.Count; i++) {
                    var row = dgv.Rows[i];
                    row.DefaultCellStyle.BackColor = (i % 2 == 0) ? GridRow : GridRowAlt;
                    row.DefaultCellStyle.ForeColor = Text;
                }

                if (dgv.IsHandleCreated) {
                    SetDarkControlTheme(dgv.Handle);
                }
                break;
            case global::System.Windows.Forms.TabPage tp:
                tp.BackColor = Surface;
                tp.ForeColor = Text;
                break;
            case global::System.Windows.Forms.TabControl tc:
                tc.BackColor = Surface;
                tc.ForeColor = Text;
                break;
            // This case also catches the halves of a SplitContainer, which derive from Panel. They
            // become Surface while the container itself takes Border, which leaves the splitter
            // bar visible.
            case global::System.Windows.Forms.Panel pan:
                // Panels already coloured Primary or PrimaryDark keep their accent colour.
                if (pan.BackColor != Primary && pan.BackColor != PrimaryDark) {
                    pan.BackColor = Surface;
                }
                break;
            case global::System.Windows.Forms.TextBox tb:
                tb.BackColor = Background;
                tb.ForeColor = Text;
                break;
            case global::System.Windows.Forms.ComboBox cb:
                cb.BackColor = IsDark ? Color.FromArgb(42, 45, 50) : Color.White;
                cb.ForeColor = Text;
                cb.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
                break;
            case global::System.Windows.Forms.TrackBar trk:
                trk.BackColor = IsDark ? Color.FromArgb(30, 30, 32) : Color.FromArgb(240, 240, 240);
                trk.ForeColor = Text;
                SetDarkControlTheme(trk.Handle);
                break;
            case global::System.Windows.Forms.Label lbl:
                // Labels sitting on a Primary background keep their own text colour.
                if (lbl.BackColor != Primary) {
                    lbl.ForeColor = Text;
                }
                break;
            case global::System.Windows.Forms.Button btn:
                // Buttons coloured Primary, PrimaryDark or the light-theme danger red keep their
                // colours; all other buttons are restyled.
                if (btn.BackColor != Primary && btn.BackColor != PrimaryDark && btn.BackColor != Color.FromArgb(192, 57, 43)) {
                    btn.BackColor = SurfaceAlt;
                    btn.ForeColor = Text;
                    btn.FlatAppearance.BorderColor = Border;
                }
                break;
            case global::System.Windows.Forms.CheckBox chk:
                UpdateCheckBoxColor(chk);
                // Removing the handler before adding it keeps exactly one handler on each
                // checkbox, however many times Apply runs.
                chk.CheckedChanged -= Chk_CheckedChanged;
                chk.CheckedChanged += Chk_CheckedChanged;
                break;
            case global::System.Windows.Forms.SplitContainer split:
                split.BackColor = Border;
                break;
            case global::System.Windows.Forms.GroupBox gb:
                gb.ForeColor = Text;
                HookGroupBoxPaint(gb);
                break;
        }
    }

    private static void HookGroupBoxPaint(global::System.Windows.Forms.GroupBox gb) {
        // The same remove-then-add pattern stops repeated Apply calls from drawing the frame more
        // than once.
        gb.Paint -= GroupBox_Paint;
        gb.Paint += GroupBox_Paint;
    }

    /// <summary>
    /// Draws on top of the default group box frame. In light mode it returns at once, so switching
    /// back to light restores the default look on the next repaint.
    /// </summary>
    private static void GroupBox_Paint(object? sender, global::System.Windows.Forms.PaintEventArgs pe) {
        if (sender is not global::System.Windows.Forms.GroupBox gb) {
            return;
        }

        if (!IsDark) {
            return;
        }

        var g = pe.Graphics;
        string text = gb.Text;
        var font = gb.Font;
        var textColor = Text;
        var borderColor = Border;
        var bgColor = gb.Parent?.BackColor ?? Surface;

        // The caption height comes from a fixed sample string rather than gb.Text, so the frame
        // sits at the same height even when the caption is empty. Example: a height of 16 gives an
        // offset of 8, so the line passes through the middle of the caption.
        int tHeight = global::System.Windows.Forms.TextRenderer.MeasureText(global::aua.ben.Rw(), font).Height;
        int tOffset = tHeight / 2;
        var rect = new global::System.Drawing.Rectangle(0, tOffset, gb.Width - 1, gb.Height - tOffset - 1);

        // The 2px pen in the parent's colour covers the native frame first, and the 1px border
        // colour is then drawn over its centre.
        using (var bgPen = new Pen(bgColor, 2f)) {
            g.DrawRectangle(bgPen, rect);
        }
        using (var borderPen = new Pen(borderColor, 1f)) {
            g.DrawRectangle(borderPen, rect);
        }

        if (!string.IsNullOrEmpty(text)) {
            var size = global::System.Windows.Forms.TextRenderer.MeasureText(text, font);
            // Filling behind the caption from x 8, four pixels wider than the text, erases the
            // border line behind it before the text is drawn at x 10.
            var tRect = new global::System.Drawing.Rectangle(8, 0, size.Width + 4, tHeight);
            using (var backBrush = new SolidBrush(bgColor)) {
                g.FillRectangle(backBrush, tRect);
            }
            global::System.Windows.Forms.TextRenderer.DrawText(g, text, font, new global::System.Drawing.Point(10, 0), textColor);
        }
    }

    private static void Chk_CheckedChanged(object? sender, EventArgs e) {
        if (sender is global::System.Windows.Forms.CheckBox chk) {
            UpdateCheckBoxColor(chk);
        }
    }

    public static void UpdateCheckBoxColor(global::System.Windows.Forms.CheckBox chk) {
        chk.FlatAppearance.CheckedBackColor = Color.FromArgb(39, 174, 96);
        if (chk.Checked) {
            chk.ForeColor = Color.FromArgb(46, 204, 113);
            chk.FlatAppearance.BorderColor = Color.FromArgb(46, 204, 113);
        } else {
            chk.ForeColor = Text;
            chk.FlatAppearance.BorderColor = Border;
        }
    }

    /// <summary>
    /// Recurses into every drop-down level and gives each drop-down its own renderer, so nested
    /// menus match the top-level strip.
    /// </summary>
    public static void ApplyMenuItems(global::System.Windows.Forms.ToolStripItemCollection items) {
        foreach (global::System.Windows.Forms.ToolStripItem item in items) {
            item.BackColor = Surface;
            item.ForeColor = Text;
            if (item is global::System.Windows.Forms.ToolStripDropDownItem dd) {
                if (dd.DropDown != null) {
                    dd.DropDown.BackColor = Surface;
                    dd.DropDown.ForeColor = Text;
                    dd.DropDown.Renderer = new DarkToolStripRenderer();
                }
                ApplyMenuItems(dd.DropDownItems);
            }
        }
    }

    // -- T.C.V. app logo vector renderer --

    // Renders the Zalroren T.C.V. shield logo from vector curves.
    public static System.Drawing.Bitmap RenderTCVAppLogo(int width, int height) {
        // A width or height of zero or less falls back to 64. Unequal sizes stretch the square
        // drawing.
        if (width <= 0) {
            width = 64;
        }

        if (height <= 0) {
            height = 64;
        }

        // Draw at 4x and downscale for sharp anti-aliased edges
        int scale = 4;

        // The canvas is 256 by 256. ScaleTransform(4) lets all the shape coordinates below stay in
        // a 64 by 64 space.
        int drawSize = 64 * scale;
        using var hi = new System.Drawing.Bitmap(drawSize, drawSize, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        System.Drawing.Bitmap small;
        using (var g = System.Drawing.Graphics.FromImage(hi)) {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            float s = scale;
            g.ScaleTransform(s, s);

            // Brand gradient along the diagonal
            using var gradient = new System.Drawing.Drawing2D.LinearGradientBrush(
                new System.Drawing.PointF(0, 0), new System.Drawing.PointF(64, 64),
                System.Drawing.ColorTranslator.FromHtml(global::aua.ben.RX()), System.Drawing.ColorTranslator.FromHtml(global::aua.ben.Rx())
            );

            // Second gradient for the center dot
            using var innerGradient = new System.Drawing.Drawing2D.LinearGradientBrush(
                new System.Drawing.PointF(27, 27), new System.Drawing.PointF(37, 37),
                System.Drawing.ColorTranslator.FromHtml(global::aua.ben.RY()), System.Drawing.ColorTranslator.FromHtml(global::aua.ben.Ry())
            );
            var shield = new System.Drawing.PointF[] {
                new(32, 6), new(54, 18), new(54, 44), new(32, 58), new(10, 44), new(10, 18)
            };
            // Alpha 204 of 255 makes the shield fill about 80 percent opaque, so the background
            // shows through slightly.
            using (var bg = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(204, 14, 22, 38))) {
                g.FillPolygon(bg, shield);
            }
            var borderPen2 = new Pen(System.Drawing.ColorTranslator.FromHtml(global::aua.ben.RX()), 2f) { StartCap = System.Drawing.Drawing2D.LineCap.Round, EndCap = System.Drawing.Drawing2D.LineCap.Round };
            using (borderPen2) {
                g.DrawLine(borderPen2, 10, 29, 32, 17);
                g.DrawLine(borderPen2, 18, 13.6f, 18, 39.6f);
            }
            // The order of drawing sets the layering: first the fill, then the two accent strokes,
            // then the outline over them. The spokes come next and the centre dot is drawn last,
            // on top.
            using (var outlinePen = new Pen(gradient, 3f) { LineJoin = System.Drawing.Drawing2D.LineJoin.Round }) {
                g.DrawPolygon(outlinePen, shield);
            }
            using var centerLines = new Pen(gradient, 2.5f) { StartCap = System.Drawing.Drawing2D.LineCap.Round, EndCap = System.Drawing.Drawing2D.LineCap.Round, LineJoin = System.Drawing.Drawing2D.LineJoin.Round };
            // Three spokes run from the centre at 32,32 to the top vertex and to the two lower
            // vertices.
            g.DrawLines(centerLines, new System.Drawing.PointF[] { new(32, 6), new(32, 32), new(54, 44) });
            g.DrawLine(centerLines, 32, 32, 10, 44);
            g.FillEllipse(innerGradient, 27, 27, 10, 10);
        }
        // The caller owns and must dispose the returned bitmap; the high-resolution canvas is
        // disposed here.
        small = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        using (var g2 = System.Drawing.Graphics.FromImage(small)) {
            g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g2.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            g2.DrawImage(hi, 0, 0, width, height);
        }
        return small;
    }

    // Renders the T.C.V. icon with a two-line wordmark for the GUI header.
    public static System.Drawing.Bitmap RenderTCVAppBrandLogo(int width = 160, int height = 60, bool transparentBg = false) {
        if (width <= 0) {
            width = 160;
        }

        if (height <= 0) {
            height = 60;
        }

        var bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        using (var g = System.Drawing.Graphics.FromImage(bmp)) {
            g.Clear(transparentBg ? System.Drawing.Color.Transparent : System.Drawing.Color.White);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

            // Example: at the default height of 60, the icon is min(48, 44) = 44 pixels high,
            // drawn at y 8. At a height of 30 it is 18 pixels high, drawn at y 6.
            int iconSize = Math.Min(height - 12, 44);
            int iconY = (height - iconSize) / 2;

            // The icon is rendered at twice its final size and then drawn smaller, which gives a
            // second round of smoothing. The temporary bitmap is disposed after drawing.
            using (var icon = RenderTCVAppLogo(iconSize * 2, iconSize * 2)) {
                g.DrawImage(icon, 8, iconY, iconSize, iconSize);

                // With a 44 px icon the text starts at x 60. Font sizes are fixed, so the two
                // lines keep the same size whatever the bitmap height.
                int textX = 8 + iconSize + 8;
                using var redBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(220, 50, 50));
                using var gray = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, 110, 120));
                using var bigFont = new System.Drawing.Font(global::aua.ben.PV(), 12, System.Drawing.FontStyle.Bold);
                using var smallFont = new System.Drawing.Font(global::aua.ben.PV(), (float)6.8, System.Drawing.FontStyle.Italic);
                g.DrawString(global::aua.ben.PW(), bigFont, redBrush, textX, iconY + 1);
                g.DrawString(global::aua.ben.Pw(), smallFont, gray, textX, iconY + 24);
            }
        }

        // The caller owns the returned bitmap and must dispose it.
        return bmp;
    }
}
