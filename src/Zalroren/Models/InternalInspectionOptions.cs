using System.Collections.Generic;

namespace Zalroren.Models
{
    /// <summary>
    /// Một dòng hạng mục trong bảng kiểm tra — giữ thứ tự như file Excel, copy từ bảng kiểm tra mẫu khi cùng tên.
    /// </summary>
    public class InspectionItemRow
    {
        public string Code { get; set; } = "";
        public string Content { get; set; } = "";
        /// <summary>
        /// The default is taken from TextResources for each new row and is replaced by any value
        /// assigned later.
        /// </summary>
        public string Tolerance { get; set; } = TextResources.DefaultTolerance();

        /// <summary>True nếu dòng là header nhóm (A, B, C, A-001, B-001, ...)</summary>
        public bool IsHeader { get; set; }

        // ── Bảng kết quả kiểm tra nội bộ ──
        /// <summary>Kết quả lần kiểm tra thứ 1: "Đạt" / "Không đạt" / "N/A" / "" (trống khi chưa kiểm tra)</summary>
        public string Round1Result { get; set; } = "";

        /// <summary>Kết quả lần kiểm tra thứ 2</summary>
        public string Round2Result { get; set; } = "";
    }

    /// <summary>
    /// Cấu hình cho bảng "KẾT QUẢ KIỂM TRA NỘI BỘ" được chèn vào file OOXML xuất sau kiểm tra.
    /// </summary>
    public class InternalInspectionOptions
    {
        private bool _enabled;
        public bool Enabled { get => _enabled; set => _enabled = value; }

        public string ProjectName { get; set; } = "";
        public string PackageName { get; set; } = "";
        public string Location { get; set; } = "";
        public string WorkType { get; set; } = TextResources.DefaultWorkType();
        public string ReportNumber { get; set; } = TextResources.DefaultReportNumber();
        /// <summary>
        /// This is stamped with the current local date when the object is built, formatted by
        /// TextResources.InspectionDateFormat(). A value assigned afterwards replaces it.
        /// </summary>
        public string InspectionDate { get; set; } = System.DateTime.Now.ToString(TextResources.InspectionDateFormat());
        public string Standard { get; set; } = TextResources.DefaultStandard();
        public string DrawingTitle { get; set; } = "";
        /// <summary>
        /// Unlike the other strings this has no default and stays null until it is set.
        /// </summary>
        public string CustomLogoPath { get; set; }

        /// <summary>
        /// Chỉ xuất ảnh đại diện trong từng khung (không liệt kê thêm ảnh phụ trong cùng zone).
        /// </summary>
        public bool ExportAvatarOnly { get; set; } = true;

        /// <summary>
        /// True (mặc định): xuất số pin lớn trong khung + nhãn dưới khung.
        /// False: khung pin sạch, chỉ legend notes, số pin xuất dạng chữ trong phần notes.
        /// </summary>
        public bool NumberPins { get; set; } = true;

        /// <summary>
        /// True: xuất bản in đen-trắng (số pin chấm đen/trắng + legend tương ứng).
        /// False: giữ màu như trên app (pin đỏ/xanh + legend đỏ/xanh + đoạn in đậm màu đỏ/xanh).
        /// </summary>
        public bool BlackAndWhite { get; set; } = true;

        /// <summary>Ghi chú Pin được giữ từ lần kiểm tra trước. Nếu rỗng, legend xuất từ đầu.</summary>
        public string LegendNotes { get; set; } = "";

        /// <summary>
        /// Unlike InspectionDate, this starts empty rather than with today's date.
        /// </summary>
        public string DeadlineDate { get; set; } = "";
        public string ContractorSigner { get; set; } = "";
        public string SupervisorSigner { get; set; } = "";

        public List<InspectionItemRow> ChecklistItems { get; set; } = new List<InspectionItemRow>();
    }

    /// <summary>
    /// Một dòng trong danh sách thành phần cuộc họp
    /// </summary>
    public class AttendeeItem
    {
        /// <summary>
        /// This stays 0 unless it is assigned.
        /// </summary>
        public int Stt { get; set; }
        public string Organization { get; set; } = "";
        public string FullName { get; set; } = "";
        public string Role { get; set; } = "";
        /// <summary>
        /// Each new item takes its starting status from TextResources.DefaultAttendeeStatus().
        /// </summary>
        public string Status { get; set; } = TextResources.DefaultAttendeeStatus();
    }
}
