/*
 * Turns a Document into a compressed package and writes it to a file or stream. The constructor
 * creates the archive. SaveToStream calls WriteParts, which stores the document in a field and
 * adds each part to the archive in a fixed order, skipping optional parts when their flags or
 * collections are empty. The filled archive is then written out directly, or sent through
 * encryption when the document is encrypted. The note, field and image collections are created
 * lazily on first use and released by Dispose, which leaves the instance unusable because the
 * archive reference becomes null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using Spire.Compression;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
     /// <summary>
     /// Single-character strings for a backslash, a double quote and a NUL character.
     /// </summary>
     internal readonly string Backslash = '\\'.ToString();
     internal readonly string FieldMarker = '"'.ToString();
     internal readonly string NullChar = '\0'.ToString();
     private int mode = 2;
     private int sequence = 1;
     private int flags = 1;
     private int bufferSize = 1024;
     private int bucketCount = 307;
     private List<int> endnoteIds = new List<int>();
     private List<int> footnoteIds = new List<int>();
     private Dictionary<string, int> bookmarkIndexes = new Dictionary<string, int>();
     private Dictionary<string, int> idCounters = new Dictionary<string, int>();
     private List<int> orderedIds = new List<int>();
     private List<int> cellBookmarkIds = new List<int>();
     private bool isDirty = true;
     private int depth = 2;
     private string imageKey = string.Empty;
     private Random RandomSource = new Random();

     /// <summary>
     /// Each getter creates its collection on first access, so callers never receive null and
     /// unused collections are never allocated.
     /// </summary>
     private Dictionary<int, Footnote> GetFootnotes() { if (this.footnotes == null) { this.footnotes = new Dictionary<int, Footnote>(); } return this.footnotes; }
     private Dictionary<int, Footnote> GetEndnotes() { if (this.endnotes == null) { this.endnotes = new Dictionary<int, Footnote>(); } return this.endnotes; }
     internal Dictionary<string, Dictionary<string, ImageData2>> GetNestedParts() { if (this.imageRecords == null) { this.imageRecords = new Dictionary<string, Dictionary<string, ImageData2>>(); } return this.imageRecords; }
     private Stack<Field> GetOpenFields() { if (this.fieldStack == null) { this.fieldStack = new Stack<Field>(); } return this.fieldStack; }
     private Stack<Field> GetPendingFields() { if (this.pendingFields == null) { this.pendingFields = new Stack<Field>(); } return this.pendingFields; }
     /// <summary>
     /// Returns null instead of calling Peek on a missing or empty stack, because Stack.Peek throws
     /// InvalidOperationException when the stack is empty.
     /// </summary>
     private Field PeekPendingField() { if (this.pendingFields != null && this.pendingFields.Count > 0) { return this.pendingFields.Peek(); } return null; }

     public DocxPackageWriter()
     {
         // Every part written by WriteParts is added as an entry of this archive, so a writer must
         // be constructed before any save call.
         this.packageWriter = new ArchiveFile();
         this.packageWriter.tjx(CompressionLevel.Normal);
     }

     public void Dispose()
     {
         // The archive's entries are closed before the archive itself is disposed.
         if (this.packageWriter != null) { this.packageWriter.CloseEntries(); this.packageWriter.Dispose(); this.packageWriter = null; }
         // Each field is checked for null before it is cleared, so a second Dispose call does
         // nothing and cannot throw.
         if (this.levelOverrides != null) { this.levelOverrides.Clear(); this.levelOverrides = null; }
         if (this.partsByPath != null) { this.partsByPath.Clear(); this.partsByPath = null; }
         if (this.endnoteIds != null) { this.endnoteIds.Clear(); this.endnoteIds = null; }
         if (this.footnoteIds != null) { this.footnoteIds.Clear(); this.footnoteIds = null; }
         if (this.relationParts != null) { this.relationParts.Clear(); this.relationParts = null; }
         if (this.themeParts != null) { this.themeParts.Clear(); this.themeParts = null; }
         if (this.numberingParts != null) { this.numberingParts.Clear(); this.numberingParts = null; }
         if (this.settingsParts != null) { this.settingsParts.Clear(); this.settingsParts = null; }
         if (this.imageRecords != null) { this.imageRecords.Clear(); this.imageRecords = null; }
         if (this.bookmarkIndexes != null) { this.bookmarkIndexes.Clear(); this.bookmarkIndexes = null; }
         if (this.orderedIds != null) { this.orderedIds.Clear(); this.orderedIds = null; }
         if (this.cellBookmarkIds != null) { this.cellBookmarkIds.Clear(); this.cellBookmarkIds = null; }
         if (this.headerFooters != null) { this.headerFooters.Clear(); this.headerFooters = null; }
         if (this.fontNames != null) { this.fontNames.Clear(); this.fontNames = null; }
         if (this.fieldStack != null) { this.fieldStack.Clear(); this.fieldStack = null; }
         if (this.attributeValues != null) { this.attributeValues.Clear(); this.attributeValues = null; }
         if (this.StreamsByName != null) { this.StreamsByName.Clear(); this.StreamsByName = null; }
         if (this.NestedStreams != null) { this.NestedStreams.Clear(); this.NestedStreams = null; }
         if (this.relationshipIds != null) { this.relationshipIds.Clear(); this.relationshipIds = null; }
         if (this.entriesByKey != null) { this.entriesByKey.Clear(); this.entriesByKey = null; }
         if (this.numberedNames != null) { this.numberedNames.Clear(); this.numberedNames = null; }
         if (this.commentsById != null) { this.commentsById.Clear(); this.commentsById = null; }
         if (this.footnotes != null) { this.footnotes.Clear(); this.footnotes = null; }
         if (this.endnotes != null) { this.endnotes.Clear(); this.endnotes = null; }
         if (this.bookmarkNames != null) { this.bookmarkNames.Clear(); this.bookmarkNames = null; }
         if (this.styleNames != null) { this.styleNames.Clear(); this.styleNames = null; }
         if (this.propertyValues != null) { this.propertyValues.Clear(); this.propertyValues = null; }
         if (this.namedValues != null) { this.namedValues.Clear(); this.namedValues = null; }
         if (this.hyperlinkTargets != null) { this.hyperlinkTargets.Clear(); this.hyperlinkTargets = null; }
         if (this.imageTargets != null) { this.imageTargets.Clear(); this.imageTargets = null; }
         if (this.customProperties != null) { this.customProperties.Clear(); this.customProperties = null; }
         if (this.fieldValues != null) { this.fieldValues.Clear(); this.fieldValues = null; }
         if (this.contentIds != null) { this.contentIds.Clear(); this.contentIds = null; }
         if (this.lockedNames != null) { this.lockedNames.Clear(); this.lockedNames = null; }
         if (this.nestedEntries != null) { this.nestedEntries.Clear(); this.nestedEntries = null; }
         if (this.warnings != null) { this.warnings.Clear(); this.warnings = null; }
         if (this.pendingFields != null) { this.pendingFields.Clear(); this.pendingFields = null; }
         // TextLines is only dropped, not cleared, unlike the collections above it.
         if (this.TextLines != null) { this.TextLines = null; }
         if (this.documentVariables != null) { this.documentVariables.Clear(); this.documentVariables = null; }
         this.ActiveComment = null;
         this.commentAuthors = null;
         this.RandomSource = null;
     }

     internal void SaveToFile(string path, Document document)
     {
         // FileMode.Create truncates an existing file. The using block disposes the stream even if
         // writing throws.
         using (FileStream fileStream = new FileStream(path, FileMode.Create))
         {
             // The namespace flag is set to true only when bob() returns 15, and to false
             // otherwise, before any part is written.
             if (document.bob() == 15)
             {
                 document.DocxNameSpace.xkf(true);
             }
             else
             {
                 document.DocxNameSpace.xkf(false);
             }
             SaveToStream((Stream)fileStream, document);
             fileStream.Close();
         }
     }

     internal void SaveToStream(Stream stream, Document document)
     {
         if (document.bob() == 15)
         {
             document.DocxNameSpace.xkf(true);
         }
         else
         {
             document.DocxNameSpace.xkf(false);
         }
         // Every part must be in the archive before it is saved, so the archive is filled first.
         WriteParts(document);
         // An unencrypted document is written from the archive straight to the caller's stream,
         // with no intermediate buffer.
         if (!document.IsEncrypted)
         {
             this.packageWriter.SaveToStream(stream, false);
             return;
         }
         // An encrypted package is first written to memory, because encryption needs the finished
         // archive bytes as its input.
         MemoryStream buffer = new MemoryStream();
         this.packageWriter.SaveToStream((Stream)buffer, false);
         PackageEncryptor encryptor = document.bnz();
         try
         {
             CryptoWriter cryptoWriter = new CryptoWriter();
             // SaveToStream leaves the buffer positioned at its end, so it is rewound here;
             // without this, the encryption step would read no data.
             buffer.Position = 0L;
             // The password is read from the document and passed, together with the encryptor's
             // value, to the crypto writer. The encryptor then writes the final output to the
             // caller's stream.
             string password = document.beo;
             cryptoWriter.jww((Stream)buffer, password, encryptor.__n5feceb66ffc86f38d952786c());
             encryptor.__n5feceb66ffc86f38d952786c(stream);
         }
         finally
         {
             // The finally block disposes the encryptor even when encryption throws.
             if (encryptor != null)
             {
                 encryptor.Dispose();
             }
         }
     }

     private void WriteParts(Document document)
     {
         // Later steps in this method read the document through this field, so it must be set
         // before any part is written.
         this.document = document;
         WriteMainDocument();
         SaveNumbering();
         WriteNumbering();
         WriteSettings();
         WriteSettings2();
         WriteCoreProperties();
         WriteExtendedProperties();
         EmbedFonts();
         SaveToPackage();
         // Custom properties are written only when the collection exists and holds at least one
         // entry, so an empty collection adds no part.
         if (this.document.CustomDocumentProperties != null && this.document.CustomDocumentProperties.Count > 0)
         {
             WriteCustomProperties();
         }
         // Macro parts need both flags. The same test before SaveCustomPart below keeps the two
         // macro steps in step with each other.
         if (this.document.IsContainMacro && this.document.IsMacroEnabled)
         {
             SaveVbaProject();
             SaveDocumentEvents();
         }
         SavePackageParts();
         WriteDocxParts();
         if (knf().Count > 0)
         {
             ExportPackage();
         }
         SaveHeaderFooters();
         // When the flag is off, kpl, the tertiary part and the comments part are all skipped. The
         // tertiary part is also skipped when all three of its collections are empty.
         if (this.emitCustomXmlParts)
         {
             kpl();
             if (knw().Count > 0 || kmp().Count > 0 || knb().Count > 0)
             {
                 WriteTertiaryPart();
             }
             WriteCommentsPart();
         }
         // The same pattern is used for both note kinds: WriteNotesPart runs with true here and
         // false below, and each follow-up part is written only if one of its three collections is
         // non-empty.
         if (knk())
         {
             WriteNotesPart(true);
             if (knv().Count > 0 || kms().Count > 0 || knd().Count > 0)
             {
                 WritePrimaryPart();
             }
         }
         if (kni())
         {
             WriteNotesPart(false);
             if (knu().Count > 0 || kmr().Count > 0 || knc().Count > 0)
             {
                 WriteSecondaryPart();
             }
         }
         if (this.hasCustomUi)
         {
             WriteStylesPart(this.document.DocxPackage);
         }
         ExportDocument();
         if (kmh().Count > 0)
         {
             WriteMainPart(this.document.DocxPackage);
         }
         if (kmg().Count > 0)
         {
             WriteNumberingPart(this.document.DocxPackage);
         }
         // The custom UI and custom XML containers are written only when they exist. The glossary
         // is also required to exist and is written only when saving as a template.
         if (this.document.CustomUIPartContainer != null)
         {
             WriteNode(this.document.CustomUIPartContainer);
         }
         if (this.document.CustomXMLContainer != null)
         {
             WriteNode(this.document.CustomXMLContainer);
         }
         if (this.document.IsSaveTemplate && this.document.GlossaryContainer != null)
         {
             WriteNode(this.document.GlossaryContainer);
         }
         kpd();
         if (this.document.IsContainMacro && this.document.IsMacroEnabled)
         {
             SaveCustomPart();
         }
         // WritePackage runs last, after every conditional part has had its chance to be added.
         WritePackage();
     }

     internal void ExportToFile(string path, Document document) 
     { 
         // Saves through WriteXmlPart instead of SaveToStream, so it does not call WriteParts or
         // run the encryption branch. FileMode.Create overwrites any existing file.
         using (var stream = new FileStream(path, FileMode.Create)) { WriteXmlPart((Stream)stream, document); stream.Close(); } 
     } 
}
