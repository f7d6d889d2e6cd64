internal class CipherDispatcher
{
    private CipherDispatcher()
    {
    }

    /// <summary>
    /// Returns null for any algorithm other than Rc4, and also when CreateRc4Chain rejects the
    /// padding, so callers must check the result for null.
    /// </summary>
    public static CipherChain BuildChain(AlgorithmKind kind, CipherPadding padding)
    {
        CipherChain chain = null;
        if (kind == AlgorithmKind.Rc4)
        {
            chain = CreateRc4Chain(padding);
        }
        return chain;
    }

    /// <summary>
    /// Keys the chain through InitializeEncryption, which uses the repeating-key schedule of
    /// ScheduleKey.
    /// </summary>
    public static CipherStatus Encrypt(CipherChain chain, CipherDirection direction, byte[] key, uint keyLength, byte[] output, uint outputLength)
    {
        if (chain == null)
        {
            return CipherStatus.NullArgument;
        }
        return InitializeEncryption(chain, direction, key, keyLength, output, outputLength);
    }

    /// <summary>
    /// Keys the chain through InitializeDecryption, which uses the block schedule of
    /// ScheduleKeyBlocks rather than ScheduleKey.
    /// </summary>
    public static CipherStatus Decrypt(CipherChain chain, CipherDirection direction, byte[] key, uint keyLength, byte[] output, uint outputLength)
    {
        if (chain == null)
        {
            return CipherStatus.NullArgument;
        }
        return InitializeDecryption(chain, direction, key, keyLength, output, outputLength);
    }

    /// <summary>
    /// Needs a chain already keyed by Encrypt or Decrypt; otherwise Mode is still Unspecified and
    /// the result is InvalidDirection.
    /// </summary>
    public static CipherStatus EncryptSegment(CipherChain chain, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
    {
        if (chain == null)
        {
            return CipherStatus.NullArgument;
        }
        return EncryptChainSegment(chain, input, inputOffset, count, output, outputOffset, outputLength);
    }

    public static CipherStatus DecryptSegment(CipherChain chain, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
    {
        if (chain == null)
        {
            return CipherStatus.NullArgument;
        }
        return DecryptChainSegment(chain, input, inputOffset, count, output, outputOffset, outputLength);
    }

    private static CipherChain CreateRc4Chain(CipherPadding padding)
    {
        CipherChain chain = null;
        // RC4 is a stream cipher, so only CipherPadding.None is accepted, and any other padding
        // yields null.
        if (padding != CipherPadding.None)
        {
            return null;
        }
        chain = new CipherChain();
        chain.Parameters.Algorithm = AlgorithmKind.Rc4;
        // Unspecified marks the chain as not yet keyed; InitializeEncryption or
        // InitializeDecryption replaces it.
        chain.Parameters.Mode = CipherDirection.Unspecified;
        chain.Parameters.Padding = CipherPadding.None;
        return chain;
    }

    private static CipherStatus InitializeEncryption(CipherChain chain, CipherDirection direction, byte[] key, uint keyLength, byte[] output, uint outputLength)
    {
        if (chain == null)
        {
            return CipherStatus.NullArgument;
        }
        if (key == null)
        {
            return CipherStatus.NullArgument;
        }
        if (chain.Parameters.Algorithm != AlgorithmKind.Rc4)
        {
            return CipherStatus.UnsupportedAlgorithm;
        }
        // Checked before Mode is written, so a rejected call leaves the chain unkeyed and its
        // state untouched.
        if (direction == CipherDirection.Unspecified)
        {
            return CipherStatus.InvalidDirection;
        }
        chain.Parameters.Mode = direction;
        return ScheduleKey(chain.State, key, keyLength, output, outputLength);
    }

    private static CipherStatus InitializeDecryption(CipherChain chain, CipherDirection direction, byte[] key, uint keyLength, byte[] output, uint outputLength)
    {
        if (chain == null)
        {
            return CipherStatus.NullArgument;
        }
        if (key == null)
        {
            return CipherStatus.NullArgument;
        }
        if (chain.Parameters.Algorithm != AlgorithmKind.Rc4)
        {
            return CipherStatus.UnsupportedAlgorithm;
        }
        if (direction == CipherDirection.Unspecified)
        {
            return CipherStatus.InvalidDirection;
        }
        chain.Parameters.Mode = direction;
        return ScheduleKeyBlocks(chain.State, key, keyLength, output, outputLength);
    }

    /// <summary>
    /// Fills the S-box with the identity, then walks it in sixteen blocks of sixteen entries. At
    /// each position it adds the key byte with the same index within the block and swaps that entry
    /// with the accumulated index j. Only key bytes 0 to 15 are read, whatever keyLength is, so key
    /// must hold at least sixteen bytes.
    /// </summary>
    private static CipherStatus ScheduleKeyBlocks(Rc4State state, byte[] key, uint keyLength, byte[] output, uint outputLength)
    {
        uint[] box = state.SBox;
        for (uint i = 0u; i < 256u; i++)
        {
            box[i] = i;
        }
        // j is a byte, so its additions wrap at 256 by themselves; the % 256 before the cast
        // changes nothing further.
        byte j = 0;
        for (uint block = 0u; block < 256u; block += 16u)
        {
            for (uint k = 0u; k < 16u; k++)
            {
                j += (byte)((box[block + k] + key[k]) % 256u);
                byte swap = (byte)box[block + k];
                box[block + k] = box[j];
                box[j] = swap;
            }
        }
        state.I = 0u;
        state.J = 0u;
        return CipherStatus.Success;
    }

    /// <summary>
    /// Standard RC4 key scheduling: the key is repeated across a 256-entry buffer, then each S-box
    /// entry i is swapped with entry j, where j = (j + S[i] + K[i]) mod 256.
    /// </summary>
    private static CipherStatus ScheduleKey(Rc4State state, byte[] key, uint keyLength, byte[] output, uint outputLength)
    {
        uint[] keyBytes = new uint[256u];
        uint[] box = state.SBox;
        for (uint i = 0u; i < 256u; i++)
        {
            box[i] = i;
        }
        uint offset = 0u;
        uint remaining = 256u;
        // Copies whole key repeats while more than keyLength slots remain, then makes one final
        // partial copy. For keyLength 5 the loop runs 51 times and fills 255 slots, leaving
        // remaining at 1, so slot 255 gets key[0].
        while (remaining > keyLength)
        {
            for (uint k = 0u; k < keyLength; k++)
            {
                keyBytes[offset + k] = key[k];
            }
            offset += keyLength;
            remaining -= keyLength;
        }
        for (uint k = 0u; k < remaining; k++)
        {
            keyBytes[offset + k] = key[k];
        }
        uint j = 0u;
        for (uint i = 0u; i < 256u; i++)
        {
            j = (j + box[i] + keyBytes[i]) % 256u;
            uint swap = box[i];
            box[i] = box[j];
            box[j] = swap;
        }
        state.I = 0u;
        state.J = 0u;
        return CipherStatus.Success;
    }

    private static CipherStatus EncryptChainSegment(CipherChain chain, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
    {
        if (chain == null)
        {
            return CipherStatus.NullArgument;
        }
        if (chain.Parameters.Algorithm != AlgorithmKind.Rc4)
        {
            return CipherStatus.UnsupportedAlgorithm;
        }
        if (chain.Parameters.Mode == CipherDirection.Unspecified)
        {
            return CipherStatus.InvalidDirection;
        }
        return ApplyKeystream(chain.State, input, inputOffset, count, output, outputOffset, outputLength);
    }

    /// <summary>
    /// For each byte, i advances by one and j by S[i], the two entries are swapped, and the input
    /// byte is XORed with S[(S[i] + S[j]) mod 256]. Because XOR is its own inverse, the same
    /// routine serves both encryption and decryption.
    /// </summary>
    private static CipherStatus ApplyKeystream(Rc4State state, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
    {
        if (input == null)
        {
            return CipherStatus.NullArgument;
        }
        if (output == null)
        {
            return CipherStatus.NullArgument;
        }
        // An empty request is reported as InvalidLength rather than being treated as a no-op.
        if (count == 0u)
        {
            return CipherStatus.InvalidLength;
        }
        // The check compares count with outputLength alone, so callers must keep inputOffset +
        // count and outputOffset + count within their arrays.
        if (count > outputLength)
        {
            return CipherStatus.InvalidLength;
        }
        uint[] box = state.SBox;
        for (uint n = 0u; n < count; n++)
        {
            uint i = state.I;
            uint j = state.J;
            i = (i + 1u) % 256u;
            j = (j + box[i]) % 256u;
            state.I = i;
            state.J = j;
            uint swap = box[i];
            box[i] = box[j];
            box[j] = swap;
            uint index = (box[i] + box[j]) % 256u;
            output[outputOffset + n] = (byte)(input[inputOffset + n] ^ (byte)(box[index] & 255u));
        }
        return CipherStatus.Success;
    }

    /// <summary>
    /// Runs the same checks and keystream as EncryptChainSegment, because RC4 decryption is the
    /// same XOR.
    /// </summary>
    private static CipherStatus DecryptChainSegment(CipherChain chain, byte[] input, uint inputOffset, uint count, byte[] output, uint outputOffset, uint outputLength)
    {
        if (chain == null)
        {
            return CipherStatus.NullArgument;
        }
        if (chain.Parameters.Algorithm != AlgorithmKind.Rc4)
        {
            return CipherStatus.UnsupportedAlgorithm;
        }
        if (chain.Parameters.Mode == CipherDirection.Unspecified)
        {
            return CipherStatus.InvalidDirection;
        }
        return ApplyKeystream(chain.State, input, inputOffset, count, output, outputOffset, outputLength);
    }
}
