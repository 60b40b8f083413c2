// Stand-in for Path.GetRelativePath (.NET Core 2.0+), which net48 lacks.
namespace System.IO;

internal static class PathGetRelativePathExtensions
{
    extension(Path)
    {
        public static string GetRelativePath(string relativeTo, string path)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            var from = Path.GetFullPath(relativeTo).Split(separators, StringSplitOptions.RemoveEmptyEntries);
            var to = Path.GetFullPath(path).Split(separators, StringSplitOptions.RemoveEmptyEntries);
            // Names are compared case-insensitively only where the separator is a backslash, so
            // macOS paths are compared exactly here, unlike .NET.
            var comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            int common = 0;
            while (common < from.Length && common < to.Length && string.Equals(from[common], to[common], comparison))
                common++;
            if (common == 0 && Path.IsPathRooted(path) && Path.GetPathRoot(relativeTo) != Path.GetPathRoot(path))
                return path;
            var parts = Enumerable.Repeat("..", from.Length - common).Concat(to.Skip(common)).ToArray();
            return parts.Length == 0 ? "." : string.Join(Path.DirectorySeparatorChar.ToString(), parts);
        }
    }
}
