/*
 * Collects the defaults and labels used by the models, the documents register and the main window.
 * Several kinds of member sit side by side: fixed literals, and English base names with a
 * Vietnamese _TR twin. There are also members that forward to aua.ben, and Pick texts that choose
 * a language on each read. The kind of member therefore decides whether the caller or this class
 * picks the language.
 */
using Zalroren.Services;

namespace Zalroren;

/// <summary>Default texts of the models; column keys are the grid's own column names.</summary>
public static class Strings
{
    /// <summary>
    /// The default pin texts are Vietnamese whatever the interface language.
    /// </summary>
    public static string PinDefaultName => "Khu vực mới";
    public static string PinDefaultPhotoOriginal => "Ảnh gốc";
    public static string PinDefaultNoteTitle => "Ghi chú";
    public static string MeetingMinutesDefault => "";
    /// <summary>
    /// WF57_1005 and RevisionZero are strings, so "BM-01" and "0" keep their exact characters.
    /// </summary>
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

    // Documents register
    public static string FontDefault => AppFonts.Primary;
    /// <summary>
    /// MessageTitleInfo picks its language on each read. The register texts below it do not: the
    /// caller chooses between the base name and its _TR twin.
    /// </summary>
    public static string MessageTitleInfo => LocalizationService.IsEnglish ? "Information" : "Thông báo";
    public static string DocsRegisterTitle => "Documents Register";
    public static string DocsRegisterTitle_TR => "Sổ đăng ký hồ sơ vật liệu - biện pháp";
    public static string DocsRegisterAddRow => "+ Add row";
    public static string DocsRegisterAddRow_TR => "+ Thêm dòng";
    public static string DocsRegisterDeleteRow => "− Delete row";
    public static string DocsRegisterDeleteRow_TR => "− Xóa dòng";
    public static string ImportMainTemplate => "Load standard list";
    public static string ImportMainTemplate_TR => "Nạp danh mục mẫu";
    public static string Cancel => "Cancel";
    public static string Cancel_TR => "Hủy";
    public static string DocsRegisterSave => "Save";
    public static string DocsRegisterSave_TR => "Lưu";
    public static string DocsRegisterSaved => "The documents register was saved.";
    public static string DocsRegisterSaved_TR => "Đã lưu sổ đăng ký hồ sơ.";
    /// <summary>
    /// Both overloads interpolate the count without checking it: DocsRegisterTemplateLoaded(8)
    /// gives "8 standard rows were added.", and 0 or a negative count is printed as given.
    /// </summary>
    public static string DocsRegisterTemplateLoaded(int count) => $"{count} standard rows were added.";
    public static string DocsRegisterTemplateLoaded_TR(int count) => $"Đã thêm {count} dòng từ danh mục mẫu.";
    /// <summary>
    /// DefaultWorkType chooses its language each time it is read.
    /// </summary>
    public static string DefaultWorkType => LocalizationService.IsEnglish ? "New work item" : "Công tác mới";

    // Grid column names (English) and headers
    public static string Prop_WorkType => "Work Type";
    public static string Prop_WorkType_TR => "Công tác";
    public static string Prop_Material => "Material";
    public static string Prop_Material_TR => "Vật liệu";
    public static string Prop_Method => "Method";
    public static string Prop_Method_TR => "Biện pháp thi công";
    public static string Prop_DesignSpec => "Design Spec";
    public static string Prop_DesignSpec_TR => "Chỉ dẫn thiết kế";
    public static string Prop_Notes => "Notes";
    public static string Prop_Notes_TR => "Ghi chú";

