/*
 * Draws a five-column table page onto a GDI+ surface and exports inspection rows to a PDF by
 * printing to a file. ExportInternalInspectionToPdf resolves the target path, builds one row list
 * per selected sheet, then sets up a landscape PrintDocument and hands it to the BeginPrint and
 * PrintPage handlers on its job object. DrawMeetingMinutesTablePage draws a header row and then
 * each row in a style chosen by its flags. Signature rows get images and a word-wrapped note box,
 * and leftover space can be filled with empty rows crossed by a diagonal line. The two
 * fitted-string helpers shrink the font in 0.4-point steps until the text fits, and the ellipsis
 * variant also trims characters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Models;

namespace Zalroren.Services;

public partial class PdfPrintService
{
    /// <summary>
    /// Lays out rows from top to bottom and never splits or pages them: it does not check rows
    /// against tableBottom, so callers must pass only rows that fit. Row kinds are tested in a
    /// fixed order (B, A, a, C, b, then the default), so a row with several flags set is drawn only
    /// by the first match.
    /// </summary>
    private static void DrawMeetingMinutesTablePage(Graphics graphics, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options, List<PdfPrintService.c> rows, bool fillEmptyRows, int pageIndex, int pageCount)
    {
        // This runs before any table drawing and the matching call at the end runs after it, so
        // whatever those calls paint lies under and over the table respectively.
        PdfPrintService.A(graphics, bounds, project, options);
        using Font headerFont = new Font(aua.ben.PV(), 8.5f, FontStyle.Bold);
        using Font normalFont = new Font(aua.ben.PV(), 8f);
        using Font boldFont = new Font(aua.ben.PV(), 8f, FontStyle.Bold);
        using Font italicFont = new Font(aua.ben.PV(), 7.5f, FontStyle.Italic);
        using Font boldUnderlineFont = new Font(aua.ben.PV(), 8f, FontStyle.Bold | FontStyle.Underline);
        using SolidBrush highlightBrush = new SolidBrush(Color.FromArgb(20, 60, 120));
        // The table starts 72 units below the top of bounds, leaving a band above it for whatever
        // the first call draws.
        int headerTop = bounds.Top + 72;
        // The widths add up to 42+445+86+86+86 = 745, which is tableWidth below; full-width rows
        // rely on that sum matching.
        int[] columnWidths = { 42, 445, 86, 86, 86 };
        string[] headers = { aua.ben.Cv(), aua.ben.cD(), aua.ben.cd(), aua.ben.cE(), aua.ben.bV() };
        int tableWidth = 745;
        int cellLeft = bounds.Left;
        int headerHeight = 26;
        // Each header cell gets a light fill, a black border and centred text, and cellLeft moves
        // right by the cell width so the next cell joins it.
        for (int col = 0; col < columnWidths.Length; col++)
        {
            Rectangle headerCell = new Rectangle(cellLeft, headerTop, columnWidths[col], headerHeight);
            using SolidBrush headerBrush = new SolidBrush(Color.FromArgb(245, 245, 245));
            graphics.FillRectangle(headerBrush, headerCell);
            graphics.DrawRectangle(Pens.Black, headerCell);
            using StringFormat headerFormat = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            graphics.DrawString(headers[col], headerFont, Brushes.Black, headerCell, headerFormat);
            cellLeft += columnWidths[col];
        }
        int rowTop = headerTop + headerHeight;
        // The table stops 26 units above the bottom of bounds. Only the empty-row filler uses this
        // limit.
        int tableBottom = bounds.Bottom - 26;
        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            PdfPrintService.c row = rows[rowIndex];
            // The result of A(row) is used as this row's height and also advances rowTop at the
            // end of the loop body.
            int rowHeight = A(row);
            if (row.B)
            {
                // Blank rows are one shaded, bordered rectangle across all 745 units, with no
                // column lines and no text.
                Rectangle blankRect = new Rectangle(bounds.Left, rowTop, tableWidth, rowHeight);
                using SolidBrush blankBrush = new SolidBrush(Color.FromArgb(250, 250, 250));
                graphics.FillRectangle(blankBrush, blankRect);
                graphics.DrawRectangle(Pens.Black, blankRect);
            }
            else if (row.A)
            {
                // Section rows also span the full width, with a bluish fill and their bok text
                // centred in the header font.
                Rectangle sectionRect = new Rectangle(bounds.Left, rowTop, tableWidth, rowHeight);
                using SolidBrush sectionBrush = new SolidBrush(Color.FromArgb(235, 240, 248));
                graphics.FillRectangle(sectionBrush, sectionRect);
                graphics.DrawRectangle(Pens.Black, sectionRect);
                using StringFormat sectionFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };
                graphics.DrawString(row.bok, headerFont, Brushes.Black, sectionRect, sectionFormat);
            }
            else if (row.a)
            {
                // For this row kind the code sits in the first column and the title fills the
                // merged width of the other four columns (445+86+86+86 = 703), inset 6 units on
                // each side.
                Rectangle codeCell = new Rectangle(bounds.Left, rowTop, columnWidths[0], rowHeight);
                graphics.DrawRectangle(Pens.Black, codeCell);
                using StringFormat codeFormat = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                };
                graphics.DrawString(row.boj, boldFont, Brushes.Black, codeCell, codeFormat);
                int titleWidth = columnWidths[1] + columnWidths[2] + columnWidths[3] + columnWidths[4];
                Rectangle titleCell = new Rectangle(bounds.Left + columnWidths[0], rowTop, titleWidth, rowHeight);
                using SolidBrush titleBrush = new SolidBrush(Color.FromArgb(248, 249, 250));
                graphics.FillRectangle(titleBrush, titleCell);
                graphics.DrawRectangle(Pens.Black, titleCell);
                using StringFormat titleFormat = new StringFormat
                {
                    Alignment = StringAlignment.Near,
                    LineAlignment = StringAlignment.Center
                };
                RectangleF titleRect = new RectangleF(titleCell.X + 6, titleCell.Y, titleCell.Width - 12, titleCell.Height);
                graphics.DrawString(row.bok, boldFont, Brushes.Black, titleRect, titleFormat);
            }
            else if (row.C)
            {
                // Signature rows keep the first column empty and merge the rest into one cell.
                // Images are 96×96 squares placed 4 units below the row top, so rows shorter than
                // about 100 units will overflow.
                Rectangle signCodeCell = new Rectangle(bounds.Left, rowTop, columnWidths[0], rowHeight);
                graphics.DrawRectangle(Pens.Black, signCodeCell);
                int signWidth = columnWidths[1] + columnWidths[2] + columnWidths[3] + columnWidths[4];
                Rectangle signCell = new Rectangle(bounds.Left + columnWidths[0], rowTop, signWidth, rowHeight);
                graphics.DrawRectangle(Pens.Black, signCell);
                int imageWidth = 96;
                int imageHeight = 96;
                int imageGap = 8;
                int imageTop = rowTop + 4;
                // The boi list takes precedence: the boh path list is used only when boi is null
                // or empty.
                if (row.boi != null && row.boi.Count > 0)
                {
                    int signatureLeft = signCell.Left + 8;
                    foreach (PdfPrintService.C signature in row.boi)
                    {
                        Rectangle signatureRect = new Rectangle(signatureLeft, imageTop, imageWidth, imageHeight);
                        // The two calls pass boe in different argument positions, depending on
                        // whether A is set with bod present or only bof is present.
                        if (signature.A && signature.bod != null && signature.boe != null)
                        {
                            PdfPrintService.A(graphics, signatureRect, signature.bod, signature.boe);
                        }
                        else if (signature.bof != null && signature.boe != null)
                        {
                            PdfPrintService.A(graphics, signatureRect, signature.boe, signature.bof);
                        }
                        // The slot advances even when neither branch draws anything, so a
                        // signature without usable data leaves a 104-unit gap.
                        signatureLeft += imageWidth + imageGap;
                    }

                    if (!string.IsNullOrWhiteSpace(row.boo))
                    {
                        // The note box starts at the later of two points: column 2's left edge
                        // plus 4, or 8 units past the last signature. Relative to bounds.Left,
                        // four signatures end at 50+4*104 = 466, so 474 loses to 491 and the width
                        // is 745-4-491 = 250. Five signatures give 578 and a width of 163. Six
                        // give 682 and a width of 59, so the box is skipped.
                        int textLeft = Math.Max(bounds.Left + columnWidths[0] + columnWidths[1] + 4, signatureLeft + 8);
                        int textWidth = bounds.Left + tableWidth - 4 - textLeft;
                        if (textWidth >= 100)
                        {
                            Rectangle textBox = new Rectangle(textLeft, imageTop, textWidth, imageHeight);
                            using SolidBrush textBoxBrush = new SolidBrush(Color.FromArgb(248, 249, 250));
                            graphics.FillRectangle(textBoxBrush, textBox);
                            using Pen textBoxPen = new Pen(Color.FromArgb(210, 215, 220), 1f);
                            graphics.DrawRectangle(textBoxPen, textBox);

                            float textX = textBox.Left + 8;
                            float textY = textBox.Top + 6;
                            float textMaxWidth = textBox.Width - 16;

                            string label = aua.ben.pK();
                            // The label is measured with GenericTypographic, the same format used
                            // to draw it, so the first line of note text can start exactly
                            // labelWidth (its width plus 2) to the right of it.
                            SizeF labelSize = graphics.MeasureString(label, boldFont, 100000, StringFormat.GenericTypographic);
                            float labelWidth = labelSize.Width + 2f;
                            graphics.DrawString(label, boldFont, Brushes.Black, textX, textY, StringFormat.GenericTypographic);

                            float lineHeight = normalFont.GetHeight(graphics) + 2f;
                            // The note is split into paragraphs on the three separator strings,
                            // and each paragraph is then wrapped on single spaces.
                            string[] paragraphs = row.boo.Split(new string[] { aua.ben.cf(), aua.ben.cG(), aua.ben.cg() }, StringSplitOptions.None);
                            List<string> lines = new List<string>();
                            bool firstLine = true;
                            foreach (string paragraph in paragraphs)
                            {
                                string[] words = paragraph.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                // A paragraph with no words becomes a line holding BG(), except
                                // before any text has been placed, so leading empty paragraphs add
                                // nothing.
                                if (words.Length == 0)
                                {
                                    if (!firstLine) lines.Add(aua.ben.BG());
                                    continue;
                                }

                                string curText = aua.ben.BG();
                                // Only the line that shares space with the label is narrowed by
                                // labelWidth. Once any line is emitted, firstLine turns false and
                                // every later line uses the full textMaxWidth.
                                float curMaxW = firstLine ? (textMaxWidth - labelWidth) : textMaxWidth;
                                foreach (string word in words)
                                {
                                    // The word is tried joined to the current line with the oP()
                                    // separator. When it overflows, the current line is committed
                                    // and the word starts a new one. A single word wider than the
                                    // box is still kept whole because curText is empty at that
                                    // point.
                                    string testText = string.IsNullOrEmpty(curText) ? word : curText + aua.ben.oP() + word;
                                    float width = graphics.MeasureString(testText, normalFont, 100000, StringFormat.GenericTypographic).Width;
                                    if (width > curMaxW && !string.IsNullOrEmpty(curText))
                                    {
                                        lines.Add(curText);
                                        curText = word;
                                        firstLine = false;
                                        curMaxW = textMaxWidth;
                                    }
                                    else
                                    {
                                        curText = testText;
                                    }
                                }
                                if (!string.IsNullOrEmpty(curText))
                                {
                                    lines.Add(curText);
                                    firstLine = false;
                                }
                            }

                            for (int lineIdx = 0; lineIdx < lines.Count; lineIdx++)
                            {
                                // Lines are stacked at the normal font height plus 2. Any line
                                // whose bottom would pass 4 units above the box bottom ends the
                                // loop, so the rest of a long note is dropped without a marker.
                                float lineY = textY + lineIdx * lineHeight;
                                if (lineY + lineHeight > textBox.Bottom - 4) break;

                                if (lineIdx == 0)
                                {
                                    graphics.DrawString(lines[0], normalFont, Brushes.Black, textX + labelWidth, lineY, StringFormat.GenericTypographic);
                                }
                                else
                                {
                                    graphics.DrawString(lines[lineIdx], normalFont, Brushes.Black, textX, lineY, StringFormat.GenericTypographic);
                                }
                            }
                        }
                    }
                }
                else if (row.boh != null && row.boh.Count > 0)
                {
                    int imageCount = row.boh.Count;
                    // Images are packed 96 wide with 8 between them. With bog set the group is
                    // right-aligned: two images span 2*96+8 = 200, so they start at
                    // signCell.Right-8-200. Otherwise they start 8 units inside the left edge.
                    int totalWidth = imageCount * imageWidth + (imageCount - 1) * imageGap;
                    int legacyLeft = row.bog ? signCell.Right - 8 - totalWidth : signCell.Left + 8;
                    foreach (string imagePath in row.boh)
                    {
                        // Paths that do not exist are skipped before legacyLeft advances, so they
                        // leave no gap. An image that exists but fails to load is swallowed by the
                        // catch and still advances legacyLeft.
                        if (!File.Exists(imagePath)) continue;
                        try
                        {
                            using FileStream stream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            using Image image = Image.FromStream(stream);
                            Rectangle imageRect = new Rectangle(legacyLeft, imageTop, imageWidth, imageHeight);
                            graphics.DrawImage(image, imageRect);
                            using Pen borderPen = new Pen(Color.FromArgb(200, 200, 200), 1f);
                            graphics.DrawRectangle(borderPen, imageRect);
                        }
                        catch
                        {
                        }
                        legacyLeft += imageWidth + imageGap;
                    }
                }
            }
            else if (row.b)
            {
                // The cellLeft step is placed in the for header, so the continue statements for
                // columns 1 and 2 still move to the next column.
                cellLeft = bounds.Left;
                for (int col = 0; col < columnWidths.Length; cellLeft += columnWidths[col], col++)
                {
                    Rectangle cell = new Rectangle(cellLeft, rowTop, columnWidths[col], rowHeight);
                    graphics.DrawRectangle(Pens.Black, cell);
                    if (col == 1)
                    {
                        using StringFormat format = new StringFormat
                        {
                            Alignment = StringAlignment.Far,
                            LineAlignment = StringAlignment.Center
                        };
                        // Column 1 text is right-aligned with 6 units of left padding and 10 on
                        // the right. The font is bold-underline when both D and d are set, bold
                        // when only D is set, and italic otherwise. The brush is the dark blue
                        // highlight when E is set.
                        RectangleF textRect = new RectangleF(cell.X + 6, cell.Y, cell.Width - 16, cell.Height);
                        Font font = row.D && row.d ? boldUnderlineFont : (row.D ? boldFont : italicFont);
                        Brush brush = row.E ? highlightBrush : Brushes.Black;
                        graphics.DrawString(row.bok, font, brush, textRect, format);
                        continue;
                    }
                    if (col == 2 && !string.IsNullOrEmpty(row.bol))
                    {
                        using StringFormat format = new StringFormat
                        {
                            Alignment = StringAlignment.Center,
                            LineAlignment = StringAlignment.Center
                        };
                        RectangleF fitRect = new RectangleF(cell.X + 2, cell.Y + 0.5f, cell.Width - 4, cell.Height - 1f);
                        // Column 2 shrinks from 7.5 to at most 5.8 points before it is truncated.
                        // Columns 0 and 4 get only borders in this row kind, and column 3 is
                        // written only when bom has text.
                        PdfPrintService.DrawFittedStringWithEllipsis(graphics, row.bol, aua.ben.PV(), 7.5f, 5.8f, FontStyle.Italic, Brushes.Black, fitRect, format);
                        continue;
                    }
                    if (col == 3 && !string.IsNullOrEmpty(row.bom))
                    {
                        using StringFormat format = new StringFormat
                        {
                            Alignment = StringAlignment.Center,
                            LineAlignment = StringAlignment.Center
                        };
                        graphics.DrawString(row.bom, normalFont, Brushes.Black, cell, format);
                    }
                }
            }
            else
            {
                cellLeft = bounds.Left;
                // Each column takes one of the five row values in order: boj, bok, bol, bom, bon.
                string[] values = { row.boj, row.bok, row.bol, row.bom, row.bon };
                for (int col = 0; col < columnWidths.Length; col++)
                {
                    Rectangle cell = new Rectangle(cellLeft, rowTop, columnWidths[col], rowHeight);
                    graphics.DrawRectangle(Pens.Black, cell);
                    Font font;
                    // Columns 2 to 4 switch only between italic (d) and normal. Columns 0 and 1
                    // combine D and d, and column 0 is forced back to plain bold whenever D is
                    // set, so it is never underlined.
                    if (col == 2 || col == 3 || col == 4)
                    {
                        font = row.d ? italicFont : normalFont;
                    }
                    else
                    {
                        font = (row.D && row.d) ? boldUnderlineFont : (row.D ? boldFont : (row.d ? italicFont : normalFont));
                        if (col == 0 && row.D)
                        {
                            font = boldFont;
                        }
                    }
                    StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center };
                    switch (col)
                    {
                        case 0:
                        case 2:
                        case 3:
                        case 4:
                            format.Alignment = StringAlignment.Center;
                            break;
                        // Column 1 is right-aligned when E or bog is set and left-aligned
                        // otherwise. The other four columns are centred.
                        case 1 when row.E || row.bog:
                            format.Alignment = StringAlignment.Far;
                            break;
                        default:
                            format.Alignment = StringAlignment.Near;
                            break;
                    }
                    if (col == 4)
                    {
                        // Columns 2 and 4 are drawn through the ellipsis helper, starting at 8
                        // points with a 5.8-point floor, in a rectangle inset 2 units horizontally
                        // and half a unit vertically. They keep the chosen font's style.
                        RectangleF fitRect = new RectangleF(cell.X + 2, cell.Y + 0.5f, cell.Width - 4, cell.Height - 1f);
                        PdfPrintService.DrawFittedStringWithEllipsis(graphics, values[4], aua.ben.PV(), 8f, 5.8f, font.Style, Brushes.Black, fitRect, format);
                    }
                    else if (col == 2)
                    {
                        RectangleF fitRect = new RectangleF(cell.X + 2, cell.Y + 0.5f, cell.Width - 4, cell.Height - 1f);
                        PdfPrintService.DrawFittedStringWithEllipsis(graphics, values[2], aua.ben.PV(), 8f, 5.8f, font.Style, Brushes.Black, fitRect, format);
                    }
                    else
                    {
                        RectangleF textRect;
                        if (col == 1 && (row.E || row.bog))
                        {
                            textRect = new RectangleF(cell.X + 6, cell.Y, cell.Width - 16, cell.Height);
                        }
                        else
                        {
                            // Column 1's left indent follows bop when it is positive: 20 + bop*14,
                            // so bop = 2 gives 48. Otherwise it is 20 for e or D rows and 36 for
                            // the rest. Column 0 and column 3 use 6. The right padding is always
                            // 4.
                            float indent = col == 1 ? (row.bop > 0 ? 20f + row.bop * 14f : (row.e || row.D ? 20f : 36f)) : 6f;
                            textRect = new RectangleF(cell.X + indent, cell.Y, cell.Width - (indent + 4f), cell.Height);
                        }
                        Brush brush = col == 1 && row.E ? highlightBrush : Brushes.Black;
                        graphics.DrawString(values[col], font, brush, textRect, format);
                    }
                    cellLeft += columnWidths[col];
                }
            }
            rowTop += rowHeight;
        }
        // Filling happens only when requested and when the rows ended above tableBottom.
        if (fillEmptyRows && rowTop < tableBottom)
        {
            int fillStart = rowTop;
            int emptyRowHeight;
            // Empty rows of height 23 are added only while a whole row fits. If rowTop is 400 and
            // tableBottom is 500, rows start at 400, 423, 446 and 469, and rowTop ends at 492
            // because another row would reach 515.
            while (rowTop + (emptyRowHeight = 23) <= tableBottom)
            {
                cellLeft = bounds.Left;
                for (int col = 0; col < columnWidths.Length; col++)
                {
                    Rectangle cell = new Rectangle(cellLeft, rowTop, columnWidths[col], emptyRowHeight);
                    graphics.DrawRectangle(Pens.Black, cell);
                    cellLeft += columnWidths[col];
                }
                rowTop += emptyRowHeight;
            }
            using Pen crossPen = new Pen(Color.FromArgb(120, 120, 120), 1.2f);
            // The diagonal runs from the lower-left of the filled block (rowTop-6) to its
            // upper-right (fillStart+6), inset 20 units from each table edge. It is drawn even
            // when no empty row fit.
            graphics.DrawLine(crossPen, bounds.Left + 20, rowTop - 6, bounds.Left + tableWidth - 20, fillStart + 6);
        }
        PdfPrintService.A(graphics, bounds, project, options, pageIndex, pageCount);
    }

    /// <summary>
    /// Returns false when the save dialog is cancelled, when an existing file cannot be deleted, or
    /// when any later step throws. In each failure case a message box has already been shown. It
    /// returns true once Print() returns.
    /// </summary>
    public bool ExportInternalInspectionToPdf(ZalrorenProject project, string targetPdfPath, InternalInspectionOptions options, List<FloorPlanSheet>? selectedSheets = null, IWin32Window? owner = null, Func<FloorPlanSheet, Bitmap>? getFloorPlanInspectionView = null)
    {
        // The job object carries everything the print event handlers read: this service, the
        // optional view callback, the project and the options.
        InternalInspectionPrintJob state = new InternalInspectionPrintJob();
        state.btu = this;
        state.btv = getFloorPlanInspectionView;
        state.btw = project;
        state.btx = options;
        // A null or whitespace-only path falls through to BG(). An empty result opens the save
        // dialog, whose title language follows LocalizationService.IsEnglish and whose default
        // name starts with the project name.
        string pdfPath = targetPdfPath?.Trim() ?? aua.ben.BG();
        if (string.IsNullOrEmpty(pdfPath))
        {
            using System.Windows.Forms.SaveFileDialog dialog = new SaveFileDialog
            {
                Title = LocalizationService.IsEnglish ? aua.ben.qh() : aua.ben.qH(),
                Filter = aua.ben.Po(),
                FileName = state.btw.Name + aua.ben.qI()
            };
            if (dialog.ShowDialog(owner) != DialogResult.OK)
            {
                return false;
            }
            pdfPath = dialog.FileName;
        }
        try
        {
            string directory = Path.GetDirectoryName(pdfPath);
            // Missing parent folders are created. A bare file name has no directory part and skips
            // this step.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // An existing file is deleted before printing. If that fails (for example, the file is
            // locked), the export stops with a warning rather than printing.
            if (File.Exists(pdfPath))
            {
                try
                {
                    File.Delete(pdfPath);
                }
                catch (Exception deleteError)
                {
                    MessageBox.Show(LocalizationService.IsEnglish ? aua.ben.pY() + deleteError.Message : aua.ben.px() + deleteError.Message, aua.ben.g(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            // An empty or null selection falls back to a one-item list holding the project's
            // active sheet.
            state.bua = ((selectedSheets != null && selectedSheets.Count > 0) ? selectedSheets : new List<FloorPlanSheet> { state.btw.ActiveSheet });
            state.btz = 24;
            state.bty = new Dictionary<FloorPlanSheet, List<InspectionItemRow>>();
            foreach (FloorPlanSheet sheet in state.bua)
            {
                List<InspectionItemRow> items;
                // When the options carry checklist items, every sheet is given that same list
                // instance. The pin-based rows below are built only when that list is null or
                // empty.
                if (state.btx.ChecklistItems != null && state.btx.ChecklistItems.Count > 0)
                {
                    items = state.btx.ChecklistItems;
                }
                else
                {
                    items = new List<InspectionItemRow>();
                    // Only pins flagged IsInspectionItem become rows. The code is the 1-based
                    // position among those pins, so a sheet whose inspection pins are the 2nd and
                    // 5th pins overall gives codes 1 and 2.
                    List<Pin> inspectionPins = sheet.Pins.Where((Pin p) => p.IsInspectionItem).ToList();
                    for (int i = 0; i < inspectionPins.Count; i++)
                    {
                        Pin pin = inspectionPins[i];
                        string code = (i + 1).ToString();
                        string content = pin.Name;
                        // When the name matches the Pq() pattern, capture group 3, trimmed,
                        // replaces the content. Otherwise the whole pin name is kept.
                        Match match = Regex.Match(content, aua.ben.Pq());
                        if (match.Success)
                        {
                            content = match.Groups[3].Value.Trim();
                        }
                        string tolerance = aua.ben.BG();
                        // The tolerance comes from the first task's Notes, then its Review, then
                        // the pin's NoteContent. The first non-blank value wins, trimmed.
                        if (pin.Tasks.Count > 0)
                        {
                            TaskItem task = pin.Tasks[0];
                            if (!string.IsNullOrWhiteSpace(task.Notes))
                            {
                                tolerance = task.Notes.Trim();
                            }
                            else if (!string.IsNullOrWhiteSpace(task.Review))
                            {
                                tolerance = task.Review.Trim();
                            }
                        }
                        if (string.IsNullOrWhiteSpace(tolerance) && !string.IsNullOrWhiteSpace(pin.NoteContent))
                        {
                            tolerance = pin.NoteContent.Trim();
                        }
                        // A row is marked as a header when the trimmed name ends with PR(), or
                        // when the name contains Pr() or PS() ignoring case.
                        bool isHeader = pin.Name.Trim().EndsWith(aua.ben.PR()) || pin.Name.IndexOf(aua.ben.Pr(), StringComparison.OrdinalIgnoreCase) >= 0 || pin.Name.IndexOf(aua.ben.PS(), StringComparison.OrdinalIgnoreCase) >= 0;
                        items.Add(new InspectionItemRow
                        {
                            Code = code,
                            Content = content,
                            Tolerance = tolerance,
                            IsHeader = isHeader
                        });
                    }
                }
                state.bty[sheet] = items;
            }
            // C is the sum of state.A over the selected sheets. The counters a, B and b are reset
            // to zero before printing starts.
            state.C = state.bua.Sum(new Func<FloorPlanSheet, int>(state.A));
            state.a = 0;
            state.B = 0;
            state.b = 0;
            using PrintDocument document = new PrintDocument();
            // Printing goes to the printer named by PT() with PrintToFile on, so the output is
            // written to pdfPath instead of a physical device.
            document.PrinterSettings.PrinterName = aua.ben.PT();
            document.PrinterSettings.PrintToFile = true;
            document.PrinterSettings.PrintFileName = pdfPath;
            PaperSize paperSize = null;
            // The first paper size reporting Kind A4, or a name containing CU(), is used. When
            // none matches, a custom size of 827 by 1169 is built, in the hundredths-of-an-inch
            // units that PaperSize uses.
            foreach (PaperSize size in document.PrinterSettings.PaperSizes)
            {
                if (size.Kind == PaperKind.A4 || size.PaperName.IndexOf(aua.ben.CU(), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    paperSize = size;
                    break;
                }
            }
            document.DefaultPageSettings.PaperSize = paperSize ?? new PaperSize(aua.ben.CU(), 827, 1169);
            document.DefaultPageSettings.Landscape = true;
            document.DefaultPageSettings.Margins = new Margins(20, 20, 20, 20);
            // Both handlers must be attached before Print(): Print() raises BeginPrint first and
            // then PrintPage once for each page.
            document.BeginPrint += state.A;
            document.PrintPage += state.A;
            document.Print();
            return true;
        }
        catch (Exception ex)
        {
            MessageBox.Show(aua.ben.qi() + ex.Message, aua.ben.QZ(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return false;
        }
    }

    /// <summary>
    /// Starts at maxSize and steps down by 0.4 while the size is above minSize, stopping once the
    /// wrapped text fits the rectangle's height and fits its width with 2 units of slack. Math.Max
    /// clamps an overshoot: from 8 to 5.8 the probes are 8, 7.6 and so on down to 6.0, then 5.6,
    /// which is raised to 5.8. Text that still does not fit is drawn anyway and may be clipped.
    /// </summary>
    private static void DrawFittedString(Graphics graphics, string text, string fontFamily, float maxSize, float minSize, FontStyle style, Brush brush, RectangleF rect, StringFormat format)
    {
        float size = maxSize;
        while (size > minSize)
        {
            using (Font probeFont = new Font(fontFamily, size, style))
            {
                SizeF measured = graphics.MeasureString(text, probeFont, (int)rect.Width, format);
                if (measured.Height <= rect.Height && measured.Width <= rect.Width + 2f)
                {
                    break;
                }
                size -= 0.4f;
            }
        }
        float finalSize = Math.Max(size, minSize);
        using Font font = new Font(fontFamily, finalSize, style);
        graphics.DrawString(text, font, brush, rect, format);
    }

    private static void DrawFittedStringWithEllipsis(Graphics graphics, string text, string fontFamily, float maxSize, float minSize, FontStyle style, Brush brush, RectangleF rect, StringFormat format)
    {
        // Null or empty text draws nothing.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        float size = maxSize;
        while (size > minSize)
        {
            using (Font probeFont = new Font(fontFamily, size, style))
            {
                SizeF measured = graphics.MeasureString(text, probeFont, (int)rect.Width, format);
                if (measured.Height <= rect.Height && measured.Width <= rect.Width + 2f)
                {
                    break;
                }
                size -= 0.4f;
            }
        }
        // The font size is found with the same shrinking loop as DrawFittedString, then
        // re-measured. Truncation starts only if the text still does not fit at the final size.
        float finalSize = Math.Max(size, minSize);
        using Font font = new Font(fontFamily, finalSize, style);
        SizeF fullSize = graphics.MeasureString(text, font, (int)rect.Width, format);
        if (fullSize.Height <= rect.Height && fullSize.Width <= rect.Width + 2f)
        {
            graphics.DrawString(text, font, brush, rect, format);
            return;
        }
        string truncated = text;
        // One character is removed at a time and trailing whitespace is trimmed, with the qJ()
        // suffix appended, until a candidate fits. The loop ends at one remaining character, and
        // if nothing fit, only the suffix is drawn.
        while (truncated.Length > 1)
        {
            truncated = truncated.Substring(0, truncated.Length - 1).TrimEnd();
            string candidate = truncated + aua.ben.qJ();
            SizeF candidateSize = graphics.MeasureString(candidate, font, (int)rect.Width, format);
            if (candidateSize.Height <= rect.Height && candidateSize.Width <= rect.Width + 2f)
            {
                graphics.DrawString(candidate, font, brush, rect, format);
                return;
            }
        }
        graphics.DrawString(aua.ben.qJ(), font, brush, rect, format);
    }
}
