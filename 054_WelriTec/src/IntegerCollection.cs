/*
 * Keeps a list of integers and reads or writes each one through the ShapeRecordBase hooks as a
 * fixed record. Each record holds a 16-bit field, the value and a trailing 32-bit field.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;

[DefaultMember("Item")]
internal partial class IntegerCollection : ShapeRecordBase
{
    internal int GetItemValue(int index)
    {
        return (int)items[index];
    }

    internal void AddItem(int value)
    {
        items.Add(value);
    }

    protected override void ReadItem(string name, BinaryReader reader)
    {
        reader.ReadUInt16();
        int value = reader.ReadInt32();
        items.Add(value);
        reader.ReadInt32();
    }

    protected override int GetCount2()
    {
        return items.Count;
    }

    /// <summary>
    /// Each item takes ten bytes: the 2-byte field, the 4-byte value and the trailing 4-byte field.
    /// </summary>
    protected override int GetRecordSize()
    {
        return 10;
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        IEnumerator enumerator = items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int value = (int)enumerator.Current;
                ShapeRecordBase.WriteText("", writer);
                // Writes 256 and -1 around the value in the same two fields that ReadItem reads
                // and ignores.
                writer.Write((short)256);
                writer.Write(value);
                writer.Write(-1);
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
    }

    public IntegerCollection()
    {
        items = new ArrayList();
    }
}
