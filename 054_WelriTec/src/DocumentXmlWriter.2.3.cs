/*
 * Turns a Document into its saved package and writes that to a file or stream, encrypting it first
 * when the document asks for it. WriteDocumentParts fills the compound file and the msg field, and
 * both save paths rely on that state afterwards. WriteCustomXmlParts runs the same build, then
 * takes the parts back out of the compound file and writes them as one XML listing. Dispose
 * releases the compound file and drops every lookup collection that the build fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;

internal partial class DocumentXmlWriter : IDisposable
{
    public void Dispose()
    {
        // Each block checks for null first, so a second call to Dispose finds every field already
        // null and does nothing.
        if (compoundFile != null)
        {
            // llx is called before Dispose, while compoundFile is still set.
            compoundFile.llx();
            compoundFile.Dispose();
            compoundFile = null;
        }
        if (NumberingTable != null)
        {
            NumberingTable.Clear();
            NumberingTable = null;
        }
        if (Parts != null)
        {
            Parts.Clear();
            Parts = null;
        }
        if (SectionIndexes != null)
        {
            SectionIndexes.Clear();
            SectionIndexes = null;
        }
        if (ParagraphIndexes != null)
        {
            ParagraphIndexes.Clear();
            ParagraphIndexes = null;
        }
        if (RelationParts != null)
        {
            RelationParts.Clear();
            RelationParts = null;
        }
        if (ThemeParts != null)
        {
            ThemeParts.Clear();
            ThemeParts = null;
        }
        if (FontParts != null)
        {
            FontParts.Clear();
            FontParts = null;
        }
        if (StyleParts != null)
        {
            StyleParts.Clear();
            StyleParts = null;
        }
        if (NestedParts != null)
        {
            NestedParts.Clear();
            NestedParts = null;
        }
        if (PartIndexes != null)
        {
            PartIndexes.Clear();
            PartIndexes = null;
        }
        if (BookmarkIds != null)
        {
            BookmarkIds.Clear();
            BookmarkIds = null;
        }
        if (RevisionIds != null)
        {
            RevisionIds.Clear();
            RevisionIds = null;
        }
        if (HeaderFooters != null)
        {
            HeaderFooters.Clear();
            HeaderFooters = null;
        }
        if (fontNames != null)
        {
            fontNames.Clear();
            fontNames = null;
        }
        if (fieldStack != null)
        {
            fieldStack.Clear();
            fieldStack = null;
        }
        if (RelationTargets != null)
        {
            RelationTargets.Clear();
            RelationTargets = null;
        }
        if (StreamParts != null)
        {
            StreamParts.Clear();
            StreamParts = null;
        }
        if (NestedStreams != null)
        {
            NestedStreams.Clear();
            NestedStreams = null;
        }
        if (ImageNames != null)
        {
            ImageNames.Clear();
            ImageNames = null;
        }
        if (EntryMap != null)
        {
            EntryMap.Clear();
            EntryMap = null;
        }
        if (IdStrings != null)
        {
            IdStrings.Clear();
            IdStrings = null;
        }
        if (Comments != null)
        {
            Comments.Clear();
            Comments = null;
        }
        if (Footnotes != null)
        {
            Footnotes.Clear();
            Footnotes = null;
        }
        if (Endnotes != null)
        {
            Endnotes.Clear();
            Endnotes = null;
        }
        if (ExtensionTypes != null)
        {
            ExtensionTypes.Clear();
            ExtensionTypes = null;
        }
        if (LinkTargets != null)
        {
            LinkTargets.Clear();
            LinkTargets = null;
        }
        if (PropertyValues != null)
        {
            PropertyValues.Clear();
            PropertyValues = null;
        }
        if (RelationshipMap != null)
        {
            RelationshipMap.Clear();
            RelationshipMap = null;
        }
        if (HeaderValues != null)
        {
            HeaderValues.Clear();
            HeaderValues = null;
        }
        if (ImageValues != null)
        {
            ImageValues.Clear();
            ImageValues = null;
        }
        if (ChartValues != null)
        {
            ChartValues.Clear();
            ChartValues = null;
        }
        if (ExternalLinks != null)
        {
            ExternalLinks.Clear();
            ExternalLinks = null;
        }
        if (CustomXmlEntries != null)
        {
            CustomXmlEntries.Clear();
            CustomXmlEntries = null;
        }
        if (PendingParts != null)
        {
            PendingParts.Clear();
            PendingParts = null;
        }
        if (PendingFields != null)
        {
            PendingFields.Clear();
            PendingFields = null;
        }
        if (RootNames != null)
        {
            RootNames = null;
        }
        if (ObjectValues != null)
        {
            ObjectValues.Clear();
            ObjectValues = null;
        }
    }

    /// <summary>
    /// FileMode.Create replaces any existing file. The using block closes the stream even if
    /// SaveToStream throws.
    /// </summary>
    internal void SaveToFile(string fileName, Document document)
    {
        using (FileStream fs = new FileStream(fileName, FileMode.Create))
        {
            SaveToStream(fs, document);
            fs.Close();
        }
    }

    internal void SaveToStream(Stream stream, Document document)
    {
        // All parts are built into compoundFile first. Both branches below only serialize what is
        // already there.
        WriteDocumentParts(document);
        if (document.IsEncrypted)
        {
            // When the document is encrypted, the package is first written in full to memory, and
            // that plain copy becomes the input to the encryptor.
            MemoryStream memoryStream = new MemoryStream();
            compoundFile.lly(memoryStream, false);
            IPackageWriter packageWriter = document.azp();
            try
            {
                DocumentEncryptor encryptor = new DocumentEncryptor();
                // The rewind is needed because lly leaves the position at the end, and the
                // encryptor would otherwise read nothing.
                memoryStream.Position = 0L;
                string password = document.asm;
                encryptor.iod(memoryStream, password, packageWriter.__n5feceb66ffc86f38d952786c());
                // Only the writer that holds the encrypted result writes to the caller's stream.
                // The plain memory copy never reaches it.
                packageWriter.__n5feceb66ffc86f38d952786c(stream);
            }
            finally
            {
                // The finally block disposes the package writer whether or not encryption
                // succeeds.
                if (packageWriter != null)
                    packageWriter.Dispose();
            }
        }
        else
        {
            compoundFile.lly(stream, false);
        }
    }

    private void WriteDocumentParts(Document document)
    {
        // The other Write and Save methods read the document from msg, so it must be set before
        // any of them runs.
        msg = document;
        WriteDocumentPart();
        WritePackage3();
        SaveNumbering();
        WriteSettingsPart();
        WriteCoreProperties();
        WriteBuiltinProperties();
        WriteFontTable();
        SaveThemes();
        // The custom properties part is written only when at least one custom property exists. A
        // null or empty collection skips it.
        if (msg.CustomDocumentProperties != null && msg.CustomDocumentProperties.Count > 0)
            WriteCustomProperties();
        // Macro parts need both flags. A document that contains macros but has them disabled is
        // saved without them. The same test is repeated before WriteFontTablePart near the end.
        if (msg.IsContainMacro && msg.IsMacroEnabled)
        {
            WriteVbaProjectPart();
            WriteDocumentParts();
        }
        WritePackageParts();
        if (mvy().Count > 0)
            WriteMinimalPackage();
        WriteAllHeadersFooters();
        // The archive step runs only while IsSaving is set. The follow-up part is written only
        // when at least one of the two collections has entries.
        if (IsSaving)
        {
            SaveToArchive();
            if (mwp().Count > 0 || mvl().Count > 0)
                SaveSettingsPart();
        }
        // The two note passes differ only in the flag they pass, true here and false in the mwb
        // branch. Each pass writes its extra part only when one of its two collections is
        // non-empty.
        if (mwd())
        {
            SaveNotesArchive(true);
            if (mwo().Count > 0 || mvo().Count > 0)
                SaveBodyPart();
        }
        if (mwb())
        {
            SaveNotesArchive(false);
            if (mwn().Count > 0 || mvn().Count > 0)
                SaveSectionPart();
        }
        if (mul)
            WriteFooterEntry(msg.DocxPackage);
        WritePackage();
        if (mvg().Count > 0)
            WriteTextEntry(msg.DocxPackage);
        if (mvf().Count > 0)
            WriteStyleEntry(msg.DocxPackage);
        if (msg.CustomUIPartContainer != null)
            WriteFolder(msg.CustomUIPartContainer);
        if (msg.CustomXMLContainer != null)
            WriteFolder(msg.CustomXMLContainer);
        WriteCustomPropertiesPart();
        if (msg.IsContainMacro && msg.IsMacroEnabled)
            WriteFontTablePart();
        // WritePackage2 runs last, after every conditional part has had its chance to be added.
        WritePackage2();
    }

    internal void ExportCustomXmlFile(string fileName, Document document)
    {
        using (FileStream fs = new FileStream(fileName, FileMode.Create))
        {
            WriteCustomXmlParts(fs, document);
            fs.Close();
        }
    }

    internal void WriteCustomXmlParts(Stream stream, Document document)
    {
        // The same key is passed to every ClipboardData.b lookup in this method.
        int stringKey = 17;
        // IsWriting is set before the build so that it is already in effect while
        // WriteDocumentParts runs.
        IsWriting = true;
        WriteDocumentParts(document);
        List<ContentPart> parts = new List<ContentPart>();
        // If there is no compound file, parts stays empty and the output holds only the root
        // element.
        if (compoundFile != null)
        {
            CustomXmlPartLoader loader = new CustomXmlPartLoader();
            loader.ikm(compoundFile);
            // The loader reads from the compound file filled by the build above and is dropped
            // once its parts are copied.
            parts.AddRange((IEnumerable<ContentPart>)loader.ikn());
            loader = null;
        }
        XmlWriterSettings settings = new XmlWriterSettings();
        XmlWriter writer = XmlWriter.Create(stream, settings);
        writer.WriteProcessingInstruction(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
        writer.WriteProcessingInstruction(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
        writer.WriteStartElement(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
        // Each part becomes one child element with two attributes taken from lyg and lya.
        foreach (ContentPart part in parts)
        {
            writer.WriteStartElement(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
            writer.WriteAttributeString(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey), ClipboardData.b("", stringKey), part.lyg());
            writer.WriteAttributeString(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey), ClipboardData.b("", stringKey), part.lya());
            // The ending of lyg decides how the content is stored. Parts whose lyg ends with
            // either suffix are copied in as XML nodes, and all others are stored as base64 text.
            if (part.lyg().EndsWith(ClipboardData.b("", stringKey)) || part.lyg().EndsWith(ClipboardData.b("", stringKey)))
            {
                writer.WriteStartElement(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
                XmlReader reader = CreateXmlReader(part.lye());
                // With defattr set to false, WriteNode copies only attributes that appear in the
                // part's content and adds no schema defaults.
                writer.WriteNode(reader, false);
                reader.Close();
                reader = null;
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(ClipboardData.b("", stringKey), ClipboardData.b("", stringKey), ClipboardData.b("", stringKey));
                string content = ReadBase64(part.lye());
                writer.WriteString(content);
                content = null;
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            // Each part is disposed as soon as it has been written, so a part cannot be reused
            // after this loop.
            part.Dispose();
        }
        writer.WriteEndElement();
        // The writer is flushed but not closed, so the stream stays open and the caller decides
        // when to close it, as ExportCustomXmlFile does.
        writer.Flush();
        parts.Clear();
        parts = null;
    }

    /// <summary>
    /// The caller must pass a seekable stream whose length fits in an int, because the whole stream
    /// is read into a single array.
    /// </summary>
    private string ReadBase64(Stream A_0)
    {
        // Reading starts from position 0, wherever the caller left the stream.
        A_0.Position = 0L;
        byte[] inArray = new byte[A_0.Length];
        A_0.Read(inArray, 0, (int)A_0.Length);
        // Every 3 bytes become 4 characters, so a 3-byte stream encodes to 4 characters and a
        // 4-byte stream to 8, padding included.
        string base64String = Convert.ToBase64String(inArray);
        inArray = (byte[])null;
        // The stream is rewound again so that later readers start from the beginning.
        A_0.Position = 0L;
        return base64String;
    }
}
