/*
 * Renders the floor-plan control and holds its drawing and viewport helpers. OnPaint draws in
 * fixed layers over the image in dut: heatmap blobs, pin shapes, pin markers, selection handles,
 * task callouts, the in-progress drawing preview, the legend, hints and the grid-edit overlay. The
 * viewport, drop and hotkey overlays come last and are drawn with or without an image. The
 * viewport methods convert between a report frame kept at a 1.6333:1 aspect ratio on screen and
 * rectangles in normalized image units, stored in dum, with dun marking a custom one. The drag
 * handlers set dtt, which OnPaint reads to show the drop overlay, and ShowHotkeyHud sets the state
 * that DrawHotkeyHud reads.
 */
using Zalroren.Models;
using Zalroren.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Zalroren.Controls
{
    public partial class FloorPlanControl : UserControl
    {
        /// <summary>
        /// Each pin layer is a separate pass over duu, so a layer is finished for every pin before
        /// the next begins; for example, all shapes lie under all pin markers. A markup with a
        /// negative RelX or RelY is skipped in every pass, so that pin draws nothing at all.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics graphics = e.Graphics;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.SmoothingMode = SmoothingMode.HighQuality;

            if (dut != null)
            {
                // Drawn first so every later layer is painted on top of it.
                graphics.DrawImage(dut, GetImageDisplayRect());

                if (HeatmapMode)
                {
                    // Heatmap blobs are painted before shapes and markers so those stay visible
                    // over them.
                    foreach (Pin pin in duu)
                    {
                        PinPlanMarkup markup = GetActiveMarkup(pin);
                        if (markup.RelX < 0f || markup.RelY < 0f) continue;
                        DrawHeatmapBlob(graphics, pin, markup);
                    }
                }

                foreach (Pin pin in duu)
                {
                    PinPlanMarkup markup = GetActiveMarkup(pin);
                    if (markup.RelX < 0f || markup.RelY < 0f) continue;
                    if (markup.ShapeType != PinShapeType.None)
                    {
                        DrawPinShape(graphics, pin, markup);
                    }
                }

                foreach (Pin pin in duu)
                {
                    PinPlanMarkup markup = GetActiveMarkup(pin);
                    if (markup.RelX < 0f || markup.RelY < 0f) continue;

                    Point anchor;
                    bool hasPoints = markup.RelPoints != null && markup.RelPoints.Count > 0;
                    // The marker anchor depends on the shape. A Line uses its first point, or the
                    // center of its bounding box when it has no points (RelX 0.2 with RelWidth 0.1
                    // gives x 0.25). A Polygon or Cloud with points uses its first point. Every
                    // other case uses the top-left RelX, RelY.
                    if (markup.ShapeType == PinShapeType.Line)
                    {
                        anchor = hasPoints
                            ? NormalizedToScreen(markup.RelPoints![0].X, markup.RelPoints[0].Y)
                            : NormalizedToScreen(markup.RelX + markup.RelWidth / 2f, markup.RelY + markup.RelHeight / 2f);
                    }
                    else if ((markup.ShapeType == PinShapeType.Polygon || markup.ShapeType == PinShapeType.Cloud) && hasPoints)
                    {
                        anchor = NormalizedToScreen(markup.RelPoints![0].X, markup.RelPoints[0].Y);
                    }
                    else
                    {
                        anchor = NormalizedToScreen(markup.RelX, markup.RelY);
                    }

                    // With no value in duv every pin is drawn highlighted; otherwise only the pin
                    // whose Id matches it.
                    bool highlighted = !duv.HasValue || pin.Id == duv.Value;
                    DrawPin(graphics, anchor, pin, highlighted, markup);
                }

                foreach (Pin pin in duu)
                {
                    PinPlanMarkup markup = GetActiveMarkup(pin);
                    if (markup.RelX < 0f || markup.RelY < 0f) continue;
                    // Handles are drawn only for shaped, selected pins, after all markers so they
                    // sit above them.
                    if (markup.ShapeType != PinShapeType.None && IsPinSelected(pin))
                    {
                        DrawSelectionHandles(graphics, pin, markup);
                    }
                }

                if (ShowTaskCallouts || IsGridEditMode)
                {
                    // The highlighted pin's callout is drawn last so it stays on top.
                    Pin? topPin = null;
                    PinPlanMarkup? topMarkup = null;
                    foreach (Pin pin in duu)
                    {
                        // In grid edit mode the pin matching dve keeps its callout even when
                        // ShowTaskCallouts is off or its markup sets HideCallout. Any other pin
                        // needs ShowTaskCallouts on and HideCallout off.
                        bool isGridEditTarget = IsGridEditMode && dve?.Id == pin.Id;
                        if (!ShowTaskCallouts && !isGridEditTarget) continue;

                        PinPlanMarkup markup = GetActiveMarkup(pin);
                        if (markup.RelX < 0f || markup.RelY < 0f) continue;
                        if (markup.HideCallout && !isGridEditTarget) continue;

                        // Only the pin whose Id matches dwj is held back; the rest are drawn in
                        // list order.
                        if (dwj != null && pin.Id == dwj.Id)
                        {
                            topPin = pin;
                            topMarkup = markup;
                        }
                        else
                        {
                            DrawTaskCallout(graphics, pin, markup);
                        }
                    }

                    if (topPin != null && topMarkup != null)
                    {
                        DrawTaskCallout(graphics, topPin, topMarkup);
                    }
                }

                // The shape preview and the polyline preview are exclusive: the polyline one shows
                // only when the shape-preview condition fails and dvw holds points.
                if (g && dvt.HasValue && dvu.HasValue)
                {
                    DrawShapePreview(graphics, dvt.Value, dvu.Value);
                }
                else if (dvw.Count > 0)
                {
                    DrawPolylinePreview(graphics);
                }

                if (HeatmapMode)
                {
                    DrawHeatmapLegend(graphics);
                }

                if (dvw.Count > 0)
                {
                    // The hint shows whenever dvw has points; its boolean argument becomes true
                    // from the second point on.
                    DrawPolylineHint(graphics, dvw.Count >= 2,
                        LocalizationService.IsEnglish ? "Click to add points" : "Nhấp để thêm điểm",
                        LocalizationService.IsEnglish ? "Enter to finish, Esc to cancel" : "Enter để hoàn tất, Esc để hủy");
                }

                if (IsGridEditMode && dve != null)
                {
                    DrawGridEditOverlay(graphics);
                }
            }
            else
            {
                DrawEmptyState(graphics);
            }

            // These overlays sit outside the image check, so they also draw over the empty state.
            if (IsEditingViewport)
            {
                DrawViewportOverlay(graphics);
            }

            if (dtt)
            {
                DrawDropOverlay(graphics);
            }

            if (dty)
            {
                DrawHotkeyHud(graphics);
            }
        }

        private void DrawShapePreview(Graphics graphics, Point start, Point end)
        {
            // Shift constrains the drawn geometry too, but the "(ortho)" suffix in the labels
            // below follows only OrthoMode or h.
            bool constrain = OrthoMode || h || (ModifierKeys & Keys.Shift) == Keys.Shift;
            if ((CurrentTool == PinShapeType.Line || CurrentTool == PinShapeType.Arrow) && constrain)
            {
                end = ConstrainOrtho(start, end);
            }
            else if ((CurrentTool == PinShapeType.Rectangle || CurrentTool == PinShapeType.Circle) && constrain)
            {
                // Rectangles and circles are forced to equal extents: the larger of dx and dy is
                // applied on both axes in the drag's direction. Start (10,10) and end (40,-5) give
                // dx 30, dy 15 and side 30, so end becomes (40,-20).
                int dx = Math.Abs(end.X - start.X);
                int dy = Math.Abs(end.Y - start.Y);
                int side = Math.Max(dx, dy);
                end = new Point(start.X + (end.X >= start.X ? side : -side), start.Y + (end.Y >= start.Y ? side : -side));
            }

            using SolidBrush previewFill = new SolidBrush(Color.FromArgb(50, 41, 128, 185));
            using Pen previewPen = new Pen(Color.FromArgb(41, 128, 185), 2f) { DashStyle = DashStyle.Dash };

            if (CurrentTool == PinShapeType.Rectangle)
            {
                // Min and Abs normalize the rectangle, so dragging up or left still gives a
                // positive width and height.
                int left = Math.Min(start.X, end.X);
                int top = Math.Min(start.Y, end.Y);
                int width = Math.Abs(start.X - end.X);
                int height = Math.Abs(start.Y - end.Y);
                Rectangle rect = new Rectangle(left, top, width, height);
                graphics.FillRectangle(previewFill, rect);
                graphics.DrawRectangle(previewPen, rect);
                DrawCursorMarker(graphics, end);
                DrawMeasurementLabel(graphics, end, $"{width} x {height} px", false);
            }
            else if (CurrentTool == PinShapeType.Circle)
            {
                // The circle is centered on the drag start, with the drag distance as radius.
                // Start (0,0) and end (30,40) give radius 50 and a 100x100 box at (-50,-50).
                float radius = (float)Math.Sqrt((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y));
                RectangleF circle = new RectangleF(start.X - radius, start.Y - radius, radius * 2f, radius * 2f);
                graphics.FillEllipse(previewFill, circle);
                graphics.DrawEllipse(previewPen, circle);
                DrawCursorMarker(graphics, end);
                DrawMeasurementLabel(graphics, end, $"R {(int)radius} px", false);
            }
            else if (CurrentTool == PinShapeType.Arrow)
            {
                using SolidBrush arrowBrush = new SolidBrush(Color.FromArgb(41, 128, 185));
                DrawArrow(graphics, previewPen, arrowBrush, start, end, 14f);
                DrawCursorMarker(graphics, end);
                bool ortho = OrthoMode || h;
                DrawMeasurementLabel(graphics, end, BuildLengthAngleLabel(start, end, ortho), ortho);
            }
            else if (CurrentTool == PinShapeType.Line)
            {
                graphics.DrawLine(previewPen, start, end);
                DrawCursorMarker(graphics, end);
                bool ortho = OrthoMode || h;
                DrawMeasurementLabel(graphics, end, BuildLengthAngleLabel(start, end, ortho), ortho);
            }
        }

        /// <summary>
        /// dvw holds points in normalized units, and they are mapped to the screen on every paint,
        /// so the preview follows zoom and pan. Segments join consecutive points, each point gets
        /// an 8 px dot, and a dashed rubber line runs from the last point toward the cursor in dvv.
        /// </summary>
        private void DrawPolylinePreview(Graphics graphics)
        {
            Point[] screenPoints = dvw.Select(NormalizedToScreen).ToArray();
            using Pen pathPen = new Pen(Color.FromArgb(230, 126, 34), 2.5f);

            for (int i = 0; i < screenPoints.Length - 1; i++)
            {
                graphics.DrawLine(pathPen, screenPoints[i], screenPoints[i + 1]);
            }

            foreach (Point pt in screenPoints)
            {
                graphics.FillEllipse(Brushes.OrangeRed, pt.X - 4, pt.Y - 4, 8, 8);
            }

            // Without a cursor position, only the fixed segments and dots are drawn.
            if (!dvv.HasValue || screenPoints.Length == 0) return;

            Point last = screenPoints[screenPoints.Length - 1];
            Point cursor = dvv.Value;
            // In ortho mode the rubber line is constrained from the last placed point.
            Point target = OrthoMode || h ? ConstrainOrtho(last, cursor) : cursor;

            // Snap to the first point to close the shape.
            bool snapToStart = false;
            if ((CurrentTool == PinShapeType.Polygon || CurrentTool == PinShapeType.Cloud) && screenPoints.Length >= 3)
            {
                Point first = screenPoints[0];
                int dx = cursor.X - first.X;
                int dy = cursor.Y - first.Y;
                // 256 is 16 squared, so the snap triggers within 16 px of the first point. It is
                // measured from the raw cursor rather than the constrained target, and it needs at
                // least three placed points.
                if (dx * dx + dy * dy <= 256)
                {
                    snapToStart = true;
                    target = first;
                }
            }

            using Pen rubberPen = new Pen(snapToStart ? Color.FromArgb(46, 204, 113) : Color.FromArgb(41, 128, 185), 2f) { DashStyle = DashStyle.Dash };
            graphics.DrawLine(rubberPen, last, target);

            if (snapToStart)
            {
                using Pen snapPen = new Pen(Color.FromArgb(46, 204, 113), 2.5f);
                graphics.DrawRectangle(snapPen, target.X - 7, target.Y - 7, 14, 14);
                string closeLabel = LocalizationService.IsEnglish ? "Close shape" : "Khép kín hình";
                DrawMeasurementLabel(graphics, target, closeLabel, true);
                // While snapping, the close label replaces the length-and-angle label.
                return;
            }

            DrawCursorMarker(graphics, target);
            bool ortho = OrthoMode || h;
            DrawMeasurementLabel(graphics, target, BuildLengthAngleLabel(last, target, ortho), ortho);
        }

        private static string BuildLengthAngleLabel(Point start, Point end, bool ortho)
        {
            int dx = end.X - start.X;
            int dy = end.Y - start.Y;
            int length = (int)Math.Round(Math.Sqrt(dx * dx + dy * dy));
            // Y is negated because screen Y grows downward, which gives angles counterclockwise
            // from the positive X axis; negative results are wrapped by adding 360. An end offset
            // of (30,-40) gives "50 px  53°", and (10,10) gives "14 px  315°".
            double angle = Math.Round(Math.Atan2(-dy, dx) * 180d / Math.PI);
            if (angle < 0d)
            {
                angle += 360d;
            }

            return $"{length} px  {angle:0}°" + (ortho ? " (ortho)" : string.Empty);
        }

        /// <summary>
        /// Stores the text that DrawHotkeyHud shows and restarts a 1000 ms timer, which is created
        /// on first use. Stop followed by Start restarts the interval, so after a repeated call the
        /// next Tick comes a full second after the latest call.
        /// </summary>
        public void ShowHotkeyHud(string title, string hotkey, string? icon = null)
        {
            dtu = title;
            dtv = hotkey;
            dtw = icon;
            dty = true;

            if (dtx == null)
            {
                dtx = new System.Windows.Forms.Timer { Interval = 1000 };
                dtx.Tick += OnHotkeyHudTimerTick;
            }

            dtx.Stop();
            dtx.Start();
            Invalidate();
        }

        private void DrawHotkeyHud(Graphics g)
        {
            // Nothing is drawn without a title, even while dty is set.
            if (!dty || string.IsNullOrEmpty(dtu))
            {
                return;
            }

            using Font titleFont = new Font(LocalizationService.Fonts.TitleFamily, 8.5f, FontStyle.Bold);
            int titleW = (int)Math.Ceiling(g.MeasureString(dtu, titleFont).Width);
            // The box is the title width plus 24 px of padding, but at least 120 px wide. It is 94
            // px tall when a hotkey line is present, else 72.
            int containerW = Math.Max(120, titleW + 24);
            int containerH = string.IsNullOrEmpty(dtv) ? 72 : 94;

            int x = (Width - containerW) / 2;
            // The box is centered horizontally, 24 px above the bottom edge, and kept at least 10
            // px from the top in short controls.
            int y = Height - containerH - 24;
            if (y < 10) y = 10;

            Rectangle rect = new Rectangle(x, y, containerW, containerH);

            // The shadow is the same rounded path shifted 2 px right and 3 px down, filled before
            // the box.
            using (GraphicsPath shadow = CreateReportMonitorPath(new Rectangle(x + 2, y + 3, containerW, containerH), 14))
            using (SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(60, 0, 0, 0)))
            {
                g.FillPath(shadowBrush, shadow);
            }

            using (GraphicsPath path = CreateReportMonitorPath(rect, 14))
            using (SolidBrush bg = new SolidBrush(Color.FromArgb(242, 18, 22, 32)))
            {
                g.FillPath(bg, path);
                using (Pen border = new Pen(Color.FromArgb(90, 255, 255, 255), 1.2f))
                    g.DrawPath(border, path);
            }

            int textY = y + 8;
            // An icon takes a 28 px row and pushes the title and hotkey lines down by that much.
            if (!string.IsNullOrEmpty(dtw))
            {
                using Font iconFont = new Font(LocalizationService.Fonts.TitleFamily, 16f, FontStyle.Bold);
                using StringFormat iconFmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(dtw, iconFont, Brushes.White, new RectangleF(x, textY, containerW, 28), iconFmt);
                textY += 28;
            }

            using SolidBrush titleBrush = new SolidBrush(Color.FromArgb(248, 250, 252));
            using StringFormat titleFmt = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            };
            g.DrawString(dtu, titleFont, titleBrush, new RectangleF(x + 4, textY, containerW - 8, 20), titleFmt);
            textY += 20;

            if (!string.IsNullOrEmpty(dtv))
            {
                using Font hotFont = new Font(LocalizationService.Fonts.TitleFamily, 8f, FontStyle.Regular);
                using SolidBrush hotBrush = new SolidBrush(Color.FromArgb(148, 163, 184));
                // The hotkey line reuses the title's centered, ellipsis-trimmed format, in a
                // smaller muted font.
                g.DrawString(dtv, hotFont, hotBrush, new RectangleF(x + 4, textY, containerW - 8, 18), titleFmt);
            }
        }

        private void FloorPlanControl_DragEnter(object? sender, DragEventArgs e)
        {
            // Acceptance is decided once here; dtt then carries the decision through DragOver and
            // drives the drop overlay.
            if (ImageHelper.CanAcceptImageData(e.Data))
            {
                e.Effect = DragDropEffects.Copy;
                dtt = true;
                Invalidate();
                return;
            }

            e.Effect = DragDropEffects.None;
        }

        private void FloorPlanControl_DragOver(object? sender, DragEventArgs e)
        {
            // Reuses the DragEnter result instead of inspecting the data again on every move.
            e.Effect = dtt ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void FloorPlanControl_DragLeave(object? sender, EventArgs e)
        {
            // Repaints only when the overlay was showing.
            if (dtt)
            {
                dtt = false;
                Invalidate();
            }
        }

        private void FloorPlanControl_DragDrop(object? sender, DragEventArgs e)
        {
            // The overlay is cleared before the null check, so it disappears even when there is
            // nothing to extract.
            dtt = false;
            Invalidate();

            if (e.Data == null) return;

            ImageHelper.ExtractImagesFromDataObject(e.Data, out var files, out var directImages);

            // File paths go to dtr as one array, while each directly carried image goes to dts on
            // its own. Both run when a drop holds both kinds.
            if (files.Count > 0)
            {
                dtr?.Invoke(files.ToArray());
            }

            if (directImages.Count > 0)
            {
                foreach (var img in directImages)
                {
                    dts?.Invoke(img);
                }
            }
        }

        private void DrawDropOverlay(Graphics g)
        {
            Rectangle rect = ClientRectangle;
            // Skipped in very small client areas; the dashed frame is inset 16 px from each edge.
            if (rect.Width <= 20 || rect.Height <= 20) return;

            using (SolidBrush shade = new SolidBrush(Color.FromArgb(165, 15, 23, 42)))
            {
                g.FillRectangle(shade, rect);
            }

            Rectangle inner = new Rectangle(16, 16, rect.Width - 32, rect.Height - 32);
            using (Pen dashed = new Pen(Color.FromArgb(56, 189, 248), 3))
            {
                dashed.DashStyle = DashStyle.Dash;
                dashed.DashPattern = new float[] { 5, 4 };
                g.DrawRectangle(dashed, inner);
            }

            string caption = LocalizationService.IsEnglish ? "Drop the image to paste onto the floor plan" : "Thả ảnh để dán vào mặt bằng";
            using (Font titleFont = new Font(LocalizationService.Fonts.TitleFamily, 13f, FontStyle.Bold))
            using (SolidBrush titleBrush = new SolidBrush(Color.FromArgb(241, 245, 249)))
            using (StringFormat fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.DrawString(caption, titleFont, titleBrush, inner, fmt);
            }
        }

        public (float X, float Y, float W, float H) GetDefaultFitPageNormalizedViewport()
        {
            // Without a usable image, a fixed rectangle is returned.
            if (dut == null || dut.Width <= 0 || dut.Height <= 0)
            {
                return (0f, 0f, 1.55f, 1f);
            }

            float imgW = dut.Width;
            float imgH = dut.Height;
            // Units are fractions of the image width and height, so the frame measures w·imgW by
            // h·imgH pixels. A 2000x1000 image (ratio 2) gives h ≈ 1.2245 and y ≈ -0.112, a
            // 2000x1224 px frame. A square image gives w ≈ 1.633 and x ≈ -0.317.
            float imgRatio = imgW / imgH;

            // Fit the whole image inside a frame with a 1.6333:1 aspect ratio.
            if (imgRatio >= 1.6333333f)
            {
                // Image is wider than the frame: full width, the height extends beyond the image.
                float w = 1.0f;
                float h = imgRatio / 1.6333333f;
                float x = 0f;
                float y = (1f - h) / 2f;
                return (x, y, w, h);
            }
            else
            {
                // Image is narrower/taller than the frame: full height, the width extends beyond the image.
                float h = 1.0f;
                float w = 1.6333333f / imgRatio;
                float x = (1f - w) / 2f;
                float y = 0f;
                return (x, y, w, h);
            }
        }

        /// <summary>
        /// Maps the corners of the centered 1.6333:1 frame back into normalized image units, so the
        /// result is the part of the image currently inside that frame.
        /// </summary>
        public (float X, float Y, float W, float H) GetCurrentViewNormalizedViewport()
        {
            if (dut == null || Width <= 0 || Height <= 0)
            {
                return (0f, 0f, 1f, 1f);
            }

            Rectangle calloutFrame = GetCenteredReportViewportRect();
            (float left, float top) = ScreenToImageNormalized(new Point(calloutFrame.Left, calloutFrame.Top));
            (float right, float bottom) = ScreenToImageNormalized(new Point(calloutFrame.Right, calloutFrame.Bottom));
            // Min and Abs keep the rectangle positive if the mapping flips an axis. The 0.02 floor
            // matches the smallest size SetNormalizedReportViewport accepts.
            float normX = Math.Min(left, right);
            float normY = Math.Min(top, bottom);
            float normW = Math.Max(0.02f, Math.Abs(right - left));
            float normH = Math.Max(0.02f, Math.Abs(bottom - top));

            return (normX, normY, normW, normH);
        }

        public (float X, float Y, float W, float H) GetNormalizedReportViewport()
        {
            // The stored rectangle is used only when dun marks it as custom and it has positive
            // size; otherwise the default fit is computed fresh from the image.
            if (dun && dum.Width > 0 && dum.Height > 0)
            {
                return (dum.X, dum.Y, dum.Width, dum.Height);
            }

            return GetDefaultFitPageNormalizedViewport();
        }

        /// <summary>
        /// Stores the rectangle with its position clamped to ±5 and its size to 0.02–10 image
        /// units, then repaints. Unlike ApplyNormalizedViewport, it leaves zoom and pan unchanged.
        /// </summary>
        public void SetNormalizedReportViewport(float x, float y, float w, float h, bool hasCustom = true)
        {
            float safeX = Math.Clamp(x, -5f, 5f);
            float safeY = Math.Clamp(y, -5f, 5f);
            float safeW = Math.Clamp(w, 0.02f, 10f);
            float safeH = Math.Clamp(h, 0.02f, 10f);

            dum = new RectangleF(safeX, safeY, safeW, safeH);
            dun = hasCustom;
            Invalidate();
        }

        public void ApplyNormalizedViewport(float normX, float normY, float normW, float normH)
        {
            // Without an image or a visible size nothing changes, not even the stored rectangle.
            if (dut == null || Width <= 0 || Height <= 0)
            {
                return;
            }

            float safeX = Math.Clamp(normX, -5f, 5f);
            float safeY = Math.Clamp(normY, -5f, 5f);
            float safeW = Math.Clamp(normW, 0.02f, 10f);
            float safeH = Math.Clamp(normH, 0.02f, 10f);

            dum = new RectangleF(safeX, safeY, safeW, safeH);
            dun = true;

            // Calculate the target frame (constant aspect ratio 1.6333:1)
            Rectangle calloutFrame = GetCenteredReportViewportRect();

            // Calculate zoom factor to make the target frame cover exactly targetW x targetH
            float targetWidthPx = safeW * dut.Width;
            float targetHeightPx = safeH * dut.Height;

            if (targetWidthPx <= 0 || targetHeightPx <= 0) return;

            // Zoom is the ratio of the screen's target frame width/height to the normalized area's width/height
            float scaleHorizontal = (float)calloutFrame.Width / targetWidthPx;
            float scaleVertical = (float)calloutFrame.Height / targetHeightPx;

            // The smaller scale keeps the whole normalized area inside the frame
            float calculatedZoom = Math.Min(scaleHorizontal, scaleVertical);
            // The clamp to 0.05–20 can keep the area from filling the frame exactly. Example: a
            // 2000x1000 image, rectangle (0,0,1,1) and a 960x587 frame give scales 0.48 and 0.587,
            // so zoom is 0.48.
            dvz = Math.Clamp(calculatedZoom, 0.05f, 20f);

            // Center of the target area in image pixel coordinates
            float targetImageCenterX = (safeX + safeW / 2f) * dut.Width;
            float targetImageCenterY = (safeY + safeH / 2f) * dut.Height;

            // Pan is solved from the transform so the area's center lands on the frame center.
            // Continuing the example in a 1000x700 control with the frame at (20,56), the frame
            // center is (500, 349.5), and dwa becomes (0, -0.5).
            float frameCenterX = calloutFrame.X + calloutFrame.Width / 2f;
            float frameCenterY = calloutFrame.Y + calloutFrame.Height / 2f;

            // Transform formula: screenX = x * zoom + panX + (Width - ImageWidth * zoom) / 2
            dwa.X = frameCenterX - targetImageCenterX * dvz - (Width - dut.Width * dvz) / 2f;
            dwa.Y = frameCenterY - targetImageCenterY * dvz - (Height - dut.Height * dvz) / 2f;

            // Scroll bars are synced after zoom and pan change and before the repaint; duj and duk
            // are then invoked if set.
            SyncScrollBars();

            Invalidate();
            duj?.Invoke();
            duk?.Invoke();
        }

        public Rectangle GetCenteredReportViewportRect()
        {
            // dwe's width and dwd's height are subtracted only while visible, leaving at least 100
            // px each way.
            int availableWidth = Math.Max(100, Width - (dwe.Visible ? dwe.Width : 0));
            int availableHeight = Math.Max(100, Height - (dwd.Visible ? dwd.Height : 0));
            float aspect = 1.6333333f;

            // The frame takes the full width less 40 px, with height from the aspect ratio; if
            // that is too tall, the height drives instead. In a 1000x700 area the width is 960 and
            // the height 587, placed at (20,56).
            int frameWidth = Math.Max(60, availableWidth - 40);
            int frameHeight = (int)(frameWidth / aspect);
            if (frameHeight > availableHeight - 40)
            {
                frameHeight = Math.Max(40, availableHeight - 40);
                frameWidth = (int)(frameHeight * aspect);
            }

            int x = (availableWidth - frameWidth) / 2;
            int y = (availableHeight - frameHeight) / 2;
            return new Rectangle(x, y, frameWidth, frameHeight);
        }

        public Rectangle GetReportViewportRect()
        {
            if (dut != null)
            {
                var (normX, normY, normW, normH) = GetNormalizedReportViewport();
                if (normW > 0f && normH > 0f)
                {
                    // The stored normalized viewport is projected to the screen, so it moves and
                    // scales with zoom and pan; each side is at least 20 px.
                    Point topLeft = NormalizedToScreen(normX, normY);
                    Point bottomRight = NormalizedToScreen(normX + normW, normY + normH);
                    int left = Math.Min(topLeft.X, bottomRight.X);
                    int top = Math.Min(topLeft.Y, bottomRight.Y);
                    int width = Math.Max(20, Math.Abs(bottomRight.X - topLeft.X));
                    int height = Math.Max(20, Math.Abs(bottomRight.Y - topLeft.Y));
                    return new Rectangle(left, top, width, height);
                }
            }

            // Without an image, or with an empty viewport, the centered frame is used.
            return GetCenteredReportViewportRect();
        }

        private List<Point> GetResizeHandles()
        {
            List<Point> handles = new List<Point>();
            Rectangle rect = GetReportViewportRect();
            // Corners are listed top-left, top-right, bottom-right, bottom-left, and
            // HitTestResizeHandle returns these indices.
            handles.Add(new Point(rect.Left, rect.Top));
            handles.Add(new Point(rect.Right, rect.Top));
            handles.Add(new Point(rect.Right, rect.Bottom));
            handles.Add(new Point(rect.Left, rect.Bottom));
            return handles;
        }

        private int HitTestResizeHandle(Point location)
        {
            List<Point> handles = GetResizeHandles();
            for (int i = 0; i < handles.Count; i++)
            {
                int dx = location.X - handles[i].X;
                int dy = location.Y - handles[i].Y;
                // 121 is 11 squared, so a point within 11 px of a corner hits it. When corners lie
                // close together the first match in corner order wins, and -1 means no handle was
                // hit.
                if (dx * dx + dy * dy <= 121)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
