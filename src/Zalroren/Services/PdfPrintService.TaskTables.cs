/*
 * Draws the grouped task pages of the report, one page per call, from a flat list of auw rows. In
 * that list a group header (auw.A.A) is followed by pin headers (A.a), task rows (A.B) and an
 * end-of-group row (A.b). Both the table routine and the card routine first draw
 * DrawGroupedTaskPageHead, then walk the rows from rowIndex and advance it after each row they
 * place. When a row does not fit they return true with rowIndex still on that row, so a later call
 * goes on from there on a fresh page. The table carries the group number and task count through
 * ref parameters, while the cards recount group headers. byWorkType picks the titles, labels and
 * accent colour, and decides whether assignee or work type fills the extra column.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Zalroren.Models;

namespace Zalroren.Services;

/// <summary>
/// The pages of the tasks grouped by work type (TaskTable) and by assignee (TaskDetailTable), from the rows of
/// B(sheet) / b(sheet): a table, or cards when the report is in Kanban format. Each call draws one page and
/// returns true while rows are left for the next page.
/// </summary>
public partial class PdfPrintService
{
	// Tasks by work type, as a table. groupNumber/taskNumber carry the group's number and the task count of the
	// group over page breaks.
	private static bool A(Graphics g, Rectangle bounds, ZalrorenProject project, FloorPlanSheet sheet, List<auw> rows, ref int rowIndex, int pageNumber, ref int groupNumber, ref int taskNumber)
	{
		// Groups by work type, so the extra column of each task row shows the assignee.
		return DrawGroupedTaskTable(g, bounds, project, sheet, rows, ref rowIndex, pageNumber, ref groupNumber, ref taskNumber, true);
	}

	// Tasks by assignee, as a table
	private static bool a(Graphics g, Rectangle bounds, ZalrorenProject project, FloorPlanSheet sheet, List<auw> rows, ref int rowIndex, int pageNumber, ref int groupNumber, ref int taskNumber)
	{
		// Groups by assignee, so the extra column of each task row shows the work type.
		return DrawGroupedTaskTable(g, bounds, project, sheet, rows, ref rowIndex, pageNumber, ref groupNumber, ref taskNumber, false);
	}

	/// <summary>
	/// The page head hands this title to the banner together with the sheet name, and the trailing
	/// dash separates the two.
	/// </summary>
	private static string GroupedTaskTitle(bool byWorkType) => byWorkType
		? (LocalizationService.IsEnglish ? "TASKS BY WORK TYPE –" : "PHÂN LOẠI CÔNG VIỆC THEO LOẠI –")
		: (LocalizationService.IsEnglish ? "TASKS BY ASSIGNEE –" : "PHÂN LOẠI CÔNG VIỆC THEO NGƯỜI PHỤ TRÁCH –");

	/// <summary>
	/// A blank or whitespace key gets a placeholder for tasks with no work type or assignee; for
	/// example, an empty key grouped by work type in English becomes "Unclassified".
	/// </summary>
	private static string GroupedTaskKey(string key, bool byWorkType) => !string.IsNullOrWhiteSpace(key)
		? key
		: byWorkType
			? (LocalizationService.IsEnglish ? "Unclassified" : "Chưa phân loại")
			: (LocalizationService.IsEnglish ? "Unassigned" : "Chưa phân công");

	// Title, summary line and rule of a grouped task page; returns the top of the content
	private static int DrawGroupedTaskPageHead(Graphics g, Rectangle bounds, ZalrorenProject project, FloorPlanSheet sheet, List<auw> rows, int pageNumber, bool byWorkType)
	{
		// The banner routine reports through top where its own drawing ends, and the summary line
		// starts there.
		A(g, bounds, GroupedTaskTitle(byWorkType), project, sheet, pageNumber, out int top, sheet.Name);
		// Both counts run over the whole row list, not just this page, so every page repeats the
		// same totals; pin headers and end rows are counted in neither.
		int groupCount = rows.Count(r => r.bnx == auw.A.A);
		int taskCount = rows.Count(r => r.bnx == auw.A.B);
		using (var summaryFont = new Font(FontName, 8.5f))
		{
			string summary = LocalizationService.IsEnglish
				? $"Groups: {groupCount}  |  Tasks: {taskCount}"
				: $"Số nhóm: {groupCount}  |  Số công việc: {taskCount}";
			g.DrawString(summary, summaryFont, Brushes.Gray, bounds.Left, top);
		}
		// Leaves 18 px for the summary line before the grey rule.
		top += 18;
		using (var separatorPen = new Pen(Color.FromArgb(200, 200, 200), 1f))
		{
			g.DrawLine(separatorPen, bounds.Left, top, bounds.Right, top);
		}
		// Adds an 8-px gap under the rule; for example, a banner ending at 120 puts the rule at
		// 138 and the content at 146.
		return top + 8;
	}

	// The coloured band that opens a group
	private static void DrawTaskGroupBand(Graphics g, Rectangle bounds, int top, string text, bool byWorkType)
	{
		// Teal marks work-type groups and orange marks assignee groups.
		Color accent = byWorkType ? Color.FromArgb(22, 160, 133) : Color.FromArgb(230, 126, 34);
		// The 24-px band is the accent at alpha 40 of 255, with a 6-px solid accent strip on its
		// left edge; the text sits 12 px in and 4 px down.
		using (var bandBrush = new SolidBrush(Color.FromArgb(40, accent)))
			g.FillRectangle(bandBrush, bounds.Left, top, bounds.Width, 24);
		using (var accentBrush = new SolidBrush(accent))
			g.FillRectangle(accentBrush, bounds.Left, top, 6, 24);
		using (var font = new Font(FontName, 9.5f, FontStyle.Bold))
			g.DrawString(text, font, Brushes.Black, bounds.Left + 12, top + 4);
	}

	/// <summary>
	/// For group 2 grouped by assignee with an empty key, the result is "2. ASSIGNEE: UNASSIGNED (4
	/// tasks)" in English; continued adds a suffix on pages that resume inside a group.
	/// </summary>
	private static string GroupBandText(auw row, int groupNumber, bool byWorkType, bool continued)
	{
		string label = byWorkType
			? (LocalizationService.IsEnglish ? "WORK TYPE" : "LOẠI CÔNG VIỆC")
			: (LocalizationService.IsEnglish ? "ASSIGNEE" : "NGƯỜI PHỤ TRÁCH");
		// The count is bnz from the group header row; nothing here checks it against the task rows
		// that follow.
		string count = LocalizationService.IsEnglish ? $"{row.bnz} tasks" : $"{row.bnz} công việc";
		// ToUpper follows the current culture.
		string text = $"{groupNumber}. {label}: {GroupedTaskKey(row.bny, byWorkType).ToUpper()} ({count})";
		if (continued)
			text += LocalizationService.IsEnglish ? " (continued)" : " (tiếp theo)";
		return text;
	}

	// the count of the group a row belongs to, from its group header
	private static auw GroupHeaderOf(List<auw> rows, int rowIndex)
	{
		// Clamping to Count - 1 keeps the start inside the list; the walk then goes back to the
		// nearest group header at or before that row.
		for (int i = Math.Min(rowIndex, rows.Count - 1); i >= 0; i--)
		{
			if (rows[i].bnx == auw.A.A)
				return rows[i];
		}
		// With no header at or before rowIndex the row itself is returned; both callers reach here
		// only with rowIndex < rows.Count.
		return rows[rowIndex];
	}

	/// <summary>
	/// Status text is used when it is present; otherwise the progress is printed, e.g. Progress 45
	/// gives "45%".
	/// </summary>
	private static string TaskStatusText(TaskItem task) => !string.IsNullOrWhiteSpace(task.Status) ? task.Status : $"{task.Progress}%";

	private static bool DrawGroupedTaskTable(Graphics g, Rectangle bounds, ZalrorenProject project, FloorPlanSheet sheet, List<auw> rows, ref int rowIndex, int pageNumber, ref int groupNumber, ref int taskNumber, bool byWorkType)
	{
		// Content begins under the title, summary and rule.
		int top = DrawGroupedTaskPageHead(g, bounds, project, sheet, rows, pageNumber, byWorkType);
		// Every row must end at least 22 px above the bottom of bounds.
		int bottomLimit = bounds.Bottom - 22;

		bool en = LocalizationService.IsEnglish;
		string[] headers =
		{
			"#",
			en ? "Location" : "Vị trí",
			en ? "Task" : "Tên công việc",
			byWorkType ? (en ? "Assignee" : "Người phụ trách") : (en ? "Work type" : "Loại công việc"),
			en ? "Start" : "Bắt đầu",
			en ? "Days" : "Số ngày",
			en ? "End" : "Kết thúc",
			en ? "Status" : "Trạng thái",
			en ? "Notes" : "Ghi chú"
		};
		// Fixed column widths in px for the nine headers; the Task column (index 2) is 0 here and
		// receives the width that is left.
		int[] widths = { 44, 150, 0, 130, 76, 54, 76, 96, 170 };
		// Sum runs while widths[2] is still 0, so it adds only the other eight columns, 796 px;
		// with bounds 1100 px wide the Task column gets 304 px.
		widths[2] = bounds.Width - widths.Sum();

		using var cellFont = new Font(FontName, 8f);
		using var pinFont = new Font(FontName, 8.5f, FontStyle.Bold);
		using var gridPen = new Pen(Color.FromArgb(225, 228, 232));
		using var stripeBrush = new SolidBrush(Color.FromArgb(248, 249, 250));

		// a page that starts inside a group repeats the group's band and the column header
		if (rowIndex < rows.Count && (rows[rowIndex].bnx == auw.A.a || rows[rowIndex].bnx == auw.A.B))
		{
			// The page resumes inside a group, so groupNumber is the value carried in from the
			// previous page and the band repeats that number marked as continued; GroupHeaderOf
			// supplies the key and the count.
			DrawTaskGroupBand(g, bounds, top, GroupBandText(GroupHeaderOf(rows, rowIndex), groupNumber, byWorkType, true), byWorkType);
			// 26 px covers the 24-px band plus 2 px, and the column header then takes 23 px.
			top += 26;
			DrawTableHeader(g, bounds, widths, headers, top);
			top += 23;
		}

		while (rowIndex < rows.Count)
		{
			var row = rows[rowIndex];
			if (row.bnx == auw.A.A)
			{
				// band, column header and at least one row
				if (top + 26 + 23 + 22 > bottomLimit)
					return true;
				// This row only starts a group after the band, the header and one 22-px row fit
				// (26 + 23 + 22 = 71 px); otherwise the whole group opens on the next page. Group
				// numbers run 1, 2, 3 across the report because the counter is carried by ref,
				// while taskNumber restarts for each group.
				groupNumber++;
				taskNumber = 0;
				DrawTaskGroupBand(g, bounds, top, GroupBandText(row, groupNumber, byWorkType, false), byWorkType);
				top += 26;
				DrawTableHeader(g, bounds, widths, headers, top);
				top += 23;
			}
			else if (row.bnx == auw.A.a)
			{
				// A pin header needs its 20-px band plus one 22-px task row; at top 900 with
				// bottomLimit 940 it fails (900 + 42 > 940) and moves to the next page.
				if (top + 20 + 22 > bottomLimit)
					return true;
				// boa is taken as set on pin-header rows.
				var pin = row.boa!;
				using (var pinBand = new SolidBrush(Color.FromArgb(240, 244, 248)))
					g.FillRectangle(pinBand, bounds.Left, top, bounds.Width, 20);
				// An empty HexColor falls back to a fixed dark blue dot.
				using (var pinColor = new SolidBrush(ColorTranslator.FromHtml(string.IsNullOrEmpty(pin.HexColor) ? "#1a5276" : pin.HexColor)))
					g.FillEllipse(pinColor, bounds.Left + 8, top + 5, 10, 10);
				string count = en ? $"{row.bnz} tasks" : $"{row.bnz} công việc";
				// The label is row.a as the pin's number, then the pin name, then the task count.
				g.DrawString($"{row.a}. {pin.Name} ({count})", pinFont, Brushes.Black, bounds.Left + 24, top + 3);
				g.DrawRectangle(gridPen, bounds.Left, top, bounds.Width, 20);
				top += 20;
			}
			else if (row.bnx == auw.A.B)
			{
				// Task rows are a fixed 22 px tall, and long text is cut off rather than wrapped.
				int rowHeight = 22;
				if (top + rowHeight > bottomLimit)
					return true;
				// The count rises before the stripe test, so the 2nd, 4th and later even tasks of
				// a group get the light stripe; because it is carried by ref, the pattern keeps
				// alternating across a page break.
				taskNumber++;
				var task = row.bob!;
				// Effective dates are worked out against the tasks of the row's own pin; with no
				// pin an empty list is passed.
				var pinTasks = row.boa?.Tasks ?? new List<TaskItem>();
				if (taskNumber % 2 == 0)
					g.FillRectangle(stripeBrush, bounds.Left, top, bounds.Width, rowHeight);
				// A task with no effective start or end date gets an empty cell.
				string start = task.GetEffectiveStartDate(pinTasks)?.ToString("dd/MM/yyyy") ?? "";
				string end = task.GetEffectiveEndDate(pinTasks)?.ToString("dd/MM/yyyy") ?? "";
				// The values follow the order of headers; index 3 holds the field that the
				// grouping does not use.
				string[] values =
				{
					row.boc,
					row.boa?.Name ?? "",
					task.Title,
					byWorkType ? task.Assignee : task.WorkType,
					start,
					task.DurationDays?.ToString() ?? "",
					end,
					TaskStatusText(task),
					task.Notes
				};
				int x = bounds.Left;
				// x moves right by each column's width, so the cells tile the full row width.
				for (int col = 0; col < widths.Length; col++)
				{
					var cell = new Rectangle(x, top, widths[col], rowHeight);
					g.DrawRectangle(gridPen, cell);
					// Columns 0 (#) and 4 to 7 (start, days, end, status) are centred and the rest
					// are left-aligned; every cell is a single line with an ellipsis.
					using var format = new StringFormat
					{
						Alignment = col == 0 || col >= 4 && col <= 7 ? StringAlignment.Center : StringAlignment.Near,
						LineAlignment = StringAlignment.Center,
						Trimming = StringTrimming.EllipsisCharacter,
						FormatFlags = StringFormatFlags.NoWrap
					};
					// Text is inset 3 px left and right and 1 px top and bottom inside its cell,
					// and a null value prints as an empty cell.
					g.DrawString(values[col] ?? "", cellFont, Brushes.Black, new RectangleF(x + 3, top + 1, widths[col] - 6, rowHeight - 2), format);
					x += widths[col];
				}
				top += rowHeight;
			}
			else
			{
				// The end of a group adds a 10-px gap that is not checked against bottomLimit, so
				// it never forces a page break by itself.
				top += 10;
			}
			// rowIndex moves only after a row is placed, so every early return leaves it on the
			// row that did not fit.
			rowIndex++;
		}
		// Every row has been placed, so no further page is needed.
		return false;
	}

	// Tasks by work type (byWorkType) or by assignee as Kanban cards, four to a line under each group's band
	private static bool A(Graphics g, Rectangle bounds, ZalrorenProject project, FloorPlanSheet sheet, List<auw> rows, ref int rowIndex, int pageNumber, bool byWorkType)
	{
		// The card layout shares the page head and the 22-px bottom margin with the table.
		int top = DrawGroupedTaskPageHead(g, bounds, project, sheet, rows, pageNumber, byWorkType);
		int bottomLimit = bounds.Bottom - 22;
		// Four cards per line with 8-px gaps, each 74 px tall.
		const int perLine = 4;
		const int gap = 8;
		const int cardHeight = 74;
		// For bounds 1100 px wide, each card is (1100 - 24) / 4 = 269 px.
		int cardWidth = (bounds.Width - gap * (perLine - 1)) / perLine;
		// The column of the next card within the current line; 0 means a new line is about to
		// start.
		int column = 0;
		bool en = LocalizationService.IsEnglish;

		using var titleFont = new Font(FontName, 8.5f, FontStyle.Bold);
		using var textFont = new Font(FontName, 7.5f);
		using var borderPen = new Pen(Color.FromArgb(210, 215, 222));
		using var cardBrush = new SolidBrush(Color.FromArgb(250, 251, 253));
		using var ellipsis = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };

		// A page that starts on a pin or task row repeats its group's band, marked as continued.
		if (rowIndex < rows.Count && (rows[rowIndex].bnx == auw.A.a || rows[rowIndex].bnx == auw.A.B))
		{
			var header = GroupHeaderOf(rows, rowIndex);
			// The group number is recomputed by counting group headers up to and including this
			// header, so no ref state is needed; the third header gives 3.
			int groupNumber = rows.Take(rows.IndexOf(header) + 1).Count(r => r.bnx == auw.A.A);
			DrawTaskGroupBand(g, bounds, top, GroupBandText(header, groupNumber, byWorkType, true), byWorkType);
			// 30 px is the 24-px band plus 6 px before the first line of cards.
			top += 30;
		}

		while (rowIndex < rows.Count)
		{
			var row = rows[rowIndex];
			if (row.bnx == auw.A.A)
			{
				// A partly filled line of cards is closed first, so the band starts below it.
				if (column > 0)
				{
					top += cardHeight + gap;
					column = 0;
				}
				// The band (30 px) and one line of cards (74 px) must both fit; otherwise the
				// method returns true with rowIndex still on this header.
				if (top + 30 + cardHeight > bottomLimit)
					return true;
				// Counts the group headers in rows[0..rowIndex], so the list is scanned from the
				// start for every group.
				int groupNumber = rows.Take(rowIndex + 1).Count(r => r.bnx == auw.A.A);
				DrawTaskGroupBand(g, bounds, top, GroupBandText(row, groupNumber, byWorkType, false), byWorkType);
				top += 30;
			}
			else if (row.bnx == auw.A.B)
			{
				// Room is checked only when a new line starts, because all cards of a line share
				// the same top.
				if (column == 0 && top + cardHeight > bottomLimit)
					return true;
				var task = row.bob!;
				var pin = row.boa;
				var pinTasks = pin?.Tasks ?? new List<TaskItem>();
				// Column c sits at Left + c × (cardWidth + gap); with 269-px cards, column 2
				// starts 554 px in.
				var card = new Rectangle(bounds.Left + column * (cardWidth + gap), top, cardWidth, cardHeight);
				g.FillRectangle(cardBrush, card);
				g.DrawRectangle(borderPen, card);
				// A missing pin or an empty HexColor falls back to the fixed dark blue, which
				// fills a 4-px strip down the card's left edge.
				Color pinColor = ColorTranslator.FromHtml(string.IsNullOrEmpty(pin?.HexColor) ? "#1a5276" : pin!.HexColor);
				using (var colorBrush = new SolidBrush(pinColor))
					g.FillRectangle(colorBrush, card.Left, card.Top, 4, card.Height);

				// Three single-line texts with ellipsis, 16 px and then 14 px apart: number and
				// title in bold, the pin name in grey, then the other grouping field and the
				// dates.
				var textRect = new RectangleF(card.Left + 10, card.Top + 4, card.Width - 16, 16);
				g.DrawString($"{row.boc}  {task.Title}", titleFont, Brushes.Black, textRect, ellipsis);
				textRect.Y += 16;
				g.DrawString(pin?.Name ?? "", textFont, Brushes.DimGray, textRect, ellipsis);
				textRect.Y += 14;
				string other = byWorkType ? task.Assignee : task.WorkType;
				DateTime? start = task.GetEffectiveStartDate(pinTasks);
				DateTime? end = task.GetEffectiveEndDate(pinTasks);
				// Dates print as dd/MM with an ellipsis for a missing side, e.g. start only gives
				// "05/03 – …"; the text is empty when both are missing.
				string dates = start.HasValue || end.HasValue ? $"{start?.ToString("dd/MM") ?? "…"} – {end?.ToString("dd/MM") ?? "…"}" : "";
				// Blank parts are dropped before the join, so a single part prints without the
				// separator.
				g.DrawString(string.Join("  |  ", new[] { other, dates }.Where(s => !string.IsNullOrWhiteSpace(s))), textFont, Brushes.Black, textRect, ellipsis);

				// progress bar and status
				int barTop = card.Bottom - 16;
				// The bar is half the card wide and 8 px tall, 16 px above the card's bottom.
				int barWidth = card.Width / 2;
				using (var barBack = new SolidBrush(Color.FromArgb(220, 225, 230)))
					g.FillRectangle(barBack, card.Left + 10, barTop, barWidth, 8);
				// Progress is clamped to 0..100 and then scaled; a 134-px bar at 45 % fills 60 px
				// (134 × 45 / 100 = 60.3, truncated).
				int fill = (int)(barWidth * Math.Max(0, Math.Min(100, task.Progress)) / 100f);
				if (fill > 0)
				{
					// Progress of 100 or more turns the fill green; anything less is blue.
					using var barFill = new SolidBrush(task.Progress >= 100 ? Color.FromArgb(46, 125, 50) : Color.FromArgb(41, 128, 185));
					g.FillRectangle(barFill, card.Left + 10, barTop, fill, 8);
				}
				// The status text sits to the right of the bar, in the width that is left.
				g.DrawString(TaskStatusText(task), textFont, Brushes.Black, new RectangleF(card.Left + 16 + barWidth, barTop - 4, card.Width - barWidth - 22, 14), ellipsis);

				column++;
				// The fourth card of a line wraps the next card to a new line.
				if (column == perLine)
				{
					column = 0;
					top += cardHeight + gap;
				}
			}
			else if (row.bnx == auw.A.b)
			{
				// The end of a group closes a partial line, as a new header does, then adds 6 px.
				if (column > 0)
				{
					top += cardHeight + gap;
					column = 0;
				}
				top += 6;
			}
			// Pin-header rows match no branch in this loop and only advance rowIndex here; each
			// card shows its pin instead.
			rowIndex++;
		}
		// All rows have been placed.
		return false;
	}
}
