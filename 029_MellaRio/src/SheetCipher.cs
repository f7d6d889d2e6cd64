/*
 * Derives a 16-byte key from a UTF-16 password and a 16-byte salt through repeated MD5 hashing,
 * then builds a cipher context from that key and a block number. HashBlocks must run first to fill
 * the key; VerifyKey replaces both the hasher and the cipher using the key's first five bytes, and
 * VerifyData, Encrypt, EncryptBlock, DecryptBlock and ProcessLength all use the context it leaves
 * behind.
 */
using System;
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;

class SheetCipher
{
    private byte[] key = null;

    private CipherContext cipher;

    private Md5Session hasher;

    public SheetCipher()
    {
        cipher = Rc4Cipher.CreateContext(CipherAlgorithm2.TripleDES, ErrorCode4.ECB);
        hasher = Md5Hasher2.WrapInput(HashKind.MD5);
        key = new byte[16];
    }

    public void HashBlocks(ushort[] password, byte[] salt)
    {
        int i;
        byte[] bytes;
        int chCount;

        i = 0;
        chCount = 16;
        bytes = new byte[64];

        // Up to 16 characters are copied low byte first, stopping at a zero character, so the
        // array must be zero-terminated or hold at least 16 entries.
        while (i < chCount && password[i] != 0)
        {
            bytes[i * 2] = (byte)(password[i] & 0xff);
            bytes[i * 2 + 1] = (byte)(password[i] >> 8 & 0xff);
            i++;
        }

        // The 0x80 marker and the bit count at offset 56 make one padded MD5 block; for example 5
        // characters give 10 bytes, so byte 56 is 5 << 4 = 80.
        bytes[i * 2] = 0x80;
        bytes[56] = (byte)(i << 4);

        Md5Hasher2.UpdateHash(hasher, bytes, 0, (uint)bytes.Length);

        Md5Hasher2.ComputeHash(hasher, bytes, 16);

        i = 0;

        // The first five digest bytes and the full salt are fed 16 times, 21 bytes each, for 336
        // bytes in all.
        for (uint ii = 0; ii < 16; ++ii)
        {
            Md5Hasher2.UpdateHash(hasher, bytes, 0, 5);
            Md5Hasher2.UpdateHash(hasher, salt, 0, 16);
        }

        // Apply the final hash.
        bytes[16] = 0x80;
        Array.Clear(bytes, 17, bytes.Length - 17);
        // Bytes 56 and 57 hold 0x0A80 little-endian, 2688 bits, which is those 336 bytes; feeding
        // 48 bytes from offset 16 completes the last block after its 16 leftover bytes.
        bytes[56] = 0x80;
        bytes[57] = 10;
        Md5Hasher2.UpdateHash(hasher, bytes, 16, (uint)bytes.Length - 16);

        Md5Hasher2.ComputeHash(hasher, key, (uint)key.Length);
    }

    public void VerifyData(byte[] encryptedVerifier, byte[] encryptedVerifierHash)
    {
        byte[] verifier, hash;
        int chCount;

        chCount = 12;

        verifier = new byte[16];
        VerifyKey(0);

        // Verifier
        hash = new byte[64];
        Rc4Cipher.EncryptBlock(cipher, encryptedVerifier, 0, 16, hash, 0, (uint)hash.Length);

        hash[16] = 0x80;
        Array.Clear(hash, 17, hash.Length - 17);
        hash[56] = 0x80;

        Md5Hasher2.UpdateHash(hasher, hash, 0, (uint)hash.Length);
        Md5Hasher2.ComputeHash(hasher, verifier, (uint)verifier.Length);

        // Verifier hash
        Rc4Cipher.EncryptBlock(cipher, encryptedVerifierHash, 0, 16, hash, 0, (uint)hash.Length);
        // If the decrypted verifier hash does not match the digest of the decrypted verifier, an
        // ApplicationException is thrown.
        if (!ByteHelper.BytesEqual(hash, verifier, (uint)verifier.Length))
            throw new ApplicationException(RecordTableEnumerator.b("獭汩慰敲中潲潲⁹獴਩杲㹩桃捥敫杩␠慦敩摬敤㐠ਢ", chCount));
    }
    public void Encrypt(byte[] data, out byte[] verifier, out byte[] verifierHash)
    {
        byte[] utf8;

        utf8 = ByteConverter.ConvertBytes(data);
        verifier = new byte[16];
        VerifyKey(0);
        Rc4Cipher.DecryptBlock(cipher, utf8, 0, 16, verifier, 0, 16);

        var hash = new byte[64];
        Array.Copy(data, 0, hash, 0, data.Length);

        hash[16] = 0x80;
        Array.Clear(hash, 17, hash.Length - 17);
        hash[56] = 0x80;
        byte[] v;
        v = new byte[16];

        Md5Hasher2.UpdateHash(hasher, hash, 0, (uint)hash.Length);
        Md5Hasher2.ComputeHash(hasher, v, (uint)v.Length);
        Rc4Cipher.DecryptBlock(cipher, v, 0, (uint)v.Length, hash, 0, (uint)hash.Length);

        verifier = null;
        verifierHash = null;
    }
    public bool VerifyKey(uint blockId)
    {
        hasher = Md5Hasher2.WrapInput(HashKind.MD5);
        cipher = Rc4Cipher.CreateContext(CipherAlgorithm2.TripleDES, ErrorCode4.ECB);

        // Create the final hash.
        byte[] finalHash = new byte[64];

        // The MD5 input is the five key bytes followed by the block number in little-endian order,
        // nine bytes in all, hence the bit count 72 at offset 56.
        Array.Copy(key, finalHash, 5);

        finalHash[5] = (byte)(blockId & 0xFF);
        finalHash[6] = (byte)((blockId >> 8) & 0xFF);
        finalHash[7] = (byte)((blockId >> 16) & 0xFF);
        finalHash[8] = (byte)((blockId >> 24) & 0xFF);

        finalHash[9] = 0x80;
        finalHash[56] = 9 * 8;

        Md5Hasher2.UpdateHash(hasher, finalHash, 0, (uint)finalHash.Length);
        Md5Hasher2.ComputeHash(hasher, finalHash, 16);

        var r = Rc4Cipher.Encrypt(cipher, CipherAlgorithm.Rc4, finalHash, 16, null, 0);
        return r == CipherStatus.Success;
    }

    public bool EncryptBlock(byte[] rgbIn, uint inOffset, uint inCount, byte[] rgbOut, uint outOffset, uint outCount)
    {
        return Rc4Cipher.EncryptBlock(cipher, rgbIn, inOffset, inCount, rgbOut, outOffset, outCount) == CipherStatus.Success;
    }
    public bool DecryptBlock(byte[] rgbIn, uint inOffset, uint inCount, byte[] rgbOut, uint outOffset, uint outCount)
    {
        return Rc4Cipher.DecryptBlock(cipher, rgbIn, inOffset, inCount, rgbOut, outOffset, outCount) == CipherStatus.Success;
    }

    public bool ProcessLength(uint length)
    {
        var buffer = new byte[1024];
        var remaining = length;
        bool ok = true;

        while (ok && remaining > 0)
        {
            // Chunks are at most 1024 bytes, so 2500 gives 1024, 1024 and 452; each chunk's output
            // overwrites the same buffer in place, and the loop stops at the first failure.
            var count = Math.Min(remaining, (uint)buffer.Length);

            ok = EncryptBlock(buffer, 0, count, buffer, 0, count);

            remaining -= count;
        }

        return ok;
    }
}
