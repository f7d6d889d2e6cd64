/*
 * Holds one property modifier as a descriptor plus raw payload bytes. Reading parses the
 * descriptor first, then takes a value length chosen by the descriptor's type. For variable-length
 * types the length prefix stays inside Payload, and Operand records how many prefix bytes that is,
 * so WriteTo can emit Payload as it is. Equals looks only at the descriptor's ntt() value and the
 * payload bytes.
 */
using System.IO;

using Structures = LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmRecord : SerializableBase
{
    /// <summary>
    /// Number of length-prefix bytes kept at the front of Payload: 1 or 2 for variable-length
    /// types, and reset to 0 by the Descriptor setter otherwise.
    /// </summary>
    private short operand;
    private byte[] payload;
    /// <summary>
    /// Value length from the last read, not counting the prefix bytes that Operand covers.
    /// </summary>
    private int valueLength;
    private SprmDescriptor descriptor;

    internal SprmRecord()
    {
        descriptor = new SprmDescriptor();
        Descriptor = new SprmDescriptor();
        payload = null;
        // Cleared last, so a new record starts with no prefix bytes whatever the setter derived.
        operand = 0;
    }

    public short Operand
    {
        get
        {
            return operand;
        }
        set
        {
            operand = value;
        }
    }

    public byte[] Payload
    {
        get
        {
            return payload;
        }
        set
        {
            payload = value;
        }
    }

    /// <summary>
    /// Setting a descriptor recomputes Operand from its type: 0 for fixed-size types, 2 for
    /// variable sprmTDefTable, and 1 for any other variable type.
    /// </summary>
    public SprmDescriptor Descriptor
    {
        get
        {
            return descriptor;
        }
        set
        {
            descriptor = value;
            Operand = 0;
            if (descriptor.ntw() == SprmDescriptor.SpraType.Variable)
            {
                Operand = 1;
                Structures.SprmEnum @enum = (Structures.SprmEnum)descriptor.ntt();
                switch (@enum)
                {
                    case Structures.SprmEnum.sprmPChgTabs:
                        Operand = 1;
                        break;
                    case Structures.SprmEnum.sprmTDefTable:
                        Operand = 2;
                        break;
                }
            }
        }
    }

    internal byte[] Data
    {
        get
        {
            return Payload;
        }
        set
        {
            Payload = value;
        }
    }

    /// <summary>
    /// Payload length plus two; for example, a 5-byte payload gives 7. A null Payload makes this
    /// throw.
    /// </summary>
    internal short Size => (short)(Payload.Length + 2);

    protected override void ReadFrom(BinaryReader reader)
    {
        // Reads into the existing descriptor object rather than through the setter, so Operand is
        // not recomputed here and keeps its earlier value for fixed-size types.
        Descriptor.__n5feceb66ffc86f38d952786c(reader);
        SprmDescriptor.SpraType type = Descriptor.ntw();
        switch (type)
        {
            // Fixed-size types map straight to a byte count, and the toggle type takes one byte.
            case SprmDescriptor.SpraType.ToggleOperand:
            case SprmDescriptor.SpraType.Byte1:
                valueLength = 1;
                break;
            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
                valueLength = 2;
                break;
            case SprmDescriptor.SpraType.Byte3:
                valueLength = 3;
                break;
            case SprmDescriptor.SpraType.Byte4:
                valueLength = 4;
                break;
            case SprmDescriptor.SpraType.Variable:
                Structures.SprmEnum @enum = (Structures.SprmEnum)Descriptor.ntt();
                switch (@enum)
                {
                    case Structures.SprmEnum.sprmPChgTabs:
                    case Structures.SprmEnum.sprmPTIstdInfo:
                    case Structures.SprmEnum.sprmTTableBorders80:
                    case Structures.SprmEnum.sprmTTableBorders:
                    case Structures.SprmEnum.sprmTBrcTopCv:
                    case Structures.SprmEnum.sprmTBrcLeftCv:
                    case Structures.SprmEnum.sprmTBrcBottomCv:
                    case Structures.SprmEnum.sprmTBrcRightCv:
                    case Structures.SprmEnum.sprmTCellPaddingDefault:
                    case Structures.SprmEnum.sprmTDefTableShdRaw:
                        // Reads the length through BinaryHelper, then steps back one byte so the
                        // final ReadBytes starts at the prefix; Payload keeps that byte, and
                        // Operand 1 counts it.
                        valueLength = BinaryHelper.eso(reader);
                        reader.BaseStream.Position -= 1L;
                        Operand = 1;
                        break;
                    case Structures.SprmEnum.sprmTDefTable:
                        // The length is the BinaryHelper.esq value minus one, and the stream steps
                        // back two bytes so Payload starts with its two-byte prefix; for example,
                        // a read value of 10 gives valueLength 9 and ReadBytes of 9 + 2 = 11
                        // bytes.
                        valueLength = BinaryHelper.esq(reader) - 1;
                        reader.BaseStream.Position -= 2L;
                        Operand = 2;
                        break;
                    default:
                        // Any other variable modifier has a single length byte that is read and
                        // then re-read into Payload; for example, a length byte of 4 makes
                        // ReadBytes take 5 bytes.
                        valueLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1L;
                        Operand = 1;
                        break;
                }

                break;
        }

        // Takes the value bytes plus the Operand prefix bytes; at end of stream ReadBytes returns
        // fewer bytes instead of throwing.
        Payload = reader.ReadBytes(valueLength + Operand);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        // The modifier code is written first, then the payload.
        Structures.SprmEnum @enum = (Structures.SprmEnum)Descriptor.ntt();
        BinaryHelper.eso(writer, (int)@enum);
        SprmDescriptor.SpraType type = Descriptor.ntw();
        if (type == SprmDescriptor.SpraType.Variable)
        {
            // For these modifiers a read Payload already begins with its own length prefix, so no
            // length is added here.
            switch (@enum)
            {
                case Structures.SprmEnum.sprmTDefTable:
                case Structures.SprmEnum.sprmPChgTabs:
                case Structures.SprmEnum.sprmTTableBorders80:
                case Structures.SprmEnum.sprmTTableBorders:
                case Structures.SprmEnum.sprmTBrcLeftCv:
                case Structures.SprmEnum.sprmTBrcTopCv:
                case Structures.SprmEnum.sprmTBrcRightCv:
                case Structures.SprmEnum.sprmTBrcBottomCv:
                case Structures.SprmEnum.sprmTCellPaddingDefault:
                case Structures.SprmEnum.sprmTDefTableShdRaw:
                case Structures.SprmEnum.sprmPTIstdInfo:
                    break;
                default:
                    // Writes a length byte computed as Payload.Length, only when Payload holds
                    // only the value bytes (Operand is 0).
                    if (Operand == 0)
                    {
                        BinaryHelper.eso(writer, Size - 2);
                    }
                    break;
            }
        }

        if (Payload != null)
        {
            // Payload is written unchanged, including any prefix bytes that Operand counted when
            // it was read.
            writer.Write(Payload);
        }
    }

    /// <summary>
    /// Two records are equal when their descriptors give the same ntt() value and their payloads
    /// hold the same bytes, with two null payloads counting as equal; Operand is not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        SprmRecord other = obj as SprmRecord;
        if (other != null)
        {
            if (Descriptor.ntt() != other.Descriptor.ntt())
            {
                return false;
            }

            // Payloads are compared byte by byte only when both exist and their lengths match.
            if (Payload != null && other.Payload != null)
            {
                if (Payload.Length == other.Payload.Length)
                {
                    for (int i = 0; i < Payload.Length; i++)
                    {
                        if (Payload[i] != other.Payload[i])
                        {
                            return false;
                        }
                    }

                    return true;
                }

                return false;
            }

            if (Payload != null)
            {
                return false;
            }

            return other.Payload == null;
        }

        return false;
    }
}
