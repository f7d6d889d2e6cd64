/*
 * Run-length encodes each Write call into the underlying output, using the PackBits header layout.
 * A literal run is written as length − 1 followed by its bytes, and a repeat run as 257 − length
 * followed by the repeated byte. Both kinds of run are capped at 128 bytes. A state machine
 * compares each byte with the one before it and flushes runs as they end. The pending run is
 * written after the loop, followed by a 128 byte. For example, A A B encodes as 255 A 0 B 128.
 */
using System;
using System.IO;

internal class RleStream : OutputStreamBase
{
    private const byte MaxLiteralLength = 0x80;
    private const byte MaxRepeatLength = 0x80;

    internal RleStream(Stream s) : base(s) { }

    public override void Write(byte[] buffer, int offset, int count)
    {
        byte[] literal = new byte[MaxLiteralLength];
        byte length = 0;
        byte current = 0;
        byte previous = 0;
        RleState state = RleState.Undefined;
        for (int i = 0; i < count; i++)
        {
            int index = offset + i;
            // The first byte only moves the state to DetectRunType, so buffer[index − 1] is read
            // only from the second byte onward.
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
                    // A differing pair starts a literal run holding the earlier byte; an equal
                    // pair starts a repeat run of length 2.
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
                        literal[length] = previous;
                        // A literal run that reaches 128 bytes is written out, and detection
                        // starts again at the current byte, which has not been stored yet.
                        if ((length = (byte)(length + 1)) == MaxLiteralLength)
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
                        // A repeat run that reaches 128 is written out, and the state goes to
                        // Undefined, so the next byte starts a new detection without being
                        // compared to this run.
                        if ((length = (byte)(length + 1)) == MaxRepeatLength)
                        {
                            WriteRepeat(current, length);
                            state = RleState.Undefined;
                        }
                    }
                    else
                    {
                        // The differing current byte is left unwritten and becomes the first byte
                        // of the next detection.
                        WriteRepeat(previous, length);
                        state = RleState.DetectRunType;
                    }
                    break;
                default:
                    throw new InvalidOperationException("");
            }
        }
        switch (state)
        {
            case RleState.LiteralCopy:
                // A pending literal still lacks the last byte, so that byte is appended before the
                // run is written.
                literal[length] = current;
                WriteLiteral(literal, length + 1);
                break;
            case RleState.RepeatByte:
                WriteRepeat(current, length);
                break;
            case RleState.DetectRunType:
                // In DetectRunType, only the final byte is unwritten, so it goes out as a one-byte
                // literal; in Undefined, nothing is pending.
                literal[0] = buffer[offset + count - 1];
                WriteLiteral(literal, 1);
                break;
            case RleState.Undefined:
                break;
            default:
                throw new InvalidOperationException("");
        }
        output.WriteByte((byte)128);
    }

    private void WriteLiteral(byte[] data, int length)
    {
        output.WriteByte((byte)(length - 1));
        output.Write(data, 0, length);
    }

    private void WriteRepeat(byte value, int length)
    {
        // Lengths 2 to 128 give header bytes 255 down to 129, which read as signed bytes equal 1 −
        // length.
        output.WriteByte((byte)(257 - length));
        output.WriteByte(value);
    }

    private enum RleState : int
    {
        Undefined = 0,
        DetectRunType = 1,
        LiteralCopy = 2,
        RepeatByte = 3,
    }
}
