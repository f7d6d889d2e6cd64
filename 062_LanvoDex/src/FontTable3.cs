/*
 * Base for font tables of two kinds: tables built in memory from a FontProgram, and tables located
 * in a source stream and parsed lazily. EnsureLoaded runs the subclass's ParseContent once under a
 * lock. GetTableData copies the raw bytes back out. WriteTable and CalculateChecksum finish bytes
 * a subclass has written. End-of-stream errors are swallowed only in Tolerant strictness.
 */
using System.IO;

internal class FontTable3
{
    private bool isComplete;
    private FontProgram program;
    private ChainLink source;
    private uint checksum;
    private uint offset;
    private uint length;
    private bool loaded;
    private object syncRoot = new object();

    /// <summary>
    /// Tables built from a program are complete, so EnsureLoaded passes ParseContent a null reader.
    /// </summary>
    protected FontTable3(FontProgram program)
    {
        isComplete = true;
        this.program = program;
        source = new ChainLink(null, program);
    }

    public FontTable3(ChainLink source, uint checksum, uint offset, uint length)
    {
        isComplete = false;
        this.source = source;
        program = source.Info;
        this.checksum = checksum;
        this.offset = offset;
        this.length = length;
    }

    public FontProgram Program
    {
        get
        {
            return program;
        }
    }

    public ChainLink Source
    {
        get
        {
            return source;
        }
    }

    protected bool IsComplete
    {
        get
        {
            return isComplete;
        }
    }

    protected void SetComplete(bool value)
    {
        isComplete = value;
    }

    private uint StoredChecksum
    {
        get
        {
            return checksum;
        }
    }

    /// <summary>
    /// Returns the stored offset. GetTableData and CffTable seek to this value as the table start.
    /// </summary>
    public uint Length
    {
        get
        {
            return offset;
        }
    }

    /// <summary>
    /// Returns the stored length, which GetTableData uses as the number of bytes to copy.
    /// </summary>
    protected uint Checksum
    {
        get
        {
            return length;
        }
    }

    /// <summary>
    /// Parses the table content once, on first use.
    /// </summary>
    protected void EnsureLoaded()
    {
        if (loaded)
        {
            return;
        }
        lock (syncRoot)
        {
            // This second test stops a thread that waited on the lock from parsing a second time.
            if (loaded)
            {
                return;
            }
            try
            {
                try
                {
                    if (IsComplete)
                    {
                        ParseContent(null);
                    }
                    else
                    {
                        using (BigEndianReader reader = new BigEndianReader(Source.Node.Data))
                        {
                            ParseContent(reader);
                        }
                    }
                }
                catch (EndOfStreamException)
                {
                    // Only Tolerant strictness swallows a truncated read. Other exceptions always
                    // propagate.
                    if (ParserOptions.Current.Strictness != ParserOptions.ParsingStrictness.Tolerant)
                    {
                        throw;
                    }
                }
            }
            finally
            {
                // Set in finally, so a parse that throws is never retried. Later calls keep
                // whatever state ParseContent had reached.
                loaded = true;
            }
        }
    }

    protected virtual void ParseContent(BigEndianReader reader)
    {
    }

    internal virtual bool IsSupported()
    {
        return true;
    }

    internal virtual void Read2(BigEndianReader reader)
    {
    }

    internal virtual void GetTableData(out byte[] data, out uint dataLength, out uint dataChecksum)
    {
        try
        {
            using (BigEndianReader reader = new BigEndianReader(Source.Node.Data))
            {
                reader.Seek((long)Length);
                // The remaining byte count is checked before reading. In Tolerant mode, a short
                // table yields an empty array of length 0.
                if ((long)Checksum > reader.Length - reader.Position)
                {
                    throw new EndOfStreamException();
                }
                data = reader.ReadBytes((int)Checksum);
                dataLength = Checksum;
                dataChecksum = checksum;
            }
        }
        catch (EndOfStreamException)
        {
            if (ParserOptions.Current.Strictness == ParserOptions.ParsingStrictness.Tolerant)
            {
                data = new byte[0];
                dataLength = 0u;
                dataChecksum = CalculateChecksum(data);
            }
            else
            {
                throw;
            }
        }
    }

    protected void WriteTable(BigEndianWriter2 writer, MemoryStream stream, out byte[] data, out uint dataLength, out uint dataChecksum)
    {
        // dataLength keeps the unpadded size while the data is zero-padded to a multiple of 4. For
        // example, position 10 gives dataLength 10 and two pad bytes.
        dataLength = (uint)writer.Position;
        while (writer.Position % 4L != 0L)
        {
            writer.WriteByte((byte)0);
        }
        stream.Close();
        data = stream.ToArray();
        dataChecksum = CalculateChecksum(data);
    }

    protected uint CalculateChecksum(byte[] data)
    {
        // Sums bytes by their position within each 4-byte group, then shifts each sum into place.
        // Trailing bytes past the last full group are ignored. For example, bytes 1 to 8 give sums
        // 6, 8, 10 and 12, and the result is 0x06080A0C.
        int count = data.Length / 4;
        int sum3 = 0;
        int sum2 = 0;
        int sum1 = 0;
        int sum0 = 0;
        int index = 0;
        for (int i = 0; i < count; i++)
        {
            sum0 += data[index++] & 255;
            sum1 += data[index++] & 255;
            sum2 += data[index++] & 255;
            sum3 += data[index++] & 255;
        }
        return (uint)(sum3 + (sum2 << 8) + (sum1 << 16) + (sum0 << 24));
    }
}
