namespace Zalroren.Services;

/// <summary>Texts of the screens, in pairs: the English one and the one of the program's own language.</summary>
public static partial class AppStrings
{
    // Legend of the plan canvas
    public static string LegendMapAssets => "Zones";
    public static string LegendMapAssetsDe => "Khu vực";
    public static string LegendOverdue => "Overdue";
    public static string LegendOverdueDe => "Quá hạn";
    public static string LegendNe => "New";
    public static string LegendNeDe => "Mới";
}
