using System;

internal partial class SegmentWriter : PartReaderBase
{
	internal SegmentWriter(HtmlWriter writer)
	{
		// Room for three pending segments; Enqueue does no bounds check, so a fourth call before
		// Reset or WriteEntry throws IndexOutOfRangeException.
		yht = new Segment[3];
		yhy = writer;
	}

	internal void Enqueue(ContentType2 type, string text)
	{
		yht[yhx].yia = type;
		yht[yhx].yib = text;
		// Resets the read position so CopyPart starts at the beginning of the new text.
		yht[yhx].yic = 0;
		yhx++;
	}

	internal override ErrorCode3 GetPartMeta(int index)
	{
		return NameTable.Entries[(byte)yht[index].yia].Meta;
	}

	internal override string GetPartText(int index)
	{
		return NameTable.Entries[(byte)yht[index].yia].Name;
	}

	internal override AttributeInfo GetDefaultAttribute(int index)
	{
		return yhu;
	}

	internal override string GetPartValue(int index)
	{
		return yht[index].yib;
	}

	internal override string ReadName()
	{
		return NameTable.Entries[(byte)hhh()].Name;
	}

	internal void FlushPending(bool value)
	{
		bool c = value;
		int count = yhx;
		TagInfo tag;
		// With pending segments the tag reports a name with attributes; otherwise a bare name.
		if (yhx != 0)
		{
			tag = yhv;
		}
		else
		{
			tag = yhw;
		}
		hgt(c, count, tag);
	}

	internal void WriteEntry(bool value, ContentType2 type, bool flag)
	{
		hgt(value, type, flag);
		// The pending count is cleared only after the base call has used the segments.
		yhx = 0;
	}

	internal override int CopyPart(int index, char[] buffer, int offset, int count)
	{
		// Copies at most what is left of the text; 0 means the segment is used up, and the
		// position moves forward so repeated calls continue. For example, a 10-char text read with
		// count 4 gives 4, 4, 2, then 0.
		int num = Math.Min(count, yht[index].yib.Length - yht[index].yic);
		if (num != 0)
		{
			yht[index].yib.CopyTo(yht[index].yic, buffer, offset, num);
			yht[index].yic = yht[index].yic + num;
		}
		return num;
	}

	internal void Reset()
	{
		yhx = 0;
	}

	internal override void WritePart(int index, bool writeName, bool writeValue)
	{
		if (writeName)
		{
			yhy.Writer.__n4e07408562bedb8b60ce05c1(yht[index].yia);
		}
		if (writeValue)
		{
			yhy.Writer.__n7902699be42c8a8e46fbbb45(yht[index].yib);
		}
	}

	internal override void WriteAll(bool value)
	{
		// The tag is written first; its segments follow only when value is true.
		yhy.Writer.__n5feceb66ffc86f38d952786c(hhh(), null, hhe(), false, false);
		if (value)
		{
			for (int i = 0; i < yhx; i++)
			{
				hgt(i, true, true);
			}
		}
	}

	static SegmentWriter()
	{
		yhu = new AttributeInfo(Codec.AttrPartMajor.Complete, Codec.AttrPartMinor.CompleteNameWithCompleteValue);
		yhv = new TagInfo(Codec.TagPartMajor.Complete, Codec.TagPartMinor.CompleteNameWithAttributes);
		yhw = new TagInfo(Codec.TagPartMajor.Complete, Codec.TagPartMinor.CompleteName);
	}
}
