/*
 * Decodes a status word, through a nested StatusFlags, and then a second 16-bit word whose bits
 * each become their own boolean. The ReadContent body reads four bytes in all.
 */
using System.IO;


internal class ExtendedFlags : BinaryRecord
{
    private bool bit0;
    private bool bit1;
    private bool bit2;
    private bool bit3;
    private bool bit4;
    private bool bit5;
    private bool bit6;
    private bool bit7;
    private bool bit8;
    private bool bit9;
    private bool bit10;
    private bool bit11;
    private bool bit12;
    private bool bit13;
    private bool bit14;
    private bool bit15;
    private StatusFlags status = new StatusFlags();

    protected override void ReadContent(BinaryReader reader)
    {
        uint bits;

        // The status word comes before this record's own word in the stream, so swapping these two
        // reads would give each word's bits to the other's fields.
        status.Load(reader);
        bits = reader.ReadUInt16();
        bit0 = HeaderFlags.TestBit(bits, 0);
        bit1 = HeaderFlags.TestBit(bits, 1);
        bit2 = HeaderFlags.TestBit(bits, 2);
        bit3 = HeaderFlags.TestBit(bits, 3);
        bit4 = HeaderFlags.TestBit(bits, 4);
        bit5 = HeaderFlags.TestBit(bits, 5);
        bit6 = HeaderFlags.TestBit(bits, 6);
        bit7 = HeaderFlags.TestBit(bits, 7);
        bit8 = HeaderFlags.TestBit(bits, 8);
        bit9 = HeaderFlags.TestBit(bits, 9);
        bit10 = HeaderFlags.TestBit(bits, 10);
        bit11 = HeaderFlags.TestBit(bits, 11);
        bit12 = HeaderFlags.TestBit(bits, 12);
        bit13 = HeaderFlags.TestBit(bits, 13);
        bit14 = HeaderFlags.TestBit(bits, 14);
        bit15 = HeaderFlags.TestBit(bits, 15);
    }
}
