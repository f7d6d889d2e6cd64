// The streams of a Word binary file (.doc) over the compound file: the WordDocument stream, the table stream and the Data stream ([MS-DOC] 2.1); written from the .doc reader's and writer's calls.
using System.IO;

internal partial class CompoundStorage
{
	private MemoryStream wordDocumentStream;

	private MemoryStream tableStream;

	private MemoryStream dataStream;

	// The FIB's fWhichTblStm: the table stream is "1Table" when set, else "0Table".
	private bool useTable1;

	/// <summary>
	/// Opens the compound file of a Word document; a new document (create) starts with empty streams.
	/// </summary>
	public CompoundStorage(Stream stream, bool create)
	{
		if (!create)
		{
			this.Load(stream);
		}
		else
		{
			this.stream = stream;
		}
	}

	// Chooses the table stream named by the FIB.
	internal void dva(bool useTable1)
	{
		if (this.useTable1 != useTable1)
		{
			this.tableStream = null;
		}
		this.useTable1 = useTable1;
	}

	// The WordDocument stream.
	internal MemoryStream due()
	{
		if (this.wordDocumentStream == null)
		{
			this.wordDocumentStream = this.OpenWordStream("WordDocument");
		}
		return this.wordDocumentStream;
	}

	// The WordDocument stream, under the name the subdocument readers (FootnoteReader, SubdocumentReader) call it by.
	internal MemoryStream GetStream()
	{
		return this.due();
	}

	// The table stream (1Table or 0Table).
	internal MemoryStream duf()
	{
		if (this.tableStream == null)
		{
			this.tableStream = this.OpenWordStream(this.useTable1 ? "1Table" : "0Table");
		}
		return this.tableStream;
	}

	// The Data stream (pictures and other binary data the text refers to).
	internal MemoryStream dug()
	{
		if (this.dataStream == null)
		{
			this.dataStream = this.OpenWordStream("Data");
		}
		return this.dataStream;
	}

	// A stream of the file, or an empty one when the file has none (or is new).
	private MemoryStream OpenWordStream(string name)
	{
		if (this.entries != null && this.ContainsStream(name))
		{
			return this.GetStream(name);
		}
		return new MemoryStream();
	}
}
