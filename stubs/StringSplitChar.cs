// Stand-in for string.Split(char separator, StringSplitOptions options) (.NET Core 2.0+), which net48 lacks: it
// splits at one character, as Split(char[], StringSplitOptions) does with that character alone.
namespace System;

internal static class StringSplitCharExtensions
{
    extension(string text)
    {
        public string[] Split(char separator, StringSplitOptions options) => text.Split(new[] { separator }, options);
    }
}
