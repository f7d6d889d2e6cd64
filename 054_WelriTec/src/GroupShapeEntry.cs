/*
 * Reads and writes a hyperlink payload: a 16-byte class identifier, a stream version that must be
 * 2, a flags word, and then optional fields whose presence each flag bit signals. Reading keeps
 * only the target, location and frame name, and skips the display name, GUID and creation time.
 * Writing emits the frame name, the target (tagged with the URL moniker identifier) and the
 * location, then patches the flags word once the set bits are known. The string constructor sizes
 * the record by doing a trial write into memory and passes the byte count to fsn.
 */
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields.Shape;
using System;
using System.IO;
using System.Text;

internal class GroupShapeEntry : ShapeContent
{
	private static readonly byte[] HyperlinkClsid;

	private static readonly byte[] UrlMonikerClsid;

	private static readonly byte[] FileMonikerClsid;

	private string m_target;

	private string m_location;

	private string m_frameName;

	internal GroupShapeEntry(int version, int RecordInstance) : base(version, RecordInstance)
	{
	}

	internal GroupShapeEntry(int version, string target, string location, string frameName) : base(version, 0)
	{
		m_target = target;
		m_location = location;
		m_frameName = frameName;
		fsn(ComputeRecordLength());
	}

	private int ComputeRecordLength()
	{
		// Returns the number of bytes the helper writes into a throwaway in-memory stream.
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(memoryStream);
		__n5feceb66ffc86f38d952786c(writer);
		return (int)memoryStream.Position;
	}

	internal override void ReadData(BinaryReader reader)
	{
		int position = (int)reader.BaseStream.Position;
		try
		{
			// The finally block moves the stream to the start position plus fsm(), whether the
			// parse ends early on an empty length or a version other than 2, or throws on an
			// unknown moniker, so the next record starts in the right place.
			ReadHyperlink(reader);
		}
		finally
		{
			int num = position + fsm();
			reader.BaseStream.Position = num;
		}
	}

	private void ReadHyperlink(BinaryReader reader)
	{
		if (fsm() == 0)
		{
			return;
		}
		reader.ReadBytes(16);
		int streamVersion = reader.ReadInt32();
		if (streamVersion != 2)
		{
			return;
		}
		EsUriFlags flags = (EsUriFlags)reader.ReadInt32();
		if ((flags & EsUriFlags.HasDisplayName) != 0)
		{
			// Read only to get past the display name; the value is discarded.
			TextEncodingHelper.ReadCharCountUnicode(reader);
		}
		if ((flags & EsUriFlags.HasFrameName) != 0)
		{
			m_frameName = TextEncodingHelper.ReadCharCountUnicode(reader);
		}
		if ((flags & EsUriFlags.HasMoniker) != 0)
		{
			if ((flags & EsUriFlags.MonikerSavedAsStr) != 0)
			{
				m_target = TextEncodingHelper.ReadCharCountUnicode(reader);
			}
			else
			{
				// Without a string form, the moniker is a class identifier followed by data whose
				// layout depends on that identifier.
				byte[] clsid = reader.ReadBytes(16);
				if (GridEquality.adya(clsid, UrlMonikerClsid))
				{
					m_target = ReadByteLengthPrefixedLenUnicodeString(reader);
				}
				else if (GridEquality.adya(clsid, FileMonikerClsid))
				{
					m_target = ReadUInt16LengthPrefixedUnicodeString(reader);
				}
				else
				{
					// Any other identifier throws InvalidOperationException, with the GUID
					// formatted into the message.
					string format = ColumnCollection.b("䤞⅏ّ㶓睕籗篙薛⭝ꚟ뾡켣", 18);
					Guid guid = new Guid(clsid);
					throw new InvalidOperationException(string.Format(format, guid.ToString()));
				}
			}
		}
		if ((flags & EsUriFlags.HasLocationStr) != 0)
		{
			m_location = TextEncodingHelper.ReadCharCountUnicode(reader);
		}
		if ((flags & EsUriFlags.HasGUID) != 0)
		{
			reader.ReadBytes(16);
		}
		if ((flags & EsUriFlags.HasCreationTime) != 0)
		{
			reader.ReadBytes(8);
		}
	}

	private static string ReadByteLengthPrefixedLenUnicodeString(BinaryReader reader)
	{
		string text = TextEncodingHelper.ReadPrefixedUnicode(reader);
		// Cuts the text at the first NUL, so "abc\0junk" becomes "abc".
		int num = text.IndexOf('\0');
		if (num >= 0)
		{
			return text.Substring(0, num);
		}
		return text;
	}

	private static string ReadUInt16LengthPrefixedUnicodeString(BinaryReader reader)
	{
		// After the ANSI path, the code skips two UInt16 values and five Int32 values. If the next
		// Int32 is positive, it reads a byte count, skips a 16-bit value and decodes that many
		// bytes as UTF-16. That result is returned in place of the ANSI text, for example 10 bytes
		// giving 5 characters.
		reader.ReadUInt16();
		string text = TextEncodingHelper.ReadPrefixedAnsi(reader);
		reader.ReadUInt16();
		reader.ReadUInt16();
		for (int i = 0; i < 5; i++)
		{
			reader.ReadInt32();
		}
		int num2 = reader.ReadInt32();
		if (num2 > 0)
		{
			int count = reader.ReadInt32();
			reader.ReadInt16();
			byte[] bytes = reader.ReadBytes(count);
			string @string = Encoding.Unicode.GetString(bytes);
			return @string;
		}
		return text;
	}

	internal override void WriteData(BinaryWriter writer)
	{
		// The identifier and version 2 are written even when all three strings are empty, and the
		// flags then stay 0.
		writer.Write(HyperlinkClsid);
		writer.Write(2);
		// Remembers where the flags placeholder goes so it can be overwritten once the bits are
		// known.
		int position = (int)writer.BaseStream.Position;
		int value = 0;
		writer.Write(value);
		if (StringHelper.gnq(m_frameName))
		{
			TextEncodingHelper.WriteUnicodeWithLength(m_frameName, writer);
			value |= 0x80;
		}
		if (StringHelper.gnq(m_target))
		{
			writer.Write(UrlMonikerClsid);
			TextEncodingHelper.WriteCharCountUnicode(m_target, writer);
			value |= 1;
			value |= 2;
		}
		if (StringHelper.gnq(m_location))
		{
			TextEncodingHelper.WriteUnicodeWithLength(m_location, writer);
			value |= 8;
		}
		// For example, a frame name and a location with no target give 0x80 | 8 = 0x88. The stream
		// is then returned to the end so later writes follow the payload.
		int position2 = (int)writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		writer.Write(value);
		writer.BaseStream.Position = position2;
	}

	/// <summary>
	/// Stays null until a constructor sets it or ReadHyperlink finds the matching flag.
	/// </summary>
	internal string GetTarget()
	{
		return m_target;
	}

	internal string GetLocation()
	{
		return m_location;
	}

	internal string GetFrameName()
	{
		return m_frameName;
	}

	static GroupShapeEntry()
	{
		// The first identifier begins every written payload, and the other two are compared
		// against a moniker's class identifier when reading.
		HyperlinkClsid = new byte[16]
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
		UrlMonikerClsid = new byte[16]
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
		FileMonikerClsid = new byte[16]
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
