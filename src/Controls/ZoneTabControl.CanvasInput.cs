/*
 * Handles mouse and keyboard input on the zone photo canvas, where tasks are marked with pins,
 * rectangles, circles, arrows, lines, polygons and clouds. Every markup position is kept relative
 * to the displayed image (0 to 1), and GetTaskImageRect maps it to screen pixels using the current
 * zoom and pan. Mouse down either starts a pan, picks an existing markup for dragging, adds a
 * polygon vertex or starts a drag-drawn shape. Mouse move updates the pan, the shape preview or
 * the dragged markup. Mouse up turns a drawn shape into a pin through PinTaskHazard, commits a
 * drag, or opens a context menu. These handlers share the _isPanningTask, _isDrawingTaskShape,
 * _draggedTaskMarkup and _currentTaskPoints state.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.Json;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

public partial class ZoneTabControl : UserControl
{
    private static void DrawLabel(Graphics g, float centerX, float top, string text, Color borderColor)
    {
        // The font is disposed when the method returns, so it is created on every call rather than
        // cached.
        using var font = new Font("LabelFontFamily", 8.5f, FontStyle.Bold);
        var textSize = TextRenderer.MeasureText(text, font, Size.Empty, TextFormatFlags.NoPrefix);
        // The box is the measured text plus 6 px horizontal and 2 px vertical padding on each
        // side, centred on centerX with its top edge at top.
        int width = textSize.Width + 12;
        int height = textSize.Height + 4;
        int left = (int)(centerX - width / 2f);
        int y = (int)top;
        var labelRect = new Rectangle(left, y, width, height);
        // The fill has alpha 210, so the image under the label stays faintly visible.
        using (var background = new SolidBrush(Color.FromArgb(210, 20, 20, 20)))
        {
            g.FillRectangle(background, labelRect);
        }
        using (var border = new Pen(borderColor, 1.5f))
        {
            g.DrawRectangle(border, labelRect);
        }
        // NoPrefix keeps '&' in task text from being drawn as a mnemonic underline, in the same
        // way as the measurement above.
        TextRenderer.DrawText(g, text, font, labelRect, Color.White, TextFormatFlags.NoPrefix | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
    }

    /// <summary>
    /// The line is always drawn, but the head is drawn only when the segment is at least 2 px long,
    /// because a shorter one has no usable direction. The head is a triangle whose base lies
    /// headSize back from the tip and extends headSize/2 to each side. For example, with start
    /// (0,0), end (100,0) and size 14: u=(1,0), n=(0,1), and the base corners are (86,7) and
    /// (86,-7).
    /// </summary>
    private static void DrawArrow(Graphics g, Pen pen, Brush headBrush, PointF start, PointF end, float headSize = 14f)
    {
        g.DrawLine(pen, start, end);
        float dx = end.X - start.X;
        float dy = end.Y - start.Y;
        float length = (float)Math.Sqrt(dx * dx + dy * dy);
        if (length < 2f) return;

        float ux = dx / length;
        float uy = dy / length;
        float nx = -uy;
        float ny = ux;
        var tip = end;
        var left = new PointF(end.X - headSize * ux + headSize * 0.5f * nx, end.Y - headSize * uy + headSize * 0.5f * ny);
        var right = new PointF(end.X - headSize * ux - headSize * 0.5f * nx, end.Y - headSize * uy - headSize * 0.5f * ny);
        g.FillPolygon(headBrush, new[] { tip, left, right });
    }

    /// <summary>
    /// Returns the shortest distance from a point to a segment. The point is projected onto the
    /// segment's line and the projection parameter is clamped to the segment's ends. For example,
    /// with segment (0,0)-(10,0) and point (15,3): t = 150/100 = 1.5, which clamps to 1, so the
    /// nearest point is (10,0) and the distance is sqrt(25+9) ≈ 5.83.
    /// </summary>
    private static float DistanceToSegment(Point point, Point segStart, Point segEnd)
    {
        float segX = segEnd.X - segStart.X;
        float segY = segEnd.Y - segStart.Y;
        // A zero-length segment would divide by zero below, so it is treated as a single point.
        if (segX == 0f && segY == 0f)
        {
            float px = point.X - segStart.X;
            float py = point.Y - segStart.Y;
            return (float)Math.Sqrt(px * px + py * py);
        }

        float t = ((point.X - segStart.X) * segX + (point.Y - segStart.Y) * segY) / (segX * segX + segY * segY);
        t = Math.Clamp(t, 0f, 1f);
        float projX = segStart.X + t * segX;
        float projY = segStart.Y + t * segY;
        float distX = point.X - projX;
        float distY = point.Y - projY;
        return (float)Math.Sqrt(distX * distX + distY * distY);
    }

    /// <summary>
    /// Computes where the image is drawn inside the picture box. The image is scaled to fit, then
    /// zoomed, then centred, then shifted by the pan offset. For example, a 1600x900 image in an
    /// 800x600 box at zoom 1 gets scale min(0.5, 0.667) = 0.5, giving 800x450 at (0, 75). An empty
    /// rectangle means there is no usable image, and callers check for it.
    /// </summary>
    private RectangleF GetTaskImageRect()
    {
        if (_image == null || _pictureBox.Width <= 0 || _pictureBox.Height <= 0)
            return RectangleF.Empty;

        float renderScale = Math.Min((float)_pictureBox.Width / _image.Width, (float)_pictureBox.Height / _image.Height);
        float width = _image.Width * renderScale * _taskZoomLevel;
        float height = _image.Height * renderScale * _taskZoomLevel;
        float x = (_pictureBox.Width - width) / 2f + _taskPanOffset.X;
        float y = (_pictureBox.Height - height) / 2f + _taskPanOffset.Y;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Tests whether a screen point hits one markup shape, given in image-relative coordinates.
    /// Each shape also has a generous grab zone beyond its outline, such as a 22 px radius around
    /// anchor points and a label area. A negative pin coordinate means the shape is not placed, so
    /// it never hits.
    /// </summary>
    private static bool HitTestShape(Point point, RectangleF imageRect, PinShapeType shapeType, float pinX, float pinY, float relWidth, float relHeight, List<PointF>? relPoints)
    {
        if (pinX < 0f || pinY < 0f) return false;

        if (shapeType == PinShapeType.Rectangle && relWidth > 0f && relHeight > 0f)
        {
            int left = (int)(imageRect.Left + pinX * imageRect.Width);
            int top = (int)(imageRect.Top + pinY * imageRect.Height);
            int width = (int)(relWidth * imageRect.Width);
            int height = (int)(relHeight * imageRect.Height);
            var shapeBounds = new Rectangle(left, top, width, height);
            // The label area is at least 120 px wide and sits just above the rectangle, so
            // clicking the caption also selects the shape.
            var labelBounds = new Rectangle(left - 4, top - 22, Math.Max(width + 8, 120), 24);
            return shapeBounds.Contains(point) || labelBounds.Contains(point);
        }

        if (shapeType == PinShapeType.Polygon || shapeType == PinShapeType.Cloud)
        {
            // A polygon or cloud with fewer than two points skips this block and falls through to
            // the plain pin test at the end of the method.
            if (relPoints != null && relPoints.Count >= 2)
            {
                var pts = relPoints.Select(p => new PointF(imageRect.Left + p.X * imageRect.Width, imageRect.Top + p.Y * imageRect.Height)).ToArray();
                if (pts.Length >= 3)
                {
                    using var path = new GraphicsPath();
                    path.AddPolygon(pts);
                    if (path.IsVisible(point)) return true;

                    // The 12 px pen makes a band about 6 px wide on each side of the outline count
                    // as a hit, so thin edges can still be grabbed.
                    using var outlinePen = new Pen(Color.Black, 12f);
                    if (path.IsOutlineVisible(point, outlinePen)) return true;
                }
                else if (pts.Length == 2 && DistanceToSegment(point, new Point((int)pts[0].X, (int)pts[0].Y), new Point((int)pts[1].X, (int)pts[1].Y)) <= 12f)
                {
                    return true;
                }

                if (pts.Length != 0)
                {
                    float firstDx = point.X - pts[0].X;
                    float firstDy = point.Y - pts[0].Y;
                    // A 20 px radius around the first vertex (400 = 20²) is always grabbable, even
                    // for a two-point shape.
                    if (firstDx * firstDx + firstDy * firstDy <= 400f) return true;

                    float centerX = pts.Average(p => p.X);
                    float minY = pts.Min(p => p.Y);
                    // The 140 px wide label area is centred on the vertex average and sits above
                    // the topmost vertex.
                    var labelBounds = new Rectangle((int)centerX - 70, (int)minY - 28, 140, 30);
                    if (labelBounds.Contains(point)) return true;
                }
                return false;
            }
        }

        if (shapeType == PinShapeType.Circle && relWidth > 0f)
        {
            int cx = (int)(imageRect.Left + pinX * imageRect.Width);
            int cy = (int)(imageRect.Top + pinY * imageRect.Height);
            // The radius is stored relative to the image width only, so it is converted using
            // imageRect.Width.
            float radius = relWidth * imageRect.Width;
            int dx = point.X - cx;
            int dy = point.Y - cy;
            // The hit area is the circle plus a 5 px margin, but never smaller than a 22 px radius
            // (484 = 22²). This keeps small circles clickable.
            return dx * dx + dy * dy <= Math.Max(484f, (radius + 5f) * (radius + 5f));
        }

        if (shapeType == PinShapeType.Arrow || shapeType == PinShapeType.Line)
        {
            // Arrows and lines store their start in PinX/PinY and the vector to their end in
            // RelWidth/RelHeight, so the end point is the pin plus that vector.
            var startPt = new PointF(imageRect.Left + pinX * imageRect.Width, imageRect.Top + pinY * imageRect.Height);
            var endPt = new PointF(imageRect.Left + (pinX + relWidth) * imageRect.Width, imageRect.Top + (pinY + relHeight) * imageRect.Height);
            if ((point.X - startPt.X) * (point.X - startPt.X) + (point.Y - startPt.Y) * (point.Y - startPt.Y) <= 484f) return true;
            if ((point.X - endPt.X) * (point.X - endPt.X) + (point.Y - endPt.Y) * (point.Y - endPt.Y) <= 484f) return true;

            float midX = (startPt.X + endPt.X) / 2f;
            float midY = (startPt.Y + endPt.Y) / 2f;
            if ((point.X - midX) * (point.X - midX) + (point.Y - midY) * (point.Y - midY) <= 484f) return true;

            return DistanceToSegment(point, new Point((int)startPt.X, (int)startPt.Y), new Point((int)endPt.X, (int)endPt.Y)) <= 12f;
        }

        // Plain pins, and any shape type not handled above, hit within 22 px of the pin or in the
        // 140x26 label area just below it.
        int pinPx = (int)(imageRect.Left + pinX * imageRect.Width);
        int pinPy = (int)(imageRect.Top + pinY * imageRect.Height);
        int pinDx = point.X - pinPx;
        int pinDy = point.Y - pinPy;
        if (pinDx * pinDx + pinDy * pinDy <= 484) return true;

        var pinLabelBounds = new Rectangle(pinPx - 70, pinPy + 8, 140, 26);
        return pinLabelBounds.Contains(point);
    }

    /// <summary>
    /// Finds the task whose markup on the active photo lies under the point. It walks tasks from
    /// last to first, and for each task checks its extra markups from last to first before its main
    /// markup. This order favours the most recently added items when shapes overlap. When an extra
    /// markup is hit, it is returned through extra. Otherwise extra stays null.
    /// </summary>
    private TaskItem? FindTaskMarkupHitAt(Point location, out TaskMarkup? extra)
    {
        extra = null;
        var imgRect = GetTaskImageRect();
        if (imgRect.IsEmpty) return null;

        var activeId = _activePhoto?.Id ?? Guid.Empty;
        // The first photo in the zone is treated as the avatar, and GetPhotoMarkup receives this
        // flag together with the active photo's id.
        var isAvatar = _zone.Photos.Count > 0 && _zone.Photos[0].Id == activeId;

        for (int i = _zone.Tasks.Count - 1; i >= 0; i--)
        {
            var task = _zone.Tasks[i];
            var photoMarkup = task.GetPhotoMarkup(activeId, isAvatar);
            if (photoMarkup.ExtraMarkups != null)
            {
                for (int j = photoMarkup.ExtraMarkups.Count - 1; j >= 0; j--)
                {
                    var markup = photoMarkup.ExtraMarkups[j];
                    if (HitTestShape(location, imgRect, markup.ShapeType, markup.PinX, markup.PinY, markup.RelWidth, markup.RelHeight, markup.RelPoints))
                    {
                        extra = markup;
                        return task;
                    }
                }
            }

            // The main markup is tested only when placed; HitTestShape would also reject negative
            // pins.
            if (photoMarkup.PinX >= 0f && photoMarkup.PinY >= 0f && HitTestShape(location, imgRect, photoMarkup.ShapeType, photoMarkup.PinX, photoMarkup.PinY, photoMarkup.RelWidth, photoMarkup.RelHeight, photoMarkup.RelPoints))
                return task;
        }
        return null;
    }

    private TaskItem? FindTaskMarkupHitAt(Point location)
    {
        return FindTaskMarkupHitAt(location, out _);
    }

    /// <summary>
    /// Resolves the task the user is working on in the grid. It tries the current row first, then
    /// the first selected row, then the row of the first selected cell. It returns null when none
    /// of these carries a TaskItem tag.
    /// </summary>
    private TaskItem? GetFocusedTask()
    {
        var current = _taskGrid.CurrentRow?.Tag as TaskItem;
        if (current != null) return current;

        if (_taskGrid.SelectedRows.Count > 0)
        {
            var selected = _taskGrid.SelectedRows[0].Tag as TaskItem;
            if (selected != null) return selected;
        }

        if (_taskGrid.SelectedCells.Count > 0)
        {
            int rowIndex = _taskGrid.SelectedCells[0].RowIndex;
            if (rowIndex >= 0 && rowIndex < _taskGrid.RowCount)
            {
                var cellTask = _taskGrid.Rows[rowIndex].Tag as TaskItem;
                if (cellTask != null) return cellTask;
            }
        }
        return null;
    }

    /// <summary>
    /// Moves the grid selection to the next task that has no pin on the active photo, which lets
    /// the user place pins one after another. The search runs forward from the given task and then
    /// wraps around to the start. If every other task is already pinned, the given task is
    /// reselected. A task missing from the list gives index -1, so the first loop scans every task.
    /// </summary>
    private void SelectNextUnpinnedTask(TaskItem task)
    {
        var activeId = _activePhoto?.Id ?? Guid.Empty;
        var isAvatar = _zone.Photos.Count > 0 && _zone.Photos[0].Id == activeId;
        int index = _zone.Tasks.IndexOf(task);
        TaskItem? next = null;

        for (int i = index + 1; i < _zone.Tasks.Count; i++)
        {
            var markup = _zone.Tasks[i].GetPhotoMarkup(activeId, isAvatar);
            // A negative coordinate on either axis marks the task as unpinned for this photo.
            if (markup.PinX < 0f || markup.PinY < 0f)
            {
                next = _zone.Tasks[i];
                break;
            }
        }

        if (next == null)
        {
            for (int i = 0; i < index; i++)
            {
                var markup = _zone.Tasks[i].GetPhotoMarkup(activeId, isAvatar);
                if (markup.PinX < 0f || markup.PinY < 0f)
                {
                    next = _zone.Tasks[i];
                    break;
                }
            }
        }

        if (next != null)
        {
            SelectTaskInGrid(next);
            return;
        }
        SelectTaskInGrid(task);
    }

    private void PictureBox_KeyDown(object? sender, KeyEventArgs e)
    {
        // Ctrl+0, on the main keys or the numpad, or F alone, fits the image to the view.
        if ((e.Control && (e.KeyCode == Keys.D0 || e.KeyCode == Keys.NumPad0)) || e.KeyCode == Keys.F)
        {
            FitImage(true);
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Oemplus || e.KeyCode == Keys.Add)
        {
            // The keyboard zoom steps are 1.15 in and 0.85 out.
            ZoomImage(1.15f);
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.OemMinus || e.KeyCode == Keys.Subtract)
        {
            ZoomImage(0.85f);
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Space)
        {
            if (_focusedTaskShapeType == PinShapeType.Line || _focusedTaskShapeType == PinShapeType.Polygon || _focusedTaskShapeType == PinShapeType.Cloud)
            {
                // Space passes false and Enter passes true. This matches the status hint, where
                // Enter closes the cloud or polygon and Space saves it. Both keys act only while a
                // multi-point shape type is focused.
                FinishTaskPolygonDrawing(false);
                e.Handled = true;
            }
        }
        else if (e.KeyCode == Keys.Enter)
        {
            if (_focusedTaskShapeType == PinShapeType.Line || _focusedTaskShapeType == PinShapeType.Polygon || _focusedTaskShapeType == PinShapeType.Cloud)
            {
                FinishTaskPolygonDrawing(true);
                e.Handled = true;
            }
        }
        else if (e.KeyCode == Keys.Delete)
        {
            // Delete removes a pin only when a grid task is focused, and otherwise leaves the key
            // unhandled.
            var task = GetFocusedTask();
            if (task != null)
            {
                DeleteFocusedTaskPin();
                e.Handled = true;
            }
        }
    }


    // ------ Task Shape drawing panel and event handlers ------

    private void PictureBox_MouseDown(object? sender, MouseEventArgs e)
    {

        // Focus is taken so that later key presses reach PictureBox_KeyDown.
        _pictureBox.Focus();

        // Pan drag: middle button, or left button while Space is held.
        if (e.Button == MouseButtons.Middle || (e.Button == MouseButtons.Left && FloorPlanControl.IsSpaceHeld()))
        {
            // Panning is checked before the image and playback guard, so the view can be panned
            // even during playback. _taskPanStart holds the last mouse position, and each move
            // applies the offset from it.
            _isPanningTask = true;
            _taskPanStart = e.Location;
            Cursor = Cursors.SizeAll;
            return;
        }

        if (_image == null || _isPlaying) return;

        // Left button draws or alters parameters
        if (e.Button == MouseButtons.Left)
        {
            // Existing markups take priority over drawing. A click on one selects its task and
            // arms a possible drag instead of adding a vertex or starting a new shape.
            var hitTask = FindTaskMarkupHitAt(e.Location, out var hitExtra);
            if (hitTask != null)
            {
                _draggedTaskMarkup = (hitTask, hitExtra);
                _taskDragLastMousePos = e.Location;
                // The drag only starts once the mouse moves past the threshold in MouseMove, so a
                // simple click just selects.
                _taskShapeWasDragged = false;
                SelectTaskInGrid(hitTask);
                return;
            }

            if (_focusedTaskShapeType == PinShapeType.Line || _focusedTaskShapeType == PinShapeType.Polygon || _focusedTaskShapeType == PinShapeType.Cloud)
            {
                var imgRect = GetTaskImageRect();
                // Vertices are added only for clicks inside the drawn image. Clicks outside are
                // ignored but still consumed.
                if (!imgRect.IsEmpty && e.X >= imgRect.Left && e.X <= imgRect.Right && e.Y >= imgRect.Top && e.Y <= imgRect.Bottom)
                {
                    if (_currentTaskPoints.Count >= 3)
                    {
                        var firstPt = new PointF(imgRect.Left + _currentTaskPoints[0].X * imgRect.Width, imgRect.Top + _currentTaskPoints[0].Y * imgRect.Height);
                        var dist = Math.Sqrt(Math.Pow(e.X - firstPt.X, 2) + Math.Pow(e.Y - firstPt.Y, 2));
                        // Once there are at least three vertices, a click within 15 px of the
                        // first one closes the shape instead of adding a point.
                        if ((int)Math.Round(dist) <= 15)
                        {
                            FinishTaskPolygonDrawing(true);
                            return;
                        }
                    }

                    // Vertices are stored relative to the image, so they stay in place when zoom
                    // or pan changes.
                    float rx = (e.X - imgRect.Left) / imgRect.Width;
                    float ry = (e.Y - imgRect.Top) / imgRect.Height;
                    _currentTaskPoints.Add(new PointF(rx, ry));
                    StatusChanged?.Invoke(LocalizationService.IsEnglish ? "Click next vertex, Enter closes cloud/polygon, Space saves, Esc cancels." : "Nhấp đỉnh tiếp theo; Enter khép kín đám mây/đa giác, Space lưu, Esc hủy.");
                    _pictureBox.Invalidate();
                }
                return;
            }

            if (_focusedTaskShapeType == PinShapeType.Rectangle || _focusedTaskShapeType == PinShapeType.Arrow || _focusedTaskShapeType == PinShapeType.Circle)
            {
                // Rectangle, arrow and circle shapes are drawn by dragging. The start and end are
                // kept in screen pixels until MouseUp converts them.
                _taskDrawStart = e.Location;
                _taskDrawEnd = e.Location;
                _isDrawingTaskShape = true;
            }
        }
        else if (e.Button == MouseButtons.Right && (_focusedTaskShapeType == PinShapeType.Line || _focusedTaskShapeType == PinShapeType.Polygon || _focusedTaskShapeType == PinShapeType.Cloud))
        {
            // A right click ends a multi-point shape the same way Space does, with false passed.
            FinishTaskPolygonDrawing(false);
        }
    }

    private void PictureBox_MouseMove(object? sender, MouseEventArgs e)
    {
        if (_isPanningTask)
        {
            // Panning applies only when zoomed in beyond about 2%. At fit zoom, the offset is
            // reset to zero instead.
            if (_taskZoomLevel > 1.02f)
            {
                _taskPanOffset = new PointF(_taskPanOffset.X + (e.X - _taskPanStart.X), _taskPanOffset.Y + (e.Y - _taskPanStart.Y));

                if (_image != null && _pictureBox.Width > 0 && _pictureBox.Height > 0)
                {
                    float renderScale = Math.Min((float)_pictureBox.Width / _image.Width, (float)_pictureBox.Height / _image.Height);
                    float zoomedW = _image.Width * renderScale * _taskZoomLevel;
                    float zoomedH = _image.Height * renderScale * _taskZoomLevel;
                    // Panning may go as far as half of the zoomed overflow plus 40% of the box.
                    // For example, a 1600x900 zoomed image in an 800x600 box can pan up to ±720 px
                    // horizontally and ±390 px vertically.
                    float maxPanX = Math.Max(0, (zoomedW - _pictureBox.Width) / 2 + _pictureBox.Width * 0.40f);
                    float maxPanY = Math.Max(0, (zoomedH - _pictureBox.Height) / 2 + _pictureBox.Height * 0.40f);
                    _taskPanOffset = new PointF(Math.Clamp(_taskPanOffset.X, -maxPanX, maxPanX), Math.Clamp(_taskPanOffset.Y, -maxPanY, maxPanY));
                }

                _taskPanStart = e.Location;
                if (_activePhoto != null)
                {
                    // The pan is stored on both the active photo and the zone, so it persists with
                    // the project data.
                    _activePhoto.PanX = _taskPanOffset.X;
                    _activePhoto.PanY = _taskPanOffset.Y;
                }
                _zone.ZonePanX = _taskPanOffset.X;
                _zone.ZonePanY = _taskPanOffset.Y;
                _pictureBox.Invalidate();
            }
            else
            {
                _taskPanOffset = PointF.Empty;
                if (_activePhoto != null)
                {
                    _activePhoto.PanX = 0;
                    _activePhoto.PanY = 0;
                }
                _zone.ZonePanX = 0;
                _zone.ZonePanY = 0;
            }
            Cursor = Cursors.SizeAll;
            return;
        }

        if (_image == null || _isPlaying) return;

        // The drag-drawn shape preview is updated first, and the method returns, so no hover or
        // markup drag runs while a shape is being drawn.
        if (_isDrawingTaskShape)
        {
            if (_focusedTaskShapeType == PinShapeType.Rectangle || _focusedTaskShapeType == PinShapeType.Arrow || _focusedTaskShapeType == PinShapeType.Circle)
            {
                _taskDrawEnd = e.Location;
                _pictureBox.Invalidate();
                return;
            }
        }

        if (_focusedTaskShapeType == PinShapeType.Line || _focusedTaskShapeType == PinShapeType.Polygon || _focusedTaskShapeType == PinShapeType.Cloud)
        {
            // While vertices exist, the mouse position feeds the rubber-band preview. Because the
            // method returns here, no markup drag happens until the polygon is finished or
            // cancelled.
            if (_currentTaskPoints.Count > 0)
            {
                _taskDrawMousePos = e.Location;
                _pictureBox.Invalidate();
                return;
            }
        }

        if (_draggedTaskMarkup.HasValue && e.Button == MouseButtons.Left)
        {
            var dxDrag = e.X - _taskDragLastMousePos.X;
            var dyDrag = e.Y - _taskDragLastMousePos.Y;

            // The drag starts only after the mouse moves more than 4 px from the press (16 = 4²).
            // The first applied step includes all movement since the press, because the last
            // position is not updated before then.
            if (!_taskShapeWasDragged)
            {
                var dSq = (dxDrag * dxDrag) + (dyDrag * dyDrag);
                if (dSq > 16) _taskShapeWasDragged = true;
            }

            if (_taskShapeWasDragged)
            {
                var imgRect = GetTaskImageRect();
                if (!imgRect.IsEmpty)
                {
                    float relDx = (e.X - _taskDragLastMousePos.X) / (float)imgRect.Width;
                    float relDy = (e.Y - _taskDragLastMousePos.Y) / (float)imgRect.Height;
                    // The last position is updated on each step, so every move applies only its
                    // own increment.
                    _taskDragLastMousePos = e.Location;

                    if (_draggedTaskMarkup.Value.Extra != null)
                    {
                        var markup = _draggedTaskMarkup.Value.Extra!;
                        // Each coordinate is clamped to 0.001 to 0.999, which keeps dragged
                        // markups inside the image and non-negative, so they never look unpinned.
                        markup.PinX = Math.Clamp(markup.PinX + relDx, 0.001f, 0.999f);
                        markup.PinY = Math.Clamp(markup.PinY + relDy, 0.001f, 0.999f);

                        if (markup.RelPoints != null && markup.RelPoints.Count > 0)
                        {
                            for (int i = 0; i < markup.RelPoints.Count; i++)
                            {
                                markup.RelPoints[i] = new PointF(
                                    Math.Clamp(markup.RelPoints[i].X + relDx, 0.001f, 0.999f),
                                    Math.Clamp(markup.RelPoints[i].Y + relDy, 0.001f, 0.999f)
                                );
                            }
                        }
                    }
                    else
                    {
                        var gridActiveId = _activePhoto?.Id ?? Guid.Empty;
                        var gridIsAvatar = _zone.Photos.Count > 0 && _zone.Photos[0].Id == gridActiveId;
                        
                        // The main markup for the active photo is created if missing before it is
                        // moved.
                        var photoMarkup = _draggedTaskMarkup.Value.Task.EnsurePhotoMarkup(gridActiveId, gridIsAvatar);
                        photoMarkup.PinX = Math.Clamp(photoMarkup.PinX + relDx, 0.001f, 0.999f);
                        photoMarkup.PinY = Math.Clamp(photoMarkup.PinY + relDy, 0.001f, 0.999f);

                        if (photoMarkup.RelPoints != null && photoMarkup.RelPoints.Count > 0)
                        {
                            for (int i = 0; i < photoMarkup.RelPoints.Count; i++)
                            {
                                photoMarkup.RelPoints[i] = new PointF(
                                    Math.Clamp(photoMarkup.RelPoints[i].X + relDx, 0.001f, 0.999f),
                                    Math.Clamp(photoMarkup.RelPoints[i].Y + relDy, 0.001f, 0.999f)
                                );
                            }
                        }

                        // When the avatar photo is active, the task's legacy markup is synced from
                        // the moved photo markup.
                        if (_activePhoto != null && _activePhoto.IsAvatar)
                            _draggedTaskMarkup.Value.Task.SyncLegacyMarkupFromPhoto(gridActiveId);
                    }
                    _pictureBox.Invalidate();
                    Cursor = Cursors.Hand;
                    return;
                }
            }
        }

        if (_isPanningTask)
        {
            Cursor = Cursors.SizeAll;
            return;
        }

        var hitTaskMove = FindTaskMarkupHitAt(e.Location);
        // When nothing else is in progress, the cursor becomes a hand over any markup, as a hint
        // that it can be clicked or dragged.
        Cursor = hitTaskMove != null ? Cursors.Hand : Cursors.Default;
    }

    private void PictureBox_MouseUp(object? sender, MouseEventArgs e)
    {
        if (_isPanningTask)
        {
            _isPanningTask = false;
            Cursor = Cursors.Default;
            return;
        }

        if (_isDrawingTaskShape)
        {
            // Shape state is cleared before the conversion below, so the drawing ends even if the
            // image rectangle is empty or the drag is too short.
            if (_focusedTaskShapeType == PinShapeType.Rectangle || _focusedTaskShapeType == PinShapeType.Arrow || _focusedTaskShapeType == PinShapeType.Circle || _focusedTaskShapeType == PinShapeType.Line)
            {
                if (_taskDrawStart.HasValue && _taskDrawEnd.HasValue)
                {
                    var startPt = _taskDrawStart.Value;
                    var endPt = _taskDrawEnd.Value;
                    _isDrawingTaskShape = false;
                    _taskDrawStart = null;
                    _taskDrawEnd = null;

                    var imgRect = GetTaskImageRect();
                    if (!imgRect.IsEmpty)
                    {
                        var distTotal = (float)Math.Sqrt(Math.Pow(endPt.X - startPt.X, 2) + Math.Pow(endPt.Y - startPt.Y, 2));
                        // A total drag of 8 px or less counts as a click and creates no shape.
                        if (distTotal > 8)
                        {
                            float relStartX = Math.Clamp((startPt.X - imgRect.Left) / imgRect.Width, 0f, 1f);
                            float relStartY = Math.Clamp((startPt.Y - imgRect.Top) / imgRect.Height, 0f, 1f);
                            float relEndX = Math.Clamp((endPt.X - imgRect.Left) / imgRect.Width, 0f, 1f);
                            float relEndY = Math.Clamp((endPt.Y - imgRect.Top) / imgRect.Height, 0f, 1f);

                            if (_focusedTaskShapeType == PinShapeType.Rectangle)
                            {
                                var dx = Math.Min(startPt.X, endPt.X);
                                var dy = Math.Min(startPt.Y, endPt.Y);
                                var dw = Math.Abs(endPt.X - startPt.X);
                                var dh = Math.Abs(endPt.Y - startPt.Y);
                                // A rectangle also needs both sides to be longer than 10 px. Its
                                // relative size is clamped to at least 0.01 of the image on each
                                // axis.
                                if (dw > 10 && dh > 10)
                                {
                                    float relX = Math.Clamp((dx - imgRect.Left) / imgRect.Width, 0f, 1f);
                                    float relY = Math.Clamp((dy - imgRect.Top) / imgRect.Height, 0f, 1f);
                                    float relW = Math.Clamp(dw / imgRect.Width, 0.01f, 1f);
                                    float relH = Math.Clamp(dh / imgRect.Height, 0.01f, 1f);
                                    PinTaskHazard(PinShapeType.Rectangle, relX, relY, relW, relH, new List<PointF>());
                                }
                            }
                            else if (_focusedTaskShapeType == PinShapeType.Arrow)
                            {
                                // The arrow is stored as a start point plus a relative vector,
                                // which HitTestShape reads back as pin plus size.
                                PinTaskHazard(PinShapeType.Arrow, relStartX, relStartY, relEndX - relStartX, relEndY - relStartY, new List<PointF>());
                            }
                            else if (_focusedTaskShapeType == PinShapeType.Circle)
                            {
                                // The radius is the drag length divided by the image width, and it
                                // is stored in both size fields. For example, a 100 px drag on an
                                // 800 px wide image gives 0.125.
                                float relR = distTotal / imgRect.Width;
                                PinTaskHazard(PinShapeType.Circle, relStartX, relStartY, relR, relR, new List<PointF>());
                            }
                            else if (_focusedTaskShapeType == PinShapeType.Line)
                            {
                                PinTaskHazard(PinShapeType.Line, relStartX, relStartY, relEndX - relStartX, relEndY - relStartY, new List<PointF>());
                            }
                        }
                    }
                    _pictureBox.Invalidate();
                    return;
                }
            }
        }

        // Only an actual drag marks the project dirty. A click that did not pass the threshold
        // just clears the drag state below.
        if (_taskShapeWasDragged)
        {
            _taskShapeWasDragged = false;
            _draggedTaskMarkup = null;
            _projectService.MarkDirty();
            Cursor = Cursors.Default;
            return;
        }

        _draggedTaskMarkup = null;

        if (e.Button == MouseButtons.Right)
        {
            // A right click on a markup opens that task's configuration menu, including the hit
            // extra markup, and a right click elsewhere opens the canvas menu.
            var hitTask = FindTaskMarkupHitAt(e.Location, out var hitExtra);
            if (hitTask != null)
            {
                ShowTaskConfigContextMenu(hitTask, hitExtra, e.Location);
            }
            else
            {
                ShowCanvasContextMenu(e.Location);
            }
        }
    }

    /// <summary>
    /// Builds a new themed menu on each call, so the Play or Stop label and the language always
    /// match the current state. The menu is shown at the click point.
    /// </summary>
    private void ShowCanvasContextMenu(Point clickLoc)
    {
        var menu = new ContextMenuStrip
        {
            Renderer = new ToolStripProfessionalRenderer(new ZalrorenColorTable()),
            BackColor = ThemeManager.Surface,
            ForeColor = ThemeManager.Text
        };

        var fitItem = new ToolStripMenuItem((LocalizationService.IsEnglish ? "Fit image" : "Vừa khung ảnh"), null, (_, _) => FitImage(true))
        {
            ShortcutKeyDisplayString = "Ctrl + 0"
        };
        var zoomInItem = new ToolStripMenuItem(LocalizationService.T("Zoom +", "Zoom +"), null, (_, _) => ZoomImage(1.15f))
        {
            ShortcutKeyDisplayString = "Ctrl + Scroll / +"
        };
        // Zoom out here divides by 1.15, so one step in and one step out from the menu return to
        // the same zoom.
        var zoomOutItem = new ToolStripMenuItem(LocalizationService.T("Zoom -", "Zoom -"), null, (_, _) => ZoomImage(1f / 1.15f))
        {
            ShortcutKeyDisplayString = "Alt + Scroll / -"
        };

        menu.Items.Add(fitItem);
        menu.Items.Add(zoomInItem);
        menu.Items.Add(zoomOutItem);
        menu.Items.Add(new ToolStripSeparator());

        // The item text reads Stop while the animation is playing and Play otherwise, and both
        // toggle the animation.
        var playItem = new ToolStripMenuItem(_isPlaying ? LocalizationService.IsEnglish ? "Stop" : "Dừng" : LocalizationService.IsEnglish ? "Play" : "Phát", null, (_, _) => ToggleAnimation());
        menu.Items.Add(playItem);

        var galleryItem = new ToolStripMenuItem(LocalizationService.IsEnglish ? "Reference Photos" : "Ảnh tham chiếu", null, (_, _) => OpenReferenceGallery());
        menu.Items.Add(galleryItem);

        Zalroren.Services.ThemeManager.ApplyMenuItems(menu.Items);
        menu.Show(_pictureBox, clickLoc);
    }
}
