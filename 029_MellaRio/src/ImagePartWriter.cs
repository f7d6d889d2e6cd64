/*
 * Writes image bytes into an archive as separate entries. It writes sheet images matched against
 * the package's StringIndex, then those matched against RowStyles, then one entry per package part
 * that has an image target. Each entry is opened with ause, stamped with the current time, written
 * and flushed before the next. Bitmap part images are re-encoded as PNG, and each written part's
 * target is registered with the package as a relation target.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class ImagePartWriter
{
    private Workbook2 workbook;

    private PackageWriter5 package;

    internal ImagePartWriter(PackageWriter5 writer)
    {
        workbook = writer.Workbook;
        package = writer;
    }

    internal void WriteImages(ArchiveWriter writer)
    {
        int key = 15;
        // Each lookup table is used only when it is present and not empty.
        if (package.StringIndex != null && package.StringIndex.Count > 0)
        {
            RecordList leftList = new RecordList();
            leftList.AddLeftItems(workbook.Sheets());
            WriteEntries(leftList, package.StringIndex, writer);
        }

        if (package.RowStyles != null && package.RowStyles.Count > 0)
        {
            RecordList rightList = new RecordList();
            rightList.AddRightItems(workbook.Sheets());
            WriteEntries(rightList, package.RowStyles, writer);
        }

        for (int i = 0; i < package.Parts.Count; i++)
        {
            PackageWriter4 part = (PackageWriter4)package.Parts[i];
            if (part.ImageTarget == null)
            {
                continue;
            }

            byte[] bytes = (byte[])part.Workbook.Data();
            string entryName = RecordTableEnumerator.b("", key) + part.ImageTarget;
            Image image = Image.FromStream(new MemoryStream(bytes));
            // Only BMP is converted; other formats keep their original bytes. A failed conversion
            // skips the part entirely, so no entry and no relation target are added for it.
            if (image.RawFormat.Equals(ImageFormat.Bmp))
            {
                bytes = ConvertToPng(image);
                if (bytes == null)
                {
                    continue;
                }
            }

            ArchiveEntry entry = writer.ause(entryName);
            entry.fja(DateTime.Now);
            writer.Write(bytes, 0, bytes.Length);
            writer.Flush();
            package.AddRelationTarget(part.ImageTarget);
        }
    }

    /// <summary>
    /// names is keyed by each record's 1-based position, so the record at index 0 looks up key 1.
    /// Records without image bytes or without a matching name are skipped.
    /// </summary>
    internal void WriteEntries(RecordList records, Hashtable names, ArchiveWriter writer)
    {
        int key = 1;
        int count = records.Count;
        for (int i = 0; i < count; i++)
        {
            ImageData imageData = records[i];
            if (imageData.GetImageBytes() == null)
            {
                continue;
            }

            if (!names.ContainsKey(i + 1))
            {
                continue;
            }

            string name = (string)names[i + 1];
            string str = RecordTableEnumerator.b("", key) + name;
            ArchiveEntry entry = writer.ause(str);
            entry.fja(DateTime.Now);
            writer.Write(imageData.GetImageBytes(), 0, imageData.GetImageBytes().Length);
            writer.Flush();
        }
    }

    /// <summary>
    /// Copies the image into a new bitmap, saves it as PNG in memory and reads the whole stream
    /// back. Any exception yields null, which the caller treats as a signal to skip.
    /// </summary>
    private byte[] ConvertToPng(Image image)
    {
        try
        {
            Bitmap bitmap = new Bitmap(image);
            MemoryStream memoryStream = new MemoryStream();
            bitmap.Save(memoryStream, ImageFormat.Png);
            memoryStream.Position = 0L;
            int length = (int)memoryStream.Length;
            byte[] array = new byte[length];
            memoryStream.Read(array, 0, length);
            return array;
        }
        catch
        {
            return null;
        }
    }
}
