internal partial class SprmOperation : RecordBase2
{
    [System.Runtime.CompilerServices.SpecialName]
    public short GetOperandType()
    {
        return pxh;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOperandType(short value)
    {
        pxh = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] GetOperandBytes()
    {
        return pxi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOperandBytes(byte[] value)
    {
        pxi = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SprmRecord GetDescriptor()
    {
        return pxk;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDescriptor(SprmRecord value)
    {
        pxk = value;
        // Operand type is the number of extra bytes ReadBody adds to its read: reset to 0, then 1
        // for any Variable kind and 2 for sprmTDefTable; the sprmPChgTabs case leaves it at 1.
        SetOperandType((short)0);
        switch (pxk.Kind)
        {
            case SprmRecord.SpraType.Variable:
                SetOperandType((short)1);
                LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)pxk.GetPacked();
                switch (sprm)
                {
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
                    {
                        SetOperandType((short)2);
                        break;
                    }
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
                    {
                        SetOperandType((short)1);
                        break;
                    }
                }
                break;
        }
    }

    internal SprmOperation()
    {
        pxk = new SprmRecord();
        SetDescriptor(new SprmRecord());
        // These run after SetDescriptor, so a new instance starts with operand type 0 and no
        // operand bytes whatever the default descriptor kind.
        pxi = null;
        pxh = 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte[] GetOperandData()
    {
        // Alias of GetOperandBytes; the same array is returned, not a copy.
        return GetOperandBytes();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOperandData(byte[] value)
    {
        SetOperandBytes(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short GetSprmSize()
    {
        // Operand bytes plus two, so 6 operand bytes give 8; requires operand bytes to be set,
        // since it reads their Length.
        return (short)(GetOperandBytes().Length + 2);
    }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        // The descriptor is read in place and SetDescriptor is not called, so the operand type
        // stays as previously set until a Variable case below assigns it.
        pxk.__n5feceb66ffc86f38d952786c(reader);
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm;
        switch (pxk.Kind)
        {
            // Fixed-size kinds set pxj to their operand size of 1 to 4 bytes, and the read adds
            // the current operand type, 0 on a fresh instance.
            case SprmRecord.SpraType.ToggleOperand:
            case SprmRecord.SpraType.Byte1:
            {
                pxj = 1;
                break;
            }
            case SprmRecord.SpraType.Variable:
            {
                sprm = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)GetDescriptor().GetPacked();
                switch (sprm)
                {
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv:
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault:
                    {
                        // For these sprms the length comes from BinaryHelper.ddb; the stream steps
                        // back one byte and the read below takes pxj + 1 bytes from that earlier
                        // position.
                        pxj = BinaryHelper.ddb(reader);
                        reader.BaseStream.Position -= 1;
                        SetOperandType((short)1);
                        break;
                    }
                    case LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable:
                    {
                        // pxj is one less than the value from BinaryHelper.ddd, and after stepping
                        // back 2 bytes the read takes pxj + 2 bytes: a value of 10 gives pxj 9 and
                        // 11 bytes read.
                        pxj = BinaryHelper.ddd(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        SetOperandType((short)2);
                        break;
                    }
                    default:
                    {
                        // Any other variable sprm takes a one-byte length, then steps back so the
                        // length byte is kept: a length of 5 reads 6 bytes, the length byte and
                        // five operand bytes.
                        pxj = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        SetOperandType((short)1);
                        break;
                    }
                }
                break;
            }
            case SprmRecord.SpraType.Byte2:
            case SprmRecord.SpraType.Byte24:
            case SprmRecord.SpraType.Byte25:
            {
                pxj = 2;
                break;
            }
            case SprmRecord.SpraType.Byte3:
            {
                pxj = 3;
                break;
            }
            case SprmRecord.SpraType.Byte4:
            {
                pxj = 4;
                break;
            }
        }
        // A kind matching no case above leaves pxj at its previous value, 0 on a fresh instance.
        SetOperandBytes(reader.ReadBytes(pxj + GetOperandType()));
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum sprm = (LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum)GetDescriptor().GetPacked();
        // The sprm code is written first, from the descriptor's packed value.
        BinaryHelper.ddb(writer, (int)sprm);
        // A length equal to the operand byte count is written only for a Variable sprm with
        // operand type 0, where no prefix bytes were counted into the operand bytes; the listed
        // sprms never get one. This path needs non-null operand bytes.
        if (GetDescriptor().Kind == SprmRecord.SpraType.Variable
            && GetOperandType() == 0
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTable
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPChgTabs
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders80
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTTableBorders
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcLeftCv
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcTopCv
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcRightCv
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTBrcBottomCv
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTCellPaddingDefault
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmTDefTableShdRaw
            && sprm != LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum.sprmPTIstdInfo)
        {
            BinaryHelper.ddb(writer, GetSprmSize() - 2);
        }
        // Null operand bytes write nothing after the code and any length.
        if (GetOperandBytes() != null)
        {
            writer.Write(GetOperandBytes());
        }
    }

    public override bool Equals(object obj)
    {
        SprmOperation other = obj as SprmOperation;
        if (other != null)
        {
            // Equal when both have the same packed sprm code and operand bytes that are both null
            // or equal byte for byte; operand type is not compared.
            if (GetDescriptor().GetPacked() == other.GetDescriptor().GetPacked())
            {
                if (GetOperandBytes() != null)
                {
                    if (other.GetOperandBytes() == null)
                    {
                        return false;
                    }
                    if (GetOperandBytes().Length == other.GetOperandBytes().Length)
                    {
                        for (int i = 0; i < GetOperandBytes().Length; i++)
                        {
                            if (GetOperandBytes()[i] != other.GetOperandBytes()[i])
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                    return false;
                }
                return other.GetOperandBytes() == null;
            }
            return false;
        }
        return false;
    }
}
