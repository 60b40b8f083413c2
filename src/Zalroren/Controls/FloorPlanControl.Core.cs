/*
 * Holds the plan canvas' state and wires up the control. The constructor sets double-buffered user
 * painting, adds two hidden docked scroll bars, and hooks the mouse, drag-and-drop, key, resize
 * and leave handlers. The public members let the main window set pins, image, tool, zoom and pan,
 * and start, commit or discard a grid edit; most end with Invalidate so the next paint shows the
 * change. The private forwarding properties and one-line methods give several names to the same
 * fields, events and helpers, so code using any of those names reaches the same state.
 * GridEditBackup copies a pin's geometry when a grid edit starts, so a discard can put it back.
 */
using System.Drawing.Drawing2D;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls;

/// <summary>
/// The plan canvas' state, its constructor, the members the main window calls, and the names under which the
/// other pieces of this control call helpers whose bodies stand elsewhere.
/// </summary>
public partial class FloorPlanControl
{
    // ── State that only its obfuscated names use ─────────────────────────────────────────────
    private string? dtu;                    // hotkey HUD: title
    private string? dtv;                    // hotkey HUD: hotkey text
    private string? dtw;                    // hotkey HUD: icon
    private RectangleF dum;                 // report viewport, normalized to the image
    private bool dun;                       // the report viewport was set (not the default fit)
    /// <summary>
    /// -1 means no handle is being dragged.
    /// </summary>
    private int duo = -1;                   // report viewport handle dragged: 0-3 corners, 4 = the whole frame
    private Point dup;                      // mouse at the start of a viewport drag
    private RectangleF duq;                 // report viewport at the start of a viewport drag
    private Image? dut;                     // the plan image
    private List<Pin> duu = new();          // the sheet's pins
    private Guid? duv;                      // active (highlighted) pin
    /// <summary>
    /// SetPins drops any entry that is not in the new pin list.
    /// </summary>
    private readonly List<Pin> dux = new(); // selected pins
    private Pin? dve;                       // pin whose grid is edited
    private int dvo = -1;                   // grid vertex dragged
    private bool dvp;                       // a grid vertex is dragged
    private bool dvq;                       // mouse over the Discard button
    private bool f;                         // mouse over the OK button
    private bool G;                         // mouse over the Close-shape button
    private Point? dvt;                     // shape drag start
    private Point? dvu;                     // shape drag end
    private Point? dvv;                     // cursor while a line/polygon is drawn
    private readonly List<PointF> dvw = new(); // line/polygon points drawn so far (normalized)
    private bool g;                         // a rectangle/circle/arrow is being drawn
    private bool h;                         // Shift held when the drag started (ortho)
    private bool H;                         // a pin drag has started
    /// <summary>
    /// SetZoomAndPan clamps this value to the range 0.05 to 20.
    /// </summary>
    private float dvz = 1f;                 // zoom
    private PointF dwa;                     // pan offset of the image centre, in screen pixels
    private Point dwb;                      // last mouse position while panning
    private bool I;                         // panning
    private HScrollBar dwd;
    private VScrollBar dwe;
    private Pin? dwj;                       // pin whose callout is under the mouse
    private bool _isUpdatingScrollbars;
    private PinShapeType _currentTool = PinShapeType.Point;
    private bool _showTaskCallouts = true;
    private Guid? _pendingCalloutTaskId;
    private GridEditBackup? _gridEditBackup;
    /// <summary>
    /// Keyed by pin id, and a cached value may be null. ClearThumbnailCache and InvalidateThumbnail
    /// dispose an entry before removing it.
    /// </summary>
    private readonly Dictionary<Guid, Image?> _thumbnailCache = new();
    private bool _suppressThumbnails;
    private readonly HashSet<Pin> _hiddenPins = new();
    private System.Windows.Forms.Timer? _zoomTimer;
    private bool _isZoomActive;

    // ── The same state under the names of the examples' declarations ─────────────────────────
    private bool dtt { get => _isDragOver; set => _isDragOver = value; }
    /// <summary>
    /// Each of these properties reads and writes a backing field declared elsewhere in the class,
    /// so a change through either name is seen under the other.
    /// </summary>
    private System.Windows.Forms.Timer? dtx { get => _flashTimer; set => _flashTimer = value; }
    private bool dty { get => _isFlashing; set => _isFlashing = value; }
    private Pin? dvx { get => _dragPin; set => _dragPin = value; }
    private Point dvy { get => _dragStart; set => _dragStart = value; }
    private Pin? dwg { get => _calloutDragPin; set => _calloutDragPin = value; }
    private Point dwh { get => _calloutPosOnMouseDown; set => _calloutPosOnMouseDown = value; }
    private PointF dwi { get => _calloutDragStartOffset; set => _calloutDragStartOffset = value; }
    private bool k { get => _isDraggingCallout; set => _isDraggingCallout = value; }

