namespace Zalroren.Services;

/// <summary>Texts of the construction catalogues (templates, work types), by key, in the current language.</summary>
public static class ConstructionI18n
{
    private static readonly Dictionary<string, (string Vi, string En)> _texts = new()
    {
        { "Label.Unset", ("Chưa xác định", "Not set") },
    };

    public static string Get(string key) =>
        _texts.TryGetValue(key, out var text) ? (LocalizationService.IsEnglish ? text.En : text.Vi) : key;
}
