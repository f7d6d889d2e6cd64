internal partial class SectionTable : RecordBase
{
	internal System.Collections.ArrayList FirstItems
	{
		get
		{
			return firstItems;
		}
	}

	internal System.Collections.ArrayList SecondItems
	{
		get
		{
			return secondItems;
		}
	}

	internal short Count
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
		}
	}

	/// <summary>
	/// Count is stored 511 bytes into the block, so it is read first; the stream then moves back
	/// 512 bytes before the lists are read. Count + 1 SecondItems come before Count FirstItems.
	/// Example: Count 3 reads 4 and then 3 values.
	/// </summary>
	protected override void ReadContent(System.IO.BinaryReader reader)
	{
		reader.BaseStream.Position += 511L;
		Count = BinaryHelper.pvf(reader);
		reader.BaseStream.Position -= 512L;
		for (short i = 0; i <= Count; i++)
		{
			SecondItems.Add(BinaryHelper.pvg(reader));
		}
		for (short i = 0; i < Count; i++)
		{
			FirstItems.Add(BinaryHelper.pvf(reader));
		}
	}

	protected override void WriteContent(System.IO.BinaryWriter writer)
	{
		// These checks enforce the same shape that ReadContent expects: one more second item than
		// first items, and a first item count equal to Count.
		if (SecondItems.Count - 1 != FirstItems.Count)
		{
			throw new System.Exception(LanvoDex.ColorSpace.PdfICCColor.b("", 14));
		}
		if (FirstItems.Count != Count)
		{
			throw new System.Exception(LanvoDex.ColorSpace.PdfICCColor.b("", 14));
		}
		long start = writer.BaseStream.Position;
		foreach (long value in SecondItems)
		{
			BinaryHelper.pvf(writer, value);
		}
		foreach (short value in FirstItems)
		{
			BinaryHelper.pvf(writer, value);
		}
		// The lists must fit before byte 511. Zero padding then places Count at offset 511 from
		// the block start, where ReadContent looks for it.
		short used = (short)(writer.BaseStream.Position - start);
		if (used >= 511)
		{
			throw new System.Exception(LanvoDex.ColorSpace.PdfICCColor.b("", 14));
		}
		writer.Write(new byte[511 - used]);
		BinaryHelper.pvf(writer, Count);
	}

	public SectionTable()
	{
		firstItems = new System.Collections.ArrayList();
		secondItems = new System.Collections.ArrayList();
	}
}
