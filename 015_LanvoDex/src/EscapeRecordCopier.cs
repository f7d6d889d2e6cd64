/*
 * Reassembles enhanced-metafile bytes that a metafile carries in chunks inside its escape records.
 * ToBytes creates the shared buffer and plays the metafile. PlayNextRecord checks each escape
 * header, appends that record's chunk and counts it. Bytes are returned only when the final chunk
 * agreed with the declared total size, the remaining-byte count and the record count; otherwise
 * the result is null.
 */
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class EscapeRecordCopier : MetafilePlayer2
{
    private int recordCount;

    private MemoryStream buffer;

    private bool isComplete;

    public EscapeRecordCopier(MetafileImage metafile)
        : base(metafile)
    {
    }

    internal byte[] ToBytes()
    {
        buffer = new MemoryStream();
        TryLoad(default(SizeF), false);
        byte[] array = buffer.ToArray();
        DataUtilities.DisposeStream(buffer);
        buffer = null;
        if (!isComplete)
        {
            return null;
        }
        if (array.Length <= 0)
        {
            return null;
        }
        return array;
    }

    protected override bool PlayNextRecord()
    {
        if (GetRecordReader().RecordType() != GdiWmfRecordType.WmfEscape)
        {
            return false;
        }
        GdiEscape escape = (GdiEscape)GetReader().ReadInt16();
        if (escape != GdiEscape.MetaEscapeEnhancedMetafile)
        {
            return false;
        }
        GetReader().ReadUInt16();
        int commentIdentifier = GetReader().ReadInt32();
        int commentType = GetReader().ReadInt32();
        int version = GetReader().ReadInt32();
        if (commentIdentifier != 1128680791 || commentType != 1 || version != 65536)
        {
            return false;
        }
        GetReader().ReadUInt16();
        GetReader().ReadInt32();
        int commentRecordCount = GetReader().ReadInt32();
        int currentRecordSize = GetReader().ReadInt32();
        int remainingBytes = GetReader().ReadInt32();
        int enhancedMetafileDataSize = GetReader().ReadInt32();
        Stream stream = GetReader().BaseStream;
        // Rejects a negative chunk size, or one longer than the bytes left in the stream.
        if (currentRecordSize < 0 || currentRecordSize > stream.Length - stream.Position)
        {
            return false;
        }
        byte[] array = GetReader().ReadBytes(currentRecordSize);
        buffer.Write(array, 0, array.Length);
        recordCount++;
        // For example, a declared total of 300 sent as chunks of 200 and 100: after the first
        // chunk the buffer holds 200, so it is incomplete and true asks for more. After the
        // second, 300 matches, remaining is 0 and the count is 2, so it is complete and false is
        // returned.
        isComplete = enhancedMetafileDataSize == buffer.Length && remainingBytes == 0 && commentRecordCount == recordCount;
        return buffer.Length < enhancedMetafileDataSize;
    }
}
