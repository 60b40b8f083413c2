// Stand-in for StringSplitOptions.TrimEntries and string.Split(char, StringSplitOptions) (.NET 5+), which net48
// lacks: the flag has the value it has there (2), and the Split overload trims each part when it is set and drops
// the empty ones when RemoveEmptyEntries is set (after trimming), as .NET 5 does.
namespace System;

internal static class StringSplitTrimEntriesExtensions
{
    extension(StringSplitOptions)
    {
        public static StringSplitOptions TrimEntries => (StringSplitOptions)2;
    }

    public static string[] Split(this string text, char separator, StringSplitOptions options)
    {
        bool trim = ((int)options & 2) != 0;
        bool removeEmpty = (options & StringSplitOptions.RemoveEmptyEntries) != 0;
        var parts = text.Split(new[] { separator }, StringSplitOptions.None);
        var result = new Collections.Generic.List<string>(parts.Length);
        foreach (var part in parts)
        {
            string value = trim ? part.Trim() : part;
            if (removeEmpty && value.Length == 0) continue;
            result.Add(value);
        }
        return result.ToArray();
    }
}
