/*
 * Renders one page of a sheet's task table onto a GDI+ Graphics surface, taking a flat list of
 * prepared auu rows from rowIndex onward. The method draws the page heading and a count summary,
 * then builds the visible column set from the first task-group pin and sizes the columns by
 * weight. It then walks rows of several kinds: group cards, header rows, task rows, detail panels
 * with before/after photos, and spacers. Before each row it checks the remaining height against a
 * bottom limit. If a row does not fit, it returns true with rowIndex still on that row so the
 * caller can start a new page and call again; it returns false once rowIndex reaches the end of
 * the list.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using PdfSharp.Fonts;

using PdfSharp.Pdf;

using PdfSharp.Drawing;

using System.IO;

using System.Drawing;

using System.Drawing.Drawing2D;

using System.Drawing.Text;

using Zalroren.Models;



namespace Zalroren.Services

{
    using G = PdfPrintService.PrintFilterContext;

    public partial class PdfPrintService

    {

        /// <summary>
        /// Returns true when the page runs out of room before the list is finished, and false when
        /// rowIndex reaches rows.Count. rowIndex advances only after a row is fully drawn, so on a
        /// true return it still indexes the row that did not fit. The next call starts with that
        /// row, and draws a continuation band first if it is a task or detail row of a group.
        /// </summary>
        private static bool A(Graphics graphics, Rectangle bounds, FloorPlanSheet sheet, ZalrorenProject project, List<auu> rows, ref int rowIndex, int pageNumber)

        {

            // Starts empty. Below, its A is set to the pin whose header settings drive the
            // columns, and it is passed by ref to every column-visibility and column-title lookup.
            G columnState = default;

            int top;

            // The overload sets top to the y position below the page heading. Everything after
            // this is drawn downward from there, adding each element's height to top.
            A(graphics, bounds, aua.ben.pB(), project, sheet, pageNumber, out top, sheet.Name);

            using Font summaryFont = new Font(aua.ben.PV(), 8.5f);

            {

                // Counts only pins flagged as task groups, and taskCount sums only their task
                // lists, so ungrouped pins add to neither number.
                int groupCount = sheet.Pins.Count(pin => pin.IsTaskGroup);

                int taskCount = sheet.Pins.Where(pin => pin.IsTaskGroup).Sum(pin => pin.Tasks.Count);

                // The summary line joins the pb() and pC() texts, inserting the group count after
                // the first and the task count after the second.
                graphics.DrawString($"{aua.ben.pb()}{groupCount}{aua.ben.pC()}{taskCount}", summaryFont, Brushes.Gray, (float)bounds.Left, (float)top);

                // Advances past the 8.5-point summary line by 18 pixels before the separator rule,
                // which is followed by another 8 pixels of space.
                top += 18;

                using Pen separatorPen = new Pen(Color.FromArgb(200, 200, 200), 1f);

                {

                    graphics.DrawLine(separatorPen, bounds.Left, top, bounds.Right, top);

                    top += 8;

                    // Column choice and custom titles are read from the first task-group pin only,
                    // so every group on this sheet shares one column layout. When the sheet has no
                    // groups, a new Pin is used and its settings apply.
                    columnState.A = sheet.Pins.FirstOrDefault(pin => pin.IsTaskGroup) ?? new Pin();

                    _ = columnState.A.HiddenColumns;

                    // Each column keeps a key used for lookups (Header), the printed title
                    // (Display), a relative width weight, a text alignment, and a function that
                    // turns a task plus its group's task list into cell text.
                    List<(string Header, string Display, float Weight, StringAlignment Alignment, Func<TaskItem, List<TaskItem>, string> Value)> columns = new List<(string Header, string Display, float Weight, StringAlignment Alignment, Func<TaskItem, List<TaskItem>, string> Value)>();

                    // The numbering column is always first and skips the visibility check. Its
                    // value is the task's 1-based position in its group list, so the third task
                    // prints "3"; a task missing from the list prints "0", because IndexOf returns
                    // -1.
                    columns.Add((aua.ben.bm(), aua.ben.bm(), 0.45f, StringAlignment.Center, (item, items) => (items.IndexOf(item) + 1).ToString()));

                    // A non-blank custom title stored under the same key in ColumnHeaders replaces
                    // the default title. An empty or whitespace-only entry is ignored.
                    string nameHeader = (columnState.A.ColumnHeaders.TryGetValue(aua.ben.O(), out string customHeader) && !string.IsNullOrWhiteSpace(customHeader)) ? customHeader : aua.ben.Os();

                    // The name column is also added without a check, so the table always has at
                    // least the numbering and name columns.
                    columns.Add((aua.ben.O(), nameHeader, 2.5f, StringAlignment.Near, (item, items) => item.Title));

                    // Each optional column is added only when this overload returns true for its
                    // key. Its printed title comes from the three-argument overload, which is
                    // given the key and a default title. The order of these checks fixes the
                    // left-to-right order of the columns on the page.
                    if (A(aua.ben.o(), ref columnState))

                    {

                        columns.Add((aua.ben.o(), A(aua.ben.o(), aua.ben.bT(), ref columnState), 1.2f, StringAlignment.Near, (item, items) => item.WorkType));

                    }

                    if (A(aua.ben.bt(), ref columnState))

                    {

                        columns.Add((aua.ben.bt(), A(aua.ben.bt(), aua.ben.pc(), ref columnState), 1.2f, StringAlignment.Near, (item, items) => item.Assignee));

                    }

                    if (A(aua.ben.bu(), ref columnState))

                    {

                        columns.Add((aua.ben.bu(), A(aua.ben.bu(), aua.ben.bV(), ref columnState), 1.1f, StringAlignment.Center, (item, items) => item.Status));

                    }

                    if (A(aua.ben.bv(), ref columnState))

                    {

                        // Dates are computed against the whole group list and formatted with the
                        // pattern from bQ(). A task with no date prints the BG() text. The
                        // end-date column below works the same way.
                        columns.Add((aua.ben.bv(), A(aua.ben.bv(), aua.ben.pD(), ref columnState), 0.95f, StringAlignment.Center, (item, items) => item.GetEffectiveStartDate(items)?.ToString(aua.ben.bQ()) ?? aua.ben.BG()));

                    }

                    if (A(aua.ben.bw(), ref columnState))

                    {

                        // A missing duration prints the BG() text as well.
                        columns.Add((aua.ben.bw(), A(aua.ben.bw(), aua.ben.bX(), ref columnState), 0.7f, StringAlignment.Center, (item, items) => item.DurationDays?.ToString() ?? aua.ben.BG()));

                    }

                    if (A(aua.ben.bx(), ref columnState))

                    {

                        columns.Add((aua.ben.bx(), A(aua.ben.bx(), aua.ben.pd(), ref columnState), 0.95f, StringAlignment.Center, (item, items) => item.GetEffectiveEndDate(items)?.ToString(aua.ben.bQ()) ?? aua.ben.BG()));

                    }

                    if (A(aua.ben.by(), ref columnState))

                    {

                        // Prints the title of the first task in the same group that
                        // PredecessorTaskMatch accepts for this item. The parent column below
                        // follows the same pattern with ParentTaskMatch.
                        columns.Add((aua.ben.by(), A(aua.ben.by(), aua.ben.pE(), ref columnState), 0.8f, StringAlignment.Center, (item, items) => items.FirstOrDefault(new PredecessorTaskMatch { Task = item }.IsPredecessor)?.Title ?? aua.ben.BG()));

                    }

                    if (A(aua.ben.v(), ref columnState))

                    {

                        columns.Add((aua.ben.v(), A(aua.ben.v(), aua.ben.pe(), ref columnState), 0.9f, StringAlignment.Near, (item, items) => items.FirstOrDefault(new ParentTaskMatch { Task = item }.IsParent)?.Title ?? aua.ben.BG()));

                    }

                    if (A(aua.ben.m(), ref columnState))

                    {

                        // Quantity, workforce, method, material, spec and supervisor cells print
                        // the task's stored strings unchanged.
                        columns.Add((aua.ben.m(), A(aua.ben.m(), aua.ben.pF(), ref columnState), 0.85f, StringAlignment.Center, (item, items) => item.TotalQuantity));

                    }

                    if (A(aua.ben.CA(), ref columnState))

                    {

                        columns.Add((aua.ben.CA(), A(aua.ben.CA(), aua.ben.pf(), ref columnState), 0.85f, StringAlignment.Center, (item, items) => item.ActualQuantity));

                    }

                    if (A(aua.ben.CB(), ref columnState))

                    {

                        columns.Add((aua.ben.CB(), A(aua.ben.CB(), aua.ben.Cb(), ref columnState), 0.85f, StringAlignment.Near, (item, items) => item.Workforce));

                    }

                    if (A(aua.ben.CC(), ref columnState))

                    {

                        columns.Add((aua.ben.CC(), A(aua.ben.CC(), aua.ben.Cc(), ref columnState), 1f, StringAlignment.Near, (item, items) => item.Method));

                    }

                    if (A(aua.ben.CD(), ref columnState))

                    {

                        columns.Add((aua.ben.CD(), A(aua.ben.CD(), aua.ben.Cd(), ref columnState), 1f, StringAlignment.Near, (item, items) => item.Material));

                    }

                    if (A(aua.ben.CE(), ref columnState))

                    {

                        columns.Add((aua.ben.CE(), A(aua.ben.CE(), aua.ben.Ce(), ref columnState), 1f, StringAlignment.Near, (item, items) => item.DesignSpec));

                    }

                    if (A(aua.ben.N(), ref columnState))

                    {

                        columns.Add((aua.ben.N(), A(aua.ben.N(), aua.ben.pG(), ref columnState), 1f, StringAlignment.Near, (item, items) => item.Supervisor));

                    }

                    // The numbering column gets a fixed 32 pixels, the rest is shared by weight,
                    // and the last column absorbs rounding. Example: width 700 with name (2.5),
                    // type (1.2) and status (1.1) gives totalWeight 4.8 over 668 pixels. Name gets
                    // round(347.9)=348 and type gets round(167.0)=167. Status takes
                    // 700-32-348-167=153, so the widths add up exactly to 700.
                    int tableWidth = bounds.Width;

                    int indexColumnWidth = 32;

                    int remainingWidth = tableWidth - indexColumnWidth;

                    // Skip(1) leaves out the numbering column's 0.45 weight, because that column's
                    // width is fixed rather than weighted.
                    float totalWeight = columns.Skip(1).Sum(column => column.Weight);

                    int[] columnWidths = new int[columns.Count];

                    string[] columnHeaders = new string[columns.Count];

                    columnWidths[0] = indexColumnWidth;

                    columnHeaders[0] = columns[0].Display;

                    int usedWidth = indexColumnWidth;

                    for (int columnIndex = 1; columnIndex < columns.Count; columnIndex++)

                    {

                        columnHeaders[columnIndex] = columns[columnIndex].Display;

                        // The last column takes whatever width is left rather than its rounded
                        // share, so rounding never leaves a gap or an overrun at the right edge.
                        if (columnIndex == columns.Count - 1)

                        {

                            columnWidths[columnIndex] = tableWidth - usedWidth;

                            continue;

                        }

                        int width = (int)Math.Round((double)(remainingWidth * (columns[columnIndex].Weight / totalWeight)));

                        columnWidths[columnIndex] = width;

                        usedWidth += width;

                    }

                    // No row may extend below this line, which keeps a 22-pixel strip at the
                    // bottom of bounds free of table content.
                    int bottomLimit = bounds.Bottom - 22;

                    // When a page starts in the middle of a group, on a task or detail row whose
                    // group is set, a band naming the group and a fresh column-title row are drawn
                    // first so the continued table can be read on its own.
                    if (rowIndex < rows.Count && (rows[rowIndex].bnm == auu.A.B || rows[rowIndex].bnm == auu.A.b) && rows[rowIndex].bnn != null)

                    {

                        Pin continuedGroup = rows[rowIndex].bnn;

                        using (SolidBrush bandBrush = new SolidBrush(Color.FromArgb(245, 248, 250)))

                        {

                            graphics.FillRectangle(bandBrush, bounds.Left, top, bounds.Width, 24);

                            // The group's colour fills a 6-pixel accent strip on the left of the
                            // 24-pixel band. pg() supplies the colour when HexColor is null.
                            using (SolidBrush accentBrush = new SolidBrush(ColorTranslator.FromHtml(continuedGroup.HexColor ?? aua.ben.pg())))

                            {

                                graphics.FillRectangle(accentBrush, bounds.Left, top, 6, 24);

                                using Font headerFont = new Font(aua.ben.PV(), 9.5f, FontStyle.Bold);

                                int groupNumber = rows[rowIndex].bno;

                                // Group numbers of zero or less print no number prefix.
                                string prefix = ((groupNumber > 0) ? $"{groupNumber}{aua.ben.pH()}" : aua.ben.BG());

                                // The text after the group name is chosen by the current language
                                // setting.
                                string suffix = (LocalizationService.IsEnglish ? aua.ben.pI() : aua.ben.ph());

                                graphics.DrawString(prefix + continuedGroup.Name.ToUpper() + aua.ben.oP() + suffix, headerFont, Brushes.Black, (float)(bounds.Left + 12), (float)(top + 4));

                                // 26 pixels cover the 24-pixel band plus a 2-pixel gap. The title
                                // row that follows then takes 23, the same advance used for header
                                // rows inside the loop.
                                top += 26;

                                // Passes the same width array that task rows use, so this row
                                // follows the table's column grid.
                                A(graphics, bounds, columnWidths, columnHeaders, top);

                                top += 23;

                            }

                        }

                    }

                    // Each pass handles one row according to its kind and increments rowIndex only
                    // after the row is finished. Row kinds not handled below are passed over
                    // without drawing.
                    while (rowIndex < rows.Count)

                    {

                        auu row = rows[rowIndex];

                        // Group card: a colour strip, a thumbnail, the title, a progress bar with
                        // counts and a date range, and an optional note box.
                        if (row.bnm == auu.A.a)

                        {

                            LinkedPinNoteMatch card = new LinkedPinNoteMatch();

                            int cardHeight = 56;

                            // The card needs its 56 pixels plus 24 more, the same height the
                            // header-row check uses, so a card is not placed at the foot of a page
                            // without room for at least a header row under it.
                            if (top + cardHeight + 24 > bottomLimit)

                            {

                                return true;

                            }

                            card.btc = row.bnn;

                            Rectangle cardRect = new Rectangle(bounds.Left, top, bounds.Width, cardHeight);

                            using (SolidBrush cardBrush = new SolidBrush(Color.FromArgb(246, 248, 251)))

                            {

                                graphics.FillRectangle(cardBrush, cardRect);

                                using Pen borderPen = new Pen(Color.FromArgb(220, 226, 232));

                                graphics.DrawRectangle(borderPen, cardRect);

                                using (SolidBrush colorBrush = new SolidBrush(ColorTranslator.FromHtml(card.btc.HexColor ?? aua.ben.pg())))

                                {

                                    graphics.FillRectangle(colorBrush, bounds.Left, top, 6, cardHeight);

                                    // rightEdge tracks the free space from the right. After the
                                    // 62-pixel thumbnail and a 4-pixel gap, the value returned by
                                    // the next overload becomes the new limit, which later bounds
                                    // the note box.
                                    int rightEdge = bounds.Right - 6;

                                    int thumbWidth = 62;

                                    int thumbHeight = 48;

                                    Rectangle thumbRect = new Rectangle(rightEdge - thumbWidth, top + 4, thumbWidth, thumbHeight);

                                    A(graphics, thumbRect, sheet, card.btc);

                                    rightEdge -= thumbWidth + 4;

                                    rightEdge = A(graphics, rightEdge, top + 4, 48, card.btc);

                                    using Font titleFont = new Font(aua.ben.PV(), 11f, FontStyle.Bold);

                                    // A numbered group prints as its number, the pH() text and the
                                    // upper-cased name. An unnumbered group prints only the
                                    // upper-cased name.
                                    string title = ((row.bno > 0) ? $"{row.bno}{aua.ben.pH()}{card.btc.Name.ToUpper()}" : card.btc.Name.ToUpper());

                                    graphics.DrawString(title, titleFont, Brushes.Black, (float)(bounds.Left + 14), (float)(top + 6));

                                    int progress = card.btc.AverageProgress;

                                    int completed = card.btc.Tasks.Count(item => item.IsCompleted);

                                    int total = card.btc.Tasks.Count;

                                    // Scans every task for the earliest effective start and the
                                    // latest effective end. Each bound is tracked separately, so
                                    // the two may come from different tasks.
                                    DateTime? earliest = null;

                                    DateTime? latest = null;

                                    foreach (TaskItem task in card.btc.Tasks)

                                    {

                                        DateTime? start = task.GetEffectiveStartDate(card.btc.Tasks);

                                        DateTime? end = task.GetEffectiveEndDate(card.btc.Tasks);

                                        if (start.HasValue && (!earliest.HasValue || start.Value < earliest.Value))

                                        {

                                            earliest = start.Value;

                                        }

                                        if (end.HasValue && (!latest.HasValue || end.Value > latest.Value))

                                        {

                                            latest = end.Value;

                                        }

                                    }

                                    // If no task has a start date, or none has an end date, the
                                    // pi() text is shown instead of a range.
                                    string dateRange = ((!earliest.HasValue || !latest.HasValue) ? aua.ben.pi() : $"{earliest.Value.ToString(aua.ben.bQ())}{aua.ben.CI()}{latest.Value.ToString(aua.ben.bQ())}");

                                    int barLeft = bounds.Left + 14;

                                    int barTop = top + 32;

                                    int barWidth = 75;

                                    int barHeight = 10;

                                    using (SolidBrush barBrush = new SolidBrush(Color.FromArgb(220, 225, 230)))

                                    {

                                        graphics.FillRectangle(barBrush, barLeft, barTop, barWidth, barHeight);

                                        // The fill is proportional to progress: 40 on the 75-pixel
                                        // bar gives (int)(75*0.4)=30 pixels. Zero progress draws
                                        // no fill, and exactly 100 switches the fill from blue to
                                        // green.
                                        int fillWidth = (int)((float)barWidth * ((float)progress / 100f));

                                        if (fillWidth > 0)

                                        {

                                            using SolidBrush fillBrush = new SolidBrush((progress == 100) ? Color.FromArgb(46, 125, 50) : Color.FromArgb(41, 128, 185));

                                            graphics.FillRectangle(fillBrush, barLeft, barTop, fillWidth, barHeight);

                                        }

                                        graphics.DrawRectangle(Pens.Gray, barLeft, barTop, barWidth, barHeight);

                                    }

                                    using (Font infoFont = new Font(aua.ben.PV(), 8f))

                                    {

                                        string info = aua.ben.OT() + progress + $"{aua.ben.pJ()}{completed}{aua.ben.IK()}{total}{aua.ben.pj()}{dateRange}";

                                        using SolidBrush infoBrush = new SolidBrush(Color.FromArgb(50, 50, 50));

                                        graphics.DrawString(info, infoFont, infoBrush, (float)(barLeft + barWidth + 10), (float)(top + 29));

                                        // If the pin is linked and has a linked id, btd becomes
                                        // the first sheet pin matching card.A, or the pin itself
                                        // if none matches. Otherwise btd is the pin itself.
                                        card.btd = (card.btc.IsLinked && card.btc.LinkedPinId.HasValue) ? (sheet.Pins.FirstOrDefault(card.A) ?? card.btc) : card.btc;

                                        // The note comes from the first non-blank source in this
                                        // order: the pin's own NoteContent, then btd's, then the
                                        // first sheet pin matching card.a. The chosen text is
                                        // trimmed, and the BG() text is used when there is none.
                                        string noteText = (string.IsNullOrWhiteSpace(card.btc.NoteContent) ? (string.IsNullOrWhiteSpace(card.btd.NoteContent) ? (sheet.Pins.FirstOrDefault(card.a)?.NoteContent?.Trim() ?? aua.ben.BG()) : card.btd.NoteContent.Trim()) : card.btc.NoteContent.Trim());

                                        if (!string.IsNullOrWhiteSpace(noteText))

                                        {

                                            // The note box is aligned with the name column. Its
                                            // left edge is the sum of the widths before that
                                            // column, e.g. Left+32 after the numbering column, and
                                            // it is 6 pixels narrower than the column. If no name
                                            // column is found, the numbering column is used, and
                                            // failing that the space after the measured title.
                                            int nameColumn = columns.FindIndex(column => column.Header == aua.ben.O());

                                            int noteLeft;

                                            int noteWidth;

                                            if (nameColumn >= 0)

                                            {

                                                noteLeft = bounds.Left;

                                                for (int i = 0; i < nameColumn; i++)

                                                {

                                                    noteLeft += columnWidths[i];

                                                }

                                                noteWidth = columnWidths[nameColumn] - 6;

                                            }

                                            else

                                            {

                                                int indexColumn = columns.FindIndex(column => column.Header == aua.ben.bm());

                                                if (indexColumn >= 0)

                                                {

                                                    noteLeft = bounds.Left;

                                                    for (int i = 0; i < indexColumn; i++)

                                                    {

                                                        noteLeft += columnWidths[i];

                                                    }

                                                    noteWidth = columnWidths[indexColumn] - 6;

                                                }

                                                else

                                                {

                                                    int titleWidth = (int)graphics.MeasureString(title, titleFont).Width;

                                                    noteLeft = bounds.Left + 14 + titleWidth + 24;

                                                    noteWidth = rightEdge - 12 - noteLeft;

                                                }

                                            }

                                            // The width is raised to at least 70, then cut back so
                                            // the box ends 4 pixels before rightEdge. The cut
                                            // never goes below 40.
                                            if (noteWidth < 70)

                                            {

                                                noteWidth = 70;

                                            }

                                            if (noteLeft + noteWidth > rightEdge - 4)

                                            {

                                                noteWidth = Math.Max(40, rightEdge - 4 - noteLeft);

                                            }

                                            if (noteWidth >= 40)

                                            {

                                                Rectangle noteRect = new Rectangle(noteLeft, top + 6, noteWidth, cardHeight - 12);

                                                using (SolidBrush noteBrush = new SolidBrush(Color.White))

                                                {

                                                    graphics.FillRectangle(noteBrush, noteRect);

                                                    using Pen notePen = new Pen(Color.FromArgb(200, 208, 216), 1f);

                                                    graphics.DrawRectangle(notePen, noteRect);

                                                    using Font labelFont = new Font(aua.ben.PV(), 7.5f, FontStyle.Bold);

                                                    using Font noteFont = new Font(aua.ben.PV(), 7.2f);

                                                    // The label is measured so the note text can start
                                                    // right after it on the same line. The format
                                                    // declared next draws only lines that fit completely
                                                    // and ends cut-off text with an ellipsis at a word
                                                    // boundary.
                                                    SizeF labelSize = graphics.MeasureString(aua.ben.pK(), labelFont);

                                                    using StringFormat noteFormat = new StringFormat

                                                    {

                                                        Alignment = StringAlignment.Near,

                                                        LineAlignment = StringAlignment.Near,

                                                        Trimming = StringTrimming.EllipsisWord,

                                                        FormatFlags = StringFormatFlags.LineLimit

                                                    };

                                                    // If fewer than 45 pixels would remain to the right
                                                    // of the label, the MU() label gets its own line and
                                                    // the note text goes below it. Otherwise the pK()
                                                    // label and the text share the first line, with the
                                                    // text starting after the label's measured width.
                                                    if (noteRect.Width - 10 - labelSize.Width < 45f)

                                                    {

                                                        graphics.DrawString(aua.ben.MU(), labelFont, Brushes.Black, (float)(noteRect.Left + 5), (float)(noteRect.Top + 3));

                                                        RectangleF noteTextRect = new RectangleF(noteRect.Left + 5, noteRect.Top + 17, noteRect.Width - 10, noteRect.Height - 19);

                                                        graphics.DrawString(noteText, noteFont, Brushes.Black, noteTextRect, noteFormat);

                                                    }

                                                    else

                                                    {

                                                        graphics.DrawString(aua.ben.pK(), labelFont, Brushes.Black, (float)(noteRect.Left + 5), (float)(noteRect.Top + 4));

                                                        RectangleF noteTextRect = new RectangleF((float)(noteRect.Left + 5) + labelSize.Width, (float)(noteRect.Top + 4), (float)(noteRect.Width - 10) - labelSize.Width, (float)(noteRect.Height - 8));

                                                        graphics.DrawString(noteText, noteFont, Brushes.Black, noteTextRect, noteFormat);

                                                    }

                                                }

                                            }

                                        }

                                        // Each card advances top by its height plus a 4-pixel gap.
                                        top += cardHeight + 4;

                                    }

                                }

                            }

                        }

                        else if (row.bnm == auu.A.A)

                        {

                            // A header row needs 24 pixels of room, although it advances top by
                            // only 23.
                            if (top + 24 > bottomLimit)

                            {

                                return true;

                            }

                            A(graphics, bounds, columnWidths, columnHeaders, top);

                            top += 23;

                        }

                        else if (row.bnm == auu.A.B)

                        {

                            // A task row has a fixed 22-pixel height, and text that does not fit
                            // on one line is cut off with an ellipsis.
                            int rowHeight = 22;

                            if (top + rowHeight > bottomLimit)

                            {

                                return true;

                            }

                            TaskItem rowTask = row.bnp;

                            // The column functions search groupTasks for position, dates,
                            // predecessor and parent. When the row has no group an empty list is
                            // used, so the numbering cell shows "0" unless bnq overrides it.
                            List<TaskItem> groupTasks = row.bnn?.Tasks ?? new List<TaskItem>();

                            int cellLeft = bounds.Left;

                            using Font cellFont = new Font(aua.ben.PV(), 8f);

                            {

                                using Pen gridPen = new Pen(Color.FromArgb(230, 230, 230));

                                // Rows whose a value is even get a light stripe. It is painted
                                // before the grid and the text so it stays underneath them.
                                if (row.a % 2 == 0)

                                {

                                    using SolidBrush stripeBrush = new SolidBrush(Color.FromArgb(248, 249, 250));

                                    graphics.FillRectangle(stripeBrush, bounds.Left, top, bounds.Width, rowHeight);

                                }

                                for (int col = 0; col < columns.Count; col++)

                                {

                                    Rectangle cellRect = new Rectangle(cellLeft, top, columnWidths[col], rowHeight);

                                    graphics.DrawRectangle(gridPen, cellRect);

                                    // In the numbering column a non-empty bnq replaces the
                                    // computed position. Every other cell uses its column's
                                    // function.
                                    string cellText = ((columns[col].Header == aua.ben.bm() && !string.IsNullOrEmpty(row.bnq)) ? row.bnq : columns[col].Value(rowTask, groupTasks));

                                    using StringFormat cellFormat = new StringFormat

                                    {

                                        Alignment = columns[col].Alignment,

                                        LineAlignment = StringAlignment.Center,

                                        Trimming = StringTrimming.EllipsisCharacter,

                                        FormatFlags = StringFormatFlags.NoWrap

                                    };

                                    // Text is inset 3 pixels on each side and 1 pixel vertically
                                    // inside the grid cell, and NoWrap keeps it on a single line.
                                    RectangleF cellTextRect = new RectangleF(cellLeft + 3, top + 1, columnWidths[col] - 6, rowHeight - 2);

                                    graphics.DrawString(cellText, cellFont, Brushes.Black, cellTextRect, cellFormat);

                                    cellLeft += columnWidths[col];

                                }

                                top += rowHeight;

                            }

                        }

                        else if (row.bnm == auu.A.b)

                        {

                            // Detail panel, indented by the numbering column's width. It holds the
                            // notes and before photos, plus a second half for the review and after
                            // photos unless there is neither. Tall photo sets are split into parts
                            // of at most two thumbnail rows, and each part is fitted to the page
                            // separately.
                            TaskItem detailTask = row.bnp;

                            int panelLeft = bounds.Left + indexColumnWidth;

                            int panelWidth = bounds.Width - indexColumnWidth;

                            int halfWidth = panelWidth / 2;

                            using Font titleBoldFont = new Font(aua.ben.PV(), 8f, FontStyle.Bold);

                            using Font smallBoldFont = new Font(aua.ben.PV(), 7f, FontStyle.Bold);

                            using Font textFont = new Font(aua.ben.PV(), 7f);

                            using Font placeholderFont = new Font(aua.ben.PV(), 7f, FontStyle.Italic);

                            {

                                int thumbSize = 96;

                                int thumbGap = 6;

                                // Three 96-pixel thumbnails with two 6-pixel gaps make 300 pixels
                                // per full thumbnail row.
                                int thumbsWidth = 3 * thumbSize + 2 * thumbGap;

                                // Paths are resolved through the one-argument overload and kept
                                // only if the file exists, so missing photos take no slot and add
                                // no rows.
                                List<string> beforeImages = detailTask.ImagePaths.Select(path => A(path)).Where(File.Exists).ToList();

                                List<string> afterImages = detailTask.AfterImagePaths.Select(path => A(path)).Where(File.Exists).ToList();

                                bool hasNotes = !string.IsNullOrWhiteSpace(detailTask.Notes);

                                bool hasReview = !string.IsNullOrWhiteSpace(detailTask.Review);

                                string notesText = (hasNotes ? detailTask.Notes : aua.ben.pk());

                                string reviewText = (hasReview ? detailTask.Review : aua.ben.pL());

                                // With no review and no after photos, the panel becomes a single
                                // column spanning its full width.
                                bool notesOnly = !hasReview && afterImages.Count == 0;

                                // Three photos per row, rounded up: 5 photos give 2 rows and 7
                                // give 3. In two-column mode the taller side sets the number of
                                // rows.
                                int beforeRows = ((beforeImages.Count > 0) ? ((int)Math.Ceiling((double)beforeImages.Count / 3.0)) : 0);

                                int afterRows = ((afterImages.Count > 0) ? ((int)Math.Ceiling((double)afterImages.Count / 3.0)) : 0);

                                int imageRows = (notesOnly ? beforeRows : Math.Max(beforeRows, afterRows));

                                bool hasImages = (notesOnly ? (beforeImages.Count > 0) : (beforeImages.Count > 0 || afterImages.Count > 0));

                                // A single column without photos uses the panel width minus 16.
                                // Otherwise the thumbnail block is subtracted and the result is
                                // kept at 140 or more. Example: panelWidth 668 and halfWidth 334
                                // give max(140, 334-300-16)=140 in two-column mode.
                                int textWidth = (notesOnly ? ((beforeImages.Count <= 0) ? (panelWidth - 16) : Math.Max(140, panelWidth - thumbsWidth - 20)) : Math.Max(140, halfWidth - thumbsWidth - 16));

                                // Text is measured wrapping at textWidth-8, the same width it is
                                // drawn with later. The taller of notes and review sets the text
                                // height.
                                SizeF notesSize = graphics.MeasureString(notesText, textFont, textWidth - 8);

                                SizeF reviewSize = (notesOnly ? SizeF.Empty : graphics.MeasureString(reviewText, textFont, textWidth - 8));

                                float textHeight = (notesOnly ? notesSize.Height : Math.Max(notesSize.Height, reviewSize.Height));

                                // Two thumbnail rows per part, so 3 image rows give 2 parts: rows
                                // 0-1, then row 2. Without photos there is exactly one part,
                                // holding the text.
                                int partCount = (hasImages ? ((int)Math.Ceiling((double)imageRows / 2.0)) : 1);

                                // The loop starts from the current value of row.B, increments it
                                // after each part is drawn, and resets it to 0 once all parts are
                                // done. A part that does not fit returns true before the
                                // increment.
                                while (row.B < partCount)

                                {

                                    int part = row.B;

                                    int firstRow = part * 2;

                                    int lastRow = Math.Min(firstRow + 2, imageRows);

                                    int rowsInPart = (hasImages ? (lastRow - firstRow) : 0);

                                    // Part 0 leaves 20 pixels at the top for the section titles;
                                    // later parts leave 6. Example: two rows in part 0 need
                                    // 20+2*96+6+6=224 pixels, and one row in a later part needs
                                    // 6+96+6=108.
                                    int imageOffset = ((part == 0) ? 20 : 6);

                                    int imagesHeight = ((rowsInPart > 0) ? (imageOffset + rowsInPart * thumbSize + (rowsInPart - 1) * thumbGap + 6) : 0);

                                    // When there are no notes and no visible review, the text
                                    // block shrinks to 30 pixels, enough for the placeholder line.
                                    int textBlockHeight = ((hasNotes || (!notesOnly && hasReview)) ? ((int)Math.Ceiling(20f + textHeight + 6f)) : 30);

                                    // Only part 0 carries text, so only its height takes the text
                                    // block into account. Later parts are sized by their images
                                    // alone.
                                    int partHeight = (hasImages ? ((part == 0) ? Math.Max(textBlockHeight, imagesHeight) : imagesHeight) : Math.Max(30, textBlockHeight));

                                    if (top + partHeight > bottomLimit)

                                    {

                                        return true;

                                    }

                                    Rectangle panelRect = new Rectangle(panelLeft, top, panelWidth, partHeight);

                                    using (SolidBrush panelBrush = new SolidBrush(Color.FromArgb(250, 251, 253)))

                                    {

                                        using Pen panelPen = new Pen(Color.FromArgb(225, 229, 235));

                                        graphics.FillRectangle(panelBrush, panelRect);

                                        graphics.DrawRectangle(panelPen, panelRect);

                                        // The divider at halfWidth is drawn only in two-column
                                        // mode, to separate the left and right halves.
                                        if (!notesOnly)

                                        {

                                            using Pen dividerPen = new Pen(Color.FromArgb(210, 215, 224));

                                            graphics.DrawLine(dividerPen, panelLeft + halfWidth, top + 2, panelLeft + halfWidth, top + partHeight - 2);

                                        }

                                        int leftX = panelLeft + 6;

                                        // leftRight is the right limit of the left half, and the
                                        // before photos are right-aligned to it.
                                        int leftRight = (notesOnly ? (panelLeft + panelWidth - 6) : (panelLeft + halfWidth - 6));

                                        // Section titles and text are drawn on the first part
                                        // only. Missing notes show the pk() text in grey italics.
                                        if (part == 0)

                                        {

                                            using SolidBrush notesTitleBrush = new SolidBrush(Color.FromArgb(41, 128, 185));

                                            string notesTitle = (LocalizationService.IsEnglish ? aua.ben.pM() : aua.ben.pl());

                                            graphics.DrawString(notesTitle, titleBoldFont, notesTitleBrush, (float)leftX, (float)(top + 4));

                                            RectangleF notesRect = new RectangleF((float)leftX, (float)(top + 20), (float)(textWidth - 8), (float)(partHeight - 24));

                                            if (hasNotes)

                                            {

                                                graphics.DrawString(notesText, textFont, Brushes.Black, notesRect);

                                            }

                                            else

                                            {

                                                graphics.DrawString(notesText, placeholderFont, Brushes.Gray, notesRect);

                                            }

                                        }

                                        if (beforeImages.Count > 0)

                                        {

                                            // Only the image rows belonging to this part are
                                            // drawn, each one right-aligned. A row of 2 photos is
                                            // 2*96+6=198 pixels wide and starts 198 pixels left of
                                            // leftRight.
                                            int imagesTop = ((part == 0) ? (top + 20) : (top + 6));

                                            for (int imageRow = firstRow; imageRow < lastRow; imageRow++)

                                            {

                                                List<string> rowImages = beforeImages.Skip(imageRow * 3).Take(3).ToList();

                                                int count = rowImages.Count;

                                                int rowWidth = count * thumbSize + (count - 1) * thumbGap;

                                                int imageLeft = leftRight - rowWidth;

                                                int imageTop = imagesTop + (imageRow - firstRow) * (thumbSize + thumbGap);

                                                foreach (string path in rowImages)

                                                {

                                                    // A file that cannot be opened or decoded is skipped
                                                    // with no frame, but its slot is still advanced,
                                                    // leaving a gap. FileShare.ReadWrite lets the file
                                                    // be read while another process has it open for
                                                    // writing.
                                                    try

                                                    {

                                                        using FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                                                        using Image image = Image.FromStream(stream);

                                                        Rectangle imageRect = new Rectangle(imageLeft, imageTop, thumbSize, thumbSize);

                                                        graphics.DrawImage(image, imageRect);

                                                        graphics.DrawRectangle(Pens.Gray, imageRect);

                                                    }

                                                    catch

                                                    {

                                                    }

                                                    imageLeft += thumbSize + thumbGap;

                                                }

                                            }

                                        }

                                        else if (part == 0 && !notesOnly)

                                        {

                                            // With no before photos, the first part shows the pm()
                                            // text 70 pixels left of the half's right limit. The
                                            // right half does the same below when there are no
                                            // after photos.
                                            graphics.DrawString(aua.ben.pm(), placeholderFont, Brushes.Gray, (float)(leftRight - 70), (float)(top + 20));

                                        }

                                        if (!notesOnly)

                                        {

                                            // The right half starts 8 pixels after the divider and
                                            // mirrors the left: review text at the top, with after
                                            // photos right-aligned to reviewRight and laid out
                                            // with the same row and part arithmetic.
                                            int rightX = panelLeft + halfWidth + 8;

                                            int reviewRight = panelLeft + panelWidth - 6;

                                            if (part == 0)

                                            {

                                                using SolidBrush reviewTitleBrush = new SolidBrush(Color.FromArgb(39, 174, 96));

                                                string reviewTitle = (LocalizationService.IsEnglish ? aua.ben.pn() : aua.ben.pN());

                                                graphics.DrawString(reviewTitle, titleBoldFont, reviewTitleBrush, (float)rightX, (float)(top + 4));

                                                RectangleF reviewRect = new RectangleF((float)rightX, (float)(top + 20), (float)(textWidth - 8), (float)(partHeight - 24));

                                                if (hasReview)

                                                {

                                                    graphics.DrawString(reviewText, textFont, Brushes.Black, reviewRect);

                                                }

                                                else

                                                {

                                                    graphics.DrawString(reviewText, placeholderFont, Brushes.Gray, reviewRect);

                                                }

                                            }

                                            if (afterImages.Count > 0)

                                            {

                                                int afterTop = ((part == 0) ? (top + 20) : (top + 6));

                                                for (int afterRow = firstRow; afterRow < lastRow; afterRow++)

                                                {

                                                    List<string> rowAfterImages = afterImages.Skip(afterRow * 3).Take(3).ToList();

                                                    int afterCount = rowAfterImages.Count;

                                                    int afterRowWidth = afterCount * thumbSize + (afterCount - 1) * thumbGap;

                                                    int afterLeft = reviewRight - afterRowWidth;

                                                    int afterImageTop = afterTop + (afterRow - firstRow) * (thumbSize + thumbGap);

                                                    foreach (string afterPath in rowAfterImages)

                                                    {

                                                        try

                                                        {

                                                            using FileStream afterStream = new FileStream(afterPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                                                            using Image afterImage = Image.FromStream(afterStream);

                                                            Rectangle afterRect = new Rectangle(afterLeft, afterImageTop, thumbSize, thumbSize);

                                                            graphics.DrawImage(afterImage, afterRect);

                                                            graphics.DrawRectangle(Pens.Gray, afterRect);

                                                        }

                                                        catch

                                                        {

                                                        }

                                                        afterLeft += thumbSize + thumbGap;

                                                    }

                                                }

                                            }

                                            else if (part == 0)

                                            {

                                                graphics.DrawString(aua.ben.pm(), placeholderFont, Brushes.Gray, (float)(reviewRight - 70), (float)(top + 20));

                                            }

                                        }

                                        // Each part advances top by its height plus a 6-pixel gap.
                                        top += partHeight + 6;

                                        row.B++;

                                    }

                                }

                                row.B = 0;

                            }

                        }

                        else if (row.bnm == auu.A.C)

                        {

                            // Spacer rows draw nothing and only add 12 pixels, so they never cause
                            // a page break.
                            top += 12;

                        }

                        rowIndex++;

                    }

                    // Reached only when rowIndex equals rows.Count, which tells the caller that no
                    // further page is needed.
                    return false;

                }

            }

        }

    }

}
