/*
 * Parses a fixed-layout header record. It reads the nested composite record first and then a fixed
 * sequence of fields from the same stream. Packed words are unpacked into flags and small integers
 * with BitReader. After the composite record, exactly 412 bytes are consumed, including skipped
 * runs, so every read must stay in this order and size.
 */
using System.IO;

internal class HeaderRecord2 : RecordBase
{
    CompositeRecord composite = new CompositeRecord();
    ushort kind;
    byte[] body;
    byte[] tag;
    short level;
    bool flag5;
    bool flag6;
    bool flag7;
    bool flag8;
    bool flag9;
    bool flag11;
    bool flag12;
    bool flag13;
    bool flag14;
    bool flag15;
    bool option0;
    bool option1;
    byte[] padding;
    int value1;
    int value2;
    int value3;
    bool state0;
    bool state1;
    int stateBits;
    int value4;
    int value5;
    short extent2;
    short extent1;
    short extent3;
    short extent4;

    protected override void ReadFields(BinaryReader reader)
    {
        composite.Read(reader);
        kind = reader.ReadUInt16();
        body = reader.ReadBytes(310);
        tag = reader.ReadBytes(10);
        uint bits = reader.ReadUInt16();
        // Only bit fields are kept from this word, and bit 10 is not read.
        level = (short)BitReader.GetBits(bits, 1, 4);
        flag5 = BitReader.GetBit(bits, 5);
        flag6 = BitReader.GetBit(bits, 6);
        flag7 = BitReader.GetBit(bits, 7);
        flag8 = BitReader.GetBit(bits, 8);
        flag9 = BitReader.GetBit(bits, 9);
        flag11 = BitReader.GetBit(bits, 11);
        flag12 = BitReader.GetBit(bits, 12);
        flag13 = BitReader.GetBit(bits, 13);
        flag14 = BitReader.GetBit(bits, 14);
        flag15 = BitReader.GetBit(bits, 15);
        bits = reader.ReadUInt16();
        option0 = BitReader.GetBit(bits, 0);
        option1 = BitReader.GetBit(bits, 1);
        padding = reader.ReadBytes(12);
        value1 = reader.ReadInt32();
        value2 = reader.ReadInt32();
        value3 = reader.ReadInt32();
        bits = reader.ReadUInt32();
        state0 = BitReader.GetBit(bits, 0);
        state1 = BitReader.GetBit(bits, 1);
        stateBits = (int)BitReader.GetBits(bits, 2, 30);
        // These 38 bytes are read and dropped only to stay aligned with the fields that follow.
        reader.ReadBytes(38);
        value4 = reader.ReadInt32();
        value5 = reader.ReadInt32();
        reader.ReadUInt32();
        // The stream holds extent1 before extent2, which is not the order the fields are declared
        // in.
        extent1 = reader.ReadInt16();
        extent2 = reader.ReadInt16();
        extent3 = reader.ReadInt16();
        extent4 = reader.ReadInt16();
    }
}
