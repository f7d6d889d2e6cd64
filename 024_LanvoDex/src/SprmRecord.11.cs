/*
 * Holds one Word sprm, an operand followed by its raw operand bytes, and moves it to and from a
 * stream. Read takes the operand first, then uses its type to decide how many bytes to keep; for
 * variable operands the sprm code also decides this, and the kept bytes include the length prefix.
 * Write emits the sprm code, in some cases a computed length, then the stored payload. Equals
 * compares sprm code and payload bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmRecord : RecordBase
{
    internal short prefixLength;

    internal byte[] payload;

    internal int length;

    internal SprmOperand operand;

    public short PrefixLength
    {
        get
        {
            return prefixLength;
        }
        set
        {
            prefixLength = value;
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

    public SprmOperand Operand
    {
        get
        {
            return operand;
        }
        set
        {
            operand = value;
            // Only variable operands get a prefix: 2 bytes for sprmTDefTable and 1 for every other
            // sprm code, while fixed types keep 0.
            PrefixLength = 0;
            if (SprmOperand.SpraType.Variable == operand.xck())
            {
                PrefixLength = 1;
                SprmEnum sprm = (SprmEnum)operand.xch();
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
    }

    internal SprmRecord()
    {
        operand = new SprmOperand();
        Operand = new SprmOperand();
        payload = null;
        // Resets the prefix that the Operand setter just computed, so a new record starts with
        // PrefixLength 0.
        prefixLength = 0;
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

    internal short ByteLength
    {
        get
        {
            // Adds 2 to the payload length, and a null Payload throws here; Write subtracts the 2
            // again to get the bare payload length.
            return (short)(Payload.Length + 2);
        }
    }

    protected override void Read(BinaryReader reader)
    {
        SprmEnum sprm;
        // The operand is read into the existing SprmOperand instance, so the Operand setter does
        // not run and PrefixLength is not recomputed here.
        Operand.__n19581e27de7ced00ff1ce50b(reader);
        SprmOperand.SpraType type = Operand.xck();
        switch (type)
        {
            case SprmOperand.SpraType.ToggleOperand:
            case SprmOperand.SpraType.Byte1:
                length = 1;
                break;
            case SprmOperand.SpraType.Byte2:
            case SprmOperand.SpraType.Byte24:
            case SprmOperand.SpraType.Byte25:
                length = 2;
                break;
            case SprmOperand.SpraType.Byte4:
                length = 4;
                break;
            case SprmOperand.SpraType.Byte3:
                length = 3;
                break;
            case SprmOperand.SpraType.Variable:
                sprm = (SprmEnum)Operand.xch();
                switch (sprm)
                {
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmTDefTableShdRaw:
                        // The stream is rewound one byte after the length is read so the prefix
                        // stays in the payload; a value of 3 leads to reading 4 bytes.
                        length = BinaryHelper.hoc(reader);
                        reader.BaseStream.Position -= 1;
                        PrefixLength = 1;
                        break;
                    case SprmEnum.sprmTDefTable:
                        // The value read is reduced by 1 and the stream rewound two bytes; a value
                        // of 10 gives length 9 and a payload of 11 bytes, prefix included.
                        length = BinaryHelper.hoe(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        PrefixLength = 2;
                        break;
                    default:
                        length = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        PrefixLength = 1;
                        break;
                }

                break;
            // Other types leave length and PrefixLength at their current values, which are zero on
            // a new record.
            default:
                break;
        }

        Payload = reader.ReadBytes(length + PrefixLength);
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmEnum sprm = (SprmEnum)Operand.xch();
        BinaryHelper.hoc(writer, (int)sprm);
        SprmOperand.SpraType type = Operand.xck();
        if (type == SprmOperand.SpraType.Variable)
        {
            // Read and the Operand setter give variable operands a nonzero prefix, so this length
            // is written only when PrefixLength was later set to 0 and the sprm is not one of the
            // listed codes.
            if (PrefixLength == 0 && !(SprmEnum.sprmTDefTable == sprm || SprmEnum.sprmPChgTabs == sprm || SprmEnum.sprmTTableBorders80 == sprm || SprmEnum.sprmTTableBorders == sprm || SprmEnum.sprmTBrcLeftCv == sprm || SprmEnum.sprmTBrcTopCv == sprm || SprmEnum.sprmTBrcRightCv == sprm || SprmEnum.sprmTBrcBottomCv == sprm || SprmEnum.sprmTCellPaddingDefault == sprm || SprmEnum.sprmTDefTableShdRaw == sprm || SprmEnum.sprmPTIstdInfo == sprm))
            {
                BinaryHelper.hoc(writer, ByteLength - 2);
            }
        }

        if (Payload != null)
        {
            writer.Write(Payload);
        }
    }

    public override bool Equals(object obj)
    {
        SprmRecord other = obj as SprmRecord;
        if (other != null)
        {
            if (Operand.xch() == other.Operand.xch())
            {
                // A non-null Payload against a null one falls through to false, and two null
                // payloads with equal codes count as equal.
                if (Payload != null)
                {
                    if (other.Payload != null)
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
                }
                else
                {
                    return other.Payload == null;
                }
            }
        }

        return false;
    }
}
