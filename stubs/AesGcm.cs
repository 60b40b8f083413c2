// Stand-in for System.Security.Cryptography.AesGcm (.NET Core 3.0+), which net48 lacks: AES in GCM mode through
// BouncyCastle's GcmBlockCipher, with the constructor and the byte[] Encrypt/Decrypt that the code calls.
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;

namespace System.Security.Cryptography;

internal sealed class AesGcm : IDisposable
{
    private readonly byte[] _key;
    private readonly int _tagSizeInBytes;

    /// <summary>
    /// Unlike .NET's AesGcm, which rejects a bad key or tag size at construction and any nonce
    /// other than 12 bytes, this stub checks none of them here and passes any nonce length on to
    /// GcmBlockCipher.
    /// </summary>
    public AesGcm(byte[] key, int tagSizeInBytes)
    {
        _key = (byte[])key.Clone();
        _tagSizeInBytes = tagSizeInBytes;
    }

    public void Encrypt(byte[] nonce, byte[] plaintext, byte[] ciphertext, byte[] tag, byte[]? associatedData = null)
    {
        var output = Run(true, nonce, plaintext, associatedData);
        Buffer.BlockCopy(output, 0, ciphertext, 0, plaintext.Length);
        Buffer.BlockCopy(output, plaintext.Length, tag, 0, tag.Length);
    }

    public void Decrypt(byte[] nonce, byte[] ciphertext, byte[] tag, byte[] plaintext, byte[]? associatedData = null)
    {
        var input = new byte[ciphertext.Length + tag.Length];
        Buffer.BlockCopy(ciphertext, 0, input, 0, ciphertext.Length);
        Buffer.BlockCopy(tag, 0, input, ciphertext.Length, tag.Length);
        try
        {
            var output = Run(false, nonce, input, associatedData);
            Buffer.BlockCopy(output, 0, plaintext, 0, output.Length);
        }
        catch (InvalidCipherTextException ex)
        {
            throw new CryptographicException(ex.Message, ex);
        }
    }

    private byte[] Run(bool encrypt, byte[] nonce, byte[] input, byte[]? associatedData)
    {
        var cipher = new GcmBlockCipher(new AesEngine());
        cipher.Init(encrypt, new AeadParameters(new KeyParameter(_key), _tagSizeInBytes * 8, nonce, associatedData));
        var output = new byte[cipher.GetOutputSize(input.Length)];
        int length = cipher.ProcessBytes(input, 0, input.Length, output, 0);
        cipher.DoFinal(output, length);
        return output;
    }

    public void Dispose() => Array.Clear(_key, 0, _key.Length);
}
