/*
 * Holds one entry as an operand, whose xdg() type and xdd() code set its binary layout, plus its
 * raw operand bytes. Read parses the operand, then sizes the bytes that follow from the type or,
 * for Variable types, from a length prefix kept at the front of OperandBytes. OperandWord records
 * the width of that kept prefix. Write emits the code, any needed length and the stored bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmRecord : EntryListBase
{
    /// <summary>
    /// Width of the length prefix held at the start of OperandBytes: 0, 1, or 2 for sprmTDefTable.
    /// Read adds it to the operand length, and Write writes no length of its own when it is
    /// nonzero.
    /// </summary>
    private short operandWord;
    private byte[] operandBytes;
    private SprmOperand operand;

    public short OperandWord
    {
        get { return operandWord; }
        set { operandWord = value; }
    }

    public byte[] OperandBytes
    {
        get { return operandBytes; }
        set { operandBytes = value; }
    }

    public SprmOperand Operand
    {
        get { return operand; }
        // Fixed-size types get 0 here.
        set
        {
            operand = value;
            OperandWord = 0;
            if (operand.xdg() == SprmOperand.SpraType.Variable)
            {
                OperandWord = 1;
                SprmEnum sprm = (SprmEnum)operand.xdd();
                if (sprm == SprmEnum.sprmPChgTabs)
                {
                    OperandWord = 1;
                }
                else if (sprm == SprmEnum.sprmTDefTable)
                {
                    OperandWord = 2;
                }
            }
        }
    }

    /// <summary>
    /// The final assignment leaves OperandWord at 0 whatever the setter chose.
    /// </summary>
    internal SprmRecord()
    {
        operand = new SprmOperand();
        Operand = new SprmOperand();
        operandBytes = null;
        operandWord = 0;
    }

    internal byte[] Data
    {
        get { return OperandBytes; }
        set { OperandBytes = value; }
    }

    /// <summary>
    /// Operand length plus 2, so OperandBytes must be set. For example, 3 bytes give 5, and Write
    /// subtracts the 2 again.
    /// </summary>
    internal short Size
    {
        get { return (short)(OperandBytes.Length + 2); }
    }

    /// <summary>
    /// ajpd ends as the operand length without its prefix. The type is only known after the operand
    /// is read below.
    /// </summary>
    protected override void Read(BinaryReader reader)
    {
        Operand.__n19581e27de7ced00ff1ce50b(reader);
        SprmOperand.SpraType type = Operand.xdg();
        switch (type)
        {
            case SprmOperand.SpraType.ToggleOperand:
            case SprmOperand.SpraType.Byte1:
                ajpd = 1;
                break;
            case SprmOperand.SpraType.Byte2:
            case SprmOperand.SpraType.Byte24:
            case SprmOperand.SpraType.Byte25:
                ajpd = 2;
                break;
            case SprmOperand.SpraType.Byte4:
                ajpd = 4;
                break;
            case SprmOperand.SpraType.Byte3:
                ajpd = 3;
                break;
            case SprmOperand.SpraType.Variable:
                SprmEnum sprm = (SprmEnum)Operand.xdd();
                switch (sprm)
                {
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmPTIstdInfo:
                        // Stepping back one byte re-reads the prefix into OperandBytes, which then
                        // holds ajpd + 1 bytes.
                        ajpd = SprmIO.hns(reader);
                        reader.BaseStream.Position -= 1L;
                        OperandWord = 1;
                        break;
                    case SprmEnum.sprmTDefTable:
                        // For example, a value of 10 gives ajpd 9. Stepping back two bytes keeps
                        // the prefix, so 11 bytes are read.
                        ajpd = SprmIO.hnu(reader) - 1;
                        reader.BaseStream.Position -= 2L;
                        OperandWord = 2;
                        break;
                    default:
                        // Other Variable codes use a single length byte, kept as the first of
                        // OperandBytes.
                        ajpd = reader.ReadByte();
                        reader.BaseStream.Position -= 1L;
                        OperandWord = 1;
                        break;
                }
                break;
        }
        OperandBytes = reader.ReadBytes(ajpd + OperandWord);
    }

    /// <summary>
    /// The xdd() code always goes out first through hns. For a fixed type with null OperandBytes,
    /// only the code is written.
    /// </summary>
    protected override void Write(BinaryWriter writer)
    {
        SprmEnum sprm = (SprmEnum)Operand.xdd();
        SprmIO.hns(writer, (int)sprm);
        SprmOperand.SpraType type = Operand.xdg();
        if (type == SprmOperand.SpraType.Variable)
        {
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
                    // A separate length byte is written only when OperandBytes does not already
                    // hold one; the listed codes carry their prefix inside OperandBytes.
                    if (OperandWord == 0)
                    {
                        SprmIO.hns(writer, Size - 2);
                    }
                    break;
            }
        }
        if (OperandBytes != null)
        {
            writer.Write(OperandBytes);
        }
    }

    /// <summary>
    /// Two records match when their xdd() codes agree and their bytes match one by one. The operand
    /// type is not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        SprmRecord other = obj as SprmRecord;
        if (other == null)
        {
            return false;
        }
        if (Operand.xdd() != other.Operand.xdd())
        {
            return false;
        }
        // If both records have null bytes, they count as equal; if exactly one does, they are
        // unequal.
        if (OperandBytes != null && other.OperandBytes != null)
        {
            if (OperandBytes.Length != other.OperandBytes.Length)
            {
                return false;
            }
            for (int i = 0; i < OperandBytes.Length; i++)
            {
                if (OperandBytes[i] != other.OperandBytes[i])
                {
                    return false;
                }
            }
            return true;
        }
        if (OperandBytes != null)
        {
            return false;
        }
        return other.OperandBytes == null;
    }
}
