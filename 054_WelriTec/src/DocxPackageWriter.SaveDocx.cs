/*
 * Saves a Document as a zipped package. WriteDocumentParts fills the shared archive field part by
 * part in a fixed order. SaveDocxToStream then writes that archive straight to the output or, for
 * encrypted documents, buffers it in memory and saves an encrypted package in its place.
 * SaveDocxToFile opens a file and routes into the stream path, and both entry points first set the
 * same namespace flag from Document.baq(). Lazily created collections hold field, footnote and
 * image state during writing. Dispose empties and drops them along with the archive, so the
 * instance is not meant for use afterwards.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Spire.Compression;
using WelriTec;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    #region Constructor, destructor

    /// <summary>
    /// Every part written later lands in this single archive, which is created with Normal
    /// compression for the life of the writer.
    /// </summary>
    public DocxPackageWriter()
    {
        archive = new ZipArchive();
        archive.Level = CompressionLevel.Normal;
    }

    /// <summary>
    /// Each block checks for null before clearing, so a second call to Dispose finds the fields
    /// already null and skips them.
    /// </summary>
    public void Dispose()
    {
        if (archive != null)
        {
            // Entries are released before the archive itself is disposed, and the field is then
            // nulled so later checks see no archive.
            archive.ReleaseEntries();
            archive.Dispose();
            archive = null;
        }

        if (levelNames != null)
        {
            levelNames.Clear();
            levelNames = null;
        }

        if (partCache != null)
        {
            partCache.Clear();
            partCache = null;
        }

        if (endnoteIds != null)
        {
            endnoteIds.Clear();
            endnoteIds = null;
        }

        if (columnIndexes != null)
        {
            columnIndexes.Clear();
            columnIndexes = null;
        }

        if (headerParts != null)
        {
            headerParts.Clear();
            headerParts = null;
        }

        if (footerParts != null)
        {
            footerParts.Clear();
            footerParts = null;
        }

        if (imageParts != null)
        {
            imageParts.Clear();
            imageParts = null;
        }

        if (themeParts != null)
        {
            themeParts.Clear();
            themeParts = null;
        }

        if (imageRelationships != null)
        {
            imageRelationships.Clear();
            imageRelationships = null;
        }

        if (bookmarkIds != null)
        {
            bookmarkIds.Clear();
            bookmarkIds = null;
        }

        if (pendingBookmarkIds != null)
        {
            pendingBookmarkIds.Clear();
            pendingBookmarkIds = null;
        }

        if (cellGroupBookmarkIds != null)
        {
            cellGroupBookmarkIds.Clear();
            cellGroupBookmarkIds = null;
        }

        if (headerFooters != null)
        {
            headerFooters.Clear();
            headerFooters = null;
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

        if (stringOverrides != null)
        {
            stringOverrides.Clear();
            stringOverrides = null;
        }

        if (streamsByName != null)
        {
            streamsByName.Clear();
            streamsByName = null;
        }

        if (nestedStreams != null)
        {
            nestedStreams.Clear();
            nestedStreams = null;
        }

        if (pendingPaths != null)
        {
            pendingPaths.Clear();
            pendingPaths = null;
        }

        if (entriesByName != null)
        {
            entriesByName.Clear();
            entriesByName = null;
        }

        if (bookmarkNames != null)
        {
            bookmarkNames.Clear();
            bookmarkNames = null;
        }

        if (commentsByKey != null)
        {
            commentsByKey.Clear();
            commentsByKey = null;
        }

        if (endnotesById != null)
        {
            endnotesById.Clear();
            endnotesById = null;
        }

        if (endnotes != null)
        {
            endnotes.Clear();
            endnotes = null;
        }

        if (themeXml != null)
        {
            themeXml.Clear();
            themeXml = null;
        }

        if (settingsXml != null)
        {
            settingsXml.Clear();
            settingsXml = null;
        }

        if (coreProperties != null)
        {
            coreProperties.Clear();
            coreProperties = null;
        }

        if (fieldAttributes != null)
        {
            fieldAttributes.Clear();
            fieldAttributes = null;
        }

        if (fontXml != null)
        {
            fontXml.Clear();
            fontXml = null;
        }

        if (localeValues != null)
        {
            localeValues.Clear();
            localeValues = null;
        }

        if (tableXml != null)
        {
            tableXml.Clear();
            tableXml = null;
        }

        if (bookmarkMap != null)
        {
            bookmarkMap.Clear();
            bookmarkMap = null;
        }

        if (nestedEntryMaps != null)
        {
            nestedEntryMaps.Clear();
            nestedEntryMaps = null;
        }

        if (colorValues != null)
        {
            colorValues.Clear();
            colorValues = null;
        }

        if (activeFields != null)
        {
            activeFields.Clear();
            activeFields = null;
        }

        // Unlike the other collections, StyleNames is only set to null and is not cleared first.
        if (StyleNames != null)
        {
            StyleNames = null;
        }

        if (hyperlinkTargets != null)
        {
            hyperlinkTargets.Clear();
            hyperlinkTargets = null;
        }

        // These references are dropped without a null check, because assigning null again on a
        // repeated Dispose is harmless.
        currentComment = null;
        commentAuthors = null;
        idGenerator = null;
    }
    #endregion

    #region internal Variables

    /// <summary>
    /// Single-character strings are built once per instance from char literals, so callers can
    /// reuse them without converting each time.
    /// </summary>
    internal readonly string BackSlashString = '\\'.ToString();
    internal readonly string QuoteString = '"'.ToString();
    internal readonly string NullString = '\0'.ToString();
    private int _currentHyperlinkId = 2;
    private int _currentFootnoteId = 1;
    private int _maxObjectId = 1024;
    private int hashBucketCount = 307;
    /// <summary>
    /// These lists and the dictionary are created eagerly. The endnotes, image relationship and
    /// field stack collections are instead created on demand by the accessors at the end of the
    /// class.
    /// </summary>
    private System.Collections.Generic.List<int> endnoteIds = new List<int>();
    private System.Collections.Generic.List<int> columnIndexes = new List<int>();
    private Dictionary<string, int> bookmarkIds = new Dictionary<string, int>();
    private List<int> pendingBookmarkIds = new List<int>();
    private List<int> cellGroupBookmarkIds = new List<int>();
    private int noteCounter = 2;
    private String imageKey = String.Empty;
    #endregion

    #region Private Variables

    /// <summary>
    /// Random uses its default seed, so generated values differ between runs. Dispose nulls this
    /// field, so it cannot be used after disposal.
    /// </summary>
    private Random idGenerator = new Random();

    #endregion

    internal void SaveDocxToFile(string OutputFile, Document Document)
    {
        // FileMode.Create replaces any existing file. The using block disposes the stream even if
        // saving throws, so the explicit Close only matters on success.
        using (FileStream fileStream = new FileStream(OutputFile, FileMode.Create))
        {
            // The flag is true only when baq() returns exactly 15, otherwise false.
            // SaveDocxToStream repeats the same choice, so both entry points end with the same
            // setting.
            if (Document.baq() == 15)
                Document.DocxNameSpace.aelc(true);
            else
                Document.DocxNameSpace.aelc(false);
            SaveDocxToStream(fileStream, Document);
            fileStream.Close();
        }
    }

    internal void SaveDocxToStream(Stream OutputStream, Document Document)
    {
        if (Document.baq() == 15)
            Document.DocxNameSpace.aelc(true);
        else
            Document.DocxNameSpace.aelc(false);
        // All parts are written into the archive before any bytes reach OutputStream, so a failure
        // here leaves the output untouched.
        WriteDocumentParts(Document);

        if (Document.IsEncrypted)
        {
            // The archive is serialized to memory instead of the output, so the complete package
            // can be fed to the encrypted writer.
            MemoryStream cloneStream = new MemoryStream();
            this.archive.WriteStream(cloneStream, false);
            IPackage session = Document.bao();
            try
            {
                EncryptedStreamWriter enStream = new EncryptedStreamWriter();
                // Writing moved the memory stream's position past the data. Resetting it to 0 lets
                // the encrypted writer read from the start instead of finding nothing.
                cloneStream.Position = 0;
                string pwd = Document.ara;
                enStream.WriteEncrypted(cloneStream, pwd, session.Root());
                // Only the session package reaches OutputStream here. The plain archive bytes stay
                // in the memory stream.
                session.Save(OutputStream);
            }
            finally
            {
                // The session is disposed even when encryption or saving throws. The null check
                // also covers bao() returning null.
                if (session != null)
                    session.Dispose();
            }
        }
        else
        {
            // Without encryption, the archive is written directly to the caller's stream with no
            // intermediate buffer.
            this.archive.WriteStream(OutputStream, false);
        }
    }

    /// <summary>
    /// Writes every part into the archive field; nothing reaches the output until
    /// SavePackage at the end and the archive is flushed by the caller.
    /// </summary>
    private void WriteDocumentParts(Document doc)
    {
        // The document is stored in adit first, because the parameterless writers below read it
        // from there.
        this.adit = doc;

        WriteMainDocument();
        WriteStyles();
        WriteNumbering();
        WriteSettingsPart();
        WriteSettings2();
        SaveCoreProperties();
        WriteBuiltinProperties();
        EmbedFonts();
        WriteTheme();

        // The custom properties part is written only when the collection exists and has at least
        // one entry.
        if (adit.CustomDocumentProperties != null && adit.CustomDocumentProperties.Count > 0)
        {
            WriteCustomProperties();
        }

        // Macro parts need the document to both contain and enable macros. The same condition
        // guards WriteRelationshipsPart near the end.
        if (adit.IsContainMacro && adit.IsMacroEnabled)
        {
            SaveVbaProject();
            // This calls the parameterless overload, not this method recursively.
            WriteDocumentParts();
        }

        CopyPackageParts();
        WriteDocxParts();

        if (GetObjectRefs().Count > 0)
        {
            ExportPackage();
        }

        ProcessAllHeaderFooters();

        // Comment parts are written only when commentsChanged is set. The extra part also needs at
        // least one of the three collections to be non-empty.
        if (commentsChanged)
        {
            WriteCommentsPart();
            if (GetCommentImages().Count > 0 || GetParameterMap().Count > 0 || GetEntryTableB().Count > 0)
            {
                WriteTertiaryPart();
            }
            WriteCommentsExtendedPart();
        }

        // The field-updating branch calls SavePackage(true) and the tracking branch calls
        // SavePackage(false). When both conditions hold, both run in that order.
        if (GetIsFieldUpdating())
        {
            SavePackage(true);
            if (GetEndnoteImages().Count > 0 || GetAttributesC().Count > 0 || GetEntryTableD().Count > 0)
            {
                WritePrimaryPart();
            }
        }

        if (GetIsTrackingChanges())
        {
            SavePackage(false);
            if (GetFootnoteImages().Count > 0 || GetAttributesB().Count > 0 || GetEntryTableC().Count > 0)
            {
                WriteSecondaryPart();
            }
        }

        if (hasFontTable)
        {
            WriteSettingsPart(adit.DocxPackage);
        }

        ExportDocument();

        // The open-tag and close-tag collections each gate their own part, so either can be
        // written without the other.
        if (GetOpenTags().Count > 0)
        {
            WriteMainPart(adit.DocxPackage);
        }

        if (GetCloseTags().Count > 0)
        {
            WriteStylesPart(adit.DocxPackage);
        }

        if (adit.CustomUIPartContainer != null)
        {
            WriteDocumentRoot(adit.CustomUIPartContainer);
        }

        if (adit.CustomXMLContainer != null)
        {
            WriteDocumentRoot(adit.CustomXMLContainer);
        }

        // The glossary is written only when saving as a template and a glossary container exists.
        if (adit.IsSaveTemplate && adit.GlossaryContainer != null)
        {
            WriteDocumentRoot(adit.GlossaryContainer);
        }

        SaveCustomParts();

        if (adit.IsContainMacro && adit.IsMacroEnabled)
        {
            WriteRelationshipsPart();
        }

        // The parameterless SavePackage runs last, after every conditional part above has been
        // added.
        SavePackage();
    }

    internal void ExportToFile(string OutputFile, Document Document)
    {
        // Unlike SaveDocxToFile, this does not set the namespace flag or call WriteDocumentParts
        // itself. The output depends entirely on WriteXmlPart.
        using (FileStream fileStream = new FileStream(OutputFile, FileMode.Create))
        {
            WriteXmlPart(fileStream, Document);
            fileStream.Close();
        }
    }

    #region Field Level Accessors

    /// <summary>
    /// Creates the dictionary on first use and returns that same instance afterwards. After Dispose
    /// has nulled it, a call creates a fresh empty one.
    /// </summary>
    private Dictionary<int, Footnote> EnsureFootnotes()
    {
        if (this.endnotes == null)
        {
            endnotes = new Dictionary<int, Footnote>();
        }

        return this.endnotes;
    }

    /// <summary>
    /// The outer string key selects an inner dictionary of ImageData keyed by string. Only the
    /// outer level is created here.
    /// </summary>
    internal Dictionary<string, Dictionary<string, ImageData>> EnsurePartsByFolder()
    {
        if (imageRelationships == null)
        {
            imageRelationships = new Dictionary<string, Dictionary<string, ImageData>>();
        }
        return imageRelationships;
    }

    /// <summary>
    /// fieldStack and activeFields are separate stacks. CurrentField reads only activeFields, so
    /// fields pushed here are not seen by it.
    /// </summary>
    private Stack<Field> EnsureFieldStack()
    {
        if (fieldStack == null)
        {
            fieldStack = new Stack<Field>();
        }

        return fieldStack;
    }

    private Stack<Field> EnsurePendingFields()
    {
        if (activeFields == null)
        {
            activeFields = new Stack<Field>();
        }
        return activeFields;
    }

    /// <summary>
    /// Returns the top of activeFields without popping it. It returns null when the stack is
    /// missing or empty, so callers must handle null.
    /// </summary>
    private Field CurrentField()
    {
        if (activeFields == null || activeFields.Count <= 0)
            return null;
        return activeFields.Peek();
    }
    #endregion
}
