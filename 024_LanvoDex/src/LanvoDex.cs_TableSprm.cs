/*
 * Holds one sprm as a descriptor plus raw operand bytes. ReadBody fills the descriptor from the
 * stream, takes the operand length from the descriptor type, and for variable-length operations
 * reads the length prefix and steps back over it. Operand therefore includes that prefix, and Size
 * records the prefix length. WriteBody writes the opcode and then Operand, adding a length byte
 * only for unlisted variable operations whose Size is 0. Equals compares the opcode and the
 * operand bytes.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableSprm : FlagRecordBase
{
    private short m_dxtCharspace;
    private byte[] m_delete;
    private int m_cBytes;
    private SprmDescriptor m_defTable;

    public short Size
    {
        get
        {
            return m_dxtCharspace;
        }
        set
        {
            m_dxtCharspace = value;
        }
    }

    public byte[] Operand
    {
        get
        {
            return m_delete;
        }
        set
        {
            m_delete = value;
        }
    }

    public SprmDescriptor Descriptor
    {
        get
        {
            return m_defTable;
        }
        set
        {
            // Size counts the prefix bytes stored inside Operand: 0 for fixed types, 1 for
            // variable ones, and 2 for sprmTDefTable.
            m_defTable = value;
            this.Size = 0;
            if (SprmDescriptor.SpraType.Variable == m_defTable.pvt())
            {
                this.Size = 1;
                SprmEnum sprm = (SprmEnum)m_defTable.pvq();
                if (sprm == SprmEnum.sprmPChgTabs)
                {
                    this.Size = 1;
                }
                else if (sprm == SprmEnum.sprmTDefTable)
                {
                    this.Size = 2;
                }
            }
        }
    }

    internal TableSprm()
    {
        this.m_defTable = new SprmDescriptor();

        // Going through the setter here also sets Size from the new descriptor's type.
        this.Descriptor = new SprmDescriptor();
        this.m_delete = null;
        this.m_dxtCharspace = 0;
    }

    internal byte[] OperandBytes
    {
        get { return this.Operand; }
        set { this.Operand = value; }
    }

    /// <summary>
    /// This needs a non-null Operand. Subtracting 2 gives the operand length, which WriteBody uses
    /// as the length byte.
    /// </summary>
    internal Int16 TotalSize
    {
        get { return (Int16)(this.m_delete.Length + 2); }
    }

    protected override void ReadBody(System.IO.BinaryReader br)
    {
        // This fills the existing descriptor in place without going through the setter. For fixed
        // types Size keeps its earlier value, and that value is added to m_cBytes in the final
        // read.
        this.Descriptor.__n5feceb66ffc86f38d952786c(br);

        SprmDescriptor.SpraType type = this.Descriptor.pvt();

        switch (type)
        {
            case SprmDescriptor.SpraType.Byte1:
            case SprmDescriptor.SpraType.ToggleOperand:
                this.m_cBytes = 1;
                break;
            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
                this.m_cBytes = 2;
                break;
            case SprmDescriptor.SpraType.Byte3:
                this.m_cBytes = 3;
                break;
            case SprmDescriptor.SpraType.Byte4:
                this.m_cBytes = 4;
                break;
            case SprmDescriptor.SpraType.Variable:
                switch ((SprmEnum)this.Descriptor.pvq())
                {
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                        // These listed operations use a one-byte prefix. After reading it, the
                        // stream steps back one byte so the prefix is read again as part of
                        // Operand. For example, a prefix of 5 gives m_cBytes 5 and Size 1, so 6
                        // bytes are read.
                        this.m_cBytes = BinaryHelper.fcb(br);
                        br.BaseStream.Position -= 1;
                        this.Size = 1;
                        break;
                    case SprmEnum.sprmTDefTable:
                        // The two-byte prefix counts one byte more than m_cBytes keeps. A value of
                        // 10 gives m_cBytes 9; the stream steps back 2 bytes and 11 bytes are
                        // read, prefix included.
                        this.m_cBytes = BinaryHelper.fcd(br) - 1;
                        br.BaseStream.Position -= 2;
                        this.Size = 2;
                        break;
                    default:
                        this.m_cBytes = br.ReadByte();
                        br.BaseStream.Position -= 1;
                        this.Size = 1;
                        break;
                }
                break;
        }

        // Together with the rewinds above, this consumes the prefix and the operand data in one
        // read.
        this.m_delete = br.ReadBytes(this.m_cBytes + this.Size);
    }

    protected override void WriteBody(System.IO.BinaryWriter bw)
    {
        // The opcode comes first. For the listed variable operations, Operand already carries its
        // own prefix, so nothing else is written before it.
        SprmEnum sprm = (SprmEnum)this.Descriptor.pvq();
        BinaryHelper.fcb(bw, (int)sprm);
        SprmDescriptor.SpraType type = this.Descriptor.pvt();

        if (SprmDescriptor.SpraType.Variable == type)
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
                    break;
                default:
                    // For other variable operations a length byte is written here ahead of
                    // Operand only when Operand holds no prefix (Size is 0).
                    if (this.Size == 0)
                    {
                        BinaryHelper.fcb(bw, this.TotalSize - 2);
                    }
                    break;
            }
        }

        if (null != this.Operand)
        {
            bw.Write(this.Operand);
        }
    }

    /// <summary>
    /// Only the opcode and the operand bytes are compared, not the descriptor type or Size. A null
    /// Operand equals only another null Operand.
    /// </summary>
    public override bool Equals(object obj)
    {
        TableSprm sp = obj as TableSprm;

        if (null == sp)
        {
            return false;
        }
        else if (this.Descriptor.pvq() != sp.Descriptor.pvq())
        {
            return false;
        }
        else if (this.Operand == null)
        {
            return sp.Operand == null;
        }
        else if (sp.Operand == null)
        {
            return false;
        }
        else
        {
            if (this.Operand.Length != sp.Operand.Length)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < this.Operand.Length; i++)
                {
                    if (this.Operand[i] != sp.Operand[i])
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
