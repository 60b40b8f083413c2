/*
 * Drives the floor-plan canvas through its protected input and paint handlers on an off-screen
 * subclass, then checks the values it exposes, the events it raises and the colours it paints into
 * a bitmap. Each test builds a canvas showing a uniform 400 x 300 plan with WithPlan. It then acts
 * on the canvas with synthetic mouse, wheel, key and drop events in the order a user would, and
 * samples pixels whose screen positions follow from the fitted layout. Pixel checks compare each
 * channel within a tolerance (Near), so antialiased and blended edges don't break them. The two
 * static thumbnail builders are tested without a canvas.
 */
using System.Drawing.Imaging;
using Zalroren.Controls;
using Zalroren.Models;

namespace Zalroren.Tests;

public class FloorPlanControlTests
{
    // An 800 x 600 canvas showing a 400 x 300 plan: fitted at zoom 1.9, the plan spans (20,15)-(780,585),
    // so a relative point (x, y) is on the screen at (20 + 760x, 15 + 570y); the centre is (400, 300).
    private static readonly Color PlanColor = Color.FromArgb(225, 215, 200);

    /// <summary>
    /// The fixed 800 x 600 size is what every screen coordinate in these tests is computed from;
    /// the helpers call the control's protected handlers directly, so no window, message loop or
    /// real input is involved.
    /// </summary>
    private sealed class Canvas : FloorPlanControl
    {
        public Canvas()
        {
            Size = new Size(800, 600);
            CurrentPlanId = Guid.NewGuid();
            IsAvatarPlan = true;
        }

