/*
 * Encrypts and decrypts data with a password-based stream cipher keyed from SHA-1, working in
 * 1024-byte blocks. The constructor hashes a 16-byte salt followed by the UTF-16 password into
 * DerivedKey. GenerateKeyBlock derives a per-block key from DerivedKey and a block number and
 * loads it into the shared Cipher chain. Create precomputes Block and Digest under block 0's key,
 * and VerifyHash repeats those steps to check a password. DecryptStream and EncryptStream each
 * remember where their last call ended, so a later call at a higher position can skip forward;
 * ResetOffsets returns both to 0.
 */
using System;

internal class EncryptionState
{
    /// <summary>
    /// Set by the constructor from Identifier; GenerateKeyBlock uses it to choose between
    /// CipherDispatcher.Decrypt and CipherDispatcher.Encrypt when loading a key.
    /// </summary>
    private bool identifierMatched;
    /// <summary>
    /// The 20-byte SHA-1 of salt plus password from the constructor; every per-block key is hashed
    /// from it.
    /// </summary>
    public byte[] DerivedKey;
    internal uint Version;
    private uint flags;
    private uint hashAlgorithmId;
    private uint cipherAlgorithmId;
    internal uint KeyLengthBits;
    internal string Identifier;
    internal System.Security.Cryptography.SHA1 Sha1Hasher;
    /// <summary>
    /// ComputeSaltedHash replaces this array, so after construction it is the same array object as
    /// DerivedKey.
    /// </summary>
    public byte[] LastHash = new byte[20];
    internal CipherChain Cipher;
    internal byte[] Seed;
    internal byte[] Block;
    internal byte[] Digest;
    /// <summary>
    /// The stream position just past the end of the last DecryptStream call; it is 0 after
    /// construction or ResetOffsets.
    /// </summary>
    private uint decryptOffset;
    private uint encryptOffset;

