/*
 * Links a shape to its image or OLE source while the writer's tokenizer sits on the shape's
 * element. Attributes are read first: some values are kept as external source paths, and others
 * are resolved to package parts whose bytes are loaded. Child elements are then consumed as frame
 * attributes, and finally the shape is appended to its owner. Part bytes are deduplicated by
 * content hash in a table the writer holds, so identical content shares one array.
 */
#pragma warning disable 1591, 108
using System;
using System.IO;
using WelriTec;
using WelriTec.Fields;

internal class ShapeImageLinker
{
    private ShapeImageLinker()
    {
    }

    internal static void LinkShapeImage(DocumentWriter writer,
        DocumentObject owner,
        ShapeObject shape)
    {
        writer.wvc((string) null);
        StreamContentReader reader = writer.CurrentTokenizer();
        // The element name is captured before any attribute is read, because both helpers move the
        // same tokenizer and still need this name to classify the source and to find the element's
        // end.
        string elementName = reader.jgd();
        ApplyImageSource(writer, shape, elementName);
        ReadShapeAttributes(writer, shape, elementName);
        // This check keeps a shape from being added twice to the same owner. A null owner still
        // goes through AppendShapeContent.
        if (owner == null || !owner.ChildObjects.Contains(shape))
        {
            writer.AppendShapeContent(owner, shape);
        }
    }

    internal static void ApplyImageSource(DocumentWriter writer,
        ShapeObject shape,
        string elementName)
    {
        StreamContentReader reader = writer.CurrentTokenizer();
        while (reader.jgo())
        {
            string attributeName = reader.jgd();
            if (attributeName == BookmarkStart.b("", 0))
            {
                string value = reader.jgf();
                // A value starting with any of the three prefixes is kept as a source path. Which
                // property receives it depends on the element name, and both the OleFormat check
                // and the ImageData check can apply to the same element.
                if (value.StartsWith(BookmarkStart.b("", 0)) ||
                    value.StartsWith(BookmarkStart.b("", 0)) ||
                    value.StartsWith(BookmarkStart.b("", 0)))
                {
                    if (elementName == BookmarkStart.b("", 0) ||
                        elementName == BookmarkStart.b("", 0))
                    {
                        shape.OleFormat.SourceFullName = UnitConverter3.nse(value);
                    }
                    if (elementName.EndsWith(BookmarkStart.b("", 0)))
                    {
                        shape.ImageData.SourceFullName = UnitConverter3.nse(value);
                    }
                }
                else
                {
                    if (elementName == BookmarkStart.b("", 0) ||
                        elementName == BookmarkStart.b("", 0))
                    {
                        byte[] data = ReadImageData(writer);
                        // If no package part matches the value, the value itself is stored as the
                        // image source path.
                        if (data == null)
                        {
                            shape.ImageData.SourceFullName = UnitConverter3.nse(value);
                        }
                        else
                        {
                            new CompoundFile2(new MemoryStream(data));
                        }
                    }
                    if (elementName.EndsWith(BookmarkStart.b("", 0)))
                    {
                        byte[] imageData = ReadImageData(writer);
                        if (imageData != null)
                        {
                            shape.ImageData.LoadImage(imageData);
                        }
                    }
                }
            }
            else if (attributeName == BookmarkStart.b("", 0))
            {
                // This attribute's value is read only to move the tokenizer past it.
                reader.jgf();
            }
        }
    }

    private static void ReadShapeAttributes(DocumentWriter writer,
        ShapeObject shape,
        string elementName)
    {
        StreamContentReader reader = writer.CurrentTokenizer();
        // The loop runs until the end of the shape's own element. Children that
        // ApplyFrameAttribute does not accept have their name read and are then skipped whole with
        // jgl().
        while (reader.jgl(elementName))
        {
            if (!writer.ApplyFrameAttribute(shape.ShapePr))
            {
                writer.CurrentTokenizer().jgd();
                reader.jgl();
            }
        }
    }

    /// <summary>
    /// Returns null when no part matches the attribute value. On a hash hit it returns the array
    /// stored earlier, so shapes with identical content share one array and the newly read copy is
    /// dropped.
    /// </summary>
    private static byte[] ReadImageData(DocumentWriter writer)
    {
        StreamContentReader reader = writer.CurrentTokenizer();
        string partName = reader.jgf().Replace(BookmarkStart.b("", 3), "");
        partName = string.Format(BookmarkStart.b("", 3), partName);
        DocumentPart3 part = writer.Reader().krw(partName);
        if (part != null)
        {
            byte[] data =
                part.dhc().ToArray();
            Guid hash =
                ContentHasher.ablf(data);
            if (writer.BookmarkTable().ContainsKey(hash))
                return (byte[])writer.BookmarkTable()[hash];
            writer.BookmarkTable().Add(hash, data);
            return data;
        }
        return null;
    }
}
