/*
 * Reads and writes binary table data and font records. DataWriterBase has a subclass write its
 * content into memory. TableDirectoryReader reads a header and a directory of named entries from a
 * ByteReader2, then seeks to a named table or copies it. FontDescriptor holds a font's names,
 * maps, style and flags, and FontTable copies a block whose size it first works out by parsing
 * ahead. The directory reader keeps the header and lookup in fields, so LoadTables or EnsureLoaded
 * must run before SeekTable or ReadTable.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;

internal abstract class DataWriterBase
{
	internal abstract void WriteContent(OutputWriter writer);

	/// <summary>
	/// Runs WriteContent into a new MemoryStream and returns that stream to the caller, who owns it
	/// and must dispose it; the stream's position is left wherever writing ended.
	/// </summary>
	internal MemoryStream WriteToStream()
	{
		MemoryStream oMemory = new MemoryStream();

		OutputWriter outputWriter = new OutputWriter(oMemory);

		WriteContent(outputWriter);

		return oMemory;
	}

	/// <summary>
	/// ToArray copies the whole buffer whatever the stream's position, so the stream from
	/// WriteToStream needs no rewind here.
	/// </summary>
	internal byte[] ToByteArray()
	{
		using (MemoryStream buffer = WriteToStream())
		{
			return buffer.ToArray();
		}
	}

	protected DataWriterBase()
	{
	}
}

internal class TableDirectoryReader
{
	private readonly ByteReader2 reader;

	private TableHeader2 header;

	private LookupTable tables;

	public TableDirectoryReader(ByteReader2 reader)
	{
		this.reader = reader;
	}

	public TableDirectoryReader(Stream stream)
	{
		reader = new ByteReader2(stream);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ByteReader2 Reader()
	{
		return reader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Stream BaseStream()
	{
		return reader.aazu();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TableHeader2 Header()
	{
		return header;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LookupTable Tables()
	{
		return tables;
	}

	/// <summary>
	/// Throwing form of LoadTables, for callers that cannot go on without a valid directory.
	/// </summary>
	public void EnsureLoaded()
	{
		if (!LoadTables())
		{
			throw new InvalidOperationException(PdfNamedAction.b("¶ÉÂÌÐ×ÞË", 17));
		}
	}

	/// <summary>
	/// Reads the header at the reader's current position, then one TableEntry per RowCount, keyed
	/// by akti; returns false without building a new lookup when the header fails IsValid.
	/// </summary>
	public bool LoadTables()
	{
		header = TableHeader2.Read(reader);
		if (!Header().IsValid())
		{
			return false;
		}
		tables = new LookupTable();
		for (int i = 0; i < Header().RowCount; i++)
		{
			TableEntry entry = TableEntry.aktj(reader);
			Tables().Add(entry.akti, entry);
		}
		return true;
	}

	/// <summary>
	/// Moves the shared stream to the entry's akth offset; throws when the name is absent, and
	/// needs the tables already loaded.
	/// </summary>
	public void SeekTable(string tableName)
	{
		TableEntry entry = (TableEntry)tables[tableName];
		if (entry == null)
		{
			throw new InvalidOperationException(string.Format(PdfNamedAction.b("§ÐÌÎÓÆ", 11), tableName));
		}
		reader.aazu().Position = entry.akth;
	}

	/// <summary>
	/// Reads aktg bytes from the position SeekTable set, so the reader ends just after the table.
	/// </summary>
	public byte[] ReadTable(string tableName)
	{
		SeekTable(tableName);
		TableEntry entry = (TableEntry)tables[tableName];
		return reader.abaa((int)entry.aktg);
	}
}

/// <summary>
/// Read-only holder: every value is fixed in the constructor.
/// </summary>
internal class FontDescriptor
{
	private readonly FontSource2 owner;

	private readonly string baseName;

	private readonly LookupTable reverseMap;

	private readonly LookupTable forwardMap;

	private readonly string name;

	private readonly bool isSymbolic;

	private readonly bool isEmbedded;

	private readonly FontStyle style;

	public FontDescriptor(FontSource2 owner, string name, string baseName, LookupTable forwardMap, LookupTable reverseMap, FontStyle style, bool isEmbedded, bool isSymbolic)
	{
		this.owner = owner;
		this.name = name;
		this.baseName = baseName;
		this.forwardMap = forwardMap;
		this.reverseMap = reverseMap;
		this.style = style;
		this.isEmbedded = isEmbedded;
		this.isSymbolic = isSymbolic;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FontSource2 Owner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LookupTable ForwardMap()
	{
		return forwardMap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LookupTable ReverseMap()
	{
		return reverseMap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEmbedded()
	{
		return isEmbedded;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSymbolic()
	{
		return isSymbolic;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FontStyle Style()
	{
		return style;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string BaseName()
	{
		return baseName;
	}

}

internal class FontTable 
{
	private byte[] data;

	private FontTable()
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Length()
	{
		return data.Length;
	}

	/// <summary>
	/// Parses ahead to learn the block's size, rewinds to the saved start, then copies that many
	/// units with aemu, so the stored data includes the format value.
	/// </summary>
	public static FontTable Read(ByteReader reader, int glyphCount)
	{
		FontTable fontTable = new FontTable();
		long position = reader.aemt().Position;
		int cb = GetSize(reader, glyphCount);
		reader.aemt().Position = position;
		fontTable.data = reader.aemu(cb);
		return fontTable;
	}

	/// <summary>
	/// The first value read selects the layout; any format other than 0, 1 or 2 throws.
	/// </summary>
	private static int GetSize(ByteReader reader, int glyphCount)
	{
		short format = reader.aemv();
		switch (format)
		{
		case 0:
			return GetArraySize(glyphCount);
		case 1:
			return GetRangeSize(reader, glyphCount, true);
		case 2:
			return GetRangeSize(reader, glyphCount, false);
		default:
			throw new InvalidOperationException(PdfNamedAction.b("¶ÉÂÌÐ×ÞË", 6));
		}
	}

	/// <summary>
	/// Format 0: one unit for the format plus two per glyph after the first, so 5 glyphs give 1 +
	/// 2*4 = 9.
	/// </summary>
	private static int GetArraySize(int glyphCount)
	{
		return 1 + 2 * (glyphCount - 1);
	}

	/// <summary>
	/// Walks ranges until the glyphs after the first are covered. Each range has a first value
	/// (read and discarded) and a left count that covers left + 1 glyphs, and adds 3 units (short
	/// ranges) or 4. Example: 10 glyphs with one range of left 8 cover 9, giving 1 + 3 = 4.
	/// </summary>
	private static int GetRangeSize(ByteReader reader, int glyphCount, bool shortRanges)
	{
		int size = 1;
		int covered = 0;
		while (covered < glyphCount - 1)
		{
			reader.aemw();
			int left = shortRanges ? reader.aemv() : reader.aemw();
			covered = covered + left + 1;
			size = size + (2 + (shortRanges ? 1 : 2));
		}
		return size;
	}

	/// <summary>
	/// Writes the captured bytes unchanged.
	/// </summary>
	public void WriteTo(EncodedWriter writer)
	{
		writer.WriteBytes(data);
	}
}
