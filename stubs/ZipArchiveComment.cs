// Stand-in for ZipArchive.Comment (.NET 8+), which net48 lacks. The archive comment is the bytes that
// ZipArchive already reads from and writes to the end-of-central-directory record (its _archiveComment field,
// in .NET Framework and Mono alike); this property reads and sets them as UTF-8 text.
using System.Reflection;
using System.Text;

namespace System.IO.Compression;

internal static class ZipArchiveCommentExtensions
{
    private static readonly FieldInfo? CommentField =
        typeof(ZipArchive).GetField("_archiveComment", BindingFlags.Instance | BindingFlags.NonPublic);

    extension(ZipArchive archive)
    {
        public string Comment
        {
            get => CommentField?.GetValue(archive) is byte[] bytes ? Encoding.UTF8.GetString(bytes) : "";
            set
            {
                var bytes = Encoding.UTF8.GetBytes(value ?? "");
                CommentField?.SetValue(archive, bytes.Length <= ushort.MaxValue ? bytes : bytes.Take(ushort.MaxValue).ToArray());
            }
        }
    }
}
