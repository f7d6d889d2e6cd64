/*
 * Holds one sprm: a header, its operand bytes, and how many leading operand bytes are a length
 * prefix. ReadFrom takes the operand size from the header type. For variable types it reads the
 * length and rewinds, so the prefix is stored inside the operand. WriteTo writes the header id and
 * then the operand. For most variable sprms it also writes a length, but only when no prefix is
 * held. Equals compares the header id and the operand bytes, not the prefix length.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmOperation : OperationBase
{
    public short GetPrefixLength() { return ajlk; }
    public void SetPrefixLength(short value) { ajlk = value; }

    /// <summary>
    /// Gets or sets operands array
    /// </summary>
    public byte[] GetOperand() { return ajll; }
    public void SetOperand(byte[] value) { ajll = value; }

    public SprmHeader GetSprm() { return ajln; }
    public void SetSprm(SprmHeader value)
    {
        ajln = value;
        // The prefix length follows the header type: 0 for fixed types, 1 for variable ones, and 2
        // for sprmTDefTable, whose length field ReadFrom reads and rewinds as two bytes.
        SetPrefixLength(0);
        if (value.xah() == SprmHeader.SpraType.Variable)
        {
            SetPrefixLength(1);
            switch ((SprmEnum)value.xae())
            {
                case SprmEnum.sprmPChgTabs:
                    SetPrefixLength(1);
                    break;
                case SprmEnum.sprmTDefTable:
                    SetPrefixLength(2);
                    break;
            }
        }
    }
    internal SprmOperation()
    {
        ajln = new SprmHeader();
        SetSprm(new SprmHeader());
        // The operand starts null. WriteTo and Equals accept that, but GetSize needs an operand
        // set first.
        ajll = null;
        ajlk = 0;
    }

    internal byte[] GetOperandBytes() { return GetOperand(); }
    internal void SetOperandBytes(byte[] value) { SetOperand(value); }

    /// <summary>
    /// The operand length plus 2; for example, a 3-byte operand gives 5. WriteTo subtracts the 2
    /// again to get the operand length.
    /// </summary>
    internal short GetSize() { return (short)(GetOperand().Length + 2); }

    protected override void ReadFrom(BinaryReader reader)
    {
        GetSprm().__n5feceb66ffc86f38d952786c(reader);
        switch (GetSprm().xah())
        {
            case SprmHeader.SpraType.ToggleOperand:
            case SprmHeader.SpraType.Byte1:
                ajlm = 1;
                break;
            case SprmHeader.SpraType.Byte2:
            case SprmHeader.SpraType.Byte24:
            case SprmHeader.SpraType.Byte25:
                ajlm = 2;
                break;
            case SprmHeader.SpraType.Byte3:
                ajlm = 3;
                break;
            case SprmHeader.SpraType.Byte4:
                ajlm = 4;
                break;
            case SprmHeader.SpraType.Variable:
                switch ((SprmEnum)GetSprm().xae())
                {
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmTDefTableShdRaw:
                        // Reads the length, then rewinds one byte so the ReadBytes below takes it
                        // again as part of the operand. For example, a length of 5 with prefix 1
                        // reads 6 bytes.
                        ajlm = BinaryHelper.hlw(reader);
                        reader.BaseStream.Position -= 1;
                        SetPrefixLength(1);
                        break;
                    case SprmEnum.sprmTDefTable:
                        // The two-byte value minus 1 is the payload size. After rewinding two
                        // bytes, a value of 10 gives ajlm 9, and 9 + 2 = 11 bytes are read.
                        ajlm = BinaryHelper.hly(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        SetPrefixLength(2);
                        break;
                    default:
                        // Other variable sprms use a plain one-byte length, rewound and kept as a
                        // one-byte prefix.
                        ajlm = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        SetPrefixLength(1);
                        break;
                }
                break;
            // Unlisted types leave ajlm as it was before this call.
            default:
                break;
        }
        SetOperand(reader.ReadBytes(ajlm + GetPrefixLength()));
    }
    protected override void WriteTo(BinaryWriter writer)
    {
        SprmEnum sprm = (SprmEnum)GetSprm().xae();
        BinaryHelper.hlw(writer, (int)sprm);
        if (GetSprm().xah() == SprmHeader.SpraType.Variable)
        {
            // These sprms get no length written here. Their operands are expected to carry their
            // own prefix, as ReadFrom stores it.
            switch (sprm)
            {
                case SprmEnum.sprmTDefTable:
                case SprmEnum.sprmPChgTabs:
                case SprmEnum.sprmTTableBorders80:
                case SprmEnum.sprmTTableBorders:
                case SprmEnum.sprmTBrcLeftCv:
                case SprmEnum.sprmTBrcTopCv:
                case SprmEnum.sprmTBrcRightCv:
                case SprmEnum.sprmTBrcBottomCv:
                case SprmEnum.sprmTCellPaddingDefault:
                case SprmEnum.sprmTDefTableShdRaw:
                case SprmEnum.sprmPTIstdInfo:
                    break;
                default:
                    // SetSprm and ReadFrom give variable sprms a prefix of 1 or 2, so this path
                    // needs the prefix length set back to 0. Then the operand length is written
                    // first: a 4-byte operand gets a length of 4.
                    if (GetPrefixLength() == 0)
                    {
                        BinaryHelper.hlw(writer, GetSize() - 2);
                    }
                    break;
            }
        }
        // With a null operand, nothing is written after the header and any length.
        if (GetOperand() != null)
            writer.Write(GetOperand());
    }
    public override bool Equals(Object obj)
    {
        SprmOperation other = obj as SprmOperation;
        if (other == null)
        {
            return false;
        }
        // Only the header id from xae is compared; the prefix length does not affect equality.
        if (GetSprm().xae() != other.GetSprm().xae())
        {
            return false;
        }
        // Two null operands are equal, while a null operand never equals a non-null one.
        if (GetOperand() == null || other.GetOperand() == null)
        {
            if (GetOperand() != null)
            {
                return false;
            }
            return other.GetOperand() == null;
        }
        if (GetOperand().Length != other.GetOperand().Length)
        {
            return false;
        }
        // Operands of equal length must match byte for byte.
        for (int i = 0; i < GetOperand().Length; i++)
        {
            if (GetOperand()[i] != other.GetOperand()[i])
            {
                return false;
            }
        }
        return true;
    }
}
