/*
 * Reads and writes one property operation: an encoded operation code followed by operand bytes
 * whose length depends on the operation's type. Read takes the operand length from the type or,
 * for variable-length operations, from a size prefix in the stream, then rewinds so that the
 * prefix is saved at the start of OperandData. Write emits the code, adds a length byte only for a
 * variable operation with no prefix stored, then writes OperandData unchanged. PrefixLength links
 * the two: it counts the size bytes held inside OperandData, and setting Operand resets it.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class PropertyReader : RecordBase
{
    private short prefixLength;
    private byte[] operandData;
    private int operandLength;
    private SprmOperation operand;

    public short PrefixLength
    {
        get { return prefixLength; }
        set { prefixLength = value; }
    }

    public byte[] OperandData
    {
        get { return operandData; }
        set { operandData = value; }
    }

    /// <summary>
    /// Assigning a new operation recomputes PrefixLength: 0 for fixed-size types, 1 for variable
    /// ones, and 2 for sprmTDefTable.
    /// </summary>
    public SprmOperation Operand
    {
        get { return operand; }
        set
        {
            operand = value;
            PrefixLength = 0;
            if (operand.znk() != SprmOperation.SpraType.Variable)
            {
                return;
            }
            PrefixLength = 1;
            SprmEnum sprm = (SprmEnum) operand.Encode();
            if (sprm == SprmEnum.sprmPChgTabs)
            {
                PrefixLength = 1;
            }
            else if (sprm == SprmEnum.sprmTDefTable)
            {
                PrefixLength = 2;
            }
        }
    }

    internal PropertyReader()
    {
        operand = new SprmOperation();
        // Going through the setter, and not only the field, sets PrefixLength from the new
        // operation's type.
        this.Operand = new SprmOperation();
        operandData = null;
        prefixLength = 0;
    }

    /// <summary>
    /// Alias of OperandData; both read and write the same array.
    /// </summary>
    internal byte[] Payload
    {
        get { return OperandData; }
        set { OperandData = value; }
    }

    /// <summary>
    /// OperandData.Length plus 2, for example 3 operand bytes give 5; Write subtracts the 2 again
    /// to get the length it emits.
    /// </summary>
    internal short TotalSize
    {
        get { return (short) (OperandData.Length + 2); }
    }

    protected override void Read(BinaryReader A_0)
    {
        // Operand.Read fills the existing operation in place and does not use the setter, so
        // PrefixLength changes below only in the variable branch.
        this.Operand.Read(A_0);
        SprmOperation.SpraType type = this.Operand.znk();
        switch (type)
        {
            case SprmOperation.SpraType.ToggleOperand:
            case SprmOperation.SpraType.Byte1:
                operandLength = 1;
                break;

            case SprmOperation.SpraType.Byte2:
            case SprmOperation.SpraType.Byte24:
            case SprmOperation.SpraType.Byte25:
                operandLength = 2;
                break;

            case SprmOperation.SpraType.Byte3:
                operandLength = 3;
                break;

            case SprmOperation.SpraType.Byte4:
                operandLength = 4;
                break;

            case SprmOperation.SpraType.Variable:
                SprmEnum sprm = (SprmEnum) this.Operand.Encode();
                switch (sprm)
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
                        // The size comes from BinaryHelper.hym, then the stream moves back one
                        // byte so that ReadBytes takes the prefix as well.
                        operandLength = BinaryHelper.hym(A_0);
                        A_0.BaseStream.Position -= 1L;
                        this.PrefixLength = 1;
                        break;

                    case SprmEnum.sprmTDefTable:
                        // The size comes from BinaryHelper.hyo minus one, and the rewind is two
                        // bytes; with a value of 10 that is 9 operand bytes plus the 2 prefix
                        // bytes, 11 in all.
                        operandLength = BinaryHelper.hyo(A_0) - 1;
                        A_0.BaseStream.Position -= 2L;
                        this.PrefixLength = 2;
                        break;

                    default:
                        // A single size byte, for example 5, gives 5 + 1 = 6 bytes read, with the
                        // first byte still holding 5.
                        operandLength = A_0.ReadByte();
                        A_0.BaseStream.Position -= 1L;
                        this.PrefixLength = 1;
                        break;
                }
                break;
        }
        // For variable types OperandData starts with the size prefix, which is why Write does not
        // add one again for these operations.
        OperandData = A_0.ReadBytes(operandLength + PrefixLength);
    }

    protected override void Write(BinaryWriter A_0)
    {
        SprmEnum sprm = (SprmEnum) this.Operand.Encode();
        BinaryHelper.hym(A_0, (int) sprm);
        SprmOperation.SpraType type = this.Operand.znk();
        if (type == SprmOperation.SpraType.Variable)
        {
            // The listed operations add no length here and rely on the prefix that Read kept
            // inside OperandData.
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
                    // A length is added only when no prefix is stored, as after setting Operand to
                    // a fixed-size type and building OperandData by hand.
                    if (this.PrefixLength == 0)
                    {
                        BinaryHelper.hym(A_0, this.TotalSize - 2);
                    }
                    break;
            }
        }
        if (this.OperandData != null)
        {
            A_0.Write(this.OperandData);
        }
    }

    public override bool Equals(object A_0)
    {
        PropertyReader other = A_0 as PropertyReader;
        if (other == null)
        {
            return false;
        }
        if (Operand.Encode() != other.Operand.Encode())
        {
            return false;
        }
        if (OperandData == null || other.OperandData == null)
        {
            // A missing payload equals only another missing payload.
            return OperandData == null && other.OperandData == null;
        }
        if (OperandData.Length != other.OperandData.Length)
        {
            return false;
        }
        // Byte-by-byte comparison; PrefixLength is not compared, so equality depends only on the
        // encoded operation and its bytes.
        for (int i = 0; i < OperandData.Length; i++)
        {
            if (OperandData[i] != other.OperandData[i])
            {
                return false;
            }
        }
        return true;
    }
}
