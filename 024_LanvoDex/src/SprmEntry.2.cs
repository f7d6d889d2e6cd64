/*
 * Reads and writes one sprm: a SprmDescriptor followed by an operand whose size comes from the
 * descriptor's SpraType. Opcode here counts the length-prefix bytes kept inside Operand: 0 for
 * fixed types, 1 for most Variable ones, and 2 for sprmTDefTable. The Descriptor setter and Read
 * both set that count. Write relies on it to send the stored prefix as part of Operand instead of
 * adding a new one.
 */
using System.IO;

using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmEntry : RecordBase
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
            // Assigning a descriptor recomputes Opcode, so an Opcode set by hand is overwritten
            // whenever Descriptor changes.
            descriptor = value;
            Opcode = 0;
            if (descriptor.ztj() != SprmDescriptor.SpraType.Variable)
            {
                return;
            }

            Opcode = 1;
            SprmEnum sprm = (SprmEnum)descriptor.ztg();
            if (sprm == SprmEnum.sprmTDefTable)
            {
                Opcode = 2;
            }
        }
    }

    internal SprmEntry()
    {
        descriptor = new SprmDescriptor();
        // Going through the setter runs its Opcode logic on a default descriptor, and the
        // assignment below then forces the count back to 0.
        Descriptor = new SprmDescriptor();
        operand = null;
        opcode = 0;
    }

    internal byte[] Data
    {
        get { return Operand; }
        set { Operand = value; }
    }

    internal short Size
    {
        // This is two more than the operand length; Write subtracts the 2 again to get the length
        // byte it emits.
        get { return (short)(Operand.Length + 2); }
    }

    protected override void Read(BinaryReader reader)
    {
        Descriptor.__n5feceb66ffc86f38d952786c(reader);
        switch (Descriptor.ztj())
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
                switch ((SprmEnum)Descriptor.ztg())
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
                        operandLength = BinaryHelper.icx(reader);
                        // Stepping back one byte makes the length byte that was just read the
                        // first byte of Operand.
                        reader.BaseStream.Position -= 1;
                        Opcode = 1;
                        break;
                    case SprmEnum.sprmTDefTable:
                        // The read value minus 1 becomes operandLength, and the stream goes back
                        // two bytes. With Opcode 2 the final read takes value + 1 bytes, so a
                        // value of 10 gives 9 + 2 = 11 bytes, starting at the rewound position.
                        operandLength = BinaryHelper.icz(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        Opcode = 2;
                        break;
                    default:
                        // For example, a length byte of 5 gives operandLength 5; the rewind keeps
                        // that byte, and the final read takes 6 bytes: the prefix plus 5 data
                        // bytes.
                        operandLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        Opcode = 1;
                        break;
                }
                break;
        }

        // Fixed types leave Opcode unchanged, so it adds whatever count it already held, which is
        // 0 on an entry from the constructor.
        Operand = reader.ReadBytes(operandLength + Opcode);
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmEnum sprm = (SprmEnum)Descriptor.ztg();
        BinaryHelper.icx(writer, (int)sprm);
        SprmDescriptor.SpraType type = Descriptor.ztj();
        if (type == SprmDescriptor.SpraType.Variable)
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
                    // These types already carry their length prefix inside Operand, so nothing
                    // extra is written.
                    break;
                default:
                    // A separate length byte equal to Operand.Length (Size - 2) is written only
                    // when Opcode is 0, meaning Operand holds no prefix of its own.
                    if (Opcode == 0)
                    {
                        BinaryHelper.icx(writer, Size - 2);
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
        SprmEntry other = obj as SprmEntry;
        if (other == null)
        {
            return false;
        }

        if (Descriptor.ztg() != other.Descriptor.ztg())
        {
            return false;
        }

        if (Operand == null || other.Operand == null)
        {
            // Two null operands count as equal; one null and one non-null do not.
            return Operand == null && other.Operand == null;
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
