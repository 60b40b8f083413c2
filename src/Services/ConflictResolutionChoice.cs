/*
 * Possible answers to a conflict prompt, with one alias.
 */
namespace Zalroren.Services;

public enum ConflictResolutionChoice
{
	KeepExisting,
	Overwrite,
	KeepBoth,
	/// <summary>
	/// Skip shares value 0 with KeepExisting, so the two compare equal.
	/// </summary>
	Skip = KeepExisting
}
