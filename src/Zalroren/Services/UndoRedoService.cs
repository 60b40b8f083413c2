/*
 * Undo and redo over whole-project JSON snapshots. RecordSnapshot stores the state before a change
 * and clears redo. Undo pushes the current state onto redo and returns the last snapshot
 * deserialized, and Redo does the reverse. Each change raises StateChanged.
 */
using System.Text.Json;
using Zalroren.Models;

namespace Zalroren.Services;

/// <summary>Undo and redo over JSON snapshots of the whole project.</summary>
public class UndoRedoService
{
    /// <summary>
    /// Once a 51st snapshot is added, the oldest one is dropped.
    /// </summary>
    private const int MaxSnapshots = 50;
    private readonly LinkedList<string> _undo = new();
    private readonly Stack<string> _redo = new();

    public event Action? StateChanged;

    public bool CanUndo => _undo.Count > 0;

    public bool CanRedo => _redo.Count > 0;

    public void RecordSnapshot(ZalrorenProject project) => RecordExplicitSnapshot(Serialize(project));

    public void RecordExplicitSnapshot(string json)
    {
        _undo.AddLast(json);
        if (_undo.Count > MaxSnapshots) _undo.RemoveFirst();
        // A newly recorded change invalidates the redo history.
        _redo.Clear();
        StateChanged?.Invoke();
    }

    public ZalrorenProject? Undo(ZalrorenProject current)
    {
        if (!CanUndo) return null;
        // The current state is saved first, so Redo can return to it.
        _redo.Push(Serialize(current));
        var json = _undo.Last!.Value;
        _undo.RemoveLast();
        StateChanged?.Invoke();
        return JsonSerializer.Deserialize<ZalrorenProject>(json, ProjectService.JsonOpts);
    }

    public ZalrorenProject? Redo(ZalrorenProject current)
    {
        if (!CanRedo) return null;
        _undo.AddLast(Serialize(current));
        var json = _redo.Pop();
        StateChanged?.Invoke();
        return JsonSerializer.Deserialize<ZalrorenProject>(json, ProjectService.JsonOpts);
    }

    public void Clear()
    {
        _undo.Clear();
        _redo.Clear();
        StateChanged?.Invoke();
    }

    private static string Serialize(ZalrorenProject project) => JsonSerializer.Serialize(project, ProjectService.JsonOpts);
}
