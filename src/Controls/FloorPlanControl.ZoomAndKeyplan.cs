/*
 * Maps between screen pixels and positions relative to the loaded plan image dut, whose on-screen
 * rectangle comes from the zoom factor dvz and the pan offset dwa. It changes those two values
 * through wheel zoom, several fit modes, a fixed zoom and centring on a pin. GetImageRectangle is
 * the single source of that rectangle, so RelativeToScreen, ScreenToRelative and the hit test in
 * GetPinAtPosition follow every zoom or pan change. Most zoom setters clamp dvz to 0.05–20 and
 * then call UpdateScrollBars, Invalidate and duj in that order. Static helpers render a
 * letterboxed keyplan thumbnail of a sheet image with pin shapes and numbered badges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>
/// Display control for a floor plan with zoom, pan, and pin placement.
/// </summary>
public partial class FloorPlanControl : UserControl
{
    /// <summary>
    /// Zooms one fixed step per wheel event about the cursor, so the image point under the mouse
    /// stays under it; only the sign of Delta is used, not its size.
    /// </summary>
    private void OnCanvasMouseWheel(object? sender, MouseEventArgs e)
    {
        // ZoomLock guard
        if (ZoomLocked)
        {
            // When ZoomLocked is set, the wheel only shows a localized notice and leaves dvz and
            // dwa unchanged.
            ShowHotkeyHud(
                LocalizationService.IsEnglish
                    ? "Zoom locked"
                    : "Đã khóa thu phóng",
                "",
                icon: "S"
            );
            return;
        }

        // Without an image or with a collapsed control there is nothing to zoom, and the relative
        // position below would divide by zero.
        if (dut is null || Width <= 0 || Height <= 0) return;

        var rect = GetImageRectangle();
        if (rect.Width <= 0 || rect.Height <= 0) return;

        // Cursor position as a fraction of the current image rectangle, measured before the zoom
        // changes; values outside 0–1 occur when the cursor is off the image.
        float relX = (e.X - rect.X) / rect.Width;
        float relY = (e.Y - rect.Y) / rect.Height;

        // Up-scroll multiplies by 1.12 and down-scroll by 0.88, which are not inverse steps: 1 ×
        // 1.12 × 0.88 = 0.9856, so alternating notches drift slowly downward.
        float zoomFactor = e.Delta > 0 ? 1.12f : 0.88f;
        float newZoom = Math.Clamp(dvz * zoomFactor, 0.05f, 20f);

        // At a clamp limit the product clamps back to the same value, e.g. dvz 20 × 1.12 clamps to
        // 20, so the method stops here without repainting or invoking duj.
        if (Math.Abs(newZoom - dvz) < 0.0001f) return;

        float scaledWidth = dut.Width * newZoom;
        float scaledHeight = dut.Height * newZoom;

        // Solves GetImageRectangle's x = (Width − scaledWidth)/2 + dwa.X for the pan that keeps x
        // + relX × scaledWidth equal to e.X. Example: Width 800, image 1000 px, zoom 0.5→0.56,
        // cursor at 400 on the image centre (relX 0.5): scaledWidth 560, dwa.X = 400 − 280 − 120 =
        // 0.
        dwa.X = e.X - relX * scaledWidth - (Width - scaledWidth) / 2f;
        dwa.Y = e.Y - relY * scaledHeight - (Height - scaledHeight) / 2f;

        // dvz is assigned only after the pan is computed from newZoom; scroll bars are then
        // refreshed from both new values before the repaint.
        dvz = newZoom;
        UpdateScrollBars();
        Invalidate();
        duj?.Invoke();
    }


    /// <summary>
    /// Returns the pin whose marker or shape contains the screen point, testing from the end of duu
    /// so later entries win where several overlap; returns null when none match.
    /// </summary>
    private Pin? GetPinAtPosition(Point screenPoint)
    {
        for (int i = duu.Count - 1; i >= 0; i--)
        {
            var pin = duu[i];
            var mk = GetActiveMarkup(pin);
            // A negative relative coordinate marks a pin with no position on the active plan, so
            // it cannot be hit.
            if (mk.RelX < 0 || mk.RelY < 0) continue;

            Point pinScreen;
            // The anchor for the grab radius is the first vertex for point-based shapes, the
            // middle of the box for a two-point line, and RelX/RelY otherwise.
            if ((mk.ShapeType == PinShapeType.Polygon || mk.ShapeType == PinShapeType.Cloud || mk.ShapeType == PinShapeType.Line) && mk.RelPoints != null && mk.RelPoints.Count > 0)
                pinScreen = RelativeToScreen(mk.RelPoints[0].X, mk.RelPoints[0].Y);
            else if (mk.ShapeType == PinShapeType.Line)
                pinScreen = RelativeToScreen(mk.RelX + mk.RelWidth / 2f, mk.RelY + mk.RelHeight / 2f);
            else
                pinScreen = RelativeToScreen(mk.RelX, mk.RelY);

            int dx = screenPoint.X - pinScreen.X;
            int dy = screenPoint.Y - pinScreen.Y;
            // Any pin within 19 pixels of its anchor is hit first, whatever its shape; comparing
            // squared distances avoids a square root.
            if (dx * dx + dy * dy <= 19 * 19) return pin;

            // Rectangle bounds are rebuilt in screen pixels from the relative box; truncation to
            // int can shift edges by up to one pixel.
            if (mk.ShapeType == PinShapeType.Rectangle && mk.RelWidth > 0 && mk.RelHeight > 0)
            {
                var rect = GetImageRectangle();
                int sx = (int)(rect.X + mk.RelX * rect.Width);
                int sy = (int)(rect.Y + mk.RelY * rect.Height);
                int sw = (int)(mk.RelWidth * rect.Width);
                int sh = (int)(mk.RelHeight * rect.Height);
                var r = new Rectangle(sx, sy, sw, sh);
                if (r.Contains(screenPoint)) return pin;
            }
            else if (mk.ShapeType == PinShapeType.Circle && mk.RelWidth > 0)
            {
                var center = RelativeToScreen(mk.RelX, mk.RelY);
                var rect = GetImageRectangle();
                // The circle radius is RelWidth scaled by the image width only, matching
                // DrawKeyplanShapeGeometry; the extra 4 pixels widen the clickable rim. Example:
                // RelWidth 0.05 on a 1000-pixel-wide image gives r 50, hit up to 54 pixels from
                // the centre.
                float r = mk.RelWidth * rect.Width;
                int ddx = screenPoint.X - center.X;
                int ddy = screenPoint.Y - center.Y;
                if (ddx * ddx + ddy * ddy <= (r + 4f) * (r + 4f)) return pin;
            }
            else if (mk.ShapeType == PinShapeType.Arrow)
            {
                var a = RelativeToScreen(mk.RelX, mk.RelY);
                var b = RelativeToScreen(mk.RelX + mk.RelWidth, mk.RelY + mk.RelHeight);
                // Arrows and lines count as hit within 10 pixels of their segment, measured by
                // DistanceToSegment.
                if (DistanceToSegment(screenPoint, a, b) <= 10) return pin;
            }
            else if (mk.ShapeType == PinShapeType.Line)
            {
                // A polyline with two or more vertices is tested segment by segment; otherwise the
                // line is the box diagonal from RelX/RelY to RelX+RelWidth/RelY+RelHeight.
                if (mk.RelPoints != null && mk.RelPoints.Count >= 2)
                {
                    var pts = mk.RelPoints.Select(r => RelativeToScreen(r.X, r.Y)).ToArray();
                    for (int i2 = 0; i2 < pts.Length - 1; i2++)
                    {
                        if (DistanceToSegment(screenPoint, pts[i2], pts[i2 + 1]) <= 10) return pin;
                    }
                }
                else
                {
                    var a = RelativeToScreen(mk.RelX, mk.RelY);
                    var b = RelativeToScreen(mk.RelX + mk.RelWidth, mk.RelY + mk.RelHeight);
                    if (DistanceToSegment(screenPoint, a, b) <= 10) return pin;
                }
            }
            else if ((mk.ShapeType == PinShapeType.Polygon || mk.ShapeType == PinShapeType.Cloud) && mk.RelPoints != null && mk.RelPoints.Count >= 3)
            {
                // Polygon and cloud interiors are tested with a GraphicsPath built from at least
                // three vertices, so a click anywhere inside the filled area counts; the path is
                // disposed after the test.
                var pts = mk.RelPoints.Select(rp => RelativeToScreen(rp.X, rp.Y)).Select(p => new PointF(p.X, p.Y)).ToArray();
                using var gp = new GraphicsPath();
                gp.AddPolygon(pts);
                if (gp.IsVisible(screenPoint)) return pin;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a new context menu on each call; every item acts on the captured pin, and the style
    /// items report their change through duc.
    /// </summary>
    private void ShowPinContextMenu(Pin pin)
    {
        var menu = new ContextMenuStrip();
        // The label follows the active markup's HideCallout when a markup is found and the pin's
        // own flag otherwise; ?? binds tighter than ?:, so the whole fallback expression chooses
        // the label.
        string hideLabel = GetActiveMarkup(pin)?.HideCallout ?? pin.HideCallout
            ? LocalizationService.T(LocalizationService.S.ShowLabel, LocalizationService.S.EinblendenLabel)
            : LocalizationService.T(LocalizationService.S.HideLabel, LocalizationService.S.AusblendenLabel);
        menu.Items.Add(hideLabel, null, (_, _) =>
        {
            // Toggle on the ACTIVE plan-photo's markup (never the global default).
            var mk = GetActiveMarkup(pin);
            if (mk != null) mk.HideCallout = !mk.HideCallout; else pin.HideCallout = !pin.HideCallout;
            duc?.Invoke(pin);
            Invalidate();
        });
        menu.Items.Add(new ToolStripSeparator());
        // Up passes +1 and Down passes −1 to ReorderPin.
        menu.Items.Add(LocalizationService.T(LocalizationService.S.UpLabel, LocalizationService.S.HochLabel), null, (_, _) => { ReorderPin(pin, +1); });
        menu.Items.Add(LocalizationService.T(LocalizationService.S.DownLabel, LocalizationService.S.RunterLabel), null, (_, _) => { ReorderPin(pin, -1); });
        menu.Items.Add(new ToolStripSeparator());
        // Bold, italic and underline toggle flags on the pin itself, not on the active markup, and
        // do not call Invalidate here.
        menu.Items.Add(LocalizationService.T(LocalizationService.S.Bold, LocalizationService.S.Fett), null, (_, _) => { pin.Bold = !pin.Bold; duc?.Invoke(pin); });
        menu.Items.Add(LocalizationService.T(LocalizationService.S.Italic, LocalizationService.S.Kursiv), null, (_, _) => { pin.Italic = !pin.Italic; duc?.Invoke(pin); });
        menu.Items.Add(LocalizationService.T(LocalizationService.S.Underline, LocalizationService.S.Unterstrichen), null, (_, _) => { pin.Underline = !pin.Underline; duc?.Invoke(pin); });
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add(LocalizationService.T(LocalizationService.S.ChangeColor, LocalizationService.S.FarbeAendern), null, (_, _) => PickColor(pin));
        menu.Items.Add(new ToolStripSeparator());
        menu.Items.Add(LocalizationService.T(LocalizationService.S.Delete, LocalizationService.S.Loeschen), null, (_, _) => D?.Invoke(pin));
        // Apply the theme to this menu
        ThemeManager.Apply(menu);
        // The menu opens at the current cursor position converted to this control's client
        // coordinates.
        menu.Show(this, PointToClient(Cursor.Position));
    }

    /// <summary>
    /// Opens a themed colour dialog seeded from the pin's HexColor and, only on OK, stores the
    /// choice back as an HTML colour string before invoking duc and repainting.
    /// </summary>
    private void PickColor(Pin pin)
    {
        using var dlg = new Forms.ThemedColorDialog(
            ColorTranslator.FromHtml(pin.HexColor),
            LocalizationService.IsEnglish ? "Change pin color" : "Đổi màu khu vực");
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        pin.HexColor = ColorTranslator.ToHtml(dlg.SelectedColor);
        duc?.Invoke(pin);
        Invalidate();
    }

    /// <summary>
    /// Image rectangle in control pixels: dut scaled by dvz, centred in the control, then shifted
    /// by dwa. Example: control 800×600, image 1000×500 at zoom 0.5 with no pan gives (150, 175,
    /// 500, 250). Without an image it is empty.
    /// </summary>
    private RectangleF GetImageRectangle()
    {
        if (dut is null) return RectangleF.Empty;

        float scaledWidth = dut.Width * dvz;
        float scaledHeight = dut.Height * dvz;
        float x = ((Width - scaledWidth) / 2f) + dwa.X;
        float y = ((Height - scaledHeight) / 2f) + dwa.Y;
        return new RectangleF(x, y, scaledWidth, scaledHeight);
    }

    /// <summary>
    /// Maps a 0–1 image fraction to control pixels through the current image rectangle, truncating
    /// toward zero; fractions outside 0–1 land outside the image.
    /// </summary>
    private Point RelativeToScreen(float relX, float relY)
    {
        var rect = GetImageRectangle();
        return new Point((int)(rect.X + relX * rect.Width), (int)(rect.Y + relY * rect.Height));
    }

    /// <summary>
    /// Inverse of RelativeToScreen; returns (−1, −1), the same marker an unplaced pin uses, when
    /// the image rectangle has no size.
    /// </summary>
    private (float relX, float relY) ScreenToRelative(Point screenPoint)
    {
        var rect = GetImageRectangle();
        if (rect.Width == 0 || rect.Height == 0)
            return (-1, -1);

        float relX = (screenPoint.X - rect.X) / rect.Width;
        float relY = (screenPoint.Y - rect.Y) / rect.Height;
        return (relX, relY);
    }

    /// <summary>
    /// Fits the whole image at 95% of the smaller axis ratio and clears the pan. Example: control
    /// 800×600, image 1600×800 gives min(0.5, 0.75) × 0.95 = 0.475.
    /// </summary>
    public void FitToControl()
    {
        if (dut is null || Width == 0 || Height == 0)
            return;

        float scaleX = (float)Width / dut.Width;
        float scaleY = (float)Height / dut.Height;
        dvz = Math.Min(scaleX, scaleY) * 0.95f;

        // Recenter the image so every fit restores the exact fit view.
        dwa = PointF.Empty;

        duj?.Invoke();
    }

    /// <summary>
    /// Width-Fit: the whole plan's WIDTH exactly fills the panel,
    /// aspect kept (no distortion); if the scaled height overflows, the
    /// vertical scrollbar takes over.
    /// </summary>
    public void FitWidth()
    {
        if (dut is null || Width <= 0) return;

        // Fit to the usable viewport width (scrollbar takes its strip when
        // shown).
        int availW = Width - (dwe.Visible ? dwe.Width : 0);
        // Only the horizontal pan is reset, so the vertical scroll position is kept. Example:
        // Width 1000 with dwe visible at 17 px and an image 2000 wide gives 983/2000 = 0.4915.
        dvz = Math.Clamp((float)availW / dut.Width, 0.05f, 20f);
        dwa.X = 0;

        UpdateScrollBars();
        Invalidate();
        duj?.Invoke();
    }
    public void FitPage()
    {
        // Fits the whole image into the area left after subtracting dwe's width and dwd's height
        // when they are visible, with a 4% margin, and centres it by clearing the pan.
        if (dut is null || Width <= 0 || Height <= 0) return;
        int availW = Width - (dwe.Visible ? dwe.Width : 0);
        int availH = Height - (dwd.Visible ? dwd.Height : 0);
        // Example: available 783×583, image 1600×1200: min(0.489, 0.486) × 0.96 ≈ 0.466.
        float fit = Math.Min((float)availW / dut.Width, (float)availH / dut.Height) * 0.96f;
        dvz = Math.Clamp(fit, 0.05f, 20f);
        dwa = PointF.Empty;
        UpdateScrollBars();
        Invalidate();
        duj?.Invoke();
    }

    /// <summary>
    /// Fit the ACTIVE plan-photo's SEMANTIC VIEWPORT.
    /// Unlike FitToControl (whole image), this frames only the viewport's
    /// sub-region, so a detail or overview pin fills the page.
    /// </summary>
    public void ZoomFitViewport()
    {
        if (dut is null || Width <= 0 || Height <= 0) return;
        // The viewport is a normalized X/Y/W/H region of the image; an empty one leaves the view
        // unchanged.
        var vp = GetNormalizedReportViewport();
        if (vp.W <= 0 || vp.H <= 0) return;

        // Usable viewport size without the visible scrollbars.
        int availW = Width - (dwe.Visible ? dwe.Width : 0);
        int availH = Height - (dwd.Visible ? dwd.Height : 0);
        // If the visible bars would leave no room, the full control size is used so the fit stays
        // positive.
        if (availW <= 0) availW = Width;
        if (availH <= 0) availH = Height;

        float vpWpx = vp.W * dut.Width;
        float vpHpx = vp.H * dut.Height;
        if (vpWpx <= 0 || vpHpx <= 0) return;

        // Zoom so the viewport region fills the available area with a 2% margin. Example: a
        // 0.5-wide region of a 2000-pixel image is 1000 pixels; with 900 available, 0.9 × 0.98 =
        // 0.882 before clamping.
        float fit = Math.Min(availW / vpWpx, availH / vpHpx) * 0.98f;
        dvz = Math.Clamp(fit, 0.05f, 20f);

        // Convert viewport center (normalized) to screen-offset pan at new zoom.
        float scaledW = dut.Width * dvz;
        float scaledH = dut.Height * dvz;
        // Viewport centre in scaled-image pixels, measured from the image's left and top edges.
        float vpCenterX = (vp.X + vp.W / 2f) * scaledW;
        float vpCenterY = (vp.Y + vp.H / 2f) * scaledH;
        float targetX = availW / 2f;
        float targetY = availH / 2f;
        // Solves GetImageRectangle's x + vpCenterX = targetX for dwa.X, so the region's centre
        // lands in the middle of the area without the scrollbars rather than the middle of the
        // whole control.
        dwa.X = targetX - ((Width - scaledW) / 2f) - vpCenterX;
        dwa.Y = targetY - ((Height - scaledH) / 2f) - vpCenterY;

        UpdateScrollBars();
        Invalidate();
        duj?.Invoke();
        // duk is invoked only by this fit mode, after duj.
        duk?.Invoke();
    }
    public void SetZoom(float zoomLevel)
    {
        // Only the zoom changes; dwa is kept, so the image's centre stays at the control centre
        // shifted by dwa while it grows or shrinks.
        dvz = Math.Clamp(zoomLevel, 0.05f, 20f);
        UpdateScrollBars();
        Invalidate();
        duj?.Invoke();
    }

    public void SetZoomActualSize()
    {
        // Shows image pixels one to one, centred, with no pan.
        dvz = 1.0f;
        dwa = PointF.Empty;
        UpdateScrollBars();
        Invalidate();
        duj?.Invoke();
    }

    /// <summary>Zoom and pan so the given pin appears in the center at a comfortable zoom.</summary>
    public void ZoomToPin(Zalroren.Models.Pin pin)
    {
        if (dut is null || Width <= 0 || Height <= 0) return;
        ZoomLocked = false; // pin zoom unlocks ZoomLock (user action)

        var mk = GetActiveMarkup(pin);
        // Uses the active markup position when placed and the pin's own RelX/RelY otherwise; if
        // neither is placed, nothing changes beyond the unlock.
        float px = mk.RelX >= 0 ? mk.RelX : pin.RelX;
        float py = mk.RelY >= 0 ? mk.RelY : pin.RelY;
        if (px < 0 || py < 0) return;

        // Zoom is raised to at least 2 but never lowered, so a deeper existing zoom is kept.
        dvz = Math.Clamp(Math.Max(dvz, 2.0f), 0.05f, 20f);

        // Pan derivation: with rect.X = (Width − scaledW)/2 + scaledW(0.5 − px), the pin's x,
        // rect.X + px·scaledW, equals Width/2; the same holds for Y.
        float scaledW = dut.Width * dvz;
        float scaledH = dut.Height * dvz;

        // Pan so the pin relative-center lands at the control's center
        dwa.X = scaledW * (0.5f - px);
        dwa.Y = scaledH * (0.5f - py);

        SelectedPin = pin;
        Invalidate();
    }

    // ── Keyplan-Thumbnail Helpers ──────────────────────────────────

    /// <summary>
    /// Generates a zone-keyplan thumbnail for the given pin.
    /// The keyplan for the pin's zone is synced, its image loaded and the
    /// pins drawn on it. Returns null on any error.
    /// </summary>
    public static System.Drawing.Image? GenerateKeyplanThumbnail(
        FloorPlanSheet sheet,
        Pin pin,
        int width,
        int height,
        ProjectService? svc = null)
    {
        // Null inputs and non-positive sizes return null at once; any later failure, such as a
        // missing file or unreadable image, also returns null through the catch.
        if (sheet is null || pin is null || width <= 0 || height <= 0)
            return null;

        try
        {
            // Centralized rule: ensure+sync keyplan, then resolve its image.
            var plan = sheet.SyncKeyplanForZone(pin, out var hasPinOnCurrentPlan, out var zonePin);
            // SyncKeyplanForZone returns the plan photo to draw and, through out parameters, the
            // flag and pin passed on to the drawing overload.
            if (plan is null) return null;

            string? fullPath = plan.ImagePath;
            // Empty keyplan path → fall back to the SHEET image.
            if (string.IsNullOrEmpty(fullPath)) fullPath = sheet.ImagePath;
            if (string.IsNullOrEmpty(fullPath)) return null;

            // Resolve the sheet image by its stored path first;
            // ResolveFullPath is the final legacy fallback.
            string? fullPath2 = svc?.ResolveDataPath(fullPath);
            if (fullPath2 is null || !File.Exists(fullPath2))
                fullPath2 = ProjectService.ResolveFullPath(fullPath);
            if (!File.Exists(fullPath2)) return null;

            // Open non-locking; the loaded image is disposed after drawing.
            using var fs = new System.IO.FileStream(
                fullPath2, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                System.IO.FileShare.ReadWrite);
            // Image.FromStream needs the stream open while the image is used, so both stay alive
            // until the drawing overload has returned its own bitmap.
            using var floorImage = Image.FromStream(fs);

            // The plan counts as first when it is the sheet's first photo or is flagged IsAvatar;
            // this flag and plan.Id choose which markup of each pin is drawn.
            bool isFirst = (sheet.Photos.Count > 0 && sheet.Photos[0].Id == plan.Id) || plan.IsAvatar;

            // zonePin drives the shape; plan + isFirst select the active unit.
            return GenerateKeyplanThumbnail(
                zonePin,
                floorImage,
                sheet.Pins,
                width,
                height,
                plan.Id,
                isFirstPlanPhoto: isFirst,
                hasPinOnPlan: hasPinOnCurrentPlan);
        }
        catch { return null; }
    }

    /// <summary>
    /// Renders the floor image letterboxed into a new width×height bitmap with a border, then the
    /// shapes and badges of pins placed on the selected plan photo. The caller owns the returned
    /// bitmap; any drawing exception returns null.
    /// </summary>
    public static System.Drawing.Image? GenerateKeyplanThumbnail(
        Pin pin,
        System.Drawing.Image floorImage,
        IList<Pin>? allPins,
        int width,
        int height,
        Guid? activePlanPhotoId = null,
        bool isFirstPlanPhoto = true,
        bool hasPinOnPlan = true)
    {
        if (floorImage is null || width <= 0 || height <= 0)
            return null;

        try
        {
            int fullW = floorImage.Width;
            int fullH = floorImage.Height;
            if (fullW <= 0 || fullH <= 0) return null;

            var bmp = new System.Drawing.Bitmap(width, height);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.Clear(ThemeManager.CanvasBg);

                // A uniform scale keeps the aspect ratio and centres the image. Example: 2000×1000
                // into 200×150 gives scale min(0.1, 0.15) = 0.1, a 200×100 image at offset (0,
                // 25).
                float scale = MathF.Min((float)width / fullW, (float)height / fullH);
                // Each displayed side is at least one pixel even for extreme aspect ratios.
                int displayedW = Math.Max(1, (int)(fullW * scale));
                int displayedH = Math.Max(1, (int)(fullH * scale));
                int offsetX = (width - displayedW) / 2;
                int offsetY = (height - displayedH) / 2;
                var floorRect = new Rectangle(offsetX, offsetY, displayedW, displayedH);

                g.DrawImage(floorImage, floorRect);

                using var borderPen = new Pen(ThemeManager.Border, 1f);
                g.DrawRectangle(borderPen, floorRect);

                // Without an explicit plan photo, the empty Guid is passed to the markup lookups
                // together with isFirstPlanPhoto.
                Guid activeId = activePlanPhotoId ?? Guid.Empty;

                // ── Pins drawn on the thumbnail ──
                var allPinsList = allPins is null
                    ? new List<Pin> { pin }
                    : allPins.Where(p => p != null).ToList();
                if (!allPinsList.Any(p => ReferenceEquals(p, pin))) allPinsList.Add(pin);

                // Other pins as grey mini-dots
                if (allPins is not null)
                {
                    foreach (var other in allPins)
                    {
                        if (allPinsList.Any(p => ReferenceEquals(p, other))) continue;
                        if (!other.HasPinOnPlan(activeId, isFirstPlanPhoto)) continue;

                        var otherMarkup = other.GetPlanMarkup(activeId, isFirstPlanPhoto);
                        if (otherMarkup.RelX < 0 || otherMarkup.RelY < 0) continue;

                        int px = (int)(floorRect.Left + otherMarkup.RelX * floorRect.Width);
                        int py = (int)(floorRect.Top + otherMarkup.RelY * floorRect.Height);

                        using (var crossBrush = new SolidBrush(Color.FromArgb(140, 140, 140)))
                        {
                            g.FillEllipse(crossBrush, px - 4, py - 4, 8, 8);
                            using var outlinePen = new Pen(Color.White, 1f);
                            g.DrawEllipse(outlinePen, px - 4, py - 4, 8, 8);
                        }
                    }
                }

                // ── Shapes and numbered badges.
                // hasPinOnPlan=false hides both.
                if (hasPinOnPlan)
                {
                    // All shapes are drawn in a first pass and all badges in a second, so no shape
                    // covers a number badge.
                    foreach (var drawPin in allPinsList)
                    {
                        if (!drawPin.HasPinOnPlan(activeId, isFirstPlanPhoto)) continue;
                        var mk = drawPin.GetPlanMarkup(activeId, isFirstPlanPhoto);
                        if (mk.RelX < 0 || mk.RelY < 0) continue;

                        DrawKeyplanShapeGeometry(g, floorRect, drawPin, mk, 55);
                    }

                    // One 8-point bold font is shared by every badge and disposed after the loop.
                    using var badgeFont = new Font(SystemFonts.DefaultFont.FontFamily, 8, FontStyle.Bold);
                    foreach (var drawPin in allPinsList)
                    {
                        if (!drawPin.HasPinOnPlan(activeId, isFirstPlanPhoto)) continue;
                        var mk = drawPin.GetPlanMarkup(activeId, isFirstPlanPhoto);
                        if (mk.RelX < 0 || mk.RelY < 0) continue;
                        DrawKeyplanPinBadge(g, floorRect, drawPin, mk, 8, badgeFont, false);
                    }
                }
            }

            // The Graphics is disposed before the bitmap is handed to the caller.
            return bmp;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Draws a subtle tinted shape (rect/polygon/cloud/circle/arrow/line) into the thumbnail.
    /// Default fill alpha is 55.
    /// </summary>
    public static void DrawKeyplanShapeGeometry(
        Graphics g,
        Rectangle destRect,
        Pin pin,
        PinPlanMarkup mk,
        int alpha = 55)
    {
        // Markups with no shape draw nothing; a shape whose size or point count fails its branch
        // condition is also skipped.
        if (mk is null || mk.ShapeType == PinShapeType.None) return;

        // Falls back to Tokens.AccentBlue when the pin has no colour.
        var color = System.Drawing.ColorTranslator.FromHtml(string.IsNullOrEmpty(pin.HexColor) ? Tokens.AccentBlue : pin.HexColor);

        if (mk.ShapeType == PinShapeType.Rectangle && mk.RelWidth > 0 && mk.RelHeight > 0)
        {
            int sx = (int)(destRect.Left + mk.RelX * destRect.Width);
            int sy = (int)(destRect.Top + mk.RelY * destRect.Height);
            // Each side is at least 2 pixels, so tiny zones stay visible at thumbnail scale.
            int sw = Math.Max(2, (int)(mk.RelWidth * destRect.Width));
            int sh = Math.Max(2, (int)(mk.RelHeight * destRect.Height));
            var r = new Rectangle(sx, sy, sw, sh);
            // The fill uses the given alpha, 55 by default, so the plan shows through; the opaque
            // dashed outline marks the edge.
            using var fillBrush = new SolidBrush(Color.FromArgb(alpha, color));
            using var strokePen = new Pen(color, 2f) { DashStyle = DashStyle.Dash };
            g.FillRectangle(fillBrush, r);
            g.DrawRectangle(strokePen, r);
        }
        else if (mk.ShapeType is PinShapeType.Polygon or PinShapeType.Cloud && mk.RelPoints is { Count: >= 3 })
        {
            // Relative vertices map into destRect the same way as anchors; cloud outlines are
            // drawn dash-dot and polygons solid.
            var pts = mk.RelPoints.Select(p => new PointF(
                destRect.Left + p.X * destRect.Width,
                destRect.Top + p.Y * destRect.Height
            )).ToArray();
            using var fillBrush = new SolidBrush(Color.FromArgb(alpha, color));
            using var strokePen = new Pen(color, 2f)
            {
                DashStyle = mk.ShapeType == PinShapeType.Cloud ? DashStyle.DashDot : DashStyle.Solid
            };
            g.FillPolygon(fillBrush, pts);
            g.DrawPolygon(strokePen, pts);
        }
        else if (mk.ShapeType == PinShapeType.Circle && mk.RelWidth > 0)
        {
            int cx = (int)(destRect.Left + mk.RelX * destRect.Width);
            int cy = (int)(destRect.Top + mk.RelY * destRect.Height);
            // The radius uses destRect.Width only, as the on-screen hit test does, with a 2-pixel
            // minimum.
            int radius = Math.Max(2, (int)(mk.RelWidth * destRect.Width));
            var r = new Rectangle(cx - radius, cy - radius, radius * 2, radius * 2);
            using var fillBrush = new SolidBrush(Color.FromArgb(alpha, color));
            using var strokePen = new Pen(color, 2f);
            g.FillEllipse(fillBrush, r);
            g.DrawEllipse(strokePen, r);
        }
        else if (mk.ShapeType == PinShapeType.Arrow)
        {
            var a = new Point((int)(destRect.Left + mk.RelX * destRect.Width), (int)(destRect.Top + mk.RelY * destRect.Height));
            var b = new Point((int)(destRect.Left + (mk.RelX + mk.RelWidth) * destRect.Width), (int)(destRect.Top + (mk.RelY + mk.RelHeight) * destRect.Height));
            using var pen = new Pen(color, 2.5f);
            using var solidBrush = new SolidBrush(color);
            // Arrowhead size is 3.5% of the destination width, held between 8 and 14 pixels: a
            // 200-pixel thumbnail gives 7, raised to 8; a 600-pixel one gives 21, capped at 14.
            float arrowSize = Math.Max(8, Math.Min(14, destRect.Width * 0.035f));
            DrawArrow(g, pen, solidBrush, a, b, arrowSize);
        }
        else if (mk.ShapeType == PinShapeType.Line)
        {
            // Lines, like arrows, are drawn fully opaque at 2.5 pixels.
            using var pen = new Pen(color, 2.5f);
            using var solidBrush = new SolidBrush(color);
            if (mk.RelPoints is { Count: >= 2 })
            {
                var pts = mk.RelPoints.Select(p => new Point(
                    (int)(destRect.Left + p.X * destRect.Width),
                    (int)(destRect.Top + p.Y * destRect.Height)
                )).ToArray();
                // A polyline is drawn through all vertices with a 6-pixel dot on each; otherwise
                // the box diagonal is drawn with dots at both ends.
                g.DrawLines(pen, pts);
                foreach (var pt in pts)
                    g.FillEllipse(solidBrush, pt.X - 3, pt.Y - 3, 6, 6);
            }
            else
            {
                var a = new Point((int)(destRect.Left + mk.RelX * destRect.Width), (int)(destRect.Top + mk.RelY * destRect.Height));
                var b = new Point((int)(destRect.Left + (mk.RelX + mk.RelWidth) * destRect.Width), (int)(destRect.Top + (mk.RelY + mk.RelHeight) * destRect.Height));
                g.DrawLine(pen, a, b);
                g.FillEllipse(solidBrush, a.X - 3, a.Y - 3, 6, 6);
                g.FillEllipse(solidBrush, b.X - 3, b.Y - 3, 6, 6);
            }
        }
    }
}
