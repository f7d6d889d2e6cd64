/*
 * Builds a Document from an XML body by walking the root element's children and passing each
 * recognized child to a matching reader or helper, then marking the content loaded and finishing
 * pending work. State is shared across the walk: registerProcessedKey fills processedKeys, which
 * HasRegisteredPart and ShouldSkipPart consult, and LoadEmbeddedPart fills binaryParts, which
 * GetBinaryPart serves. The two VBA loaders first call loadBinaryData so that GetStoredData can
 * find their stored bytes. StringList is a string-typed IList that delegates every operation to a
 * WrappedList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using System.IO;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents.Convertors.Warning;
using System.Collections;
using WelriTec.Documents.Convertors.WordXml.Input;
using Spire.Compression.Zip;


/// <summary>
/// Reader for one XML body stream, where the derived hooks for footnotes and comments throw instead
/// of resolving.
/// </summary>
internal class WordMlDocumentReader : DocumentReaderBase
{
    /// <summary>
    /// Record identifiers compared with the first Int32 of each record in the stream parsed by
    /// loadMacro.
    /// </summary>
    private const int HeaderRecordId = -267976704;
    private const int FirstPaddedRecordId = -268369920;
    private const int SecondPaddedRecordId = -267714560;
    private const int NamedRecordId = -267583488;

    private BodyPartReader bodyReader;
    /// <summary>
    /// Decoded embedded parts keyed by file name, filled by LoadEmbeddedPart; a repeated name
    /// replaces the earlier bytes.
    /// </summary>
    private Dictionary<string, byte[]> binaryParts;
    private Dictionary<string, byte[]> vbaProjectParts;
    private Dictionary<ListStyle, string> listStyleNames;
    private Dictionary<ListLevel, string> listLevelNames;
    /// <summary>
    /// Keys are stored as two attribute values joined together but looked up by HasRegisteredPart
    /// as prefix plus local name; each value equals its key.
    /// </summary>
    private Dictionary<string, string> processedKeys;
    private bool isVbaEnabled;

    /// <summary>
    /// Warnings from the body reader go to the context's handler under the same source the base
    /// class gets.
    /// </summary>
    internal WordMlDocumentReader(Stream stream, Document document, ImportContext context)
        : base(document, context, WarningSource.WordML)
    {
        binaryParts = new Dictionary<string, byte[]>();
        vbaProjectParts = new Dictionary<string, byte[]>();
        listStyleNames = new Dictionary<ListStyle, string>();
        listLevelNames = new Dictionary<ListLevel, string>();
        processedKeys = new Dictionary<string, string>();
        bodyReader = new BodyPartReader(stream, context.GetWarningHandler(), WarningSource.WordML);
    }

    /// <summary>
    /// Only this constructor sets isVbaEnabled; the others leave it false.
    /// </summary>
    internal WordMlDocumentReader(Stream stream, Document document, ImportContext context, bool isVbaEnabled)
        : this(stream, document, context)
    {
        this.isVbaEnabled = isVbaEnabled;
    }

    /// <summary>
    /// Variant without an import context, so the body reader is built without a warning handler.
    /// </summary>
    internal WordMlDocumentReader(Stream stream, Document document)
        : base(document)
    {
        binaryParts = new Dictionary<string, byte[]>();
        vbaProjectParts = new Dictionary<string, byte[]>();
        listStyleNames = new Dictionary<ListStyle, string>();
        listLevelNames = new Dictionary<ListLevel, string>();
        processedKeys = new Dictionary<string, string>();
        bodyReader = new BodyPartReader(stream);
    }

    /// <summary>
    /// IsContentLoaded stays false for the whole walk and becomes true just before CompleteReading
    /// and ResolvePendingItems, which run after every child has been handled.
    /// </summary>
    internal void ReadDocumentParts()
    {
        int key = 9;
        GetDocument().IsContentLoaded = false;
        // A missing attribute falls back to an empty string, so the option is set only when the
        // attribute's value equals the compared name.
        SetDocumentOption(bodyReader.GetAttribute(ColumnCollection.b("", key), "") == ColumnCollection.b("", key));
        while (bodyReader.MoveToNextChild(ColumnCollection.b("", key)))
        {
            string localName = bodyReader.GetLocalName();
            if (localName == ColumnCollection.b("", key))
            {
                registerProcessedKey();
            }
            else if (localName == ColumnCollection.b("", key))
            {
                WordMlFieldReader.ReadFields(this);
            }
            else if (localName == ColumnCollection.b("", key))
            {
                WordMlFieldReader.ReadFieldProperties(this);
            }
            else if (localName == ColumnCollection.b("", key))
            {
                WordMlNoteReader.ReadNotes(this);
            }
            else if (localName == ColumnCollection.b("", key))
            {
                WordMlStyleHelper.ReadStyles(this);
            }
            else if (localName == ColumnCollection.b("", key))
            {
                // VBA settings are read before default styles are applied within the same branch.
                WordMlVbaHelper.ReadVbaSettings(this);
                WordMlStyleHelper.ApplyDefaultStyles(this);
            }
            else if (localName == ColumnCollection.b("", key))
            {
                loadVbaData();
            }
            else if (localName == ColumnCollection.b("", key))
            {
                loadMacro();
            }
            else if (localName == ColumnCollection.b("", key))
            {
                bodyReader.Skip();
            }
            else if (localName == ColumnCollection.b("", key))
            {
                WordMlCommentReader.ReadComments(this);
            }
            else if (localName == ColumnCollection.b("", key))
            {
                WordMlListReader.ReadLists(this);
            }
            else if (localName != ColumnCollection.b("", key) && localName != ColumnCollection.b("", key))
            {
                bodyReader.Skip();
            }
        }
        GetDocument().IsContentLoaded = true;
        CompleteReading();
        ResolvePendingItems();
    }

    /// <summary>
    /// A part registered in processedKeys is never skipped; any other part is skipped when the body
    /// reader does not support the current element.
    /// </summary>
    internal override bool ShouldSkipPart
    {
        get
        {
            if (!HasRegisteredPart)
                return !bodyReader.IsSupportedElement();
            return false;
        }
    }

    /// <summary>
    /// Scans the current element's attributes, keeping the value of one named attribute and of
    /// "val"; a missing one stays empty, so names "a" and "b" give key "ab", and only "b" gives
    /// "b".
    /// </summary>
    private void registerProcessedKey()
    {
        int locSettings = 17;
        string varName = "";
        string varValue = "";
        while (bodyReader.MoveToNextAttribute())
        {
            string attributeName = bodyReader.GetLocalName();
            if (attributeName == ColumnCollection.b("", locSettings))
                varName = bodyReader.GetValue();
            else if (attributeName == "val")
                varValue = bodyReader.GetValue();
        }
        string pair = varName + varValue;
        processedKeys[pair] = pair;
    }

    /// <summary>
    /// Nothing is stored when the stored data is empty; otherwise each package entry is unpacked
    /// and kept under its key, later duplicates overwriting earlier ones.
    /// </summary>
    private void loadVbaData()
    {
        int locVbaProject = 8;
        loadBinaryData();
        byte[] data = GetStoredData(ColumnCollection.b("", locVbaProject));
        if (data.Length > 0)
        {
            MemoryStream ms = new MemoryStream(data);
            PackageEntryReader reader = new PackageEntryReader(ms);
            foreach (DictionaryEntry entry in reader.ReadEntries())
            {
                vbaProjectParts[(string)entry.Key] = extractEntry((MemoryStream)entry.Value);
            }
        }
    }

    /// <summary>
    /// The first 4 bytes of the entry stream are passed over before the rest is decompressed with
    /// the stored method.
    /// </summary>
    private static byte[] extractEntry(Stream stream)
    {
        stream.Position = 4;
        byte[] data = ZipEntryReader.Decompress(stream, 0, CompressionMethod.Stored);
        return data;
    }

    /// <summary>
    /// After a 10-byte lead-in, the stream is read as records, each starting with an Int32 id; an
    /// unknown id consumes only those 4 bytes, so the next 4 are read as another id.
    /// </summary>
    private void loadMacro()
    {
        int locVbaProject = 17;
        Document doc = GetDocument();
        loadBinaryData();
        MemoryStream ms = new MemoryStream(GetStoredData(ColumnCollection.b("", locVbaProject)));
        BinaryReader reader = new BinaryReader(ms);
        reader.ReadBytes(10);
        while (ms.Position < ms.Length)
        {
            int id = reader.ReadInt32();
            switch (id)
            {
                case HeaderRecordId:
                {
                    // The header record reads its size, skips 8 bytes, then reads the signature
                    // size and the document event flags before the optional signature.
                    int recordSize = reader.ReadInt32();
                    reader.ReadBytes(8);
                    int signatureSize = reader.ReadInt32();
                    doc.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
                    if (signatureSize > 0)
                        doc.VbaSignature = reader.ReadBytes(checkRecordSize(reader, signatureSize));
                    int unpackedSize = reader.ReadInt32();
                    // Compressed bytes are what the record size leaves after the signature and 20
                    // more bytes; a record size of 120 with a 40-byte signature leaves 60.
                    int dataSize = recordSize - signatureSize - 20;
                    if (dataSize > 0)
                    {
                        // A negative unpacked size is rejected only when there is compressed data
                        // to read.
                        if (unpackedSize < 0)
                            throw new InvalidDataException();
                        byte[] compressed = reader.ReadBytes(checkRecordSize(reader, dataSize));
                        byte[] dir = ZipEntryReader.Decompress(compressed, unpackedSize, CompressionMethod.Stored);
                        MemoryStream dirStream = new MemoryStream(dir);
                        PackageEntryReader entries = new PackageEntryReader(dirStream);
                        doc.VbaMacros = entries.ReadEntries();
                    }
                    break;
                }
                // Both padded record kinds carry two Int32 values that are read and discarded.
                case FirstPaddedRecordId:
                {
                    reader.ReadInt32();
                    reader.ReadInt32();
                    break;
                }
                case SecondPaddedRecordId:
                {
                    reader.ReadInt32();
                    reader.ReadInt32();
                    break;
                }
                case NamedRecordId:
                {
                    // Length-prefixed record; the length goes through checkRecordSize before the
                    // bytes are read.
                    byte[] nameData = reader.ReadBytes(checkRecordSize(reader, reader.ReadInt32()));
                    loadMacro(nameData);
                    break;
                }
                default:
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Throws InvalidDataException for a negative size or one past the remaining bytes; with length
    /// 100 and position 90, size 10 passes and size 12 throws, so ReadBytes cannot return a short
    /// array unnoticed.
    /// </summary>
    private static int checkRecordSize(BinaryReader reader, int size)
    {
        Stream stream = reader.BaseStream;
        if (size < 0 || size > stream.Length - stream.Position)
            throw new InvalidDataException();
        return size;
    }

    private void loadMacro(byte[] nameData)
    {

        MemoryStream ms = new MemoryStream(nameData);
        ms.Position = 16;

    }

    /// <summary>
    /// Moves the body reader back to the root and reads every binary-data child among the root's
    /// children, leaving the reader past the last one.
    /// </summary>
    private void loadBinaryData()
    {
        int locBinData = 16;
        bodyReader.MoveToRoot();
        string rootName = bodyReader.GetLocalName();
        while (bodyReader.MoveToNextChild(rootName))
        {
            string localName = bodyReader.GetLocalName();
            if (localName == ColumnCollection.b("", locBinData))
                ReadBinaryDataElement();
        }
    }

    public override ContentReaderBase ContentReader
    {
        get { return bodyReader; }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a name LoadEmbeddedPart has not stored.
    /// </summary>
    public override byte[] GetBinaryPart(string name)
    {
        return binaryParts[name];
    }

    /// <summary>
    /// Part names are used as given, with no mapping.
    /// </summary>
    public override string ResolvePartName(string name)
    {
        return name;
    }

    /// <summary>
    /// Any name not starting with "docx" counts as external.
    /// </summary>
    public override bool IsExternalPart(string name)
    {
        return !name.StartsWith("docx");
    }

    /// <summary>
    /// An element without a file name attribute is left unread; otherwise its text is
    /// base64-decoded and then transformed by extension.
    /// </summary>
    public override void LoadEmbeddedPart()
    {
        int locBinData = 11;
        string fileName = bodyReader.GetAttribute(ColumnCollection.b("", locBinData), "");
        if (string.IsNullOrEmpty(fileName))
            return;
        string content = bodyReader.ReadElementString();
        byte[] bytes = Convert.FromBase64String(content);
        // The extension is lowercased, so ".WMF" and ".wmf" take the same branch, and other
        // extensions keep the decoded bytes unchanged before Decompress.
        string extension = Path.GetExtension(fileName).ToLower();
        if (extension == ".wmf" || extension == ".emf")
        {
            bytes = DataTransformer.Inflate(bytes);
        }
        else if (extension == ".isf")
        {
            bytes = DataTransformer.Expand(bytes);
        }
        binaryParts[fileName] = Decompress(bytes);
    }

    /// <summary>
    /// The textbox flag is set before parsing, so the parser sees the shape as a textbox.
    /// </summary>
    public override void MarkAsTextbox(ShapeBase shape)
    {
        shape.IsTextbox = true;
        ShapeHelper.ParseTextBox(this, shape);
    }

    internal override bool HasRegisteredPart
    {
        // Looks up the current node's prefix followed by its local name.
        get { return processedKeys.ContainsKey(bodyReader.GetPrefix() + bodyReader.GetLocalName()); }
    }

    /// <summary>
    /// The three footnote and comment hooks throw InvalidOperationException for any argument.
    /// </summary>
    internal override Footnote GetFootnote(FootnoteType type, int id)
    {
        throw new InvalidOperationException("Feature MS_Click_Run_Done not supported in WordML");
    }

    internal override void AddComment(Comment cm)
    {
        throw new InvalidOperationException("Feature MS_Click_Run_Done not supported in WordML");
    }

    internal override Comment GetComment(int id)
    {
        throw new InvalidOperationException("Feature MS_Click_Run_Done not supported in WordML");
    }

    /// <summary>
    /// Always false for this reader.
    /// </summary>
    internal override bool HasFloatingShapes
    {
        get { return false; }
    }

    #region Properties
    /// <summary>
    /// The live dictionaries are returned, so entries added by callers are held by this reader.
    /// </summary>
    internal Dictionary<ListStyle, string> ListStyleNames
    {
        get { return listStyleNames; }
    }
    internal Dictionary<ListLevel, string> ListLevelNames
    {
        get { return listLevelNames; }
    }
    internal bool IsVbaEnabled
    {
        get { return isVbaEnabled; }
    }
    #endregion

}

/// <summary>
/// Typed members use the Name-suffixed methods; the IList members cast object to string, so a
/// non-string value throws InvalidCastException while null passes through.
/// </summary>
internal class StringList : IList
{
    private WrappedList list;

    public int AddName(string value)
    {
        return list.Add(value);
    }
    /// <summary>
    /// A null array throws ArgumentNullException before anything is added.
    /// </summary>
    public void AddNames(string[] values)
    {
        int locStyles = 0;
        if (values == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("", locStyles));
        }
        list.AddRange(values);
    }
    public void Clear()
    {
        list.Clear();
    }
    public bool ContainsName(string value)
    {
        return list.Contains(value);
    }
    public void CopyNamesTo(string[] array, int index)
    {
        list.CopyTo(array, index);
    }
    /// <summary>
    /// The enumerator is built over this list rather than over the backing list.
    /// </summary>
    public StringListEnumerator GetNameEnumerator()
    {
        return new StringListEnumerator(this);
    }
    public int IndexOfName(string value)
    {
        return list.IndexOf(value);
    }
    public void InsertName(int index, string value)
    {
        list.Insert(index, value);
    }
    public void RemoveName(string value)
    {
        list.Remove(value);
    }
    public void RemoveAt(int index)
    {
        list.RemoveAt(index);
    }
    void ICollection.CopyTo(Array array, int index)
    {
        list.CopyTo(array, index);
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return list.GetEnumerator();
    }
    int IList.Add(object value)
    {
        return AddName((string)value);
    }
    bool IList.Contains(object value)
    {
        return ContainsName((string)value);
    }
    int IList.IndexOf(object value)
    {
        return IndexOfName((string)value);
    }
    void IList.Insert(int index, object value)
    {
        InsertName(index, (string)value);
    }
    void IList.Remove(object value)
    {
        RemoveName((string)value);
    }
    public int Count
    {
        get { return list.Count; }
    }
    /// <summary>
    /// The list never reports itself frozen, synchronized, fixed-size or read-only.
    /// </summary>
    public bool IsFrozen
    {
        get { return false; }
    }
    public bool IsSynchronized
    {
        get { return false; }
    }
    /// <summary>
    /// Reads cast the stored item to string; writes store the value as given.
    /// </summary>
    public string this[int index]
    {
        get { return (string)list[index]; }
        set { list[index] = value; }
    }
    public object SyncRoot
    {
        get { return list.SyncRoot; }
    }
    bool IList.IsFixedSize
    {
        get { return false; }
    }
    bool IList.IsReadOnly
    {
        get { return false; }
    }
    object IList.this[int index]
    {
        get { return this[index]; }
        set { this[index] = (string)value; }
    }
    /// <summary>
    /// Creates the backing list that every member delegates to.
    /// </summary>
    public StringList()
    {
        list = new WrappedList();
    }
}
