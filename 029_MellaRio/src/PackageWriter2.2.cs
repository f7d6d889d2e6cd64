/*
 * Writes a workbook into a compressed package archive over a caller-supplied stream. SaveToStream
 * opens the ArchiveWriter, then writes these in order: tagged binary resources, the main document
 * part with its sheets, parts from the sheet and property writers, drawing parts, and last the
 * content-type listing. Each part written adds a ContentEntry to the shared Entries list.
 * WriteContentTypes turns that list into Override elements, so it has to run after every other
 * part. BeginWrite and EndWrite on the shared BookModel bracket the document writing.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal partial class PackageWriter2
{
    /// <summary>
    /// Grows across every write step and is read by WriteContentTypes. Every item must be a
    /// ContentEntry, because that method casts each item with as and then reads Key and Value.
    /// </summary>
    internal ArrayList Entries;
    /// <summary>
    /// Set only by SaveToStream. WriteParts, WriteBytes, CreatePart, WriteBinaryParts and
    /// WriteContentTypes all write through it, so they need SaveToStream to have created it first.
    /// </summary>
    private ArchiveWriter _xlsStream;
    private Workbook3 _workbook;
    internal BookModel context;
    /// <summary>
    /// Created in WriteDocumentProperties. SerializeWorkbook and SerializeWorksheets write into the
    /// element it already has open, so they depend on being called from there.
    /// </summary>
    private XmlTextWriter _writer;

    #region Serialization

    /// <summary>
    /// Only builds the model from the workbook. Nothing touches a stream until SaveToStream is
    /// called.
    /// </summary>
    public PackageWriter2(Workbook3 workbook)
    {
        _workbook = workbook;
        context = new BookModel(_workbook);
        Entries = new ArrayList();
    }

    internal void SaveToStream(Stream Stream)
    {
        _xlsStream = new ArchiveWriter(Stream);
        _xlsStream.SetCompressionLevel(CompressionLevel2.Normal);
        _xlsStream.SetFlag(ArchiveFlag.None);
        // Binary resources go into the archive before BeginWrite is called on the model, so they
        // do not depend on the model's write state.
        WriteBinaryParts();
        context.BeginWrite();
        // This entry is recorded before WriteDocumentProperties adds its own, so it comes earlier
        // in the content-type listing.
        ContentEntry contentType = new ContentEntry("", "");
        Entries.Add(contentType);
        WriteDocumentProperties();

        SheetXmlWriter sheetWriter = new SheetXmlWriter(context);
        sheetWriter.WriteDocument(Entries, _xlsStream);
        DocPropsWriter2 propsWriter = new DocPropsWriter2(context);
        propsWriter.Write(Entries, _xlsStream);
        // Drawing parts are written after the sheet and property writers have added their own
        // entries.
        WriteParts();
        // The content-type listing must come after all parts, because it only lists what is
        // already in Entries. Finish then closes the archive, so nothing can be added after it.
        WriteContentTypes();
        _xlsStream.Finish();
        context.EndWrite();
    }

    /// <summary>
    /// Serializes the file.
    /// </summary>
    /// <param name="filename">The filename.</param>
    internal void SaveToFile(String filename)
    {
        // File.Create replaces any existing file of that name. The stream is closed once
        // SaveToStream returns.
        Stream file = File.Create(filename);

        SaveToStream(file);

        file.Close();
    }

    /// <summary>
    /// Writes the main document part.
    /// </summary>
    internal void WriteDocumentProperties()
    {
        // Opens a new archive entry. The returned writer writes into the archive stream, so its
        // text belongs to that entry until it is flushed.
        _writer = CreateXmlWriter("", _xlsStream);
        ContentEntry contentType = new ContentEntry("", "");
        Entries.Add(contentType);
        _writer.WriteStartDocument();
        _writer.WriteStartElement("");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");
        _writer.WriteAttributeString("", "", null, "");

        // Column data is written inside the root element before the workbook element, which places
        // it ahead of the sheets in the document.
        ColumnWriter columnWriter = new ColumnWriter(context);
        columnWriter.Write(_writer);
        SerializeWorkbook();
        _writer.WriteEndElement();
        _writer.WriteEndDocument();
        // Flushing pushes the buffered XML into the archive entry before later steps call
        // CreateFile for other entries.
        _writer.Flush();
    }

    /// <summary>
    /// Serializes the content type records.
    /// </summary>
    internal void WriteContentTypes()
    {
        // The listing is built from Entries in insertion order, which is the order the parts were
        // written.
        XmlTextWriter wr = CreateXmlWriter("[Content_Types].xml", _xlsStream);
        wr.WriteStartDocument();

        wr.WriteStartElement("Types");
        wr.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/package/2006/content-types");

        // For each entry, Key becomes PartName and Value becomes ContentType.
        for (int i = 0; i != Entries.Count; i++)
        {
            ContentEntry attribute = Entries[i] as ContentEntry;
            wr.WriteStartElement("Override");

            wr.WriteAttributeString("PartName", null, attribute.Key);

            wr.WriteAttributeString("ContentType", null, attribute.Value);

            wr.WriteEndElement();
        }
        
        wr.WriteEndElement();
        wr.WriteEndDocument();
        wr.Formatting = Formatting.Indented;
        wr.Flush();
    }

    /// <summary>
    /// Serializes the workbook record.
    /// </summary>
    private void SerializeWorkbook()
    {
        _writer.WriteStartElement("");
        SerializeWorksheets();
        _writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes all worksheets record.
    /// </summary>
    private void SerializeWorksheets()
    {
        _writer.WriteStartElement("");
        // CheckProtection is called once per sheet, before that sheet is written. Each sheet
        // record must be a RangeRecordWriter for the cast to succeed.
        for (int i = 0; i < context.SheetRecords.Count; i++)
        {
            _workbook.CheckProtection();
            WorksheetXmlWriter worksheetWriter = new WorksheetXmlWriter((RangeRecordWriter)context.SheetRecords[i]);
            worksheetWriter.WriteSheet(_writer);
        }
        // The footer goes after all sheets but inside the same enclosing element.
        WriteSheetsFooter();
        _writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the charts, pictures and embedded objects of all sheets.
    /// </summary>
    internal void WriteParts()
    {
        // Tracks images already written. Pictures use ImageIndex as the key and OLE objects use
        // ImageName, so an image shared by several drawings is stored once.
        Hashtable writtenImages = new Hashtable();

        // With no sheet collection or no sheets, no drawing parts or entries are produced.
        if (context.Book.Sheets == null)
            return;

        if (context.Book.Sheets.Count <= 0)
            return;

        foreach (SheetContext sheet in context.Book.Sheets)
        {
            if (sheet.Drawings == null)
                continue;

            if (sheet.Drawings.Count <= 0)
                continue;

            foreach (CellStyle9 item in sheet.Drawings)
            {
                RecordKind kind = item.Source;

                switch (kind)
                {
                    case RecordKind.Chart:
                        {
                            // A chart adds four content entries derived from its formatted name,
                            // then SheetXmlWriter9 writes the chart data itself.
                            SharedFormulaRecord2 chart = (SharedFormulaRecord2)item;
                            string name = FormulaReferenceHelper.FormatVersionString(chart);
                            string path = "" + name;
                            Entries.Add(new ContentEntry("", path + ""));
                            Entries.Add(new ContentEntry("", path + ""));
                            Entries.Add(new ContentEntry("", path + ""));
                            Entries.Add(new ContentEntry("", path));
                            SheetXmlWriter9 chartWriter = new SheetXmlWriter9(_xlsStream, chart, name);
                            chartWriter.Save();
                            break;
                        }
                    case RecordKind.EmbeddedPart:
                        {
                            AttributeSet2 part = item.Shading;
                            // The part's entry is recorded whether or not Data is present; only
                            // the bytes depend on it.
                            if (part.Data != null)
                                WriteBytes(part.Path, part.Data);

                            Entries.Add(new ContentEntry("", part.Path));
                            break;
                        }
                    // Comments produce no part in this method.
                    case RecordKind.Comment:
                        break;
                    case RecordKind.Picture:
                        {
                            Picture2 picture = (Picture2)item;
                            // Deduplication example: two pictures with ImageIndex 3 give one file
                            // write and one entry. The second picture finds the key and breaks
                            // out.
                            if (writtenImages[picture.ImageIndex] != null)
                                break;

                            WriteBytes(string.Concat("", picture.ImageIndex, "", picture.ImageEncoding), picture.ImageBytes);
                            Entries.Add(new ContentEntry("", string.Concat("", picture.ImageIndex, "", picture.ImageEncoding)));
                            writtenImages.Add(picture.ImageIndex, true);
                            break;
                        }
                    default:
                        {
                            // Among the remaining kinds, only OLE objects are handled; all others
                            // are skipped.
                            if (kind != RecordKind.OleObject)
                                break;

                            BinaryImageSource oleObject = (BinaryImageSource)item;
                            string objectPath = "" + NumberFormatter3.Format(oleObject.Id);

                            // If CreatePart returns true, it has already copied the object's inner
                            // streams as sub-entries. If it returns false, the data is null or not
                            // a compound document, and the raw bytes are stored instead
                            // (WriteBytes writes nothing for null). In both cases one entry for
                            // objectPath is recorded.
                            if (CreatePart(objectPath, oleObject.ObjectData))
                            {
                                Entries.Add(new ContentEntry("", objectPath));
                            }
                            else
                            {
                                WriteBytes(objectPath, oleObject.ObjectData);
                                Entries.Add(new ContentEntry("", objectPath));
                            }

                            // The preview image is written once per ImageName, even when several
                            // OLE objects share it.
                            if (writtenImages[oleObject.ImageName] == null)
                            {
                                WriteBytes("" + oleObject.ImageName, oleObject.ImageData);
                                Entries.Add(new ContentEntry("", "" + oleObject.ImageName));
                                writtenImages.Add(oleObject.ImageName, true);
                            }
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Serializes all resource records.
    /// </summary>
    internal void WriteBinaryParts()
    {
        // Every tag key is used as an archive path, and every value must be a byte array for the
        // cast to succeed.
        SequenceUpdater dataStream;

        if (_workbook.Tags.Count <= 0)
            return;

        foreach (DictionaryEntry resource in _workbook.Tags)
        {
            byte[] data = (byte[])resource.Value;
            dataStream = _xlsStream.CreateFile((string)resource.Key);
            dataStream.DateModified = DateTime.Now;
            _xlsStream.Write(data, 0, data.Length);
            ContentEntry contentType = new ContentEntry("", (string)resource.Key);
            Entries.Add(contentType);
        }
    }

    /// <summary>
    /// Creates the content type part records.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="resource">The resource.</param>
    private bool CreatePart(string fileName, byte[] resource)
    {
        // Returns false when there is nothing to split, which sends the caller to the raw-byte
        // path.
        if (resource == null)
            return false;

        MemoryStream stream = new MemoryStream(resource);

        // Only data that TextHelper recognises as a compound document is unpacked; anything else
        // is handled by the caller.
        if (TextHelper.IsDocFile(stream) == false)
            return false;

        PackageArchive reader = PackageArchive.fromStream(stream);
        IEnumerator objects = reader.GetEnumerator();

        while (objects.MoveNext())
        {
            SequenceUpdater propertySet = (SequenceUpdater)objects.Current;

            // Storages are skipped; only streams with a Handler different from the compared value
            // are copied.
            if (propertySet.IsStorage)
                continue;

            if (propertySet.Handler == "")
                continue;

            Stream sr = reader.GetStreamData(propertySet);
            // The whole stream is read into a buffer sized by its reported Length, converted to
            // int.
            byte[] buffer = new byte[(int)propertySet.Length];
            sr.Read(buffer, 0, (int)propertySet.Length);
            sr.Close();
            // Each stream becomes a sub-entry under the object path. For example, fileName "obj1"
            // and Handler "Pkg" give "obj1/_Pkg".
            SequenceUpdater item = _xlsStream.CreateFile(fileName + "/_" + propertySet.Handler);
            item.DateModified = System.DateTime.Now;
            _xlsStream.Write(buffer, 0, buffer.Length);
            _xlsStream.Flush();
            Entries.Add(new ContentEntry("", fileName + "/_" + propertySet.Handler));
        }
        stream.Close();
        reader.Close();
        // Returns true even when no stream was copied, so the caller then records only the object
        // entry itself.
        return true;
    }

    /// <summary>
    /// Writes the bytes.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="resource">The resource.</param>
    private void WriteBytes(string fileName, byte[] resource)
    {
        // A null resource creates no archive entry at all.
        if (resource == null)
            return;

        SequenceUpdater item = _xlsStream.CreateFile(fileName);
        item.DateModified = DateTime.Now;
        // Write is called on the archive rather than on item, so the bytes go to the entry that
        // CreateFile just opened.
        _xlsStream.Write(resource, 0, resource.Length);
        _xlsStream.Flush();
    }

    /// <summary>
    /// Creates the Xml writer.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="xlsStream">The XLS stream.</param>
    internal static XmlTextWriter CreateXmlWriter(String fileName, ArchiveWriter xlsStream)
    {
        // Static so other writers can share it. The caller must finish and flush the returned
        // writer before another entry is created on the same archive.
        SequenceUpdater item = xlsStream.CreateFile(fileName);
        item.DateModified = DateTime.Now;
        XmlTextWriter xtrResult = new XmlTextWriter(xlsStream, System.Text.Encoding.UTF8);
        return xtrResult;
    }
}
#endregion
