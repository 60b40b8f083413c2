/*
 * Meeting grouping modes, including one alias name.
 */
namespace Zalroren.Models;

public enum MeetingGroupMode
{
	ByZone,
	ByAssignee,
	ByWorkType,
	/// <summary>
	/// ByLocation equals ByZone (0), so either name selects zone grouping.
	/// </summary>
	ByLocation = ByZone
}
