/*
 * Reads and writes an eight-byte body: a packed 16-bit word, then three 16-bit operands. The low
 * 13 bits of the word hold the operator code and bits 13 to 15 hold three flags.
 */
using System.IO;

internal class GuideFormulaRecord : SerializableBase
{
    #region Construction and Fields
    private GuideFormulaRecord.GuideFormulaOperator operation;

    private ushort operand1;

    private ushort operand2;

    private ushort operand3;

    private bool flag1;

    private bool flag2;

    private bool flag3;

    #endregion //Construction and Fields

    protected override void SerializeBody(BinaryReader reader)
    {
        ushort value = reader.ReadUInt16();

        // Example: 0xA003 gives operator 3 (sgfAbsolute), with flag1 from bit 13 set, flag2 clear,
        // and flag3 from bit 15 set.
        this.operation = (GuideFormulaOperator)(value & 0X1FFF);
        this.flag1 = ((value >> 13) & 0X1) == 1;
        this.flag2 = ((value >> 14) & 0X1) == 1;
        this.flag3 = ((value >> 15) & 0X1) == 1;
        this.operand1 = reader.ReadUInt16();
        this.operand2 = reader.ReadUInt16();
        this.operand3 = reader.ReadUInt16();
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        // This reverses the read packing; operator bits above 0x1FFF are dropped, so only 13 bits
        // survive a round trip.
        ushort value = (ushort)(((int)this.operation & 0X1FFF) | (this.flag1 ? 0X2000 : 0) | (this.flag2 ? 0X4000 : 0) | (this.flag3 ? 0X8000 : 0));
        writer.Write(value);

        writer.Write(this.operand1);

        writer.Write(this.operand2);

        writer.Write(this.operand3);
    }


    #region Types
    /// <summary>
    /// Codes run 0 to 16 in sequence; any other 13-bit code read from a stream still casts to this
    /// enum without error.
    /// </summary>
    internal enum GuideFormulaOperator
    {
        sgfSum = 0,
        sgfProduct = (sgfSum + 1),
        sgfMid = (sgfSum + 2),
        sgfAbsolute = (sgfSum + 3),
        sgfMin = (sgfSum + 4),
        sgfMax = (sgfSum + 5),
        sgfIf = (sgfSum + 6),
        sgfMod = (sgfSum + 7),
        sgfATan2 = (sgfSum + 8),
        sgfSin = (sgfSum + 9),
        sgfCos = (sgfSum + 10),
        sgfCosATan2 = (sgfSum + 11),
        sgfSinATan2 = (sgfSum + 12),
        sgfSqrt = (sgfSum + 13),
        sgfSumAngle = (sgfSum + 14),
        sgfEllipse = (sgfSum + 15),
        sgfTan = (sgfSum + 16)
    }
    #endregion //Types
}
