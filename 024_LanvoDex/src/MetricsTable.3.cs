/*
 * Holds a record of nine 16-bit words, 18 bytes in all. Only six of the words are kept: flags,
 * count, width, left, top and right. On read the third, fifth and sixth words are discarded, and
 * on write they are replaced by the constants 1, 15 and 0. As a result those three positions never
 * round-trip their input values.
 */
using System.IO;

internal partial class MetricsTable : RecordBase
{
    internal ushort GetFlags()
    {
        while (true)
        {
            return flags;
        }
    }
    internal void SetFlags(ushort value)
    {
        {
            flags = value;
        }
        
    }
    /// <summary>
    /// No setter for count appears here. ReadFields assigns the field directly, so apart from
    /// reading, its value comes only from the field's own declaration.
    /// </summary>
    internal ushort GetCount()
    {
        while (true)
        {
            return count;
        }
    }
    internal ushort GetWidth()
    {
        while (true)
        {
            return width;
        }
    }
    internal void SetWidth(ushort value)
    {
        while (true)
        {
            width = value;
            return;
        }
    }
    internal short GetLeft()
    {
        while (true)
        {
            return left;
        }
    }
    internal void SetLeft(short value)
    {
        while (true)
        {
            left = value;
            return;
        }
    }
    internal short GetTop()
    {
        while (true)
        {
            return top;
        }
    }
    internal void SetTop(short value)
    {
        while (true)
        {
            top = value;
            return;
        }
    }
    internal short GetRight()
    {
        while (true)
        {
            return right;
        }
    }
    internal void SetRight(short value)
    {
        while (true)
        {
            right = value;
            return;
        }
    }
    protected override void ReadFields(BinaryReader reader)
    {
        while (true)
        {
            this.SetFlags(reader.ReadUInt16());
            this.count = reader.ReadUInt16();
            // The third word is read and discarded. WriteFields always puts 1 here, so an input
            // of, say, 3 comes back as 1.
            reader.ReadUInt16();
            this.SetWidth(reader.ReadUInt16());
            // The fifth and sixth words are likewise dropped, and WriteFields rewrites them as 15
            // and 0.
            reader.ReadUInt16();
            reader.ReadUInt16();
            // The last three words are read as signed values, so left, top and right can be
            // negative, while the earlier kept words are unsigned.
            this.SetLeft(reader.ReadInt16());
            this.SetTop(reader.ReadInt16());
            this.SetRight(reader.ReadInt16());
            return;
        }
    }
    protected override void WriteFields(BinaryWriter writer)
    {
        while (true)
        {
            writer.Write(this.GetFlags());
            writer.Write(this.GetCount());
            writer.Write((short)1);
            writer.Write(this.GetWidth());
            writer.Write((ushort)15);
            writer.Write((ushort)0);
            writer.Write(this.GetLeft());
            writer.Write(this.GetTop());
            writer.Write(this.GetRight());
            return;
        }
    }
}
