/*
 * Provides block encryption, decryption, hashing and key derivation for callers that work with
 * data in fixed-size blocks. The hash helpers get their algorithm from CreateHashAlgorithm by
 * name, with null meaning SHA-1, and join their inputs through BinaryIo.atql before hashing.
 * DerivePbkdf2Key chains repeated hashes and then sizes the result with PadBuffer, while
 * EncryptBlocks uses XorBytes to mix each block with the previous output.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;

internal sealed class CryptoUtil
{
    /// <summary>
    /// Chains blocks: each block is XORed with the previous output block (the iv for the first),
    /// passed through cipher.aput, and written at the same position in the result. data must be at
    /// least blockSize long and a whole multiple of it, or a Buffer.BlockCopy call throws
    /// ArgumentException on the short block.
    /// </summary>
    internal static byte[] EncryptBlocks(byte[] data, byte[] key, byte[] iv, int blockSize)
    {
        int offset;
        AesCipher cipher;

        offset = 0;
        cipher = new AesCipher(AesCipher.KeySize.Bits128, key);
        byte[] result = new byte[data.Length];

        byte[] firstBlock = new byte[blockSize];
        Buffer.BlockCopy(data, 0, firstBlock, 0, firstBlock.Length);
        byte[] mixed = CryptoUtil.XorBytes(firstBlock, iv);
        byte[] encrypted = new byte[blockSize];
        cipher.aput(mixed, encrypted);
        Buffer.BlockCopy(encrypted, 0, result, 0, encrypted.Length);
        offset += blockSize;

        for (; offset < data.Length; )
        {
            byte[] block = new byte[blockSize];
            Buffer.BlockCopy(data, offset, block, 0, firstBlock.Length);
            mixed = CryptoUtil.XorBytes(block, encrypted);

            cipher.aput(mixed, encrypted);
            Buffer.BlockCopy(encrypted, 0, result, offset, encrypted.Length);
            offset += blockSize;
        }

        return result;

    }

    internal static byte[] DecryptRijndael(byte[] data, byte[] key, byte[] iv, int keyLength, int blockLength)
    {
        RijndaelManaged rijndael;
        ICryptoTransform decryptor;
        MemoryStream output;
        CryptoStream cryptoStream;
        byte[] result;

        rijndael = new RijndaelManaged();
        // keyLength is given in bytes, hence the multiplication; the block size is fixed at 128
        // bits.
        rijndael.KeySize = keyLength*8;
        rijndael.BlockSize = 128;
        rijndael.Mode = CipherMode.CBC;
        // Zero padding strips nothing on decryption, so the output keeps any trailing zero bytes.
        rijndael.Padding = PaddingMode.Zeros;
        rijndael.Key = key;
        rijndael.IV = iv;
        decryptor = rijndael.CreateDecryptor();

        using (output = new MemoryStream())
        {

            using (cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write))
            {
                cryptoStream.Write(data, 0, data.Length);
            }

            // Read only after the CryptoStream is disposed, which flushes the final block;
            // MemoryStream.ToArray still works once the stream is closed.
            result = output.ToArray();
        }
        return result;
    }

    /// <summary>
    /// A null name gives HMACSHA1; otherwise the upper-cased name is checked against each branch in
    /// turn, and an unmatched name throws NotImplementedException.
    /// </summary>
    internal static HMAC CreateHmac(string algorithmName)
    {
        string text;

        if (algorithmName == null)
        {
            return new HMACSHA1();
        }
        text = algorithmName.ToUpper();
        if (text == "")
        {
            return new HMACMD5();
        }
        if (text == "")
        {
            return new HMACSHA384();
        }
        if (text == "")
        {
            return new HMACSHA1();
        }
        if (text == "")
        {
            return new HMACSHA256();
        }
        if (text == "")
        {
            return new HMACSHA512();
        }
        throw new NotImplementedException(string.Format("", algorithmName));
    }

    internal static HashAlgorithm CreateHashAlgorithm(string algorithmName)
    {
        string text;

        if (algorithmName == null)
        {
            return new SHA1CryptoServiceProvider();
        }
        text = algorithmName.ToUpper();
        if (text == "")
        {
            return new MD5CryptoServiceProvider();
        }
        if (text == "")
        {
            return new SHA1CryptoServiceProvider();
        }
        if (text == "")
        {
            return new SHA256CryptoServiceProvider();
        }
        if (text == "")
        {
            return new SHA384CryptoServiceProvider();
        }
        if (text == "")
        {
            return new SHA512CryptoServiceProvider();
        }
        throw new NotImplementedException(string.Format("", algorithmName));
    }

    /// <summary>
    /// The hash of atql(salt, password) is rehashed spinCount times, each time joined through atql
    /// with the counter's 4 bytes, then hashed once more with blockKey. A spinCount of zero or less
    /// skips the loop. The final digest is cut or extended to keyLength with bytes of 54: a 20-byte
    /// SHA-1 digest with keyLength 32 gives 20 digest bytes plus 12 bytes of 54.
    /// </summary>
    internal static byte[] DerivePbkdf2Key(byte[] password, byte[] salt, byte[] blockKey, int spinCount, int keyLength, string hashAlgorithm = null)
    {
        HashAlgorithm hasher;
        byte[] buffer;
        byte[] hash;
        uint iterator;
        byte[] iteratorBytes;
        byte[] finalHash;
        byte[] derivedKey;

        hasher = CryptoUtil.CreateHashAlgorithm(hashAlgorithm);
        buffer = BinaryIo.atql(salt, password);
        hash = hasher.ComputeHash(buffer);
        for (iterator = 0u; (long)((ulong)iterator) < spinCount; iterator += 1u)
        {

            iteratorBytes = BitConverter.GetBytes(iterator);
            buffer = BinaryIo.atql(iteratorBytes, hash);
            hash = hasher.ComputeHash(buffer);
        }
        buffer = BinaryIo.atql(hash, blockKey);
        finalHash = hasher.ComputeHash(buffer);
        derivedKey = CryptoUtil.PadBuffer(finalHash, keyLength, 54);
        return derivedKey;
    }

    /// <summary>
    /// Hashes atql(salt, blockNumber's 4 bytes) and keeps the first 16 bytes of the digest;
    /// BlockCopy throws if the digest is shorter.
    /// </summary>
    internal static byte[] ComputeSaltedHash(byte[] salt, uint blockNumber, string hashAlgorithm = null)
    {
        HashAlgorithm hasher;
        byte[] blockBytes;
        byte[] buffer;
        byte[] hash;
        byte[] result;

        hasher = CryptoUtil.CreateHashAlgorithm(hashAlgorithm);

        blockBytes = BitConverter.GetBytes(blockNumber);

        buffer = BinaryIo.atql(salt,blockBytes);
        hash = hasher.ComputeHash(buffer);

        result = new byte[16];
        Buffer.BlockCopy(hash, 0, result, 0, result.Length);
        return result;
    }

    internal static byte[] HashConcatenated(byte[] first, byte[] second, string hashAlgorithm = null)
    {
        HashAlgorithm hasher;
        byte[] buffer;
        byte[] hash;
        byte[] result;


        hasher = CryptoUtil.CreateHashAlgorithm(hashAlgorithm);

        buffer = BinaryIo.atql(first,second);
        hash = hasher.ComputeHash(buffer);

        result = new byte[16];
        Buffer.BlockCopy(hash, 0, result, 0, result.Length);
        return result;
    }

    internal static byte[] ComputeHash(byte[] data, string hashAlgorithm = null)
    {
        HashAlgorithm hasher;


        hasher = CryptoUtil.CreateHashAlgorithm(hashAlgorithm);

        return hasher.ComputeHash(data);
    }

    /// <summary>
    /// The mask repeats cyclically over data: 5 data bytes with a 2-byte mask use mask bytes 0, 1,
    /// 0, 1, 0. An empty mask makes the modulo divide by zero.
    /// </summary>
    internal static byte[] XorBytes(byte[] data, byte[] mask)
    {
        byte[] result;
        int index;
        int maskIndex;

        result = new byte[data.Length];
        for (index = 0; index < result.Length; index++)
        {

            maskIndex = index % mask.Length;
            result[index] = (byte)(data[index] ^ mask[maskIndex]);

        }
        return result;
    }

    /// <summary>
    /// Returns data truncated, or extended with padValue, to exactly length bytes. When the lengths
    /// already match it returns the same array rather than a copy, so the caller shares it.
    /// </summary>
    internal static byte[] PadBuffer(byte[] data, int length, byte padValue)
    {
        byte[] result;
        int offset;
        byte[] padding;
        byte[] paddingBytes;

        result = new byte[length];
        offset = length - data.Length;

        if (offset != 0)
        {
            if (offset < 0)
            {
                Buffer.BlockCopy(data, 0, result, 0, result.Length);
                return result;
            }
            paddingBytes = new byte[]
        {
            padValue
        };
            padding = paddingBytes;
            Buffer.BlockCopy(data, 0, result, 0, data.Length);
            offset = data.Length;

            for (; offset < length; )
            {

                // padding is a single byte, so each pass fills one position: data of 20 bytes with
                // length 32 writes positions 20 through 31.
                Buffer.BlockCopy(padding, 0, result, offset, padding.Length);
                offset += padding.Length;
            }
        }
        else
        {

            return data;
        }
        return result;
    }
}
