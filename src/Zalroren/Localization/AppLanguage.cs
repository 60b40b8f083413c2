namespace Zalroren.Localization;

/// <summary>Date formats of the program's language (Vietnamese: day first), as SmartDateParser reads and writes them.</summary>
public static class AppLanguage
{
    /// <summary>The text given back when nothing could be parsed.</summary>
    public const string Default = "";

    /// <summary>How a parsed date is written back into a cell.</summary>
    public const string DateFormat = "dd/MM/yyyy";

    // Further exact forms accepted (invariant culture, so month names are English).
    public const string DateFormat_Alt1 = "d/M/yyyy";
    public const string DateFormat_Alt2 = "d-M-yyyy";
    public const string DateFormat_Alt3 = "d.M.yyyy";
    public const string DateFormat_Alt4 = "yyyy-MM-dd";
    public const string DateFormat_Alt5 = "d MMM yyyy";
    public const string DateFormat_Alt6 = "d MMMM yyyy";
    public const string DateFormat_Alt7 = "dd/MM/yy";

    /// <summary>The culture of the last, lenient attempt.</summary>
    public const string CultureInfoName = "vi-VN";
}
