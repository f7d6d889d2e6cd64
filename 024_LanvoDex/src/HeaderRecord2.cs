/*
 * Reads and writes a fixed 18-byte record of nine 16-bit words, six kept in properties and three
 * read and discarded.
 */
using System.IO;
#pragma warning disable CS1591
partial class HeaderRecord2 : RecordBase
{

    internal ushort Width
    {
        get { return (this.widthValue); }
        set { this.widthValue = value; }
    }

    /// <summary>
    /// Height has no setter, so only ReadFields assigns it, through the field.
    /// </summary>
    internal ushort Height
    {
        get { return (this.heightValue); }
    }

    internal ushort Extent
    {
        get { return (this.depthValue); }
        set { this.depthValue = value; }
    }

    internal short Depth
    {
        get { return (this.akgf); }
        set { this.akgf = value; }
    }

    internal short Indent
    {
        get { return (this.akgg); }
        set { this.akgg = value; }
    }

    internal short Spacing
    {
        get { return (this.akgh); }
        set { this.akgh = value; }
    }

    protected override void ReadFields(BinaryReader reader)
    {
        this.Width = reader.ReadUInt16();
        this.heightValue = reader.ReadUInt16();
        // The third, fifth and sixth words are thrown away on read; WriteFields emits 1, 15 and 0
        // in their place, so a round trip replaces whatever values they held.
        reader.ReadUInt16();
        this.Extent = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        this.Depth = reader.ReadInt16();
        this.Indent = reader.ReadInt16();
        this.Spacing = reader.ReadInt16();
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        writer.Write(this.Width);
        writer.Write(this.Height);
        // The (short)1 takes the same two bytes as the ushort read for this slot.
        writer.Write((short)1);
        writer.Write(this.Extent);
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(this.Depth);
        writer.Write(this.Indent);
        writer.Write(this.Spacing);
    }

}
#pragma warning restore CS1591
