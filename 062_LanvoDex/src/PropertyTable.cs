/*
 * Reads and writes a fixed 28-byte record: a 32-bit identifier, a 32-bit mask, nine 16-bit values,
 * a flag byte and a trailing byte. Write emits the same fields in the same order and rebuilds the
 * flag byte from the three stored bits.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
internal class PropertyTable : OfficeArtRecord
{
    private int identifier;
    private uint mask;
    private short[] values;
    private bool isCompact;
    private bool hasReserved;
    private bool isExtended;
    private byte trailer;
    private PropertyEntry[] entries;

    public PropertyEntry[] Entries
    {
        get { return entries; }
    }

    public int Identifier
    {
        get { return identifier; }
        set { identifier = value; }
    }

    public uint Mask
    {
        get { return mask; }
        set { mask = value; }
    }

    public short[] Values
    {
        get { return values; }
        set { values = value; }
    }

    public bool IsCompact
    {
        get { return isCompact; }
        set { isCompact = value; }
    }

    public bool IsExtended
    {
        get { return isExtended; }
        set { isExtended = value; }
    }

    protected override void Read(BinaryReader A_0)
    {
        identifier = A_0.ReadInt32();
        mask = A_0.ReadUInt32();
        values = new short[9];
        for (int num = 0; num < values.Length; num++)
        {
            values[num] = A_0.ReadInt16();
        }
        // Only bits 1, 4 and 16 of this byte are kept, so any other set bits are lost when Write
        // rebuilds it.
        byte b = A_0.ReadByte();
        isCompact = ((b & 1) == 1);
        if (isCompact)
        {
            // Entries is only sized here, one slot when compact and nine otherwise; its elements
            // stay null and are never written.
            entries = new PropertyEntry[1];
        }
        else
        {
            entries = new PropertyEntry[9];
        }
        hasReserved = ((b & 4) == 4);
        isExtended = ((b & 0x10) == 16);
        trailer = A_0.ReadByte();
    }

    protected override void Write(BinaryWriter A_0)
    {
        A_0.Write(identifier);
        A_0.Write(mask);
        short[] array = values;
        // Writes as many values as the array holds, so a Values array of another length changes
        // the record size.
        for (int num3 = 0; num3 < array.Length; num3++)
        {
            short num = array[num3];
            A_0.Write(num);
        }
        A_0.Write((byte)((isCompact ? 1 : 0) | (hasReserved ? 4 : 0) | (isExtended ? 16 : 0)));
        A_0.Write(trailer);
    }
}
