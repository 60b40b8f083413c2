/*
 * Settings for a punch-list report: whether it runs, how items are filtered, grouped and laid out,
 * and whether before and after photos are included. It starts disabled, with both photo sets on
 * and the enums at their zero values. A project keeps one as its saved punch-list settings.
 */
using System.Text.Json.Serialization;
using ui;

namespace Zalroren.Models;

public class PunchListReportOptions
{
    private bool enabled;
    private PunchListStatusFilter statusFilter;
    private PunchListGroupBy groupBy;
    private bool includeBeforePhotos = true;
    private bool includeAfterPhotos = true;
    private PunchListLayout layout;

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    public PunchListStatusFilter StatusFilter
    {
        get { return statusFilter; }
        set { statusFilter = value; }
    }

    public PunchListGroupBy GroupBy
    {
        get { return groupBy; }
        set { groupBy = value; }
    }

    public bool IncludeBeforePhotos
    {
        get { return includeBeforePhotos; }
        set { includeBeforePhotos = value; }
    }

    public bool IncludeAfterPhotos
    {
        get { return includeAfterPhotos; }
        set { includeAfterPhotos = value; }
    }

    public PunchListLayout Layout
    {
        get { return layout; }
        set { layout = value; }
    }
}
