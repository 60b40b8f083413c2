using System.Drawing.Drawing2D;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class FloorPlanControl : UserControl
{
    /// <summary>
    /// A thumbnail of a zone's photo with the markups its tasks carry on that photo (shapes and numbered
    /// badges), fitted into <paramref name="width"/> x <paramref name="height"/>. A null photo id stands for the
    /// zone's primary photo.
    /// </summary>
    public static Image CreateAnnotatedThumbnail(Pin pin, Image photo, int width, int height, Guid? photoId)
    {
        width = Math.Max(1, width);
        height = Math.Max(1, height);
        var bmp = new Bitmap(width, height);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
        g.Clear(ThemeManager.CanvasBg);

        var rect = FitRect(photo.Size, width, height);
        g.DrawImage(photo, rect);

        Guid id = photoId ?? Guid.Empty;
        bool isPrimary = photoId == null || (pin.Photos.Count > 0 && pin.Photos[0].Id == id);
        for (int i = 0; i < pin.Tasks.Count; i++)
        {
            var task = pin.Tasks[i];
            var markup = task.GetPhotoMarkup(id, isPrimary);
            int number = task.OrderIndex > 0 ? task.OrderIndex : i + 1;
            var color = ColorTranslator.FromHtml(string.IsNullOrEmpty(task.HexColor) ? LocalizationService.DefaultPinHexColor : task.HexColor);
            if (markup.PinX >= 0f && markup.PinY >= 0f)
                DrawThumbnailBadge(g, DrawThumbnailShape(g, rect, color, markup.ShapeType, markup.PinX, markup.PinY, markup.RelWidth, markup.RelHeight, markup.RelPoints), number, color);
            foreach (var extra in markup.ExtraMarkups ?? new List<TaskMarkup>())
            {
                if (extra.PinX >= 0f && extra.PinY >= 0f)
                    DrawThumbnailBadge(g, DrawThumbnailShape(g, rect, color, extra.ShapeType, extra.PinX, extra.PinY, extra.RelWidth, extra.RelHeight, extra.RelPoints), number, color);
            }
        }
        return bmp;
    }

    private static RectangleF FitRect(Size image, int width, int height)
    {
        float scale = Math.Min((float)width / Math.Max(1, image.Width), (float)height / Math.Max(1, image.Height));
        float w = image.Width * scale, h = image.Height * scale;
        return new RectangleF((width - w) / 2f, (height - h) / 2f, w, h);
    }

    /// <summary>Draws one shape (relative coordinates of <paramref name="r"/>) and returns where its badge goes.</summary>
    private static PointF DrawThumbnailShape(Graphics g, RectangleF r, Color color, PinShapeType shape,
        float relX, float relY, float relWidth, float relHeight, List<PointF>? relPoints)
    {
        PointF At(float x, float y) => new(r.Left + x * r.Width, r.Top + y * r.Height);
        var anchor = At(relX, relY);
        using var fill = new SolidBrush(Color.FromArgb(50, color));
        using var pen = new Pen(color, 1.5f);
        switch (shape)
        {
            case PinShapeType.Rectangle when relWidth > 0f && relHeight > 0f:
                g.FillRectangle(fill, anchor.X, anchor.Y, relWidth * r.Width, relHeight * r.Height);
                g.DrawRectangle(pen, anchor.X, anchor.Y, relWidth * r.Width, relHeight * r.Height);
                break;
            case PinShapeType.Polygon or PinShapeType.Cloud when relPoints is { Count: >= 3 }:
                var points = relPoints.Select(p => At(p.X, p.Y)).ToArray();
                g.FillPolygon(fill, points);
                g.DrawPolygon(pen, points);
                anchor = points[0];
                break;
            case PinShapeType.Circle when relWidth > 0f:
                float radius = relWidth * r.Width;
                g.FillEllipse(fill, anchor.X - radius, anchor.Y - radius, radius * 2f, radius * 2f);
                g.DrawEllipse(pen, anchor.X - radius, anchor.Y - radius, radius * 2f, radius * 2f);
                break;
            case PinShapeType.Arrow:
            case PinShapeType.Line:
                var end = At(relX + relWidth, relY + relHeight);
                using (var linePen = new Pen(color, 2f))
                {
                    if (shape == PinShapeType.Arrow) linePen.CustomEndCap = new AdjustableArrowCap(4f, 4f);
                    g.DrawLine(linePen, anchor, end);
                }
                break;
        }
        return anchor;
    }

    private static void DrawThumbnailBadge(Graphics g, PointF at, int number, Color color)
    {
        const float radius = 8f;
        using (var fill = new SolidBrush(color))
            g.FillEllipse(fill, at.X - radius, at.Y - radius, radius * 2f, radius * 2f);
        using (var outline = new Pen(Color.White, 1.5f))
            g.DrawEllipse(outline, at.X - radius, at.Y - radius, radius * 2f, radius * 2f);
        using var font = new Font(AppFonts.Primary, 6.5f, FontStyle.Bold);
        using var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(number.ToString(), font, Brushes.White, new RectangleF(at.X - radius, at.Y - radius, radius * 2f, radius * 2f), format);
    }
}
