/*
 * Adapts a document to the IDocumentModel interface around a DocumentWriter3, which wraps either a
 * raw stream or a MarkupWriter. The constructors chain, so document and packageWriter stay null
 * unless a longer overload supplies them. The shape-name lookup, PictureToString and CreateSaver
 * rely on those fields, so what they can do depends on the overload that built the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.ComponentModel;
internal class DocumentWriter : IDocumentModel
{
    private DocumentWriter3 writer;

    private readonly WelriTec.Document document;
    private Stream outputStream = new MemoryStream();

    private readonly DocxPackageWriter packageWriter;

    internal DocxPackageWriter Options()
    {
        return packageWriter;
    }

    internal DocumentWriter(Stream stream)
    {
        // Stream output is encoded as UTF-8, and the two true flags go to DocumentWriter3
        // unchanged.
        writer = new DocumentWriter3(stream, Encoding.UTF8, true, true);
    }

    internal DocumentWriter(Stream stream, WelriTec.Document document)
        : this(stream)
    {
        this.document = document;
    }

    internal DocumentWriter(Stream stream, WelriTec.Document document, DocxPackageWriter packageWriter)
        : this(stream, document)
    {
        this.packageWriter = packageWriter;
    }

    internal DocumentWriter(MarkupWriter markupWriter)
    {
        writer = new DocumentWriter3(markupWriter, true, true);
    }

    internal DocumentWriter(MarkupWriter markupWriter, WelriTec.Document document)
        : this(markupWriter)
    {
        this.document = document;
    }

    internal DocumentWriter(MarkupWriter markupWriter, WelriTec.Document document, DocxPackageWriter packageWriter)
        : this(markupWriter, document)
    {
        this.packageWriter = packageWriter;
    }

    /// <summary>
    /// The first call builds the id-to-name cache by scanning all shape descendants of the document
    /// and keeping those whose name starts with "_Hlt", keyed by StringEncoder.ryq of the name.
    /// Shapes added after that call are not seen, a repeated key keeps the last name, and an
    /// unknown id throws KeyNotFoundException.
    /// </summary>
    string IDocumentModel.__n5feceb66ffc86f38d952786c(int id)
    {
        if (shapeNames == null)
        {
            shapeNames = new Dictionary<int, string>();

            foreach (WelriTec.Fields.Shape.ShapeBase shape in document.GetChildElements(WelriTec.Documents.DocumentObjectType.Shape, true))
            {
                string text = shape.Name;
                if (text.StartsWith("_Hlt"))
                    shapeNames[StringEncoder.ryq(text)] = text;
            }
        }

        return shapeNames[id];
    }

    string IDocumentModel.__nd4735e3a265e16eee03f5971()
    {
        return WelriTec.BookmarkStart.b("", 5);
    }

    string IDocumentModel.__n4e07408562bedb8b60ce05c1()
    {
        return WelriTec.BookmarkStart.b("", 2);
    }

    /// <summary>
    /// Returns a new, empty list on every call.
    /// </summary>
    ArrayList IDocumentModel.__n5feceb66ffc86f38d952786c()
    {
        return new ArrayList();
    }

    private Dictionary<int, string> shapeNames;

    /// <summary>
    /// Plain flag with no effect inside this class; it starts false until SetEnabled changes it.
    /// </summary>
    private bool enabled;

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    /// <summary>
    /// Runs once before the type is first used, so nameTable is filled before any instance exists.
    /// </summary>
    static DocumentWriter()
    {
        nameTable = new Hashtable();
        nameTable.Add(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
        nameTable.Add(WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6));
    }

    /// <summary>
    /// This only works with the three-argument constructors, because Options returns the
    /// packageWriter that those constructors store.
    /// </summary>
    public string PictureToString(WelriTec.Fields.DocPicture picture)
    {
        return Options().ResolvePictureSource(picture, false, null);
    }

    public DocumentSaver CreateSaver()
    {
        // The saver writes to this object's own MemoryStream, not to the stream given to the
        // constructor.
        return new DocumentSaver(document, outputStream, string.Empty, FormatMapper.fld(WelriTec.FileFormat.WordML));
    }

    /// <summary>
    /// Returns an empty string whatever data holds; EncodeText below does the same with its text.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string EncodeBytes(byte[] data)
    {
        return string.Empty;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public string EncodeText(string text)
    {
        return string.Empty;
    }

    private static readonly Hashtable nameTable;
}
