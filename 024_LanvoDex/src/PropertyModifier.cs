/// <summary>
/// Reads and writes one property modifier: a descriptor, whose zsk() code and zsn() operand type
/// decide the operand's size, followed by the operand bytes. Read lets the descriptor parse itself
/// and then picks a length for each operand type. For variable operands it peeks at the length,
/// then steps back so that Operand keeps those length bytes, and Prefix records how many of them
/// sit at its front. Write emits the code, then an explicit length only for unlisted variable
/// operands with Prefix 0, then Operand.
/// </summary>
internal class PropertyModifier : RecordBase
{
    /// <summary>
    /// Number of length bytes stored at the start of Operand: 0 when the Descriptor setter sees a
    /// non-variable type, 1 for most variable ones and 2 for sprmTDefTable.
    /// </summary>
    private short prefix;

    private byte[] operand;

    /// <summary>
    /// Operand size without the Prefix bytes; as a field it keeps its previous value (0 on a new
    /// instance) when Read matches no case.
    /// </summary>
    private int length;

    private SprmDescriptor descriptor;

    public short Prefix
    {
        get
        {
            return prefix;
        }
        set
        {
            prefix = value;
        }
    }

    public byte[] Operand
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

    public SprmDescriptor Descriptor
    {
        get
        {
            return descriptor;
        }
        set
        {
            descriptor = value;
            // Prefix is recomputed on every assignment, using the same values Read picks; a null
            // descriptor throws here.
            Prefix = ((short)(0));
            if (descriptor.zsn() == SprmDescriptor.SpraType.Variable)
            {
                Prefix = ((short)(1));
                LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = ((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)(descriptor.zsk()));
                switch (sprm)
                {
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
                    {
                        Prefix = ((short)(1));
                        break;
                    }

                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
                    {
                        Prefix = ((short)(2));
                        break;
                    }
                }
            }
        }
    }

    internal PropertyModifier()
    {
        descriptor = new SprmDescriptor();
        // The setter runs its Prefix computation here, and the following lines then reset operand
        // to null and prefix to 0 directly.
        Descriptor = new SprmDescriptor();
        operand = null;
        prefix = 0;
    }

    internal byte[] Data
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

    internal short ComputeSize
    {
        get
        {
            // Throws if Operand is null; a 3-byte operand gives 5, and Write subtracts the 2 again
            // to emit 3.
            return ((short)((Operand.Length + 2)));
        }
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        // The descriptor parses in place, so the setter does not run and Prefix changes below only
        // for variable operands.
        Descriptor.__n5feceb66ffc86f38d952786c(reader);
        switch (Descriptor.zsn())
        {
            case SprmDescriptor.SpraType.ToggleOperand:
            case SprmDescriptor.SpraType.Byte1:
            {
                length = 1;
                break;
            }

            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
            {
                length = 2;
                break;
            }

            case SprmDescriptor.SpraType.Byte4:
            {
                length = 4;
                break;
            }

            case SprmDescriptor.SpraType.Byte3:
            {
                length = 3;
                break;
            }

            case SprmDescriptor.SpraType.Variable:
            {
                LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = ((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)(Descriptor.zsk()));
                switch (sprm)
                {
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo:
                    {
                        // After the length is read, the stream moves back one byte so the final
                        // ReadBytes(length + 1) also captures that length byte.
                        length = BinaryIo.ibu(reader);
                        reader.BaseStream.Position -= 1L;
                        Prefix = ((short)(1));
                        break;
                    }

                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
                    {
                        // The count read here includes one extra byte and spans two bytes: a value
                        // of 10 gives length 9, and after stepping back 2 bytes, 11 bytes are
                        // read.
                        length = (BinaryIo.ibw(reader) - 1);
                        reader.BaseStream.Position -= 2L;
                        Prefix = ((short)(2));
                        break;
                    }

                    default:
                    {
                        // Other variable operands start with one length byte, which is read here
                        // and then read again as part of Operand.
                        length = reader.ReadByte();
                        reader.BaseStream.Position -= 1L;
                        Prefix = ((short)(1));
                        break;
                    }
                }
                break;
            }
        }
        // ReadBytes returns a shorter array when the stream ends early.
        Operand = reader.ReadBytes((length + Prefix));
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = ((LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)(Descriptor.zsk()));
        // The code is written first, ahead of any length or operand bytes.
        BinaryIo.ibu(writer, ((int)(sprm)));
        SprmDescriptor.SpraType type = Descriptor.zsn();
        if (type == SprmDescriptor.SpraType.Variable)
        {
            switch (sprm)
            {
                // These operands already carry their length bytes at the front of Operand, so
                // nothing extra is written.
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault:
                case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo:
                {
                    break;
                }

                default:
                {
                    // Only an unlisted variable operand with no stored prefix gets its length
                    // written here, equal to Operand.Length; ComputeSize throws if Operand is
                    // null.
                    if ((Prefix == 0))
                    {
                        BinaryIo.ibu(writer, (ComputeSize - 2));
                    }
                    break;
                }
            }
        }
        if (Operand != null)
        {
            writer.Write(Operand);
        }
    }

    /// <summary>
    /// Equality needs matching zsk() codes and byte-identical operands; Prefix and operand type are
    /// not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        PropertyModifier other = (obj as PropertyModifier);
        if ((other == null))
        {
            return false;
        }
        if ((Descriptor.zsk() != other.Descriptor.zsk()))
        {
            return false;
        }
        // When either operand is null, the two are equal only if both are null.
        if (((Operand == null) 
                    || (other.Operand == null)))
        {
            return (Operand == other.Operand);
        }
        if ((Operand.Length != other.Operand.Length))
        {
            return false;
        }
        for (int i = 0; (i < Operand.Length); i++)
        {
            if ((Operand[i] != other.Operand[i]))
            {
                return false;
            }
        }
        return true;
    }
}
