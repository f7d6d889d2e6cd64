/*
 * Reads and writes a hyperlink record: a 16-byte identifier, a version number, a flags word, and
 * then optional strings and blocks chosen by flag bits. Read moves the stream to the record start
 * plus lej() in a finally block, so the next record starts in the right place even when parsing
 * stops early or throws. The four-argument constructor works out its length by running
 * __n5feceb66ffc86f38d952786c on a scratch stream and passing the number of bytes produced to lek.
 */
using System;
using System.Text;
using WelriTec.Fields.Shape;

internal class HyperlinkUriRecord : BinaryFieldBase 
{
	/// <summary>
	/// The static constructor fills these tables. HyperlinkClsid begins each written record.
	/// UrlMonikerClsid comes before a written moniker. When reading, matching either moniker table
	/// picks the layout used to parse it.
	/// </summary>
	private static readonly byte[] HyperlinkClsid;
	private static readonly byte[] UrlMonikerClsid;
	private static readonly byte[] FileMonikerClsid;

	private string moniker;
	private string location;
	private string frameName;

	/// <summary>
	/// This constructor is used for reading: the length comes from the caller, and the strings stay
	/// null until Read sets them.
	/// </summary>
	internal HyperlinkUriRecord(int fieldId, int length) : base(fieldId, length) 
	{
	}
	internal HyperlinkUriRecord(int fieldId, string moniker, string location, string frameName) : 
		base(fieldId, 0) 
	{
		this.moniker = moniker;
		this.location = location;
		this.frameName = frameName;
		lek(GetDataSize());
	}
    private int GetDataSize() 
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream);
		this.__n5feceb66ffc86f38d952786c(writer);
		// The position equals the bytes written, so a 40-byte body gives a length of 40.
		return (int)memoryStream.Position;
	}
    internal override void Read(System.IO.BinaryReader reader) {
		int start = (int)reader.BaseStream.Position;
		try
		{
			this.ReadHyperlink(reader);
		}
		finally
		{
			// This skips any unread bytes or rewinds over bytes read too far. For example, start
			// 100 and length 60 leaves the stream at 160.
			int end = start + this.lej();
			reader.BaseStream.Position = (long)end;
		}
	}
    private void ReadHyperlink(System.IO.BinaryReader reader) 
	{
		if (this.lej() == 0)
		{
			return;
		}
		reader.ReadBytes(16);
		int version = reader.ReadInt32();
		// For any version other than 2, every string stays unset, and the finally block in Read
		// skips the body.
		if (version != 2)
		{
			return;
		}
		EsUriFlags flags = (EsUriFlags)reader.ReadInt32();
		if ((flags & EsUriFlags.HasDisplayName) != 0)
		{
			// The display name is read only to advance the stream and is discarded.
			BinaryTextCodec.ReadCountedUnicodeString(reader);
		}
		if ((flags & EsUriFlags.HasFrameName) != 0)
		{
			this.frameName = BinaryTextCodec.ReadCountedUnicodeString(reader);
		}
		if ((flags & EsUriFlags.HasMoniker) != 0)
		{
			// A moniker saved as a string is read directly. Otherwise its 16-byte identifier
			// chooses the parser.
			if ((flags & EsUriFlags.MonikerSavedAsStr) != 0)
			{
				this.moniker = BinaryTextCodec.ReadCountedUnicodeString(reader);
			}
			else
			{
				byte[] clsid = reader.ReadBytes(16);
				if (ByteArrayComparer.__nd4735e3a265e16eee03f5971(clsid, UrlMonikerClsid))
				{
					this.moniker = ReadUrlMoniker(reader);
				}
				else if (ByteArrayComparer.__nd4735e3a265e16eee03f5971(clsid, FileMonikerClsid))
				{
					this.moniker = ReadFileMoniker(reader);
				}
				else
				{
					// An unrecognised identifier stops parsing with an exception that shows the
					// identifier in Guid form. Read still repositions the stream.
					string format = Spire.CompoundFile.Doc.ClipboardData.b("񰟠控آ\udddas￿ﷶ", 4);
					Guid guid = new Guid(clsid);
					throw new InvalidOperationException(string.Format(format, (object)guid.ToString()));
				}
			}
		}
		if ((flags & EsUriFlags.HasLocationStr) != 0)
		{
			this.location = BinaryTextCodec.ReadCountedUnicodeString(reader);
		}
		// The GUID (16 bytes) and the creation time (8 bytes) are skipped and not kept.
		if ((flags & EsUriFlags.HasGUID) != 0)
		{
			reader.ReadBytes(16);
		}
		if ((flags & EsUriFlags.HasCreationTime) != 0)
		{
			reader.ReadBytes(8);
		}
	}

	private static string ReadUrlMoniker(System.IO.BinaryReader reader)
	{
		string text = BinaryTextCodec.ReadCountedString(reader);
		int index = text.IndexOf('\0');
		if (index >= 0)
		{
			return text.Substring(0, index);
		}
		return text;
	}

	private static string ReadFileMoniker(System.IO.BinaryReader reader)
	{
		reader.ReadUInt16();
		string ansiPath = BinaryTextCodec.ReadCountedAnsiString(reader);
		reader.ReadUInt16();
		reader.ReadUInt16();
		for (int i = 0; i < 5; i++)
		{
			reader.ReadInt32();
		}
		// A positive size means a Unicode path follows: a byte count, a 2-byte value, and then
		// that many UTF-16LE bytes, which take the place of the ANSI path.
		int unicodePathSize = reader.ReadInt32();
		if (unicodePathSize > 0)
		{
			int count = reader.ReadInt32();
			reader.ReadInt16();
			byte[] bytes = reader.ReadBytes(count);
			string @string = Encoding.Unicode.GetString(bytes);
			return @string;
		}
		return ansiPath;
	}

	internal override void Write(System.IO.BinaryWriter writer) 
	{
		writer.Write(HyperlinkClsid);
		writer.Write(2);
		// The flags word is written as 0 first and filled in once the optional parts are known.
		int flagsPosition = (int)writer.BaseStream.Position;
		int flags = 0;
		writer.Write(flags);
		// Each optional part is written only when StringUtil.__n4fc82b26aecb47d2868c4efb returns
		// true, and it sets its own bit: 128 for the frame name, 3 for the moniker, and 8 for the
		// location.
		if (StringUtil.__n4fc82b26aecb47d2868c4efb(this.frameName))
		{
			BinaryTextCodec.WriteCountedUnicodeString(this.frameName, writer);
			flags |= 128;
		}
		if (StringUtil.__n4fc82b26aecb47d2868c4efb(this.moniker))
		{
			// The moniker is always written in the URL-moniker form, whichever form it was read
			// from.
			writer.Write(UrlMonikerClsid);
			BinaryTextCodec.WriteCountedUnicodeBytes(this.moniker, writer);
			flags |= (1 | 2);
		}
		if (StringUtil.__n4fc82b26aecb47d2868c4efb(this.location))
		{
			BinaryTextCodec.WriteCountedUnicodeString(this.location, writer);
			flags |= 8;
		}
		// The code seeks back to overwrite the placeholder, for example 128|8 = 136 when the frame
		// name and location are set, and then returns to the end so later writes append.
		int endPosition = (int)writer.BaseStream.Position;
		writer.BaseStream.Position = (long)flagsPosition;
		writer.Write(flags);
		writer.BaseStream.Position = (long)endPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetMoniker()
	{
		return this.moniker;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetLocation()
	{
		return this.location;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string GetFrameName()
	{
		return this.frameName;
	}

    static HyperlinkUriRecord() {
        HyperlinkUriRecord.HyperlinkClsid = new byte[16]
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
        HyperlinkUriRecord.UrlMonikerClsid = new byte[16]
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
        HyperlinkUriRecord.FileMonikerClsid = new byte[16]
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
