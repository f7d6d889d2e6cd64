/*
 * Reads and writes a block made of a 16-bit tag followed by Sprm2 items, padded to an even byte
 * count.
 */
using System;
using System.IO;
using System.Collections;

internal class ItemListRecord : SerializableBase
{
    private UInt16 tag;
    private ArrayList items;
    private UInt16 code;

    public ItemListRecord()
    {
        items = new ArrayList();
    }

    public UInt16 Tag()
    {
        return tag;
    }

    public void Tag(UInt16 value)
    {
        tag = value;
    }

    public ArrayList Items()
    {
        return items;
    }
    public void Items(ArrayList value)
    {
        items = value;
    }
    internal UInt16 Code()
    {
        return code;
    }

    internal void Code(UInt16 value)
    {
        code = value;
    }
    protected override void SerializeBody(BinaryReader reader)
    {
        // Code must be set before reading. It is the block's byte length from here, tag included,
        // and items are read until that end is reached or passed.
        Int64 end = reader.BaseStream.Position + Code();
        tag = reader.ReadUInt16();
        while (reader.BaseStream.Position < end)
        {
            Sprm2 item;
            item = new Sprm2();
            item.Read(reader);
            items.Add(item);
        }
        // An odd length is followed by one pad byte: with Code 7, the tag and items fill 7 bytes
        // and one more byte is skipped.
        if (Code() % 2 != 0)
        {
            reader.ReadByte();
        }
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        Int64 start;
        start = writer.BaseStream.Position;
        writer.Write(tag);
        foreach (Sprm2 item in items)
        {
            item.Write(writer);
        }
        // Writing pads the same way, measured on the bytes actually written.
        if ((writer.BaseStream.Position - start) % 2 != 0)
        {
            writer.Write((Byte)0);
        }
    }
}
