/*
 * Draws the plan pages of a printed construction schedule with GDI+: a page header, a task table
 * with start and end dates, and a day-by-day bar chart beside it, split across pages through a
 * shared row index. It also draws a zone plan image with that zone's pin, and up to three zone
 * photos with task markups scaled onto each photo. Plan images are loaded once into the shared
 * `bnl` cache, keyed by full path, and reused across drawing calls under a lock. They stay alive
 * until `ClearReportPlanImageCache` disposes them. Markup coordinates are fractions of the target
 * rectangle and are turned into pixels at draw time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Zalroren.Models;
using MasterScheduleRow = Zalroren.Services.PdfPrintService.auv;

namespace Zalroren.Services
{
    public partial class PdfPrintService
    {
        /// <summary>
        /// Fills a 22 px band across the full width of `rect` at `y`, then writes each header into
        /// its own column from left to right. Column i gets width `colWidths[i]`, so `colWidths`
        /// must have at least as many entries as `headers`. The first column is centred, the second
        /// is left-aligned and every later column is centred. Text that is too long is cut off with
        /// an ellipsis rather than wrapped.
        /// </summary>
        private static void DrawTableHeader(Graphics g, Rectangle rect, int[] colWidths, string[] headers, int y)
        {
            int x = rect.Left;
            using (var bgBrush = new SolidBrush(Color.FromArgb(41, 128, 185)))
            using (var font = new Font("Arial", 8.5f, FontStyle.Bold))
            {
                g.FillRectangle(bgBrush, rect.Left, y, rect.Width, 22);
                for (int i = 0; i < headers.Length; i++)
                {
                    // Insets the text 2 px on each side so it does not touch the column edges; 18
                    // px of height fits inside the 22 px band.
                    var textRect = new RectangleF(x + 2, y + 2, colWidths[i] - 4, 18);
                    using (var format = new StringFormat
                    {
                        Alignment = i <= 1 ? (i == 0 ? StringAlignment.Center : StringAlignment.Near) : StringAlignment.Center,
                        LineAlignment = StringAlignment.Center,
                        Trimming = StringTrimming.EllipsisCharacter,
                        FormatFlags = StringFormatFlags.NoWrap
                    })
                    {
                        g.DrawString(headers[i], font, Brushes.White, textRect, format);
                        // Moves the running x by the full column width, so the next header starts
                        // where this column ends.
                        x += colWidths[i];
                    }
                }
            }
        }

        /// <summary>
        /// Освобождает кэш изображений планов для печати (вызывать после закрытия окна печати/PDF).
        /// </summary>
        public static void ClearReportPlanImageCache()
        {
            // Takes the same lock as the loader, so no image is disposed while another thread is
            // loading or returning it.
            lock (bnl)
            {
                foreach (var img in bnl.Values)
                {
                    // A failure to dispose one image is swallowed so that the remaining images are
                    // still released and the cache is still emptied.
                    try { img.Dispose(); }
                    catch { }
                }
                // After clearing, the next request for any path reads the file from disk again.
                bnl.Clear();
            }
        }

        /// <summary>
        /// Returns a shared image for a full path, loading it on first use. Returns null for an
        /// empty path, a missing file or an image that cannot be read. The returned image belongs
        /// to the cache, so callers must draw with it but not dispose it; only
        /// `ClearReportPlanImageCache` releases it.
        /// </summary>
        private static Image? TryGetCachedReportImage(string fullPath)
        {
            // The file is checked before the cache, so a cached entry is not returned once its
            // file has been deleted.
            if (string.IsNullOrEmpty(fullPath) || !File.Exists(fullPath)) return null;
            lock (bnl)
            {
                if (bnl.TryGetValue(fullPath, out var existing) && existing != null)
                    return existing;
                try
                {
                    // Opens with `FileShare.ReadWrite` so the read succeeds even while another
                    // process has the file open for writing.
                    using var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using var fromStream = Image.FromStream(fs);
                    // Copies the decoded image into a new `Bitmap`, so the cached image no longer
                    // depends on the stream, which is closed when this block ends.
                    Image loaded = new Bitmap(fromStream);
                    // A failed load is never stored, so the next call for the same path tries the
                    // file again.
                    bnl[fullPath] = loaded;
                    return loaded;
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Рисует план зоны и пины СМР на нём.
        /// При отсутствии файла — заглушка «нет плана».
        /// </summary>
        private static void DrawMonochromeZonePlanWithPins(Graphics g, Rectangle rect, FloorPlanSheet sheet, Pin zonePin)
        {
            // Paints a light background and a 1 px border first, so the cell is visible even when
            // no plan image can be drawn.
            using (var bg = new SolidBrush(Color.FromArgb(250, 250, 250)))
                g.FillRectangle(bg, rect);
            using (var pen = new Pen(Color.FromArgb(200, 205, 210), 1f))
                g.DrawRectangle(pen, rect);

            // Uses the zone's keyplan image if one exists; otherwise it falls back to the sheet's
            // own image path.
            var zoneKeyPlan = sheet.SyncKeyplanForZone(zonePin, out bool hasKeyplan, out _);
            string? pathRel = zoneKeyPlan?.ImagePath;
            if (string.IsNullOrEmpty(pathRel)) pathRel = sheet.ImagePath;
            string? src = string.IsNullOrEmpty(pathRel) ? null : ProjectService.ResolveFullPath(pathRel);

            // Default drawing area is the cell inset by 1 px; pins use this area when no image is
            // drawn.
            Rectangle drawRect = new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2);
            bool loaded = false;
            if (!string.IsNullOrEmpty(src))
            {
                var original = TryGetCachedReportImage(src);
                if (original != null)
                {
                    // Scales the image to fit the cell minus 4 px while keeping its aspect ratio,
                    // then centres it. Example: a 200×100 cell and a 1000×400 image give ratio =
                    // min(196/1000, 96/400) = 0.196, so the image is drawn at 196×78, offset 2 px
                    // from the left and 11 px from the top.
                    float ratio = Math.Min((float)(rect.Width - 4) / original.Width, (float)(rect.Height - 4) / original.Height);
                    // Clamping to at least 1 px keeps the rectangle valid for very small cells or
                    // very large images.
                    int w = Math.Max(1, (int)(original.Width * ratio));
                    int h = Math.Max(1, (int)(original.Height * ratio));
                    int left = rect.Left + (rect.Width - w) / 2;
                    int top = rect.Top + (rect.Height - h) / 2;
                    drawRect = new Rectangle(left, top, w, h);
                    g.DrawImage(original, drawRect);
                    loaded = true;
                }
            }

            // Placeholder text is centred in the cell when there is no path, no file or the image
            // cannot be read.
            if (!loaded)
            {
                using var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                using var font = new Font("Arial", 6.5f);
                g.DrawString("Không có mặt bằng", font, Brushes.DarkGray, rect, fmt);
            }

            // Pins are drawn only when the sheet reports a keyplan for this zone.
            if (!hasKeyplan || zoneKeyPlan == null) return;

            // `&&` binds tighter than `||`, so this is true when the keyplan is the first sheet
            // photo, or when the keyplan is itself marked as an avatar.
            bool isAvatarForZonePlan = sheet.Photos.Count > 0 && sheet.Photos[0].Id == zoneKeyPlan.Id || zoneKeyPlan.IsAvatar;
            // The filter keeps only the zone pin itself, and only when it has a position on this
            // keyplan.
            var keyPins = sheet.Pins.Where(p => p == zonePin && p.HasPinOnPlan(zoneKeyPlan.Id, isAvatarForZonePlan)).ToList();
            foreach (var kp in keyPins)
            {
                var m = kp.GetPlanMarkup(zoneKeyPlan.Id, isAvatarForZonePlan);
                // A negative coordinate means the pin has no placement on this plan, so it is
                // skipped.
                if (m.RelX < 0f || m.RelY < 0f) continue;
                float relX = m.RelX;
                float relY = m.RelY;
                // Relative positions are clamped to 5–95 % of the drawn image, so a marker at or
                // past the edge still appears fully inside it.
                float x = drawRect.Left + Math.Clamp(relX, 0.05f, 0.95f) * drawRect.Width;
                float y = drawRect.Top + Math.Clamp(relY, 0.05f, 0.95f) * drawRect.Height;
                // Draws a 10 px translucent red halo, then a 6 px solid dot with a white outline,
                // centred on the pin.
                float ds = 10f;
                using var haloBrush = new SolidBrush(Color.FromArgb(100, 231, 76, 60));
                g.FillEllipse(haloBrush, x - ds / 2, y - ds / 2, ds, ds);
                using var dotBrush = new SolidBrush(Color.FromArgb(231, 76, 60));
                g.FillEllipse(dotBrush, x - ds * 0.3f, y - ds * 0.3f, ds * 0.6f, ds * 0.6f);
                g.DrawEllipse(Pens.White, x - ds * 0.3f, y - ds * 0.3f, ds * 0.6f, ds * 0.6f);
            }
        }

        /// <summary>
        /// Draws one task markup inside `zoneRect`. All inputs are fractions of that rectangle's
        /// width and height. The shape drawn depends on `shapeType` and on whether its size or
        /// points are usable. Every call then ends with an anchor dot at a point chosen by the
        /// shape: the top-left for a rectangle, the centre for a circle, the first vertex for a
        /// polygon or cloud, the midpoint for a line and the start point for an arrow or an
        /// unmatched shape.
        /// </summary>
        private static void DrawPinMarkup(Graphics g, Rectangle zoneRect, Models.TaskItem pin, Models.PinShapeType shapeType, float relX, float relY, float relWidth, float relHeight, List<PointF> points)
        {
            // A negative coordinate means the task has no placement here, so nothing is drawn, not
            // even the anchor.
            if (relX < 0 || relY < 0) return;

            float px = zoneRect.Left + relX * zoneRect.Width;
            float py = zoneRect.Top + relY * zoneRect.Height;
            
            // Falls back to a fixed blue when the task has no colour.
            Color color = ColorTranslator.FromHtml(string.IsNullOrEmpty(pin.HexColor) ? "#2980b9" : pin.HexColor);

            // The fill uses the task colour at alpha 50, so the photo stays visible under the
            // shape.
            using (var fillBrush = new SolidBrush(Color.FromArgb(50, color)))
            using (var pen = new Pen(color, 1.2f))
            {
                // A rectangle needs a positive width and height; otherwise the shape falls through
                // to the later checks and only the anchor dot is drawn.
                if (shapeType == Models.PinShapeType.Rectangle && relWidth > 0 && relHeight > 0)
                {
                    float w = relWidth * zoneRect.Width;
                    float h = relHeight * zoneRect.Height;
                    float rx = zoneRect.Left + relX * zoneRect.Width;
                    float ry = zoneRect.Top + relY * zoneRect.Height;
                    g.FillRectangle(fillBrush, rx, ry, w, h);
                    g.DrawRectangle(pen, rx, ry, w, h);
                }
                else if (shapeType == Models.PinShapeType.Circle && relWidth > 0)
                {
                    // The radius is taken from the width fraction alone, so a circle stays round
                    // even when `zoneRect` is not square.
                    float r = relWidth * zoneRect.Width;
                    g.FillEllipse(fillBrush, px - r, py - r, r * 2, r * 2);
                    g.DrawEllipse(pen, px - r, py - r, r * 2, r * 2);
                }
                else if ((shapeType == Models.PinShapeType.Polygon || shapeType == Models.PinShapeType.Cloud) && points != null && points.Count >= 3)
                {
                    // A polygon or cloud needs at least three points. Clouds are drawn as plain
                    // polygons here.
                    PointF[] pts = points.Select(p => new PointF(zoneRect.Left + p.X * zoneRect.Width, zoneRect.Top + p.Y * zoneRect.Height)).ToArray();
                    g.FillPolygon(fillBrush, pts);
                    g.DrawPolygon(pen, pts);
                    if (pts.Length > 0) { px = pts[0].X; py = pts[0].Y; }
                }
                else if (shapeType == Models.PinShapeType.Line)
                {
                    // A line with at least two points is drawn as a polyline. Without enough
                    // points, the line runs from (relX, relY) to that position plus (relWidth,
                    // relHeight).
                    if (points != null && points.Count >= 2)
                    {
                        PointF[] pts = points.Select(p => new PointF(zoneRect.Left + p.X * zoneRect.Width, zoneRect.Top + p.Y * zoneRect.Height)).ToArray();
                        g.DrawLines(pen, pts);
                        // The anchor sits halfway between the first and last points, not at the
                        // midpoint of the path's length.
                        px = (pts[0].X + pts[pts.Length - 1].X) / 2;
                        py = (pts[0].Y + pts[pts.Length - 1].Y) / 2;
                    }
                    else
                    {
                        float x2 = zoneRect.Left + (relX + relWidth) * zoneRect.Width;
                        float y2 = zoneRect.Top + (relY + relHeight) * zoneRect.Height;
                        g.DrawLine(pen, px, py, x2, y2);
                        px = (px + x2) / 2;
                        py = (py + y2) / 2;
                    }
                }
                else if (shapeType == Models.PinShapeType.Arrow)
                {
                    // The arrow's end point is the start plus the relative width and height, which
                    // may be negative to point up or left.
                    float x2 = zoneRect.Left + (relX + relWidth) * zoneRect.Width;
                    float y2 = zoneRect.Top + (relY + relHeight) * zoneRect.Height;
                    g.DrawLine(pen, px, py, x2, y2);
                    // The head is a filled triangle at the end point. Its two back corners sit 6
                    // px back along directions 0.5 rad either side of the shaft angle.
                    float angle = (float)Math.Atan2(y2 - py, x2 - px);
                    float size = 6;
                    float angle1 = angle - 0.5f;
                    float angle2 = angle + 0.5f;
                    var arrowPoints = new PointF[]
                    {
                        new PointF(x2, y2),
                        new PointF((float)(x2 - size * Math.Cos(angle1)), (float)(y2 - size * Math.Sin(angle1))),
                        new PointF((float)(x2 - size * Math.Cos(angle2)), (float)(y2 - size * Math.Sin(angle2)))
                    };
                    using (var arrowBrush = new SolidBrush(color))
                        g.FillPolygon(arrowBrush, arrowPoints);
                }
            }

            // draw anchor dot
            float rAnchor = 2.5f;
            // The anchor is a 9 px translucent halo around a 5 px solid dot with a white outline,
            // centred on px/py as set by the branch above.
            using (var haloBrush = new SolidBrush(Color.FromArgb(110, color)))
                g.FillEllipse(haloBrush, px - rAnchor * 1.8f, py - rAnchor * 1.8f, rAnchor * 3.6f, rAnchor * 3.6f);
            using (var dotBrush = new SolidBrush(color))
                g.FillEllipse(dotBrush, px - rAnchor, py - rAnchor, rAnchor * 2, rAnchor * 2);
            g.DrawEllipse(Pens.White, px - rAnchor, py - rAnchor, rAnchor * 2, rAnchor * 2);
        }

        /// <summary>
        /// Draws up to three zone photos as `collageDim`-sized squares, going right to left. The
        /// first square's right edge is at `margin`, and each next square is placed 4 px to the
        /// left of the previous one. It returns the x left of the last drawn photo, where text can
        /// start; this is `margin` itself when no photo was drawn.
        /// </summary>
        private static int DrawZonePhotoCollage(Graphics g, int margin, int yPos, int collageDim, Pin zone)
        {
            // Photos are made sure to be set up before they are read. Avatar photos are left out
            // of the collage.
            zone.EnsurePhotosInitialized();
            var photos = zone.Photos.Where(p => !p.IsAvatar).ToList();
            // With no other photos, the zone's single image path stands in as one photo.
            if (photos.Count == 0 && !string.IsNullOrEmpty(zone.ZoneImagePath)) photos.Add(new ZonePhoto { ImagePath = zone.ZoneImagePath });

            int currentX = margin;
            int currentY = yPos;

            // `Take(3)` runs before the file check, so photos that are missing or fail to load
            // still use up one of the three attempts.
            foreach (var photo in photos.Take(3)) // max 3
            {
                string fullPath = ProjectService.ResolveFullPath(photo.ImagePath);
                if (File.Exists(fullPath))
                {
                    try
                    {
                        // These images are read directly and disposed after drawing; they are not
                        // added to the plan cache.
                        using var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        using var original = Image.FromStream(fs);
                        
                        // The image is stretched into the square, so its aspect ratio is not kept.
                        // Markups use the same square, so they stay aligned with the stretched
                        // image.
                        int x = currentX - collageDim;
                        Rectangle squareRect = new Rectangle(x, currentY, collageDim, collageDim);
                        
                        g.DrawImage(original, squareRect);
                        using (var pen = new Pen(Color.FromArgb(180, 190, 200), 1f))
                            g.DrawRectangle(pen, squareRect);

                        // Markup scaled to square
                        bool isAvatarForZonePlan = zone.Photos == null || zone.Photos.Count <= 1 || zone.Photos[0].Id == photo.Id
                            || zone.Photos.FirstOrDefault(p => p.IsAvatar)?.Id == photo.Id;
                        // Each task uses its markup for this photo when one exists; otherwise it
                        // falls back to its own default position and shape.
                        foreach (var task in zone.Tasks)
                        {
                            var m = task.GetPhotoMarkup(photo.Id, isAvatarForZonePlan);
                            float relX = m != null ? m.PinX : task.PinX;
                            float relY = m != null ? m.PinY : task.PinY;
                            Models.PinShapeType shape = m != null ? m.ShapeType : task.ShapeType;
                            float relW = m != null ? m.RelWidth : task.RelWidth;
                            float relH = m != null ? m.RelHeight : task.RelHeight;
                            var points = m != null ? m.RelPoints : task.RelPoints;
                            
                            // The main shape is drawn only for a placed task, while the extra
                            // shapes below are checked one by one.
                            if (relX >= 0 && relY >= 0)
                            {
                                DrawPinMarkup(g, squareRect, task, shape, relX, relY, relW, relH, points);
                            }
                            
                            // дорисовать дополнительные фигуры ExtraMarkups
                            var extras = m != null && m.ExtraMarkups != null && m.ExtraMarkups.Count > 0 ? m.ExtraMarkups : task.ExtraMarkups;
                            // The photo's own extra shapes are used when it has any; otherwise the
                            // task's general extras are used.
                            if (extras != null)
                            {
                                foreach (var ex in extras)
                                {
                                    if (ex.PinX >= 0f && ex.PinY >= 0f)
                                        DrawPinMarkup(g, squareRect, task, ex.ShapeType, ex.PinX, ex.PinY, ex.RelWidth, ex.RelHeight, ex.RelPoints);
                                }
                            }
                        }

                        // The step only happens after a successful draw. A photo that throws is
                        // skipped silently, and the next photo takes its slot.
                        currentX -= collageDim + 4; // Spacing
                    }
                    catch { }
                }
            }
            return currentX; // left boundary for next text
        }


        /// <summary>
        /// Draws one schedule page and continues from `rowIdx`, which the caller keeps between
        /// calls. It returns true when the page is full and another page is needed, with `rowIdx`
        /// left on the row that did not fit. It returns false once every row has been drawn. The
        /// header, subtitle, table header and chart header are drawn again on every page.
        /// </summary>
        private static bool DrawPlanPage(Graphics g, Rectangle rect, ZalrorenProject project, FloorPlanSheet plan, List<MasterScheduleRow> rows, DateTime scheduleStart, int totalDays, ref int rowIdx, int pageNumber)
        {
            int y;
            // Sets `y` to the first free line below the page header.
            DrawPlanPageHeader(g, rect, "TIẾN ĐỘ THI CÔNG –", project, plan, pageNumber, out y, plan.Name);

            // The end date is inclusive: a 30-day schedule starting on day 1 ends on day 30.
            DateTime scheduleEnd = scheduleStart.AddDays(totalDays - 1);
            using var subTitleFont = new Font("Arial", 8.5f);
            // Only task rows are counted; zone rows are headings.
            int taskCount = rows.Count(r => r.Type == MasterScheduleRow.RowType.Task);
            g.DrawString($"Thời gian: {scheduleStart:dd/MM/yyyy} — {scheduleEnd:dd/MM/yyyy} ({totalDays} ngày) | Số công việc: {taskCount} | Loại công trình: {(string.IsNullOrWhiteSpace(project.Category) ? "—" : project.Category)}",
                subTitleFont, Brushes.Gray, rect.Left, y);
            y += 18;

            using var divPen = new Pen(Color.FromArgb(200, 200, 200), 1f);
            g.DrawLine(divPen, rect.Left, y, rect.Right, y);
            y += 8;

            // Table Setup
            int[] colWidths = new int[] { 180, 80, 68, 68 }; // СМР, Ответственный, Начало, Окончание
            // The columns sum to 396 px, plus 20 px of gap, so the chart starts 416 px in from the
            // left and takes the rest of the width.
            int tableWidth = colWidths.Sum() + 20;
            int chartStartX = rect.Left + tableWidth;
            int chartWidth = rect.Width - tableWidth;

            int headerH = 22;
            // The header is 44 px tall (an 18 px month row plus a 26 px day row), while each task
            // row uses the 22 px `headerH`.
            int itemH = 44;
            // 22 px are kept free at the bottom of the page.
            int maxY = rect.Bottom - 22;

            // Returns before drawing the header or advancing `rowIdx`, so the same rows are tried
            // again on the next page.
            if (y + itemH + headerH > maxY) // We need at least the table header + some row
                return true; // Need a new page

            // Draw table header
            using var tableHeaderBrush = new SolidBrush(Color.FromArgb(41, 128, 185));
            using var tableHeaderFont = new Font("Arial", 8.5f, FontStyle.Bold);
            // The blue band spans the full width, so it also lies behind the chart header, which
            // is painted over it further down.
            g.FillRectangle(tableHeaderBrush, rect.Left, y, rect.Width, itemH);
            using var tableHeaderPen = new Pen(Color.FromArgb(60, 160, 210));

            int currentCol = rect.Left;
            g.DrawRectangle(tableHeaderPen, currentCol, y, colWidths[0], itemH);
            // Labels are vertically centred for roughly 14 px text: (44 − 14) / 2 = 15 px below
            // the band top.
            g.DrawString("Tên công việc", tableHeaderFont, Brushes.White, currentCol + 4, y + (itemH - 14) / 2);
            currentCol += colWidths[0];
            g.DrawRectangle(tableHeaderPen, currentCol, y, colWidths[1], itemH);
            g.DrawString("Phụ trách", tableHeaderFont, Brushes.White, currentCol + 4, y + (itemH - 14) / 2);
            currentCol += colWidths[1];
            g.DrawRectangle(tableHeaderPen, currentCol, y, colWidths[2], itemH);
            g.DrawString("Bắt đầu", tableHeaderFont, Brushes.White, currentCol + 2, y + (itemH - 14) / 2);
            currentCol += colWidths[2];
            g.DrawRectangle(tableHeaderPen, currentCol, y, colWidths[3], itemH);
            g.DrawString("Kết thúc", tableHeaderFont, Brushes.White, currentCol + 2, y + (itemH - 14) / 2);

            // Draw Chart Header (Month/Years + Days)
            int chartX = chartStartX;
            // The chart shows at most 60 days; later days are cut off and bars are clamped to that
            // range.
            int daysToFit = Math.Min(totalDays, 60);
            // Example: a 400 px chart over 40 days gives 10 px per day. Over 90 days, only 60 are
            // shown, at about 6.7 px each.
            float dayW = (float)chartWidth / daysToFit;

            using var dayFont = new Font("Arial", 6.5f);
            using var grid = new Pen(Color.FromArgb(220, 220, 220), 1f);
            using var headerLinePen = new Pen(Color.FromArgb(70, 150, 200), 1f);

            int headerY = y;
            int dayRowY = y + 18;

            // Фон шапки графика
            using var chartHeaderBgBrush = new SolidBrush(Color.FromArgb(22, 82, 130));
            using var dayHeaderBrush = new SolidBrush(Color.FromArgb(41, 128, 185));
            g.FillRectangle(chartHeaderBgBrush, chartX, headerY, chartWidth, 18);
            // Paints the dark month row and then the lighter day row below it, together filling
            // the 44 px header.
            g.FillRectangle(dayHeaderBrush, chartX, dayRowY, chartWidth, 26);

            using var monthFont = new Font("Arial", 6.5f, FontStyle.Bold);
            // Starting with null makes the first day always print a month label, even when it is
            // not the 1st.
            int? lastMonth = null;

            for (int i = 0; i < daysToFit; i++)
            {
                DateTime d = scheduleStart.AddDays(i);
                float currentX = chartX + i * dayW;

                g.DrawLine(headerLinePen, currentX, dayRowY, currentX, dayRowY + 26);
                
                // Beyond 31 shown days, only every other day is numbered so the numbers do not
                // overlap.
                if (daysToFit <= 31 || i % 2 == 0)
                {
                    g.DrawString(d.Day.ToString(), dayFont, Brushes.White, currentX + 1, dayRowY + 6);
                }

                // A month label and a divider appear at the first shown day and wherever the month
                // changes.
                if (d.Month != lastMonth)
                {
                    lastMonth = d.Month;
                    string monthYear = $"{d.Month}/{d.Year}";
                    g.DrawLine(headerLinePen, currentX, headerY, currentX, headerY + 18);
                    g.DrawString(monthYear, monthFont, Brushes.Yellow, currentX + 2, headerY + 2);
                }
            }
            y += itemH;

            // Loop through remaining rows
            while (rowIdx < rows.Count)
            {
                var row = rows[rowIdx];

                // Rows are one of two kinds: zone headings and task rows. A row of any other type
                // only advances `rowIdx`.
                if (row.Type == MasterScheduleRow.RowType.Zone)
                {
                    // A zone heading needs 24 px of room; it draws 22 px and moves down 23 px.
                    if (y + 24 > maxY) return true; // Next page

                    var zone = row.Zone!;
                    using var zoneBrush = new SolidBrush(Color.FromArgb(240, 244, 248));
                    g.FillRectangle(zoneBrush, rect.Left, y, rect.Width, 22);
                    
                    // Falls back to a fixed dark blue when the zone has no colour; a 6 px strip on
                    // the left shows the zone colour.
                    using var colorBrush = new SolidBrush(ColorTranslator.FromHtml(zone.HexColor ?? "#1a5276"));
                    g.FillRectangle(colorBrush, rect.Left, y, 6, 22);

                    using var zoneFont = new Font("Arial", 8.5f, FontStyle.Bold);
                    g.DrawString($"{row.ZoneNumber}. {zone.Name.ToUpper()} ({zone.AverageProgress}%)", zoneFont, Brushes.Black, rect.Left + 12, y + 3);
                    
                    using var rowPen = new Pen(Color.FromArgb(215, 225, 235));
                    g.DrawRectangle(rowPen, rect.Left, y, rect.Width, 22);
                    y += 23;
                }
                else if (row.Type == MasterScheduleRow.RowType.Task)
                {
                    // A task row needs `headerH` (22 px) above the bottom limit.
                    if (y + headerH > maxY) return true;

                    var task = row.Task!;
                    var zoneTasks = row.Zone!.Tasks;
                    DateTime? startDate = task.GetEffectiveStartDate(zoneTasks);
                    DateTime? endDate = task.GetEffectiveEndDate(zoneTasks);
                    // If only the end date is known, the bar is drawn as that single day.
                    if (!startDate.HasValue && endDate.HasValue) startDate = endDate;

                    using var taskFont = new Font("Arial", 7.5f);
                    using var cellPen = new Pen(Color.FromArgb(235, 238, 242));
                    Rectangle cellRect = new Rectangle(rect.Left, y, rect.Width, headerH);
                    g.DrawRectangle(cellPen, cellRect);

                    // The task number is put before the title only when the row has one.
                    string title = !string.IsNullOrEmpty(row.TaskNumber) ? row.TaskNumber + ". " + task.Title : task.Title;
                    g.DrawString(title, taskFont, Brushes.Black, new RectangleF(rect.Left + 8, y + 4, colWidths[0], headerH - 6));
                    g.DrawString(task.Assignee, taskFont, Brushes.DarkSlateGray, new RectangleF(rect.Left + colWidths[0], y + 4, colWidths[1] - 4, headerH - 6));
                    
                    string start = startDate.HasValue ? startDate.Value.ToString("dd/MM/yy") : "—";
                    string end = endDate.HasValue ? endDate.Value.ToString("dd/MM/yy") : "—";
                    g.DrawString(start, taskFont, Brushes.DarkSlateGray, new RectangleF(rect.Left + colWidths[0] + colWidths[1] + 2, y + 4, colWidths[2] - 4, headerH - 6));
                    g.DrawString(end, taskFont, Brushes.DarkSlateGray, new RectangleF(rect.Left + colWidths[0] + colWidths[1] + colWidths[2] + 2, y + 4, colWidths[3] - 4, headerH - 6));

                    // Task Chart
                    if (startDate.HasValue && endDate.HasValue && endDate.Value >= startDate.Value)
                    {
                        // Both ends are day offsets from the schedule start, clamped to
                        // 0…`daysToFit`; the end is exclusive. Example: a task from start+5 to
                        // start+9 gives startDay 5 and endDay 10, so the bar spans 5 days.
                        int startDay = Math.Clamp((int)(startDate.Value.Date - scheduleStart.Date).TotalDays, 0, daysToFit);
                        int endDay = Math.Clamp((int)(endDate.Value.Date - scheduleStart.Date).TotalDays + 1, 0, daysToFit);

                        // A task wholly before the schedule clamps to 0/0, and one wholly after
                        // clamps to 60/60; both give no bar.
                        if (endDay > startDay)
                        {
                            float left = chartX + startDay * dayW;
                            // The bar is at least 3 px wide, so a very short task is still
                            // visible.
                            float width = Math.Max(3, (endDay - startDay) * dayW);
                            float gt = y + 4;
                            float gh = headerH - 8;
                            // Completed tasks are drawn green, started ones blue and unstarted
                            // ones orange.
                            Color barColor = task.Progress == 100 ? Color.FromArgb(46, 204, 113) : (task.Progress > 0 ? Color.FromArgb(52, 152, 219) : Color.FromArgb(230, 126, 34));
                            using (var barBrush = new SolidBrush(barColor))
                                g.FillRectangle(barBrush, left, gt, width, gh);
                            using (var barBorder = new Pen(Color.FromArgb(40, 0, 0, 0)))
                                g.DrawRectangle(barBorder, left, gt, width, gh);

                            // The percentage is written only when the task has progress and the
                            // bar is wider than 15 px, so the text fits.
                            if (task.Progress > 0 && width > 15)
                            {
                                using var percentFont = new Font("Arial", 6f, FontStyle.Bold);
                                g.DrawString($"{task.Progress}%", percentFont, Brushes.White, left + 2, gt + 1);
                            }
                        }
                    }

                    // grid lines для задачи
                    for (int i = 0; i <= daysToFit; i++)
                    {
                        // `daysToFit + 1` lines are drawn, so the chart has a line at both its
                        // left and right edges.
                        float x2 = chartX + i * dayW;
                        g.DrawLine(grid, x2, y, x2, y + headerH);
                    }

                    y += headerH;
                }

                // `rowIdx` advances only after a row has been drawn, so a row that did not fit
                // starts the next page.
                rowIdx++;
            }

            return false; // All rows on this page drawn
        }

    }
}
