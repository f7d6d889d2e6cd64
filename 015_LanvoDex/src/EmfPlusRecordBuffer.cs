/// <summary>
/// Rebuilds objects whose data may be split over several records into one memory buffer and decodes
/// each one once its data is in. ReadRecord reads a flag and two bit ranges from the header flags
/// as the continue bit, object type and object id. The first record of a split object also gives
/// the total size ahead of its data. Later chunks are appended until the flag clears or the buffer
/// reaches that size, and then DecodeObject rewinds the buffer, decodes it by type and stores the
/// result under the id.
/// </summary>
internal class EmfPlusRecordBuffer {
    private readonly RecordContext context;
    private int totalSize;
    private System.IO.MemoryStream buffer;
    private int objectId;
    private LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType objectType;
    private bool continuing;
    public EmfPlusRecordBuffer(RecordContext context) {
        this.context = context;
    }
    private RecordHeader Header {
        get { return context.ᜂ(); }
    }
    private sprὌ Reader {
        get { return context.ᜄ(); }
    }
    public void ReadRecord() {
        bool isContinued = Header.ᜈ().ᜀ(0);
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType type = (LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusObjectType)Header.ᜈ().ᜀ(1, 7);
        int id = Header.ᜈ().ᜀ(8, 15);
        if (continuing) {
            // Each continuation chunk again begins with an int, which is read and dropped, so the
            // data read is the record size minus 4.
            Reader.ReadInt32();
            byte[] chunk = Reader.ReadBytes(Header.ᜁ() - 4);
            buffer.Write(chunk, 0, chunk.Length);
            if (isContinued && buffer.Length < totalSize) {
                return;
            }
            DecodeObject();
            return;
        }
        buffer = new System.IO.MemoryStream();
        objectId = id;
        objectType = type;
        if (isContinued) {
            continuing = true;
            totalSize = Reader.ReadInt32();
            byte[] firstChunk = Reader.ReadBytes(Header.ᜁ() - 4);
            buffer.Write(firstChunk, 0, firstChunk.Length);
            return;
        }
        // A record that is not split carries its whole object, so its own size is the total.
        totalSize = Header.ᜁ();
        byte[] data = Reader.ReadBytes(Header.ᜁ());
        buffer.Write(data, 0, data.Length);
        DecodeObject();
    }
    private void DecodeObject() {
        buffer.Position = 0L;
        MetafileDecoder decoder = new MetafileDecoder(buffer, context);
        object decoded = decoder.ᜀ(objectType, (int)buffer.Length);
        if (decoded == null) {
            return;
        }
        context.ᜃ().ᜀ(objectId, decoded);
        StreamHelper.ᜀ(buffer);
        buffer = null;
        continuing = false;
    }
}
