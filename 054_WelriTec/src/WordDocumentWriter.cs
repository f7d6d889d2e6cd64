/*
 * Writes a document into a compound storage, with content going into the main stream (`due`) and
 * tables going into `duf`. The constructors open the storage, and `InitializeLayout` seeks the
 * main stream to the text start, recording that position in `StreamBase`. `Save` must come first
 * because it enables writing and closes the first section. Text, chunks, comments, footnotes and
 * subdocuments are written after that. `SetFlag` then pads the main text, writes the navigator,
 * tables, header and summary properties, optionally encrypts, and commits. Most get/set pairs just
 * pass values through to `Model.Styles` or `Streams`.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Core;
using WelriTec.Formatting;

[CLSCompliant(false)]
internal class WordDocumentWriter : ChunkWriter, IDocumentEditorHost
{
	/// <summary>
	/// Set only by `Save` and never cleared here; `GetSubdocument`, `WriteMultilineText`,
	/// `InsertText` and `WriteChunk` throw `InvalidOperationException` while it is false.
	/// </summary>
	private bool _isDocWriting;
	/// <summary>
	/// Ensures the `ParagraphEnd` chunk that ends the main text is written exactly once, either
	/// when the first subdocument is requested or in `FillDataToEnd`.
	/// </summary>
	private bool _isMainStarted;
	/// <summary>
	/// The format of the section currently being written. `EndSection` replaces it with a fresh
	/// instance, so its properties apply to one section only.
	/// </summary>
	private BinarySectionFormat _sectionFormat;
	/// <summary>
	/// Holds only the most recently created subdocument writer. `FillDataToEnd` closes only this
	/// one, and `SaveFontTable` passes whether it is non-null on to `WriteDocumentTables`.
	/// </summary>
	private ISubdocumentEditor _subdocWriter;
	private BuiltinDocumentProperties _builtinProperties = new BuiltinDocumentProperties();
	private CustomDocumentProperties _customProperties = new CustomDocumentProperties();
	/// <summary>
	/// `SetFlag` copies this into the model before any data is written.
	/// </summary>
	private bool _isModified;
	private bool _isLoaded;
	private bool _isReadOnly;

	public WordDocumentWriter(Stream stream)
	{
		Streams = new CompoundStorage(stream, true);
		// Must run after `Streams` is assigned, because it reads the main stream position.
		InitializeLayout();
	}

	public WordDocumentWriter(string fileName)
	{
		Streams = new CompoundStorage(fileName, true);
		InitializeLayout();
	}

	/// <summary>
	/// Callers that keep the returned object lose their link to the live format after the next
	/// `EndSection`, which swaps in a new instance.
	/// </summary>
	public BinarySectionFormat CustomProps()
	{
		return _sectionFormat;
	}

	public BuiltinDocumentProperties BuiltIn()
	{
		return _builtinProperties;
	}

	public void SetBuiltinProperties(BuiltinDocumentProperties properties)
	{
		_builtinProperties = properties;
	}

	public CustomDocumentProperties CustomProperties()
	{
		return _customProperties;
	}

	public void SetCustomProperties(CustomDocumentProperties properties)
	{
		_customProperties = properties;
	}

	public ContextSource Holder()
	{
		return Model.Styles.PropertyTable;
	}

	public void SetTextBuffer(ContextSource source)
	{
		Model.Styles.FilePropertyTable = source;
	}

	public IndexTable GetFontTable()
	{
		return Model.Styles.DrawingGroup;
	}

	public void SetFontTable(IndexTable table)
	{
		Model.Styles.DrawingGroup = table;
	}

	public MemoryStream GetMainStream()
	{
		return Streams.GetMainStream();
	}

	public void SetMainStream(MemoryStream stream)
	{
		Streams.SetMainStream(stream);
	}

	public MemoryStream GetDataStream()
	{
		return Streams.GetDataStream();
	}

	public void SetDataStream(MemoryStream stream)
	{
		Streams.SetDataStream(stream);
	}

	public byte[] GetRawBytes()
	{
		return Model.Styles.SummaryData;
	}

	public void SetRawBytes(byte[] bytes)
	{
		Model.Styles.SummaryData = bytes;
	}

	public byte[] GetTrailerBytes()
	{
		return Model.Styles.PropertyBlob;
	}

	public void SetTrailerBytes(byte[] bytes)
	{
		Model.Styles.PropertyBlob = bytes;
	}

	public string GetFileName()
	{
		return Model.Styles.NormalStyleName;
	}

	public void SetFileName(string fileName)
	{
		Model.Styles.NormalStyleName = fileName;
	}

	public string GetLabel()
	{
		return Model.Styles.HeadingStyleName;
	}

	public void SetLabel(string label)
	{
		Model.Styles.ListStyleName = label;
	}

	public string GetDescription()
	{
		return Model.Styles.ListStyleName;
	}

	public void SetDescription(string description)
	{
		Model.Styles.ListStyleName2 = description;
	}

	public string GetKeywords()
	{
		return Model.Styles.TitleStyleName;
	}

	public void SetKeywords(string keywords)
	{
		Model.Styles.TitleStyleName = keywords;
	}

	internal bool GetIsModified()
	{
		return _isModified;
	}

	internal void SetIsModified(bool value)
	{
		_isModified = value;
	}

	public byte[] GetSignature()
	{
		return Model.Styles.CharacterFormatData;
	}

	public void SetSignature(byte[] signature)
	{
		Model.Styles.CharacterFormatData = signature;
	}

	internal bool GetIsLoaded()
	{
		return _isLoaded;
	}

	internal void SetIsLoaded(bool value)
	{
		_isLoaded = value;
	}

	internal bool GetIsReadOnly()
	{
		return _isReadOnly;
	}

	internal void SetIsReadOnly(bool value)
	{
		_isReadOnly = value;
	}

	/// <summary>
	/// Copies the default tab stop and the change flag from the current section format into the
	/// property table. It then closes the first section, which detaches those properties and starts
	/// a new format.
	/// </summary>
	public void Save()
	{
		_isDocWriting = true;
		Holder().SetDefaultTabStop(CustomProps().DefaultTabStop());
		Holder().SetHasChanges(CustomProps().HasChanges());
		EndSection();
	}

	/// <summary>
	/// Each call replaces `_subdocWriter`. An unrecognised kind returns null and leaves the
	/// previous writer in place, but the main text has still been ended.
	/// </summary>
	public ISubdocumentEditor GetSubdocument(WordSubdocument wordSubdocument)
	{
		if (!_isDocWriting)
			throw new InvalidOperationException();
		if (!_isMainStarted)
		{
			WriteChunk(WordChunkType.ParagraphEnd);
			_isMainStarted = true;
		}
		switch (wordSubdocument)
		{
			case WordSubdocument.Footnote:
				_subdocWriter = new FootnoteWriter(this);
				return _subdocWriter;
			case WordSubdocument.HeaderFooter:
				_subdocWriter = new ChunkWriterBase(this);
				return _subdocWriter;
			case WordSubdocument.Endnote:
				_subdocWriter = new EndnoteWriter(this);
				return _subdocWriter;
			case WordSubdocument.Annotation:
				_subdocWriter = new CommentContext(this);
				return _subdocWriter;
			case WordSubdocument.TextBox:
				_subdocWriter = new TextBoxWriter(this);
				return _subdocWriter;
			case WordSubdocument.HeaderTextBox:
				_subdocWriter = new PictureAwareWriter(this);
				return _subdocWriter;
			default:
				return null;
		}
	}

	public override void WriteMultilineText(string text)
	{
		if (!_isDocWriting)
			throw new InvalidOperationException();
		base.WriteMultilineText(text);
	}

	public override void InsertText(string text)
	{
		if (!_isDocWriting)
			throw new InvalidOperationException();
		base.InsertText(text);
	}

	public override void WriteChunk(WordChunkType chunkType)
	{
		if (!_isDocWriting)
			throw new InvalidOperationException();
		base.WriteChunk(chunkType);
		switch (chunkType)
		{
			case WordChunkType.SectionEnd:
				WriteCharChunk('\f');
				EndSection();
				return;
			case WordChunkType.ColumnBreak:
				WriteCharChunk('\u000e');
				break;
		}
	}

	/// <summary>
	/// The order matters. Content is finished first so the lengths are final. Tables and summary
	/// streams are written next, and the header is rewritten last. Encryption reads all three
	/// streams, so it runs only after they are complete, and `Commit` comes last so it stores the
	/// replaced streams.
	/// </summary>
	public void SetFlag(string password, bool encrypt)
	{
		Model.Model.SetModified(_isModified);
		Model.Model.SetLoadedState(GetIsLoaded());
		FillDataToEnd();
		if (!string.IsNullOrEmpty(password) && encrypt)
		{
			// Encryption requires both a non-empty password and `encrypt` set to true.
			// `IsEncrypted` is set before `SaveFileInformation`, so the header is written with
			// that flag. The start of `duf` is zeroed before the tables are written.
			byte[] zerosToEnd = new byte[52];
			Streams.duf().Position = 0;
			Streams.duf().Write(zerosToEnd, 0, zerosToEnd.Length);
			Model.Model.IsEncrypted = true;
		}
		SaveFontTable();
		SaveFileInformation();
		SaveSummaryProperties();
		if (!string.IsNullOrEmpty(password) && encrypt)
		{
			DocumentEncryptor encryptor = new DocumentEncryptor(Streams.duf(), Streams.due(), Streams.dug(), Model.Model);
			encryptor.Encrypt(password);
			Streams.ReplaceStreams(encryptor.EncryptedTable(), encryptor.EncryptedWord(), encryptor.EncryptedData());
		}
		Streams.Commit();
	}

	/// <summary>
	/// The author string is added to the comment string list, and its index is narrowed to `short`.
	/// The annotation's bookmark range is measured around the current offset. For example, with
	/// offset 100, start offset 10 and end offset 5, the range is 90 to 105. The `Annotation` chunk
	/// is then written at that same offset.
	/// </summary>
	public void WriteComment(WelriTec.Formatting.CommentFormat format)
	{
		AnnotationItem annotation = new AnnotationItem();
		int authorIndex = Model.Styles.Comments.AddString(format.Author);
		int offset = CurrentCharOffset();
		annotation.SetInitial(format.Initial);
		annotation.SetAuthorIndex((short)authorIndex);
		annotation.SetTagBookmark(format.TagBkmk);
		Model.Styles.Comments.Add(annotation, offset, offset - format.BookmarkStartOffset, offset + format.BookmarkEndOffset);
		WriteChunk(WordChunkType.Annotation);
	}

	/// <summary>
	/// The auto-number flag is recorded at the current offset, in the footnote table or the endnote
	/// table depending on the type. Only one marker form is written: an auto-number chunk, a
	/// symbol, or the custom marker text.
	/// </summary>
	public void WriteFootnote(WelriTec.Fields.Footnote footnote)
	{
		int offset = CurrentCharOffset();
		if (footnote.FootnoteType == FootnoteType.Footnote)
		{
			Model.Styles.Footnotes.SetAutoNumbered(offset, footnote.IsAutoNumbered);
		}
		else
		{
			Model.Styles.Endnotes.SetAutoNumbered(offset, footnote.IsAutoNumbered);
		}
		if (footnote.IsAutoNumbered)
		{
			WriteChunk(WordChunkType.Footnote);
			return;
		}
		if (footnote.CustomMarkerIsSymbol)
		{
			// The font is added before its index is looked up, so `GetNameIndex` can find it.
			// `SymbolCode` is truncated to a byte and the index to a `short`.
			Target().AddFont(footnote.SymbolFontName);
			FrameHeader symbol = new FrameHeader();
			symbol.Flags = (byte)footnote.SymbolCode;
			symbol.Identifier = (short)GetPieces().GetNameIndex(footnote.SymbolFontName);
			Target().SetSymbol(symbol);
			WriteChunk(WordChunkType.Symbol);
			return;
		}
		WriteText(footnote.CustomMarker);
	}

	/// <summary>
	/// The form feed is encoded with the model's text encoding and written straight into the main
	/// stream. The character count grows by one whatever the encoded byte length is.
	/// </summary>
	public void Close()
	{
		Stream stream = Streams.due();
		byte[] formFeed = Model.Model.TextEncoding().GetBytes(ControlCodes.FormFeedValue);
		stream.Write(formFeed, 0, formFeed.Length);
		AppendCharProperties(false);
		AdvanceCharacterCount(1);
	}

	/// <summary>
	/// Closes only the last subdocument writer with a paragraph end and ends the main text if that
	/// has not happened yet. It then pads the main stream with zero bytes up to the minimum length
	/// before appending the navigator data.
	/// </summary>
	private void FillDataToEnd()
	{
		if (_subdocWriter != null)
			((IDocumentEditor)_subdocWriter).InsertChunk(WordChunkType.ParagraphEnd);
		if (!_isMainStarted)
		{
			WriteChunk(WordChunkType.ParagraphEnd);
			_isMainStarted = true;
		}
		Model.Model.CloseText();
		while (Streams.due().Position < Model.Model.MinStreamLength())
		{
			Streams.Writer().Write((byte)0);
		}
		// The text end is computed as `StreamBase + MainTextLength * omd()`. For example, with
		// base 1024, length 50 and `omd` 2, it is 1124.
		uint lengthData = (uint)(StreamBase + Model.Model.MainTextLength() * Model.Model.omd());
		Model.Navigator.SetTextEnd(lengthData);
		Model.Navigator.AddPosition(lengthData);
		Model.Navigator.WriteTo(Streams.due());
		if (GetDrawing() != null)
			GetDrawing().WriteShapeOptions(Streams.due());
		// Records where the appended data ends, after the navigator and any shape options.
		Model.Model.SetEndPosition((int)Streams.due().Position);
	}

	private void SaveFontTable()
	{
		Model.Styles.WriteStyles(GetPieces());
		Model.Styles.WriteDocumentTables(Streams.duf(), _subdocWriter != null);
	}

	private void SaveFileInformation()
	{
		// Rewinds to position 0 and writes the header over the start of the main stream, so it
		// must follow every step that changes lengths or positions.
		Streams.due().Position = 0;
		Model.Model.WriteHeader(Streams.due());
	}

	/// <summary>
	/// The first stream gets a single section, identified by `DocSummaryGuid` and filled from
	/// `SummaryHash`. The second stream gets a section identified by `SummaryGuid` and filled from
	/// `DocumentHash`, followed by the user-defined section.
	/// </summary>
	private void SaveSummaryProperties()
	{
		Guid summaryFormatId = PropertySet.DocSummaryGuid;
		Guid docSummaryFormatId = PropertySet.SummaryGuid;
		Guid userDefinedFormatId = PropertySet.UserDefinedGuid;
		PropertySetStream summaryInformationStream = new PropertySetStream();
		PropertySection summarySection = new PropertySection(summaryFormatId, -1);
		summaryInformationStream.Entries.Add(summarySection);
		PropertySetStream docSummaryInformationStream = new PropertySetStream();
		PropertySection userDefinedSection = new PropertySection(userDefinedFormatId, -1);
		PropertySection docSummarySection = new PropertySection(docSummaryFormatId, -1);
		docSummaryInformationStream.Entries.Add(docSummarySection);
		docSummaryInformationStream.Entries.Add(userDefinedSection);
		WriteNamedProperties(summarySection, _builtinProperties.SummaryHash.Values);
		WriteNamedProperties(docSummarySection, _builtinProperties.DocumentHash.Values);
		WriteNamedProperties(userDefinedSection, _customProperties.CustomHash.Values);
		summaryInformationStream.Save(GetStreams().SummaryInformationStream());
		docSummaryInformationStream.Save(GetStreams().DocumentSummaryInformationStream());
	}

	private void WriteNamedProperties(PropertySection section, ICollection properties)
	{
		// IDs start at 2 and follow the collection's enumeration order. Each section is numbered
		// independently, so every section starts again at 2.
		int propertyID = 2;
		foreach (DocumentProperty property in properties)
		{
			PropertyValue value = CreateProperty(property, propertyID);
			section.Entries.Add(value);
			propertyID++;
		}
	}

	private PropertyValue CreateProperty(DocumentProperty property, int propertyID)
	{
		PropertyValue value = new PropertyValue();
		property.FillValue((IVariantValue)value, propertyID);
		// After `FillValue`, a string value whose `PropertyType` is 0 has its type forced to
		// `VT_LPWSTR`.
		if (property.Value != null && property.PropertyType == 0 && property.Value is string)
		{
			value.VarType = VarEnum.VT_LPWSTR;
		}
		if (property.InternalName != null)
		{
			value.Label = property.InternalName;
		}
		return value;
	}

	/// <summary>
	/// Records a section boundary at the current character offset, taking the detached properties.
	/// It then starts a fresh format so that later settings belong to the next section.
	/// </summary>
	private void EndSection()
	{
		int offset = CurrentCharOffset();
		DocumentProperties properties = CustomProps().DetachProperties();
		Model.Navigator.AddSection(offset, properties);
		_sectionFormat = new BinarySectionFormat();
	}

	/// <summary>
	/// Nulls the model and its related tables, so any later member that reads `Model` cannot be
	/// used on this instance.
	/// </summary>
	internal void ReleaseResources()
	{
		_builtinProperties = null;
		_customProperties = null;
		_sectionFormat = null;
		Model.Release();
		Model = null;
		Pieces = null;
		Props = null;
		Format = null;
		OtherProps = null;
		Styles = null;
	}

	protected override void InitializeLayout()
	{
		base.InitializeLayout();
		Subdocument2 = WordSubdocument.Main;
		_sectionFormat = new BinarySectionFormat();
		// The model is built from the storage before the stream is positioned, because it supplies
		// the text start offset.
		Model = new DocumentReaderHost(Streams);
		Streams.due().Seek((long)Model.Model.TextStart(), SeekOrigin.Begin);
		StreamBase = (int)Streams.due().Position;
	}

	/// <summary>
	/// Adds the value directly to the main text length. `Close` passes 1 for a single form feed.
	/// </summary>
	protected override void AdvanceCharacterCount(int bytesToAdd)
	{
		FileInformationBlock fib = Model.Model;
		fib.SetMainTextLength(fib.MainTextLength() + bytesToAdd);
	}
}
