/// <summary>
/// Base class for one table of a font, built either from an ActionCollection2 alone or from a table
/// directory entry giving a checksum, offset and length within the owning font. Subclasses put
/// their parsing in ReadContent, which EnsureLoaded runs at most once under a lock, with a reader
/// over the font's data or with a null reader in the source-only case. ReadRawTable copies the
/// stored bytes back out, while WriteTable and ComputeChecksum turn freshly written bytes into
/// padded data plus a length and checksum. End-of-stream errors are swallowed only under Tolerant
/// parser strictness.
/// </summary>
internal class FontTable
{                    
    private bool sourceOnly;
    
    private ActionCollection2 source;
    
    private LinkedNode font;
    
    private uint checksum;
    
    private uint offset;
    
    private uint length;
    
    private bool loaded;
    
    private object syncRoot = new object();
    
    protected FontTable(ActionCollection2 source)
    {
        sourceOnly = true;
        this.source = source;
        // A source-only table has no directory entry, so its offset, length and checksum stay 0.
        font = new LinkedNode(null, source);
    }
    
    public FontTable(LinkedNode font, uint checksum, uint offset, uint length)
    {
        sourceOnly = false;
        this.font = font;
        source = font.Owner;
        this.checksum = checksum;
        this.offset = offset;
        this.length = length;
    }
    
    public ActionCollection2 Source
    {
        get
        {
            return source;
        }
    }
    
    public LinkedNode Font
    {
        get
        {
            return font;
        }
    }
    
    protected bool SourceOnly
    {
        get
        {
            return sourceOnly;
        }
        set
        {
            sourceOnly = value;
        }
    }
    
    private uint Checksum
    {
        get
        {
            return checksum;
        }
    }
    
    public uint Offset
    {
        get
        {
            return offset;
        }
    }
    
    protected uint Length
    {
        get
        {
            return length;
        }
    }
    
    protected void EnsureLoaded()
    {
        // This is an unlocked fast path; the flag is checked again after the lock is taken, so two
        // threads racing here still load only once.
        if (loaded)
        {
            return;
        }
        bool lockTaken = false;
        try
        {
            System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
            if (loaded)
            {
                return;
            }
            try
            {
                try
                {
                    if (SourceOnly)
                    {
                        // ReadContent receives null here, so an override used in this mode must
                        // not read from the reader.
                        ReadContent(null);
                    }
                    else
                    {
                        using (BigEndianReader reader = new BigEndianReader(Font.Value.abju()))
                        {
                            ReadContent(reader);
                        }
                    }
                }
                catch (System.IO.EndOfStreamException )
                {
                    // Under Tolerant strictness, a truncated table keeps whatever ReadContent had
                    // set before the stream ran out.
                    if ((ParserSettings.Instance().Strictness() != ParserSettings.ParsingStrictness.Tolerant))
                    {
                        throw;
                    }
                }
            }
            finally
            {
                // loaded is set even when ReadContent throws, so a failed load is not retried on
                // later calls.
                loaded = true;
            }
        }
        finally
        {
            if (lockTaken)
            {
                System.Threading.Monitor.Exit(syncRoot);
            }
        }
    }
    
    protected virtual void ReadContent(BigEndianReader reader)
    {
    }
    
    internal virtual bool IsSupported()
    {
        return true;
    }
    
    internal virtual void ReadTable(BigEndianReader reader)
    {
    }
    
    internal virtual void ReadRawTable(out byte[] data, out uint tableLength, out uint tableChecksum)
    {
        try
        {
            using (BigEndianReader reader = new BigEndianReader(Font.Value.abju()))
            {
                reader.Seek(((Offset)));
                // The table is copied as stored, Length bytes from Offset, and the checksum is
                // taken from the directory entry rather than recomputed.
                data = reader.ReadBytes(((int)(Length)));
                tableLength = Length;
                tableChecksum = checksum;
            }
        } catch (System.IO.EndOfStreamException ) { 
            if ((ParserSettings.Instance().Strictness() != ParserSettings.ParsingStrictness.Tolerant))
            {
                throw;
            }
            else
            {
                // In Tolerant mode, a truncated table comes back as empty data with length 0 and
                // the checksum of no bytes, which is 0.
                data = new byte[0];
                tableLength = 0;
                tableChecksum = ComputeChecksum(data);
            }
        }
    }
    
    protected void WriteTable(BigEndianWriter3 writer, System.IO.MemoryStream stream, out byte[] data, out uint tableLength, out uint tableChecksum)
    {
        // The reported length is taken before padding, while the data and checksum include the
        // zero bytes that bring the size to a multiple of 4.
        tableLength = ((uint)(writer.Position));
        while ((writer.Position % 4 != 0))
        {
            writer.WriteByte(((0)));
        }
        stream.Close();
        // MemoryStream.ToArray still returns the contents after the stream has been closed.
        data = stream.ToArray();
        tableChecksum = ComputeChecksum(data);
    }
    
    protected uint ComputeChecksum(byte[] data)
    {
        // Only whole 4-byte words are summed, and any bytes after the last multiple of 4 are
        // ignored.
        int wordCount = (data.Length / 4);
        int sum3 = 0;
        int sum2 = 0;
        int sum1 = 0;
        int sum0 = 0;
        int index = 0;
        int word = 0;
        while ((word < wordCount))
        {
            // Each byte column is summed on its own and shifted into place at the end, which
            // equals adding the data as big-endian 32-bit words with wraparound: 00 00 01 02 00 00
            // 00 03 gives 0x102 + 3 = 261.
            sum0 = (sum0 + (data[index++] & 255));
            sum1 = (sum1 + (data[index++] & 255));
            sum2 = (sum2 + (data[index++] & 255));
            sum3 = (sum3 + (data[index++] & 255));
            word = (word + 1);
        }
        return ((uint)(((sum3 
                        + ((sum2 << 8) 
                        + ((sum1 << 16) + (sum0 << 24)))))));
    }
}
