/*
 * Compresses bytes with a run-length scheme driven by a state machine that compares each byte with
 * the one before it. Differing bytes collect into a literal block of up to 128 bytes. Equal bytes
 * count toward a repeat run of up to 128. A literal is written as a count byte equal to length -
 * 1, followed by the bytes. A run is written as 257 - length, followed by the value. No state
 * carries over between calls, and each Write call ends by writing the byte 128 to the wrapped
 * stream.
 */
using LanvoDex.Actions;
using System;
using System.IO;

internal class RleEncodingStream : StreamWrapper
{
    private enum RleState
    {
        Undefined,
        DetectRunType,
        LiteralCopy,
        RepeatByte
    }

    /// <summary>
    /// Both limits fit the header encoding. A 128-byte literal gets header 127 and a 128-byte run
    /// gets header 129, so neither header ever equals 128.
    /// </summary>
    private const byte MaxLiteralLength = 128;

    private const byte MaxRunLength = 128;

    internal RleEncodingStream(Stream stream)
        : base(stream)
    {
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // The literal buffer is per call and holds at most 128 bytes before it is flushed.
        byte[] literal = new byte[MaxLiteralLength];
        byte length = 0;
        byte current = 0;
        byte previous = 0;
        RleState state = RleState.Undefined;
        for (int i = 0; i < count; i++)
        {
            int index = offset + i;
            // The first byte has no predecessor, so comparisons start at the second byte and index
            // - 1 never falls before offset.
            if (state != RleState.Undefined)
            {
                current = buffer[index];
                previous = buffer[index - 1];
            }
            switch (state)
            {
                case RleState.Undefined:
                    state = RleState.DetectRunType;
                    break;
                case RleState.DetectRunType:
                    // The earlier byte starts a literal when the two bytes differ, or a run that
                    // already counts both bytes when they are equal.
                    if (current != previous)
                    {
                        state = RleState.LiteralCopy;
                        literal[0] = previous;
                        length = 1;
                    }
                    else
                    {
                        state = RleState.RepeatByte;
                        length = 2;
                    }
                    break;
                case RleState.LiteralCopy:
                    if (current != previous)
                    {
                        // The literal stores the predecessor, not current, because current may
                        // still turn out to begin a run with the next byte.
                        literal[length] = previous;
                        length++;
                        if (length == MaxLiteralLength)
                        {
                            this.WriteLiteral(literal, length);
                            state = RleState.DetectRunType;
                        }
                    }
                    else
                    {
                        // When two equal bytes appear, the literal is flushed without previous,
                        // because previous is the first of the two bytes in the new run.
                        this.WriteLiteral(literal, length);
                        state = RleState.RepeatByte;
                        length = 2;
                    }
                    break;
                case RleState.RepeatByte:
                    if (current == previous)
                    {
                        length++;
                        if (length == MaxRunLength)
                        {
                            this.WriteRun(current, length);
                            state = RleState.DetectRunType;
                        }
                    }
                    else
                    {
                        this.WriteRun(previous, length);
                        state = RleState.DetectRunType;
                    }
                    break;
                default:
                    throw new InvalidOperationException(PdfNamedAction.b("w_X^htskm@dzl{0zubz4ngwPxPw`z|wy`", 17));
            }
        }
        switch (state)
        {
            case RleState.LiteralCopy:
                // In the literal state the last byte of the buffer has not been stored yet, so it
                // is appended before the final block is written.
                literal[length] = current;
                this.WriteLiteral(literal, length + 1);
                break;
            case RleState.RepeatByte:
                this.WriteRun(current, length + 1);
                break;
            default:
                // A count of 0 or 1 leaves the machine in Undefined or DetectRunType and ends at
                // this throw.
                throw new InvalidOperationException(PdfNamedAction.b("w_X^htskm@dzl{0zubz4ngwPxPw`z|wy`", 17));
        }
        // Literal headers span 0 to 127 and run headers span 129 to 255, so 128 is left free to
        // mark the end of the data.
        this.innerStream.WriteByte(128);
    }

    private void WriteLiteral(byte[] data, int length)
    {
        // For example, a three-byte literal is written as header 2 followed by the three bytes.
        this.innerStream.WriteByte((byte)(length - 1));
        this.innerStream.Write(data, 0, length);
    }

    private void WriteRun(byte value, int length)
    {
        // For example, a run of 5 gives header 252, followed by the repeated value. Lengths 2 to
        // 128 map to headers 255 down to 129.
        this.innerStream.WriteByte((byte)(257 - length));
        this.innerStream.WriteByte(value);
    }
}
