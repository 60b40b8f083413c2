/*
 * Builds construction-progress workbooks with ClosedXML from a ZalrorenProject, and saves each to
 * a file path. ExportToExcel picks the floor-plan sheets to export, then writes a summary sheet,
 * one detail sheet per non-linked pin with an optional day-by-day Gantt area, and optional
 * per-floor sheets grouped by work type or by assignee. Meeting-minutes sheets from
 * WriteMeetingMinutesSheets are either placed at the front of that workbook or saved alone through
 * ExportMeetingMinutesToExcel. Every generated sheet name goes through the CreateValidSheetName
 * helpers, which share one name registry per workbook so that names fit the 31-character limit and
 * never repeat. FormatHeaderRow and FormatRow give all tables the same header and border styling.
 */
using ClosedXML.Excel;
using Zalroren.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zalroren.Services;

public class ExcelService
{
    // Overload using default export options
    public void ExportToExcel(ZalrorenProject project, string filePath)
    {
        ExportToExcel(project, filePath, new ExcelExportOptions());
    }

    /// <summary>
    /// Builds the full export in a fixed order and saves it once at the end. The order is: optional
    /// minutes sheets, the summary, then for each floor sheet its pin detail sheets followed by its
    /// grouped sheets. Nothing is written to disk until SaveAs, so an exception part way through
    /// leaves no file.
    /// </summary>
    public void ExportToExcel(ZalrorenProject project, string filePath, ExcelExportOptions options)
    {
        // Determine which sheets to export
        List<FloorPlanSheet> sheetsToExport;
        // Precedence: a non-empty SelectedSheets list wins. Otherwise, when ExportAllSheets is
        // false, only TargetSheet is exported, or the project's ActiveSheet when TargetSheet is
        // null. Otherwise every project sheet is exported.
        if (options.SelectedSheets != null && options.SelectedSheets.Count > 0)
            sheetsToExport = options.SelectedSheets;
        else if (!options.ExportAllSheets)
            sheetsToExport = new List<FloorPlanSheet> { options.TargetSheet ?? project.ActiveSheet };
        else
            sheetsToExport = project.Sheets;

        // If meeting minutes are enabled without general report, export ONLY the minutes sheets
        if (options.MeetingMinutesOptions != null
            && options.MeetingMinutesOptions.Enabled
            && !options.IncludeGeneralReport)
        {
            // Minutes-only mode saves a separate workbook and returns early, so no summary, detail
            // or grouped sheets are produced.
            ExportMeetingMinutesToExcel(project, filePath, options.MeetingMinutesOptions, sheetsToExport);
            return;
        }

        // The using declaration disposes the workbook when the method returns, after SaveAs has
        // run.
        using var workbook = new XLWorkbook();

        // 0. Write meeting minutes sheets first (at the beginning)
        if (options.MeetingMinutesOptions?.Enabled == true)
        {
            // Adding the minutes sheets before the registry is created still keeps their fixed
            // names from being reused, because CreateValidSheetName also checks
            // workbook.Worksheets.
            WriteMeetingMinutesSheets(workbook, project, options.MeetingMinutesOptions, sheetsToExport);
        }

        // Registry of sheet names already handed out, compared case-insensitively. It is passed by
        // ref to every CreateValidSheetName call, together with the workbook, so that each later
        // name is made unique against both.
        var sheetNames = (used: new HashSet<string>(StringComparer.OrdinalIgnoreCase), workbook: workbook);

        // 1. Create Summary Sheet
        var summarySheet = workbook.Worksheets.Add(CreateValidSheetName("Báo cáo Tổng kết", ref sheetNames));
        summarySheet.Cell(1,1).Value = "BÁO CÁO TỔNG KẾT TIẾN ĐỘ THI CÔNG - " + project.Name;
        summarySheet.Cell(1,1).Style.Font.SetFontSize(16).Font.SetBold().Font.SetFontColor(XLColor.FromArgb(41, 128, 185));
        // Blank or null category, contractor and investor are each shown as "N/A". The export date
        // comes from the local clock in dd/MM/yyyy form.
        summarySheet.Cell(2,1).Value = $"Lĩnh vực: {(string.IsNullOrEmpty(project.Category) ? "N/A" : project.Category)} | Nhà thầu: {(string.IsNullOrEmpty(project.Contractor) ? "N/A" : project.Contractor)} | Chủ đầu tư: {(string.IsNullOrEmpty(project.Investor) ? "N/A" : project.Investor)} | Ngày xuất: {DateTime.Now:dd/MM/yyyy}";
        summarySheet.Cell(2,1).Style.Font.SetItalic().Font.SetFontSize(9.5);

        // The header row is row 4, which leaves row 3 empty between the info line and the table.
        int currentRow = 4;
        string[] headers = { "STT", "Mặt bằng/Tầng", "Số lượng công việc", "Tiến độ trung bình (%)", "Ngày bắt đầu sớm nhất", "Ngày kết thúc muộn nhất" };
        for (int i = 0; i < headers.Length; i++)
        {
            summarySheet.Cell(currentRow, i + 1).Value = headers[i];
        }
        FormatHeaderRow(summarySheet.Range(currentRow, 1, currentRow, headers.Length));

        // The counter runs across all exported floor sheets, so numbering does not restart per
        // floor. The detail loop below walks the same pins in the same order, so its stt values
        // match these numbers.
        int sttCounter = 1;
        foreach (var sheet in sheetsToExport)
        {
            // Linked pins are left out here, in the detail sheets and in the grouped sheets alike.
            foreach (var pin in sheet.Pins.Where(p => !p.IsLinked))
            {
                currentRow++;
                summarySheet.Cell(currentRow, 1).Value = sttCounter++;
                summarySheet.Cell(currentRow, 2).Value = pin.Name;
                summarySheet.Cell(currentRow, 3).Value = pin.Tasks.Count;
                // Written as text with a percent sign, so the cell is a string rather than a
                // number Excel can sum.
                summarySheet.Cell(currentRow, 4).Value = $"{pin.AverageProgress}%";
                
                // Effective dates come from each task's GetEffectiveStartDate/GetEffectiveEndDate,
                // given the pin's whole task list. Tasks that return null are dropped before
                // Min/Max, which throw on empty sequences.
                var effStartDates = pin.Tasks.Select(d => d.GetEffectiveStartDate(pin.Tasks)).Where(d => d.HasValue).Select(d => d!.Value).ToList();
                var effEndDates = pin.Tasks.Select(d => d.GetEffectiveEndDate(pin.Tasks)).Where(d => d.HasValue).Select(d => d!.Value).ToList();
                
                // The earliest effective start and the latest effective end, or "N/A" when no task
                // has one. The dates are written as text, not as Excel dates.
                summarySheet.Cell(currentRow, 5).Value = effStartDates.Count > 0 ? effStartDates.Min().ToString("dd/MM/yyyy") : "N/A";
                summarySheet.Cell(currentRow, 6).Value = effEndDates.Count > 0 ? effEndDates.Max().ToString("dd/MM/yyyy") : "N/A";
                FormatRow(summarySheet.Range(currentRow, 1, currentRow, headers.Length));
                summarySheet.Cell(currentRow, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                summarySheet.Cell(currentRow, 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                summarySheet.Cell(currentRow, 4).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                summarySheet.Cell(currentRow, 5).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                summarySheet.Cell(currentRow, 6).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            }
        }
        summarySheet.Columns(1, headers.Length).AdjustToContents();

        // 2. Create Detailed Sheets for each floor
        int stt = 1;
        // Second pass over the same pins. Each non-linked pin gets its own sheet, and stt numbers
        // the pins in the same order the summary used.
        foreach (var sheet in sheetsToExport)
        {
            foreach (var pin in sheet.Pins.Where(p => !p.IsLinked))
            {
                // Pin names are sanitised and made unique. Two pins named "A" on different floors
                // become "A" and "A (2)".
                string sName = CreateValidSheetName(pin.Name, ref sheetNames);
                var detailSheet = workbook.Worksheets.Add(sName);

                detailSheet.Cell(1,1).Value = "CHI TIẾT CÔNG TÁC CỦA VỊ TRÍ: " + pin.Name;
                detailSheet.Cell(1,1).Style.Font.SetBold().Font.SetFontSize(14).Font.SetFontColor(XLColor.FromArgb(41, 128, 185));
                detailSheet.Cell(2,1).Value = $"Tầng: {sheet.Name} | Tiến độ: {pin.AverageProgress}% | Số lượng công việc: {pin.Tasks.Count}";
                detailSheet.Cell(2,1).Style.Font.SetItalic();

                // Despite its name, this is the row index of the table header (row 4). The Gantt
                // title goes on the row just above it.
                int colIndex = 4;
                // The column set is decided per pin. STT and title are always present, and every
                // other column appears only when the pin does not report it hidden. Each entry
                // carries its header text, whether its data is centred, and a getter that turns a
                // task into the cell text.
                var columnHeaders = new List<(string Id, string Header, bool Center, Func<TaskItem, string> Getter)>
                {
                    ("STT", "STT", true, d => "N/A"),
                    ("title", "Tên công việc", false, d => d.Title)
                };
                if (!pin.IsColumnHidden("workType"))
                    columnHeaders.Add(("workType", "Loại công việc", false, d => d.WorkType));
                if (!pin.IsColumnHidden("assignee"))
                    columnHeaders.Add(("assignee", "Người đảm nhiệm", false, d => d.Assignee));
                if (!pin.IsColumnHidden("status"))
                    columnHeaders.Add(("status", "Trạng thái", true, d => d.Status));
                if (!pin.IsColumnHidden("startDate"))
                    columnHeaders.Add(("startDate", "Ngày bắt đầu", true, d => d.GetEffectiveStartDate(pin.Tasks)?.ToString("dd/MM/yyyy") ?? "N/A"));
                if (!pin.IsColumnHidden("duration"))
                    columnHeaders.Add(("duration", "Số ngày", true, d => d.DurationDays?.ToString() ?? "N/A"));
                if (!pin.IsColumnHidden("endDate"))
                    columnHeaders.Add(("endDate", "Ngày kết thúc", true, d => d.GetEffectiveEndDate(pin.Tasks)?.ToString("dd/MM/yyyy") ?? "N/A"));
                // Shows the predecessor as "STT" plus its 1-based position in this pin's task list
                // and its title. The position is not the "stt.local" label printed in column 1.
                // The result is "N/A" when there is no predecessor id or no task in this pin has
                // that id.
                if (!pin.IsColumnHidden("predecessor"))
                    columnHeaders.Add(("predecessor", "Công việc trước", true, d =>
                    {
                        if (d.PredecessorTaskId.HasValue)
                        {
                            var predecessor = pin.Tasks.Find(t => t.Id == d.PredecessorTaskId.Value);
                            if (predecessor != null)
                                return $"STT{pin.Tasks.IndexOf(predecessor) + 1}. {predecessor.Title}";
                        }
                        return "N/A";
                    }));
                if (!pin.IsColumnHidden("totalQty"))
                    columnHeaders.Add(("totalQty", "Tổng khối lượng", true, d => d.TotalQuantity));
                if (!pin.IsColumnHidden("actualQty"))
                    columnHeaders.Add(("actualQty", "Khối lượng thực tế", true, d => d.ActualQuantity));
                if (!pin.IsColumnHidden("workforce"))
                    columnHeaders.Add(("workforce", "Lực lượng lao động", false, d => d.Workforce));
                if (!pin.IsColumnHidden("method"))
                    columnHeaders.Add(("method", "Giải pháp thi công", false, d => d.Method));
                if (!pin.IsColumnHidden("material"))
                    columnHeaders.Add(("material", "Vật tư", false, d => d.Material));
                if (!pin.IsColumnHidden("design"))
                    columnHeaders.Add(("design", "Thông số thiết kế", false, d => d.DesignSpec));
                if (!pin.IsColumnHidden("supervisor"))
                    columnHeaders.Add(("supervisor", "Giám sát thi công", false, d => d.Supervisor));
                if (!pin.IsColumnHidden("notes"))
                    columnHeaders.Add(("notes", "Ghi chú", false, d => d.Notes));
                if (!pin.IsColumnHidden("review"))
                    columnHeaders.Add(("review", "Đánh giá sau văn phòng", false, d => d.Review));

                // Headers are written left to right in list order, so the position of each column
                // depends on which earlier columns are hidden.
                for (int i = 0; i < columnHeaders.Count; i++)
                {
                    detailSheet.Cell(colIndex, i + 1).Value = columnHeaders[i].Header;
                }
                FormatHeaderRow(detailSheet.Range(colIndex, 1, colIndex, columnHeaders.Count));

                DateTime? minDate = null;
                DateTime? maxDate = null;
                // One empty column separates the table from the Gantt area. With all 18 columns
                // shown the table ends at column 18 and the first day column is 20.
                int ganttStartCol = columnHeaders.Count + 2;

                // Calculate Gantt limits
                if (options.IncludeGantt && pin.Tasks.Count > 0)
                {
                    // The Gantt span runs from the earliest effective start to the latest
                    // effective end. It is only computed when Gantt is requested and at least one
                    // start and one end exist.
                    var tasksStarts = pin.Tasks.Select(d => d.GetEffectiveStartDate(pin.Tasks)).Where(d => d.HasValue).Select(d => d!.Value).ToList();
                    var tasksEnds = pin.Tasks.Select(d => d.GetEffectiveEndDate(pin.Tasks)).Where(d => d.HasValue).Select(d => d!.Value).ToList();
                    if (tasksStarts.Count > 0 && tasksEnds.Count > 0)
                    {
                        minDate = tasksStarts.Min();
                        maxDate = tasksEnds.Max();

                        // Cap range to maximum 120 days (4 months)
                        if ((maxDate.Value - minDate.Value).TotalDays > 120)
                        {
                            // Spans longer than 120 days end at the start plus 120 days. Later
                            // days are not drawn, so the area is at most 121 day columns wide.
                            maxDate = minDate.Value.AddDays(120);
                        }
                    }
                }

                // The day count is inclusive and compares calendar dates only. For example, 01/03
                // to 05/03 gives 4 + 1 = 5 columns. A reversed or missing range gives 0, and then
                // no Gantt header or bars are drawn.
                int totalGanttDays = (minDate != null && maxDate != null && maxDate >= minDate) 
                    ? (int)((maxDate.Value.Date - minDate.Value.Date).TotalDays) + 1 
                    : 0;

                if (totalGanttDays > 0)
                {
                    // The title sits on row 3 above the first day column. It shows the range after
                    // the 120-day cap.
                    detailSheet.Cell(colIndex - 1, ganttStartCol).Value = $"BIỂU ĐỒ GANTT ({minDate!.Value:dd/MM/yyyy} - {maxDate!.Value:dd/MM/yyyy})";
                    detailSheet.Cell(colIndex - 1, ganttStartCol).Style.Font.SetBold().Font.SetFontSize(9.5);
                    
                    for (int dayIdx = 0; dayIdx < totalGanttDays; dayIdx++)
                    {
                        var cDate = minDate.Value.AddDays(dayIdx);
                        int cCol = ganttStartCol + dayIdx;
                        var cell = detailSheet.Cell(colIndex, cCol);
                        cell.Value = cDate.ToString("dd/MM");
                        cell.Style.Font.SetFontSize(7.5).Font.SetBold().Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        
                        // Highlight Sundays
                        var dayOfWeek = cDate.DayOfWeek;
                        // Sundays get a red header fill, and all other days a dark blue-grey one.
                        XLColor headColor = (dayOfWeek == DayOfWeek.Sunday) ? XLColor.FromArgb(231, 76, 60) : XLColor.FromArgb(52, 73, 94);
                        cell.Style.Fill.SetBackgroundColor(headColor);
                        cell.Style.Font.SetFontColor(XLColor.White);
                        // The fixed narrow width keeps the day columns compact. The later
                        // AdjustToContents loop only touches the table columns, so these widths
                        // stay.
                        detailSheet.Column(cCol).Width = 3.6;
                    }
                }

                // Task rows start directly under the header row, one row per task in list order,
                // child tasks included.
                int dataRow = colIndex;
                int localStt = 1;
                foreach (var task in pin.Tasks)
                {
                    dataRow++;
                    for (int i = 0; i < columnHeaders.Count; i++)
                    {
                        if (i == 0)
                        {
                            // Column 1 is written here rather than through the STT getter. It is
                            // labelled "{pin number}.{task number}", so the third task of the
                            // second pin reads "2.3".
                            detailSheet.Cell(dataRow, 1).Value = $"{stt}.{localStt}";
                            localStt++;
                        }
                        else
                        {
                            detailSheet.Cell(dataRow, i + 1).Value = columnHeaders[i].Getter(task);
                        }
                        if (columnHeaders[i].Center)
                            detailSheet.Cell(dataRow, i + 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                    }
                    // Borders cover the table columns only. Gantt cells get their own hairline
                    // borders below.
                    FormatRow(detailSheet.Range(dataRow, 1, dataRow, columnHeaders.Count));

                    // Gantt Bar color coding
                    var tStart = task.GetEffectiveStartDate(pin.Tasks);
                    var tEnd = task.GetEffectiveEndDate(pin.Tasks);
                    // Bars need a Gantt area and both effective dates on the task. Tasks missing
                    // either date get no bar.
                    if (totalGanttDays > 0 && tStart.HasValue && tEnd.HasValue)
                    {
                        // Offsets are whole days from the Gantt start. A task starting on the
                        // first Gantt day and ending two days later has offsets 0 and 2, which
                        // fill three cells.
                        int startOffset = (int)((tStart.Value.Date - minDate!.Value.Date).TotalDays);
                        int endOffset = (int)((tEnd.Value.Date - minDate.Value.Date).TotalDays);
                        
                        // Clamping keeps bars inside the drawn columns. A task running past the
                        // cap is cut at the last column, and one lying wholly after it collapses
                        // onto that last column. An end before the start leaves the loop empty.
                        startOffset = Math.Clamp(startOffset, 0, totalGanttDays - 1);
                        endOffset = Math.Clamp(endOffset, 0, totalGanttDays - 1);

                        // An empty HexColor falls back to green. The colour is parsed as HTML
                        // colour text and only its RGB parts are kept, so any alpha value is
                        // dropped.
                        var fillColor = System.Drawing.ColorTranslator.FromHtml(string.IsNullOrEmpty(task.HexColor) ? "#2ecc71" : task.HexColor);
                        XLColor xlFill = XLColor.FromArgb(fillColor.R, fillColor.G, fillColor.B);

                        for (int dayIdx = startOffset; dayIdx <= endOffset; dayIdx++)
                        {
                            int tCol = ganttStartCol + dayIdx;
                            var cell = detailSheet.Cell(dataRow, tCol);
                            cell.Style.Fill.SetBackgroundColor(xlFill);
                            cell.Style.Border.SetTopBorder(XLBorderStyleValues.Hair);
                            cell.Style.Border.SetBottomBorder(XLBorderStyleValues.Hair);
                        }
                    }
                }

                // Only the table columns are auto-sized, so the Gantt day columns keep their
                // narrow width.
                for (int i = 1; i <= columnHeaders.Count; i++)
                {
                    detailSheet.Column(i).AdjustToContents();
                }
                // Moves to the next pin number, so numbering continues across floor sheets.
                stt++;
            }

            // Grouped by Jobs / Task Types Sheets
            if (options.GroupByWorkType)
            {
                // A grouped sheet is only created when this floor has at least one non-linked pin
                // with tasks. Otherwise the sheet would have a title but no rows.
                bool hasAnyPins = sheet.Pins.Any(p => !p.IsLinked && p.Tasks.Count > 0);
                if (hasAnyPins)
                {
                    // With a single exported floor the plain name is used. Otherwise the floor
                    // name is shortened so the suffix still fits in 31 characters. Either way the
                    // name is then made unique against the registry.
                    string suffix = (sheetsToExport.Count == 1) ? "Cong viec" : CreateValidSheetNameWithSuffix(sheet.Name, " Cong viec");
                    string initialName = CreateValidSheetName(suffix, ref sheetNames);
                    var jobsSheet = workbook.Worksheets.Add(initialName);

                    jobsSheet.Cell(1, 1).Value = "PHÂN LOẠI CÔNG VIỆC THEO NHIỆM VỤ THỰC HIỆN - TẦNG " + sheet.Name.ToUpper();
                    jobsSheet.Cell(1, 1).Style.Font.SetFontSize(14).Font.SetBold().Font.SetFontColor(XLColor.FromArgb(22, 160, 133));
                    jobsSheet.Cell(2, 1).Value = $"Dự án: {project.Name} | Tầng: {sheet.Name} | Ngày xuất: {DateTime.Now:dd/MM/yyyy}";
                    jobsSheet.Cell(2, 1).Style.Font.SetItalic();

                    // Collects every task from the floor's non-linked pins, keeping the owning pin
                    // so its name and task list stay available per row.
                    var types = new List<(Pin pin, TaskItem task)>();
                    foreach (var pin in sheet.Pins.Where(p => !p.IsLinked))
                    {
                        foreach (var task in pin.Tasks)
                        {
                            types.Add((pin, task));
                        }
                    }

                    // Groups by trimmed work type, and tasks with a blank type go to "Khác".
                    // Grouping is case-sensitive, so "Sơn" and "sơn" form separate groups. "Khác"
                    // is forced last, and the other groups are sorted by key.
                    var grouped = types
                        .GroupBy(x => string.IsNullOrWhiteSpace(x.task.WorkType) ? "Khác" : x.task.WorkType.Trim())
                        .OrderBy(g => g.Key == "Khác" ? 1 : 0)
                        .ThenBy(g => g.Key);

                    // Each group writes a merged banner row, then its own header row, then one row
                    // per task.
                    int row = 4;
                    string[] taskHeaders = {"STT", "Định vị", "Tên công việc", "Người đảm nhiệm", "Ngày bắt đầu", "Số ngày", "Ngày kết thúc", "Trạng thái", "Ghi chú"};
                    foreach (var group in grouped)
                    {
                        var groupRange = jobsSheet.Range(row, 1, row, taskHeaders.Length);
                        groupRange.Merge();
                        var groupCell = groupRange.Cell(1, 1);
                        groupCell.Value = $"LOẠI CÔNG VIỆC: {group.Key.ToUpper()} ({group.Count()} CÔNG VIỆC)";
                        groupRange.Style.Font.SetBold().Font.SetFontSize(11);
                        groupRange.Style.Fill.SetBackgroundColor(XLColor.FromArgb(26, 188, 156));
                        groupRange.Style.Font.SetFontColor(XLColor.White);
                        row++;

                        for (int h = 0; h < taskHeaders.Length; h++)
                        {
                            jobsSheet.Cell(row, h + 1).Value = taskHeaders[h];
                        }
                        // Group headers use a green fill instead of FormatHeaderRow's default
                        // blue.
                        FormatHeaderRow(jobsSheet.Range(row, 1, row, taskHeaders.Length), XLColor.FromArgb(22, 160, 133));

                        // Numbering restarts at 1 in every group.
                        int localStt = 1;
                        foreach (var item in group)
                        {
                            row++;
                            jobsSheet.Cell(row, 1).Value = localStt++;
                            jobsSheet.Cell(row, 2).Value = item.pin.Name;
                            jobsSheet.Cell(row, 3).Value = item.task.Title;
                            jobsSheet.Cell(row, 4).Value = item.task.Assignee;
                            // Effective dates are resolved against the task's own pin list, which
                            // is why the pin is kept with each task.
                            var tStart = item.task.GetEffectiveStartDate(item.pin.Tasks);
                            var tEnd = item.task.GetEffectiveEndDate(item.pin.Tasks);
                            jobsSheet.Cell(row, 5).Value = tStart?.ToString("dd/MM/yyyy") ?? "N/A";
                            jobsSheet.Cell(row, 6).Value = item.task.DurationDays?.ToString() ?? "N/A";
                            jobsSheet.Cell(row, 7).Value = tEnd?.ToString("dd/MM/yyyy") ?? "N/A";
                            jobsSheet.Cell(row, 8).Value = item.task.Status;
                            jobsSheet.Cell(row, 9).Value = item.task.Notes;
                            
                            FormatRow(jobsSheet.Range(row, 1, row, taskHeaders.Length));
                            jobsSheet.Cell(row, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                            jobsSheet.Cell(row, 5).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                            jobsSheet.Cell(row, 6).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                            jobsSheet.Cell(row, 7).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                            jobsSheet.Cell(row, 8).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        }
                        // After the last task row, moving two rows leaves one blank row before the
                        // next group's banner.
                        row += 2; // Gap
                    }
                    jobsSheet.Columns(1, taskHeaders.Length).AdjustToContents();
                }
            }

            if (options.GroupByAssignee)
            {
                // Same structure as the work-type sheet, but grouped by assignee, with orange
                // styling and work type shown in place of assignee.
                bool hasAnyPins = sheet.Pins.Any(p => !p.IsLinked && p.Tasks.Count > 0);
                if (hasAnyPins)
                {
                    // The " People" suffix is fitted to the floor name the same way as " Cong
                    // viec", unless only one floor is exported.
                    string suffix = (sheetsToExport.Count == 1) ? "People" : CreateValidSheetNameWithSuffix(sheet.Name, " People");
                    string initialName = CreateValidSheetName(suffix, ref sheetNames);
                    var peopleSheet = workbook.Worksheets.Add(initialName);

                    peopleSheet.Cell(1, 1).Value = "PHÂN LOẠI CÔNG VIỆC THEO NHÔM NGƯỜI THỰC HIỆN - TẦNG " + sheet.Name.ToUpper();
                    peopleSheet.Cell(1, 1).Style.Font.SetFontSize(14).Font.SetBold().Font.SetFontColor(XLColor.FromArgb(230, 126, 34));
                    peopleSheet.Cell(2, 1).Value = $"Dự án: {project.Name} | Tầng: {sheet.Name} | Ngày xuất: {DateTime.Now:dd/MM/yyyy}";
                    peopleSheet.Cell(2, 1).Style.Font.SetItalic();

                    var peopleTypes = new List<(Pin pin, TaskItem task)>();
                    foreach (var pin in sheet.Pins.Where(p => !p.IsLinked))
                    {
                        foreach (var task in pin.Tasks)
                        {
                            peopleTypes.Add((pin, task));
                        }
                    }

                    // Blank assignees are grouped under "Chua phan cong", which is sorted last.
                    // Trimming merges names that differ only in outer spaces, but not names that
                    // differ in case.
                    var peopleGrouped = peopleTypes
                        .GroupBy(x => string.IsNullOrWhiteSpace(x.task.Assignee) ? "Chua phan cong" : x.task.Assignee.Trim())
                        .OrderBy(g => g.Key == "Chua phan cong" ? 1 : 0)
                        .ThenBy(g => g.Key);

                    int row = 4;
                    string[] taskHeaders = { "STT", "Định vị", "Loại công việc", "Tên công việc", "Ngày bắt đầu", "Số ngày", "Ngày kết thúc", "Trạng thái", "Ghi chú" };
                    foreach (var group in peopleGrouped)
                    {
                        var groupRange = peopleSheet.Range(row, 1, row, taskHeaders.Length);
                        groupRange.Merge();
                        var groupCell = groupRange.Cell(1, 1);
                        groupCell.Value = $"NGƯỜI ĐẢM NHIỆM: {group.Key.ToUpper()} ({group.Count()} CÔNG VIỆC)";
                        groupRange.Style.Font.SetBold().Font.SetFontSize(11);
                        groupRange.Style.Fill.SetBackgroundColor(XLColor.FromArgb(243, 156, 18));
                        groupRange.Style.Font.SetFontColor(XLColor.White);
                        row++;

                        for (int h = 0; h < taskHeaders.Length; h++)
                        {
                            peopleSheet.Cell(row, h + 1).Value = taskHeaders[h];
                        }
                        FormatHeaderRow(peopleSheet.Range(row, 1, row, taskHeaders.Length), XLColor.FromArgb(211, 84, 0));

                        int localStt = 1;
                        foreach (var item in group)
                        {
                            row++;
                            peopleSheet.Cell(row, 1).Value = localStt++;
                            peopleSheet.Cell(row, 2).Value = item.pin.Name;
                            peopleSheet.Cell(row, 3).Value = item.task.WorkType;
                            peopleSheet.Cell(row, 4).Value = item.task.Title;
                            var tStart = item.task.GetEffectiveStartDate(item.pin.Tasks);
                            var tEnd = item.task.GetEffectiveEndDate(item.pin.Tasks);
                            peopleSheet.Cell(row, 5).Value = tStart?.ToString("dd/MM/yyyy") ?? "N/A";
                            peopleSheet.Cell(row, 6).Value = item.task.DurationDays?.ToString() ?? "N/A";
                            peopleSheet.Cell(row, 7).Value = tEnd?.ToString("dd/MM/yyyy") ?? "N/A";
                            peopleSheet.Cell(row, 8).Value = item.task.Status;
                            peopleSheet.Cell(row, 9).Value = item.task.Notes;

                            FormatRow(peopleSheet.Range(row, 1, row, taskHeaders.Length));
                            peopleSheet.Cell(row, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                            peopleSheet.Cell(row, 5).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                            peopleSheet.Cell(row, 6).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                            peopleSheet.Cell(row, 7).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                            peopleSheet.Cell(row, 8).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        }
                        row += 2; // Gap
                    }
                    peopleSheet.Columns(1, taskHeaders.Length).AdjustToContents();
                }
            }
        }

        // Writes the whole workbook, including any minutes sheets added at the start.
        workbook.SaveAs(filePath);
    }

    /// <summary>
    /// Header style: bold white text on a fill (blue unless bg is given), centred, with thin
    /// borders inside and around the range.
    /// </summary>
    private static void FormatHeaderRow(IXLRange range, XLColor? bg = null)
    {
        range.Style.Font.SetBold();
        range.Style.Fill.SetBackgroundColor(bg ?? XLColor.FromArgb(41, 128, 185));
        range.Style.Font.SetFontColor(XLColor.White);
        range.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
        range.Style.Border.SetOutsideBorder(XLBorderStyleValues.Thin);
        range.Style.Border.SetInsideBorder(XLBorderStyleValues.Thin);
    }

    /// <summary>
    /// Data rows only get hairline borders. Fill, font and alignment are left to the callers.
    /// </summary>
    private static void FormatRow(IXLRange range)
    {
        range.Style.Border.SetOutsideBorder(XLBorderStyleValues.Hair);
        range.Style.Border.SetInsideBorder(XLBorderStyleValues.Hair);
    }

    // ── Meeting Minutes Export ──────────────────────

    public void ExportMeetingMinutesToExcel(ZalrorenProject project, string filePath, MeetingMinutesOptions options, List<FloorPlanSheet>? selectedSheets = null)
    {
        // A fresh workbook holding only the two minutes sheets. The sheet names are fixed, so
        // WriteMeetingMinutesSheets can run only once per workbook.
        using var workbook = new XLWorkbook();
        // A null or empty selection falls back to every project sheet.
        var sheetsToExport = selectedSheets != null && selectedSheets.Count > 0 ? selectedSheets : project.Sheets;
        WriteMeetingMinutesSheets(workbook, project, options, sheetsToExport);
        workbook.SaveAs(filePath);
    }

    /// <summary>
    /// Writes the attendance sheet and the minutes sheet with fixed names "ATTENDANCE" and
    /// "MINUTES". Adding a sheet with a name the workbook already has fails, so callers start from
    /// a workbook without them. Both sheets are set up for A4 portrait printing.
    /// </summary>
    private void WriteMeetingMinutesSheets(XLWorkbook workbook, ZalrorenProject project, MeetingMinutesOptions mo, List<FloorPlanSheet> sheets)
    {
        // --- Sheet 1: ATTENDANCE (Danh sách người tham gia) ---
        var ws1 = workbook.Worksheets.Add("ATTENDANCE");
        ws1.PageSetup.PaperSize = XLPaperSize.A4Paper;
        ws1.PageSetup.PageOrientation = XLPageOrientation.Portrait;

        // The project name in the minutes options overrides the project's own name unless it is
        // blank. The same value is reused in the minutes title.
        var projectName = string.IsNullOrWhiteSpace(mo.ProjectName) ? project.Name : mo.ProjectName;
        ws1.Cell("A1").Value = "CÔNG TRÌNH: " + projectName;
        ws1.Cell("A1").Style.Font.SetBold().Font.SetFontSize(11);
        ws1.Range("A1:G1").Merge().Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);

        // Date, time, meeting number and type are printed exactly as stored in the options, with
        // no formatting.
        var info = $"CUỘC HỌP: {mo.MeetingType}    NGÀY: {mo.MeetingDate}   GIỜ: {mo.MeetingTime}   LẦN: {mo.MeetingNumber}";
        ws1.Cell("A2").Value = info;
        ws1.Cell("A2").Style.Font.SetItalic().Font.SetFontSize(9);
        ws1.Range("A2:G2").Merge().Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);

        ws1.Cell("A3").Value = "DANH SÁCH THÀNH PHẦN THAM GIA";
        ws1.Cell("A3").Style.Font.SetBold().Font.SetFontSize(14).Font.SetFontColor(XLColor.FromArgb(41, 128, 185));
        ws1.Range("A3:G3").Merge().Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);

        // The attendance header is on row 6, so rows 4 and 5 stay empty under the title.
        int r = 6;
        var attHeaders = new[] { "TT", "TÊN CÔNG TÁC/THÀNH PHẦN", "HỌ TÊN", "CHỨC VỤ", "CÓ MẶT", "VẮNG MẶT", "MỜI" };
        for (int i = 0; i < attHeaders.Length; i++) ws1.Cell(r, i + 1).Value = attHeaders[i];
        FormatHeaderRow(ws1.Range(r, 1, r, attHeaders.Length));

        r++;
        // Always writes 24 numbered rows. Rows past the attendee count stay blank for handwriting,
        // and attendees beyond the 24th are not written.
        for (int i = 0; i < 24; i++)
        {
            ws1.Cell(r, 1).Value = i + 1;
            if (i < mo.Attendees.Count)
            {
                var att = mo.Attendees[i];
                ws1.Cell(r, 2).Value = att.Organization;
                ws1.Cell(r, 3).Value = att.FullName;
                ws1.Cell(r, 4).Value = att.Role;
                // Status is matched exactly. Present marks column 5, absent marks column 6, and
                // any other value, including null, marks the invited column 7.
                if (att.Status == "CÓ MẶT") ws1.Cell(r, 5).Value = "X";
                else if (att.Status == "VẮNG MẶT") ws1.Cell(r, 6).Value = "X";
                else ws1.Cell(r, 7).Value = "X";
            }
            FormatRow(ws1.Range(r, 1, r, attHeaders.Length));
            ws1.Cell(r, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            ws1.Cell(r, 5).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            ws1.Cell(r, 6).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            ws1.Cell(r, 7).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            // The fixed row height and the column widths below keep the form's layout independent
            // of its content.
            ws1.Row(r).Height = 22;
            r++;
        }

        ws1.Column(1).Width = 6;
        ws1.Column(2).Width = 22;
        ws1.Column(3).Width = 28;
        ws1.Column(4).Width = 20;
        ws1.Column(5).Width = 7;
        ws1.Column(6).Width = 7;
        ws1.Column(7).Width = 7;

        // --- Sheet 2: MINUTES (Nội dung biên bản họp) ---
        var ws2 = workbook.Worksheets.Add("MINUTES");
        ws2.PageSetup.PaperSize = XLPaperSize.A4Paper;
        ws2.PageSetup.PageOrientation = XLPageOrientation.Portrait;

        // The meeting type is appended only when it is not blank, unlike the attendance info line,
        // which always includes it.
        string title = $"CÔNG TRÌNH: {projectName}    NGÀY: {mo.MeetingDate}   LẦN: {mo.MeetingNumber}";
        if (!string.IsNullOrWhiteSpace(mo.MeetingType)) title += $"   CUỘC HỌP: {mo.MeetingType}";

        ws2.Cell("A1").Value = title;
        ws2.Cell("A1").Style.Font.SetBold().Font.SetFontSize(10);
        ws2.Range("A1:E1").Merge().Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);

        ws2.Cell("A2").Value = $"Mẫu biểu: {mo.FormCode}     Số soát xét: {mo.Revision}     Địa điểm: {mo.Location}";
        ws2.Cell("A2").Style.Font.SetItalic().Font.SetFontSize(8.5);
        ws2.Range("A2:E2").Merge().Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);

        // The minutes table header is on row 4, and row 3 stays empty.
        int sr = 4;
        var mHeaders = new[] { "TT", "NỘI DUNG THẢO LUẬN / CÔNG VIỆC", "NGƯỜI THỰC HIỆN", "HẠN CHÓT", "TRẠNG THÁI" };
        for (int i = 0; i < mHeaders.Length; i++) ws2.Cell(sr, i + 1).Value = mHeaders[i];
        FormatHeaderRow(ws2.Range(sr, 1, sr, mHeaders.Length));

        sr++;
        // Each floor sheet opens with a merged, shaded band naming it. Group numbering restarts at
        // 1 inside each floor.
        foreach (var sheet in sheets)
        {
            ws2.Cell(sr, 1).Value = "📍 VỊ TRÍ: " + sheet.Name.ToUpperInvariant();
            ws2.Range(sr, 1, sr, mHeaders.Length).Merge();
            ws2.Cell(sr, 1).Style.Font.SetBold().Font.SetFontSize(10);
            ws2.Cell(sr, 1).Style.Fill.SetBackgroundColor(XLColor.FromArgb(235, 240, 248));
            ws2.Cell(sr, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
            FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
            sr++;

            // ByLocation makes one group per non-linked pin. Every other mode uses the flat
            // grouping in the else branch.
            if (mo.GroupBy == MeetingGroupMode.ByLocation)
            {
                int groupIdx = 1;
                foreach (var pin in sheet.Pins.Where(p => !p.IsLinked))
                {
                    // Before every group except the first, a merged, lightly shaded separator row
                    // is inserted.
                    if (groupIdx > 1)
                    {
                        ws2.Cell(sr, 1).Value = "";
                        ws2.Range(sr, 1, sr, mHeaders.Length).Merge();
                        ws2.Cell(sr, 1).Style.Fill.SetBackgroundColor(XLColor.FromArgb(250, 250, 250));
                        FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                        sr++;
                    }

                    // The group row puts the group number in column 1 and merges columns 2 to 5
                    // for the pin name.
                    ws2.Cell(sr, 1).Value = $"{groupIdx}";
                    ws2.Cell(sr, 1).Style.Font.SetBold();
                    ws2.Cell(sr, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);

                    ws2.Cell(sr, 2).Value = pin.Name;
                    ws2.Range(sr, 2, sr, mHeaders.Length).Merge();
                    ws2.Cell(sr, 2).Style.Font.SetBold();
                    ws2.Cell(sr, 2).Style.Fill.SetBackgroundColor(XLColor.FromArgb(248, 249, 250));
                    FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                    sr++;

                    int taskIdx = 1;
                    foreach (var task in pin.Tasks)
                    {
                        // IndentLevel marks child tasks. Each level adds three spaces before the
                        // arrow in the title.
                        bool isChild = task.IndentLevel > 0;
                        string indentStr = isChild ? new string(' ', task.IndentLevel * 3) : "";

                        // Only top-level tasks are numbered, and children leave column 1 empty.
                        // Levels 0, 1, 0 give "1.1", blank, "1.2".
                        ws2.Cell(sr, 1).Value = isChild ? "" : ($"{groupIdx}.{taskIdx}");
                        ws2.Cell(sr, 1).Style.Font.SetBold(false);
                        ws2.Cell(sr, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);

                        ws2.Cell(sr, 2).Value = isChild ? $"{indentStr}↳ {task.Title}" : task.Title;
                        ws2.Cell(sr, 2).Style.Font.SetBold(false);

                        ws2.Cell(sr, 3).Value = task.Assignee;
                        // The deadline column uses the task's stored EndDate, not the effective
                        // end date used in the progress sheets, so a task with no stored end shows
                        // "N/A".
                        ws2.Cell(sr, 4).Value = task.EndDate?.ToString("dd/MM/yyyy") ?? "N/A";
                        // A blank status is replaced by the progress percentage.
                        ws2.Cell(sr, 5).Value = string.IsNullOrWhiteSpace(task.Status) ? $"{task.Progress}%" : task.Status;

                        FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                        ws2.Cell(sr, 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        ws2.Cell(sr, 4).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        ws2.Cell(sr, 5).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        sr++;

                        if (!string.IsNullOrWhiteSpace(task.Notes))
                        {
                            // Each non-blank note line becomes its own row under the task. CRLF is
                            // listed before CR and LF so it splits as one break, and blank lines
                            // are skipped anyway.
                            var notesLines = task.Notes.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                            foreach (var line in notesLines)
                            {
                                if (string.IsNullOrWhiteSpace(line)) continue;
                                // ParseMeetingNote splits a line into a responsible party, a due
                                // value and the remaining text. Only the text decides whether the
                                // row is kept, and lines with blank text are skipped.
                                PdfPrintService.ParseMeetingNote(line, out var res, out var due, out var cleanText);
                                if (string.IsNullOrWhiteSpace(cleanText)) continue;
                                // Lines starting with one of the three markers count as
                                // conclusions. Each marker is a surrogate pair, so Substring(2)
                                // removes exactly one, and the loop strips repeated markers before
                                // a single 💡 is added back.
                                bool isConcl = cleanText.StartsWith("🔹") || cleanText.StartsWith("🔸") || cleanText.StartsWith("💡");
                                string cleanContent = cleanText;
                                if (isConcl)
                                {
                                    while (cleanContent.StartsWith("🔹") || cleanContent.StartsWith("🔸") || cleanContent.StartsWith("💡"))
                                        cleanContent = cleanContent.Substring(2).TrimStart();
                                }
                                ws2.Cell(sr, 1).Value = "";
                                // Conclusions are shown as 💡 plus the stripped text. Other notes
                                // keep their text and get a ✨ prefix.
                                ws2.Cell(sr, 2).Value = isConcl ? "💡 " + cleanContent : "✨ " + cleanText;
                                ws2.Cell(sr, 2).Style.Font.SetItalic(false);
                                ws2.Cell(sr, 3).Value = res;
                                ws2.Cell(sr, 4).Value = due;
                                ws2.Cell(sr, 5).Value = "";
                                FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                                ws2.Cell(sr, 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                ws2.Cell(sr, 4).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                sr++;
                            }
                        }
                        // Review lines are parsed the same way but shown without a prefix, in
                        // italics and right-aligned, to set them apart from notes.
                        if (!string.IsNullOrWhiteSpace(task.Review))
                        {
                            var reviewLines = task.Review.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                            foreach (var line in reviewLines)
                            {
                                if (string.IsNullOrWhiteSpace(line)) continue;
                                PdfPrintService.ParseMeetingNote(line, out var res, out var due, out var cleanText);
                                if (string.IsNullOrWhiteSpace(cleanText)) continue;
                                ws2.Cell(sr, 1).Value = "";
                                ws2.Cell(sr, 2).Value = cleanText.Trim();
                                ws2.Cell(sr, 2).Style.Font.SetItalic();
                                ws2.Cell(sr, 2).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                                ws2.Cell(sr, 3).Value = res;
                                ws2.Cell(sr, 4).Value = due;
                                ws2.Cell(sr, 5).Value = "";
                                FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                                ws2.Cell(sr, 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                ws2.Cell(sr, 4).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                sr++;
                            }
                        }

                        // Children do not advance the counter, so the next top-level task
                        // continues the parent's sequence.
                        if (!isChild) taskIdx++;
                    }
                    groupIdx++;
                }
            }
            else
            {
                // Flattens the floor's non-linked pins into pin/task pairs, so each row can still
                // name its pin.
                var flatTasks = sheet.Pins.Where(p => !p.IsLinked)
                                    .SelectMany(pin => pin.Tasks.Select(t => new { Pin = pin, Task = t })).ToList();

                // ByAssignee groups by trimmed assignee, with blanks under "Chưa phân công". Any
                // other mode groups by trimmed work type, with blanks under "Khác". Unlike the
                // progress sheets, these groups are not sorted and appear in order of first
                // occurrence.
                var groupedTasks = mo.GroupBy == MeetingGroupMode.ByAssignee
                    ? flatTasks.GroupBy(x => string.IsNullOrWhiteSpace(x.Task.Assignee) ? "Chưa phân công" : x.Task.Assignee.Trim())
                    : flatTasks.GroupBy(x => string.IsNullOrWhiteSpace(x.Task.WorkType) ? "Khác" : x.Task.WorkType.Trim());

                int groupIdx = 1;
                foreach (var group in groupedTasks)
                {
                    if (groupIdx > 1)
                    {
                        ws2.Cell(sr, 1).Value = "";
                        ws2.Range(sr, 1, sr, mHeaders.Length).Merge();
                        ws2.Cell(sr, 1).Style.Fill.SetBackgroundColor(XLColor.FromArgb(250, 250, 250));
                        FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                        sr++;
                    }

                    ws2.Cell(sr, 1).Value = $"{groupIdx}";
                    ws2.Cell(sr, 1).Style.Font.SetBold();
                    ws2.Cell(sr, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);

                    // The group row shows the key in place of a pin name. Layout and separators
                    // match the by-location branch.
                    ws2.Cell(sr, 2).Value = group.Key;
                    ws2.Range(sr, 2, sr, mHeaders.Length).Merge();
                    ws2.Cell(sr, 2).Style.Font.SetBold();
                    ws2.Cell(sr, 2).Style.Fill.SetBackgroundColor(XLColor.FromArgb(248, 249, 250));
                    FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                    sr++;

                    int taskIdx = 1;
                    foreach (var item in group)
                    {
                        var task = item.Task;
                        bool isChild = task.IndentLevel > 0;
                        string indentStr = isChild ? new string(' ', task.IndentLevel * 3) : "";

                        ws2.Cell(sr, 1).Value = isChild ? "" : ($"{groupIdx}.{taskIdx}");
                        ws2.Cell(sr, 1).Style.Font.SetBold(false);
                        ws2.Cell(sr, 1).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);

                        // Since a group can mix pins, each task title is prefixed with its pin
                        // name.
                        ws2.Cell(sr, 2).Value = isChild
                            ? $"{indentStr}↳ 📍 {item.Pin.Name}  ›  {task.Title}"
                            : $"📍 {item.Pin.Name}  ›  {task.Title}";
                        ws2.Cell(sr, 2).Style.Font.SetBold(false);

                        ws2.Cell(sr, 3).Value = task.Assignee;
                        // As in the location branch, the deadline is the stored EndDate and status
                        // falls back to the progress percentage.
                        ws2.Cell(sr, 4).Value = task.EndDate?.ToString("dd/MM/yyyy") ?? "N/A";
                        ws2.Cell(sr, 5).Value = string.IsNullOrWhiteSpace(task.Status) ? $"{task.Progress}%" : task.Status;

                        FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                        ws2.Cell(sr, 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        ws2.Cell(sr, 4).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        ws2.Cell(sr, 5).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                        sr++;

                        // Note and review rows follow the same rules as in the by-location branch.
                        if (!string.IsNullOrWhiteSpace(task.Notes))
                        {
                            var notesLines = task.Notes.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                            foreach (var line in notesLines)
                            {
                                if (string.IsNullOrWhiteSpace(line)) continue;
                                PdfPrintService.ParseMeetingNote(line, out var res, out var due, out var cleanText);
                                if (string.IsNullOrWhiteSpace(cleanText)) continue;
                                bool isConcl = cleanText.StartsWith("🔹") || cleanText.StartsWith("🔸") || cleanText.StartsWith("💡");
                                string cleanContent = cleanText;
                                if (isConcl)
                                {
                                    while (cleanContent.StartsWith("🔹") || cleanContent.StartsWith("🔸") || cleanContent.StartsWith("💡"))
                                        cleanContent = cleanContent.Substring(2).TrimStart();
                                }
                                ws2.Cell(sr, 1).Value = "";
                                ws2.Cell(sr, 2).Value = isConcl ? "💡 " + cleanContent : "✨ " + cleanText;
                                ws2.Cell(sr, 2).Style.Font.SetItalic(false);
                                ws2.Cell(sr, 3).Value = res;
                                ws2.Cell(sr, 4).Value = due;
                                ws2.Cell(sr, 5).Value = "";
                                FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                                ws2.Cell(sr, 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                ws2.Cell(sr, 4).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                sr++;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(task.Review))
                        {
                            var reviewLines = task.Review.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                            foreach (var line in reviewLines)
                            {
                                if (string.IsNullOrWhiteSpace(line)) continue;
                                PdfPrintService.ParseMeetingNote(line, out var res, out var due, out var cleanText);
                                if (string.IsNullOrWhiteSpace(cleanText)) continue;
                                ws2.Cell(sr, 1).Value = "";
                                ws2.Cell(sr, 2).Value = cleanText.Trim();
                                ws2.Cell(sr, 2).Style.Font.SetItalic();
                                ws2.Cell(sr, 2).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Right);
                                ws2.Cell(sr, 3).Value = res;
                                ws2.Cell(sr, 4).Value = due;
                                ws2.Cell(sr, 5).Value = "";
                                FormatRow(ws2.Range(sr, 1, sr, mHeaders.Length));
                                ws2.Cell(sr, 3).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                ws2.Cell(sr, 4).Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                                sr++;
                            }
                        }

                        // Only top-level tasks advance the group's task counter.
                        if (!isChild) taskIdx++;
                    }
                    groupIdx++;
                }
            }
        }

        // Fixed widths, with the wide second column holding discussion text. No auto-sizing is
        // applied to this sheet.
        ws2.Column(1).Width = 8;
        ws2.Column(2).Width = 55;
        ws2.Column(3).Width = 18;
        ws2.Column(4).Width = 16;
        ws2.Column(5).Width = 16;
    }

    /// <summary>
    /// Replaces each character Excel rejects in sheet names with an underscore, then cuts the
    /// result to Excel's 31-character limit. "Tầng 1/2" becomes "Tầng 1_2". Uniqueness is not
    /// checked here.
    /// </summary>
    private static string CreateValidSheetName(string name)
    {
        string result = name;
        foreach (char c in new[] { ':', '\\', '/', '?', '*', '[', ']' })
            result = result.Replace(c, '_');
        return result.Length > 31 ? result[..31] : result;
    }

    /// <summary>
    /// Returns a sanitised name that is neither in the registry nor already a worksheet, and
    /// records it so later calls avoid it.
    /// </summary>
    private static string CreateValidSheetName(string name, ref (HashSet<string> used, XLWorkbook workbook) tuple)
    {
        var baseName = CreateValidSheetName(name);
        // A name that is blank after sanitising becomes "Sheet", which the loop then numbers like
        // any other duplicate.
        if (string.IsNullOrWhiteSpace(baseName)) baseName = "Sheet";

        string resultName = baseName;
        int counter = 2;

        // Tries " (2)", " (3)" and so on until the name is free. The base is always reused, so
        // suffixes never stack, as in "A (2) (3)".
        while (tuple.used.Contains(resultName) || tuple.workbook.Worksheets.Contains(resultName))
        {
            string suffix = $" ({counter++})";
            // The base is shortened so base plus suffix fits 31 characters. A 31-character base
            // with " (2)" keeps its first 27 characters.
            if (baseName.Length + suffix.Length > 31)
            {
                resultName = baseName[..(31 - suffix.Length)] + suffix;
            }
            else
            {
                resultName = baseName + suffix;
            }
        }
        // The name is registered before returning, so the next call in the same export sees it as
        // taken.
        tuple.used.Add(resultName);
        return resultName;
    }

    /// <summary>
    /// Sanitises the base, then shortens it so that base plus suffix is at most 31 characters. A
    /// 40-character floor name with " Cong viec" (10 characters) is cut to 21 characters. Trailing
    /// spaces left by the cut are trimmed, but a base that fits is not trimmed.
    /// </summary>
    internal static string CreateValidSheetNameWithSuffix(string baseName, string suffix)
    {
        var name = CreateValidSheetName(baseName);
        int maxBase = 31 - suffix.Length;
        if (name.Length > maxBase) name = name[..maxBase].Trim();
        return name + suffix;
    }
}
