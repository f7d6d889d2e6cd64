/*
 * Converts a level and an index to and from one packed int for IntValueRecord, and equality
 * compares those packed ints.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class PackedEntry : IntValueRecord
{
    //fields

    private short index;
    private short level;

    public short Index
    {
        get { return index; }
        set { index = value; }
    }

    public short Level
    {
        get { return level; }
        set { level = value; }
    }

    //protected 

    protected override int Value()
    {
        // For example, level 2 and index 3 give 2<<8|3 = 515, and the shift makes 1030, so the low
        // bit is 0.
        return (((int)level) << 8 | Index) << 1; 
    }

    protected override void Value(int A_0)
    {
        if ((A_0 & 0x1) == 0x1)
            throw new Exception(PdfNamedAction.b("", 13));

        // Keeps only seven bits, 1 to 7.
        Index = (short)((A_0 >> 1) & (int)0x7F);
        level = (short)(A_0 >> 8);
    }

    //public methods

    public bool ReadFlagBit(BinaryReader A_0)
    {
        bool result = true;
        if ((A_0.ReadByte() & 0x1) == 0x1)
            result = false;

        // Steps back so the peeked byte is read again next, which requires a seekable stream.
        A_0.BaseStream.Position -= 1;
        return result;
    }

    public override bool Equals2(object A_0)
    {
        PackedEntry L_0 = A_0 as PackedEntry;            
        return L_0 != null && L_0.Value().Equals(Value());
    }
}
