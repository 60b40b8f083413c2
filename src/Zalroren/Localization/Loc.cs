/*
 * Looks texts up by key for the project data editor and gives other screens ready-made texts.
 * Every text depends on LocalizationService.IsEnglish at the moment of the call, since nothing is
 * cached. T reads a private dictionary of (Vietnamese, English) pairs, while the properties below
 * it either forward to LocalizationService column names or pick between two literals themselves.
 * Several keys hold the same pair under different names, and each is a separate entry, so editing
 * one leaves the others unchanged.
 */
using Zalroren.Services;

namespace Zalroren;

/// <summary>Texts by key in the UI language (Vietnamese, or English when LocalizationService.IsEnglish).
/// The project data editor reads them with T("key"); grid column names among them are distinct per grid.</summary>
public static class Loc
{
    /// <summary>
    /// Looks the key up and returns the English or the Vietnamese half of its pair; an unknown key
    /// comes back unchanged. So T("MsgDelete") gives "Delete" or "Xóa", and T("NoSuchKey") gives
    /// "NoSuchKey". Entries whose halves match, such as " (" under MsgN710, give that same text in
    /// either language. A null key passes the first test and then makes Dictionary.TryGetValue
    /// throw ArgumentNullException.
    /// </summary>
    public static string T(string key)
    {
        // Checked before the lookup because Texts has no "MsgN442" entry; without this line, T
        // would hand back the key text itself as the font name.
        if (key == "MsgN442") return AppFonts.Primary; // the editor's font family
        // Keys compare with the default ordinal, case-sensitive string comparer, so "msgdelete"
        // misses and is returned exactly as typed.
        return Texts.TryGetValue(key, out var t) ? (LocalizationService.IsEnglish ? t.En : t.Vi) : key;
    }

