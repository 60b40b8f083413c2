/*
 * Exports one or more construction plan sheets of a project to a PDF by driving a System.Drawing
 * PrintDocument. Every public entry point funnels into the full ExportToPdf overload. That
 * overload resolves the output path, the sheet list and the printer, sets the A4 paper and
 * orientation, and attaches the page events built by CreatePageHandlers. CreatePageHandlers
 * precomputes the meeting-minute row chunks, a per-sheet inspection checklist and a page estimate
 * from EstimateTotalPages before it hands back the two event handlers. The banner and footer
 * helpers draw the header and footer around a page's content, and the app icon bitmap is cached in
 * a static field after the first successful load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Zalroren.Models;

namespace Zalroren.Services
{
    public partial class PdfPrintService
    {
        public event Action<int, int, string>? PageProgressChanged;
        public Func<bool>? IsCancellationRequested { get; set; }
        
        /// <summary>
        /// 将单个详图导出为高清页 PDF（覆盖原同步呼叫方法兼容调用）。
        /// </summary>
        public void PrintSheetToPdf(FloorPlanSheet sheet, string projectName, Bitmap? floorPlanView = null, string? floorPlanImagePath = null)
        {
            // Wraps the lone sheet in a throwaway project that carries only the given name, so the
            // project-based export pipeline can run; other project fields keep whatever defaults
            // ZalrorenProject gives them.
            var targetSheet = sheet;
            var fakeProject = new ZalrorenProject { Name = projectName };
            fakeProject.Sheets.Add(targetSheet);

            // ExportAllSheets false plus TargetSheet makes the sheet resolution in ExportToPdf
            // pick just this sheet, as long as SelectedSheets is left empty.
            var opt = new PdfExportOptions
            {
                ExportAllSheets = false,
                TargetSheet = targetSheet,
                IncludeGantt = false,
                GroupByWorkType = false,
                GroupByAssignee = false
            };

            // The lambda takes two parameters, so this call binds to the full overload's
            // sheetToImage with sheetToReportImage left null; it returns the same bitmap for every
            // sheet and photo. A null path means the save dialog is shown, and the boolean result
            // is discarded.
            this.ExportToPdf(fakeProject, null, opt, null, (s, p) => floorPlanView);
        }

        public void PrintSheetToPdf(FloorPlanSheet sheet, ZalrorenProject project, Bitmap? floorPlanView = null, string? floorPlanImagePath = null)
        {
            // Same option set as the name-based overload, but the real project is passed through,
            // so its category, contractor and investor reach the banner and footer.
            var opt = new PdfExportOptions
            {
                ExportAllSheets = false,
                TargetSheet = sheet,
                IncludeGantt = false,
                GroupByWorkType = false,
                GroupByAssignee = false
            };

            this.ExportToPdf(project, null, opt, null, (s, p) => floorPlanView);
        }

        /// <summary>
        /// 将项目的图纸导出成系统级精美矢量 PDF 文档。
        /// </summary>
        /// <param name="project">施工平面项目上下文</param>
        /// <param name="targetPdfPath">输出PDF文件路径 (传 null 将调出选择窗口)</param>
        /// <param name="options">整理与导出相关的配置项</param>
        public bool ExportToPdf(ZalrorenProject project, string? targetPdfPath, PdfExportOptions options, IWin32Window? owner = null, Func<FloorPlanSheet, Bitmap?>? getFloorPlanView = null)
        {
            // Adapts the one-argument callback to the two-argument shape by ignoring the photo,
            // and supplies it as both sheetToImage and sheetToReportImage. When getFloorPlanView
            // is null the lambdas are still non-null and simply return null. projectService is
            // passed as null.
            return ExportToPdf(project, targetPdfPath, options, owner, (s, p) => getFloorPlanView != null ? getFloorPlanView(s) : null, null, (s, p) => getFloorPlanView != null ? getFloorPlanView(s) : null);
        }

        /// <summary>
        /// 估算PDF总页数，用于进度显示
        /// </summary>
        public static int EstimateTotalPages(ZalrorenProject project, List<FloorPlanSheet> sheets, PdfExportOptions options)
        {
            // Mirrors the page layout of a report so progress can be shown. Each section adds its
            // page count, and most tabular sections paginate at a fixed number of rows per page.
            int totalPages = 0;

            // 会议纪要部分
            if (options.MeetingMinutesOptions != null && options.MeetingMinutesOptions.Enabled)
            {
                // Uses the same builder and the same capacity of 970 as CreatePageHandlers, so
                // this estimate and the real chunking agree; for example, 3 chunks count as 4
                // pages.
                var allMinuteRows = BuildMeetingMinutesRows(sheets, options.MeetingMinutesOptions);
                var chunks = SplitRowsByCapacity(allMinuteRows, 970);
                totalPages += 1 + chunks.Count; // 1 表格 + N 文本
            }

            // 平面图成果的页数
            bool hasAppendixContent = options.IncludeGeneralReport || options.IncludeTasks || options.IncludeGantt || options.GroupByWorkType || options.GroupByAssignee || options.IncludePunchList ||
                                       (options.InternalInspectionOptions != null && options.InternalInspectionOptions.Enabled);
            
            // Per-sheet pages are counted only when at least one appendix option is on. Tasks,
            // Gantt and both group-by sections add pages only when IncludeGeneralReport is also
            // set.
            if (hasAppendixContent)
            {
                foreach (var sheet in sheets)
                {
                    // Photos are initialized before Photos.Count is read below.
                    sheet.EnsurePhotosInitialized();

                    if (options.IncludeGeneralReport)
                    {
                        // Counts one page per photo with a minimum of one, so 3 photos give 3
                        // pages and 0 photos give 1; ExportAvatarOnly collapses this to a single
                        // page.
                        totalPages += options.ExportAvatarOnly ? 1 : Math.Max(1, sheet.Photos.Count);
                    }

                    // 3. 子表：设计计划附件
                    if (options.IncludeGeneralReport && options.IncludeTasks)
                    {
                        var taskList = A(sheet);
                        // Paginates at 25 tasks per page: 26 tasks give ceil(1.04) = 2 pages. An
                        // empty list adds nothing.
                        if (taskList.Count > 0) totalPages += Math.Max(1, (int)Math.Ceiling(taskList.Count / 25.0));
                    }

                    if (options.InternalInspectionOptions != null && options.InternalInspectionOptions.Enabled)
                    {
                        // The photo page count follows the inspection options' own
                        // ExportAvatarOnly flag, not the report-level one.
                        int inspectionPhotoPages = options.InternalInspectionOptions.ExportAvatarOnly ? 1 : Math.Max(1, sheet.Photos.Count);
                        int rowsPerPage = 24;
                        int rowCount = 0;
                        // A non-empty checklist in the options applies to every sheet and
                        // overrides the pin-based count.
                        if (options.InternalInspectionOptions.ChecklistItems != null && options.InternalInspectionOptions.ChecklistItems.Count > 0)
                        {
                            rowCount = options.InternalInspectionOptions.ChecklistItems.Count;
                        }
                        else
                        {
                            // Otherwise counts the pins flagged as inspection items on this sheet.
                            rowCount = sheet.Pins.Count(p => p.IsInspectionItem);
                        }
                        // Uses 24 rows per page with a minimum of one page even when there are
                        // zero rows.
                        int checklistPages = Math.Max(1, (int)Math.Ceiling((double)rowCount / rowsPerPage));
                        // Photo pages multiply with checklist pages: 2 photos and 30 rows give 2 ×
                        // ceil(30/24) = 2 × 2 = 4 pages.
                        totalPages += inspectionPhotoPages * checklistPages;
                    }

                    // 2. 甘特图
                    if (options.IncludeGeneralReport && options.IncludeGantt)
                    {
                        // Gantt pages use the same 25-per-page rule and add nothing when the sheet
                        // has no tasks.
                        var ganttTasks = a(sheet);
                        if (ganttTasks.Count > 0)
                        {
                            // 每页最多容纳约 25 项
                            var ganttPages = (int)Math.Ceiling(ganttTasks.Count / 25.0);
                            totalPages += Math.Max(1, ganttPages);
                        }
                    }

                    // 4. 按专业工种分类
                    if (options.IncludeGeneralReport && options.GroupByWorkType)
                    {
                        var groupTasks = B(sheet);
                        if (groupTasks.Count > 0)
                        {
                            var groupPages = (int)Math.Ceiling(groupTasks.Count / 25.0);
                            totalPages += Math.Max(1, groupPages);
                        }
                    }

                    // 5. 按责任方分类
                    if (options.IncludeGeneralReport && options.GroupByAssignee)
                    {
                        var groupTasks = b(sheet);
                        if (groupTasks.Count > 0)
                        {
                            var groupPages = (int)Math.Ceiling(groupTasks.Count / 25.0);
                            totalPages += Math.Max(1, groupPages);
                        }
                    }

                    // 6. 工作表项目状态
                    if (options.IncludePunchList)
                    {
                        // Counts one page plus ceil(items / 4), and the second term is at least
                        // one: 9 items give 1 + 3 = 4 pages, and 0 items still give 2.
                        var unknownCount = PunchListItems(sheet).Count;
                        totalPages += 1 + Math.Max(1, (int)Math.Ceiling(unknownCount / 4.0));
                    }
                }
            }

            // Never returns less than 1, even when no section adds pages.
            return Math.Max(1, totalPages);
        }

        // 不具合一览：有照片或审查意见的任务，按图钉顺序编号
        private static List<(Pin, TaskItem, int)> PunchListItems(FloorPlanSheet sheet)
        {
            // Skips linked pins. A task qualifies if it has any before or after image or a
            // non-blank review. seq runs across all pins in pin order, so a first pin with two
            // qualifying tasks takes 1 and 2 and the next pin's first task takes 3.
            var items = new List<(Pin, TaskItem, int)>();
            int seq = 1;
            foreach (var pin in sheet.Pins.Where(p => !p.IsLinked))
            {
                foreach (var task in pin.Tasks)
                {
                    if (task.ImagePaths.Count > 0 || task.AfterImagePaths.Count > 0 || !string.IsNullOrWhiteSpace(task.Review))
                        items.Add((pin, task, seq++));
                }
            }
            return items;
        }

        /// <summary>
        /// 组装一份报告的分页状态机，返回打印文档要挂接的两个页面事件（ExportToPdf 使用）。
        /// </summary>
        internal (QueryPageSettingsEventHandler QueryPageSettings, PrintPageEventHandler PrintPage) CreatePageHandlers(ZalrorenProject project, List<FloorPlanSheet> sheets, PdfExportOptions options, PaperSize? paperA4 = null, Func<FloorPlanSheet, PlanPhoto?, Bitmap?>? sheetToImage = null, Func<FloorPlanSheet, PlanPhoto?, Bitmap?>? sheetToReportImage = null, Action<System.Drawing.Graphics, System.Drawing.Rectangle, System.Drawing.Rectangle, FloorPlanSheet, PlanPhoto?, int>? updateTaskPositions = null)
        {
            // Both returned handlers are methods of this single instance, so every page event of
            // one export shares it; each call builds a fresh instance.
            var state = new f
            {
                brz = this,
                bry = options,
                bsa = project,
                bsb = sheetToImage,
                bsd = sheetToReportImage,
                bsc = updateTaskPositions,
                bsm = sheets,
                bsx = paperA4
            };

            // Chunks the minutes with the same builder and the same 970 capacity as
            // EstimateTotalPages, and stores the chunks and the enabled flag on the state.
            if (options.MeetingMinutesOptions != null && options.MeetingMinutesOptions.Enabled)
            {
                var allMinuteRows = BuildMeetingMinutesRows(sheets, options.MeetingMinutesOptions);
                state.bsy = SplitRowsByCapacity(allMinuteRows, 970);
                state.bsw = true;
                state.H = 1 + state.bsy.Count;
            }

            if (options.InternalInspectionOptions != null && options.InternalInspectionOptions.Enabled)
            {
                // Builds one checklist per sheet, keyed by the sheet; a sheet listed twice
                // overwrites its own entry.
                state.bsz = new Dictionary<FloorPlanSheet, List<InspectionItemRow>>();
                foreach (var sheet in sheets)
                {
                    List<InspectionItemRow> checklistItems;
                    if (options.InternalInspectionOptions.ChecklistItems != null && options.InternalInspectionOptions.ChecklistItems.Count > 0)
                    {
                        // The options' list is assigned by reference, so every sheet shares the
                        // same list instance.
                        checklistItems = options.InternalInspectionOptions.ChecklistItems;
                    }
                    else
                    {
                        checklistItems = new List<InspectionItemRow>();
                        // Rows come from the inspection pins in sheet order. Each row code is the
                        // 1-based position among those pins only, not among all pins.
                        var pins = sheet.Pins.Where(p => p.IsInspectionItem).ToList();
                        for (int i = 0; i < pins.Count; i++)
                        {
                            var pin = pins[i];
                            string rowCode = (i + 1).ToString();
                            
                            string cleanContent = pin.Name;
                            // Strips an optional leading marker: a circled numeral from ① to ⑳ or
                            // a run of digits, followed by a period, an enumeration comma or
                            // whitespace. "3. Check rebar" becomes "Check rebar". Because the
                            // prefix is optional, a name without one matches too and is only
                            // trimmed.
                            var numMatch = System.Text.RegularExpressions.Regex.Match(cleanContent, @"^((①|②|③|④|⑤|⑥|⑦|⑧|⑨|⑩|⑪|⑫|⑬|⑭|⑮|⑯|⑰|⑱|⑲|⑳|\d+)[.、\s])?(.*)");
                            if (numMatch.Success)
                            {
                                cleanContent = numMatch.Groups[3].Value.Trim();
                            }

                            // The tolerance text takes the first task's Notes, then that task's
                            // Review, then the pin's NoteContent. Each is trimmed, and the result
                            // is empty when all are blank.
                            string pinTolerance = "";
                            if (pin.Tasks.Count > 0)
                            {
                                var task = pin.Tasks[0];
                                if (!string.IsNullOrWhiteSpace(task.Notes))
                                {
                                    pinTolerance = task.Notes.Trim();
                                }
                                else if (!string.IsNullOrWhiteSpace(task.Review))
                                {
                                    pinTolerance = task.Review.Trim();
                                }
                            }
                            if (string.IsNullOrWhiteSpace(pinTolerance) && !string.IsNullOrWhiteSpace(pin.NoteContent))
                            {
                                pinTolerance = pin.NoteContent.Trim();
                            }

                            // A row is a header if the trimmed name ends with an ASCII colon, or
                            // the name contains "项目" or "section", compared case-insensitively.
                            bool isHeader = pin.Name.Trim().EndsWith(":") || pin.Name.IndexOf("项目", StringComparison.OrdinalIgnoreCase) >= 0 || pin.Name.IndexOf("section", StringComparison.OrdinalIgnoreCase) >= 0;

                            checklistItems.Add(new InspectionItemRow
                            {
                                Code = rowCode,
                                Content = cleanContent,
                                Tolerance = pinTolerance,
                                IsHeader = isHeader
                            });
                        }
                    }
                    state.bsz[sheet] = checklistItems;
                }
            }

            // The estimate is computed over the same filtered sheets and options that the handlers
            // will render.
            state.h = EstimateTotalPages(project, sheets, options);
            state.a();
            return (state.OnQueryPageSettings, state.OnPrintPage);
        }

        public bool ExportToPdf(ZalrorenProject project, string? targetPdfPath, PdfExportOptions options, IWin32Window? owner = null, Func<FloorPlanSheet, PlanPhoto?, Bitmap?>? sheetToImage = null, ProjectService? projectService = null, Func<FloorPlanSheet, PlanPhoto?, Bitmap?>? sheetToReportImage = null, Action<System.Drawing.Graphics, System.Drawing.Rectangle, System.Drawing.Rectangle, FloorPlanSheet, PlanPhoto?, int>? updateTaskPositions = null)
        {
            // A null, empty or whitespace-only path all lead to the save dialog.
            string? path = targetPdfPath?.Trim() ?? string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                using (var sfd = new SaveFileDialog())
                {
                    sfd.Title = LocalizationService.IsEnglish ? "Export report/plan output to PDF..." : "Xuất báo cáo/mặt bằng ra tệp PDF...";
                    sfd.Filter = "Tệp PDF (*.pdf)|*.pdf";
                    // The suggested file name is the project name followed by a fixed suffix.
                    sfd.FileName = project.Name + "_BaoCaoMatBang.pdf";

                    var sfdResult = sfd.ShowDialog(owner);
                    // Lets pending window messages, such as repainting the area the dialog
                    // covered, run before the long print begins.
                    Application.DoEvents();
                    if (sfdResult != DialogResult.OK)
                        return false;
                    path = sfd.FileName;
                }
            }

            try
            {
                // Creates a missing parent folder. A bare file name has an empty directory part
                // and skips this step.
                var dirPath = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // An existing file is deleted before printing. If the delete fails, for example
                // because the file is locked, a warning is shown and false is returned before any
                // page is rendered.
                if (File.Exists(path))
                {
                    try { File.Delete(path); } catch (Exception ex)
                    {
                        MessageBox.Show((LocalizationService.IsEnglish ? "Cannot overwrite PDF, file may be open in another app. " : "Không thể ghi đè tệp PDF, tệp có thể đang mở trong chương trình khác. ") + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }

                // 获取需要导出的图纸列表
                List<FloorPlanSheet> sheets;
                // A non-empty SelectedSheets wins. Otherwise the code takes all sheets, or
                // TargetSheet, then the active sheet, then a new empty sheet when the project has
                // none.
                if (options.SelectedSheets == null || options.SelectedSheets.Count <= 0)
                {
                    sheets = options.ExportAllSheets ? project.Sheets.ToList() : new List<FloorPlanSheet> { options.TargetSheet ?? (project.Sheets.Count > 0 ? project.Sheets[project.ActiveSheetIndex] : new FloorPlanSheet()) };
                }
                else
                {
                    sheets = options.SelectedSheets;
                }
                // Null entries are dropped. If nothing remains, the method returns false without a
                // message.
                var _sheets = sheets.Where(s => s != null).ToList();
                if (_sheets.Count == 0)
                    return false;

                // 检查是否至少启用了一个类型的报告
                bool _hasMeetingMinutes = options.MeetingMinutesOptions != null && options.MeetingMinutesOptions.Enabled;
                bool hasNormalReport = options.IncludeGeneralReport || options.IncludeTasks || options.IncludeGantt || options.GroupByWorkType || options.GroupByAssignee || options.IncludePunchList;
                // 检查是否启用了内部检查表格成果的预览
                bool hasInspection = options.InternalInspectionOptions != null && options.InternalInspectionOptions.Enabled;
                
                // If no section is enabled, it returns false silently, before any PrintDocument
                // exists.
                if (!_hasMeetingMinutes && !hasNormalReport && !hasInspection)
                    return false;

                PrintDocument? printDoc = null;
                try 
                {
                    printDoc = new PrintDocument();
                    printDoc.DocumentName = project.Name + " - Báo cáo mặt bằng";
                    bool foundPdf = false;
                    try
                    {
                        // Looks for the built-in Windows PDF printer by name, ignoring case. Any
                        // exception while listing printers is swallowed and counts as not found.
                        foreach (string iPrinter in PrinterSettings.InstalledPrinters)
                        {
                            if (iPrinter.Equals("Microsoft Print to PDF", StringComparison.OrdinalIgnoreCase))
                            {
                                foundPdf = true;
                                break;
                            }
                        }
                    }
                    catch { }

                    if (foundPdf)
                    {
                        // PrintToFile with PrintFileName makes the driver write straight to the
                        // chosen path instead of prompting for a file.
                        printDoc.PrinterSettings.PrinterName = "Microsoft Print to PDF";
                        printDoc.PrinterSettings.PrintToFile = true;
                        printDoc.PrinterSettings.PrintFileName = path;
                    }
                    else
                    {
                        // 如果pdf打印到文件失败，加载预览作为退避机制
                        using (var printDialog = new PrintDialog())
                        {
                            printDialog.Document = printDoc;
                            printDialog.UseEXDialog = true;
                            // 预览弹出窗
                            if (printDialog.ShowDialog(owner) != DialogResult.OK)
                                return false;
                        }
                    }

                    // 查找 A4 纸幅
                    PaperSize? targetPaperA4 = null;
                    // Keeps the first paper whose Kind is A4 or whose name contains "A4"; the null
                    // check ignores later matches.
                    foreach (PaperSize ps in printDoc.PrinterSettings.PaperSizes)
                    {
                        if (targetPaperA4 == null)
                        {
                            // 优先寻找 A4 (Kind == PaperKind.A4 或者 Name/PaperName 符合设定)
                            if (ps.Kind == PaperKind.A4 || ps.PaperName.IndexOf("A4", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                targetPaperA4 = ps;
                            }
                        }
                    }

                    // PaperSize uses hundredths of an inch, so 827 × 1169 is 8.27 × 11.69 in, the
                    // A4 size.
                    printDoc.DefaultPageSettings.PaperSize = targetPaperA4 ?? new PaperSize("A4", 827, 1169);

                    // 启用横向打印
                    printDoc.DefaultPageSettings.Landscape = !_hasMeetingMinutes;
                    // Margins of 20 hundredths of an inch, that is 0.2 in on each side.
                    printDoc.DefaultPageSettings.Margins = new Margins(20, 20, 20, 20);

                    var pageHandlers = CreatePageHandlers(project, _sheets, options, targetPaperA4, sheetToImage, sheetToReportImage, updateTaskPositions);
                    printDoc.QueryPageSettings += pageHandlers.QueryPageSettings;
                    // When PrintsThroughLibgdiplus is true, the page handler is passed through
                    // PrintedThroughBitmap together with the landscape flag.
                    printDoc.PrintPage += PrintsThroughLibgdiplus ? PrintedThroughBitmap(pageHandlers.PrintPage, printDoc.DefaultPageSettings.Landscape) : pageHandlers.PrintPage;

                    // Print runs synchronously and raises the page events. An exception from a
                    // handler reaches the outer catch and turns into an error message and false.
                    printDoc.Print();
                    return true;
                }
                finally
                {
                    // Runs on every exit from the inner block, including the dialog-cancel return,
                    // so the document is disposed and the report image cache is cleared each time.
                    if (printDoc != null) printDoc.Dispose();
                    ClearReportPlanImageCache();
                }
            }
            catch (Exception ex)
            {
                // Any failure, from creating the folder to rendering a page, is shown to the user
                // and reported as false.
                MessageBox.Show((LocalizationService.IsEnglish ? "Failed to generate PDF: " : "Lỗi khi xuất PDF: ") + ex.Message, "Lỗi", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private static Bitmap? GetAppIconBitmap()
        {
            // Returns the cached bitmap once a load has succeeded. A null result is not cached, so
            // later calls try again.
            if (bni != null) return bni;
            try
            {
                // Looks for app.ico in the base directory, then three directories above it, then
                // falls back to the icon associated with the executable.
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string iconPath = Path.Combine(baseDir, "app.ico");
                if (!File.Exists(iconPath))
                {
                    iconPath = Path.Combine(baseDir, "..", "..", "..", "app.ico");
                }
                if (File.Exists(iconPath))
                {
                    using (var icon = new Icon(iconPath, 32, 32))
                    {
                        // ToBitmap creates a new bitmap, so the cached image stays valid after the
                        // icon is disposed.
                        bni = icon.ToBitmap();
                        return bni;
                    }
                }
                // Fallback
                string exePath = Application.ExecutablePath;
                if (File.Exists(exePath))
                {
                    using (var icon = Icon.ExtractAssociatedIcon(exePath))
                    {
                        if (icon != null)
                        {
                            bni = icon.ToBitmap();
                            return bni;
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        private static void RenderBrandBanner(Graphics g, Rectangle bounds, ZalrorenProject project, int startY)
        {
            int x = bounds.Left;
            var appIcon = GetAppIconBitmap();
            if (appIcon != null)
            {
                // The icon is drawn at 22×22, and the text start moves 26 px right, which leaves a
                // 4 px gap.
                g.DrawImage(appIcon, x, startY + 2, 22, 22);
                x += 26;
            }

            using (var fontTitle = new System.Drawing.Font("Microsoft YaHei", 10, System.Drawing.FontStyle.Bold))
            using (var fontSub = new System.Drawing.Font("Microsoft YaHei", 8))
            using (var fontHeader = new System.Drawing.Font("Microsoft YaHei", 10, System.Drawing.FontStyle.Bold))
            using (var fontHeaderSub = new System.Drawing.Font("Microsoft YaHei", 7.5f, System.Drawing.FontStyle.Italic))
            using (var brushTitle = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(33, 47, 61)))
            using (var brushHeaderRed = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(231, 76, 60)))
            using (var brushHeaderGray = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(85, 85, 85)))
            {
                // Title at startY+1 and subtitle at startY+16; both stay above the separator drawn
                // at startY+30.
                g.DrawString("Mặt bằng thi công • Zalroren Standard Delivery", fontTitle, brushTitle, x, startY + 1);

                List<string> parts = new List<string>();
                if (!string.IsNullOrWhiteSpace(project.Name))
                {
                    parts.Add("Dự án: " + project.Name);
                }
                if (!string.IsNullOrWhiteSpace(project.Category))
                {
                    parts.Add("Loại công trình: " + project.Category);
                }
                // Joins the non-blank name and category with a separator; if both are blank, an
                // empty string is drawn.
                string subTitle = string.Join("  |  ", parts);
                g.DrawString(subTitle, fontSub, System.Drawing.Brushes.Gray, x, startY + 16);

                // 封面优雅细线条矢量标志排菱形边框
                int boxSize = 26;
                // The 26 px logo square sits flush with the right edge of bounds.
                int logoX = bounds.Right - boxSize;
                int logoY = startY + 2;
                try
                {
                    using (Bitmap logoBmp = ThemeManager.RenderTCVAppLogo(boxSize, boxSize))
                    {
                        g.DrawImage(logoBmp, logoX, logoY, boxSize, boxSize);
                    }
                }
                catch { }

                StringFormat brandSf = new StringFormat { Alignment = StringAlignment.Far };
                // With Far alignment at a point, the brand text ends at this x, 6 px left of the
                // logo.
                int rightEdge = logoX - 6;
                g.DrawString("PROPLANX", fontHeader, brushHeaderRed, (float)rightEdge, (float)(startY + 1), brandSf);
                g.DrawString("Hệ thống bản vẽ mặt bằng thi công", fontHeaderSub, brushHeaderGray, (float)rightEdge, (float)(startY + 16), brandSf);

                using (Pen pen = new Pen(Color.FromArgb(220, 225, 230), 0.8f))
                {
                    g.DrawLine(pen, bounds.Left, startY + 30, bounds.Right, startY + 30);
                }
            }
        }

        private static void RenderSheetBanner(Graphics g, Rectangle bounds, string seriesNo, ZalrorenProject project, FloorPlanSheet sheet, int pageNum, out int contentTop, string customHeaderText = "")
        {
            int startY = bounds.Top;
            // The header band is 60 px tall, and contentTop adds a 6 px gap below it: with
            // bounds.Top = 20, contentTop is 86.
            int totalHeight = 60;
            contentTop = startY + totalHeight + 6;

            // The brand row takes the top 30 px, so the sheet header text starts at startY+36,
            // below its separator.
            RenderBrandBanner(g, bounds, project, startY);

            using (var fontHeader = new System.Drawing.Font("Microsoft YaHei", 12, System.Drawing.FontStyle.Bold))
            using (var brushHeaderTitle = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(20, 60, 120)))
            {
                // Uses seriesNo alone, or seriesNo followed by a space and the custom text.
                string displayHeader = string.IsNullOrWhiteSpace(customHeaderText) ? seriesNo : seriesNo + " " + customHeaderText;
                g.DrawString(displayHeader, fontHeader, brushHeaderTitle, bounds.Left, startY + 36);

                using (var pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(41, 128, 185), 1.5f))
                {
                    // A heavier blue rule closes the 60 px band, at the same offset that
                    // contentTop builds on.
                    g.DrawLine(pen, bounds.Left, startY + totalHeight, bounds.Right, startY + totalHeight);
                }
            }
        }

        private static void RenderFooter(Graphics g, Rectangle bounds, ZalrorenProject project, FloorPlanSheet sheet, int pageNum, string? customCenterText = null)
        {
            // 图纸区下边缘百分比花格
            int footerY = bounds.Bottom - 16;
            using (var pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(215, 220, 225), 1f))
            {
                g.DrawLine(pen, bounds.Left, footerY, bounds.Right, footerY);
            }

            using (var fontFooter = new System.Drawing.Font("Microsoft YaHei", 7.5f))
            using (System.Drawing.SolidBrush footerBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(100, 110, 120)))
            {
                // 底部主根展露
                List<string> companyParts = new List<string>();
                if (!string.IsNullOrWhiteSpace(project.Contractor))
                {
                    companyParts.Add("Nhà thầu: " + project.Contractor);
                }
                if (!string.IsNullOrWhiteSpace(project.Investor))
                {
                    companyParts.Add("Chủ đầu tư: " + project.Investor);
                }
                // Fixed fallback text is used when both contractor and investor are blank.
                string companyInfo = companyParts.Count > 0 ? string.Join("  |  ", companyParts) : "© Zalroren – xuất từ hệ thống mặt bằng thi công";


                g.DrawString(companyInfo, fontFooter, footerBrush, bounds.Left, footerY + 3);

                var pinC = sheet.Pins.Count(d.boq.c);
                // A non-empty custom text replaces the default sheet-name and pin-count label.
                string centerStr = string.IsNullOrEmpty(customCenterText) 
                    ? $"【{sheet.Name}】 Số vị trí: {pinC}"
                    : customCenterText;

                StringFormat footerSf = new StringFormat { Alignment = StringAlignment.Center };
                // Center alignment anchors the label on the horizontal middle of bounds.
                g.DrawString(centerStr, fontFooter, footerBrush, bounds.Left + bounds.Width / 2, footerY + 3, footerSf);

                StringFormat rightSf = new StringFormat { Alignment = StringAlignment.Far };
                // Right-aligned at the right edge, showing the time of rendering and the page
                // number passed in by the caller.
                g.DrawString($"Ngày xuất: {DateTime.Now:dd/MM/yyyy HH:mm} | Trang {pageNum}", fontFooter, footerBrush, bounds.Right, footerY + 3, rightSf);
            }
        }
    }
}
