/*
 * Models one property-modifier entry: a Sprm code followed by its operand bytes. ReadFrom reads
 * the Sprm and derives the operand length from its operand type. For variable-length sprms, it
 * peeks at the length prefix, rewinds, and reads the prefix together with the payload into Data.
 * Operand records how many prefix bytes Data starts with. WriteTo writes the code and then Data,
 * adding a length byte itself only when Data carries no prefix. Equals compares entries by sprm
 * code and Data bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class PrlEntry : RecordBase {
    private short operand;
    private byte[] data;
    private int operandLength;
    private Sprm sprm;

    public short Operand {
        get { return operand; }
        set { operand = value; }
    }

    public byte[] Data {
        get { return data; }
        set { data = value; }
    }

    /// <summary>
    /// Setting Sprm recomputes Operand: 0 for fixed-size types, and 1 for variable types except
    /// sprmTDefTable, which gets 2.
    /// </summary>
    public Sprm Sprm {
        get { return sprm; }
        set {
            sprm = value;
            Operand = 0;
            if (Sprm.SpraType.Variable == sprm.OperandType()) {
                Operand = 1;
                SprmEnum code = (SprmEnum)sprm.Encode();
                if (code == SprmEnum.sprmPChgTabs) {
                    Operand = 1;
                } else if (code == SprmEnum.sprmTDefTable) {
                    Operand = 2;
                }
            }
        }
    }

    /// <summary>
    /// The property assignment runs the setter's Operand logic, but the last line sets operand back
    /// to 0.
    /// </summary>
    internal PrlEntry() {
        sprm = new Sprm();
        Sprm = new Sprm();
        data = null;
        operand = 0;
    }

    internal byte[] RawData {
        get { return Data; }
        set { Data = value; }
    }

    /// <summary>
    /// This dereferences Data, so it throws when Data is null.
    /// </summary>
    internal short Size {
        get { return (short)(Data.Length + 2); }
    }

    /// <summary>
    /// Fixed-size types leave Operand unchanged, which is 0 on a freshly constructed entry, so Data
    /// then holds exactly operandLength bytes.
    /// </summary>
    protected override void ReadFrom(BinaryReader reader) {
        Sprm.Read(reader);
        switch (Sprm.OperandType()) {
            case Sprm.SpraType.ToggleOperand:
            case Sprm.SpraType.Byte1:
                operandLength = 1;
                break;
            case Sprm.SpraType.Byte2:
            case Sprm.SpraType.Byte24:
            case Sprm.SpraType.Byte25:
                operandLength = 2;
                break;
            case Sprm.SpraType.Byte4:
                operandLength = 4;
                break;
            case Sprm.SpraType.Byte3:
                operandLength = 3;
                break;
            case Sprm.SpraType.Variable:
                switch ((SprmEnum)Sprm.Encode()) {
                    case SprmEnum.sprmPChgTabs:
                    case SprmEnum.sprmPTIstdInfo:
                    case SprmEnum.sprmTTableBorders80:
                    case SprmEnum.sprmTTableBorders:
                    case SprmEnum.sprmTBrcTopCv:
                    case SprmEnum.sprmTBrcLeftCv:
                    case SprmEnum.sprmTBrcBottomCv:
                    case SprmEnum.sprmTBrcRightCv:
                    case SprmEnum.sprmTDefTableShdRaw:
                    case SprmEnum.sprmTCellPaddingDefault:
                        // The length byte is read and then the position is stepped back one byte,
                        // so the ReadBytes at the end includes the prefix. For example, a prefix
                        // of 5 gives operandLength 5, Operand 1, and a 6-byte Data.
                        operandLength = BinaryHelper.ReadUInt8(reader);
                        reader.BaseStream.Position -= 1L;
                        Operand = 1;
                        break;
                    case SprmEnum.sprmTDefTable:
                        // sprmTDefTable has a two-byte length that counts one more byte than the
                        // payload. A value of 10 gives operandLength 9, Operand 2, and 11 bytes
                        // read including the prefix.
                        operandLength = BinaryHelper.ReadUInt16(reader) - 1;
                        reader.BaseStream.Position -= 2L;
                        Operand = 2;
                        break;
                    default:
                        // Any other variable sprm is treated like the one-byte-prefix case above.
                        operandLength = reader.ReadByte();
                        reader.BaseStream.Position -= 1L;
                        Operand = 1;
                        break;
                }
                break;
        }
        Data = reader.ReadBytes(operandLength + Operand);
    }

    protected override void WriteTo(BinaryWriter writer) {
        SprmEnum code = (SprmEnum)Sprm.Encode();
        BinaryHelper.Write(writer, (int)code);
        Sprm.SpraType type = Sprm.OperandType();
        if (type == Sprm.SpraType.Variable) {
            // This is the same set of sprms that ReadFrom handles specially. Their Data already
            // begins with its length prefix, so nothing is inserted.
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
                    // A length byte equal to Data.Length (Size minus 2) is written only when
                    // Operand is 0. An entry read through ReadFrom has Operand 1, so it gets no
                    // second prefix.
                    if (Operand == 0) {
                        BinaryHelper.Write(writer, Size - 2);
                    }
                    break;
            }
        }
        if (Data != null) {
            writer.Write(Data);
        }
    }

    public override bool Equals(object obj) {
        PrlEntry other = obj as PrlEntry;
        if (other == null) {
            return false;
        }
        if (Sprm.Encode() != other.Sprm.Encode()) {
            return false;
        }
        // Two entries with null Data are equal. Null on only one side is unequal. Operand is not
        // compared.
        if (Data == null || other.Data == null) {
            if (Data != null) {
                return false;
            }
            return other.Data == null;
        }
        if (Data.Length != other.Data.Length) {
            return false;
        }
        for (int i = 0; i < Data.Length; i++) {
            if (Data[i] != other.Data[i]) {
                return false;
            }
        }
        return true;
    }
}
