/*
 * Describes one photo attached to a zone, with its file path, display name, notes, ordering,
 * avatar flag and the saved zoom and pan of its view. Each instance starts with a fresh Guid, zoom
 * 1 and zero pan.
 */
using System.Text.Json.Serialization;
using ui;

namespace Zalroren.Models;

public class ZonePhoto
{
    private Guid id = Guid.NewGuid();
    private int orderIndex;
    private string imagePath = aua.ben.BG();
    private string name = aua.ben.Qz();
    private string notes = aua.ben.BG();
    private bool isAvatar;
    private float zoom = 1f;
    private float panX;
    private float panY;

    public Guid Id
    {
        get { return id; }
        set { id = value; }
    }

    public string ImagePath
    {
        get { return imagePath; }
        set { imagePath = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Notes
    {
        get { return notes; }
        set { notes = value; }
    }

    public int OrderIndex
    {
        get { return orderIndex; }
        set { orderIndex = value; }
    }

    public bool IsAvatar
    {
        get { return isAvatar; }
        set { isAvatar = value; }
    }

    /// <summary>
    /// SortOrder and IsFirstPhoto are read-only aliases of OrderIndex and IsAvatar, excluded from
    /// JSON so that only the underlying values are serialized and restored.
    /// </summary>
    [JsonIgnore]
    public int SortOrder => OrderIndex;

    [JsonIgnore]
    public bool IsFirstPhoto => IsAvatar;

    public float Zoom
    {
        get { return zoom; }
        set { zoom = value; }
    }

    public float PanX
    {
        get { return panX; }
        set { panX = value; }
    }

    public float PanY
    {
        get { return panY; }
        set { panY = value; }
    }
}
