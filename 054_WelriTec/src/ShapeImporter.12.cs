/// <summary>
/// Serves as the shape import context: it wraps a DocumentReader over a path or a stream, turns
/// named image references into bytes cached in the document, and turns text-box shapes into TextBox
/// objects attached to the shape. Both of those use the document and shapeReader fields, which only
/// the three-argument constructor sets. Every other context member either returns the stored
/// document or reader or returns null, false or nothing.
/// </summary>
internal class ShapeImporter : IShapeContext
{
    private readonly DocumentReader reader;
    private readonly WelriTec.Document document;
    private readonly ShapeXmlReader shapeReader;
    /// <summary>
    /// Built once by the static constructor; only the path constructor passes it to DocumentReader,
    /// while the stream constructors create the reader without it.
    /// </summary>
    private static readonly System.Collections.Hashtable readerSettings;

    internal ShapeImporter(string path)
    {
        reader = new DocumentReader(path, readerSettings);
    }

    internal ShapeImporter(System.IO.Stream stream)
    {
        reader = new DocumentReader(stream);
    }

    internal ShapeImporter(System.IO.Stream stream, WelriTec.Document document)
        : this(stream)
    {
        this.document = document;
    }

    internal ShapeImporter(System.IO.Stream stream, WelriTec.Document document, ShapeXmlReader shapeReader)
        : this(stream, document)
    {
        this.shapeReader = shapeReader;
    }

    [System.Runtime.CompilerServices.SpecialName]
    WelriTec.Document IShapeContext.__n5feceb66ffc86f38d952786c()
    {
        return document;
    }

    [System.Runtime.CompilerServices.SpecialName]
    DocumentReader IShapeContext.__n6b86b273ff34fce19d6b804e()
    {
        return reader;
    }

    private ShapeXmlReader ShapeReader
    {
        get
        {
            return shapeReader;
        }
    }

    EmbeddedObject IShapeContext.__n5feceb66ffc86f38d952786c(string name)
    {
        return null;
    }

    /// <summary>
    /// The name becomes a key. A key already in GetCounters() is answered from document.Images
    /// through the value stored for it. A new key has its part bytes extracted, wrapped in an
    /// ImageData2, added to the document and recorded with urs(), so each part is read once per
    /// counter table.
    /// </summary>
    byte[] IShapeContext.__n6b86b273ff34fce19d6b804e(string name)
    {
        string key = ShapeReader.LookupValue(name, false, false);

        if (ShapeReader.GetCounters().ContainsKey(key))
        {
            ImageData2 cached = document.Images.hjc(ShapeReader.GetCounters()[key]);
            return cached.uru();
        }

        byte[] data = ShapeReader.ExtractPartBytes(key);
        ImageData2 image = new ImageData2(data);
        document.Images.hjc(image);
        // The entry is added last, so if extraction throws no key is recorded and the next call
        // reads the part again.
        ShapeReader.GetCounters().Add(key, image.urs());
        return data;
    }

    string IShapeContext.__nd4735e3a265e16eee03f5971(string name)
    {
        return null;
    }

    bool IShapeContext.__n4e07408562bedb8b60ce05c1(string name)
    {
        return false;
    }

    void IShapeContext.__n5feceb66ffc86f38d952786c(ShapeObject2 shape)
    {
        return;
    }

    void IShapeContext.__n5feceb66ffc86f38d952786c(string name, ShapeObject2 shape)
    {
        return;
    }

    ShapeObject2 IShapeContext.__n4b227777d4dd1fc61c6f884f(string name)
    {
        return null;
    }

    void IShapeContext.__nd4735e3a265e16eee03f5971()
    {
        return;
    }

    /// <summary>
    /// Margins equal to float.MaxValue are left at the new TextBox's own values. The others are
    /// copied before ShapeReader.ReadDocumentObject fills the box, and the box is then appended to
    /// the shape's text boxes.
    /// </summary>
    void IShapeContext.__n6b86b273ff34fce19d6b804e(ShapeObject2 shape)
    {
        WelriTec.Fields.TextBox textBox = new WelriTec.Fields.TextBox(document);

        if (shape.ets() != float.MaxValue)
        {
            textBox.Format.InternalMargin.Left = shape.ets();
        }

        if (shape.etu() != float.MaxValue)
        {
            textBox.Format.InternalMargin.Top = shape.etu();
        }

        if (shape.ett() != float.MaxValue)
        {
            textBox.Format.InternalMargin.Right = shape.ett();
        }

        if (shape.etv() != float.MaxValue)
        {
            textBox.Format.InternalMargin.Bottom = shape.etv();
        }

        ShapeReader.ReadDocumentObject(reader.__ne29c9c180c6279b0b02abd6a(), (WelriTec.Interface.IDocumentObject)textBox);

        ((ShapeItem)(object)shape).GetTextBoxes().Add(textBox);
    }

    void IShapeContext.__n5feceb66ffc86f38d952786c(string name, RtfListTable listTable)
    {
        return;
    }

    RtfListTable IShapeContext.__nef2d127de37b942baad06145(string name)
    {
        return null;
    }

    /// <summary>
    /// Both entries take their keys and values from ClipboardData.b with the same integer argument;
    /// Hashtable.Add throws if the two computed keys come out equal.
    /// </summary>
    static ShapeImporter()
    {
        int cipherKey = 15;
        readerSettings = new System.Collections.Hashtable();
        readerSettings.Add(
            Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey),
            Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey));

        readerSettings.Add(
            Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey),
            Spire.CompoundFile.Doc.ClipboardData.b("", cipherKey));
    }
}
