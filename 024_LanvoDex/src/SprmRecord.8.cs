/// <summary>
/// Holds one sprm as an operand, which carries the code and the operand type, plus the raw payload
/// bytes. Read works out from the operand type how many bytes follow. For variable-length sprms it
/// reads the length prefix, steps back, keeps the prefix inside the payload and records the prefix
/// size in Opcode. Write emits the code, adds a length prefix only when the payload holds none, and
/// then writes the payload.
/// </summary>
internal class SprmRecord : RecordBase {
    /// <summary>
    /// Read adds this value to the number of bytes it reads: 1 or 2 for variable operands. 0 means
    /// the payload holds no length prefix.
    /// </summary>
    private short opcode;
    private byte[] payload;
    /// <summary>
    /// Operand byte count worked out by Read, not counting any prefix bytes.
    /// </summary>
    private int operandLength;
    private SprmOperand operand;

    [System.Runtime.CompilerServices.SpecialName]
    public short Opcode()
    {
        return opcode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Opcode(short A_0)
    {
        opcode = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Payload()
    {
        return payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Payload(byte[] A_0)
    {
        payload = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SprmOperand Operand()
    {
        return operand;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Operand(SprmOperand A_0)
    {
        operand = A_0;
        // Setting an operand resets Opcode: 0 for fixed-size types, 1 for variable types, and 2
        // when the code is sprmTDefTable.
        Opcode((short)0);
        if (SprmOperand.SpraType.Variable != operand.OperandType())
        {
            return;
        }

        Opcode((short)1);
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)operand.Code();
        if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs)
        {
            Opcode((short)1);
        }
        else if (sprm == LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable)
        {
            Opcode((short)2);
        }
    }

    internal SprmRecord()
    {
        operand = new SprmOperand();
        Operand(new SprmOperand());
        payload = null;
        // This runs after the Operand call, so a new record starts with Opcode 0 whatever the
        // setter chose.
        opcode = 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] Data()
    {
        return Payload();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Data(byte[] A_0)
    {
        Payload(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short Size()
    {
        // Adds 2 to the payload length, so Payload must not be null, and it is null on a new
        // record. Write subtracts the 2 again to get back the payload length.
        return (short)(Payload().Length + 2);
    }

    protected override void Read(System.IO.BinaryReader A_0)
    {
        Operand().Read(A_0);
        SprmOperand.SpraType type = Operand().OperandType();
        switch (type)
        {
            case SprmOperand.SpraType.ToggleOperand:
            case SprmOperand.SpraType.Byte1:
                operandLength = 1;
                break;
            case SprmOperand.SpraType.Byte2:
            case SprmOperand.SpraType.Byte24:
            case SprmOperand.SpraType.Byte25:
                operandLength = 2;
                break;
            case SprmOperand.SpraType.Byte3:
                operandLength = 3;
                break;
            case SprmOperand.SpraType.Byte4:
                operandLength = 4;
                break;
            case SprmOperand.SpraType.Variable:
            {
                LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)Operand().Code();
                switch (sprm)
                {
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
                        // The 16-bit prefix is read, then the stream steps back two bytes so the
                        // prefix is read again as part of the payload. Example: a prefix of 10
                        // gives operandLength 9 and Opcode 2, so 11 bytes are read.
                        operandLength = SprmIo.ReadInt16(A_0) - 1;
                        A_0.BaseStream.Position -= 2L;
                        Opcode((short)2);
                        break;
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault:
                        // After the one-byte step back, the payload is the prefix plus that many
                        // bytes. Example: a prefix of 5 reads 6 bytes.
                        operandLength = SprmIo.Read(A_0);
                        A_0.BaseStream.Position -= 1L;
                        Opcode((short)1);
                        break;
                    default:
                        // Other variable sprms take their prefix from a plain ReadByte, which
                        // gives 0 to 255 operand bytes plus the prefix itself.
                        operandLength = A_0.ReadByte();
                        A_0.BaseStream.Position -= 1L;
                        Opcode((short)1);
                        break;
                }
                break;
            }
        }

        // BinaryReader.ReadBytes returns fewer bytes instead of throwing when the stream ends
        // early, so the payload can come out short.
        Payload(A_0.ReadBytes(operandLength + Opcode()));
    }

    protected override void Write(System.IO.BinaryWriter A_0)
    {
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)Operand().Code();
        SprmIo.Write(A_0, (int)sprm);
        SprmOperand.SpraType type = Operand().OperandType();
        if (type == SprmOperand.SpraType.Variable)
        {
            // For the listed codes, and for other variable codes when Opcode is not 0, the length
            // prefix is already at the front of the payload, so nothing extra is written. A record
            // read from a stream has Opcode 1 or 2 here.
            switch (sprm)
            {
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo:
                    break;
                default:
                    if (Opcode() == 0)
                    {
                        // Writes the payload length as the prefix when the payload has none.
                        // Example: a 4-byte payload with Opcode 0 gets 4 written first, then its 4
                        // bytes.
                        SprmIo.Write(A_0, Size() - 2);
                    }
                    break;
            }
        }

        if (Payload() != null)
        {
            A_0.Write(Payload());
        }
    }

    public override bool Equals(object A_0)
    {
        // Operand type and Opcode play no part in the comparison. Records match when their codes
        // match and their payloads are both null or hold the same bytes in the same order.
        SprmRecord other = A_0 as SprmRecord;
        if (other == null)
        {
            return false;
        }

        if (Operand().Code() != other.Operand().Code())
        {
            return false;
        }

        if (Payload() == null || other.Payload() == null)
        {
            if (Payload() != null)
            {
                return false;
            }

            return other.Payload() == null;
        }

        if (Payload().Length != other.Payload().Length)
        {
            return false;
        }

        for (int index = 0; index < Payload().Length; index++)
        {
            if (Payload()[index] != other.Payload()[index])
            {
                return false;
            }
        }

        return true;
    }
}
