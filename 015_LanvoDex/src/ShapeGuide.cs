/*
 * Reads and writes one shape guide: a 16-bit header, then three unsigned 16-bit parameters. The
 * header's low 13 bits select the formula, and bits 13, 14 and 15 flag whether parameters 1, 2 and
 * 3 are calculated.
 */
using System.IO;

internal class ShapeGuide : RecordBase2
{
    internal enum GuideFormula 
    {
        Sum = 0x0000,
        Product = 0x0001,
        Mid = 0x0002,
        Absolute = 0x0003,
        Min = 0x0004,
        Max = 0x0005,
        If = 0x0006,
        Mod = 0x0007,
        ATan2 = 0x0008,
        Sin = 0x0009,
        Cos = 0x000A,
        CosATan2 = 0x000B,
        SinATan2 = 0x000C,
        Sqrt = 0x000D,
        SumAngle = 0x000E,
        Ellipse = 0x000F,
        Tan = 0x0010
    }

    private GuideFormula formula;
    private ushort param1;
    private ushort param2;
    private ushort param3;
    private bool param1Calculated;
    private bool param2Calculated;
    private bool param3Calculated;

    protected override void __na4ecdd704d258aa841bb3f9a(BinaryReader reader)
    {
        ushort header = reader.ReadUInt16();

        // Example: header 0xA001 gives formula 1 (Product) with bits 13 and 15 set, so
        // param1Calculated and param3Calculated are true and param2Calculated is false.
        formula = (GuideFormula)(header & 0x1fff);
        param1Calculated = (header >> 13 & 1) == 1;
        param2Calculated = (header >> 14 & 1) == 1;
        param3Calculated = (header >> 15 & 1) == 1;
        param1 = reader.ReadUInt16();
        param2 = reader.ReadUInt16();
        param3 = reader.ReadUInt16();
    }

    protected override void __na4ecdd704d258aa841bb3f9a(BinaryWriter writer)
    {
        // Masking the formula to 13 bits keeps it clear of the flag bits, so every listed formula,
        // up to 0x10, round-trips through reading.
        ushort header = (ushort)((int)formula & 0x1fff | (param1Calculated ? 0x2000 : 0) | (param2Calculated ? 0x4000 : 0) | (param3Calculated ? 0x8000 : 0));

        writer.Write(header);
        writer.Write(param1);
        writer.Write(param2);
        writer.Write(param3);
    }
}
