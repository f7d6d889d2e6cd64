/*
 * Loads a binary word-processing document from the streams of a compound file and exposes its
 * text, sections, styles, shapes and document properties to a reader. Each constructor wraps the
 * source in a DocumentSource and Initialize builds the shared components and text cursor, but no
 * data is read until WriteDocument runs, and that method can run only once. WriteDocument reads
 * the header, selects the table stream, and decrypts through the PasswordRequest handler when
 * needed. It then loads tables, fonts, lists, styles, the piece table, text tables, section
 * properties and document properties in a fixed order. Document properties come from native
 * property-set storage first, with a fallback that parses the summary information streams
 * directly. After loading, GetSubdocument hands out readers for notes, comments, headers and text
 * boxes, and the commit and end calls are forwarded to the most recent one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Fields.Shape;
using CLSID = System.Guid;

/// <summary>
/// Reads a binary word-processing document from its compound file streams.
/// </summary>
[CLSCompliant(false)]
internal class WordDocumentFile : WordReaderBase, IDocumentWriter, IDisposable
{
    #region Fields

    protected bool IsReading;
    protected bool IsWriting;
    /// <summary>
    /// Starts empty in Initialize and is replaced by ReadSectionProperties at load and whenever
    /// SeekPosition lands on a section start.
    /// </summary>
    private BinarySectionProperties sectionProperties;
    /// <summary>
    /// Set at the very start of WriteDocument, before any reading, so a load that throws partway
    /// still blocks a second WriteDocument call; GetSubdocument and GetChunkType refuse to work
    /// while it is false.
    /// </summary>
    private bool isDocumentLoaded;
    /// <summary>
    /// Holds the last reader returned by GetSubdocument; each successful call replaces it, and
    /// CommitSubdocument and EndSubdocument forward to it before running their own logic.
    /// </summary>
    private SubdocumentReader childDataManager;
    /// <summary>
    /// Set from property id 1 of every property set opened in PrepareProperties and used to decode
    /// VT_LPSTR values, so it must be assigned before any string property of that set is converted.
    /// </summary>
    private Encoding codePage;
    /// <summary>
    /// Created when the HeaderFooter subdocument is requested and handed to HeaderTextBox readers,
    /// which receive whatever value is held at that moment, null if none was set.
    /// </summary>
    private SaveContext context;
    /// <summary>
    /// Both property holders start empty so their getters return usable collections before loading;
    /// LoadCustomDocumentProperties replaces them with fresh instances.
    /// </summary>
    private BuiltinDocumentProperties builtinProperties = new BuiltinDocumentProperties();
    private CustomDocumentProperties customProperties = new CustomDocumentProperties();

    #endregion

    #region Load

    /// <summary>
    /// Only wraps the stream; reading is deferred to WriteDocument.
    /// </summary>
    public WordDocumentFile(Stream stream)
    {
        fileStreamHolder = new DocumentSource(stream, false);
        Initialize();
    }

    /// <summary>
    /// Same as the stream constructor, but the source is opened from a file path.
    /// </summary>
    public WordDocumentFile(string fileName)
    {
        fileStreamHolder = new DocumentSource(fileName, false);
        Initialize();
    }

    #endregion

    #region Event

    /// <summary>
    /// Must have a subscriber before WriteDocument is called on an encrypted document; the string
    /// it returns is checked as the password.
    /// </summary>
    public event PasswordRequestHandler PasswordRequest;

    /// <summary>
    /// The explicit interface event adds and removes handlers on the same PasswordRequest delegate,
    /// so subscribers through either view are called alike.
    /// </summary>
    event PasswordRequestHandler IDocumentWriter.PasswordRequest
    {
        add
        {
            PasswordRequest += value;
        }

        remove
        {
            PasswordRequest -= value;
        }
    }

    #endregion

    #region Accessors

    /// <summary>
    /// Returns the document options object that ReadSectionProperties also reads its section entry
    /// and default tab stop from.
    /// </summary>
    public ByteBuffer GetWorkingContext()
    {
        return components.Loader().GetDocumentOptions();
    }

    public TextCursor GetCursor()
    {
        return (TextCursor)cursor;
    }

    /// <summary>
    /// Converts the cursor's zero-based index to a one-based one; an Index() of 0 gives 1.
    /// </summary>
    public int GetCursorIndex()
    {
        return GetCursor().Index() + 1;
    }

    public BinarySectionProperties GetSectionProperties()
    {
        return sectionProperties;
    }

    public BuiltinDocumentProperties GetBuiltinProperties()
    {
        return this.builtinProperties;
    }

    public CustomDocumentProperties GetCustomProperties()
    {
        return this.customProperties;
    }

    public MemoryStream GetContentStream()
    {
        return fileStreamHolder.GetContentStream();
    }

    internal DigitalSignatures GetDigitalSignatures()
    {
        return fileStreamHolder.GetDigitalSignatures();
    }

    public byte[] GetDataBytes()
    {
        return components.Loader().GetDataBytes();
    }

    public void SetDataBytes(byte[] value)
    {
        components.Loader().SetDataBytes(value);
    }

    public byte[] GetPropertyBytes()
    {
        return components.Loader().GetPropertyBytes();
    }

    public void SetPropertyBytes(byte[] value)
    {
        components.Loader().SetPropertyBytes(value);
    }

    public MemoryStream GetRawStream()
    {
        return fileStreamHolder.GetRawStream();
    }

    public SolverDataReader GetSection()
    {
        return components.Loader().GetSectionReader();
    }

    /// <summary>
    /// Locates the start of the current text run and checks whether a paragraph mark sits there.
    /// The run length is the text with leading spaces removed, unless that leaves nothing, in which
    /// case the full length is used. For example, text "  ab" at position 10 checks position 8,
    /// while "   " at position 10 checks position 7.
    /// </summary>
    public bool HasRemainingText()
    {
        int length = GetCurrentText().Length;
        if (GetCurrentText().TrimStart(' ') != string.Empty)
            length = GetCurrentText().TrimStart(' ').Length;
        return components.Loader().GetParagraphMarks().Contains(CurrentPosition() - length);
    }

    /// <summary>
    /// Uses the same start-of-run calculation as HasRemainingText, but checks the table marks
    /// instead of the paragraph marks.
    /// </summary>
    public bool HasRemainingBytes()
    {
        int length = GetCurrentText().Length;
        if (GetCurrentText().TrimStart(' ') != string.Empty)
            length = GetCurrentText().TrimStart(' ').Length;
        return components.Loader().GetTableMarks().Contains(CurrentPosition() - length);
    }

    public string GetFilePath()
    {
        return components.Loader().GetFilePath();
    }

    public string GetCreator()
    {
        return components.Loader().GetCreator();
    }

    public string GetLocation()
    {
        return components.Loader().GetLocation();
    }

    public string GetVersion()
    {
        return components.Loader().GetVersion();
    }

    /// <summary>
    /// Reflects the header flag read during WriteDocument, so it is meaningful only after loading.
    /// </summary>
    public bool IsEncrypted()
    {
        return components.Cache().IsEncrypted();
    }

    internal byte[] GetChecksum()
    {
        return components.Loader().GetChecksum();
    }

    internal void SetChecksum(byte[] value)
    {
        components.Loader().SetChecksum(value);
    }

    public SaveContext Context()
    {
        return context;
    }

    public void SetContext(SaveContext value)
    {
        context = value;
    }

    #endregion

    #region ID

    /// <summary>
    /// Creates the reader for the given subdocument.
    /// </summary>
    public SubdocumentReader GetSubdocument(WordSubdocument subdoc)
    {
        // Subdocument readers depend on tables loaded by WriteDocument, so requests made before
        // loading throw.
        if (!isDocumentLoaded)
            throw new InvalidOperationException("");

        // Every recognised value creates a new reader; a value without a case returns null and
        // leaves childDataManager unchanged.
        switch (subdoc)
        {
            case WordSubdocument.Footnote:
                {
                    childDataManager = new FootnoteStore(this);
                    return childDataManager;
                }
            case WordSubdocument.HeaderFooter:
                {
                    // The new SaveContext becomes both the stored context and the returned reader,
                    // so later HeaderTextBox requests share it.
                    SetContext(new SaveContext(this));
                    childDataManager = Context();
                    return childDataManager;
                }
            case WordSubdocument.Endnote:
                {
                    childDataManager = new EndnoteStore(this);
                    return childDataManager;
                }
            case WordSubdocument.Annotation:
                {
                    childDataManager = new AnnotationStore(this);
                    return childDataManager;
                }
            case WordSubdocument.TextBox:
                {
                    childDataManager = new TextBoxStore(this);
                    return childDataManager;
                }
            case WordSubdocument.HeaderTextBox:
                {
                    // The text box reader in headers gets the current context, so HeaderFooter
                    // should be requested first for it to receive a non-null one.
                    HeaderTextBoxStore headerTextBoxStore = new HeaderTextBoxStore(this);
                    headerTextBoxStore.SetContext(Context());
                    childDataManager = headerTextBoxStore;
                    return childDataManager;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Forwards to the public method so both paths share the loading check and the childDataManager
    /// update.
    /// </summary>
    SubdocumentReader IDocumentWriter.GetSubdocument(WordSubdocument subdoc)
    {
        return this.GetSubdocument(subdoc);
    }

    #endregion

    #region Read

    public void WriteDocument(Document document)
    {
        // Allows one load per instance; a second call throws regardless of how the first one
        // ended.
        if (isDocumentLoaded)
            throw new InvalidOperationException("Loaded document can't be saved in that way. Use Save(Stream stream)!");

        isDocumentLoaded = true;
        // The header is read and validated before anything else, because the table stream choice
        // and the encryption flag both come from it.
        components.Cache().Read(fileStreamHolder.MainStream());
        components.Cache().Validate();
        fileStreamHolder.SelectTableStream(components.Cache().TableStreamSelector());

        // On an encrypted file, an exception is thrown when no handler is attached or when the
        // supplied password fails verification.
        if (components.Cache().IsEncrypted())
        {
            if (PasswordRequest == null)
                throw new ArgumentException("");

            string password = PasswordRequest();
            PropertySetReader reader = new PropertySetReader(fileStreamHolder.TableStream(), fileStreamHolder.MainStream(), fileStreamHolder.DataStream(), components.Cache());
            bool isValid = reader.VerifyPassword(password);
            if (!isValid)
                throw new Exception("");

            // Decryption swaps in the decrypted table, main and data streams, so every later read
            // works on plaintext; it must come before ReadTables.
            reader.Decrypt();
            fileStreamHolder.ReplaceStreams(reader.TableStream(), reader.MainStream(), reader.DataStream());
        }

        // Table data loaded here feeds the font table, lists, styles, piece table and sections
        // read after it, so this order must hold.
        components.Loader().ReadTables(fileStreamHolder.TableStream());
        FontTableReader.Read(document.FontInfoList, components.Loader().GetFontTable(), fileStreamHolder.FontStream(), fileStreamHolder.FontOptions());
        ReadListTables();
        ReadStyles();
        // The resolver is loaded from the main stream before the piece table is read; the cursor
        // created in Initialize already points to this resolver.
        components.Resolver().Load(fileStreamHolder.MainStream());
        ReadPieceTable();
        ReadTextTables();
        ReadSectionProperties();
        LoadCustomDocumentProperties();

        // A shape writer is created only when the header reports a non-zero shape length.
        if (components.Cache().ShapeLength() != 0)
            SetShapeWriter(new EscherShapeWriter(fileStreamHolder.TableStream(), fileStreamHolder.MainStream(), components.Cache().ShapeOffset(), components.Cache().ShapeLength(), document));

        // Resets the cursor and moves the main stream to the cursor's character position, so text
        // reading starts at the beginning and ReorderShapes can convert positions relative to it.
        cursor.Reset();
        fileStreamHolder.MainStream().Position = cursor.CharacterPosition();
        ReorderShapes();
    }

    void IDocumentWriter.WriteDocument(Document document)
    {
        this.WriteDocument(document);
    }

    /// <summary>
    /// Shifts a floating shape layout one character earlier when its position points just past a
    /// shape chunk rather than at one. For each key, the file position is taken and then reduced by
    /// 2. If the chunk there is not a shape but the one 2 before it is, the layout is re-keyed from
    /// key to key-1, so key 20 becomes 19.
    /// </summary>
    private void ReorderShapes()
    {
        // Returns quietly when there is no loader, no layout table or no layout collection, so
        // documents without shapes skip this step.
        if (components.Loader() == null)
            return;
        if (components.Loader().GetShapeLayouts() == null)
            return;
        if (components.Loader().GetShapeLayouts().Layouts() == null)
            return;

        // Iterates over a clone because the loop removes and adds entries in the live collection.
        SortedItemList<int, FloatingShapeLayout> layouts = (SortedItemList<int, FloatingShapeLayout>)components.Loader().GetShapeLayouts().Layouts().CloneAll();
        foreach (KeyValuePair<int, FloatingShapeLayout> pair in layouts)
        {
            int key = pair.Key;
            long position = ToFilePosition(key, GetCursor().CharacterPosition(), 1) - 2L;
            if (GetChunkTypeAt(position) == WordChunkType.Shape)
                continue;
            if (GetChunkTypeAt(position - 2L) != WordChunkType.Shape)
                continue;

            FloatingShapeLayout layout = components.Loader().GetShapeLayouts().Layouts()[key];
            components.Loader().GetShapeLayouts().Layouts().Remove(key);
            components.Loader().GetShapeLayouts().Layouts().Add(key - 1, layout);
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Reads the summary, document summary and user-defined property sets through native
    /// property-set storage on the root storage. Any exception clears all three dictionaries and
    /// reloads them through LoadCustomDocumentPropertiesOLE2. The storage object is released
    /// afterwards whether or not the fallback ran.
    /// </summary>
    private void LoadCustomDocumentProperties()
    {
        PropertyStorage propSetStg = null;
        try
        {
            int hr = NativeStorageApi.CreatePropertySetStorage(fileStreamHolder.GetStorage().GetRoot(), 0u, out propSetStg);
            // A failing HRESULT is turned into an exception so that the catch below starts the
            // fallback path.
            if (hr != 0)
                throw new ExternalException("", hr);

            CLSID summaryPropSetGuid = new CLSID(PropertySetGuids.CLSID_SummaryInfo);
            CLSID docSummaryPropSetGuid = new CLSID(PropertySetGuids.CLSID_DocSummaryInfo);
            CLSID userDefinedPropertySetGuid = new CLSID(PropertySetGuids.CLSID_UserDefined);

            // Fresh holders are created before filling, so properties from an earlier load do not
            // carry over.
            builtinProperties = new BuiltinDocumentProperties();
            customProperties = new CustomDocumentProperties();
            PrepareProperties(propSetStg, summaryPropSetGuid, builtinProperties.SummaryHash, PropertyType.Summary);
            PrepareProperties(propSetStg, docSummaryPropSetGuid, builtinProperties.DocumentHash, PropertyType.DocumentSummary);
            PrepareProperties(propSetStg, userDefinedPropertySetGuid, customProperties.CustomHash, PropertyType.Custom);
        }
        catch
        {
            builtinProperties.DocumentHash.Clear();
            builtinProperties.SummaryHash.Clear();
            customProperties.CustomHash.Clear();
            LoadCustomDocumentPropertiesOLE2();
        }

        if (propSetStg != null)
            Marshal.ReleaseComObject(propSetStg);
    }

    /// <summary>
    /// Opens one property set by format id, reads its code page (property id 1) so ANSI strings can
    /// be decoded, then walks the set one entry at a time. Each value is converted and stored in
    /// the given dictionary under a key chosen by the set's kind. Both COM objects are released in
    /// the finally block, including on early return.
    /// </summary>
    private void PrepareProperties(PropertyStorage propSetStg, CLSID formatId, IDictionary properties, PropertyType propertyType)
    {
        PropertyStorageStream pStg = null;
        PropertyEnumerator pEnumStatPropStg = null;
        try
        {
            try
            {
                int hr = propSetStg.Open(ref formatId, STGM.STGM_SHARE_EXCLUSIVE, out pStg);
                // This one HRESULT makes the method return with nothing added and without starting
                // the fallback; any other failure throws.
                if (hr == unchecked((int)0x80030002))
                    return;
                if (hr != 0)
                {
                    Marshal.ThrowExceptionForHR(hr);
                    return;
                }

                PropertyDescriptor[] codePageSpec = new PropertyDescriptor[1];
                codePageSpec[0].Kind = new IntPtr(1);
                codePageSpec[0].Id = new IntPtr(1);
                PropertyVariant[] codePageVariants = new PropertyVariant[1];
                pStg.ReadMultiple(1u, codePageSpec, codePageVariants);
                PropertyVariant propVariant = codePageVariants[0];
                // Encoding.GetEncoding throws on a code page it does not know, which also sends
                // control to the fallback catch.
                codePage = Encoding.GetEncoding(propVariant.IntValue);
                pStg.Enum(out pEnumStatPropStg);

                while (true)
                {
                    PropertyStatEntry[] enumStatPropStg = new PropertyStatEntry[1];
                    int getCount;
                    // Next is asked for one entry per pass, and a returned count of 0 ends the
                    // walk.
                    pEnumStatPropStg.Next(1, enumStatPropStg, out getCount);
                    if (getCount == 0)
                        return;

                    int idProperty = (int)enumStatPropStg[0].Id;
                    PropertyDescriptor[] propSpec = new PropertyDescriptor[1];
                    propSpec[0].Kind = new IntPtr(1);
                    propSpec[0].Id = new IntPtr(idProperty);
                    PropertyVariant[] propVariants = new PropertyVariant[1];
                    pStg.ReadMultiple(1u, propSpec, propVariants);
                    string name = enumStatPropStg[0].Name;
                    propVariant = propVariants[0];
                    // BLOB values are skipped at this stage, before any conversion.
                    if (propVariant.VarType == (int)VarEnum.VT_BLOB)
                        continue;

                    object value;
                    // In the built-in sets, property id 10 is read as a tick count and stored as a
                    // TimeSpan; in the custom set it goes through normal variant conversion.
                    if (idProperty == 10 && propertyType != PropertyType.Custom)
                        value = TimeSpan.FromTicks(propVariant.LongValue);
                    else
                        value = PrepearePropertyValue(propVariant);

                    DocumentProperty docProperty;
                    // Built-in entries carry no name, so their id is mapped to the library's enum;
                    // named entries keep their name and record whether the value is convertible.
                    if (propertyType == PropertyType.DocumentSummary && name == null)
                        docProperty = new DocumentProperty(GetDocumentBuiltInProperty(idProperty), value);
                    else if (propertyType == PropertyType.Summary && name == null)
                        docProperty = new DocumentProperty(GetBuiltInProperty(idProperty), value);
                    else
                        docProperty = new DocumentProperty(name, value, DocumentProperty.IsConvertible(value));

                    // Values that convert to null, such as VT_R4, VT_CF or unlisted variant types,
                    // are dropped here even though a property object was already built.
                    if (value == null)
                        continue;

                    // Custom properties are keyed by name, and summary properties by their mapped
                    // enum value. In the document summary set, Company, Category and Manager use
                    // the mapped enum value and all others use the raw id. An exception from Add
                    // goes to the catch like any other failure.
                    if (propertyType == PropertyType.Custom)
                        properties.Add(name, docProperty);
                    else if (propertyType == PropertyType.Summary)
                        properties.Add((int)GetBuiltInProperty(idProperty), docProperty);
                    else if (docProperty.PropertyId == Spire.CompoundFile.Doc.BuiltInProperty.Company
                        || docProperty.PropertyId == Spire.CompoundFile.Doc.BuiltInProperty.Category
                        || docProperty.PropertyId == Spire.CompoundFile.Doc.BuiltInProperty.Manager)
                        properties.Add((int)GetDocumentBuiltInProperty(idProperty), docProperty);
                    else
                        properties.Add(idProperty, docProperty);
                }
            }
            catch
            {
                // Clears all three dictionaries, not just this set's, and refills everything
                // through the stream parser; because the caller continues with its remaining sets,
                // those later calls add into the refilled dictionaries.
                builtinProperties.DocumentHash.Clear();
                builtinProperties.SummaryHash.Clear();
                customProperties.CustomHash.Clear();
                LoadCustomDocumentPropertiesOLE2();
            }
        }
        finally
        {
            if (pStg != null)
                Marshal.ReleaseComObject(pStg);
            if (pEnumStatPropStg != null)
                Marshal.ReleaseComObject(pEnumStatPropStg);
        }
    }

    /// <summary>
    /// Maps a summary-information property id to the library's enum; ids without a case are cast
    /// straight through unchanged.
    /// </summary>
    private Spire.CompoundFile.Doc.BuiltInProperty GetBuiltInProperty(int idProperty)
    {
        switch ((PIDSI)idProperty)
        {
            case PIDSI.Title:
                return Spire.CompoundFile.Doc.BuiltInProperty.Title;
            case PIDSI.Subject:
                return Spire.CompoundFile.Doc.BuiltInProperty.Subject;
            case PIDSI.Author:
                return Spire.CompoundFile.Doc.BuiltInProperty.Author;
            case PIDSI.Keywords:
                return Spire.CompoundFile.Doc.BuiltInProperty.Keywords;
            case PIDSI.Comments:
                return Spire.CompoundFile.Doc.BuiltInProperty.Comments;
            case PIDSI.Template:
                return Spire.CompoundFile.Doc.BuiltInProperty.Template;
            case PIDSI.LastAuthor:
                return Spire.CompoundFile.Doc.BuiltInProperty.LastAuthor;
            case PIDSI.Revnumber:
                return Spire.CompoundFile.Doc.BuiltInProperty.RevisionNumber;
            case PIDSI.EditTime:
                return Spire.CompoundFile.Doc.BuiltInProperty.EditTime;
            case PIDSI.LastPrinted:
                return Spire.CompoundFile.Doc.BuiltInProperty.LastPrinted;
            case PIDSI.Create_dtm:
                return Spire.CompoundFile.Doc.BuiltInProperty.CreationDate;
            case PIDSI.LastSave_dtm:
                return Spire.CompoundFile.Doc.BuiltInProperty.LastSaveDate;
            case PIDSI.Pagecount:
                return Spire.CompoundFile.Doc.BuiltInProperty.PageCount;
            case PIDSI.Wordcount:
                return Spire.CompoundFile.Doc.BuiltInProperty.WordCount;
            case PIDSI.Charcount:
                return Spire.CompoundFile.Doc.BuiltInProperty.CharCount;
            case PIDSI.Thumbnail:
                return Spire.CompoundFile.Doc.BuiltInProperty.Thumbnail;
            case PIDSI.Appname:
                return Spire.CompoundFile.Doc.BuiltInProperty.ApplicationName;
            case PIDSI.Doc_security:
                return Spire.CompoundFile.Doc.BuiltInProperty.Security;
            default:
                return (Spire.CompoundFile.Doc.BuiltInProperty)idProperty;
        }
    }

    /// <summary>
    /// Maps a document-summary property id to the library's enum, for example 15 to Company and 14
    /// to Manager; ids without a case, such as 3, are cast directly.
    /// </summary>
    private Spire.CompoundFile.Doc.BuiltInProperty GetDocumentBuiltInProperty(int idProperty)
    {
        switch (idProperty)
        {
            case 2: return Spire.CompoundFile.Doc.BuiltInProperty.Category;
            case 12: return Spire.CompoundFile.Doc.BuiltInProperty.HeadingPair;
            case 13: return Spire.CompoundFile.Doc.BuiltInProperty.DocParts;
            case 4: return Spire.CompoundFile.Doc.BuiltInProperty.ByteCount;
            case 5: return Spire.CompoundFile.Doc.BuiltInProperty.LineCount;
            case 6: return Spire.CompoundFile.Doc.BuiltInProperty.ParagraphCount;
            case 7: return Spire.CompoundFile.Doc.BuiltInProperty.SlideCount;
            case 8: return Spire.CompoundFile.Doc.BuiltInProperty.NoteCount;
            case 9: return Spire.CompoundFile.Doc.BuiltInProperty.HiddenCount;
            case 10: return Spire.CompoundFile.Doc.BuiltInProperty.MultimediaClipCount;
            case 17: return Spire.CompoundFile.Doc.BuiltInProperty.CharCount;
            case 14: return Spire.CompoundFile.Doc.BuiltInProperty.Manager;
            case 15: return Spire.CompoundFile.Doc.BuiltInProperty.Company;
            case 16: return Spire.CompoundFile.Doc.BuiltInProperty.LinksDirty;
            case 11: return Spire.CompoundFile.Doc.BuiltInProperty.ScaleCrop;
            default: return (Spire.CompoundFile.Doc.BuiltInProperty)idProperty;
        }
    }

    /// <summary>
    /// Converts a native variant into a CLR value. VT_R4, VT_CF and any type without a case return
    /// null, which the caller treats as "skip this property".
    /// </summary>
    object PrepearePropertyValue(PropertyVariant variant)
    {
        switch ((VarEnum)variant.VarType)
        {
            case VarEnum.VT_I2:
                return variant.ShortValue;
            case VarEnum.VT_I4:
                return variant.IntValue;
            case VarEnum.VT_R4:
                return null;
            case VarEnum.VT_R8:
                return variant.DoubleValue;
            case VarEnum.VT_BOOL:
                return variant.BoolValue;
            case VarEnum.VT_INT:
                return variant.IntValue;
            case VarEnum.VT_LPSTR:
                {
                    // A null pointer gives an empty string rather than throwing.
                    if (variant.Pointer == IntPtr.Zero)
                        return string.Empty;
                    //Count of chars.
                    int chars = 0;
                    // Counts bytes up to the zero terminator, copies exactly that many, and
                    // decodes them with the code page read earlier from the same property set.
                    while (Marshal.ReadByte(variant.Pointer, chars) != 0)
                    {
                        ++chars;
                    }
                    byte[] buf = new byte[chars];
                    Marshal.Copy(variant.Pointer, buf, 0, chars);
                    return codePage.GetString(buf);
                }
            case VarEnum.VT_LPWSTR:
                return Marshal.PtrToStringUni(variant.Pointer);
            case VarEnum.VT_CF:
                return null;
            case VarEnum.VT_BLOB:
                {
                    // IntValue is used as the byte count. On 64-bit processes the data pointer is
                    // taken from the upper 32 bits of BlobPointer; on 32-bit processes BlobPointer
                    // is used as is.
                    int count = variant.IntValue;
                    byte[] ret = new byte[count];
                    IntPtr handle = IntPtr.Size == 4
                        ? variant.BlobPointer
                        : (IntPtr)((long)variant.BlobPointer >> 32);
                    Marshal.Copy(handle, ret, 0, ret.Length);
                    return ret;
                }
            case VarEnum.VT_FILETIME:
                {
                    long maxFileTime = DateTime.MaxValue.ToFileTime();
                    long fileTime = 0;
                    // File times below 0 or beyond the largest time DateTime can hold are replaced
                    // by 0, so the result is the file-time epoch in local time rather than an
                    // exception.
                    if (variant.LongValue >= 0 && variant.LongValue <= maxFileTime)
                        fileTime = variant.LongValue;
                    return DateTime.FromFileTime(fileTime);
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// This fallback parses the two summary information streams directly; a stream that is missing
    /// or empty is skipped.
    /// </summary>
    private void LoadCustomDocumentPropertiesOLE2()
    {
        fileStreamHolder.LoadSummaryInformation();
        if (fileStreamHolder.SummaryInformation() != null && fileStreamHolder.SummaryInformation().Length > 0L)
        {
            PropertySetStream summaryStream = new PropertySetStream(fileStreamHolder.SummaryInformation());
            LoadPropertySetStream(summaryStream);
        }

        fileStreamHolder.LoadDocumentSummaryInformation();
        if (fileStreamHolder.DocumentSummaryInformation() != null && fileStreamHolder.DocumentSummaryInformation().Length > 0L)
        {
            PropertySetStream docSummaryStream = new PropertySetStream(fileStreamHolder.DocumentSummaryInformation());
            LoadPropertySetStream(docSummaryStream);
        }
    }

    /// <summary>
    /// Routes each property set by format id: summary sets are built-in in summary format, document
    /// summary sets are built-in in non-summary format, and user-defined sets are custom; any other
    /// format id is ignored.
    /// </summary>
    private void LoadPropertySetStream(PropertySetStream stream)
    {
        CLSID summaryPropSetGuid = new CLSID(PropertySetGuids.CLSID_SummaryInfo);
        CLSID docSummaryPropSetGuid = new CLSID(PropertySetGuids.CLSID_DocSummaryInfo);
        CLSID userDefinedPropertySetGuid = new CLSID(PropertySetGuids.CLSID_UserDefined);

        List<PropertySet> propertySets = stream.GetPropertySets();
        for (int i = 0, end = propertySets.Count; i < end; i++)
        {
            PropertySet propertySet = propertySets[i];
            if (propertySet.FormatId() == summaryPropSetGuid)
                LoadPropertySet(propertySet, builtinProperties.SummaryHash, true, true);
            else if (propertySet.FormatId() == docSummaryPropSetGuid)
                LoadPropertySet(propertySet, builtinProperties.DocumentHash, false, true);
            else if (propertySet.FormatId() == userDefinedPropertySetGuid)
                LoadPropertySet(propertySet, customProperties.CustomHash, true, false);
        }
    }

    /// <summary>
    /// Turns the entries of one parsed set into DocumentProperty objects. For custom sets, an
    /// id-to-property map lets a flagged entry attach itself as a link to the property read earlier
    /// under the same id without its flag.
    /// </summary>
    private void LoadPropertySet(PropertySet propertySet, IDictionary properties, bool isSummaryFormat, bool isBuiltin)
    {
        Dictionary<int, DocumentProperty> propertiesById = null;
        if (!isBuiltin)
            propertiesById = new Dictionary<int, DocumentProperty>();

        List<PropertyEntry> entries = propertySet.GetProperties();
        for (int i = 0, end = entries.Count; i < end; i++)
        {
            PropertyEntry entry = entries[i];
            if (entry.IsFlagged())
            {
                DocumentProperty linkedProperty = propertiesById[entry.FlaglessId()];
                linkedProperty.SetLink(entry);
                continue;
            }

            // Clipboard values are not stored.
            if (entry.Value is ClipboardData)
                continue;

            DocumentProperty docProperty = new DocumentProperty(entry, isSummaryFormat);
            // Built-in properties are keyed by their PropertyId as an int and custom ones by name.
            object key = isBuiltin ? (object)(int)docProperty.PropertyId : docProperty.Name;
            // The property is registered by id before the null-value check, so a later link entry
            // can still find a property whose own value is null.
            if (!isBuiltin)
                propertiesById.Add(entry.Id(), docProperty);

            if (docProperty.Value == null)
                continue;

            // Summary and custom sets overwrite any earlier entry with the same key. For document
            // summary entries, a raw id already present causes storage under the PropertyId key;
            // otherwise the entry is added under its raw id.
            if (isSummaryFormat || !isBuiltin)
                properties[key] = docProperty;
            else if (properties.Contains(entry.Id()))
                properties[key] = docProperty;
            else
                properties.Add(entry.Id(), docProperty);
        }
    }

    #endregion

    #region Navigation

    public override WordChunkType GetChunkType()
    {
        // Chunk types depend on the loaded piece table, so this check comes before the base
        // lookup.
        if (!isDocumentLoaded)
            throw new InvalidOperationException("");
        return base.GetChunkType();
    }

    public void CloseStream()
    {
        fileStreamHolder.Close();
    }

    public override SectionEntry GetCurrentSection()
    {
        // Converts the cursor's character position to a character index and looks up the section
        // entry for the current subdocument type.
        int index = ToCharacterIndex(GetCursor().CharacterPosition(), 1);
        return components.Loader().GetSectionTable().Find(subdocumentType, index);
    }

    public override FloatingShapeLayout GetCurrentRange()
    {
        int index = ToCharacterIndex(GetCursor().CharacterPosition(), 1);
        // Returns null when the document has no shape layout table.
        if (components.Loader().GetShapeLayouts() == null)
            return null;
        return components.Loader().GetShapeLayouts().Find(subdocumentType, index);
    }

    public override void CommitSubdocument()
    {
        // The active subdocument reader is committed before this reader's own commit.
        if (childDataManager != null)
            (childDataManager as WordReaderBase).CommitSubdocument();
        base.CommitSubdocument();
    }

    public override void EndSubdocument()
    {
        // EndSubdocument also calls the child's CommitSubdocument, not its EndSubdocument, before
        // ending this reader.
        if (childDataManager != null)
            (childDataManager as WordReaderBase).CommitSubdocument();
        base.EndSubdocument();
    }

    /// <summary>
    /// Sets up empty state before any reading. The components are built on the source, and the
    /// cursor is built on the resolver, which is filled only later in WriteDocument. The reader
    /// starts in the main subdocument with both positions at 0.
    /// </summary>
    protected override void Initialize()
    {
        sectionProperties = new BinarySectionProperties();
        base.Initialize();
        components = new DocumentComponents(fileStreamHolder);
        cursor = new TextCursor(components.Resolver());
        subdocumentType = WordSubdocument.Main;
        startPosition = 0;
        endPosition = 0;
    }

    protected override void SeekPosition(long position)
    {
        base.SeekPosition(position);
        // Crossing into a new section reloads its properties, so GetSectionProperties stays in
        // step with the cursor.
        if (GetCursor().IsSectionStart(position))
            ReadSectionProperties();
    }

    private void ReadSectionProperties()
    {
        // Section data from the cursor is read first, then overlaid with the document options'
        // section entry and default tab stop, in that order.
        sectionProperties = new BinarySectionProperties(GetCursor().SectionData());
        GetSectionProperties().ReadEntryData(components.Loader().GetDocumentOptions().GetSectionEntry());
        GetSectionProperties().SetDefaultTabStop(components.Loader().GetDocumentOptions().DefaultTabStop());
    }

    #endregion

    #region Styles

    /// <summary>
    /// Registers every font, then closes the font list and sets the name array before any style is
    /// added, so style formatting can resolve font indices. Up to the first 15 entries become
    /// built-in styles at their own index, with unset font slots filled from the defaults. The rest
    /// are added as ordinary styles, and the loader's style and default font data are cleared at
    /// the end.
    /// </summary>
    private void ReadStyles()
    {
        FileDirectory directory = components.Loader();
        DefaultFontSet defaultFonts = directory.GetDefaultFonts();
        FontEntry[] fonts = directory.GetFontList().Fonts();
        string[] fontNames = new string[fonts.Length];
        for (int i = 0, end = fontNames.Length; i < end; i++)
        {
            fontNames[i] = fonts[i].Name();
            Styles().AddFont(fonts[i]);
        }
        Styles().EndFonts();
        Styles().SetFontNames(fontNames);

        StyleEntry[] styles = directory.GetStyles();
        int index = 0;
        for (int end = styles.Length; index < 15 && index < end; index++)
        {
            StyleEntry style = styles[index];
            // For a style with character properties, an ASCII font index of 65535 and a base style
            // index of 4095, each font slot still at 65535 gets default fonts 0, 1 and 2 in turn.
            if (style.CharacterProperties() != null
                && style.CharacterProperties().AsciiFontIndex() == 65535
                && style.BaseStyleIndex() == 4095)
            {
                if (style.CharacterProperties().AsciiFontIndex() == 65535)
                    style.CharacterProperties().SetAsciiFontIndex(defaultFonts.FontIndices()[0]);
                if (style.CharacterProperties().FarEastFontIndex() == 65535)
                    style.CharacterProperties().SetFarEastFontIndex(defaultFonts.FontIndices()[1]);
                if (style.CharacterProperties().OtherFontIndex() == 65535)
                    style.CharacterProperties().SetOtherFontIndex(defaultFonts.FontIndices()[2]);
            }

            // Nameless built-in slots are skipped here, so they add no entry, unlike the loop
            // below.
            if (style.Name() == null)
                continue;

            StyleSheetWriter writer = Styles().AddBuiltinStyle(index, style.Name());
            writer.SetBuiltinId((int)style.BuiltinId());
            writer.SetBaseStyleIndex((int)style.BaseStyleIndex());
            writer.SetNextStyleIndex((int)style.NextStyleIndex());
            writer.SetLinkedStyleIndex((int)style.LinkedStyleIndex());
            writer.SetIsCharacterStyle(style.StyleType() == WordStyleType.CharacterStyle);
            writer.SetAutoRedefine(style.AutoRedefine());
            writer.SetHidden(style.Hidden());
            writer.SetLocked(style.Locked());
            writer.SetStyleType(style.StyleType());
            // Extra data of format kind 3 is copied into a new array, so the writer does not share
            // the entry's buffer.
            if (style.FormatKind() == 3 && style.ExtraData() != null)
            {
                writer.SetExtraData(new byte[style.ExtraData().Length]);
                Buffer.BlockCopy(style.ExtraData(), 0, writer.GetExtraData(), 0, style.ExtraData().Length);
            }
            ApplyFormatting(writer, style);
        }

        // Continues from the style sheet's current count rather than from 15, so the entries it
        // picks up depend on how many styles the first loop actually added.
        for (int i = Styles().Count(), end = styles.Length; i < end; i++)
        {
            StyleEntry style = styles[i];
            if (style.Name() == null)
            {
                // A nameless entry still adds an empty placeholder so the style indices match the
                // entry positions.
                Styles().AddEmptyStyle();
                continue;
            }

            StyleSheetWriter writer = Styles().AddStyle(style.Name(), false);
            writer.SetBuiltinId((int)style.BuiltinId());
            writer.SetBaseStyleIndex((int)style.BaseStyleIndex());
            writer.SetNextStyleIndex((int)style.NextStyleIndex());
            writer.SetLinkedStyleIndex((int)style.LinkedStyleIndex());
            writer.SetAutoRedefine(style.AutoRedefine());
            writer.SetHidden(style.Hidden());
            writer.SetLocked(style.Locked());
            writer.SetIsCharacterStyle(style.StyleType() == WordStyleType.CharacterStyle);
            writer.SetStyleType(style.StyleType());
            if (style.FormatKind() == 3 && style.ExtraData() != null)
            {
                writer.SetExtraData(new byte[style.ExtraData().Length]);
                Buffer.BlockCopy(style.ExtraData(), 0, writer.GetExtraData(), 0, style.ExtraData().Length);
            }
            ApplyFormatting(writer, style);
        }

        // The raw style and default font data are released once the style sheet holds its own
        // copies.
        directory.SetStyles(null);
        directory.SetDefaultFonts(null);
    }

    /// <summary>
    /// Character formatting is always set from the entry, while paragraph formatting is set only
    /// when the entry has paragraph properties.
    /// </summary>
    private void ApplyFormatting(StyleSheetWriter writer, StyleEntry style)
    {
        NumberTextBuilder characterFormat = new NumberTextBuilder(style.CharacterProperties(), Styles());
        writer.SetCharacterFormat(characterFormat);
        if (style.ParagraphProperties() != null)
        {
            ParagraphSettings paragraphFormat = new ParagraphSettings(style.ParagraphProperties());
            writer.SetParagraphFormat(paragraphFormat);
        }
    }

    #endregion

    /// <summary>
    /// Releases nothing itself; CloseStream is what closes the underlying source.
    /// </summary>
    public void Dispose()
    {
    }
}
