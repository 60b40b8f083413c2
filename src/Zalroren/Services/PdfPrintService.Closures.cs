/*
 * Prints a multi-section report one page at a time through System.Drawing.Printing events, where
 * each PrintPage call draws one page and sets HasMorePages to request another. The nested class f
 * keeps its position in fields across calls: an optional run of portrait pages while bsw is set
 * and g is below H, then landscape pages for each entry of bsm indexed by bse, chosen by the
 * current PrintSection in bsn. OnQueryPageSettings runs before each page and tests the same state,
 * so the page setup and the drawing stay in step. Smaller job classes keep their own counters for
 * single-purpose print runs. Small match classes hold one captured task or pin for use as
 * comparison predicates.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Linq;
using Zalroren.Models;

namespace Zalroren.Services;

public partial class PdfPrintService
{
	/// <summary>
	/// 列印頁面區段
	/// </summary>
	private enum PrintSection
	{
		/// <summary>
		/// PinTaskCover lasts one page: OnPrintPage switches bsn to PinTaskTable right after
		/// drawing it.
		/// </summary>
		PhotoReport,
		SheetItems,
		InternalInspection,
		DatedItems,
		TaskTable,
		TaskDetailTable,
		PinTaskCover,
		PinTaskTable
	}

	private sealed partial class f
	{
		/// <summary>
		/// Picks paper, orientation and margins for the coming page in three cases: portrait with
		/// 40-unit margins for the leading run, landscape with 20-unit margins for
		/// InternalInspection, and landscape with 40-unit margins otherwise. A non-null bsx
		/// overrides the paper size in every case.
		/// </summary>
		internal void OnQueryPageSettings(object sender, QueryPageSettingsEventArgs args)
		{
			// This test must match the one in OnPrintPage; otherwise a portrait-drawn page would
			// be laid out on landscape paper, or the reverse.
			if (bsw && g < H)
			{
				if (bsx != null)
				{
					args.PageSettings.PaperSize = bsx;
				}
				args.PageSettings.Landscape = false;
				args.PageSettings.Margins = new Margins(40, 40, 40, 40);
				return;
			}

			if (bsn == PrintSection.InternalInspection)
			{
				if (bsx != null)
				{
					args.PageSettings.PaperSize = bsx;
				}
				else
				{
					// Only this branch supplies a fallback size; PaperSize takes hundredths of an
					// inch, so this is 8.27 by 11.69 inches. The other branches keep the current
					// paper when bsx is null.
					args.PageSettings.PaperSize = new PaperSize(aua.ben.CU(), 827, 1169);
				}
				args.PageSettings.Landscape = true;
				args.PageSettings.Margins = new Margins(20, 20, 20, 20);
				return;
			}

			if (bsx != null)
			{
				args.PageSettings.PaperSize = bsx;
			}
			args.PageSettings.Landscape = true;
			args.PageSettings.Margins = new Margins(40, 40, 40, 40);
		}

		/// <summary>
		/// The cancellation check comes first, then the leading portrait run, then one page of the
		/// current sheet section. HasMorePages is recomputed from bse and bsm at the end.
		/// </summary>
		internal void OnPrintPage(object sender, PrintPageEventArgs args)
		{
			// A null cancellation callback yields false through the null-conditional and ??
			// operators, so printing continues.
			if (brz.IsCancellationRequested?.Invoke() ?? false)
			{
				args.Cancel = true;
				args.HasMorePages = false;
				return;
			}

			// G grows by one on every page call and h is raised to match it, so the first number
			// passed to bnj never exceeds the second.
			G++;
			if (G > h)
			{
				h = G;
			}

			if (bsw && g < H)
			{
				args.PageSettings.Landscape = false;
				var meetingBounds = new Rectangle(40, 36, 747, 1097);
				var meetingGraphics = args.Graphics!;
				meetingGraphics.SmoothingMode = SmoothingMode.HighQuality;
				meetingGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				meetingGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				brz.bnj?.Invoke(G, h, $"{aua.ben.asA()}{g + 1}{aua.ben.IK()}{H}{aua.ben.asa()}");
				// The first portrait page uses a and consumes no chunk, so later pages read chunk
				// g - 1. With H = 4, g = 1..3 read chunks 0..2, and g = 3 is the last page.
				if (g == 0)
				{
					PdfPrintService.a(meetingGraphics, meetingBounds, bsa, bry.MeetingMinutesOptions, 1, H);
				}
				else
				{
					int chunkIndex = g - 1;
					bool isLastPage = g == H - 1;
					// A null or too-short bsy gives an empty chunk instead of an index error.
					var chunk = bsy != null && chunkIndex < bsy.Count ? bsy[chunkIndex] : new List<PdfPrintService.c>();
					PdfPrintService.A(meetingGraphics, meetingBounds, bsa, bry.MeetingMinutesOptions, chunk, isLastPage, g + 1, H);
				}
				g++;
				if (g < H)
				{
					args.HasMorePages = true;
					return;
				}
				// After the last portrait page, printing continues only if sheet pages remain;
				// otherwise the job ends there.
				if (bse < bsm.Count)
				{
					args.HasMorePages = true;
					return;
				}
				args.HasMorePages = false;
				return;
			}

			// The bse bounds check comes after a(), so it sees whatever a() leaves in bse.
			a();
			if (bse >= bsm.Count)
			{
				args.HasMorePages = false;
				return;
			}

			args.PageSettings.Landscape = true;
			var sheet = bsm[bse];
			sheet.EnsurePhotosInitialized();
			var graphics = args.Graphics!;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			// The drawing area is the portrait rectangle turned on its side, to match the
			// landscape setting above.
			var bounds = new Rectangle(40, 40, 1089, 747);

			switch (bsn)
			{
				case PrintSection.PhotoReport:
					// With the general report off, c(sheet) runs and nothing is drawn on this
					// page.
					if (!bry.IncludeGeneralReport)
					{
						c(sheet);
						args.HasMorePages = bse < bsm.Count;
					}
					else
					{
						sheet.EnsurePhotosInitialized();
						var photos = sheet.Photos.OrderBy(PdfPrintService.d.boq.A).ToList();
						if (bry.ExportAvatarOnly)
						{
							var avatar = sheet.GetAvatarPhoto() ?? photos.FirstOrDefault();
							photos = avatar == null ? new List<PlanPhoto>() : new List<PlanPhoto> { avatar };
						}
						// bsf indexes the current photo within the sheet. A sheet with no photos
						// still gets one page: photo is null, the label reads 1 of 1, and the
						// image path falls back to the sheet's own image.
						var photo = photos.Count > 0 && bsf < photos.Count ? photos[bsf] : null;
						var photoImage = photo != null ? bsb?.Invoke(sheet, photo) : null;
						var imagePath = photo != null && !string.IsNullOrEmpty(photo.ImagePath)
							? ProjectService.ResolveFullPath(photo.ImagePath)
							: string.IsNullOrEmpty(sheet.ImagePath) ? null : ProjectService.ResolveFullPath(sheet.ImagePath);
						int photoNumber = photos.Count > 0 ? bsf + 1 : 1;
						int photoCount = Math.Max(1, photos.Count);
						string progressText = !LocalizationService.IsEnglish
							? $"{aua.ben.asB()}{sheet.Name}{aua.ben.db()}{photoNumber}{aua.ben.IK()}{photoCount}{aua.ben.asb()}"
							: $"{aua.ben.asC()}{sheet.Name}{aua.ben.db()}{photoNumber}{aua.ben.IK()}{photoCount}{aua.ben.asb()}";
						brz.bnj?.Invoke(G, h, progressText);
						var pageTitle = photo?.Name ?? sheet.Name;
						var footerText = $"{aua.ben.PY()}{pageTitle}{aua.ben.db()}{photoNumber}{aua.ben.IK()}{photoCount}{aua.ben.asc()}{sheet.Pins.Count(PdfPrintService.d.boq.c)}";
						PdfPrintService.A(graphics, bounds, args.PageBounds, sheet, bsa, photo, photoImage, imagePath, photoNumber, photoCount, G, bsc);
						PdfPrintService.A(graphics, bounds, bsa, sheet, G, footerText);
						// Example: with 3 photos and bsf = 2, the page reads 3 of 3, bsf becomes
						// 3, and it is reset to 0 before c(sheet) runs.
						bsf++;
						if (photos.Count == 0 || bsf >= photos.Count)
						{
							bsf = 0;
							c(sheet);
						}
						args.HasMorePages = bse < bsm.Count;
					}
					break;
				case PrintSection.SheetItems:
				{
					string progressText = LocalizationService.IsEnglish
						? aua.ben.asd() + sheet.Name + aua.ben.Qc()
						: aua.ben.asD() + sheet.Name + aua.ben.Qc();
					brz.bnj?.Invoke(G, h, progressText);
					// bsv is passed by ref so the drawing call can carry its position to the next
					// page. A false return means the sheet's items are done.
					bool hasMore = PdfPrintService.A(graphics, bounds, sheet, bsa, bsu, ref bsv, G);
					PdfPrintService.A(graphics, bounds, bsa, sheet, G, (string?)null);
					// When the items are done, b(sheet) runs first and then a(), in that order.
					if (!hasMore)
					{
						b(sheet);
						a();
					}
					args.HasMorePages = bse < bsm.Count;
					break;
				}
				// Each photo gets every row page, so the page count is the product. Example: 50
				// rows and 2 photos give 3 row pages and 6 pages in all; bsg = 1 with bsh = 2 is
				// page 6 and shows rows 48 and 49.
				case PrintSection.InternalInspection:
				{
					sheet.EnsurePhotosInitialized();
					var sortedPhotos = sheet.Photos.OrderBy(PdfPrintService.d.boq.a).ToList();
					List<PlanPhoto> inspectionPhotos;
					// In avatar-only mode the fallback is the first sorted photo, then no photo at
					// all.
					if (bry.InternalInspectionOptions?.ExportAvatarOnly ?? false)
					{
						var avatar = sheet.GetAvatarPhoto();
						if (avatar != null)
						{
							inspectionPhotos = new List<PlanPhoto> { avatar };
						}
						else if (sortedPhotos.Count > 0)
						{
							inspectionPhotos = new List<PlanPhoto> { sortedPhotos[0] };
						}
						else
						{
							inspectionPhotos = new List<PlanPhoto>();
						}
					}
					else
					{
						inspectionPhotos = sortedPhotos;
					}
					// inspectionPhoto can be null here, and it is still passed to bsd below.
					var inspectionPhoto = inspectionPhotos.Count > 0 && bsg < inspectionPhotos.Count ? inspectionPhotos[bsg] : null;
					// A sheet with no entry in bsz gets no rows and still prints one page.
					var rows = bsz != null && bsz.ContainsKey(sheet) ? bsz[sheet] : new List<InspectionItemRow>();
					int rowsPerPage = 24;
					int rowPages = Math.Max(1, (int)Math.Ceiling((double)rows.Count / rowsPerPage));
					int photoPages = Math.Max(1, inspectionPhotos.Count);
					int totalPages = photoPages * rowPages;
					int pageNumber = bsg * rowPages + bsh + 1;
					var thumbnail = bsd?.Invoke(sheet, inspectionPhoto!);
					int rowStart = bsh * rowsPerPage;
					// rowTake is zero or less when rows is empty, which gives an empty page of
					// rows.
					int rowTake = Math.Min(rowsPerPage, rows.Count - rowStart);
					var pageRows = rowTake > 0 ? rows.GetRange(rowStart, rowTake) : new List<InspectionItemRow>();
					string photoLabel = inspectionPhoto == null || string.IsNullOrWhiteSpace(inspectionPhoto.Name)
						? $"{aua.ben.abD()}{bsg + 1}"
						: inspectionPhoto.Name;
					brz.bnj?.Invoke(G, h, $"{aua.ben.asE()}{sheet.Name}{aua.ben.ol()}{photoLabel}{aua.ben.ase()}{pageNumber}{aua.ben.IK()}{totalPages}{aua.ben.asb()}");
					PdfPrintService.A(graphics, sheet, bsa, bry.InternalInspectionOptions, thumbnail, pageRows, pageNumber, totalPages, inspectionPhoto);
					// bsh advances first and rolls into bsg. Once bsg also wraps, both are zero
					// again, C(sheet) runs and then a().
					bsh++;
					if (bsh >= rowPages)
					{
						bsh = 0;
						bsg++;
						if (bsg >= photoPages)
						{
							bsg = 0;
							C(sheet);
							a();
						}
					}
					args.HasMorePages = bse < bsm.Count;
					break;
				}
				case PrintSection.DatedItems:
				{
					string progressText = LocalizationService.IsEnglish
						? aua.ben.asf() + sheet.Name + aua.ben.Qc()
						: aua.ben.asF() + sheet.Name + aua.ben.Qc();
					brz.bnj?.Invoke(G, h, progressText);
					// e carries the position across pages. When done, only B(sheet) runs, with no
					// a() call as in SheetItems.
					bool hasMore = PdfPrintService.A(graphics, bounds, bsa, sheet, bss, bst, F, ref e, G);
					PdfPrintService.A(graphics, bounds, bsa, sheet, G, (string?)null);
					if (!hasMore)
					{
						B(sheet);
					}
					args.HasMorePages = bse < bsm.Count;
					break;
				}
				case PrintSection.TaskTable:
				{
					string progressText = LocalizationService.IsEnglish
						? aua.ben.asg() + sheet.Name + aua.ben.Qc()
						: aua.ben.asG() + sheet.Name + aua.ben.Qc();
					brz.bnj?.Invoke(G, h, progressText);
					// KanbanFormat selects the drawing overload; both share the bsi position, and
					// the table form also carries bsj and bsk.
					bool hasMore = bry.KanbanFormat
						? PdfPrintService.A(graphics, bounds, bsa, sheet, bsr, ref bsi, G, true)
						: PdfPrintService.A(graphics, bounds, bsa, sheet, bsr, ref bsi, G, ref bsj, ref bsk);
					PdfPrintService.A(graphics, bounds, bsa, sheet, G, (string?)null);
					if (!hasMore)
					{
						a(sheet);
					}
					args.HasMorePages = bse < bsm.Count;
					break;
				}
				case PrintSection.TaskDetailTable:
				{
					string progressText = LocalizationService.IsEnglish
						? aua.ben.ash() + sheet.Name + aua.ben.Qc()
						: aua.ben.asH() + sheet.Name + aua.ben.Qc();
					brz.bnj?.Invoke(G, h, progressText);
					// Same pattern as TaskTable, with D as the shared position and bsl and d for
					// the table form.
					bool hasMore = bry.KanbanFormat
						? PdfPrintService.A(graphics, bounds, bsa, sheet, bsq, ref D, G, false)
						: PdfPrintService.a(graphics, bounds, bsa, sheet, bsq, ref D, G, ref bsl, ref d);
					PdfPrintService.A(graphics, bounds, bsa, sheet, G, (string?)null);
					if (!hasMore)
					{
						A(sheet);
					}
					args.HasMorePages = bse < bsm.Count;
					break;
				}
				case PrintSection.PinTaskCover:
				{
					string progressText = LocalizationService.IsEnglish
						? aua.ben.asi() + sheet.Name + aua.ben.Qc()
						: aua.ben.asI() + sheet.Name + aua.ben.Qc();
					brz.bnj?.Invoke(G, h, progressText);
					// Uses the first photo matching boq.B, then any first photo, then the sheet
					// image path. No image is fetched when bsb is null.
					var coverPhoto = sheet.Photos.FirstOrDefault(PdfPrintService.d.boq.B) ?? sheet.Photos.FirstOrDefault();
					var coverImage = coverPhoto != null && bsb != null ? bsb(sheet, coverPhoto) : null;
					var coverPath = coverPhoto != null && !string.IsNullOrEmpty(coverPhoto.ImagePath)
						? ProjectService.ResolveFullPath(coverPhoto.ImagePath)
						: string.IsNullOrEmpty(sheet.ImagePath) ? null : ProjectService.ResolveFullPath(sheet.ImagePath);
					int pinTaskCount = bsp?.Count ?? 0;
					PdfPrintService.A(graphics, bounds, sheet, bsa, coverImage, coverPath, pinTaskCount, G);
					PdfPrintService.A(graphics, bounds, bsa, sheet, G, (string?)null);
					bsn = PrintSection.PinTaskTable;
					// bse is unchanged here, so the final assignment after the switch still asks
					// for the table page.
					args.HasMorePages = true;
					break;
				}
				case PrintSection.PinTaskTable:
				{
					string progressText = LocalizationService.IsEnglish
						? aua.ben.asj() + sheet.Name + aua.ben.Qc()
						: aua.ben.asJ() + sheet.Name + aua.ben.Qc();
					brz.bnj?.Invoke(G, h, progressText);
					// A null bsp is drawn as an empty list, and E carries the row position. A()
					// runs when the table is done.
					bool hasMore = PdfPrintService.A(graphics, bounds, sheet, bsa, bsp ?? new List<(Pin, TaskItem, int)>(), ref E, G);
					PdfPrintService.A(graphics, bounds, bsa, sheet, G, (string?)null);
					if (!hasMore)
					{
						A();
					}
					args.HasMorePages = bse < bsm.Count;
					break;
				}
				default:
					args.HasMorePages = false;
					break;
			}

			// This final assignment decides HasMorePages whatever each case set above.
			args.HasMorePages = bse < bsm.Count;
		}
	}

	/// <summary>
	/// Holds one task for a predicate that is true when a candidate's Id equals that task's
	/// PredecessorTaskId.
	/// </summary>
	private sealed class PredecessorTaskMatch
	{
		public TaskItem Task = null!;

		internal bool IsPredecessor(TaskItem candidate)
		{
			return candidate.Id == Task.PredecessorTaskId;
		}
	}

	/// <summary>
	/// Holds one task for a predicate that is true when a candidate's Id equals that task's
	/// ParentTaskId.
	/// </summary>
	private sealed class ParentTaskMatch
	{
		public TaskItem Task = null!;

		internal bool IsParent(TaskItem candidate)
		{
			return candidate.Id == Task.ParentTaskId;
		}
	}

	/// <summary>
	/// Holds two pins for two predicates; btc, btd, A and a only forward to the named members.
	/// </summary>
	private sealed class LinkedPinNoteMatch
	{
		public Pin SourcePin = null!;
		public Pin NotePin = null!;
		internal Pin btc { get => SourcePin; set => SourcePin = value; }
		internal Pin btd { get => NotePin; set => NotePin = value; }
		internal bool A(Pin candidate) => IsLinkedPin(candidate);
		internal bool a(Pin candidate) => HasNote(candidate);

		internal bool IsLinkedPin(Pin candidate)
		{
			// SourcePin must have a LinkedPinId; reading Value of an empty nullable throws
			// InvalidOperationException.
			return candidate.Id == SourcePin.LinkedPinId!.Value;
		}

		internal bool HasNote(Pin candidate)
		{
			// Matches NotePin itself or any pin linking to it, but only when that pin has
			// non-blank note text.
			return (candidate.LinkedPinId == NotePin.Id || candidate.Id == NotePin.Id)
				&& !string.IsNullOrWhiteSpace(candidate.NoteContent);
		}
	}

	/// <summary>
	/// Holds one pin for a predicate matching the pin itself, the pin it links to, and any pin
	/// linking to it. Two pins that link to the same third pin do not match each other through this
	/// test.
	/// </summary>
	private sealed class PinGroupMatch
	{
		public Pin Pin = null!;

		internal bool IsInGroup(Pin candidate)
		{
			if (candidate.Id == Pin.Id)
			{
				return true;
			}
			if (Pin.LinkedPinId.HasValue && candidate.Id == Pin.LinkedPinId.Value)
			{
				return true;
			}
			if (candidate.LinkedPinId.HasValue)
			{
				return candidate.LinkedPinId.Value == Pin.Id;
			}
			return false;
		}
	}

	/// <summary>
	/// Scales coordinates in the 0 to 1 range into Bounds; Map and MapPoint compute the same
	/// result. Example: Bounds (40, 40, 1000, 500) and point (0.5, 0.2) give (540, 140).
	/// </summary>
	private sealed class RectanglePointMapper
	{
		public Rectangle Bounds;

		internal PointF Map(PointF point)
		{
			return new PointF(Bounds.Left + point.X * Bounds.Width, Bounds.Top + point.Y * Bounds.Height);
		}

		internal PointF MapPoint(PointF point)
		{
			return new PointF(Bounds.Left + point.X * Bounds.Width, Bounds.Top + point.Y * Bounds.Height);
		}
	}

	/// <summary>
	/// Prints a cover page and then table pages for one sheet, using the printer's margin bounds.
	/// PageNumber starts from whatever the caller set and rises after every page.
	/// </summary>
	private sealed class SheetPinTaskPrintJob
	{
		public Func<FloorPlanSheet, Bitmap>? GetSheetImage;
		public ZalrorenProject Project = null!;
		public bool CoverPrinted;
		public FloorPlanSheet Sheet = null!;
		public List<(Pin, TaskItem, int)> PinTasks = null!;
		public int PageNumber;
		public int RowIndex;

		internal void OnPrintPage(object sender, PrintPageEventArgs args)
		{
			var graphics = args.Graphics!;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			var bounds = args.MarginBounds;

			if (!CoverPrinted)
			{
				var sheetImage = GetSheetImage?.Invoke(Sheet);
				var imagePath = string.IsNullOrEmpty(Sheet.ImagePath) ? null : ProjectService.ResolveFullPath(Sheet.ImagePath);
				PdfPrintService.A(graphics, bounds, Sheet, Project, sheetImage, imagePath, PinTasks.Count, PageNumber);
				PdfPrintService.A(graphics, bounds, Project, Sheet, PageNumber, (string?)null);
				PageNumber++;
				CoverPrinted = true;
				// With no pin tasks the job ends after the cover.
				args.HasMorePages = PinTasks.Count > 0;
				return;
			}

			// RowIndex is passed by ref, so each call resumes where the last page stopped.
			bool hasMore = PdfPrintService.A(graphics, bounds, Sheet, Project, PinTasks, ref RowIndex, PageNumber);
			PdfPrintService.A(graphics, bounds, Project, Sheet, PageNumber, (string?)null);
			PageNumber++;
			args.HasMorePages = hasMore;
		}
	}

	/// <summary>
	/// Prints a first page from a and then one page per chunk. PageNumber must be zero when
	/// printing starts, because it is incremented before drawing and the first call has to see 1.
	/// </summary>
	private sealed class MeetingMinutesPrintJob
	{
		public PdfPrintService Service = null!;
		public ZalrorenProject Project = null!;
		public MeetingMinutesOptions Options = null!;
		public int PageNumber;
		public int TotalPages;
		public List<List<c>> PageChunks = null!;

		internal void OnPrintPage(object sender, PrintPageEventArgs args)
		{
			var graphics = args.Graphics!;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

			PageNumber++;
			Service.bnj?.Invoke(PageNumber, TotalPages, $"{aua.ben.asA()}{PageNumber}{aua.ben.IK()}{TotalPages}{aua.ben.Qc()}");

			var bounds = new Rectangle(40, 36, 747, 1097);
			if (PageNumber == 1)
			{
				PdfPrintService.a(graphics, bounds, Project, Options, 1, TotalPages);
				args.HasMorePages = PageNumber < TotalPages;
				return;
			}

			// Page 2 reads chunk 0. With TotalPages = 3, pages 2 and 3 read chunks 0 and 1, and
			// page 3 is the last page.
			int chunkIndex = PageNumber - 2;
			var chunk = chunkIndex < PageChunks.Count ? PageChunks[chunkIndex] : new List<c>();
			bool isLastPage = PageNumber == TotalPages;
			PdfPrintService.A(graphics, bounds, Project, Options, chunk, isLastPage, PageNumber, TotalPages);
			args.HasMorePages = PageNumber < TotalPages;
		}
	}

	/// <summary>
	/// Holds one pin for a predicate matching the pin it links to. That pin must have a
	/// LinkedPinId, or reading Value throws.
	/// </summary>
	private sealed class LinkedPinMatch
	{
		public Pin Pin = null!;

		internal bool IsLinkedPin(Pin candidate)
		{
			return candidate.Id == Pin.LinkedPinId!.Value;
		}
	}

	/// <summary>
	/// Matches the held pin or any pin linking to it, only when that pin has non-blank note text.
	/// </summary>
	private sealed class PinNoteMatch
	{
		public Pin Pin = null!;

		internal bool HasNote(Pin candidate)
		{
			return (candidate.LinkedPinId == Pin.Id || candidate.Id == Pin.Id)
				&& !string.IsNullOrWhiteSpace(candidate.NoteContent);
		}
	}

	/// <summary>
	/// Pairs the held pin with each task passed in, giving tuples that share one pin.
	/// </summary>
	private sealed class PinTaskPairing
	{
		public Pin Pin = null!;

		internal (Pin, TaskItem) Pair(TaskItem task)
		{
			return (Pin, task);
		}
	}

	/// <summary>
	/// Prints each sheet's inspection rows, RowsPerPage rows per page, without photos. The
	/// short-named properties and methods only forward to the named members. Sheets must be
	/// non-empty, and every sheet must be a key in RowsBySheet, or the indexers throw.
	/// </summary>
	private sealed class InternalInspectionPrintJob
	{
		public PdfPrintService Service = null!;
		public Func<FloorPlanSheet, Bitmap>? GetSheetImage;
		public ZalrorenProject Project = null!;
		public InternalInspectionOptions Options = null!;
		public Dictionary<FloorPlanSheet, List<InspectionItemRow>> RowsBySheet = null!;
		public int RowsPerPage;
		public int PageNumber;
		public int SheetIndex;
		public int RowPageIndex;
		public int TotalPages;
		public List<FloorPlanSheet> Sheets = null!;
		internal PdfPrintService btu { get => Service; set => Service = value; }
		internal Func<FloorPlanSheet, Bitmap>? btv { get => GetSheetImage; set => GetSheetImage = value; }
		internal ZalrorenProject btw { get => Project; set => Project = value; }
		internal InternalInspectionOptions btx { get => Options; set => Options = value; }
		internal Dictionary<FloorPlanSheet, List<InspectionItemRow>> bty { get => RowsBySheet; set => RowsBySheet = value; }
		internal int btz { get => RowsPerPage; set => RowsPerPage = value; }
		internal List<FloorPlanSheet> bua { get => Sheets; set => Sheets = value; }
		internal int C { get => TotalPages; set => TotalPages = value; }
		internal int a { get => PageNumber; set => PageNumber = value; }
		internal int B { get => SheetIndex; set => SheetIndex = value; }
		internal int b { get => RowPageIndex; set => RowPageIndex = value; }
		internal int A(FloorPlanSheet sheet) => GetPageCount(sheet);
		internal void A(object sender, PrintEventArgs args) => OnBeginPrint(sender, args);
		internal void A(object sender, PrintPageEventArgs args) => OnPrintPage(sender, args);

		internal int GetPageCount(FloorPlanSheet sheet)
		{
			// Example: 30 rows at 24 per page give 2 pages, and 0 rows still give 1.
			return Math.Max(1, (int)Math.Ceiling((double)RowsBySheet[sheet].Count / RowsPerPage));
		}

		/// <summary>
		/// Resets the counters so the same job can be printed again from the start.
		/// </summary>
		internal void OnBeginPrint(object sender, PrintEventArgs args)
		{
			PageNumber = 0;
			SheetIndex = 0;
			RowPageIndex = 0;
		}

		internal void OnPrintPage(object sender, PrintPageEventArgs args)
		{
			if (Service.IsCancellationRequested?.Invoke() ?? false)
			{
				args.Cancel = true;
				args.HasMorePages = false;
				return;
			}

			PageNumber++;
			Service.bnj?.Invoke(PageNumber, TotalPages, $"{aua.ben.asK()}{PageNumber}{aua.ben.IK()}{TotalPages}{aua.ben.Qc()}");

			var graphics = args.Graphics!;
			graphics.SmoothingMode = SmoothingMode.HighQuality;
			graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

			var sheet = Sheets[SheetIndex];
			var rows = RowsBySheet[sheet];
			int sheetPages = Math.Max(1, (int)Math.Ceiling((double)rows.Count / RowsPerPage));
			var sheetImage = GetSheetImage?.Invoke(sheet);
			int rowStart = RowPageIndex * RowsPerPage;
			int rowTake = Math.Min(RowsPerPage, rows.Count - rowStart);
			var pageRows = rowTake > 0 ? rows.GetRange(rowStart, rowTake) : new List<InspectionItemRow>();
			// The page number drawn counts pages within the sheet, while the progress callback
			// above uses the job-wide PageNumber and TotalPages.
			PdfPrintService.A(graphics, sheet, Project, Options, sheetImage, pageRows, RowPageIndex + 1, sheetPages, (PlanPhoto?)null);

			// The row page advances first and rolls over into the next sheet. The job ends after
			// the last row page of the last sheet.
			RowPageIndex++;
			if (RowPageIndex >= sheetPages)
			{
				RowPageIndex = 0;
				SheetIndex++;
			}
			args.HasMorePages = SheetIndex < Sheets.Count;
		}
	}
}