    /// <summary>
    /// Built once when Loc is first used and only read afterwards; because the initializer uses the
    /// indexer, a repeated key replaces the earlier pair instead of throwing. Pairs are (Vi, En),
    /// the reverse of AppIcon's order. Many values are fragments: MsgConfirmDeleteImage ends with
    /// an opening quote and MsgConfirmDeleteFrom starts with the closing one, so "a.jpg" placed
    /// between them comes out quoted. Likewise, RelinkMissing ends in \n and RelinkMissingTail
    /// starts with \n\n, which puts a path on its own line followed by a blank line.
    /// </summary>
    private static readonly Dictionary<string, (string Vi, string En)> Texts = new()
    {
        // Project data editor: window, header, tabs, buttons
        ["MsgDataEditor"] = ("Bảng dữ liệu dự án - ", "Project Data Editor - "),
        ["MsgDataTableEdit"] = ("Chỉnh sửa dữ liệu dự án dạng bảng", "Edit Project Data as Tables"),
        ["MsgHintDataTableEdit"] = ("Sửa trực tiếp trong ô rồi bấm Lưu để ghi vào dự án (có thể hoàn tác).", "Edit the cells, then press Save to write them into the project (undo is available)."),
        ["MsgDataTableTask"] = ("Công việc", "Tasks"),
        ["MsgDataTablePin"] = ("Khu vực", "Zones"),
        ["MsgDataTableDwg"] = ("Bản vẽ", "Sheets"),
        ["MsgDataTableDocs"] = ("Sổ hồ sơ", "Docs Register"),
        ["MsgDataTablePhoto"] = ("Ảnh", "Images"),
        ["MsgN752"] = ("Hủy", "Cancel"),
        ["MsgN803"] = ("Hủy", "Cancel"),
        ["MsgResetChangedJson"] = ("Khôi phục dữ liệu ban đầu", "Reset to original data"),
        ["MsgN750"] = ("Lưu vào dự án", "Save to project"),
        ["MsgN801"] = ("Lưu vào dự án", "Save to project"),

        // Task grid columns
        ["MsgDwgName"] = ("Bản vẽ", "Sheet"),
        ["MsgPinName"] = ("Khu vực", "Zone"),
        ["MsgN230"] = ("Thứ tự", "Order"),
        ["MsgOrderNumber"] = ("STT", "No."),
        ["MsgTaskTitle"] = ("Tên công việc", "Task name"),
        ["MsgAssignee"] = ("Người phụ trách", "Assignee"),
        ["MsgProgress"] = ("Tiến độ (%)", "Progress (%)"),
        ["MsgN215"] = ("Trạng thái", "Status"),
        ["MsgN173"] = ("Trạng thái", "Status"),
        ["MsgStartDate"] = ("Ngày bắt đầu", "Start date"),
        ["MsgExpectedEndDate"] = ("Ngày kết thúc dự kiến", "Expected end date"),
        ["MsgDuration"] = ("Thời lượng", "Duration"),
        ["MsgDurationDays"] = ("Số ngày", "Days"),
        ["MsgWorkType"] = ("Công tác", "Work type"),
        ["MsgTotalQty"] = ("Tổng khối lượng", "Total qty"),
        ["MsgActualQty"] = ("Khối lượng thực tế", "Actual qty"),
        ["MsgMaterial"] = ("Vật liệu", "Material"),
        ["MsgMaterialSpec"] = ("Vật liệu / quy cách", "Material / spec"),
        ["MsgMethodSpec"] = ("Biện pháp thi công", "Method"),
        ["MsgApplySpec"] = ("Chỉ dẫn thiết kế", "Design spec"),
        ["MsgSupervisor"] = ("Giám sát kỹ thuật", "Supervisor"),
        ["MsgFieldNote"] = ("Ghi chú hiện trường", "Field notes"),

        // Zone and sheet grid columns
        ["MsgPinId"] = ("Tên khu vực", "Zone name"),
        ["MsgHexColor"] = ("Màu (hex)", "Color (hex)"),
        ["MsgShapeType"] = ("Hình dạng", "Shape"),
        ["MsgEmbeddedTask"] = ("Số việc", "Tasks"),
        ["MsgHideCallout"] = ("Ẩn chú thích", "Hide callout"),
        ["MsgCadRelativePath"] = ("Đường dẫn ảnh bản vẽ", "Plan image path"),
        ["MsgPinCount"] = ("Số khu vực", "Zones"),
        ["MsgPhotoCountLabel"] = ("Số ảnh", "Photos"),

        // Docs register columns
        ["MsgRecommendedMethod"] = ("Biện pháp khuyến nghị", "Recommended method"),
        ["MsgRecommendedTool"] = ("Chỉ dẫn khuyến nghị", "Recommended spec"),
        ["MsgNote"] = ("Ghi chú", "Notes"),

        // Images tab
        ["MsgImageQuery"] = ("Lọc ảnh:", "Filter:"),
        ["MsgAllImages"] = ("Tất cả ảnh", "All images"),
        ["MsgBeforePhotos"] = ("Ảnh trước", "Before photos"),
        ["MsgAfterPhotos"] = ("Ảnh sau", "After photos"),
        ["MsgMissingImages"] = ("Ảnh bị thiếu tệp", "Missing files"),
        ["MsgN749"] = ("Tối ưu dung lượng ảnh", "Optimize image size"),
        ["MsgN800"] = ("Tối ưu dung lượng ảnh", "Optimize image size"),
        ["MsgImageAnalysis"] = ("Đang thống kê ảnh...", "Counting images..."),
        ["MsgDwgThumb"] = ("Ảnh thu nhỏ", "Thumbnail"),
        ["MsgDwgThumbnailBlock"] = ("Xem trước", "Preview"),
        ["MsgTagZone"] = ("Phân loại", "Category"),
        ["MsgDivisionName"] = ("Vị trí", "Location"),
        ["MsgDivisionNameType"] = ("Vị trí (bản vẽ / khu vực / việc)", "Location (sheet / zone / task)"),
        ["MsgPhotoNameShort"] = ("Tên ảnh", "Image name"),
        ["MsgImageMemoTitle"] = ("Tên ảnh / ghi chú", "Image name / memo"),
        ["MsgSizeType"] = ("Dung lượng", "Size"),
        ["MsgSizeColumnDimension"] = ("Dung lượng (định dạng)", "Size (format)"),
        ["MsgDimensions"] = ("Kích thước (px)", "Dimensions (px)"),
        ["MsgFileRelativePath"] = ("Đường dẫn tệp", "File path"),
        ["MsgReplaceColumn"] = ("Thay thế", "Replace image"),
        ["MsgReplace"] = ("Thay", "Replace"),
        ["MsgActionColumn"] = ("Thao tác", "Action"),
        ["MsgDelete"] = ("Xóa", "Delete"),
        ["MsgN710"] = (" (", " ("),
        ["MsgN693"] = (")", ")"),
        ["MsgN704"] = (") ", ") "),
        ["MsgZ18"] = ("Tổng: ", "Total: "),
        ["MsgZ21"] = ("Tổng: ", "Total: "),
        ["MsgImageCountDetail"] = (" ảnh, ", " images, "),
        ["MsgZ19"] = ("  |  Hợp lệ: ", "  |  OK: "),
        ["MsgN719"] = ("  |  Hợp lệ: ", "  |  OK: "),
        ["MsgZ20"] = ("  |  Thiếu tệp: ", "  |  Missing: "),
        ["MsgN720"] = ("  |  Thiếu tệp: ", "  |  Missing: "),
        ["MsgN167"] = ("THIẾU", "MISSING"),
        ["MsgZ01"] = ("Tối ưu ảnh", "Image Optimization"),
        ["MsgZ03"] = ("Không có ảnh nào cần tối ưu.", "No image needed optimizing."),
        ["MsgZ04"] = ("Không có ảnh nào cần tối ưu.", "No image needed optimizing."),
        ["MsgZ05"] = ("Tối ưu ảnh thất bại: ", "Image optimization failed: "),
        ["MsgZ07"] = ("Lỗi", "Error"),
        ["MsgZ08"] = ("Chọn ảnh thay cho: ", "Choose a replacement for: "),
        ["MsgDwgPngFilter"] = ("Tệp ảnh (*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp|Tất cả tệp (*.*)|*.*", "Image files (*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp|All files (*.*)|*.*"),
        ["MsgN305"] = ("Đã thay ảnh.", "The image was replaced."),
        ["MsgZ09"] = ("Không thể thay ảnh: ", "Could not replace the image: "),
        ["MsgConfirmDeleteImage"] = ("Xóa ảnh \"", "Delete the image \""),
        ["MsgConfirmDeleteFrom"] = ("\" và liên kết của nó tại: ", "\" and its link at: "),
        ["MsgDeleteImageTitle"] = ("Xóa ảnh", "Delete Image"),
        ["MsgZ10"] = ("Không thể xóa ảnh: ", "Could not delete the image: "),
        ["RelinkMissing"] = ("Không tìm thấy tệp ảnh:\n", "The image file was not found:\n"),
        ["RelinkMissingTail"] = ("\n\nChọn ảnh khác để liên kết lại?", "\n\nChoose another image to relink it?"),
        ["MsgMissingImageTitle"] = ("Thiếu tệp ảnh", "Missing Image"),
        ["MsgImagePreviewTitle"] = ("Xem ảnh (", "Image preview ("),
        ["MsgAndFileSize"] = (", ", ", "),
        ["MsgRelativePath"] = ("Đường dẫn: ", "Path: "),
        ["MsgP"] = ("  |  Kích thước: ", "  |  Dimensions: "),
        ["MsgSz"] = ("  |  Dung lượng: ", "  |  Size: "),

        // Reset, checks and save
        ["Confirm"] = ("Đưa toàn bộ bảng về dữ liệu lúc mở? Các sửa đổi chưa lưu sẽ mất.", "Put every table back to the data it was opened with? Unsaved edits will be lost."),
        ["MsgConfirmTitle"] = ("Xác nhận", "Confirm"),
        ["MsgDataTableSuccess"] = ("Đã khôi phục dữ liệu ban đầu.", "The original data was restored."),
        ["MsgInfo"] = ("Thông báo", "Information"),
        ["MsgDataTableRestoreFailed"] = ("Khôi phục thất bại: ", "Restore failed: "),
        ["ValFailedFix"] = ("Dữ liệu chưa hợp lệ - hãy sửa", "Invalid data - please fix"),
        ["MissingLinkWarning"] = ("Có ", "There are "),
        ["MissingLinkWarningTail"] = (" ảnh bị thiếu tệp (liên kết hỏng).\nVẫn lưu dữ liệu?", " images whose file is missing (broken links).\nSave anyway?"),
        ["MsgMissingLinkTitle"] = ("Ảnh bị thiếu tệp", "Missing Image Files"),
        ["MsgDataSaved"] = ("Đã lưu dữ liệu vào dự án.", "The data was saved to the project."),
    };

