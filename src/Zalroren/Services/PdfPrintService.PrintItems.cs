/*
 * Builds the ordered row lists that PDF printing uses for one floor-plan sheet, works out the day
 * range a Gantt chart spans, and draws a floor-plan page. A(sheet) and a(sheet) walk only pins
 * that have tasks, and both number pins and tasks from 1 in the same order, so a mark for pin 2,
 * task 3 names the same task in both lists. B and b list the tasks of unlinked pins grouped by
 * trimmed work type or by trimmed assignee, and pin numbers restart inside each group. The
 * date-range A reads only the task rows of a list built by a(sheet). The page-drawing A draws the
 * header, then either a supplied bitmap or the sheet's image file with pin markers.
 */
using System.Threading.Tasks;
using System.Linq;
using System.Drawing;
using System.IO;
using System;
using System.Collections.Generic;
using Zalroren.Models;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Zalroren.Services
{
    public partial class PdfPrintService
    {
        // ── Print Item 列舉 ───────────────────────────────────────
        private static List<PdfPrintService.auu> A(Zalroren.Models.FloorPlanSheet sheet)
        {
            // Returns a flat row list in print order. Each pin with tasks gets two pin rows (kind
            // A.a, then A.A) and one A.B row per task. A task that has before images, after images
            // or a non-blank review also gets an A.b row right after it. The pin ends with an A.C
            // row that carries only the pin number.
            var Key = new List<PdfPrintService.auu>();
            // Only pins that pass the task filter are counted, so a pin with no tasks leaves no
            // gap in the numbering.
            int pinNumber = 1;
            using (var mEnum = sheet.Pins.Where(p => p.Tasks.Count > 0).GetEnumerator())
            {
                while (mEnum.MoveNext())
                {
                    Zalroren.Models.Pin pin = mEnum.Current;
                    Key.Add(new PdfPrintService.auu()
                    {
                        bnm = PdfPrintService.auu.A.a,
                        bnn = pin,
                        bno = pinNumber
                    });
                    Key.Add(new PdfPrintService.auu()
                    {
                        bnm = PdfPrintService.auu.A.A,
                        bnn = pin,
                        bno = pinNumber
                    });
                    int taskNumber = 1;
                    using (var pinEnum = pin.Tasks.GetEnumerator())
                    {
                        while (pinEnum.MoveNext())
                        {
                            Zalroren.Models.TaskItem task = pinEnum.Current;
                            // The mark joins the pin number, the text from aua.ben.CJ() and the
                            // task number. For the third task of the second printed pin it is "2",
                            // then that text, then "3".
                            string ganttMark = $"{pinNumber}{aua.ben.CJ()}{taskNumber}";
                            // taskNumber is post-incremented here, so the extra row below uses
                            // taskNumber - 1 to carry the same task number as this row.
                            Key.Add(new PdfPrintService.auu()
                            {
                                bnm = PdfPrintService.auu.A.B,
                                bnn = pin,
                                bnp = task,
                                a = taskNumber++,
                                bnq = ganttMark,
                                bno = pinNumber
                            });
                            // A review counts only when it has non-whitespace text. A task with
                            // empty image lists and a blank review adds no extra row.
                            if (task.ImagePaths.Count > 0 || task.AfterImagePaths.Count > 0 || !string.IsNullOrWhiteSpace(task.Review))
                                Key.Add(new PdfPrintService.auu()
                                {
                                    bnm = PdfPrintService.auu.A.b,
                                    bnn = pin,
                                    bnp = task,
                                    a = taskNumber - 1,
                                    bnq = ganttMark,
                                    bno = pinNumber
                                });
                        }
                    }
                    Key.Add(new PdfPrintService.auu()
                    {
                        bnm = PdfPrintService.auu.A.C,
                        bno = pinNumber
                    });
                    // This is incremented after the closing row, so that row shares the number of
                    // the pin it closes.
                    ++pinNumber;
                }
            }
            return Key;
        }
        private static List<PdfPrintService.auv> a(Zalroren.Models.FloorPlanSheet sheet)
        {
            // Builds one A.A row per pin, followed by one A.a row per task that holds the task's
            // mark. Pins and tasks are filtered and numbered as in A(sheet), so the marks in both
            // lists match.
            var Key = new List<PdfPrintService.auv>();
            int pinNumber = 1;
            using (var mEnum = sheet.Pins.Where(p => p.Tasks.Count > 0).GetEnumerator())
            {
                while (mEnum.MoveNext())
                {
                    Zalroren.Models.Pin pin = mEnum.Current;
                    if (pin.Tasks.Count == 0)
                        continue;
                    Key.Add(new PdfPrintService.auv()
                    {
                        bns = PdfPrintService.auv.A.A,
                        bnt = pin,
                        bnu = pinNumber
                    });
                    int taskNumber = 1;
                    using (var pinEnum = pin.Tasks.GetEnumerator())
                    {
                        while (pinEnum.MoveNext())
                        {
                            Zalroren.Models.TaskItem task = pinEnum.Current;
                            Key.Add(new PdfPrintService.auv()
                            {
                                bns = PdfPrintService.auv.A.a,
                                bnt = pin,
                                bnu = pinNumber,
                                bnv = task,
                                bnw = $"{pinNumber}{aua.ben.CJ()}{taskNumber++}"
                            });
                        }
                    }
                    ++pinNumber;
                }
            }
            return Key;
        }
        // ── 甘特圖日期範圍计算 ────────────────────────────────────
        private static void A(
            List<PdfPrintService.auv> rows,
            out DateTime startDate,
            out int dayCount)
        {
            // Only task rows (kind A.a with a task) are scanned. Each task's effective start and
            // end are computed against all tasks of its pin, and the scan keeps the earliest start
            // and the latest end.
            DateTime? earliest = new DateTime?();
            DateTime? latest = new DateTime?();
            foreach (var auv in rows)
            {
                if (auv.bns == PdfPrintService.auv.A.a && auv.bnv != null)
                {
                    DateTime? effectiveStartDate = auv.bnv.GetEffectiveStartDate(auv.bnt.Tasks);
                    DateTime? effectiveEndDate = auv.bnv.GetEffectiveEndDate(auv.bnt.Tasks);
                    DateTime? startCandidate = effectiveStartDate;
                    // A task with no start but with an end still counts toward the earliest date
                    // through its end. A task with only a start never moves the latest date.
                    DateTime? firstDate = startCandidate.HasValue ? startCandidate : effectiveEndDate;
                    if (firstDate.HasValue && (!earliest.HasValue || firstDate.Value < earliest.Value))
                        earliest = new DateTime?(firstDate.Value);
                    if (effectiveEndDate.HasValue && (!latest.HasValue || effectiveEndDate.Value > latest.Value))
                        latest = new DateTime?(effectiveEndDate.Value);
                }
            }
            DateTime? value = earliest;
            // With no dated tasks, the range starts today and ends 14 days later, which gives a
            // dayCount of 15.
            DateTime rangeStart = value.HasValue ? value.GetValueOrDefault() : DateTime.Today;
            value = latest;
            DateTime rangeEnd = value.HasValue ? value.GetValueOrDefault() : rangeStart.AddDays(14.0);
            // The span is capped at 120 days from the start. For example, a 200-day span between
            // two midnights ends with a dayCount of 121.
            if ((rangeEnd - rangeStart).TotalDays > (double)120)
                rangeEnd = rangeStart.AddDays((double)120);
            startDate = rangeStart;
            // Days are counted on whole dates, both ends included, so dates 9 days apart give 10.
            // A start-only task can start after every end date, which puts latest before earliest.
            // The difference is then negative, and Math.Max keeps dayCount at 1.
            dayCount = Math.Max(1, (int)(rangeEnd.Date - rangeStart.Date).TotalDays + 1);
        }
        // ── 檢視與整理 Item 列舉 ───────────────────────────────────────
        private static List<PdfPrintService.auw> B(Zalroren.Models.FloorPlanSheet sheet)
        {
            // Groups the tasks of unlinked pins by trimmed work type, with a null work type
            // counted under the empty key. Each group gives a header row (A.A) with its task
            // count. Each pin in the group gets a pin row (A.a) with its task count, followed by
            // task rows (A.B) with marks. The group ends with an A.b row that holds no data.
            List<PdfPrintService.auw> rows = new List<PdfPrintService.auw>();
            List<(Zalroren.Models.Pin Pin, Zalroren.Models.TaskItem Task)> pairs = new List<(Zalroren.Models.Pin, Zalroren.Models.TaskItem)>();
            foreach (Zalroren.Models.Pin mPin in sheet.Pins.Where(p => !p.IsLinked))
            {
                foreach (Zalroren.Models.TaskItem task in mPin.Tasks)
                    pairs.Add((mPin, task));
            }

            // The empty key sorts after all named groups. Named groups sort by the default string
            // comparison.
            foreach (var locationGroup in pairs.GroupBy(t => t.Task.WorkType?.Trim() ?? "").OrderBy(g => g.Key == "" ? 1 : 0).ThenBy(g => g.Key))
            {
                var key = locationGroup.Key;
                var groupItems = locationGroup.ToList();
                rows.Add(new PdfPrintService.auw()
                {
                    bnx = PdfPrintService.auw.A.A,
                    bny = key,
                    bnz = groupItems.Count
                });
                // Pins keep sheet order, because pairs were added pin by pin. Pin numbering
                // restarts at 1 in each group, so the same pin can carry different numbers in
                // different groups and in A(sheet).
                var pinGroups = groupItems.GroupBy(t => t.Pin).ToList();
                int pinNumber = 1;
                foreach (var pinGroup in pinGroups)
                {
                    var mPin = pinGroup.Key;
                    // Tasks inside a pin are ordered by start date, then end date, then
                    // OrderIndex, not by their stored order.
                    var tasks = pinGroup.Select(t => t.Task).OrderBy(t => t.StartDate).ThenBy(t => t.EndDate).ThenBy(t => t.OrderIndex).ToList();
                    rows.Add(new PdfPrintService.auw()
                    {
                        bnx = PdfPrintService.auw.A.a,
                        bny = key,
                        boa = mPin,
                        a = pinNumber,
                        bnz = tasks.Count
                    });
                    // index is pre-incremented, so the marks within each pin start at 1.
                    int index = 0;
                    foreach (var task in tasks)
                    {
                        rows.Add(new PdfPrintService.auw()
                        {
                            bnx = PdfPrintService.auw.A.B,
                            bny = key,
                            boa = mPin,
                            a = pinNumber,
                            bob = task,
                            boc = $"{pinNumber}{aua.ben.CJ()}{++index}"
                        });
                    }
                    ++pinNumber;
                }
                rows.Add(new PdfPrintService.auw()
                {
                    bnx = PdfPrintService.auw.A.b
                });
            }
            return rows;
        }
        private static List<PdfPrintService.auw> b(Zalroren.Models.FloorPlanSheet sheet)
        {
            // Uses the same row layout and numbering as B(sheet), but groups by trimmed assignee
            // instead of work type. A null assignee falls into the empty group, which is listed
            // last.
            List<PdfPrintService.auw> rows = new List<PdfPrintService.auw>();
            List<(Zalroren.Models.Pin Pin, Zalroren.Models.TaskItem Task)> pairs = new List<(Zalroren.Models.Pin, Zalroren.Models.TaskItem)>();
            foreach (Zalroren.Models.Pin mPin in sheet.Pins.Where(p => !p.IsLinked))
            {
                foreach (Zalroren.Models.TaskItem task in mPin.Tasks)
                    pairs.Add((mPin, task));
            }

            foreach (var nameGroup in pairs.GroupBy(t => t.Task.Assignee?.Trim() ?? "").OrderBy(g => g.Key == "" ? 1 : 0).ThenBy(g => g.Key))
            {
                var key = nameGroup.Key;
                var groupItems = nameGroup.ToList();
                rows.Add(new PdfPrintService.auw()
                {
                    bnx = PdfPrintService.auw.A.A,
                    bny = key,
                    bnz = groupItems.Count
                });
                // Pin numbers here also restart per assignee group, so they need not match the
                // marks in A(sheet) or a(sheet).
                var pinGroups = groupItems.GroupBy(t => t.Pin).ToList();
                int pinNumber = 1;
                foreach (var pinGroup in pinGroups)
                {
                    var mPin = pinGroup.Key;
                    var tasks = pinGroup.Select(t => t.Task).OrderBy(t => t.StartDate).ThenBy(t => t.EndDate).ThenBy(t => t.OrderIndex).ToList();
                    rows.Add(new PdfPrintService.auw()
                    {
                        bnx = PdfPrintService.auw.A.a,
                        bny = key,
                        boa = mPin,
                        a = pinNumber,
                        bnz = tasks.Count
                    });
                    int index = 0;
                    foreach (var task in tasks)
                    {
                        rows.Add(new PdfPrintService.auw()
                        {
                            bnx = PdfPrintService.auw.A.B,
                            bny = key,
                            boa = mPin,
                            a = pinNumber,
                            bob = task,
                            boc = $"{pinNumber}{aua.ben.CJ()}{++index}"
                        });
                    }
                    ++pinNumber;
                }
                rows.Add(new PdfPrintService.auw()
                {
                    bnx = PdfPrintService.auw.A.b
                });
            }
            return rows;
        }
        // ── 產生平面圖頁面 ──────
        private static void A(
          Graphics g,
          Rectangle pageBounds,
          Rectangle printBounds,
          Zalroren.Models.FloorPlanSheet sheet,
          Zalroren.Models.ZalrorenProject project,
          Zalroren.Models.PlanPhoto photo,
          Bitmap floorPlanView,
          string imagePath,
          int sheetIndex,
          int sheetCount,
          int pageNumber,
          Action<Graphics, Rectangle, Rectangle, Zalroren.Models.FloorPlanSheet, Zalroren.Models.PlanPhoto, int> onFloorPlanPageRendered = null)
        {
            // 繪製標題欄
            int headerHeight;
            PdfPrintService.A(g, pageBounds, aua.ben.pA(), project, sheet, pageNumber, out headerHeight, sheet.Name);
            // The content area starts 64 pixels below the page top and ends 24 pixels above the
            // page bottom. Its height is kept at 50 or more.
            int top = pageBounds.Top + 60 + 4;
            int bottom = pageBounds.Bottom - 24;
            var rectangle = new Rectangle(pageBounds.Left, top, pageBounds.Width, Math.Max(50, bottom - top));
            if (floorPlanView != null)
            {
                // The bitmap is fitted inside the content area without distortion and then
                // centered. An 800x600 area and a 1600x900 bitmap give a scale of min(0.5, 0.667)
                // = 0.5, a size of 800x450 and a top offset of 75.
                float contentScale = Math.Min((float)rectangle.Width / (float)floorPlanView.Width,
                                              (float)rectangle.Height / (float)floorPlanView.Height);
                int x = (int)(floorPlanView.Width * contentScale);
                int height = (int)(floorPlanView.Height * contentScale);
                int left = rectangle.Left + (rectangle.Width - x) / 2;
                int contentTop = rectangle.Top + (rectangle.Height - height) / 2;
                var contentRect = new Rectangle(left, contentTop, x, height);
                g.DrawImage((Image)floorPlanView, contentRect);
                using (Pen pen = new Pen(Color.FromArgb(180, 180, 180), 1f))
                {
                    g.DrawRectangle(pen, contentRect);
                    // The callback receives the rectangle the bitmap was actually drawn into, so
                    // it can place overlays in the same coordinates.
                    onFloorPlanPageRendered?.Invoke(g, contentRect, printBounds, sheet, photo, pageNumber);
                }
            }
            else
            {
                Image img = null;
                // Any failure while loading the file leaves img null, so the page falls back to
                // the message below instead of throwing.
                try { if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath)) img = Image.FromFile(imagePath); } catch { }
                if (img != null)
                {
                    float scale = Math.Min((float)rectangle.Width / (float)img.Width, (float)rectangle.Height / (float)img.Height);
                    int width = (int)((float)img.Width * scale);
                    int height = (int)((float)img.Height * scale);
                    int left = rectangle.Left + (rectangle.Width - width) / 2;
                    int imageTop = rectangle.Top + (rectangle.Height - height) / 2;
                    Rectangle imageRect = new Rectangle(left, imageTop, width, height);
                    g.DrawImage(img, imageRect);
                    // Draw pin markers on the plan image
                    bool isAvatar = photo == null || photo.IsAvatar;
                    foreach (var mPin in sheet.Pins)
                    {
                        // When the photo has markup for this pin, that markup overrides the pin's
                        // own relative position.
                        var markup = photo != null ? mPin.GetPlanMarkup(photo.Id, isAvatar) : null;
                        float relX = markup?.RelX ?? mPin.RelX;
                        float relY = markup?.RelY ?? mPin.RelY;
                        // Relative coordinates scale with the drawn image size. RelX 0.25 on a
                        // 400-pixel-wide image places the marker 100 pixels from the image's left
                        // edge.
                        int sx = imageRect.Left + (int)(relX * imageRect.Width);
                        int sy = imageRect.Top + (int)(relY * imageRect.Height);
                        Color color = ColorTranslator.FromHtml(mPin.HexColor);
                        // This is the marker radius in pixels. The shadow is the same circle
                        // shifted 1 pixel right and 1 pixel down.
                        int size = 10;
                        using (var shadow = new SolidBrush(Color.FromArgb(50, 0, 0, 0)))
                            g.FillEllipse(shadow, sx - size + 1, sy - size + 1, size * 2, size * 2);
                        using (var bg = new SolidBrush(color))
                            g.FillEllipse(bg, sx - size, sy - size, size * 2, size * 2);
                        using (var border = new Pen(Color.White, 1.5f))
                            g.DrawEllipse(border, sx - size, sy - size, size * 2, size * 2);
                        using var f = new System.Drawing.Font(aua.ben.PV(), 8f, FontStyle.Bold);
                        var sz = g.MeasureString(mPin.Name, f);
                        // The label box is centered under the marker and sits 1 pixel below the
                        // circle. It is padded by 2 pixels on each side of the measured text.
                        var r2 = new RectangleF(sx - sz.Width / 2f - 2f, sy + size + 1, sz.Width + 4f, sz.Height);
                        using var bgLabel = new SolidBrush(Color.FromArgb(220, 255, 255, 255));
                        g.FillRectangle(bgLabel, r2);
                        g.DrawRectangle(Pens.Gray, r2.X, r2.Y, r2.Width, r2.Height);
                        g.DrawString(mPin.Name, f, Brushes.Black, r2.X + 2, r2.Y);
                    }
                    // The loaded image is disposed only after every marker has been drawn on top
                    // of it.
                    img.Dispose();
                }
                else
                {
                    // This message is drawn when there is neither a bitmap nor a loadable image
                    // file.
                    using (var font = new System.Drawing.Font(aua.ben.PV(), 12f))
                        g.DrawString(aua.ben.pa(), font, Brushes.Gray, rectangle.Left + 20, rectangle.Top + 40);
                }
            }
        }
    }
}
