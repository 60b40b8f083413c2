/*
 * Exports a project's meeting minutes as a PDF by printing through a PrintDocument whose output is
 * redirected to a file, and supplies the GDI+ painters and text helpers used for its pages.
 * ExportMeetingMinutesToPdf resolves the output path, builds the minutes rows with
 * BuildMeetingMinutesRows, and cuts them into page-sized batches with SplitRowsIntoPages. That
 * splitter relies on GetRowHeight, IsContinuationRow and ShouldMoveToNextPage so that headers and
 * leading remarks are not stranded at the foot of a page. The batches, page count and options are
 * handed to a MeetingMinutesPrintJob whose OnPrintPage handler receives each page. PaintCoverPage
 * and PaintTableHead draw onto a supplied Graphics inside given bounds, sharing DrawPhoto and
 * DrawPlaceholder. ParseMeetingNote and IsStatusChangeRemark read note text using patterns and
 * prefixes fetched from LocalizationService.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Zalroren.Models;
using MinutesRow = Zalroren.Services.PdfPrintService.c;

namespace Zalroren.Services
{
    public partial class PdfPrintService
    {
        // ====================================================================
        // PAGE LAYOUTS PAINTING METHODS
        // ====================================================================

        private static void PaintCoverPage(Graphics g, Rectangle bounds, FloorPlanSheet sheet, ZalrorenProject project, Bitmap floorPlanView, string imagePath, int totalTasks, int totalPages)
        {
            // All drawing uses fixed offsets from bounds.Top, and the fonts and brush are disposed
            // when the block ends.
            using (var titleFont = new Font(LocalizationService.PrimaryFontName, 13.5f, FontStyle.Bold))
            using (var infoFont = new Font(LocalizationService.PrimaryFontName, 8.5f))
            using (var redBrush = new SolidBrush(Color.FromArgb(192, 57, 43)))
            {
                // The header comes first, and content starts 34 units lower so that the title sits
                // beneath the header band.
                DrawPageHeader(g, bounds, project, bounds.Top);

                int contentTop = bounds.Top + 34;

                // 1. TITLE
                g.DrawString(
                    LocalizationService.T("PdfPrint_MinuteCover"), 
                    titleFont,
                    redBrush,
                    bounds.Left,
                    contentTop
                );

                // 2. PROJECT & FLOOR PLAN INFO
                var infoLines = new List<string>
                {
                    LocalizationService.T("PdfPrint_ProjectPrefix") + project.Name,
                    LocalizationService.T("PdfPrint_FloorPrefix") + sheet.Name
                };
                // A blank or whitespace-only Contractor is replaced by the localized default text
                // instead of leaving the line empty.
                infoLines.Add(LocalizationService.T("PdfPrint_ProjectManagerPrefix") + (string.IsNullOrWhiteSpace(project.Contractor) ? LocalizationService.T("PdfPrint_ContractorDevelopment") : project.Contractor));
                // The task count is placed between a localized prefix and a localized suffix, so
                // the wording around the number comes entirely from the translation keys.
                infoLines.Add(LocalizationService.T("PdfPrint_TasksAndFixesPrefix") + totalTasks + LocalizationService.T("PdfPrint_PinsNoted"));
                // Uses the clock at the moment of painting, formatted with a localized format
                // string, not any date stored in the project.
                infoLines.Add(LocalizationService.T("PdfPrint_DatePrefix") + DateTime.Now.ToString(LocalizationService.T("PdfPrint_DateFormat")));
                infoLines.Add(LocalizationService.T("PdfPrint_GeneratedByPrefix") + totalPages);
                // Joining with "\n" lets one DrawString call lay the lines out one under another
                // from a single point, with no wrapping rectangle.
                string infoText = string.Join("\n", infoLines);

                // The info block starts 22 units below the title.
                g.DrawString(infoText, infoFont, Brushes.Gray, bounds.Left, contentTop + 22);

                // 3. ACCENT LINE & FLOOR PLAN PREVIEW
                using (Pen accentPen = new Pen(Color.FromArgb(192, 57, 43), 2f))
                {
                    // The accent rule spans the full content width, 44 units below the top of the
                    // content.
                    g.DrawLine(accentPen, bounds.Left, contentTop + 44, bounds.Right, contentTop + 44);

                    // The map area runs from 50 below the content top to 26 above the bottom edge,
                    // with a minimum height of 50. Example: bounds Top 40 and Bottom 1129 give
                    // contentTop 74, mapTop 124, mapBottom 1103 and a height of 979.
                    int mapTop = contentTop + 50; 
                    int mapBottom = bounds.Bottom - 26; 
                    Rectangle mapBounds = new Rectangle(bounds.Left, mapTop, bounds.Width, Math.Max(50, mapBottom - mapTop));

                    // Draw the captured floor plan view when available
                    if (floorPlanView != null)
                    {
                        // A single scale factor, the smaller of the two axis ratios, fits the
                        // whole image without distortion. Example: a 747x979 area and a 1600x900
                        // view give ratios 0.467 and 1.088, so the image is drawn at 747x420.
                        float ratio = Math.Min((float)mapBounds.Width / floorPlanView.Width, (float)mapBounds.Height / floorPlanView.Height);
                        int targetW = (int)(floorPlanView.Width * ratio);
                        int targetH = (int)(floorPlanView.Height * ratio);
                        // Any leftover space is split evenly on both sides, which centres the
                        // image in the map area.
                        int targetX = mapBounds.Left + ((mapBounds.Width - targetW) / 2);
                        int targetY = mapBounds.Top + ((mapBounds.Height - targetH) / 2);

                        Rectangle printTarget = new Rectangle(targetX, targetY, targetW, targetH);
                        g.DrawImage(floorPlanView, printTarget);

                        // The frame outlines the drawn image only, not the whole map area.
                        using (Pen framePen = new Pen(Color.FromArgb(180, 180, 180), 1f))
                        {
                            g.DrawRectangle(framePen, printTarget);
                        }
                    }
                    else
                    {
                        // Fallback to direct disk floorplan load
                        Image fallbackImage = null;
                        // The disk image is used only when no captured view was passed. Any load
                        // error is swallowed, which leaves fallbackImage null so that nothing is
                        // drawn.
                        try
                        {
                            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
                            {
                                // Image.FromFile keeps the file locked until the image is
                                // disposed, and the using block below releases it.
                                fallbackImage = Image.FromFile(imagePath);
                            }
                        }
                        catch { }

                        // When neither a captured view nor a readable file exists, the map area is
                        // left blank.
                        if (fallbackImage != null)
                        {
                            using (fallbackImage)
                            {
                                // Same fit-and-centre calculation as for the captured view.
                                float ratio = Math.Min((float)mapBounds.Width / fallbackImage.Width, (float)mapBounds.Height / fallbackImage.Height);
                                int targetW = (int)(fallbackImage.Width * ratio);
                                int targetH = (int)(fallbackImage.Height * ratio);
                                int targetX = mapBounds.Left + ((mapBounds.Width - targetW) / 2);
                                int targetY = mapBounds.Top + ((mapBounds.Height - targetH) / 2);

                                Rectangle printTarget = new Rectangle(targetX, targetY, targetW, targetH);
                                g.DrawImage(fallbackImage, printTarget);

                                using (Pen framePen = new Pen(Color.FromArgb(180, 180, 180), 1f))
                                {
                                    g.DrawRectangle(framePen, printTarget);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints one table page: the page header, the column header row, then up to four task rows
        /// starting at currentRowIndex, and the signature footer when there is room. The ref index
        /// moves forward once for each row drawn. The method returns true when it stopped with rows
        /// still left, so the caller can paint another page from the updated index. It returns
        /// false when every row has been consumed.
        /// </summary>
        private static bool PaintTableHead(
            Graphics g, Rectangle bounds, FloorPlanSheet sheet, ZalrorenProject project, 
            List<(Pin pin, TaskItem task, int number)> items, ref int currentRowIndex, int totalPages)
        {
            using (var tableTitleFont = new Font(LocalizationService.PrimaryFontName, 10.5f, FontStyle.Bold))
            using (var hdrFont = new Font(LocalizationService.PrimaryFontName, 8.5f, FontStyle.Bold))
            using (var cellFont = new Font(LocalizationService.PrimaryFontName, 8.0f))
            using (var boldCellFont = new Font(LocalizationService.PrimaryFontName, 8.0f, FontStyle.Bold))
            {
                // Same header and 34-unit content offset as the cover page, so both page types
                // line up.
                DrawPageHeader(g, bounds, project, bounds.Top);

                int contentTop = bounds.Top + 34;
                g.DrawString(LocalizationService.T("PdfPrint_ZonedIssuesReport"), tableTitleFont, Brushes.Black, bounds.Left, contentTop);

                using (Pen accentPen = new Pen(Color.FromArgb(192, 57, 43), 1.5f))
                {
                    // The separator is drawn 22 units below the title, and the column header row
                    // begins 6 units under it.
                    g.DrawLine(accentPen, bounds.Left, contentTop + 22, bounds.Right, contentTop + 22);

                    int tableTop = contentTop + 28;
                    
                    // Table columns: Code, Item Name, Circumstance, Deadline, Before State, After State, Review
                    // The code column is fixed; the rest is split evenly and the review column takes the remainder
                    int codeW = 36;
                    // The code column is fixed at 36. The rest is split into six equal shares, and
                    // the review column takes what is left, which absorbs the integer-division
                    // remainder. Example: a width of 747 gives restW 711, baseW 118 and revW 121,
                    // and 36 + 118×5 + 121 = 747.
                    int restW = bounds.Width - codeW;
                    int baseW = restW / 6;
                    int nameW = baseW; 
                    int circW = baseW;
                    int deadW = baseW;
                    int imgW = baseW;
                    int revW = restW - baseW * 5;

                    // Seven widths, with imgW used twice for the before and after photos. The
                    // order must match hdrs, because the header loop indexes colW by header
                    // position.
                    int[] colW = { codeW, nameW, circW, deadW, imgW, imgW, revW };
                    string[] hdrs = { LocalizationService.T("PdfPrint_HeaderCode"), LocalizationService.T("PdfPrint_HeaderItemName"), LocalizationService.T("PdfPrint_HeaderCircumstance"), LocalizationService.T("PdfPrint_HeaderDeadline"), LocalizationService.T("PdfPrint_HeaderBeforeState"), LocalizationService.T("PdfPrint_HeaderAfterState"), LocalizationService.T("PdfPrint_HeaderReviewRemarks") };

                    // Header row background
                    using (SolidBrush hdrBrush = new SolidBrush(Color.FromArgb(235, 240, 245)))
                    {
                        // The header band is 24 units tall across the full width, and the
                        // per-column borders are drawn over it.
                        g.FillRectangle(hdrBrush, bounds.Left, tableTop, bounds.Width, 24);
                        using (Pen borderPen = new Pen(Color.FromArgb(200, 200, 200)))
                        {
                            using StringFormat cx = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                            int xLeft = bounds.Left;
                            for (int col = 0; col < hdrs.Length; col++)
                            {
                                g.DrawRectangle(borderPen, xLeft, tableTop, colW[col], 24);
                                // Only the item name header is left-aligned, with 6 units of
                                // padding. Every other header is centred in both directions.
                                if (col == 1)
                                {
                                    g.DrawString(hdrs[col], hdrFont, Brushes.Black, new RectangleF(xLeft + 6, tableTop + 4, colW[col] - 10, 20));
                                }
                                else
                                {
                                    g.DrawString(hdrs[col], hdrFont, Brushes.Black, new RectangleF(xLeft, tableTop + 2, colW[col], 20), cx);
                                }
                                xLeft += colW[col];
                            }
                            // Data rows start directly under the 24-unit header.
                            tableTop += 24;

                            // ====================================================================
                            // DYNAMIC PAGE SLICING / PAGINATION
                            // ====================================================================
                            int rowH = 145; 
                            // The image box leaves 7 units either side within a base column, and 6
                            // above and below within the 145-unit row. Example: baseW 118 gives a
                            // 104x133 box.
                            int imgCellSize = baseW - 14;
                            int imgCellH = 133;
                            // Counts only the rows drawn on this page, while currentRowIndex
                            // counts across all pages.
                            int rowsPrinted = 0;

                            while (currentRowIndex < items.Count)
                            {
                                // Stops after four rows, or when the next row plus a 45-unit
                                // reserve would pass the bottom edge. The index is not advanced,
                                // so the unprinted row begins the next page.
                                if (rowsPrinted >= 4 || (tableTop + rowH + 45 > bounds.Bottom))
                                {
                                    return true;
                                }

                                var current = items[currentRowIndex];
                                Pin pin = current.pin;
                                TaskItem task = current.task;

                                // Striped row background
                                if (currentRowIndex % 2 == 1)
                                {
                                    // Striping follows the global row index, so the light/dark
                                    // alternation carries on across pages.
                                    using (SolidBrush stripe = new SolidBrush(Color.FromArgb(250, 251, 252)))
                                    {
                                        g.FillRectangle(stripe, bounds.Left, tableTop, bounds.Width, rowH);
                                    }
                                }

                                // Cell borders
                                int xL = bounds.Left;
                                // The borders of all seven cells are drawn before any content, so
                                // content paints over the grid lines.
                                foreach (int w in colW)
                                {
                                    g.DrawRectangle(borderPen, xL, tableTop, w, rowH);
                                    xL += w;
                                }

                                // Content filling
                                int xFill = bounds.Left;

                                // Code Column
                                g.DrawString($"#{current.number}", boldCellFont, Brushes.DarkRed, new RectangleF(xFill, tableTop + 10, colW[0], 20), cx);
                                // From here xFill tracks the left edge of the column being filled,
                                // and several cells are placed by adding later widths to it.
                                xFill += colW[0];

                                // Item Name Column
                                g.DrawString(pin.Name, boldCellFont, Brushes.Black, new RectangleF(xFill + 6, tableTop + 6, colW[1] - 12, 32));

                                // Observations/Circumstance
                                string noteText = "";
                                // Pin NoteContent wins over task Notes. The task title is then
                                // prefixed with " - " unless it is blank, matches the pin name
                                // ignoring case, or equals the untitled placeholder. Example:
                                // title "Crack" with notes "wall" gives "Crack - wall".
                                if (!string.IsNullOrWhiteSpace(pin.NoteContent))
                                {
                                    noteText = pin.NoteContent;
                                }
                                else if (!string.IsNullOrWhiteSpace(task.Notes))
                                {
                                    noteText = task.Notes;
                                }
                                if (!string.IsNullOrWhiteSpace(task.Title) && !task.Title.Equals(pin.Name, StringComparison.OrdinalIgnoreCase) && !task.Title.Equals(LocalizationService.UntitledTask, StringComparison.OrdinalIgnoreCase))
                                {
                                    noteText = string.IsNullOrEmpty(noteText) ? task.Title : (task.Title + " - " + noteText);
                                }
                                if (!string.IsNullOrWhiteSpace(noteText))
                                {
                                    // xFill is at column 1 here, so adding colW[1] and colW[2]
                                    // places the text in the fourth column (deadline). It starts
                                    // 38 units down and is clipped to an 83-unit-high box.
                                    g.DrawString(noteText, cellFont, Brushes.DarkGray, new RectangleF(xFill + colW[1] + colW[2] + 6, tableTop + 38, colW[3] - 12, 83));
                                }

                                // Deadline assigned date
                                if (task.EndDate.HasValue)
                                {
                                    // The due date sits at the bottom of the same fourth column,
                                    // 20 units above the row's lower edge, so it stays below the
                                    // clipped note box.
                                    g.DrawString($"{LocalizationService.T("PdfPrint_DueDatePrefix")}{task.EndDate.Value.ToString(LocalizationService.T("PdfPrint_DateFormat"))}", boldCellFont, Brushes.Black, xFill + colW[1] + colW[2] + 6, tableTop + rowH - 20);
                                }
                                // xFill now points at the third column (circumstance), where the
                                // pin thumbnail is centred horizontally and vertically.
                                xFill += colW[1];

                                Rectangle beforeRect = new Rectangle(
                                    xFill + ((colW[2] - imgCellSize) / 2), 
                                    tableTop + ((rowH - imgCellH) / 2), 
                                    imgCellSize, imgCellH
                                );
                                DrawPinThumb(g, beforeRect, sheet, pin);
                                xFill += colW[2];

                                // Before Photo
                                Rectangle imgCell = new Rectangle(
                                    xFill + colW[3] + ((colW[4] - imgCellSize) / 2), 
                                    tableTop + ((rowH - imgCellH) / 2), 
                                    imgCellSize, imgCellH
                                );
                                // imgCell is offset by colW[3] from the start of the fourth
                                // column, which lands it in the fifth column (before state). The
                                // first image path is used, and a labelled placeholder appears
                                // when there is none.
                                if (task.ImagePaths.Count > 0)
                                {
                                    DrawPhoto(g, task.ImagePaths[0], imgCell, "");
                                }
                                else
                                {
                                    DrawPlaceholder(g, imgCell, LocalizationService.T("PdfPrint_NoBeforePhoto"));
                                }
                                // xFill now points at the fifth column, so afterCell, offset by
                                // colW[4], lands in the sixth column (after state).
                                xFill += colW[3];

                                // After Photo
                                Rectangle afterCell = new Rectangle(
                                    xFill + colW[4] + ((colW[5] - imgCellSize) / 2), 
                                    tableTop + ((rowH - imgCellH) / 2), 
                                    imgCellSize, imgCellH
                                );
                                // Prefers the first dedicated after-photo, then the second general
                                // image, and otherwise null, which gives a placeholder. Example:
                                // no after-photos and two images puts image 1 under before and
                                // image 2 under after.
                                string afterImagePath = task.AfterImagePaths.Count > 0 ? task.AfterImagePaths[0] : (task.ImagePaths.Count > 1 ? task.ImagePaths[1] : null);
                                if (!string.IsNullOrEmpty(afterImagePath))
                                {
                                    DrawPhoto(g, afterImagePath, afterCell, "");
                                }
                                else
                                {
                                    DrawPlaceholder(g, afterCell, LocalizationService.T("PdfPrint_NoAfterPhoto"));
                                }
                                // Adding colW[4] and then colW[5] moves xFill to the left edge of
                                // the seventh column (review).
                                xFill += colW[4];

                                // Review Column
                                xFill += colW[5];

                                // Review text is clipped to a 133-unit-high box. Without a review,
                                // three dotted lines at 35, 70 and 105 units leave blank space to
                                // write in by hand.
                                if (!string.IsNullOrWhiteSpace(task.Review))
                                {
                                    g.DrawString(task.Review, cellFont, Brushes.Black, new RectangleF(xFill + 6, tableTop + 6, colW[6] - 12, 133));
                                }
                                else
                                {
                                    using (Pen dashPen = new Pen(Color.FromArgb(220, 220, 220)) { DashStyle = DashStyle.Dot })
                                    {
                                        g.DrawLine(dashPen, xFill + 6, tableTop + 35, xFill + colW[6] - 8, tableTop + 35);
                                        g.DrawLine(dashPen, xFill + 6, tableTop + 70, xFill + colW[6] - 8, tableTop + 70);
                                        g.DrawLine(dashPen, xFill + 6, tableTop + 105, xFill + colW[6] - 8, tableTop + 105);
                                    }
                                }

                                // The row is committed only after drawing, so the index, the page
                                // row count and the y position stay in step.
                                tableTop += rowH;
                                currentRowIndex++;
                                rowsPrinted++;
                            }

                            // ====================================================================
                            // DOCUMENT ATTESTATION FOOTER
                            // ====================================================================
                            int attestationTop = tableTop + 8;
                            // This point is reached only after every row is done, so the footer
                            // appears on the final table page alone. It is drawn only when its
                            // 36-unit height fits with 16 units to spare above the bottom.
                            if (attestationTop + 36 <= bounds.Bottom - 16) 
                            {
                                using (var sigHdrFont = new Font(LocalizationService.PrimaryFontName, 8.5f, FontStyle.Bold))
                                using (var sigRoleFont = new Font(LocalizationService.PrimaryFontName, 7.5f, FontStyle.Italic))
                                {
                                    // Three equal signature columns. Any integer-division
                                    // remainder is left unused at the right edge.
                                    int colSigW = bounds.Width / 3;
                                    using (StringFormat sigCx = new StringFormat { Alignment = StringAlignment.Center })
                                    {
                                        g.DrawString(LocalizationService.T("PdfPrint_SigContractorRoleTitle"), sigHdrFont, Brushes.Black, new RectangleF(bounds.Left, attestationTop, colSigW, 18), sigCx);
                                        g.DrawString(LocalizationService.T("PdfPrint_SigContractorRoleSub"), sigRoleFont, Brushes.Gray, new RectangleF(bounds.Left, attestationTop + 18, colSigW, 16), sigCx);

                                        g.DrawString(LocalizationService.T("PdfPrint_SigClientRoleTitle"), sigHdrFont, Brushes.Black, new RectangleF(bounds.Left + colSigW, attestationTop, colSigW, 18), sigCx);
                                        g.DrawString(LocalizationService.T("PdfPrint_SigContractorRoleSub"), sigRoleFont, Brushes.Gray, new RectangleF(bounds.Left + colSigW, attestationTop + 18, colSigW, 16), sigCx);

                                        g.DrawString(LocalizationService.T("PdfPrint_SigPmInspectorRoleTitle"), sigHdrFont, Brushes.Black, new RectangleF(bounds.Left + colSigW * 2, attestationTop, colSigW, 18), sigCx);
                                        g.DrawString(LocalizationService.T("PdfPrint_SigContractorRoleSub"), sigRoleFont, Brushes.Gray, new RectangleF(bounds.Left + colSigW * 2, attestationTop + 18, colSigW, 16), sigCx);
                                    }
                                }
                            }

                            // False tells the caller that all rows have now been printed.
                            return false;
                        }
                    }
                }
            }
        }

        // Draws a photo fitted into the cell with an optional caption badge
        private static void DrawPhoto(Graphics g, string relPath, Rectangle cell, string caption)
        {
            // Resolves the stored path, then fits and centres the image the same way as the cover
            // page. Any missing file or load error falls through to a placeholder that shows the
            // caption, which is an empty dashed box for the empty captions passed in this file.
            try
            {
                string fullPath = ProjectService.ResolveFullPath(relPath);
                if (File.Exists(fullPath))
                {
                    // Opening with FileShare.ReadWrite lets a file that another process holds open
                    // still be read. Image.FromStream needs its stream to stay open while the
                    // image is in use, so both are disposed together.
                    using (var fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var img = Image.FromStream(fs))
                    {
                        Rectangle drawArea = cell;

                        float ratio = Math.Min((float)drawArea.Width / img.Width, (float)drawArea.Height / img.Height);
                        // The one-unit minimum keeps a very large image from scaling down to a
                        // zero-size target rectangle.
                        int targetW = Math.Max(1, (int)(img.Width * ratio));
                        int targetH = Math.Max(1, (int)(img.Height * ratio));
                        int targetX = drawArea.Left + ((drawArea.Width - targetW) / 2);
                        int targetY = drawArea.Top + ((drawArea.Height - targetH) / 2);

                        Rectangle target = new Rectangle(targetX, targetY, targetW, targetH);
                        g.DrawImage(img, target);

                        using (Pen borderPen = new Pen(Color.FromArgb(160, 160, 160), 1f))
                        {
                            g.DrawRectangle(borderPen, target);
                        }

                        // Subtle text badge overlay caption
                        if (!string.IsNullOrWhiteSpace(caption))
                        {
                            using (Font badgeFont = new Font(LocalizationService.PrimaryFontName, 6.5f, FontStyle.Bold))
                            using (SolidBrush badgeBg = new SolidBrush(Color.FromArgb(200, 0, 0, 0)))
                            {
                                // The badge spans the full cell width along the cell's bottom
                                // edge, even when the fitted image is narrower. Alpha 200 keeps it
                                // semi-transparent.
                                g.FillRectangle(badgeBg, drawArea.X, drawArea.Bottom - 14, drawArea.Width, 14);
                                g.DrawString(caption, badgeFont, Brushes.White, drawArea.X + 2, drawArea.Bottom - 13);
                            }
                        }

                        // Returning here skips the placeholder. Only the not-found and exception
                        // paths reach it.
                        return;
                    }
                }
            }
            catch { }

            DrawPlaceholder(g, cell, caption);
        }

        /// <summary>
        /// Draws a dashed light-grey outline with the text centred inside and wrapped to the cell.
        /// An empty text gives just the frame.
        /// </summary>
        private static void DrawPlaceholder(Graphics g, Rectangle cell, string text)
        {
            using (var borderPen = new Pen(Color.FromArgb(200, 200, 200), 1f) { DashStyle = DashStyle.Dash })
            {
                g.DrawRectangle(borderPen, cell);
                using (Font phFont = new Font(LocalizationService.PrimaryFontName, 8f))
                using (StringFormat cx = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    g.DrawString(text, phFont, Brushes.DarkGray, cell, cx);
                }
            }
        }

        /// <summary>
        /// True when the remark, after leading whitespace and one bullet are stripped, begins with
        /// any of the localized status prefixes. StartsWith(string) compares case-sensitively under
        /// the current culture.
        /// </summary>
        private static bool IsStatusChangeRemark(string content)
        {
            if (string.IsNullOrWhiteSpace(content)) return false;
            // Only leading whitespace is removed, which is all that prefix matching needs.
            string clean = content.TrimStart();

            // Remove bullets or numbering prefixes
            if (clean.StartsWith("- ") || clean.StartsWith("* ") || clean.StartsWith("•"))
            {
                // Substring(2) drops two characters, so "- " and "* " lose both marker and space.
                // For "•" the bullet and the character after it are removed, and any remaining
                // whitespace is trimmed.
                clean = clean.Substring(2).TrimStart();
            }

            return clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixActive")) || 
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixDone")) ||
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixNotDone")) ||
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixInProgress")) ||
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixEnded_EN")) || 
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixEnded_RO")) ||
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixFinished_EN")) ||
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixFinished_RO")) ||
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixActive_EN")) ||
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixActive_RO")) ||
                   clean.StartsWith(LocalizationService.T("PdfPrint_StatusPrefixInProgress_EN"));
        }

        /// <summary>
        /// Sets the assignee and deadline from localized regex patterns with named groups. Each
        /// output starts empty and stays empty when its pattern does not match. cleanedContent is
        /// simply the trimmed input, because nothing here strips the matched text.
        /// </summary>
        public static void ParseMeetingNote(string line, out string assignee, out string deadline, out string cleanedContent)
        {
            assignee = "";
            deadline = "";
            cleanedContent = line?.Trim() ?? "";
            // Null or whitespace input returns early with all three outputs empty.
            if (string.IsNullOrWhiteSpace(cleanedContent)) return;

            Match assigneeMatch = Regex.Match(cleanedContent, LocalizationService.T("PdfPrint_AssigneePattern"));
            if (assigneeMatch.Success)
            {
                // The named group is read through a localized key. A name the pattern does not
                // define yields a failed group whose Value is empty.
                assignee = assigneeMatch.Groups[LocalizationService.T("PdfPrint_AssigneeGroup")].Value.Trim();
            }

            Match dateMatch = Regex.Match(cleanedContent, LocalizationService.T("PdfPrint_DeadlinePattern"));
            // Day and month must both parse and fall within 1–31 and 1–12. Otherwise deadline
            // stays empty.
            if (dateMatch.Success
                && int.TryParse(dateMatch.Groups[LocalizationService.T("PdfPrint_DayGroup")].Value, out int day)
                && int.TryParse(dateMatch.Groups[LocalizationService.T("PdfPrint_MonthGroup")].Value, out int month)
                && day >= 1 && day <= 31 && month >= 1 && month <= 12)
            {
                // Uses the current year unless the year group matched and parsed. Two-digit years
                // are moved into the 2000s, for example 24 becomes 2024.
                int year = DateTime.Now.Year;
                string yearGroup = LocalizationService.T("PdfPrint_YearGroup");
                if (dateMatch.Groups[yearGroup].Success && int.TryParse(dateMatch.Groups[yearGroup].Value, out int parsedYear))
                {
                    if (parsedYear < 100)
                    {
                        parsedYear += 2000;
                    }
                    year = parsedYear;
                }

                string numberFormat = LocalizationService.T("PdfPrint_DayMonthFormat");
                string separator = LocalizationService.T("PdfPrint_DateSeparator");
                // Example: with a numeric format of "00" and a separator of ".", day 5, month 3
                // and year 24 give "05.03.2024".
                deadline = $"{day.ToString(numberFormat)}{separator}{month.ToString(numberFormat)}{separator}{year}";
            }
        }

        // Draws a zone picture stretched into the target rectangle and overlays the task markups of that photo
        private static void DrawPinImageSafely(Graphics g, Rectangle targetRect, Pin parentPin, ZonePhoto targetPhoto)
        {
            // Returns silently when the path does not resolve or the file is missing, leaving the
            // target area undrawn.
            string resolvedPath = ProjectService.ResolveFullPath(targetPhoto.ImagePath);
            if (string.IsNullOrEmpty(resolvedPath) || !File.Exists(resolvedPath)) return;

            try
            {
                using (var fs = new FileStream(resolvedPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var img = Image.FromStream(fs))
                {
                    // The photo is stretched to fill the target, unlike DrawPhoto's
                    // aspect-preserving fit. Markup coordinates are then drawn relative to this
                    // same rectangle.
                    g.DrawImage(img, targetRect);

                    using (var framePen = new Pen(Color.FromArgb(180, 190, 200), 1f))
                    {
                        g.DrawRectangle(framePen, targetRect);

                        // Overlay every task markup that belongs to this photo
                        Pin interactiveTarget = parentPin.IsLinked && parentPin.LinkedPinId != null ? parentPin : parentPin;
                        // With more than one photo, this is true only when the target is the first
                        // listed photo or the one flagged IsFirstPhoto. With zero or one photo, or
                        // a null list, it is always true. The value is passed to GetPhotoMarkup.
                        bool isFirstPhoto = interactiveTarget.Photos != null && interactiveTarget.Photos.Count > 1 
                            ? (interactiveTarget.Photos[0].Id == targetPhoto.Id || interactiveTarget.Photos.FirstOrDefault(p => p.IsFirstPhoto)?.Id == targetPhoto.Id)
                            : true;
                        
                        foreach (var task in interactiveTarget.Tasks)
                        {
                            var map = task.GetPhotoMarkup(targetPhoto.Id, isFirstPhoto);
                            // Each markup value comes from the per-photo markup when one exists,
                            // and otherwise from the task's own fields.
                            float cx = map?.PinX ?? task.PinX;
                            float cy = map?.PinY ?? task.PinY;
                            PinShapeType cst = map?.ShapeType ?? task.ShapeType;
                            float crw = map?.RelWidth ?? task.RelWidth;
                            float crh = map?.RelHeight ?? task.RelHeight;
                            var cpts = map?.RelPoints ?? task.RelPoints;
                            // Per-photo extra markups are used only when the list is non-empty. A
                            // null or empty list falls back to the task's extras.
                            var cextras = map?.ExtraMarkups?.Count > 0 ? map.ExtraMarkups : task.ExtraMarkups;

                            // A negative coordinate marks a shape with no placement, and that
                            // shape is skipped. Extra markups are still drawn.
                            if (cx >= 0 && cy >= 0)
                            {
                                DrawPinShape(g, targetRect, task, cst, cx, cy, crw, crh, cpts);
                            }

                            if (cextras != null)
                            {
                                foreach (var extra in cextras)
                                {
                                    if (extra.PinX >= 0 && extra.PinY >= 0)
                                    {
                                        DrawPinShape(g, targetRect, task, extra.ShapeType, extra.PinX, extra.PinY, extra.RelWidth, extra.RelHeight, extra.RelPoints);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }

        // ====================================================================
        // TABLE SPLITTING & PAGINATION
        // ====================================================================

        private static int GetRowHeight(MinutesRow row)
        {
            // Photo rows are checked first, so a row flagged both as a photo and as a spacer
            // measures 104.
            if (row.IsPhotoRow) return 104;
            if (row.IsSpacer) return 16;
            return 23;
        }

        private static bool IsContinuationRow(MinutesRow row)
        {
            // Headers and spacers never continue a previous row. Non-remark rows always do, and
            // remark rows do only after the first (RemarkIndex > 0).
            if (row.IsZoneHeader || row.IsTableHeader || row.IsSpacer) return false;
            return !row.IsRemark || row.RemarkIndex > 0;
        }

        private static bool ShouldMoveToNextPage(MinutesRow row, MinutesRow nextRow)
        {
            // Headers are always pushed to the next page when they would end a page. A first
            // remark is pushed only when the row that follows it continues it.
            if (row.IsZoneHeader) return true;
            if (row.IsTableHeader) return true;
            if (row.IsRemark && row.RemarkIndex == 0 && nextRow != null && IsContinuationRow(nextRow)) return true;
            return false;
        }

        /// <summary>
        /// Fills pages greedily up to pageContentHeight, then pushes trailing spacers and orphaned
        /// headers or first remarks onto the next page. Example: at 970, nine photo rows total 936
        /// and a tenth would reach 1040, so the page closes. An empty input still yields one empty
        /// page.
        /// </summary>
        private static List<List<MinutesRow>> SplitRowsIntoPages(List<MinutesRow> rows, int pageContentHeight = 970)
        {
            var pages = new List<List<MinutesRow>>();
            int i = 0;
            while (i < rows.Count)
            {
                // Never start a page with spacer rows
                while (i < rows.Count && rows[i].IsSpacer) i++;
                // Only spacers remained, so no new page is started.
                if (i >= rows.Count) break;

                var currentBatch = new List<MinutesRow>();
                int currentBatchHeight = 0;

                for (; i < rows.Count; i++)
                {
                    var row = rows[i];
                    int rowHeight = GetRowHeight(row);
                    // The Count > 0 check means a row taller than a whole page is still placed
                    // alone on its own page, so the loop always moves forward.
                    if (currentBatchHeight + rowHeight > pageContentHeight && currentBatch.Count > 0)
                    {
                        break; // No space left on current page
                    }

                    currentBatch.Add(row);
                    currentBatchHeight += rowHeight;
                }

                // Move orphaned headers and first remarks to the next page
                if (i < rows.Count && currentBatch.Count > 1)
                {
                    while (currentBatch.Count > 1)
                    {
                        var last = currentBatch[currentBatch.Count - 1];
                        if (last.IsSpacer)
                        {
                            currentBatch.RemoveAt(currentBatch.Count - 1);
                            // Stepping i back returns the row to the queue, and leading spacers
                            // are skipped again when the next page starts.
                            i--;
                            continue;
                        }

                        // rows[i] is the first row of the next page, and that is what decides
                        // whether the last row here is a continuation lead-in.
                        if (!ShouldMoveToNextPage(last, rows[i])) break;
                        currentBatch.RemoveAt(currentBatch.Count - 1);
                        i--;
                    }

                    // Popping a header can expose spacers before it, and these are removed without
                    // stepping i back.
                    while (currentBatch.Count > 1 && currentBatch[currentBatch.Count - 1].IsSpacer)
                    {
                        currentBatch.RemoveAt(currentBatch.Count - 1);
                    }
                }

                if (currentBatch.Count > 0)
                {
                    pages.Add(currentBatch);
                }
                else if (i < rows.Count)
                {
                    // Fallback that forces at least one row onto a page, so the outer loop cannot
                    // stall.
                    currentBatch.Add(rows[i]);
                    pages.Add(currentBatch);
                    i++;
                }
            }

            // Guarantees at least one table page, so the page count is always at least two.
            if (pages.Count == 0)
            {
                pages.Add(new List<MinutesRow>());
            }

            return pages;
        }

        // ====================================================================
        // MEETING MINUTES EXPORT SYSTEM EXECUTION
        // ====================================================================

        public bool ExportMeetingMinutesToPdf(
            ZalrorenProject project, string? targetPdfPath, MeetingMinutesOptions options, 
            List<FloorPlanSheet>? selectedSheets = null, IWin32Window? owner = null)
        {
            // A null or blank target path opens a save dialog. Cancelling returns false before
            // anything is written.
            string outPath = targetPdfPath?.Trim() ?? "";
            if (string.IsNullOrEmpty(outPath))
            {
                using (SaveFileDialog sd = new SaveFileDialog
                {
                    Title = LocalizationService.IsEnglish ? "Save Full Meeting Minutes" : LocalizationService.T("PdfPrint_SaveMeetingMinutesTitle"),
                    Filter = LocalizationService.T("Pdf_Filter"),
                    FileName = project.Name + LocalizationService.T("PdfPrint_DefaultFileNameSuffix")
                })
                {
                    if (sd.ShowDialog(owner) != DialogResult.OK) return false;
                    outPath = sd.FileName;
                }
            }

            try
            {
                string? folder = Path.GetDirectoryName(outPath);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                {
                    // Creates a missing destination folder, so the print-to-file step has
                    // somewhere to write.
                    Directory.CreateDirectory(folder);
                }

                // Safe write lock overwrite clean
                if (File.Exists(outPath))
                {
                    // The old file is deleted first. If that fails, for example because the file
                    // is held open, a warning is shown and the export stops with false.
                    try { File.Delete(outPath); }
                    catch (Exception ex)
                    {
                        MessageBox.Show(LocalizationService.IsEnglish ? LocalizationService.T("Pdf_CouldntOverwrite") + ex.Message : LocalizationService.T("PdfPrint_FileLockedOverwriteError") + ex.Message, LocalizationService.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }

                // Filter sheets if selection filter was passed
                var targetSheets = (selectedSheets != null && selectedSheets.Count > 0) ? selectedSheets : project.Sheets;

                // A null or empty selection means every sheet in the project is exported.
                List<MinutesRow> rows = BuildMeetingMinutesRows(targetSheets, options);
                List<List<MinutesRow>> tableBatches = SplitRowsIntoPages(rows, 970);

                // One cover page plus one page for each table batch.
                int totalPages = 1 + tableBatches.Count;

                using (PrintDocument pd = new PrintDocument())
                {
                    // PrintToFile with PrintFileName sends the output of the printer named by the
                    // localized key into outPath.
                    pd.PrinterSettings.PrinterName = LocalizationService.T("Pdf_PrinterName");
                    pd.PrinterSettings.PrintToFile = true;
                    pd.PrinterSettings.PrintFileName = outPath;
                    pd.DefaultPageSettings.Landscape = false;
                    // PaperSize is in hundredths of an inch, so 827x1169 is A4, and each margin is
                    // 0.4 inch.
                    pd.DefaultPageSettings.PaperSize = new PaperSize(LocalizationService.T("Pdf_PaperSizeName"), 827, 1169);
                    pd.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);

                    // The job object holds everything the page handler needs. PrintDocument raises
                    // PrintPage once per page until the handler reports no more pages.
                    var job = new MeetingMinutesPrintJob
                    {
                        Service = this,
                        Project = project,
                        Options = options,
                        TotalPages = totalPages,
                        PageChunks = tableBatches
                    };
                    pd.PrintPage += job.OnPrintPage;

                    pd.Print();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure from folder creation through printing is reported in a dialog, and
                // the method returns false.
                MessageBox.Show(LocalizationService.T("PdfPrint_ErrorPrinting") + ex.Message, LocalizationService.T("Pdf_DocumentError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
