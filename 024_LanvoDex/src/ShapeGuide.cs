/*
 * Reads and writes an eight-byte shape guide: a 16-bit word whose low 13 bits hold the formula and
 * whose top three bits mark which parameters are calculated, then the three 16-bit parameters.
 */
using System.IO;

/// <summary>
/// shape guide: formula and its three parameters
/// </summary>
internal class ShapeGuide : RecordBase
{
    private GuideFormula formula;

    private ushort param1;

    private ushort param2;

    private ushort param3;

    private bool calculatedParam1;

    private bool calculatedParam2;

    private bool calculatedParam3;

    protected override void ReadFrom(BinaryReader reader)
    {
        ushort flags = reader.ReadUInt16();
        // Flags 0xA001 give formula Product with param1 and param3 calculated, since bits 13 and
        // 15 are set and bit 14 is clear.
        formula = (GuideFormula)(flags & 0x1FFF);
        calculatedParam1 = (flags >> 13 & 1) == 1;
        calculatedParam2 = (flags >> 14 & 1) == 1;
        calculatedParam3 = (flags >> 15 & 1) == 1;
        param1 = reader.ReadUInt16();
        param2 = reader.ReadUInt16();
        param3 = reader.ReadUInt16();
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        // Rebuilds the word with the same masks as ReadFrom, so a record that is read and written
        // again keeps its bytes.
        ushort flags = (ushort)(((int)formula & 0x1FFF) | (calculatedParam1 ? 0x2000 : 0) | (calculatedParam2 ? 0x4000 : 0) | (calculatedParam3 ? 0x8000 : 0));
        writer.Write(flags);
        writer.Write(param1);
        writer.Write(param2);
        writer.Write(param3);
    }

    public ShapeGuide()
    {
    }

    /// <summary>
    /// Values 0 to 16 fit in the 13 formula bits; a read value outside these stays in the field as
    /// an unnamed number.
    /// </summary>
    internal enum GuideFormula
    {
        Sum = 0,
        Product = 1,
        Mid = 2,
        Absolute = 3,
        Min = 4,
        Max = 5,
        If = 6,
        Mod = 7,
        ATan2 = 8,
        Sin = 9,
        Cos = 10,
        CosATan2 = 11,
        SinATan2 = 12,
        Sqrt = 13,
        SumAngle = 14,
        Ellipse = 15,
        Tan = 16,
    }
}
