/*
 * Holds a SprmRecord: a Descriptor plus the raw bytes in Data. Deserialize sets up Descriptor from
 * the reader, then takes the operand length from its SpraType: one to four bytes for fixed types,
 * or a length found in the stream for Variable ones. It reads the operand together with any prefix
 * into Data. Serialize passes the descriptor code to sprḔ.ᜀ, adds a length only for some Variable
 * records without a kept prefix, and then writes Data unchanged.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmRecord : spr័
{
    private short prefixSize;

    private byte[] data;

    private int operandSize;

    public short PrefixSize
    {
        get { return prefixSize; }
        set { prefixSize = value; }
    }

    public byte[] Data
    {
        get { return data; }
        set { data = value; }
    }

    public kr Descriptor
    {
        get { return descriptor; }
        set
        {
            // PrefixSize becomes 0 for non-Variable types and 1 for Variable ones, rising to 2
            // only for sprmTDefTable; the sprmPChgTabs branch keeps 1.
            descriptor = value;
            PrefixSize = 0;
            if (descriptor.ᜁ() != kr.SpraType.Variable)
            {
                return;
            }

            PrefixSize = 1;
            SprmEnum sprm = (SprmEnum)descriptor.ᜀ();
            if (sprm == SprmEnum.sprmPChgTabs)
            {
                PrefixSize = 1;
            }
            else if (sprm == SprmEnum.sprmTDefTable)
            {
                PrefixSize = 2;
            }
        }
    }

    private kr descriptor = new kr();

    internal SprmRecord()
    {
        // The setter picks a PrefixSize for the new descriptor, but the assignment below forces it
        // back to 0.
        Descriptor = new kr();
        data = null;
        prefixSize = 0;
    }

    internal byte[] Operand
    {
        get { return Data; }
        set { Data = value; }
    }

    internal short Size
    {
        // Data must be set. Serialize passes Size - 2, which is Data.Length, as the length.
        get { return (short)(Data.Length + 2); }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        Descriptor.ᜉ(reader);
        // For example, Byte2, Byte24 and Byte25 all take 2 bytes. A type that matches no case
        // leaves operandSize at its previous value, which is 0 on a new record.
        switch (Descriptor.ᜁ())
        {
            case kr.SpraType.ToggleOperand:
            case kr.SpraType.Byte1:
                operandSize = 1;
                break;
            case kr.SpraType.Byte2:
            case kr.SpraType.Byte24:
            case kr.SpraType.Byte25:
                operandSize = 2;
                break;
            case kr.SpraType.Byte3:
                operandSize = 3;
                break;
            case kr.SpraType.Byte4:
                operandSize = 4;
                break;
            case kr.SpraType.Variable:
                switch ((SprmEnum)Descriptor.ᜀ())
                {
                    case SprmEnum.sprmTDefTable:
                        // The stream is moved back 2 bytes so Data starts at the prefix. If 10 is
                        // returned, operandSize is 9 and Data holds 9 + 2 = 11 bytes.
                        operandSize = sprḔ.ᜁ(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        PrefixSize = 2;
                        break;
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
                        operandSize = sprḔ.ᜀ(reader);
                        // Moving back 1 byte makes the length just read the first byte of Data.
                        reader.BaseStream.Position -= 1;
                        PrefixSize = 1;
                        break;
                    default:
                        // The length byte is read and then left in place. A byte of 5 makes Data
                        // the 6 bytes of length plus operand.
                        operandSize = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        PrefixSize = 1;
                        break;
                }
                break;
        }

        // For non-Variable types PrefixSize is not reset here. It keeps the value from the
        // constructor or the Descriptor setter.
        Data = reader.ReadBytes(operandSize + PrefixSize);
    }

    protected override void Serialize(BinaryWriter writer)
    {
        SprmEnum sprm = (SprmEnum)Descriptor.ᜀ();
        sprḔ.ᜀ(writer, (int)sprm);

        // Records of the listed types already keep their prefix in Data, so nothing is added for
        // them. Other Variable records get a length only when PrefixSize is 0; a record read from
        // a stream has PrefixSize 1 and already holds its length byte.
        if (Descriptor.ᜁ() == kr.SpraType.Variable)
        {
            switch (sprm)
            {
                case SprmEnum.sprmTDefTable:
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
                    break;
                default:
                    if (PrefixSize == 0)
                    {
                        sprḔ.ᜀ(writer, Size - 2);
                    }
                    break;
            }
        }

        // Data is written as is, including any prefix kept from reading.
        if (Data != null)
        {
            writer.Write(Data);
        }
    }

    /// <summary>
    /// Two records are equal when they have the same descriptor code and either both Data arrays
    /// are null or they match byte for byte. PrefixSize plays no part in the result.
    /// </summary>
    public override bool ᜀ(object obj)
    {
        SprmRecord other = obj as SprmRecord;
        if (other == null)
        {
            return false;
        }

        if (Descriptor.ᜀ() != other.Descriptor.ᜀ())
        {
            return false;
        }

        if (Data != null && other.Data != null)
        {
            if (Data.Length != other.Data.Length)
            {
                return false;
            }

            for (int i = 0; i < Data.Length; i++)
            {
                if (Data[i] != other.Data[i])
                {
                    return false;
                }
            }

            return true;
        }

        if (Data != null)
        {
            return false;
        }

        return other.Data == null;
    }
}
