/*
 * Reads and writes one property modifier: a descriptor, then an operand whose size depends on the
 * descriptor's operand type. Fixed types use one to four bytes. Variable types take their length
 * from the stream and keep the length bytes at the start of the operand. Opcode records how many
 * length bytes the operand carries: Read and the Descriptor setter set it, and Write uses it to
 * decide whether to add a length prefix. Equals compares the modifier code and the operand bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// A property modifier: a descriptor followed by its operand bytes.
/// </summary>
internal class Sprm : RecordBase
{
    internal Sprm()
        : base()
    {
        descriptor = new SprmDescriptor();
        // The setter recomputes Opcode from the descriptor, but the next lines reset it to zero.
        Descriptor = new SprmDescriptor();
        operand = null;
        opcode = 0;
    }

    #region Properties

    /// <summary>
    /// Gets/Sets the size of the operand
    /// </summary>
    public short Opcode
    {
        get { return opcode; }
        set { opcode = value; }
    }
    /// <summary>
    /// Gets/Sets the operand
    /// </summary>
    public byte[] Operand
    {
        get { return operand; }
        set { operand = value; }
    }
    /// <summary>
    /// Gets/Sets the raw descriptor
    /// </summary>
    public SprmDescriptor Descriptor
    {
        get { return descriptor; }
        set
        {
            descriptor = value;
            this.Opcode = 0;

            // Variable operands start with their length. It takes two bytes for sprmTDefTable and
            // one byte otherwise.
            if (descriptor.Check == SprmDescriptor.SpraType.Variable)
            {
                this.Opcode = 1;
                SprmEnum sprm = (SprmEnum)descriptor.Sprm;
                switch (sprm)
                {
                    case SprmEnum.sprmPChgTabs:
                        this.Opcode = 1;
                        break;
                    case SprmEnum.sprmTDefTable:
                        this.Opcode = 2;
                        break;
                }
            }
        }
    }
    #endregion

    #region Methods

    internal byte[] GetOperandBytes()
    {
        return Operand;
    }

    internal void SetOperandBytes(byte[] value)
    {
        Operand = value;
    }

    /// <summary>
    /// Adds two to the operand length. For example, a 4-byte operand gives 6. A null operand
    /// throws.
    /// </summary>
    internal short ComputeSize()
    {
        return (short)(Operand.Length + 2);
    }

    protected override void Read(BinaryReader br)
    {
        SprmEnum sprm;

        Descriptor.FFromUnchunk(br);

        // For fixed types Opcode is not changed here, so the number of bytes read is operandLength
        // plus the current Opcode.
        switch (Descriptor.Check)
        {
            case SprmDescriptor.SpraType.Byte1:
            case SprmDescriptor.SpraType.ToggleOperand:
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
                sprm = (SprmEnum)Descriptor.Sprm;
                switch (sprm)
                {
                    case SprmEnum.sprmTDefTable:
                        // The stream steps back over the two length bytes and Opcode becomes 2, so
                        // the operand keeps them. For example, a stored length of 10 gives 9 + 2 =
                        // 11 bytes read.
                        operandLength = BinaryHelper.ReadUInt16(br) - 1;
                        br.BaseStream.Position = br.BaseStream.Position - 2;
                        this.Opcode = 2;
                        break;

                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmPChgTabs:
                        // The 16-bit value gives the length. The stream steps back one byte and
                        // Opcode becomes 1, so length + 1 bytes are read.
                        operandLength = BinaryHelper.ReadInt16(br);
                        br.BaseStream.Position = br.BaseStream.Position - 1;
                        this.Opcode = 1;
                        break;
                    default:
                        // The stream steps back over the length byte so it stays in the operand.
                        // For example, a length byte of 3 yields a 4-byte operand.
                        operandLength = br.ReadByte();
                        br.BaseStream.Position = br.BaseStream.Position - 1;
                        this.Opcode = 1; // the first byte should give the length
                        break;
                }
                break;
        }
        Operand = br.ReadBytes(operandLength + this.Opcode);
    }

    protected override void Write(BinaryWriter bw)
    {
        SprmEnum sprm = (SprmEnum)Descriptor.Sprm;
        BinaryHelper.Write(bw, (int)sprm);

        // For the listed variable types the operand already starts with its length, so nothing is
        // added. For the other variable types, a length prefix equal to the operand length is
        // written only when Opcode is 0, meaning the operand carries no length of its own.
        if (Descriptor.Check == SprmDescriptor.SpraType.Variable)
        {
            switch (sprm)
            {
                case SprmEnum.sprmTDefTable:
                case SprmEnum.sprmTDefTableShdRaw:
                case SprmEnum.sprmTTableBorders:
                case SprmEnum.sprmTTableBorders80:
                case SprmEnum.sprmTBrcTopCv:
                case SprmEnum.sprmTBrcLeftCv:
                case SprmEnum.sprmTBrcBottomCv:
                case SprmEnum.sprmTBrcRightCv:
                case SprmEnum.sprmPTIstdInfo:
                case SprmEnum.sprmTCellPaddingDefault:
                case SprmEnum.sprmPChgTabs:
                    break;
                default:
                    if (this.Opcode == 0)
                    {
                        BinaryHelper.Write(bw, ComputeSize() - 2);
                    }
                    break;
            }
        }

        if (Operand != null)
        {
            bw.Write(Operand);
        }
    }

    public override bool Equals(object obj)
    {
        Sprm other;

        other = obj as Sprm;

        if (null == other)
        {
            return false;
        }

        // Opcode is not compared, so two modifiers with the same code and operand bytes are equal
        // even if their Opcode values differ.
        if (this.Descriptor.Sprm != other.Descriptor.Sprm)
            return false;

        // Two null operands count as equal, and a null operand never equals a non-null one.
        if (null == this.Operand)
        {
            return other.Operand == null;
        }

        if (null == other.Operand)
            return false;

        if (this.Operand.Length != other.Operand.Length)
            return false;

        for (int i = 0; i < this.Operand.Length; i++)
            if (this.Operand[i] != other.Operand[i])
                return false;

        return true;
    }

    #endregion

    #region Fields
    /// <summary>
    /// Holds the number of leading length bytes kept inside the operand (0, 1 or 2).
    /// </summary>
    private short opcode;
    private SprmDescriptor descriptor;
    private byte[] operand;
    /// <summary>
    /// Only Read sets this, and only Read uses it.
    /// </summary>
    private int operandLength;
    #endregion

}
