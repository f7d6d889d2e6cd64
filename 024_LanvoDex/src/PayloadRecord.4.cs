/*
 * Reads and writes up to two sub-blocks in a fixed order, payload then extra, with count deciding
 * how many are handled.
 */
using System.IO;

internal class PayloadRecord : RecordBase, IRecord
{
    /// <summary>
    /// Number of blocks ReadFields and WriteFields process, starting from payload; reader and
    /// writer must use the same value for the stream to line up. 0 or a negative value skips both,
    /// 1 handles only payload, and values above 2 just add loop passes that match no case.
    /// </summary>
    private short count;

    private DataBlock payload;

    private ExtraBlock extra;

    public DataBlock Payload()
    {
        return this.payload;
    }

    public void Payload(DataBlock value)
    {
        this.payload = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        for (short i = 0; i < this.count; i++)
        {
            switch (i)
            {
                case 0:
                    this.payload.__n5feceb66ffc86f38d952786c(reader);
                    break;
                case 1:
                    this.extra.__n5feceb66ffc86f38d952786c(reader);
                    break;
            }
        }
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        for (short i = 0; i < this.count; i++)
        {
            switch (i)
            {
                case 0:
                    this.payload.__n06de973bb45531d52cdbd483(writer);
                    break;
                case 1:
                    this.extra.__n06de973bb45531d52cdbd483(writer);
                    break;
            }
        }
    }

    public void __n5feceb66ffc86f38d952786c(short value)
    {
        this.count = value;
    }

    /// <summary>
    /// Both blocks are created up front, so reads and writes find non-null blocks unless Payload is
    /// later set to null.
    /// </summary>
    public PayloadRecord()
    {
        this.count = 2;
        this.payload = new DataBlock();
        this.extra = new ExtraBlock();
    }
}
