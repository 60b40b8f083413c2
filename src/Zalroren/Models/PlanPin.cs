/*
 * Describes one markup placed on a floor plan. It holds a position, a shape, optional point lists
 * and a callout box with its own offset, size, visibility and note colours. A pin counts as placed
 * only once both coordinates are non-negative. None of the setters validate or rescale values, so
 * any caller that writes coordinates owns their range.
 */
using System.Drawing;
using System.Text.Json.Serialization;
using ui;

namespace Zalroren.Models;

public class PinPlanMarkup
{
    private Guid planId;

    /// <summary>
    /// Both coordinates start at -1, which IsPinned reads as not yet placed, so a new instance
    /// reports unpinned until both are set.
    /// </summary>
    private float relX = -1f;
    private float relY = -1f;
    private PinShapeType shapeType;
    private float relWidth;
    private float relHeight;
    /// <summary>
    /// Starts as an empty list rather than null, but the setter accepts null, so readers cannot
    /// rely on it being non-null after deserialization or assignment.
    /// </summary>
    private List<PointF> relPoints = new();
    /// <summary>
    /// The two offsets default to opposite signs, 45 and -45, while the callout width and height
    /// start at 0.
    /// </summary>
    private float calloutOffsetX = 45f;
    private float calloutOffsetY = -45f;
    private float calloutWidth;
    private float calloutHeight;
    private bool hideCallout;
    /// <summary>
    /// Both colour strings stay null until assigned, so the renderer has to supply its own
    /// fallback.
    /// </summary>
    private string noteBgColor;
    private string noteTextColor;

    public Guid PlanId
    {
        get { return planId; }
        set { planId = value; }
    }

    public float RelX
    {
        get { return relX; }
        set { relX = value; }
    }

    public float RelY
    {
        get { return relY; }
        set { relY = value; }
    }

    public PinShapeType ShapeType
    {
        get { return shapeType; }
        set { shapeType = value; }
    }

    public float RelWidth
    {
        get { return relWidth; }
        set { relWidth = value; }
    }

    public float RelHeight
    {
        get { return relHeight; }
        set { relHeight = value; }
    }

    public List<PointF> RelPoints
    {
        get { return relPoints; }
        set { relPoints = value; }
    }

    /// <summary>
    /// Both coordinates must be non-negative: RelX 0.3 with RelY -1 gives false, and 0 with 0 gives
    /// true.
    /// </summary>
    public bool IsPinned => RelX >= 0 && RelY >= 0;

    public float CalloutOffsetX
    {
        get { return calloutOffsetX; }
        set { calloutOffsetX = value; }
    }

    public float CalloutOffsetY
    {
        get { return calloutOffsetY; }
        set { calloutOffsetY = value; }
    }

    public float CalloutWidth
    {
        get { return calloutWidth; }
        set { calloutWidth = value; }
    }

    public float CalloutHeight
    {
        get { return calloutHeight; }
        set { calloutHeight = value; }
    }

    public bool HideCallout
    {
        get { return hideCallout; }
        set { hideCallout = value; }
    }

    public string NoteBgColor
    {
        get { return noteBgColor; }
        set { noteBgColor = value; }
    }

    public string NoteTextColor
    {
        get { return noteTextColor; }
        set { noteTextColor = value; }
    }
}
