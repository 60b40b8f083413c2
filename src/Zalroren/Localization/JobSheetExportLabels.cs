namespace Zalroren;

/// <summary>Labels of the sheet Gantt (grid headers in the UI language other than English, PNG export).
/// Column headers are the task grid's own Vietnamese headers.</summary>
public static class JobSheetExportLabels
{
    public static string NotoSansFontName => AppFonts.Primary;
    public static string DefaultProjectName => aua.ben.OC();
    public static string ColId => "ID";
    public static string ColDuration => aua.ben.bX();
    public static string ColPredecessor => aua.ben.bZ();
    public static string ColWorkforce => aua.ben.Cb();
    public static string ColMethod => aua.ben.Cc();
    public static string ColMaterial => aua.ben.Cd();
    public static string ColSpec => aua.ben.Ce();
    public static string ColReview => aua.ben.Nh();
    public static string FileFilterPng => "Ảnh PNG (*.png)|*.png";
}
