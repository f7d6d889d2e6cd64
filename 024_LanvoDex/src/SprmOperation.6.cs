/*
 * Reads and writes one sprm entry: a descriptor followed by an operand whose length depends on the
 * descriptor's type. Opcode counts how many length-prefix bytes are kept at the start of Operand,
 * so Read stores those bytes inside Operand. Write adds a prefix of its own only for a
 * variable-length sprm outside the listed set whose Opcode is 0. Setting Descriptor recomputes
 * Opcode from the new descriptor.
 */
using System.IO;

using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmOperation : RecordBase
{
    private short opcode;
    private byte[] operand;
    private int operandLength;
    private SprmDescriptor descriptor;

    public short Opcode
    {
        get { return opcode; }
        set { opcode = value; }
    }

    public byte[] Operand
    {
        get { return operand; }
        set { operand = value; }
    }

    public SprmDescriptor Descriptor
    {
        get { return descriptor; }
        set
        {
            descriptor = value;
            // Opcode is reset first so that fixed-size types end at 0; only the Variable type gets
            // a prefix count, 2 for sprmTDefTable and 1 for every other sprm.
            Opcode = 0;
            switch (descriptor.xcf())
            {
                case SprmDescriptor.SpraType.Variable:
                    SprmEnum sprm = (SprmEnum)descriptor.xcc();
                    switch (sprm)
                    {
                        case SprmEnum.sprmPChgTabs:
                            Opcode = 1;
                            break;
                        case SprmEnum.sprmTDefTable:
                            Opcode = 2;
                            break;
                        default:
                            Opcode = 1;
                            break;
                    }
                    break;
            }
        }
    }

    internal SprmOperation()
    {
        descriptor = new SprmDescriptor();
        // Assigning through the property runs the setter against the new descriptor; the following
        // lines then clear operand and opcode, so a fresh instance starts with Opcode 0 whatever
        // the setter chose.
        Descriptor = new SprmDescriptor();
        operand = null;
        opcode = 0;
    }

    internal byte[] OperandBytes
    {
        get { return Operand; }
    }

    internal void LoadOperand(byte[] value)
    {
        Operand = value;
    }

    internal short ComputeSize
    {
        // Operand length plus two; Write subtracts the two again, so a 5-byte Operand gives 7 here
        // and a written prefix of 5.
        get { return (short)(Operand.Length + 2); }
    }

    protected override void Read(BinaryReader reader)
    {
        Descriptor.__n5feceb66ffc86f38d952786c(reader);
        switch (Descriptor.xcf())
        {
            case SprmDescriptor.SpraType.ToggleOperand:
            case SprmDescriptor.SpraType.Byte1:
                operandLength = 1;
                break;
            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
                operandLength = 2;
                break;
            case SprmDescriptor.SpraType.Byte3:
                operandLength = 3;
                break;
            case SprmDescriptor.SpraType.Byte4:
                operandLength = 4;
                break;
            case SprmDescriptor.SpraType.Variable:
                SprmEnum sprm = (SprmEnum)Descriptor.xcc();
                switch (sprm)
                {
                    case SprmEnum.sprmTDefTable:
                        // The length is the read value minus one, and the stream moves back two
                        // bytes so that, with Opcode 2, those two bytes are read again as the
                        // start of Operand; a read value of 10 gives operandLength 9 and an
                        // 11-byte Operand.
                        operandLength = BinaryHelper.hnp(reader) - 1;
                        reader.BaseStream.Position -= 2L;
                        Opcode = 2;
                        break;
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmTCellPaddingDefault:
                        // After the length is read the stream steps back one byte and Opcode
                        // becomes 1, so Operand is read from one byte earlier and holds
                        // operandLength + 1 bytes.
                        operandLength = BinaryHelper.hnn(reader);
                        reader.BaseStream.Position -= 1L;
                        Opcode = 1;
                        break;
                    default:
                        // A one-byte length: with the step back and Opcode 1, a length byte of 6
                        // gives a 7-byte Operand whose first byte is that 6.
                        operandLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1L;
                        Opcode = 1;
                        break;
                }
                break;
        }
        Operand = reader.ReadBytes(operandLength + Opcode);
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmEnum sprm = (SprmEnum)Descriptor.xcc();
        BinaryHelper.hnn(writer, (int)sprm);
        SprmDescriptor.SpraType type = Descriptor.xcf();
        if (type == SprmDescriptor.SpraType.Variable)
        {
            switch (sprm)
            {
                case SprmEnum.sprmTDefTable:
                case SprmEnum.sprmTTableBorders:
                case SprmEnum.sprmTTableBorders80:
                case SprmEnum.sprmPChgTabs:
                case SprmEnum.sprmTDefTableShdRaw:
                case SprmEnum.sprmTBrcLeftCv:
                case SprmEnum.sprmTBrcRightCv:
                case SprmEnum.sprmTBrcTopCv:
                case SprmEnum.sprmTBrcBottomCv:
                case SprmEnum.sprmPTIstdInfo:
                case SprmEnum.sprmTCellPaddingDefault:
                    break;
                default:
                    // Opcode 0 means Operand holds no prefix, so its length is written first; the
                    // sprms listed above get no added prefix because Read keeps theirs inside
                    // Operand.
                    if (Opcode == 0)
                    {
                        BinaryHelper.hnn(writer, ComputeSize - 2);
                    }
                    break;
            }
        }
        if (Operand != null)
        {
            writer.Write(Operand);
        }
    }

    public override bool Equals(object obj)
    {
        SprmOperation other = obj as SprmOperation;
        if (other == null)
        {
            return false;
        }
        // Only the sprm number and the operand bytes decide equality; Opcode and operandLength are
        // not compared.
        if (Descriptor.xcc() != other.Descriptor.xcc())
        {
            return false;
        }
        if (Operand == null)
        {
            return other.Operand == null;
        }
        if (other.Operand == null)
        {
            return false;
        }
        if (Operand.Length != other.Operand.Length)
        {
            return false;
        }
        for (int i = 0; i < Operand.Length; i++)
        {
            if (Operand[i] != other.Operand[i])
            {
                return false;
            }
        }
        return true;
    }
}
