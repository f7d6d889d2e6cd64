/*
 * Reads and writes a big-endian record made of a fixed header and, only for CodesKind, a table of
 * 16-bit codes plus length-prefixed ASCII names. Codes from StandardNameCount through 32767 index
 * NameList after StandardNameCount is subtracted; other codes are stored as they are. Load zeroes
 * four header fields and, for CodesKind, calls Rebuild to reorder the code table through the
 * visitor and compact the name list. Write emits the fields in the same order the constructor
 * reads them.
 */
using System;
using System.Collections;
using System.Text;

internal class CodedNameTable : FontBase {
    internal const int EmptyKind = 65536;
    internal const int CodesKind = 131072;
    internal const int DictionaryKind = 151552;
    internal const int EndKind = 196608;
    private const int StandardNameCount = 258;
    internal int[] CodeTable;
    internal int BaseValue;
    internal int Flags;
    internal int Reserved;
    internal int LowerBound;
    internal int UpperBound;
    internal int Threshold;
    internal ArrayList NameList;
    internal int CodeCount;
    internal short ScaleX;
    internal short ScaleY;
    internal int RecordKind;

    internal CodedNameTable(BigEndianReader reader) {
        int i = 9;
        RecordKind = reader.ReadInt32();
        Flags = reader.ReadInt32();
        ScaleX = reader.ReadInt16();
        ScaleY = reader.ReadInt16();
        BaseValue = reader.ReadInt32();
        Threshold = reader.ReadInt32();
        LowerBound = reader.ReadInt32();
        UpperBound = reader.ReadInt32();
        Reserved = reader.ReadInt32();
        switch (RecordKind) {
            case EmptyKind:
            case EndKind:
                break;
            case CodesKind:
                CodeCount = reader.ReadUInt16();
                CodeTable = new int[CodeCount];
                int maxIndex = 0;
                for (int j = 0; j < CodeTable.Length; j++) {
                    ushort code = reader.ReadUInt16();
                    CodeTable[j] = code;
                    if (code <= 32767) {
                        maxIndex = Math.Max(code, maxIndex);
                    }
                }
                // For codes {5, 260, 40000}, maxIndex is 260 because 40000 is above 32767 and
                // ignored, so 3 names follow for codes 258–260; if no code reaches 258, the count
                // is clamped to 0.
                int count = maxIndex - StandardNameCount + 1;
                if (count < 0) {
                    count = 0;
                }
                NameList = new ArrayList(count);
                for (int j = 0; j < count; j++) {
                    NameList.Add(ReadName(reader));
                }
                break;
            default:
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", i));
        }
    }

    internal override void Write(BigEndianWriter writer) {
        int i = 13;
        writer.WriteInt32(RecordKind);
        writer.WriteInt32(Flags);
        writer.WriteInt16(ScaleX);
        writer.WriteInt16(ScaleY);
        writer.WriteInt32(BaseValue);
        writer.WriteInt32(Threshold);
        writer.WriteInt32(LowerBound);
        writer.WriteInt32(UpperBound);
        writer.WriteInt32(Reserved);
        switch (RecordKind) {
            case EmptyKind:
            case EndKind:
                break;
            case CodesKind:
                // CodeCount is written here rather than CodeTable.Length, so the two must agree;
                // the constructor and Rebuild both set them together.
                writer.WriteInt16(CodeCount);
                foreach (int code in CodeTable) {
                    writer.WriteInt16(code);
                }
                for (int j = 0; j < NameList.Count; j++) {
                    WriteName((string)NameList[j], writer);
                }
                break;
            default:
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", i));
        }
    }

    internal void Load(ActionVisitor visitor) {
        int i = 6;
        Threshold = 0;
        LowerBound = 0;
        UpperBound = 0;
        Reserved = 0;
        switch (RecordKind) {
            case EmptyKind:
            case EndKind:
                break;
            case CodesKind:
                Rebuild(visitor);
                break;
            default:
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", i));
        }
    }

    /// <summary>
    /// For each j below aluh(), the code at CodeTable[aluf(j)] is stored at codes[aluo(j)]. Names
    /// are appended in visit order and renumbered from StandardNameCount, so a code of 300 seen
    /// first becomes 258. Names no entry reaches are dropped, a name reached twice is stored twice,
    /// and slots no aluo(j) targets stay 0.
    /// </summary>
    private void Rebuild(ActionVisitor visitor) {
        int[] codes = new int[visitor.aluh()];
        ArrayList names = new ArrayList();
        for (int j = 0; j < visitor.aluh(); j++) {
            int oldIndex = visitor.aluf(j);
            int newIndex = (int)visitor.aluo(j);
            int code = CodeTable[oldIndex];
            if (code >= StandardNameCount && code <= 32767) {
                string name = (string)NameList[code - StandardNameCount];
                int position = names.Add(name);
                codes[newIndex] = (ushort)(position + StandardNameCount);
            } else {
                codes[newIndex] = (ushort)code;
            }
        }
        CodeCount = (ushort)visitor.aluh();
        CodeTable = codes;
        NameList = names;
    }

    private static string ReadName(BigEndianReader reader) {
        // One prefix byte gives the length (0–255); a zero length yields an empty string.
        int length = reader.ReadByte();
        byte[] bytes = reader.ReadBytes(length);
        return Encoding.ASCII.GetString(bytes);
    }

    private static void WriteName(string name, BigEndianWriter writer) {
        int i = 6;
        // The length is written as a single byte, so names longer than 255 characters are refused;
        // Encoding.ASCII gives one byte per character, so the byte count equals name.Length.
        if (name.Length > 255) {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", i));
        }
        byte[] bytes = Encoding.ASCII.GetBytes(name);
        writer.WriteByte((byte)bytes.Length);
        writer.WriteBytes(bytes, 0, bytes.Length);
    }
}
