/*
 * Writes a word-processing binary document to a stream or file. Each constructor wraps the target
 * in an output holder and starts the document. Text and chunk writes are refused until Reset or
 * CommitProperties marks the writer prepared, and OpenSubdocument ends the main text with one
 * paragraph mark before it hands out a footnote, endnote, header/footer, annotation or text-box
 * part. SetFlag finishes the main text, writes the tables, the header and the property streams,
 * can encrypt the result, and closes the output. Header, tables and pieces come from the shared
 * Host context; CloseSection records each section and starts a fresh chunkState.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

[CLSCompliant(false)]
internal class WordDocumentWriter : WordDocumentWriter2, IDocumentPropertiesHolder
{
    /// <summary>
    /// Set to true by Reset or CommitProperties. While it is false, OpenSubdocument, WriteText2,
    /// WriteRawText and WriteChunk throw InvalidOperationException.
    /// </summary>
    private bool isPrepared;
    /// <summary>
    /// Makes sure the main text is closed by a single ParagraphEnd, whether OpenSubdocument or
    /// FinishMainText gets there first.
    /// </summary>
    private bool finalParagraphWritten;
    /// <summary>
    /// Per-section state read by Reset, CommitProperties and CloseSection. It is replaced after
    /// every closed section, so settings do not carry over into the next one.
    /// </summary>
    private ChunkStateInfo chunkState;
    /// <summary>
    /// The last part opened. FinishMainText ends its paragraph, and WriteTables is told whether any
    /// part exists.
    /// </summary>
    private SubdocumentView currentPart;
    private BuiltinDocumentProperties builtinProperties = new BuiltinDocumentProperties();
    private CustomDocumentProperties customProperties = new CustomDocumentProperties();
    private bool isPrimed;
    private bool isDirty;
    private bool isLocked;

    public WordDocumentWriter(Stream stream)
    {
        Output = new OutputStreamHolder(stream, true);
        BeginDocument();
    }

    public WordDocumentWriter(string fileName)
    {
        Output = new OutputStreamHolder(fileName, true);
        BeginDocument();
    }

    /// <summary>
    /// Returns the current chunkState instance. A reference kept by a caller goes stale once
    /// CloseSection assigns a new instance.
    /// </summary>
    public ChunkStateInfo ExtendedProperties
    {
        get { return chunkState; }
    }

    public BuiltinDocumentProperties BuiltInProperties
    {
        get { return builtinProperties; }
        set { builtinProperties = value; }
    }

    public CustomDocumentProperties CustomProperties
    {
        get { return customProperties; }
        set { customProperties = value; }
    }

    public DocumentSettings DocumentStatistics
    {
        get { return Host.Tables().GetSettings(); }
        set { Host.Tables().SetSettings(value); }
    }

    public RelationSet RelationStore
    {
        get { return Host.Tables().GetRelations(); }
        set { Host.Tables().SetRelations(value); }
    }

    public MemoryStream ContentBuffer
    {
        get { return Output.GetContentBuffer(); }
        set { Output.SetContentBuffer(value); }
    }

    public MemoryStream SecondaryBuffer
    {
        get { return Output.GetSecondaryBuffer(); }
        set { Output.SetSecondaryBuffer(value); }
    }

    public byte[] HeaderBytes
    {
        get { return Host.Tables().GetHeaderBytes(); }
        set { Host.Tables().SetHeaderBytes(value); }
    }

    public byte[] BodyBytes
    {
        get { return Host.Tables().GetBodyBytes(); }
        set { Host.Tables().SetBodyBytes(value); }
    }

    public string Label
    {
        get { return Host.Tables().GetLabel(); }
        set { Host.Tables().SetLabel(value); }
    }

    public string Caption
    {
        get { return Host.Tables().GetCaption(); }
        set { Host.Tables().SetCaption(value); }
    }

    public string Tag
    {
        get { return Host.Tables().GetTag(); }
        set { Host.Tables().SetTag(value); }
    }

    public string Alias
    {
        get { return Host.Tables().GetAlias(); }
        set { Host.Tables().SetAlias(value); }
    }

    internal bool IsPrimed
    {
        get { return isPrimed; }
        set { isPrimed = value; }
    }

    public byte[] Signature
    {
        get { return Host.Tables().GetSignature(); }
        set { Host.Tables().SetSignature(value); }
    }

    internal bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    internal bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    /// <summary>
    /// Marks the writer prepared and copies the write-protect, lock and section-lock flags from the
    /// current chunk state into the document settings. It then closes the first section at the
    /// current position. CommitProperties does the same against caller-supplied settings but leaves
    /// out the section lock.
    /// </summary>
    public void Reset()
    {
        isPrepared = true;
        DocumentStatistics.IsWriteProtected = ExtendedProperties.WriteProtected();
        DocumentStatistics.IsLocked = ExtendedProperties.Locked();
        DocumentStatistics.IsSectionLocked = ExtendedProperties.SectionLocked();
        CloseSection();
    }

    internal void CommitProperties(DocumentSettings settings)
    {
        isPrepared = true;
        settings.IsWriteProtected = ExtendedProperties.WriteProtected();
        settings.IsLocked = ExtendedProperties.Locked();
        CloseSection();
    }

    /// <summary>
    /// Any enum value not matched by a case returns null and leaves currentPart unchanged. The
    /// main-text paragraph end is still written first in that case.
    /// </summary>
    public SubdocumentView OpenSubdocument(WordSubdocument subdocument)
    {
        if (!isPrepared)
        {
            throw new InvalidOperationException(ColumnCollection.ReadString("", 1));
        }
        if (!finalParagraphWritten)
        {
            // Goes through the overridden WriteChunk, which passes because isPrepared has already
            // been checked.
            WriteChunk(WordChunkType.ParagraphEnd);
            finalParagraphWritten = true;
        }
        switch (subdocument)
        {
            case WordSubdocument.Footnote:
            {
                FootnoteText part = new FootnoteText(this);
                currentPart = part;
                return part;
            }
            case WordSubdocument.HeaderFooter:
            {
                HeaderFooterText part = new HeaderFooterText(this);
                currentPart = part;
                return part;
            }
            case WordSubdocument.Endnote:
            {
                EndnoteText part = new EndnoteText(this);
                currentPart = part;
                return part;
            }
            case WordSubdocument.Annotation:
            {
                AnnotationText part = new AnnotationText(this);
                currentPart = part;
                return part;
            }
            case WordSubdocument.TextBox:
            {
                TextBoxWriter part = new TextBoxWriter(this);
                currentPart = part;
                return part;
            }
            case WordSubdocument.HeaderTextBox:
            {
                HeaderTextBoxWriter part = new HeaderTextBoxWriter(this);
                currentPart = part;
                return part;
            }
        }
        return null;
    }

    public override void WriteText2(string text)
    {
        if (!isPrepared)
        {
            throw new InvalidOperationException(ColumnCollection.ReadString("", 4));
        }
        base.WriteText2(text);
    }

    public override void WriteRawText(string text)
    {
        if (!isPrepared)
        {
            throw new InvalidOperationException(ColumnCollection.ReadString("", 0));
        }
        base.RemoveBookmark(text);
    }

    public override void WriteChunk(WordChunkType chunkType)
    {
        if (!isPrepared)
        {
            throw new InvalidOperationException(ColumnCollection.ReadString("", 14));
        }
        base.WriteChunk(chunkType);
        switch (chunkType)
        {
            case WordChunkType.SectionEnd:
                WriteCharacter('\u000C');
                CloseSection();
                break;
            case WordChunkType.PageBreak:
                break;
            case WordChunkType.ColumnBreak:
                WriteCharacter('\u000E');
                break;
        }
    }

    /// <summary>
    /// The order matters. FinishMainText sets header values such as the stream length before the
    /// tables and header are written, and encryption wraps streams that are already complete.
    /// Protection applies only with a non-empty password and encrypt set to true; an empty password
    /// with encrypt true writes plain output.
    /// </summary>
    public void SetFlag(string password, bool encrypt)
    {
        Host.Header().SetPrimed(isPrimed);
        Host.Header().SetDirty(IsDirty);
        FinishMainText();
        bool protect = !string.IsNullOrEmpty(password) && encrypt;
        if (protect)
        {
            // Writes 52 zero bytes at offset 0 of the table stream and flags the header as
            // encrypted before the tables are serialized.
            byte[] reserved = new byte[52];
            Output.TableStream().Position = 0L;
            Output.TableStream().Write(reserved, 0, reserved.Length);
            Host.Header().SetEncrypted(true);
        }
        WriteTables();
        WriteHeader();
        WriteProperties();
        if (protect)
        {
            PackageWriter2 package = new PackageWriter2(Output.TableStream(), Output.MainStream(), Output.DataStream(), Host.Header());
            package.Password = password;
            // The encrypted table and main streams produced by the package writer replace the
            // plain ones before Close.
            Output.ReplaceStreams(package.EncryptedTable(), package.EncryptedMain(), package.Password);
        }
        Output.Close();
    }

    /// <summary>
    /// Registers the author and stores the returned index as a short. The comment range runs from
    /// position minus BookmarkStartOffset to position plus BookmarkEndOffset; at position 100 with
    /// offsets 10 and 5 the range is 90 to 105. The annotation chunk is written afterwards, so the
    /// range is anchored to the position before the chunk.
    /// </summary>
    public void WriteComment(CommentFormat format)
    {
        CommentInfo info = new CommentInfo();
        int authorIndex = Host.Tables().Comments().AddAuthor(format.Author);
        int position = CurrentChunkPosition;
        info.SetInitials(format.Initial);
        info.SetAuthorIndex((short)authorIndex);
        info.SetCommentId(format.CommentId);
        Host.Tables().Comments().Add(info, position, position - format.BookmarkStartOffset, position + format.BookmarkEndOffset);
        WriteChunk(WordChunkType.Annotation);
    }

    /// <summary>
    /// Records the reference in the footnote or endnote table at the current position, then writes
    /// one of three markers. An auto-numbered note writes a Footnote chunk, a custom text marker is
    /// written as plain text, and a symbol marker sets the font and writes a Symbol chunk.
    /// </summary>
    public void WriteFootnote(Footnote footnote)
    {
        int position = CurrentChunkPosition;
        if (footnote.FootnoteType == FootnoteType.Footnote)
        {
            Host.Tables().Footnotes().AddReference(position, footnote.IsAutoNumbered);
        }
        else
        {
            Host.Tables().Endnotes().AddReference(position, footnote.IsAutoNumbered);
        }
        if (footnote.IsAutoNumbered)
        {
            WriteChunk(WordChunkType.Footnote);
            return;
        }
        if (!footnote.CustomMarkerIsSymbol)
        {
            WriteText(footnote.CustomMarker);
            return;
        }
        CharacterFormat().SetFontName(footnote.SymbolFontName);
        SymbolRecord symbol = new SymbolRecord();
        symbol.SetCharacterCode(footnote.SymbolCode);
        // The font index is looked up by name in the writer's font table and stored as a short in
        // the symbol record.
        symbol.SetFontIndex((short)FontTable().IndexOf(footnote.SymbolFontName));
        CharacterFormat().SetSymbol(symbol);
        WriteChunk(WordChunkType.Symbol);
    }

    /// <summary>
    /// Writes the paragraph mark straight to the main stream in the header's text encoding,
    /// bypassing WriteChunk. Advance(1) then adds that character to the header's count.
    /// </summary>
    public void Refresh()
    {
        Stream stream = Output.MainStream();
        byte[] bytes = Host.Header().TextEncoding().GetBytes(CharSets.ParagraphMark);
        stream.Write(bytes, 0, bytes.Length);
        UpdateFormatting(false);
        Advance(1);
    }

    /// <summary>
    /// Ends any open part's paragraph, then the main text's, and completes the header.
    /// </summary>
    private void FinishMainText()
    {
        if (currentPart != null)
        {
            ((IDocumentPart)currentPart).WriteChunk(WordChunkType.ParagraphEnd);
        }
        if (!finalParagraphWritten)
        {
            WriteChunk(WordChunkType.ParagraphEnd);
            finalParagraphWritten = true;
        }
        Host.Header().Complete();
        // Pads the main stream with zero bytes up to the header's text limit.
        while (Output.MainStream().Position < Host.Header().TextLimit())
        {
            Output.Writer().Write((byte)0);
        }
        // Text end is StartOffset plus the character count times the bytes per character; with
        // StartOffset 1024, 50 characters and 2 bytes each it is 1124. The same value is used as
        // the end of the last section.
        uint textEnd = (uint)(StartOffset + Host.Header().CharCount() * Host.Header().BytesPerChar());
        Host.Pieces().SetTextEnd(textEnd);
        Host.Pieces().SetSectionEnd(textEnd);
        Host.Pieces().Write(Output.MainStream());
        if (Sections != null)
        {
            Sections.Write(Output.MainStream());
        }
        // Taken after the pieces and sections have been appended, so the recorded length covers
        // them.
        Host.Header().SetStreamLength((int)Output.MainStream().Position);
    }

    private void WriteTables()
    {
        Host.Tables().SetFontTable(FontTable());
        Host.Tables().Write(Output.TableStream(), currentPart != null);
    }

    private void WriteHeader()
    {
        // OnInitialize sought past TextStart, which left this space at the front of the main
        // stream for the header written here.
        Output.MainStream().Position = 0L;
        Host.Header().Write(Output.MainStream());
    }

    /// <summary>
    /// The summary property set gets one section. The document summary set gets the document
    /// section followed by the custom section, and each set is written to its own output stream.
    /// </summary>
    private void WriteProperties()
    {
        Guid summaryId = new Guid(ColumnCollection.ReadString("", 3));
        Guid documentId = new Guid(ColumnCollection.ReadString("", 3));
        Guid customId = new Guid(ColumnCollection.ReadString("", 3));
        PropertySetReader summaryReader = new PropertySetReader();
        PropertySection summarySection = new PropertySection(summaryId, -1);
        summaryReader.Sections().Add(summarySection);
        PropertySetReader documentReader = new PropertySetReader();
        PropertySection customSection = new PropertySection(customId, -1);
        PropertySection documentSection = new PropertySection(documentId, -1);
        documentReader.Sections().Add(documentSection);
        documentReader.Sections().Add(customSection);
        AddProperties(summarySection, builtinProperties.SummaryHash.Values);
        AddProperties(documentSection, builtinProperties.DocumentHash.Values);
        AddProperties(customSection, customProperties.CustomHash.Values);
        summaryReader.Write(Output2.SummaryStream());
        documentReader.Write(Output2.DocumentSummaryStream());
    }

    private void AddProperties(PropertySection section, ICollection properties)
    {
        // Ids start at 2 in every section and follow enumeration order, so three properties get
        // ids 2, 3 and 4.
        int id = 2;
        foreach (DocumentProperty property in properties)
        {
            PropertyValue value = CreateValue(property, id);
            section.Entries.Add(value);
            id++;
        }
    }

    /// <summary>
    /// Fill populates the value first. A string value with PropertyType 0 is then forced to
    /// VT_LPWSTR, and a non-null InternalName replaces the label.
    /// </summary>
    private PropertyValue CreateValue(DocumentProperty property, int id)
    {
        PropertyValue value = new PropertyValue();
        property.Fill(value, id);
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
    /// Records a section at the current chunk position using the page setup of the state that is
    /// ending, then starts fresh state.
    /// </summary>
    private void CloseSection()
    {
        int position = CurrentChunkPosition;
        PageSetup2 setup = ExtendedProperties.PageSetup();
        Host.Pieces().AddSection(position, setup);
        chunkState = new ChunkStateInfo();
    }

    /// <summary>
    /// Closes Host and drops the shared references. Most members dereference Host, so the writer is
    /// no longer usable after this.
    /// </summary>
    internal void Release()
    {
        builtinProperties = null;
        customProperties = null;
        chunkState = null;
        Host.Close();
        Host = null;
        ChunkStore = null;
        PrimaryState = null;
        CharState = null;
        SecondaryState = null;
        TableState2 = null;
    }

    /// <summary>
    /// Starts in the main subdocument with fresh chunk state and a new context over Output. The
    /// main stream is moved to the header's TextStart so text follows the header space, and that
    /// offset is kept in StartOffset for FinishMainText.
    /// </summary>
    protected override void OnInitialize()
    {
        base.BeginDocument();
        Subdocument = WordSubdocument.Main;
        chunkState = new ChunkStateInfo();
        Host = new ApplicationContext(Output);
        Output.MainStream().Seek(Host.Header().TextStart(), SeekOrigin.Begin);
        StartOffset = (int)Output.MainStream().Position;
    }

    /// <summary>
    /// Adds count to the header's character count, which FinishMainText uses to compute the text
    /// end.
    /// </summary>
    protected override void Advance(int count)
    {
        ChunkHeader header = Host.Header();
        header.SetCharCount(header.CharCount() + count);
    }
}