    // ── Events under their obfuscated names ────────────────────────────────────────────────
    private Action<string[]>? dtr => ImageFilesDropped;
    /// <summary>
    /// These getters return the event's current delegate at each call, so ?.Invoke on one of them
    /// reaches the handlers attached at that moment and does nothing when none are attached.
    /// </summary>
    private Action<Image?>? dts => ImageDropped;
    private Action<Pin>? dtz => PinSelected;
    private Action<Pin>? dua => PinDoubleClicked;
    private Action<Pin>? dub => CalloutDoubleClicked;
    private Action<Pin>? duc => PinMoved;
    private Action<Pin, float, float>? dud => PinDuplicateAt;
    private Action<Pin>? due => PinDuplicate;
    private Action<Pin, float, float>? duf => PinHoldAt;
    private Action<Pin>? dug => PinRenamed;
    private Action<float, float>? duh => NewPinRequested;
    private Action<PinShapeType, float, float, float, float, List<PointF>?>? dui => NewShapeRequested;
    private Action? duj => ZoomChanged;
    private Action? duk => PanChanged;
    private Action? dur => BeforePinDrag;
    private Action? dus => BeforeCalloutDrag;
    private Action<Pin>? E => CalloutMoved;
    private Action<Pin>? D => PinDeleted;
    private Action<Pin>? d => PinFindRequested;
    /// <summary>
    /// Points at PinDeleted, the same event as D, so a delete request and a delete reach the same
    /// handlers.
    /// </summary>
    private Action<Pin>? _onPinDeleteRequested => PinDeleted;

    // ── Readable twins used by the other pieces ──────────────────────────────────────────────
    private List<Pin> _pins => duu;
    private Guid? _selectedPinId => duv;
    private HScrollBar _hScrollBar => dwd;
    private VScrollBar _vScrollBar => dwe;
    private HScrollBar _hScroll => dwd;
    private VScrollBar _vScroll => dwe;
    private Image? _backgroundImage => dut;
    private Image? _bgImage => dut;
    private float _zoom => dvz;
    /// <summary>
    /// Returns by ref, so code can write _offset.X in place. Such a write lands in dwa, but unlike
    /// the Pan setter it neither updates the scroll bars nor raises PanChanged.
    /// </summary>
    private ref PointF _offset => ref dwa;
    private ref PointF _panOffset => ref dwa;
    private Pin? _gridEditPin => dve;
    private List<PointF> _polygonPoints => dvw;
    private bool _gridBtnDiscHover => dvq;
    private bool _gridBtnOkHover => f;
    private bool _gridBtnCloseHover => G;
    private bool _isDraggingGridVertex => dvp;
    private int _activeGridVertexIndex => dvo;
    private bool _startOrthoDragMode => h;
    private RectangleF _normalizedOverlayRect => dum;
    private bool _hasNormalizedOverlayRect => dun;
    private Pin? _hoveredPin { get => dwj; set => dwj = value; }
    private bool _isRestoringScrollBars => _isUpdatingScrollbars;

    /// <summary>The tools of the toolbar; the pointer is the point tool.</summary>
    public static class PinTool
    {
        /// <summary>
        /// Equal to PinShapeType.Point, so selecting the pointer sets CurrentTool to the point
        /// tool.
        /// </summary>
        public const PinShapeType Pointer = PinShapeType.Point;
    }

    public FloorPlanControl()
    {
        // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer lets the control paint
        // everything itself into a buffer. ResizeRedraw repaints the whole canvas on resize.
        // Selectable lets the control take focus, so its KeyDown handler receives keys.
        SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
            | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        DoubleBuffered = true;
        AllowDrop = true;
        BackColor = ThemeManager.PlanCanvasBg;

        // Both bars start hidden, and UpdateScrollBars runs after image, zoom and pan changes.
        // Their Scroll handlers are hooked before they are added to Controls.
        dwd = new HScrollBar { Dock = DockStyle.Bottom, Visible = false };
        dwe = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        dwd.Scroll += OnHScroll;
        dwe.Scroll += OnVScroll;
        Controls.Add(dwd);
        Controls.Add(dwe);

        MouseDown += FloorPlanControl_MouseDown;
        MouseMove += FloorPlanControl_MouseMove;
        MouseUp += FloorPlanControl_MouseUp;
        MouseDoubleClick += FloorPlanControl_MouseDoubleClick;
        MouseWheel += OnCanvasMouseWheel;
        DragEnter += FloorPlanControl_DragEnter;
        DragOver += FloorPlanControl_DragOver;
        DragLeave += FloorPlanControl_DragLeave;
        DragDrop += FloorPlanControl_DragDrop;
        KeyDown += OnKeyDown;
        Resize += OnResize;
        Leave += OnLeave;
    }

