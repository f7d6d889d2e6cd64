/*
 * Reads and writes one sprm record, which is an opcode followed by operand bytes. Read decodes the
 * opcode and picks an operand length from its operand-size kind. For variable kinds it reads the
 * length, then steps the stream back so that Payload holds the length prefix as well as the
 * operand. Write emits the opcode, adds a length only for variable kinds outside the special list
 * whose PrefixLength is zero, and then writes Payload as it stands. Equals compares the encoded
 * opcode and the Payload bytes.
 */
using System.IO;

using LanvoDex.General.Paper.Word.Doc.Structures;

internal class SprmInstruction : RecordBase
{
    private SprmOpcode _sprm;
    private byte[] _byteData;
    /// <summary>
    /// Count of length-prefix bytes at the start of Payload: 0 for fixed-size operands, 1 for most
    /// variable ones, and 2 for sprmTDefTable.
    /// </summary>
    private short _length;
    private int _operandLength;

    #region ctor
    internal SprmInstruction()
        : base()
    {
        _sprm = new SprmOpcode();
        // Going through the setter recomputes PrefixLength, but the next lines reset it to 0
        // anyway.
        Sprm = new SprmOpcode();
        _byteData = null;
        _length = 0;
    }
    #endregion

    #region property
    public short PrefixLength
    {
        get
        {
            return _length;
        }
        set
        {
            _length = value;
        }
    }

    public byte[] Payload
    {
        get
        {
            return _byteData;
        }
        set
        {
            _byteData = value;
        }
    }

    public SprmOpcode Sprm
    {
        get
        {
            return _sprm;
        }
        // Assigning Sprm overwrites any PrefixLength set earlier, so a caller has to set Sprm
        // before adjusting PrefixLength.
        set
        {
            _sprm = value;
            PrefixLength = 0;

            switch (_sprm.GetOperandSize())
            {
                case SprmOpcode.SpraType.Variable:
                    PrefixLength = 1;
                    SprmEnum sprm = (SprmEnum)_sprm.Encode();
                    switch (sprm)
                    {
                        case SprmEnum.sprmPChgTabs:
                            PrefixLength = 1;
                            break;
                        case SprmEnum.sprmTDefTable:
                            PrefixLength = 2;
                            break;
                    }

                    break;
            }
        }
    }
    #endregion

    #region property --- internal access
    internal byte[] GetPayload()
    {
        return Payload;
    }

    internal void SetPayload(byte[] payload)
    {
        Payload = payload;
    }

    /// <summary>
    /// Needs a non-null Payload and adds 2 to its length, so a 5-byte Payload gives 7.
    /// </summary>
    internal short GetSize()
    {
        return (short)(Payload.Length + 2);
    }
    #endregion

    #region override
    protected override void Read(BinaryReader reader)
    {
        // This call changes the existing opcode object in place and does not go through the Sprm
        // setter, so PrefixLength keeps its current value for fixed-size kinds.
        Sprm.Read(reader);
        SprmOpcode.SpraType type = Sprm.GetOperandSize();

        switch (type)
        {
            case SprmOpcode.SpraType.ToggleOperand:
            case SprmOpcode.SpraType.Byte1:
                _operandLength = 1;
                break;
            case SprmOpcode.SpraType.Byte2:
            case SprmOpcode.SpraType.Byte24:
            case SprmOpcode.SpraType.Byte25:
                _operandLength = 2;
                break;
            case SprmOpcode.SpraType.Byte4:
                _operandLength = 4;
                break;
            case SprmOpcode.SpraType.Variable:
                // Every branch here reads the length and then moves the position back by the bytes
                // it consumed, so the ReadBytes call below picks those prefix bytes up again into
                // Payload.
                SprmEnum sprm = (SprmEnum)Sprm.Encode();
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
                        _operandLength = BinaryHelper.pvf(reader);
                        reader.BaseStream.Position -= 1;
                        PrefixLength = 1;
                        break;
                    case SprmEnum.sprmTDefTable:
                        // For example, if pvh returns 10, the operand length is 9, and Payload
                        // gets the 2 prefix bytes plus those 9 bytes, 11 in all.
                        _operandLength = BinaryHelper.pvh(reader) - 1;
                        reader.BaseStream.Position -= 2;
                        PrefixLength = 2;
                        break;
                    default:
                        _operandLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1;
                        PrefixLength = 1;
                        break;
                }
                break;
            case SprmOpcode.SpraType.Byte3:
                _operandLength = 3;
                break;
        }
        // Payload spans the prefix and the operand, so a Byte4 kind with PrefixLength 0 reads 4
        // bytes.
        Payload = reader.ReadBytes(_operandLength + PrefixLength);
    }

    protected override void Write(BinaryWriter writer)
    {
        SprmEnum sprm = (SprmEnum)Sprm.Encode();
        BinaryHelper.pvf(writer, (int)sprm);

        SprmOpcode.SpraType type = Sprm.GetOperandSize();
        switch (type)
        {
            case SprmOpcode.SpraType.Variable:
                // Nothing is written for these kinds, so any length they need must already lead
                // Payload, as Read leaves it.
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
                        // Writes a length equal to the Payload byte count ahead of the payload,
                        // unless Payload already holds its length byte.
                        if (PrefixLength == 0)
                            BinaryHelper.pvf(writer, GetSize() - 2);
                        break;
                }
                break;
        }

        // A null Payload writes only the opcode and, where the default branch applies, the length.
        if (Payload != null)
            writer.Write(Payload);
    }
    #endregion
    public override bool Equals(object obj)
    {
        SprmInstruction s = obj as SprmInstruction;

        if (s == null)
            return false;

        if (Sprm.Encode() != s.Sprm.Encode())
            return false;

        // Two null payloads count as equal, while one null against one non-null counts as
        // different.
        if (Payload == null || s.Payload == null)
            return Payload == null && s.Payload == null;

        if (Payload.Length != s.Payload.Length)
            return false;

        for (int i = 0; i < Payload.Length; i++)
        {
            if (Payload[i] != s.Payload[i])
                return false;
        }

        return true;
    }
}
