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
    private static readonly Hashtable readerAliases;
    private Dictionary<string, ShapeBase> shapes = new Dictionary<string, ShapeBase>();
    private Dictionary<string, ShapeProperties> shapeProperties = new Dictionary<string, ShapeProperties>();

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

    internal DocumentPartImporter(Stream A_0, Document A_1, DocxReader A_2):this(A_0, A_1)
    {
        formatReader = A_2;
    }

    Document DocumentContext.__n5feceb66ffc86f38d952786c()
    {
        return (document);
    }

    DocumentReader DocumentContext.__nb17ef6d19c7a5b1ee83b907c()
    {
        return (reader);
    }

    internal DocxReader GetContext()
    {
        return (this.formatReader);
    }

    DocOleObject DocumentContext.__n4523540f1504cd17100c4835(string A_0, DocOleObject A_1)
    {
        byte[] data;
        ContentPart part = GetContext().ResolveEntry(A_0);
        if (part == null)
            return (null);

        data = null;
        part.fch().Position = 0;
        A_1.yn = part.fch();
        if (GetContext().IsEmbeddedOleType(A_1.OleObjectType))
        {
            data = new byte[part.fch().Length];
            part.fch().Read(data, 0, data.Length);
        }
        else
        {
            OleCompoundFile compoundFile = null;
            compoundFile = new OleCompoundFile(part.fch());
            OleObjectBuilder builder = new OleObjectBuilder();
            builder.afmp(compoundFile.GetRootStorage());
            data = builder.afmo();
            if (A_1.OleObjectType == OleObjectType.Package)
                A_1.yx(builder.afmq(), builder.afmr());
        }
        part.fch().Position = 0;
        A_1.__n5feceb66ffc86f38d952786c(data);
        A_1.yx(data, string.Empty);
        return (A_1);
    }

    byte[] DocumentContext.__n4ec9599fc203d176a301536c(string A_0)
    {
        string key = GetContext().ResolveValue(A_0, false, false);
        if (GetContext().NameIndexes().ContainsKey(key))
        {
            ImageData2 image = document.Images.fsh(GetContext().NameIndexes()[key]);
            return (image.lrh());
        }
        byte[] data = GetContext().ReadImageData(key);
        ImageData2 created = new ImageData2(data);
        document.Images.fsh(created);
        GetContext().NameIndexes().Add(key, created.lre());
        return (data);
    }

    string DocumentContext.__n9400f1b21cb527d7fa3d3eab(string A_0)
    {
        return null;
    }

    bool DocumentContext.__nf5ca38f748a1d6eaf726b8a4(string A_0)
    {
        return false;
    }

    void DocumentContext.__n5feceb66ffc86f38d952786c(ShapeBase A_0)
    {
    }

    void DocumentContext.__n5feceb66ffc86f38d952786c(string A_0, ShapeBase A_1)
    {
        if (!shapes.ContainsKey(A_0))
        {
            shapes.Add(A_0, A_1);
            return;
        }
        shapes[A_0] = A_1;
    }

    ShapeBase DocumentContext.__n5feceb66ffc86f38d952786c(string A_0)
    {
        if (shapes.ContainsKey(A_0))
        {
            return (shapes[A_0]);
        }
        return (null);
    }

    void DocumentContext.__n6f4b6612125fb3a0daecd279()
    {
    }

    void DocumentContext.__n785f3ec7eb32f30b90cd0fcf(ShapeBase A_0)
    {
        GetContext().ReadShapeContent(reader.jhs(), A_0);
    }

    void DocumentContext.__n5feceb66ffc86f38d952786c(string A_0, ShapeProperties A_1)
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

    ShapeProperties DocumentContext.__n6b86b273ff34fce19d6b804e(string A_0)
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

    static DocumentPartImporter()
    {
        int key = 15;
        readerAliases = new System.Collections.Hashtable();
        readerAliases.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
        readerAliases.Add(BookmarkStart.b("", key), BookmarkStart.b("", key));
    }
}
