/*
 * Holds the pane's texts as static read-only properties that return a literal on every access. The
 * class never checks the language, so the caller decides which member of a pair to read. Glyph
 * members end in a space and hint members stop mid-phrase. Callers therefore build a line by
 * joining several members, with a name or a count placed between them.
 */
namespace Zalroren.Controls;

/// <summary>
/// Texts of the photo management pane. Its names come from another build's string table (they look like
/// <c>aua.ben</c> accessors but often mean other things), so they have values of their own; the photo folder,
/// the file time stamp and the UI font are the program's shared values and point at them.
/// Pairs read as <c>IsEnglish ? English : Vietnamese</c>.
/// </summary>
public static class Localization
{
    // shared with the rest of the program
    public static string uh => AppFonts.Primary;
    /// <summary>
    /// DJ and Dh forward to aua.ben on every read and keep no copy, so each read gives whatever
    /// that member returns at that moment.
    /// </summary>
    public static string DJ => aua.ben.DJ();
    public static string Dh => aua.ben.Dh();

    // header, count and tab bar
    public static string PL => "";
    public static string PY => "(0)";
    /// <summary>
    /// YS and aU wrap a number: YS + 3 + aU gives "(3)", the same shape as PY's "(0)".
    /// </summary>
    public static string YS => "(";
    public static string aU => ")";
    public static string ld => "Replace selected";
    public static string Oz => "Thay ảnh đang chọn";
    public static string le => "When checked, a new photo replaces the selected one";
    public static string OA => "Khi chọn, ảnh mới sẽ thay cho ảnh đang chọn";
    /// <summary>
    /// zR and zv are glyphs alone, with no text and no language pair.
    /// </summary>
    public static string zR => "⇩";
    public static string lf => "Export the selected photo (or all photos) to files";
    public static string OB => "Xuất ảnh đang chọn (hoặc tất cả ảnh) ra tệp";
    public static string zv => "▾";
    public static string lg => "+ Add photo";
    public static string OC => "+ Thêm ảnh";
    public static string lh => "Paste the image on the clipboard, or choose files";
    public static string OD => "Dán ảnh trong bộ nhớ tạm, hoặc chọn tệp";
    public static string li => "More ways to add photos";
    public static string OE => "Các cách thêm ảnh khác";
    public static string aox => "No photos yet. Paste (Ctrl+V), add files or drop images here.";
    public static string aoX => "Chưa có ảnh. Dán (Ctrl+V), thêm tệp hoặc kéo thả ảnh vào đây.";

    // cards and their menu
    public static string aeZ => "★ ";
    public static string Zz => "✕";
    /// <summary>
    /// aoy begins with a newline, so when it is appended to another text it starts a second line.
    /// Neither aoy nor aoZ has an English partner in this class.
    /// </summary>
    public static string aoy => "\n(Nhấp lần nữa để đổi tên)";
    public static string aoZ => "Nhấp đúp để xem và ghi chú ảnh";
    /// <summary>
    /// Each glyph member in this group ends with a space so it can sit before a label: aoz + aPa
    /// gives "◎ Preview".
    /// </summary>
    public static string aoz => "◎ ";
    public static string aPa => "Preview";
    public static string aPA => "Xem ảnh";
    public static string aPB => "✏ ";
    public static string aPC => "Rename";
    public static string aPb => "Đổi tên";
    public static string aLV => "❐ ";
    public static string aPD => "Copy";
    public static string aPc => "Sao chép";
    public static string aPd => "⇩ ";
    public static string aPe => "Export...";
    public static string aPE => "Xuất tệp...";
    public static string aPf => "Set as avatar";
    public static string aPF => "Đặt làm ảnh đại diện";
    public static string aPG => "✕ ";
    public static string aPH => "Delete";
    public static string aPg => "Xóa";

