/*
 * Reads and writes a sprm record: an operation identifier followed by an operand byte array. Read
 * first reads the operation, then works out the operand length from its type. Fixed types use a
 * constant size. Variable types peek at a length prefix and step back, so the prefix bytes end up
 * inside Operand. Opcode holds how many prefix bytes Operand carries, and Write checks it to
 * decide whether to emit a separate length. Equals compares only the operation identifier and the
 * operand bytes.
 */
using System.IO;

using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class Sprm : RecordBase
{
    public short Opcode
    {
        get { return aman; }
        set { aman = value; }
    }

    public byte[] Operand
    {
        get { return amao; }
        set { amao = value; }
    }

    public SprmOperation Operation
    {
        get { return amaq; }
        set
        {
            // Assigning an operation resets Opcode: 0 for non-variable types, 1 for variable types
            // and 2 for sprmTDefTable; the sprmPChgTabs branch keeps the 1 already set.
            amaq = value;
            Opcode = 0;
            if (amaq.yog() == SprmOperation.SpraType.Variable)
            {
                Opcode = 1;
                SprmEnum sprm = (SprmEnum)amaq.yod();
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

    /// <summary>
    /// Operation is assigned through its setter, so Opcode is recomputed; aman is then cleared, so
    /// a new instance starts with Opcode 0 and a null Operand.
    /// </summary>
    internal Sprm()
    {
        amaq = new SprmOperation();
        Operation = new SprmOperation();
        amao = null;
        aman = 0;
    }

    internal byte[] Operand2
    {
        get { return Operand; }
        set { Operand = value; }
    }

    /// <summary>
    /// Operand length plus 2; a 4-byte operand gives Size 6, and Operand must be non-null to read
    /// this.
    /// </summary>
    internal short Size
    {
        get { return (short)(Operand.Length + 2); }
    }

    protected override void Read(BinaryReader reader)
    {
        // The operation is read in place on the existing object, bypassing the setter, so Opcode
        // is not recomputed here.
        Operation.__n5feceb66ffc86f38d952786c(reader);
        SprmOperation.SpraType type = Operation.yog();
        // amap becomes the operand byte count; for fixed types it depends on the type alone.
        switch (type)
        {
            case SprmOperation.SpraType.ToggleOperand:
            case SprmOperation.SpraType.Byte1:
                amap = 1;
                break;
            case SprmOperation.SpraType.Byte2:
            case SprmOperation.SpraType.Byte24:
            case SprmOperation.SpraType.Byte25:
                amap = 2;
                break;
            case SprmOperation.SpraType.Byte3:
                amap = 3;
                break;
            case SprmOperation.SpraType.Byte4:
                amap = 4;
                break;
            case SprmOperation.SpraType.Variable:
                SprmEnum sprm = (SprmEnum)Operation.yod();
                bool helperLength;
                bool wordLength = false;
                // The numeric thresholds only split the comparisons into groups; each branch then
                // matches specific opcodes by name to choose the prefix form.
                if ((int)sprm > 54813)
                {
                    helperLength = sprm == SprmEnum.sprmTCellPaddingDefault
                        || sprm == SprmEnum.sprmTDefTableShdRaw;
                }
                else if ((int)sprm > 54792)
                {
                    helperLength = sprm == SprmEnum.sprmTTableBorders
                        || sprm == SprmEnum.sprmTBrcTopCv
                        || sprm == SprmEnum.sprmTBrcLeftCv
                        || sprm == SprmEnum.sprmTBrcBottomCv
                        || sprm == SprmEnum.sprmTBrcRightCv;
                }
                else if ((int)sprm > 50796)
                {
                    helperLength = sprm == SprmEnum.sprmTTableBorders80;
                    wordLength = sprm == SprmEnum.sprmTDefTable;
                }
                else
                {
                    helperLength = sprm == SprmEnum.sprmPChgTabs
                        || sprm == SprmEnum.sprmPTIstdInfo;
                }

                if (helperLength)
                {
                    // The length comes from hvy, then the stream steps back one byte so the prefix
                    // is read again into Operand, and Opcode 1 counts it.
                    amap = BinaryHelper.hvy(reader);
                    reader.BaseStream.Position -= 1;
                    Opcode = 1;
                }
                else if (wordLength)
                {
                    // hwa's value minus 1 becomes amap and the stream steps back two bytes; if hwa
                    // returns 10, amap is 9 and 11 bytes are read, prefix included.
                    amap = BinaryHelper.hwa(reader) - 1;
                    reader.BaseStream.Position -= 2;
                    Opcode = 2;
                }
                else
                {
                    // Other variable opcodes use a plain length byte: a byte of 5 gives amap 5 and
                    // Opcode 1, so 6 bytes are read (the length byte plus 5).
                    amap = reader.ReadByte();
                    reader.BaseStream.Position -= 1;
                    Opcode = 1;
                }

                break;
        }

        // Opcode is added so any rewound prefix bytes are included; for fixed types it adds
        // whatever Opcode already held, which is 0 after construction.
        Operand = reader.ReadBytes(amap + Opcode);
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmEnum sprm = (SprmEnum)Operation.yod();
        // The operation identifier is always written first.
        BinaryHelper.hvy(writer, (int)sprm);
        if (Operation.yog() == SprmOperation.SpraType.Variable)
        {
            // The listed opcodes get no extra length here, because Read keeps their prefix inside
            // Operand.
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
                    // For other variable opcodes with Opcode 0 the operand carries no prefix, so
                    // Size - 2, the operand length, is written before it.
                    if (Opcode == 0)
                    {
                        BinaryHelper.hvy(writer, Size - 2);
                    }
                    break;
            }
        }

        if (Operand != null)
        {
            // Operand is written exactly as held, including any prefix that Read captured.
            writer.Write(Operand);
        }
    }

    public override bool Equals(object obj)
    {
        Sprm other = obj as Sprm;
        if (other == null)
        {
            return false;
        }

        // Opcode does not take part in equality.
        if (Operation.yod() != other.Operation.yod())
        {
            return false;
        }

        // Two null operands count as equal; a null operand against a non-null one does not.
        if (Operand == null)
        {
            return other.Operand == null;
        }

        if (other.Operand == null)
        {
            return false;
        }

        if (Operand.Length != other.Operand.Length)
        {
            return false;
        }

        // Once the lengths match, the operands are compared byte by byte.
        for (int i = 0; i < Operand.Length; i++)
        {
            if (Operand[i] != other.Operand[i])
            {
                return false;
            }
        }

        return true;
    }
}