    // Zone page task grid: column names (the Names that ZoneTabControl.InitializeControls gives the columns)
    public static string Col_Title => LocalizationService.ColumnTitle;
    /// <summary>
    /// Each of these reads the same LocalizationService member as a ColName property (Col_Images
    /// matches ColName.Actions), so the two classes give equal column names; Col_Predecessor is the
    /// one with no ColName counterpart.
    /// </summary>
    public static string Col_WorkType => LocalizationService.ColumnWorkType;
    public static string Col_Assignee => LocalizationService.ColumnAssignee;
    public static string Col_Status => LocalizationService.ColumnStatus;
    public static string Col_StartDate => LocalizationService.ColumnStartDate;
    public static string Col_Duration => LocalizationService.ColumnDuration;
    public static string Col_EndDate => LocalizationService.ColumnEndDate;
    /// <summary>
    /// DynamicObjects.ColDailyReport holds the constant "Predecessor" for this column.
    /// </summary>
    public static string Col_Predecessor => LocalizationService.ColumnPredecessor;
    public static string Col_TotalQty => LocalizationService.ColumnPlannedQty;
    public static string Col_ActualQty => LocalizationService.ColumnActualQty;
    public static string Col_Workforce => LocalizationService.ColumnWorkforce;
    public static string Col_Method => LocalizationService.ColumnMethod;
    public static string Col_Material => LocalizationService.ColumnMaterial;
    public static string Col_DesignSpec => LocalizationService.ColumnDesignSpec;
    public static string Col_Supervisor => LocalizationService.ColumnSupervisor;
    public static string Col_Notes => LocalizationService.ColumnDocs;
    public static string Col_Review => LocalizationService.ColumnQC;
    public static string Col_Images => LocalizationService.ColumnPhotos;
    // Zone page task grid: edited cell values and the notes / review editors
    /// <summary>An emptied cell's value.</summary>
    public const string Dlg_NewTask = "";
    /// <summary>The predecessor list's first item, "no predecessor".</summary>
    public static string Msg_PredecessorDuplicate => LocalizationService.IsEnglish ? aua.ben.ard() : aua.ben.arD();
    /// <summary>
    /// The same font that T("MsgN442") returns, since both are AppFonts.Primary.
    /// </summary>
    public static string FontFamily => AppFonts.Primary;
    /// <summary>
    /// Both titles end with ": " so the task name can follow directly.
    /// </summary>
    public static string Dlg_EditNoteTitle => LocalizationService.IsEnglish ? "Task notes: " : "Ghi chú công việc: ";
    public static string Dlg_EditReviewTitle => LocalizationService.IsEnglish ? "Sign-off: " : "Ký xác nhận: ";
    /// <summary>
    /// Btn_Save switches with the language, whereas Dlg_TabAddZone below has no IsEnglish test and
    /// gives "Lưu" in both languages.
    /// </summary>
    public static string Btn_Save => LocalizationService.IsEnglish ? "Save" : "Lưu";
    /// <summary>The review editor's save button in Vietnamese.</summary>
    public static string Dlg_TabAddZone => "Lưu";
    public static string Btn_Cancel => LocalizationService.IsEnglish ? "Cancel" : "Hủy";
    public static string Hint_NoteKeys => LocalizationService.IsEnglish ? "Ctrl+Enter saves, Esc cancels" : "Ctrl+Enter để lưu, Esc để hủy";
    // Status words that set a task's progress (to 100 or 0) when typed into the status cell
    public static string TmDone => LocalizationService.IsEnglish ? "Done" : "Xong";
    /// <summary>
    /// Each read gives only the current language's word, such as "Completed" in English and "Hoàn
    /// thành" otherwise, so the other language's word is not among these values at that moment.
    /// </summary>
    public static string TmComplete => LocalizationService.IsEnglish ? "Completed" : "Hoàn thành";
    public static string TmNotStarted => LocalizationService.IsEnglish ? "Not started" : "Chưa bắt đầu";
    public static string TmPending => LocalizationService.IsEnglish ? "Pending" : "Đang chờ";
    // The photo count of a task's cell ("📷3 →2": before photos, then after photos)
    public const string SumWork = LocalizationService.PhotoSymbol;
    public const string SumAfter = " " + LocalizationService.ArrowRight;
    // Batch conversion of plain .pnp projects to the encrypted format (BatchMigrationForm)
    public static string BatchTitle => LocalizationService.IsEnglish ? "Batch Conversion" : "Chuyển đổi hàng loạt";
    public static string BatchDesc => LocalizationService.IsEnglish ? "Finds the .pnp projects still saved as plain JSON or ZIP in a folder and its subfolders, and saves them again in the encrypted format." : "Tìm các dự án .pnp còn lưu dạng JSON hoặc ZIP thường trong thư mục (và thư mục con) rồi lưu lại ở định dạng mã hóa.";
    public static string BatchScan => LocalizationService.IsEnglish ? "Scan" : "Quét";
    public static string BatchScanning => LocalizationService.IsEnglish ? "Scanning..." : "Đang quét...";
    public static string BatchSelectFolder => LocalizationService.IsEnglish ? "Choose the folder that holds the .pnp files" : "Chọn thư mục chứa các tệp .pnp";
    public static string BatchInvalidFolder => LocalizationService.IsEnglish ? "The folder does not exist." : "Thư mục không tồn tại.";
    public static string BatchBackup => LocalizationService.IsEnglish ? "Keep a .bak copy of each file" : "Giữ bản sao .bak của mỗi tệp";
    public static string BatchPickStatus => LocalizationService.IsEnglish ? "Choose a folder and scan it." : "Chọn thư mục rồi bấm Quét.";
    public static string BatchMigrateAll => LocalizationService.IsEnglish ? "Convert all" : "Chuyển đổi tất cả";
    /// <summary>
    /// Values for the Format column; the plain form covers both the JSON and the ZIP forms that
    /// BatchDesc names.
    /// </summary>
    public static string BatchFormatEncrypted => LocalizationService.IsEnglish ? "Encrypted" : "Đã mã hóa";
    public static string BatchFormatPlaintext => LocalizationService.IsEnglish ? "Plain (JSON/ZIP)" : "Thường (JSON/ZIP)";
    public static string BatchStatusAlreadyDone => LocalizationService.IsEnglish ? "Already converted" : "Đã chuyển đổi";
    public static string BatchStatusNeedsMigration => LocalizationService.IsEnglish ? "To convert" : "Cần chuyển đổi";
    /// <summary>
    /// Found, files and to convert carry no spaces of their own, so whatever joins them with the
    /// counts has to add the spacing.
    /// </summary>
    public static string BatchFound => LocalizationService.IsEnglish ? "Found" : "Tìm thấy";
    public static string BatchFiles => LocalizationService.IsEnglish ? "files" : "tệp";
    public static string BatchNeedImprove => LocalizationService.IsEnglish ? "to convert" : "cần chuyển đổi";
    public static string BatchProcessing => LocalizationService.IsEnglish ? "Converting" : "Đang chuyển đổi";
    public static string BatchDone => LocalizationService.IsEnglish ? "Converted" : "Đã chuyển đổi";
    /// <summary>
    /// BatchError and CommonError both forward to AppText.DialogTitleError, so the error title is
    /// changed in one place.
    /// </summary>
    public static string BatchError => AppText.DialogTitleError;
    /// <summary>
    /// Ends with a colon and no trailing space, like the other pieces of the finish message.
    /// </summary>
    public static string BatchComplete => LocalizationService.IsEnglish ? "Finished:" : "Hoàn tất:";
    public static string BatchSuccess => LocalizationService.IsEnglish ? "converted" : "tệp đã chuyển đổi";
    /// <summary>
    /// An alias of BatchDone, so "Converted" or "Đã chuyển đổi" shows wherever either name is used.
    /// </summary>
    public static string BatchCompleted => BatchDone;
    public static string BatchFilesEncrypted => LocalizationService.IsEnglish ? "files to the encrypted format." : "tệp sang định dạng mã hóa.";
    /// <summary>
    /// Reuses BatchTitle, so the finish dialog's title follows any change made to it.
    /// </summary>
    public static string BatchCompletedTitle => BatchTitle;
    /// <summary>
    /// The backup extension and the ZIP entry name are constants, identical in both languages.
    /// </summary>
    public const string BatchBakExt = ".bak";
    public const string BatchZipEntry = "project.json";
    /// <summary>
    /// Headers of the file list; each read follows the current language.
    /// </summary>
    public static string ColFile => LocalizationService.IsEnglish ? "File" : "Tệp";
    public static string ColFormat => LocalizationService.IsEnglish ? "Format" : "Định dạng";
    public static string ColSize => LocalizationService.IsEnglish ? "Size" : "Dung lượng";
    /// <summary>
    /// Unlike its neighbours, this goes through LocalizationService.T with the key that
    /// aua.ben.mS() returns, instead of testing IsEnglish here.
    /// </summary>
    public static string ColStatus => LocalizationService.T(aua.ben.mS());
    public static string CommonBrowse => LocalizationService.IsEnglish ? "Browse..." : "Chọn...";
    public static string CommonError => AppText.DialogTitleError;
    /// <summary>
    /// Starts with a space so it follows a number directly: "512" + CommonKB gives "512 KB".
    /// </summary>
    public const string CommonKB = " KB";
}
