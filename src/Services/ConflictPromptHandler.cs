/*
 * A caller-supplied callback that picks how one conflict is resolved.
 */
namespace Zalroren.Services;

/// <summary>
/// The out flag tells the caller whether to reuse this choice for the remaining conflicts.
/// </summary>
public delegate ConflictResolutionChoice ConflictPromptHandler(ConflictItemInfo conflict, out bool applyToAllRemaining);
