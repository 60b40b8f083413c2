using System.Drawing;

namespace Zalroren.Models
{
    /// <summary>One card of the Kanban board: a task with the zone and sheet it belongs to.</summary>
    public class KanbanCardData
    {
        public TaskItem Task { get; set; } = null!;
        public Pin Pin { get; set; } = null!;
        public FloorPlanSheet Sheet { get; set; } = null!;
        public string SequenceText { get; set; } = "";
        public Color AccentColor { get; set; }
        public bool IsOverdue { get; set; }
    }
}
