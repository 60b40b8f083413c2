/*
 * Holds the selection, drag, resize, callout, grid-edit and shape-drawing state of the floor plan
 * control, along with the events it uses to report pin, shape and view changes to its host.
 * Selection lives in two places: the single SelectedPin and the dux list. SelectPins sets both at
 * once, making the first listed pin the primary one, copying its Id to ActivePinId and requesting
 * a repaint. IsPinSelected checks both places and matches pins by Id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Models;
using Zalroren.Services;

namespace Zalroren.Controls
{
    public partial class FloorPlanControl : UserControl
    {
        // ---------------------------------------------------------------------------
        // Constants
        // ---------------------------------------------------------------------------
        private const int HandleHitRadius = 14;

        // ---------------------------------------------------------------------------
        // Image drop
        // ---------------------------------------------------------------------------
        public event Action<string[]>? ImageFilesDropped;
        /// <summary>
        /// The image is nullable, so handlers must accept a null value.
        /// </summary>
        public event Action<System.Drawing.Image?>? ImageDropped;
        private bool _isDragOver = false;
        private string? _hoveredDragImagePath = null;
        private string? _currentImagePath = null;
        private string? _tempFilesPath = null;
        private System.Windows.Forms.Timer? _flashTimer;
        private bool _isFlashing = false;

        // ---------------------------------------------------------------------------
        // Pins
        // ---------------------------------------------------------------------------
        public event Action<Pin>? PinSelected;
        public event Action<Pin>? PinDoubleClicked;
        public event Action<Pin>? CalloutDoubleClicked;
        public event Action<Pin>? PinMoved;
        public event Action<Pin, float, float>? PinDuplicateAt;
        public event Action<Pin>? PinDuplicate;
        public event Action<Pin, float, float>? PinHoldAt;
        public event Action<Pin>? PinDeleted;
        public event Action<Pin>? PinRenamed;
        public event Action<Pin>? PinFindRequested;
        public event Action<float, float>? NewPinRequested;
        /// <summary>
        /// Carries the shape type, four float values and an optional point list; the list may be
        /// null.
        /// </summary>
        public event Action<PinShapeType, float, float, float, float, List<PointF>?>? NewShapeRequested;

        // ---------------------------------------------------------------------------
        // Zoom / Pan
        // ---------------------------------------------------------------------------
        public event Action? ZoomChanged;
        public event Action? PanChanged;
        /// <summary>
        /// Starts false and can be set by the host from outside the control.
        /// </summary>
        public bool IsEditingViewport { get; set; } = false;

        private bool _wasDoubleClick = false;
        private Point _dragStart;
        private RectangleF _pinStartBounds;
        /// <summary>
        /// Paired with _dragStart and _pinStartBounds, which hold the mouse point and pin bounds
        /// captured for the pin being dragged.
        /// </summary>
        private Pin? _dragPin;

        // ---------------------------------------------------------------------------
        // Callout / Grid move
        // ---------------------------------------------------------------------------
        public event Action? BeforePinDrag;
        public event Action? BeforeCalloutDrag;
        public event Action<Pin>? CalloutMoved;
        public event Action<Pin>? GridEditCommitted;
        public event Action<Pin>? GridEditDiscarded;

        /// <summary>
        /// These fields track one callout drag: the pin, the starting offset, whether a drag is
        /// active and the mouse position at mouse-down.
        /// </summary>
        private Pin? _calloutDragPin = null;
        private PointF _calloutDragStartOffset = PointF.Empty;
        private bool _isDraggingCallout = false;
        private Point _calloutPosOnMouseDown = Point.Empty;

        // Simulation & View Modes
        private Image? _distinctIconMap = null;
        private bool _specialVisualRefreshQueued;
        /// <summary>
        /// Starts true, so cached state counts as stale until something clears the flag.
        /// </summary>
        private bool _cachesDirty = true;

        private Guid? _activeSpecialVisualPinId = null;

        public bool DuplicateMode { get; set; } = false;
        public bool HoldPinMode { get; set; } = false;
        public bool HeatmapMode { get; set; } = false;
        public DateTime? SimulationDate { get; set; } = null;
        public bool OrthoMode { get; set; } = false;

        /// <summary>
        /// The fields below store, for the pin in _resizePin, its original position and size, an
        /// anchor point and the mouse position where the resize started.
        /// </summary>
        private Pin? _resizePin = null;
        private float _resizeOrigX;
        private float _resizeOrigY;
        private float _resizeOrigW;
        private float _resizeOrigH;
        private float _resizeAnchorX;
        private float _resizeAnchorY;
        private float _resizeStartMouseX;
        private float _resizeStartMouseY;

        // ---------------------------------------------------------------------------
        // Grid Edit
        // ---------------------------------------------------------------------------
        private bool _pinGridEditMode = false;
        private bool _isBoxSelecting = false;
        private Point _boxSelectStart;
        private Point _lastMousePosition;
        private bool _autoOpenPinEditor = false;
        private bool _autoOpenAfterMove = false;
        private Guid? _activeToolbarPinId = null;
        private bool _pinEditCancelWasPlaced = false;
        private bool _isFullSize = false;
        private bool _isSharedPin = false;
        public Pin? SelectedPin { get; set; } = null;
        /// <summary>
        /// Returns dux directly, without copying it.
        /// </summary>
        public List<Pin> SelectedPins => dux;

        public bool IsPinSelected(Pin? pin)
        {
            // A null pin is never selected; returning here also avoids reading Id from null.
            if (pin == null) return false;
            // Matching is by Id, not by reference, so a separate Pin object with the same Id as
            // SelectedPin or any pin in dux counts as selected.
            return (SelectedPin != null && SelectedPin.Id == pin.Id) || dux.Any(p => p.Id == pin.Id);
        }

        public void SelectPins(IEnumerable<Pin> pins)
        {
            // The list is cleared first, so the call replaces the selection instead of adding to
            // it.
            dux.Clear();
            dux.AddRange(pins);
            // The first pin in enumeration order becomes the primary selection; an empty input
            // leaves SelectedPin null.
            SelectedPin = dux.FirstOrDefault();
            // With no pins, SelectedPin is null, so ActivePinId also becomes null through the
            // null-conditional access.
            ActivePinId = SelectedPin?.Id;
            // Requests a repaint so the new selection is drawn.
            Invalidate();
        }
        private ProjectService? _projectService = null;
        private Pin? _hoveredShortcutPin = null;

        // ---------------------------------------------------------------------------
        // Shape drawing mode
        // ---------------------------------------------------------------------------
        private bool _shapeDrawMode = false;
        /// <summary>
        /// Rectangle is the shape type used until another one is chosen.
        /// </summary>
        private PinShapeType _shapeDrawType = PinShapeType.Rectangle;
        public event Action<PinShapeType>? ShapeDrawStarted;
        private bool _lineFirstPointPlaced = false;
        private bool _polyUseRectangleBounds = false;
        /// <summary>
        /// Nullable, so "no point yet" is distinct from a point at the origin.
        /// </summary>
        private Point? _lineFirstPoint = null;
        private Point? _linePreviewPoint = null;
        private Point? _polyPreview = null;
    }
}
