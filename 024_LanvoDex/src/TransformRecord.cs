/*
 * Holds a HeaderSegment block and six long values, and moves them to and from a binary stream.
 * ReadFields reads the block, then first through sixth via BinaryHelper.hyn. WriteFields writes
 * the block, then the same six values in the same order via BinaryHelper.hym. The two methods must
 * change together to keep the layout matched. The block is created once in the constructor and has
 * no setter, so reads fill that same instance.
 */
using System.IO;

internal class TransformRecord : RecordBase
{
    private HeaderSegment block;
    private long first;
    private long second;
    private long third;
    private long fourth;
    private long fifth;
    private long sixth;

    public TransformRecord()
    {
        block = new HeaderSegment();
    }

    internal HeaderSegment GetBlock()
    {
        return block;
    }

    public long GetFirst()
    {
        return first;
    }

    public void SetFirst(long value)
    {
        first = value;
    }

    public long GetSecond()
    {
        return second;
    }

    public void SetSecond(long value)
    {
        second = value;
    }

    public long GetThird()
    {
        return third;
    }

    public void SetThird(long value)
    {
        third = value;
    }

    public long GetFourth()
    {
        return fourth;
    }

    public void SetFourth(long value)
    {
        fourth = value;
    }

    public long GetFifth()
    {
        return fifth;
    }

    public void SetFifth(long value)
    {
        fifth = value;
    }

    public long GetSixth()
    {
        return sixth;
    }

    public void SetSixth(long value)
    {
        sixth = value;
    }

    /// <summary>
    /// Each read overwrites all six values, whatever setters were called earlier.
    /// </summary>
    protected override void ReadFields(BinaryReader reader)
    {
        GetBlock().__n5feceb66ffc86f38d952786c(reader);
        SetFirst(BinaryHelper.hyn(reader));
        SetSecond(BinaryHelper.hyn(reader));
        SetThird(BinaryHelper.hyn(reader));
        SetFourth(BinaryHelper.hyn(reader));
        SetFifth(BinaryHelper.hyn(reader));
        SetSixth(BinaryHelper.hyn(reader));
    }

    /// <summary>
    /// The block is written as held; nothing here recomputes its contents from the six values.
    /// </summary>
    protected override void WriteFields(BinaryWriter writer)
    {
        GetBlock().__n06de973bb45531d52cdbd483(writer);
        BinaryHelper.hym(writer, GetFirst());
        BinaryHelper.hym(writer, GetSecond());
        BinaryHelper.hym(writer, GetThird());
        BinaryHelper.hym(writer, GetFourth());
        BinaryHelper.hym(writer, GetFifth());
        BinaryHelper.hym(writer, GetSixth());
    }
}
