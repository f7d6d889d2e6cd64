/// <summary>
/// Reads and writes a record laid out as a 16-byte header id, a version number of 2, a flags word,
/// and then optional parts chosen by those flags, keeping the moniker, location and frame name it
/// finds. The building constructor sizes the record by running Write into a throwaway memory stream
/// and passes that byte count to epd. Read always leaves the stream at the record start plus epd(),
/// even when parsing returns early or throws. Write puts a zero flags word first and patches it
/// once the optional parts are known.
/// </summary>
internal class TableRecord2 : Serializable2
{
	private string moniker;

	private string location;

	private string frameName;

	private static readonly byte[] monikerHeaderClsid;

	private static readonly byte[] ansiMonikerClsid;

	private static readonly byte[] unicodeMonikerClsid;

	internal TableRecord2(int recordType, int recordLength)
		: base(recordType, recordLength)
	{
	}

	internal TableRecord2(int recordType, string moniker, string location, string frameName)
		: base(recordType, 0)
	{
		this.moniker = moniker;
		this.location = location;
		this.frameName = frameName;
		// This must run after the fields are set, because the size comes from writing them.
		epd(GetSerializedSize());
	}

	private int GetSerializedSize()
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream);
		Write(writer);
		// The stream starts empty at position zero, so the position after one full write equals
		// the byte count.
		return (int)memoryStream.Position;
	}

	internal override void Read(System.IO.BinaryReader reader)
	{
		int position = (int)reader.BaseStream.Position;
		try
		{
			ReadContent(reader);
		}
		finally
		{
			int num = position + epd();
			reader.BaseStream.Position = num;
		}
	}

	private void ReadContent(System.IO.BinaryReader reader)
	{
		// A zero epd() means there is no content, so nothing is read and Read leaves the stream
		// where it started.
		if (epd() == 0)
		{
			return;
		}
		// The 16-byte header id is skipped without being checked.
		reader.ReadBytes(16);
		int streamVersion = reader.ReadInt32();
		// Any version other than 2 stops parsing here, and the finally block in Read still skips
		// the rest of the record.
		if (streamVersion != 2)
		{
			return;
		}
		WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags escherUriFlags = (WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags)reader.ReadInt32();
		if ((escherUriFlags & WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags.HasDisplayName) != 0)
		{
			// The display name is read only to move past it and is not kept.
			BitFieldHelper.oqy(reader);
		}
		if ((escherUriFlags & WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags.HasFrameName) != 0)
		{
			frameName = BitFieldHelper.oqy(reader);
		}
		if ((escherUriFlags & WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags.HasMoniker) != 0)
		{
			if ((escherUriFlags & WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags.MonikerSavedAsStr) != 0)
			{
				moniker = BitFieldHelper.oqy(reader);
			}
			else
			{
				// When the moniker is not stored as a string, a 16-byte id picks the reader, and
				// an id matching neither known array throws InvalidOperationException.
				byte[] array = reader.ReadBytes(16);
				if (GridEquality.adya(array, ansiMonikerClsid))
				{
					moniker = ReadAnsiMoniker(reader);
				}
				else if (GridEquality.adya(array, unicodeMonikerClsid))
				{
					moniker = ReadUnicodeMoniker(reader);
				}
				else
				{
					string file = "TODO";
					global::System.Guid guid = new global::System.Guid(array);
					throw new System.InvalidOperationException(string.Format(file, guid.ToString()));
				}
			}
		}
		if ((escherUriFlags & WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags.HasLocationStr) != 0)
		{
			location = BitFieldHelper.oqy(reader);
		}
		if ((escherUriFlags & WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags.HasGUID) != 0)
		{
			reader.ReadBytes(16);
		}
		if ((escherUriFlags & WelriTec.Documents.Converters.BinaryDoc.evnelin.EscherUriFlags.HasCreationTime) != 0)
		{
			reader.ReadBytes(8);
		}
	}

	private static string ReadAnsiMoniker(System.IO.BinaryReader reader)
	{
		string text = BitFieldHelper.oqx(reader);
		// The text is cut at the first NUL, so "a.doc\0xy" gives "a.doc".
		int num = text.IndexOf('\0');
		if (num >= 0)
		{
			return text.Substring(0, num);
		}
		return text;
	}

	private static string ReadUnicodeMoniker(System.IO.BinaryReader reader)
	{
		// The fields around the name are read and dropped: one UInt16 before it, two after it,
		// then five Int32 values.
		reader.ReadUInt16();
		string text = BitFieldHelper.oqu(reader);
		reader.ReadUInt16();
		reader.ReadUInt16();
		for (int num = 0; num < 5; num++)
		{
			reader.ReadInt32();
		}
		int num2 = reader.ReadInt32();
		// A size of zero or less means there is no extended part, so the first name is returned.
		if (num2 <= 0)
		{
			return text;
		}
		// Otherwise a byte count and a 16-bit value come before UTF-16LE bytes that replace the
		// first name; a count of 6 gives three characters.
		int count = reader.ReadInt32();
		reader.ReadInt16();
		byte[] bytes = reader.ReadBytes(count);
		string text2 = global::System.Text.Encoding.Unicode.GetString(bytes);
		return text2;
	}

	internal override void Write(System.IO.BinaryWriter writer)
	{
		writer.Write(monikerHeaderClsid);
		writer.Write(2);
		// The flags position is saved so the word can be rewritten after the optional parts are
		// written.
		int position = (int)writer.BaseStream.Position;
		int value = 0;
		writer.Write(value);
		if (StringHelper.gnq(frameName))
		{
			BitFieldHelper.oqy(frameName, writer);
			// Flag values set here are 128 for the frame name, 1 and 2 for the moniker, and 8 for
			// the location, so a frame name plus a location gives 136.
			value |= 128;
		}
		if (StringHelper.gnq(moniker))
		{
			// The moniker is always written after ansiMonikerClsid, never after the unicode id.
			writer.Write(ansiMonikerClsid);
			BitFieldHelper.oqu(moniker, writer);
			value |= 1;
			value |= 2;
		}
		if (StringHelper.gnq(location))
		{
			BitFieldHelper.oqy(location, writer);
			value |= 8;
		}
		int position2 = (int)writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		writer.Write(value);
		// The end position is restored so that GetSerializedSize and later writes see the full
		// length.
		writer.BaseStream.Position = position2;
	}

	internal string GetMoniker()
	{
		return moniker;
	}

	internal string GetLocation()
	{
		return location;
	}

	internal string GetFrameName()
	{
		return frameName;
	}

	static TableRecord2()
	{
		monikerHeaderClsid = new byte[16]
		{
			208,
			201,
			234,
			121,
			249,
			186,
			206,
			17,
			140,
			130,
			0,
			170,
			0,
			75,
			169,
			11
		};
		ansiMonikerClsid = new byte[16]
		{
			224,
			201,
			234,
			121,
			249,
			186,
			206,
			17,
			140,
			130,
			0,
			170,
			0,
			75,
			169,
			11
		};
		unicodeMonikerClsid = new byte[16]
		{
			3,
			3,
			0,
			0,
			0,
			0,
			0,
			0,
			192,
			0,
			0,
			0,
			0,
			0,
			0,
			70
		};
	}
}
