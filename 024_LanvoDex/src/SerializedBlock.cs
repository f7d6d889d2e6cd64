/*
 * Reads and writes a binary block made of an optional wide marker, an entry count, a value type,
 * and then a length, a byte chunk and a typed value. ReadFields reads one entry and decodes its
 * value through the abstract ReadValue using the stored type. WriteFields writes the marker, count
 * and type, then every length, every chunk and every value in list order.
 */
using System;
using System.Collections;
using System.IO;

internal abstract class SerializedBlock : Serializable
{
    #region Fields

    private ArrayList lengths;
    private ArrayList chunks;
    private ArrayList values;
    private int count;
    private int valueType;
    private bool wide;

    #endregion

    #region Constructors

    protected SerializedBlock()
    {
        this.lengths = new ArrayList();
        this.chunks = new ArrayList();
        this.values = new ArrayList();
    }
    #endregion

    #region Methods

    protected abstract object ReadValue(BinaryReader reader, int type);

    protected override void ReadFields(BinaryReader reader)
    {
        if (BinaryUtil.ᜁ(reader) == 65535)
        {
            this.wide = true;
        }
        else
        {
            // With no marker, the two bytes just read belong to the count, so the stream moves
            // back over them.
            reader.BaseStream.Position -= 2L;
        }
        this.count = BinaryUtil.ᜁ(reader);
        if (this.count == 65535)
        {
            // The escape value makes the count be reread as an Int32 from the same position, so
            // its bytes are part of that count.
            reader.BaseStream.Position -= 2L;
            this.count = reader.ReadInt32();
        }
        this.valueType = BinaryUtil.ᜁ(reader);
        ushort u;
        if (!this.wide)
        {
            u = reader.ReadByte();
        }
        else
        {
            u = reader.ReadUInt16();
        }
        int num = u;
        this.lengths.Add(num);
        // In wide mode the length counts two-byte units, so a length of 5 reads 10 bytes.
        this.chunks.Add(reader.ReadBytes(this.wide ? (2 * num) : num));
        this.values.Add(ReadValue(reader, this.valueType));
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        if (this.wide)
        {
            BinaryUtil.ᜀ(writer, 65535);
        }
        if (this.count >= 65535)
        {
            writer.Write(this.count);
        }
        else
        {
            BinaryUtil.ᜀ(writer, this.count);
        }
        BinaryUtil.ᜀ(writer, this.valueType);
        for (int i = 0; i < this.lengths.Count; i++)
        {
            if (!this.wide)
            {
                writer.Write((byte)(int)this.lengths[i]);
            }
            else
            {
                BinaryUtil.ᜀ(writer, (int)this.lengths[i]);
            }
        }
        foreach (byte[] current in this.chunks)
        {
            writer.Write(current);
        }
        foreach (object current2 in this.values)
        {
            (current2 as Serializable).ᜉ(writer);
        }
    }

    #endregion
}
