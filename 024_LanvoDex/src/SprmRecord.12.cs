/*
 * Holds one sprm: an SprmOperand whose rrs() gives the SpraType kind and whose rrp() gives the
 * SprmEnum id, plus the raw operand bytes and a count of length-prefix bytes kept in the operand
 * size. ReadFrom chooses the operand length from the kind; for variable kinds it reads a length
 * prefix, steps back over it and keeps it inside the operand bytes. WriteTo writes the id through
 * PrimitiveIO.fky and then the stored bytes. Equals compares only the id and the bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;
partial class SprmRecord : RecordBase
{
    public short GetOperandSize ()
    {
        return acog;
    }
    public void SetOperandSize (short value)
    {
        acog = value;
    }
    public byte[] GetOperandBytes ()
    {
        return acoh;
    }
    public void SetOperandBytes (byte[] value)
    {
        acoh = value;
    }
    public SprmOperand GetSprm ()
    {
        return acoj;
    }
    public void SetSprm (SprmOperand value)
    {
        this.acoj = value;
        // Non-variable kinds carry no length prefix, so the size stays 0; variable kinds get 1,
        // and sprmTDefTable gets 2 because its prefix is two bytes.
        SetOperandSize(0);
        if (SprmOperand.SpraType.Variable != this.acoj.rrs())
        {
            return;
        }
        SetOperandSize(1);
        var sprm = (SprmEnum)this.acoj.rrp();
        if (sprm == SprmEnum.sprmPChgTabs)
        {
            SetOperandSize(1);
        }
        else if (sprm == SprmEnum.sprmTDefTable)
        {
            SetOperandSize(2);
        }
    }
    internal SprmRecord () :
        base ()
    {
        this.acoj = new SprmOperand();
        // SetSprm derives the operand size from the new operand, but acog is forced back to 0 a
        // few lines below, which overrides that choice.
        this.SetSprm(new SprmOperand());
        this.acoh = null;
        this.acog = 0;
    }
    internal byte[] GetData ()
    {
        return this.GetOperandBytes();
    }
    internal void SetData (byte[] value)
    {
        this.SetOperandBytes(value);
    }
    internal short GetTotalSize ()
    {
        // The 2 is added on top of the operand bytes, so 5 operand bytes give a total of 7.
        return (short)(GetOperandBytes().Length + 2);
    }
    protected override void ReadFrom (BinaryReader reader)
    {
        this.GetSprm().__n5feceb66ffc86f38d952786c(reader);
        var spraType = this.GetSprm().rrs();
        switch (spraType)
        {
        case SprmOperand.SpraType.ToggleOperand:
        case SprmOperand.SpraType.Byte1:
            // For fixed kinds acoi is the operand length and nothing is rewound; the final read
            // also adds the current operand size, which this path leaves unchanged.
            this.acoi = 1;
            break;
        case SprmOperand.SpraType.Byte2:
        case SprmOperand.SpraType.Byte24:
        case SprmOperand.SpraType.Byte25:
            this.acoi = 2;
            break;
        case SprmOperand.SpraType.Byte4:
            this.acoi = 4;
            break;
        case SprmOperand.SpraType.Byte3:
            this.acoi = 3;
            break;
        case SprmOperand.SpraType.Variable:
            var sprm = (SprmEnum)this.GetSprm().rrp();
            switch (sprm)
            {
            case SprmEnum.sprmTDefTable:
                // Example: a value of 10 gives acoi 9; after the stream rewinds over the 2 prefix
                // bytes, 9 + 2 = 11 bytes are read, with the prefix included.
                this.acoi = PrimitiveIO.fla(reader) - 1;
                reader.BaseStream.Position -= (long)2;
                SetOperandSize(2);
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
                // The prefix value becomes acoi, and the stream steps back one byte with the size
                // set to 1, so the final read takes acoi + 1 bytes.
                this.acoi = PrimitiveIO.fky(reader);
                reader.BaseStream.Position -= (long)1;
                SetOperandSize(1);
                break;
            default:
                // Example: a length byte of 5 is read and the stream steps back over it, so 6
                // bytes are kept: the length byte plus 5 operand bytes.
                this.acoi = reader.ReadByte();
                reader.BaseStream.Position -= (long)1;
                SetOperandSize(1);
                break;
            }
            break;
        }
        SetOperandBytes(reader.ReadBytes(this.acoi + this.GetOperandSize()));
    }
    protected override void WriteTo (BinaryWriter writer)
    {
        var sprm = (SprmEnum)this.GetSprm().rrp();
        // The sprm id is written before any operand bytes.
        PrimitiveIO.fky(writer, (int)sprm);
        var spraType = this.GetSprm().rrs();
        if (spraType == SprmOperand.SpraType.Variable)
        {
            // For these ids no separate length is written; only the stored operand bytes follow
            // the id.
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
                // A length is written only when the operand size is 0, and it equals the operand
                // byte count: 4 bytes give a GetTotalSize of 6, so 4 is written.
                if (this.GetOperandSize() == 0)
                {
                    PrimitiveIO.fky(writer, GetTotalSize() - 2);
                }
                break;
            }
        }
        if (this.GetOperandBytes() != null)
        {
            writer.Write(this.GetOperandBytes());
        }
    }
    public override bool Equals (object obj)
    {
        // The kind, the operand size and acoi are not compared, and two null byte arrays count as
        // equal.
        var other = obj as SprmRecord;
        if (other == null)
        {
            return false;
        }
        if (GetSprm().rrp() != other.GetSprm().rrp())
        {
            return false;
        }
        if (GetOperandBytes() == null)
        {
            return other.GetOperandBytes() == null;
        }
        if (other.GetOperandBytes() == null)
        {
            return false;
        }
        if (GetOperandBytes().Length != other.GetOperandBytes().Length)
        {
            return false;
        }
        for (int index = 0; index < GetOperandBytes().Length; index++)
        {
            if (GetOperandBytes()[index] != other.GetOperandBytes()[index])
            {
                return false;
            }
        }
        return true;
    }
}