    // Standard rows: work type, material, method, design specification, notes
    public static string W_Hub_Shield_Title => "Hố ga";
    public static string M_Hub_Shield_Mat => "Bê tông cốt thép M250, nắp gang";
    public static string M_Hub_Shield_Method => "Đổ tại chỗ, cốp pha thép";
    public static string M_Hub_Shield_Spec => "Theo bản vẽ chi tiết hố ga";
    public static string M_Hub_Shield_Note => "Kiểm tra cao độ đáy và nắp";
    public static string W_Final_Sedimentation_Title => "Bể lắng";
    public static string M_Final_Sedimentation_Mat => "Bê tông chống thấm B6";
    public static string M_Final_Sedimentation_Method => "Đổ liên tục, bảo dưỡng ẩm 7 ngày";
    public static string M_Final_Sedimentation_Spec => "TCVN 5574:2018";
    public static string M_Final_Sedimentation_Note => "Thử kín nước trước khi lấp";
    public static string W_Excavation_Title => "Đào đất";
    /// <summary>
    /// M_Excavation_Mat holds a dash, not an empty string.
    /// </summary>
    public static string M_Excavation_Mat => "—";
    public static string M_Excavation_Method => "Máy đào kết hợp thủ công";
    public static string M_Excavation_Spec => "TCVN 4447:2012";
    public static string M_Excavation_Note => "Gia cố vách khi sâu trên 1,5 m";
    public static string W_Hydrant_System_Title => "Hệ thống cấp nước chữa cháy";
    public static string M_Hydrant_System_Mat => "Ống thép tráng kẽm, trụ cứu hỏa";
    public static string M_Hydrant_System_Method => "Lắp đặt mặt bích, hàn nối";
    public static string M_Hydrant_System_Spec => "TCVN 2622:1995";
    public static string M_Hydrant_System_Note => "Thử áp 1,5 lần áp làm việc";
    public static string W_Sewer_Title => "Thoát nước thải";
    public static string M_Sewer_Mat => "Ống uPVC D200";
    public static string M_Sewer_Method => "Đặt ống trên đệm cát, nối gioăng";
    public static string M_Sewer_Spec => "TCVN 7957:2008";
    public static string M_Sewer_Note => "Kiểm tra độ dốc trước khi lấp";
    public static string W_Drinking_Water_Title => "Cấp nước sinh hoạt";
    public static string M_Drinking_Water_Mat => "Ống HDPE PN10";
    public static string M_Drinking_Water_Method => "Hàn nhiệt đối đầu";
    public static string M_Drinking_Water_Spec => "TCVN 4513:1988";
    public static string M_Drinking_Water_Note => "Súc xả, khử trùng trước khi dùng";
    public static string W_Storm_Drain_Title => "Thoát nước mưa";
    public static string M_Storm_Drain_Mat => "Cống tròn BTCT D600";
    public static string M_Storm_Drain_Method => "Lắp ghép bằng cẩu, chèn vữa mối nối";
    public static string M_Storm_Drain_Spec => "TCVN 9113:2012";
    public static string M_Storm_Drain_Note => "Kiểm tra cao độ đáy cống";
    public static string W_Backfill_Title => "Lấp đất";
    public static string M_Backfill_Mat => "Đất đồi, cát san lấp";
    public static string M_Backfill_Method => "Đầm từng lớp dày 30 cm";
    public static string M_Backfill_Spec => "Độ chặt K ≥ 0,95";
    public static string M_Backfill_Note => "Thí nghiệm độ chặt mỗi lớp";

    // Main window: zones, zone data files, undo notices
    private static string Pick(string vi, string en) => LocalizationService.IsEnglish ? en : vi;
    public static string AppName => aua.ben.g();
    public static string SelectZoneFirst => Pick("Hãy mở thẻ của một khu vực trước.", "Open the tab of a zone first.");
    public static string ZoneImportTitle => Pick("Nhập dữ liệu khu vực", "Zone import");
    /// <summary>
    /// This is a format string: string.Format(DeleteZoneConfirm, "B") places B between the quotes.
    /// </summary>
    public static string DeleteZoneConfirm => Pick("Xóa khu vực \"{0}\" cùng các bản liên kết và công việc của nó?", "Delete the zone \"{0}\" with its linked copies and its tasks?");
    /// <summary>
    /// This file-dialog filter has one entry: a description, then the pattern after '|'. Its *.csv
    /// must agree with DataExtension, which keeps its leading dot.
    /// </summary>
    public static string ZalrorenFilter => Pick("Dữ liệu khu vực (*.csv)|*.csv", "Zone data (*.csv)|*.csv");
    public static string DataExtension => ".csv";
    public static string DataExportDone => Pick("Đã xuất dữ liệu khu vực.", "The zone data was exported.");
    public static string ExportDataTitle => Pick("Dữ liệu khu vực", "Zone data");
    /// <summary>
    /// Ends in ": " so a reason can be appended.
    /// </summary>
    public static string DataImportFailed => Pick("Không nhập được dữ liệu: ", "The data could not be imported: ");
    public static string ImportCsvToRootTitle => Pick("Nhập CSV vào dự án", "Import CSV into the project");
    public static string ExportCsvFromRootTitle => Pick("Xuất CSV của dự án", "Export the project as CSV");
    /// <summary>
    /// The shortcut labels are the same in both languages.
    /// </summary>
    public static string UndoLabel => "Ctrl+Z";
    public static string RedoLabel => "Ctrl+Y";
}
