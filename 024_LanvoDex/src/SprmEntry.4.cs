/*
 * Represents one property modifier entry, a Sprm header followed by operand bytes, and reads and
 * writes it on a binary stream. Read uses the header's operand type to work out how many bytes
 * belong to the operand. For variable-length operands it keeps the length prefix inside the
 * operand array. The opcode field records how many prefix bytes that array holds, and Write uses
 * it to decide whether it must emit a length itself.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmEntry : RecordBase
{
    /// <summary>
    /// Holds the number of length-prefix bytes at the front of operand: 0 for fixed-size operands,
    /// 1 for most variable operands and 2 for sprmTDefTable.
    /// </summary>
    private short opcode;
    private byte[] operand;
    private int operandLength;
    private Sprm sprm;

    public short GetOpcode() { return opcode; }
    public void SetOpcode(short value) { opcode = value; }
    public byte[] GetOperand() { return operand; }
    public void SetOperand(byte[] value) { operand = value; }
    public Sprm GetSprm() { return sprm; }

    /// <summary>
    /// Resets the prefix count to fit the new header, so a replaced header does not keep the old
    /// header's count.
    /// </summary>
    public void SetSprm(Sprm value)
    {
        sprm = value;
        SetOpcode(0);
        if (sprm.pto() != Sprm.SpraType.Variable)
        {
            return;
        }
        SetOpcode(1);
        SprmEnum code = (SprmEnum)sprm.ptl();
        if (code == SprmEnum.sprmPChgTabs)
        {
            SetOpcode(1);
        }
        else if (code == SprmEnum.sprmTDefTable)
        {
            SetOpcode(2);
        }
    }

    internal SprmEntry() : base()
    {
        sprm = new Sprm();
        SetSprm(new Sprm());
        operand = null;
        opcode = 0;
    }

    internal byte[] GetData() { return GetOperand(); }
    internal void SetData(byte[] value) { SetOperand(value); }
    /// <summary>
    /// Gives the operand length plus two. Write subtracts the two again to get the length it emits.
    /// </summary>
    internal short GetSize() { return (short)(GetOperand().Length + 2); }

    protected override void Read(BinaryReader reader)
    {
        GetSprm().__n19581e27de7ced00ff1ce50b(reader);
        // Fixed operand types map straight to a byte count, such as 3 for Byte3. Types not listed
        // leave operandLength at its previous value.
        switch (GetSprm().pto())
        {
            case Sprm.SpraType.ToggleOperand:
            case Sprm.SpraType.Byte1:
                operandLength = 1;
                break;
            case Sprm.SpraType.Byte2:
            case Sprm.SpraType.Byte24:
            case Sprm.SpraType.Byte25:
                operandLength = 2;
                break;
            case Sprm.SpraType.Byte3:
                operandLength = 3;
                break;
            case Sprm.SpraType.Byte4:
                operandLength = 4;
                break;
            case Sprm.SpraType.Variable:
                switch ((SprmEnum)GetSprm().ptl())
                {
                    case SprmEnum.sprmTDefTable:
                        // The prefix is read to learn the length, and then the stream moves back
                        // two bytes so the prefix is read again into the operand.
                        operandLength = FieldCodec.fbr(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        SetOpcode(2);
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
                        operandLength = FieldCodec.fbp(reader);
                        reader.BaseStream.Position -= 1;
                        SetOpcode(1);
                        break;
                    default:
                        // For example, a length byte of 5 is peeked, the stream steps back one
                        // byte, and 5 + 1 = 6 bytes are read, with the length byte first.
                        operandLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        SetOpcode(1);
                        break;
                }
                break;
            default:
                break;
        }
        SetOperand(reader.ReadBytes(operandLength + GetOpcode()));
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmEnum code = (SprmEnum)GetSprm().ptl();
        FieldCodec.fbp(writer, (int)code);
        // For the listed codes, and for any entry whose operand already carries its prefix (opcode
        // nonzero), the length sits inside the operand. Only a variable entry with opcode 0 gets a
        // length written here, equal to the operand length.
        if (GetSprm().pto() == Sprm.SpraType.Variable)
        {
            switch (code)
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
                    if (GetOpcode() == 0)
                    {
                        FieldCodec.fbp(writer, GetSize() - 2);
                    }
                    break;
            }
        }
        if (GetOperand() != null)
        {
            writer.Write(GetOperand());
        }
    }

    /// <summary>
    /// Two entries are equal when their header codes match and their operands hold the same bytes.
    /// Two null operands count as equal, and one null operand as unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        SprmEntry other = obj as SprmEntry;
        if (other == null)
        {
            return false;
        }
        if (GetSprm().ptl() != other.GetSprm().ptl())
        {
            return false;
        }
        if (GetOperand() == null || other.GetOperand() == null)
        {
            return GetOperand() == null && other.GetOperand() == null;
        }
        if (GetOperand().Length != other.GetOperand().Length)
        {
            return false;
        }
        for (int i = 0; i < GetOperand().Length; i++)
        {
            if (GetOperand()[i] != other.GetOperand()[i])
            {
                return false;
            }
        }
        return true;
    }
}
