/*
 * Paints a zone photo with each task's markup shapes and numbered badges, plus in-progress drawing
 * previews, a drag-and-drop overlay and a short-lived hotkey HUD. ImageBox_Paint reads the
 * control's shared state (placeholder flag, active photo, pin tasks, drawing fields, drag flag,
 * HUD flag) and chooses what to draw from it. Task markups are stored as fractions of the image
 * and mapped onto the rectangle from GetImageRect. The drag handlers and ShowHotkeyHud only change
 * fields and call Invalidate; the drawing happens in the next paint. Dropped files and images are
 * saved into the data folder's photos subfolder and added through AddPhoto.
 */
using System.Drawing.Drawing2D;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>
/// Reusable control that renders a zone's photo with interactive pin overlays.
/// </summary>
public partial class ZoneTabControl : UserControl
{
    private void ImageBox_Paint(object? sender, PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        g.Clear(ThemeManager.CanvasBg);
        g.SmoothingMode = SmoothingMode.HighQuality;
        g.InterpolationMode = InterpolationMode.HighQualityBicubic;

        // The placeholder path still draws the drop overlay and the HUD before returning, so drag
        // feedback shows even when no photo is loaded.
        if (_showPlaceholder || _originalImage == null)
        {
            DrawPlaceholder(g, _ximageBox.ClientRectangle, true);
            if (_isDraggingOver)
                DrawDropOverlay(g);
            if (_showHotkeyHud)
                DrawHotkeyHud(g);
            return;
        }

        RectangleF imageRect = GetImageRect();
        // An empty image rectangle ends painting here, so neither the drop overlay nor the HUD is
        // drawn in that case.
        if (imageRect.Width <= 0f || imageRect.Height <= 0f)
            return;

        g.DrawImage(_originalImage, imageRect);
        using (var borderPen = new Pen(Color.FromArgb(80, 52, 152, 219), 1.5f))
        {
            g.DrawRectangle(borderPen, imageRect.X, imageRect.Y, imageRect.Width, imageRect.Height);
        }

        TaskItem? selectedTask = GetSelectedTask();
        Guid photoId = _aactivePhoto?.Id ?? Guid.Empty;
        // The active photo counts as primary only when it is the first entry of the pin's Photos
        // list; with no active photo, the empty Guid is compared instead.
        bool isPrimaryPhoto = _apin.Photos.Count > 0 && _apin.Photos[0].Id == photoId;

        foreach (TaskItem task in _apin.Tasks)
        {
            // OrderIndex wins when positive; otherwise the task's list position is used,
            // one-based. A task with OrderIndex 0 at index 2 is numbered 3.
            int number = task.OrderIndex > 0 ? task.OrderIndex : _apin.Tasks.IndexOf(task) + 1;
            bool isSelected = ReferenceEquals(selectedTask, task);
            // An empty or null HexColor falls back to the color string from aua.ben.po().
            Color color = ColorTranslator.FromHtml(string.IsNullOrEmpty(task.HexColor) ? aua.ben.po() : task.HexColor);
            TaskPhotoMarkup markup = task.GetPhotoMarkup(photoId, isPrimaryPhoto);

            // A markup is drawn only when both coordinates are non-negative; a negative value on
            // either axis skips it.
            if (markup.PinX >= 0f && markup.PinY >= 0f)
            {
                DrawTaskMarkup(g, imageRect, task, number, color, isSelected, markup.ShapeType,
                    markup.PinX, markup.PinY, markup.RelWidth, markup.RelHeight, markup.RelPoints);
            }

            // Extra markups share the task's number, color and selection state, so each one gets
            // its own badge with the same number.
            if (markup.ExtraMarkups != null)
            {
                foreach (TaskMarkup extra in markup.ExtraMarkups)
                {
                    if (extra.PinX >= 0f && extra.PinY >= 0f)
                    {
                        DrawTaskMarkup(g, imageRect, task, number, color, isSelected, extra.ShapeType,
                            extra.PinX, extra.PinY, extra.RelWidth, extra.RelHeight, extra.RelPoints);
                    }
                }
            }
        }

        // Drag-shape previews use raw control pixel coordinates from the mouse, not image
        // fractions. This branch needs both end points and the drawing flag.
        if (_aisDrawingShape && _adrawStartPos.HasValue && _adrawEndPos.HasValue)
        {
            Point start = _adrawStartPos.Value;
            Point end = _adrawEndPos.Value;
            using var previewBrush = new SolidBrush(Color.FromArgb(60, 52, 152, 219));
            using var previewPen = new Pen(Color.FromArgb(52, 152, 219), 2f) { DashStyle = DashStyle.Dash };

            if (_acurrentShapeType == PinShapeType.Rectangle)
            {
                // Min and Abs normalize the corners so dragging up or to the left still gives a
                // positive size.
                int left = Math.Min(start.X, end.X);
                int top = Math.Min(start.Y, end.Y);
                int width = Math.Abs(start.X - end.X);
                int height = Math.Abs(start.Y - end.Y);
                g.FillRectangle(previewBrush, left, top, width, height);
                g.DrawRectangle(previewPen, left, top, width, height);
            }
            else if (_acurrentShapeType == PinShapeType.Circle)
            {
                // The radius is the distance from the drag start to the cursor. For example, start
                // (10,10) and end (13,14) give a radius of 5.
                float radius = (float)Math.Sqrt((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y));
                var circleRect = new RectangleF(start.X - radius, start.Y - radius, radius * 2f, radius * 2f);
                g.FillEllipse(previewBrush, circleRect);
                g.DrawEllipse(previewPen, circleRect);
            }
            else if (_acurrentShapeType == PinShapeType.Arrow)
            {
                using var arrowBrush = new SolidBrush(Color.FromArgb(52, 152, 219));
                DrawArrow(g, previewPen, arrowBrush, start, end, 14f);
            }
        }
        else if ((_acurrentShapeType == PinShapeType.Line || _acurrentShapeType == PinShapeType.Polygon || _acurrentShapeType == PinShapeType.Cloud)
                 && _adrawPoints.Count > 0)
        {
            // Stored points are fractions of the image. With imageRect.Left 100 and Width 400, X
            // 0.5 maps to 300.
            PointF[] points = _adrawPoints
                .Select(p => new PointF(imageRect.Left + p.X * imageRect.Width, imageRect.Top + p.Y * imageRect.Height))
                .ToArray();

            using var pathPen = new Pen(Color.FromArgb(230, 126, 34), 2f) { DashStyle = DashStyle.Dash };
            // The loop stops one short of the end, so a single point draws only its dot and no
            // segment.
            for (int i = 0; i < points.Length - 1; i++)
                g.DrawLine(pathPen, points[i], points[i + 1]);

            foreach (PointF point in points)
            {
                g.FillEllipse(Brushes.Orange, point.X - 4f, point.Y - 4f, 8f, 8f);
                g.DrawEllipse(Pens.White, point.X - 4f, point.Y - 4f, 8f, 8f);
            }

            // The rubber-band segment from the last placed point to the cursor is drawn only while
            // a cursor position is known.
            if (_alastFreehandPos.HasValue)
            {
                PointF lastPoint = points[points.Length - 1];
                Point cursor = _alastFreehandPos.Value;
                bool snapToStart = false;

                // Snapping needs three or more points, so any closed shape it produces has at
                // least a triangle.
                if (points.Length >= 3)
                {
                    PointF first = points[0];
                    double distance = Math.Sqrt((cursor.X - first.X) * (cursor.X - first.X) + (cursor.Y - first.Y) * (cursor.Y - first.Y));
                    // The distance is rounded before the 15 px test. A distance of 15.4 rounds to
                    // 15 and snaps, while 15.6 rounds to 16 and does not.
                    if ((int)Math.Round(distance) <= 15)
                    {
                        snapToStart = true;
                        // When it snaps, the cursor moves onto the first vertex, truncated to
                        // whole pixels, so the segment and the green square close onto the start
                        // point.
                        cursor = new Point((int)first.X, (int)first.Y);
                    }
                }

                using var segmentPen = new Pen(snapToStart ? Color.FromArgb(46, 204, 113) : Color.FromArgb(230, 126, 34), 2f)
                {
                    DashStyle = DashStyle.Dash
                };
                g.DrawLine(segmentPen, lastPoint, cursor);

                if (snapToStart)
                {
                    using var snapPen = new Pen(Color.FromArgb(46, 204, 113), 2.5f);
                    g.DrawRectangle(snapPen, cursor.X - 7, cursor.Y - 7, 14, 14);

                    // The hint text is one of two aua.ben strings, chosen by
                    // LocalizationService.IsEnglish. Its box sits 10 px right of and 20 px above
                    // the snap point.
                    string hint = LocalizationService.IsEnglish ? aua.ben.aRB() : aua.ben.aRa();
                    using var hintBrush = new SolidBrush(Color.FromArgb(210, 20, 20, 25));
                    using var hintFont = new Font(aua.ben.PV(), 8.25f, FontStyle.Bold);
                    SizeF hintSize = g.MeasureString(hint, hintFont);
                    var hintRect = new RectangleF(cursor.X + 10, cursor.Y - 20, hintSize.Width + 8f, hintSize.Height + 4f);
                    g.FillRectangle(hintBrush, hintRect);
                    using var hintBorderPen = new Pen(Color.FromArgb(46, 204, 113));
                    g.DrawRectangle(hintBorderPen, hintRect.X, hintRect.Y, hintRect.Width, hintRect.Height);
                    g.DrawString(hint, hintFont, Brushes.White, hintRect.X + 4f, hintRect.Y + 2f);
                }
                else
                {
                    g.FillEllipse(Brushes.DodgerBlue, cursor.X - 3, cursor.Y - 3, 6, 6);
                }
            }
        }

        // Both overlays are painted last so they sit above the image and all markups.
        if (_isDraggingOver)
            DrawDropOverlay(g);
        if (_showHotkeyHud)
            DrawHotkeyHud(g);
    }

