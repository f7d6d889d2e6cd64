// Written from its callers (the .doc writer WordDocumentWriter.cs): the setters of the FIB text length, the annotation record and the new-file streams of the compound file it writes.
using System.IO;

internal partial class FileInformationBlock
{
	// ccpText (FibRgLw97), the field MainTextLength reads.
	internal void SetMainTextLength(int value)
	{
		FcStshfOrig = value;
	}
}

internal partial class AnnotationItem
{
	internal void SetInitial(string initial)
	{
		m_initial = initial ?? "";
	}

	internal void SetAuthorIndex(short index)
	{
		m_authorIndex = index;
	}

	internal void SetTagBookmark(int key)
	{
		m_bookmarkKey = key;
	}
}

internal partial class CompoundStorage
{
	// The file a new document (create) is written to.
	private string fileName;

	private BinaryWriter wordDocumentWriter;

	private MemoryStream summaryInformationStream;

	private MemoryStream documentSummaryInformationStream;

	/// <summary>
	/// Opens the compound file of a Word document by name; a new document (create) starts with empty streams.
	/// </summary>
	public CompoundStorage(string fileName, bool create)
	{
		if (create)
		{
			this.fileName = fileName;
			return;
		}
		using (Stream input = File.OpenRead(fileName))
		{
			this.Load(input);
		}
	}

	// The writer of the WordDocument stream.
	internal BinaryWriter Writer()
	{
		if (this.wordDocumentWriter == null)
		{
			this.wordDocumentWriter = new BinaryWriter(this.due());
		}
		return this.wordDocumentWriter;
	}

	// The \u0005SummaryInformation stream.
	internal MemoryStream SummaryInformationStream()
	{
		if (this.summaryInformationStream == null)
		{
			this.summaryInformationStream = this.OpenWordStream("\u0005SummaryInformation");
		}
		return this.summaryInformationStream;
	}

	// The \u0005DocumentSummaryInformation stream.
	internal MemoryStream DocumentSummaryInformationStream()
	{
		if (this.documentSummaryInformationStream == null)
		{
			this.documentSummaryInformationStream = this.OpenWordStream("\u0005DocumentSummaryInformation");
		}
		return this.documentSummaryInformationStream;
	}

	// The Macros storage and the ObjectPool storage of the document, kept as they were read (Document.MacrosData/ObjectPool).
	private MemoryStream macrosStream;

	private MemoryStream objectPoolStream;

	internal MemoryStream GetMainStream()
	{
		return this.macrosStream;
	}

	internal void SetMainStream(MemoryStream stream)
	{
		this.macrosStream = stream;
	}

	internal MemoryStream GetDataStream()
	{
		return this.objectPoolStream;
	}

	internal void SetDataStream(MemoryStream stream)
	{
		this.objectPoolStream = stream;
	}

	// Puts the encrypted table, WordDocument and Data streams in place of the plain ones.
	internal void ReplaceStreams(MemoryStream table, MemoryStream wordDocument, MemoryStream data)
	{
		this.tableStream = table;
		this.wordDocumentStream = wordDocument;
		this.dataStream = data;
		this.wordDocumentWriter = null;
	}
}
