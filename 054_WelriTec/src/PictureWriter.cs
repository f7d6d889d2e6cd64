/*
 * Stores a shape's picture in the export package and writes a reference to it into the document
 * content. WriteShapeImage stops early when the context's export mode excludes images; otherwise
 * it passes the shape's image data to WritePicture. WritePicture hashes the bytes and checks the
 * context's shared image cache, so byte-identical images are stored once and reuse one file name.
 * A new image gets a counter-based name, a package entry holding its bytes, and a cache record.
 * WriteImageReference then writes that file name into the content, either as properties or as an
 * element with attributes.
 */
using System;

internal class PictureWriter {
    /// <summary>
    /// Shared export state: the export mode, image counter, image cache, package and content writer
    /// all come from this context.
    /// </summary>
    private readonly DocumentContext3     context;

    internal PictureWriter(DocumentContext3 context) {
        this.context = context;
    }

    internal void WriteShapeImage(string elementName,
        WelriTec.Fields.ShapeObject shape) {

        if (context.GetExportMode() ==
            ExportMode.NoImages)
            return;

        WritePicture(elementName,
            shape.ImageData);
    }

    private void WritePicture(string elementName,
        WelriTec.Fields.DocPicture picture) {

        byte[] imageBytes = picture.ImageBytes;
        // Missing or empty image data writes nothing at all, neither a package entry nor a
        // reference.
        if (imageBytes == null || imageBytes.Length <= 0)
            return;

        // The hash of the bytes is the cache key, so two shapes with identical image bytes share
        // one stored file.
        Guid imageHash = ImageHasher.ComputeHash(imageBytes);
        string fileName = string.Empty;

        if (context.GetImageCache().ContainsKey(imageHash)) {
            ImageRecord2 record = (ImageRecord2)context.GetImageCache()[imageHash];
            fileName = record.FileName;
        }
        else {
            string extension = KindCatalog.ToShortName(
                ImageDecoder.DetectFormat(imageBytes));

            // The counter is raised before it is formatted, so the name carries the new value: a
            // count of 2 becomes 3, and 3 goes into the name.
            context.SetImageCount(context.GetImageCount() + 1);
            fileName = string.Format(WelriTec.BookmarkStart.DecryptString("E194B215", 0),
                context.GetImageCount(),
                extension);

            FieldEntry entry = new FieldEntry(fileName);
            context.GetPackage().GetEntries().Add(entry);
            entry.GetStream().Write(imageBytes,
                0,
                imageBytes.Length);

            // Caching the record after the bytes are written sends later calls with the same bytes
            // down the branch above, which skips writing them again.
            context.GetImageCache().Add(imageHash,
                new ImageRecord2(
                    KindCatalog.ToName(
                        ImageDecoder.DetectFormat(imageBytes)),
                    fileName,
                    ""));
        }

        WriteImageReference(elementName,
            fileName);
    }

    private void WriteImageReference(string elementName,
        string fileName) {

        ContentWriter2 writer = context.GetWriter();

        // For this one element name, the reference is written as four properties instead of an
        // element; the early return skips the element path below.
        if (elementName == WelriTec.BookmarkStart.DecryptString("E194B215", 8)) {
            writer.WriteProperty(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
                fileName);
            writer.WriteProperty(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
                WelriTec.BookmarkStart.DecryptString("E194B215", 8));
            writer.WriteProperty(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
                WelriTec.BookmarkStart.DecryptString("E194B215", 8));
            writer.WriteProperty(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
                WelriTec.BookmarkStart.DecryptString("E194B215", 8));
            return;
        }

        writer.WriteStartElement(elementName);
        writer.WriteAttribute(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
            fileName);
        writer.WriteAttribute(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
            WelriTec.BookmarkStart.DecryptString("E194B215", 8));
        writer.WriteAttribute(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
            WelriTec.BookmarkStart.DecryptString("E194B215", 8));
        writer.WriteAttribute(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
            WelriTec.BookmarkStart.DecryptString("E194B215", 8));

        if (elementName == WelriTec.BookmarkStart.DecryptString("E194B215", 8)) {
            writer.WriteAttribute(WelriTec.BookmarkStart.DecryptString("E194B215", 8),
                WelriTec.BookmarkStart.DecryptString("E194B215", 8));
        }

        writer.WriteEndElement(WelriTec.BookmarkStart.DecryptString("E194B215", 8));
    }
}
