// Stand-in for ZipArchive.Comment (.NET 8+), which net48 lacks. The archive comment is the bytes that
// ZipArchive already writes into the end-of-central-directory record (its _archiveComment field, in .NET Framework
// and Mono alike); an archive opened for reading does not keep them, so the getter reads that record itself.
using System.Reflection;
using System.Text;

namespace System.IO.Compression;

internal static class ZipArchiveCommentExtensions
{
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    private static readonly FieldInfo? CommentField = typeof(ZipArchive).GetField("_archiveComment", Private);
    private static readonly FieldInfo? StreamField = typeof(ZipArchive).GetField("_archiveStream", Private);

    extension(ZipArchive archive)
    {
        public string Comment
        {
            get
            {
                var bytes = CommentField?.GetValue(archive) as byte[] ?? ReadComment(StreamField?.GetValue(archive) as Stream);
                return bytes == null ? "" : Encoding.UTF8.GetString(bytes);
            }
            set
            {
                var bytes = Encoding.UTF8.GetBytes(value ?? "");
                CommentField?.SetValue(archive, bytes.Length <= ushort.MaxValue ? bytes : bytes.Take(ushort.MaxValue).ToArray());
            }
        }
    }

    /// <summary>The comment of the end-of-central-directory record (signature PK\5\6, comment length at +20).</summary>
    private static byte[]? ReadComment(Stream? stream)
    {
        if (stream == null || !stream.CanSeek) return null;
        long position = stream.Position;
        try
        {
            int tailLength = (int)Math.Min(stream.Length, 22 + ushort.MaxValue);
            var tail = new byte[tailLength];
            stream.Seek(-tailLength, SeekOrigin.End);
            int read = 0;
            while (read < tailLength) read += stream.Read(tail, read, tailLength - read);
            for (int i = tailLength - 22; i >= 0; i--)
            {
                if (tail[i] == 0x50 && tail[i + 1] == 0x4B && tail[i + 2] == 5 && tail[i + 3] == 6)
                {
                    int length = tail[i + 20] | (tail[i + 21] << 8);
                    return i + 22 + length == tailLength ? tail.Skip(i + 22).Take(length).ToArray() : null;
                }
            }
            return null;
        }
        finally
        {
            stream.Position = position;
        }
    }
}
