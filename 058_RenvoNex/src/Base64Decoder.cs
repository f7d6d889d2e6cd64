using System;

/// <summary>
/// Decodes Base64 data held in byte arrays.
/// </summary>
internal partial class Base64Decoder : EncoderBase
{
    /// <summary>
    /// Clones the decoder.
    /// </summary>
    /// <returns>A copy of this decoder.</returns>
    internal sealed override EncoderBase Clone()
    {
        return MemberwiseClone() as Base64Decoder;
    }

    /// <summary>
    /// Decodes a subset of a byte array into a subset of another byte array.
    /// </summary>
    /// <param name="input">The byte array to decode.</param>
    /// <param name="offset">The first element of the array to decode.</param>
    /// <param name="count">The number of bytes to decode.</param>
    /// <param name="output">The output array.</param>
    /// <param name="outpos">The first element of the output array to write to.</param>
    /// <param name="outLen">The size of the output array buffer.</param>
    /// <param name="flush">Whether an incomplete final quantum should be written out.</param>
    /// <param name="state">Receives the decoder state.</param>
    internal sealed override void __n5feceb66ffc86f38d952786c(byte[] input, int offset, int count,
        byte[] output, int outpos, int outLen, bool flush, WindowSettings state)
    {
        // Argument ranges are checked before any state is written.
        EncoderBase.fqt(input, offset, count, output, outpos, outLen);
        // Width and height first hold the starting offsets, and at the end they are replaced by
        // the counts of bytes consumed and produced.
        state.SetWidth(offset);
        state.SetHeight(outpos);
        int end = offset + count;

        // Bytes left over from an earlier call because the output was full are written first.
        if (pendingBytes != 0)
        {
            int available = Math.Min(outLen, pendingBytes);
            for (int i = 0; i < available; i++)
            {
                // byteIndex picks bytes of the 24-bit buffer from the top down: 0 gives bits
                // 16-23, 2 gives bits 0-7.
                output[outpos++] = (byte)(bitBuffer >> (2 - byteIndex) * 8);
                byteIndex++;
            }
            outLen -= available;
            pendingBytes -= available;
            // If the output fills again, the call reports nothing consumed and stops before
            // reading more input.
            if (pendingBytes > 0)
            {
                state.SetWidth(0);
                state.SetHeight(available);
                state.SetVisible(false);
                return;
            }
        }

        while (offset < end || flush)
        {
            while (offset < end && quantumCount < 4)
            {
                byte b = input[offset];
                // Padding, bytes past the lookup table and table values of 64 or more are skipped,
                // so whitespace and line breaks are ignored.
                if (b != '=' && b < EncoderBase.ap.fqw.Length)
                {
                    b = EncoderBase.ap.fqw[b];
                    if (b < 64)
                    {
                        bitBuffer = bitBuffer << 6 | b;
                        quantumCount++;
                    }
                }
                offset++;
            }

            // A full quantum is written directly only when at least three output bytes remain;
            // otherwise it is moved to the pending bytes.
            if (quantumCount == 4 && outLen > 2)
            {
                output[outpos] = (byte)(bitBuffer >> 16);
                output[outpos + 1] = (byte)(bitBuffer >> 8);
                output[outpos + 2] = (byte)bitBuffer;
                outLen -= 3;
                outpos += 3;
                quantumCount = 0;
                continue;
            }

            if (quantumCount == 4 || (flush && quantumCount > 0))
            {
                // A partial final quantum is padded with zero bits, so two characters (12 bits)
                // produce one byte and three produce two.
                if (flush && quantumCount < 4)
                    bitBuffer <<= (4 - quantumCount) * 6;
                // A quantum of n characters yields n-1 bytes; four characters yield three.
                pendingBytes = quantumCount - 1;
                byteIndex = 0;
                while (pendingBytes > 0 && outLen > 0)
                {
                    output[outpos++] = (byte)(bitBuffer >> (2 - byteIndex) * 8);
                    byteIndex++;
                    outLen--;
                    pendingBytes--;
                }
                quantumCount = 0;
            }
            break;
        }

        state.SetHeight(outpos - state.Height);
        state.SetWidth(offset - state.Width);
        // Completion requires all input consumed and no pending bytes or partial quantum.
        state.SetVisible(offset == end && pendingBytes == 0 && quantumCount == 0);
    }

    /// <summary>
    /// Calculates how many bytes are needed to store the result of decoding a
    /// number of characters.
    /// </summary>
    /// <param name="inputCount">The number of bytes to decode.</param>
    /// <returns>The number of bytes needed for the decoded data.</returns>
    internal sealed override int __n5feceb66ffc86f38d952786c(int inputCount)
    {
        // Rounds up and adds room for one extra quantum: 8 input bytes give (8+4)/4*3 = 9.
        return (inputCount + 4) / 4 * 3;
    }

    /// <summary>
    /// Resets the state machine used by this base 64 decoder.
    /// </summary>
    internal sealed override void __n5feceb66ffc86f38d952786c()
    {
        pendingBytes = 0;
        byteIndex = 0;
        bitBuffer = 0L;
        quantumCount = 0;
    }
}
