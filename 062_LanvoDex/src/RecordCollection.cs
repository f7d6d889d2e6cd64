#if _USE_GUID_ID_

using System.Collections;
using System.IO;

internal class RecordCollection : Record
{
    private readonly ArrayList items;

    internal ArrayList Items()
    {
        return items;
    }

    internal RecordCollection()
    {
        items = new ArrayList();
    }

    protected override void ReadContent(BinaryReader A_0)
    {
        short size = A_0.ReadInt16();
        long end = A_0.BaseStream.Position + size;
        while (A_0.BaseStream.Position < end)
        {
            ItemRecord item = new ItemRecord();
            item.Load(A_0);
            Items().Add(item);
        }
    }

    protected override void WriteContent(BinaryWriter A_0)
    {
        long position = A_0.BaseStream.Position;
        A_0.Write((short)0);
        foreach (ItemRecord item in Items())
        {
            item.Save(A_0);
        }
        long position2 = A_0.BaseStream.Position;
        A_0.BaseStream.Position = position;
        A_0.Write((short)(position2 - position - 2));
        A_0.BaseStream.Position = position2;
    }
}

#endif
