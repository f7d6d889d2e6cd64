internal partial class UuEncoder : Base64Transform
{
    /// <summary>
    /// outputBuffer holds one encoded line of 63 bytes: a length character, up to 60 data
    /// characters (15 four-character groups for 45 input bytes) and CR LF. inputBuffer collects one
    /// 3-byte group across calls.
    /// </summary>
    public UuEncoder()
    {
        this.outputBuffer = new byte[63];
        this.inputBuffer = new byte[3];
    }

    public UuEncoder(string A_0) : this()
    {
        // A non-empty name makes Transform wrap the data in a "begin 600 " header line and an
        // "end" trailer line.
        this.FileName = A_0;
    }

    internal sealed override Base64Transform Clone()
    {
        UuEncoder a;
        // MemberwiseClone shares the arrays, so each buffer is cloned again to keep the copy's
        // pending bytes independent of this instance.
        a = this.MemberwiseClone() as UuEncoder;
        a.outputBuffer = this.outputBuffer.Clone() as byte[];
        a.inputBuffer = this.inputBuffer.Clone() as byte[];
        
        if (this.fileNameBytes != null)
        {
            a.fileNameBytes = this.fileNameBytes.Clone() as byte[];
        }
        
        return a;
    }

    /// <summary>
    /// Pending bytes in outputBuffer are copied to A_3 first; when it empties, more input is
    /// encoded, and the loop repeats until input runs out or A_3 is full. Partial groups and lines
    /// are kept between calls, and A_6 marks the last call, which flushes them.
    /// </summary>
    internal sealed override void Transform(byte[] A_0, int A_1, int A_2, byte[] A_3, int A_4, int A_5, bool A_6, ValidationOptions A_7)
    {
        int b = default(int);
        Base64Transform.ValidateArguments(A_0, A_1, A_2, A_3, A_4, A_5);
        // A lineCount of zero marks the start of a stream, so leftover state from an earlier
        // stream is cleared here.
        if (this.lineCount == 0)
        {
            this.hasOutput = false;
            this.outputCount = 0;
            System.Array.Clear((System.Array)this.inputBuffer, 0, this.inputBuffer.Length);
            this.inputCount = 0;

            if (this.fileNameBytes != null)
            {
                // 10 prefix bytes plus at most 48 name bytes leave 5 bytes of the 63-byte buffer
                // for the line break.
                Base64Transform.CopyBytes(BeginPrefix, 0, outputBuffer, 0, BeginPrefix.Length);
                this.outputCount = BeginPrefix.Length;

                Base64Transform.CopyBytes(fileNameBytes, 0, outputBuffer, this.outputCount, fileNameBytes.Length);
                this.outputCount += fileNameBytes.Length;

                Base64Transform.CopyBytes(Base64Transform.LineBreak, 0, outputBuffer, this.outputCount, Base64Transform.LineBreak.Length);
                this.outputCount += Base64Transform.LineBreak.Length;
                this.outputOffset = 0;
                this.hasOutput = true;

                this.lineCount++;
            }
        }

        // The starting offsets are stored here, so each exit can replace them with the bytes
        // consumed from A_0 and written to A_3.
        A_7.SetDepth(A_1);
        A_7.SetLimit(A_4);

        while (true)
        {
            if (this.hasOutput)
            {
                int a = System.Math.Min(this.outputCount, A_5);

                Base64Transform.CopyBytes(this.outputBuffer, this.outputOffset, A_3, A_4, a);

                A_5 -= a;
                A_4 += a;

                this.outputCount -= a;
                this.outputOffset += a;

                // A_3 is full but part of the line remains; outputOffset keeps the position for
                // the next call.
                if (this.outputCount != 0)
                {
                    A_7.SetDepth(A_1 - A_7.GetDepth());
                    A_7.SetLimit(A_4 - A_7.GetLimit());
                    // Strict is set only when all input was taken and, on the last call, nothing
                    // is left unwritten.
                    A_7.SetStrict(A_2 == 0 && (!A_6 || 0 == this.outputCount));

                    if (A_6 && A_7.GetStrict())
                    {
                        // Completing a stream makes the next call start over, writing a header
                        // again.
                        this.lineCount = 0;
                    }
                    return;
                }

                this.hasOutput = false;

                // Three drained bytes can only be the zero-length closing line (length character
                // plus CR LF), so next comes the trailer or the end of output.
                if (3 == this.outputOffset)
                {
                    if (this.fileNameBytes != null)
                    {
                        // The literal 5 equals the length of "end\r\n".
                        Base64Transform.CopyBytes(EndLine, 0, this.outputBuffer, 0, 5);
                        this.outputCount = EndLine.Length;
                        this.outputOffset = 0;
                        this.hasOutput = true;
                        continue;
                    }

                    A_7.SetDepth(A_1 - A_7.GetDepth());
                    A_7.SetLimit(A_4 - A_7.GetLimit());
                    A_7.SetStrict(A_2 == 0 && (!A_6 || 0 == this.outputCount));

                    if (A_6 && A_7.GetStrict())
                    {
                        this.lineCount = 0;
                    }
                    return;
                }
                else if (5 == this.outputOffset && this.fileNameBytes != null && this.outputBuffer[0] == 'e')
                {
                    // The trailer has been fully written, so the encoding is complete.
                    A_7.SetDepth(A_1 - A_7.GetDepth());
                    A_7.SetLimit(A_4 - A_7.GetLimit());
                    A_7.SetStrict(A_2 == 0 && (!A_6 || 0 == this.outputCount));

                    if (A_6 && A_7.GetStrict())
                    {
                        this.lineCount = 0;
                    }
                    return;
                }
                else
                {
                    this.outputOffset = 0;
                }
            }

            if (this.outputCount == 0)
            {
                // Slot 0 is reserved for the length character, which is filled in once the line is
                // closed.
                this.outputBuffer[0] = 0;
                this.outputCount = 1;
                this.outputOffset = 0;
                this.lineLength = 0;
                this.lineCount++;
            }

            while (true)
            {
                // Without more input and before the last call, a partial group waits in
                // inputBuffer for the next call.
                if (0 == A_2 && !A_6)
                {
                    break;
                }

                if (0 != A_2)
                {
                    // b is 1 to 3; for example, with inputCount 1 and 5 bytes available, b is 2,
                    // and the bit test copies two bytes.
                    b = System.Math.Min(3 - this.inputCount, A_2);

                    if ((b & 2) != 0)
                    {
                        this.inputBuffer[this.inputCount++] = A_0[A_1++];
                        this.inputBuffer[this.inputCount++] = A_0[A_1++];
                    }

                    if ((b & 1) != 0)
                    {
                        this.inputBuffer[this.inputCount++] = A_0[A_1++];
                    }
                    A_2 -= b;

                    if (3 != this.inputCount)
                    {
                        continue;
                    }
                }

                if (0 != this.inputCount)
                {
                    if (3 != this.inputCount)
                    {
                        // A short final group is padded with zeros; its extra characters are still
                        // written, but the length character counts only the real bytes.
                        System.Array.Clear((System.Array)this.inputBuffer, this.inputCount, 3 - this.inputCount);
                    }

                    // These shifts split the 24 bits of a group into four 6-bit values; EncodeChar
                    // masks off the higher bits.
                    this.outputBuffer[this.outputCount++] = EncodeChar(this.inputBuffer[0] >> 2);
                    this.outputBuffer[this.outputCount++] = EncodeChar(this.inputBuffer[0] << 4 | this.inputBuffer[1] >> 4);
                    this.outputBuffer[this.outputCount++] = EncodeChar(this.inputBuffer[1] << 2 | this.inputBuffer[2] >> 6);
                    this.outputBuffer[this.outputCount++] = EncodeChar(this.inputBuffer[2] & 0x3F);

                    this.lineLength += this.inputCount;
                    this.inputCount = 0;
                }

                // After 15 groups the line holds 1 + 60 = 61 bytes. Closing at end of input also
                // produces the final "`" line: after a line is drained, a new empty line is
                // started and closed at once with length 0.
                if (this.outputCount == 61 || (A_6 && 0 == A_2))
                {
                    this.outputBuffer[0] = EncodeChar(this.lineLength);
                    this.outputBuffer[this.outputCount++] = 13;
                    this.outputBuffer[this.outputCount++] = 10;
                    this.hasOutput = true;

                    break;
                }
            }

            // The line is still open and input has run out, so the call ends with the group and
            // line kept.
            if (!this.hasOutput)
            {
                A_7.SetDepth(A_1 - A_7.GetDepth());
                A_7.SetLimit(A_4 - A_7.GetLimit());
                A_7.SetStrict(A_2 == 0 && (!A_6 || 0 == this.outputCount));

                if (A_6 && A_7.GetStrict())
                {
                    this.lineCount = 0;
                }
                return;
            }
        }
    }

    protected override void Dispose(bool A_0)
    {
        base.DisposeCore(A_0);
    }

    /// <summary>
    /// For example, 45 input bytes give b = 64 characters and c = 2 lines, so 126 bytes before the
    /// header and trailer are added.
    /// </summary>
    internal sealed override int GetMaxOutputLength(int A_0)
    {
        int a = 0;
        int b;
        b = (A_0 + 3) / 3 * 4;
        int c;
        c = (b + 60) / 60;
        a = c * 63;
        
        if (this.fileNameBytes != null)
        {
            a += BeginPrefix.Length + Base64Transform.LineBreak.Length;
            a += this.fileNameBytes.Length;
            a += EndLine.Length;
        }
        return a;
    }

    internal sealed override void Reset()
    {
        this.lineCount = 0;
        this.outputOffset = 0;
        this.outputCount = 0;
        this.lineLength = 0;
        this.inputCount = 0;
    }

    /// <summary>
    /// Values 1 to 63 map to 33 to 95; zero maps to 0x60 rather than a space. A 45-byte line gives
    /// length character 77.
    /// </summary>
    private static byte EncodeChar(int A_0)
    {
        if ((A_0 & 0x3F) == 0)
        {
            return 0x60;
        }
        return (byte)((A_0 & 0x3F) + 32);
    }

    public string FileName
    {
        get
        {
            if (this.fileNameBytes != null)
            {
                return System.Text.Encoding.ASCII.GetString(this.fileNameBytes);
            }
            return "";
        }

        set
        {
            int length = 0;
            if (value != null)
            {
                length = value.Length;
            }
            // 48 characters keep the header line within the 63-byte outputBuffer.
            if (48 < length)
            {
                throw new System.ArgumentOutOfRangeException("FileName");
            }
            // A null or empty name turns off the header and trailer.
            if (0 != length)
            {
                this.fileNameBytes = System.Text.Encoding.ASCII.GetBytes(value);
            }
            else
            {
                this.fileNameBytes = null;
            }
        }
    }

    static UuEncoder()
    {
        UuEncoder.EndLine = System.Text.Encoding.ASCII.GetBytes("end\r\n");
        UuEncoder.BeginPrefix = System.Text.Encoding.ASCII.GetBytes("begin 600 ");
    }
}
