// Stand-in for string.Split(char separator, StringSplitOptions options) (.NET Core 2.0+), which net48 lacks: it
// splits at one character, as Split(char[], StringSplitOptions) does with that character alone; with TrimEntries
// (StringSplitTrimEntries.cs) each part is trimmed, and RemoveEmptyEntries then drops the parts left empty.
namespace System;

internal static class StringSplitCharExtensions
{
    extension(string text)
    {
        public string[] Split(char separator, StringSplitOptions options)
        {
            const StringSplitOptions trimEntries = (StringSplitOptions)2;
            if ((options & trimEntries) == 0) return text.Split(new[] { separator }, options);
            var parts = Array.ConvertAll(text.Split(new[] { separator }, StringSplitOptions.None), part => part.Trim());
            return (options & StringSplitOptions.RemoveEmptyEntries) != 0 ? Array.FindAll(parts, part => part.Length > 0) : parts;
        }
    }
}