    // ── Properties the main window reads and sets ────────────────────────────────────────────
    public ProjectService? Svc { get => _projectService; set => _projectService = value; }

    /// <summary>
    /// Adds and removes go straight to ShapeDrawStarted, so subscribing to either event gets the
    /// same calls. The CurrentTool setter raises it.
    /// </summary>
    public event Action<PinShapeType>? CurrentToolChanged
    {
        add => ShapeDrawStarted += value;
        remove => ShapeDrawStarted -= value;
    }

    public PinShapeType CurrentTool
    {
        get => _currentTool;
        set
        {
            // Setting the current tool again does nothing, so no event fires. A real change clears
            // half-drawn line, polygon and drag points so they don't carry into the new tool, then
            // raises the event and repaints.
            if (_currentTool == value) return;
            _currentTool = value;
            dvw.Clear();
            dvv = null;
            g = false;
            dvt = dvu = null;
            ShapeDrawStarted?.Invoke(value);
            Invalidate();
        }
    }

    public bool ShowTaskCallouts
    {
        get => _showTaskCallouts;
        // Hiding callouts also drops the hovered-callout pin, so no stale hover outlives them.
        set { _showTaskCallouts = value; if (!value) dwj = null; Invalidate(); }
    }

    public bool ZoomLocked { get; set; }

    /// <summary>
    /// Another name for ZoomLocked; both read and write the same auto-property.
    /// </summary>
    public bool IsLocked { get => ZoomLocked; set => ZoomLocked = value; }

    public Guid? CurrentPlanId { get; set; }

    public bool IsAvatarPlan { get; set; } = true;

    /// <summary>
    /// Another name for IsAvatarPlan, which starts true.
    /// </summary>
    public bool IsFirstPlan { get => IsAvatarPlan; set => IsAvatarPlan = value; }

    public Guid? ActivePinId
    {
        get => duv;
        set { duv = value; Invalidate(); }
    }

    /// <summary>Task whose line is highlighted in its pin's callout (set when the user jumps to a task).</summary>
    public Guid? PendingCalloutTaskId
    {
        get => _pendingCalloutTaskId;
        set { _pendingCalloutTaskId = value; Invalidate(); }
    }

    public float Zoom
    {
        get => dvz;
        // Writes go through SetZoom rather than straight to dvz.
        set => SetZoom(value);
    }

    public PointF Pan
    {
        get => dwa;
        set
        {
            // Unlike a write through _offset, setting Pan also updates the scroll bars, repaints
            // and raises PanChanged.
            dwa = value;
            UpdateScrollBars();
            Invalidate();
            duk?.Invoke();
        }
    }

    public bool IsGridEditMode => _pinGridEditMode;

    // ── Methods the main window calls ────────────────────────────────────────────────────────
    public void SetPins(List<Pin> pins)
    {
        // A null argument becomes an empty list. Otherwise the caller's list is kept by reference,
        // so ReorderPin's moves also change that list.
        duu = pins ?? new List<Pin>();
        dux.RemoveAll(p => !duu.Contains(p));
        // If the selected pin is no longer present, it becomes the first remaining selected pin,
        // or null when none remain.
        if (SelectedPin != null && !duu.Contains(SelectedPin)) SelectedPin = dux.FirstOrDefault();
        // A grid edit on a pin that has vanished is dropped without restoring the backup and
        // without raising GridEditCommitted or GridEditDiscarded.
        if (dve != null && !duu.Contains(dve))
        {
            dve = null;
            _pinGridEditMode = false;
            _gridEditBackup = null;
        }
        // Any pin drag, callout drag or hover may refer to a pin from the old list, so all three
        // are cleared.
        dvx = null;
        dwg = null;
        dwj = null;
        Invalidate();
    }

