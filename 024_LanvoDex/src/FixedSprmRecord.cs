/*
 * Reads and writes one property-modifier record: a descriptor followed by an argument byte array
 * whose size depends on the descriptor's type. On read, the descriptor is read first and its type
 * picks either a fixed argument length or a length taken from the stream. Operand counts how many
 * leading length-prefix bytes are kept inside Argument (0, 1 or 2). On write, the code is written,
 * then a length prefix only when Argument does not already carry one, then the argument bytes.
 */
using System.IO;
using SprmEnum = LanvoDex.General.Paper.Word.Doc.Structures.SprmEnum;

internal partial class FixedSprmRecord : RecordBase {
    /// <summary>
    /// Argument byte count, not counting any length prefix; it is set only by ReadFields.
    /// </summary>
    private int dataLength;

    public short Operand {
        get {
            return this.operand;
        }
        set {
            this.operand = value;
        }
    }

    public byte[] Argument {
        get {
            return this.argument;
        }
        set {
            this.argument = value;
        }
    }

    public SprmDescriptor Sprm {
        get {
            return this.sprm;
        }
        set {
            this.sprm = value;
            // Derives Operand from the new descriptor: 0 for fixed types, 1 for variable types and
            // 2 for sprmTDefTable, the same values ReadFields assigns.
            this.Operand = 0;
            if (this.sprm.GetSpraType() != SprmDescriptor.SpraType.Variable) {
                return;
            }
            this.Operand = 1;
            SprmEnum code = (SprmEnum)this.sprm.GetCode();
            if (code == SprmEnum.sprmTDefTable) {
                this.Operand = 2;
            }
        }
    }

    internal FixedSprmRecord() {
        this.sprm = new SprmDescriptor();
        this.Sprm = new SprmDescriptor();
        this.argument = null;
        this.operand = 0;
    }

    internal byte[] GetArgument() {
        return this.Argument;
    }

    internal void SetArgument(byte[] value) {
        this.Argument = value;
    }

    /// <summary>
    /// Argument length plus 2; throws NullReferenceException when Argument is null.
    /// </summary>
    internal short ComputeSize() {
        return (short)(this.Argument.Length + 2);
    }

    protected override void ReadFields(BinaryReader reader) {
        // Read changes the existing descriptor in place and does not go through the Sprm setter,
        // so Operand is not reset here and fixed types keep the Operand they already had.
        this.Sprm.Read(reader);
        switch (this.Sprm.GetSpraType()) {
            case SprmDescriptor.SpraType.ToggleOperand:
            case SprmDescriptor.SpraType.Byte1:
                this.dataLength = 1;
                break;

            case SprmDescriptor.SpraType.Byte2:
            case SprmDescriptor.SpraType.Byte24:
            case SprmDescriptor.SpraType.Byte25:
                this.dataLength = 2;
                break;

            case SprmDescriptor.SpraType.Byte3:
                this.dataLength = 3;
                break;

            case SprmDescriptor.SpraType.Byte4:
                this.dataLength = 4;
                break;

            case SprmDescriptor.SpraType.Variable:
                switch ((SprmEnum)this.Sprm.GetCode()) {
                    case SprmEnum.sprmTCellPaddingDefault:
                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmPTIstdInfo:
                        // The length byte is read, then the stream steps back one byte so that
                        // byte becomes the start of Argument. For example, a length byte of 5
                        // gives dataLength 5 and, with Operand 1, six bytes are read.
                        this.dataLength = BinaryHelper.ReadByteValue(reader);
                        reader.BaseStream.Position = reader.BaseStream.Position - 1L;
                        this.Operand = 1;
                        break;

                    case SprmEnum.sprmTDefTable:
                        // The two-byte length counts one byte more than the data, so 1 is
                        // subtracted. For example, a stored 10 gives dataLength 9, and with
                        // Operand 2 the stream is rewound and 11 bytes are read, prefix included.
                        this.dataLength = BinaryHelper.ReadShortValue(reader) - 1;
                        reader.BaseStream.Position = reader.BaseStream.Position - 2L;
                        this.Operand = 2;
                        break;

                    default:
                        this.dataLength = reader.ReadByte();
                        reader.BaseStream.Position = reader.BaseStream.Position - 1L;
                        this.Operand = 1;
                        break;
                }
                break;
        }
        // The prefix bytes counted by Operand are read together with the data.
        this.Argument = reader.ReadBytes(this.dataLength + this.Operand);
    }

    protected override void WriteFields(BinaryWriter writer) {
        SprmEnum code = (SprmEnum)this.Sprm.GetCode();
        BinaryHelper.WriteValue(writer, (int)code);
        if (this.Sprm.GetSpraType() == SprmDescriptor.SpraType.Variable) {
            switch (code) {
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
                    // These listed codes keep their prefix inside Argument, so nothing extra is
                    // written for them. Other variable codes get a prefix only when Operand is 0;
                    // that prefix equals ComputeSize() - 2, which is Argument.Length.
                    if (this.Operand == 0) {
                        BinaryHelper.WriteValue(writer, this.ComputeSize() - 2);
                    }
                    break;
            }
        }
        if (this.Argument != null) {
            writer.Write(this.Argument);
        }
    }

    /// <summary>
    /// Only the descriptor code and the argument bytes are compared; Operand is ignored.
    /// </summary>
    public override bool Equals(object obj) {
        FixedSprmRecord other = obj as FixedSprmRecord;
        if (other == null) {
            return false;
        }
        if (this.Sprm.GetCode() != other.Sprm.GetCode()) {
            return false;
        }
        // Two null arguments are equal, but a null argument never equals a non-null one.
        if (this.Argument == null || other.Argument == null) {
            return this.Argument == null && other.Argument == null;
        }
        if (this.Argument.Length != other.Argument.Length) {
            return false;
        }
        for (int num = 0; num < this.Argument.Length; num++) {
            if (this.Argument[num] != other.Argument[num]) {
                return false;
            }
        }
        return true;
    }
}
