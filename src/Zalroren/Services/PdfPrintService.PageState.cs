using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Zalroren.Models;

namespace Zalroren.Services;

public partial class PdfPrintService
{
	/// <summary>
	/// The page state of one combined report (OnQueryPageSettings / OnPrintPage are in PdfPrintService.Closures.cs):
	/// the meeting minutes first, then for each sheet the sections in the order of PrintSection, each
	/// section entered only when its option is on and it has rows.
	/// </summary>
	private sealed partial class f
	{
		public PdfPrintService brz = null!;
		public PdfExportOptions bry = null!;
		public ZalrorenProject bsa = null!;
		// plan (photo) view of a sheet, and the view the internal inspection sheet shows
		public Func<FloorPlanSheet, PlanPhoto?, Bitmap?>? bsb;
		public Func<FloorPlanSheet, PlanPhoto?, Bitmap?>? bsd;
		// called after a plan page is drawn (plan rectangle, page bounds, sheet, photo, page number)
		public Action<Graphics, Rectangle, Rectangle, FloorPlanSheet, PlanPhoto?, int>? bsc;

		public List<FloorPlanSheet> bsm = new List<FloorPlanSheet>();
		public int bse;
		public PrintSection bsn;
		public int bsf;
		public int bsg;
		public int bsh;

		public List<auu> bsu = new List<auu>();
		public int bsv;

		public List<auv> bss = new List<auv>();
		public DateTime bst;
		public int F;
		public int e;

		public List<auw> bsr = new List<auw>();
		public int bsi;
		public int bsj;
		public int bsk;

		public List<auw> bsq = new List<auw>();
		public int D;
		public int bsl;
		public int d;

		public List<(Pin, TaskItem, int)>? bsp;
		public int E;

		// meeting minutes: on, page index, page count, table chunks
		public bool bsw;
		public int g;
		public int H;
		public List<List<PdfPrintService.c>>? bsy;

		public PaperSize? bsx;
		public Dictionary<FloorPlanSheet, List<InspectionItemRow>>? bsz;

		// page number, estimated page count
		public int G;
		public int h;

		// Stays on the current section while it has pages left, else enters the next one (or ends)
		internal void a()
		{
			while (bse < bsm.Count)
			{
				var sheet = bsm[bse];
				sheet.EnsurePhotosInitialized();
				switch (bsn)
				{
					case PrintSection.PhotoReport:
						if (bry.IncludeGeneralReport) return;
						c(sheet);
						break;
					case PrintSection.SheetItems:
						if (bsv < bsu.Count) return;
						b(sheet);
						break;
					case PrintSection.InternalInspection:
						if (bry.InternalInspectionOptions?.Enabled ?? false) return;
						C(sheet);
						break;
					case PrintSection.DatedItems:
						if (e < bss.Count) return;
						B(sheet);
						break;
					case PrintSection.TaskTable:
						if (bsi < bsr.Count) return;
						a(sheet);
						break;
					case PrintSection.TaskDetailTable:
						if (D < bsq.Count) return;
						A(sheet);
						break;
					default:
						if (bry.IncludePunchList) return;
						A();
						break;
				}
			}
		}

		// After the photo pages: the task list
		internal void c(FloorPlanSheet sheet)
		{
			// bsf is cleared when leaving the photo pages, so the next use starts from zero.
			bsf = 0;
			if (bry.IncludeGeneralReport && bry.IncludeTasks)
			{
				bsu = PdfPrintService.A(sheet);
				bsv = 0;
				// An empty list skips the section instead of entering it with nothing to print.
				if (bsu.Count > 0)
				{
					bsn = PrintSection.SheetItems;
					return;
				}
			}
			b(sheet);
		}

		// The internal inspection sheets
		internal void b(FloorPlanSheet sheet)
		{
			if (bry.InternalInspectionOptions?.Enabled ?? false)
			{
				bsg = 0;
				bsh = 0;
				bsn = PrintSection.InternalInspection;
				return;
			}
			C(sheet);
		}

		// The Gantt chart
		internal void C(FloorPlanSheet sheet)
		{
			if (bry.IncludeGeneralReport && bry.IncludeGantt)
			{
				bss = PdfPrintService.a(sheet);
				e = 0;
				if (bss.Count > 0)
				{
					// bst and F are the chart's first day and day count. They are fixed once per
					// sheet and shared by all of its chart pages.
					PdfPrintService.A(bss, out bst, out F);
					bsn = PrintSection.DatedItems;
					return;
				}
			}
			B(sheet);
		}

		// The tasks by work type
		internal void B(FloorPlanSheet sheet)
		{
			if (bry.IncludeGeneralReport && bry.GroupByWorkType)
			{
				bsr = PdfPrintService.B(sheet);
				bsi = 0;
				bsj = 0;
				bsk = 0;
				if (bsr.Count > 0)
				{
					bsn = PrintSection.TaskTable;
					return;
				}
			}
			a(sheet);
		}

		// The tasks by assignee
		internal void a(FloorPlanSheet sheet)
		{
			if (bry.IncludeGeneralReport && bry.GroupByAssignee)
			{
				bsq = PdfPrintService.b(sheet);
				D = 0;
				bsl = 0;
				d = 0;
				if (bsq.Count > 0)
				{
					bsn = PrintSection.TaskDetailTable;
					return;
				}
			}
			A(sheet);
		}

		// The punch list: a cover page, then its table
		internal void A(FloorPlanSheet sheet)
		{
			// This section is entered whenever the option is on, without looking at how many rows
			// PunchListItems returned.
			if (bry.IncludePunchList)
			{
				bsp = PunchListItems(sheet);
				E = 0;
				bsn = PrintSection.PinTaskCover;
				return;
			}
			A();
		}

		// The next sheet, from its photo pages on
		internal void A()
		{
			// Every cursor is cleared so that no page position from the previous sheet carries
			// into the next one. bsp is dropped so it is rebuilt for the new sheet.
			bse++;
			bsn = PrintSection.PhotoReport;
			bsf = 0;
			bsg = 0;
			bsh = 0;
			bsv = 0;
			e = 0;
			bsi = 0;
			bsj = 0;
			bsk = 0;
			D = 0;
			bsl = 0;
			d = 0;
			E = 0;
			bsp = null;
			// Past the last sheet nothing is entered, and the caller's loop ends on bse.
			if (bse < bsm.Count)
			{
				a();
			}
		}
	}
}
