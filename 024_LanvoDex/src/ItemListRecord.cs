/// <summary>
/// Holds a fixed 512-byte body: a run of 32-bit data values, then one header byte per item, zero
/// padding, and a final count byte at offset 511. On reading, the count is taken from that last
/// byte first, and then the lists are read from the start. On writing, the two lists and ItemCount
/// are checked against each other before the layout is rebuilt with padding.
/// </summary>
internal class ItemListRecord:RecordBase
{
    private readonly System.Collections.ArrayList headerItems=new System.Collections.ArrayList();
    private readonly System.Collections.ArrayList dataItems=new System.Collections.ArrayList();
    private System.Int16 itemCount;
internal System.Collections.ArrayList HeaderItems
    {
        get
        {
            return headerItems;
        }
    }
internal System.Collections.ArrayList DataItems
    {
        get
        {
            return dataItems;
        }
    }
internal System.Int16 ItemCount
    {
        get
        {
            return itemCount;
        }
        set
        {
            itemCount=value;
        }
    }
protected override void ReadBody(System.IO.BinaryReader reader)
    {
        reader.BaseStream.Position+=511;
        ItemCount=ByteConverter.ReadByte(reader);
        // Rewinding 512 undoes the 511-byte skip plus the count byte just read, which puts the
        // stream back at the start of the body.
        reader.BaseStream.Position-=512;
        System.Int16 index=(System.Int16)0;
        // The <= makes this run ItemCount+1 times, so there is one more data value than header
        // byte. For example, a count of 3 reads 4 values.
        while (index<=ItemCount)
        {
            {
            DataItems.Add(ByteConverter.ReadUInt32(reader));
            index++;
            }
        }
        System.Int16 num=(System.Int16)0;
        while (num<ItemCount)
        {
            {
            HeaderItems.Add(ByteConverter.ReadByte(reader));
            num++;
            }
        }
    }
protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        // These checks require the same shape that ReadBody produces: ItemCount header bytes and
        // ItemCount+1 data values.
        if (DataItems.Count-1!=HeaderItems.Count)
        {
            throw new System.Exception("");
        }
        if (HeaderItems.Count!=ItemCount)
        {
            throw new System.Exception("");
        }
        System.Int64 start=writer.BaseStream.Position;
        foreach (System.Int64 value in DataItems)
        {
            ByteConverter.WriteUInt32(writer,value);
        }
        foreach (System.Int16 value in HeaderItems)
        {
            ByteConverter.WriteByte(writer,value);
        }
        System.Int16 written=(System.Int16)(writer.BaseStream.Position-start);
        // Worked example: with 3 items, 16 + 3 = 19 bytes are written, so 492 zero bytes follow
        // and the count lands at offset 511. A 511-byte or larger payload would leave no room for
        // the count byte.
        if (written>=511)
        {
            throw new System.Exception("");
        }
        writer.Write(new System.Byte[511-written]);
        ByteConverter.WriteByte(writer,ItemCount);
    }
}
