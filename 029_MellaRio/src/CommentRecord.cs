// Written from its caller: the NAME record (0x18) SheetSerializer.WriteNotes writes for each defined
// name of the workbook (WorkbookContext.GetNamedRanges()), the reverse of CellRecord.Parse, which the .xls reader
// (SheetRecordReader3.ApplyName) reads it with: option flags, shortcut key, name length, formula length, sheet index and
// the four text lengths, then the name (a built-in name as its one-byte kind), the formula and the four texts.
using System;
using System.Text;

internal class CommentRecord : PacketBase
{
    internal CommentRecord(CellRecord name)
    {
        Tag(24);
        byte[] formula = name.Data();
        byte[] nameBytes;
        if (name.Alignment == TextDirection.BuiltIn)
        {
            nameBytes = new byte[] { 0, name.Kind };
        }
        else
        {
            nameBytes = EncodeText(name.Text());
        }
        byte[] title = EncodeText(name.Title);
        byte[] comment = EncodeText(name.Comment);
        byte[] description = EncodeText(name.Description);
        byte[] hint = EncodeText(name.Hint);
        int formulaLength = formula != null && formula.Length > 2 ? formula.Length - 2 : 0;
        int length = 14 + nameBytes.Length + formulaLength + title.Length + comment.Length + description.Length + hint.Length;
        Size((short)length);
        data = new byte[length];
        Array.Copy(BitConverter.GetBytes(name.Flags), 0, data, 0, 2);
        data[2] = name.Mode;
        data[3] = (byte)(name.Alignment == TextDirection.BuiltIn ? 1 : TextLength(name.Text()));
        if (formula != null && formula.Length >= 2)
            Array.Copy(formula, 0, data, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)name.Index()), 0, data, 8, 2);
        data[10] = (byte)TextLength(name.Title);
        data[11] = (byte)TextLength(name.Comment);
        data[12] = (byte)TextLength(name.Description);
        data[13] = (byte)TextLength(name.Hint);
        int offset = 14;
        Array.Copy(nameBytes, 0, data, offset, nameBytes.Length);
        offset += nameBytes.Length;
        if (formulaLength != 0)
        {
            Array.Copy(formula, 2, data, offset, formulaLength);
            offset += formulaLength;
        }
        foreach (byte[] text in new byte[][] { title, comment, description, hint })
        {
            Array.Copy(text, 0, data, offset, text.Length);
            offset += text.Length;
        }
    }

    private static int TextLength(string text)
    {
        return text == null ? 0 : text.Length;
    }

    // A text as the reader takes it: a flag byte (0 one byte a character, 1 two bytes) and the characters; nothing for
    // no text.
    private static byte[] EncodeText(string text)
    {
        if (text == null || text == "")
            return new byte[0];
        // EncodeAsSingleByteChars gives one byte a character when every character fits in one, else two.
        byte[] chars = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
        byte flag = (byte)(chars.Length == text.Length ? 0 : 1);
        byte[] result = new byte[chars.Length + 1];
        result[0] = flag;
        Array.Copy(chars, 0, result, 1, chars.Length);
        return result;
    }
}
