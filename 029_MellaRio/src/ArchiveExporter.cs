/*
 * Builds the workbook-level binary stream in memory and then hands it to the archive as one named
 * entry. SaveTo drives WriteBook, which writes a begin marker, fixed header records, optional
 * window options, views, one record per package part, the externals block and named ranges, then
 * an end marker. Every writer appends to the shared MemoryStream in call order, so the order of
 * calls in WriteBook is the record order of the output.
 */
using System.Collections;
using System.IO;

internal class ArchiveExporter
{
	private PackageWriter5 writer;

	private Workbook2 workbook;

	private WorkbookContext context;

	/// <summary>
	/// Buffer that every Write method appends to; it is created in the constructor and dropped by
	/// SaveTo.
	/// </summary>
	private MemoryStream stream;

	private SpreadsheetPackageWriter packageWriter;

	internal ArchiveExporter(SpreadsheetPackageWriter packageWriter, PackageWriter5 writer)
	{
		this.packageWriter = packageWriter;
		this.writer = writer;
		workbook = writer.Workbook;
		context = workbook.Sheets();
		stream = new MemoryStream();
	}

	/// <summary>
	/// Single use: after the entry is written the buffer is closed and set to null, so a second
	/// call would hand WriteBook a null stream.
	/// </summary>
	internal void SaveTo(string entryName, ArchiveWriter target)
	{
		WriteBook();
		SpreadsheetPackageWriter.WriteStreamEntry(entryName, stream, target);
		stream.Close();
		stream = null;
	}

	private void WriteBook()
	{
		BiffRecord begin = new BiffRecord(131);
		begin.WriteTo(stream);
		PlaceholderRecord4 placeholder = new PlaceholderRecord4();
		placeholder.WriteTo(stream);
		NameInfoPacket nameInfo = new NameInfoPacket();
		nameInfo.WriteNameField(workbook);
		nameInfo.WriteTo(stream);
		WriteWindowOptions();
		WriteViews();
		WriteSheets();
		WriteExternals();
		WriteNamedRanges();
		BiffRecord end = new BiffRecord(132);
		end.WriteTo(stream);
	}

	private void WriteViews()
	{
		BiffRecord begin = new BiffRecord(135);
		begin.WriteTo(stream);
		BookViewRecord format = new BookViewRecord();
		format.WriteCellFormat(workbook);
		format.WriteTo(stream);
		BiffRecord end = new BiffRecord(136);
		end.WriteTo(stream);
	}

	private void WriteSheets()
	{
		BiffRecord begin = new BiffRecord(143);
		begin.WriteTo(stream);
		// One name record per part, in part order; a part that is not a PackageWriter4 makes the
		// cast throw.
		for (int i = 0; i < writer.Parts.Count; i++)
		{
			PackageWriter4 node = (PackageWriter4)writer.Parts[i];
			NameSerializer serializer = new NameSerializer();
			serializer.SerializeName(node);
			serializer.WriteTo(stream);
		}
		BiffRecord end = new BiffRecord(144);
		end.WriteTo(stream);
	}

	private void WriteWindowOptions()
	{
		// The options record is written only when windows or structure are protected; otherwise
		// nothing is added.
		if (workbook.Sheets().ProtectsWindows() || workbook.Sheets().ProtectsStructure())
		{
			WindowOptionsRecord options = new WindowOptionsRecord(workbook.Sheets());
			options.WriteTo(stream);
		}
	}

	private void WriteExternals()
	{
		BiffRecord begin = new BiffRecord(353);
		begin.WriteTo(stream);
		NameCollection names = context.GetNames();
		for (int i = 0; i < names.Count; i++)
		{
			Hyperlink3 link = names.GetEntry(i);
			ArrayList entries;
			// Local and Self links write a name, Tabs writes a lone marker, AddIn and ExternalBook
			// write a header followed by one chunk per entry, and Same writes nothing.
			switch (link.Kind())
			{
			case RecordKind2.Local:
				WriteName(link);
				break;
			case RecordKind2.Tabs:
			{
				BiffRecord tabs = new BiffRecord(357);
				tabs.WriteTo(stream);
				break;
			}
			case RecordKind2.AddIn:
			{
				BiffRecord addIn = new BiffRecord(667);
				addIn.WriteTo(stream);
				entries = link.Entries();
				if (entries.Count != 0)
				{
					WriteEntries(entries);
				}
				break;
			}
			case RecordKind2.Same:
				break;
			case RecordKind2.Self:
				WriteName(link);
				break;
			case RecordKind2.ExternalBook:
			{
				BiffRecord book = new BiffRecord(358);
				book.WriteTo(stream);
				entries = link.Entries();
				if (entries.Count != 0)
				{
					WriteEntries(entries);
				}
				break;
			}
			}
		}
		// The point list for the whole context follows all link records, just before the closing
		// marker.
		PointListChunk points = new PointListChunk(context);
		points.WriteTo(stream);
		BiffRecord end = new BiffRecord(354);
		end.WriteTo(stream);
	}

	private void WriteEntries(ArrayList entries)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			CellRecord3 entry = (CellRecord3)entries[i];
			NameListChunk chunk = new NameListChunk(entry);
			chunk.WriteTo(stream);
		}
	}

	private void WriteName(Hyperlink3 link)
	{
		workbook.Sheets().Names();
		string text = link.BaseAddress();
		// A link with no usable base address adds no record at all.
		if (text == null || text.Trim().Length == 0)
		{
			return;
		}
		RecordKind2 kind = link.Kind();
		// Only these kinds are written; the text comes from the writer's ShapeNames table, keyed
		// by the link.
		if (kind == RecordKind2.Same || kind == RecordKind2.Local || kind == RecordKind2.Self)
		{
			string text2 = (string)writer.ShapeNames[link];
			ShortStringRecord record = new ShortStringRecord(text2);
			record.WriteTo(stream);
		}
	}

	private void WriteNamedRanges()
	{
		NamedRangeCollection ranges = workbook.Sheets().NamedRanges;
		foreach (CellRecord item in ranges)
		{
			CellSerializer serializer = new CellSerializer();
			serializer.SerializeCell(item);
			serializer.WriteTo(stream);
		}
	}
}
