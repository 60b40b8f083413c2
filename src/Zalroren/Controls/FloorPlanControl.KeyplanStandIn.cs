// STAND-IN, to be deleted when src/Controls/FloorPlanControl.2.cs joins the build: that file holds the real
// GenerateKeyplanThumbnail (the zone's keyplan with every pin's shape and numbered badge). Until then the pin
// list panel, which falls back to the keyplan when a zone has no photo, gets the zone's keyplan image with the
// zone's own shape on it from this one. (README: "Stand-ins".)
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class FloorPlanControl : UserControl
{
    public static Image? GenerateKeyplanThumbnail(FloorPlanSheet sheet, Pin pin, int width, int height, ProjectService? svc = null)
    {
        if (sheet is null || pin is null || width <= 0 || height <= 0)
            return null;
        try
        {
            var plan = sheet.SyncKeyplanForZone(pin, out var hasPinOnPlan, out var zonePin);
            if (plan is null) return null;
            string? stored = string.IsNullOrEmpty(plan.ImagePath) ? sheet.ImagePath : plan.ImagePath;
            if (string.IsNullOrEmpty(stored)) return null;
            string? full = svc?.ResolveDataPath(stored);
            if (full is null || !File.Exists(full)) full = ProjectService.ResolveFullPath(stored);
            if (!File.Exists(full)) return null;

            using var stream = new FileStream(full, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var plane = Image.FromStream(stream);
            var bmp = new Bitmap(width, height);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(ThemeManager.CanvasBg);
            var rect = FitRect(plane.Size, width, height);
            g.DrawImage(plane, rect);
            if (hasPinOnPlan)
            {
                bool isFirst = (sheet.Photos.Count > 0 && sheet.Photos[0].Id == plan.Id) || plan.IsAvatar;
                var mk = zonePin.GetPlanMarkup(plan.Id, isFirst);
                if (mk != null && mk.RelX >= 0 && mk.RelY >= 0)
                {
                    var color = ColorTranslator.FromHtml(string.IsNullOrEmpty(zonePin.HexColor) ? LocalizationService.DefaultPinHexColor : zonePin.HexColor);
                    var at = DrawThumbnailShape(g, rect, color, mk.ShapeType, mk.RelX, mk.RelY, mk.RelWidth, mk.RelHeight, mk.RelPoints);
                    using var fill = new SolidBrush(color);
                    g.FillEllipse(fill, at.X - 6, at.Y - 6, 12, 12);
                    using var outline = new Pen(Color.White, 1.5f);
                    g.DrawEllipse(outline, at.X - 6, at.Y - 6, 12, 12);
                }
            }
            return bmp;
        }
        catch { return null; }
    }
}
