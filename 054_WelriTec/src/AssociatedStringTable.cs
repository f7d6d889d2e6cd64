/*
 * Holds a fixed set of named strings and converts them to and from a binary record. The record
 * starts with three 16-bit header values, followed by a fixed sequence of length-prefixed entries.
 * Each entry's prefix is a character count and spans twice that many bytes. Parse and Serialize
 * walk the same slot order: Parse skips the unnamed slots, and Serialize writes zero prefixes in
 * their place.
 */
using System;
using System.IO;

internal class AssociatedStringTable
{
	private ushort flags;

	private string title;

	private string author;

	private string subject;

	private string keywords;

	private string creator;

	private string producer;

	private string comments;

	private string caption;

	private string label;

	/// <summary>
	/// Defaults that Serialize emits when Parse never ran or returned early.
	/// </summary>
	private ushort marker = 0xFFFF;

	private ushort version = 18;

	internal string Title()
	{
		return title;
	}

	internal void SetTitle(string value)
	{
		title = value;
	}

	internal string Author()
	{
		return author;
	}

	internal void SetAuthor(string value)
	{
		author = value;
	}

	internal string Subject()
	{
		return subject;
	}

	internal void SetSubject(string value)
	{
		subject = value;
	}

	internal string Keywords()
	{
		return keywords;
	}

	internal void SetKeywords(string value)
	{
		keywords = value;
	}

	internal string Creator()
	{
		return creator;
	}

	internal void SetCreator(string value)
	{
		creator = value;
	}

	internal string Producer()
	{
		return producer;
	}

	internal void SetProducer(string value)
	{
		producer = value;
	}

	internal string Comments()
	{
		return comments;
	}

	internal void SetComments(string value)
	{
		comments = value;
	}

	internal string Caption()
	{
		return caption;
	}

	internal void SetCaption(string value)
	{
		caption = value;
	}

	internal string Label()
	{
		return label;
	}

	internal void SetLabel(string value)
	{
		label = value;
	}

	internal void Parse(byte[] data)
	{
		// 42 is the size of a record whose entries are all empty: 6 header bytes plus 18 two-byte
		// prefixes. Shorter input leaves every field unchanged.
		if (data.Length < 42)
		{
			return;
		}

		int offset = 0;
		marker = BinaryRecord2.ReadUInt16(data, offset);
		offset += 2;
		version = BinaryRecord2.ReadUInt16(data, offset);
		offset += 2;
		flags = BinaryRecord2.ReadUInt16(data, offset);
		offset += 2;

		// Whatever this slot holds is dropped, since Serialize always writes it back as empty.
		SkipEntry(data, ref offset);
		title = ReadEntry(data, ref offset);
		author = ReadEntry(data, ref offset);
		subject = ReadEntry(data, ref offset);
		keywords = ReadEntry(data, ref offset);
		SkipEntry(data, ref offset);
		creator = ReadEntry(data, ref offset);
		producer = ReadEntry(data, ref offset);
		comments = ReadEntry(data, ref offset);
		caption = ReadEntry(data, ref offset);
		for (int i = 0; i < 7; i++)
		{
			SkipEntry(data, ref offset);
		}

		// The label is the last entry. The offset is not advanced past it because nothing is read
		// afterwards. A zero length keeps the previous label.
		ushort length = BinaryRecord2.ReadUInt16(data, offset);
		offset += 2;
		if (length > 0)
		{
			label = BinaryRecord2.ReadString(data, offset, (ushort)(length * 2));
		}
	}

	internal byte[] Serialize()
	{
		MemoryStream stream = new MemoryStream();
		BinaryRecord2.WriteUInt16(stream, marker);
		BinaryRecord2.WriteUInt16(stream, version);
		BinaryRecord2.WriteUInt16(stream, flags);
		BinaryRecord2.WriteUInt16(stream, 0);

		WriteEntry(stream, title);
		WriteEntry(stream, author);
		WriteEntry(stream, subject);
		WriteEntry(stream, keywords);
		BinaryRecord2.WriteUInt16(stream, 0);
		WriteEntry(stream, creator);
		WriteEntry(stream, producer);
		WriteEntry(stream, comments);
		WriteEntry(stream, caption);
		for (int i = 0; i < 7; i++)
		{
			BinaryRecord2.WriteUInt16(stream, 0);
		}

		if (!string.IsNullOrEmpty(label))
		{
			// This overwrites the field itself, so Label() returns the truncated text after
			// serializing.
			if (label.Length > 15)
			{
				label = label.Substring(0, 15);
			}
			BinaryRecord2.WriteString(stream, label);
		}
		else
		{
			BinaryRecord2.WriteUInt16(stream, 0);
		}

		byte[] result = new byte[stream.Length];
		// GetBuffer can be longer than the written data, so only stream.Length bytes are copied.
		Buffer.BlockCopy(stream.GetBuffer(), 0, result, 0, (int)stream.Length);
		return result;
	}

	/// <summary>
	/// Example: a prefix of 5 reads 10 bytes and moves the offset 12 bytes in total.
	/// </summary>
	private static string ReadEntry(byte[] data, ref int offset)
	{
		ushort length = BinaryRecord2.ReadUInt16(data, offset);
		offset += 2;
		string value = BinaryRecord2.ReadString(data, offset, (ushort)(length * 2));
		offset += length * 2;
		return value;
	}

	private static void SkipEntry(byte[] data, ref int offset)
	{
		ushort length = BinaryRecord2.ReadUInt16(data, offset);
		offset += 2;
		offset += length * 2;
	}

	/// <summary>
	/// Null and empty strings both become a bare zero prefix.
	/// </summary>
	private static void WriteEntry(Stream stream, string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			BinaryRecord2.WriteString(stream, value);
		}
		else
		{
			BinaryRecord2.WriteUInt16(stream, 0);
		}
	}
}
