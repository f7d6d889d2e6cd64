/*
 * Holds one sprm as a SprmInfo header plus raw operand bytes. ReadPayload lets the SprmInfo read
 * its own header, then chooses the operand length from the operand type; for variable types it
 * steps the stream back over the length prefix, so the prefix ends up at the start of the operand.
 * The value kept through SetOpcode is used as the count of those prefix bytes (0, 1 or 2) and is
 * added to the bytes read. WritePayload writes the sprm code and then the operand, adding a length
 * byte only when the operand carries no prefix. Equals compares sprm code and operand bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmRecord : RecordBase
{
    private short opcode;
    private byte[] operand;
    private int operandLength;
    private SprmInfo sprm;

    public short GetOpcode()
    {
        return opcode;
    }

    public void SetOpcode(short value)
    {
        opcode = value;
    }

    public byte[] GetOperand()
    {
        return operand;
    }

    public void SetOperand(byte[] value)
    {
        operand = value;
    }

    public SprmInfo GetSprm()
    {
        return sprm;
    }

    public void SetSprm(SprmInfo value)
    {
        sprm = value;
        // Non-variable types get a prefix count of 0, variable types 1, and sprmTDefTable 2.
        SetOpcode(0);
        if (sprm.xse() != SprmInfo.SpraType.Variable)
        {
            return;
        }

        SetOpcode(1);
        SprmEnum sprmEnum = (SprmEnum)sprm.xsb();
        if (sprmEnum == SprmEnum.sprmPChgTabs)
        {
            SetOpcode(1);
        }
        else if (sprmEnum == SprmEnum.sprmTDefTable)
        {
            SetOpcode(2);
        }
    }

    internal SprmRecord()
    {
        sprm = new SprmInfo();
        SetSprm(new SprmInfo());
        operand = null;
        // The prefix count is forced to 0 here, whatever SetSprm chose for the default SprmInfo.
        opcode = 0;
    }

    internal byte[] GetOperandBytes()
    {
        return GetOperand();
    }

    internal void SetOperandBytes(byte[] value)
    {
        SetOperand(value);
    }

    internal short GetSize()
    {
        // Adds 2 to the operand length, so a 5-byte operand gives 7; WritePayload subtracts the 2
        // again to recover the operand length.
        return (short)(GetOperand().Length + 2);
    }

    protected override void ReadPayload(BinaryReader reader)
    {
        GetSprm().__n5feceb66ffc86f38d952786c(reader);
        SprmInfo.SpraType spraType = GetSprm().xse();
        // Types not listed leave operandLength at its previous value.
        switch (spraType)
        {
            case SprmInfo.SpraType.ToggleOperand:
            case SprmInfo.SpraType.Byte1:
                operandLength = 1;
                break;
            case SprmInfo.SpraType.Byte2:
            case SprmInfo.SpraType.Byte24:
            case SprmInfo.SpraType.Byte25:
                operandLength = 2;
                break;
            case SprmInfo.SpraType.Byte4:
                operandLength = 4;
                break;
            case SprmInfo.SpraType.Byte3:
                operandLength = 3;
                break;
            case SprmInfo.SpraType.Variable:
                SprmEnum sprmEnum = (SprmEnum)GetSprm().xsb();
                switch (sprmEnum)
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
                        operandLength = BinaryHelper.htf(reader);
                        // Stepping back one byte makes the length byte part of the operand that is
                        // read below.
                        reader.BaseStream.Position -= 1L;
                        SetOpcode(1);
                        break;
                    case SprmEnum.sprmTDefTable:
                        // For sprmTDefTable the length is reduced by one and the stream steps back
                        // two bytes, so a value of 10 gives operandLength 9 and 9 + 2 = 11 bytes
                        // are read.
                        operandLength = BinaryHelper.hth(reader) - 1;
                        reader.BaseStream.Position -= 2L;
                        SetOpcode(2);
                        break;
                    default:
                        operandLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1L;
                        SetOpcode(1);
                        break;
                }
                break;
        }

        // With a one-byte prefix holding 4, this reads 4 + 1 = 5 bytes, the first being the length
        // itself.
        SetOperand(reader.ReadBytes(operandLength + GetOpcode()));
    }

    protected override void WritePayload(BinaryWriter writer)
    {
        SprmEnum value = (SprmEnum)GetSprm().xsb();
        BinaryHelper.htf(writer, (int)value);
        SprmInfo.SpraType spraType = GetSprm().xse();
        if (spraType == SprmInfo.SpraType.Variable)
        {
            switch (value)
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
                    // These sprms write no separate length because their prefix is already inside
                    // the operand.
                    break;
                default:
                    // A length byte is added only when the operand has no prefix; a 3-byte operand
                    // gives GetSize 5, so 3 is written.
                    if (GetOpcode() == 0)
                    {
                        BinaryHelper.htf(writer, GetSize() - 2);
                    }
                    break;
            }
        }

        // A null operand writes only the sprm code.
        if (GetOperand() != null)
        {
            writer.Write(GetOperand());
        }
    }

    public override bool Equals(object obj)
    {
        SprmRecord other = obj as SprmRecord;
        if (other == null)
        {
            return false;
        }

        if (GetSprm().xsb() != other.GetSprm().xsb())
        {
            return false;
        }

        // Two null operands count as equal, but a null operand never equals a non-null one.
        if (GetOperand() == null || other.GetOperand() == null)
        {
            return GetOperand() == null && other.GetOperand() == null;
        }

        if (GetOperand().Length != other.GetOperand().Length)
        {
            return false;
        }

        for (int num = 0; num < GetOperand().Length; num++)
        {
            if (GetOperand()[num] != other.GetOperand()[num])
            {
                return false;
            }
        }

        return true;
    }
}
