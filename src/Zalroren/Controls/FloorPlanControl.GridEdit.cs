/*
 * Implements grid editing for a pin's markup: it builds a list of screen-space handles, hit-tests
 * clicks against it, turns a dragged handle into new relative geometry, and paints the overlay
 * with its toolbar buttons. Handle indices are a contract shared by GetGridAbsolutePoints,
 * FindGridVertexHit, ApplyGridVertexDelta and DrawGridOverlay: indices 0–3 are the callout box
 * corners and index 4 onward are the shape's own vertices. The editing state lives in
 * _gridEditPin, _isDraggingGridVertex, _activeGridVertexIndex and the button hover flags. The file
 * also holds small drawing helpers and the scroll, key, resize, leave and zoom-timer handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls
{
    public partial class FloorPlanControl : UserControl
    {
        /// <summary>
        /// Builds the handle list in a fixed order. The first four entries are the callout bounding
        /// box corners, clockwise from top-left (TL, TR, BR, BL). The shape-specific points follow,
        /// so a shape handle's index minus 4 is its index within the shape. A null pin gives an
        /// empty list.
        /// </summary>
        private List<Point> GetGridAbsolutePoints(Pin pin)
        {
            List<Point> pts = new();
            if (pin == null) return pts;

            var markup = GetActiveMarkup(pin);
            var bb = GetBoundingBoxAbsolute(pin, markup);
            pts.Add(new Point(bb.Left, bb.Top));
            pts.Add(new Point(bb.Right, bb.Top));
            pts.Add(new Point(bb.Right, bb.Bottom));
            pts.Add(new Point(bb.Left, bb.Bottom));

            // Shape handles are converted from relative markup coordinates to control pixels with
            // RelToAbsolute. A shape type not listed below, or a polygon with null points,
            // contributes no handles beyond the four box corners.
            switch (markup.ShapeType)
            {
                case PinShapeType.Rectangle:
                    pts.Add(RelToAbsolute(markup.RelX, markup.RelY));
                    pts.Add(RelToAbsolute(markup.RelX + markup.RelWidth, markup.RelY));
                    pts.Add(RelToAbsolute(markup.RelX + markup.RelWidth, markup.RelY + markup.RelHeight));
                    pts.Add(RelToAbsolute(markup.RelX, markup.RelY + markup.RelHeight));
                    break;
                // RelX/RelY is the circle's center and RelWidth its radius measured along X. This
                // yields five handles: center, right, top, left, bottom. Top and bottom reuse the
                // pixel radius taken from the right handle, so they sit on the same circle on
                // screen.
                case PinShapeType.Circle:
                    var circleCenter = RelToAbsolute(markup.RelX, markup.RelY);
                    var circleRight = RelToAbsolute(markup.RelX + markup.RelWidth, markup.RelY);
                    int circleRadius = circleRight.X - circleCenter.X;
                    pts.Add(circleCenter); // Center
                    pts.Add(circleRight); // Right
                    pts.Add(new Point(circleCenter.X, circleCenter.Y - circleRadius)); // Top
                    pts.Add(RelToAbsolute(markup.RelX - markup.RelWidth, markup.RelY)); // Left
                    pts.Add(new Point(circleCenter.X, circleCenter.Y + circleRadius)); // Bottom
                    break;
                case PinShapeType.Line:
                    // A line needs at least two stored points to be drawn as a polyline. With
                    // fewer, it falls back to the arrow layout, which derives its start and end
                    // from the rectangle fields.
                    if (markup.RelPoints != null && markup.RelPoints.Count >= 2)
                    {
                        foreach (var pt in markup.RelPoints)
                            pts.Add(RelToAbsolute(pt.X, pt.Y));
                    }
                    else
                    {
                        goto case PinShapeType.Arrow;
                    }
                    break;
                case PinShapeType.Arrow:
                    // Start is (RelX, RelY) and end is start plus (RelWidth, RelHeight). Width and
                    // height can be negative, so the end may lie left of or above the start.
                    pts.Add(RelToAbsolute(markup.RelX, markup.RelY)); // Start
                    pts.Add(RelToAbsolute(markup.RelX + markup.RelWidth, markup.RelY + markup.RelHeight)); // End
                    break;
                case PinShapeType.Polygon:
                case PinShapeType.Cloud:
                    if (markup.RelPoints != null)
                    {
                        foreach (var pt in markup.RelPoints)
                            pts.Add(RelToAbsolute(pt.X, pt.Y));
                    }
                    break;
            }
            return pts;
        }

        /// <summary>
        /// Returns the index of the first handle whose center lies within 9 px of the click, or -1.
        /// Squared distances are compared, so no square root is needed. Because the list order puts
        /// box corners first, a corner wins over a shape vertex that overlaps it. No handle is
        /// found outside grid edit mode, without an edited pin, or when the markup's RelX or RelY
        /// is negative.
        /// </summary>
        private int FindGridVertexHit(Point clickAbs)
        {
            if (!IsGridEditMode || _gridEditPin == null) return -1;
            var markup = GetActiveMarkup(_gridEditPin);
            if (markup.RelX < 0f || markup.RelY < 0f) return -1;

            const int hitRadius = 9;
            var pts = GetGridAbsolutePoints(_gridEditPin);
            for (int i = 0; i < pts.Count; i++)
            {
                int dx = clickAbs.X - pts[i].X;
                int dy = clickAbs.Y - pts[i].Y;
                if (dx * dx + dy * dy <= hitRadius * hitRadius) return i;
            }
            return -1;
        }

        /// <summary>
        /// Applies a drag of handle vertexIndex to the click position. Writes go to the per-plan
        /// markup when a current plan exists (EnsurePlanMarkup supplies it). They also go to the
        /// pin's own fields on the avatar plan, or when there is no plan markup. Every branch
        /// follows this same dual-write rule.
        /// </summary>
        private void ApplyGridVertexDelta(Pin pin, int vertexIndex, Point clickAbs)
        {
            if (pin == null || vertexIndex < 0) return;
            var planMarkup = CurrentPlanId.HasValue ? pin.EnsurePlanMarkup(CurrentPlanId.Value, IsAvatarPlan) : null;

            // Minimum relative size kept for shape width, height and circle radius, so a drag
            // cannot collapse a shape to zero.
            const float minWidth = 0.005f;
            const float minHeight = 0.005f;

            // Box corners resize the callout. The dragged corner follows the mouse while the
            // opposite edges stay put, and the box is held at least 60 px wide and 40 px high. For
            // example, with Right at 500, dragging corner 0 to X=480 gives Left = min(480, 440) =
            // 440.
            if (vertexIndex >= 0 && vertexIndex <= 3)
            {
                float scale = AppSettings.CalloutFontScale;
                var pivot = RelToAbsolute(planMarkup?.RelX ?? pin.RelX, planMarkup?.RelY ?? pin.RelY);
                var bb = GetBoundingBoxAbsolute(pin, planMarkup ?? pin.GetPlanMarkup(Guid.Empty, false));

                int newLeft = bb.Left;
                int newTop = bb.Top;
                int newRight = bb.Right;
                int newBottom = bb.Bottom;

                if (vertexIndex == 0) { newLeft = Math.Min(clickAbs.X, newRight - 60); newTop = Math.Min(clickAbs.Y, newBottom - 40); }
                else if (vertexIndex == 1) { newRight = Math.Max(clickAbs.X, newLeft + 60); newTop = Math.Min(clickAbs.Y, newBottom - 40); }
                else if (vertexIndex == 2) { newRight = Math.Max(clickAbs.X, newLeft + 60); newBottom = Math.Max(clickAbs.Y, newTop + 40); }
                else if (vertexIndex == 3) { newLeft = Math.Min(clickAbs.X, newRight - 60); newBottom = Math.Max(clickAbs.Y, newTop + 40); }

                // Offsets are stored in pixels relative to the pin's anchor point. Width and
                // height are divided by the callout font scale, so the stored size is unscaled.
                // With scale 1.5, a 150 px wide box is stored as 100.
                float newOffsetX = newLeft - pivot.X;
                float newOffsetY = newTop - pivot.Y;
                float newCalloutWidth = (newRight - newLeft) / scale;
                float newCalloutHeight = (newBottom - newTop) / scale;

                if (planMarkup != null)
                {
                    planMarkup.CalloutOffsetX = newOffsetX;
                    planMarkup.CalloutOffsetY = newOffsetY;
                    planMarkup.CalloutWidth = newCalloutWidth;
                    planMarkup.CalloutHeight = newCalloutHeight;
                }

                if (IsAvatarPlan || planMarkup == null)
                {
                    pin.CalloutOffsetX = newOffsetX;
                    pin.CalloutOffsetY = newOffsetY;
                    pin.CalloutWidth = newCalloutWidth;
                    pin.CalloutHeight = newCalloutHeight;
                }
                Invalidate();
                return;
            }

            int shapeIndex = vertexIndex - 4;
            if (shapeIndex < 0) return;

            // Shape handles use the click in relative coordinates, kept just inside the 0–1 range.
            var (newRelX, newRelY) = ClampRel(clickAbs);
            newRelX = Math.Clamp(newRelX, 0.001f, 0.999f);
            newRelY = Math.Clamp(newRelY, 0.001f, 0.999f);

            var shapeTypeShape = planMarkup?.ShapeType ?? pin.ShapeType;
            switch (shapeTypeShape)
            {
                // The dragged corner moves, then Min and Abs re-normalize the rectangle, so
                // dragging past the opposite edge flips it instead of producing a negative size.
                // With left 0.2 and right 0.5, dragging corner 0 to x 0.6 gives RelX 0.5 and width
                // 0.1.
                case PinShapeType.Rectangle:
                    {
                        float cur_left = planMarkup?.RelX ?? pin.RelX;
                        float cur_top = planMarkup?.RelY ?? pin.RelY;
                        float cur_right = (planMarkup?.RelX ?? pin.RelX) + (planMarkup?.RelWidth ?? pin.RelWidth);
                        float cur_bottom = (planMarkup?.RelY ?? pin.RelY) + (planMarkup?.RelHeight ?? pin.RelHeight);

                        if (shapeIndex == 0) { cur_left = newRelX; cur_top = newRelY; }
                        else if (shapeIndex == 1) { cur_right = newRelX; cur_top = newRelY; }
                        else if (shapeIndex == 2) { cur_right = newRelX; cur_bottom = newRelY; }
                        else if (shapeIndex == 3) { cur_left = newRelX; cur_bottom = newRelY; }

                        float newRelXRect = Math.Min(cur_left, cur_right);
                        float newRelYRect = Math.Min(cur_top, cur_bottom);
                        float newWidthRect = Math.Max(minWidth, Math.Abs(cur_right - cur_left));
                        float newHeightRect = Math.Max(minHeight, Math.Abs(cur_bottom - cur_top));

                        if (planMarkup != null)
                        {
                            planMarkup.RelX = newRelXRect;
                            planMarkup.RelY = newRelYRect;
                            planMarkup.RelWidth = newWidthRect;
                            planMarkup.RelHeight = newHeightRect;
                        }

                        if (IsAvatarPlan || planMarkup == null)
                        {
                            pin.RelX = newRelXRect;
                            pin.RelY = newRelYRect;
                            pin.RelWidth = newWidthRect;
                            pin.RelHeight = newHeightRect;
                        }
                    }
                    break;
                // Shape index 0 is the center handle and moves the whole circle. Any other handle
                // sets the radius to the click's distance from the center.
                case PinShapeType.Circle:
                    if (shapeIndex == 0)
                    {
                        if (planMarkup != null) { planMarkup.RelX = newRelX; planMarkup.RelY = newRelY; }
                        if (IsAvatarPlan || planMarkup == null) { pin.RelX = newRelX; pin.RelY = newRelY; }
                    }
                    else
                    {
                        float cx = planMarkup?.RelX ?? pin.RelX;
                        float cy = planMarkup?.RelY ?? pin.RelY;
                        var circleCenter = RelToAbsolute(cx, cy);
                        // circleUnit is the number of pixels per relative unit along X. The Y
                        // offset is divided by the same unit, matching the drawing, which measures
                        // the radius horizontally.
                        float circleUnit = RelToAbsolute(cx + 1f, cy).X - circleCenter.X;
                        float dx = (clickAbs.X - circleCenter.X) / circleUnit;
                        float dy = (clickAbs.Y - circleCenter.Y) / circleUnit;
                        float radius = Math.Max(minWidth, (float)Math.Sqrt(dx * dx + dy * dy));

                        if (planMarkup != null) { planMarkup.RelWidth = radius; }
                        if (IsAvatarPlan || planMarkup == null) { pin.RelWidth = radius; }
                    }
                    break;
                case PinShapeType.Line:
                case PinShapeType.Arrow:
                {
                    // A line that has its own point list is edited point by point, like a polygon.
                    // Otherwise start and end come from the rectangle fields.
                    var pts = planMarkup != null ? planMarkup.RelPoints : pin.RelPoints;
                    if (shapeTypeShape == PinShapeType.Line && pts != null && pts.Count >= 2)
                        goto case PinShapeType.Polygon;

                    float cur_startX = planMarkup?.RelX ?? pin.RelX;
                    float cur_startY = planMarkup?.RelY ?? pin.RelY;
                    float cur_width = planMarkup?.RelWidth ?? pin.RelWidth;
                    float cur_height = planMarkup?.RelHeight ?? pin.RelHeight;

                    // Dragging the start keeps the end fixed: width and height are recomputed as
                    // the old end minus the new start. With ortho mode, ortho drag, or Shift held,
                    // the click is snapped relative to the fixed end.
                    if (shapeIndex == 0)
                    {
                        var absEnd = RelToAbsolute(cur_startX + cur_width, cur_startY + cur_height);
                        var snappedEnd = OrthoMode || _startOrthoDragMode || (ModifierKeys & Keys.Shift) == Keys.Shift ? ConstrainOrtho(absEnd, clickAbs) : clickAbs;
                        var (endX, endY) = ClampRel(snappedEnd);

                        float oldEndX = cur_startX + cur_width;
                        float oldEndY = cur_startY + cur_height;
                        float startRelX = endX;
                        float startRelY = endY;
                        float newWidth = oldEndX - endX;
                        float newHeight = oldEndY - endY;

                        if (planMarkup != null)
                        {
                            planMarkup.RelX = startRelX;
                            planMarkup.RelY = startRelY;
                            planMarkup.RelWidth = newWidth;
                            planMarkup.RelHeight = newHeight;
                        }

                        if (IsAvatarPlan || planMarkup == null)
                        {
                            pin.RelX = startRelX;
                            pin.RelY = startRelY;
                            pin.RelWidth = newWidth;
                            pin.RelHeight = newHeight;
                        }
                    }
                    else if (shapeIndex == 1)
                    {
                        var absStart = RelToAbsolute(cur_startX, cur_startY);
                        var snappedStart = OrthoMode || _startOrthoDragMode || (ModifierKeys & Keys.Shift) == Keys.Shift ? ConstrainOrtho(absStart, clickAbs) : clickAbs;
                        var (endX, endY) = ClampRel(snappedStart);

                        float dx = endX - cur_startX;
                        float dy = endY - cur_startY;

                        if (planMarkup != null) { planMarkup.RelWidth = dx; planMarkup.RelHeight = dy; }
                        if (IsAvatarPlan || planMarkup == null) { pin.RelWidth = dx; pin.RelHeight = dy; }
                    }
                    break;
                }
                case PinShapeType.Polygon:
                case PinShapeType.Cloud:
                {
                    var pts = planMarkup != null ? planMarkup.RelPoints : pin.RelPoints;
                    // An index beyond the point list is ignored. With ortho active, the moved
                    // point is snapped against its predecessor, wrapping around. With 5 points,
                    // index 0 snaps against index 4.
                    if (pts != null && shapeIndex < pts.Count)
                    {
                        var snappedClick = clickAbs;
                        if (OrthoMode || _startOrthoDragMode || (ModifierKeys & Keys.Shift) == Keys.Shift)
                        {
                            if (pts.Count > 1)
                            {
                                int prevIndex = (shapeIndex - 1 + pts.Count) % pts.Count;
                                var prevPtAbs = RelToAbsolute(pts[prevIndex].X, pts[prevIndex].Y);
                                snappedClick = ConstrainOrtho(prevPtAbs, clickAbs);
                            }
                        }

                        var (rPx, rPy) = ClampRel(snappedClick);
                        float rX = Math.Clamp(rPx, 0.001f, 0.999f);
                        float rY = Math.Clamp(rPy, 0.001f, 0.999f);
                        // The point is replaced in place in the list that was read, and the same
                        // list is assigned back below.
                        pts[shapeIndex] = new PointF(rX, rY);

                        // RelX, RelY, RelWidth and RelHeight are rebuilt as the bounding box of
                        // all points after the move, with the same minimum size.
                        float minX = pts.Min(p => p.X);
                        float minY = pts.Min(p => p.Y);
                        float maxX = Math.Max(minWidth, pts.Max(p => p.X) - minX);
                        float maxY = Math.Max(minHeight, pts.Max(p => p.Y) - minY);

                        if (planMarkup != null)
                        {
                            planMarkup.RelX = minX;
                            planMarkup.RelY = minY;
                            planMarkup.RelWidth = maxX;
                            planMarkup.RelHeight = maxY;
                            planMarkup.RelPoints = pts;
                        }

                        if (IsAvatarPlan || planMarkup == null)
                        {
                            pin.RelX = minX;
                            pin.RelY = minY;
                            pin.RelWidth = maxX;
                            pin.RelHeight = maxY;
                            pin.RelPoints = pts;
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Toolbar buttons form a centered row at y 12. There are three slots while polygon points
        /// are being collected and two otherwise, and the row never starts left of x 10. With Width
        /// 800 and two buttons, the row is 220 wide, so Discard sits at x 290.
        /// </summary>
        public Rectangle GetDiscardButtonRect()
        {
            int btnW = 105, btnH = 34, gap = 10;
            int btnCount = _polygonPoints.Count > 0 ? 3 : 2;
            int totalW = (btnW * btnCount) + gap * (btnCount - 1);
            int startX = Math.Max(10, (Width - totalW) / 2);
            return new Rectangle(startX, 12, btnW, btnH);
        }

        /// <summary>
        /// Occupies the second slot, one button width plus gap right of Discard. With Width 800 and
        /// two buttons, OK is at x 405.
        /// </summary>
        public Rectangle GetOkButtonRect()
        {
            int btnW = 105, btnH = 34, gap = 10;
            int btnCount = _polygonPoints.Count > 0 ? 3 : 2;
            int totalW = (btnW * btnCount) + gap * (btnCount - 1);
            int startX = Math.Max(10, (Width - totalW) / 2);
            return new Rectangle(startX + btnW + gap, 12, btnW, btnH);
        }

        /// <summary>
        /// Uses its own layout: a 345 px span centered on the control, with the button 230 px into
        /// it. With Width 800, the span starts at 227 and the button is at x 457.
        /// </summary>
        public Rectangle GetClosePolyButtonRect()
        {
            int btnW = 115, btnH = 34, gap = 10;
            int pillX = 210; int pillW = pillX + btnW + gap * 2;
            int startX = Math.Max(10, (Width - pillW) / 2);
            return new Rectangle(startX + pillX + gap * 2, 12, btnW, btnH);
        }

        /// <summary>
        /// Draws the box outline, the shape outline, the handles and finally the toolbar, in that
        /// order, so the handles paint over the outlines.
        /// </summary>
        private void DrawGridOverlay(Graphics g)
        {
            if (_gridEditPin == null) return;
            var markup = GetActiveMarkup(_gridEditPin);
            var vertices = GetGridAbsolutePoints(_gridEditPin);

            if (vertices.Count >= 4)
            {
                using var bbPen = new Pen(Color.FromArgb(220, 52, 152, 219), 1.8f) { DashStyle = DashStyle.Dash };
                // Vertices 0 and 2 are opposite corners (TL and BR), which is enough to rebuild
                // the callout box.
                var bbRect = new Rectangle(
                    Math.Min(vertices[0].X, vertices[2].X),
                    Math.Min(vertices[0].Y, vertices[2].Y),
                    Math.Abs(vertices[2].X - vertices[0].X),
                    Math.Abs(vertices[2].Y - vertices[0].Y));
                g.DrawRectangle(bbPen, bbRect);
            }

            if (vertices.Count > 4)
            {
                using var shapePen = new Pen(Color.FromArgb(220, 241, 196, 15), 1.8f) { DashStyle = DashStyle.Dash };
                // The shape handles (index 4 onward) are drawn according to the shape type. The
                // circle's radius is the distance from the center handle to the right handle.
                var shapeVerts = vertices.Skip(4).ToList();
                if (markup.ShapeType == PinShapeType.Rectangle && shapeVerts.Count == 4)
                {
                    var r = new Rectangle(
                        Math.Min(shapeVerts[0].X, shapeVerts[2].X),
                        Math.Min(shapeVerts[0].Y, shapeVerts[2].Y),
                        Math.Abs(shapeVerts[2].X - shapeVerts[0].X),
                        Math.Abs(shapeVerts[2].Y - shapeVerts[0].Y));
                    g.DrawRectangle(shapePen, r);
                }
                else if (markup.ShapeType == PinShapeType.Circle && shapeVerts.Count >= 2)
                {
                    int r = (int)Math.Round(Math.Sqrt(Math.Pow(shapeVerts[1].X - shapeVerts[0].X, 2) + Math.Pow(shapeVerts[1].Y - shapeVerts[0].Y, 2)));
                    g.DrawEllipse(shapePen, shapeVerts[0].X - r, shapeVerts[0].Y - r, r * 2, r * 2);
                }
                else if (markup.ShapeType == PinShapeType.Polygon || markup.ShapeType == PinShapeType.Cloud)
                {
                    // At least three points are needed to outline a polygon or cloud.
                    if (shapeVerts.Count >= 3)
                        g.DrawPolygon(shapePen, shapeVerts.ToArray());
                }
                else if (markup.ShapeType == PinShapeType.Line && shapeVerts.Count >= 2)
                {
                    g.DrawLines(shapePen, shapeVerts.ToArray());
                }
                else if (markup.ShapeType == PinShapeType.Arrow && shapeVerts.Count >= 2)
                {
                    g.DrawLine(shapePen, shapeVerts[0], shapeVerts[1]);
                }
            }

            const int handleSize = 8;
            for (int i = 0; i < vertices.Count; i++)
            {
                var pt = vertices[i];
                var rect = new Rectangle(pt.X - handleSize / 2, pt.Y - handleSize / 2, handleSize, handleSize);
                bool isActive = _isDraggingGridVertex && _activeGridVertexIndex == i;
                // The handle being dragged is orange, callout corners are blue, and shape vertices
                // are white.
                var fillColor = isActive ? Color.FromArgb(243, 156, 18) : (i < 4 ? Color.FromArgb(52, 152, 219) : Color.White);
                var borderColor = isActive ? Color.FromArgb(211, 84, 0) : (i < 4 ? Color.FromArgb(41, 128, 185) : Color.FromArgb(40, 40, 40));

                using var fill = new SolidBrush(fillColor);
                using var border = new Pen(borderColor, 1.4f);
                g.FillRectangle(fill, rect);
                g.DrawRectangle(border, rect);
            }
            DrawGridInfoBox(g, true);
        }

        /// <summary>
        /// Draws Discard and OK, plus a close-shape button while a polygon is being drawn.
        /// infoLine1 and infoLine2, when given, replace the Discard and OK labels. Hovered buttons
        /// are drawn fully opaque (255), idle ones at 178, and inactive ones at 100 in grey.
        /// </summary>
        private void DrawGridInfoBox(Graphics g, bool okActive = true, string? infoLine1 = null, string? infoLine2 = null)
        {
            // Discard button always visible
            var discard = GetDiscardButtonRect();
            int discardAlpha = _gridBtnDiscHover ? 255 : 178;
            // A shadow at a 2 px offset is painted first, then the fill and the outline.
            using (var shadow = new SolidBrush(Color.FromArgb(50, 0, 0, 0))) AddRoundRect(g, shadow, new Rectangle(discard.X + 2, discard.Y + 2, discard.Width, discard.Height), 6);
            using (var discardFill = new SolidBrush(Color.FromArgb(discardAlpha, 231, 76, 60))) AddRoundRect(g, discardFill, discard, 6);
            using (var outline = new Pen(Color.White, 1.2f)) AddRoundRect(g, outline, discard, 6);
            using (var font = new Font(UiTheme.Typeface, 9.5f, FontStyle.Bold))
            {
                string discardText = infoLine1 ?? (LocalizationService.IsEnglish ? LocalizationService.L("grid_discard") : LocalizationService.L("grid_discard"));
                var sz = g.MeasureString(discardText, font);
                g.DrawString(discardText, font, Brushes.White, discard.X + (discard.Width - sz.Width) / 2, discard.Y + (discard.Height - sz.Height) / 2);
            }

            // OK button: solid + full-opacity when active (okActive), ghosted otherwise
            var ok = GetOkButtonRect();
            int okAlpha = !okActive ? 100 : (_gridBtnOkHover ? 255 : 178);
            var okColor = okActive ? Color.FromArgb(okAlpha, 46, 204, 113) : Color.FromArgb(okAlpha, 140, 140, 140);
            using (var shadow = new SolidBrush(Color.FromArgb(50, 0, 0, 0))) AddRoundRect(g, shadow, new Rectangle(ok.X + 2, ok.Y + 2, ok.Width, ok.Height), 6);
            using (var okFill = new SolidBrush(okColor)) AddRoundRect(g, okFill, ok, 6);
            using (var okLine = new Pen(okActive ? Color.White : Color.FromArgb(180, 255, 255, 255), 1.2f)) AddRoundRect(g, okLine, ok, 6);
            using (var font = new Font(UiTheme.Typeface, 9.5f, FontStyle.Bold))
            {
                string okText = infoLine2 ?? (LocalizationService.IsEnglish ? LocalizationService.L("grid_ok") : LocalizationService.L("grid_ok"));
                var sz = g.MeasureString(okText, font);
                g.DrawString(okText, font, Brushes.White, ok.X + (ok.Width - sz.Width) / 2, ok.Y + (ok.Height - sz.Height) / 2);
            }

            if (_polygonPoints.Count > 0)
            {
                var closeBtn = GetClosePolyButtonRect();
                // Closing a shape is only offered once at least three points exist, since fewer
                // cannot form a polygon.
                bool closeActive = _polygonPoints.Count >= 3;
                int alpha = !closeActive ? 100 : (_gridBtnCloseHover ? 255 : 178);
                var closeColor = closeActive ? Color.FromArgb(alpha, 52, 152, 219) : Color.FromArgb(alpha, 140, 140, 140);

                using (var shadow = new SolidBrush(Color.FromArgb(50, 0, 0, 0))) AddRoundRect(g, shadow, new Rectangle(closeBtn.X + 2, closeBtn.Y + 2, closeBtn.Width, closeBtn.Height), 6);
                using (var fill = new SolidBrush(closeColor)) AddRoundRect(g, fill, closeBtn, 6);
                using (var outline = new Pen(closeActive ? Color.White : Color.FromArgb(180, 255, 255, 255), 1.2f)) AddRoundRect(g, outline, closeBtn, 6);
                using (var font = new Font(UiTheme.Typeface, 9.5f, FontStyle.Bold))
                {
                    string lbl = LocalizationService.IsEnglish
                        ? LocalizationService.L("grid_close_shape")
                        : LocalizationService.L("grid_close_shape");
                    var sz = g.MeasureString(lbl, font);
                    g.DrawString(lbl, font, Brushes.White, closeBtn.X + (closeBtn.Width - sz.Width) / 2, closeBtn.Y + (closeBtn.Height - sz.Height) / 2);
                }
            }
        }

        /// <summary>
        /// Marks a point with a 24 px cross and a 6 px square at its center.
        /// </summary>
        private static void DrawPinCrosshair(Graphics g, Point point)
        {
            using var pen = new Pen(Color.FromArgb(230, 255, 255, 255), 1.2f);
            g.DrawLine(pen, point.X - 12, point.Y, point.X + 12, point.Y);
            g.DrawLine(pen, point.X, point.Y - 12, point.X, point.Y + 12);
            g.DrawRectangle(pen, point.X - 3, point.Y - 3, 6, 6);
        }

        /// <summary>
        /// Places the tooltip 14 px right of and 26 px above the point. If that would start above y
        /// 4, it moves 16 px below the point instead. The width fits the measured text plus 14 px
        /// padding.
        /// </summary>
        private static void DrawPinTooltip(Graphics g, Point point, string text, bool active = false)
        {
            using var font = new Font(UiTheme.Typeface, 8.5f, FontStyle.Bold);
            var size = g.MeasureString(text, font);
            int w = (int)size.Width + 14;
            int h = 22;
            int x = point.X + 14;
            int y = point.Y - 26;
            if (y < 4) y = point.Y + 16;
            var rect = new Rectangle(x, y, w, h);

            using var bg = new SolidBrush(Color.FromArgb(220, 25, 28, 36));
            AddRoundRect(g, bg, rect, 4);
            // A green border highlights the active tooltip; others get a soft grey border.
            using var border = new Pen(active ? Color.FromArgb(46, 204, 113) : Color.FromArgb(140, 200, 200, 200), 1.2f);
            AddRoundRect(g, border, rect, 4);
            using var text_ = new SolidBrush(Color.White);
            g.DrawString(text, font, text_, x + 6, y + 4);
        }

        /// <summary>
        /// Draws the shaft, then a filled triangular head at the end. The head is head px long and
        /// spreads head/2 px to each side along the perpendicular (-uy, ux). With start (0,0), end
        /// (100,0) and head 14, the base corners are (86,7) and (86,-7).
        /// </summary>
        private static void DrawArrow(Graphics g, Pen pen, Brush brush, Point start, Point end, float head = 14f)
        {
            g.DrawLine(pen, start, end);
            float dx = end.X - start.X;
            float dy = end.Y - start.Y;
            float len = (float)Math.Sqrt(dx * dx + dy * dy);
            // Shafts under 2 px get no head, which avoids dividing by a near-zero length.
            if (len < 2f) return;
            float ux = dx / len;
            float uy = dy / len;
            float px = -uy;
            float py = ux;
            var p1 = new PointF(end.X, end.Y);
            var p2 = new PointF(end.X - head * ux + head * 0.5f * px, end.Y - head * uy + head * 0.5f * py);
            var p3 = new PointF(end.X - head * ux - head * 0.5f * px, end.Y - head * uy - head * 0.5f * py);
            g.FillPolygon(brush, new[] { p1, p2, p3 });
        }


        /// <summary>Noktayı (px,py) parçadan (A→B) en yakın yolda en kısa mesafeyi hesaplar</summary>
        private static float PointToSegmentDist(Point pt, Point a, Point b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            // A zero-length segment has no direction, so the distance to A is returned.
            if (dx == 0 && dy == 0)
            {
                float ex = pt.X - a.X, ey = pt.Y - a.Y;
                return (float)Math.Sqrt(ex * ex + ey * ey);
            }
            // t projects the point onto the line through A and B. Clamping t to [0,1] keeps the
            // nearest point on the segment. For A(0,0), B(10,0) and point (15,5), t is 1.5,
            // clamped to 1, giving a distance of about 7.07.
            float t = ((pt.X - a.X) * dx + (pt.Y - a.Y) * dy) / (dx * dx + dy * dy);
            t = Math.Clamp(t, 0f, 1f);
            float projX = a.X + t * dx, projY = a.Y + t * dy;
            float ex2 = pt.X - projX, ey2 = pt.Y - projY;
            return (float)Math.Sqrt(ex2 * ex2 + ey2 * ey2);
        }

        /// <summary>
        /// A pin is visible unless it is in the hidden set.
        /// </summary>
        private bool IsPinVisible(Pin p)
        {
            return !_hiddenPins.Contains(p);
        }

        /// <summary>
        /// Skipped while scroll bars are being restored, so that setting them does not rewrite the
        /// pan offset. The horizontal pan becomes the thumb position as a fraction of Maximum minus
        /// LargeChange.
        /// </summary>
        private void OnHScroll(object? sender, ScrollEventArgs e)
        {
            if (_isRestoringScrollBars) return;
            _panOffset.X = GetScrollFraction(_hScroll, _hScroll.Maximum - _hScroll.LargeChange);
            Invalidate();
        }

        private void OnVScroll(object? sender, ScrollEventArgs e)
        {
            // Same guard and conversion as the horizontal handler, applied to the vertical pan.
            if (_isRestoringScrollBars) return;
            _panOffset.Y = GetScrollFraction(_vScroll, _vScroll.Maximum - _vScroll.LargeChange);
            Invalidate();
        }

        /// <summary>
        /// Delete asks for removal of every selected pin, or of the single SelectedPin when the
        /// multi-selection is empty. With nothing selected, the key is left unhandled.
        /// </summary>
        private void OnKeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (SelectedPins.Count > 0)
                {
                    // Iterates a copy, so the selection can change during the delete callbacks
                    // without breaking the loop.
                    foreach (var pin in SelectedPins.ToList())
                        _onPinDeleteRequested?.Invoke(pin);
                    e.Handled = true;
                }
                else if (SelectedPin != null)
                {
                    _onPinDeleteRequested?.Invoke(SelectedPin);
                    e.Handled = true;
                }
            }
        }

        private void OnResize(object? sender, EventArgs e)
        {
            // When a background image has a stored normalized viewport with positive width, that
            // view is reapplied for the new size and the method returns. Otherwise the pan offset
            // is clamped and the control repainted.
            if (_bgImage != null && _hasNormalizedOverlayRect && _normalizedOverlayRect.Width > 0)
            {
                ApplyNormalizedViewport(
                    _normalizedOverlayRect.X,
                    _normalizedOverlayRect.Y,
                    _normalizedOverlayRect.Width,
                    _normalizedOverlayRect.Height);
                return;
            }

            ClampPanOffset();
            Invalidate();
        }

        private void OnLeave(object? sender, EventArgs e)
        {

            // Repaints only if a hover highlight was actually showing.
            if (_hoveredPin != null)
            {
                _hoveredPin = null;
                Invalidate();
            }
        }

        /// <summary>
        /// Passes the point's X and Y to RelToAbsolute.
        /// </summary>
        private Point AbsToAbs(PointF rel) => RelToAbsolute(rel.X, rel.Y);

        /// <summary>
        /// Acts as a one-shot timer: it stops, ends the zoom-active state, and repaints.
        /// </summary>
        private void OnZoomTimerTick(object? sender, EventArgs e)
        {
            _zoomTimer.Stop();
            _isZoomActive = false;
            Invalidate();
        }

        /// <summary>
        /// Each wrapper passes a PointF's X and Y to RelToAbsolute. The F variants return the
        /// integer result as a PointF.
        /// </summary>
        private Point RelToAbs(PointF p) => RelToAbsolute(p.X, p.Y);
        private Point AbsToRel(PointF p) => RelToAbsolute(p.X, p.Y);
        private PointF RelToAbsF(PointF p) { var r = RelToAbsolute(p.X, p.Y); return new PointF(r.X, r.Y); }
        private PointF AbsToRelF(PointF p) { var r = RelToAbsolute(p.X, p.Y); return new PointF(r.X, r.Y); }

    }
}
