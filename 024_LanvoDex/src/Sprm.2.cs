/*
 * Reads and writes one property modifier whose operand length depends on the descriptor's type.
 * Fixed types take one to four bytes, while variable types carry a length prefix that stays inside
 * Operand. Opcode counts how many prefix bytes Operand holds, and Write uses it to decide whether
 * to emit a separate length. Equality compares the aagf value and the operand bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class Sprm : RecordBase
{
    private short m_Cb;
    private byte[] m_ArrPsp;
    private int m_Param;
    private SprmDescriptor m_Descriptor;

    public short Opcode
    {
        get
        {
            return m_Cb;
        }
        set
        {
            m_Cb = value;
        }
    }

    public byte[] Operand
    {
        get
        {
            return m_ArrPsp;
        }
        set
        {
            m_ArrPsp = value;
        }
    }

    public SprmDescriptor Descriptor
    {
        get
        {
            return m_Descriptor;
        }
        set
        {
            m_Descriptor = value;
            // Assigning a descriptor recomputes the prefix count: zero for non-variable types, two
            // for sprmTDefTable and one for other variable types.
            Opcode = 0;
            if (m_Descriptor.aagi() != SprmDescriptor.SpraType.Variable)
            {
                return;
            }

            Opcode = 1;
            SprmEnum sgc = (SprmEnum)m_Descriptor.aagf();
            if (sgc == SprmEnum.sprmPChgTabs)
            {
                Opcode = 1;
                return;
            }

            if (sgc == SprmEnum.sprmTDefTable)
            {
                Opcode = 2;
            }
        }
    }

    internal Sprm()
    {
        m_Descriptor = new SprmDescriptor();
        Descriptor = new SprmDescriptor();
        m_ArrPsp = null;
        // This resets Opcode after the setter above may have set it, so a new instance starts with
        // no prefix bytes.
        m_Cb = 0;
    }

    internal byte[] OperandBytes
    {
        get
        {
            return Operand;
        }
        set
        {
            Operand = value;
        }
    }

    internal short TotalSize
    {
        get
        {
            // This counts two bytes beyond the operand, and Write subtracts them again to get the
            // length it emits.
            return (short)(Operand.Length + 2);
        }
    }

    protected override void Read(BinaryReader reader)
    {
        // This reads into the existing descriptor instead of going through the setter, so Opcode
        // is not recomputed. For fixed types it keeps its current value, which is zero on a new
        // instance.
        Descriptor.__n5feceb66ffc86f38d952786c(reader);
        SprmDescriptor.SpraType spraType = Descriptor.aagi();
        switch (spraType)
        {
            case SprmDescriptor.SpraType.ToggleOperand:
            case SprmDescriptor.SpraType.Byte1:
                m_Param = 1;
                break;
            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
                m_Param = 2;
                break;
            case SprmDescriptor.SpraType.Byte3:
                m_Param = 3;
                break;
            case SprmDescriptor.SpraType.Byte4:
                m_Param = 4;
                break;
            case SprmDescriptor.SpraType.Variable:
                {
                    SprmEnum sgc = (SprmEnum)Descriptor.aagf();
                    switch (sgc)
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
                            m_Param = BinaryHelper.isc(reader);
                            reader.BaseStream.Position -= 1L;
                            Opcode = 1;
                            break;
                        case SprmEnum.sprmTDefTable:
                            // The length is the prefix value minus one, and the stream moves back
                            // two bytes. A value of 10 gives m_Param 9 and Opcode 2, so 11 bytes
                            // are read.
                            m_Param = BinaryHelper.ise(reader) - 1;
                            reader.BaseStream.Position -= 2L;
                            Opcode = 2;
                            break;
                        default:
                            // A prefix byte of 5 gives m_Param 5. After rewinding one byte with
                            // Opcode 1, six bytes are read: the prefix plus five data bytes.
                            m_Param = reader.ReadByte();
                            reader.BaseStream.Position -= 1L;
                            Opcode = 1;
                            break;
                    }

                    break;
                }
        }

        // Types outside the switch leave m_Param unchanged, which is zero on a new instance.
        Operand = reader.ReadBytes(m_Param + Opcode);
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmEnum sgc = (SprmEnum)Descriptor.aagf();
        BinaryHelper.isc(writer, (int)sgc);
        SprmDescriptor.SpraType spraType = Descriptor.aagi();
        if (spraType == SprmDescriptor.SpraType.Variable)
        {
            switch (sgc)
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
                    // These opcodes never get a separate length here and rely on the operand bytes
                    // to carry any prefix.
                    break;
                default:
                    if (Opcode == 0)
                    {
                        // A variable operand gets a prefix equal to Operand.Length only when it
                        // holds no prefix of its own (Opcode 0).
                        BinaryHelper.isc(writer, TotalSize - 2);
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
        Sprm other = obj as Sprm;
        if (other == null)
        {
            return false;
        }

        // Opcode and the descriptor type are not compared. Two modifiers match on the aagf value
        // and identical operand bytes, and two null operands count as equal.
        if (Descriptor.aagf() != other.Descriptor.aagf())
        {
            return false;
        }

        if (Operand == null || other.Operand == null)
        {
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
