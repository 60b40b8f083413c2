/*
 * Draws one page of Vietnamese meeting minutes with GDI+ onto a caller-supplied Graphics inside a
 * given rectangle. PrintMeetingPageAatLayout is the entry point: it draws the header band first,
 * then the title, meeting info, attendee list and a fixed 25-row attendance table, and finally the
 * footer. The header and footer both resolve the project name the same way, preferring the options
 * value over the project's own name. Logo drawing falls back in stages, so a missing or unreadable
 * image never stops the page from printing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Unicode;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using ClosedXML.Excel;
using Zalroren.Models;

namespace Zalroren.Services
{
    public partial class PdfPrintService
    {
        /// <summary>
        /// Draws a 60-pixel-high header band at the top of bounds: a 140-wide logo box on the left
        /// and an info box filling the rest of the width. The info box is split into three rows of
        /// height 24, 18 and 18 (0–24, 24–42, 42–60), holding the project name, the meeting date
        /// and number, and the meeting type.
        /// </summary>
        private static void DrawMeetingMinutesHeader(Graphics g, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options)
        {
            int logoHeight = 60;
            int logoWidth = 140;
            int infoWidth = bounds.Width - logoWidth;

            Rectangle logoRect = new Rectangle(bounds.Left, bounds.Top, logoWidth, logoHeight);
            g.DrawRectangle(Pens.Black, logoRect);

            // A logo path in the options takes precedence over the project's logo path; an empty
            // options value falls through to the project.
            string logoPath = !string.IsNullOrEmpty(options.CustomLogoPath) ? options.CustomLogoPath : project.CustomLogoPath;
            bool logoDrawn = false;
            if (!string.IsNullOrEmpty(logoPath) && File.Exists(logoPath))
            {
                try
                {
                    // FileShare.ReadWrite lets the file open even while another process has it
                    // open for writing. The stream must stay open as long as the Image built from
                    // it is used, so both share the same using scope.
                    using (FileStream fs = new FileStream(logoPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (Image customLogo = Image.FromStream(fs))
                    {
                        // The image is fitted inside a 4-pixel margin (132x52 for the 140x60 box)
                        // while keeping its aspect ratio, then centred. Example: a 400x100 image
                        // gives scale = min(0.33, 0.52) = 0.33, drawn 132x33, with y offset
                        // (52-33)/2 = 9.
                        Rectangle inner = new Rectangle(logoRect.X + 4, logoRect.Y + 4, logoRect.Width - 8, logoRect.Height - 8);
                        float scale = Math.Min((float)inner.Width / customLogo.Width, (float)inner.Height / customLogo.Height);
                        // Math.Max(1, …) keeps a very wide or very tall image from being scaled to
                        // a zero-pixel side.
                        int drawW = Math.Max(1, (int)(customLogo.Width * scale));
                        int drawH = Math.Max(1, (int)(customLogo.Height * scale));
                        int x = inner.Left + (inner.Width - drawW) / 2;
                        int y = inner.Top + (inner.Height - drawH) / 2;
                        g.DrawImage(customLogo, x, y, drawW, drawH);
                        logoDrawn = true;
                    }
                }
                catch { }
            }

            if (!logoDrawn)
            {
                // Second fallback: the app brand logo rendered at 160x60. In the same 132x52 area
                // it scales by min(0.825, 0.867) = 0.825, giving 132x49 with a 1-pixel top offset.
                try
                {
                    using Bitmap brandLogo = ThemeManager.RenderTCVAppBrandLogo(160, 60, transparentBg: false);
                    Rectangle inner = new Rectangle(logoRect.X + 4, logoRect.Y + 4, logoRect.Width - 8, logoRect.Height - 8);
                    float scale = Math.Min((float)inner.Width / brandLogo.Width, (float)inner.Height / brandLogo.Height);
                    int drawW = Math.Max(1, (int)(brandLogo.Width * scale));
                    int drawH = Math.Max(1, (int)(brandLogo.Height * scale));
                    int x = inner.Left + (inner.Width - drawW) / 2;
                    int y = inner.Top + (inner.Height - drawH) / 2;
                    g.DrawImage(brandLogo, x, y, drawW, drawH);
                    logoDrawn = true;
                }
                catch { }
            }

            // Last fallback, used only when both image attempts failed: a 32x32 icon with a bold
            // label beside it, or centred grey placeholder text if GetLogoBitmap returns null.
            if (!logoDrawn)
            {
                Bitmap tivoliLogo = GetLogoBitmap();
                if (tivoliLogo != null)
                {
                    g.DrawImage(tivoliLogo, logoRect.X + 8, logoRect.Y + 14, 32, 32);
                    using (Font font = new Font(FontName, 10, FontStyle.Bold))
                        g.DrawString("TiVoli", font, Brushes.Black, logoRect.X + 44, logoRect.Y + 20);
                }
                else
                {
                    using (Font font = new Font(FontName, 10, FontStyle.Bold))
                    using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                        g.DrawString("LOGO", font, Brushes.Gray, logoRect, sf);
                }
            }

            Rectangle infoRect = new Rectangle(bounds.Left + logoWidth, bounds.Top, infoWidth, logoHeight);
            g.DrawRectangle(Pens.Black, infoRect);

            int h1 = 24;
            int h2 = 18;

            // These two lines divide the info box into its three rows at y = 24 and y = 42.
            g.DrawLine(Pens.Black, bounds.Left + logoWidth, bounds.Top + h1, bounds.Right, bounds.Top + h1);
            g.DrawLine(Pens.Black, bounds.Left + logoWidth, bounds.Top + h1 + h2, bounds.Right, bounds.Top + h1 + h2);

            using (Font infoFont = new Font(FontName, 8.5f, FontStyle.Bold))
            using (Font infoFontSmall = new Font(FontName, 8f))
            {
                // Whitespace-only options values count as missing here, while the logo path check
                // above only treats null or empty as missing.
                string projName = !string.IsNullOrWhiteSpace(options.ProjectName) ? options.ProjectName : project.Name;
                g.DrawString("Dự án: " + projName, infoFont, Brushes.Black, new RectangleF(bounds.Left + logoWidth + 6, bounds.Top + 3, infoWidth - 12, h1 - 3));
                g.DrawString("Cuộc họp số: " + options.MeetingDate + ", " + options.MeetingNumber, infoFontSmall, Brushes.Black, bounds.Left + logoWidth + 6, bounds.Top + h1 + 2);
                string mType = "Trình tự làm việc:";
                // If a meeting type is given, the third row shows it after a "meeting" prefix;
                // otherwise a fixed agenda label is drawn.
                if (!string.IsNullOrWhiteSpace(options.MeetingType))
                {
                    mType = "Cuộc họp " + options.MeetingType;
                }
                g.DrawString(mType, infoFontSmall, Brushes.Black, bounds.Left + logoWidth + 6, bounds.Top + h1 + h2 + 2);
            }
        }

        /// <summary>
        /// Draws a one-line footer in the bottom 24 pixels of bounds. Left to right it holds an
        /// optional icon, a bold label and a cleaned project name on the left, a centred page
        /// caption built from minutes and startingNumber, and right-aligned attribution text next
        /// to a 22-pixel app logo at the right edge.
        /// </summary>
        private static void DrawOriginalAatFooter(Graphics g, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options, int minutes, int startingNumber)
        {
            int footerTop = bounds.Bottom - 24;
            using (var pen = new Pen(Color.FromArgb(215, 220, 225), 0.8f))
            {
                // A light grey rule 4 pixels above the footer text separates the footer from the
                // page body.
                g.DrawLine(pen, bounds.Left, footerTop - 4, bounds.Right, footerTop - 4);
                using (var titleFont = new Font(FontName, 9.5f, FontStyle.Bold))
                using (var metaFont = new Font(FontName, 8f))
                using (var sigFont = new Font(FontName, 8.5f, FontStyle.Italic))
                using (var pageFont = new Font(FontName, 9.5f, FontStyle.Bold))
                using (var copyrightFont = new Font(FontName, 7.5f, FontStyle.Italic))
                using (var darkTextBrush = new SolidBrush(Color.FromArgb(33, 47, 61)))
                using (var lightTextBrush = new SolidBrush(Color.FromArgb(100, 110, 120)))
                using (var bodyBrush = new SolidBrush(Color.FromArgb(60, 60, 60)))
                using (var redBrush = new SolidBrush(Color.FromArgb(231, 76, 60)))
                using (var footerGreyBrush = new SolidBrush(Color.FromArgb(85, 85, 85)))
                {
                    int curX = bounds.Left;
                    int logoSize = 22;

                    // The label shifts right by the icon width plus 6 pixels only when an icon is
                    // available, and the project name below starts at the same x.
                    Bitmap tivoliIcon = GetLogoBitmap();
                    if (tivoliIcon != null)
                    {
                        g.DrawImage(tivoliIcon, curX, footerTop + 1, logoSize, logoSize);
                        curX += logoSize + 6;
                    }

                    g.DrawString("TiVoli", titleFont, darkTextBrush, curX, footerTop);

                    string projName = !string.IsNullOrWhiteSpace(options.ProjectName) ? options.ProjectName : project.Name;
                    if (!string.IsNullOrWhiteSpace(projName))
                    {
                        // Shortens the project name for the footer. A "Projekt: " prefix is cut,
                        // then everything from the first " - " (or, if none, the first en-dash
                        // variant) onward. Example: "Projekt: Tower A - Phase 2" becomes "Tower A
                        // - Phase 2" and then "Tower A".
                        string cleanName = projName;
                        if (cleanName.StartsWith("Projekt: ", StringComparison.OrdinalIgnoreCase))
                            cleanName = cleanName.Substring(9).Trim();
                        else if (cleanName.StartsWith("Proj:", StringComparison.OrdinalIgnoreCase))
                            cleanName = cleanName.Substring(6).Trim();

                        int strojIdx = cleanName.IndexOf(" - ");
                        // The index test is > 0, not >= 0, so a separator at the very start leaves
                        // the name unchanged instead of making it empty.
                        if (strojIdx > 0)
                            cleanName = cleanName.Substring(0, strojIdx).Trim();
                        else
                        {
                            int dashIdx = cleanName.IndexOf(" – ");
                            if (dashIdx > 0)
                                cleanName = cleanName.Substring(0, dashIdx).Trim();
                        }

                        // Text from "Audit:" onward is removed, and any trailing separator
                        // characters left behind are trimmed. A match at position 0 is ignored for
                        // the same reason as above.
                        int auditIdx = cleanName.IndexOf("Audit:", StringComparison.OrdinalIgnoreCase);
                        if (auditIdx > 0)
                            cleanName = cleanName.Substring(0, auditIdx).Trim().TrimEnd('-', '–', ':', '/', '|', ',');

                        int actLeft = curX;
                        // The name width is at least 260 pixels, or else half the page width minus
                        // 80 minus the icon offset. Example: width 745 with a 28-pixel offset
                        // gives 372 - 80 - 28 = 264.
                        int actMax = Math.Max(260, bounds.Width / 2 - 80 - (actLeft - bounds.Left));
                        
                        RectangleF nameRect = new RectangleF(actLeft, footerTop + 13, actMax, 16);
                        // NoWrap with an ellipsis keeps a long name on one 16-pixel line instead
                        // of letting it spill into the page caption area.
                        using (StringFormat nSf = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                            g.DrawString(cleanName, metaFont, lightTextBrush, nameRect, nSf);
                    }

                    using (StringFormat dpSf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    {
                        // Centred across the full width, so it sits mid-footer whatever the left
                        // and right blocks contain.
                        g.DrawString($"Trang {minutes}/{startingNumber}", sigFont, bodyBrush, new RectangleF(bounds.Left, footerTop + 2, bounds.Width, 20), dpSf);
                    }

                    int logoBoxSize = 22;
                    int rightLogoLeft = bounds.Right - logoBoxSize;
                    int rightLogoTop = footerTop + 1;
                    // If rendering the app logo throws, the footer is still drawn without it. The
                    // text position does not depend on whether the logo appeared.
                    try
                    {
                        using (Bitmap appLogoBm = ThemeManager.RenderTCVAppLogo(logoBoxSize, logoBoxSize))
                        {
                            g.DrawImage(appLogoBm, rightLogoLeft, rightLogoTop, logoBoxSize, logoBoxSize);
                        }
                    }
                    catch { }

                    // With StringAlignment.Far the x coordinate is the right edge of the text, so
                    // both lines end 6 pixels left of the logo box.
                    using (StringFormat authSf = new StringFormat { Alignment = StringAlignment.Far })
                    {
                        int textRight = rightLogoLeft - 6;
                        g.DrawString("Marija Primjer", pageFont, redBrush, textRight, footerTop, authSf);
                        g.DrawString("© 2026 · Exampleworks", copyrightFont, footerGreyBrush, textRight, footerTop + 13, authSf);
                    }
                }
            }
        }

        /// <summary>
        /// Lays out one full page from top to bottom at fixed offsets from bounds.Top: header 0–60,
        /// title at 72, info rows at 104 and 122, the "proceedings" label at 140, and the table
        /// from 162. The table's column widths sum to 745 pixels, and its height is 26 + 25 × 27 =
        /// 701 pixels.
        /// </summary>
        private static void PrintMeetingPageAatLayout(Graphics g, Rectangle bounds, ZalrorenProject project, MeetingMinutesOptions options, int page, int startingNumber)
        {
            DrawMeetingMinutesHeader(g, bounds, project, options);

            using (Font titleFont = new Font(FontName, 13, FontStyle.Bold))
            using (Font bodyFont = new Font(FontName, 8.5f))
            using (Font tableHeaderFont = new Font(FontName, 8.5f, FontStyle.Bold))
            using (Font cellFont = new Font(FontName, 8.5f))
            {
                using (StringFormat centerSf = new StringFormat { Alignment = StringAlignment.Center })
                {
                    // The centred title sits 12 pixels below the 60-pixel header band.
                    g.DrawString("BIÊN BẢN HỌP", titleFont, Brushes.Black, new RectangleF(bounds.Left, bounds.Top + 72, bounds.Width, 28), centerSf);

                    int infoY = bounds.Top + 104;
                    g.DrawString("Cuộc họp: " + options.MeetingType, bodyFont, Brushes.Black, bounds.Left + 4, infoY);
                    // Right-hand info values start 200 pixels left of the right edge, so they stay
                    // aligned no matter how long the left text is.
                    g.DrawString("Ngày: " + options.MeetingDate, bodyFont, Brushes.Black, bounds.Right - 200, infoY);
                    infoY += 18;

                    // Collects attendee full names, drops blank ones, removes exact duplicates
                    // keeping first-seen order, and joins them with commas. If nothing remains, a
                    // "no attendees" text is shown instead. The line is not wrapped, so a long
                    // list can run under the right-hand time text.
                    string presList = string.Join(", ", System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(options.Attendees, a => a.FullName), s => !string.IsNullOrWhiteSpace(s))));
                    if (string.IsNullOrWhiteSpace(presList)) presList = "Không có người tham dự";
                    g.DrawString("Thành phần tham dự: " + presList, bodyFont, Brushes.Black, bounds.Left + 4, infoY);
                    g.DrawString("Giờ: " + options.MeetingTime, bodyFont, Brushes.Black, bounds.Right - 200, infoY);
                    infoY += 18;

                    g.DrawString("Diễn biến cuộc họp:", bodyFont, Brushes.Black, bounds.Left + 4, infoY);
                    int tableTop = infoY + 22;

                    // colWidths and colHeaders are matched by index and must keep the same length,
                    // because the header loop uses colHeaders.Length and the row loop uses
                    // colWidths.Length.
                    int[] colWidths = { 36, 130, 260, 179, 45, 45, 50 };
                    string[] colHeaders = { "STT", "Đơn vị", "Họ tên", "Ghi chú", "Có mặt", "Vắng mặt", "Đến sau" };

                    int curX = bounds.Left;
                    int headerHeight = 26;
                    for (int i = 0; i < colHeaders.Length; i++)
                    {
                        Rectangle headerRect = new Rectangle(curX, tableTop, colWidths[i], headerHeight);
                        // Each header cell is filled light grey first and then outlined, so the
                        // border is drawn on top of the fill.
                        using (var greyBrush = new SolidBrush(Color.FromArgb(245, 245, 245)))
                        {
                            g.FillRectangle(greyBrush, headerRect);
                            g.DrawRectangle(Pens.Black, headerRect);

                            using (StringFormat headerSf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                                g.DrawString(colHeaders[i], tableHeaderFont, Brushes.Black, headerRect, headerSf);
                        }
                        curX += colWidths[i];
                    }

                    int curY = tableTop + headerHeight;
                    int rowHeight = 27;
                    // The table always has 25 rows, so an empty form still prints. Attendees at
                    // index 25 or higher are not drawn, and rows past the attendee count show only
                    // their sequence number.
                    for (int i = 0; i < 25; i++)
                    {
                        curX = bounds.Left;
                        var att = i < options.Attendees.Count ? options.Attendees[i] : null;

                        for (int c = 0; c < colWidths.Length; c++)
                        {
                            Rectangle cellRect = new Rectangle(curX, curY, colWidths[c], rowHeight);
                            g.DrawRectangle(Pens.Black, cellRect);

                            if (att != null)
                            {
                                // Columns 0–2 show sequence number, organization and name. Column
                                // 3 (notes) only gets its border. Columns 4–6 get an "X" based on
                                // Status, so each attendee has at most one of present, absent or
                                // late marked.
                                if (c == 0)
                                {
                                    using (StringFormat rbSf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                                        g.DrawString((i + 1).ToString(), cellFont, Brushes.Black, cellRect, rbSf);
                                }
                                else if (c == 1)
                                {
                                    // Text cells are inset 4 pixels on each side so the text does
                                    // not touch the cell borders.
                                    using (StringFormat orgSf = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center })
                                        g.DrawString(att.Organization, cellFont, Brushes.Black,
                                            new RectangleF(cellRect.X + 4, cellRect.Y, cellRect.Width - 8, cellRect.Height), orgSf);
                                }
                                else if (c == 2)
                                {
                                    using (StringFormat nameSf = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center })
                                        g.DrawString(att.FullName, cellFont, Brushes.Black,
                                            new RectangleF(cellRect.X + 4, cellRect.Y, cellRect.Width - 8, cellRect.Height), nameSf);
                                }
                                else if (c == 4 && att.Status == TextResources.DefaultAttendeeStatus())
                                {
                                    using (StringFormat psSf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                                        g.DrawString("X", cellFont, Brushes.Black, cellRect, psSf);
                                }
                                else if (c == 5 && att.Status == TextResources.AbsentAttendeeStatus())
                                {
                                    using (StringFormat oSf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                                        g.DrawString("X", cellFont, Brushes.Black, cellRect, oSf);
                                }
                                else if (c == 6 && (att.Status == TextResources.LateAttendeeStatus() || string.IsNullOrWhiteSpace(att.Status)))
                                {
                                    using (StringFormat pSf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                                        g.DrawString("X", cellFont, Brushes.Black, cellRect, pSf);
                                }
                            }
                            else
                            {
                                if (c == 0)
                                {
                                    using (StringFormat rbSf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                                        g.DrawString((i + 1).ToString(), cellFont, Brushes.Black, cellRect, rbSf);
                                }
                            }
                            // curX moves right by each column width and is reset to bounds.Left at
                            // the start of every row, so the cells line up under the header cells.
                            curX += colWidths[c];
                        }
                        curY += rowHeight;
                    }

                    // The footer is drawn last, after the table, and receives page and
                    // startingNumber for its centred page caption.
                    DrawOriginalAatFooter(g, bounds, project, options, page, startingNumber);
                }
            }
        }
    }
}
