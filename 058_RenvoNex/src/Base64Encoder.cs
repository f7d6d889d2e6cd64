/*
 * Decodes Base64 text bytes into binary, one call per buffer pair, and keeps its partial state in
 * the fields bits, charCount, pendingBytes and byteIndex between calls. Because of that state, a
 * four-character group split across input buffers, or three output bytes split across output
 * buffers, resumes on the next call. The ParseOptions argument reports input consumed
 * (StartOffset), bytes produced (EndOffset) and IsClosed once nothing is left. The parameterless
 * overload clears the state, and CreateCopy duplicates it.
 */
using System;

internal partial class Base64Encoder : TransformBase
{
    /// <summary>
    /// MemberwiseClone copies the value fields, so the copy continues from the same partial group
    /// as this instance.
    /// </summary>
    internal sealed override TransformBase CreateCopy()
    {
        return MemberwiseClone() as Base64Encoder;
    }

    internal sealed override void __n5feceb66ffc86f38d952786c(byte[] source, int sourceOffset,
        int sourceCount, byte[] bytes, int off, int space, bool flush, ParseOptions writer)
    {
        TransformBase.frn(source, sourceOffset, sourceCount, bytes, off, space);
        // The starting offsets are stored here so that the end of the method can turn them into
        // counts by subtraction.
        writer.StartOffset = sourceOffset;
        writer.EndOffset = off;
        int end = sourceOffset + sourceCount;

        // Bytes left over from a group that did not fit on the previous call are written first,
        // continuing at byteIndex.
        if (pendingBytes != 0)
        {
            int count = Math.Min(space, pendingBytes);
            for (int n = 0; n < count; n++)
            {
                // byteIndex 0, 1 and 2 shift by 16, 8 and 0 bits. The byte cast keeps only the low
                // 8 bits, so older bits above bit 24 are ignored.
                bytes[off++] = (byte)(bits >> (2 - byteIndex) * 8);
                byteIndex++;
            }
            space -= count;
            pendingBytes -= count;

            // Output is still full, so the method reports no input consumed and count bytes
            // produced.
            if (pendingBytes > 0)
            {
                writer.StartOffset = 0;
                writer.EndOffset = count;
                writer.IsClosed = false;
                return;
            }
        }

        // flush keeps the loop running after input runs out, so that a final partial group is
        // still emitted.
        while (sourceOffset < end || flush)
        {
            while (sourceOffset < end && charCount < 4)
            {
                byte b = source[sourceOffset];
                // '=' and bytes beyond the table are consumed without adding bits, and so are
                // bytes whose table value is 64 or more.
                if (b != '=' && b < TransformBase.Base64Tables.frq.Length)
                {
                    b = TransformBase.Base64Tables.frq[b];
                    if (b < 64)
                    {
                        bits = (bits << 6) | b;
                        charCount++;
                    }
                }
                sourceOffset++;
            }

            if (charCount == 4 && space > 2)
            {
                bytes[off] = (byte)(bits >> 16);
                bytes[off + 1] = (byte)(bits >> 8);
                bytes[off + 2] = (byte)(bits);

                space -= 3;
                off += 3;
                charCount = 0;
                continue;
            }

            if (charCount == 4 || flush)
            {
                if (flush && charCount < 4)
                {
                    // This left-aligns a short group into 24 bits. For example, 2 characters (12
                    // bits) shift by 12 and produce charCount-1 = 1 byte, while 3 characters shift
                    // by 6 and produce 2 bytes.
                    bits <<= (4 - charCount) * 6;
                }
                pendingBytes = Math.Max(0, charCount - 1);
                byteIndex = 0;
                while (pendingBytes > 0 && space > 0)
                {
                    bytes[off++] = (byte)(bits >> (2 - byteIndex) * 8);
                    byteIndex++;
                    space--;
                    pendingBytes--;
                }
                charCount = 0;
            }
            break;
        }

        // These convert the stored start offsets into bytes produced and bytes consumed.
        writer.EndOffset = off - writer.EndOffset;
        writer.StartOffset = sourceOffset - writer.StartOffset;
        writer.IsClosed = sourceOffset == end && pendingBytes == 0 && charCount == 0;
    }

    internal sealed override int __n5feceb66ffc86f38d952786c(int sourceCount)
    {
        // This is an output-size bound: 8 input bytes give (12/4)*3 = 9.
        return ((sourceCount + 4) / 4) * 3;
    }

    internal sealed override void __n5feceb66ffc86f38d952786c()
    {
        pendingBytes = 0;
        byteIndex = 0;
        bits = 0L;
        charCount = 0;
    }

}
