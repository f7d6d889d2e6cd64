/*
 * Reads one shape's image reference and properties from the context's current stream reader and
 * attaches the shape to its parent. WriteShape records the current element name as the pattern,
 * then runs WriteShapeImage and ReadShapeProperties in that order on the same reader, so the
 * property pass starts where the image pass stopped. ReadEmbeddedData shares one array for
 * identical content through a Guid-keyed table in the context.
 */
using System.IO;

internal class ShapeWriter2
{
    private ShapeWriter2()
    {
    }

    internal static void WriteShape(
        DocumentContext4 context,
        WelriTec.DocumentObject documentObject,
        WelriTec.Fields.ShapeObject shapeObject)
    {
        context.wwc((string)null);
        DocumentStreamReader reader = context.wwf();
        string pattern = reader.jgq();
        WriteShapeImage(context, shapeObject, pattern);
        ReadShapeProperties(context, shapeObject, pattern);
        // Skips attaching when the parent already holds the shape, so it is not added twice; a
        // null parent always goes through wwa.
        if (documentObject == null || !documentObject.ChildObjects.Contains(shapeObject))
        {
            context.wwa(documentObject, shapeObject);
        }
    }

    internal static void WriteShapeImage(
        DocumentContext4 context,
        WelriTec.Fields.ShapeObject shapeObject,
        string pattern)
    {
        DocumentStreamReader reader = context.wwf();
        while (reader.jhb())
        {
            string name = reader.jgq();
            if (name == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", 14))
            {
                string imagePath = reader.jgs();
                // A value with one of three fixed prefixes is stored as a source name, while any
                // other value leads to a ReadEmbeddedData lookup.
                if (imagePath.StartsWith(WelriTec.BookmarkStart.b("", 14))
                    || imagePath.StartsWith(WelriTec.BookmarkStart.b("", 14))
                    || imagePath.StartsWith(WelriTec.BookmarkStart.b("", 14)))
                {
                    if (pattern == WelriTec.BookmarkStart.b("", 14)
                        || pattern == WelriTec.BookmarkStart.b("", 14))
                    {
                        shapeObject.OleFormat.SourceFullName = UnitConverter4.nte(imagePath);
                    }
                    if (pattern.EndsWith(WelriTec.BookmarkStart.b("", 14)))
                    {
                        shapeObject.ImageData.SourceFullName = UnitConverter4.nte(imagePath);
                    }
                }
                else
                {
                    if (pattern == WelriTec.BookmarkStart.b("", 14)
                        || pattern == WelriTec.BookmarkStart.b("", 14))
                    {
                        byte[] imageContent = ReadEmbeddedData(context);
                        // With no embedded record found, the value falls back to being stored as
                        // the image's source name, as in the linked case.
                        if (imageContent == null)
                        {
                            shapeObject.ImageData.SourceFullName = UnitConverter4.nte(imagePath);
                        }
                        else
                        {
                            new OleStorage(new MemoryStream(imageContent));
                        }
                    }
                    if (pattern.EndsWith(WelriTec.BookmarkStart.b("", 14)))
                    {
                        byte[] image = ReadEmbeddedData(context);
                        if (image != null)
                        {
                            shapeObject.ImageData.LoadImage(image);
                        }
                    }
                }
            }
            else if (name == WelriTec.BookmarkStart.b("", 14))
            {
                // The value is read and discarded so the reader moves past it.
                reader.jgs();
            }
        }
    }

    private static void ReadShapeProperties(
        DocumentContext4 context,
        WelriTec.Fields.ShapeObject shapeObject,
        string pattern)
    {
        DocumentStreamReader reader = context.wwf();
        while (reader.jgy(pattern))
        {
            // Children that wwa does not accept for ShapePr are skipped by reading their name and
            // calling jgy, so the loop keeps moving until jgy(pattern) returns false.
            if (!context.wwa(shapeObject.ShapePr))
            {
                context.wwf().jgq();
                reader.jgy();
            }
        }
    }

    private static byte[] ReadEmbeddedData(
        DocumentContext4 context)
    {
        DocumentStreamReader reader = context.wwf();
        // The key is built by stripping one fixed substring from the read value and inserting the
        // rest into a fixed format string.
        string pattern = reader.jgs().Replace(WelriTec.BookmarkStart.b("", 19), "");
        pattern = string.Format(WelriTec.BookmarkStart.b("", 19), pattern);
        BookmarkRecord record = context.wwe().ksj(pattern);
        if (record == null)
        {
            return null;
        }

        byte[] bytes = record.dhp().ToArray();
        // Content is hashed to a Guid, and bytes seen before return the cached array; for example,
        // two shapes whose records hold identical bytes both receive the array stored for the
        // first.
        System.Guid guid = HashCalculator.abmg(bytes);
        if (context.wwb().ContainsKey(guid))
        {
            return (byte[])context.wwb()[guid];
        }

        context.wwb().Add(guid, bytes);
        return bytes;
    }
}
