/// <summary>
/// Reads and writes a header record whose layout depends on Mode. Modes 0x10000 and 0x30000 carry
/// only the fixed fields, while 0x20000 adds a list of 16-bit codes and a table of ASCII names that
/// codes from 258 to 0x7FFF point into. Initialize clears four header fields and, in mode 0x20000,
/// calls Remap to rebuild the codes and names from a ChartModelHost index mapping, so it must
/// follow the constructor that filled them. Any other mode throws in reading, writing and
/// Initialize.
/// </summary>
internal class LzwCodec : ContentSerializer {
    internal const int ModeRaw = 0x10000;
    internal const int ModeRle = 0x20000;
    internal const int ModeMixed = 0x25000;
    internal const int ModeFixed = 0x30000;
    private const int ReservedCodes = 258;
    internal int[] Codes;
    internal int Start;
    internal int Size;
    internal int Limit;
    internal int Mask;
    internal int Shift;
    internal int Extent;
    internal System.Collections.ArrayList Dictionary;
    internal int CodeCount;
    internal short Rows;
    internal short Cols;
    internal int Mode;
    internal LzwCodec(DataReader reader) {
        int highest, index;
        ushort code;
        int nameCount, nameIndex, mode;
        int messageId = 12;
        Mode = reader.yjj();
        Size = reader.yjj();
        Rows = reader.yjm();
        Cols = reader.yjm();
        Start = reader.yjj();
        Extent = reader.yjj();
        Mask = reader.yjj();
        Shift = reader.yjj();
        Limit = reader.yjj();
        mode = Mode;
        if (mode == 0x10000) return;
        if (mode == 0x20000) {
            CodeCount = reader.yjn();
            Codes = new int[CodeCount];
            highest = 0;
            index = 0;
            // Codes above 0x7FFF do not count toward the highest. For codes 5, 260, 300 and 0x8001
            // the highest is 300, so 300 - 258 + 1 = 43 names follow.
            while (index < Codes.Length) {
                code = reader.yjn();
                Codes[index] = code;
                if (code <= 0x7FFF) highest = System.Math.Max(code, highest);
                index++;
            }
            nameCount = highest - 258 + 1;
            // With no code at or above 258 the count goes negative and is clamped, so no names are
            // read.
            if (nameCount < 0) nameCount = 0;
            Dictionary = new System.Collections.ArrayList(nameCount);
            nameIndex = 0;
            while (nameIndex < nameCount) {
                Dictionary.Add(ReadName(reader));
                nameIndex++;
            }
            return;
        }
        if (mode == 0x30000) return;
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
    }
    internal override void __nef2d127de37b942baad06145(OutputWriter writer) {
        int nameIndex;
        int[] codes;
        int index;
        int mode;
        int messageId = 10;
        writer.yje(Mode);
        writer.yje(Size);
        writer.yjf(Rows);
        writer.yjf(Cols);
        writer.yje(Start);
        writer.yje(Extent);
        writer.yje(Mask);
        writer.yje(Shift);
        writer.yje(Limit);
        mode = Mode;
        if (mode == 0x10000) return;
        else if (mode == 0x20000) writer.yjf(CodeCount);
        else if (mode == 0x30000) return;
        else throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        // Only mode 0x20000 reaches here, and it writes the codes and then the names in the same
        // order the constructor reads them.
        codes = Codes;
        index = 0;
        while (index < codes.Length) {
            writer.yjf(codes[index]);
            index++;
        }
        nameIndex = 0;
        while (nameIndex < Dictionary.Count) {
            WriteName((string)Dictionary[nameIndex], writer);
            nameIndex++;
        }
    }
    internal void Initialize(ChartModelHost host) {
        int messageId = 1;
        Extent = 0;
        Mask = 0;
        Shift = 0;
        Limit = 0;
        int mode = Mode;
        if (mode == 0x10000) return;
        if (mode == 0x20000) {
            Remap(host);
            return;
        }
        if (mode == 0x30000) return;
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
    }
    private void Remap(ChartModelHost host) {
        int[] codes;
        System.Collections.ArrayList names;
        int index, source, target, code;
        string name;
        int added;
        codes = new int[host.ahkz()];
        names = new System.Collections.ArrayList();
        // Each index gives a source slot in the old Codes and a target slot in the new array, and
        // target slots never written stay 0.
        for (index = 0; index < host.ahkz(); index++) {
            source = host.ahlf(index);
            target = (int)host.ahlc(index);
            code = Codes[source];
            // Codes below 258 or above 0x7FFF are copied unchanged. Each other code brings its
            // name into a fresh list, and every use appends, so a name used twice is stored twice.
            // For example, if the kept codes are 300 and then 260, the new list holds old entries
            // 42 and 2, and the codes become 258 and 259.
            if (code < 258 || code > 0x7FFF) codes[target] = (ushort)code;
            else {
                name = (string)Dictionary[code - 258];
                added = names.Add(name);
                codes[target] = (ushort)(added + 258);
            }
        }
        CodeCount = (ushort)host.ahkz();
        Codes = codes;
        Dictionary = names;
    }
    private static string ReadName(DataReader reader) {
        int length = reader.yjq();
        byte[] bytes = reader.yjo(length);
        System.Text.Encoding encoding = System.Text.Encoding.ASCII;
        return encoding.GetString(bytes);
    }
    private static void WriteName(string name, OutputWriter writer) {
        // The length is written as a single byte, hence the 255 limit. ASCII encoding gives one
        // byte per character, so the byte count equals name.Length.
        if (name.Length > 255) {
            int messageId = 19;
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        System.Text.Encoding encoding = System.Text.Encoding.ASCII;
        byte[] bytes = encoding.GetBytes(name);
        writer.yjd((byte)bytes.Length);
        writer.yjd(bytes, 0, bytes.Length);
    }
}
