namespace Zalroren;

/// <summary>Default texts of the models; column keys are the grid's own column names.</summary>
public static class Strings
{
    public static string PinDefaultName => "Khu vực mới";
    public static string PinDefaultPhotoOriginal => "Ảnh gốc";
    public static string PinDefaultNoteTitle => "Ghi chú";
    public static string MeetingMinutesDefault => "";
    public static string WF57_1005 => "BM-01";
    public static string RevisionZero => "0";

    // Columns hidden on a new pin
    public static string TaskColActualStart => aua.ben.v();
    public static string TaskColActualEnd => aua.ben.by();
    public static string TaskColAssignee => aua.ben.m();
    public static string HeaderNoTask => aua.ben.CA();
    public static string ColNoSuit => aua.ben.CB();
    public static string ColCoordination => aua.ben.CC();
    public static string ColDecision => aua.ben.CD();
    public static string ColInformation => aua.ben.CE();
    public static string ColPhotos => aua.ben.N();
    public static string TaskColNotes => aua.ben.Cg();
}