    /// <summary>
    /// Stores the HUD text and turns the HUD on. The timer is created and hooked once, then reused
    /// on later calls.
    /// </summary>
    public void ShowHotkeyHud(string title, string hotkey, string? icon = null)
    {
        _hotkeyHudTitle = title;
        _hotkeyHudHotkey = hotkey;
        _hotkeyHudIcon = icon;
        _showHotkeyHud = true;

        if (_hotkeyHudHideTimer == null)
        {
            _hotkeyHudHideTimer = new System.Windows.Forms.Timer { Interval = 1000 };
            _hotkeyHudHideTimer.Tick += HotkeyHudHideTimer_Tick;
        }

        // Stop followed by Start restarts the 1000 ms interval, so calls in quick succession push
        // the next Tick back each time.
        _hotkeyHudHideTimer.Stop();
        _hotkeyHudHideTimer.Start();
        _ximageBox?.Invalidate();
    }

    private void DrawHotkeyHud(Graphics g)
    {
        // An empty title suppresses the whole HUD, even when the icon or hotkey text is set.
        if (!_showHotkeyHud || string.IsNullOrEmpty(_hotkeyHudTitle))
            return;

        int width = 114;
        int height = 94;
        // The box is centered horizontally and placed 24 px above the bottom edge. On a 100 px
        // tall box, 100 - 94 - 24 = -18, so y is clamped to 10.
        int x = (_ximageBox.Width - width) / 2;
        int y = _ximageBox.Height - height - 24;
        if (y < 10)
            y = 10;

        var bounds = new Rectangle(x, y, width, height);

        // The shadow is the same rounded shape offset by (2,3) and drawn first, so the panel
        // covers all of it except the offset edge.
        using (GraphicsPath shadowPath = CreateRoundedRectPath(new Rectangle(x + 2, y + 3, width, height), 14))
        using (var shadowBrush = new SolidBrush(Color.FromArgb(60, 0, 0, 0)))
        {
            g.FillPath(shadowBrush, shadowPath);
        }

        using (GraphicsPath hudPath = CreateRoundedRectPath(bounds, 14))
        using (var backgroundBrush = new SolidBrush(Color.FromArgb(242, 18, 22, 32)))
        using (var borderPen = new Pen(Color.FromArgb(90, 255, 255, 255), 1.2f))
        {
            g.FillPath(backgroundBrush, hudPath);
            g.DrawPath(borderPen, hudPath);
        }

        int textY = y + 8;
        // An icon takes a 28 px row above the title and pushes the title and hotkey rows down by
        // that amount.
        if (!string.IsNullOrEmpty(_hotkeyHudIcon))
        {
            using var iconFont = new Font(aua.ben.PV(), 16f, FontStyle.Bold);
            using var iconFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            g.DrawString(_hotkeyHudIcon, iconFont, Brushes.White, new RectangleF(x, textY, width, 28f), iconFormat);
            textY += 28;
        }

        using var titleFont = new Font(aua.ben.PV(), 8.5f, FontStyle.Bold);
        using var titleBrush = new SolidBrush(Color.FromArgb(248, 250, 252));
        // One centered format with ellipsis trimming serves both the title and the hotkey. Text
        // wider than the box minus 4 px on each side ends in an ellipsis.
        using var centerFormat = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };
        g.DrawString(_hotkeyHudTitle, titleFont, titleBrush, new RectangleF(x + 4, textY, width - 8, 20f), centerFormat);
        textY += 20;

