/*
 * Routes mouse input on the floor plan through modes checked in a fixed order: viewport editing,
 * panning, grid editing, multi-point drawing, drag-drawn shapes, then callout and pin picking,
 * selection and placement. MouseDown records the starting state, such as anchor points, the
 * dragged handle and the picked pin or callout. MouseMove turns movement into pan, resize, preview
 * or drag updates. MouseUp clears that state and invokes the matching delegates, such as dui for
 * new shapes, duc for a dragged pin and E for a moved callout. Positions are held both in screen
 * pixels and in relative coordinates, converted by ScreenToRel and RelToScreen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Models;

namespace Zalroren.Controls;

public partial class FloorPlanControl : UserControl
    {
        /// <summary>
        /// Imports user32 GetKeyState under another name so IsSpaceHeld can wrap it; the returned
        /// short has its high bit set while the key is down.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetKeyState")]
        private static extern short NativeGetKeyState(int nVirtKey);

        // Mono has no user32 GetKeyState: there the space bar is never seen held.
        internal static bool IsSpaceHeld()
        {
            // Masking with 0x8000 keeps only the key-down bit and ignores the low toggle bit.
            // DllNotFoundException and EntryPointNotFoundException both derive from
            // TypeLoadException, so a missing library or entry point returns false instead of
            // throwing.
            try { return (NativeGetKeyState((int)Keys.Space) & 0x8000) != 0; } catch (TypeLoadException) { return false; }
        }

        /// <summary>
        /// Checks modes in priority order and returns as soon as one claims the press, so one click
        /// never both starts a drag and places a point. Only the last branch, a plain left click
        /// away from any pin or callout, can reach the placement delegates.
        /// </summary>
        private void FloorPlanControl_MouseDown(object? sender, MouseEventArgs e)
        {
            this.Focus();

            // A left click in viewport editing is consumed entirely by this block; other buttons
            // fall through to the checks below.
            if (IsEditingViewport && e.Button == MouseButtons.Left)
            {
                // Seeds dum from the current view the first time, so a resize or move starts from
                // the visible viewport; dun then stops later presses from overwriting it.
                if (dut != null && !dun)
                {
                    var (vx, vy, vw, vh) = GetCurrentViewNormalizedViewport();
                    dum = new RectangleF(vx, vy, vw, vh);
                    dun = true;
                }
                // GetHandleAt returns 0–3 for the corners; MouseMove treats 0 and 2 as one
                // diagonal and 1 and 3 as the other, and moves the matching pair of edges.
                int handle = GetHandleAt(e.Location);
                if (handle >= 0)
                {
                    duo = handle;
                    dup = e.Location;
                    // duq snapshots dum at press time, and MouseMove always works from this
                    // snapshot rather than from the previous move's result, so errors do not pile
                    // up across moves.
                    duq = dum;
                    // Capture keeps MouseMove and MouseUp coming to this control even when the
                    // pointer leaves its bounds during the drag.
                    this.Capture = true;
                }
                else
                {
                    Rectangle reportRect = GetReportViewportRect();
                    if (reportRect.Contains(e.Location))
                    {
                        // Value 4 selects the whole-rectangle move branch in MouseMove. Corner
                        // handles are tested first, so a corner that lies inside the rectangle
                        // wins.
                        duo = 4;
                        dup = e.Location;
                        duq = dum;
                        this.Capture = true;
                    }
                    else
                    {
                        I = true;
                        dwb = e.Location;
                        this.Cursor = Cursors.SizeAll;
                    }
                }
                return;
            }

            // A middle-button press, or a left press with space held, drags the view. This check
            // runs before grid editing and drawing, so those modes never see such a press.
            if (e.Button == MouseButtons.Middle || (e.Button == MouseButtons.Left && IsSpaceHeld()))
            {
                I = true;
                dwb = e.Location;
                this.Cursor = Cursors.SizeAll;
                return;
            }

            // --- Edit Grid Mode ---
            if (IsGridEditMode && dve != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // The discard and OK buttons are tested before the grid handles, so a button
                    // that overlaps a handle takes the click.
                    if (GetDiscardButtonRect().Contains(e.Location)) { DiscardGridEdit(); return; }
                    if (GetOkButtonRect().Contains(e.Location))
                    {
                        CommitGridEdit();
                        return;
                    }

                    int handle = GetGridHandleAt(e.Location);
                    if (handle >= 0)
                    {
                        // MouseMove passes dvo to ApplyGridHandleDrag while dvp is set, and
                        // MouseUp resets dvo to -1.
                        dvo = handle;
                        dvp = true;
                        Capture = true;
                        Invalidate();
                        return;
                    }

                    // Check for Callout drag
                    var m = GetActiveMarkup(dve);
                    // Only dve's own callout is hit-tested here, so no other pin's callout can be
                    // picked while grid editing.
                    System.Drawing.Rectangle calloutRect = GetPinCalloutRect(dve, m, null);
                    if (calloutRect.Contains(e.Location))
                    {
                        dwg = dve;
                        dwh = e.Location;
                        // dwi holds the callout offset at press time, and MouseMove adds the full
                        // pixel delta from dwh to it. k is reset so no offset changes until the
                        // pointer passes the 4-pixel threshold.
                        dwi = new PointF(m.CalloutOffsetX, m.CalloutOffsetY);
                        k = false;
                        Capture = true;
                        return;
                    }
                }
                return;
            }

            // --- Polygon drawing ---
            if (CurrentTool == PinShapeType.Polygon || CurrentTool == PinShapeType.Cloud || CurrentTool == PinShapeType.Line)
            {
                // Ortho applies when OrthoMode is on or h is set; MouseMove refreshes h from the
                // Shift key while this tool is active.
                bool ortho = OrthoMode || h;

                if (e.Button == MouseButtons.Left)
                {
                    // --- Check if OK button clicked to commit ---
                    if (dvw.Count > 0)
                    {
                        // Once points exist, the on-canvas buttons are tested before a point is
                        // added. Discard drops every point and resets the hover states dvq, f and
                        // G.
                        if (GetDiscardButtonRect().Contains(e.Location))
                        {
                            dvw.Clear();
                            dvv = null;
                            dvq = false;
                            f = false;
                            G = false;
                            Invalidate();
                            return;
                        }
                        // OK needs at least 2 points and finishes the shape open. Close, below,
                        // needs 3 and finishes it as a polygon.
                        if (GetOkButtonRect().Contains(e.Location) && dvw.Count >= 2)
                        {
                            dvq = false;
                            f = false;
                            G = false;
                            FinishPolygonDrawing(false);
                            return;
                        }
                        if (GetClosePolyButtonRect().Contains(e.Location) && dvw.Count >= 3)
                        {
                            dvq = false;
                            f = false;
                            G = false;
                            FinishPolygonDrawing(true);
                            return;
                        }
                    }

                    // --- Check if clicking near the first point to close polygon ---
                    if (dvw.Count >= 3)
                    {
                        // A click within 16 pixels of the first point closes the shape, compared
                        // on squared distances against 256. Example: a click 10 px right and 12 px
                        // down gives 100 + 144 = 244, so the polygon closes.
                        var first = RelToScreen(dvw[0].X, dvw[0].Y);
                        int dx = e.X - first.X, dy = e.Y - first.Y;
                        if (dx * dx + dy * dy <= 16 * 16)
                        {
                            FinishPolygonDrawing(true);
                            return;
                        }
                    }

                    // --- Add point (with optional Ortho constraint) ---
                    Point drawPos = e.Location;
                    // Ortho snapping is measured from the last placed point converted back to
                    // screen pixels, so the first point is never constrained.
                    if (dvw.Count > 0 && ortho)
                    {
                        var lastScreen = RelToScreen(dvw.Last().X, dvw.Last().Y);
                        drawPos = ConstrainOrtho(lastScreen, e.Location);
                    }

                    var (rx, ry) = ScreenToRel(drawPos);
                    // A point outside the 0–1 relative range is dropped without notice, so clicks
                    // off the plan do not extend the shape.
                    if (rx >= 0f && rx <= 1f && ry >= 0f && ry <= 1f)
                    {
                        dvw.Add(new PointF(rx, ry));
                        Invalidate();
                    }
                    return;
                }
                // FinishPolygonDrawing(false) yields a Cloud when that tool is active and a Line
                // otherwise, even when the Polygon tool is selected.
                if (e.Button == MouseButtons.Right)
                {
                    // Right-click finishes the shape open
                    FinishPolygonDrawing(false);
                    return;
                }
            }

            // --- Rect drawing start ---
            if (e.Button == MouseButtons.Left &&
                (CurrentTool == PinShapeType.Rectangle || CurrentTool == PinShapeType.Arrow || CurrentTool == PinShapeType.Circle))
            {
                // The Shift state is captured at press time, and MouseMove and MouseUp read it
                // again. dvt and dvu start equal, so a press without movement has zero length and
                // fails the 10-pixel check in MouseUp.
                h = (ModifierKeys & Keys.Shift) == Keys.Shift;
                dvt = e.Location;
                dvu = e.Location;
                g = true;
                return;
            }

            if (e.Button == MouseButtons.Left)
            {
                // --- Check if clicking on a Pin callout first ---
                // We do this regardless of tool selection! We give callouts priority to pick and move.
                var calloutPin = HitTestPinCallout(e.Location);
                if (calloutPin != null)
                {
                    dwg = calloutPin;
                    dwh = e.Location;
                    var mCalloutPick = GetActiveMarkup(calloutPin);
                    dwi = new PointF(mCalloutPick.CalloutOffsetX, mCalloutPick.CalloutOffsetY);
                    k = false;
                    return;
                }

                var pShape = HitTestPoint(e.Location);
                if (pShape != null)
                {
                    // Pressing a pin that is already selected keeps the current multi-selection.
                    // Pressing any other pin replaces the selection with just that pin and invokes
                    // dtz.
                    if (!IsPinSelected(pShape))
                    {
                        SelectedPins.Clear();
                        SelectedPins.Add(pShape);
                        SelectedPin = pShape;
                        ActivePinId = pShape.Id;
                        dtz?.Invoke(pShape);
                        Invalidate();
                    }

                    // dvx and dvy record the press. H stays false until MouseMove sees more than 6
                    // pixels of travel, so a plain click never moves the pin.
                    dvx = pShape;
                    dvy = e.Location;
                    H = false;
                    return;
                }

                // --- Hold, Duplicate or place a point ---
                var (mx, my) = ScreenToRel(e.Location);
                if (mx >= 0f && mx <= 1f && my >= 0f && my <= 1f)
                {
                    // Hold takes precedence over Duplicate, and both require the selected pin to
                    // be in duu. Otherwise only the Point tool places a new point through duh.
                    if (HoldPinMode && SelectedPin != null && duu.Contains(SelectedPin))
                    {
                        duf?.Invoke(SelectedPin, mx, my);
                    }
                    else if (DuplicateMode && SelectedPin != null && duu.Contains(SelectedPin))
                    {
                        dud?.Invoke(SelectedPin, mx, my);
                    }
                    else if (CurrentTool == PinShapeType.Point)
                    {
                        duh?.Invoke(mx, my);
                    }
                }
            }
        }

        /// <summary>
        /// Applies live updates for whatever MouseDown started, checked in a fixed order, and falls
        /// through to hover and cursor updates when nothing is being dragged. Each drag branch ends
        /// with Invalidate, so the control repaints.
        /// </summary>
        private void FloorPlanControl_MouseMove(object? sender, MouseEventArgs e)
        {
            // --- Panning ---
            if (I)
            {
                // The delta is measured from the previous move, not from the press, because dwb is
                // updated each time. ClampPanOffset then brings dwa back within its limits.
                dwa.X += e.X - dwb.X;
                dwa.Y += e.Y - dwb.Y;
                dwb = e.Location;
                ClampPanOffset();
                Invalidate();
                return;
            }

            // --- Editing Viewport Dragging ---
            if (IsEditingViewport)
            {
                // Only handles 0–3 resize. The opposite corner stays where duq put it, and the
                // dragged corner follows the pointer.
                if (duo >= 0 && duo < 4 && dut != null && e.Button == MouseButtons.Left)
                {
                    var (mx, my) = ScreenToRel(e.Location);
                    // Clamping to ±5 lets the rectangle reach beyond the 0–1 range while keeping
                    // it bounded.
                    mx = Math.Clamp(mx, -5f, 5f);
                    my = Math.Clamp(my, -5f, 5f);

                    float left = duq.X;
                    float top = duq.Y;
                    float right = duq.Right;
                    float bottom = duq.Bottom;

                    if (duo == 0) { left = mx; top = my; }
                    else if (duo == 1) { right = mx; top = my; }
                    else if (duo == 2) { right = mx; bottom = my; }
                    else if (duo == 3) { left = mx; bottom = my; }

                    // Taking the min of each pair of edges lets a handle cross the opposite corner
                    // without producing a negative size. Width is at least 0.02, and height is
                    // derived from width rather than from the pointer, so the proportion stays
                    // fixed.
                    float x = Math.Min(left, right);
                    float y = Math.Min(top, bottom);
                    float w = Math.Max(0.02f, Math.Abs(right - left));
                    float sheetAspect = 1.6333333f;
                    float imgAspect = (float)dut.Width / dut.Height;
                    // Example: w = 0.5 with dut at 1600×1000 gives imgAspect 1.6, so h = 0.5 × 1.6
                    // / 1.6333333 ≈ 0.49.
                    float h = Math.Max(0.02f, w * (imgAspect / sheetAspect));

                    dum = new RectangleF(x, y, w, h);
                    dun = true;
                    Invalidate();
                    return;
                }
                else if (duo == 4 && dut != null && e.Button == MouseButtons.Left)
                {
                    // Dividing the pixel delta by dut's size times dvz converts it to relative
                    // units. Example: a 2000-pixel-wide dut at dvz 0.5 and a 100-pixel drag move x
                    // by 100 / 1000 = 0.1.
                    float deltaX = (e.X - dup.X) / (dut.Width * dvz);
                    float deltaY = (e.Y - dup.Y) / (dut.Height * dvz);

                    float nx = Math.Clamp(duq.X + deltaX, -5f, 5f);
                    float ny = Math.Clamp(duq.Y + deltaY, -5f, 5f);

                    dum = new RectangleF(nx, ny, duq.Width, duq.Height);
                    dun = true;
                    Invalidate();
                    return;
                }
                else
                {
                    // With no drag active only the cursor changes: diagonal arrows over handles,
                    // the move cursor inside the rectangle, and the default cursor elsewhere.
                    int handle = GetHandleAt(e.Location);
                    if (handle == 0 || handle == 2) Cursor = Cursors.SizeNWSE;
                    else if (handle == 1 || handle == 3) Cursor = Cursors.SizeNESW;
                    else
                    {
                        var reportRect = GetReportViewportRect();
                        Cursor = reportRect.Contains(e.Location) ? Cursors.SizeAll : Cursors.Default;
                    }
                    return;
                }
            }

            // --- Edit Grid Mode ---
            if (IsGridEditMode && dve != null)
            {
                // Dragging a grid handle takes precedence over dragging a callout and over hover
                // updates.
                if (dvp && dvo >= 0 && e.Button == MouseButtons.Left)
                {
                    ApplyGridHandleDrag(dve, dvo, e.Location);
                    Invalidate();
                    Cursor = Cursors.SizeAll;
                    return;
                }

                // Callout Dragging
                if (dwg != null && e.Button == MouseButtons.Left)
                {
                    int dx = e.X - dwh.X;
                    int dy = e.Y - dwh.Y;
                    // The drag begins once the squared distance exceeds 16, that is, more than 4
                    // pixels. dus is invoked once at that moment, before any offset changes.
                    if (!k && (dx * dx + dy * dy > 16))
                    {
                        dus?.Invoke();
                        k = true;
                    }

                    if (k)
                    {
                        float newOffX = dwi.X + dx;
                        float newOffY = dwi.Y + dy;

                        // With a current plan, the offset goes to the per-plan markup returned by
                        // EnsurePlanMarkup; without one, it goes on the pin. Here E fires on every
                        // move, while the non-grid branch leaves it to MouseUp.
                        if (CurrentPlanId.HasValue)
                        {
                            var c = dwg.EnsurePlanMarkup(CurrentPlanId.Value, IsAvatarPlan);
                            c.CalloutOffsetX = newOffX;
                            c.CalloutOffsetY = newOffY;
                        }
                        else
                        {
                            dwg.CalloutOffsetX = newOffX;
                            dwg.CalloutOffsetY = newOffY;
                        }

                        E?.Invoke(dwg);
                        Invalidate();
                        Cursor = Cursors.SizeAll;
                        return;
                    }
                }

                bool overDiscard = GetDiscardButtonRect().Contains(e.Location);
                bool overOk = GetOkButtonRect().Contains(e.Location);
                // Invalidate runs only when a hover state flips, so plain movement does not
                // repaint on every move.
                bool wasDiscard = dvq, wasOk = f;
                dvq = overDiscard;
                f = overOk;
                if (dvq != wasDiscard || f != wasOk) Invalidate();

                if (dvq || f) { Cursor = Cursors.Hand; return; }
                if (GetGridHandleAt(e.Location) >= 0) { Cursor = Cursors.SizeAll; return; }
                
                var m = GetActiveMarkup(dve);
                System.Drawing.Rectangle calloutRect = GetPinCalloutRect(dve, m, null);
                if (calloutRect.Contains(e.Location)) { Cursor = Cursors.SizeAll; return; }
                
                Cursor = Cursors.Default;
                return;
            }

            // --- Polygon point highlight for finish buttons ---
            if (dvw.Count > 0)
            {
                // Tracks hover the same way for the drawing buttons and adds G, tested against the
                // close button. Over any button the cursor changes and the preview below is
                // skipped.
                bool wasDiscard = dvq, wasOk = f, wasClosePoly = G;
                dvq = GetDiscardButtonRect().Contains(e.Location);
                f = GetOkButtonRect().Contains(e.Location);
                G = GetClosePolyButtonRect().Contains(e.Location);
                if (dvq != wasDiscard || f != wasOk || G != wasClosePoly) Invalidate();
                if (dvq || f || G) { Cursor = Cursors.Hand; return; }
            }

            // dvu holds the live corner or end point of the shape being dragged, and MouseUp reads
            // it again.
            if (g)
            {
                if (CurrentTool == PinShapeType.Rectangle || CurrentTool == PinShapeType.Arrow || CurrentTool == PinShapeType.Circle)
                {
                    h = (ModifierKeys & Keys.Shift) == Keys.Shift;
                    bool ortho = OrthoMode || h;
                    
                    if (CurrentTool == PinShapeType.Arrow && dvt.HasValue && ortho)
                    {
                        dvu = ConstrainOrtho(dvt.Value, e.Location);
                    }
                    else if ((CurrentTool == PinShapeType.Rectangle || CurrentTool == PinShapeType.Circle) && dvt.HasValue && ortho)
                    {
                        // Rectangles and circles are squared by using the larger span on both
                        // axes, keeping the direction of the drag. Example: start (100,100) and
                        // pointer (130,80) give m = 30, so dvu becomes (130,70).
                        var p = dvt.Value;
                        int dx = Math.Abs(e.X - p.X);
                        int dy = Math.Abs(e.Y - p.Y);
                        int m = Math.Max(dx, dy);
                        dvu = new Point(p.X + (e.X >= p.X ? m : -m), p.Y + (e.Y >= p.Y ? m : -m));
                    }
                    else
                    {
                        dvu = e.Location;
                    }
                    Invalidate();
                    return;
                }
            }

            // --- Polygon cursor tracking for live line preview ---
            if (CurrentTool == PinShapeType.Polygon || CurrentTool == PinShapeType.Cloud || CurrentTool == PinShapeType.Line)
            {
                // dvv follows the pointer, snapped to ortho from the last point when needed. There
                // is no return, so the checks below still run.
                h = (ModifierKeys & Keys.Shift) == Keys.Shift;
                if (dvw.Count > 0 && (OrthoMode || h))
                {
                    var lastScreen = RelToScreen(dvw.Last().X, dvw.Last().Y);
                    dvv = ConstrainOrtho(lastScreen, e.Location);
                }
                else
                {
                    dvv = e.Location;
                }
                Invalidate();
            }

            // Check if we are calling out a pin!
            if (dwg != null && e.Button == MouseButtons.Left)
            {
                int dx = e.X - dwh.X;
                int dy = e.Y - dwh.Y;
                if (!k && (dx * dx + dy * dy > 16))
                {
                    dus?.Invoke();
                    k = true;
                }

                if (k)
                {
                    float newOffX = dwi.X + dx;
                    float newOffY = dwi.Y + dy;

                    if (CurrentPlanId.HasValue)
                    {
                        var c = dwg.EnsurePlanMarkup(CurrentPlanId.Value, IsAvatarPlan);
                        c.CalloutOffsetX = newOffX;
                        c.CalloutOffsetY = newOffY;

                        if (IsAvatarPlan)
                        {
                            dwg.CalloutOffsetX = newOffX;
                            dwg.CalloutOffsetY = newOffY;
                        }
                    }
                    else
                    {
                        dwg.CalloutOffsetX = newOffX;
                        dwg.CalloutOffsetY = newOffY;
                    }

                    Invalidate();
                    Cursor = Cursors.SizeAll;
                    return;
                }
            }

            // Check if we are dragging a Pin
            if (dvx != null && e.Button == MouseButtons.Left)
            {
                int dx = e.X - dvy.X;
                int dy = e.Y - dvy.Y;
                // The squared threshold of 36 means 6 pixels; dur is invoked once when the drag
                // starts.
                if (!H && (dx * dx + dy * dy > 36)) // Drag starts after 6 pixels
                {
                    dur?.Invoke();
                    H = true;
                }

                if (H)
                {
                    var (relX, relY) = ScreenToRel(e.Location);

                    // Constrain to viewport
                    float fX = Math.Clamp(relX, 0.001f, 0.999f);
                    float fY = Math.Clamp(relY, 0.001f, 0.999f);

                    var m = GetActiveMarkup(dvx);

                    var shapeType = m.ShapeType;
                    float origAnchorX, origAnchorY;

                    // The anchor is the point that follows the pointer: the first vertex for
                    // multi-point shapes that have points, the box centre for a Line without
                    // points, and RelX/RelY otherwise.
                    if ((shapeType == PinShapeType.Polygon || shapeType == PinShapeType.Cloud || shapeType == PinShapeType.Line) &&
                        m.RelPoints != null && m.RelPoints.Count > 0)
                    {
                        origAnchorX = m.RelPoints[0].X;
                        origAnchorY = m.RelPoints[0].Y;
                    }
                    else if (shapeType == PinShapeType.Line)
                    {
                        origAnchorX = m.RelX + (m.RelWidth / 2f);
                        origAnchorY = m.RelY + (m.RelHeight / 2f);
                    }
                    else
                    {
                        origAnchorX = m.RelX;
                        origAnchorY = m.RelY;
                    }

                    // This shift moves the anchor onto the pointer, and it is applied to every
                    // vertex so the shape moves as a whole. Example: an anchor at X 0.30 and a
                    // pointer at 0.35 add 0.05 to each point's X.
                    float clampedRelX = fX - origAnchorX;
                    float clampedRelY = fY - origAnchorY;

                    if (shapeType == PinShapeType.Polygon || shapeType == PinShapeType.Cloud || shapeType == PinShapeType.Line)
                    {
                        if (m.RelPoints != null && m.RelPoints.Count > 0)
                        {
                            for (int i = 0; i < m.RelPoints.Count; i++)
                            {
                                // Each vertex is clamped on its own. RelX/RelY are then reset to
                                // the first vertex, and width and height are recomputed from the
                                // extent of the points, with a minimum of 0.005.
                                m.RelPoints[i] = new PointF(
                                    Math.Clamp(m.RelPoints[i].X + clampedRelX, 0.001f, 0.999f),
                                    Math.Clamp(m.RelPoints[i].Y + clampedRelY, 0.001f, 0.999f)
                                );
                            }
                            m.RelX = m.RelPoints[0].X;
                            m.RelY = m.RelPoints[0].Y;
                            m.RelWidth = Math.Max(0.005f, m.RelPoints.Max(p => p.X) - m.RelPoints.Min(p => p.X));
                            m.RelHeight = Math.Max(0.005f, m.RelPoints.Max(p => p.Y) - m.RelPoints.Min(p => p.Y));
                        }
                        else
                        {
                            m.RelX = Math.Clamp(m.RelX + clampedRelX, 0.001f, 0.999f);
                            m.RelY = Math.Clamp(m.RelY + clampedRelY, 0.001f, 0.999f);
                        }
                    }
                    else if (shapeType == PinShapeType.Arrow)
                    {
                        // Arrows shift their start point by the same delta. Every other shape has
                        // RelX/RelY set directly to the clamped pointer.
                        m.RelX = Math.Clamp(m.RelX + clampedRelX, 0.001f, 0.999f);
                        m.RelY = Math.Clamp(m.RelY + clampedRelY, 0.001f, 0.999f);
                    }
                    else
                    {
                        m.RelX = fX;
                        m.RelY = fY;
                    }

                    // On avatar plans the markup's geometry is written back onto the pin.
                    // RelPoints is copied into a new list, so the two do not share one list.
                    if (IsAvatarPlan)
                    {
                        dvx.RelX = m.RelX;
                        dvx.RelY = m.RelY;
                        dvx.ShapeType = m.ShapeType;
                        dvx.RelWidth = m.RelWidth;
                        dvx.RelHeight = m.RelHeight;
                        dvx.RelPoints = m.RelPoints != null ? new List<PointF>(m.RelPoints) : new List<PointF>();
                    }

                    Invalidate();
                    Cursor = Cursors.Hand;
                    return;
                }
            }

            // Callout hover detection for visible callouts
            Pin? hover = null;
            // ReferenceEquals compares identity, and a repaint happens only when the hovered
            // callout in dwj changes. When callouts are hidden, any leftover dwj is cleared.
            if (ShowTaskCallouts)
            {
                hover = HitTestPinCallout(e.Location);
                if (!ReferenceEquals(hover, dwj))
                {
                    dwj = hover;
                    Invalidate();
                }
            }
            else if (dwj != null)
            {
                dwj = null;
                Invalidate();
            }

            if (I)
            {
                Cursor = Cursors.SizeAll;
                return;
            }

            // Show crosshair cursor while drawing shapes
            if (g || (CurrentTool == PinShapeType.Polygon || CurrentTool == PinShapeType.Cloud) && dvw.Count > 0)
            {
                Cursor = Cursors.Cross;
                return;
            }

            // Show move cursor over visible callouts
            if (ShowTaskCallouts && hover != null)
            {
                Cursor = Cursors.SizeAll;
                return;
            }

            // Show hand cursor over pins
            if (HitTestPoint(e.Location) != null)
            {
                Cursor = Cursors.Hand;
                return;
            }

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Ends whichever interaction is active, clearing its state before invoking delegates, and
        /// otherwise treats the release as a click for selection.
        /// </summary>
        private void FloorPlanControl_MouseUp(object? sender, MouseEventArgs e)
        {
            // Releasing in viewport editing does not return, so the checks below still run.
            if (IsEditingViewport && duo >= 0)
            {
                duo = -1;
                this.Capture = false;
                Invalidate();
            }

            if (dvp)
            {
                dvp = false;
                dvo = -1;
                Capture = false;
                Invalidate();
                return;
            }

            if (I)
            {
                I = false;
                Cursor = Cursors.Default;
                // duk is invoked once when the drag of the view ends, not on each move.
                duk?.Invoke();
                return;
            }

            // Finalize rectangle, arrow, or circle
            if (g)
            {
                if (CurrentTool == PinShapeType.Rectangle || CurrentTool == PinShapeType.Arrow || CurrentTool == PinShapeType.Circle)
                {
                    if (dvt.HasValue && dvu.HasValue)
                    {
                        var p1 = dvt.Value;
                        var p2 = dvu.Value;

                        // Shift is read again at release in addition to h, and the same ortho and
                        // squaring rules as MouseMove apply, so the result matches the preview.
                        bool ortho = OrthoMode || h || (ModifierKeys & Keys.Shift) == Keys.Shift;
                        if (CurrentTool == PinShapeType.Arrow && ortho) p2 = ConstrainOrtho(p1, p2);
                        else if ((CurrentTool == PinShapeType.Rectangle || CurrentTool == PinShapeType.Circle) && ortho)
                        {
                            int dx = Math.Abs(p2.X - p1.X);
                            int dy = Math.Abs(p2.Y - p1.Y);
                            int m = Math.Max(dx, dy);
                            p2 = new Point(p1.X + (p2.X >= p1.X ? m : -m), p1.Y + (p2.Y >= p1.Y ? m : -m));
                        }

                        // State is cleared before the size check, so a drag that is too small is
                        // discarded and leaves nothing in progress.
                        g = false;
                        dvt = null;
                        dvu = null;

                        // Check minimum size (10 pixels)
                        double dist = Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
                        // Example: a drag from (100,100) to (106,108) has length 10, which is not
                        // above 10, so no shape is created.
                        if (dist > 10)
                        {
                            var (rx1, ry1) = ScreenToRel(p1);
                            var (rx2, ry2) = ScreenToRel(p2);

                            if (CurrentTool == PinShapeType.Rectangle)
                            {
                                int screenX = Math.Min(p1.X, p2.X);
                                int screenY = Math.Min(p1.Y, p2.Y);
                                int screenW = Math.Abs(p1.X - p2.X);
                                int screenH = Math.Abs(p1.Y - p2.Y);
                                // Rectangles also need both sides above 12 pixels, so a long thin
                                // drag that passes the length test is still dropped. The corners
                                // are converted separately, so width and height are positive in
                                // any drag direction.
                                if (screenW > 12 && screenH > 12)
                                {
                                    var tl = new Point(screenX, screenY);
                                    var br = new Point(screenX + screenW, screenY + screenH);
                                    var (srX, srY) = ScreenToRel(tl);
                                    var (erX, erY) = ScreenToRel(br);
                                    dui?.Invoke(PinShapeType.Rectangle, srX, srY, Math.Abs(erX - srX), Math.Abs(erY - srY), new List<PointF>());
                                }
                            }
                            else if (CurrentTool == PinShapeType.Arrow)
                            {
                                // Arrows pass the start point and a signed extent, which keeps
                                // their direction.
                                dui?.Invoke(PinShapeType.Arrow, rx1, ry1, rx2 - rx1, ry2 - ry1, new List<PointF>());
                            }
                            else if (CurrentTool == PinShapeType.Circle)
                            {
                                var s = GetSheetImageBounds();
                                // The pixel drag length divided by the sheet bounds width gives
                                // the radius, passed as both width and height. Example: a 50-pixel
                                // drag on a 500-pixel-wide sheet gives 0.1. A zero width falls
                                // back to the relative X span.
                                float topRadius = s.Width > 0 ? (float)(dist / s.Width) : Math.Abs(rx2 - rx1);
                                dui?.Invoke(PinShapeType.Circle, rx1, ry1, topRadius, topRadius, new List<PointF>());
                            }
                        }
                        Invalidate();
                        return;
                    }
                }
            }

            // Finalize Pin callout offset
            if (k && dwg != null)
            {
                // A callout drag that passed the threshold ends here, and E is invoked once with
                // the pin. A press on a callout that never moved falls through to click selection
                // instead.
                var p = dwg;
                k = false;
                dwg = null;
                Cursor = Cursors.Default;
                E?.Invoke(p);
                return;
            }
            // dwg is dropped so a later move cannot resume a callout drag that never started.
            dwg = null;

            // Finalize Pin commit on mouse up
            if (H && dvx != null)
            {
                // After a real drag, duc receives the moved pin. A press without a drag clears dvx
                // below and is handled as a click.
                H = false;
                duc?.Invoke(dvx);
                dvx = null;
                Cursor = Cursors.Default;
                return;
            }
            dvx = null;

            // Left-click selects pins
            if (e.Button == MouseButtons.Left)
            {
                // Pins are tested before callouts here, the reverse of MouseDown. A Ctrl-click
                // passes the pin to d and leaves SelectedPins unchanged.
                var clicked = HitTestPoint(e.Location) ?? HitTestPinCallout(e.Location);
                if (clicked != null)
                {
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        d?.Invoke(clicked);
                        return;
                    }
                    else
                    {
                        SelectedPins.Clear();
                        SelectedPins.Add(clicked);
                        SelectedPin = clicked;
                        ActivePinId = clicked.Id;
                        dtz?.Invoke(clicked);
                        Invalidate();
                        return;
                    }
                }

                // Clicking empty space clears the selection and invokes dtz with null. In
                // Duplicate or Hold mode MouseDown has already passed SelectedPin to dud or duf,
                // and the selection is kept for the next click.
                if (!DuplicateMode && !HoldPinMode)
                {
                    SelectedPins.Clear();
                    SelectedPin = null;
                    ActivePinId = null;
                    dtz?.Invoke(null!);
                    Invalidate();
                    return;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // The pin under the pointer becomes the only selected pin before ShowContextMenu
                // runs.
                var clicked = HitTestPoint(e.Location) ?? HitTestPinCallout(e.Location);
                if (clicked != null)
                {
                    SelectedPins.Clear();
                    SelectedPins.Add(clicked);
                    SelectedPin = clicked;
                    ActivePinId = clicked.Id;
                    dtz?.Invoke(clicked);
                    Invalidate();
                    ShowContextMenu(clicked);
                }
            }
        }

        /// <summary>
        /// Commits the points drawn so far as a line, cloud or closed polygon.
        /// </summary>
        public void FinishPolygonDrawing(bool asPolygon = false)
        {
            // The result is a Polygon only when closing is requested and at least 3 points exist;
            // otherwise the Cloud tool gives a Cloud and any other tool a Line. Lines need 2
            // points, and clouds and polygons need 3.
            var tool = asPolygon && dvw.Count >= 3 ? PinShapeType.Polygon : (CurrentTool == PinShapeType.Cloud ? PinShapeType.Cloud : PinShapeType.Line);
            int minPoints = tool == PinShapeType.Line ? 2 : 3;
            if (dvw.Count >= minPoints)
            {
                // The first point becomes the position and the bounding box gives the size.
                // Example: points (0.2,0.3), (0.5,0.1) and (0.4,0.6) give position (0.2,0.3) and
                // size 0.3 × 0.5.
                float minX = dvw.Min(p => p.X);
                float minY = dvw.Min(p => p.Y);
                float maxX = dvw.Max(p => p.X);
                float maxY = dvw.Max(p => p.Y);
                
                // Normalized coordinates and structure
                float firstX = dvw[0].X;
                float firstY = dvw[0].Y;

                // A new list is passed, so clearing dvw below does not empty what dui received.
                dui?.Invoke(tool, firstX, firstY, maxX - minX, maxY - minY, new List<PointF>(dvw));
            }
            // dvw and dvv are cleared in every case, so a call with too few points still ends the
            // drawing without creating a shape.
            dvw.Clear();
            dvv = null;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clearing the hovered callout and the preview point stops both from staying drawn
            // after the pointer leaves.
            if (dwj != null)
            {
                dwj = null;
                Invalidate();
            }
            if (dvv != null) { dvv = null; Invalidate(); }
        }

        private void FloorPlanControl_MouseDoubleClick(object? sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || dut == null || I) return;

            // Double-click to finish drawing or confirm polygons
            if (CurrentTool == PinShapeType.Polygon || CurrentTool == PinShapeType.Cloud || CurrentTool == PinShapeType.Line)
            {
                // In a multi-point tool, a double-click finishes the shape open. Both clicks have
                // already gone through MouseDown and may have added points.
                FinishPolygonDrawing();
                return;
            }

            // Callouts are tested before pins: dub receives a callout's pin and dua a hit pin.
            var callout = HitTestPinCallout(e.Location);
            if (callout != null)
            {
                dub?.Invoke(callout);
                return;
            }

            var hitPin = HitTestPoint(e.Location);
            if (hitPin != null)
            {
                dua?.Invoke(hitPin);
                return;
            }

            // Empty space within range goes to Hold, then Duplicate, and otherwise to duh for any
            // tool, unlike MouseDown, which calls duh only for the Point tool.
            var (rx, ry) = ScreenToRel(e.Location);
            if (rx >= 0f && rx <= 1f && ry >= 0f && ry <= 1f)
            {
                if (HoldPinMode && SelectedPin != null && duu.Contains(SelectedPin))
                {
                    duf?.Invoke(SelectedPin, rx, ry);
                }
                else if (DuplicateMode && SelectedPin != null && duu.Contains(SelectedPin))
                {
                    dud?.Invoke(SelectedPin, rx, ry);
                }
                else
                {
                    duh?.Invoke(rx, ry);
                }
            }
        }
    }
