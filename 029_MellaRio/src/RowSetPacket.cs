/*
 * Writes tag-2150 records, each with a 14-byte header after the tag and size. BeginPages must run
 * before WriteRows, and BindRows before WriteRowSet, since they fill pageIndex and chunkBuilder.
 */
using System;
using System.Collections;

internal class RowSetPacket : PacketBase
{
	private short headerLength;

	private PageIndex pageIndex;

	private ChunkBuilder chunkBuilder;

	public RowSetPacket()
	{
		Tag((short)2150);
		headerLength = 14;
	}

	internal void BeginPages(Workbook2 workbook, ObjectRecord record)
	{
		pageIndex = new PageIndex(workbook, headerLength);
		pageIndex.amtv(record);
	}

	internal void WriteRows(BinaryStreamWriter writer)
	{
		// The first record's length is amtt[0] when amtt exists, else the whole pageIndex size.
		int length = (pageIndex.amtt == null) ? pageIndex.Size() : (int)pageIndex.amtt[0];
		writer.Write(Tag());
		writer.Write((short)(length + headerLength));
		byte[] header = new byte[headerLength];
		header[0] = 102;
		header[1] = 8;
		header[12] = 2;
		writer.Write(header);
		writer.Write(pageIndex.Payload(), length);
		ArrayList pages = pageIndex.amtu();
		if (pages == null)
		{
			return;
		}
		// Every record after the first is marked 6 in header byte 12 instead of 2.
		header[12] = 6;
		for (int i = 0; i < pages.Count; i++)
		{
			byte[] page = (byte[])pages[i];
			// Each later page uses its length from amtt, falling back to the full page array.
			if (i + 1 < pageIndex.amtt.Count)
			{
				length = (int)pageIndex.amtt[i + 1];
			}
			else
			{
				length = page.Length;
			}
			writer.Write(Tag());
			writer.Write((short)(length + headerLength));
			writer.Write(header);
			writer.Write(page, length);
		}
	}

	internal void BindRows(SheetContext2 context)
	{
		chunkBuilder = new ChunkBuilder();
		chunkBuilder.nfl(context);
	}

	internal void WriteRowSet(BinaryStreamWriter writer)
	{
		writer.Write(Tag());
		// A single record whose size is chunkBuilder.nfk plus the header, marked 1 in header byte
		// 12.
		writer.Write((short)(chunkBuilder.nfk + headerLength));
		byte[] header = new byte[headerLength];
		header[0] = 102;
		header[1] = 8;
		header[12] = 1;
		writer.Write(header);
		writer.Write(chunkBuilder.Payload());
	}
}
