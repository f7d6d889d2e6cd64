/*
 * Holds either a standard clipboard format value or a text string, and reads or writes it as one
 * record. Each record opens with an Int32 header: a positive value is followed by that many bytes
 * of null-terminated text, a negative value by the format as a second Int32, and zero means the
 * record carries neither. Write and the reader constructor must be given the same unicode flag,
 * since it alone decides how the text bytes are encoded.
 */
using System.IO;
using System.Text;
using WelriTec.Documents;

internal class ClipboardPayload
{
	internal ClipboardPayload(StandardClipboardFormat format)
	{
		this.format = format;
	}

	internal ClipboardPayload(string text)
	{
		this.text = text;
	}

	/// <summary>
	/// Consumes exactly one record from the reader's current position; a zero header leaves both
	/// text and format at their defaults.
	/// </summary>
	internal ClipboardPayload(BinaryReader reader, bool unicode)
	{
		int num = reader.ReadInt32();
		bool flag = num > 0;
		if (flag)
		{
			this.text = (unicode ? this.ReadUnicode(reader, num) : this.ReadAnsi(reader, num));
		}
		else
		{
			bool flag2 = num < 0;
			if (flag2)
			{
				// Only the sign of the header matters here; Write always emits -1 before the
				// format value.
				this.format = (StandardClipboardFormat)reader.ReadInt32();
			}
		}
	}

	private string ReadUnicode(BinaryReader reader, int byteCount)
	{
		bool flag = byteCount == 0;
		string result;
		if (flag)
		{
			result = string.Empty;
		}
		else
		{
			byte[] bytes = reader.ReadBytes(byteCount);
			// The byte count includes the two-byte null terminator, so it is left out of the
			// decoding: for "ab" the header is 6, six bytes are read and the first four give "ab".
			result = Encoding.Unicode.GetString(bytes, 0, byteCount - 2);
		}
		return result;
	}

	private string ReadAnsi(BinaryReader reader, int byteCount)
	{
		string result = "";
		bool flag = byteCount > 0;
		if (flag)
		{
			byte[] bytes = reader.ReadBytes(byteCount - 1);
			// Reads past the terminating zero byte so the next record starts at the right offset.
			reader.ReadByte();
			result = Encoding.GetEncoding(1251).GetString(bytes);
		}
		return result;
	}

	internal void Write(BinaryWriter writer, bool unicode)
	{
		// A payload built from a format ignores its text, so the format always wins here.
		bool flag = this.format != StandardClipboardFormat.None;
		if (flag)
		{
			writer.Write(-1);
			writer.Write((int)this.format);
		}
		else
		{
			bool flag2 = StringHelper.gnq(this.text);
			if (flag2)
			{
				bool flag3 = unicode;
				if (flag3)
				{
					this.WriteUnicodeWithByteCount(this.text, writer);
				}
				else
				{
					this.WriteAnsi(writer, this.text);
				}
			}
			else
			{
				// The text was rejected by StringHelper.gnq, so a zero header is written and the
				// reader restores a payload with no text.
				writer.Write(0);
			}
		}
	}

	private int WriteUnicodeBytes(string value, BinaryWriter writer)
	{
		// The array holds two bytes more than the encoded characters, and they stay zero, forming
		// the terminator that ReadUnicode drops.
		byte[] array = new byte[this.GetUnicodeByteCount(value)];
		Encoding.Unicode.GetBytes(value, 0, value.Length, array, 0);
		writer.Write(array);
		return array.Length;
	}

	private void WriteUnicodeWithByteCount(string value, BinaryWriter writer)
	{
		writer.Write(this.GetUnicodeByteCount(value));
		this.WriteUnicodeBytes(value, writer);
	}

	private int GetUnicodeByteCount(string value)
	{
		return this.GetCharCount(value) * 2;
	}

	private int GetCharCount(string value)
	{
		return value.Length + 1;
	}

	private void WriteAnsiString(BinaryWriter writer, string value)
	{
		string text = (value == null) ? "" : value;
		value = text;
		// Character count plus one for the trailing zero byte; ReadAnsi treats this number as a
		// byte count.
		writer.Write(value.Length + 1);
		writer.Write(Encoding.GetEncoding(1251).GetBytes(value));
		writer.Write((byte)0);
	}

	private void WriteAnsi(BinaryWriter writer, string value)
	{
		bool flag = value != null && value.Length > 0;
		if (flag)
		{
			this.WriteAnsiString(writer, value);
		}
		else
		{
			// An empty or null string gets a zero header, matching the reader's empty case.
			writer.Write(0);
		}
	}

	internal StandardClipboardFormat Format
	{
		get
		{
			return this.format;
		}
	}

	internal string Text
	{
		get
		{
			return this.text;
		}
	}

	private readonly string text;

	private readonly StandardClipboardFormat format = StandardClipboardFormat.None;
}
