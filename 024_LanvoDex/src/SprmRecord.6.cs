/*
 * Reads and writes one sprm as its code followed by operand bytes, and compares two records by
 * code and bytes. ReadFrom reads the Sprm first and then picks the operand length from its
 * SpraType. For variable-length sprms it peeks at the size prefix and rewinds, so the prefix stays
 * inside OperandBytes. OperandSize records how many prefix bytes OperandBytes holds, and WriteTo
 * uses it to decide whether a separate length must be written before the bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.Web;

internal class SprmRecord : RecordBase2
{
    /// <summary>
    /// Number of size-prefix bytes kept at the front of OperandBytes: 0, 1, or 2 for sprmTDefTable.
    /// </summary>
    private short operandSize;

    private byte[] operandBytes;

    private int operandLength;

    private Sprm sprm;

    public short OperandSize
    {
        get
        {
            return this.operandSize;
        }
        set
        {
            this.operandSize = value;
        }
    }

    public byte[] OperandBytes
    {
        get
        {
            return this.operandBytes;
        }
        set
        {
            this.operandBytes = value;
        }
    }

    public Sprm Sprm
    {
        get
        {
            return this.sprm;
        }
        set
        {
            this.sprm = value;
            // Assigning a Sprm resets the prefix count; only a variable-length sprm gets a
            // one-byte prefix, or two bytes for sprmTDefTable.
            this.OperandSize = 0;
            if (this.sprm.xcp() == Sprm.SpraType.Variable)
            {
                this.OperandSize = 1;
                SprmEnum sprmEnum = (SprmEnum)this.sprm.xcm();
                if (sprmEnum == SprmEnum.sprmTDefTable)
                {
                    this.OperandSize = 2;
                }
            }
        }
    }

    internal SprmRecord()
    {
        this.sprm = new Sprm();
        this.Sprm = new Sprm();
        // The property assignment above ran the setter's size logic, but this line leaves
        // OperandSize at 0 once construction ends.
        this.operandBytes = null;
        this.operandSize = 0;
    }

    internal byte[] OperandBytesCopy
    {
        get
        {
            return this.OperandBytes;
        }
        set
        {
            this.OperandBytes = value;
        }
    }

    internal short TotalSize
    {
        get
        {
            // Counts two bytes beyond the operands and requires OperandBytes to be non-null.
            return (short)(this.OperandBytes.Length + 2);
        }
    }

    protected override void ReadFrom(BinaryReader A_0)
    {
        this.Sprm.__n19581e27de7ced00ff1ce50b(A_0);
        Sprm.SpraType spraType = this.Sprm.xcp();
        // Fixed-size types add no prefix here; OperandSize keeps whatever value the record already
        // had, which is 0 for a new record.
        switch (spraType)
        {
            case Sprm.SpraType.ToggleOperand:
            case Sprm.SpraType.Byte1:
                this.operandLength = 1;
                break;
            case Sprm.SpraType.Byte2:
            case Sprm.SpraType.Byte24:
            case Sprm.SpraType.Byte25:
                this.operandLength = 2;
                break;
            case Sprm.SpraType.Byte3:
                this.operandLength = 3;
                break;
            case Sprm.SpraType.Byte4:
                this.operandLength = 4;
                break;
            case Sprm.SpraType.Variable:
                {
                    SprmEnum sprmEnum = (SprmEnum)this.Sprm.xcm();
                    switch (sprmEnum)
                    {
                        case SprmEnum.sprmTDefTable:
                            // The stream moves back two bytes so the size field is read again into
                            // OperandBytes; a size value of 10 gives operandLength 9 and 9 + 2 =
                            // 11 bytes read.
                            this.operandLength = BinaryCodec.hmy(A_0) - 1;
                            A_0.BaseStream.Position -= 2L;
                            this.OperandSize = 2;
                            break;
                        case SprmEnum.sprmTTableBorders80:
                        case SprmEnum.sprmTTableBorders:
                        case SprmEnum.sprmTBrcTopCv:
                        case SprmEnum.sprmTBrcLeftCv:
                        case SprmEnum.sprmTBrcBottomCv:
                        case SprmEnum.sprmTBrcRightCv:
                        case SprmEnum.sprmTCellPaddingDefault:
                        case SprmEnum.sprmTDefTableShdRaw:
                        case SprmEnum.sprmPChgTabs:
                        case SprmEnum.sprmPTIstdInfo:
                            // These sprms take their length from BinaryCodec.hmw and then rewind
                            // one byte, so one prefix byte is kept in OperandBytes.
                            this.operandLength = BinaryCodec.hmw(A_0);
                            A_0.BaseStream.Position -= 1L;
                            this.OperandSize = 1;
                            break;
                        default:
                            // A single length byte such as 5 leads to 5 + 1 = 6 bytes read, with
                            // the length byte included.
                            this.operandLength = (int)A_0.ReadByte();
                            A_0.BaseStream.Position -= 1L;
                            this.OperandSize = 1;
                            break;
                    }
                    break;
                }
        }
        this.OperandBytes = A_0.ReadBytes(this.operandLength + (int)this.OperandSize);
    }

    protected override void WriteTo(BinaryWriter A_0)
    {
        SprmEnum sprmEnum = (SprmEnum)this.Sprm.xcm();
        // The code is always written first; the variable sprms listed below already carry their
        // length inside OperandBytes, so nothing more is added for them.
        BinaryCodec.hmw(A_0, (int)sprmEnum);
        if (this.Sprm.xcp() == Sprm.SpraType.Variable)
        {
            switch (sprmEnum)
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
                    // Only a variable sprm whose bytes hold no prefix gets an explicit length,
                    // equal to OperandBytes.Length.
                    if (this.OperandSize == 0)
                    {
                        BinaryCodec.hmw(A_0, this.TotalSize - 2);
                    }
                    break;
            }
        }
        if (this.OperandBytes == null)
        {
            return;
        }
        A_0.Write(this.OperandBytes);
    }

    public override bool Equals(object A_0)
    {
        SprmRecord other = A_0 as SprmRecord;
        if (other == null)
        {
            return false;
        }
        if (this.Sprm.xcm() != other.Sprm.xcm())
        {
            return false;
        }
        // Records are equal when their codes match and their operand arrays are both null or match
        // byte by byte; OperandSize is not compared.
        if (this.OperandBytes != null)
        {
            if (other.OperandBytes == null)
            {
                return false;
            }
            if (this.OperandBytes.Length != other.OperandBytes.Length)
            {
                return false;
            }
            int num = 0;
            while (num < this.OperandBytes.Length)
            {
                if (this.OperandBytes[num] != other.OperandBytes[num])
                {
                    return false;
                }
                num++;
            }
        }
        else if (other.OperandBytes != null)
        {
            return false;
        }
        return true;
    }
}
