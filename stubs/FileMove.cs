// Stand-in for File.Move(source, destination, overwrite) (.NET Core 3.0+), which net48 lacks.
namespace System.IO;

internal static class FileMoveExtensions
{
    extension(File)
    {
        public static void Move(string sourceFileName, string destFileName, bool overwrite)
        {
            if (overwrite && File.Exists(destFileName))
                File.Delete(destFileName);
            File.Move(sourceFileName, destFileName);
        }
    }
}
