/*
 * Paints pins onto a floor plan image as round markers, markup shapes and name labels, and draws a
 * legend bar. It also keeps the scrollbars in step with zoom and pan offset. The three pin draw
 * methods pick a colour the same way: a linked pin uses the hex colour of the pin it links to,
 * then its own colour, then an app-wide fallback. Positions come from relative coordinates, scaled
 * by getImageRect or converted by GetScreenPoint, so drawings follow zoom and pan. When
 * SimulationDate is set, each pin's start and end dates are compared with it to dim the pin or
 * ring it. UpdateScrollbars maps _offset onto scrollbar values, and GetOffsetFromValue turns a
 * value back into an offset.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls
{
    public partial class FloorPlanControl : UserControl
    {
        /// <summary>
        /// Fills and outlines the pin's markup shape in the pin colour, using a thicker pen when
        /// the pin is selected. A Rectangle with zero size, a Circle with zero width or a Polygon
        /// with fewer than three points draws nothing.
        /// </summary>
        private void DrawPinShape(Graphics g, Pin pin, PinPlanMarkup markup)
        {
            // A linked pin whose target is missing from _pins, or a null _pins, falls back to the
            // pin itself.
            var data = pin.IsLinked && pin.LinkedPinId.HasValue && _pins != null ? (_pins.FirstOrDefault(p => p.Id == pin.LinkedPinId.Value) ?? pin) : pin;
            string activeHex = !string.IsNullOrEmpty(data.HexColor) ? data.HexColor : pin.HexColor;
            // ColorTranslator.FromHtml parses HTML colour strings such as "#RRGGBB".
            Color currentColor = ColorTranslator.FromHtml(string.IsNullOrEmpty(activeHex) ? AppConstants.FallbackPinHexColor : activeHex);

            // Fill alpha out of 255, so the plan stays visible through the shape. It drops to 15
            // when the simulated date is before the pin's earliest start. A date past the end
            // changes nothing here.
            int baseOpacity = 45;

            if (SimulationDate.HasValue)
            {
                var minStart = pin.GetMinStartDate();
                if (minStart.HasValue && SimulationDate.Value < minStart.Value)
                {
                    baseOpacity = 15;
                }
            }

            bool isActuallySelected = IsPinSelected(pin);

            if (markup.ShapeType == PinShapeType.Rectangle && markup.RelWidth > 0 && markup.RelHeight > 0)
            {
                var imgR = getImageRect();
                // Relative values are fractions of the drawn image. With imgR.X 100, Width 800 and
                // RelX 0.25, rx is 100 + 200 = 300. The int casts truncate.
                int rx = (int)(imgR.X + markup.RelX * imgR.Width);
                int ry = (int)(imgR.Y + markup.RelY * imgR.Height);
                int rw = (int)(markup.RelWidth * imgR.Width);
                int rh = (int)(markup.RelHeight * imgR.Height);
                Rectangle targetRect = new Rectangle(rx, ry, rw, rh);

                using var b = new SolidBrush(Color.FromArgb(baseOpacity, currentColor));
                using var p = new Pen(currentColor, isActuallySelected ? 2.8f : 2.2f) { DashStyle = DashStyle.Dash };
                g.FillRectangle(b, targetRect); g.DrawRectangle(p, targetRect);
            }
            else if (markup.ShapeType == PinShapeType.Polygon || markup.ShapeType == PinShapeType.Cloud)
            {
                // Cloud uses the same polygon path as Polygon and differs only in its dash-dot
                // outline.
                if (markup.RelPoints != null && markup.RelPoints.Count >= 3)
                {
                    // GetScreenPoint returns integer Points, so they are converted to PointF for
                    // the float polygon calls.
                    PointF[] points = markup.RelPoints.Select(p => GetScreenPoint(p)).Select(sp => new PointF(sp.X, sp.Y)).ToArray();
                    using var b = new SolidBrush(Color.FromArgb(baseOpacity, currentColor));
                    using var p = new Pen(currentColor, isActuallySelected ? 2.8f : 2.2f);
                    if (markup.ShapeType == PinShapeType.Cloud) p.DashStyle = DashStyle.DashDot;
                    g.FillPolygon(b, points); g.DrawPolygon(p, points);
                }
            }
            else if (markup.ShapeType == PinShapeType.Arrow)
            {
                Point start = GetScreenPoint(markup.RelX, markup.RelY);
                // RelWidth and RelHeight act as the offset from start to end here, so they may be
                // negative to point left or up.
                Point end = GetScreenPoint(markup.RelX + markup.RelWidth, markup.RelY + markup.RelHeight);
                using var p = new Pen(currentColor, isActuallySelected ? 3f : 2.2f);
                using var b = new SolidBrush(currentColor);
                DrawArrow(g, p, b, start, end, 14f);
            }
            else if (markup.ShapeType == PinShapeType.Circle && markup.RelWidth > 0)
            {
                Point center = GetScreenPoint(markup.RelX, markup.RelY);
                var imgR = getImageRect();
                int diameter = (int)(markup.RelWidth * imgR.Width);
                // The box reaches one "diameter" on each side of the center, so RelWidth times
                // image width is really the radius. With RelWidth 0.05 and width 800 that is 40,
                // giving an ellipse 80 px across.
                Rectangle targetRect = new Rectangle(center.X - diameter, center.Y - diameter, diameter * 2, diameter * 2);

                using var b = new SolidBrush(Color.FromArgb(baseOpacity, currentColor));
                using var p = new Pen(currentColor, isActuallySelected ? 2.8f : 2.2f);
                g.FillEllipse(b, targetRect); g.DrawEllipse(p, targetRect);
            }
            else if (markup.ShapeType == PinShapeType.Line)
            {
                using var p = new Pen(currentColor, isActuallySelected ? 3f : 2.2f);
                using var nodeBrush = new SolidBrush(currentColor);
                // With two or more RelPoints it draws a polyline with a 6 px dot centred on each
                // vertex. Otherwise it draws one segment from the Rel fields, with dots at both
                // ends.
                if (markup.RelPoints != null && markup.RelPoints.Count >= 2)
                {
                    Point[] screenPoints = markup.RelPoints.Select(p => GetScreenPoint(p)).ToArray();
                    g.DrawLines(p, screenPoints);
                    foreach (var pt in screenPoints)
                    {
                        g.FillEllipse(nodeBrush, pt.X - 3, pt.Y - 3, 6, 6);
                    }
                }
                else
                {
                    Point start = GetScreenPoint(markup.RelX, markup.RelY);
                    Point end = GetScreenPoint(markup.RelX + markup.RelWidth, markup.RelY + markup.RelHeight);
                    g.DrawLine(p, start, end);
                    g.FillEllipse(nodeBrush, start.X - 3, start.Y - 3, 6, 6);
                    g.FillEllipse(nodeBrush, end.X - 3, end.Y - 3, 6, 6);
                }
            }
        }

        /// <summary>
        /// Draws the pin's name in a small white box placed according to the shape type. It returns
        /// without drawing for types it doesn't handle and for shapes that fail the same size or
        /// point checks DrawPinShape uses.
        /// </summary>
        private void DrawShapeName(Graphics g, Pin pin, PinPlanMarkup markup)
        {
            var data = pin.IsLinked && pin.LinkedPinId.HasValue && _pins != null ? (_pins.FirstOrDefault(p => p.Id == pin.LinkedPinId.Value) ?? pin) : pin;
            string activeHex = !string.IsNullOrEmpty(data.HexColor) ? data.HexColor : pin.HexColor;
            Color currentColor = ColorTranslator.FromHtml(string.IsNullOrEmpty(activeHex) ? AppConstants.FallbackPinHexColor : activeHex);

            var imgR = getImageRect();
            int nx = 0, ny = 0;

            if (markup.ShapeType == PinShapeType.Rectangle && markup.RelWidth > 0 && markup.RelHeight > 0)
            {
                int rx = (int)(imgR.X + markup.RelX * imgR.Width);
                int ry = (int)(imgR.Y + markup.RelY * imgR.Height);
                // Anchors the label 17 px right of the shape's first corner. The box sits 18 px
                // above it, which is the label height, and is clamped at 0 so it never goes above
                // the control's top.
                nx = rx + 14 + 3;
                ny = Math.Max(0, ry - 18);
            }
            else if (markup.ShapeType == PinShapeType.Polygon || markup.ShapeType == PinShapeType.Cloud)
            {
                if (markup.RelPoints != null && markup.RelPoints.Count >= 3)
                {
                    var points = markup.RelPoints.Select(p => GetScreenPoint(p)).ToArray();
                    if (points.Length == 0) return;
                    nx = points[0].X + 14 + 3;
                    ny = Math.Max(0, points[0].Y - 18);
                }
                else return;
            }
            else if (markup.ShapeType == PinShapeType.Arrow)
            {
                Point start = GetScreenPoint(markup.RelX, markup.RelY);
                Point end = GetScreenPoint(markup.RelX + markup.RelWidth, markup.RelY + markup.RelHeight);
                using Font arrowFont = new Font(AppConstants.UiFontFamily, 8.5f, FontStyle.Bold);
                SizeF txtSize = g.MeasureString(pin.Name, arrowFont);
                // Centres the label over the arrow's midpoint, 20 px above it. With start
                // (100,200), end (300,200) and text 60 px wide, nx = 200 - 30 = 170 and ny = 180.
                nx = (start.X + end.X) / 2 - (int)txtSize.Width / 2;
                ny = Math.Max(0, (start.Y + end.Y) / 2 - 20);
            }
            else if (markup.ShapeType == PinShapeType.Circle && markup.RelWidth > 0)
            {
                Point center = GetScreenPoint(markup.RelX, markup.RelY);
                int diam = (int)(markup.RelWidth * imgR.Width);
                using Font circFont = new Font(AppConstants.UiFontFamily, 8.5f, FontStyle.Bold);
                SizeF txtSize = g.MeasureString(pin.Name, circFont);
                nx = center.X - (int)txtSize.Width / 2;
                // Uses diam as a radius, matching DrawPinShape, so the label sits 20 px above the
                // circle's top edge.
                ny = Math.Max(0, center.Y - diam - 20);
            }
            else if (markup.ShapeType == PinShapeType.Line)
            {
                Point start = GetScreenPoint(markup.RelX, markup.RelY);
                // The label is positioned from the RelX/RelWidth endpoints even when the line was
                // drawn from RelPoints.
                Point end = GetScreenPoint(markup.RelX + markup.RelWidth, markup.RelY + markup.RelHeight);
                using Font lineFont = new Font(AppConstants.UiFontFamily, 8.5f, FontStyle.Bold);
                SizeF txtSize = g.MeasureString(pin.Name, lineFont);
                nx = (start.X + end.X) / 2 - (int)txtSize.Width / 2;
                ny = Math.Max(0, (start.Y + end.Y) / 2 - 20);
            }
            else return;

            using var font = new Font(AppConstants.UiFontFamily, 8.5f, FontStyle.Bold);
            var sz = g.MeasureString(pin.Name, font);
            // The box is the text width plus 6 px by 18 px. The text is inset 3 px and 2 px, on an
            // almost opaque white fill with a border in the pin colour.
            var r = new Rectangle(nx, ny, (int)sz.Width + 6, 18);
            using var bg = new SolidBrush(Color.FromArgb(235, 255, 255, 255));
            using var bp = new Pen(currentColor, 1.2f);
            g.FillRectangle(bg, r);
            g.DrawRectangle(bp, r);
            g.DrawString(pin.Name, font, Brushes.Black, nx + 3, ny + 2);
        }

        /// <summary>
        /// Draws a round marker with radius 14 centred on c. It is built in layers: status ring,
        /// selection ring, shadow, then either a thumbnail or a numbered fill, then the progress
        /// arc, the linked ring and an optional name pill. When no markup is passed, it uses
        /// GetActiveMarkup.
        /// </summary>
        private void DrawPin(Graphics g, Point c, Pin pin, bool noteMode, PinPlanMarkup? mk = null)
        {
            if (mk == null) mk = GetActiveMarkup(pin);

            int r = 14;
            var data = pin.IsLinked && pin.LinkedPinId.HasValue && _pins != null ? (_pins.FirstOrDefault(p => p.Id == pin.LinkedPinId.Value) ?? pin) : pin;
            string hex = !string.IsNullOrEmpty(data.HexColor) ? data.HexColor : pin.HexColor;
            Color baseColor = ColorTranslator.FromHtml(string.IsNullOrEmpty(hex) ? AppConstants.FallbackPinHexColor : hex);

            // Opacity for future/past pins
            float lightness = 1.0f;
            bool isOverdue = false;
            bool isFuture = false;

            // Before the earliest start, the marker is faded to 22 percent and gets no ring. After
            // the latest end, it gets the gold overdue halo. Otherwise a pin with any start date
            // gets the green ring, including while its date range is running.
            if (SimulationDate.HasValue)
            {
                var minStart = pin.GetMinStartDate();
                var maxEnd = pin.GetMaxEndDate();

                if (minStart.HasValue && SimulationDate.Value < minStart.Value)
                {
                    lightness = 0.22f;
                }
                else if (maxEnd.HasValue && SimulationDate.Value > maxEnd.Value)
                {
                    isOverdue = true;
                }
                else if (minStart.HasValue)
                {
                    isFuture = true;
                }
            }

            // At lightness 0.22 this gives alpha 56 (56.1 truncated). Text, progress and linked
            // rings reuse this alpha.
            int alpha = (int)(255 * lightness);
            Color c1 = Color.FromArgb(alpha, baseColor);
            // c2 is a darker shade of c1, used for the outline strokes.
            Color c2 = ControlPaint.Dark(c1, 0.3f);
            int pinRectSize = r * 2;
            Rectangle rect = new Rectangle(c.X - r, c.Y - r, pinRectSize, pinRectSize);

            // Overdue Halo (Gold)
            if (isOverdue)
            {
                using var haloPen = new Pen(Color.FromArgb(255, 215, 0), 4);
                g.DrawEllipse(haloPen, rect.X - 8, rect.Y - 8, rect.Width + 16, rect.Height + 16);
            }
            // Future Ghost (Green Outline)
            else if (isFuture)
            {
                using var ghostPen = new Pen(Color.FromArgb(46, 204, 113), 3.5f);
                g.DrawEllipse(ghostPen, rect.X - 5, rect.Y - 5, rect.Width + 10, rect.Height + 10);
            }

            // A selected pin gets an orange outer ring and a white inner ring. In note mode, the
            // pin matching _selectedPinId gets a blue ring instead when IsPinSelected is false.
            if (IsPinSelected(pin))
            {
                using var sel = new Pen(Color.FromArgb(243, 156, 18), 3.5f);
                g.DrawEllipse(sel, rect.X - 6, rect.Y - 6, rect.Width + 12, rect.Height + 12);
                using var p = new Pen(Color.White, 1.5f);
                g.DrawEllipse(p, rect.X - 2, rect.Y - 2, rect.Width + 4, rect.Height + 4);
            }
            else if (noteMode && _selectedPinId.HasValue && pin.Id == _selectedPinId.Value)
            {
                using var sel = new Pen(Color.FromArgb(41, 128, 185), 2.5f);
                g.DrawEllipse(sel, rect.X - 5, rect.Y - 5, rect.Width + 10, rect.Height + 10);
            }

            Image? thumbOrIcon = GetThumbnailImage(pin);
            if (thumbOrIcon != null)
            {
                // drop shadow
                using var shadow = new SolidBrush(Color.FromArgb((int)(45 * lightness), 0, 0, 0));
                g.FillEllipse(shadow, rect.X + 2, rect.Y + 2, rect.Width, rect.Height);

                using var pth = new GraphicsPath(); pth.AddEllipse(rect);
                // The clip is set to the circle so the image shows as a disc. Restore brings back
                // the earlier clip, so later rings are not cut off.
                var st = g.Save(); g.SetClip(pth, CombineMode.Replace);
                g.DrawImage(thumbOrIcon, rect);
                g.Restore(st);

                using var bord = new Pen(c1, 3);
                g.DrawEllipse(bord, rect);

                using var innerBord = new Pen(c2, 1.0f);
                g.DrawEllipse(innerBord, rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);
            }
            else
            {
                using var shadow = new SolidBrush(Color.FromArgb((int)(40 * lightness), 0, 0, 0));
                g.FillEllipse(shadow, rect.X + 2, rect.Y + 2, rect.Width, rect.Height);

                using (var br = new SolidBrush(c1)) g.FillEllipse(br, rect);
                using (var ob = new Pen(c2, 2)) g.DrawEllipse(ob, rect);

                // A linked pin shows the number of the pin it links to. The number is the 1-based
                // position among the non-linked pins in _pins order, and it shows 1 when no match
                // is found.
                Guid numberId = pin.IsLinked && pin.LinkedPinId.HasValue ? pin.LinkedPinId.Value : pin.Id;
                int idx = _pins.Where(p => !p.IsLinked).ToList().FindIndex(p => p.Id == numberId);
                int number = idx >= 0 ? idx + 1 : 1;
                string label = number.ToString();
                // The font shrinks as digits are added so the label fits the 28 px disc: "7" gets
                // 9.5, "12" gets 7.5, "123" gets 6.2 and longer labels 5.2.
                float fontSize = label.Length switch { 1 => 9.5f, 2 => 7.5f, 3 => 6.2f, _ => 5.2f };
                float outlineWidth = label.Length switch { 1 => 2.2f, 2 => 1.8f, _ => 1.4f };

                using var numberFont = new Font(AppConstants.UiFontFamily, fontSize, FontStyle.Bold);
                using var textPath = new GraphicsPath();
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                // AddString takes the em size in pixels, so points are converted by DpiY / 72. At
                // 96 dpi, 9.5 pt becomes about 12.67 px.
                textPath.AddString(label, numberFont.FontFamily, (int)FontStyle.Bold, g.DpiY * fontSize / 72f, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), sf);
                using var outline = new Pen(Color.FromArgb(alpha, 0, 0, 0), outlineWidth) { LineJoin = LineJoin.Round };
                // The dark outline is stroked before the white fill, so the fill covers the inner
                // half of the stroke and leaves a dark rim around the digits.
                g.DrawPath(outline, textPath);
                using var fill = new SolidBrush(Color.FromArgb(alpha, 255, 255, 255));
                g.FillPath(fill, textPath);
            }

            if (pin.AverageProgress > 0)
            {
                using var pr = new Pen(Color.FromArgb(alpha, 46, 204, 113), 3.5f);
                // Starts at -90 degrees (the top) and sweeps clockwise by AverageProgress as a
                // percentage. For example, 50 gives 180 degrees.
                g.DrawArc(pr, rect.X + 2, rect.Y + 2, rect.Width - 4, rect.Height - 4, -90, (int)(360 * pin.AverageProgress / 100f));
            }
            if (pin.IsLinked)
            {
                using var lp = new Pen(Color.FromArgb(alpha, c1), 2) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
                g.DrawEllipse(lp, rect.X - 3, rect.Y - 3, rect.Width + 6, rect.Height + 6);
            }

            // The name pill above the marker is drawn only when the markup hides its callout and
            // the pin is not selected with a real shape.
            bool isShapeSelected = IsPinSelected(pin) && mk != null && mk.ShapeType != PinShapeType.None;
            if (mk != null && mk.HideCallout && !isShapeSelected)
            {
                using var labelFont = new Font(AppConstants.UiFontFamily, 7.5f);
                using var pillBrush = new SolidBrush(Color.FromArgb((int)(215 * lightness), 255, 255, 255));
                string labelText = pin.Name;
                SizeF textSize = g.MeasureString(labelText, labelFont);
                // The pill's bottom sits 3 px above the top of the marker circle, centred
                // horizontally on c.
                float pillY = c.Y - r - textSize.Height - 3;
                var pillRect = new RectangleF(c.X - textSize.Width / 2 - 2, pillY, textSize.Width + 4, textSize.Height);
                g.FillRectangle(pillBrush, pillRect);

                using var txtBrush = new SolidBrush(Color.FromArgb(alpha, Color.Black));
                g.DrawString(labelText, labelFont, txtBrush, pillRect.X + 2, pillRect.Y);
            }
        }

        /// <summary>
        /// Draws a dark rounded bar 380 by 32 px, 16 px from the left and 14 px above the bottom
        /// edge or above the horizontal scrollbar when it shows. It holds three coloured dots with
        /// labels in the active language, spaced by fixed 120 and 135 px steps.
        /// </summary>
        private void DrawLegend(Graphics g)
        {
            int w = 380;
            int h = 32;
            int x = 16;
            int y = this.Height - (_hScrollBar.Visible ? _hScrollBar.Height : 0) - h - 14;
            Rectangle r = new Rectangle(x, y, w, h);

            using (var b = new SolidBrush(Color.FromArgb(225, 30, 30, 30)))
            {
                this.FillRoundedRectangle(g, b, r, 6);
                using (var bp = new Pen(Color.FromArgb(100, 255, 255, 255), 1))
                {
                    this.DrawRoundedRectangle(g, bp, r, 6);
                    using (var fLegend = new Font(AppConstants.UiFontFamily, 8.5f, FontStyle.Bold))
                    {
                        int currX = x + 10;
                        int textY = y + 7;

                        // IsEnglish chooses between the English strings and their De variants.
                        string l1 = LocalizationService.IsEnglish ? AppStrings.LegendMapAssets : AppStrings.LegendMapAssetsDe;
                        using (var br = new SolidBrush(Color.FromArgb(231, 76, 60))) g.FillEllipse(br, currX, textY + 3, 12, 12);
                        g.DrawString(l1, fLegend, Brushes.White, currX + 16, textY); currX += 120;

                        // 2. Überfällig
                        string l2 = LocalizationService.IsEnglish ? AppStrings.LegendOverdue : AppStrings.LegendOverdueDe;
                        using (var br = new SolidBrush(Color.FromArgb(243, 156, 18))) g.FillEllipse(br, currX, textY + 3, 12, 12);
                        g.DrawString(l2, fLegend, Brushes.White, currX + 16, textY); currX += 135;

                        // 3. Neu
                        string l3 = LocalizationService.IsEnglish ? AppStrings.LegendNe : AppStrings.LegendNeDe;
                        using (var br = new SolidBrush(Color.FromArgb(46, 204, 113))) g.FillEllipse(br, currX, textY + 3, 12, 12);
                        g.DrawString(l3, fLegend, Brushes.White, currX + 16, textY);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a scrollbar only on an axis where the zoomed image is larger than the client area.
        /// Without an image, both scrollbars are hidden.
        /// </summary>
        private void UpdateScrollbars()
        {
            if (_backgroundImage == null)
            {
                _hScrollBar.Visible = _vScrollBar.Visible = false;
                return;
            }

            int iw = (int)(_backgroundImage.Width * _zoom), ih = (int)(_backgroundImage.Height * _zoom);
            // The client size subtracts the other scrollbar according to its visibility before
            // this update, so a change made below is only reflected on the next call.
            int cw = Width - (_vScrollBar.Visible ? _vScrollBar.Width : 0),
                ch = Height - (_hScrollBar.Visible ? _hScrollBar.Height : 0);

            // This flag stays set while the scrollbar properties below are written and is cleared
            // afterwards.
            _isUpdatingScrollbars = true;

            // Horizontal
            if (iw > cw)
            {
                int mx = iw - cw;
                // A WinForms scrollbar can only reach Maximum - LargeChange + 1, so LargeChange -
                // 1 is added to let Value reach mx. For example, with iw 2000 and cw 800, mx is
                // 1200, LargeChange is 200 and Maximum is 1399.
                _hScrollBar.Minimum = 0; _hScrollBar.Maximum = mx + Math.Max(1, cw / 4) - 1;
                _hScrollBar.LargeChange = Math.Max(1, cw / 4);
                _hScrollBar.SmallChange = 20;
                // An offset of 0 puts Value at mx / 2, the centre. A positive offset moves it
                // left, clamped into 0..mx.
                _hScrollBar.Value = Math.Clamp((int)(mx / 2f - _offset.X), 0, mx);
                _hScrollBar.Visible = true;
            }
            else
            {
                _hScrollBar.Visible = false;
                // When the image fits, there is no scrollbar, and the pan offset is only kept
                // within 1.5 times the larger of client and image width. With cw 800 and iw 600,
                // that is ±1200.
                float rx = Math.Max(cw, iw) * 1.5f; _offset.X = Math.Clamp(_offset.X, -rx, rx);
            }

            // Vertical
            if (ih > ch)
            {
                int my = ih - ch;
                _vScrollBar.Minimum = 0; _vScrollBar.Maximum = my + Math.Max(1, ch / 4) - 1;
                _vScrollBar.LargeChange = Math.Max(1, ch / 4);
                _vScrollBar.SmallChange = 20;
                _vScrollBar.Value = Math.Clamp((int)(my / 2f - _offset.Y), 0, my);
                _vScrollBar.Visible = true;
            }
            else
            {
                _vScrollBar.Visible = false;
                float ry = Math.Max(ch, ih) * 1.5f; _offset.Y = Math.Clamp(_offset.Y, -ry, ry);
            }

            _isUpdatingScrollbars = false;
        }

        /// <summary>
        /// This is the inverse of the Value formula in UpdateScrollbars when cs is the scroll
        /// range. Value 600 with cs 1200 gives offset 0.
        /// </summary>
        private float GetOffsetFromValue(ScrollBar sb, int cs) { return cs / 2f - sb.Value; }
    }
}
