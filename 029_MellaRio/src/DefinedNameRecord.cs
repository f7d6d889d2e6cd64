/*
 * Serializes a hyperlink into record 360, choosing one of three layouts by its Kind. Kind 0 writes
 * type 0, a generated string and a 4-byte 0xff marker. Kind 3 writes type 1 and the two address
 * parts. Any other Kind writes type 2, a generated string and the URL. Each branch sizes data
 * before it writes.
 */
using System;
internal class DefinedNameRecord : BiffRecord {
    internal DefinedNameRecord() {
        recordId = 360;
    }
    internal void WriteDefinedName(Hyperlink3 A_0) {
        int num = 12;
        int num2 = 2;
        switch ((int)A_0.Kind()) {
        case 0: {
            num2 += 12;
            num2 += 4;
            data = new byte[num2];
            Byte[] FlagForObject = new Byte[]{ 0xff, 0xff, 0xff, 0xff };
            Array.Copy(System.BitConverter.GetBytes((short)0), 0, data, 0, 2);
            int num4 = 2;
            BinaryCodec.WriteString(data, ref num4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            Array.Copy(FlagForObject, 0, data, num4, 4);
            return;
        }
        case 3: {
            string text;
            string cbtext;
            A_0.SplitAddress(out text, out cbtext);
            // For cbtext "Sheet" and text "A1" this gives 2 + 8 + 10 + 4 = 24 bytes; cbtext is
            // written before text.
            num2 += 8 + cbtext.Length * 2 + text.Length * 2;
            data = new byte[num2];
            Array.Copy(System.BitConverter.GetBytes((short)1), 0, data, 0, 2);
            int num3 = 2;
            BinaryCodec.WriteString(data, ref num3, cbtext);
            BinaryCodec.WriteString(data, ref num3, text);
            return;
        }
        default: {
            string url;
            string text2;
            A_0.ParsePathParts(out url, out text2);
            num2 += 16 + url.Length * 2;
            data = new byte[num2];
            Array.Copy(System.BitConverter.GetBytes((short)2), 0, data, 0, 2);
            int num5 = 2;
            BinaryCodec.WriteString(data, ref num5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num));
            BinaryCodec.WriteString(data, ref num5, url);
            return;
        }
        }
    }
}
