/*
 * Holds one clipboard entry, either text or a standard clipboard format, and serializes it in a
 * length-prefixed binary layout. A positive Int32 length introduces text: UTF-16 with a two-byte
 * terminator, or code page 1251 bytes with a one-byte terminator, depending on the unicode flag. A
 * negative length is followed by an Int32 format value, and zero means neither. Reading and
 * writing must use the same unicode flag, since the length counts bytes in both encodings.
 */
using System.IO;
using System.Text;
using WelriTec.Documents;


class ClipboardEntry
{
	private readonly string text;
    private readonly StandardClipboardFormat format = StandardClipboardFormat.None;

    internal ClipboardEntry(StandardClipboardFormat format)
    {
		this.format = format;
	}

	internal ClipboardEntry(string text)
    {
		this.text = text;
	}

	/// <summary>
	/// Any negative length selects a format entry, though WriteContent only writes -1; a zero
	/// length leaves both text and format at their defaults.
	/// </summary>
	internal ClipboardEntry(BinaryReader reader, bool unicode)
    {
		int length = reader.ReadInt32();
		if (length > 0)
		{
			text = unicode ? ReadUnicodeString(reader, length) : ReadAnsiString(reader, length);
		}
		else
		{
			if (length < 0)
			{
		    	format = (StandardClipboardFormat)reader.ReadInt32();
			}
		}
	}

    private string ReadUnicodeString(BinaryReader reader, int length)
    {
		if (length == 0)
		{
			return string.Empty;
		}
		byte[] array = reader.ReadBytes(length);
		// The count includes the terminator, so "ab" arrives as 6 bytes and only the first 4 are
		// decoded.
		return Encoding.Unicode.GetString(array, 0, length - 2);
	}

    private string ReadAnsiString(BinaryReader reader, int length)
    {
		string result = "";
		if (length > 0)
		{
			// Length counts the trailing zero byte, which is read and dropped so the stream stays
			// aligned.
			byte[] array = reader.ReadBytes(length - 1);
			reader.ReadByte();
			result = Encoding.GetEncoding(1251).GetString(array);
		}
		return result;
	}

	internal void WriteContent(BinaryWriter writer, bool unicode)
    {
		// A format takes priority over text, so an entry built with a format never writes text.
		if (format != StandardClipboardFormat.None)
		{
			writer.Write(-1);
			writer.Write((int)format);
			return;
		}
		if (!TextHelper.__n4fc82b26aecb47d2868c4efb(text))
		{
			writer.Write(0);
			return;
		}
		if (unicode)
		{
			WriteUnicodeString(text, writer);
			return;
		}
		WriteAnsiString(writer, text);
	}

    private int WriteUnicodeBytes(string value, BinaryWriter writer)
    {
		byte[] array = new byte[GetUnicodeByteCount(value)];
		Encoding.Unicode.GetBytes(value, 0, value.Length, array, 0);
		writer.Write(array);
		return array.Length;
    }

    private void WriteUnicodeString(string value, BinaryWriter writer)
    {
		// Unicode length is written in bytes, terminator included, e.g. "ab" writes 6 then 6
		// bytes; the reader treats that count as bytes.
		writer.Write(GetUnicodeByteCount(value));
		WriteUnicodeBytes(value, writer);
	}

    private int GetUnicodeByteCount(string value)
    {
		return GetCharCount(value) * 2;
	}

    private int GetCharCount(string value)
    {
		return value.Length + 1;
	}

    private void WriteAnsiChars(BinaryWriter writer, string value)
    {
		value = value ?? "";
		writer.Write(value.Length + 1);
		writer.Write(Encoding.GetEncoding(1251).GetBytes(value));
		writer.Write((byte)0);
	}

    private void WriteAnsiString(BinaryWriter writer, string value)
    {
		if (value == null || value.Length <= 0)
		{
			writer.Write(0);
			return;
		}
		WriteAnsiChars(writer, value);
	}

    internal StandardClipboardFormat Format
    {
		get
		{
			return format;
		}
    }

    internal string Text
	{
		get
		{
			return text;
		}
	}
}
