/*
 * Reads and writes a sector payload that holds ItemCount+1 trailing items, then ItemCount leading
 * items, then zero padding, with the count stored at byte 511.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal partial class SectorRecord : RecordBase
{
	public SectorRecord()
	{
		vso = new ArrayList();
		vsp = new ArrayList();
	}

	internal ArrayList LeadingItems
	{
		get { return vso; }
	}

	internal ArrayList TrailingItems
	{
		get { return vsp; }
	}

	internal short ItemCount
	{
		get { return vsq; }
		set { vsq = value; }
	}

	protected override void ReadPayload(BinaryReader reader)
	{
		// The count sits at the end, so it is read first to know how many items follow from the
		// start.
		reader.BaseStream.Position += 511L;
		ItemCount = BinaryHelper.icx(reader);
		reader.BaseStream.Position -= 512L;
		for (short i = 0; i <= ItemCount; i++)
		{
			TrailingItems.Add(BinaryHelper.icy(reader));
		}
		for (short i = 0; i < ItemCount; i++)
		{
			LeadingItems.Add(BinaryHelper.icx(reader));
		}
	}

	protected override void WritePayload(BinaryWriter writer)
	{
		// Writing needs one more trailing item than leading items, and a leading count equal to
		// ItemCount; ItemCount 3 needs 4 and 3.
		if (TrailingItems.Count - 1 != LeadingItems.Count)
			throw new Exception(PdfNamedAction.b("", 3));
		if (LeadingItems.Count != ItemCount)
			throw new Exception(PdfNamedAction.b("", 3));

		long start = writer.BaseStream.Position;
		foreach (long item in TrailingItems)
		{
			BinaryHelper.icx(writer, item);
		}
		foreach (short item in LeadingItems)
		{
			BinaryHelper.icx(writer, item);
		}

		short length = (short)(writer.BaseStream.Position - start);
		// The items must fit in 511 bytes so that the padding puts the count at byte 511.
		if (length >= 511)
			throw new Exception(PdfNamedAction.b("", 3));

		writer.Write(new byte[511 - length]);
		BinaryHelper.icx(writer, ItemCount);
	}
}
