/*
 * Reads and writes a record header followed by a raw data block and one subclass-parsed item. The
 * header is an optional 0xFFFF marker that selects wide mode, a 16-bit or 32-bit length, a 16-bit
 * record type and a byte or 16-bit size. Reading fills each list with one entry. Writing emits
 * every stored size, block and item in that header order.
 */
using System.Collections;
using System.IO;

internal abstract class RecordTable : SerializableBase
{
    private ArrayList sizes;
    private ArrayList blocks;
    private ArrayList items;
    private int length;
    private int recordType;
    private bool wide;

    protected RecordTable()
    {
        this.sizes = new ArrayList();
        this.blocks = new ArrayList();
        this.items = new ArrayList();
    }

    protected override void SerializeBody(BinaryReader reader)
    {
        // Peeks at a 16-bit value. Anything other than 65535 is rewound so it can be read as the
        // length; 65535 is consumed as the wide marker.
        if (BinaryHelper.ReadUInt16Value(reader) != 65535)
            reader.BaseStream.Position = reader.BaseStream.Position - 2L;
        else
            this.wide = true;
        this.length = BinaryHelper.ReadUInt16Value(reader);
        if (this.length == (int)ushort.MaxValue)
        {
            // Rewinds so the two 0xFFFF bytes become the low half of a 32-bit length read.
            reader.BaseStream.Position = reader.BaseStream.Position - 2L;
            this.length = reader.ReadInt32();
        }
        this.recordType = BinaryHelper.ReadUInt16Value(reader);
        int size;
        if (this.wide)
            size = reader.ReadUInt16();
        else
            size = reader.ReadByte();
        this.sizes.Add((object)size);
        // In wide mode the size counts 16-bit units, so a size of 5 reads 10 bytes; otherwise it
        // counts bytes.
        int count = this.wide ? 2 * size : size;
        byte[] data = reader.ReadBytes(count);
        this.blocks.Add((object)data);
        this.items.Add(this.ReadItem(reader, this.recordType));
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        if (this.wide)
            BinaryHelper.WriteInt16FromInt(writer, 65535);
        // Lengths of 65535 and above are written as 4 bytes, mirroring the 32-bit read path.
        if (this.length >= (int)ushort.MaxValue)
        {
            writer.Write(this.length);
        }
        else
        {
            BinaryHelper.WriteInt16FromInt(writer, this.length);
        }
        BinaryHelper.WriteInt16FromInt(writer, this.recordType);
        for (int index = 0; index < this.sizes.Count; index++)
        {
            if (this.wide)
                BinaryHelper.WriteInt16FromInt(writer, (int)this.sizes[index]);
            else
                writer.Write((byte)(int)this.sizes[index]);
        }
        foreach (byte[] data in this.blocks)
            writer.Write(data);
        // Each item is cast to SerializableBase, and its Write is called.
        foreach (object item in this.items)
            (item as SerializableBase).Write(writer);
    }

    protected abstract object ReadItem(BinaryReader reader, int recordType);
}
