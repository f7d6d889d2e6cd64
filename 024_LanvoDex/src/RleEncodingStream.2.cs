/*
 * Compresses the bytes of each Write call with run-length encoding into a block of its own, ended
 * by the byte 128. A state machine compares each byte with the one before it. It collects
 * differing bytes in a literal buffer or counts equal bytes in a repeat run, and it flushes
 * through WriteLiteral or WriteRepeat when the run ends or reaches 128 bytes. The trailing switch
 * then writes the pending run together with the last byte, which the loop has not yet stored.
 */
using System;
using System.IO;

internal class RleEncodingStream : ByteStreamBase
{
    private const byte MaxRunLength = 128;
    /// <summary>
    /// 128 cannot be a run header, because literal headers are 0 to 127 and repeat headers are 129
    /// to 255.
    /// </summary>
    private const byte EndOfDataMarker = 128;

    internal RleEncodingStream(Stream stream) : base(stream)
    {
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // The buffer is sized to the longest literal; literal[length] stays in range because a
        // literal is flushed as soon as length reaches 128.
        byte[] literal = new byte[MaxRunLength];
        byte length = 0;
        byte current = 0;
        byte previous = 0;
        RleState state = RleState.Undefined;

        for (int i = 0; i < count; i++)
        {
            int position = offset + i;
            // The first byte has no byte before it, so it is only read, as previous, on the next
            // step.
            if (state != RleState.Undefined)
            {
                current = buffer[position];
                previous = buffer[position - 1];
            }

            switch (state)
            {
                case RleState.Undefined:
                    state = RleState.DetectRunType;
                    break;

                // Starts a new run: a differing pair starts a literal that holds previous, and an
                // equal pair starts a repeat that is already two bytes long.
                case RleState.DetectRunType:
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
                    // Only previous is stored here, because current may still begin a repeat with
                    // the byte after it.
                    if (current != previous)
                    {
                        literal[length] = previous;
                        if (++length == MaxRunLength)
                        {
                            WriteLiteral(literal, length);
                            state = RleState.DetectRunType;
                        }
                    }
                    else
                    {
                        WriteLiteral(literal, length);
                        state = RleState.RepeatByte;
                        length = 2;
                    }
                    break;

                case RleState.RepeatByte:
                    if (current == previous)
                    {
                        if (++length == MaxRunLength)
                        {
                            WriteRepeat(current, length);
                            state = RleState.DetectRunType;
                        }
                    }
                    else
                    {
                        WriteRepeat(previous, length);
                        state = RleState.DetectRunType;
                    }
                    break;

                default:
                    throw new InvalidOperationException();
            }
        }

        // Example: input A, B, C leaves LiteralCopy holding A, B with length 2; C is appended, and
        // the output is 2, A, B, C, then 128.
        switch (state)
        {
            case RleState.LiteralCopy:
                literal[length] = current;
                WriteLiteral(literal, length + 1);
                break;

            case RleState.RepeatByte:
                WriteRepeat(current, length + 1);
                break;

            default:
                throw new InvalidOperationException();
        }

        OutputStream.WriteByte(EndOfDataMarker);
    }

    private void WriteLiteral(byte[] data, int length)
    {
        // Lengths 1 to 128 become the headers 0 to 127.
        OutputStream.WriteByte((byte)(length - 1));
        OutputStream.Write(data, 0, length);
    }

    private void WriteRepeat(byte value, int length)
    {
        // Lengths 2 to 128 become 255 down to 129; for example, a run of 3 is written as 254
        // followed by the byte.
        OutputStream.WriteByte((byte)(257 - length));
        OutputStream.WriteByte(value);
    }

    private enum RleState
    {
        Undefined = 0,
        DetectRunType = 1,
        LiteralCopy = 2,
        RepeatByte = 3,
    }
}
