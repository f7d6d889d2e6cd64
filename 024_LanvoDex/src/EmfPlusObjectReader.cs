/*
 * Builds EMF+ objects from object records, including ones split across several records. ReadObject
 * reads each record's data from the collector's reader into a shared buffer; CreateObject
 * deserializes the buffer and stores the result under the object's index through the collector.
 * The buffer, the index, the kind and the expected size live in fields, so the records of a split
 * object must arrive one after another.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.IO;

internal class EmfPlusObjectReader
{
    public EmfPlusObjectReader(ActionCollector collector)
    {
        this.collector = collector;
    }

    private EmfRecord Record
    {
        get
        {
            return this.collector.ahgr();
        }
    }

    private MetafileReader Reader
    {
        get
        {
            return this.collector.ahgs();
        }
    }

    public void ReadObject()
    {
        // The results of atbd for bit 0, bits 1 to 7 and bits 8 to 15 act as the continuation
        // flag, the object type and the object index.
        bool continued = this.Record.Payload.atbd(0);
        EmfPlusObjectType objectType = (EmfPlusObjectType)this.Record.Payload.atbd(1, 7);
        int index = this.Record.Payload.atbd(8, 15);
        // A new object starts here; later records of a split object keep the first record's index
        // and type.
        if (!this.isContinuing)
        {
            this.objectData = new MemoryStream();
            this.objectIndex = index;
            this.objectKind = objectType;
            if (continued)
            {
                this.isContinuing = true;
                // A split object's first record begins with a 4-byte total size, so Flags = 100
                // buffers 96 bytes of data.
                this.totalSize = this.Reader.ReadInt32();
                byte[] value = this.Reader.ReadBytes(this.Record.Flags - 4);
                this.objectData.Write(value, 0, value.Length);
                return;
            }
            this.totalSize = this.Record.Flags;
            byte[] whole = this.Reader.ReadBytes(this.Record.Flags);
            this.objectData.Write(whole, 0, whole.Length);
            this.CreateObject();
            return;
        }
        this.Reader.ReadInt32();
        byte[] chunk = this.Reader.ReadBytes(this.Record.Flags - 4);
        this.objectData.Write(chunk, 0, chunk.Length);
        // With a total of 250 and 96-byte chunks, buffering stops at 192 and the object is created
        // at 288; a record without the flag ends it at any length.
        if (continued && this.objectData.Length < this.totalSize)
        {
            return;
        }
        this.CreateObject();
    }

    private void CreateObject()
    {
        this.objectData.Position = 0L;
        ObjectDeserializer deserializer = new ObjectDeserializer(this.objectData, this.collector);
        object obj = deserializer.aitt(this.objectKind, (int)this.objectData.Length);
        if (obj == null)
        {
            return;
        }
        // The state is reset only once an object is built; a null result leaves the buffer and
        // flags as they were.
        this.collector.ahgt().atba(this.objectIndex, obj);
        GeneralUtils.CloseStream(this.objectData);
        this.objectData = null;
        this.isContinuing = false;
    }

    private readonly ActionCollector collector;

    private int totalSize;

    private MemoryStream objectData;

    private int objectIndex;

    private EmfPlusObjectType objectKind;

    private bool isContinuing;
}