    /// <summary>Shows <paramref name="image"/> (the control keeps it) fitted to the control.</summary>
    public void SetImage(Image image)
    {
        // The control takes ownership of the image. The old image is disposed unless it is the
        // same instance, which would otherwise be disposed while still shown.
        if (!ReferenceEquals(dut, image)) dut?.Dispose();
        dut = image;
        // Clearing the flag drops the report viewport, so the new image starts from the default
        // fit.
        dun = false;
        FitToControl();
        UpdateScrollBars();
        Invalidate();
    }

    public void ClearImage()
    {
        // Disposes the image, so the caller must not use it afterwards. Any polygon points in
        // progress are discarded too.
        dut?.Dispose();
        dut = null;
        dun = false;
        dvw.Clear();
        UpdateScrollBars();
        Invalidate();
    }

    public void SetZoomAndPan(float zoom, float panX, float panY)
    {
        // For example, a zoom of 50 becomes 20 and 0.01 becomes 0.05. Both ZoomChanged and
        // PanChanged are raised, even if only one changed.
        dvz = Math.Clamp(zoom, 0.05f, 20f);
        dwa = new PointF(panX, panY);
        UpdateScrollBars();
        Invalidate();
        duj?.Invoke();
        duk?.Invoke();
    }

    public void ResetView()
    {
        FitToControl();
        UpdateScrollBars();
        Invalidate();
        duk?.Invoke();
    }

    public void ApplyTheme()
    {
        BackColor = ThemeManager.PlanCanvasBg;
        Invalidate();
    }

    /// <summary>
    /// When CurrentPlanId is null, Guid.Empty is passed as the plan id.
    /// </summary>
    public PinPlanMarkup GetActiveMarkup(Pin pin) => pin.GetPlanMarkup(CurrentPlanId ?? Guid.Empty, IsAvatarPlan)!;

    /// <summary>Edit the pin's callout box and shape vertices until <see cref="CommitGridEdit"/> or <see cref="DiscardGridEdit"/>.</summary>
    public void StartGridEdit(Pin pin)
    {
        if (pin == null) return;
        // Starting an edit on a different pin first commits the current one, raising
        // GridEditCommitted, so only one backup exists at a time. Restarting on the same pin takes
        // a new backup, so a later discard only returns to that restart.
        if (_pinGridEditMode && dve != null && !ReferenceEquals(dve, pin)) CommitGridEdit();
        _gridEditBackup = new GridEditBackup(pin);
        dve = pin;
        _pinGridEditMode = true;
        dvo = -1;
        dvp = false;
        SelectedPin = pin;
        Invalidate();
    }

    public void CommitGridEdit()
    {
        // The pin is read before EndGridEdit clears dve. The event fires after the reset, so
        // handlers see the control out of edit mode. With no edit active, no event is raised.
        var pin = dve;
        EndGridEdit();
        if (pin != null) GridEditCommitted?.Invoke(pin);
    }

    public void DiscardGridEdit()
    {
        var pin = dve;
        // Restore must run before EndGridEdit, which throws the backup away.
        _gridEditBackup?.Restore();
        EndGridEdit();
        if (pin != null) GridEditDiscarded?.Invoke(pin);
    }

    /// <summary>
    /// Resets every piece of edit state: button hovers, vertex drag and callout drag. It also
    /// releases mouse capture, so a drag in progress stops receiving moves.
    /// </summary>
    private void EndGridEdit()
    {
        _pinGridEditMode = false;
        dve = null;
        dvo = -1;
        dvp = false;
        dvq = f = G = false;
        dwg = null;
        _gridEditBackup = null;
        Capture = false;
        Invalidate();
    }

    public void ClearThumbnailCache()
    {
        // Null entries are skipped by ?.Dispose, and the dictionary is emptied afterwards.
        foreach (var image in _thumbnailCache.Values) image?.Dispose();
        _thumbnailCache.Clear();
        Invalidate();
    }

    public void InvalidateThumbnail(Guid pinId)
    {
        // Only this pin's thumbnail is dropped. For an id that is not cached, the method just
        // repaints.
        if (_thumbnailCache.TryGetValue(pinId, out var image))
        {
            image?.Dispose();
            _thumbnailCache.Remove(pinId);
        }
        Invalidate();
    }

    /// <summary>The pin shown at <paramref name="location"/> (its marker or its callout), if any.</summary>
    public Pin? HitTestTabStrip(int tabIndex, Point location) => GetPinAtPosition(location) ?? HitTestPinCallout(location);

