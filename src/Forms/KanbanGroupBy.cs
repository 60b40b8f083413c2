/*
 * Four choices for grouping Kanban cards, with Status as the default value 0.
 */
namespace Zalroren.Forms;

public enum KanbanGroupBy
{
	Status,
	WorkType,
	Assignee,
	Sheet
}
