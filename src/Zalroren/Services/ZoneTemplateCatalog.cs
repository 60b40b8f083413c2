/*
 * Keeps one process-wide, ordered list of zone templates, each a named, coloured set of task
 * templates whose predecessor links are list positions, and stores it as a JSON file under the
 * application folder. The first call to Templates, GetByCategory, GetCategories or Add loads that
 * file. If the file is missing or holds no templates, the built-in defaults are used and written
 * back; if reading it throws, the defaults are used without saving. Add, Remove, ResetToDefaults
 * and any move or reorder that actually changes position edit the list under one shared lock and
 * then rewrite the whole file. CreateFromZone turns a pin's task list into a new template,
 * converting task ids into positions.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using Zalroren.Models;

namespace Zalroren.Services;

public static class ZoneTemplateCatalog
{
    /// <summary>
    /// The only in-memory copy of the catalog; its order is the order saved to disk and the order
    /// MoveUp, MoveDown and Reorder rearrange, and every read or write of it happens inside _lock.
    /// </summary>
    private static readonly List<ZoneTemplate> _templates = new();
    /// <summary>
    /// Single monitor for all list access; because C# locks are re-entrant, methods that already
    /// hold it can still call Load, Save or EnsureLoaded, which lock it again.
    /// </summary>
    private static readonly object _lock = new();
    /// <summary>
    /// Becomes true at the end of each Load path; until then any reader that goes through
    /// EnsureLoaded triggers a load, and ResetToDefaults leaves it unchanged.
    /// </summary>
    private static bool _loaded = false;

    /// <summary>
    /// Returns a fresh list built from the catalog while the lock is held, so callers can enumerate
    /// it while other threads edit the catalog. Reordering that copy does not change the catalog,
    /// but its entries are the same template objects the catalog holds.
    /// </summary>
    public static IReadOnlyList<ZoneTemplate> Templates
    {
        get
        {
            lock (_lock)
            {
                // Load takes the same lock again inside this block, which is allowed because the
                // lock is re-entrant.
                EnsureLoaded();
                return _templates.ToList();
            }
        }
    }

    /// <summary>
    /// The folder and file names come from ConstructionI18n lookups, so the storage location
    /// depends on those strings and is resolved relative to the application's base directory.
    /// </summary>
    public static string GetDataFilePath()
        => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConstructionI18n.Get("Config.File.DefaultDir"), ConstructionI18n.Get("Config.File.ZoneTemplates"));

    /// <summary>
    /// Checks the flag before taking any lock and hands off to Load, which does its own locking, so
    /// once a load has finished the readers pay only this check.
    /// </summary>
    public static void EnsureLoaded()
    {
        if (_loaded) return;
        Load();
    }

    /// <summary>
    /// Public so a caller can force a reload; clearing first means a second call replaces the list
    /// instead of appending a duplicate set.
    /// </summary>
    public static void Load()
    {
        lock (_lock)
        {
            _templates.Clear();
            var path = GetDataFilePath();

            // Only a non-null list with at least one entry is accepted. A file containing "[]" or
            // "null" falls through to the defaults below, and that file is then overwritten.
            if (File.Exists(path))
            {
                try
                {
                    var json = File.ReadAllText(path);
                    var loaded = JsonSerializer.Deserialize<List<ZoneTemplate>>(json);
                    if (loaded != null && loaded.Count > 0)
                    {
                        _templates.AddRange(loaded);
                        _loaded = true;
                        return;
                    }
                }
                catch
                {
                    // A read or parse failure gives the defaults in memory only; the file on disk
                    // is left as it is, so the next Load reads the same file again.
                    LoadDefaults();
                    _loaded = true;
                    return;
                }
            }

            // Reached when the file does not exist or held no templates; saving here means the
            // file exists, filled with the defaults, after the first load.
            LoadDefaults();
            Save();
            _loaded = true;
        }
    }

    /// <summary>
    /// Writes the entire list every time. Any I/O or serialization exception is swallowed, so
    /// callers get no signal and the in-memory edit stands even if the file was not written.
    /// </summary>
    public static void Save()
    {
        lock (_lock)
        {
            try
            {
                var path = GetDataFilePath();
                var dir = Path.GetDirectoryName(path);
                // Creates the data folder the first time anything is saved, so a fresh install
                // does not need the folder to exist beforehand.
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir!);

                var options = new JsonSerializerOptions
                {
                    WriteIndented = true,
                    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
                };
                var json = JsonSerializer.Serialize(_templates, options);
                File.WriteAllText(path, json);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Discards every template, including user-made ones, and saves the defaults over the file. The
    /// _loaded flag is not set here, so if no load has happened yet, the next EnsureLoaded reloads
    /// from the file just written.
    /// </summary>
    public static void ResetToDefaults()
    {
        lock (_lock)
        {
            _templates.Clear();
            LoadDefaults();
            Save();
        }
    }

    /// <summary>
    /// The comparison ignores case, so "Custom" and "custom" select the same entries. ToList runs
    /// the filter while the lock is held; a deferred Where would run after the lock was released.
    /// </summary>
    public static IEnumerable<ZoneTemplate> GetByCategory(string category)
    {
        EnsureLoaded();
        lock (_lock)
        {
            return _templates.Where(t => string.Equals(t.Category, category, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }

    /// <summary>
    /// Distinct uses the default, case-sensitive string comparison, so two categories that differ
    /// only in case appear as two entries here, while GetByCategory would return the same templates
    /// for either one.
    /// </summary>
    public static List<string> GetCategories()
    {
        EnsureLoaded();
        lock (_lock)
        {
            return _templates.Select(t => t.Category).Distinct().ToList();
        }
    }

    /// <summary>
    /// No duplicate check is made, so adding the same template twice stores it twice. EnsureLoaded
    /// runs first so the new entry lands after the loaded or default templates and is not wiped by
    /// a later Clear in Load.
    /// </summary>
    public static void Add(ZoneTemplate template)
    {
        lock (_lock)
        {
            EnsureLoaded();
            _templates.Add(template);
            Save();
        }
    }

    /// <summary>
    /// The list's first matching entry is removed, and the file is rewritten even when nothing
    /// matched.
    /// </summary>
    public static void Remove(ZoneTemplate template)
    {
        lock (_lock)
        {
            _templates.Remove(template);
            Save();
        }
    }

    /// <summary>
    /// Swaps the template with the one before it. For example, at index 2 it is removed and
    /// reinserted at 1. The first entry (index 0) or an entry that is not found (-1) returns false
    /// without saving.
    /// </summary>
    public static bool MoveUp(ZoneTemplate template)
    {
        lock (_lock)
        {
            var idx = _templates.IndexOf(template);
            if (idx > 0)
            {
                _templates.RemoveAt(idx);
                _templates.Insert(idx - 1, template);
                Save();
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Swaps the template with the one after it. For example, with 4 entries and the template at
    /// index 1, removing it leaves 3 entries, and inserting at 2 places it after the former index-2
    /// item. The last entry or an entry that is not found returns false without saving.
    /// </summary>
    public static bool MoveDown(ZoneTemplate template)
    {
        lock (_lock)
        {
            var idx = _templates.IndexOf(template);
            if (idx >= 0 && idx < _templates.Count - 1)
            {
                _templates.RemoveAt(idx);
                _templates.Insert(idx + 1, template);
                Save();
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Drag-and-drop move: the dragged template is removed first, and the target position is
    /// measured in the shortened list. For example, in [A,B,C,D], dragging A below C gives [B,C,D],
    /// C at 1, plus 1 is 2, so [B,C,A,D]; dragging D above B gives [A,B,C], B at 1, so [A,D,B,C].
    /// </summary>
    public static void Reorder(ZoneTemplate draggedItem, ZoneTemplate targetItem, bool insertBelow)
    {
        lock (_lock)
        {
            var oldIdx = _templates.IndexOf(draggedItem);
            // A dragged item that is not in the list leaves the catalog and the file untouched.
            if (oldIdx < 0) return;

            _templates.RemoveAt(oldIdx);

            // A null target, or a target no longer in the list, sends the item to the end. This
            // includes dropping an item on itself, because it has just been removed.
            var targetIdx = targetItem != null ? _templates.IndexOf(targetItem) : _templates.Count;
            if (targetIdx < 0) targetIdx = _templates.Count;

            // Below the end this yields Count + 1, which the clamp brings back to Count, so the
            // item still lands last.
            if (insertBelow)
                targetIdx++;

            // Keeps the index inside the range List.Insert accepts, 0 to Count inclusive.
            targetIdx = Math.Clamp(targetIdx, 0, _templates.Count);
            _templates.Insert(targetIdx, draggedItem);
            Save();
        }
    }

    /// <summary>
    /// Copies a pin into a new template and adds it to the catalog. A blank template name falls
    /// back to the pin's name for both Name and DefaultPinName, a blank category becomes the
    /// localized "Custom" label, and non-blank inputs are trimmed. The colour falls back to the
    /// localized default pin colour when the pin's colour is null or empty.
    /// </summary>
    public static ZoneTemplate CreateFromZone(Pin pin, string templateName, string category)
    {
        var template = new ZoneTemplate
        {
            Category = string.IsNullOrWhiteSpace(category) ? ConstructionI18n.Get("Template.Category.Custom") : category.Trim(),
            Name = string.IsNullOrWhiteSpace(templateName) ? pin.Name : templateName.Trim(),
            DefaultPinName = string.IsNullOrWhiteSpace(templateName) ? pin.Name : templateName.Trim(),
            HexColor = string.IsNullOrEmpty(pin.HexColor) ? ConstructionI18n.Get("Pin.DefaultColor") : pin.HexColor,
            Tasks = new List<ZoneTaskTemplate>()
        };

        // Tasks are copied in the pin's order, so each task's position here is the index that
        // later tasks use to point back to it.
        for (int i = 0; i < pin.Tasks.Count; i++)
        {
            var task = pin.Tasks[i];
            int? predecessorIndex = null;

            if (task.PredecessorTaskId.HasValue)
            {
                // Translates the predecessor's id into its position in the pin's task list.
                var predIdx = pin.Tasks.FindIndex(t => t.Id == task.PredecessorTaskId.Value);
                // Only earlier tasks are kept as predecessors; a link to a later task or to an id
                // not in the list becomes null. For example, with tasks [X,Y,Z], a predecessor of
                // X on Z gives index 0, but a predecessor of Z on X gives index 2, which is not
                // less than 0, so X gets no link.
                if (predIdx >= 0 && predIdx < i)
                    predecessorIndex = predIdx;
            }

            // A missing, zero or negative duration becomes 1 day, so every copied task has a
            // positive length.
            template.Tasks.Add(new ZoneTaskTemplate
            {
                Title = task.Title,
                WorkType = task.WorkType,
                DurationDays = task.DurationDays.HasValue && task.DurationDays.Value > 0 ? task.DurationDays.Value : 1,
                PredecessorIndex = predecessorIndex,
                Notes = task.Notes
            });
        }

        // Add loads the catalog if needed, appends the template and saves it; the same instance is
        // returned to the caller.
        Add(template);
        return template;
    }

    /// <summary>
    /// Appends the built-in set without clearing, so callers clear the list first. Every text value
    /// is a ConstructionI18n lookup resolved now, so once saved, the file holds the strings of the
    /// language active at that moment. In each template, the first task has no predecessor and
    /// every later task points to the one directly before it.
    /// </summary>
    private static void LoadDefaults()
    {
        // 17 chained tasks whose durations sum to 41 days; the pin name comes from a task key
        // rather than from the template's own name.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.StandardApartment"),
            Name = ConstructionI18n.Get("Template.Standard.Name"),
            DefaultPinName = ConstructionI18n.Get("Task.Pour.Slab"),
            HexColor = ConstructionI18n.Get("Template.Standard.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Rebar.Binding"), WorkType = ConstructionI18n.Get("WorkType.Reinforcement"), DurationDays = 3, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Rebar.Binding.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Mold.Erection"), WorkType = ConstructionI18n.Get("WorkType.Formwork"), DurationDays = 4, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Mold.Erection.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Embed.Pipe"), WorkType = ConstructionI18n.Get("WorkType.Reinforcement"), DurationDays = 3, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Embed.Pipe.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Embed.Ditch"), WorkType = ConstructionI18n.Get("WorkType.Formwork"), DurationDays = 4, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.Embed.Ditch.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Embed.Line"), WorkType = ConstructionI18n.Get("WorkType.Electric"), DurationDays = 2, PredecessorIndex = 3, Notes = ConstructionI18n.Get("Task.Embed.Line.Notes") },
                new() { Title = ConstructionI18n.Get("WorkType.Water"), WorkType = ConstructionI18n.Get("WorkType.Water"), DurationDays = 2, PredecessorIndex = 4, Notes = ConstructionI18n.Get("Task.ClearWater.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Tension.Cable"), WorkType = ConstructionI18n.Get("WorkType.Tendon"), DurationDays = 3, PredecessorIndex = 5, Notes = ConstructionI18n.Get("Task.Tension.Cable.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Pour.Grout"), WorkType = ConstructionI18n.Get("Task.Pour.Grout"), DurationDays = 2, PredecessorIndex = 6, Notes = ConstructionI18n.Get("Task.Pour.Grout.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Formwork.Remove"), WorkType = ConstructionI18n.Get("WorkType.Kind01"), DurationDays = 3, PredecessorIndex = 7, Notes = ConstructionI18n.Get("Task.Formwork.Remove.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Pour.Curb"), WorkType = ConstructionI18n.Get("WorkType.Tendon"), DurationDays = 1, PredecessorIndex = 8, Notes = ConstructionI18n.Get("Task.Pour.Curb.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Demold.Middle"), WorkType = ConstructionI18n.Get("WorkType.Tendon"), DurationDays = 3, PredecessorIndex = 9, Notes = ConstructionI18n.Get("Task.Demold.Middle.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Mold.Pipe.Opening"), WorkType = ConstructionI18n.Get("WorkType.Waterproof"), DurationDays = 2, PredecessorIndex = 10, Notes = ConstructionI18n.Get("Task.Mold.Pipe.Opening.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Mold.Reinforce.Opening"), WorkType = ConstructionI18n.Get("WorkType.Kind02"), DurationDays = 2, PredecessorIndex = 11, Notes = ConstructionI18n.Get("Task.Mold.Reinforce.Opening.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Tension.Drag"), WorkType = ConstructionI18n.Get("Wood.Operation"), DurationDays = 2, PredecessorIndex = 12, Notes = ConstructionI18n.Get("Task.Tension.Drag.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Pour.Opening.Orifice"), WorkType = ConstructionI18n.Get("WorkType.Kind03"), DurationDays = 1, PredecessorIndex = 13, Notes = ConstructionI18n.Get("Task.Pour.Opening.Orifice.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Demold.Around"), WorkType = ConstructionI18n.Get("WorkType.Kind04"), DurationDays = 2, PredecessorIndex = 14, Notes = ConstructionI18n.Get("Task.Demold.Around.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Pour.Ventilator"), WorkType = ConstructionI18n.Get("WorkType.Reinforcement"), DurationDays = 2, PredecessorIndex = 15, Notes = ConstructionI18n.Get("Task.Pour.Ventilator.Notes") }
            }
        });

        // 8 chained tasks, durations summing to 14 days, in the same category as the template
        // above.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.StandardApartment"),
            Name = ConstructionI18n.Get("Template.Simple.Name"),
            DefaultPinName = ConstructionI18n.Get("Template.Simple.Name"),
            HexColor = ConstructionI18n.Get("Template.Simple.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Simple.1"), WorkType = ConstructionI18n.Get("WorkType.Formwork"), DurationDays = 2, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Simple.1.Notes") },
                new() { Title = ConstructionI18n.Get("WorkType.Electric"), WorkType = ConstructionI18n.Get("WorkType.Electric"), DurationDays = 2, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Simple.2.Notes") },
                new() { Title = ConstructionI18n.Get("WorkType.Water"), WorkType = ConstructionI18n.Get("WorkType.Water"), DurationDays = 1, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Simple.3.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Mechanical.Patching"), WorkType = ConstructionI18n.Get("WorkType.Kind05"), DurationDays = 2, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.Mechanical.Patching.Notes") },
                new() { Title = ConstructionI18n.Get("WorkType.Fire"), WorkType = ConstructionI18n.Get("Task.Pour.Grout"), DurationDays = 1, PredecessorIndex = 3, Notes = ConstructionI18n.Get("Task.Simple.5.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Formwork.Remove"), WorkType = ConstructionI18n.Get("WorkType.Kind01"), DurationDays = 2, PredecessorIndex = 4, Notes = ConstructionI18n.Get("Task.Simple.6.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Simple.7"), WorkType = ConstructionI18n.Get("WorkType.Tendon"), DurationDays = 2, PredecessorIndex = 5, Notes = ConstructionI18n.Get("Task.Embed.Drain.Water.Notes") },
                new() { Title = ConstructionI18n.Get("WorkType.Elevator"), WorkType = ConstructionI18n.Get("WorkType.Kind06"), DurationDays = 2, PredecessorIndex = 6, Notes = ConstructionI18n.Get("Task.Simple.8.Notes") }
            }
        });

        // 4 chained tasks, durations summing to 11 days.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.StandardApartment"),
            Name = ConstructionI18n.Get("Template.Connector.Name"),
            DefaultPinName = ConstructionI18n.Get("Template.Connector.Name"),
            HexColor = ConstructionI18n.Get("Template.Connector.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Connector.1"), WorkType = ConstructionI18n.Get("Task.Pour.Grout"), DurationDays = 3, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Connector.1.Notes") },
                new() { Title = ConstructionI18n.Get("WorkType.Water"), WorkType = ConstructionI18n.Get("WorkType.Water"), DurationDays = 2, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Connector.2.Notes") },
                new() { Title = ConstructionI18n.Get("WorkType.Kind01"), WorkType = ConstructionI18n.Get("WorkType.Kind01"), DurationDays = 3, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Connector.3.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Connector.4"), WorkType = ConstructionI18n.Get("WorkType.Tendon"), DurationDays = 3, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.Connector.4.Notes") }
            }
        });

        // 3 chained tasks, durations summing to 7 days; this is the last of four defaults sharing
        // one category, which GetCategories lists once.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.StandardApartment"),
            Name = ConstructionI18n.Get("Template.Trestle.Name"),
            DefaultPinName = ConstructionI18n.Get("Template.Trestle.Name"),
            HexColor = ConstructionI18n.Get("Template.Trestle.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Trestle.1"), WorkType = ConstructionI18n.Get("WorkType.Formwork"), DurationDays = 3, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Trestle.1.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Trestle.2"), WorkType = ConstructionI18n.Get("WorkType.Kind07"), DurationDays = 2, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Trestle.2.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Trestle.3"), WorkType = ConstructionI18n.Get("WorkType.Kind08"), DurationDays = 2, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Trestle.3.Notes") }
            }
        });

        // 6 chained tasks, durations summing to 9 days, starting a second category.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.TBeam"),
            Name = ConstructionI18n.Get("Template.TBeam.Name"),
            DefaultPinName = ConstructionI18n.Get("Task.Pour.Beam"),
            HexColor = ConstructionI18n.Get("Template.TBeam.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Tbeam.Upper.Install"), WorkType = ConstructionI18n.Get("WorkType.Kind09"), DurationDays = 1, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Tbeam.Upper.Install.Notes") },
                new() { Title = ConstructionI18n.Get("Task.TBeam.2"), WorkType = ConstructionI18n.Get("WorkType.Kind10"), DurationDays = 2, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Tbeam.Upper.ReBinding.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Tbeam.Top.Install"), WorkType = ConstructionI18n.Get("WorkType.Reinforcement"), DurationDays = 1, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Tbeam.Top.Install.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Rebar.Top.Reinforce"), WorkType = ConstructionI18n.Get("WorkType.Kind11"), DurationDays = 2, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.Rebar.Top.Reinforce.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Rebar.Wind"), WorkType = ConstructionI18n.Get("WorkType.Kind12"), DurationDays = 1, PredecessorIndex = 3, Notes = ConstructionI18n.Get("Task.Rebar.Wind.Notes") },
                new() { Title = ConstructionI18n.Get("Task.TBeam.6"), WorkType = ConstructionI18n.Get("WorkType.Kind13"), DurationDays = 2, PredecessorIndex = 4, Notes = ConstructionI18n.Get("Task.TBeam.6.Notes") }
            }
        });

        // 7 chained tasks, durations summing to 17 days; its sixth task alone runs 7 days.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.TBeam"),
            Name = ConstructionI18n.Get("Template.Base.Name"),
            DefaultPinName = ConstructionI18n.Get("Template.Base.PinName"),
            HexColor = ConstructionI18n.Get("Template.Base.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Base.1"), WorkType = ConstructionI18n.Get("WorkType.Kind11"), DurationDays = 3, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Base.Embed.Line.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Base.2"), WorkType = ConstructionI18n.Get("WorkType.Kind10"), DurationDays = 3, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Base.Embed.Water.Notes") },
                new() { Title = ConstructionI18n.Get("WorkType.HVAC"), WorkType = ConstructionI18n.Get("WorkType.Reinforcement"), DurationDays = 1, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Base.HVAC.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Base.4"), WorkType = ConstructionI18n.Get("WorkType.Kind14"), DurationDays = 1, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.Base.Waterproof.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Base.5"), WorkType = ConstructionI18n.Get("WorkType.Kind12"), DurationDays = 1, PredecessorIndex = 3, Notes = ConstructionI18n.Get("Task.Base.5.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Base.6"), WorkType = ConstructionI18n.Get("WorkType.Kind13"), DurationDays = 7, PredecessorIndex = 4, Notes = ConstructionI18n.Get("Task.Base.6.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Base.7"), WorkType = ConstructionI18n.Get("WorkType.Kind11"), DurationDays = 1, PredecessorIndex = 5, Notes = ConstructionI18n.Get("Task.Base.7.Notes") }
            }
        });

        // 6 chained tasks, durations summing to 12 days.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.TBeam"),
            Name = ConstructionI18n.Get("Template.Embedding.Name"),
            DefaultPinName = ConstructionI18n.Get("Template.Embedding.PinName"),
            HexColor = ConstructionI18n.Get("Template.Embedding.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Embedding.1"), WorkType = ConstructionI18n.Get("WorkType.Kind15"), DurationDays = 2, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Fire.Embed.Ditch.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Embedding.2"), WorkType = ConstructionI18n.Get("WorkType.Kind10"), DurationDays = 3, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Electric.Embed.Line.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Embedding.3"), WorkType = ConstructionI18n.Get("WorkType.Reinforcement"), DurationDays = 1, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Water.Embed.Water.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Embedding.4"), WorkType = ConstructionI18n.Get("WorkType.Kind11"), DurationDays = 2, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.HVAC.Add.Pipe.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Embedding.5"), WorkType = ConstructionI18n.Get("WorkType.Kind12"), DurationDays = 1, PredecessorIndex = 3, Notes = ConstructionI18n.Get("Task.Embedding.5.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Embedding.6"), WorkType = ConstructionI18n.Get("WorkType.Electric"), DurationDays = 3, PredecessorIndex = 4, Notes = ConstructionI18n.Get("Task.Embedding.6.Notes") }
            }
        });

        // 10 chained tasks, durations summing to 15 days, the only default in its category.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.Group3"),
            Name = ConstructionI18n.Get("Template.Group8.Name"),
            DefaultPinName = ConstructionI18n.Get("Template.Group8.PinName"),
            HexColor = ConstructionI18n.Get("Template.Group8.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Group8.1"), WorkType = ConstructionI18n.Get("WorkType.Kind11"), DurationDays = 3, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Group8.1.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.2"), WorkType = ConstructionI18n.Get("WorkType.Kind10"), DurationDays = 2, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Group8.2.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.3"), WorkType = ConstructionI18n.Get("WorkType.Kind16"), DurationDays = 2, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Group8.3.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.4"), WorkType = ConstructionI18n.Get("WorkType.Kind16"), DurationDays = 1, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.Group8.4.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.5"), WorkType = ConstructionI18n.Get("WorkType.Kind10"), DurationDays = 2, PredecessorIndex = 3, Notes = ConstructionI18n.Get("Task.Group8.5.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.6"), WorkType = ConstructionI18n.Get("WorkType.Kind14"), DurationDays = 1, PredecessorIndex = 4, Notes = ConstructionI18n.Get("Task.Group8.6.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.7"), WorkType = ConstructionI18n.Get("WorkType.Kind12"), DurationDays = 1, PredecessorIndex = 5, Notes = ConstructionI18n.Get("Task.Group8.7.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.8"), WorkType = ConstructionI18n.Get("WorkType.Kind16"), DurationDays = 1, PredecessorIndex = 6, Notes = ConstructionI18n.Get("Task.Group8.8.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.9"), WorkType = ConstructionI18n.Get("WorkType.Kind16"), DurationDays = 1, PredecessorIndex = 7, Notes = ConstructionI18n.Get("Task.Group8.9.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group8.10"), WorkType = ConstructionI18n.Get("WorkType.Kind16"), DurationDays = 1, PredecessorIndex = 8, Notes = ConstructionI18n.Get("Task.Group8.10.Notes") }
            }
        });

        // 10 chained tasks, durations summing to 19 days.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.Group4"),
            Name = ConstructionI18n.Get("Template.Group9.Name"),
            DefaultPinName = ConstructionI18n.Get("Template.Group9.PinName"),
            HexColor = ConstructionI18n.Get("Template.Group9.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Group9.1"), WorkType = ConstructionI18n.Get("WorkType.Kind09"), DurationDays = 1, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Group9.1.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.2"), WorkType = ConstructionI18n.Get("WorkType.Kind17"), DurationDays = 2, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Group9.2.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.3"), WorkType = ConstructionI18n.Get("WorkType.Kind18"), DurationDays = 3, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Group9.3.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.4"), WorkType = ConstructionI18n.Get("WorkType.Kind18"), DurationDays = 2, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.Group9.4.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.5"), WorkType = ConstructionI18n.Get("WorkType.Kind19"), DurationDays = 2, PredecessorIndex = 3, Notes = ConstructionI18n.Get("Task.Group9.5.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.6"), WorkType = ConstructionI18n.Get("WorkType.Kind20"), DurationDays = 1, PredecessorIndex = 4, Notes = ConstructionI18n.Get("Task.Group9.6.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.7"), WorkType = ConstructionI18n.Get("WorkType.Kind20"), DurationDays = 1, PredecessorIndex = 5, Notes = ConstructionI18n.Get("Task.Group9.7.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.8"), WorkType = ConstructionI18n.Get("WorkType.Kind20"), DurationDays = 1, PredecessorIndex = 6, Notes = ConstructionI18n.Get("Task.Group9.8.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.9"), WorkType = ConstructionI18n.Get("WorkType.Kind21"), DurationDays = 4, PredecessorIndex = 7, Notes = ConstructionI18n.Get("Task.Group9.9.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group9.10"), WorkType = ConstructionI18n.Get("WorkType.Kind22"), DurationDays = 2, PredecessorIndex = 8, Notes = ConstructionI18n.Get("Task.Group9.10.Notes") }
            }
        });

        // 6 chained tasks, durations summing to 16 days; this is the last default, so it ends up
        // at the bottom of a freshly reset list.
        _templates.Add(new ZoneTemplate
        {
            Category = ConstructionI18n.Get("Template.Category.Group4"),
            Name = ConstructionI18n.Get("Template.Group10.Name"),
            DefaultPinName = ConstructionI18n.Get("Template.Group10.PinName"),
            HexColor = ConstructionI18n.Get("Template.Group10.HexColor"),
            Tasks = new List<ZoneTaskTemplate>
            {
                new() { Title = ConstructionI18n.Get("Task.Group10.1"), WorkType = ConstructionI18n.Get("WorkType.Kind15"), DurationDays = 3, PredecessorIndex = null, Notes = ConstructionI18n.Get("Task.Group10.1.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group10.2"), WorkType = ConstructionI18n.Get("WorkType.Kind23"), DurationDays = 2, PredecessorIndex = 0, Notes = ConstructionI18n.Get("Task.Group10.2.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group10.3"), WorkType = ConstructionI18n.Get("Template.Group10.PinName"), DurationDays = 4, PredecessorIndex = 1, Notes = ConstructionI18n.Get("Task.Group10.3.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group10.4"), WorkType = ConstructionI18n.Get("WorkType.Kind15"), DurationDays = 2, PredecessorIndex = 2, Notes = ConstructionI18n.Get("Task.Group10.4.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group10.5"), WorkType = ConstructionI18n.Get("WorkType.Reinforcement"), DurationDays = 3, PredecessorIndex = 3, Notes = ConstructionI18n.Get("Task.Group10.5.Notes") },
                new() { Title = ConstructionI18n.Get("Task.Group10.6"), WorkType = ConstructionI18n.Get("WorkType.Kind24"), DurationDays = 2, PredecessorIndex = 4, Notes = ConstructionI18n.Get("Task.Group10.6.Notes") }
            }
        });
    }
}