    // ── Helpers called under other names ──────────────────────────────────────────────────────
    private Pin? HitTestPoint(Point location) => GetPinAtPosition(location);
    /// <summary>
    /// These forwarders have no logic of their own. The coordinate names RelToScreen,
    /// NormalizedToScreen, GetScreenPoint, RelToAbsolute and A all call RelativeToScreen, and
    /// SyncScrollBars and ClampPanOffset both run UpdateScrollbars.
    /// </summary>
    private void ShowContextMenu(Pin pin) => ShowPinContextMenu(pin);
    private Point RelToScreen(float relX, float relY) => RelativeToScreen(relX, relY);
    private Point NormalizedToScreen(float relX, float relY) => RelativeToScreen(relX, relY);
    private Point NormalizedToScreen(PointF rel) => RelativeToScreen(rel.X, rel.Y);
    private Point GetScreenPoint(float relX, float relY) => RelativeToScreen(relX, relY);
    private Point GetScreenPoint(PointF rel) => RelativeToScreen(rel.X, rel.Y);
    private Point RelToAbsolute(float relX, float relY) => RelativeToScreen(relX, relY);
    private Point A(float relX, float relY) => RelativeToScreen(relX, relY);
    private (float relX, float relY) ScreenToRel(Point location) => ScreenToRelative(location);
    private (float relX, float relY) ScreenToImageNormalized(Point location) => ScreenToRelative(location);
    private (float relX, float relY) ClampRel(Point location) => ScreenToRelative(location);
    private RectangleF getImageRect() => GetImageRectangle();
    private RectangleF GetImageDisplayRect() => GetImageRectangle();
    private RectangleF GetSheetImageBounds() => GetImageRectangle();
    private static float DistanceToSegment(Point point, Point a, Point b) => PointToSegmentDist(point, a, b);
    private void UpdateScrollBars() => UpdateScrollbars();
    private void SyncScrollBars() => UpdateScrollbars();
    private void ClampPanOffset() => UpdateScrollbars();
    private float GetScrollFraction(ScrollBar scrollBar, int contentSize) => GetOffsetFromValue(scrollBar, contentSize);
    private int GetHandleAt(Point location) => HitTestResizeHandle(location);
    private int GetGridHandleAt(Point location) => FindGridVertexHit(location);
    private void ApplyGridHandleDrag(Pin pin, int vertexIndex, Point location) => ApplyGridVertexDelta(pin, vertexIndex, location);
    private void DrawGridEditOverlay(Graphics graphics) => DrawGridOverlay(graphics);
    private static void DrawCursorMarker(Graphics graphics, Point point) => DrawPinCrosshair(graphics, point);
    private static void DrawMeasurementLabel(Graphics graphics, Point point, string text, bool active) => DrawPinTooltip(graphics, point, text, active);
    /// <summary>
    /// Passes null as the third argument of GetPinCalloutRect.
    /// </summary>
    private Rectangle GetBoundingBoxAbsolute(Pin pin, PinPlanMarkup markup) => GetPinCalloutRect(pin, markup, null);
    private void a(Pin pin) => PickColor(pin);

    private void OnHotkeyHudTimerTick(object? sender, EventArgs e)
    {
        // Stopping the timer on its first tick makes it fire only once per start; the flag is
        // cleared and the canvas repainted.
        dtx?.Stop();
        dty = false;
        Invalidate();
    }

    /// <summary>Keeps a line's end on the horizontal or vertical through <paramref name="start"/>, whichever is nearer.</summary>
    private static Point ConstrainOrtho(Point start, Point end)
    {
        // For start (10,10) and end (40,22), dx is 30 and dy is 12, so the result is (40,10). A
        // tie goes to the horizontal line.
        int dx = Math.Abs(end.X - start.X);
        int dy = Math.Abs(end.Y - start.Y);
        return dx >= dy ? new Point(end.X, start.Y) : new Point(start.X, end.Y);
    }

    /// <summary>Moves the pin one place up (drawn later, on top) or down in the sheet's pin order.</summary>
    private void ReorderPin(Pin pin, int delta)
    {
        // With pins [A,B,C], ReorderPin(A, +1) finds index 0 and target 1, giving [B,A,C]. A pin
        // that is not in the list, or a move past either end, changes nothing. A successful move
        // raises PinMoved through duc.
        int index = duu.IndexOf(pin);
        int target = index + delta;
        if (index < 0 || target < 0 || target >= duu.Count) return;
        duu.RemoveAt(index);
        duu.Insert(target, pin);
        duc?.Invoke(pin);
        Invalidate();
    }

