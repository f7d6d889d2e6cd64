/*
 * Collects an embedded data payload from a metafile by reading escape records during a playback
 * run. GetData gives playback a fresh buffer. ReadNextRecord appends the chunk carried by each
 * matching escape record to that buffer and tracks whether the payload is complete. GetData
 * returns the bytes only when the payload is complete and not empty; otherwise it returns null.
 */
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

class MetafileEscapeReader : ImageLayoutRenderer
{
    int recordCount;
    MemoryStream buffer;
    bool complete;

    public MetafileEscapeReader(ByteArrayStream stream)
        : base(stream)
    {
    }

    internal byte[] GetData()
    {
        buffer = new MemoryStream();
        // Playback is run with an empty size and no clipping, and its return value is ignored. The
        // data is gathered only through the buffer side effect.
        BeginRecording(default(SizeF), false);
        var data = buffer.ToArray();
        BitFlags.Release(buffer);
        buffer = null;
        if (!complete)
        {
            return null;
        }
        if (data.Length > 0)
        {
            return data;
        }
        return null;
    }

    protected override bool ReadNextRecord()
    {
        switch (GetCurrentRecord().GetRecordType())
        {
            case GdiWmfRecordType.WmfEscape:
                {
                    GdiEscape escape;
                    int identifier;
                    int commentType;
                    int version;
                    int count;
                    int remaining;
                    int total;
                    escape = (GdiEscape)GetReader().ReadInt16();
                    // Only enhanced-metafile escapes with the expected identifier, comment type 1
                    // and version 65536 are consumed. Any other record ends reading by returning
                    // false.
                    if (escape == GdiEscape.MetaEscapeEnhancedMetafile)
                    {
                        GetReader().ReadUInt16();
                        identifier = GetReader().ReadInt32();
                        commentType = GetReader().ReadInt32();
                        version = GetReader().ReadInt32();
                        if (identifier == 1128680791)
                        {
                            if (commentType == 1)
                            {
                                if (version == 65536)
                                {
                                    // These two values are read only to move past them to the
                                    // chunk header fields.
                                    GetReader().ReadUInt16();
                                    GetReader().ReadInt32();
                                    count = GetReader().ReadInt32();
                                    var length = GetReader().ReadInt32();
                                    remaining = GetReader().ReadInt32();
                                    total = GetReader().ReadInt32();
                                    var bytes = GetReader().ReadBytes(length);
                                    buffer.Write(bytes, 0, bytes.Length);
                                    recordCount++;
                                    // Worked example with a total of 100: a first chunk of 60
                                    // bytes leaves the buffer at 60, so the payload is incomplete
                                    // and reading continues. A second chunk of 40 bytes, with
                                    // remaining 0 and count 2, brings the buffer to 100 and
                                    // recordCount to 2, so complete becomes true and the method
                                    // returns false.
                                    complete = total == buffer.Length && remaining == 0 && count == recordCount;
                                    return buffer.Length < total;
                                }
                            }
                        }
                    }
                    break;
                }
        }
        return false;
    }
}
