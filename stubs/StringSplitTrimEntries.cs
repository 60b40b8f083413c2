// Stand-in for StringSplitOptions.TrimEntries (.NET 5+), which net48 lacks: the flag has the value it has there (2).
// net48's own Split overloads refuse it; string.Split(char, StringSplitOptions) of StringSplitChar.cs honours it.
namespace System;

internal static class StringSplitTrimEntriesExtensions
{
    extension(StringSplitOptions)
    {
        public static StringSplitOptions TrimEntries => (StringSplitOptions)2;
    }
}
