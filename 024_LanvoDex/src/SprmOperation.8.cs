/*
 * Holds one property-modifier operation: a SprmValue header and the raw operand bytes that follow
 * it. ReadFrom lets the header read itself and then picks how many operand bytes follow from the
 * header's operand type. For variable-length operands it rewinds over the length prefix, so the
 * stored operand keeps that prefix. operandSize records how many prefix bytes the operand holds,
 * and WriteTo uses it to decide whether a separate length must be written. Equals compares the
 * code and the operand bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmOperation : RecordBase
{
    /// <summary>
    /// Number of length-prefix bytes at the start of operand: 0 for fixed-size operands, 2 for
    /// sprmTDefTable, and 1 for other variable codes.
    /// </summary>
    private short operandSize;
    private byte[] operand;
    /// <summary>
    /// Count of operand bytes beyond the prefix, worked out during ReadFrom.
    /// </summary>
    private int extraLength;
    private SprmValue sprm;

    [global::System.Runtime.CompilerServices.SpecialName]
    public short GetOperandSize()
    {
        return operandSize;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetOperandSize(short value)
    {
        operandSize = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public byte[] GetOperand()
    {
        return operand;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetOperand(byte[] value)
    {
        operand = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public SprmValue GetSprm()
    {
        return sprm;
    }

    /// <summary>
    /// Setting the header also resets operandSize to match it, so call this before SetOperandSize
    /// when both are needed. The sprmPChgTabs branch leaves the size at 1, the same as other
    /// variable codes.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetSprm(SprmValue value)
    {
        sprm = value;
        SetOperandSize((short)0);
        if (sprm.rlh() != SprmValue.SpraType.Variable)
        {
            return;
        }
        SetOperandSize((short)1);
        SprmEnum code = (SprmEnum)sprm.rle();
        if (code == SprmEnum.sprmPChgTabs)
        {
            SetOperandSize((short)1);
        }
        else if (code == SprmEnum.sprmTDefTable)
        {
            SetOperandSize((short)2);
        }
    }

    internal SprmOperation()
    {
        // SetSprm replaces this field at once, and the operandSize it sets is cleared again below,
        // so a new instance starts with no operand and a prefix size of zero.
        sprm = new SprmValue();
        SetSprm(new SprmValue());
        operand = null;
        operandSize = 0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetOperandData()
    {
        return GetOperand();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetOperandData(byte[] value)
    {
        SetOperand(value);
    }

    /// <summary>
    /// Returns the operand length plus two. It dereferences the operand, so an operand must be set
    /// before calling it.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal short GetTotalSize()
    {
        return (short)(GetOperand().Length + 2);
    }

    protected override void ReadFrom(BinaryReader reader)
    {
        GetSprm().__n19581e27de7ced00ff1ce50b(reader);
        SprmValue.SpraType type = GetSprm().rlh();
        switch (type)
        {
            case SprmValue.SpraType.ToggleOperand:
            case SprmValue.SpraType.Byte1:
                extraLength = 1;
                break;
            case SprmValue.SpraType.Byte2:
            case SprmValue.SpraType.Byte24:
            case SprmValue.SpraType.Byte25:
                extraLength = 2;
                break;
            case SprmValue.SpraType.Byte4:
                extraLength = 4;
                break;
            case SprmValue.SpraType.Byte3:
                extraLength = 3;
                break;
            case SprmValue.SpraType.Variable:
                SprmEnum code = (SprmEnum)GetSprm().rle();
                switch (code)
                {
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmTCellPaddingDefault:
                        // For these codes the length is read and the stream is stepped back one
                        // byte, so the final read takes the prefix byte plus extraLength bytes.
                        extraLength = BinaryHelper.fik(reader);
                        reader.BaseStream.Position -= 1L;
                        SetOperandSize((short)1);
                        break;
                    case SprmEnum.sprmTDefTable:
                        // The stream is stepped back two bytes over this length, and the length
                        // counts one more than the bytes after the prefix. For a length of 10,
                        // extraLength is 9 and 9 + 2 = 11 bytes are read, prefix included.
                        extraLength = BinaryHelper.fim(reader) - 1;
                        reader.BaseStream.Position -= 2L;
                        SetOperandSize((short)2);
                        break;
                    default:
                        // Other variable codes take their length from one raw byte, which is
                        // rewound so that it stays in the operand.
                        extraLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1L;
                        SetOperandSize((short)1);
                        break;
                }
                break;
        }
        // For fixed types, operandSize is whatever was set before reading (zero on a new
        // instance), so only extraLength bytes are taken.
        SetOperand(reader.ReadBytes(extraLength + GetOperandSize()));
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        // The code is written first, then the operand exactly as stored.
        SprmEnum code = (SprmEnum)GetSprm().rle();
        BinaryHelper.fik(writer, (int)code);
        SprmValue.SpraType type = GetSprm().rlh();
        if (type == SprmValue.SpraType.Variable)
        {
            switch (code)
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
                    // A length is written only for variable codes whose operand carries no prefix
                    // of its own, and GetTotalSize() - 2 equals the operand length. For the listed
                    // codes, and for operands read from a stream, the prefix is already inside the
                    // operand bytes.
                    if (GetOperandSize() == 0)
                    {
                        BinaryHelper.fik(writer, GetTotalSize() - 2);
                    }
                    break;
            }
        }
        // A null operand writes nothing after the code.
        if (GetOperand() != null)
        {
            writer.Write(GetOperand());
        }
    }

    public override bool Equals(object obj)
    {
        SprmOperation other = obj as SprmOperation;
        if (other == null)
        {
            return false;
        }
        if (GetSprm().rle() != other.GetSprm().rle())
        {
            return false;
        }
        // Two null operands count as equal, while a null operand against a set one does not.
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
