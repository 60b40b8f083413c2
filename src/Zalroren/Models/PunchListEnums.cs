/*
 * Punch-list options, whose first members (value 0) are the defaults.
 */
namespace Zalroren.Models;

public enum PunchListGroupBy
{
	BySheetAndZone,
	ByAssignee,
	ByWorkType
}

public enum PunchListLayout
{
	Cards,
	SignOffTable
}

public enum PunchListStatusFilter
{
	All,
	PendingOnly,
	ClosedOnly
}