    // ── Rounded rectangles ──────────────────────────────────────────────────────────────────
    private static GraphicsPath CreateReportMonitorPath(Rectangle rect, int radius)
    {
        var path = new GraphicsPath();
        // The diameter is capped by the rectangle's shorter side and kept at least 1. For radius 8
        // on a 100×12 rectangle it becomes 12; for radius 0 it becomes 1, so AddArc never gets a
        // zero size. The four arcs run clockwise from the top-left corner.
        int diameter = Math.Max(1, Math.Min(radius * 2, Math.Min(rect.Width, rect.Height)));
        path.AddArc(rect.X, rect.Y, diameter, diameter, 180f, 90f);
        path.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270f, 90f);
        path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0f, 90f);
        path.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90f, 90f);
        path.CloseFigure();
        return path;
    }

    private static void AddRoundRect(Graphics graphics, Brush brush, Rectangle rect, int radius)
    {
        // The path exists only for this fill and is disposed when the method returns.
        using var path = CreateReportMonitorPath(rect, radius);
        graphics.FillPath(brush, path);
    }

    private static void AddRoundRect(Graphics graphics, Pen pen, Rectangle rect, int radius)
    {
        using var path = CreateReportMonitorPath(rect, radius);
        graphics.DrawPath(pen, path);
    }

    private void FillRoundedRectangle(Graphics graphics, Brush brush, Rectangle rect, int radius) => AddRoundRect(graphics, brush, rect, radius);

    private void DrawRoundedRectangle(Graphics graphics, Pen pen, Rectangle rect, int radius) => AddRoundRect(graphics, pen, rect, radius);

    /// <summary>The pin's markup and callout as they were when its grid edit started.</summary>
    private sealed class GridEditBackup
    {
        private readonly Pin _pin;
        private readonly List<PinPlanMarkup> _markups;
        private readonly float _relX, _relY, _relWidth, _relHeight, _offsetX, _offsetY, _calloutWidth, _calloutHeight;
        private readonly PinShapeType _shapeType;
        private readonly List<PointF> _relPoints;

        public GridEditBackup(Pin pin)
        {
            _pin = pin;
            // The markups are deep-copied so that later edits to the pin's markups don't change
            // the backup. A null PlanMarkups is saved as an empty list, which Restore then sets on
            // the pin.
            _markups = (pin.PlanMarkups ?? new List<PinPlanMarkup>()).Select(Copy).ToList();
            _relX = pin.RelX; _relY = pin.RelY; _relWidth = pin.RelWidth; _relHeight = pin.RelHeight;
            _offsetX = pin.CalloutOffsetX; _offsetY = pin.CalloutOffsetY;
            _calloutWidth = pin.CalloutWidth; _calloutHeight = pin.CalloutHeight;
            _shapeType = pin.ShapeType;
            _relPoints = new List<PointF>(pin.RelPoints ?? new List<PointF>());
        }

        public void Restore()
        {
            // Copies again on restore, so the backup shares no list with the pin. A null RelPoints
            // comes back as an empty list.
            _pin.PlanMarkups = _markups.Select(Copy).ToList();
            _pin.RelX = _relX; _pin.RelY = _relY; _pin.RelWidth = _relWidth; _pin.RelHeight = _relHeight;
            _pin.CalloutOffsetX = _offsetX; _pin.CalloutOffsetY = _offsetY;
            _pin.CalloutWidth = _calloutWidth; _pin.CalloutHeight = _calloutHeight;
            _pin.ShapeType = _shapeType;
            _pin.RelPoints = new List<PointF>(_relPoints);
        }

        /// <summary>
        /// Only the listed properties carry over, and RelPoints gets a list of its own.
        /// </summary>
        private static PinPlanMarkup Copy(PinPlanMarkup m) => new()
        {
            PlanId = m.PlanId,
            RelX = m.RelX,
            RelY = m.RelY,
            ShapeType = m.ShapeType,
            RelWidth = m.RelWidth,
            RelHeight = m.RelHeight,
            RelPoints = new List<PointF>(m.RelPoints ?? new List<PointF>()),
            CalloutOffsetX = m.CalloutOffsetX,
            CalloutOffsetY = m.CalloutOffsetY,
            CalloutWidth = m.CalloutWidth,
            CalloutHeight = m.CalloutHeight,
            HideCallout = m.HideCallout,
            NoteBgColor = m.NoteBgColor,
            NoteTextColor = m.NoteTextColor
        };
    }
}
