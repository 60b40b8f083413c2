/*
 * Writes and reads the container. EncryptZipBytes always writes v3, while DecryptPnpBytes accepts
 * v2 and v3 and skips the thumbnail. The thumbnail is stored unencrypted ahead of the nonce, so
 * ExtractThumbnail reads it without the key. The key is the SHA-256 hash of the string from
 * aua.ben.Br(), so every file uses the same key.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Zalroren.Services;

/// <summary>
/// The .pnp container: "PLNT", a version byte, then the project zip sealed with AES-GCM.
/// v2 = PLNT 02 | nonce[12] | ciphertext | tag[16];
/// v3 = PLNT 03 | thumbnail length (int32) | thumbnail | nonce[12] | ciphertext | tag[16].
/// </summary>
public static class FileEncryptionService
{
    private const int NonceSize = 12;
    private const int TagSize = 16;
    private static readonly byte[] Magic = { (byte)'P', (byte)'L', (byte)'N', (byte)'T' };

    /// <summary>
    /// Recomputed on every access. The 32-byte hash selects AES-256.
    /// </summary>
    private static byte[] Key
    {
        get
        {
            using var sha = SHA256.Create();
            return sha.ComputeHash(Encoding.UTF8.GetBytes(aua.ben.Br()));
        }
    }

    public static bool IsEncryptedPnp(string filePath)
    {
        using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        var header = new byte[4];
        // Returns true only when the first four bytes match Magic, so a shorter file gives false.
        // FileShare.ReadWrite lets it check a file that is open elsewhere.
        return stream.Read(header, 0, 4) == 4 && header.SequenceEqual(Magic);
    }

    public static MemoryStream DecryptPnpToMemoryStream(string filePath) =>
        new MemoryStream(DecryptPnpBytes(File.ReadAllBytes(filePath)));

    public static byte[] DecryptPnpBytes(byte[] data)
    {
        if (data.Length < 5 || !data.Take(4).SequenceEqual(Magic))
            throw new InvalidDataException("Not a PLNT container.");
        // Finds where the nonce starts. In v2 it follows the version byte at offset 5. In v3 it
        // follows the 4-byte length and the thumbnail: a 1000-byte thumbnail gives 9 + 1000 =
        // 1009. BitConverter uses the machine's byte order on both write and read.
        int start = data[4] switch
        {
            2 => 5,
            3 when data.Length >= 9 => 9 + BitConverter.ToInt32(data, 5),
            _ => throw new InvalidDataException("Unknown PLNT version " + data[4] + ".")
        };
        // Example: a 5000-byte v2 file holds 5000 - 5 - 12 - 16 = 4967 ciphertext bytes.
        int cipherLength = data.Length - start - NonceSize - TagSize;
        if (cipherLength < 0)
            throw new InvalidDataException("Truncated PLNT container.");
        var nonce = new byte[NonceSize];
        var cipher = new byte[cipherLength];
        var tag = new byte[TagSize];
        Buffer.BlockCopy(data, start, nonce, 0, NonceSize);
        Buffer.BlockCopy(data, start + NonceSize, cipher, 0, cipherLength);
        Buffer.BlockCopy(data, start + NonceSize + cipherLength, tag, 0, TagSize);
        var plain = new byte[cipherLength];
        using var aes = new AesGcm(Key, TagSize);
        // Throws a CryptographicException when the tag does not match, such as with a different
        // key or changed bytes.
        aes.Decrypt(nonce, cipher, tag, plain, null);
        return plain;
    }

    public static byte[] EncryptZipBytes(byte[] zipBytes, byte[]? thumbnail = null)
    {
        thumbnail ??= Array.Empty<byte>();
        var nonce = new byte[NonceSize];
        // A new random nonce is used for every encryption, because GCM must not reuse a nonce with
        // the same key.
        using (var rng = RandomNumberGenerator.Create())
            rng.GetBytes(nonce);
        // GCM ciphertext is exactly as long as the plaintext.
        var cipher = new byte[zipBytes.Length];
        var tag = new byte[TagSize];
        using (var aes = new AesGcm(Key, TagSize))
            aes.Encrypt(nonce, zipBytes, cipher, tag, null);

        using var output = new MemoryStream();
        output.Write(Magic, 0, 4);
        output.WriteByte(3);
        // The length is written even when it is 0. ExtractThumbnail then returns null.
        output.Write(BitConverter.GetBytes(thumbnail.Length), 0, 4);
        output.Write(thumbnail, 0, thumbnail.Length);
        output.Write(nonce, 0, NonceSize);
        output.Write(cipher, 0, cipher.Length);
        output.Write(tag, 0, TagSize);
        return output.ToArray();
    }

    /// <summary>Seals a zip file as a v3 .pnp, with a thumbnail of the first image it holds.</summary>
    public static void EncryptZipFileToPnp(string sourceZipPath, string destinationPnpPath)
    {
        var zipBytes = File.ReadAllBytes(sourceZipPath);
        File.WriteAllBytes(destinationPnpPath, EncryptZipBytes(zipBytes, CreateThumbnail(zipBytes)));
    }

    /// <summary>The thumbnail of a v3 file, without the key; null for other files.</summary>
    public static byte[]? ExtractThumbnail(Stream stream)
    {
        var header = new byte[9];
        if (stream.Read(header, 0, 9) != 9 || !header.Take(4).SequenceEqual(Magic) || header[4] != 3)
            return null;
        int length = BitConverter.ToInt32(header, 5);
        // A zero or negative length gives null.
        if (length <= 0) return null;
        var thumbnail = new byte[length];
        // If one Read returns fewer bytes than the length, the result is null rather than a
        // partial image.
        return stream.Read(thumbnail, 0, length) == length ? thumbnail : null;
    }

    private static byte[]? CreateThumbnail(byte[] zipBytes)
    {
        try
        {
            using var archive = new ZipArchive(new MemoryStream(zipBytes), ZipArchiveMode.Read);
            // Uses the first entry, in archive order, whose extension ImageHelper supports.
            var entry = archive.Entries.FirstOrDefault(e => ImageHelper.IsSupportedImageExtension(Path.GetExtension(e.Name)));
            if (entry == null) return null;
            using var imageStream = entry.Open();
            using var image = Image.FromStream(imageStream);
            return ImageHelper.GeneratePlanThumbnail(image, 256);
        }
        catch (Exception)
        {
            // Any failure, such as bytes that are not a zip or an unreadable image, gives null, so
            // the file is still sealed, without a thumbnail.
            return null;
        }
    }
}
