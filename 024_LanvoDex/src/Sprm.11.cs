/*
 * Reads and writes one sprm record: a descriptor, whose xbu value is cast to a SprmEnum code,
 * followed by an operand whose length comes from the descriptor's SpraType or, for variable codes,
 * from a size field in the stream. Opcode counts the size-prefix bytes that Operand itself holds:
 * 0 for fixed sizes, 1 for most variable codes and 2 for sprmTDefTable. Read fills Descriptor
 * before sizing the operand, and Write uses Opcode and the code to decide whether to emit a length
 * byte before Operand.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class Sprm : RecordBase2
{
    public short Opcode
    {
        get { return this.ajns; }
        set { this.ajns = value; }
    }

    public byte[] Operand
    {
        get { return this.ajnt; }
        set { this.ajnt = value; }
    }

    public SprmDescriptor Descriptor
    {
        get { return this.ajnv; }
        // Recomputes Opcode from the new descriptor, so Opcode should be set after Descriptor,
        // because assigning a descriptor overwrites it.
        set
        {
            this.ajnv = value;
            Opcode = 0;
            if (SprmDescriptor.SpraType.Variable == this.ajnv.xbx())
            {
                Opcode = 1;
                SprmEnum sprm = (SprmEnum)(this.ajnv.xbu());
                if (sprm == SprmEnum.sprmPChgTabs)
                {
                    Opcode = 1;
                }
                else if (sprm == SprmEnum.sprmTDefTable)
                {
                    Opcode = 2;
                }
            }
        }
    }

    internal Sprm()
    {
        this.ajnv = new SprmDescriptor();
        // The setter may set Opcode to a non-zero value, so the line after it resets Opcode to 0.
        Descriptor = new SprmDescriptor();
        ajnt = null;
        ajns = 0;
    }

    internal byte[] OperandBytes
    {
        get { return this.Operand; }
    }

    internal void SetOperandBytes(byte[] value)
    {
        this.Operand = value;
    }

    /// <summary>
    /// Adds 2 to the operand length, so a null Operand makes this throw. Example: a 3-byte operand
    /// gives 5.
    /// </summary>
    internal short ByteSize
    {
        get { return (short)(this.Operand.Length + 2); }
    }

    protected override void Read(BinaryReader reader)
    {
        // The descriptor must be read first, because its type and code choose how many operand
        // bytes follow.
        Descriptor.__n5feceb66ffc86f38d952786c(reader);
        SprmDescriptor.SpraType type = Descriptor.xbx();
        switch (type)
        {
            case SprmDescriptor.SpraType.ToggleOperand:
            case SprmDescriptor.SpraType.Byte1:
                ajnu = 1;
                break;
            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
                ajnu = 2;
                break;
            case SprmDescriptor.SpraType.Byte4:
                ajnu = 4;
                break;
            case SprmDescriptor.SpraType.Byte3:
                ajnu = 3;
                break;
            case SprmDescriptor.SpraType.Variable:
                SprmEnum sprm = (SprmEnum)(Descriptor.xbu());
                switch (sprm)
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
                        // The rewind puts the length byte back, so Operand includes it through the
                        // +1 from Opcode. Example: a length of 5 reads 6 bytes.
                        ajnu = BinaryHelper.hnc(reader);
                        reader.BaseStream.Position -= 1;
                        Opcode = 1;
                        break;
                    case SprmEnum.sprmTDefTable:
                        // The rewind by two returns to the size field, which Operand then keeps.
                        // Example: a field value of 10 gives ajnu 9, and 9 + 2 = 11 bytes are
                        // read.
                        ajnu = BinaryHelper.hne(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        Opcode = 2;
                        break;
                    default:
                        // Other variable codes take a one-byte length, which is then rewound and
                        // kept in Operand the same way.
                        ajnu = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        Opcode = 1;
                        break;
                }
                break;
        }
        // Fixed-size types add the current Opcode, which is 0 unless an earlier assignment to
        // Descriptor or Opcode set it.
        Operand = reader.ReadBytes(ajnu + Opcode);
    }

    protected override void Write(BinaryWriter writer)
    {
        // The code is always written before any length byte or operand.
        SprmEnum sprm = (SprmEnum)(Descriptor.xbu());
        BinaryHelper.hnc(writer, (int)sprm);
        SprmDescriptor.SpraType type = Descriptor.xbx();
        // Codes listed here keep their length prefix inside Operand, so only other variable codes
        // whose Operand holds no prefix (Opcode is 0) get a length byte written here.
        if (type == SprmDescriptor.SpraType.Variable
            && Opcode == 0
            && sprm != SprmEnum.sprmTDefTable
            && sprm != SprmEnum.sprmPChgTabs
            && sprm != SprmEnum.sprmTTableBorders80
            && sprm != SprmEnum.sprmTTableBorders
            && sprm != SprmEnum.sprmTBrcLeftCv
            && sprm != SprmEnum.sprmTBrcTopCv
            && sprm != SprmEnum.sprmTBrcRightCv
            && sprm != SprmEnum.sprmTBrcBottomCv
            && sprm != SprmEnum.sprmTCellPaddingDefault
            && sprm != SprmEnum.sprmTDefTableShdRaw
            && sprm != SprmEnum.sprmPTIstdInfo)
        {
            // ByteSize - 2 is the operand length.
            BinaryHelper.hnc(writer, ByteSize - 2);
        }
        // A null Operand writes nothing after the code and any length byte.
        if (Operand != null)
        {
            writer.Write(Operand);
        }
    }

    /// <summary>
    /// Two records match when their xbu values are equal and their operands have equal bytes, or
    /// both operands are null. Opcode is not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        Sprm other = obj as Sprm;
        if (other == null)
        {
            return false;
        }
        if (!(this.Descriptor.xbu() == other.Descriptor.xbu()))
        {
            return false;
        }
        if (this.Operand == null || other.Operand == null)
        {
            if (this.Operand != null)
            {
                return false;
            }
            return other.Operand == null;
        }
        if (this.Operand.Length != other.Operand.Length)
        {
            return false;
        }
        for (int i = 0; i < this.Operand.Length; i++)
        {
            if (this.Operand[i] != other.Operand[i])
            {
                return false;
            }
        }
        return true;
    }
}