    /// <summary>
    /// 构建RC4
    /// </summary>
    /// <param name="A_0">密码</param>
    /// <param name="A_1">加密类型</param>
    /// <param name="A_2">密钥长度（位）</param>
    internal static EncryptionState Create(string A_0, EncryptionKind A_1, int A_2)
    {
        // This array is the password salt in the constructor and also the 16-byte input that is
        // transformed into Block.
        byte[] array = new byte[]{0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09,
0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F};
        // This string becomes Identifier, which only decides identifierMatched; for any other kind
        // it stays empty.
        string salt = "";
        switch (A_1) {
            case EncryptionKind.Rc4:
                salt = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
                break;
            case EncryptionKind.Aes:
                salt = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 19);
                break;
            default:
                break;
        }
        // KeyLengthBits must be at most 160, because GenerateKeyBlock copies KeyLengthBits / 8
        // bytes from a 20-byte hash; for example, 128 bits copies 16 bytes.
        EncryptionState state = new EncryptionState(A_0, array, salt, 1, 0, 32772, 26625, (uint)A_2) ;
        state.Seed = new byte[]{0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09,
0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F};
        state.Block = new byte[16];
        state.Digest = new byte[20];
        // Block 0's key is loaded before the two transforms, matching VerifyHash, which transforms
        // 16 bytes and then 20 bytes in the same order.
        state.GenerateKeyBlock(0u);
        CipherDispatcher.DecryptSegment(state.Cipher, array, 0u, 16u, state.Block, 0u, 16u);
        Array.Copy(state.Sha1Hasher.ComputeHash(state.Seed), state.Digest, 20);
        CipherDispatcher.DecryptSegment(state.Cipher, state.Digest, 0u, 20u, state.Digest, 0u, 20u);
        return state;
    }

    /// <summary>
    /// 构造RC4
    /// </summary>
    public EncryptionState(string A_0, byte[] A_1, string A_2, uint A_3, uint A_4, uint A_5, uint A_6, uint A_7)
    {
        // The password must have 1 to 15 characters; null, empty or longer input throws before any
        // field is set.
        if (A_0 == null)
            throw new ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
        if (A_0.Length == 0)
            throw new ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
        if (A_0.Length > 0xF)
            throw new ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
        // UTF-16 little-endian uses two bytes per character, so 15 characters give 30 bytes.
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(A_0);
        this.Version = A_3;
        this.flags = A_4;
        this.hashAlgorithmId = A_5;
        this.cipherAlgorithmId = A_6;
        this.KeyLengthBits = A_7;
        this.Identifier = A_2;
        // The hasher must exist before ComputeSaltedHash runs on the next line, because that
        // method hashes with it.
        this.Sha1Hasher = new System.Security.Cryptography.SHA1CryptoServiceProvider();
        this.DerivedKey = ComputeSaltedHash(bytes, A_1);
        this.Cipher = CipherDispatcher.BuildChain(AlgorithmKind.Encrypt, CipherPadding.None);
        if (this.DerivedKey == null)
            throw new ArgumentException(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11));
        // Identifier must not be null, or Equals throws; identifierMatched is true only when
        // Identifier equals one of these strings.
        if (this.Identifier.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11))
            || this.Identifier.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11))
            || this.Identifier.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11))
            || this.Identifier.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11)))
            this.identifierMatched = true;
        else
            this.identifierMatched = false;
    }

    /// <summary>
    /// After this, the next stream call measures its gap from position 0.
    /// </summary>
    public void ResetOffsets()
    {
        this.decryptOffset = 0;
        this.encryptOffset = 0;
    }

    /// <summary>
    /// 计算加盐哈希
    /// </summary>
    /// <param name="A_0"></param>
    /// <param name="A_1"></param>
    /// <returns></returns>
    public byte[] ComputeSaltedHash(byte[] A_0, byte[] A_1)
    {
        // The salt (A_1) comes first and the data (A_0) second, hashed in one pass; for example, a
        // 16-byte salt and a 30-byte password make a 46-byte input and a 20-byte hash.
        byte[] array = new byte[A_0.Length + A_1.Length];
        Array.Copy(A_1, 0, array, 0, A_1.Length);
        Array.Copy(A_0, 0, array, A_1.Length, A_0.Length);
        this.LastHash = this.Sha1Hasher.ComputeHash(array);
        return this.LastHash;
    }

    /// <summary>
    /// Loads the key for the 1024-byte block numbered A_0, which is the SHA-1 of DerivedKey
    /// followed by A_0, cut to KeyLengthBits / 8 bytes; the method always returns true.
    /// </summary>
    internal bool GenerateKeyBlock(uint A_0)
    {
        byte[] array = new byte[4];
        // The block number is stored little-endian: block 258 (0x102) gives the bytes 02 01 00 00.
        array[0] = (byte)(A_0 & 0xFF);
        array[1] = (byte)((A_0 & 0xFF00) >> 8);
        array[2] = (byte)((A_0 & 0xFF0000) >> 16);
        array[3] = (byte)((A_0 & 0xFF000000) >> 24);
        byte[] array2 = new byte[4 + this.DerivedKey.Length];
        Array.Copy(this.DerivedKey, 0, array2, 0, this.DerivedKey.Length);
        Array.Copy(array, 0, array2, this.DerivedKey.Length, 4);
        byte[] array3 = this.Sha1Hasher.ComputeHash(array2);
        // Only the first KeyLengthBits / 8 bytes of this 20-byte buffer are passed on; 40 bits
        // passes 5 bytes.
        byte[] array4 = new byte[20];
        Array.Copy(array3, 0, array4, 0, this.KeyLengthBits / 8);
        if (this.identifierMatched)
        {
            CipherDispatcher.Decrypt(this.Cipher, CipherDirection.Decrypt, array4, this.KeyLengthBits / 8u, null, 0u);
        }
        else
        {
            CipherDispatcher.Encrypt(this.Cipher, CipherDirection.Decrypt, array4, this.KeyLengthBits / 8u, null, 0u);
        }
        return true;
    }

    /// <summary>
    /// Loads block 0's key, transforms the first 16 bytes of A_0 in place, and hashes all of A_0.
    /// It then transforms the first 20 bytes of A_1 in place and compares A_1 with that hash as hex
    /// text. Both arrays are changed, and the comparison can match only when A_1 is 20 bytes long.
    /// </summary>
    internal bool VerifyHash(byte[] A_0, byte[] A_1)
    {
        uint num = 16u;
        this.GenerateKeyBlock(0u);
        CipherDispatcher.EncryptSegment(this.Cipher, A_0, 0u, num, A_0, 0u, num);
        byte[] hash = this.Sha1Hasher.ComputeHash(A_0);
        CipherDispatcher.EncryptSegment(this.Cipher, A_1, 0u, 20u, A_1, 0u, 20u);
        return BitConverter.ToString(A_1).Equals(BitConverter.ToString(hash));
    }

    /// <summary>
    /// Transforms A_0 as data that starts at stream position A_1. It first feeds filler from
    /// decryptOffset up to A_1, then transforms the data block by block, loading each block's key
    /// from position &gt;&gt; 10. A_1 must not be below decryptOffset, because the unsigned gap
    /// would wrap.
    /// </summary>
    internal byte[] DecryptStream(byte[] A_0, uint A_1)
    {
        uint position = A_1;
        uint length = (uint)A_0.Length;
        uint gap = A_1 - this.decryptOffset;
        // This holds when the previous call ended at the start of A_1's block; for example, offset
        // 2048 and A_1 2100 give a gap of 52 = 2100 % 1024, so block 2 is keyed.
        if (A_1 % 1024u == gap)
        {
            this.GenerateKeyBlock(A_1 >> 10);
        }
        // If the gap stays within the current block (offset 100, gap 500: 100 + 500 = 600 ≤ 1024),
        // the filler is fed in one piece. Otherwise the rest of the old block is consumed, A_1's
        // block is keyed directly, and its first A_1 % 1024 bytes are consumed.
        if (gap + this.decryptOffset % 1024u <= 1024u)
        {
            byte[] skip = new byte[gap];
            int num = 0;
            while (num < skip.Length)
            {
                skip[num] = 204;
                num++;
            }
            // The transformed filler is thrown away.
            CipherDispatcher.EncryptSegment(this.Cipher, skip, 0u, (uint)skip.Length, skip, 0u, (uint)skip.Length);
        }
        else
        {
            byte[] blockRest = new byte[1024u - this.decryptOffset % 1024u];
            int num2 = 0;
            while (num2 < blockRest.Length)
            {
                blockRest[num2] = 204;
                num2++;
            }
            CipherDispatcher.EncryptSegment(this.Cipher, blockRest, 0u, (uint)blockRest.Length, blockRest, 0u, (uint)blockRest.Length);
            this.GenerateKeyBlock(A_1 >> 10);
            byte[] blockHead = new byte[A_1 % 1024u];
            int num3 = 0;
            while (num3 < blockHead.Length)
            {
                blockHead[num3] = 204;
                num3++;
            }
            CipherDispatcher.EncryptSegment(this.Cipher, blockHead, 0u, (uint)blockHead.Length, blockHead, 0u, (uint)blockHead.Length);
        }
        // Data that ends before the block boundary is done in one piece, as with A_1 = 1000 and 20
        // bytes (1020 < 1024). Data that ends exactly on the boundary goes to the split path,
        // where the loop runs zero times.
        if (A_1 % 1024u + length < 1024u)
        {
            byte[] result = new byte[length];
            int num4 = 0;
            while (num4 < result.Length)
            {
                result[num4] = A_0[num4];
                num4++;
            }
            if (A_1 % 1024u == 0u)
            {
                this.GenerateKeyBlock(A_1 >> 10);
            }
            CipherDispatcher.EncryptSegment(this.Cipher, result, 0u, (uint)result.Length, result, 0u, (uint)result.Length);
            this.decryptOffset = A_1 + length;
            return result;
        }
        // The head finishes the current block: A_1 = 1000 with 3000 bytes gives a 24-byte head and
        // 2976 bytes remaining.
        uint offset = 1024u - A_1 % 1024u;
        uint remaining = length - offset;
        byte[] head = new byte[offset];
        byte[] output = new byte[length];
        int num5 = 0;
        while (num5 < head.Length)
        {
            head[num5] = A_0[num5];
            num5++;
        }
        CipherDispatcher.EncryptSegment(this.Cipher, head, 0u, (uint)head.Length, head, 0u, (uint)head.Length);
        Array.Copy(head, 0, output, 0, (int)offset);
        position += offset;
        // Each chunk starts on a block boundary, so its key is loaded first; the 2976 bytes become
        // chunks of 1024, 1024 and 928 bytes for blocks 1, 2 and 3.
        while (remaining > 0u)
        {
            this.GenerateKeyBlock(position >> 10);
            uint count = remaining > 1024u ? 1024u : remaining;
            byte[] chunk = new byte[count];
            int num6 = 0;
            while (num6 < chunk.Length)
            {
                // offset indexes both A_0 and output, so the chunks land where they came from.
                chunk[num6] = A_0[offset + num6];
                num6++;
            }
            CipherDispatcher.EncryptSegment(this.Cipher, chunk, 0u, (uint)chunk.Length, chunk, 0u, (uint)chunk.Length);
            Array.Copy(chunk, 0, output, (int)offset, (int)count);
            remaining -= count;
            position += count;
            offset += count;
        }
        // The next call skips forward from here.
        this.decryptOffset = A_1 + length;
        return output;
    }

    /// <summary>
    /// Runs the same steps as DecryptStream, but keeps its position in encryptOffset and leaves
    /// decryptOffset unchanged. It uses the same Cipher and the same EncryptSegment calls.
    /// </summary>
    internal byte[] EncryptStream(byte[] A_0, uint A_1)
    {
        uint position = A_1;
        uint length = (uint)A_0.Length;
        uint gap = A_1 - this.encryptOffset;
        if (A_1 % 1024u == gap)
        {
            this.GenerateKeyBlock(A_1 >> 10);
        }
        // The gap is measured from encryptOffset; an A_1 below it wraps the unsigned gap.
        if (gap + this.encryptOffset % 1024u <= 1024u)
        {
            byte[] skip = new byte[gap];
            int num = 0;
            while (num < skip.Length)
            {
                skip[num] = 204;
                num++;
            }
            CipherDispatcher.EncryptSegment(this.Cipher, skip, 0u, (uint)skip.Length, skip, 0u, (uint)skip.Length);
        }
        else
        {
            byte[] blockRest = new byte[1024u - this.encryptOffset % 1024u];
            int num2 = 0;
            while (num2 < blockRest.Length)
            {
                blockRest[num2] = 204;
                num2++;
            }
            CipherDispatcher.EncryptSegment(this.Cipher, blockRest, 0u, (uint)blockRest.Length, blockRest, 0u, (uint)blockRest.Length);
            this.GenerateKeyBlock(A_1 >> 10);
            byte[] blockHead = new byte[A_1 % 1024u];
            int num3 = 0;
            while (num3 < blockHead.Length)
            {
                blockHead[num3] = 204;
                num3++;
            }
            CipherDispatcher.EncryptSegment(this.Cipher, blockHead, 0u, (uint)blockHead.Length, blockHead, 0u, (uint)blockHead.Length);
        }
        // As in DecryptStream, data ending exactly on a block boundary takes the split path, and
        // its loop does nothing.
        if (A_1 % 1024u + length < 1024u)
        {
            byte[] result = new byte[length];
            int num4 = 0;
            while (num4 < result.Length)
            {
                result[num4] = A_0[num4];
                num4++;
            }
            if (A_1 % 1024u == 0u)
            {
                this.GenerateKeyBlock(A_1 >> 10);
            }
            CipherDispatcher.EncryptSegment(this.Cipher, result, 0u, (uint)result.Length, result, 0u, (uint)result.Length);
            this.encryptOffset = A_1 + length;
            return result;
        }
        uint offset = 1024u - A_1 % 1024u;
        uint remaining = length - offset;
        byte[] head = new byte[offset];
        byte[] output = new byte[length];
        int num5 = 0;
        while (num5 < head.Length)
        {
            head[num5] = A_0[num5];
            num5++;
        }
        CipherDispatcher.EncryptSegment(this.Cipher, head, 0u, (uint)head.Length, head, 0u, (uint)head.Length);
        Array.Copy(head, 0, output, 0, (int)offset);
        position += offset;
        while (remaining > 0u)
        {
            // Each chunk after the head begins a new block, so its key comes from position >> 10.
            this.GenerateKeyBlock(position >> 10);
            uint count = remaining > 1024u ? 1024u : remaining;
            byte[] chunk = new byte[count];
            int num6 = 0;
            while (num6 < chunk.Length)
            {
                chunk[num6] = A_0[offset + num6];
                num6++;
            }
            CipherDispatcher.EncryptSegment(this.Cipher, chunk, 0u, (uint)chunk.Length, chunk, 0u, (uint)chunk.Length);
            Array.Copy(chunk, 0, output, (int)offset, (int)count);
            remaining -= count;
            position += count;
            offset += count;
        }
        // Only encryptOffset advances here.
        this.encryptOffset = A_1 + length;
        return output;
    }
}
