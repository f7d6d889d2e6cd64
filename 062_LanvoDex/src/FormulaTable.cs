/*
 * Reads and writes a fixed eight-byte record: one 16-bit word that packs a function code with
 * three flags, then three 16-bit parameters. Read and Write use the same bit layout, so a record
 * that is read and then written gives back the same eight bytes.
 */
using System.IO;

internal class FormulaTable : TableRecord
{
    internal enum Sgf
    {
        sgfSum,
        sgfProduct,
        sgfMid,
        sgfAbsolute,
        sgfMin,
        sgfMax,
        sgfIf,
        sgfMod,
        sgfATan2,
        sgfSin,
        sgfCos,
        sgfCosATan2,
        sgfSinATan2,
        sgfSqrt,
        sgfSumAngle,
        sgfEllipse,
        sgfTan
    }

    private FormulaTable.Sgf sgf;

    private ushort param1;

    private ushort param2;

    private ushort param3;

    private bool param1Calculated;

    private bool param2Calculated;

    private bool param3Calculated;

    protected override void Read(BinaryReader data)
    {
        ushort num = data.ReadUInt16();
        // The low 13 bits (mask 8191 = 0x1FFF) hold the function code; for example, the word
        // 0xA006 gives code 6, which is sgfIf, and also has bits 13 and 15 set.
        this.sgf = (FormulaTable.Sgf)(num & 8191);
        // Bits 13, 14 and 15 say whether param1, param2 and param3 are calculated; for 0xA006,
        // param1Calculated and param3Calculated are true.
        this.param1Calculated = (((int)(num >> 13) & 1) == 1);
        this.param2Calculated = (((int)(num >> 14) & 1) == 1);
        this.param3Calculated = (((int)(num >> 15) & 1) == 1);
        this.param1 = data.ReadUInt16();
        this.param2 = data.ReadUInt16();
        this.param3 = data.ReadUInt16();
    }

    protected override void Write(BinaryWriter writer)
    {
        // Rebuilds the word with Read's layout; masking the code keeps an out-of-range value from
        // spilling into the flag bits.
        ushort value = (ushort)(((uint)this.sgf & 8191u) | (this.param1Calculated ? 0x2000u : 0u) | (this.param2Calculated ? 0x4000u : 0u) | (this.param3Calculated ? 0x8000u : 0u));
        writer.Write(value);
        writer.Write(this.param1);
        writer.Write(this.param2);
        writer.Write(this.param3);
    }
}
