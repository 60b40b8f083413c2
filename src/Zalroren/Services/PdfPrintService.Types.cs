using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Zalroren.Models;

namespace Zalroren.Services;

/// <summary>
/// The row types, caches and names of the report pipeline that the other PdfPrintService files share:
/// the page rows their builders make, the print font, and the readable methods that some files call
/// under another name.
/// </summary>
public partial class PdfPrintService
{
	// The print font of the report pages
	private static string FontName => AppFonts.Primary;

	// Application icon drawn in the page banners, loaded once
	private static Bitmap? bni;

	// Plan images of the report, kept while a report prints (ClearReportPlanImageCache frees them)
	private static readonly Dictionary<string, Image> bnl = new Dictionary<string, Image>();

	// Page progress (current page, estimated total, text) as the page handlers raise it
	private Action<int, int, string>? bnj => PageProgressChanged;

	/// <summary>Rows of the task-list pages: a pin card, the column header, a task row, its detail panel, a spacer.</summary>
	private sealed class auu
	{
		internal enum A { a, A, B, b, C }

		public A bnm;
		public Pin bnn = null!;
		public int bno;
		public TaskItem bnp = null!;
		public string bnq = "";
		public int a;
		// part of the detail panel already drawn when it goes on over pages
		public int B;
	}

	/// <summary>Rows of the Gantt page: a zone (pin) and its tasks.</summary>
	internal sealed class auv
	{
		internal enum A { A, a }

		// the names the Gantt page reads (MasterScheduleRow)
		internal static class RowType
		{
			public const A Zone = A.A;
			public const A Task = A.a;
		}

		public A bns;
		public Pin bnt = null!;
		public int bnu;
		public TaskItem? bnv;
		public string bnw = "";

		public A Type => bns;
		public Pin? Zone => bnt;
		public int ZoneNumber => bnu;
		public TaskItem? Task => bnv;
		public string TaskNumber => bnw;
	}

	/// <summary>Rows of the grouped task tables: a group header, a pin header, a task row, the end of a group.</summary>
	private sealed class auw
	{
		internal enum A { A, a, B, b }

		public A bnx;
		public string bny = "";
		public int bnz;
		public Pin? boa;
		public TaskItem? bob;
		public string boc = "";
		public int a;
	}

	/// <summary>
	/// One row of the meeting minutes table (PdfPrintLineData, MinutesRow): a sheet title, a zone header, a spacer,
	/// a review line, a photo row, a task row or a note line.
	/// </summary>
	internal sealed class c
	{
		public bool A;
		public bool a;
		public bool B;
		public bool b;
		public bool C;
		public bool D;
		public bool d;
		public bool E;
		public bool e;
		public bool bog;
		public List<string>? boh;
		public List<PdfPrintService.C>? boi;
		public string boj = "";
		public string bok = "";
		public string bol = "";
		public string bom = "";
		public string bon = "";
		public string? boo;
		public int bop;

		// the names the page splitter reads
		public bool IsPhotoRow => C;
		public bool IsSpacer => B;
		public bool IsZoneHeader => a;
		public bool IsTableHeader => A;
		public bool IsRemark => !A && !a && !B && !C && !e;
		// 0 for the first line of a note, 1 for the wrapped lines after it
		public int RemarkIndex => bok.StartsWith(aua.ben.au()) || bok.StartsWith(aua.ben.qa()) ? 1 : 0;
	}

	/// <summary>A picture cell of a minutes photo row (ZonePhotoPrintData): the zone's plan crop or one of its photos.</summary>
	internal sealed class C
	{
		public bool A;
		public FloorPlanSheet? bod;
		public Pin? boe;
		public ZonePhoto? bof;
	}

	/// <summary>The orderings and tests the page state machine passes as method groups.</summary>
	private sealed class d
	{
		public static readonly d boq = new d();

		internal int A(PlanPhoto photo) => photo.OrderIndex;

		internal int a(PlanPhoto photo) => photo.OrderIndex;

		internal bool B(PlanPhoto photo) => photo.IsAvatar;

		// pins counted in the page footer: the sheet's own pins, not linked copies or notes
		internal bool c(Pin pin) => !pin.IsLinked && !pin.IsNote;
	}

	/// <summary>The pin whose column settings the task table follows.</summary>
	internal struct PrintFilterContext
	{
		public Pin A;
	}

	private struct QrStampContent
	{
		public bool[,] A;
	}

	// ── the readable methods under the names their callers use ──

	private static void A(Graphics g, Rectangle bounds, string seriesNo, ZalrorenProject project, FloorPlanSheet sheet, int pageNum, out int contentTop, string customHeaderText = "") => RenderSheetBanner(g, bounds, seriesNo, project, sheet, pageNum, out contentTop, customHeaderText);

	private static void DrawPlanPageHeader(Graphics g, Rectangle bounds, string seriesNo, ZalrorenProject project, FloorPlanSheet sheet, int pageNum, out int contentTop, string customHeaderText = "") => RenderSheetBanner(g, bounds, seriesNo, project, sheet, pageNum, out contentTop, customHeaderText);

	private static void DrawPageHeader(Graphics g, Rectangle bounds, ZalrorenProject project, int startY) => RenderBrandBanner(g, bounds, project, startY);

	private static void A(Graphics g, Rectangle bounds, ZalrorenProject project, FloorPlanSheet sheet, int pageNum, string? customCenterText) => RenderFooter(g, bounds, project, sheet, pageNum, customCenterText);