    // drop hints while reordering
    public static string ats => "Same place";
    public static string atS => "Giữ nguyên vị trí";
    /// <summary>
    /// The front and end hints stop after an open parenthesis. The caller adds the neighbour's name
    /// and then aU: atT + atU + "Photo 2" + aU gives "⇤ Move to the front (before Photo 2)".
    /// </summary>
    public static string atT => "⇤ ";
    public static string atU => "Move to the front (before ";
    public static string att => "Đưa lên đầu (trước ";
    public static string apb => "⇥ ";
    public static string atV => "Move to the end (after ";
    public static string atu => "Đưa xuống cuối (sau ";
    public static string atv => "↔ ";
    /// <summary>
    /// atX and atx take two names: atv + atX + "A" + atx + "B" gives "↔ Move between A and B". atW
    /// and atw are the matching Vietnamese pieces.
    /// </summary>
    public static string atX => "Move between ";
    public static string atx => " and ";
    public static string atW => "Đặt giữa ";
    public static string atw => " và ";
    /// <summary>
    /// atz and aty take a single name at the end and need no closing mark.
    /// </summary>
    public static string atz => "Move after ";
    public static string atZ => "Đặt sau ";
    public static string aty => "Move before ";
    public static string atY => "Đặt trước ";
    /// <summary>
    /// apc and apC are complete texts, unlike atV and atu, which wait for a name.
    /// </summary>
    public static string apc => "Move to the end";
    public static string apC => "Đưa xuống cuối";

    // paste, add, capture
    public static string aPI => "The clipboard holds no image.";
    public static string aPh => "Bộ nhớ tạm không có ảnh.";
    public static string aIP => "Notice";
    public static string jl => "Thông báo";
    /// <summary>
    /// aPi, aPj, aPK and OP have no English partner in this class.
    /// </summary>
    public static string aPi => "Ảnh dán";
    public static string aPJ => "paste_";
    public static string aPj => "Ảnh ";
    /// <summary>
    /// The failure texts aPK, aPO, aeW and zn end in ": ", so a reason can follow directly.
    /// </summary>
    public static string aPK => "Không dán được ảnh: ";
    public static string OP => "Lỗi";
    public static string aPL => "Choose photos";
    public static string aPk => "Chọn ảnh";
    /// <summary>
    /// aPl is a file-dialog filter made of description|patterns pairs split by '|', with the
    /// patterns split by ';'. It offers two choices, image files and all files, and IJ holds the
    /// same string.
    /// </summary>
    public static string aPl => "Tệp ảnh|*.jpg;*.jpeg;*.png;*.gif;*.bmp;*.webp|Tất cả tệp|*.*";
    public static string aPM => "photo_";
    public static string aPm => "capture_";
    public static string aPN => "Chụp màn hình ";
    /// <summary>
    /// aPn is a .NET date-time format: two-digit day and month, a four-digit year, then 24-hour
    /// hours and minutes, 16 characters in all.
    /// </summary>
    public static string aPn => "dd/MM/yyyy HH:mm";
    public static string aPO => "Không chụp được màn hình: ";
    public static string lw => "Paste from clipboard";
    public static string OR => "Dán từ bộ nhớ tạm";
    public static string lx => "Add from file...";
    public static string OS => "Thêm từ tệp...";
    public static string Nk => "Capture a screen region";
    public static string Ol => "Chụp một vùng màn hình";
    public static string PE => "Import from PDF...";
    public static string Sb => "Nhập từ PDF...";

    // delete, copy, export
    public static string aeX => "Delete the photo \"";
    /// <summary>
    /// The question is built from three parts: aeX + "Photo 2" + tC gives "Delete the photo "Photo
    /// 2"?".
    /// </summary>
    public static string aeY => "Xóa ảnh \"";
    public static string tC => "\"?";
    /// <summary>
    /// OV and apB have no Vietnamese partner in this class.
    /// </summary>
    public static string OV => "Confirm delete";
    public static string aeW => "Không sao chép được ảnh: ";
    public static string aeU => "The photo file does not exist.";
    public static string aeV => "Tệp ảnh không tồn tại.";
    public static string aeR => "Export photo";
    public static string OF => "Xuất ảnh";
    public static string IJ => "Tệp ảnh|*.jpg;*.jpeg;*.png;*.gif;*.bmp;*.webp|Tất cả tệp|*.*";
    public static string aeS => "The photo was exported.";
    public static string aeT => "Đã xuất ảnh.";
    public static string aPw => "Hoàn tất";
    public static string zn => "Không xuất được ảnh: ";
    public static string aeP => "There are no photos to export.";
    public static string aPX => "Không có ảnh để xuất.";
    public static string aeQ => "Choose the folder for the photos";
    public static string aPY => "Chọn thư mục lưu ảnh";
    /// <summary>
    /// The result is built from five parts: apA + 5 + apa + the folder + CJ gives "Exported 5
    /// photos to " followed by the folder and a full stop. aPZ and aPz are the Vietnamese pieces.
    /// </summary>
    public static string apA => "Exported ";
    public static string apa => " photos to ";
    public static string aPZ => "Đã xuất ";
    public static string aPz => " ảnh vào ";
    public static string CJ => ".";
    public static string apB => "Export photos";
}
