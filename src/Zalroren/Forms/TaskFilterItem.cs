/*
 * Flattens a sheet, a pin and an optional task into read-only display values for a dialog. Missing
 * data becomes an empty string, zero, false or a localized unspecified label. Two derived flags
 * sort unfinished tasks by their dates against today.
 */
using Zalroren.Models;
using Zalroren.Helpers;

namespace Zalroren.Forms
{
    /// <summary>
    /// Wrapper class that pairs Pin with FloorPlanSheet for dialog display
    /// </summary>
    public class TaskFilterItem
    {
        public FloorPlanSheet Sheet { get; set; } = default!;
        public Pin Pin { get; set; } = default!;
        public TaskItem? Task { get; set; }

        public string SheetName => Sheet?.Name ?? "";
        public string PinName => Pin?.Name ?? "";
        /// <summary>
        /// A blank work type shows the label for the current language; any other value is trimmed,
        /// so " Paint " shows as "Paint".
        /// </summary>
        public string WorkType => !string.IsNullOrWhiteSpace(Task?.WorkType) ? Task.WorkType.Trim() : (Zalroren.Services.LocalizationService.IsEnglish ? "(Unspecified)" : "(Chưa xác định)");
        public string Assignee => !string.IsNullOrWhiteSpace(Task?.Assignee) ? Task.Assignee.Trim() : (Zalroren.Services.LocalizationService.IsEnglish ? "(Unspecified)" : "(Chưa xác định)");

        // Task details
        public string Title => Task?.Title ?? "";
        public int Progress => Task?.Progress ?? 0;
        public string Status => Task?.Status ?? "";
        public string Priority => Task?.Priority ?? "";
        public bool IsDefect => Task?.IsDefect ?? false;
        public DateTime? StartDate => Task?.StartDate;
        public DateTime? EndDate => Task?.EndDate;
        public string Supervisor => Task?.Supervisor ?? "";
        public string Material => Task?.Material ?? "";
        public string Method => Task?.Method ?? "";
        public string DesignSpec => Task?.DesignSpec ?? "";
        public string TotalQuantity => Task?.TotalQuantity ?? "";
        public string ActualQuantity => Task?.ActualQuantity ?? "";
        public string Notes => Task?.Notes ?? "";
        public string Review => Task?.Review ?? "";

        /// <summary>
        /// An item is overdue only when progress is below 100 and the end date falls before today;
        /// with no end date it is never overdue.
        /// </summary>
        public bool IsOverdue
        {
            get
            {
                if (Progress >= 100) return false;
                if (EndDate.HasValue && EndDate.Value.Date < DateTime.Today)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsUpcoming
        {
            get
            {
                if (Progress >= 100) return false;

                // The start date takes precedence over the end date; with neither, MaxValue stands
                // for no date and the result is false.
                DateTime date = StartDate ?? EndDate ?? DateTime.MaxValue;
                if (date == DateTime.MaxValue) return false;

                // Both ends are inclusive and only dates are compared: if today is the 10th, days
                // 10 through 17 count.
                return date.Date >= DateTime.Today && date.Date <= DateTime.Today.AddDays(7);
            }
        }
    }
}
