/*
 * Rebuilds EMF+ objects whose data may be split over several records, then decodes each into an
 * object stored in the source's object table. ReadRecord takes its flags from the current record
 * header: the bit at 0 marks a continued object, bits 1 to 7 give the object type and bits 8 to 15
 * give the object id. A first record without that bit is decoded at once. With it, the total size
 * is read and later records add to the buffer until that size is reached or a record clears the
 * bit. DecodeObject then resets the shared state for the next object.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusRecordReader
{
    private readonly IPlayerSource source;

    private int totalSize;

    private MemoryStream buffer;

    private int objectId;

    private EmfPlusObjectType objectType;

    private bool isContinuing;

    public EmfPlusRecordReader(IPlayerSource playerSource)
    {
        this.source = playerSource;
    }

    private RecordHeader GetHeader()
    {
        return this.source.GetRecordHeader();
    }

    private BinaryReader2 GetReader()
    {
        return this.source.GetReader();
    }

    public void ReadRecord()
    {
        bool flag = this.GetHeader().GetFlags().GetBit(0);
        EmfPlusObjectType emfPlusObjectType = (EmfPlusObjectType)this.GetHeader().GetFlags().GetBits(1, 7);
        int num = this.GetHeader().GetFlags().GetBits(8, 15);
        // The id and type are taken only from the first record of an object, and later pieces keep
        // them.
        if (!this.isContinuing)
        {
            this.buffer = new MemoryStream();
            this.objectId = num;
            this.objectType = emfPlusObjectType;
            if (!flag)
            {
                this.totalSize = this.GetHeader().GetDataSize();
                byte[] array = this.GetReader().ReadBytes(this.GetHeader().GetDataSize());
                this.buffer.Write(array, 0, array.Length);
                this.DecodeObject();
                return;
            }
            this.isContinuing = true;
            // In a continued record the first four data bytes hold the total object size, so four
            // fewer bytes of payload remain.
            this.totalSize = this.GetReader().ReadInt32();
            byte[] array3 = this.GetReader().ReadBytes(this.GetHeader().GetDataSize() - 4);
            this.buffer.Write(array3, 0, array3.Length);
            return;
        }
        // Each later piece also starts with a four-byte size, which is skipped without being
        // compared.
        this.GetReader().ReadInt32();
        byte[] array2 = this.GetReader().ReadBytes(this.GetHeader().GetDataSize() - 4);
        this.buffer.Write(array2, 0, array2.Length);
        // For example, with a total of 100, a first record of data size 64 stores 60 bytes and a
        // second of 44 stores 40, so the buffer reaches 100 and decoding starts.
        if (!flag || this.buffer.Length >= (long)this.totalSize)
        {
            this.DecodeObject();
        }
    }

    private void DecodeObject()
    {
        // Writing left the position at the end, so the stream is rewound before the decoder reads
        // it.
        this.buffer.Position = 0L;
        ObjectDecoder objectDecoder = new ObjectDecoder(this.buffer, this.source);
        object obj = objectDecoder.ReadObject(this.objectType, (int)this.buffer.Length);
        // A null result leaves the object table entry for this id untouched.
        if (obj != null)
        {
            this.source.GetObjectTable().SetObject(this.objectId, obj);
        }
        StringUtil.CloseQuietly(this.buffer);
        this.buffer = null;
        // Clearing the flag sends the next ReadRecord down the first-record path.
        this.isContinuing = false;
    }
}
