/*
 * Represents one stored project file shown in an asset list. It carries identity, category,
 * location and photo names, paths, size, format and pixel dimensions. It derives display text for
 * the category, dimensions and existence status from those values. Replace and delete actions are
 * held as injected delegates, so the list can act on a row without the row knowing how. Every
 * stored value is set from outside, and none is recomputed here.
 */
using ui;

namespace Zalroren.Models;

public class ProjectAssetItem
{
    /// <summary>
    /// Each new instance gets a fresh Guid, which the setter overwrites when an existing record is
    /// loaded.
    /// </summary>
    private Guid id = Guid.NewGuid();
    private ProjectAssetCategory category;
    private string locationName = aua.ben.BG();
    private string photoName = aua.ben.BG();
    private string storedPath = aua.ben.BG();
    private string resolvedFullPath = aua.ben.BG();
    private string formattedSize = aua.ben.BG();
    private string format = aua.ben.BG();
    /// <summary>
    /// Exists is only ever assigned from outside and is never checked against the paths here, so
    /// StatusText reflects whatever was last set.
    /// </summary>
    private bool exists;
    /// <summary>
    /// FileSizeBytes and FormattedSize are independent, so setting the byte count does not refresh
    /// the formatted text.
    /// </summary>
    private long fileSizeBytes;
    private int width;
    private int height;
    /// <summary>
    /// Both callbacks are null until assigned, so invokers must null-check them.
    /// </summary>
    private Action<string> onReplace;
    private Action onDelete;

    public Guid Id
    {
        get { return id; }
        set { id = value; }
    }

    public ProjectAssetCategory Category
    {
        get { return category; }
        set { category = value; }
    }

    /// <summary>
    /// Four enum members get their own text, and any other category value falls through to the
    /// default arm.
    /// </summary>
    public string CategoryName
    {
        get { return Category switch
        {
            ProjectAssetCategory.FloorPlan => aua.ben.tM(),
            ProjectAssetCategory.ZonePhoto => aua.ben.tm(),
            ProjectAssetCategory.TaskBefore => aua.ben.tN(),
            ProjectAssetCategory.TaskAfter => aua.ben.tn(),
            _ => aua.ben.tO()
        }; }
    }

    public string LocationName
    {
        get { return locationName; }
        set { locationName = value; }
    }

    public string PhotoName
    {
        get { return photoName; }
        set { photoName = value; }
    }

    public string StoredPath
    {
        get { return storedPath; }
        set { storedPath = value; }
    }

    public string ResolvedFullPath
    {
        get { return resolvedFullPath; }
        set { resolvedFullPath = value; }
    }

    public bool Exists
    {
        get { return exists; }
        set { exists = value; }
    }

    public long FileSizeBytes
    {
        get { return fileSizeBytes; }
        set { fileSizeBytes = value; }
    }

    public string FormattedSize
    {
        get { return formattedSize; }
        set { formattedSize = value; }
    }
    public string Format
    {
        get { return format; }
        set { format = value; }
    }
    public int Width
    {
        get { return width; }
        set { width = value; }
    }

    public int Height
    {
        get { return height; }
        set { height = value; }
    }

    public string Dimensions
    {
        get
        {
            // Either side being zero or negative selects the fallback text: 1920 by 0 takes that
            // branch, while 1920 by 1080 yields "1920 × 1080 px". New items start at 0 by 0.
            if (Width <= 0 || Height <= 0)
                return aua.ben.to();
            return $"{Width} × {Height} px";
        }
    }

    public string StatusText
    {
        get
        {
            if (!Exists)
                return aua.ben.tQ();
            return aua.ben.tq();
        }
    }

    public Action<string> OnReplace
    {
        get { return onReplace; }
        set { onReplace = value; }
    }

    public Action OnDelete
    {
        get { return onDelete; }
        set { onDelete = value; }
    }
}
