/*
 * Acts as the DocumentContext that a reader works against while importing document content. It
 * holds a DocumentReader built from a path or a stream, the target Document, and a DocxReader used
 * to resolve related parts. OLE and image requests go through that DocxReader, and image bytes are
 * cached by their resolved key in the DocxReader's name-to-index map. Two dictionaries keep shapes
 * and shape attributes by string id, and storing an id that is already present replaces the
 * earlier entry. Only the stream constructors that take them set the document and the DocxReader,
 * so the methods that use these need those constructors.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using System.Collections.Generic;

internal class DocumentPartImporter : DocumentContext
{
    readonly private DocumentReader reader;
    readonly private Document document;
    readonly private DocxReader formatReader;
    /// <summary>
    /// Filled once by the static constructor and passed only to the path-based DocumentReader; the
    /// stream constructors don't use it.
    /// </summary>
    private static readonly Hashtable readerAliases;
    /// <summary>
    /// Written by __n5feceb66ffc86f38d952786c and read by GetShape.
    /// </summary>
    private Dictionary<string, ShapeBase> shapes = new Dictionary<string, ShapeBase>();
    private Dictionary<string, ShapeAttributes> shapeProperties = new Dictionary<string, ShapeAttributes>();

    internal DocumentPartImporter(string A_0)
    {
        reader = new DocumentReader(A_0, readerAliases);
    }

    internal DocumentPartImporter(Stream A_0)
    {
        reader = new DocumentReader(A_0);
    }

    internal DocumentPartImporter(Stream A_0, Document A_1):this(A_0)
    {
        document = A_1;
    }

    /// <summary>
    /// Chains through the other stream constructors, so the reader and the document are set before
    /// formatReader is stored.
    /// </summary>
    internal DocumentPartImporter(Stream A_0, Document A_1, DocxReader A_2):this(A_0, A_1)
    {
        formatReader = A_2;
    }

    Document DocumentContext.GetDocument()
    {
        return (document);
    }

    DocumentReader DocumentContext.GetReader()
    {
        return (reader);
    }

    internal DocxReader GetContext()
    {
        return (this.formatReader);
    }

    /// <summary>
    /// Returns null, leaving A_1 untouched, when the DocxReader finds no part for A_0. Otherwise
    /// A_1 keeps the part's stream as its OleStream. If the DocxReader treats the object type as
    /// embedded, the native data is the stream's raw bytes; if not, it comes from the
    /// OleCompoundFile's root storage loaded into an OleObjectData. The stream is rewound before
    /// and after reading, so later readers of OleStream start at the beginning.
    /// </summary>
    DocOleObject DocumentContext.ImportOleData(string A_0, DocOleObject A_1)
    {
        byte[] data;
        AltChunkPart part = GetContext().ResolveField(A_0);
        if (part == null)
            return (null);

        data = null;
        part.GetStream().Position = 0;
        A_1.OleStream = part.GetStream();
        if (GetContext().IsEmbeddedOleType(A_1.OleObjectType))
        {
            data = new byte[part.GetStream().Length];
            part.GetStream().Read(data, 0, data.Length);
        }
        else
        {
            OleCompoundFile compoundFile = null;
            compoundFile = new OleCompoundFile(part.GetStream());
            OleObjectData builder = new OleObjectData();
            builder.LoadFromStorage(compoundFile.GetRootStorage());
            data = builder.Data();
            if (A_1.OleObjectType == OleObjectType.Package)
                A_1.SetPackageInfo(builder.DisplayName(), builder.FilePath());
        }
        part.GetStream().Position = 0;
        A_1.NativeData = data;
        A_1.ParseNativeData(data, string.Empty);
        return (A_1);
    }

    /// <summary>
    /// A key already in the DocxReader's name-to-index map returns the bytes of the stored
    /// ImageData. An unknown key reads its data, passes a new ImageData to document.Images.ᜀ and
    /// records the index from GetImageIndex, so a second call for the same key takes the lookup
    /// branch instead of reading the data again.
    /// </summary>
    byte[] DocumentContext.ReadImageBytes(string A_0)
    {
        string key = GetContext().ResolveValue(A_0, false, false);
        if (GetContext().NameIndexes().ContainsKey(key))
        {
            ImageData image = document.Images.GetByIndex(GetContext().NameIndexes()[key]);
            return (image.LoadBytes());
        }
        byte[] data = GetContext().ReadImageData(key);
        ImageData created = new ImageData(data);
        document.Images.ᜀ(created);
        GetContext().NameIndexes().Add(key, created.GetImageIndex());
        return (data);
    }

    /// <summary>
    /// Always returns null, and IsLinkedImage below always returns false.
    /// </summary>
    string DocumentContext.GetImageLink(string A_0)
    {
        return null;
    }

    bool DocumentContext.IsLinkedImage(string A_0)
    {
        return false;
    }

    void DocumentContext.RegisterShape(ShapeBase A_0)
    {
    }

    /// <summary>
    /// Inserts or overwrites, so a repeated A_0 replaces the stored shape where Dictionary.Add
    /// alone would throw.
    /// </summary>
    void DocumentContext.__n5feceb66ffc86f38d952786c(string A_0, ShapeBase A_1)
    {
        if (!shapes.ContainsKey(A_0))
        {
            shapes.Add(A_0, A_1);
            return;
        }
        shapes[A_0] = A_1;
    }

    ShapeBase DocumentContext.GetShape(string A_0)
    {
        if (shapes.ContainsKey(A_0))
        {
            return (shapes[A_0]);
        }
        return (null);
    }

    void DocumentContext.ReadUnsupportedElement()
    {
    }

    /// <summary>
    /// Needs a constructor that set the DocxReader, since GetContext supplies it here.
    /// </summary>
    void DocumentContext.ImportTextBox(ShapeBase A_0)
    {
        GetContext().ReadShapeContent(reader.jhs(), A_0);
    }

    void DocumentContext.AddShapeType(string A_0, ShapeAttributes A_1)
    {
        if (!shapeProperties.ContainsKey(A_0))
        {
            shapeProperties.Add(A_0, A_1);
        }
        else
        {
            shapeProperties[A_0] = A_1;
        }
    }

    /// <summary>
    /// Leading '#' characters are stripped only when A_0 starts with the string from
    /// BookmarkStart.b for key 3. TrimStart removes every leading '#', so in that case '##a'
    /// becomes 'a'. Ids never passed to AddShapeType give null.
    /// </summary>
    ShapeAttributes DocumentContext.__n6b86b273ff34fce19d6b804e(string A_0)
    {
        int key = 3;
        if (A_0.StartsWith(BookmarkStart.b("", key)))
        {
            string p = A_0;
            char[] trimChars = new char[1];
            trimChars[0] = '#';
            A_0 = p.TrimStart(trimChars);
        }
        if (shapeProperties.ContainsKey(A_0))
        {
            return (shapeProperties[A_0]);
        }
        return (null);
    }

    /// <summary>
    /// Runs before any instance is built, adding two entries whose keys and values come from
    /// BookmarkStart.b with key 15.
    /// </summary>
    static DocumentPartImporter()
    {
        int key = 15;
        readerAliases = new System.Collections.Hashtable();
        readerAliases.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
        readerAliases.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
    }
}
