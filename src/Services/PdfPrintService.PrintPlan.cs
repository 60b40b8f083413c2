/*
 * Prints one floor-plan sheet of a project through the Windows print dialog. A per-sheet section
 * sequence (cover, task table, internal inspection, Gantt, work-type and assignee summaries, punch
 * list) decides what each page shows. PrintPlan keeps all paging state in local variables shared
 * by its nested Enter functions and its BeginPrint and PrintPage handlers. BeginPrint resets that
 * state, and PrintPage hands the drawing to WorkReportRenderer.RenderGenericPage together with
 * AdvanceToNextNonEmpty as a callback. Static helpers build the row lists each section pages
 * through and draw table, Gantt and inspection layouts with GDI+; the photo-path helpers return
 * only files that exist on disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PdfSharp.Pdf;
using Zalroren.Models;

namespace Zalroren.Services;

public partial class PdfPrintService
{
    /// <summary>
    /// Order in which the Enter chain visits sections on a sheet: Cover, Tasks, InternalInspection,
    /// Gantt, WorkTypes, Assignees, Punch, then the next sheet. PrintPlan never assigns BeforePlan,
    /// AfterPlan or Done. PrintPage tests BeforePlan to choose PrintBH, and Done stops its loop.
    /// </summary>
    private enum DocSection { Cover, BeforePlan, Tasks, AfterPlan, InternalInspection, Gantt, WorkTypes, Assignees, Punch, Done }

    /// <summary>
    /// Validates the requested sheet index, builds a one-sheet print job with landscape paper,
    /// shows the print dialog and prints. Cancelling the dialog returns without printing, and print
    /// exceptions are reported through ExceptionMsg.
    /// </summary>
    public void PrintPlan(ZalrorenProject project, int selectedPlanIndex, PdfExportOptions? options = null)
    {
        int sel = selectedPlanIndex;
        // An out-of-range request falls back to CurrentFloorPlanIndex when that is valid,
        // otherwise to sheet 0. For example, with 3 sheets, a request for 5 and a current index of
        // -1, sel becomes 0.
        if (sel < 0 || sel >= project.FloorPlanSheets.Count)
            sel = project.CurrentFloorPlanIndex >= 0 && project.CurrentFloorPlanIndex < project.FloorPlanSheets.Count ? project.CurrentFloorPlanIndex : (project.FloorPlanSheets.Count > 0 ? 0 : -1);
        // With no sheets, sel stays -1, so the user gets a message before any dialog or document
        // is shown.
        if (sel < 0 || sel >= project.FloorPlanSheets.Count) { MessageBox.Show(Zalroren.Localization.Get("MsgNoPages") ?? "No pages."); return; }

        PrintDialog pd = new();
        PrintDocument doc = new();

        // planIdx first picks the project sheet for sheetsToPrint. After that it is reused as the
        // cursor into sheetsToPrint, and BeginPrint resets it to 0.
        int planIdx = sel;
        Func<FloorPlanSheet, PlanPhoto, Bitmap?>? planPhotoRenderer = null;
        // When DisableFlatteningFallback is true there is no plan renderer, so renderPlan returns
        // null and PrintPage stamps no title on a plan bitmap.
        Func<FloorPlanSheet, Bitmap?>? planRenderer = options?.DisableFlatteningFallback == true ? null : BuildRender(project);
        // The photo renderer ignores the photo argument and renders the sheet's plan, so both
        // branches of renderPlan produce the same plan image.
        planPhotoRenderer = (m, n) => planRenderer?.Invoke(m);

        // A non-avatar photo goes to the photo renderer; a null or avatar photo goes straight to
        // the plan renderer.
        Bitmap? renderPlan(FloorPlanSheet m, PlanPhoto? n)
        {
            if (n != null && !n.IsAvatar) return planPhotoRenderer?.Invoke(m, n);
            return planRenderer?.Invoke(m);
        }

        // Holds just the selected sheet, because sel was range-checked above.
        List<FloorPlanSheet> sheetsToPrint = planIdx < project.FloorPlanSheets.Count ? new() { project.FloorPlanSheets[planIdx] } : new();

        // Counters shared by every page of the job. i is the current photo index, which
        // RenderGenericPage reads and writes through lambdas, and PrintGeneric also takes it by
        // ref. dateH is handed to PrintBH by ref so it can carry over between pages.
        int i = 0, j = 0, k = 0, beforeIdx = 0, reportPage = 0, dateH = 150, strokeW = 2;
        int pageNumber = 0;
        // The paper size is looked up once, before the dialog, and applied to DefaultPageSettings
        // below.
        PaperSize? defaultPs = GetDefaultLandscapePaper();

        PdfExportOptions opts = options ?? new PdfExportOptions();
        // One renderer serves the whole job and is built from the resolved options, never from
        // null.
        WorkReportRenderer renderer = new(project, opts);

        int inspGroup = 0, inspPage = 0, inspPhotoPage = 0;
        int punchPage = 0, punchCount = 0;
        bool punchStarted = false;
        int afterPage = 0, afterCount = 0;
        // Filled by EnterPunch with numbered punch entries for the current sheet and passed to the
        // renderer on each page.
        List<(Pin Pin, TaskItem Task, int Seq)> punchItemsCache = new();
        DocSection sec = DocSection.Cover;
        List<ReportTaskRow> taskPageRows = new();
        int taskPageIdx = 0;
        List<GanttRow> ganttPageRows = new();
        DateTime ganttRangeStart = DateTime.Today;
        int ganttRangeDays = 1;
        int ganttPageIdx = 0;
        int wtPage = 0;
        List<GroupStat> wtPageRows = new();
        int asPage = 0;
        List<GroupStat> asPageRows = new();
        // Cached title and scope heights; NextSheet clears them together with the other per-sheet
        // counters.
        string? cachedTitle = null;
        int cachedTitleHeight = 0;
        string? cachedScope = null;
        int cachedScopeHeight = 0;

        // Moves the cursor to the next sheet and clears per-sheet counters. Task, Gantt and punch
        // page indexes are reset when their sections are entered. If a sheet remains, it restarts
        // at Cover and skips empty sections; otherwise planIdx equals the sheet count, which ends
        // the PrintPage loop and marks printing complete.
        void NextSheet()
        {
            planIdx++;
            beforeIdx = 0;
            inspGroup = 0;
            inspPage = 0;
            wtPage = 0;
            cachedTitle = null;
            cachedTitleHeight = 0;
            asPage = 0;
            cachedScope = null;
            cachedScopeHeight = 0;
            if (planIdx < sheetsToPrint.Count)
            {
                sec = DocSection.Cover;
                AdvanceToNextNonEmpty();
            }
        }

        // With the punch list enabled, this enters Punch even when no item qualifies and numbers
        // qualifying tasks from 1 across all unlinked pins. For example, pin A with tasks [has
        // photo, has nothing] and pin B with [has review] gives sequence 1 for A's first task and
        // 2 for B's task. With the punch list disabled, the sheet ends here.
        void EnterPunch(FloorPlanSheet sheet)
        {
            if (opts.IncludePunchList)
            {
                sec = DocSection.Punch;
                punchStarted = false;
                punchPage = 0;
                List<(Pin Pin, TaskItem Task, int Seq)> items = new();
                int seq = 1;
                foreach (Pin pin in sheet.Pins.Where(p => !p.IsLinked))
                {
                    foreach (TaskItem task in pin.Tasks)
                    {
                        // A task counts when it has a before photo, an after photo, or a review
                        // that is not blank.
                        if (task.ImagePaths.Count > 0 || task.AfterImagePaths.Count > 0 || !string.IsNullOrWhiteSpace(task.Review))
                            items.Add((pin, task, seq++));
                    }
                }
                punchItemsCache = items;
                return;
            }
            NextSheet();
        }

        // Each Enter function sets sec to its own section only when the options allow it and there
        // are rows to show. Otherwise it falls through to the next Enter in the chain, so one call
        // can skip several empty sections.
        void EnterAssignees(FloorPlanSheet sheet)
        {
            if (opts.IncludeGeneralReport && opts.GroupByAssignee)
            {
                var asRows = GetAssigneeStats(sheet);
                // The page counter is reset only when the section is actually entered, so a
                // skipped section leaves its old rows in place.
                if (asRows.Count > 0) { asPageRows = asRows; asPage = 0; sec = DocSection.Assignees; return; }
            }
            EnterPunch(sheet);
        }

        // Work-type stats come before assignee stats, and both require IncludeGeneralReport.
        void EnterWorkTypes(FloorPlanSheet sheet)
        {
            if (opts.IncludeGeneralReport && opts.GroupByWorkType)
            {
                var wtRows = GetWorkTypeStats(sheet);
                if (wtRows.Count > 0) { wtPageRows = wtRows; wtPage = 0; sec = DocSection.WorkTypes; return; }
            }
            EnterAssignees(sheet);
        }

        // Inspection is entered whenever it is enabled, with no content check. Sheet photos are
        // initialized first so the inspection pages can read them.
        void EnterInspection(FloorPlanSheet sheet)
        {
            if (opts.InternalInspectionOptions != null && opts.InternalInspectionOptions.Enabled)
            {
                sheet.EnsurePhotosInitialized();
                inspGroup = 0;
                inspPage = 0;
                sec = DocSection.InternalInspection;
                return;
            }
            EnterGantt(sheet);
        }

        // Entering Gantt also computes the shared date range (start and day count) that every
        // Gantt page uses to scale its bars.
        void EnterGantt(FloorPlanSheet sheet)
        {
            if (opts.IncludeGeneralReport && opts.IncludeGantt)
            {
                var ganttRows = BuildGanttRows(sheet);
                if (ganttRows.Count > 0)
                {
                    ganttPageRows = ganttRows;
                    ganttPageIdx = 0;
                    // ComputeGanttRange writes straight into the captured fields through out
                    // arguments.
                    ComputeGanttRange(ganttRows, out ganttRangeStart, out ganttRangeDays);
                    sec = DocSection.Gantt;
                    return;
                }
            }
            EnterWorkTypes(sheet);
        }

        // taskPageRows is replaced before the count check, so an empty task list still clears the
        // previous sheet's rows.
        void EnterTasks(FloorPlanSheet sheet)
        {
            if (opts.IncludeGeneralReport && opts.IncludeTasks)
            {
                taskPageRows = BuildTaskRows(sheet);
                taskPageIdx = 0;
                if (taskPageRows.Count > 0)
                {
                    sec = DocSection.Tasks;
                    return;
                }
            }
            EnterInspection(sheet);
        }

        // Repeats until the current section has something to print. The loop re-tests the section
        // that the Enter functions just set, and returns when that section's condition holds.
        // NextSheet may move planIdx past the last sheet, which ends the loop with nothing left to
        // print.
        void AdvanceToNextNonEmpty()
        {
            while (planIdx < sheetsToPrint.Count)
            {
                FloorPlanSheet sheet = sheetsToPrint[planIdx];
                // Photos are initialized on every pass, so later sections never see an
                // uninitialized sheet.
                sheet.EnsurePhotosInitialized();
                if (sec == DocSection.Cover)
                {
                    // The cover page is kept whenever the general report is on; otherwise the
                    // search moves on to the task table.
                    if (opts.IncludeGeneralReport) return;
                    EnterTasks(sheet);
                }
                else if (sec == DocSection.Tasks)
                {
                    // Repeats the test from EnterTasks, so the loop stops on a Tasks section that
                    // has rows.
                    if (opts.IncludeGeneralReport && opts.IncludeTasks && taskPageRows != null && taskPageRows.Count > 0) return;
                    EnterInspection(sheet);
                }
                else if (sec == DocSection.InternalInspection)
                {
                    if (opts.InternalInspectionOptions != null && opts.InternalInspectionOptions.Enabled) return;
                    EnterGantt(sheet);
                }
                else if (sec == DocSection.Gantt)
                {
                    if (opts.IncludeGeneralReport && opts.IncludeGantt && ganttPageRows != null && ganttPageRows.Count > 0) return;
                    EnterWorkTypes(sheet);
                }
                else if (sec == DocSection.WorkTypes)
                {
                    if (opts.IncludeGeneralReport && opts.GroupByWorkType && wtPageRows != null && wtPageRows.Count > 0) return;
                    EnterAssignees(sheet);
                }
                else if (sec == DocSection.Assignees)
                {
                    if (opts.IncludeGeneralReport && opts.GroupByAssignee && asPageRows != null && asPageRows.Count > 0) return;
                    EnterPunch(sheet);
                }
                else
                {
                    // BeforePlan and Done are not handled here; the loop breaks and leaves the
                    // cursor on them. Punch and AfterPlan are kept only while the punch list is
                    // enabled.
                    if (sec != DocSection.Punch && sec != DocSection.AfterPlan) break;
                    if (opts.IncludePunchList) return;
                    NextSheet();
                }
            }
        }

        // Runs at the start of every Print call. It puts all cursors back to the first sheet and
        // the Cover section, so printing the same document again starts over.
        doc.BeginPrint += (object? sender, PrintEventArgs e) =>
        {
            reportPage = 0;
            pageNumber = 0;
            planIdx = 0;
            sec = DocSection.Cover;
            beforeIdx = 0;
            inspGroup = 0;
            inspPage = 0;
            taskPageIdx = 0;
            ganttPageIdx = 0;
            wtPage = 0;
            asPage = 0;
            punchPage = 0;
            punchStarted = false;
            // Moves from Cover to the first section that has content before the first page is
            // drawn.
            AdvanceToNextNonEmpty();
        };

        // Called once per physical page. The page's content depends on the shared cursors, and
        // HasMorePages decides whether the event fires again.
        doc.PrintPage += (object? sender, PrintPageEventArgs e) =>
        {
            // Without a Graphics object, nothing is drawn, and HasMorePages keeps its default of
            // false, so the job stops.
            if (e.Graphics is not { } gs) return;
            FloorPlanSheet m;
            string workscope;
            int slots;

            // Ref counters that RenderGenericPage fills in; they are set to zero before each
            // render call.
            int InspAfterFlatten;
            int InspAfterPhoto;
            int InspAfterInsp;
            int InspAfterReview;

            bool printing = true;
            // The body runs at most once per page, because printing is set to false at its end.
            // The loop condition only guards against an exhausted cursor or the Done section.
            while (printing && planIdx < sheetsToPrint.Count && sec != DocSection.Done)
            {
                FloorPlanSheet flushSheet = sheetsToPrint[planIdx];
                // Uses before photo i when i is inside the sheet's list, otherwise null, which
                // gives the plain plan rendering.
                Bitmap? pi = renderPlan(flushSheet, flushSheet.BeforePhotos.Count > 0 && i < flushSheet.BeforePhotos.Count ? flushSheet.BeforePhotos[i] : null);
                if (pi != null)
                {
                    // The title stamp is "Title | WorkScope", or just the title when the scope is
                    // empty. For example, "Level 2" with scope "Electrical" gives "Level 2 |
                    // Electrical", drawn in white at 70,50.
                    string wsTo = string.IsNullOrEmpty(flushSheet.WorkScope) ? "" : $" | {flushSheet.WorkScope}";
                    WriteOnBitmap(pi, $"{flushSheet.Title}{wsTo}", 70, 50, 255, 255, 255);
                }

                InspAfterFlatten = 0; InspAfterPhoto = 0; InspAfterInsp = 0; InspAfterReview = 0;
                // The i setter and getter let the renderer change the shared photo index.
                // AdvanceToNextNonEmpty is passed so the renderer can move the section cursor.
                renderer.RenderGenericPage(gs, e.PageBounds,
                    idx => i = idx, () => i,
                    afterPage, afterCount, inspPhotoPage, punchPage, punchCount,
                    planPhotoRenderer, planRenderer,
                    sheetsToPrint, planIdx,
                    i, j, k, afterPage, inspPhotoPage,
                    ref InspAfterFlatten, ref InspAfterPhoto, ref InspAfterInsp, ref InspAfterReview,
                    punchItemsCache,
                    sec, taskPageRows, taskPageIdx, ganttPageRows, ganttRangeStart, ganttRangeDays, ganttPageIdx,
                    wtPageRows, wtPage, asPageRows, asPage,
                    out bool pageHasContent,
                    AdvanceToNextNonEmpty);

                // Counts only pages the renderer reported as having content. The count later feeds
                // DoneItemsPrinted.
                if (pageHasContent) reportPage++;

                // The sheet is read after the render call, so it reflects any cursor change made
                // through the callback.
                m = sheetsToPrint[planIdx];
                workscope = string.IsNullOrEmpty(m.WorkScope) ? "" : $" | {m.WorkScope}";
                // An explicit GenericPhotoSlots value wins; otherwise a plan with a legend gets 4
                // photo slots and one without gets 6.
                slots = opts.GenericPhotoSlots ?? (m.PlanHasLegend ? 4 : 6);
                // Indexes of before photos that are not linked. For example, photos [A linked, B,
                // C] give [1, 2], and beforeIdx indexes into this list.
                var regularIndices = Enumerable.Range(0, m.BeforePhotos.Count).Where(idx => !m.BeforePhotos[idx].IsLinked).ToList();
                bool isWorkSection = sec != DocSection.Cover;
                // Before photos are added only outside Cover, while unprinted regular photos
                // remain and j is below the slot limit.
                if (isWorkSection && beforeIdx < regularIndices.Count && j < slots)
                {
                    // When the printBH flag is set and the section is BeforePlan, the page uses
                    // PrintBH, which carries dateH by ref. Otherwise PrintGeneric advances i and j
                    // by ref.
                    if (userHelper.Instance!.printBH && sec == DocSection.BeforePlan)
                        PrintBH(gs, e.PageBounds, m, m.BeforePhotos[regularIndices[beforeIdx]], project, ref dateH);
                    else
                        PrintGeneric(gs, e.PageBounds, $"{m.Title}{workscope}", m.BeforePhotos[regularIndices[beforeIdx]], ref i, ref j, "", 0, 0, 0, 0, isAfter: false, afterPage: afterPage);
                }
                printing = false;
            }

            // The job is complete once the cursor has passed the last sheet or reached Done.
            userHelper.Instance!.printCompleted = planIdx >= sheetsToPrint.Count || sec == DocSection.Done;
            // With more than one sheet, not one file per sheet, and either AutoChrono with "CB" or
            // AutoReverse with "RB", completion depends on DoneItemsPrinted instead.
            if (sheetsToPrint.Count > 1 && !opts.SingleFilePerSheet && ((project.PlanDateMode == PlanDateMode.AutoChrono && project.bookPrintType == "CB") || (project.PlanDateMode == PlanDateMode.AutoReverse && project.bookPrintType == "RB")))
                userHelper.Instance!.printCompleted = DoneItemsPrinted(strokeW, reportPage > 0);
            // Another page is requested exactly while printing is not complete.
            e.HasMorePages = !userHelper.Instance!.printCompleted;

        };

        // Paper and orientation are set before the dialog opens so the dialog shows them. When no
        // A-series size is found, the printer's default paper stays.
        if (defaultPs != null) doc.DefaultPageSettings.PaperSize = defaultPs;
        doc.DefaultPageSettings.Landscape = true;
        pd.UseEXDialog = true;
        pd.Document = doc;
        // Cancelling the dialog leaves the document unprinted.
        if (pd.ShowDialog() != DialogResult.OK) return;

        // A printing failure is shown as a message instead of propagating to the caller.
        try { doc.Print(); }
        catch (Exception ex) { ExceptionMsg(ex.Message); }
    }

    /// <summary>
    /// A project-level plan file and plan type take priority and render every sheet from that file.
    /// Otherwise a UserProject with sheets renders each sheet from its own PlanPath. In any other
    /// case it returns null, and the pages print without a plan bitmap.
    /// </summary>
    private static Func<FloorPlanSheet, Bitmap?>? BuildRender(ZalrorenProject project)
    {
        if (project.PlanFile != null && project.PlanType != null)
            return s => AppController.RenderBitmap(s, project, project.PlanFile, project.PlanType);
        if (project.FloorPlanSheets.Count > 0 && project is UserProject)
        {
            UserProjectService ps = new();
            return s => ps.GetFloorPlan(s.PlanPath, s.PlanType);
        }
        return null;
    }

    /// <summary>
    /// Returns the first A1 to A4 size in the installed printer's own list order, not in order of
    /// preference. For example, [Letter, A4, A3] yields A4. Returns null when none match.
    /// </summary>
    private static PaperSize? GetDefaultLandscapePaper()
    {
        PrintDocument doc = new();
        foreach (PaperSize ps in doc.PrinterSettings.PaperSizes)
            if (ps.Kind is PaperKind.A3 or PaperKind.A4 or PaperKind.A1 or PaperKind.A2) return ps;
        return null;
    }

    /// <summary>
    /// Rebuilt on every access. Each entry holds a localized header, an English header, a minimum
    /// width, an alignment and a cell formatter that gets the task and the full ordered task list.
    /// The No. column uses OrderIndex when it is positive, otherwise the 1-based position, so
    /// OrderIndex 0 at index 2 prints "3". Predecessor prints "#position", Parent prints the title,
    /// and a missing link prints "-".
    /// </summary>
    private static List<(string Before, string After, float W, StringAlignment Align, Func<TaskItem, List<TaskItem>, string> Cell)> ReportColumns => new()
    {
        (Zalroren.Localization.Get("ColNo")??"No.", "No.", 30, StringAlignment.Center, (t,all) => (t.OrderIndex>0? t.OrderIndex : all.IndexOf(t)+1).ToString()),
        (Zalroren.Localization.Get("ColItem")??"Items", "Items", 80, StringAlignment.Near, (t,all) => t.Title),
        (Zalroren.Localization.Get("ColCategory")??"Category", "Category", 60, StringAlignment.Near, (t,all) => t.WorkType),
        (Zalroren.Localization.Get("ColManager")??"Participants", "Participants", 70, StringAlignment.Near, (t,all) => t.Assignee),
        (Zalroren.Localization.Get("ColStatus")??"Status", "Status", 55, StringAlignment.Center, (t,all) => t.Status),
        (Zalroren.Localization.Get("ColStart")??"Start", "Start", 70, StringAlignment.Near, (t,all) => t.GetEffectiveStartDate(all)?.ToString("yyyy-MM-dd")??"-"),
        (Zalroren.Localization.Get("ColDuration")??"Duration", "Duration", 50, StringAlignment.Center, (t,all) => t.DurationDays?.ToString()??"-"),
        (Zalroren.Localization.Get("ColEnd")??"End", "End", 70, StringAlignment.Near, (t,all) => t.GetEffectiveEndDate(all)?.ToString("yyyy-MM-dd")??"-"),
        (Zalroren.Localization.Get("ColPrereq")??"Predecessor", "Predecessor", 90, StringAlignment.Near, (t,all) => { if(t.PredecessorTaskId.HasValue){var p=all.Find(x=>x.Id==t.PredecessorTaskId.Value); if(p!=null) return $"#{all.IndexOf(p)+1}";} return "-"; }),
        (Zalroren.Localization.Get("ColParent")??"Parent", "Parent", 70, StringAlignment.Near, (t,all) => { if(t.ParentTaskId.HasValue){var p=all.Find(x=>x.Id==t.ParentTaskId.Value); if(p!=null) return p.Title;} return "-"; }),
        (Zalroren.Localization.Get("ColTotalQty")??"Total", "Total", 44, StringAlignment.Near, (t,all) => t.TotalQuantity),
        (Zalroren.Localization.Get("ColActualQty")??"Actual", "Actual", 44, StringAlignment.Near, (t,all) => t.ActualQuantity),
        (Zalroren.Localization.Get("ColWorkforce")??"Workforce", "Workforce", 46, StringAlignment.Near, (t,all) => t.Workforce),
        (Zalroren.Localization.Get("ColMethod")??"Method", "Method", 56, StringAlignment.Near, (t,all) => t.Method),
        (Zalroren.Localization.Get("ColMaterial")??"Material", "Material", 56, StringAlignment.Near, (t,all) => t.Material),
        (Zalroren.Localization.Get("ColDesignSpec")??"Design Spec", "Design Spec", 60, StringAlignment.Near, (t,all) => t.DesignSpec),
        (Zalroren.Localization.Get("ColSupervisor")??"Super", "Super", 50, StringAlignment.Near, (t,all) => t.Supervisor),
    };

    /// <summary>
    /// Matches on either the localized or the English header and returns -1 when neither matches.
    /// Each call rebuilds the column list.
    /// </summary>
    private static int FindColIndex(string before, string after)
    {
        var cols = ReportColumns;
        for (int i = 0; i < cols.Count; i++)
            if (cols[i].Before == before || cols[i].After == after) return i;
        return -1;
    }

    /// <summary>
    /// Centers the text vertically, uses the given horizontal alignment and trims with an ellipsis.
    /// The color is an HTML color string.
    /// </summary>
    private static void DrawCentered(Graphics g, string text, Font font, string color, Rectangle rect, StringAlignment hAlign)
    {
        using var sf = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = hAlign, Trimming = StringTrimming.EllipsisCharacter };
        g.DrawString(text, font, new SolidBrush(ColorTranslator.FromHtml(color)), rect, sf);
    }

    /// <summary>
    /// Measures each cell's text in 8pt on a scratch bitmap, adds 6px of padding, takes the widest
    /// value across the sample rows and clamps it between the column's minimum and 300. For
    /// example, minimum 80 with a widest text of 150 gives 156; a widest text of 400 gives 300. An
    /// invalid column index gets 36 in the first slot and 40 elsewhere.
    /// </summary>
    private static double[] AutoFitColWidths(List<ReportTaskRow> sampleRows, int[] colOrder)
    {
        using var testBmp = new Bitmap(4000, 200);
        using var g = Graphics.FromImage(testBmp);
        var cols = ReportColumns;
        var widths = new double[colOrder.Length];
        for (int i = 0; i < colOrder.Length; i++)
        {
            int ci = colOrder[i];
            if (ci < 0 || ci >= cols.Count) { widths[i] = (i == 0) ? 36 : 40; continue; }
            var (_, _, minW, _, cell) = cols[ci];
            float totalW = minW;
            foreach (var row in sampleRows)
            {
                var t = row.Task;
                var all = row.AllTasks;
                string text = cell(t, all);
                float sz = g.MeasureString(text, new Font(Lang.DefaultFontFamily, 8, FontStyle.Regular)).Width + 6;
                if (sz > totalW) totalW = sz;
            }
            widths[i] = Math.Max(minW, Math.Min(totalW, 300));
        }
        return widths;
    }

    /// <summary>
    /// Draws a bold header row, then one row per task. rowBounds collects the header rectangle
    /// followed by each row's rectangle, all as wide as the sum of the column widths. lastRy ends
    /// as the bottom of the last row drawn.
    /// </summary>
    private static void RenderReportTableRows(Graphics g, List<ReportTaskRow> pageTasks, int[] colOrder,
        double[] widths, int cx, int yStart, int mg, int y0, int rowH,
        int fHeader, int fCell, bool firstTask,
        int lineWidthThin, int lineWidthThick,
        out List<(int rx, int ry, int rw, int rh)> rowBounds, out int lastRy)
    {
        var cols = ReportColumns;
        rowBounds = new();
        lastRy = yStart;
        int rPad = cx + 4;
        // On the first table page the header moves down 4px. It grows to 26px only when the table
        // also starts below y 150.
        int ry = firstTask ? yStart + 4 : yStart;
        int rh = firstTask && y0>150 ? 26 : rowH;
        lastRy = ry + rh;
        {
            using var fh = new Font(Lang.DefaultFontFamily, 9, FontStyle.Bold);
            for (int i = 0; i < colOrder.Length; i++)
            {
                double w = widths[i];
                int ci = colOrder[i];
                if (ci < 0 || ci >= cols.Count) continue;
                var (labelFn, _, _, align, _) = cols[ci];
                string txt = labelFn;
                DrawCentered(g, txt, fh, "#333333", new Rectangle(rPad, ry + rh / 2, (int)w - 8, rh), align);
                rPad += (int)w;
            }
        }
        // The header's bounds go first in rowBounds, so row r's bounds are at index r + 1.
        rowBounds.Add((cx, ry, (int)widths.Sum(), rh));
        ry = ry + rh;
        rPad = cx + 4;

        using var f8 = new Font(Lang.DefaultFontFamily, fCell, FontStyle.Regular);
        for (int ri = 0; ri < pageTasks.Count; ri++)
        {
            rPad = cx + 4;
            var row = pageTasks[ri];
            var t = row.Task;
            var allPT = row.AllTasks;
            // A task counts as done at 100% progress or when its status equals the localized done
            // label.
            bool isDone = t.Progress == 100 || t.Status == (Zalroren.Localization.Get("statusDone")??"Done");
            // Done rows get a green tint. Other rows are shaded by their absolute y: with rh 20, y
            // 40 stays plain and y 60 is shaded.
            if (isDone) { using var br = new SolidBrush(Color.FromArgb(103, 206, 229, 200)); g.FillRectangle(br, new Rectangle(cx, ry, (int)widths.Sum(), rh)); }
            else if (ry % (rh*2) != 0) { using var br = new SolidBrush(Color.FromArgb(15, 0, 0, 128)); g.FillRectangle(br, new Rectangle(cx, ry, (int)widths.Sum(), rh)); }

            for (int i = 0; i < colOrder.Length; i++)
            {
                double w = widths[i];
                int ci = colOrder[i];
                // Skipping an invalid column still advances by its width, so later cells stay
                // lined up with widths.
                if (ci < 0 || ci >= cols.Count) { rPad += (int)w; continue; }
                var (_, _, _, align, cell) = cols[ci];
                string text = cell(t, allPT);
                DrawCentered(g, text, f8, "#222222", new Rectangle(rPad, ry, (int)w - 8, rh), align);
                rPad += (int)w;
            }
            rowBounds.Add((cx, ry, (int)widths.Sum(), rh));
            ry += rh;
            lastRy = ry;
        }
        lastRy = ry;
    }

    /// <summary>
    /// Public Gantt layout sizes: the left title area, the bar area, and the left and right padding
    /// around the bars.
    /// </summary>
    public const int GANTT_LEFT_W = 520;
    public const int GANTT_RIGHT_BAR_W = 700;
    public const int GANTT_BAR_PAD_X = 20;
    public const int GANTT_BAR_PAD_R_X = 40;

    /// <summary>
    /// Adds 24px at the top, each visible row's height and 28px at the bottom. A row is hidden when
    /// its parent is collapsed in the Gantt. Titles are measured wrapped at 120px, and parents get
    /// one extra line. For example, a 2-line title with a 15px font gives 34; the same title on a
    /// parent gives 49. The minimum row height is 28.
    /// </summary>
    private static int CalcGanttHeaderH(List<ReportTaskRow> pageTasks)
    {
        using var g = Graphics.FromImage(new Bitmap(1000, 200));
        int headerH = 24;
        foreach (var row in pageTasks)
        {
            var t = row.Task;
            var all = row.AllTasks;
            bool hidden = t.ParentTaskId.HasValue && all.Any(p => p.Id == t.ParentTaskId.Value && p.CollapsedInGantt);
            if (hidden) continue;
            using var nf = new Font(Lang.DefaultFontFamily, 9, FontStyle.Regular);
            var lines = g.MeasureString(t.Title, nf, 120).Height;
            int titleLines = (int)Math.Ceiling(lines / nf.Height) + (t.IsParent ? 1 : 0);
            int rh = Math.Max(28, Math.Max(28, titleLines * (int)nf.Height + 4));
            headerH += rh;
        }
        return headerH + 28;
    }

    /// <summary>
    /// Row heights use the same rule as CalcGanttHeaderH, so the rows match the height computed
    /// there. Bars are scaled from day columns over the range: x = padX + col / days × barAreaW,
    /// with the end column inclusive.
    /// </summary>
    private static void RenderGanttRows(Graphics g, List<ReportTaskRow> pageTasks, DateTime start, int days,
        int leftW, int barAreaW, int barPadX, int barPadR, int headerH, int rh)
    {
        int ry = headerH;
        int totalW = barAreaW + barPadX + barPadR;
        double tw = totalW;
        using var f9i = new Font(Lang.DefaultFontFamily, 9, FontStyle.Italic);
        foreach (var row in pageTasks)
        {
            var t = row.Task;
            var all = row.AllTasks;
            bool hidden = t.ParentTaskId.HasValue && all.Any(p => p.Id == t.ParentTaskId.Value && p.CollapsedInGantt);
            if (hidden) continue;
            using var nf = new Font(Lang.DefaultFontFamily, 9, FontStyle.Regular);
            var lines = g.MeasureString(t.Title, nf, 120).Height;
            int titleLines = (int)Math.Ceiling(lines / nf.Height) + (t.IsParent ? 1 : 0);
            int rh2 = Math.Max(28, titleLines * (int)nf.Height + 4);

            bool isParent = t.IsParent; bool isDone = t.Progress == 100 || t.Status == (Zalroren.Localization.Get("statusDone")??"Done");
            // Parents are drawn in dark blue, done tasks in dark green and others in lighter
            // green.
            Color barColor = isParent ? Color.FromArgb(55, 71, 133) : isDone ? Color.FromArgb(46, 125, 50) : Color.FromArgb(76, 175, 80);
            Color bgColor = isParent ? Color.FromArgb(232, 240, 254) : Color.FromArgb(255, 255, 255);

            // Done rows get a tinted background, and every row gets a 1px separator along its
            // bottom edge.
            if (isDone) g.FillRectangle(new SolidBrush(Color.FromArgb(103, 206, 229, 200)), new Rectangle(0, ry, totalW, rh2));
            g.FillRectangle(new SolidBrush(Color.FromArgb(240, 223, 220, 215)), new Rectangle(0, ry + rh2 - 1, totalW, 1));

            float t0 = row.BarStartCol;
            float t1 = row.BarEndCol;
            // For example, with days 10, area 700, padX 20, start col 2 and end col 4: rx0 = 160,
            // rx1 = 20 + 5/10 × 700 = 370, so the bar is 210 wide. Bars never get narrower than
            // 6px.
            float rx0 = barPadX + (float)(t0 / days * barAreaW);
            float rx1 = barPadX + (float)((t1+1) / days * barAreaW);
            float rw = Math.Max(6, rx1 - rx0);
            float barH = 11, barY = ry + (rh2 - barH) / 2f;
            // A translucent shadow 2px below the bar, then the bar, then a thin highlight line
            // near its bottom.
            g.FillRectangle(new SolidBrush(Color.FromArgb(40, 0, 0, 0)), new Rectangle((int)rx0, (int)barY + 2, (int)rw, (int)barH));
            g.FillRectangle(new SolidBrush(barColor), new Rectangle((int)rx0, (int)barY, (int)rw, (int)barH));
            g.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 50)), new Rectangle((int)rx0, (int)barY+(int)barH-2, (int)rw, 1));

            using var ti = new Font(Lang.DefaultFontFamily, 9, isParent ? FontStyle.Bold : FontStyle.Regular);
            g.DrawString(t.Title, ti, new SolidBrush(Color.FromArgb(26, 26, 26)), new Rectangle(12, ry + (rh2 - 18) / 2, leftW - 16, 20));
            ry += rh2;
        }
        // A closing rule under the last visible row, with the localized note 6px below it.
        g.FillRectangle(new SolidBrush(Color.FromArgb(100, 160, 160, 160)), new Rectangle(0, ry, totalW, 1));
        ry += 6;
        using var ff = new Font(Lang.DefaultFontFamily, 10, FontStyle.Italic);
        g.DrawString(Zalroren.Localization.Get("RepGanttNote"), ff, new SolidBrush(Color.FromArgb(119, 119, 119)), new Rectangle(12, ry, totalW / 2, 14));
    }

    /// <summary>
    /// Draws the light-blue legend that explains the table columns, only on page 0 of a table with
    /// more than one page. For example, page 0 of 1 draws nothing.
    /// </summary>
    public static void RenderTableColumnDescriptions(Graphics g, Rectangle bounds, int currentPage, int totalPages,
        int mg, int x, int y, int fontSize = 7, int colLineH = 10, int paddingY = 4, int extraRowGap = 0)
    {
        if (currentPage != 0 || totalPages <= 1) return;
        int cx = bounds.Left + mg; int cy = y + paddingY;
        int rw = bounds.Width - mg * 2;
        var lines = new List<string>
        {
            Localization.Get("TableColDescNo"),
            Localization.Get("TableColDescItem"),
            Localization.Get("TableColDescCategory"),
            Localization.Get("TableColDescParticipants"),
            Localization.Get("TableColDescStatus"),
            Localization.Get("TableColDescStart"),
            Localization.Get("TableColDescDuration"),
            Localization.Get("TableColDescEnd"),
            Localization.Get("TableColDescPredecessor"),
            Localization.Get("TableColDescParent"),
            Localization.Get("TableColDescTotalQty"),
            Localization.Get("TableColDescActualQty"),
            Localization.Get("TableColDescWorkforce"),
            Localization.Get("TableColDescMethod"),
            Localization.Get("TableColDescMaterial"),
            Localization.Get("TableColDescDesignSpec"),
            Localization.Get("TableColDescSupervisor"),
            Localization.Get("TableColDescRemark"),
        };
        int totalLines = 0;
        foreach (var l in lines) totalLines += EstimateTextLines(l, rw, fontSize);
        // The box height comes from estimated line counts. For example, 20 lines with colLineH 10,
        // paddingY 4 and no gap give 208.
        int totalH = totalLines * colLineH + paddingY * 2 + extraRowGap;
        using var bg = new SolidBrush(ColorTranslator.FromHtml("#cce2ff"));
        g.FillRectangle(bg, cx, cy, rw, totalH);
        using var border = new Pen(ColorTranslator.FromHtml("#004085"), 1f);
        g.DrawLine(border, new Point(cx, cy), new Point(cx + rw, cy));
        g.DrawLine(border, new Point(cx, cy + totalH), new Point(cx + rw, cy + totalH));
        using var ff = new Font(Lang.DefaultFontFamily, fontSize, FontStyle.Regular);
        int curY = cy + paddingY;
        foreach (var line in lines)
        {
            int lineCount = EstimateTextLines(line, rw, fontSize);
            // Lines estimated to need more than one row are wrapped to the box width less 8. Each
            // drawn line moves curY down by its measured height plus 2.
            if (lineCount > 1)
            {
                var wrapped = WrapLines(g, line, ff, rw - 8);
                foreach (var wl in wrapped)
                {
                    var size = g.MeasureString(wl, ff);
                    var sf = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter };
                    g.DrawString(wl, ff, new SolidBrush(ColorTranslator.FromHtml("#004085")), new Rectangle(cx + 8, curY, rw - 16, (int)size.Height + 2), sf);
                    curY += (int)size.Height + 2;
                }
            }
            else
            {
                var size = g.MeasureString(line, ff);
                var sf = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter };
                g.DrawString(line, ff, new SolidBrush(ColorTranslator.FromHtml("#004085")), new Rectangle(cx + 8, curY, rw - 16, (int)size.Height + 2), sf);
                curY += (int)size.Height + 2;
            }
        }
    }

    private const int INSP_HEADER_BOTTOM_MARGIN = 16;

    /// <summary>
    /// Top Y of the last inspection group header drawn. PrintInspElements reads it, so the header
    /// must be drawn before the elements of its group.
    /// </summary>
    private int inspHeaderY;

    /// <summary>
    /// Uses the renderer's default header background and dark-blue text.
    /// </summary>
    private void DrawInspGroupHeader(InspectionItemRow item, Graphics g, Rectangle pageBounds, int fontSize, int colW, Font f, Font fs, Font ft, int y)
    {
        inspHeaderY = y;
        DrawInspGroupHeader(item, g, pageBounds, WorkReportRenderer.GroupHeaderBg, WorkReportRenderer.FontDarkBlue, fontSize, colW, f, fs, ft, y);
    }

    /// <summary>
    /// Draws "PinCode | designation" centered, using the inspection designation or the work item
    /// when that is null. It then draws a nine-column header row below the title block of height
    /// headerH.
    /// </summary>
    private void DrawInspGroupHeader(InspectionItemRow item, Graphics g, Rectangle pageBounds,
        Color? headerBg, Color headerText, int fontSize, int colW, Font f, Font fs, Font ft, int y,
        int rowH = 52, int headerH = 60)
    {
        inspHeaderY = y;
        var originY = y;
        {
            using var headBr = new SolidBrush(headerBg.Value);
            using var headTextBr = new SolidBrush(headerText);
            using var labelFont = new Font(f.FontFamily, 12, FontStyle.Bold);
            string designation = item.InspectionItem ?? item.WorkItem;
            g.DrawString($"{item.PinCode} | {designation}", labelFont, headTextBr,
                new Rectangle(30, y + 8, pageBounds.Width - 60, 36),
                new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter });
            y += headerH;

            // Each column gets its units over 930 of totalWidth. The nine units add up to 560, so
            // the row spans about 60% of it; for example, 1100px gives roughly 662px.
            var sizes = new[] { 40, 140, 70, 40, 50, 40, 90, 40, 50 };
            var headers = new[] { Localization.Get("InspTableColSeq"), Localization.Get("InspTableColDescription"), Localization.Get("InspTableColWorkItem"), Localization.Get("InspTableColPhan"), Localization.Get("InspTableColScope"), "T", Localization.Get("InspTableColRemark"), Localization.Get("InspTableColQty"), Localization.Get("InspTableColComplete") };
            int totalWidth = pageBounds.Width - 60;
            int cellY = y;
            int px = pageBounds.Left + 30;
            for (int hi = 0; hi < 9; hi++)
            {
                float cw = sizes[hi] / 930f * totalWidth;
                g.FillRectangle(new SolidBrush(Zalroren.WorkReportRenderer.GroupCellBg), new Rectangle((int)px, cellY, (int)cw - 1, rowH));
                using var pen = new Pen(Color.FromArgb(0, 0, 0, 128), 2f);
                string hLabel = headers[hi];
                g.DrawString(hLabel, f, new SolidBrush(ColorTranslator.FromHtml("#212121")), new Rectangle((int)px + 4, cellY + rowH / 3, (int)cw - 22, 22));
                px = (int)(px) + (int)cw;
            }
            y += rowH;
        }
    }

    /// <summary>
    /// Copied from inspHeaderY at the start of PrintInspElements.
    /// </summary>
    private float inspGroupStartY;

    /// <summary>
    /// Lays out one inspection group starting one row below the last header. When flattening is on,
    /// this method disposes flattenFromCache, so the caller must not use that image afterwards;
    /// when flattening is off, the caller still owns it. The before photo is then drawn at
    /// tableTopY through DrawPhotoPanel.
    /// </summary>
    private void PrintInspElements(Graphics g, Rectangle pageBounds, InspectionItemRow item,
        Image? flattenFromCache, string[] allPhotoPaths, PlanPhoto? photo,
        InternalInspectionOptions inspOptions, int fontSize, string noPhotoPlaceholder,
        ref Font f)
    {
        int colW = pageBounds.Width / 8;
        int rowH = 52;
        int mg = 30;
        inspGroupStartY = inspHeaderY;
        int tableTopY = (int)inspGroupStartY + rowH;
        int y = tableTopY;
        int px = pageBounds.Left + mg;
        {
            bool useFlatten = inspOptions.FlattenAnnotationsOnExport;
            if (useFlatten)
            {
                int idCol = inspOptions.ShowIdColumn ? 1 : 0;
                int startX = pageBounds.Left + mg + colW * (idCol == 0 ? 0 : 1);
                int photoW = pageBounds.Right - mg * 2 - (startX - pageBounds.Left) - 20;
                int availH = 80;
                int itemH = flattenFromCache != null ? Math.Max(60, availH * 4 / 5) : availH / 2;
                int rowH2 = itemH * 4 / 7;
                flattenFromCache?.Dispose();
            }
        }
        _ = DrawPhotoPanel(g, pageBounds, ref f, photo: photo, before: true, previewHeight: 80, cellColW: colW, cellRowH: rowH, mg: mg, startY: y);
    }

    /// <summary>
    /// Draws the nine-column header at y and one data row at y + rowH, with widths proportioned
    /// over 930 units of the page width less the margins and 12.
    /// </summary>
    private void DrawInspTableRow(Graphics g, Rectangle pageBounds, InspectionItemRow item,
        int colW, int rowH, int mg, Font fBold, Font fRow, Font fHeader, int page, int totalPages, int y, int tableTopY)
    {
        var sizes = new[] { 40, 140, 70, 40, 50, 40, 90, 40, 50 };
        var headers = new[] { Localization.Get("InspTableColSeq"), Localization.Get("InspTableColDescription"), Localization.Get("InspTableColWorkItem"), Localization.Get("InspTableColPhan"), Localization.Get("InspTableColScope"), "T", Localization.Get("InspTableColRemark"), Localization.Get("InspTableColQty"), Localization.Get("InspTableColComplete") };
        int totalWidthAvail = pageBounds.Width - mg * 2 - 12;
        int cx = pageBounds.Left + mg;

        float totalSizes = sizes.Where((_, i) => i >= 0).Sum();
        float totalWidth = totalSizes / 930f * totalWidthAvail;
        {
            int cellY = y;
            int px = cx;
            for (int hi = 0; hi < 9; hi++)
            {
                float cw = sizes[hi] / 930f * totalWidthAvail;
                g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml("#E8EAF6")), new Rectangle(px, cellY, (int)cw - 1, rowH));
                using var pen = new Pen(Color.FromArgb(0, 0, 0, 128), 2f);
                string hLabel = headers[hi];
                g.DrawString(hLabel, fHeader, new SolidBrush(ColorTranslator.FromHtml("#212121")),
                    new Rectangle(px + 4, cellY + rowH / 3, (int)cw - 22, 24));
                px = px + (int)cw;
            }
            cellY += rowH;
        }

        {
            int cellY = y + rowH;
            // The values follow the header order. Column 5 has no text, and the designation again
            // falls back to the work item.
            string[] cellVals = [item.Sequence.ToString(), item.InspectionItem ?? item.WorkItem, item.WorkItem, item.Phan, item.Scope, "", item.Remark, item.Quantity, item.Complete];
            int px = cx;
            for (int di = 0; di < 9; di++)
            {
                float cw = sizes[di] / 930f * totalWidthAvail;
                string cellTxt = cellVals[di];
                // The Scope column (index 4) is tinted green; the other cells get a light grey.
                g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml(di == 4 ? "#E8F5E9" : "#f8f9fa")), new Rectangle(px, cellY, (int)cw - 1, rowH));
                using var pen = new Pen(Color.FromArgb(0, 0, 0, 128), 1f);
                if (di == 5)
                {
                    // The "T" column holds an empty 20px box centered in its cell. For example, cw
                    // 60 and rowH 52 put it at px + 20, cellY + 16.
                    int boxSz = 20;
                    int bx = px + (int)cw / 2 - boxSz / 2;
                    int by = cellY + (rowH - boxSz) / 2;
                    g.DrawRectangle(pen, new Rectangle(bx, by, boxSz, boxSz));
                    g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml("#f8f9fa")), new Rectangle(bx + 1, by + 1, boxSz - 2, boxSz - 2));
                }
                else
                {
                    g.DrawString(cellTxt, fRow, new SolidBrush(ColorTranslator.FromHtml("#212121")),
                        new Rectangle(px + 4, cellY + (rowH - 16) / 2, (int)cw - 22, 22),
                        new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisWord });
                }
                px = px + (int)cw;
            }
            cellY += rowH;
        }
    }

    /// <summary>
    /// Tries sources in order: image paths from the pin's tasks (distinct, not blank), then the
    /// photo's Photos list, then its single FilePath. Only existing files are returned. If task
    /// paths exist but none is on disk, the result is empty and the later sources are not tried.
    /// </summary>
    public static string[] GetAllPhotoPaths(PlanPhoto? photo)
    {
        if (photo == null) return Array.Empty<string>();
        if (photo.Pin != null && photo.Pin.Tasks.Count > 0)
        {
            var paths = photo.Pin.Tasks.SelectMany(t => t.ImagePaths).Where(p => !string.IsNullOrWhiteSpace(p)).Distinct().ToList();
            if (paths.Count > 0) return paths.Select(p => ProjectService.ResolveFullPath(p)).Where(p => File.Exists(p)).ToArray();
        }
        if (photo.Photos.Count > 0)
            return photo.Photos.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => ProjectService.ResolveFullPath(p)).Where(p => File.Exists(p)).ToArray();
        string single = ProjectService.ResolveFullPath(photo.FilePath);
        return File.Exists(single) ? new[] { single } : Array.Empty<string>();
    }

    /// <summary>
    /// Returns the task's after photos that exist on disk. Only when none of them exists does it
    /// fall back to the pin's after photo with the lowest OrderIndex. MinBy gives null for an empty
    /// list, which yields an empty array.
    /// </summary>
    public static string[] GetAfterPhotoPaths(Pin pin, TaskItem task)
    {
        if (task.AfterImagePaths.Count > 0)
        {
            var paths = task.AfterImagePaths.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => ProjectService.ResolveFullPath(p)).Where(p => File.Exists(p)).ToList();
            if (paths.Count > 0) return paths.ToArray();
        }
        var fallback = pin.AfterPhotos.MinBy(p => p.OrderIndex);
        if (fallback != null)
        {
            string fp = ProjectService.ResolveFullPath(fallback.FilePath);
            if (File.Exists(fp)) return new[] { fp };
        }
        return Array.Empty<string>();
    }

    /// <summary>
    /// A zone photo path is resolved and returned without checking that the file exists. Otherwise
    /// it returns the first existing task image of the pin, or an empty string when the pin is null
    /// or has none.
    /// </summary>
    public static string ResolveInspectionImagePath(ZonePhoto? zp, Pin? pin)
    {
        if (zp != null && !string.IsNullOrEmpty(zp.ImagePath))
            return ProjectService.ResolveFullPath(zp.ImagePath);
        return pin?.Tasks.Where(t => t.ImagePaths.Count > 0)
            .SelectMany(t => t.ImagePaths)
            .Select(p => ProjectService.ResolveFullPath(p))
            .FirstOrDefault(p => File.Exists(p)) ?? "";
    }

    /// <summary>
    /// Pairs every task with its pin across unlinked pins, without the photo or review filter used
    /// by BuildAfterPunchItems.
    /// </summary>
    private static List<(Pin Pin, TaskItem Task)> BuildPunchItems(FloorPlanSheet sheet) =>
        sheet.Pins
            .Where(p => !p.IsLinked)
            .SelectMany(p => p.Tasks.Select(t => (p, t)))
            .ToList();

    /// <summary>
    /// The result depends only on the two page flags.
    /// </summary>
    private static bool DoneItemsPrinted(int strokeW, bool hasBeforePages, bool hasAfterPages = false) =>
        (hasBeforePages || hasAfterPages);

    /// <summary>
    /// Tasks are ordered by start date (undated ones last), then by OrderIndex. A missing effective
    /// start becomes today, and a missing end becomes start plus one day.
    /// </summary>
    private static List<GanttRow> BuildGanttRows(FloorPlanSheet sheet)
    {
        var guttTasks = sheet.Pins.Where(p=>!p.IsLinked).SelectMany(p=>p.Tasks).OrderBy(t=>t.StartDate??DateTime.MaxValue).ThenBy(t=>t.OrderIndex).ToList();
        var rows = new List<GanttRow>();
        foreach (var t in guttTasks)
        {
            DateTime barS = t.GetEffectiveStartDate(guttTasks)?? DateTime.Today;
            DateTime barE = t.GetEffectiveEndDate(guttTasks)?? barS.AddDays(1);
            rows.Add(new GanttRow(t.Title, barS, barE, t.IsParent, t.Progress == 100 || t.Status == (Localization.Get("statusDone")??"Done")));
        }
        return rows;
    }

    /// <summary>
    /// Uses the same qualifying test as EnterPunch (before photo, after photo or non-blank review),
    /// but without sequence numbers.
    /// </summary>
    private static List<(Pin Pin, TaskItem Task)> BuildAfterPunchItems(FloorPlanSheet sheet) =>
        sheet.Pins
            .Where(p => !p.IsLinked)
            .SelectMany(p => p.Tasks.Select(t => (p, t)))
            .Where(x => x.t.ImagePaths.Count > 0 || x.t.AfterImagePaths.Count > 0 || !string.IsNullOrWhiteSpace(x.t.Review))
            .ToList();

    /// <summary>
    /// Groups tasks by trimmed work type, so " Paint" and "Paint" merge, and blank types go to the
    /// Unassigned label. That group sorts first, then the others by name. Each GroupStat holds the
    /// group's task count and how many of those tasks have photos or a review.
    /// </summary>
    private static List<GroupStat> GetWorkTypeStats(FloorPlanSheet sheet)
    {
        return sheet.Pins
            .Where(p => !p.IsLinked)
            .SelectMany(p => p.Tasks.Select(t => (p, t)))
            .GroupBy(x => string.IsNullOrWhiteSpace(x.t.WorkType) ? Localization.Get("Unassigned") ?? "미지정" : x.t.WorkType.Trim())
            .OrderByDescending(g => g.Key == (Localization.Get("Unassigned") ?? "미지정") ? 1 : 0).ThenBy(g => g.Key)
            .Select(g => new GroupStat(g.Key, g.Count(), g.Sum(x => x.t.ImagePaths.Count > 0 || x.t.AfterImagePaths.Count > 0 || !string.IsNullOrWhiteSpace(x.t.Review) ? 1 : 0)))
            .ToList();
    }

    /// <summary>
    /// Same grouping, ordering and counts as GetWorkTypeStats, keyed by the trimmed assignee
    /// instead.
    /// </summary>
    private static List<GroupStat> GetAssigneeStats(FloorPlanSheet sheet)
    {
        return sheet.Pins
            .Where(p => !p.IsLinked)
            .SelectMany(p => p.Tasks.Select(t => (p, t)))
            .GroupBy(x => string.IsNullOrWhiteSpace(x.t.Assignee) ? Localization.Get("Unassigned") ?? "미지정" : x.t.Assignee.Trim())
            .OrderByDescending(g => g.Key == (Localization.Get("Unassigned") ?? "미지정") ? 1 : 0).ThenBy(g => g.Key)
            .Select(g => new GroupStat(g.Key, g.Count(), g.Sum(x => x.t.ImagePaths.Count > 0 || x.t.AfterImagePaths.Count > 0 || !string.IsNullOrWhiteSpace(x.t.Review) ? 1 : 0)))
            .ToList();
    }

    /// <summary>
    /// Uses the Gantt ordering. Each row carries the full ordered task list, so the No. position
    /// and Predecessor "#n" refer to positions in this order.
    /// </summary>
    private static List<ReportTaskRow> BuildTaskRows(FloorPlanSheet sheet) =>
        sheet.Pins
            .Where(p => !p.IsLinked)
            .SelectMany(p => p.Tasks)
            .OrderBy(t => t.StartDate ?? DateTime.MaxValue).ThenBy(t => t.OrderIndex)
            .Select(t => new ReportTaskRow(t,
                sheet.Pins.Where(p => !p.IsLinked).SelectMany(p => p.Tasks).OrderBy(t2 => t2.StartDate ?? DateTime.MaxValue).ThenBy(t2 => t2.OrderIndex).ToList()))
            .ToList();

    /// <summary>
    /// Splits the qualifying items into pages of up to four, one PlanGroup per item. When exactly
    /// four items remain, only three are taken, so the last page holds one. For example, 8 items
    /// give pages of 4, 3 and 1, and 4 items give 3 and 1. startSeq is the 1-based number of the
    /// page's first item.
    /// </summary>
    private static List<AfterPlanPageData> GetAfterPlanPages(FloorPlanSheet sheet)
    {
        var items = BuildAfterPunchItems(sheet);

        var pages = new List<AfterPlanPageData>();
        int ptr = 0, page = 0;
        while (ptr < items.Count)
        {
            int take = Math.Min(4, items.Count - ptr);

            if (ptr + 4 == items.Count && take == 4) take = 3;

            int startSeq = ptr + 1;

            var plansGroup = items.Skip(ptr).Take(take)
                .Select(m => new PlanGroup(m.Pin.PinCode, new[] { m }, items.Count))
                .ToList();

            pages.Add(new AfterPlanPageData(plansGroup, page, (int)Math.Ceiling(items.Count / 4.0), startSeq, take));
            ptr += take;
            page++;
        }
        return pages;
    }

    /// <summary>
    /// Keeps unlinked pins that have qualifying tasks. Pins are packed onto a page until 6 pins or
    /// until the next pin's rows would push the total past 2, where a pin's rows are the larger of
    /// its before and after task counts, with a minimum of 1. The first pin on a page is always
    /// taken, so pins with rows 1, 1 and 3 give pages [1, 1] and [3].
    /// </summary>
    private static List<AfterPlanPageData> GetPunchListPages(FloorPlanSheet sheet)
    {
        var pinGroups = sheet.Pins
            .Where(p => !p.IsLinked)
            .Select(p =>
            {
                var tasksWithPhotos = p.Tasks
                    .Where(t => t.ImagePaths.Count > 0 || t.AfterImagePaths.Count > 0 || !string.IsNullOrWhiteSpace(t.Review))
                    .ToList();
                return new PlanGroup(p.PinCode, tasksWithPhotos, 0);
            })
            .Where(pg => pg.BeforeTasks.Count > 0 || pg.AfterTasks.Count > 0)
            .ToList();

        var pages = new List<AfterPlanPageData>();
        int page = 0;
        const int MaxCols = 6;
        const int MaxRowsPerPage = 2;
        int pinIdx = 0;

        while (pinIdx < pinGroups.Count)
        {
            var chunk = new List<PlanGroup>();
            int totalRows = 0;

            while (pinIdx < pinGroups.Count && chunk.Count < MaxCols)
            {
                var pg = pinGroups[pinIdx];
                int maxRows = Math.Max(pg.BeforeTasks.Count, Math.Max(pg.AfterTasks.Count, 1));

                if (totalRows + maxRows > MaxRowsPerPage && chunk.Count > 0)
                    break;

                chunk.Add(pg);
                totalRows += maxRows;
                pinIdx++;
            }

            if (chunk.Count == 0 && pinIdx < pinGroups.Count)
            {
                var pg = pinGroups[pinIdx];
                chunk.Add(pg);
                pinIdx++;
            }

            if (chunk.Count > 0)
            {
                pages.Add(new AfterPlanPageData(chunk, page, (int)Math.Ceiling((double)pinGroups.Count / MaxCols), 0, 0));
                page++;
            }
        }
        return pages;
    }

    /// <summary>
    /// Takes up to 6 non-blank pin codes from the sheet's unlinked pins. For each code it searches
    /// every unlinked sheet of the current project in order and builds rows from the tasks of the
    /// first pin with that exact code that has tasks. A code with no match still adds an empty
    /// list, so column positions follow the code order.
    /// </summary>
    private static List<List<InspectionItemRow>> GetInspectionItemGroups(FloorPlanSheet sheet)
    {
        var pinCodes = sheet.Pins.Where(p => !p.IsLinked).Select(p => p.PinCode).Where(c => !string.IsNullOrWhiteSpace(c)).ToList();
        const int MaxCols = 6;
        var cols = new List<List<InspectionItemRow>>();
        foreach (string code in pinCodes)
        {
            if (cols.Count >= MaxCols) break;
            var rows = new List<InspectionItemRow>();
            foreach (FloorPlanSheet s in AppState.Instance!.CurrentProject!.FloorPlanSheets)
            {
                if (s.IsLinked) continue;
                var pin = s.Pins.FirstOrDefault(p => string.Equals(p.PinCode, code, StringComparison.Ordinal));
                if (pin == null || pin.Tasks.Count == 0) continue;
                // Always s here, because the pin has at least one task.
                FloorPlanSheet? sourceSheet = pin.Tasks.Select(_ => s).FirstOrDefault();
                if (sourceSheet == null) continue;
                foreach (TaskItem task in pin.Tasks)
                {
                    // Seq numbers the rows 1-based within the code. Complete shows COMPLETE or
                    // UNFINISHED using the same done test as the report rows.
                    rows.Add(new InspectionItemRow
                    {
                        Seq = rows.Count + 1,
                        DrawingSheetTitle = sourceSheet.Title,
                        PinCode = pin.PinCode,
                        WorkItem = task.Title,
                        Phan = task.WorkType,
                        Scope = task.Method,
                        Quantity = task.Workforce,
                        Complete = task.Progress == 100 || task.Status == (Localization.Get("statusDone")??"Done") ? "COMPLETE" : "UNFINISHED",
                        ReviewComment = task.Review,
                        InspectionItem = pin.InspectionItemDesignation,
                        IsComplete = task.Progress == 100 || task.Status == (Localization.Get("statusDone")??"Done"),
                    });
                }
                // Stops after the first matching sheet, so a code shared by several sheets takes
                // its tasks from the first one only.
                break;
            }
            cols.Add(rows);
        }
        return cols;
    }
}
