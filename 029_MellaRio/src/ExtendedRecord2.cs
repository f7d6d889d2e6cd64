// Written from its caller: the NAMECMT record (0x894) SheetSerializer.WriteNotes writes after the
// NAME record of a defined name that has a comment (CellRecord.Note()): the future-record header (record type, no
// flags, eight reserved bytes), the name and comment lengths, then the name and the comment, each a flag byte (0 one byte
// a character, 1 two bytes) and its characters.
using System;
using System.Text;

internal class ExtendedRecord2 : PacketBase
{
    internal ExtendedRecord2()
    {
        Tag(2196);
    }

    internal void SetSource(CellRecord name)
    {
        string text = name.Text() ?? "";
        string note = name.Note() ?? "";
        byte[] nameBytes = EncodeText(text);
        byte[] noteBytes = EncodeText(note);
        int length = 16 + nameBytes.Length + noteBytes.Length;
        Size((short)length);
        data = new byte[length];
        Array.Copy(BitConverter.GetBytes((ushort)2196), 0, data, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, 12, 2);
        Array.Copy(BitConverter.GetBytes((ushort)note.Length), 0, data, 14, 2);
        Array.Copy(nameBytes, 0, data, 16, nameBytes.Length);
        Array.Copy(noteBytes, 0, data, 16 + nameBytes.Length, noteBytes.Length);
    }

    private static byte[] EncodeText(string text)
    {
        if (text == "")
            return new byte[] { 0 };
        // EncodeAsSingleByteChars gives one byte a character when every character fits in one, else two.
        byte[] chars = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
        byte flag = (byte)(chars.Length == text.Length ? 0 : 1);
        byte[] result = new byte[chars.Length + 1];
        result[0] = flag;
        Array.Copy(chars, 0, result, 1, chars.Length);
        return result;
    }
}
