/*
 * Draws one internal inspection sheet of a PDF print onto a GDI+ Graphics surface, and holds the
 * helpers and small context types used by the export code. DrawInternalInspectionSheet lays out a
 * fixed 1129x789 frame. On the right is a 390-wide panel with a header, a 24-row checklist table
 * and a signature box. On the left are the logo, the title block and the floor plan image, scaled
 * to fit. The header carries a QR-style stamp from DrawQrStamp, which fills a 25x25 module grid
 * using DrawFinderPattern and a hash of the stamp text. Every font, pen, brush and string format
 * created here is disposed by a using declaration at the end of its scope.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Zalroren.Models;

namespace Zalroren.Services
{
    public partial class PdfPrintService
    {
        /// <summary>
        /// Draws in a fixed order: frame, right panel (header, signature box, checklist table),
        /// then left side (logo, title block, floor plan). All coordinates are absolute and derived
        /// from frame, so moving or resizing frame shifts everything. Rows beyond the first 24
        /// entries of rows are not drawn. floorPlanView may be null, which leaves the plan box
        /// empty.
        /// </summary>
        private static void DrawInternalInspectionSheet(Graphics g, FloorPlanSheet sheet, ZalrorenProject project, InternalInspectionOptions options, Bitmap? floorPlanView, List<InspectionItemRow> rows, int pageNumber, int totalPages, PlanPhoto? curPhoto = null)
        {
            // The frame's right edge is 1149 and its bottom is 807, and every other rectangle
            // below is computed from these edges.
            var frame = new Rectangle(20, 18, 1129, 789);
            using var thickPen = new Pen(Color.Black, 1.8f);
            using var pen = new Pen(Color.Black, 1f);
            using var thinPen = new Pen(Color.Black, 0.7f);
            g.DrawRectangle(thickPen, frame);

            using var boldFont = new Font(_E(), 6.8f, FontStyle.Bold);
            using var regularFont = new Font(_E(), 6.8f, FontStyle.Regular);
            using var center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            using var left = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };

            // Each displayed value falls back in order: the option if it is non-blank, then a
            // sheet or project value, or a fixed text. Whitespace-only inputs count as missing.
            string packageName = !string.IsNullOrWhiteSpace(options.PackageName) ? options.PackageName
                : !string.IsNullOrWhiteSpace(project.Category) ? project.Category : _E();
            string location = !string.IsNullOrWhiteSpace(options.Location) ? options.Location : sheet.Name;
            // photoName uses the current photo only when one is passed and its name is non-blank,
            // so the same sheet can be titled differently for each photo.
            string photoName = curPhoto != null && !string.IsNullOrWhiteSpace(curPhoto.Name) ? curPhoto.Name : sheet.Name;
            string reportNumber = !string.IsNullOrWhiteSpace(options.ReportNumber) ? options.ReportNumber : _E() + sheet.Name;
            // A blank inspection date is replaced by the current local time at draw time, so
            // reprinting the same sheet can stamp a different date.
            string date = string.IsNullOrWhiteSpace(options.InspectionDate) ? DateTime.Now.ToString(_E()) : options.InspectionDate;
            string standard = !string.IsNullOrWhiteSpace(options.Standard) ? options.Standard : _E();

            // Right-hand panel: header, checklist table and signature box
            int panelWidth = 390;
            // With panelWidth 390, the panel spans x 759 to 1149 and the full frame height.
            int panelLeft = frame.Right - panelWidth;
            var panel = new Rectangle(panelLeft, frame.Top, panelWidth, frame.Height);
            g.DrawRectangle(pen, panel);

            int headerHeight = 70;
            var header = new Rectangle(panel.Left, panel.Top, panel.Width, headerHeight);
            g.DrawRectangle(pen, header);

            int qrSize = 58;
            // The QR box sits 4 px in from the header's right edge: x = 1149 - 58 - 4 = 1087, y =
            // 24.
            var qrRect = new Rectangle(header.Right - qrSize - 4, header.Top + 6, qrSize, qrSize);
            // The stamp text joins project name, report number, photo name and date, so the stamp
            // pattern changes whenever any of them changes.
            DrawQrStamp(g, qrRect, $"{project.Name}{_E()}{reportNumber}{_E()}{photoName}{_E()}{date}");
            // A divider 4 px left of the stamp separates it from the header text.
            g.DrawLine(thinPen, qrRect.Left - 4, header.Top, qrRect.Left - 4, header.Bottom);

            int textLeft = header.Left + 6;
            // Text width is what remains between the left padding and the stamp: 1087 - 765 - 6 =
            // 316.
            int textWidth = qrRect.Left - textLeft - 6;
            // DrawFittedTitle is given a 7.2 point maximum and a 5 point minimum for a 24 px tall
            // box, which sits above the lines at y+31 and y+49.
            DrawFittedTitle(g, _E() + photoName.ToUpper(), _E(), 7.2f, 5f, FontStyle.Bold, Brushes.Black, new RectangleF(textLeft, header.Top + 5, textWidth, 24f), left);
            g.DrawString(_E() + reportNumber + _E() + date, regularFont, Brushes.Black, new RectangleF(textLeft, header.Top + 31, textWidth, 16f), left);
            g.DrawString(_E() + standard, regularFont, Brushes.Black, new RectangleF(textLeft, header.Top + 49, textWidth, 16f), left);

            int signHeight = 135;
            // The signature box is anchored to the panel bottom: top = 807 - 135 = 672, which also
            // bounds the table above.
            var signBox = new Rectangle(panel.Left, panel.Bottom - signHeight, panel.Width, signHeight);
            g.DrawRectangle(pen, signBox);

            // Signature box rows stack down from its top: a 20 px deadline strip (to 692), two 23
            // px signer rows (715, 738), a 25 px approval row (763), and the remaining 44 px for
            // the note.
            int deadlineBottom = signBox.Top + 20;
            g.DrawLine(thinPen, signBox.Left, deadlineBottom, signBox.Right, deadlineBottom);
            g.DrawString(_E() + options.DeadlineDate, boldFont, Brushes.Black, signBox.Left + 8, signBox.Top + 3);

            int signersBottom = deadlineBottom + 46;
            g.DrawLine(thinPen, signBox.Left, signersBottom, signBox.Right, signersBottom);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(signBox.Left + 4, deadlineBottom + 5, 88f, 36f), center);
            g.DrawLine(thinPen, signBox.Left + 95, deadlineBottom, signBox.Left + 95, signersBottom);

            int signersMiddle = deadlineBottom + 23;
            g.DrawLine(thinPen, signBox.Left + 95, signersMiddle, signBox.Right, signersMiddle);
            g.DrawString(_E() + options.ContractorSigner, regularFont, Brushes.Black, signBox.Left + 100, deadlineBottom + 4);
            g.DrawString(_E() + options.SupervisorSigner, regularFont, Brushes.Black, signBox.Left + 100, signersMiddle + 4);

            int approvalBottom = signersBottom + 25;
            g.DrawLine(thinPen, signBox.Left, approvalBottom, signBox.Right, approvalBottom);
            // The approval row prints SupervisorSigner again, after the signer line already drawn
            // at signersMiddle.
            g.DrawString(_E() + options.SupervisorSigner, boldFont, Brushes.Black, signBox.Left + 8, signersBottom + 5);

            using var noteFont = new Font(_E(), 5.8f);
            using var noteBoldFont = new Font(_E(), 5.8f, FontStyle.Bold);
            g.DrawString(_E(), noteBoldFont, Brushes.Black, signBox.Left + 6, approvalBottom + 4);
            // The note text wraps inside a 38 px tall rectangle that starts 52 px in, beside its
            // bold label.
            g.DrawString(_E(), noteFont, Brushes.Black, new RectangleF(signBox.Left + 52, approvalBottom + 4, signBox.Width - 56, 38f));

            // Checklist table between header and signature box
            int tableTop = header.Bottom;
            // The table fills the gap from the header bottom at 88 to the signature top at 672,
            // giving 584 px.
            int tableHeight = signBox.Top - tableTop;
            int codeWidth = 34;
            int contentWidth = 206;
            int toleranceWidth = 75;
            // The result column takes whatever width is left: 390 - (34 + 206 + 75) = 75.
            // roundWidth is 75 / 2 = 37 in integer math, so the two round columns cover 74 px and
            // leave 1 px at the right.
            int resultWidth = panel.Width - (codeWidth + contentWidth + toleranceWidth);
            int roundWidth = resultWidth / 2;
            int headRowHeight = 22;

            var headRow = new Rectangle(panel.Left, tableTop, panel.Width, headRowHeight);
            g.DrawRectangle(pen, headRow);
            // x walks rightward across the header cells and must be advanced after each column so
            // the next cell starts at its edge.
            int x = headRow.Left;

            using var headFont = new Font(_E(), 5.5f, FontStyle.Bold);
            g.DrawRectangle(pen, x, headRow.Top, codeWidth, headRowHeight);
            g.DrawString(_E(), headFont, Brushes.Black, new RectangleF(x, headRow.Top + 2, codeWidth, headRowHeight - 4), center);
            x += codeWidth;

            g.DrawRectangle(pen, x, headRow.Top, contentWidth, headRowHeight);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(x, headRow.Top + 4, contentWidth, headRowHeight - 8), center);
            x += contentWidth;

            g.DrawRectangle(pen, x, headRow.Top, toleranceWidth, headRowHeight);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(x, headRow.Top + 1, toleranceWidth, headRowHeight - 2), center);
            x += toleranceWidth;

            // The result header is split into a top half spanning both rounds and two bottom
            // halves of roundWidth each, all 11 px tall.
            g.DrawRectangle(pen, x, headRow.Top, resultWidth, headRowHeight / 2);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(x, headRow.Top + 1, resultWidth, headRowHeight / 2), center);
            g.DrawRectangle(pen, x, headRow.Top + headRowHeight / 2, roundWidth, headRowHeight / 2);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(x, headRow.Top + headRowHeight / 2, roundWidth, headRowHeight / 2), center);
            g.DrawRectangle(pen, x + roundWidth, headRow.Top + headRowHeight / 2, roundWidth, headRowHeight / 2);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(x + roundWidth, headRow.Top + headRowHeight / 2, roundWidth, headRowHeight / 2), center);

            int rowCount = 24;
            // Row height is floored: (584 - 22) / 24 = 23. The 24 rows therefore end at 662,
            // leaving a 10 px gap above the signature box.
            int rowHeight = (tableHeight - headRowHeight) / rowCount;
            int rowTop = headRow.Bottom;

            using var rowBoldFont = new Font(_E(), 7.8f, FontStyle.Bold);
            using var toleranceFont = new Font(_E(), 6.2f);
            using var headerFill = new SolidBrush(Color.FromArgb(235, 235, 235));

            // Exactly 24 rows are always drawn. Indexes past rows.Count become blank ruled rows,
            // and entries past the 24th are ignored.
            for (int i = 0; i < rowCount; i++, rowTop += rowHeight)
            {
                var rowRect = new Rectangle(panel.Left, rowTop, panel.Width, rowHeight);
                InspectionItemRow? row = i < rows.Count ? rows[i] : null;

                // Section header rows are a grey band across the whole panel, with no column cells
                // or check boxes. They show code and content joined, or just the content when the
                // code is blank.
                if (row != null && row.IsHeader)
                {
                    g.FillRectangle(headerFill, rowRect.Left, rowRect.Top, panel.Width, rowHeight);
                    g.DrawRectangle(thinPen, rowRect.Left, rowRect.Top, panel.Width, rowHeight);
                    string headerText = string.IsNullOrWhiteSpace(row.Code) ? row.Content : row.Code + _E() + row.Content;
                    g.DrawString(headerText, rowBoldFont, Brushes.Black, new RectangleF(rowRect.Left + 8, rowRect.Top + 2, panel.Width - 16, rowHeight - 4), left);
                    continue;
                }

                // This font is created inside the loop, so one is made and disposed for each
                // non-header row.
                using var codeFont = new Font(_E(), 6.2f, FontStyle.Bold);

                g.DrawRectangle(thinPen, rowRect.Left, rowRect.Top, codeWidth, rowHeight);
                if (row != null)
                    g.DrawString(row.Code, codeFont, Brushes.Black, new RectangleF(rowRect.Left, rowRect.Top + 2, codeWidth, rowHeight - 4), center);

                g.DrawRectangle(thinPen, rowRect.Left + codeWidth, rowRect.Top, contentWidth, rowHeight);
                // Content goes through DrawFittedText with a 7.8 to 5.5 point range, while code
                // and tolerance use fixed fonts.
                if (row != null)
                    DrawFittedText(g, row.Content, _E(), 7.8f, 5.5f, FontStyle.Regular, Brushes.Black, new RectangleF(rowRect.Left + codeWidth + 4, rowRect.Top + 2, contentWidth - 6, rowHeight - 4), left);

                g.DrawRectangle(thinPen, rowRect.Left + codeWidth + contentWidth, rowRect.Top, toleranceWidth, rowHeight);
                if (row != null)
                    g.DrawString(row.Tolerance, toleranceFont, Brushes.Black, new RectangleF(rowRect.Left + codeWidth + contentWidth + 2, rowRect.Top + 1, toleranceWidth - 4, rowHeight - 2), center);

                int boxSize = 9;
                // The round columns start after the first three columns: 759 + 34 + 206 + 75 =
                // 1074.
                int round1Left = rowRect.Left + codeWidth + contentWidth + toleranceWidth;
                g.DrawRectangle(thinPen, round1Left, rowRect.Top, roundWidth, rowHeight);
                // A 9 px check box is centred in the cell: with roundWidth 37 and rowHeight 23, it
                // sits 14 px right and 7 px down from the cell corner.
                var round1Box = new Rectangle(round1Left + (roundWidth - boxSize) / 2, rowRect.Top + (rowHeight - boxSize) / 2, boxSize, boxSize);
                g.DrawRectangle(Pens.Black, round1Box);
                // The result string is compared against two fixed texts, and a null row or any
                // other value leaves the box empty. The mark is drawn 1 px left and 2 px up from
                // the box corner so the glyph lands on the box.
                if (row != null && row.Round1Result == _E())
                    g.DrawString(_E(), rowBoldFont, Brushes.Black, round1Box.Left - 1, round1Box.Top - 2);
                else if (row != null && row.Round1Result == _E())
                    g.DrawString(_E(), rowBoldFont, Brushes.Black, round1Box.Left - 1, round1Box.Top - 2);

                // The second round uses the same layout, offset by one roundWidth.
                int round2Left = round1Left + roundWidth;
                g.DrawRectangle(thinPen, round2Left, rowRect.Top, roundWidth, rowHeight);
                var round2Box = new Rectangle(round2Left + (roundWidth - boxSize) / 2, rowRect.Top + (rowHeight - boxSize) / 2, boxSize, boxSize);
                g.DrawRectangle(Pens.Black, round2Box);
                if (row != null && row.Round2Result == _E())
                    g.DrawString(_E(), rowBoldFont, Brushes.Black, round2Box.Left - 1, round2Box.Top - 2);
                else if (row != null && row.Round2Result == _E())
                    g.DrawString(_E(), rowBoldFont, Brushes.Black, round2Box.Left - 1, round2Box.Top - 2);
            }

            // Left side: logo, title block and floor plan
            int leftWidth = panel.Left - frame.Left;
            // The logo cell matches the header height, so the title block and the right header
            // share one top band ending at y 88.
            int logoHeight = headerHeight;
            int logoWidth = 145;
            bool logoDrawn = false;

            // Logo precedence is the options path, then the project path. An empty or non-existent
            // path skips straight to the built-in brand logo.
            string logoPath = !string.IsNullOrEmpty(options.CustomLogoPath) ? options.CustomLogoPath : project.CustomLogoPath;
            if (!string.IsNullOrEmpty(logoPath) && File.Exists(logoPath))
            {
                // Any failure while loading or drawing the custom logo is swallowed and leaves
                // logoDrawn false, so the brand logo is tried next.
                try
                {
                    // Image.FromFile keeps the file locked until the image is disposed, which the
                    // using declaration does at the end of this try block.
                    using var logo = Image.FromFile(logoPath);
                    var logoBox = new Rectangle(frame.Left + 8, frame.Top + 6, logoWidth - 16, logoHeight - 12);
                    // Scaling uniformly by the smaller ratio keeps the aspect ratio inside the
                    // 129x58 box, and the image is then centred on both axes.
                    float scale = Math.Min((float)logoBox.Width / logo.Width, (float)logoBox.Height / logo.Height);
                    int w = (int)(logo.Width * scale);
                    int h = (int)(logo.Height * scale);
                    g.DrawImage(logo, logoBox.Left + (logoBox.Width - w) / 2, logoBox.Top + (logoBox.Height - h) / 2, w, h);
                    logoDrawn = true;
                }
                catch
                {
                }
            }

            // If rendering the brand logo also throws, the logo cell stays blank and the rest of
            // the sheet still draws.
            if (!logoDrawn)
            {
                try
                {
                    using Bitmap brandLogo = ThemeManager.RenderTCVAppBrandLogo(160, 60, false);
                    var logoBox = new Rectangle(frame.Left + 8, frame.Top + 6, logoWidth - 16, logoHeight - 12);
                    float scale = Math.Min((float)logoBox.Width / brandLogo.Width, (float)logoBox.Height / brandLogo.Height);
                    int w = (int)(brandLogo.Width * scale);
                    int h = (int)(brandLogo.Height * scale);
                    g.DrawImage(brandLogo, logoBox.Left + (logoBox.Width - w) / 2, logoBox.Top + (logoBox.Height - h) / 2, w, h);
                    logoDrawn = true;
                }
                catch
                {
                }
            }

            // The title block takes the rest of the top band: x from 165 to 759, width 594.
            int titleLeft = frame.Left + logoWidth;
            int titleWidth = leftWidth - logoWidth;
            var titleBox = new Rectangle(titleLeft, frame.Top, titleWidth, logoHeight);
            g.DrawRectangle(pen, titleBox);

            // The title block rows are a 26 px title, a 21 px project row, and infoHeight = 70 -
            // 26 - 21 = 23 px for package and location.
            int titleHeight = 26;
            g.DrawLine(pen, titleBox.Left, titleBox.Top + titleHeight, titleBox.Right, titleBox.Top + titleHeight);

            using var titleFont = new Font(_E(), 11.5f, FontStyle.Bold);
            g.DrawString(_E(), titleFont, Brushes.Black, new RectangleF(titleBox.Left, titleBox.Top, titleBox.Width, titleHeight), center);

            int labelWidth = 85;
            int lineHeight = 21;
            int projectTop = titleBox.Top + titleHeight;
            g.DrawLine(thinPen, titleBox.Left, projectTop + lineHeight, titleBox.Right, projectTop + lineHeight);
            // This label divider runs to the block bottom, so it also separates the package label
            // from its value.
            g.DrawLine(thinPen, titleBox.Left + labelWidth, projectTop, titleBox.Left + labelWidth, titleBox.Bottom);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(titleBox.Left + 4, projectTop + 3, labelWidth - 6, lineHeight - 4), left);
            g.DrawString(project.Name, regularFont, Brushes.Black, new RectangleF(titleBox.Left + labelWidth + 6, projectTop + 3, titleBox.Width - labelWidth - 10, lineHeight - 4), left);

            int infoHeight = titleBox.Height - titleHeight - lineHeight;
            int infoTop = projectTop + lineHeight;
            // The info row is split at halfWidth 297, with package on the left and location on the
            // right behind its own 50 px label.
            int halfWidth = titleBox.Width / 2;
            g.DrawLine(thinPen, titleBox.Left + halfWidth, infoTop, titleBox.Left + halfWidth, titleBox.Bottom);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(titleBox.Left + 4, infoTop + 3, labelWidth - 6, infoHeight - 4), left);
            g.DrawString(packageName, regularFont, Brushes.Black, new RectangleF(titleBox.Left + labelWidth + 6, infoTop + 3, halfWidth - labelWidth - 8, infoHeight - 4), left);

            int locationLeft = titleBox.Left + halfWidth;
            int locationLabelWidth = 50;
            g.DrawLine(thinPen, locationLeft + locationLabelWidth, infoTop, locationLeft + locationLabelWidth, titleBox.Bottom);
            g.DrawString(_E(), boldFont, Brushes.Black, new RectangleF(locationLeft + 4, infoTop + 3, locationLabelWidth - 6, infoHeight - 4), left);
            g.DrawString(location, regularFont, Brushes.Black, new RectangleF(locationLeft + locationLabelWidth + 6, infoTop + 3, titleBox.Right - (locationLeft + locationLabelWidth) - 8, infoHeight - 4), left);

            // The plan box spans the full left width below the top band: 739 x 719, starting at y
            // 88.
            int planTop = frame.Top + logoHeight;
            int planHeight = frame.Bottom - planTop;
            var planBox = new Rectangle(frame.Left, planTop, leftWidth, planHeight);
            g.DrawRectangle(pen, planBox);

            if (floorPlanView != null)
            {
                var area = new Rectangle(planBox.Left + 4, planBox.Top + 4, planBox.Width - 8, planBox.Height - 8);
                // This uses the same fit-and-centre scaling as the logo, with a 4 px inset. The
                // area is 731 x 711, and the smaller ratio may scale the image up or down.
                float scale = Math.Min((float)area.Width / floorPlanView.Width, (float)area.Height / floorPlanView.Height);
                int w = (int)(floorPlanView.Width * scale);
                int h = (int)(floorPlanView.Height * scale);
                var target = new Rectangle(area.Left + (area.Width - w) / 2, area.Top + (area.Height - h) / 2, w, h);
                g.DrawImage(floorPlanView, target);
            }
        }

        /// <summary>
        /// Draws a QR-style stamp. The three corner squares and the timing lines follow the QR
        /// layout, while the other modules come from a hash of text, so equal texts give equal
        /// stamps.
        /// </summary>
        private static void DrawQrStamp(Graphics g, Rectangle bounds, string text)
        {
            g.FillRectangle(Brushes.White, bounds);
            g.DrawRectangle(Pens.Black, bounds);

            int padding = 5;
            // For the 58 px stamp on the sheet header, the inner square is 48 px and cells are 48
            // / 25 = 1.92 px. cell is derived from the width alone and also used for rows, so a
            // non-square bounds still yields a square grid.
            var inner = new Rectangle(bounds.Left + padding, bounds.Top + padding, bounds.Width - padding * 2, bounds.Height - padding * 2);
            int size = 25;
            float cell = (float)inner.Width / size;

            // content.A is a 25x25 grid of module flags indexed [row, column]. Finders go
            // top-left, top-right (column 18) and bottom-left (row 18).
            QrStampContent content = default;
            content.A = new bool[size, size];
            DrawFinderPattern(0, 0, ref content);
            DrawFinderPattern(0, size - 7, ref content);
            DrawFinderPattern(size - 7, 0, ref content);

            // Timing patterns
            for (int i = 8; i < size - 8; i++)
            {
                // Even indexes 8 to 16 on row 6 and column 6 form dotted timing lines between the
                // finders.
                if (i % 2 == 0)
                {
                    content.A[6, i] = true;
                    content.A[i, 6] = true;
                }
            }

            // FNV-1a hash of the text seeds the module pattern
            uint hash = 2166136261u;
            // Each char is folded in as its UTF-16 code unit, and uint arithmetic wraps, giving
            // the 32-bit FNV result.
            foreach (char ch in text)
            {
                hash = (hash ^ ch) * 16777619u;
            }

            for (int row = 0; row < size; row++)
            {
                for (int col = 0; col < size; col++)
                {
                    // Skips the 8x8 corners (finder plus one separator row and column) and the
                    // timing row and column, so the fixed patterns are never overwritten.
                    bool inFinder = (row < 8 && col < 8)
                        || (row < 8 && col >= size - 8)
                        || (row >= size - 8 && col < 8);
                    if (inFinder || row == 6 || col == 6)
                        continue;

                    // A linear congruential step advances the seed for each module, masked to 31
                    // bits. A module is dark when the value is divisible by 3 or when row + column
                    // is a multiple of 5, which adds anti-diagonal stripes.
                    hash = (hash * 1103515245u + 12345u) & 2147483647u;
                    content.A[row, col] = hash % 3u == 0u || (row + col) % 5 == 0;
                }
            }

            using var brush = new SolidBrush(Color.Black);
            for (int row = 0; row < size; row++)
            {
                for (int col = 0; col < size; col++)
                {
                    if (content.A[row, col])
                    {
                        // Cells are drawn 0.2 px smaller than the pitch, but at least 1 px,
                        // leaving hairline gaps: 1.72 px squares on a 1.92 px pitch for the header
                        // stamp.
                        g.FillRectangle(brush, inner.Left + col * cell, inner.Top + row * cell, Math.Max(1f, cell - 0.2f), Math.Max(1f, cell - 0.2f));
                    }
                }
            }
        }

        private static Bitmap? _cachedQrBitmap = null;
        private static readonly Dictionary<string, Image> _pdfImageCache = new();
        /// <summary>
        /// Returns the negation of filter.A.IsColumnHidden(key).
        /// </summary>
        private static bool IsColumnVisible(string key, ref PrintFilterContext filter)
        {
            return !filter.A.IsColumnHidden(key);
        }

        /// <summary>
        /// A custom title replaces the default only when the key has a non-blank entry in
        /// filter.A.ColumnHeaders, and a whitespace-only entry falls back to defaultTitle.
        /// </summary>
        private static string GetColumnTitle(string key, string defaultTitle, ref PrintFilterContext filter)
        {
            if (filter.A.ColumnHeaders.TryGetValue(key, out var custom) && !string.IsNullOrWhiteSpace(custom))
                return custom;
            return defaultTitle;
        }

        /// <summary>
        /// Sets a 7x7 finder at row x, column y: the border ring and the centre 3x3 become true,
        /// and the ring between them is left unchanged. Callers must leave 7 cells of room from x
        /// and y, or the array index throws.
        /// </summary>
        private static void DrawFinderPattern(int x, int y, ref QrStampContent content)
        {
            // Draw large fixed 7x7 Finder Patterns (outer square ring, inner white ring, inner black square)
            for (int r = 0; r < 7; r++)
            {
                for (int c = 0; c < 7; c++)
                {
                    if (r == 0 || r == 6 || c == 0 || c == 6 || (r >= 2 && r <= 4 && c >= 2 && c <= 4))
                    {
                        content.A[x + r, y + c] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Holds per-entry data for pin export: the pin, its PinType, sequence number, optional
        /// task, round and image index, plus inspector and contractor detail texts. Pin starts null
        /// despite its type and must be set before use.
        /// </summary>
        private class PinExportContext
        {
            public enum PinType { Main, MemoOnly, Verify, PinInspection, Internal }
            public PinType Type { get; set; }
            public Pin Pin { get; set; } = null!;
            public int SequenceNumber { get; set; }
            public TaskItem? Task { get; set; }
            public int Round { get; set; }
            public int ImageIndex { get; set; }
            public string InspectorDetail { get; set; } = _E();
            public string ContractorDetail { get; set; } = _E();
        }

        /// <summary>
        /// Has the same shape for internal-check export, but Task is required too: both Pin and
        /// Task start null and must be assigned.
        /// </summary>
        private class InternalCheckExportContext
        {
            public enum InternalType { Verify, Internal, General, Memo }
            public InternalType Type { get; set; }
            public int SequenceNumber { get; set; }
            public Pin Pin { get; set; } = null!;
            public int Round { get; set; }
            public TaskItem Task { get; set; } = null!;
            public string InspectorDetail { get; set; } = _E();
            public string ContractorDetail { get; set; } = _E();
        }

        /// <summary>
        /// Holds a memo entry tied to a task and a pin, with a task number and date text. Type
        /// takes FromVerify or NoVerify.
        /// </summary>
        private class VerifyWithMemoExportContext
        {
            public enum MemoType { FromVerify, NoVerify }
            public MemoType Type { get; set; }
            public TaskItem Task { get; set; } = null!;
            public Pin Pin { get; set; } = null!;
            public int TaskNumber { get; set; }
            public string DateText { get; set; } = _E();
        }

        /// <summary>
        /// Describes one page of a zone export: a cover-page flag plus an optional sheet, pin and
        /// photo.
        /// </summary>
        private class ZoneExportContext
        {
            public bool IsCoverPage { get; set; }
            public FloorPlanSheet? Sheet { get; set; }
            public Pin? Pin { get; set; }
            public ZonePhoto? Photo { get; set; }
        }

        /// <summary>
        /// Holds the settings for an acknowledgement export: flags choosing what the title page and
        /// hazard page show, their titles and subtitles, the checked ids and the page list.
        /// CheckedIds and Pages start null and must be set before reading.
        /// </summary>
        private class AckItemExportContext
        {
            public bool TitlePage_IsZone { get; set; }
            public bool TitlePage_IsHazard { get; set; }
            public bool TitlePage_IsPin { get; set; }
            public bool TitlePage_IsThumbnail { get; set; }
            public bool IncludeTitlePage { get; set; }
            public bool IncludeHazardPage { get; set; }
            public List<string> CheckedIds { get; set; } = null!;
            public List<ZoneExportContext> Pages { get; set; } = null!;
            public bool HazardPage_IsZone { get; set; }
            public bool HazardPage_IsHazard { get; set; }
            public bool HazardPage_IsPin { get; set; }
            public string? HazardPage_HazardName { get; set; }
            public int HazardPage_ImageIndex { get; set; }
            public bool HazardPage_IsThumbnail { get; set; }
            public string TitlePage_HazardName { get; set; } = _E();
            public string TitlePage_Title { get; set; } = _E();
            public string TitlePage_Subtitle { get; set; } = _E();
            public string HazardPage_Title { get; set; } = _E();
            public string HazardPage_Subtitle { get; set; } = _E();
        }
    }
}
