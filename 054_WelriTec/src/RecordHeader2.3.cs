/*
 * Holds a header of format, alignment and style that is either given directly or read from a named
 * stream of a compound storage, and writes it back as three 16-bit values in the same order it is
 * read.
 */
using System.IO;
using WelriTec;

internal class RecordHeader2 : IBinaryRecord2
{
	private readonly PropertySetFormat format;
	private readonly PropertySetVersion style;
	private readonly RecordAlignment alignment;

	internal RecordHeader2(PropertySetFormat format, PropertySetVersion style, RecordAlignment alignment)
	{
		this.format = format;
		this.style = style;
		this.alignment = alignment;
	}

	internal RecordHeader2(CompoundStorage2 storage)
	{
		MemoryStream memoryStream = storage.GetStreamData(BookmarkStart.b("", 15));
		// If the stream is missing, every field keeps its enum default.
		if (memoryStream != null)
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			this.format = (PropertySetFormat)binaryReader.ReadUInt16();
			this.alignment = (RecordAlignment)binaryReader.ReadUInt16();
			// The style value is optional: it is read only when two more bytes remain, and only
			// its low four bits are kept, whereas Write emits the stored value whole.
			if (Utilities.CanReadBytes(binaryReader, 2))
			{
				this.style = (PropertySetVersion)(binaryReader.ReadUInt16() & 15);
			}
		}
	}

	void IBinaryRecord2.Write(BinaryWriter writer)
	{
		writer.Write((ushort)this.format);
		writer.Write((ushort)this.alignment);
		writer.Write((ushort)this.style);
	}

	string IBinaryRecord2.Name
	{
		get
		{
			return BookmarkStart.b("", 16);
		}
	}

	internal PropertySetFormat Format
	{
		get
		{
			return this.format;
		}
	}

	internal PropertySetVersion Style
	{
		get
		{
			return this.style;
		}
	}

	internal RecordAlignment Alignment
	{
		get
		{
			return this.alignment;
		}
	}

	internal bool HasExtendedFlag
	{
		get
		{
			// Tests bit 0x40 of the format value.
			return ((int)this.Format & 64) != 0;
		}
	}
}
