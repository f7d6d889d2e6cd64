// Written from its callers: the file-level chunk source interface DocumentChunk (WelriTec.13.cs's DocumentVisitor; CompoundDocumentFile implements it); the open password the .doc text import
// (SubdocumentWriters.WriteFontTable) hands the file reader; the Macros and ObjectPool storages and the macro commands (Tcg) the import keeps
// on the document (SubdocumentWriters.WriteViewAndSettings) for the .doc save (DocExporter: SetMainStream, SetRawBytes, SetDataStream), with
// the associated strings (DocumentExporter.6.3: SignatureBytes, WordDocumentWriter's name for WordBinaryDocument.CharacterFormatData).

/// <summary>
/// The chunk source of a whole .doc file (the file reader), as the chunk visitor DocumentVisitor (WelriTec.13.cs) drives it:
/// read the file, walk its chunks, close it. Members after the twin reader of the other rendering (DocumentWriter.5.cs over
/// WordChunkReader: Save, Flush, ShouldSkipTextStart/End, GetCurrentOffset, ReadChunkType, GetChunkType).
/// </summary>
internal interface DocumentChunk
{
	void Save(WelriTec.Document document);

	void Flush();

	int GetCurrentOffset();

	WelriTec.Core.WordChunkType ReadChunkType();

	WelriTec.Core.WordChunkType GetChunkType();

	// The text before the reader's position is a footnote reference (ShouldSkipTextStart) or an endnote reference (ShouldSkipTextEnd).
	bool ShouldSkipTextStart();

	bool ShouldSkipTextEnd();
}

internal partial class CompoundDocumentFile
{
	void DocumentChunk.Save(WelriTec.Document document)
	{
		this.ReadDocument(document);
	}

	void DocumentChunk.Flush()
	{
		this.Close();
	}

	int DocumentChunk.GetCurrentOffset()
	{
		return this.CurrentCp;
	}

	WelriTec.Core.WordChunkType DocumentChunk.ReadChunkType()
	{
		return this.Kind();
	}

	WelriTec.Core.WordChunkType DocumentChunk.GetChunkType()
	{
		return this.ChunkType;
	}

	bool DocumentChunk.ShouldSkipTextStart()
	{
		return this.IsFootnoteReference;
	}

	bool DocumentChunk.ShouldSkipTextEnd()
	{
		return this.IsEndnoteReference;
	}
}

namespace WelriTec
{
	public partial class Document
	{
		// The password an encrypted file is opened with (Password); the .doc import gives it to the reader's password callback.
		internal string azq()
		{
			return this.Password;
		}

		// The Macros storage of the file as read (the compound file image of the storage), kept for saving.
		internal byte[] MacrosData { get; set; }

		// The customizations block (Tcg at fcCmds) of the file as read, kept for saving.
		internal byte[] MacroCommands { get; set; }

		// The ObjectPool storage of the file as read (the OLE objects' storages), kept for saving.
		internal byte[] ObjectPool { get; set; }

		// The associated strings of the file as read (the reader keeps them as WordBinaryDocument.CharacterFormatData), kept for saving.
		internal byte[] AssociatedStrings { get; set; }
	}
}

internal partial class CompoundStorage
{
	// The Macros storage and the ObjectPool storage under the names the .doc reader (CompoundDocumentFile.PrimaryStream,
	// SecondaryStream) calls them by; null unless set (the read layer keeps no storage image of a loaded file).
	internal System.IO.MemoryStream duh()
	{
		return this.GetMainStream();
	}

	internal System.IO.MemoryStream duk()
	{
		return this.GetDataStream();
	}
}

// The chunk reader under IWordChunk's accessor methods (the interface's members in the order of the reader's properties: Owner, ChunkType,
// ChunkText, Range, PreviousChunk, NextChunkProperties, Children, Kind, ReadShape). IWordChunk.IsEmpty is left: nothing says what it tests.
internal abstract partial class DocumentChunkReader
{
	IParentNode IWordChunk.Owner()
	{
		return this.Owner;
	}

	WelriTec.Core.WordChunkType IWordChunk.ChunkType()
	{
		return this.ChunkType;
	}

	string IWordChunk.Text()
	{
		return this.ChunkText;
	}

	void IWordChunk.SetText(string text)
	{
		this.ChunkText = text;
	}

	BookmarkRef IWordChunk.Range()
	{
		return this.Range;
	}

	ParagraphProperties2 IWordChunk.PreviousChunk()
	{
		return this.PreviousChunk;
	}

	ParagraphProperties2 IWordChunk.NextChunk()
	{
		return this.NextChunkProperties;
	}

	ChunkBlock[] IWordChunk.Children()
	{
		return this.Children;
	}

	ComponentBase IWordChunk.Component()
	{
		return this.ReadShape();
	}
}

// The chunk reader's names for the character properties of the current run (DocumentChunkReader.Range): the special-character
// flag (sprmCFSpec, 2133), the picture location in the Data stream (sprmCPicLocation, 27139) and the sprms themselves.
internal partial class CellFormat3
{
	internal bool egt()
	{
		return Visible;
	}

	internal int efv()
	{
		return Ordinal;
	}

	internal SprmCollection eel()
	{
		return Entries;
	}
}
