/*
 * Builds a Word binary document inside a package, opened from a stream or a path. Text, chunks,
 * comments and footnotes go through the base writer into the word stream, while paragraph, format
 * and story tables build up in a content index. Commit must run before any text or chunk is
 * written, because those calls check the committed flag. SaveAs then ends the body and any open
 * subdocument, writes the format tables, the tables stream, the header record and the summary
 * property streams, optionally encrypts the three streams, and closes the package.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

[CLSCompliant(false)]
internal class WordDocument2 : DocumentBase, IDocumentHost
{
    /// <summary>
    /// Set by Commit or AttachStory; WriteText, SetText and WriteChunk throw
    /// InvalidOperationException until it is true.
    /// </summary>
    private bool isCommitted;
    /// <summary>
    /// Ensures the body's closing ParagraphEnd chunk is written exactly once, whether
    /// GetSubdocument or FinishText reaches it first.
    /// </summary>
    private bool bodyEnded;
    /// <summary>
    /// Holds the formatting for the paragraph being built; AppendParagraph replaces it with a fresh
    /// instance after recording it.
    /// </summary>
    private BodyStory bodyStory;
    /// <summary>
    /// The last story returned by GetSubdocument; FinishText closes it, and WriteTables tells the
    /// tables whether one exists.
    /// </summary>
    private Subdocument currentSubdocument;
    private BuiltinDocumentProperties builtinProperties;
    private CustomDocumentProperties customProperties;
    private bool isFrozen;
    private bool isDirty;
    private bool isModified;

    public WordDocument2(Stream stream)
    {
        builtinProperties = new BuiltinDocumentProperties();
        customProperties = new CustomDocumentProperties();
        package = new ZipPackage(stream, true);
        Initialize();
    }

    public WordDocument2(string path)
    {
        builtinProperties = new BuiltinDocumentProperties();
        customProperties = new CustomDocumentProperties();
        package = new ZipPackage(path, true);
        Initialize();
    }

    public BodyStory BodyStory
    {
        get { return bodyStory; }
    }

    public BuiltinDocumentProperties BuiltinProperties
    {
        get { return builtinProperties; }
        set { builtinProperties = value; }
    }

    public CustomDocumentProperties CustomProperties
    {
        get { return customProperties; }
        set { customProperties = value; }
    }

    /// <summary>
    /// Delegates to the story writer held in the index tables, so setting it replaces the writer
    /// that the index itself uses.
    /// </summary>
    public StoryWriter TextBuffer
    {
        get { return index.Tables().StoryWriter(); }
        set { index.Tables().SetStoryWriter(value); }
    }

    public ParagraphStore ParagraphStore
    {
        get { return index.Tables().ParagraphStore(); }
        set { index.Tables().SetParagraphStore(value); }
    }

    public MemoryStream MainStream
    {
        get { return package.GetMainStream(); }
        set { package.SetMainStream(value); }
    }

    public MemoryStream TempStream
    {
        get { return package.GetTempStream(); }
        set { package.SetTempStream(value); }
    }

    public byte[] PrimaryBytes
    {
        get { return index.Tables().PrimaryBytes(); }
        set { index.Tables().SetPrimaryBytes(value); }
    }

    public byte[] SecondaryBytes
    {
        get { return index.Tables().SecondaryBytes(); }
        set { index.Tables().SetSecondaryBytes(value); }
    }

    public string ProducerName
    {
        get { return index.Tables().ProducerName(); }
        set { index.Tables().SetProducerName(value); }
    }

    public string CreatorName
    {
        get { return index.Tables().CreatorName(); }
        set { index.Tables().SetCreatorName(value); }
    }

    public string Revision
    {
        get { return index.Tables().Revision(); }
        set { index.Tables().SetRevision(value); }
    }

    public string Template
    {
        get { return index.Tables().Template(); }
        set { index.Tables().SetTemplate(value); }
    }

    /// <summary>
    /// Copied into the position tracker at the start of SaveAs, together with IsDirty.
    /// </summary>
    internal bool IsFrozen
    {
        get { return isFrozen; }
        set { isFrozen = value; }
    }

    public byte[] TrailerBytes
    {
        get { return index.Tables().TrailerBytes(); }
        set { index.Tables().SetTrailerBytes(value); }
    }

    internal bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    internal bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }

    /// <summary>
    /// Copies the current body story's paragraph and character properties into the text buffer
    /// before AppendParagraph discards that story, then records the first paragraph at the current
    /// position.
    /// </summary>
    public void Commit()
    {
        isCommitted = true;
        TextBuffer.SetParagraphProperties(BodyStory.ParagraphProperties());
        TextBuffer.SetCharacterProperties(BodyStory.CharacterProperties());
        AppendParagraph();
    }

    /// <summary>
    /// Same sequence as Commit, but it applies the body formatting to the supplied writer instead
    /// of TextBuffer.
    /// </summary>
    internal void AttachStory(StoryWriter writer)
    {
        isCommitted = true;
        writer.SetParagraphProperties(BodyStory.ParagraphProperties());
        writer.SetCharacterProperties(BodyStory.CharacterProperties());
        AppendParagraph();
    }

    /// <summary>
    /// Before the first subdocument, the body is closed with a ParagraphEnd so subdocument text
    /// follows it. A WordSubdocument value not handled by the switch returns null and leaves
    /// currentSubdocument unchanged.
    /// </summary>
    public Subdocument GetSubdocument(WordSubdocument subdocType)
    {
        if (!isCommitted)
            throw new InvalidOperationException("Subdocument type not supported yet: ");
        if (!bodyEnded)
        {
            WriteChunk(WordChunkType.ParagraphEnd);
            bodyEnded = true;
        }
        switch (subdocType)
        {
            case WordSubdocument.Footnote:
                FootnoteStory footnoteStory = new FootnoteStory(this);
                currentSubdocument = footnoteStory;
                return footnoteStory;
            case WordSubdocument.HeaderFooter:
                HeaderFooterStory headerFooterStory = new HeaderFooterStory(this);
                currentSubdocument = headerFooterStory;
                return headerFooterStory;
            case WordSubdocument.Endnote:
                EndnoteStory endnoteStory = new EndnoteStory(this);
                currentSubdocument = endnoteStory;
                return endnoteStory;
            case WordSubdocument.Annotation:
                AnnotationStory annotationStory = new AnnotationStory(this);
                currentSubdocument = annotationStory;
                return annotationStory;
            case WordSubdocument.TextBox:
                TextBoxStory textBoxStory = new TextBoxStory(this);
                currentSubdocument = textBoxStory;
                return textBoxStory;
            case WordSubdocument.HeaderTextBox:
                HeaderTextBoxStory headerTextBoxStory = new HeaderTextBoxStory(this);
                currentSubdocument = headerTextBoxStory;
                return headerTextBoxStory;
        }
        return null;
    }

    public override void WriteText(string text)
    {
        if (!isCommitted)
            throw new InvalidOperationException();
        base.WriteText(text);
    }

    public override void SetText(string text)
    {
        if (!isCommitted)
            throw new InvalidOperationException();
        base.SetText(text);
    }

    /// <summary>
    /// After the base writer handles the chunk, a section end also writes a control character and
    /// starts a new paragraph record. A column break writes a different control character only.
    /// </summary>
    public override void WriteChunk(WordChunkType chunkType)
    {
        if (!isCommitted)
            throw new InvalidOperationException();
        base.WriteChunk(chunkType);
        switch (chunkType)
        {
            case WordChunkType.SectionEnd:
                WriteChar('\u000C');
                AppendParagraph();
                break;
            case WordChunkType.ColumnBreak:
                WriteChar('\u000E');
                break;
        }
    }

    /// <summary>
    /// The order matters. FinishText sets the stream length that WriteFib later writes at offset 0.
    /// With encryption, 52 zero bytes are written at the start of the table stream first, so the
    /// tables written after them follow that reserved space.
    /// </summary>
    public void SaveAs(string password, bool encrypt)
    {
        index.Tracker().SetFrozen(isFrozen);
        index.Tracker().SetDirty(IsDirty);
        FinishText();
        if (!string.IsNullOrEmpty(password) && encrypt)
        {
            byte[] header = new byte[52];
            package.TableStream().Position = 0L;
            package.TableStream().Write(header, 0, header.Length);
            index.Tracker().SetEncrypted(true);
        }
        WriteTables();
        WriteFib();
        WriteProperties();
        // Encryption runs after every stream is complete, and the package then takes the encrypted
        // copies of the table, word and data streams.
        if (!string.IsNullOrEmpty(password) && encrypt)
        {
            DocumentSettings settings = new DocumentSettings(package.TableStream(), package.WordStream(), package.DataStream(), index.Tracker());
            settings.SetPassword(password);
            package.ReplaceStreams(settings.EncryptedTable(), settings.EncryptedWord(), settings.EncryptedData());
        }
        package.Close();
    }

    /// <summary>
    /// The comment is added to the comments table before its Annotation chunk is written. The
    /// bookmark range runs from position minus BookmarkStartOffset to position plus
    /// BookmarkEndOffset, so at position 50 with offsets 10 and 5 it covers 40 to 55.
    /// </summary>
    public void InsertComment(CommentFormat format)
    {
        CommentInfo comment = new CommentInfo();
        int authorIndex = index.Tables().Comments().AddAuthor(format.Author);
        int position = CurrentPosition();
        comment.SetInitial(format.Initial);
        comment.SetAuthorIndex((short)authorIndex);
        comment.SetBookmarkTag(format.TagBkmk);
        index.Tables().Comments().AddComment(comment, position, position - format.BookmarkStartOffset, position + format.BookmarkEndOffset);
        WriteChunk(WordChunkType.Annotation);
    }

    /// <summary>
    /// The note is registered in the footnote or endnote table at the current position, then its
    /// marker is written: an auto-number chunk, a symbol chunk whose font index comes from the font
    /// table, or custom marker text.
    /// </summary>
    public void InsertFootnote(Footnote footnote)
    {
        int position = CurrentPosition();
        if (footnote.FootnoteType == FootnoteType.Footnote)
            index.Tables().Footnotes().Add(position, footnote.IsAutoNumbered);
        else
            index.Tables().Endnotes().Add(position, footnote.IsAutoNumbered);

        if (footnote.IsAutoNumbered)
        {
            WriteChunk(WordChunkType.Footnote);
        }
        else if (footnote.CustomMarkerIsSymbol)
        {
            RunFormat().SetSymbolFont(footnote.SymbolFontName);
            BinaryValue symbol = new BinaryValue();
            symbol.SetCode(footnote.SymbolCode);
            symbol.SetFontIndex((short)FontTable().IndexOf(footnote.SymbolFontName));
            RunFormat().SetSymbol(symbol);
            WriteChunk(WordChunkType.Symbol);
        }
        else
        {
            WriteCustomMarker(footnote.CustomMarker);
        }
    }

    /// <summary>
    /// Writes the encoded header text straight into the word stream, bypassing the buffered text
    /// path, then advances the character count by one.
    /// </summary>
    public void WriteHeaderText()
    {
        Stream os = package.WordStream();
        byte[] data = index.Tracker().Encoding().GetBytes(HeaderText.Text);
        os.Write(data, 0, data.Length);
        SetTextPending(false);
        AdvanceOffset(1);
    }

    /// <summary>
    /// Closes the open subdocument and the body, then pads the word stream with zero bytes up to
    /// the tracker's minimum length. The text end is the text start plus characters times bytes per
    /// character. For example, a start of 1024 with 100 two-byte characters gives 1224.
    /// </summary>
    private void FinishText()
    {
        if (currentSubdocument != null)
            ((ParagraphWriter)currentSubdocument).WriteChunk(WordChunkType.ParagraphEnd);
        if (!bodyEnded)
        {
            WriteChunk(WordChunkType.ParagraphEnd);
            bodyEnded = true;
        }
        index.Tracker().Finish();
        while (package.WordStream().Position < index.Tracker().MinimumLength())
            package.WordWriter().Write((byte)0);

        // The same end value bounds both the character and the paragraph format runs.
        uint ccpText = (uint)(textStart + index.Tracker().CharCount() * index.Tracker().BytesPerChar());
        index.FormatTables().SetCharacterEnd(ccpText);
        index.FormatTables().SetParagraphEnd(ccpText);
        index.FormatTables().Write(package.WordStream());
        if (ObjectPool() != null)
            ObjectPool().Write(package.WordStream());
        // Records where the word stream ends after the format tables and the optional object pool,
        // for WriteFib to store.
        index.Tracker().SetStreamLength((int)package.WordStream().Position);
    }

    private void WriteTables()
    {
        index.Tables().SetFontTable(FontTable());
        index.Tables().Write(package.TableStream(), currentSubdocument != null);
    }

    /// <summary>
    /// Rewinds to offset 0 so the tracker's header record overwrites the start of the word stream
    /// after everything else is written.
    /// </summary>
    private void WriteFib()
    {
        package.WordStream().Position = 0L;
        index.Tracker().Write(package.WordStream());
    }

    /// <summary>
    /// Summary properties go to one root. Document and custom properties share a second root, with
    /// the document group added before the custom group.
    /// </summary>
    private void WriteProperties()
    {
        Guid summaryId = new Guid("0502666");
        Guid documentId = new Guid("0504666");
        Guid customId = new Guid("0520666");
        PropertyRoot summaryRoot = new PropertyRoot();
        PropertyGroup summaryGroup = new PropertyGroup(summaryId, -1);
        summaryRoot.Groups().Add(summaryGroup);
        PropertyRoot documentRoot = new PropertyRoot();
        PropertyGroup customGroup = new PropertyGroup(customId, -1);
        PropertyGroup documentGroup = new PropertyGroup(documentId, -1);
        documentRoot.Groups().Add(documentGroup);
        documentRoot.Groups().Add(customGroup);
        AddProperties(summaryGroup, builtinProperties.SummaryHash.Values);
        AddProperties(documentGroup, builtinProperties.DocumentHash.Values);
        AddProperties(customGroup, customProperties.CustomHash.Values);
        summaryRoot.Save(OleStorage().SummaryStream());
        documentRoot.Save(OleStorage().DocumentSummaryStream());
    }

    /// <summary>
    /// Property ids start at 2 within each group and rise by one in collection enumeration order.
    /// Three entries therefore get ids 2, 3 and 4, and the custom group restarts at 2.
    /// </summary>
    private void AddProperties(PropertyGroup group, ICollection properties)
    {
        int id = 2;
        foreach (DocumentProperty dp in properties)
        {
            PropertyEntry entry = CreateEntry(dp, id);
            group.Entries().Add(entry);
            id++;
        }
    }

    /// <summary>
    /// A property typed VT_EMPTY that holds a string value is saved as VT_LPWSTR. An internal name,
    /// when present, replaces the name that CopyTo set.
    /// </summary>
    private PropertyEntry CreateEntry(DocumentProperty dp, int id)
    {
        PropertyEntry entry = new PropertyEntry();
        dp.CopyTo(entry, id);
        if (dp.Value != null && dp.PropertyType == VarEnum.VT_EMPTY && dp.Value is string)
            entry.SetType(VarEnum.VT_LPWSTR);
        if (dp.InternalName != null)
            entry.SetName(dp.InternalName);
        return entry;
    }

    /// <summary>
    /// Records a paragraph at the current position using the finished body story's options.
    /// Replacing bodyStory means later formatting applies only to the next paragraph.
    /// </summary>
    private void AppendParagraph()
    {
        int position = CurrentPosition();
        SaveOptions options = BodyStory.GetOptions();
        index.FormatTables().AddParagraph(position, options);
        bodyStory = new BodyStory();
    }

    /// <summary>
    /// Releases all objects associated with current object and makes this object useless.
    /// </summary>
    internal void ReleaseResources()
    {
        builtinProperties = null;
        customProperties = null;
        bodyStory = null;
        // The index releases its own resources before its reference is cleared. Any later member
        // that goes through the index will then fail.
        index.Release();
        index = null;
        styles = null;
        lists = null;
        listOverrides = null;
        sections = null;
        fieldStack = null;
    }

    /// <summary>
    /// The word stream is moved to the tracker's text start, and that position becomes textStart,
    /// the base used when FinishText computes the text end.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        currentSubdocumentType = WordSubdocument.Main;
        bodyStory = new BodyStory();
        index = new ContentIndex(package);
        package.WordStream().Seek(index.Tracker().TextStart(), SeekOrigin.Begin);
        textStart = (int)package.WordStream().Position;
    }

    /// <summary>
    /// Only the tracker's character count changes here; FinishText multiplies that count by bytes
    /// per character to find where the text ends.
    /// </summary>
    protected override void AdvanceOffset(int count)
    {
        PositionTracker tracker = index.Tracker();
        tracker.SetCharCount(tracker.CharCount() + count);
    }
}
