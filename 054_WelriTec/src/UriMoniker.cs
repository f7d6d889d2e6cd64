/*
 * Reads and writes a hyperlink record body made of a 16-byte class identifier, the version 2, a
 * flags word, and then optional strings chosen by flag bits. Reading ignores the leading
 * identifier and accepts only version 2. It fills address from a plain string, a URL moniker or a
 * file moniker, and a finally block sets the stream position after the record. Writing emits
 * displayName, address as a URL moniker, and frameName, each only when GuidValidator.fri accepts
 * it, and then back-patches the flags. The string constructor finds the record length by
 * serializing into a scratch stream.
 */
using System;
using System.IO;
using System.Text;
using WelriTec.Fields.Shape;

internal class UriMoniker : SerializableRecord
{
	private static readonly byte[] HyperlinkClsid;

	private static readonly byte[] UrlMonikerClsid;

	private static readonly byte[] FileMonikerClsid;

	private string address;

	private string frameName;

	private string displayName;

	internal UriMoniker(int type, int length) : base(type, length)
	{
	}

	internal UriMoniker(int type, string address, string frameName, string displayName) : base(type, 0)
	{
		this.address = address;
		this.frameName = frameName;
		this.displayName = displayName;
		// The base receives length 0. The fields must be assigned before this call, because
		// ComputeSize serializes them to get the real length.
		ezf(ComputeSize());
	}

	private int ComputeSize()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(memoryStream);
		__n5feceb66ffc86f38d952786c(writer);
		// The byte count is the scratch stream's position after the writer call.
		return (int)memoryStream.Position;
	}

	internal override void ReadFields(BinaryReader reader)
	{
		int start = (int)reader.BaseStream.Position;
		try
		{
			ReadBody(reader);
		}
		finally
		{
			// The position becomes start plus eze() whether ReadBody finished, returned early or
			// threw, so the next read begins after this record.
			int end = start + eze();
			reader.BaseStream.Position = end;
		}
	}

	private void ReadBody(BinaryReader reader)
	{
		// A length of zero means there is no body, so nothing is read.
		if (eze() == 0)
		{
			return;
		}
		reader.ReadBytes(16);
		int version = reader.ReadInt32();
		// With any other version, the three strings keep whatever values they already had.
		if (version != 2)
		{
			return;
		}
		EsUriFlags flags = (EsUriFlags)reader.ReadInt32();
		if ((flags & EsUriFlags.HasDisplayName) != 0)
		{
			BinaryHelpers.ygt(reader);
		}
		if ((flags & EsUriFlags.HasFrameName) != 0)
		{
			displayName = BinaryHelpers.ygt(reader);
		}
		if ((flags & EsUriFlags.HasMoniker) != 0)
		{
			// When the flag is clear, a 16-byte class identifier selects the moniker reader. An
			// unrecognized identifier throws with the GUID text, and the finally block still
			// repositions the stream.
			if ((flags & EsUriFlags.MonikerSavedAsStr) != 0)
			{
				address = BinaryHelpers.ygt(reader);
			}
			else
			{
				byte[] clsid = reader.ReadBytes(16);
				if (DefaultData.xsp(clsid, UrlMonikerClsid))
				{
					address = ReadUrlMoniker(reader);
				}
				else if (DefaultData.xsp(clsid, FileMonikerClsid))
				{
					address = ReadFileMoniker(reader);
				}
				else
				{
					string format = WelriTec.Collections.ColumnCollection.b("", 2);
					Guid guid = new Guid(clsid);
					throw new InvalidOperationException(string.Format(format, guid.ToString()));
				}
			}
		}
		if ((flags & EsUriFlags.HasLocationStr) != 0)
		{
			frameName = BinaryHelpers.ygt(reader);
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

	private static string ReadUrlMoniker(BinaryReader reader)
	{
		string text = BinaryHelpers.ygs(reader);
		// The text is cut at the first NUL, so "a.htm\0xyz" yields "a.htm".
		int index = text.IndexOf('\0');
		if (index >= 0)
		{
			return text.Substring(0, index);
		}
		return text;
	}

	private static string ReadFileMoniker(BinaryReader reader)
	{
		reader.ReadUInt16();
		string ansiPath = BinaryHelpers.ygp(reader);
		reader.ReadUInt16();
		reader.ReadUInt16();
		for (int i = 0; i < 5; i++)
		{
			reader.ReadInt32();
		}
		int extraSize = reader.ReadInt32();
		// When extraSize is zero or negative, the method returns the single-byte path. Otherwise
		// unicodeSize bytes are decoded as UTF-16, and that string replaces the single-byte path.
		if (extraSize <= 0)
		{
			return ansiPath;
		}
		int unicodeSize = reader.ReadInt32();
		reader.ReadInt16();
		byte[] bytes = reader.ReadBytes(unicodeSize);
		return Encoding.Unicode.GetString(bytes);
	}

	internal override void WriteFields(BinaryWriter writer)
	{
		writer.Write(HyperlinkClsid);
		writer.Write(2);
		// Zero is written as a placeholder. Once the optional parts are known, the flags are
		// rewritten here and the stream returns to the end. For example, address and frameName
		// without displayName give 1|2|8 = 11.
		int flagsPosition = (int)writer.BaseStream.Position;
		int flags = 0;
		writer.Write(flags);
		if (GuidValidator.fri(displayName))
		{
			BinaryHelpers.ygt(displayName, writer);
			flags |= 128;
		}
		if (GuidValidator.fri(address))
		{
			writer.Write(UrlMonikerClsid);
			BinaryHelpers.ygp(address, writer);
			flags |= 1;
			flags |= 2;
		}
		if (GuidValidator.fri(frameName))
		{
			BinaryHelpers.ygt(frameName, writer);
			flags |= 8;
		}
		int endPosition = (int)writer.BaseStream.Position;
		writer.BaseStream.Position = flagsPosition;
		writer.Write(flags);
		writer.BaseStream.Position = endPosition;
	}

	internal string Address
	{
		get
		{
			return address;
		}
	}

	internal string FrameName
	{
		get
		{
			return frameName;
		}
	}

	internal string DisplayName
	{
		get
		{
			return displayName;
		}
	}

	static UriMoniker()
	{
		// These three 16-byte identifiers are compared by DefaultData.xsp during reads, and two of
		// them are emitted by WriteFields.
		HyperlinkClsid = new byte[] { 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };
		UrlMonikerClsid = new byte[] { 224, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };
		FileMonikerClsid = new byte[] { 3, 3, 0, 0, 0, 0, 0, 0, 192, 0, 0, 0, 0, 0, 0, 70 };
	}
}
