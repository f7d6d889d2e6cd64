/*
 * Reads and writes a record made of a 16-byte marker, a version int of 2, a flag int and optional
 * wide strings for type, name and value. The string constructor serializes the record once into
 * memory to learn its byte size and passes that size to SetWeight. ReadContent later relies on
 * Weight() to skip exactly that many bytes. WriteContent patches the flag int after the optional
 * parts are written, and InternalDeserialize uses those flags to decide which parts follow.
 */
using System;
using System.IO;

internal class EmbeddedRecord : WeightedNode
{
	/// <summary>
	/// Leaves the three strings null unless ReadContent fills them from a stream.
	/// </summary>
	internal EmbeddedRecord(int ownerDoc, int ownerBook) : base(ownerDoc, ownerBook)
	{
	}

	internal EmbeddedRecord(int ownerDoc, string name, string value, string type) : base(ownerDoc, 0)
	{
		m_strName = name;
		m_strValue = value;
		m_type = type;
		// The fields must be set first, since GetLength serializes them.
		SetWeight(this.GetLength());
	}

	private int GetLength()
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter bw = new BinaryWriter(ms);
		WriteContent(bw);
		// Position equals bytes written, e.g. 16 marker + 4 version + 4 flag bytes = 24 when all
		// strings are empty.
		return (int)ms.Position;
	}

	internal override void ReadContent(BinaryReader Reader)
	{
		long pos = Reader.BaseStream.Position;
		try
		{
			InternalDeserialize(Reader);
		}
		finally
		{
			// Runs even if parsing throws or stops early, so the reader always ends Weight() bytes
			// past where the record began.
			long size = (long)(pos + Weight());
			Reader.BaseStream.Position = size;
		}
	}

	private void InternalDeserialize(BinaryReader Reader)
	{
		// A zero weight means there is no stored content to parse.
		if (Weight() == 0)
			return;

		Reader.ReadBytes(16);
		int length = Reader.ReadInt32();
		// Any other version leaves the fields as they are.
		if (length != 2)
			return;

		RecordFlags flags = (RecordFlags)Reader.ReadInt32();

		if ((flags & RecordFlags.HasDisplayName) != 0)
			StringCodec.ReadWideStr(Reader);

		if ((flags & RecordFlags.HasFrameName) != 0)
			m_type = StringCodec.ReadWideStr(Reader);

		if ((flags & RecordFlags.HasMoniker) != 0)
		{
			if ((flags & RecordFlags.MonikerSavedAsString) != 0)
			{
				m_strName = StringCodec.ReadWideStr(Reader);
			}
			else
			{
				byte[] cb = Reader.ReadBytes(16);
				if (ArrayComparer.AreEqual(cb, GUID_TYPE_PASSWORD))
				{
					m_strName = ReadNullTerminatedWideStr(Reader);
				}
				else if (ArrayComparer.AreEqual(cb, GUID_TYPE_USERKEY_ENCRYPTED))
				{
					m_strName = ReadCustomDataString(Reader);
				}
				else
				{
					// Class ids other than the two known markers cannot be read, so the id is put
					// into the message.
					string s1 = Res.GetString(SERR_BookmarkUnknownEncryptionType);
					Guid guid = new Guid(cb);
					throw new InvalidOperationException(String.Format(s1, guid.ToString()));
				}
			}
		}

		if ((flags & RecordFlags.HasLocation) != 0)
			m_strValue = StringCodec.ReadWideStr(Reader);

		if ((flags & RecordFlags.HasGuid) != 0)
			Reader.ReadBytes(16);

		if ((flags & RecordFlags.HasCreationTime) != 0)
			Reader.ReadBytes(8);
	}

	internal override void WriteContent(BinaryWriter Writer)
	{
		Writer.Write(GUID_BOOKMARK_START);
		Writer.Write(2);
		int numPos = (int)Writer.BaseStream.Position;
		int num3 = 0;
		// Placeholder; the real flags are written back below.
		Writer.Write(num3);

		if (StringHelper.HasText(m_type))
		{
			StringCodec.WriteWideStr(m_type, Writer);
			// Example: with type and value set and name empty, the flags are 0x80 | 8 = 0x88.
			num3 |= 0x80;
		}

		if (StringHelper.HasText(m_strName))
		{
			Writer.Write(GUID_TYPE_PASSWORD);
			StringCodec.WritePascalWideStr(m_strName, Writer);
			num3 |= 1;
			num3 |= 2;
		}

		if (StringHelper.HasText(m_strValue))
		{
			StringCodec.WriteWideStr(m_strValue, Writer);
			num3 |= 8;
		}

		long numPosEnd = Writer.BaseStream.Position;
		// Seek back to the placeholder, write the flags, then return to the end so later writes
		// append.
		Writer.BaseStream.Position = numPos;
		Writer.Write(num3);
		Writer.BaseStream.Position = numPosEnd;
	}

	internal string Label
	{
		get { return m_strName; }
	}

	internal string Path
	{
		get { return m_strValue; }
	}

	internal string Description
	{
		get { return m_type; }
	}

	private static string ReadNullTerminatedWideStr(BinaryReader bin)
	{
		string s = StringCodec.ReadUnicodeStr(bin);
		// Cuts at the first NUL, so "ab\0cd" becomes "ab".
		int pos = s.IndexOf((char)0x0000);
		if (pos >= 0)
			return s.Substring(0, pos);
		else
			return s;
	}

	private static string ReadCustomDataString(BinaryReader bin)
	{
		bin.ReadUInt16();
		string value = StringCodec.ReadShortString(bin);
		bin.ReadUInt16();
		bin.ReadUInt16();
		for (int count = 0; count < 5; count++)
		{
			bin.ReadInt32();
		}
		int padding = bin.ReadInt32();
		// A non-positive value ends the field after the short string.
		if (padding <= 0)
			return value;
		int length = bin.ReadInt32();
		bin.ReadInt16();
		if (length < 0)
			throw new InvalidDataException("Invalid string length in embedded record.");
		long remaining = bin.BaseStream.Length - bin.BaseStream.Position;
		if (remaining < 0)
			remaining = 0;
		// Clamps to the bytes left, e.g. length 100 with 40 remaining reads 40 bytes, which is 20
		// characters.
		if (length > remaining)
			length = (int)remaining;
		byte[] buffer = bin.ReadBytes(length);
		string result = System.Text.Encoding.Unicode.GetString(buffer);
		return result;
	}

	private string m_strName;
	private string m_strValue;
	private string m_type;

	private static readonly byte[] GUID_BOOKMARK_START;
	private static readonly byte[] GUID_TYPE_PASSWORD;
	private static readonly byte[] GUID_TYPE_USERKEY_ENCRYPTED;

	/// <summary>
	/// These are compared byte by byte with 16-byte fields from the stream; WriteContent also
	/// writes the first two.
	/// </summary>
	static EmbeddedRecord()
	{
		GUID_BOOKMARK_START = new byte[] { 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };
		GUID_TYPE_PASSWORD = new byte[] { 224, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };
		GUID_TYPE_USERKEY_ENCRYPTED = new byte[] { 3, 3, 0, 0, 0, 0, 0, 0, 192, 0, 0, 0, 0, 0, 0, 70 };
	}
}
