/*
 * Builds a binary word-processing document: text and chunks go into the word stream, starting
 * after a region that InitializeWriter leaves free for the Fib. Saving then ends the text, writes
 * the text table, the trailer, the document tables, the Fib at position 0 and the property-set
 * streams, and can encrypt the streams before closing the output. BeginWriting must be called
 * first, because the text and chunk write methods throw until the started flag is set. Subdocument
 * writers share this writer. The first request for one ends the main body once. At save, only the
 * most recently requested subdocument writer gets a closing paragraph end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
internal class WordDocumentWriter : BinaryDocumentWriter, IDocumentWriter
{
    /// <summary>
    /// InitializeWriter must run after Output is assigned, because it builds the model on Output
    /// and seeks its word stream.
    /// </summary>
    public WordDocumentWriter(Stream stream)
    {
        Output = new OutputContainer(stream, true);
        InitializeWriter();
    }
    public WordDocumentWriter(String fileName)
    {
        Output = new OutputContainer(fileName, true);
        InitializeWriter();
    }
    /// <summary>
    /// Style and list data are read from the current state before CloseSection replaces that state
    /// with a new DocumentState. CloseSection then records the first section boundary at the
    /// current position.
    /// </summary>
    public void BeginWriting()
    {
        started = true;
        Settings.SetStyleData(CurrentState.GetStyleData());
        Settings.SetListData(CurrentState.GetListData());
        CloseSection();
    }
    /// <summary>
    /// The first call ends the main body with a paragraph end and sets bodyClosed, so later calls
    /// and FinishText do not add another. Each call replaces subdocumentWriter, so only the latest
    /// writer is ended at save. An unlisted type returns null and leaves subdocumentWriter
    /// unchanged.
    /// </summary>
    public BodyWriter GetSubdocumentWriter(WelriTec.Core.WordSubdocument subdocumentType)
    {
        if (!started)
            throw new InvalidOperationException("");
        if (!bodyClosed)
        {
            WriteChunk(WelriTec.Core.WordChunkType.ParagraphEnd);
            bodyClosed = true;
        }
        switch (subdocumentType)
        {
            case WelriTec.Core.WordSubdocument.Footnote:
                {
                    BodyWriter footnote = new FootnoteWriter(this);
                    this.subdocumentWriter = footnote;
                    return footnote;
                }
            case WelriTec.Core.WordSubdocument.HeaderFooter:
                {
                    BodyWriter headerFooter = new HeaderFooterWriter(this);
                    this.subdocumentWriter = headerFooter;
                    return headerFooter;
                }
            case WelriTec.Core.WordSubdocument.Endnote:
                {
                    BodyWriter endnote = new EndnoteWriter(this);
                    this.subdocumentWriter = endnote;
                    return endnote;
                }
            case WelriTec.Core.WordSubdocument.Annotation:
                {
                    BodyWriter annotation = new AnnotationWriter(this);
                    this.subdocumentWriter = annotation;
                    return annotation;
                }
            case WelriTec.Core.WordSubdocument.TextBox:
                {
                    BodyWriter textbox = new ShapeWriter(this);
                    this.subdocumentWriter = textbox;
                    return textbox;
                }
            case WelriTec.Core.WordSubdocument.HeaderTextBox:
                {
                    BodyWriter headertextbox = new HeaderTextBoxWriter(this);
                    this.subdocumentWriter = headertextbox;
                    return headertextbox;
                }

            default:
                return null;

        }
    }
    public override void WriteText(String text)
    {
        if (!started)
            throw new InvalidOperationException("");
        base.WriteText(text);
    }
    public override void WriteRawText(String text)
    {
        if (!started)
            throw new InvalidOperationException("");
        base.WriteRawText(text);
    }
    /// <summary>
    /// The base writes the chunk first. A section end then adds a 0x0c character and records a new
    /// section boundary at the position after it. A page break adds nothing here, a column break
    /// adds a 0x0e character, and other types are left entirely to the base.
    /// </summary>
    public override void WriteChunk(WelriTec.Core.WordChunkType chunkType)
    {
        if (!started)
            throw new InvalidOperationException("");
        base.WriteChunk(chunkType);
        switch (chunkType)
        {
            case WelriTec.Core.WordChunkType.SectionEnd:
                base.WriteChar((Char)0x0c);
                CloseSection();
                break;
            case WelriTec.Core.WordChunkType.PageBreak:
                break;
            case WelriTec.Core.WordChunkType.ColumnBreak:
                base.WriteChar((Char)0x0e);
                break;
        }
    }
    /// <summary>
    /// Protection applies only when encrypt is true and the password is non-empty, so ("", true)
    /// saves unprotected. The Fib flags are set before FinishText. The Fib itself is written only
    /// after the tables, so it carries the lengths that the earlier steps set.
    /// </summary>
    public void WriteDocumentPackage(String password, Boolean encrypt)
    {
        Model.GetFib().SetCompatibilityMode(isCompatibilityMode);
        Model.GetFib().SetEncrypted(IsEncrypted);
        FinishText();
        Boolean protect = !String.IsNullOrEmpty(password) && encrypt;
        if (protect)
        {
            // Writing 52 zero bytes at the start of the table stream leaves its position at 52
            // before WriteTables runs.
            byte[] header = new byte[52];
            Output.GetTableStream().Position = 0;
            Output.GetTableStream().Write(header, 0, header.Length);
            Model.GetFib().SetObfuscated(true);
        }
        WriteTables();
        WriteFib();
        WritePropertySets();
        if (protect)
        {
            // The encrypted streams replace the output's streams before Close, so the closed
            // package holds the encrypted versions.
            EncryptionWriter encryption = new EncryptionWriter(Output.GetTableStream(), Output.GetWordStream(), Output.GetDataStream(), Model.GetFib());
            encryption.Encrypt(password);
            Output.SetStreams(encryption.GetTableStream(), encryption.GetWordStream(), encryption.GetDataStream());
        }
        Output.Close();
    }

    void IDocumentWriter.Save(String password, Boolean encrypt)
    {
        this.WriteDocumentPackage(password, encrypt);
    }
    /// <summary>
    /// The author is added to the comment author list, and the returned index is stored as Int16.
    /// The bookmark range is taken around the current position: position 100 with start offset 5
    /// and end offset 3 gives 95 to 103. An annotation chunk then marks the reference.
    /// </summary>
    public void WriteComment(WelriTec.Formatting.CommentFormat format)
    {
        CommentRecord record = new CommentRecord();
        Int32 authorIndex = Model.GetDocumentData().GetComments().AddAuthor(format.Author);
        Int32 position = GetPosition();
        record.SetInitial(format.Initial);
        record.SetAuthorIndex(((Int16)authorIndex));
        record.SetBookmarkTag(format.TagBkmk);
        Model.GetDocumentData().GetComments().Add(record, position, position - format.BookmarkStartOffset, position + format.BookmarkEndOffset);
        WriteChunk(WelriTec.Core.WordChunkType.Annotation);
    }
    /// <summary>
    /// The reference position is registered in the footnote or endnote list before any marker is
    /// written. Auto-numbered notes of either kind write only a footnote chunk. Custom markers
    /// write either a symbol chunk or plain marker text.
    /// </summary>
    public void WriteFootnote(WelriTec.Fields.Footnote footnote)
    {
        Int32 position = GetPosition();
        if (footnote.FootnoteType == WelriTec.Fields.FootnoteType.Footnote)
        {
            Model.GetDocumentData().GetFootnotes().Add(position, footnote.IsAutoNumbered);
        }
        else
        {
            Model.GetDocumentData().GetEndnotes().Add(position, footnote.IsAutoNumbered);
        }
        if (footnote.IsAutoNumbered)
        {
            WriteChunk(WelriTec.Core.WordChunkType.Footnote);
            return;
        }
        if (footnote.CustomMarkerIsSymbol)
        {
            // The symbol's font index is the font's position in the font table, cast to Int16. The
            // same font name is also set on the character format.
            GetCharacterFormat().SetFontName(footnote.SymbolFontName);
            SymbolData symbol = new SymbolData();
            symbol.SetCharCode(footnote.SymbolCode);
            symbol.SetFontIndex(((Int16)GetFontTable().IndexOf(footnote.SymbolFontName)));
            GetCharacterFormat().SetSymbol(symbol);
            WriteChunk(WelriTec.Core.WordChunkType.Symbol);
        }
        else
        {
            WriteMarkerText(footnote.CustomMarker);
        }
    }
    /// <summary>
    /// The encoded signature bytes go straight into the word stream, bypassing the text writer. The
    /// text length then grows by exactly one, whatever the byte count.
    /// </summary>
    public void WriteSignature()
    {
        Stream stream = Output.GetWordStream();
        byte[] signature = Model.GetFib().GetEncoding().GetBytes(DocumentConstants.Signature);
        stream.Write(signature, 0, signature.Length);
        SetNewParagraph(false);
        OnAdvance(0x01);
    }
    /// <summary>
    /// Ends the latest subdocument writer and, once only, the main body with paragraph ends. The
    /// word stream is then padded with zero bytes up to the Fib's minimum size.
    /// </summary>
    private void FinishText()
    {
        if (subdocumentWriter != null)
            ((ChunkWriter)subdocumentWriter).WriteChunk(WelriTec.Core.WordChunkType.ParagraphEnd);
        if (!bodyClosed)
        {
            WriteChunk(WelriTec.Core.WordChunkType.ParagraphEnd);
            bodyClosed = true;
        }
        Model.GetFib().FinishText();
        while (Output.GetWordStream().Position < Model.GetFib().GetMinimumSize())
            Output.GetWriter().Write((byte)0);
        // The text end is the data start plus the character count times the character size. For
        // example, an offset of 1000, 10 characters and a size of 2 give 1020. That value closes
        // the text table's last boundary, while the Fib's own text end is later set to the stream
        // position after the table and trailer.
        UInt32 textEnd = ((UInt32)(dataStartOffset + Model.GetFib().GetTextLength() * Model.GetFib().GetCharSize()));
        Model.GetTextTable().SetTextEnd(textEnd);
        Model.GetTextTable().AddBoundary(textEnd);
        Model.GetTextTable().Write(Output.GetWordStream());
        if (GetTrailer() != null)
            GetTrailer().WriteTo(Output.GetWordStream());
        Model.GetFib().SetTextEnd(((Int32)Output.GetWordStream().Position));
    }
    private void WriteTables()
    {
        Model.GetDocumentData().SetFontTable(GetFontTable());
        // The flag tells the document data whether any subdocument writer was ever created.
        Model.GetDocumentData().Write(Output.GetTableStream(), subdocumentWriter != null);
    }
    private void WriteFib()
    {
        // Writing at position 0 fills the region before the text start that InitializeWriter
        // skipped.
        Output.GetWordStream().Position = 0;
        Model.GetFib().Write(Output.GetWordStream());
    }
    /// <summary>
    /// The summary set holds one section of built-in summary properties. The document set holds the
    /// document section followed by the custom section. Each set is saved to its own storage
    /// stream.
    /// </summary>
    private void WritePropertySets()
    {
        Guid summaryId = new Guid("");
        Guid documentId = new Guid("");
        Guid customId = new Guid("");
        PropertySet summarySet = new PropertySet();
        PropertyEntry summaryEntry = new PropertyEntry(summaryId, -1);
        summarySet.GetSections().Add(summaryEntry);
        PropertySet documentSet = new PropertySet();
        PropertyEntry customEntry = new PropertyEntry(customId, -1);
        PropertyEntry documentEntry = new PropertyEntry(documentId, -1);
        documentSet.GetSections().Add(documentEntry);
        documentSet.GetSections().Add(customEntry);
        AddProperties(summaryEntry, builtinProperties.SummaryHash.Values);
        AddProperties(documentEntry, builtinProperties.DocumentHash.Values);
        AddProperties(customEntry, customProperties.CustomHash.Values);
        summarySet.Save(GetStorage().GetSummaryStream());
        documentSet.Save(GetStorage().GetDocumentSummaryStream());
    }
    private void AddProperties(PropertyEntry entry, ICollection properties)
    {
        // Property identifiers start at 2 and rise by one in enumeration order, so three
        // properties get 2, 3 and 4.
        Int32 index = 2;
        foreach (WelriTec.DocumentProperty property in properties)
        {
            PropertyValue value = CreatePropertyValue(property, index);
            entry.GetProperties().Add(value);
            ++index;
        }
    }
    private PropertyValue CreatePropertyValue(WelriTec.DocumentProperty property, int index)
    {
        PropertyValue value = new PropertyValue();
        property.CopyTo(value, index);
        // A string value with property type 0 is stored as a VT_LPWSTR wide string. An internal
        // name, when present, is set as the property's name.
        if (property.Value != null && property.PropertyType == 0 && property.Value is string)
        {
            value.SetValueType(System.Runtime.InteropServices.VarEnum.VT_LPWSTR);
        }
        if (property.InternalName != null)
        {
            value.SetName(property.InternalName);
        }
        return value;
    }
    /// <summary>
    /// The boundary carries the chunk context of the state that is ending. A fresh DocumentState
    /// then starts, so formatting set on CurrentState afterwards belongs to the next section.
    /// </summary>
    private void CloseSection()
    {
        Int32 position = GetPosition();
        ChunkContext context = CurrentState.GetChunkContext();
        Model.GetTextTable().AddSection(position, context);
        currentState = new DocumentState();
    }
    /// <summary>
    /// After this, members that go through Model, such as Settings or the write methods, have no
    /// model to use.
    /// </summary>
    internal void ReleaseResources()
    {
        builtinProperties = null;
        customProperties = null;
        currentState = null;
        Model.Close();
        Model = null;
        Store = null;
        contentState = null;
        properties = null;
        secondaryState = null;
        formatWriter = null;
    }
    /// <summary>
    /// Seeking to the Fib's text start leaves room before it for the Fib that is written at save.
    /// dataStartOffset records where the text begins, for computing the text end.
    /// </summary>
    protected override void InitializeWriter()
    {
        base.InitializeWriter();
        subdocument = WelriTec.Core.WordSubdocument.Main;
        currentState = new DocumentState();
        Model = new DocumentModel(Output);
        Output.GetWordStream().Seek(((long)Model.GetFib().GetTextStart()), SeekOrigin.Begin);
        dataStartOffset = ((int)Output.GetWordStream().Position);
    }
    /// <summary>
    /// The Fib's text length counts characters, adding count on every call.
    /// </summary>
    protected override void OnAdvance(Int32 count)
    {
        FileInfoBlock fib = Model.GetFib();
        fib.SetTextLength(fib.GetTextLength() + count);
    }
    public DocumentState CurrentState
    {
        get { return currentState; }
    }
    DocumentState IDocumentWriter.GetCurrentState()
    {
        return this.CurrentState;
    }
    public WelriTec.BuiltinDocumentProperties BuiltinProperties
    {
        set { builtinProperties = value; }
    }
    WelriTec.BuiltinDocumentProperties IDocumentWriter.BuiltinProperties
    {
        get { return builtinProperties; }
    }
    WelriTec.CustomDocumentProperties IDocumentWriter.CustomProperties
    {
        get { return customProperties; }
    }
    public WelriTec.CustomDocumentProperties CustomProperties
    {
        set { customProperties = value; }
    }
    /// <summary>
    /// This and the following properties read and write straight through the model's document data,
    /// so they need Model to still be set.
    /// </summary>
    public DocumentVariables Settings
    {
        get { return Model.GetDocumentData().GetVariables(); }
        set { Model.GetDocumentData().SetVariables(value); }
    }
    DocumentVariables IDocumentWriter.GetSettings()
    {
        return this.Settings;
    }
    public ShapeContainerWriter Variables
    {
        get { return Model.GetDocumentData().GetShapes(); }
        set { Model.GetDocumentData().SetShapes(value); }
    }
    public System.IO.MemoryStream MainStream
    {
        get { return Output.GetMainStream(); }
        set { Output.SetMainStream(value); }
    }
    public System.IO.MemoryStream TempStream
    {
        get { return Output.GetTempStream(); }
        set { Output.SetTempStream(value); }
    }
    public byte[] StreamBytes
    {
        get { return Model.GetDocumentData().GetStreamBytes(); }
        set { Model.GetDocumentData().SetStreamBytes(value); }
    }
    public byte[] HeaderBytes
    {
        get { return Model.GetDocumentData().GetHeaderBytes(); }
        set { Model.GetDocumentData().SetHeaderBytes(value); }
    }
    public string DocumentName
    {
        get { return Model.GetDocumentData().GetDocumentName(); }
        set { Model.GetDocumentData().SetDocumentName(value); }
    }
    public string Password
    {
        get { return Model.GetDocumentData().GetPassword(); }
        set { Model.GetDocumentData().SetPassword(value); }
    }
    public string Author
    {
        get { return Model.GetDocumentData().GetAuthor(); }
        set { Model.GetDocumentData().SetAuthor(value); }
    }
    public string Company
    {
        get { return Model.GetDocumentData().GetCompany(); }
        set { Model.GetDocumentData().SetCompany(value); }
    }
    internal Boolean IsCompatibilityMode
    {
        get { return isCompatibilityMode; }
        set { isCompatibilityMode = value; }
    }
    public byte[] ProtectionKey
    {
        get { return Model.GetDocumentData().GetProtectionKey(); }
        set { Model.GetDocumentData().SetProtectionKey(value); }
    }
    internal Boolean IsEncrypted
    {
        get { return isEncrypted; }
        set { isEncrypted = value; }
    }
    internal Boolean IsSaved
    {
        get { return isSaved; }
        set { isSaved = value; }
    }
    #region Data
    /// <summary>
    /// Both collections start non-null because WritePropertySets reads their hash values at save.
    /// </summary>
    WelriTec.BuiltinDocumentProperties builtinProperties = new WelriTec.BuiltinDocumentProperties();
    WelriTec.CustomDocumentProperties customProperties = new WelriTec.CustomDocumentProperties();

    /// <summary>
    /// Set only by BeginWriting; the text and chunk write methods throw while it is false.
    /// </summary>
    Boolean started = false;

    /// <summary>
    /// Guards the main body's closing paragraph end so that it is written only once, whether by
    /// GetSubdocumentWriter or by FinishText.
    /// </summary>
    Boolean bodyClosed = false;

    DocumentState currentState = null;
    BodyWriter subdocumentWriter = null;
    Boolean isCompatibilityMode = false;
    Boolean isEncrypted = false;
    Boolean isSaved = false;
    #endregion
}