        if (!string.IsNullOrEmpty(_hotkeyHudHotkey))
        {
            using var hotkeyFont = new Font(aua.ben.PV(), 8f, FontStyle.Regular);
            using var hotkeyBrush = new SolidBrush(Color.FromArgb(148, 163, 184));
            g.DrawString(_hotkeyHudHotkey, hotkeyFont, hotkeyBrush, new RectangleF(x + 4, textY, width - 8, 18f), centerFormat);
        }
    }

    /// <summary>
    /// Adds four quarter arcs clockwise from the top-left corner at 180, 270, 0 and 90 degrees.
    /// CloseFigure joins them with the straight sides. Each arc spans twice the radius, so a radius
    /// of 14 needs a rectangle at least 28 px wide and tall.
    /// </summary>
    private static GraphicsPath CreateRoundedRectPath(Rectangle rect, int radius)
    {
        var path = new GraphicsPath();
        int diameter = radius * 2;
        path.AddArc(rect.X, rect.Y, diameter, diameter, 180f, 90f);
        path.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270f, 90f);
        path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0f, 90f);
        path.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90f, 90f);
        path.CloseFigure();
        return path;
    }

    private void DrawDropOverlay(Graphics g)
    {
        Rectangle client = _ximageBox.ClientRectangle;
        // Controls 20 px or smaller in either direction get no overlay.
        if (client.Width <= 20 || client.Height <= 20)
            return;

        using var dimBrush = new SolidBrush(Color.FromArgb(165, 15, 23, 42));
        g.FillRectangle(dimBrush, client);

        // The dashed frame is inset 12 px on every side, so its width is the client width minus
        // 24.
        var frame = new Rectangle(12, 12, client.Width - 24, client.Height - 24);
        using var framePen = new Pen(Color.FromArgb(56, 189, 248), 3f)
        {
            DashStyle = DashStyle.Dash,
            DashPattern = new[] { 5f, 4f }
        };
        g.DrawRectangle(framePen, frame);

        string message = LocalizationService.T(aua.ben.Mc(), aua.ben.MD());
        using var font = new Font(aua.ben.PV(), 11.5f, FontStyle.Bold);
        using var textBrush = new SolidBrush(Color.FromArgb(241, 245, 249));
        using var format = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };
        g.DrawString(message, font, textBrush, frame, format);
    }

    /// <summary>
    /// Only data that ImageHelper accepts sets the drag flag. DragOver reads that flag instead of
    /// inspecting the data again.
    /// </summary>
    private void ImageBox_DragEnter(object? sender, DragEventArgs e)
    {
        if (ImageHelper.CanAcceptImageData(e.Data))
        {
            e.Effect = DragDropEffects.Copy;
            _isDraggingOver = true;
            _ximageBox?.Invalidate();
            return;
        }

        e.Effect = DragDropEffects.None;
    }

    private void ImageBox_DragOver(object? sender, DragEventArgs e)
    {
        e.Effect = _isDraggingOver ? DragDropEffects.Copy : DragDropEffects.None;
    }

    private void ImageBox_DragLeave(object? sender, EventArgs e)
    {
        if (_isDraggingOver)
        {
            _isDraggingOver = false;
            _ximageBox?.Invalidate();
        }
    }

    private void ImageBox_DragDrop(object? sender, DragEventArgs e)
    {
        // The flag is cleared and a repaint requested before any checks, so the overlay goes away
        // even when the drop carries no data.
        _isDraggingOver = false;
        _ximageBox?.Invalidate();

        if (e.Data == null)
            return;

        string photosFolder = Path.Combine(_aprojectService.EnsureDataFolder(), aua.ben.DJ());
        // The photos subfolder is created on each drop; CreateDirectory does nothing when it
        // already exists.
        Directory.CreateDirectory(photosFolder);

        // Dropped content arrives as two lists, file paths and in-memory images, and each list is
        // handled in its own loop below.
        ImageHelper.ExtractImagesFromDataObject(e.Data, out List<string> filePaths, out List<Image> images);

        foreach (string filePath in filePaths)
        {
            // A file that fails to save or add is skipped, and the loop carries on with the
            // remaining files.
            try
            {
                string name = Path.GetFileNameWithoutExtension(filePath);
                // Saved names combine aua.ben strings, the pin Id and the source file name. The
                // same flag and the values 82 and 4096 are passed on both save paths.
                string savedPath = ImageHelper.CompressAndSaveImageFile(filePath, photosFolder,
                    $"{aua.ben.Dj()}{_apin.Id}{aua.ben.ck()}{name}", true, 82L, 4096);
                AddPhoto(savedPath, name);
            }
            catch
            {
            }
        }

        foreach (Image image in images)
        {
            try
            {
                // The using block disposes each dropped image once it has been saved, or when
                // saving throws.
                using (image)
                {
                    string savedPath = ImageHelper.SaveCompressedImage(image, photosFolder,
                        $"{aua.ben.Dj()}{_apin.Id}{aua.ben.aRb()}{DateTime.Now.ToString(aua.ben.Dh())}", true, 82L, 4096);
                    // The display name uses the photo count plus one, read just before AddPhoto.
                    // Two images dropped onto a pin with 3 photos get numbers 4 and 5 if each add
                    // succeeds.
                    AddPhoto(savedPath, $"{aua.ben.aqN()}{_apin.Photos.Count + 1}");
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Converts fractional coordinates to pixels, draws the shape, and moves the badge anchor to a
    /// point that fits the shape. When the shape data is incomplete, only the badge is drawn at the
    /// raw coordinates. Selection raises the fill alpha from 40 to 70, thickens the outline, and
    /// adds a label 24 px above the shape.
    /// </summary>
    private static void DrawTaskMarkup(Graphics g, RectangleF imageRect, TaskItem task, int number, Color color, bool isSelected,
        PinShapeType shapeType, float relX, float relY, float relWidth, float relHeight, List<PointF>? relPoints)
    {
        float pinX = imageRect.Left + relX * imageRect.Width;
        float pinY = imageRect.Top + relY * imageRect.Height;
        string label = $"{aua.ben.bm()}{number}{aua.ben.BJ()}{task.Title}";

        // Rectangles store their top-left corner and size as fractions, and the badge sits on that
        // corner.
        if (shapeType == PinShapeType.Rectangle && relWidth > 0f && relHeight > 0f)
        {
            float left = imageRect.Left + relX * imageRect.Width;
            float top = imageRect.Top + relY * imageRect.Height;
            float width = relWidth * imageRect.Width;
            float height = relHeight * imageRect.Height;
            using var fillBrush = new SolidBrush(Color.FromArgb(isSelected ? 70 : 40, color));
            using var outlinePen = new Pen(color, isSelected ? 2.5f : 1.5f);
            g.FillRectangle(fillBrush, left, top, width, height);
            g.DrawRectangle(outlinePen, left, top, width, height);
            pinX = left;
            pinY = top;
            if (isSelected)
                DrawLabel(g, left + width / 2f, top - 24f, label, color);
        }
        else if ((shapeType == PinShapeType.Polygon || shapeType == PinShapeType.Cloud) && relPoints != null && relPoints.Count >= 3)
        {
            PointF[] points = relPoints
                .Select(p => new PointF(imageRect.Left + p.X * imageRect.Width, imageRect.Top + p.Y * imageRect.Height))
                .ToArray();
            using var fillBrush = new SolidBrush(Color.FromArgb(isSelected ? 70 : 40, color));
            using var outlinePen = new Pen(color, isSelected ? 2.5f : 1.5f);
            g.FillPolygon(fillBrush, points);
            g.DrawPolygon(outlinePen, points);
            if (points.Length != 0)
            {
                pinX = points[0].X;
                pinY = points[0].Y;
            }
            if (isSelected)
            {
                float centerX = points.Average(p => p.X);
                float topY = points.Min(p => p.Y);
                DrawLabel(g, centerX, topY - 24f, label, color);
            }
        }
        else if (shapeType == PinShapeType.Circle && relWidth > 0f)
        {
            float centerX = imageRect.Left + relX * imageRect.Width;
            float centerY = imageRect.Top + relY * imageRect.Height;
            // The radius scales with image width only. A relWidth of 0.1 on a 400 px wide image
            // gives 40 px, whatever the height.
            float radius = relWidth * imageRect.Width;
            using var fillBrush = new SolidBrush(Color.FromArgb(isSelected ? 70 : 40, color));
            using var outlinePen = new Pen(color, isSelected ? 2.5f : 1.5f);
            g.FillEllipse(fillBrush, centerX - radius, centerY - radius, radius * 2f, radius * 2f);
            g.DrawEllipse(outlinePen, centerX - radius, centerY - radius, radius * 2f, radius * 2f);
            pinX = centerX;
            pinY = centerY;
            if (isSelected)
                DrawLabel(g, centerX, centerY - radius - 24f, label, color);
        }
        else if (shapeType == PinShapeType.Arrow)
        {
            var from = new PointF(imageRect.Left + relX * imageRect.Width, imageRect.Top + relY * imageRect.Height);
            // The end point is the start plus relWidth and relHeight as offsets, which may be
            // negative, so arrows and lines can point in any direction.
            var to = new PointF(imageRect.Left + (relX + relWidth) * imageRect.Width, imageRect.Top + (relY + relHeight) * imageRect.Height);
            using var arrowPen = new Pen(color, isSelected ? 3f : 2f);
            using var arrowBrush = new SolidBrush(color);
            DrawArrow(g, arrowPen, arrowBrush, from, to, 14f);
            pinX = from.X;
            pinY = from.Y;
            if (isSelected)
                DrawLabel(g, (from.X + to.X) / 2f, Math.Min(from.Y, to.Y) - 24f, label, color);
        }
        else if (shapeType == PinShapeType.Line)
        {
            var from = new PointF(imageRect.Left + relX * imageRect.Width, imageRect.Top + relY * imageRect.Height);
            var to = new PointF(imageRect.Left + (relX + relWidth) * imageRect.Width, imageRect.Top + (relY + relHeight) * imageRect.Height);
            using var linePen = new Pen(color, isSelected ? 3f : 2f);
            g.DrawLine(linePen, from, to);
            // Lines anchor their badge at the midpoint, while arrows anchor theirs at the tail.
            pinX = (from.X + to.X) / 2f;
            pinY = (from.Y + to.Y) / 2f;
            if (isSelected)
                DrawLabel(g, pinX, Math.Min(from.Y, to.Y) - 24f, label, color);
        }
        else
        {
            if (isSelected)
                DrawLabel(g, pinX, pinY + 12f, label, color);
        }

        // The badge is drawn after the shape in every branch, so it always sits on top of its
        // outline.
        DrawPinBadge(g, pinX, pinY, number, color, isSelected);
    }

    private static void DrawPinBadge(Graphics g, float x, float y, int number, Color color, bool isSelected)
    {
        // Selected badges grow from radius 10 to 12 and get an orange ring 3 px outside the
        // circle.
        int radius = isSelected ? 12 : 10;

        if (isSelected)
        {
            using var highlightPen = new Pen(Color.FromArgb(243, 156, 18), 3f);
            g.DrawEllipse(highlightPen, x - radius - 3f, y - radius - 3f, (radius + 3) * 2, (radius + 3) * 2);
        }

        using (var shadowBrush = new SolidBrush(Color.FromArgb(60, 0, 0, 0)))
        {
            // The shadow is offset by (1,2) and drawn before the fill, so only its lower-right
            // edge shows.
            g.FillEllipse(shadowBrush, x - radius + 1f, y - radius + 2f, radius * 2, radius * 2);
        }

        using (var fillBrush = new SolidBrush(color))
        {
            g.FillEllipse(fillBrush, x - radius, y - radius, radius * 2, radius * 2);
        }

        using (var outlinePen = new Pen(Color.White, 1.5f))
        {
            g.DrawEllipse(outlinePen, x - radius, y - radius, radius * 2, radius * 2);
        }

        float fontSize = isSelected ? 8f : 7.5f;
        using var font = new Font(aua.ben.PV(), fontSize, FontStyle.Bold);
        using var textPath = new GraphicsPath();
        using var format = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        // The font size is converted from points to pixels with DpiY / 72. At 96 DPI, 8 pt becomes
        // about 10.67 px for the path.
        textPath.AddString(number.ToString(), font.FontFamily, (int)FontStyle.Bold, g.DpiY * fontSize / 72f,
            new RectangleF(x - radius, y - radius, radius * 2, radius * 2), format);

        // The black outline is stroked before the white fill, so the fill covers the inner half of
        // the stroke and leaves a dark rim around each digit.
        using var textOutlinePen = new Pen(Color.Black, 2f) { LineJoin = LineJoin.Round };
        g.DrawPath(textOutlinePen, textPath);
        g.FillPath(Brushes.White, textPath);
    }
}
