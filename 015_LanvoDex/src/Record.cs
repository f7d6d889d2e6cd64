/// <summary>
/// Base for records of five 16-bit fields, written big-endian as tag, headA, headB, tailB, tailA.
/// Read peeks the first 16-bit value and rewinds two bytes so the chosen reader sees it again: a
/// negative value goes to FlaggedRecord.Read2, anything else to GlyphData.ReadGlyph.
/// </summary>
internal abstract class Record
{
    // Fields
    public short tag;
    public short tailB;
    public short headA;
    public short tailA;
    public short headB;

    // Methods
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsTagZero() => 
        (this.tag == 0);

    public virtual void Write(BigEndianWriter2 writer)
    {
        writer.WriteBigEndianInt16(this.tag);
        writer.WriteBigEndianInt16(this.headA);
        writer.WriteBigEndianInt16(this.headB);
        writer.WriteBigEndianInt16(this.tailB);
        writer.WriteBigEndianInt16(this.tailA);
    }

    public static Record Read(BigEndianReader3 reader)
    {
        short num = reader.ReadBigEndianInt16();
        reader.BaseStream.Position -= 2L;
        if (num < 0)
        {
            return FlaggedRecord.Read2(reader);
        }
        return GlyphData.ReadGlyph(reader);
    }
}
