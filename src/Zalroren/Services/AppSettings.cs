/*
 * Keeps settings as an in-memory string dictionary keyed by property name. Typed properties read
 * through Get, which falls back to a per-property default, and write through Set, which changes
 * memory only. Load replaces the dictionary from settings.json and Save writes the whole
 * dictionary back. AddRecentProject is the only member that saves by itself, so callers must call
 * Save after other setters to keep the change. Numbers are stored as text.
 */
using System.Text.Json;

namespace Zalroren.Services;

/// <summary>User settings, kept as one JSON file in the user's application data folder.</summary>
public static class AppSettings
{
    /// <summary>
    /// Load and ResetDefault replace this dictionary. Setters change only the copy held here.
    /// </summary>
    private static Dictionary<string, string> _values = new();

    public static string AppDataFolder =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), aua.ben.g());

    private static string SettingsPath => Path.Combine(AppDataFolder, "settings.json");

    public static string LanguageEnglish => aua.ben.Bv();

    public static string CanvasColorDefault => "";

    /// <summary>
    /// A missing key gives "vi". The same rule applies to each property: the default is used only
    /// while the key is absent.
    /// </summary>
    public static string Language { get => Get(nameof(Language), "vi"); set => Set(nameof(Language), value); }

    public static string Theme { get => Get(nameof(Theme), aua.ben.Bw()); set => Set(nameof(Theme), value); }

    public static string PlanCanvasBgColor { get => Get(nameof(PlanCanvasBgColor), CanvasColorDefault); set => Set(nameof(PlanCanvasBgColor), value); }

    public static string QuickAccessCommands { get => Get(nameof(QuickAccessCommands), ""); set => Set(nameof(QuickAccessCommands), value); }

    public static string RecentProjects { get => Get(nameof(RecentProjects), ""); set => Set(nameof(RecentProjects), value); }

    public static float CalloutFontScale
    {
        // Reads and writes with the invariant culture, so "1.5" round-trips in any locale. A
        // missing or unparsable value gives 1.0.
        get => float.TryParse(Get(nameof(CalloutFontScale), ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 1.0f;
        set => Set(nameof(CalloutFontScale), value.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Unlike CalloutFontScale, this parses with the current culture. A missing or invalid value
    /// gives 90.
    /// </summary>
    public static int CalloutOpacity { get => int.TryParse(Get(nameof(CalloutOpacity), ""), out var v) ? v : 90; set => Set(nameof(CalloutOpacity), value.ToString()); }

    public static int CalloutMaxTasks { get => int.TryParse(Get(nameof(CalloutMaxTasks), ""), out var v) ? v : 5; set => Set(nameof(CalloutMaxTasks), value.ToString()); }

    public static string Get(string key, string defaultValue) => _values.TryGetValue(key, out var v) ? v : defaultValue;

    private static void Set(string key, string value) => _values[key] = value;

    public static List<string> GetRecentProjects() =>
        RecentProjects.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();

    public static void AddRecentProject(string path)
    {
        var recent = GetRecentProjects();
        // The path is removed case-insensitively before it is inserted first, so it moves up
        // instead of appearing twice. Example: [A, B, C] plus "b" becomes [b, A, C]. Take(10) then
        // keeps the ten newest.
        recent.RemoveAll(p => string.Equals(p, path, StringComparison.OrdinalIgnoreCase));
        recent.Insert(0, path);
        RecentProjects = string.Join("|", recent.Take(10));
        Save();
    }

    /// <summary>
    /// Clears memory only, so the file keeps the old values until Save.
    /// </summary>
    public static void ResetDefault() => _values = new Dictionary<string, string>();

    public static void Load()
    {
        try
        {
            // A missing file, a JSON null or any read or parse error leaves an empty dictionary,
            // so every property returns its default.
            _values = File.Exists(SettingsPath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(SettingsPath)) ?? new()
                : new Dictionary<string, string>();
        }
        catch (Exception) { _values = new Dictionary<string, string>(); }
    }

    public static void Save()
    {
        // Creates the folder for the first save. It does nothing if the folder exists.
        Directory.CreateDirectory(AppDataFolder);
        File.WriteAllText(SettingsPath, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
    }

    /// <summary>E-mail address of the branch that the settings dialog sends the project to.</summary>
    public static string BranchEmail { get => Get(nameof(BranchEmail), ""); set => Set(nameof(BranchEmail), value); }
}
