using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class EmbeddedObjectExporter : IPicturePartContext
{
    private readonly DocxPackageWriter options;

    internal readonly Hashtable imageCache;

    private readonly ShapeZOrderWriter context;

    private readonly MarkupWriter writer;

    private readonly StyleNameCache styles;

    private readonly Document document;

    private MemoryStream archive;

    private ArrayList parts;

    private int partIndex;

    private Hashtable shapeNames;

    private bool isActive;

    internal EmbeddedObjectExporter(ShapeZOrderWriter exportContext, MarkupWriter packageWriter)
    {
        imageCache = new Hashtable();
        partIndex = 1;
        context = exportContext;
        writer = packageWriter;
        styles = new StyleNameCache(context.Document.Styles);
    }

    internal EmbeddedObjectExporter(ShapeZOrderWriter exportContext, Document sourceDocument, MarkupWriter packageWriter)
    {
        imageCache = new Hashtable();
        partIndex = 1;
        context = exportContext;
        document = sourceDocument;
        writer = packageWriter;
        styles = new StyleNameCache(document.Styles);
    }

    internal EmbeddedObjectExporter(ShapeZOrderWriter exportContext, Document sourceDocument, MarkupWriter packageWriter, DocxPackageWriter exportOptions)
    {
        imageCache = new Hashtable();
        partIndex = 1;
        context = exportContext;
        document = sourceDocument;
        writer = packageWriter;
        options = exportOptions;
        if (exportOptions == null)
        {
            styles = new StyleNameCache(document.Styles);
        }
    }

    internal Document SourceDocument
    {
        get { return document; }
    }

    internal FormatHandler HostContext
    {
        get { return context.Options; }
    }

    internal MarkupWriter Writer
    {
        get { return writer; }
    }

    internal DocxPackageWriter Options
    {
        get { return options; }
    }

    internal string ResolveStyle(int index)
    {
        return styles.GetStyleNameByIstd(index);
    }

    internal string ResolveStyle(string name)
    {
        return styles.GetStyleNameByStyleId(name);
    }

    internal MemoryStream Archive
    {
        get
        {
            if (archive == null)
            {
                BuildArchive();
            }
            return archive;
        }
    }

    private void BuildArchive()
    {
        CompoundStorage storageContext = new CompoundStorage(Guid.Empty);
        IEnumerator<KeyValuePair<string, DocOleObject>> enumerator = context.Document.DocOleObjects.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, DocOleObject> current = enumerator.Current;
                string key = current.Key;
                DocOleObject value = current.Value;
                Guid classId = OleObjectMapper.GetOleObjectClassId(OleObjectMapper.ParseOleObjectType(value.ObjectType));
#if WELRITEC_UNSETTLED_OLESTORAGE // OleHelper.CreateStorage (the object's OLE storage from class id, program id, object and icon flag) held nowhere; twins ShapeExporter.2:120 OleObjectFactory.ᜀ, DocumentImageExporter:97 ImageWriter2.pit, neither held; the object data cannot be written without it
                CompoundStorage storage = OleHelper.CreateStorage(classId, value.ObjectType, value, value.DisplayAsIcon);
                storageContext.Root().Add(key, PackStorage(storage));
#else
                throw new NotSupportedException("Writing OLE objects as WordML is not supported yet.");
#endif
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        if (storageContext.Root().Count > 0)
        {
            archive = new MemoryStream();
            storageContext.WriteStream(archive);
        }
    }

    private static MemoryStream PackStorage(CompoundStorage storage)
    {
        CompoundStorage storageContext = new CompoundStorage(storage.Root());
        MemoryStream memoryStream = new MemoryStream();
        storageContext.WriteStream(memoryStream);
        memoryStream.Position = 0L;
        MemoryStream memoryStream2 = new MemoryStream();
        uint length = (uint)memoryStream.Length;
        Utilities2.WriteUInt32ToStream(length, memoryStream2);
        ZipCompressionHelper.CompressStreamInto(memoryStream, memoryStream2, CompressionMethod.Stored);
        return memoryStream2;
    }

    public ShapeZOrderWriter Source
    {
        get { return context; }
    }

    ShapeZOrderWriter IPicturePartContext.Source
    {
        get { return Source; }
    }

    public string PicturePrefix
    {
        get
        {
            if (options != null)
            {
                return BookmarkStart.b("", 4);
            }
            return BookmarkStart.b("", 4);
        }
    }

    string IPicturePartContext.PicturePrefix
    {
        get { return PicturePrefix; }
    }

    public string PictureExtension
    {
        get
        {
            if (options != null)
            {
                return BookmarkStart.b("", 7);
            }
            return BookmarkStart.b("", 7);
        }
    }

    string IPicturePartContext.PictureExtension
    {
        get { return PictureExtension; }
    }

    ArrayList IPicturePartContext.Parts
    {
        get
        {
            if (parts == null)
            {
                parts = new ArrayList();
            }
            return parts;
        }
    }

    string IPicturePartContext.GetShapeName(int shapeId)
    {
        if (shapeNames == null)
        {
            shapeNames = new Hashtable();
            foreach (ShapeObject item in SourceDocument.GetChildElements(DocumentObjectType.Shape, true))
            {
                string name = item.Name;
                if (name.StartsWith(BookmarkStart.b("", 9)))
                {
                    shapeNames[PropertyFormatter.ComputeNameCrc(name)] = name;
                }
            }
        }
        return shapeNames[shapeId] as string;
    }

    string IPicturePartContext.ResolveName(string name)
    {
        return name;
    }

    string IPicturePartContext.AddImage(byte[] imageBytes)
    {
        Guid key = GuidHelper.GuidFromBytes(imageBytes);
        if (imageCache.ContainsKey(key))
        {
            return (string)imageCache[key];
        }
        ImageFormat imageFormat = ImageHelper.GetImageFormat(imageBytes);
        byte[] data = imageBytes;
        string text;
        string text2;
        switch (imageFormat)
        {
            case ImageFormat.Emf:
                text = BookmarkStart.b("", 5);
                text2 = BookmarkStart.b("", 5);
                data = PropertyFormatter.CompressWithHeader(imageBytes);
                break;
            case ImageFormat.Gif:
                text = BookmarkStart.b("", 5);
                text2 = BookmarkStart.b("", 5);
                break;
            case ImageFormat.Jpeg:
                text = BookmarkStart.b("", 5);
                text2 = BookmarkStart.b("", 5);
                break;
            case ImageFormat.Png:
                text = BookmarkStart.b("", 5);
                text2 = BookmarkStart.b("", 5);
                break;
            case ImageFormat.Tiff:
                text = BookmarkStart.b("", 5);
                text2 = BookmarkStart.b("", 5);
                break;
            case ImageFormat.Wmf:
                text = BookmarkStart.b("", 5);
                text2 = BookmarkStart.b("", 5);
                data = PropertyFormatter.CompressWithHeader(imageBytes);
                break;
            case ImageFormat.Bmp:
                text = BookmarkStart.b("", 5);
                text2 = BookmarkStart.b("", 5);
                break;
            case ImageFormat.Icon:
            default:
                throw new InvalidOperationException(BookmarkStart.b("", 5));
        }
        string text3 = this.AddPart(text, text2, data);
        imageCache.Add(key, text3);
        return text3;
    }

    bool IPicturePartContext.IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    internal string AddShapeImage(byte[] imageBytes, ShapeObject shape)
    {
        if (imageBytes == null)
        {
            return null;
        }
        DocPicture docPicture = new DocPicture(shape.Document);
        docPicture.LoadImage(imageBytes);
        docPicture.SetOwner(shape.Owner);
        return AddPicture(docPicture);
    }

    public string AddPicture(DocPicture picture)
    {
        return Options.ResolveImageSource(picture, false, null);
    }

    internal string AddPart(string prefix, string extension, MemoryStream stream)
    {
        return AddPart(prefix, extension, stream.ToArray());
    }

    private string AddPart(string prefix, string extension, byte[] data)
    {
        string text = NumberFormatter.ToName(partIndex);
        partIndex++;
        string text2 = string.Format(BookmarkStart.b("", 12), prefix, text, extension);
        if (options == null)
        {
            writer.WriteStartElement(BookmarkStart.b("", 12));
            writer.WriteAttributeString(BookmarkStart.b("", 12), text2);
            writer.WriteBase64(data, 0, data.Length);
            writer.WriteEndElement();
        }
        return text2;
    }
}
