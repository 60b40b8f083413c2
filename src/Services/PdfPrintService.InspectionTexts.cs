using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Zalroren.Services
{
    public partial class PdfPrintService
    {
        // The texts of the internal inspection sheet (PdfPrintService.internal.cs). That file asks for each of its
        // texts with _E() and the literals were lost, so every text is kept here under the line of that file that
        // asks for it; a line that asks more than once gets its texts in the order the line asks for them.
        // (Lines not listed, the defaults of the unused context classes, get "".)
        private static readonly Dictionary<int, string[]> InspectionSheetTexts = new Dictionary<int, string[]>
        {
            { 21, new[] { FontName } },
            { 22, new[] { FontName } },
            { 27, new[] { "—" } },
            { 30, new[] { "KTNB-" } },
            { 31, new[] { TextResources.InspectionDateFormat() } },
            { 32, new[] { TextResources.DefaultStandard() } },
            { 46, new[] { "|", "|", "|" } },
            { 51, new[] { "VỊ TRÍ: ", FontName } },
            { 52, new[] { "Số: ", "   Ngày: " } },
            { 53, new[] { "Tiêu chuẩn: " } },
            { 61, new[] { "Hạn khắc phục: " } },
            { 65, new[] { "Đại diện\nký tên" } },
            { 70, new[] { "Nhà thầu: " } },
            { 71, new[] { "Giám sát: " } },
            { 75, new[] { "Phê duyệt: " } },
            { 77, new[] { FontName } },
            { 78, new[] { FontName } },
            { 79, new[] { "Ghi chú:" } },
            { 80, new[] { "✓ Đạt   ✗ Không đạt. Hạng mục không đạt phải khắc phục và kiểm tra lại ở lần 2." } },
            { 96, new[] { FontName } },
            { 98, new[] { "Mã" } },
            { 102, new[] { "Nội dung kiểm tra" } },
            { 106, new[] { "Sai số cho phép" } },
            { 110, new[] { "Kết quả" } },
            { 112, new[] { "Lần 1" } },
            { 114, new[] { "Lần 2" } },
            { 120, new[] { FontName } },
            { 121, new[] { FontName } },
            { 133, new[] { ". " } },
            { 138, new[] { FontName } },
            { 146, new[] { FontName } },
            { 157, new[] { "Đạt" } },
            { 158, new[] { "✓" } },
            { 159, new[] { "Không đạt" } },
            { 160, new[] { "✗" } },
            { 166, new[] { "Đạt" } },
            { 167, new[] { "✓" } },
            { 168, new[] { "Không đạt" } },
            { 169, new[] { "✗" } },
            { 221, new[] { FontName } },
            { 222, new[] { "KẾT QUẢ KIỂM TRA NỘI BỘ" } },
            { 229, new[] { "Công trình" } },
            { 236, new[] { "Gói thầu" } },
            { 242, new[] { "Vị trí" } },
        };

        // how many texts of each line have been handed out (for lines that ask more than once)
        private static readonly Dictionary<int, int> InspectionSheetTextTurns = new Dictionary<int, int>();

        private static string _E([CallerLineNumber] int line = 0)
        {
            if (!InspectionSheetTexts.TryGetValue(line, out var texts))
                return "";
            if (texts.Length == 1)
                return texts[0];
            lock (InspectionSheetTextTurns)
            {
                InspectionSheetTextTurns.TryGetValue(line, out int turn);
                InspectionSheetTextTurns[line] = (turn + 1) % texts.Length;
                return texts[turn];
            }
        }
    }
}
