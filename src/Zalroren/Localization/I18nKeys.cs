/*
 * Holds the plan photo manager's texts as constants in pairs: the Vietnamese text under the plain
 * name and the English one under the same name plus _en, so the caller picks by language. AppTitle
 * and PdfFilter have no _en twin and read the same in both languages. The last three constants
 * make up the paths of plan photos.
 */
namespace Zalroren;

/// <summary>Texts, folder and file names of the plan photo manager.</summary>
public static class I18nKeys
{
    public const string AppTitle = "Zalroren";
    public const string FloorPlanPhotos = "Ảnh bản vẽ";
    public const string FloorPlanPhotos_en = "Plan photos";
    public const string ImportPdfPlan = "Nhập bản vẽ từ tệp PDF";
    public const string ImportPdfPlan_en = "Import a plan from a PDF file";
    public const string PdfFilter = "PDF (*.pdf)|*.pdf";
    public const string NoImageInPdf = "Không tìm thấy ảnh nào trong tệp PDF này.";
    public const string NoImageInPdf_en = "No image was found in this PDF file.";
    public const string MoveConfirm = "Xong";
    public const string MoveConfirm_en = "Done";
    public const string SetActiveThumbnail = "★ Ảnh chính";
    public const string SetActiveThumbnail_en = "★ Main photo";
    public const string SelectPhotoThumbAlert = "Hãy chọn một ảnh trước.";
    public const string SelectPhotoThumbAlert_en = "Please select a photo first.";
    public const string NoticeTitle = "Thông báo";
    public const string NoticeTitle_en = "Notice";

    // Plan photos are kept in the project's data folder as photos/plan_<sheet id>_<name>.jpg
    public const string PFolder = "photos";
    /// <summary>
    /// The prefix and the extension wrap the sheet id and the name; for example, sheet 4 with the
    /// name "level1" gives "plan_4_level1.jpg" inside PFolder.
    /// </summary>
    public const string PhotoPlanFolderPrefix = "plan_";
    public const string ExportJpgExt = ".jpg";
}
