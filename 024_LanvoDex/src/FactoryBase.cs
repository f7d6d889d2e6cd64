/*
 * Reads and writes a counted list of child records whose type comes from the subclass through
 * CreateChild. A header of three ushorts holds the count, a field that is skipped, and a kind
 * marker. When the marker is 0xfff0, each child's two 16-bit fields are first widened into 32-bit
 * values in a memory buffer, and the children are read from that buffer instead of the stream.
 * Writing emits the count twice, then GetKind(), then each child in list order.
 */
using System;
using System.Collections;
using System.IO;

internal abstract class FactoryBase : RecordBase
{
    #region Abstract Methods
    protected abstract RecordBase CreateChild();
    protected abstract ushort GetKind();

    #endregion
    #region Property
    ArrayList _children = new ArrayList();

    public ArrayList Children
    {
        get { return _children; }
        set { _children = value; }
    }
    #endregion

    protected override void ReadContent(BinaryReader reader)
    {
        ushort num1;
        ushort num2;
        int index;
        int i;
        RecordBase child;
        RecordBase bc;

        num1 = reader.ReadUInt16();
        reader.ReadUInt16();
        num2 = reader.ReadUInt16();

        // Any marker other than 0xfff0 means the children are stored as they are and are read
        // straight from the stream.
        if (num2 != 0xfff0)
        {
            for (i = 0; i < num1; i++)
            {
                child = CreateChild();
                child.Read(reader);
                this.Children.Add(child);
            }
            return;
        }

        using (MemoryStream ms = new MemoryStream())
        {
            BinaryWriter bw = new BinaryWriter(ms);
            // Each child takes two ushorts in the source, so the child reader sees 4-byte values:
            // num1 = 3 reads 12 source bytes and fills a 24-byte buffer.
            for (index = 0; index < num1; index++)
            {
                bw.Write((uint)reader.ReadUInt16());
                bw.Write((uint)reader.ReadUInt16());
            }

            // The buffer is rewound so the children are read from its first byte.
            ms.Seek(0L, SeekOrigin.Begin);
            BinaryReader br = new BinaryReader(ms);
            for (i = 0; i < num1; i++)
            {
                bc = CreateChild();
                bc.Read(br);
                this.Children.Add(bc);
            }
        }
    }

    protected override void WriteContent(BinaryWriter bw)
    {
        RecordBase child;

        bw.Write((ushort)this.Children.Count);
        // Reading skips this second ushort, and here it repeats the count.
        bw.Write((ushort)this.Children.Count);
        bw.Write(GetKind());

        foreach (RecordBase child_loopVariable in this.Children)
        {
            child = child_loopVariable;
            child.Write(bw);
        }
    }
}