	private static void A(Graphics g, Rectangle rect, int[] colWidths, string[] headers, int y) => DrawTableHeader(g, rect, colWidths, headers, y);

	private static void A(Graphics g, Rectangle rect, FloorPlanSheet sheet, Pin zonePin) => DrawMonochromeZonePlanWithPins(g, rect, sheet, zonePin);

	private static void DrawPinThumb(Graphics g, Rectangle rect, FloorPlanSheet sheet, Pin zonePin) => DrawMonochromeZonePlanWithPins(g, rect, sheet, zonePin);

	private static void A(Graphics g, Rectangle targetRect, Pin parentPin, ZonePhoto targetPhoto) => DrawPinImageSafely(g, targetRect, parentPin, targetPhoto);

	private static int A(Graphics g, int margin, int yPos, int collageDim, Pin zone) => DrawZonePhotoCollage(g, margin, yPos, collageDim, zone);

	private static void DrawPinShape(Graphics g, Rectangle zoneRect, TaskItem task, PinShapeType shapeType, float relX, float relY, float relWidth, float relHeight, List<PointF> points) => DrawPinMarkup(g, zoneRect, task, shapeType, relX, relY, relWidth, relHeight, points);

	private static string A(string relativePath) => ProjectService.ResolveFullPath(relativePath);

	private static bool A(string key, ref PrintFilterContext filter) => IsColumnVisible(key, ref filter);

	private static string A(string key, string defaultTitle, ref PrintFilterContext filter) => GetColumnTitle(key, defaultTitle, ref filter);

	private static void A(Graphics g, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options) => DrawMeetingMinutesHeader(g, bounds, project, options);

	private static void A(Graphics g, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options, int minutes, int startingNumber) => DrawOriginalAatFooter(g, bounds, project, options, minutes, startingNumber);

	private static void a(Graphics g, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options, int page, int startingNumber) => PrintMeetingPageAatLayout(g, bounds, project, options, page, startingNumber);

	private static void A(Graphics g, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options, List<c> rows, bool fillEmptyRows, int pageIndex, int pageCount) => DrawMeetingMinutesTablePage(g, bounds, project, options, rows, fillEmptyRows, pageIndex, pageCount);

	private static void DrawMeetingMinutesPage(Graphics g, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options, List<c> rows, bool fillEmptyRows, int pageIndex, int pageCount) => DrawMeetingMinutesTablePage(g, bounds, project, options, rows, fillEmptyRows, pageIndex, pageCount);

	private static int A(c row) => GetRowHeight(row);

	private static void A(Graphics g, FloorPlanSheet sheet, ZalrorenProject project, InternalInspectionOptions options, Bitmap? floorPlanView, List<InspectionItemRow> rows, int pageNumber, int totalPages, PlanPhoto? curPhoto) => DrawInternalInspectionSheet(g, sheet, project, options, floorPlanView, rows, pageNumber, totalPages, curPhoto);

	private static bool A(Graphics g, Rectangle rect, ZalrorenProject project, FloorPlanSheet plan, List<auv> rows, DateTime scheduleStart, int totalDays, ref int rowIdx, int pageNumber) => DrawPlanPage(g, rect, project, plan, rows, scheduleStart, totalDays, ref rowIdx, pageNumber);

	private static void A(Graphics g, Rectangle bounds, FloorPlanSheet sheet, ZalrorenProject project, Bitmap? floorPlanView, string? imagePath, int totalTasks, int totalPages) => PaintCoverPage(g, bounds, sheet, project, floorPlanView, imagePath, totalTasks, totalPages);

	private static bool A(Graphics g, Rectangle bounds, FloorPlanSheet sheet, ZalrorenProject project, List<(Pin, TaskItem, int)> items, ref int currentRowIndex, int totalPages) => PaintTableHead(g, bounds, sheet, project, items, ref currentRowIndex, totalPages);

	private static void DrawFittedTitle(Graphics g, string text, string fontFamily, float maxSize, float minSize, FontStyle style, Brush brush, RectangleF rect, StringFormat format) => DrawFittedString(g, text, fontFamily, maxSize, minSize, style, brush, rect, format);

	private static void DrawFittedText(Graphics g, string text, string fontFamily, float maxSize, float minSize, FontStyle style, Brush brush, RectangleF rect, StringFormat format) => DrawFittedStringWithEllipsis(g, text, fontFamily, maxSize, minSize, style, brush, rect, format);

	private static bool IsAlertNote(string content) => IsStatusChangeRemark(content);

	private static Bitmap? GetLogoBitmap() => GetAppIconBitmap();

	private static List<c> BuildMeetingMinutesRows(List<FloorPlanSheet> sheets, MeetingMinutesOptions options) => BuildMeetingMinutesLines(sheets, options);

	private static List<List<c>> SplitRowsByCapacity(List<c> rows, int pageContentHeight) => SplitRowsIntoPages(rows, pageContentHeight);
}

/// <summary>Pin and task facts the report pages test.</summary>
internal static class PdfReportModelExtensions
{
	extension(Pin pin)
	{
		// a pin that carries tasks (a card on the task-list pages)
		public bool IsTaskGroup => pin.Tasks.Count > 0;

		// a pin that makes a checklist row when the inspection has no checklist of its own
		public bool IsInspectionItem => !pin.IsLinked && !pin.IsNote;
	}

	extension(TaskItem task)
	{
		public bool IsCompleted => task.Progress >= 100;
	}
}
