/*
 * Builds the ordered list of row records for a meeting-minutes printout from floor-plan sheets,
 * one record per printed row. BuildMeetingMinutesLines walks each sheet and, depending on the
 * grouping mode, emits a sheet heading, then zone or group headers, task rows, wrapped note and
 * review lines, and photo rows, in print order. Note text is wrapped here, not later: WrapText
 * measures each candidate line with a GDI+ Graphics, so every note record already fits its width.
 * The grouped modes repeat the zone mode's note, review and image handling step for step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Zalroren.Models;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfPrintLineData = Zalroren.Services.PdfPrintService.c;
using ZonePhotoPrintData = Zalroren.Services.PdfPrintService.C;

namespace Zalroren.Services
{
    public partial class PdfPrintService
    {
        #region Document Builder
        /// <summary>
        /// Returns the records in print order. Zone and group numbering restarts at 1 on every
        /// sheet, because the counters are declared inside the sheet loop. An empty sheet list
        /// yields an empty list.
        /// </summary>
        private static List<PdfPrintLineData> BuildMeetingMinutesLines(List<FloorPlanSheet> sheets, MeetingMinutesOptions options)
        {
            var lines = new List<PdfPrintLineData>();
            // The 1x1 bitmap exists only to obtain a Graphics for MeasureString in WrapText. It
            // and the fonts are disposed when the method returns.
            using var dummyBmp = new Bitmap(1, 1);
            using var g = Graphics.FromImage(dummyBmp);
            using var regFont = new Font(aua.ben.PV(), 8f);
            using var italFont = new Font(aua.ben.PV(), 8f, FontStyle.Bold | FontStyle.Italic);
            // Width budget for note text. Plain notes and reviews wrap at 445 - 24 = 421, and
            // sub-notes at 421 - 18 = 403.
            int contentWidth = 445;

            foreach (var sheet in sheets)
            {
                // Each sheet opens with one heading record holding the sheet name in upper case.
                lines.Add(new PdfPrintLineData { A = true, bok = aua.ben.ce() + sheet.Name.ToUpperInvariant() });
                
                if (options.GroupBy == MeetingGroupMode.ByZone)
                {
                    int zIdx = 1;
                    foreach (var z in sheet.Pins.Where(p => p.IsZone))
                    {
                        // A separator record goes before every zone after the first, so it never
                        // precedes the first zone of a sheet.
                        if (zIdx > 1) lines.Add(new PdfPrintLineData { B = true });
                        // The header shows the zone's own name and number, even when tasks and
                        // photos come from a linked pin.
                        lines.Add(new PdfPrintLineData { a = true, boj = $"{zIdx}", bok = z.Name, D = true });
                        z.EnsurePhotosInitialized();
                        // For a linked zone, tasks and photos come from the pin whose Id equals
                        // LinkedPinId. If no such pin exists on the sheet, the zone itself is
                        // used.
                        Pin effectivePin = (z.IsLinked && z.LinkedPinId != null) ? sheet.Pins.FirstOrDefault(p => p.Id == z.LinkedPinId) ?? z : z;
                        effectivePin.EnsurePhotosInitialized();
                        // Avatar photos are excluded. If none remain and the pin's zone image file
                        // exists on disk, that image becomes the single photo.
                        var photos = effectivePin.Photos.Where(p => !p.IsAvatar).ToList(); if (photos.Count == 0 && !string.IsNullOrEmpty(effectivePin.ZoneImagePath) && File.Exists(ProjectService.ResolveFullPath(effectivePin.ZoneImagePath))) photos.Add(new ZonePhoto { ImagePath = effectivePin.ZoneImagePath, Name = aua.ben.Qz(), IsAvatar = true });
                        // The note falls back in this order: the zone's own note, then the
                        // effective pin's note, then the note of the pin that the effective pin
                        // links to. The result can be null.
                        string zNoteToPrint = !string.IsNullOrWhiteSpace(z.NoteContent) ? z.NoteContent.Trim() : 
                                              (!string.IsNullOrWhiteSpace(effectivePin.NoteContent) ? effectivePin.NoteContent.Trim() : 
                                              sheet.Pins.FirstOrDefault(pInner => pInner.Id == effectivePin.LinkedPinId)?.NoteContent?.Trim());
                        if (options.IncludePhotos && photos.Count > 0)
                        {
                            // The list starts with a header entry for the zone, so the first photo
                            // row holds the header plus up to three photos.
                            var photoList = new List<ZonePhotoPrintData>();
                            photoList.Add(new ZonePhotoPrintData { A = true, bod = sheet, boe = z });
                            foreach (var p in photos)
                            {
                                photoList.Add(new ZonePhotoPrintData { A = false, bof = p, boe = effectivePin });
                            }
                            // Rows of four entries: with 5 photos the list has 6 entries, which
                            // gives rows of 4 and 2.
                            for (int i = 0; i < photoList.Count; i += 4)
                            {
                                // Only the first row carries the zone note. Later rows get null,
                                // so the note prints once.
                                lines.Add(new PdfPrintLineData { C = true, bog = false, boi = photoList.Skip(i).Take(4).ToList(), boo = i == 0 ? zNoteToPrint : null });
                            }
                        }
                        else if (options.IncludePhotos && !string.IsNullOrEmpty(zNoteToPrint))
                        {
                            // With photos enabled but none found, a note still gets a row
                            // containing only the header entry. Without a note, no row is added.
                            lines.Add(new PdfPrintLineData { C = true, bog = false, boi = new List<ZonePhotoPrintData> { new ZonePhotoPrintData { A = true, bod = sheet, boe = z } }, boo = zNoteToPrint });
                        }

                        // tIdx counts only top-level tasks, because it advances only when
                        // IndentLevel is 0 or less.
                        int tIdx = 1;
                        foreach (var t in effectivePin.Tasks)
                        {
                            // An explicit Status wins. Otherwise progress 100 and 0 map to fixed
                            // texts, and any other value, such as 40, prints as the number
                            // followed by the bp() suffix.
                            string stat = !string.IsNullOrWhiteSpace(t.Status) ? t.Status : (t.Progress == 100 ? aua.ben.qA() : (t.Progress == 0 ? aua.ben.BG() : $"{t.Progress}{aua.ben.bp()}"));
                            string dueText = t.EndDate.HasValue ? t.EndDate.Value.ToString(aua.ben.bQ()) : aua.ben.BG();
                            bool isSub = t.IndentLevel > 0;
                            // Sub-tasks get a blank number and a prefixed title. Top-level tasks
                            // are numbered zone index, separator, task index, e.g. zone 2, third
                            // task.
                            lines.Add(new PdfPrintLineData { e = true, boj = isSub ? aua.ben.BG() : $"{zIdx}{aua.ben.CJ()}{tIdx}", bok = isSub ? aua.ben.cF() + t.Title : t.Title, bol = t.Assignee ?? aua.ben.BG(), bom = dueText, bon = stat, D = false, bop = t.IndentLevel });

                            if (!string.IsNullOrWhiteSpace(t.Notes))
                            {
                                // Notes are split on three separators, and blank pieces are
                                // skipped. Each piece is parsed separately into date, author and
                                // text.
                                var parts = t.Notes.Split(new[] { aua.ben.cf(), aua.ben.cG(), aua.ben.cg() }, StringSplitOptions.None);
                                foreach (var p in parts)
                                {
                                    if (!string.IsNullOrWhiteSpace(p))
                                    {
                                        ParseMeetingNote(p, out string nDate, out string nAuthor, out string nText);
                                        if (!string.IsNullOrWhiteSpace(nText))
                                        {
                                            // The alert test runs on the raw piece, not the parsed
                                            // text. For an alert whose text starts with one of
                                            // three markers, the first two characters and any
                                            // following whitespace are removed.
                                            bool isAlert = IsAlertNote(p);
                                            if (isAlert && (nText.StartsWith(aua.ben.Qm()) || nText.StartsWith(aua.ben.QN()) || nText.StartsWith(aua.ben.Qn()))) nText = nText.Substring(2).TrimStart();
                                            bool isSub2 = !isAlert && (nText.StartsWith(aua.ben.bJ()) || nText.StartsWith(aua.ben.cH()) || nText.StartsWith(aua.ben.ch()));
                                            // For a non-alert sub-note, one leading character and
                                            // its following whitespace are removed per pass until
                                            // no marker remains.
                                            string c0 = nText; if (isSub2) while (c0.StartsWith(aua.ben.bJ()) || c0.StartsWith(aua.ben.cH()) || c0.StartsWith(aua.ben.ch())) c0 = c0.Substring(1).TrimStart();
                                            var noteFont = isAlert ? italFont : regFont;
                                            int noteWidth = contentWidth - 24 - (isSub2 ? 18 : 0);
                                            var wLines = WrapText(g, c0, noteFont, noteWidth);
                                            // Only the first wrapped line carries the date and
                                            // author. First and continuation lines get different
                                            // prefixes; alert lines get none, use the bold-italic
                                            // font and set the extra flags.
                                            for (int k=0; k<wLines.Count; k++) lines.Add(new PdfPrintLineData { boj = aua.ben.BG(), bok = isAlert ? wLines[k] : (isSub2 ? (k==0 ? aua.ben.cI() + wLines[k] : aua.ben.qa() + wLines[k]) : (k==0 ? aua.ben.aR() + wLines[k] : aua.ben.au() + wLines[k])), bol = k == 0 ? nDate : aua.ben.BG(), bom = k == 0 ? nAuthor : aua.ben.BG(), bon = aua.ben.BG(), D = isAlert, d = isAlert, E = isAlert, bog = isAlert });
                                        }
                                    }
                                }
                            }

                            if (options.IncludePhotos)
                            {
                                // Paths are resolved to full paths, and files missing on disk are
                                // dropped without error. A null list counts as empty.
                                var imgs = (t.ImagePaths ?? new List<string>()).Select(p => ProjectService.ResolveFullPath(p)).Where(p => File.Exists(p)).ToList();
                                // Six images per row: 13 images give rows of 6, 6 and 1.
                                if (imgs.Count > 0) for (int i = 0; i < imgs.Count; i += 6) lines.Add(new PdfPrintLineData { C = true, bog = true, boh = imgs.Skip(i).Take(6).ToList() });
                            }

                            if (!string.IsNullOrWhiteSpace(t.Review))
                            {
                                // Reviews are parsed like notes but have no sub-note handling.
                                // They always wrap at 421 and print with flags b, d and bog set.
                                var parts = t.Review.Split(new[] { aua.ben.cf(), aua.ben.cG(), aua.ben.cg() }, StringSplitOptions.None);
                                foreach (var p in parts)
                                {
                                    if (!string.IsNullOrWhiteSpace(p))
                                    {
                                        ParseMeetingNote(p, out string nDate, out string nAuthor, out string nText);
                                        if (!string.IsNullOrWhiteSpace(nText))
                                        {
                                            bool isAlert = IsAlertNote(p);
                                            if (isAlert && (nText.StartsWith(aua.ben.Qm()) || nText.StartsWith(aua.ben.QN()) || nText.StartsWith(aua.ben.Qn()))) nText = nText.Substring(2).TrimStart();
                                            var noteFont = isAlert ? italFont : regFont;
                                            var wLines = WrapText(g, nText, noteFont, contentWidth - 24);
                                            for (int k=0; k<wLines.Count; k++) lines.Add(new PdfPrintLineData { b = true, boj = aua.ben.BG(), bok = wLines[k], bol = k == 0 ? nDate : aua.ben.BG(), bom = k == 0 ? nAuthor : aua.ben.BG(), bon = aua.ben.BG(), d = true, D = isAlert, E = isAlert, bog = true });
                                        }
                                    }
                                }
                            }

                            if (options.IncludePhotos)
                            {
                                // After-images are appended after the review, in chunks of six
                                // like the first image set.
                                var aImgs = (t.AfterImagePaths ?? new List<string>()).Select(p => ProjectService.ResolveFullPath(p)).Where(p => File.Exists(p)).ToList();
                                if (aImgs.Count > 0)
                                    for (int i = 0; i < aImgs.Count; i += 6)
                                        lines.Add(new PdfPrintLineData { C = true, bog = true, boh = aImgs.Skip(i).Take(6).ToList() });
                            }
                            // The index advances after the task's rows are written, so its
                            // sub-tasks, which follow it, are listed under the same number.
                            if (!isSub) tIdx++;
                        }
                        zIdx++;
                    }
                }
                else
                {
                    // ByTask or ByAssignee
                    var allTasks = sheet.Pins.Where(p => p.IsZone).SelectMany(z => z.Tasks.Select(t => (z, t))).ToList();
                    
                    // ByAssignee groups on Assignee, with a fallback key for null. Every other
                    // non-zone mode groups on Title. Tasks come from each zone directly, not from
                    // a linked pin. Groups keep first-seen order.
                    var groups = options.GroupBy == MeetingGroupMode.ByAssignee 
                        ? allTasks.GroupBy(x => x.t.Assignee ?? aua.ben.qC())
                        : allTasks.GroupBy(x => x.t.Title ?? aua.ben.BG());

                    int gIdx = 1;
                    foreach (var grp in groups)
                    {
                        // A separator goes before every group after the first, as in zone mode.
                        if (gIdx > 1) lines.Add(new PdfPrintLineData { B = true });
                        // The group key is the header text. An assignee or title shared across
                        // zones merges their tasks under one header.
                        lines.Add(new PdfPrintLineData { a = true, boj = $"{gIdx}", bok = grp.Key, D = true });

                        // Task numbering restarts at 1 in each group, and only top-level tasks
                        // count.
                        int tIdx = 1;
                        foreach (var item in grp)
                        {
                            var t = item.t;
                            string stat = !string.IsNullOrWhiteSpace(t.Status) ? t.Status : (t.Progress == 100 ? aua.ben.qA() : (t.Progress == 0 ? aua.ben.BG() : $"{t.Progress}{aua.ben.bp()}"));
                            string dueText = t.EndDate.HasValue ? t.EndDate.Value.ToString(aua.ben.bQ()) : aua.ben.BG();
                            bool isSub = t.IndentLevel > 0;
                            // The title is prefixed with the task's zone name, because one group
                            // can mix tasks from several zones. Sub-tasks use a different leading
                            // prefix.
                            lines.Add(new PdfPrintLineData { e = true, boj = isSub ? aua.ben.BG() : $"{gIdx}{aua.ben.CJ()}{tIdx}", bok = isSub ? aua.ben.cj() + item.z.Name + aua.ben.cJ() + t.Title : aua.ben.ci() + item.z.Name + aua.ben.cJ() + t.Title, bol = t.Assignee ?? aua.ben.BG(), bom = dueText, bon = stat, D = false, bop = t.IndentLevel });

                            // Note handling matches zone mode: split, parse, strip alert and
                            // sub-note markers, wrap to 421 or 403.
                            if (!string.IsNullOrWhiteSpace(t.Notes))
                            {
                                var parts = t.Notes.Split(new[] { aua.ben.cf(), aua.ben.cG(), aua.ben.cg() }, StringSplitOptions.None);
                                foreach (var p in parts)
                                {
                                    if (!string.IsNullOrWhiteSpace(p))
                                    {
                                        ParseMeetingNote(p, out string nDate, out string nAuthor, out string nText);
                                        if (!string.IsNullOrWhiteSpace(nText))
                                        {
                                            bool isAlert = IsAlertNote(p);
                                            if (isAlert && (nText.StartsWith(aua.ben.Qm()) || nText.StartsWith(aua.ben.QN()) || nText.StartsWith(aua.ben.Qn()))) nText = nText.Substring(2).TrimStart();
                                            bool isSub2 = !isAlert && (nText.StartsWith(aua.ben.bJ()) || nText.StartsWith(aua.ben.cH()) || nText.StartsWith(aua.ben.ch()));
                                            string c0 = nText; if (isSub2) while (c0.StartsWith(aua.ben.bJ()) || c0.StartsWith(aua.ben.cH()) || c0.StartsWith(aua.ben.ch())) c0 = c0.Substring(1).TrimStart();
                                            var noteFont = isAlert ? italFont : regFont;
                                            int noteWidth = contentWidth - 24 - (isSub2 ? 18 : 0);
                                            var wLines = WrapText(g, c0, noteFont, noteWidth);
                                            for (int k=0; k<wLines.Count; k++) lines.Add(new PdfPrintLineData { boj = aua.ben.BG(), bok = isAlert ? wLines[k] : (isSub2 ? (k==0 ? aua.ben.cI() + wLines[k] : aua.ben.qa() + wLines[k]) : (k==0 ? aua.ben.aR() + wLines[k] : aua.ben.au() + wLines[k])), bol = k == 0 ? nDate : aua.ben.BG(), bom = k == 0 ? nAuthor : aua.ben.BG(), bon = aua.ben.BG(), D = isAlert, d = isAlert, E = isAlert, bog = isAlert });
                                        }
                                    }
                                }
                            }

                            // There are no zone photo rows in grouped modes. Only task images and
                            // after-images are printed.
                            if (options.IncludePhotos)
                            {
                                var imgs = (t.ImagePaths ?? new List<string>()).Select(p => ProjectService.ResolveFullPath(p)).Where(p => File.Exists(p)).ToList();
                                if (imgs.Count > 0) for (int i = 0; i < imgs.Count; i += 6) lines.Add(new PdfPrintLineData { C = true, bog = true, boh = imgs.Skip(i).Take(6).ToList() });
                            }

                            // Review lines match zone mode: no sub-note handling, width 421, flags
                            // b, d and bog set.
                            if (!string.IsNullOrWhiteSpace(t.Review))
                            {
                                var parts = t.Review.Split(new[] { aua.ben.cf(), aua.ben.cG(), aua.ben.cg() }, StringSplitOptions.None);
                                foreach (var p in parts)
                                {
                                    if (!string.IsNullOrWhiteSpace(p))
                                    {
                                        ParseMeetingNote(p, out string nDate, out string nAuthor, out string nText);
                                        if (!string.IsNullOrWhiteSpace(nText))
                                        {
                                            bool isAlert = IsAlertNote(p);
                                            if (isAlert && (nText.StartsWith(aua.ben.Qm()) || nText.StartsWith(aua.ben.QN()) || nText.StartsWith(aua.ben.Qn()))) nText = nText.Substring(2).TrimStart();
                                            var noteFont = isAlert ? italFont : regFont;
                                            var wLines = WrapText(g, nText, noteFont, contentWidth - 24);
                                            for (int k=0; k<wLines.Count; k++) lines.Add(new PdfPrintLineData { b = true, boj = aua.ben.BG(), bok = wLines[k], bol = k == 0 ? nDate : aua.ben.BG(), bom = k == 0 ? nAuthor : aua.ben.BG(), bon = aua.ben.BG(), d = true, D = isAlert, E = isAlert, bog = true });
                                        }
                                    }
                                }
                            }

                            if (options.IncludePhotos)
                            {
                                var aImgs = (t.AfterImagePaths ?? new List<string>()).Select(p => ProjectService.ResolveFullPath(p)).Where(p => File.Exists(p)).ToList();
                                if (aImgs.Count > 0)
                                    for (int i = 0; i < aImgs.Count; i += 6)
                                        lines.Add(new PdfPrintLineData { C = true, bog = true, boh = aImgs.Skip(i).Take(6).ToList() });
                            }
                            // As in zone mode, sub-tasks do not advance the number.
                            if (!isSub) tIdx++;
                        }
                        gIdx++;
                    }
                }

            }
            // The list is complete. Records are only built here, and no PDF is drawn.
            return lines;
        }
        #endregion
        /// <summary>
        /// Greedy word wrap. Words are added to the current line while its measured width stays
        /// within maxWidth. Null or empty text returns an empty list, so the caller adds no rows.
        /// </summary>
        private static List<string> WrapText(Graphics g, string text, Font font, int maxWidth)
        {
            var lines = new List<string>(); if (string.IsNullOrEmpty(text)) return lines;
            // Words are split on single spaces only, so tabs and line breaks stay inside words.
            var words = text.Split(' '); string currentLine = aua.ben.BG();
            foreach (var word in words)
            {
                // The candidate line is the current line plus a joiner and the next word.
                string testLine = string.IsNullOrEmpty(currentLine) ? word : currentLine + aua.ben.oP() + word;
                // A line is pushed only when the current line is non-empty. A single word wider
                // than maxWidth therefore stays alone on its own over-wide line and is never
                // broken.
                if (g.MeasureString(testLine, font).Width > maxWidth && !string.IsNullOrEmpty(currentLine)) { lines.Add(currentLine); currentLine = word; }
                else currentLine = testLine;
            }
            // Adds the last partly filled line, so every word ends up on exactly one output line.
            if (!string.IsNullOrEmpty(currentLine)) lines.Add(currentLine); return lines;
        }
    }
}
