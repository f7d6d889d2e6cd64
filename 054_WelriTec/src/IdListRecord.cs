/*
 * Keeps a list of ints for a shape record. On reading, each entry is a 16-bit value, the kept int
 * and one more int, and only the middle int is stored. On writing, each value is emitted after
 * WriteText as 256, the value and -1.
 */
using System.Collections;
using System.IO;

internal class IdListRecord : ShapeRecordBase
{
    private readonly ArrayList values = new ArrayList();

    internal int this[int index]
    {
        get
        {
            return (int)values[index];
        }
    }

    internal void AddValue(int value)
    {
        values.Add(value);
    }

    protected override void ReadText(string name, BinaryReader reader)
    {
        reader.ReadUInt16();
        int item = reader.ReadInt32();
        values.Add(item);
        reader.ReadInt32();
    }

    /// <summary>
    /// Reports the number of stored values, not a byte size.
    /// </summary>
    protected override int GetSize()
    {
        return values.Count;
    }

    protected override int GetCount()
    {
        return 10;
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        foreach (int item in values)
        {
            WriteText("", writer);
            writer.Write((short)256);
            writer.Write(item);
            writer.Write(-1);
        }
    }
}
