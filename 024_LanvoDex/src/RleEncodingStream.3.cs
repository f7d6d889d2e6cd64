/// <summary>
/// Run-length encodes the bytes of each Write call into ndt and ends every call with the marker
/// byte 128. Write walks adjacent byte pairs through a small state machine that buffers differing
/// bytes as a literal run and counts equal ones as a repeat run. WriteLiteral emits the count minus
/// one followed by the bytes. WriteRepeat emits 257 minus the count followed by the byte. Runs are
/// cut at 128 bytes, so both headers fit in one byte.
/// </summary>
internal class RleEncodingStream : ActionResult
{
    private const byte MaxRunLength = 128;
    private const byte EndOfDataMarker = 128;
    internal RleEncodingStream(System.IO.Stream stream) : base(stream)
    {
    }
    public override void Write(byte[] buffer, int offset, int count)
    {
        int index = 0;
        // Holds one pending literal run, which never exceeds 128 bytes because the run is flushed
        // when it reaches that length.
        byte[] literal = new byte[128];
        byte length = 0;
        byte current = 0;
        byte previous = 0;
        RleEncodingStream.RleState state = RleEncodingStream.RleState.Undefined;
        for (int i = 0; i < count; i++)
        {
            // The first iteration only leaves Undefined and reads nothing, so buffer[index - 1]
            // always stays inside this call's range.
            if (state != RleEncodingStream.RleState.Undefined)
            {
                index = offset + i;
                current = buffer[index];
                previous = buffer[index - 1];
            }
            switch (state)
            {
                case RleEncodingStream.RleState.Undefined:
                {
                    state = RleEncodingStream.RleState.DetectRunType;
                    break;
                }
                case RleEncodingStream.RleState.DetectRunType:
                {
                    if (current != previous)
                    {
                        state = RleEncodingStream.RleState.LiteralCopy;
                        literal[0] = previous;
                        length = 1;
                    }
                    else
                    {
                        state = RleEncodingStream.RleState.RepeatByte;
                        length = 2;
                    }
                    break;
                }
                case RleEncodingStream.RleState.LiteralCopy:
                {
                    if (current != previous)
                    {
                        literal[(int)length] = previous;
                        if ((length = (byte)(length + 1)) == 128)
                        {
                            WriteLiteral(literal, (int)length);
                            state = RleEncodingStream.RleState.DetectRunType;
                        }
                    }
                    else
                    {
                        // A repeated pair ends the literal before its last byte, and that byte
                        // starts the repeat with length 2; for example, A B B yields 0, A and then
                        // 255, B.
                        WriteLiteral(literal, (int)length);
                        state = RleEncodingStream.RleState.RepeatByte;
                        length = 2;
                    }
                    break;
                }
                case RleEncodingStream.RleState.RepeatByte:
                {
                    if (current == previous)
                    {
                        if ((length = (byte)(length + 1)) == 128)
                        {
                            WriteRepeat(current, (int)length);
                            state = RleEncodingStream.RleState.DetectRunType;
                        }
                    }
                    else
                    {
                        WriteRepeat(previous, (int)length);
                        state = RleEncodingStream.RleState.DetectRunType;
                    }
                    break;
                }
                default:
                {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
                }
            }
        }
        // Only a pending literal or repeat can be closed here. A call with fewer than two bytes,
        // or one that ends right after a run was written, is still in Undefined or DetectRunType
        // and throws.
        switch (state)
        {
            case RleEncodingStream.RleState.LiteralCopy:
            {
                // The last byte has not been stored yet; for example, A B C reaches this point
                // with A and B buffered and writes 2, A, B, C.
                literal[(int)length] = current;
                WriteLiteral(literal, length + 1);
                break;
            }
            case RleEncodingStream.RleState.RepeatByte:
            {
                WriteRepeat(current, (int)length);
                break;
            }
            default:
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
            }
        }
        ndt.WriteByte(128);
    }
    private void WriteLiteral(byte[] data, int length)
    {
        ndt.WriteByte((byte)(length - 1));
        ndt.Write(data, 0, length);
    }
    private void WriteRepeat(byte value, int length)
    {
        ndt.WriteByte((byte)(257 - length));
        ndt.WriteByte(value);
    }
    private enum RleState
    {
        Undefined,
        DetectRunType,
        LiteralCopy,
        RepeatByte
    }
}
