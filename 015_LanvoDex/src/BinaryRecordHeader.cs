/// <summary>
/// Serializes a binary record header with a fixed field order: ReadContent and WriteContent handle
/// width and height as 16-bit values, the two offsets through BinaryHelper, a 10-byte gap, the four
/// BlockData sub-records, then a 4-byte gap. Reading discards both gaps and writing fills them with
/// zeros, so the original gap contents do not survive a round trip. ReadContent calls Read on each
/// existing BlockData instance rather than replacing it, so a block passed to a setter is the one
/// later read into and written. Any change to the order in one method must be mirrored in the
/// other.
/// </summary>
class BinaryRecordHeader : RecordBase2
{
    public BinaryRecordHeader() : 
            base()
    {
    }
    
    internal short Width()
    {
        return width;
    }
    
    internal void Width(short value)
    {
        width = value;
    }
    
    internal short Height()
    {
        return height;
    }
    
    internal void Height(short value)
    {
        height = value;
    }
    
    internal int OffsetX()
    {
        return offsetX;
    }
    
    internal void OffsetX(int value)
    {
        offsetX = value;
    }
    
    internal int OffsetY()
    {
        return offsetY;
    }
    
    internal void OffsetY(int value)
    {
        offsetY = value;
    }
    
    internal BlockData FirstBlock()
    {
        return firstBlock;
    }
    
    internal void FirstBlock(BlockData value)
    {
        firstBlock = value;
    }
    
    internal BlockData SecondBlock()
    {
        return secondBlock;
    }
    
    internal void SecondBlock(BlockData value)
    {
        secondBlock = value;
    }
    
    internal BlockData ThirdBlock()
    {
        return thirdBlock;
    }
    
    internal void ThirdBlock(BlockData value)
    {
        thirdBlock = value;
    }
    
    internal BlockData FourthBlock()
    {
        return fourthBlock;
    }
    
    internal void FourthBlock(BlockData value)
    {
        fourthBlock = value;
    }
    
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        Width(reader.ReadInt16());
        Height(reader.ReadInt16());
        OffsetX(BinaryHelper.ReadInt(reader));
        OffsetY(BinaryHelper.ReadInt(reader));
        reader.ReadBytes(10);
        FirstBlock().Read(reader);
        SecondBlock().Read(reader);
        ThirdBlock().Read(reader);
        FourthBlock().Read(reader);
        reader.ReadBytes(4);
    }
    
    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        writer.Write(Width());
        writer.Write(Height());
        BinaryHelper.WriteInt(writer, OffsetX());
        BinaryHelper.WriteInt(writer, OffsetY());
        writer.Write(new byte[10]);
        FirstBlock().Write(writer);
        SecondBlock().Write(writer);
        ThirdBlock().Write(writer);
        FourthBlock().Write(writer);
        writer.Write(new byte[4]);
    }
    
    private short width;
    private short height;
    private int offsetX;
    private int offsetY;
    private BlockData firstBlock = new BlockData();
    private BlockData secondBlock = new BlockData();
    private BlockData thirdBlock = new BlockData();
    private BlockData fourthBlock = new BlockData();
}