        /// <summary>
        /// Click counts follow the platform convention: 1 for a press or release, 0 for a move and
        /// 2 for the double-click below; the wheel carries its delta, 120 per notch, positive
        /// upward.
        /// </summary>
        public void Down(int x, int y, MouseButtons button = MouseButtons.Left) => OnMouseDown(new MouseEventArgs(button, 1, x, y, 0));
        public void Move(int x, int y, MouseButtons button = MouseButtons.Left) => OnMouseMove(new MouseEventArgs(button, 0, x, y, 0));
        public void Up(int x, int y, MouseButtons button = MouseButtons.Left) => OnMouseUp(new MouseEventArgs(button, 1, x, y, 0));
        public void Click(int x, int y) { Down(x, y); Up(x, y); }
        /// <summary>
        /// A drag passes through its midpoint before the end point, so movement handlers see two
        /// moves: Drag(300, 200, 500, 400) moves to (400, 300), then to (500, 400), and releases
        /// there.
        /// </summary>
        public void Drag(int x1, int y1, int x2, int y2) { Down(x1, y1); Move((x1 + x2) / 2, (y1 + y2) / 2); Move(x2, y2); Up(x2, y2); }
        public void DoubleClick(int x, int y) => OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, y, 0));
        public void Wheel(int x, int y, int delta) => OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, x, y, delta));
        public void Key(Keys key) => OnKeyDown(new KeyEventArgs(key));
        /// <summary>
        /// Every drop reports the canvas centre (400, 300) and Copy as the effect; only the data
        /// differs between calls.
        /// </summary>
        public void Drop(IDataObject data) => OnDragDrop(new DragEventArgs(data, 0, 400, 300, DragDropEffects.Copy, DragDropEffects.Copy));

        /// <summary>
        /// Paints the control into a new bitmap that the caller disposes. OnPaintBackground is not
        /// run, so the bitmap is first cleared to BackColor; otherwise any area the control leaves
        /// unpainted would read as the new bitmap's transparent black.
        /// </summary>
        public Bitmap Render()
        {
            var bmp = new Bitmap(Width, Height);
            using var g = Graphics.FromImage(bmp);
            g.Clear(BackColor);
            OnPaint(new PaintEventArgs(g, ClientRectangle));
            return bmp;
        }
    }

    /// <summary>
    /// SetImage fits the 400 x 300 plan at zoom 1.9, so any plan pixel that no pin or callout
    /// covers reads exactly PlanColor; the pins array is copied into a new list before it reaches
    /// the canvas.
    /// </summary>
    private static Canvas WithPlan(params Pin[] pins)
    {
        var canvas = new Canvas();
        var plan = new Bitmap(400, 300);
        using (var g = Graphics.FromImage(plan)) g.Clear(PlanColor);
        canvas.SetImage(plan);
        canvas.SetPins(pins.ToList());
        return canvas;
    }

    /// <summary>
    /// Defaults to the plan centre, which is (400, 300) on screen.
    /// </summary>
    private static Pin RedPin(float x = 0.5f, float y = 0.5f) => new() { Name = "Khu A", RelX = x, RelY = y, HexColor = "#FF0000" };

    /// <summary>
    /// Screen position of a relative point under the fitted layout, truncated to whole pixels:
    /// Screen(0.4, 0.4) = (20 + 304, 15 + 228) = (324, 243).
    /// </summary>
    private static Point Screen(float relX, float relY) => new((int)(20 + 760 * relX), (int)(15 + 570 * relY));

    /// <summary>
    /// Compares R, G and B only, ignoring alpha; the default tolerance of 40 allows for antialiased
    /// edges.
    /// </summary>
    private static bool Near(Color a, Color b, int tolerance = 40) =>
        Math.Abs(a.R - b.R) <= tolerance && Math.Abs(a.G - b.G) <= tolerance && Math.Abs(a.B - b.B) <= tolerance;

    [Fact]
    public void ShowsTheSheetsPlanImage()
    {
        // Before any image is set, the centre pixel must not have the plan colour.
        var canvas = new Canvas();
        using (var empty = canvas.Render())
            Assert.False(Near(empty.GetPixel(400, 300), PlanColor, 10));

        var plan = new Bitmap(400, 300);
        using (var g = Graphics.FromImage(plan)) g.Clear(PlanColor);
        canvas.SetImage(plan);

        // Setting the image fits it to 760 x 570 inside 800 x 600, so (25, 20) lies just inside
        // the top-left corner at (20, 15) and (10, 5) lies in the margin.
        Assert.Equal(1.9f, canvas.Zoom, 3);
        using var shown = canvas.Render();
        Assert.True(Near(shown.GetPixel(400, 300), PlanColor, 2));
        Assert.True(Near(shown.GetPixel(25, 20), PlanColor, 2));
        Assert.False(Near(shown.GetPixel(10, 5), PlanColor, 10));
    }

    [Fact]
    public void WheelAndButtonsZoomAndPan()
    {
        var canvas = WithPlan();
        // These count ZoomChanged and PanChanged over the whole test; by the end exactly one
        // PanChanged has been raised across all the wheel, fit, zoom and drag steps.
        int zoomEvents = 0, panEvents = 0;
        canvas.ZoomChanged += () => zoomEvents++;
        canvas.PanChanged += () => panEvents++;

        // The wheel zooms about the mouse: the plan point under it stays there.
        canvas.Wheel(200, 150, 120);
        // One notch up multiplies the zoom by 1.12. The mouse at (200, 150) is (-200, -150) from
        // the centre; scaled by 1.12 that offset becomes (-224, -168), so the pan becomes (24, 18)
        // to keep the same plan point under the mouse.
        Assert.Equal(1.9f * 1.12f, canvas.Zoom, 3);
        Assert.Equal(24f, canvas.Pan.X, 1);
        Assert.Equal(18f, canvas.Pan.Y, 1);
        // A notch down multiplies by 0.88, which doesn't undo the 1.12 step (1.12 x 0.88 =
        // 0.9856).
        canvas.Wheel(200, 150, -120);
        Assert.Equal(1.9f * 1.12f * 0.88f, canvas.Zoom, 3);
        Assert.Equal(2, zoomEvents);

        // FitPage and FitWidth fit differently from the 1.9 chosen by SetImage; FitWidth's 2 is
        // the 800-pixel width divided by the 400-pixel plan.
        canvas.FitPage();
        Assert.Equal(1.92f, canvas.Zoom, 3);
        canvas.FitWidth();
        Assert.Equal(2f, canvas.Zoom, 3);
        canvas.Zoom *= 1.2f;
        Assert.Equal(2.4f, canvas.Zoom, 3);
        // Actual size sets zoom 1 and clears the pan, so the drag below starts from a centred
        // plan.
        canvas.SetZoomActualSize();
        Assert.Equal(1f, canvas.Zoom, 3);
        Assert.Equal(PointF.Empty, canvas.Pan);

        // Middle-button drag pans.
        canvas.Down(100, 100, MouseButtons.Middle);
        canvas.Move(150, 120, MouseButtons.Middle);
        canvas.Up(150, 120, MouseButtons.Middle);
        // The pan moves by the mouse's travel, (150 - 100, 120 - 100) = (50, 20), pixel for pixel.
        Assert.Equal(new PointF(50, 20), canvas.Pan);
        Assert.Equal(1, panEvents);
        using (var panned = canvas.Render())
        {
            // At zoom 1 the 400 x 300 plan spans (200,150)-(600,450), moved by (50,20).
            Assert.True(Near(panned.GetPixel(610, 460), PlanColor, 2));
            // (210, 160) lay inside the plan before the shift and is now left uncovered.
            Assert.False(Near(panned.GetPixel(210, 160), PlanColor, 10));
        }
    }

    [Fact]
    public void ScrollBarsScrollThePlanFromItsLeftToItsRightEdge()
    {
        var canvas = WithPlan();
        // At zoom 4 the plan overflows the 800 x 600 view, so the horizontal bar has to be shown.
        canvas.Zoom = 4f; // the plan is 1600 x 1200 now
        var scrollBar = canvas.Controls.OfType<HScrollBar>().Single();
        Assert.True(scrollBar.Visible);
        // OnHScroll is private, and setting Value doesn't raise the Scroll event, so ScrollTo sets
        // the value and then calls the handler as a user's thumb move would.
        var onScroll = typeof(FloorPlanControl).GetMethod("OnHScroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!;
        void ScrollTo(int value)
        {
            scrollBar.Value = value;
            onScroll.Invoke(canvas, new object[] { scrollBar, new ScrollEventArgs(ScrollEventType.ThumbPosition, value) });
        }

        // The plan's left edge at the left of the view, its right edge at the right (the view is narrower by the
        // vertical scroll bar; the plan is centred when the pan is zero).
        int visibleWidth = canvas.Width - canvas.Controls.OfType<VScrollBar>().Single().Width;
        // The pan that puts the plan's left edge at the view's left: a 1600-pixel plan centred in
        // 800 pixels overhangs each side by (1600 - 800) / 2 = 400.
        float edgePan = (1600 - canvas.Width) / 2f;
        ScrollTo(scrollBar.Minimum);
        // The lower bound leaves room for the vertical bar's width, which narrows the view.
        Assert.InRange(canvas.Pan.X, edgePan - 1f - (canvas.Width - visibleWidth), edgePan + 1f);
        // Maximum - LargeChange + 1 is the highest value a user can scroll a standard scroll bar
        // to, so this is the right-hand end.
        ScrollTo(scrollBar.Maximum - scrollBar.LargeChange + 1);
        Assert.InRange(canvas.Pan.X, -edgePan - (canvas.Width - visibleWidth) - 1f, -edgePan + 1f);
    }

    [Fact]
    public void ZoomLockKeepsTheWheelFromZooming()
    {
        var canvas = WithPlan();
        // With the zoom locked, a wheel notch, which would otherwise multiply the zoom by 1.12,
        // leaves the fitted 1.9 as it is.
        canvas.ZoomLocked = true;
        canvas.Wheel(400, 300, 120);
        Assert.Equal(1.9f, canvas.Zoom, 3);
    }

    [Fact]
    public void ClickWithThePointToolAsksForANewPin()
    {
        var canvas = WithPlan();
        (float X, float Y)? requested = null;
        canvas.NewPinRequested += (x, y) => requested = (x, y);

        // With no tool chosen, a click on the plan becomes a relative point: ((400 - 20) / 760,
        // (300 - 15) / 570) = (0.5, 0.5).
        canvas.Click(400, 300);

        Assert.NotNull(requested);
        Assert.Equal(0.5f, requested!.Value.X, 2);
        Assert.Equal(0.5f, requested.Value.Y, 2);

        // Outside the plan nothing is asked for.
        requested = null;
        // (10, 5) is in the margin left of and above the plan, which starts at (20, 15).
        canvas.Click(10, 5);
        Assert.Null(requested);
    }

    [Theory]
    [InlineData(PinShapeType.Rectangle)]
    [InlineData(PinShapeType.Circle)]
    [InlineData(PinShapeType.Arrow)]
    [InlineData(PinShapeType.Line)]
    [InlineData(PinShapeType.Cloud)]
    [InlineData(PinShapeType.Polygon)]
    public void EachShapeToolDrawsItsShape(PinShapeType tool)
    {
        // The handler below fills this list, and SetPins is called with it again before rendering
        // so the canvas draws the added pin.
        var pins = new List<Pin>();
        var canvas = WithPlan();
        canvas.SetPins(pins);
        canvas.CurrentTool = tool;
        PinShapeType? shapeType = null;
        List<PointF>? points = null;
        canvas.NewShapeRequested += (type, x, y, w, h, pts) =>
        {
            // As the main window does: the new shape becomes a pin of the sheet.
            shapeType = type;
            points = pts;
            // Null points become an empty list.
            var pin = new Pin { Name = "Hình", HexColor = "#0000FF", RelX = x, RelY = y, RelWidth = w, RelHeight = h, ShapeType = type, RelPoints = pts ?? new List<PointF>() };
            pins.Add(pin);
        };

        Point probe;
        switch (tool)
        {
            case PinShapeType.Rectangle:
            case PinShapeType.Circle:
                // Both shapes come from the drag box (300, 200)-(500, 400); both probes lie inside
                // it, and the circle's probe (350, 250) is about 71 pixels from the box centre,
                // within its 100-pixel half-width.
                canvas.Drag(300, 200, 500, 400);
                probe = tool == PinShapeType.Rectangle ? new Point(450, 350) : new Point(350, 250);
                break;
            case PinShapeType.Arrow:
                // A horizontal drag makes the arrow; the probe sits halfway along its path.
                canvas.Drag(300, 200, 500, 200);
                probe = new Point(400, 200);
                break;
            case PinShapeType.Line:
                // A line takes clicked points and ends on a right-button press.
                canvas.Click(300, 300);
                canvas.Click(500, 300);
                canvas.Down(500, 300, MouseButtons.Right);
                probe = new Point(400, 300);
                break;
            default:
                // Cloud and polygon take three clicked vertices; the probe (400, 260) lies inside
                // the triangle (300, 200), (500, 200), (400, 400), whose width at y = 260 runs
                // from x = 330 to x = 470.
                canvas.Click(300, 200);
                canvas.Click(500, 200);
                canvas.Click(400, 400);
                if (tool == PinShapeType.Polygon)
                {
                    canvas.Click(302, 202); // back on the first point closes the polygon
                }
                else
                {
                    // The cloud is finished with the on-canvas OK button instead of by closing on
                    // its first vertex.
                    var ok = canvas.GetOkButtonRect();
                    canvas.Click(ok.X + ok.Width / 2, ok.Y + ok.Height / 2);
                }
                probe = new Point(400, 260);
                break;
        }

        Assert.Equal(tool, shapeType);
        Assert.Single(pins);
        // The closing click and the OK click add no vertex, so the line keeps 2 points and the
        // cloud and polygon keep 3.
        if (tool is PinShapeType.Line or PinShapeType.Cloud or PinShapeType.Polygon)
            Assert.Equal(tool == PinShapeType.Line ? 2 : 3, points!.Count);

        canvas.SetPins(pins);
        using var drawn = canvas.Render();
        var pixel = drawn.GetPixel(probe.X, probe.Y);
        // Blue must beat red by more than 10 where the blue shape is drawn; the plan colour has R
        // 225 above B 200, so a bare plan pixel fails this check.
        Assert.True(pixel.B > pixel.R + 10, $"{tool}: {pixel}");
    }

    [Fact]
    public void ArrowFollowsTheMouseUnlessOrthoIsOn()
    {
        var canvas = WithPlan();
        canvas.CurrentTool = PinShapeType.Arrow;
        var ends = new List<PointF>();
        // Keeps what each drag reports as w and h.
        canvas.NewShapeRequested += (type, x, y, w, h, pts) => ends.Add(new PointF(w, h));

        // Without ortho, the 100-pixel vertical travel is 100 / 570 of the plan height, about
        // 0.175, which is above the 0.1 bound; with ortho on, the same drag reports a height of 0.
        canvas.Drag(300, 200, 500, 300);
        canvas.OrthoMode = true;
        canvas.Drag(300, 200, 500, 300);

        Assert.True(ends[0].Y > 0.1f);
        Assert.Equal(0f, ends[1].Y, 3);
    }

    [Fact]
    public void PinIsSelectedDraggedDuplicatedAndDeletedThroughItsEvents()
    {
        var pin = RedPin();
        var canvas = WithPlan(pin);
        var events = new List<string>();
        // Selection events are recorded but left out of the order check below, which covers only
        // the drag events.
        canvas.PinSelected += p => events.Add("selected " + p?.Name);
        canvas.BeforePinDrag += () => events.Add("before drag");
        canvas.PinMoved += p => events.Add("moved " + p.Name);
        canvas.PinDuplicateAt += (p, x, y) => events.Add($"duplicate {p.Name} {x:0.00} {y:0.00}");
        canvas.PinDeleted += p => events.Add("deleted " + p.Name);

        // The pin sits at the centre, so a click at (400, 300) hits and selects it.
        canvas.Click(400, 300);
        Assert.Same(pin, canvas.SelectedPin);
        Assert.Contains("selected Khu A", events);

        // 76 pixels to the right is 76 / 760 = 0.1 of the plan width, so RelX goes from 0.5 to
        // 0.6, both in the active markup and on the pin; BeforePinDrag is raised once, before
        // PinMoved.
        canvas.Drag(400, 300, 476, 300);
        Assert.Equal(new[] { "before drag", "moved Khu A" }, events.Where(e => !e.StartsWith("selected")).ToArray());
        Assert.Equal(0.6f, canvas.GetActiveMarkup(pin).RelX, 2);
        Assert.Equal(0.6f, pin.RelX, 2);

        canvas.DuplicateMode = true;
        // In duplicate mode a click asks for a copy at the clicked point: ((248 - 20) / 760, (243
        // - 15) / 570) = (0.30, 0.40).
        canvas.Click(248, 243);
        Assert.Contains("duplicate Khu A 0.30 0.40", events);

        // Delete acts on the selected pin, which is still the red one.
        canvas.Key(Keys.Delete);
        Assert.Equal("deleted Khu A", events.Last());
    }

    [Fact]
    public void TaskCalloutsShowAndHide()
    {
        var pin = RedPin();
        // With a task, the pin shows a callout by default.
        pin.Tasks.Add(new TaskItem { Title = "Đổ bê tông", Progress = 40 });
        var canvas = WithPlan(pin);
        // The callout box stands at the pin plus its offset (45, -45): (445, 255).
        var insideBox = new Point(448, 262);

        using (var shown = canvas.Render())
            Assert.True(Near(shown.GetPixel(insideBox.X, insideBox.Y), Color.White, 20));

        // Turning callouts off for the whole canvas, and later for this pin alone through its
        // markup's HideCallout, each leaves the box area showing bare plan.
        canvas.ShowTaskCallouts = false;
        using (var hidden = canvas.Render())
            Assert.True(Near(hidden.GetPixel(insideBox.X, insideBox.Y), PlanColor, 2));

        canvas.ShowTaskCallouts = true;
        canvas.GetActiveMarkup(pin).HideCallout = true;
        using (var hiddenForPin = canvas.Render())
            Assert.True(Near(hiddenForPin.GetPixel(insideBox.X, insideBox.Y), PlanColor, 2));
    }

    [Fact]
    public void CalloutIsDraggedAndDoubleClicked()
    {
        var pin = RedPin();
        pin.Tasks.Add(new TaskItem { Title = "Xây tường", Progress = 100 });
        var canvas = WithPlan(pin);
        Pin? moved = null, opened = null;
        canvas.CalloutMoved += p => moved = p;
        canvas.CalloutDoubleClicked += p => opened = p;

        // Dragging from inside the box at (455, 265) by (50, 20) adds to the offset: (45 + 50, -45
        // + 20) = (95, -25).
        canvas.Drag(455, 265, 505, 285);

        Assert.Same(pin, moved);
        Assert.Equal(95f, canvas.GetActiveMarkup(pin).CalloutOffsetX);
        Assert.Equal(-25f, canvas.GetActiveMarkup(pin).CalloutOffsetY);

        // The double-click lands on the box at its new place.
        canvas.DoubleClick(505, 285);
        Assert.Same(pin, opened);
    }

    [Fact]
    public void HeatmapAndSimulationDateChangeWhatIsDrawn()
    {
        var pin = RedPin();
        // Both tasks start together and run 10 and 5 days; the simulation dates below fall before
        // both, four days into both, and after both have ended.
        pin.Tasks.Add(new TaskItem { Title = "Lát gạch", StartDate = new DateTime(2030, 3, 1), DurationDays = 10 });
        pin.Tasks.Add(new TaskItem { Title = "Sơn", StartDate = new DateTime(2030, 3, 1), DurationDays = 5 });
        var canvas = WithPlan(pin);
        // Callouts are turned off so the box doesn't cover the sampled pixels.
        canvas.ShowTaskCallouts = false;
        using var plain = canvas.Render();
        var beside = new Point(400, 330); // below the pin marker, on the plan
        var body = new Point(400, 290);   // the pin marker's disc, above its number
        Assert.True(Near(plain.GetPixel(beside.X, beside.Y), PlanColor, 2));
        Assert.True(Near(plain.GetPixel(body.X, body.Y), Color.Red, 30));

        // In heatmap mode colour is painted around the pin, so a plan pixel 30 below it no longer
        // matches the plan colour.
        canvas.HeatmapMode = true;
        using (var heat = canvas.Render())
            Assert.False(Near(heat.GetPixel(beside.X, beside.Y), PlanColor, 10));
        canvas.HeatmapMode = false;

        // Before the pin's work starts it is drawn faded.
        canvas.SimulationDate = new DateTime(2029, 1, 1);
        using (var before = canvas.Render())
            Assert.False(Near(before.GetPixel(body.X, body.Y), Color.Red, 60));
        // While its work runs it has the green outline (19 px out), once past its end the gold halo (22 px out).
        canvas.SimulationDate = new DateTime(2030, 3, 5);
        // Four days in, the marker keeps its red and has the green outline 19 pixels above its
        // centre, with no gold halo at 22.
        using (var during = canvas.Render())
        {
            Assert.True(Near(during.GetPixel(body.X, body.Y), Color.Red, 30));
            Assert.True(Near(during.GetPixel(400, 300 - 19), Color.FromArgb(46, 204, 113), 30));
            Assert.False(Near(during.GetPixel(400, 300 - 22), Color.FromArgb(255, 215, 0), 30));
        }
        // Once both tasks have ended, the gold halo shows 22 pixels above the marker's centre.
        canvas.SimulationDate = new DateTime(2030, 4, 1);
        using (var after = canvas.Render())
            Assert.True(Near(after.GetPixel(400, 300 - 22), Color.FromArgb(255, 215, 0), 30));
    }

    [Fact]
    public void GridEditMovesAVertexAndCommitsOrDiscards()
    {
        // The rectangle starts at (0.4, 0.4) and spans 0.2 each way, so its right and bottom edges
        // are at 0.6.
        var pin = new Pin { Name = "Phòng", HexColor = "#0000FF", RelX = 0.4f, RelY = 0.4f, RelWidth = 0.2f, RelHeight = 0.2f, ShapeType = PinShapeType.Rectangle };
        var canvas = WithPlan(pin);
        Pin? committed = null, discarded = null;
        canvas.GridEditCommitted += p => committed = p;
        canvas.GridEditDiscarded += p => discarded = p;

        // Vertex 4 is the rectangle's top-left corner, at (0.4, 0.4).
        canvas.StartGridEdit(pin);
        Assert.True(canvas.IsGridEditMode);
        var corner = Screen(0.4f, 0.4f);
        // Moving the top-left vertex to (0.3, 0.3) keeps the opposite corner at (0.6, 0.6), so the
        // width becomes 0.6 - 0.3 = 0.3.
        canvas.Drag(corner.X, corner.Y, Screen(0.3f, 0.3f).X, Screen(0.3f, 0.3f).Y);
        var ok = canvas.GetOkButtonRect();
        // The on-canvas OK button commits the edit and leaves grid-edit mode.
        canvas.Click(ok.X + ok.Width / 2, ok.Y + ok.Height / 2);

        Assert.Same(pin, committed);
        Assert.False(canvas.IsGridEditMode);
        var markup = canvas.GetActiveMarkup(pin);
        Assert.Equal(0.3f, markup.RelX, 2);
        Assert.Equal(0.3f, markup.RelY, 2);
        Assert.Equal(0.3f, markup.RelWidth, 2);

        canvas.StartGridEdit(pin);
        corner = Screen(0.3f, 0.3f);
        canvas.Drag(corner.X, corner.Y, Screen(0.1f, 0.2f).X, Screen(0.1f, 0.2f).Y);
        // The markup already shows the edit during the drag; DiscardGridEdit puts back the values
        // from before StartGridEdit, (0.3, 0.3).
        Assert.Equal(0.1f, canvas.GetActiveMarkup(pin).RelX, 2);
        canvas.DiscardGridEdit();

        Assert.Same(pin, discarded);
        markup = canvas.GetActiveMarkup(pin);
        Assert.Equal(0.3f, markup.RelX, 2);
        Assert.Equal(0.3f, markup.RelY, 2);
    }

    [Fact]
    public void GridEditCornersResizeTheCalloutBoxNotTheShape()
    {
        var pin = new Pin { Name = "Phòng", HexColor = "#0000FF", RelX = 0.4f, RelY = 0.4f, RelWidth = 0.2f, RelHeight = 0.2f, ShapeType = PinShapeType.Rectangle };
        var canvas = WithPlan(pin);
        canvas.StartGridEdit(pin);

        // Vertex 0 is the callout box's top-left corner: the pin's point plus the callout offset (45, -45).
        var corner = Screen(0.4f, 0.4f);
        corner.Offset(45, -45);
        // The box corner is (324, 243) + (45, -45) = (369, 198); moving it by (-20, -30) gives the
        // offset (25, -75) and makes the box wider than 60, while the shape keeps its 0.2 x 0.2
        // size.
        canvas.Drag(corner.X, corner.Y, corner.X - 20, corner.Y - 30);
        canvas.CommitGridEdit();

        var markup = canvas.GetActiveMarkup(pin);
        Assert.Equal(25f, markup.CalloutOffsetX);
        Assert.Equal(-75f, markup.CalloutOffsetY);
        Assert.True(markup.CalloutWidth > 60f);
        Assert.Equal(0.2f, markup.RelWidth, 3);
        Assert.Equal(0.2f, markup.RelHeight, 3);
    }

    [Fact]
    public void DroppedImagesRaiseTheirEvents()
    {
        using var files = new TestFiles();
        string path = files.PlanImage("drop.png", 60, 40);
        var canvas = WithPlan();
        string[]? droppedFiles = null;
        Image? droppedImage = null;
        canvas.ImageFilesDropped += f => droppedFiles = f;
        canvas.ImageDropped += i => droppedImage = i;

        // Of the two dropped paths, only the image file is reported; the text file is left out.
        canvas.Drop(new DataObject(DataFormats.FileDrop, new[] { path, files.Path("notes.txt") }));
        Assert.Equal(new[] { path }, droppedFiles);

        // A bitmap dropped as data raises ImageDropped with an image of the same size.
        canvas.Drop(new DataObject(DataFormats.Bitmap, new Bitmap(30, 20)));
        Assert.Equal(new Size(30, 20), droppedImage!.Size);
    }

    [Fact]
    public void ThumbnailOfThePlanShowsItsPins()
    {
        var planId = Guid.NewGuid();
        var pin = RedPin(0.25f, 0.5f);
        var other = new Pin { Name = "Khu B", RelX = 0.75f, RelY = 0.5f, HexColor = "#00FF00" };
        using var plan = new Bitmap(400, 200);
        using (var g = Graphics.FromImage(plan)) g.Clear(PlanColor);

        // The 400 x 200 plan fits the 200 x 100 thumbnail at half scale, so pins at (0.25, 0.5)
        // and (0.75, 0.5) land at (50, 50) and (150, 50), and (100, 20) is bare plan; the cast
        // assumes an image is returned.
        using var thumb = (Bitmap)FloorPlanControl.GenerateKeyplanThumbnail(pin, plan, new List<Pin> { pin, other }, 200, 100, planId)!;

        Assert.True(Near(thumb.GetPixel(50, 50), Color.Red, 30));
        Assert.True(Near(thumb.GetPixel(150, 50), Color.Lime, 30));
        Assert.True(Near(thumb.GetPixel(100, 20), PlanColor, 10));
    }

    [Fact]
    public void AnnotatedThumbnailNumbersTheTasksOnThePhoto()
    {
        var photoId = Guid.NewGuid();
        var pin = RedPin();
        pin.Photos.Add(new ZonePhoto { Id = photoId, ImagePath = "a.png", IsAvatar = true });
        var task = new TaskItem { Title = "Ốp lát", HexColor = "#0000FF" };
        // Creates the task's markup for this photo, which is then placed at the photo's centre.
        var markup = task.EnsurePhotoMarkup(photoId, true);
        markup.PinX = 0.5f;
        markup.PinY = 0.5f;
        pin.Tasks.Add(task);
        using var photo = new Bitmap(200, 100);
        using (var g = Graphics.FromImage(photo)) g.Clear(PlanColor);

        // The task marker at (0.5, 0.5) is centred at (100, 50) on the 200 x 100 thumbnail; (94,
        // 50) is sampled six pixels left of that centre, and (20, 20), far from it, stays
        // plan-coloured.
        using var thumb = (Bitmap)FloorPlanControl.CreateAnnotatedThumbnail(pin, photo, 200, 100, photoId);

        Assert.True(Near(thumb.GetPixel(94, 50), Color.Blue, 30));
        Assert.True(Near(thumb.GetPixel(20, 20), PlanColor, 2));
    }
}
