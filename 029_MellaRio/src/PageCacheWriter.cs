/*
 * Serializes workbook style data into an in-memory record stream and stores that stream as one
 * package entry. The constructor keeps the package writer, the workbook data and that data's zik
 * workbook, and opens a fresh MemoryStream. Save runs WriteAll, hands the filled stream to
 * OoxmlPackageWriter.WriteMemoryEntry, then closes it. WriteAll puts a fixed sequence of sections
 * between an opening and a closing record. Each list section writes a begin record that carries
 * its item count, one record per item, and an end record. Every section writes to the one shared
 * stream, so the order of calls fixes the entry's byte layout.
 */
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class PageCacheWriter
{
	private Workbook4 workbookData;

	private Workbook3 workbook;

	/// <summary>
	/// This is the single output buffer for every section. It is null after Save, so an instance
	/// can be saved only once.
	/// </summary>
	private MemoryStream stream;

	private OoxmlPackageWriter packageWriter;

	internal PageCacheWriter(OoxmlPackageWriter A_0, Workbook4 A_1)
	{
		workbookData = A_1;
		packageWriter = A_0;
		workbook = A_1.zik;
		stream = new MemoryStream();
	}

	internal void Save(string A_0, ArchiveWriter A_1)
	{
		WriteAll();
		// A_0 and A_1 are passed straight through to WriteMemoryEntry along with the filled
		// stream.
		OoxmlPackageWriter.WriteMemoryEntry(A_0, stream, A_1);
		// Closing and then nulling the stream releases the buffer, so a second Save would reach
		// WriteAll with no stream to write to.
		stream.Close();
		stream = null;
	}

	private void WriteAll()
	{
		// The calls below run in the order their sections appear in the output, so reordering them
		// changes the entry's layout.
		BiffRecord beginRecord = new BiffRecord(278);
		beginRecord.WriteTo(stream);
		WriteNamedValues();
		WriteFontFormats();
		WriteFonts(workbookData.zin);
		WriteBorders(workbookData.zin);
		WriteCellFormats(workbookData.zin);
		WriteCells(workbookData.zin);
		WriteSharedStrings(workbookData.zin);
		WriteShapes();
		acht();
		WritePalette();
		BiffRecord endRecord = new BiffRecord(279);
		endRecord.WriteTo(stream);
	}

	private void WritePalette()
	{
		// Unlike the list sections, the palette is written unconditionally and always holds
		// exactly 64 colors. That makes 68 records: outer begin, inner begin, 64 colors, inner end
		// and outer end.
		int c = 0;
		BiffRecord beginRecord = new BiffRecord(473);
		beginRecord.WriteTo(stream);
		BiffRecord colorsBeginRecord = new BiffRecord(565);
		colorsBeginRecord.WriteTo(stream);
		while (c < 64)
		{
			Color color = workbook.acym().rdp().peq(c);
			// Each color is written in A, R, G, B order.
			FourByteRecord2 colorRecord = new FourByteRecord2(color.A, color.R, color.G, color.B);
			colorRecord.WriteTo(stream);
			c++;
		}
		BiffRecord colorsEndRecord = new BiffRecord(566);
		colorsEndRecord.WriteTo(stream);
		BiffRecord endRecord = new BiffRecord(474);
		endRecord.WriteTo(stream);
	}

	private void WriteConditionalFormat(ConditionalFormat A_0)
	{
		AuthRequestPacket headerRecord = new AuthRequestPacket(A_0);
		headerRecord.WriteTo(stream);
		// The condition count is read once, while the loop fetches Conditions() again on every
		// pass.
		int count = A_0.Conditions().Count;
		for (int num = 0; num < count; num++)
		{
			ItemCursor condition = A_0.Conditions()[num];
			ExtendedHeaderRecord conditionRecord = new ExtendedHeaderRecord(condition);
			conditionRecord.WriteTo(stream);
		}
		BiffRecord endRecord = new BiffRecord(511);
		endRecord.WriteTo(stream);
	}

	private void WriteNamedValues()
	{
		int num = 0;
		ArrayList arrayList = workbook.acym().rfd();
		// An empty list writes nothing, not even an empty begin/end pair, and each list section
		// below does the same. For example, three items give a begin record carrying 3, three item
		// records and an end record.
		if (arrayList.Count > 0)
		{
			BiffRecord beginRecord = new BiffRecord(615, arrayList.Count);
			beginRecord.WriteTo(stream);
			for (num = 0; num < arrayList.Count; num++)
			{
				// Elements are cast to StringRecord6, so an element of any other type throws
				// InvalidCastException.
				StringRecord6 stringRecord = (StringRecord6)arrayList[num];
				NamedValueRecord namedValueRecord = new NamedValueRecord();
				namedValueRecord.aion(stringRecord.Index(), stringRecord.Text());
				namedValueRecord.WriteTo(stream);
			}
			BiffRecord endRecord = new BiffRecord(616);
			endRecord.WriteTo(stream);
		}
	}

	private void WriteFontFormats()
	{
		ArrayList arrayList = workbook.acym().rfc();
		if (arrayList.Count > 0)
		{
			BiffRecord beginRecord = new BiffRecord(611, arrayList.Count);
			beginRecord.WriteTo(stream);
			foreach (FontFormat item in arrayList)
			{
				ComponentRecord componentRecord = new ComponentRecord();
				componentRecord.zhe(item, workbook);
				componentRecord.WriteTo(stream);
			}
			BiffRecord endRecord = new BiffRecord(612);
			endRecord.WriteTo(stream);
		}
	}

	private void WriteFonts(StyleSheetBuilder A_0)
	{
		ArrayList fonts = A_0.Fonts;
		if (fonts.Count > 0)
		{
			BiffRecord beginRecord = new BiffRecord(603, fonts.Count);
			beginRecord.WriteTo(stream);
			foreach (StyleEntry item in fonts)
			{
				// A new LayerRecord is built with the workbook for each font and then filled from
				// that entry by ggz.
				LayerRecord layerRecord = new LayerRecord(workbook);
				layerRecord.ggz(item);
				layerRecord.WriteTo(stream);
			}
			BiffRecord endRecord = new BiffRecord(604);
			endRecord.WriteTo(stream);
		}
	}

	private void WriteBorders(StyleSheetBuilder A_0)
	{
		ArrayList borders = A_0.Borders;
		if (borders.Count > 0)
		{
			BiffRecord beginRecord = new BiffRecord(613, borders.Count);
			beginRecord.WriteTo(stream);
			foreach (BorderFormat item in borders)
			{
				GroupRecord groupRecord = new GroupRecord();
				groupRecord.iti(item);
				groupRecord.WriteTo(stream);
			}
			BiffRecord endRecord = new BiffRecord(614);
			endRecord.WriteTo(stream);
		}
	}

	private void WriteCellFormats(StyleSheetBuilder A_0)
	{
		int num = 0;
		ArrayList cellFormats = A_0.CellFormats;
		if (cellFormats.Count > 0)
		{
			BiffRecord beginRecord = new BiffRecord(626, cellFormats.Count);
			beginRecord.WriteTo(stream);
			// Cell formats go through ShapeRecord exactly as in WriteCells; only the bracketing
			// record numbers differ.
			for (num = 0; num < cellFormats.Count; num++)
			{
				FormatSettings item = (FormatSettings)cellFormats[num];
				ShapeRecord shapeRecord = new ShapeRecord();
				shapeRecord.qbv(item);
				shapeRecord.WriteTo(stream);
			}
			BiffRecord endRecord = new BiffRecord(627);
			endRecord.WriteTo(stream);
		}
	}

	private void WriteCells(StyleSheetBuilder A_0)
	{
		int num = 0;
		ArrayList cells = A_0.Cells;
		if (cells.Count > 0)
		{
			BiffRecord beginRecord = new BiffRecord(617, cells.Count);
			beginRecord.WriteTo(stream);
			for (num = 0; num < cells.Count; num++)
			{
				FormatSettings item = (FormatSettings)cells[num];
				ShapeRecord shapeRecord = new ShapeRecord();
				shapeRecord.qbv(item);
				shapeRecord.WriteTo(stream);
			}
			BiffRecord endRecord = new BiffRecord(618);
			endRecord.WriteTo(stream);
		}
	}

	private void WriteSharedStrings(StyleSheetBuilder A_0)
	{
		int num = 0;
		ArrayList sharedStrings = A_0.SharedStrings;
		if (sharedStrings.Count > 0)
		{
			BiffRecord beginRecord = new BiffRecord(619, sharedStrings.Count);
			beginRecord.WriteTo(stream);
			for (num = 0; num < sharedStrings.Count; num++)
			{
				IndexRange2 item = (IndexRange2)sharedStrings[num];
				LinkRecord linkRecord = new LinkRecord();
				linkRecord.avoa(item);
				linkRecord.WriteTo(stream);
			}
			BiffRecord endRecord = new BiffRecord(620);
			endRecord.WriteTo(stream);
		}
	}

	private void WriteShapes()
	{
		int num = 0;
		// The section is sized by DifferentialFormats(), a ColorList whose elements are read as
		// SheetShape.
		ColorList colorList = workbook.acym().DifferentialFormats();
		int count = colorList.Count;
		if (count > 0)
		{
			BiffRecord beginRecord = new BiffRecord(505, count);
			beginRecord.WriteTo(stream);
			for (num = 0; num < count; num++)
			{
				SheetShape shape = colorList[num];
				RecordWriter recordWriter = new RecordWriter();
				// Each shape gets its own RecordWriter, called with false and the workbook, and
				// its output is then appended to the shared stream.
				recordWriter.WriteRecords(shape, false, workbook);
				recordWriter.WriteTo(stream);
			}
			BiffRecord endRecord = new BiffRecord(506);
			endRecord.WriteTo(stream);
		}
	}
}
