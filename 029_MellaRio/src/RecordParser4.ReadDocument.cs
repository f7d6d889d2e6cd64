using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser4
{
    /// <summary>
    /// Reads workbook from the given compound document
    /// </summary>
    /// <param name="stream"></param>
    internal void ReadDocument(CompoundDocument2 stream)
    {
        // The document is kept in a field before any parsing, so the methods called below can
        // reach it while reading.
        compoundDocument = stream;
        // If the first lookup succeeds, the stream is detached from the root so the root no longer
        // holds it. Otherwise a second lookup is tried and that entry is removed.
        MemoryStream stream2 = stream.Root().FindStream(RecordTableEnumerator.b("", 10));
        if (stream2 != null)
        {
            //clear workbookstream
            stream.Root().Remove((object)RecordTableEnumerator.b("", 10));
        }
        else
        {
            stream2 = stream.Root().FindStream(RecordTableEnumerator.b("", 10));
            stream.Root().Remove((object)RecordTableEnumerator.b("", 10));
        }
        // Last fallback: this stream must start with a fixed six-byte signature, or the file is
        // rejected as InvalidFileFormat.
        if (stream2 == null)
        {
            stream2 = stream.Root().FindStream(RecordTableEnumerator.b("", 10));
            if (stream2 == null)
            {
                // With no workbook stream found, nothing is read and the method ends without an
                // error.
                return;
            }
            byte[] buffer = new byte[6];
            stream2.Read(buffer, 0, buffer.Length);
            if (buffer[0] != 9 || buffer[1] != 8 || buffer[2] != 16 || buffer[3] != 0 || buffer[4] != 0 || buffer[5] != 6)
            {
                throw new CriteriaException(StatusCode.InvalidFileFormat, RecordTableEnumerator.b("", 10));
            }
            stream.Root().Remove((object)RecordTableEnumerator.b("", 10));
            // Moves back over the six header bytes so the record reader starts at the first
            // record, header included.
            stream2.Seek(-6L, SeekOrigin.Current);
        }
        //Reads binary file
        ReadBinaryWorkbook(stream2);
        // Above 20,000,000 bytes the reference is dropped and a full collection is forced, so the
        // large buffer's memory can be reclaimed before the rest of the load.
        if (stream2.Length > 20000000L)
        {
            stream2 = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        else
        {
            stream2 = null;
        }

        // For each index in context, entries in jtp that carry a non-empty Alias get a reference
        // to the range that alias resolves to. Entries with no record or no resolved range are
        // skipped.
        for (int currentIndex = 0; currentIndex < context.Count; currentIndex++)
        {
            if (context.rgm(currentIndex).jtp != null && context.rgm(currentIndex).jtp.Count != 0)
            {
                foreach (CellRangeScanner data in context.rgm(currentIndex).jtp)
                {
                    if (data.Data == null || data.Data.Alias == null || data.Data.Alias.Length == 0)
                    {
                        continue;
                    }
                    CellRecord record = context.rft().ouo(data.Data.Alias);
                    if (record == null)
                    {
                        continue;
                    }
                    CellRange6 range = record.ResolveRange;
                    if (range == null)
                    {
                        continue;
                    }
                    // The same range is used as both Area and SecondArea. The token is stored only
                    // when Areas is still null, so existing areas are kept.
                    ReferenceToken2 token = new ReferenceToken2(data.Data, range.SheetData(), range.Address);
                    token.Area = range;
                    token.SecondArea = range;
                    if (data.Data.Areas == null)
                    {
                        data.Data.Areas = new ReferenceToken2[1];
                        data.Data.Areas[0] = token;
                    }
                }
            }

            if (context.rgm(currentIndex).jwm() == null || context.rgm(currentIndex).jwl().Count == 0)
            {
                continue;
            }
            foreach (EmbeddedObject embedded in context.rgm(currentIndex).jwl())
            {
                // Keeps a running maximum of object ids in context: rfk is called only when this
                // id exceeds rfm().
                if (embedded.GetObjectId() > context.rfm())
                {
                    context.rfk(embedded.GetObjectId());
                }
                if (!embedded.IsPackageName())
                {
                    continue;
                }
                // Each embedded object's storage is looked up in the root by a fixed prefix plus
                // its object id in wide-string form.
                string storageName = RecordTableEnumerator.b("", 10) + ValueConverter2.IntegerToWideString(embedded.GetObjectId());
                StreamStore storage = stream.Root().FindContainer(storageName);
                MemoryStream objectStream = null;
                if (SpreadsheetUtilities.HasProperty(storage))
                {
                    objectStream = storage.FindStream(RecordTableEnumerator.b("", 10));
                    embedded.SetLinked(true);
                }
                else if (SpreadsheetUtilities.HasNoProperty(storage))
                {
                    // Streams are probed in a fixed order and the first match sets the state, so
                    // when a storage holds several candidate streams, the earlier check wins.
                    bool isPackage = false;
                    if (storage.FindStream(RecordTableEnumerator.b("", 10)) != null)
                    {
                        embedded.SetStateDirect(EmbedState.Native);
                    }
                    else if (storage.FindStream(RecordTableEnumerator.b("", 10)) != null)
                    {
                        embedded.SetStateDirect(EmbedState.Contents);
                    }
                    else if (storage.FindStream(RecordTableEnumerator.b("", 10)) != null)
                    {
                        embedded.SetStateDirect(EmbedState.Workbook);
                    }
                    else if (storage.FindStream(RecordTableEnumerator.b("", 10)) != null)
                    {
                        embedded.SetStateDirect(EmbedState.Package);
                    }
                    else if (storage.FindContainer(RecordTableEnumerator.b("", 10)) != null)
                    {
                        // Descends into the child container but copies the parent's ContainerId
                        // onto it, so the class id set later comes from the outer storage.
                        embedded.SetStateDirect(EmbedState.Storage);
                        Guid storageId = storage.ContainerId;
                        storage = storage.FindContainer(RecordTableEnumerator.b("", 10));
                        storage.ContainerId = storageId;
                    }
                    else if (storage.FindStream(RecordTableEnumerator.b("", 10)) != null)
                    {
                        Guid packageId = storage.ContainerId;
                        objectStream = storage.FindStream(RecordTableEnumerator.b("", 10));
                        storage.ContainerId = packageId;
                        isPackage = true;
                        string sourceName = storageName;
                        // The package stream's format picks the state and the suffix added to
                        // sourceName. Spreadsheet adds no suffix. An unrecognised format clears
                        // isPackage, so the storage is re-saved below instead.
                        Session format = FormatDetector.LoadWorkbook(objectStream);
                        if (format == Session.Document)
                        {
                            sourceName += RecordTableEnumerator.b("", 10);
                            embedded.SetStateDirect(EmbedState.Document);
                        }
                        else if (format == Session.Spreadsheet)
                        {
                            embedded.SetStateDirect(EmbedState.Spreadsheet);
                        }
                        else if (format == Session.Presentation)
                        {
                            sourceName += RecordTableEnumerator.b("", 10);
                            embedded.SetStateDirect(EmbedState.Presentation);
                        }
                        else if (format == Session.Drawing)
                        {
                            sourceName += RecordTableEnumerator.b("", 10);
                            embedded.SetStateDirect(EmbedState.Drawing);
                        }
                        else
                        {
                            isPackage = false;
                        }
                        if (isPackage)
                        {
                            embedded.SetSourceInfo(sourceName, false, false);
                        }
                    }
                    // When no package stream was used, the whole storage (or the child container
                    // chosen above) is serialized into a new in-memory compound document, and
                    // those bytes become the object's data.
                    if (!isPackage)
                    {
                        CompoundDocument2 storageDocument = new CompoundDocument2(storage);
                        objectStream = new MemoryStream();
                        storageDocument.Save(objectStream);
                    }
                }
                else
                {
                    // This branch takes one stream and removes it from the storage after reading
                    // it.
                    objectStream = storage.FindStream(RecordTableEnumerator.b("", 10));
                    storage.Remove((object)RecordTableEnumerator.b("", 10));
                }

                // With no data stream, the storage is left in the root and the object keeps its
                // current state.
                if (objectStream == null)
                {
                    continue;
                }
                // The storage is detached from the root only after its data was taken. The class
                // id comes from the storage's ContainerId.
                stream.Root().Remove(storageName);
                embedded.SetClassId(storage.ContainerId);
                embedded.SetModified(false);
                // Linked objects parse the stream through ReadPackageBytes. Other objects keep a
                // raw byte copy of the whole stream.
                if (embedded.IsLinked())
                {
                    embedded.ReadPackageBytes(objectStream);
                }
                else
                {
                    embedded.SetPayload(objectStream.ToArray());
                }
            }
        }

        IList kl = stream.Root().GetKeyList();
        for (int keyIndex = 0; keyIndex < kl.Count; keyIndex++)
        {
            string key = (string)kl[keyIndex];
            if (key.StartsWith(RecordTableEnumerator.b("", 10)))
            {
                Convert.ToInt32(key.Substring(3), 16);
            }
        }

        // Only the presence of this stream matters: it sets the document flag through xjt(true),
        // and its content is not read.
        stream2 = stream.Root().FindStream(RecordTableEnumerator.b("", 10));
        if (stream2 != null)
        {
            DataInfo.Document().xjt(true);
        }
        stream2 = stream.Root().FindStream(RecordTableEnumerator.b("", 10));
        if (stream2 == null)
        {
            return;
        }
        // The XML stream is removed from the root before parsing, so it is detached even if
        // parsing throws.
        stream.Root().Remove((object)RecordTableEnumerator.b("", 10));
        XmlTextReader reader = null;
        try
        {
            reader = XmlHelper.CreateXmlReaderFromStream(stream2);
            if (reader != null)
            {
                // Setting the resolver to null stops the reader from fetching external entities or
                // DTDs while it parses.
                reader.XmlResolver = null;
            }
            RecordIndex index = new RecordIndex(context.rgl());
            RecordXmlReader xmlReader = new RecordXmlReader(index);
            xmlReader.ReadEntries(reader);
        }
        finally
        {
            // The reader is closed in finally, so it is released when ReadEntries throws.
            if (reader != null)
            {
                reader.Close();
            }
        }
    }

    /// <summary>
    /// The main stream's position is saved and restored around patching, so the caller keeps
    /// reading where it was. If the named container is missing, only the main stream is patched.
    /// Each entry in it is patched in place and rewound to 0, and must be a MemoryStream or the
    /// cast throws.
    /// </summary>
    private void PatchStreams(Stream stream, CompoundDocument2 document, XorObfuscator obfuscator)
    {
        FilePatcher patcher = new FilePatcher();
        long position = stream.Position;
        patcher.PatchBlocks(stream, obfuscator);
        stream.Position = position;
        StreamStore container = document.Root().FindContainer(RecordTableEnumerator.b("", 16));
        if (container == null)
        {
            return;
        }
        for (int index = 0; index < container.Count; index++)
        {
            MemoryStream entry = (MemoryStream)container.GetByIndex(index);
            patcher.PatchBlocks(entry, obfuscator);
            entry.Position = 0L;
        }
    }

    private void PatchStreams(Stream stream, CompoundDocument2 document, RecordCipher cipher)
    {
        FilePatcher patcher = new FilePatcher();
        long position = stream.Position;
        patcher.PatchCipherSections(stream, cipher);
        stream.Position = position;
        StreamStore container = document.Root().FindContainer(RecordTableEnumerator.b("", 7));
        if (container == null)
        {
            return;
        }
        for (int index = 0; index < container.Count; index++)
        {
            MemoryStream entry = (MemoryStream)container.GetByIndex(index);
            patcher.PatchCipherSections(entry, cipher);
            entry.Position = 0L;
        }
    }

    /// <summary>
    /// Same sequence again, patching chunks with a password cipher and using a third container
    /// name.
    /// </summary>
    private void PatchStreams(Stream stream, CompoundDocument2 document, PasswordCipher cipher)
    {
        FilePatcher patcher = new FilePatcher();
        long position = stream.Position;
        patcher.PatchChunks(stream, cipher);
        stream.Position = position;
        StreamStore container = document.Root().FindContainer(RecordTableEnumerator.b("", 8));
        if (container == null)
        {
            return;
        }
        for (int index = 0; index < container.Count; index++)
        {
            MemoryStream entry = (MemoryStream)container.GetByIndex(index);
            patcher.PatchChunks(entry, cipher);
            entry.Position = 0L;
        }
    }

    /// <summary>
    /// Opens the file as a compound document, keeps it as secondaryDocument, reads it, and returns
    /// the same instance.
    /// </summary>
    internal CompoundDocument2 Load(string path)
    {
        secondaryDocument = new CompoundDocument2(path);
        ReadDocument(secondaryDocument);
        return secondaryDocument;
    }

    /// <summary>
    /// Same as Load(path), but builds the document from an open stream.
    /// </summary>
    internal CompoundDocument2 ReadStream(Stream src)
    {
        secondaryDocument = new CompoundDocument2(src);
        ReadDocument(secondaryDocument);
        return secondaryDocument;
    }

    /// <summary>
    /// Reads an already opened document and keeps it as secondaryDocument. Nothing is returned,
    /// since the caller holds the instance.
    /// </summary>
    internal void Load(CompoundDocument2 document)
    {
        secondaryDocument = document;
        ReadDocument(document);
    }

    /// <summary>
    /// Reads binary workbook records
    /// </summary>
    /// <param name="stream"></param>
    private void ReadBinaryWorkbook(MemoryStream stream)
    {
        // Records are parsed first. Afterwards one entry in rgg must be flagged as a file link,
        // and its index is then used for every sheet.
        BinaryRecordReader oaWorkbook = new BinaryRecordReader(stream);
        context.rge();
        ParseRecord(oaWorkbook);
        int num = 0;
        // With no collection, or an empty one, a new collection is created holding one file-link
        // entry at index 0.
        if (context.rgg() == null || context.rgg().Count == 0)
        {
            context.rfo(new NameCollection());
            Hyperlink3 row2 = new Hyperlink3();
            row2.IsFileLink(true);
            context.rgg().AddEntry(row2);
            num = 0;
        }
        else
        {
            // Takes the first flagged entry. If none is flagged, num stays 0.
            for (int i = 0; i < context.rgg().Count; i++)
            {
                Hyperlink3 row = context.rgg().ahio(i);
                if (row.IsFileLink())
                {
                    num = i;
                    break;
                }
            }
        }
        // Maps every sheet to the file-link entry. With num 2 and 3 sheets, this calls klz(2,0,0),
        // klz(2,1,1) and klz(2,2,2).
        for (int j = 0; j < context.Count; j++)
        {
            context.rgr().klz((ushort)num, (ushort)j, (ushort)j);
        }
        // The external link list is loaded only after rgg holds a file-link entry. ReadContainers
        // then reads the rest, and FinishReading runs last.
        context.ExternalLinkList().LoadFrom(context.rgg());
        ReadContainers(oaWorkbook);
        FinishReading();
    }

    private void FinishReading()
    {
        // Prepares rdt once all records and containers have been read.
        context.rdt.Prepare();
    }
}
