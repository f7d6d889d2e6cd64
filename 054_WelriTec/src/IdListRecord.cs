using System.Collections;
using System.IO;

internal class IdListRecord : RecordBase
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

    protected override void Read(string name, BinaryReader reader)
    {
        reader.ReadUInt16();
        int item = reader.ReadInt32();
        values.Add(item);
        reader.ReadInt32();
    }

    protected override int Count()
    {
        return values.Count;
    }

    protected override int RecordTypeCode()
    {
        return 10;
    }

    protected override void Write(BinaryWriter writer)
    {
        foreach (int item in values)
        {
            WriteHeader("", writer);
            writer.Write((short)256);
            writer.Write(item);
            writer.Write(-1);
        }
    }
}
