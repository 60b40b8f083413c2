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
            var targetSheet = sheet;
            var fakeProject = new ZalrorenProject { Name = projectName };
            fakeProject.Sheets.Add(targetSheet);

            var opt = new PdfExportOptions
            {
                ExportAllSheets = false,
                TargetSheet = targetSheet,
                IncludeGantt = false,
                GroupByWorkType = false,
                GroupByAssignee = false
            };

            this.ExportToPdf(fakeProject, null, opt, null, (s, p) => floorPlanView ?? s.GetFloorPlanView());
        }

        public void PrintSheetToPdf(FloorPlanSheet sheet, ZalrorenProject project, Bitmap? floorPlanView = null, string? floorPlanImagePath = null)
        {
            var opt = new PdfExportOptions
            {
                ExportAllSheets = false,
                TargetSheet = sheet,
                IncludeGantt = false,
                GroupByWorkType = false,
                GroupByAssignee = false
            };

            this.ExportToPdf(project, null, opt, null, (s, p) => floorPlanView ?? s.GetFloorPlanView());
        }

        /// <summary>
        /// 将项目的图纸导出成系统级精美矢量 PDF 文档。
        /// </summary>
        /// <param name="project">施工平面项目上下文</param>
        /// <param name="targetPdfPath">输出PDF文件路径 (传 null 将调出选择窗口)</param>
        /// <param name="options">整理与导出相关的配置项</param>
        public bool ExportToPdf(ZalrorenProject project, string? targetPdfPath, PdfExportOptions options, IWin32Window? owner = null, Func<FloorPlanSheet, Bitmap?>? getFloorPlanView = null)
        {
            return ExportToPdf(project, targetPdfPath, options, owner, (s, p) => getFloorPlanView != null ? getFloorPlanView(s) : s.GetFloorPlanView(), null, (s, p) => getFloorPlanView != null ? getFloorPlanView(s) : s.GetFloorPlanView());
        }

        /// <summary>
        /// 估算PDF总页数，用于进度显示
        /// </summary>
        public static int EstimateTotalPages(ZalrorenProject project, List<FloorPlanSheet> sheets, PdfExportOptions options)
        {
            int totalPages = 0;

            // 会议纪要部分
            if (options.MeetingMinutesOptions != null && options.MeetingMinutesOptions.Enabled)
            {
                var allMinuteRows = BuildMeetingMinutesRows(sheets, options.MeetingMinutesOptions);
                var chunks = SplitRowsByCapacity(allMinuteRows, 970);
                totalPages += 1 + chunks.Count; // 1 表格 + N 文本
            }

            // 平面图成果的页数
            bool hasAppendixContent = options.IncludeGeneralReport || options.IncludeTasks || options.IncludeGantt || options.GroupByWorkType || options.GroupByAssignee || options.IncludePunchList ||
                                       (options.InternalInspectionOptions != null && options.InternalInspectionOptions.Enabled);
            
            if (hasAppendixContent)
            {
                foreach (var sheet in sheets)
                {
                    sheet.EnsurePhotosInitialized();

                    if (options.IncludeGeneralReport)
                    {
                        totalPages += options.ExportAvatarOnly ? 1 : Math.Max(1, sheet.Photos.Count);
                    }

                    // 3. 子表：设计计划附件
                    if (options.IncludeGeneralReport && options.IncludeTasks)
                    {
                        var taskList = GetSortedGeneralReportTasks(sheet);
                        int taskPage = 1;
                        int currentHeight = 132;
                        const int taskMaxHeight = 750; // 750 线

                        for (int i = 0; i < taskList.Count; i++)
                        {
                            var task = taskList[i];
                            int rowHeight;
                            switch (task.RowType)
                            {
                                case GeneralReportRowType.PageHeader:
                                    rowHeight = 36;
                                    break;
                                case GeneralReportRowType.GroupHeader:
                                    rowHeight = 24;
                                    break;
                                case GeneralReportRowType.HazardGroupHeader:
                                    rowHeight = 22;
                                    break;
                                case GeneralReportRowType.HazardRow:
                                    rowHeight = 84;
                                    break;
                                case GeneralReportRowType.ItemGroup:
                                    rowHeight = 12;
                                    break;
                                default:
                                    rowHeight = 20;
                                    break;
                            }

                            if (currentHeight + rowHeight > taskMaxHeight)
                            {
                                taskPage++;
                                currentHeight = 132 + rowHeight;
                            }
                            else
                            {
                                currentHeight += rowHeight;
                            }
                        }
                        if (taskList.Count > 0) totalPages += taskPage;
                    }

                    if (options.InternalInspectionOptions != null && options.InternalInspectionOptions.Enabled)
                    {
                        int inspectionPhotoPages = options.InternalInspectionOptions.ExportAvatarOnly ? 1 : Math.Max(1, sheet.Photos.Count);
                        int rowsPerPage = 26;
                        int rowCount = 0;
                        if (options.InternalInspectionOptions.ChecklistItems != null && options.InternalInspectionOptions.ChecklistItems.Count > 0)
                        {
                            rowCount = options.InternalInspectionOptions.ChecklistItems.Count;
                        }
                        else
                        {
                            rowCount = sheet.Pins.Count(p => p.Type == PinType.PhotoPin);
                        }
                        int checklistPages = Math.Max(1, (int)Math.Ceiling((double)rowCount / rowsPerPage));
                        totalPages += inspectionPhotoPages * checklistPages;
                    }

                    // 2. 甘特图
                    if (options.IncludeGeneralReport && options.IncludeGantt)
                    {
                        var ganttTasks = GetSortedGanttTasks(sheet);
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
                        var groupTasks = GetSortedGroupedTasks(sheet);
                        if (groupTasks.Count > 0)
                        {
                            var groupPages = (int)Math.Ceiling(groupTasks.Count / 25.0);
                            totalPages += Math.Max(1, groupPages);
                        }
                    }

                    // 5. 按责任方分类
                    if (options.IncludeGeneralReport && options.GroupByAssignee)
                    {
                        var groupTasks = GetSortedGroupedByAssigneeTasks(sheet);
                        if (groupTasks.Count > 0)
                        {
                            var groupPages = (int)Math.Ceiling(groupTasks.Count / 25.0);
                            totalPages += Math.Max(1, groupPages);
                        }
                    }

                    // 6. 工作表项目状态
                    if (options.IncludePunchList)
                    {
                        var unknownCount = sheet.Pins.Where(p => p.Type == PinType.PhotoPin).Sum(p => p.Photos.Count(ph => ph.Status == PhotoStatus.Unknown));
                        totalPages += 1 + Math.Max(1, (int)Math.Ceiling(unknownCount / 4.0));
                    }
                }
            }

            return Math.Max(1, totalPages);
        }



        public bool ExportToPdf(ZalrorenProject project, string? targetPdfPath, PdfExportOptions options, IWin32Window? owner = null, Func<FloorPlanSheet, PlanPhoto?, Bitmap?>? getFloorPlanPhotoView = null, ProjectService? svc = null, Func<FloorPlanSheet, PlanPhoto?, Bitmap?>? getFloorPlanInspectionView = null, Action<System.Drawing.Graphics, System.Drawing.Rectangle, System.Drawing.Rectangle, FloorPlanSheet, PlanPhoto?, int>? onFloorPlanPageRendered = null)
        {
            _options = options;
            _project = project;
            string? path = targetPdfPath?.Trim() ?? string.Empty;
            if (string.IsNullOrEmpty(path))
            {
                using (var sfd = new SaveFileDialog())
                {
                    sfd.Title = LocalizationService.IsEnglish ? "Export report/plan output to PDF..." : "导出专业图纸或报告成 PDF 文档...";
                    sfd.Filter = "PDF 文档 (*.pdf)|*.pdf";
                    sfd.FileName = project.Name + "_专业平面图正式交付单.pdf";

                    var sfdResult = sfd.ShowDialog(owner);
                    Application.DoEvents();
                    if (sfdResult != DialogResult.OK)
                        return false;
                    path = sfd.FileName;
                }
            }

            try
            {
                var dirPath = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dirPath) && !Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                if (File.Exists(path))
                {
                    try { File.Delete(path); } catch (Exception ex)
                    {
                        MessageBox.Show((LocalizationService.IsEnglish ? "Cannot overwrite PDF, file may be open in another app. " : "无法覆盖已有 PDF 成果，目标文件可能正在被其他程序使用。") + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }

                // 获取需要导出的图纸列表
                List<FloorPlanSheet> sheets;
                if (options.SelectedSheets == null || options.SelectedSheets.Count <= 0)
                {
                    sheets = options.ExportAllSheets ? project.Sheets.ToList() : new List<FloorPlanSheet> { options.TargetSheet ?? (project.Sheets.Count > 0 ? project.Sheets[project.ActiveSheetIndex] : new FloorPlanSheet()) };
                }
                else
                {
                    sheets = options.SelectedSheets;
                }
                _sheets = sheets.Where(s => s != null).ToList();
                if (_sheets.Count == 0)
                    return false;

                // 检查是否至少启用了一个类型的报告
                _hasMeetingMinutes = options.MeetingMinutesOptions != null && options.MeetingMinutesOptions.Enabled;
                bool hasNormalReport = options.IncludeGeneralReport || options.IncludeTasks || options.IncludeGantt || options.GroupByWorkType || options.GroupByAssignee || options.IncludePunchList;
                // 检查是否启用了内部检查表格成果的预览
                bool hasInspection = options.InternalInspectionOptions != null && options.InternalInspectionOptions.Enabled;
                
                if (!_hasMeetingMinutes && !hasNormalReport && !hasInspection)
                    return false;

                PrintDocument? printDoc = null;
                try 
                {
                    _meetingMinutesChunks = null;
                    _totalMeetingMinutesPages = 0;
                    if (_hasMeetingMinutes)
                    {
                        var allMinuteRows = BuildMeetingMinutesRows(_sheets, options.MeetingMinutesOptions);
                        _meetingMinutesChunks = SplitRowsByCapacity(allMinuteRows, 970);
                        _totalMeetingMinutesPages = 1 + _meetingMinutesChunks.Count;
                    }

                    _inspectionChecklistBySheet = null;
                    if (hasInspection)
                    {
                        _inspectionChecklistBySheet = new Dictionary<FloorPlanSheet, List<InspectionItemRow>>();
                        foreach (var sheet in _sheets)
                        {
                            List<InspectionItemRow> checklistItems;
                            if (options.InternalInspectionOptions.ChecklistItems != null && options.InternalInspectionOptions.ChecklistItems.Count > 0)
                            {
                                checklistItems = options.InternalInspectionOptions.ChecklistItems;
                            }
                            else
                            {
                                checklistItems = new List<InspectionItemRow>();
                                var pins = sheet.Pins.Where(p => p.Type == PinType.PhotoPin).ToList();
                                for (int i = 0; i < pins.Count; i++)
                                {
                                    var pin = pins[i];
                                    string rowCode = (i + 1).ToString();
                                    
                                    string cleanContent = pin.Name;
                                    var numMatch = System.Text.RegularExpressions.Regex.Match(cleanContent, @"^((①|②|③|④|⑤|⑥|⑦|⑧|⑨|⑩|⑪|⑫|⑬|⑭|⑮|⑯|⑰|⑱|⑲|⑳|\d+)[.、\s])?(.*)");
                                    if (numMatch.Success)
                                    {
                                        cleanContent = numMatch.Groups[3].Value.Trim();
                                    }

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
                            _inspectionChecklistBySheet[sheet] = checklistItems;
                        }
                    }

                    _totalPages = EstimateTotalPages(_project, _sheets, _options);
                    if (_hasMeetingMinutes && _meetingMinutesChunks != null)
                    {
                        int mmPageCount = 1 + _meetingMinutesChunks.Count;
                        bool hasNormalSubsequentPages = _totalPages > mmPageCount + 1;

                        if (!hasNormalSubsequentPages)
                        {
                            _startWithPortrait = true;
                            _portraitPageCount = mmPageCount;
                        }
                        else
                        {
                            _startWithPortrait = false;
                            _portraitPageCount = mmPageCount;
                        }
                    }
                    else
                    {
                        _portraitPageCount = 0;
                        _startWithPortrait = false;
                    }
                    printDoc = new PrintDocument();
                    printDoc.DocumentName = _project.Name + "专业平面报告";
                    bool foundPdf = false;
                    try
                    {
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
                    _paperSizeA3 = null;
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
                        if (_paperSizeA3 == null)
                        {
                            if (ps.Kind == PaperKind.A3 || ps.PaperName.IndexOf("A3", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                _paperSizeA3 = ps;
                            }
                        }
                    }

                    // 工作环境中pdf虚拟打印机，系统默认 A3 / A4 自动无缝适配
                    if (_paperSizeA3 != null)
                    {
                        printDoc.DefaultPageSettings.PaperSize = _paperSizeA3;
                    }
                    else
                    {
                        // 最终接口 强制定义 A3 方块
                        printDoc.DefaultPageSettings.PaperSize = new PaperSize("A3", 827, 1169);
                    }

                    // 启用横向打印
                    printDoc.DefaultPageSettings.Landscape = !_hasMeetingMinutes;
                    printDoc.DefaultPageSettings.Margins = new Margins(20, 20, 20, 20);

                    _currentSheetIndex = 0;
                    _currentExportPhase = PdfExportPhase.MeetingMinutes;
                    _currentPhasePageIndex = 0;
                    _projectTasks = new List<PlanTask>();
                    _currentProjectTaskIndex = 0;
                    // 初始化内部派遣单号为1
                    _currentDispatchSeq = 1;
                    // 初始化跨图纸渲染缓存
                    _photoQueue = null;
                    _photoQueueIndex = 0;
                    _handoverPinCount = 0;
                    _renderSateliteViewCache = null;
                    _renderPdfExportDate = DateTime.Today;
                    _currentPageNumber = 1;
                    _globalHotspotList = null;
                    _globalHotspotIndex = 0;
                    _globalHotspotSheetNum = 0;
                    _customAppendixItems = null;
                    _customAppendixIndex = 0;
                    _customAppendixSheetNum = 0;
                    _appendixUnknownQueue = null;
                    _unknownPinQueueIndex = 0;
                    _hasWrittenAppendixMinutes = false;
                    _appendixMinuteChunks = null;
                    printDoc.BeginPrint += (s, e) => { ++_currentSheetIndex; };
                    printDoc.QueryPageSettings += delegate(object? s, QueryPageSettingsEventArgs e) {
                        if (_customAppendixItems != null)
                        {
                            e.PageSettings.PaperSize = _paperSizeA3 ?? new PaperSize("A3", 827, 1169);
                            e.PageSettings.Landscape = false;
                            return;
                        }
                        if (_forceLandscapePages.Contains(_currentPageNumber))
                        {
                            e.PageSettings.PaperSize = _paperSizeA3 ?? new PaperSize("A3", 827, 1169);
                            e.PageSettings.Landscape = true;
                        }
                        else if (_currentPageNumber <= _portraitPageCount)
                        {
                            e.PageSettings.PaperSize = _paperSizeA3 ?? new PaperSize("A3", 827, 1169);
                            e.PageSettings.Landscape = false;
                        }
                        else
                        {
                            e.PageSettings.PaperSize = _paperSizeA3 ?? new PaperSize("A3", 827, 1169);
                            e.PageSettings.Landscape = true;
                        }
                    };
                    printDoc.PrintPage += new PrintPageEventHandler((s, e) => {
                        var g = e.Graphics!;

                        Rectangle marginBounds;
                        // 更强解决方案：直接通过坐标原点偏置模拟 A3 横纵各 1 英寸的物理非打印区域 (100 hundredths/inch)
                        // 打印机默认 Origin=(0,0) 即 Margin Origin，此处偏置让裁剪区起点下移 100，避免打印机临界抛出 'Need more cache'
                        g.TranslateTransform(-100, -100);
                        if (_customAppendixItems != null)
                        {
                            int pgW = (int)(e.PageBounds.Width / e.Graphics!.DpiX * 100);
                            int pgH = (int)(e.PageBounds.Height / e.Graphics!.DpiY * 100);
                            _templateScale = pgW / 1645.66f;
                            marginBounds = new Rectangle(100, 100, _printAreaWidth, _printAreaHeight);
                        } 
                        else if (_portraitPageCount > 0)
                        {
                            if (e.PageSettings.Landscape)
                            {
                                int pgW = (int)(e.PageBounds.Width / e.Graphics!.DpiX * 100);
                                int pgH = (int)(e.PageBounds.Height / e.Graphics!.DpiY * 100);

                                _templateScale = pgW / 1645.66f;
                                marginBounds = new Rectangle(100, 100, _printAreaWidth, _printAreaHeight);
                            }
                            else
                            {
                                marginBounds = new Rectangle(100, 100, _printAreaHeight, _printAreaWidth);
                                _templateScale = 1.0f;
                            }
                        }
                        else
                        {
                            if (!e.PageSettings.Landscape)
                            {
                                // 本页已横排装（如内部检查表格），映射到横向成图
                                _templateScale = _printAreaWidth / 1645.66f;
                                marginBounds = new Rectangle(100, 100, _printAreaWidth, _printAreaHeight);
                            }
                            else
                            {
                                // 平面及报告实际为堂皇横版
                                _templateScale = _printAreaWidth / 1645.66f;
                                marginBounds = new Rectangle(100, 100, _printAreaWidth, _printAreaHeight);
                            }
                        }
                        
                        e.HasMorePages = false;

                        // 根据顺序分配每一阶段列出页面
                        // 优先生成自定义页面
                        if (_customAppendixItems != null)
                        {
                            if (_customAppendixIndex < _customAppendixItems.Count)
                            {
                                RenderAppendixTask(g, new Rectangle(0, 0, e.PageBounds.Width, e.PageBounds.Height), _customAppendixItems[_customAppendixIndex], ref _customAppendixSheetNum);
                                _customAppendixIndex++;
                                
                                // 页头设定
                                if (_photoQueue != null)
                                {
                                    // Snapshot current queue index before advancing
                                    int prevTempIndex = _photoQueueIndex;
                                    while (_photoQueueIndex < _photoQueue.Count && _photoQueue[_photoQueueIndex].Pin == null) _photoQueueIndex++;
                                    while (_photoQueueIndex < _photoQueue.Count && _photoQueue[_photoQueueIndex].Photo == null && _photoQueue[_photoQueueIndex].Pin != null) _photoQueueIndex++;
                                    bool shifted = _photoQueueIndex > prevTempIndex;

                                    if (_customAppendixIndex < _customAppendixItems.Count)
                                    {
                                        var currentSheet = _customAppendixItems[_customAppendixIndex].Sheet;
                                        var nextItem = _customAppendixItems[_customAppendixIndex];
                                        int nextSheetNum = _photoQueue.FindIndex(q => q.Sheet == currentSheet) + 1;

                                        if (shifted && _photoQueueIndex >= _photoQueue.Count && _cachedSheetNames.TryGetValue(currentSheet.Id, out var lastShiftedWork))
                                        {
                                            _printedSheetWorkTypeDescriptions.Add(lastShiftedWork.type);
                                        }

                                        bool isSheetEnding = _photoQueueIndex >= _photoQueue.Count || (nextItem.Type == AppendixItemType.Task || nextItem.Type == AppendixItemType.Photo) && (!_cachedSheetNames.TryGetValue(currentSheet.Id, out var w) || w.type != nextItem.WorkTypeDesc);
                                        if (isSheetEnding)
                                        {
                                            _currentDispatchSeq = 1;
                                            if (_cachedSheetNames.TryGetValue(currentSheet.Id, out var workInfo))
                                            {
                                                _printedSheetWorkTypeDescriptions.Add(workInfo.type);
                                            }
                                        }
                                    }
                                }

                                e.HasMorePages = (_customAppendixIndex < _customAppendixItems.Count);
                            }
                            else
                            {
                                _customAppendixItems = null;
                                _customAppendixIndex = 0;
                                _customAppendixSheetNum = 0;
                                e.HasMorePages = false;
                            }
                        }
                        else if (_currentPageNumber <= _portraitPageCount)
                        {
                            if (marginBounds.Width <= 0 || marginBounds.Height <= 0)
                            {
                                marginBounds = new Rectangle(100, 100, 1000, 700); 
                            }

                            if (_currentPageNumber == 1)
                            {
                                RenderGeneralReport(g, marginBounds, _project, _sheets[0]);
                            }
                            else
                            {
                                int chunkIndex = _currentPageNumber - 2;
                                if (_meetingMinutesChunks != null && chunkIndex >= 0 && chunkIndex < _meetingMinutesChunks.Count)
                                {
                                    RenderMeetingMinutesChunkPage(g, marginBounds, _project, _meetingMinutesChunks[chunkIndex], _currentPageNumber, _portraitPageCount);
                                }
                            }

                            e.HasMorePages = (_currentPageNumber < _portraitPageCount);
                        }
                        else
                        {
                            if (_hasMeetingMinutes && _startWithPortrait && _currentPageNumber == 1)
                            {
                                _hasMeetingMinutes = false;
                            }

                            bool rendered = false;
                            int rotationDegrees = _templateUseRotation ? _floorPlanRotationDegrees : 0;

                            switch (_currentExportPhase)
                            {
                                case PdfExportPhase.MeetingMinutes:
                                    // 阶段1：会议纪要
                                    _cachedSheetNames[_currentSheetIndex] = GetSheetSeriesNo(_sheets[_currentSheetIndex - 1], _options.SheetType);
                                    if (_hasMeetingMinutes)
                                    {
                                        RenderMeetingMinutesPage(g, marginBounds, _project);
                                        rendered = true;
                                    }
                                    break;

                                case PdfExportPhase.GeneralReport:
                                    // 阶段2：总报告或平面电脑版
                                    if (_options.IncludeGeneralReport)
                                    {
                                        if (_options.ExportAvatarOnly)
                                        {
                                            RenderAvatarViewPage(g, marginBounds, _project, _sheets[_currentSheetIndex - 1]);
                                        }
                                        else
                                        {
                                            RenderGeneralReport(g, marginBounds, _project, _sheets[_currentSheetIndex - 1]);
                                        }
                                        rendered = true;
                                    }
                                    break;

                                case PdfExportPhase.Tasks:
                                    // 阶段3：设计计划附件
                                    if (_options.IncludeTasks && _currentProjectTaskIndex < _projectTasks.Count)
                                    {
                                        RenderTasksPage(g, marginBounds, null, _project, _sheets[_currentSheetIndex - 1], _projectTasks[_currentProjectTaskIndex].Task, _projectTasks[_currentProjectTaskIndex].Pin);
                                        _currentProjectTaskIndex++;
                                        rendered = true;

                                        // 所有任务已完成，设计计划附件排完，递归下一项
                                        if (_currentProjectTaskIndex >= _projectTasks.Count)
                                        {
                                            _currentPhasePageIndex = 0;
                                            // 公司 / 负责人派遣排号从1开始
                                            _currentDispatchSeq = 1;
                                            _currentExportPhase = PdfExportPhase.Gantt;
                                        }
                                    }
                                    break;

                                case PdfExportPhase.Gantt:
                                    // 阶段4：甘特图
                                    if (_options.IncludeGeneralReport && _options.IncludeGantt && _currentPhasePageIndex < _totalGanttPages)
                                    {
                                        RenderGanttPage(g, marginBounds, _project, _sheets[_currentSheetIndex - 1], _currentPhasePageIndex);
                                        _currentPhasePageIndex++;
                                        rendered = true;

                                        // 最后一页
                                        if (_currentPhasePageIndex >= _totalGanttPages)
                                        {
                                            _currentPhasePageIndex = 0;
                                            _currentExportPhase = PdfExportPhase.SiteHandoverRecord;
                                        }
                                    }
                                    else if (_options.IncludeGeneralReport && _options.IncludeGantt)
                                    {
                                        _currentExportPhase = PdfExportPhase.SiteHandoverRecord;
                                    }
                                    break;

                                case PdfExportPhase.SiteHandoverRecord:
                                    // 阶段5：现场交接巡检
                                    if (_options.IncludeGeneralReport && _options.InternalInspectionOptions != null && _options.InternalInspectionOptions.Enabled && _options.InternalInspectionOptions.ExportAppendix && _currentPhasePageIndex == 0)
                                    {
                                        RenderInternalInspectionPage(g, marginBounds, _project, _sheets[_currentSheetIndex - 1]);
                                        _currentPhasePageIndex = 1;
                                        rendered = true;
                                    }
                                    else if (_currentPhasePageIndex == 0)
                                    {
                                        _currentExportPhase = PdfExportPhase.ProjectStatusSummary;
                                    }
                                    else
                                    {
                                        _currentExportPhase = PdfExportPhase.ProjectStatusSummary;
                                    }
                                    break;

                                case PdfExportPhase.ProjectStatusSummary:
                                    // 阶段6：分类施工框图，现场派遣
                                    if (_options.IncludePunchList)
                                    {
                                        if (_appendixUnknownQueue == null)
                                        {
                                            _appendixUnknownQueue = _sheets[_currentSheetIndex - 1].Pins.Where(p => p.Type == PinType.PhotoPin).SelectMany(pin => pin.Photos.Where(ph => ph.Status == PhotoStatus.Unknown).Select(ph => new PdfPhotoSlot { Pin = pin, Photo = ph, Status = PhotoStatus.Unknown })).ToList();
                                            if (_appendixUnknownQueue.Count == 0) _appendixUnknownQueue.Add(new PdfPhotoSlot { Pin = _sheets[_currentSheetIndex - 1].Pins.FirstOrDefault(p => p.Type == PinType.PhotoPin) ?? new Pin(), Photo = null, Status = PhotoStatus.Unknown });
                                        }

                                        if (_currentPhasePageIndex == 0)
                                        {
                                            RenderPunchListHeader(g, marginBounds, new PdfPhotoSlot { Pin = _appendixUnknownQueue.FirstOrDefault()?.Pin, Photo = null, Status = PhotoStatus.Unknown });
                                            _currentPhasePageIndex = 1;
                                            rendered = true;
                                        }
                                        else
                                        {
                                            int unknownIndex = _currentPhasePageIndex - 1;
                                            if (unknownIndex < Math.Max(1, (int)Math.Ceiling(_appendixUnknownQueue!.Count / 4.0)))
                                            {
                                                var chunk = _appendixUnknownQueue.Skip(unknownIndex * 4).Take(4).ToList();
                                                while (chunk.Count < 4) chunk.Add(new PdfPhotoSlot { Pin = _appendixUnknownQueue.FirstOrDefault(p => p.Pin != null)?.Pin ?? new Pin(), Photo = null, Status = PhotoStatus.Unknown });

                                                RenderPunchListRow(g, marginBounds, chunk[0], 1);
                                                rendered = true;

                                                for (int j = 0; j < 4; j++)
                                                {
                                                    int drawY = 180 + j * 380;
                                                    bool hasValidData = chunk[j].Photo != null ? 
                                                        !string.IsNullOrWhiteSpace(chunk[j].Photo!.Notes) || !string.IsNullOrWhiteSpace(chunk[j].Photo!.Description)
                                                        : (chunk[j].Pin != null && (!string.IsNullOrWhiteSpace(chunk[j].Pin!.NoteContent) || chunk[j].Pin!.Tasks.Count > 0));

                                                    if (hasValidData) RenderPhotoInfo(g, chunk[j], GetPunchId(_sheets[_currentSheetIndex - 1], chunk[j].Photo ?? new PlanPhoto(), chunk[j].Pin ?? new Pin()), 42, drawY);

                                                    string? imgPath = Path.Combine(_project.ProjectDirectory, chunk[j].Photo?.RelativePath ?? "");
                                                    if (string.IsNullOrEmpty(chunk[j].Photo?.RelativePath) || !File.Exists(imgPath)) imgPath = null;

                                                    RenderSinglePinPunchList(g, new Rectangle(marginBounds.Left + 42, marginBounds.Top + drawY + 175, 470, 185), imgPath, chunk[j].Status, chunk[j].Photo, chunk[j].Pin);
                                                }

                                                int punchPage = unknownIndex + 2;
                                                RenderFooter(g, marginBounds, _project, _sheets[_currentSheetIndex - 1], punchPage);

                                                _currentPhasePageIndex++;

                                                if (unknownIndex == Math.Max(1, (int)Math.Ceiling(_appendixUnknownQueue.Count / 4.0)) - 1)
                                                {
                                                    _handoverPinCount = _sheets[_currentSheetIndex - 1].Pins.Sum(p => p.Photos.Count(ph => ph.Status == PhotoStatus.Unknown));
                                                    _currentExportPhase = PdfExportPhase.OppositePartyPunchlist;
                                                    _currentPhasePageIndex = 0;
                                                }
                                            }
                                            else
                                            {
                                                // 不要空目录页或实勘现场数据
                                                _currentExportPhase = PdfExportPhase.OppositePartyPunchlist;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        _currentExportPhase = PdfExportPhase.OppositePartyPunchlist;
                                    }
                                    break;

                                case PdfExportPhase.OppositePartyPunchlist:
                                    rendered = false;
                                    break;
                            }

                            if (!rendered)
                            {
                                if (_currentSheetIndex < _sheets.Count)
                                {
                                    // 下一页
                                    _currentSheetIndex++;
                                    _currentExportPhase = PdfExportPhase.MeetingMinutes;
                                    _currentPhasePageIndex = 0;
                                    _projectTasks = new List<PlanTask>();
                                    _currentProjectTaskIndex = 0;
                                    _currentDispatchSeq = 1; // 切换图纸，符合复位要求(每个文件夹都从1开始)
                                    e.HasMorePages = true;
                                }
                                else
                                {
                                    e.HasMorePages = false;
                                }
                            }
                            else
                            {
                                e.HasMorePages = true;
                            }
                        }

                        _currentPageNumber++;
                    });

                    printDoc.Print();
                    return true;
                }
                finally
                {
                    if (printDoc != null) printDoc.Dispose();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show((LocalizationService.IsEnglish ? "Failed to generate PDF: " : "导出PDF失败: ") + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        private static Bitmap? GetAppIconBitmap()
        {
            if (bni != null) return bni;
            try
            {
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
                g.DrawString("专业施工平面图 • Zalroren Standard Delivery", fontTitle, brushTitle, x, startY + 1);

                List<string> parts = new List<string>();
                if (!string.IsNullOrWhiteSpace(project.Name))
                {
                    parts.Add("工程名称: " + project.Name);
                }
                if (!string.IsNullOrWhiteSpace(project.Category))
                {
                    parts.Add("工程项目: " + project.Category);
                }
                string subTitle = string.Join("  |  ", parts);
                g.DrawString(subTitle, fontSub, System.Drawing.Brushes.Gray, x, startY + 16);

                // 封面优雅细线条矢量标志排菱形边框
                int boxSize = 26;
                int logoX = bounds.Right - boxSize;
                int logoY = startY + 2;
                try
                {
                    using (Bitmap logoBmp = ThemeManager.RenderVELRAVELAppLogo(boxSize, boxSize))
                    {
                        g.DrawImage(logoBmp, logoX, logoY, boxSize, boxSize);
                    }
                }
                catch { }

                StringFormat brandSf = new StringFormat { Alignment = StringAlignment.Far };
                int rightEdge = logoX - 6;
                g.DrawString("PROPLANX", fontHeader, brushHeaderRed, (float)rightEdge, (float)(startY + 1), brandSf);
                g.DrawString("施工平面图纸系统", fontHeaderSub, brushHeaderGray, (float)rightEdge, (float)(startY + 16), brandSf);

                using (Pen pen = new Pen(Color.FromArgb(220, 225, 230), 0.8f))
                {
                    g.DrawLine(pen, bounds.Left, startY + 30, bounds.Right, startY + 30);
                }
            }
        }

        private static void RenderSheetBanner(Graphics g, Rectangle bounds, string seriesNo, ZalrorenProject project, FloorPlanSheet sheet, int pageNum, out int contentTop, string customHeaderText = "")
        {
            int startY = bounds.Top;
            int totalHeight = 60;
            contentTop = startY + totalHeight + 6;

            RenderBrandBanner(g, bounds, project, startY);

            using (var fontHeader = new System.Drawing.Font("Microsoft YaHei", 12, System.Drawing.FontStyle.Bold))
            using (var brushHeaderTitle = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(20, 60, 120)))
            {
                string displayHeader = string.IsNullOrWhiteSpace(customHeaderText) ? seriesNo : seriesNo + " " + customHeaderText;
                g.DrawString(displayHeader, fontHeader, brushHeaderTitle, bounds.Left, startY + 36);

                using (var pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(41, 128, 185), 1.5f))
                {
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
                    companyParts.Add("承建方: " + project.Contractor);
                }
                if (!string.IsNullOrWhiteSpace(project.Investor))
                {
                    companyParts.Add("发注方: " + project.Investor);
                }
                string companyInfo = companyParts.Count > 0 ? string.Join("  |  ", companyParts) : "© Zalroren 工程施工平面图系统导出";


                g.DrawString(companyInfo, fontFooter, footerBrush, bounds.Left, footerY + 3);

                var pinC = sheet.Pins.Count(p => p.Type == PinType.PhotoPin);
                string centerStr = string.IsNullOrEmpty(customCenterText) 
                    ? $"【{sheet.Name}】 总指挥 {pinC}"
                    : customCenterText;

                StringFormat footerSf = new StringFormat { Alignment = StringAlignment.Center };
                g.DrawString(centerStr, fontFooter, footerBrush, bounds.Left + bounds.Width / 2, footerY + 3, footerSf);

                StringFormat rightSf = new StringFormat { Alignment = StringAlignment.Far };
                g.DrawString($"导出时间: {DateTime.Now:yyyy年MM月dd日 HH:mm} | 页码 {pageNum}", fontFooter, footerBrush, bounds.Right, footerY + 3, rightSf);
            }
        }
    }
}
