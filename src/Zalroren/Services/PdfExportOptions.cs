/*
 * Holds the settings for a PDF export: which sheets to export, which kinds of document to produce
 * and how to group them, plus optional option objects for individual reports.
 */
using System.Collections.Generic;
using Zalroren.Models;

namespace Zalroren.Services
{
    public class PdfExportOptions
    {
        /// <summary>
        /// Both sheet selectors start off, false here and null for TargetSheet; SelectedSheets has
        /// no initializer and also starts null.
        /// </summary>
        public bool ExportAllSheets { get; set; } = false;
        public FloorPlanSheet? TargetSheet { get; set; } = null;
        public List<FloorPlanSheet>? SelectedSheets { get; set; }

        // 出力する資料の種類
        public bool IncludeGeneralReport   { get; set; } = true;
        /// <summary>
        /// Like IncludeGeneralReport, these flags default to true, except IncludePunchList and
        /// KanbanFormat, which start false.
        /// </summary>
        public bool IncludeGantt           { get; set; } = true;
        public bool GroupByWorkType        { get; set; } = true;
        public bool GroupByAssignee        { get; set; } = true;
        public bool IncludePunchList       { get; set; }
        public bool IncludeTasks           { get; set; } = true;
        public bool KanbanFormat           { get; set; }

        // 議事録オプション
        public MeetingMinutesOptions? MeetingMinutesOptions { get; set; }
        // 不具合リストオプション
        public PunchListReportOptions? PunchListReportOptions { get; set; }
        // 社内検査オプション
        public InternalInspectionOptions? InternalInspectionOptions { get; set; }

        public bool ExportAvatarOnly { get; set; } = false;

        public bool EditablePdfCallouts { get; set; } = false;
    }
}
