/*
 * Reassembles EMF+ object records, which may span several continued records, into one memory
 * buffer and hands the finished object to the playback context. ReadRecord is called once per
 * record. Between calls the reader keeps the buffer, the first record's object id and type, the
 * announced total size and whether a multi-record object is in progress. CompleteObject parses the
 * buffer and registers the result.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusRecordReader
{
    private readonly PlaybackContext context;
    private int expectedSize;
    private MemoryStream buffer;
    private int objectId;
    private EmfPlusObjectType objectType;
    private bool continuing;

    public EmfPlusRecordReader(PlaybackContext A)
    {
       context = A;
    }

    private sprḓ RecordParser
    {
        get
        { return context.RecordParser(); }
    }

    private sprἾ Reader
    {
        get
        { return context.Reader(); }
    }

    public void ReadRecord()
    {
        // The continuation flag, object type and object id come from HeaderFields.ᜀ with the
        // arguments 0, (1, 7) and (8, 15).
        bool continued = RecordParser.HeaderFields.ᜀ(0);
        EmfPlusObjectType type = (EmfPlusObjectType)RecordParser.HeaderFields.ᜀ(1, 7);
        int id = RecordParser.HeaderFields.ᜀ(8, 15);

        if (!continuing)
        {
            buffer = new MemoryStream();
            objectId = id;
            objectType = type;
            if (continued)
            {
                // The first record of a continued object starts with a 32-bit total size, so only
                // Flags minus 4 bytes of object data follow it.
                continuing = true;
                expectedSize = Reader.ReadInt32();
                byte[] first = Reader.ReadBytes(RecordParser.Flags - 4);
                buffer.Write(first, 0, first.Length);
                return;
            }

            // For a single record the whole Flags size is data, and the object is parsed at once.
            expectedSize = RecordParser.Flags;
            byte[] data = Reader.ReadBytes(RecordParser.Flags);
            buffer.Write(data, 0, data.Length);
            CompleteObject();
            return;
        }

        // Later chunks repeat the size field, which is skipped. Their id and type are ignored in
        // favour of those from the first chunk.
        Reader.ReadInt32();
        byte[] chunk = Reader.ReadBytes(RecordParser.Flags - 4);
        buffer.Write(chunk, 0, chunk.Length);
        // Waits for more only while chunks are still marked continued and the total is not
        // reached. With a total of 10000 and 4004-byte records, 4000 and then 8000 buffered bytes
        // wait, and 12000 completes.
        if (continued && buffer.Length < expectedSize)
        {
            return;
        }
        CompleteObject();
    }

    void CompleteObject()
    {
        buffer.Position=0;
        sprᶂ parser=new sprᶂ(buffer,context);
        object part=parser.ReadObject(objectType,(int)buffer.Length);
        // When the parser returns null, the buffer and the continuing flag stay as they are, so a
        // continued object keeps collecting on the next record.
        if (part!=null)
        {
            context.RecordHandlers().ᜀ(objectId,part);
            sprᾘ.DisposeStream(buffer);
            buffer=null;
            continuing=false;
        }
    }
}
