/*
 * Loads a document package from a file path or stream into a caller-supplied Document, then keeps
 * the parsing state that the rest of this partial class works on. The path-based entry points
 * check the name, open the file read-only and hand the stream to ImportFromStream or
 * ProcessStreamContent. ImportFromStream decrypts encrypted input, loads a PackageContext, records
 * the target Document and calls LoadDocument. ProcessStreamContent opens a DocxPackage2 and calls
 * ReadPackage. Most collections are created lazily by small accessors and shared across parsing,
 * and Dispose releases the package, closes the XML reader and drops every collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// These two constants are the ASCII record separator and unit separator control characters.
    /// </summary>
    private const char RecordSeparator = '\u001E';

    private const char UnitSeparator = '\u001F';

    private PackageContext packageContext;

    private XmlReader xmlReader;

    private Document document;

    private string majorFont;

    private string lastText;

    private bool isTrackingFormat = false;

    private bool inNestedCell = false;

    private bool trackTables = false;

    private float fontSize;

    private string header = string.Empty;

    private Dictionary<string, string> linkStyleNames;

    private Dictionary<string, string> baseStyleNames;

    private Dictionary<string, DictionaryEntry> entryMap;

    private Dictionary<string, bool> flagMap;

    private Dictionary<string, BookmarkStart> bookmarks;

    private Dictionary<string, Dictionary<string, DictionaryEntry>> nestedEntries;

    private Dictionary<string, DocPicture> pictures;

    private Dictionary<string, string> attributeMap;

    private Dictionary<string, string> propertyMap;

    private Dictionary<string, string> valueMap;

    private CharacterFormat characterFormat;

    private bool inLegacyMode;

    private List<DictionaryEntry> entries;

    private List<DictionaryEntry> endnoteEntries;

    private bool fieldOpen;

    private FieldCharType fieldCharType;

    private bool isEnabled;

    /// <summary>
    /// Unlike most collections here, the builder and the paragraphs list below are created up
    /// front, and Dispose later sets both fields to null.
    /// </summary>
    private StringBuilder fieldCodeBuilder = new StringBuilder();

    private Stack<Field> fieldStack;

    private TrackChangeType trackChangeType;

    private BookmarkStart currentBookmark;

    private CommentMark commentMark;

    private Dictionary<string, Comment> comments;

    private Stack<Comment> commentStack;

    private int cellIndex = -1;

    private Dictionary<string, int> indexMap;

    private Stack<int> indexStack;

    private float defaultTabWidth = 0F;

    private bool alignBordersAndEdges = false;

    private bool isEnabled2 = true;

    private bool isAutoHyphenation = true;

    private string pendingText = string.Empty;

    private bool differentFirstPage = false;

    private string currentValue = string.Empty;

    private bool isAttributeEmpty = true;

    private bool isFormatDetectionNeeded = false;

    private Regex parsePattern = new Regex("/[{]([a-zA-Z0-9]+\\-[a-zA-Z0-9]+)+[}]/");

    private List<Paragraph> paragraphs = new List<Paragraph>();

    /// <summary>
    /// Each plain accessor in this group creates its collection on first use and then returns that
    /// same instance, so every caller shares one collection; once Dispose has nulled the field, the
    /// next call starts a new empty one.
    /// </summary>
    internal Dictionary<string, int> GetIndexMap()
    {
        if (indexMap == null)
            indexMap = new Dictionary<string, int>();
        return indexMap;
    }

    /// <summary>
    /// A null map here is filled by calling ReadEmbeddedPart rather than by allocating it directly;
    /// if that call leaves comments null, null is returned and the next call reads again.
    /// </summary>
    internal Dictionary<string, Comment> GetComments()
    {
        if (comments == null)
        {
            ReadEmbeddedPart();
        }
        return comments;
    }

    internal Stack<Comment> GetCommentStack()
    {
        if (commentStack == null)
            commentStack = new Stack<Comment>();

        return commentStack;
    }

    private Stack<int> GetIndexStack()
    {
        if (indexStack == null)
            indexStack = new Stack<int>();

        return indexStack;
    }

    /// <summary>
    /// Returns the innermost open comment, or null when the stack was never created or is empty,
    /// without allocating the stack.
    /// </summary>
    private Comment PeekComment()
    {
        if (commentStack != null)
            if (commentStack.Count > 0)
                return commentStack.Peek();
        return null;
    }

    private Stack<Field> GetFieldStack()
    {
        if (fieldStack == null)
            fieldStack = new Stack<Field>();

        return fieldStack;
    }

    /// <summary>
    /// Null means no field is open, whether the stack is unallocated or empty; AppendParagraphItems
    /// relies on this before it tests the top field.
    /// </summary>
    private Field PeekField()
    {
        if (fieldStack != null)
            if (fieldStack.Count > 0)
                return fieldStack.Peek();
        return null;
    }

    /// <summary>
    /// The list is rebuilt when it is null or empty, so if ReadNotesSection(true) yields nothing,
    /// each call replaces the list and reads again.
    /// </summary>
    private List<DictionaryEntry> GetEntries()
    {
        if (entries == null || entries.Count == 0)
        {
            entries = new List<DictionaryEntry>();
            ReadNotesSection(true);
        }
        return entries;
    }

    /// <summary>
    /// Unlike GetEntries, this reads only while the field is null, so an empty result from
    /// ReadNotesSection(false) is kept and not re-read.
    /// </summary>
    private List<DictionaryEntry> GetPendingEntries()
    {
        if (endnoteEntries == null)
        {
            endnoteEntries = new List<DictionaryEntry>();
            ReadNotesSection(false);
        }
        return endnoteEntries;
    }

    private Dictionary<string, string> GetValueMap()
    {
        if (valueMap == null)
            valueMap = new Dictionary<string, string>();

        return valueMap;
    }

    private Dictionary<string, string> GetPropertyMap()
    {
        if (propertyMap == null)
            propertyMap = new Dictionary<string, string>();

        return propertyMap;
    }

    private Dictionary<string, string> GetAttributeMap()
    {
        if (attributeMap == null)
            attributeMap = new Dictionary<string, string>();
        return attributeMap;
    }

    internal Dictionary<string, DocPicture> GetPictures()
    {
        if (pictures == null)
            pictures = new Dictionary<string, DocPicture>();
        return pictures;
    }

    internal Dictionary<string, DictionaryEntry> GetEntryMap()
    {
        if (entryMap == null)
            entryMap = new Dictionary<string, DictionaryEntry>();

        return entryMap;
    }

    private Dictionary<string, bool> GetFlagMap()
    {
        if (flagMap == null)
            flagMap = new Dictionary<string, bool>();
        return flagMap;
    }


    private Dictionary<string, BookmarkStart> GetBookmarks()
    {
        if (bookmarks == null)
            bookmarks = new Dictionary<string, BookmarkStart>();
        return bookmarks;
    }

    private Dictionary<string, Dictionary<string, DictionaryEntry>> GetNestedEntries()
    {
        if (nestedEntries == null)
            nestedEntries = new Dictionary<string, Dictionary<string, DictionaryEntry>>();
        return nestedEntries;
    }

    private Dictionary<string, string> GetStringMap()
    {
        if (baseStyleNames == null)
            baseStyleNames = new Dictionary<string, string>();
        return baseStyleNames;
    }

    /// <summary>
    /// This reads document directly, so it needs ImportFromStream or ProcessStreamContent to have
    /// assigned document first; called earlier, it throws a NullReferenceException.
    /// </summary>
    private Dictionary<string, string> GetStyleNames()
    {
        return document.StyleNameIds;
    }

    private Dictionary<string, string> GetStyleMap()
    {
        if (linkStyleNames == null)
            linkStyleNames = new Dictionary<string, string>();
        return linkStyleNames;
    }

    #region Methods
    /// <summary>
    /// The package context is disposed and the XML reader closed before the collections are
    /// cleared. Each step checks for null first, so calling Dispose a second time does nothing
    /// further.
    /// </summary>
    public void Dispose()
    {
        if (packageContext != null)
        {
            packageContext.Dispose();
            packageContext = null;
        }

        if (fieldCodeBuilder != null)
        {
            fieldCodeBuilder = null;
        }

        if (fieldStack != null)
        {
            fieldStack.Clear();
            fieldStack = null;
        }
        if (entries != null)
        {
            entries.Clear();
            entries = null;
        }
        if (endnoteEntries != null)
        {
            endnoteEntries.Clear();
            endnoteEntries = null;
        }
        if (xmlReader != null)
        {
            xmlReader.Close();
            xmlReader = null;
        }
        if (entryMap != null)
        {
            entryMap.Clear();
            entryMap = null;
        }
        if (flagMap != null)
        {
            flagMap.Clear();
            flagMap = null;
        }
        if (bookmarks != null)
        {
            bookmarks.Clear();
            bookmarks = null;
        }
        if (pictures != null)
        {
            pictures.Clear();
            pictures = null;
        }
        if (nestedEntries != null)
        {
            nestedEntries.Clear();
            nestedEntries = null;
        }
        if (attributeMap != null)
        {
            attributeMap.Clear();
            attributeMap = null;
        }
        if (baseStyleNames != null)
        {
            baseStyleNames.Clear();
            baseStyleNames = null;
        }
        if (valueMap != null)
        {
            valueMap.Clear();
            valueMap = null;
        }
        if (propertyMap != null)
        {
            propertyMap.Clear();
            propertyMap = null;
        }
        if (linkStyleNames != null)
        {
            linkStyleNames.Clear();
            linkStyleNames = null;
        }

        if (indexMap != null)
        {
            indexMap.Clear();
            indexMap = null;
        }

        if (characterFormat != null)
        {
            characterFormat = null;
        }
        if (fieldStack != null)
        {
            fieldStack.Clear();
            fieldStack = null;
        }

        if (indexStack != null)
        {
            indexStack.Clear();
            indexStack = null;
        }
        if (parsePattern != null)
        {
            parsePattern = null;
        }

        if (paragraphs != null)
        {
            paragraphs.Clear();
            paragraphs = null;
        }
    }

    /// <summary>
    /// Adds the item to the paragraph first, then may also record it in the range of the innermost
    /// open field, so content between a field's start and end is tracked as part of that field.
    /// </summary>
    private void AppendParagraphItems(ParagraphBase paragraphItem, IParagraph paragraph)
    {
        paragraph.Items.Add(paragraphItem);
        // The item joins the range only when a field is open, that field is not already a field
        // range, the item is neither the field nor its owner, and the field type is not embed,
        // link or hyperlink. For example, with an open hyperlink field a text run is added only to
        // the paragraph.
        if (PeekField() != null
            && !PeekField().IsFieldRange
            && PeekField().Owner != paragraphItem
            && PeekField() != paragraphItem
            && PeekField().Type != FieldType.FieldEmbed
            && PeekField().Type != FieldType.FieldLink
            && PeekField().Type != FieldType.FieldHyperlink)
        {
            AddToRange(paragraphItem);
        }
    }

    #region Load Bypath
    /// <summary>
    /// A null or empty name is rejected before any file access.
    /// </summary>
    internal Document ImportFromPath(string fileName, Document doc)
    {
        if (fileName == null)
            throw new ArgumentOutOfRangeException("fileName");

        if (fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("fileName");
        }

        // FileMode.Open throws if the file does not exist. The using block disposes the file
        // stream when the import returns or throws.
        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            return ImportFromStream(stream, doc);
        }
    }
    #endregion

    internal Document ImportFromStream(Stream stream, Document doc)
    {
        // A new PackageContext is made for each import. Encrypted input is decrypted first, and
        // the decrypted stream, not the caller's stream, is the one loaded.
        packageContext = new PackageContext();
        if (doc.IsEncryptedStream(stream))
        {
            Stream decrypted = DecryptStream(stream, doc);
            packageContext.Load(decrypted, false);
        }
        else
        {
            packageContext.Load(stream, false);
        }
        // The document is assigned after the package has loaded but before LoadDocument, because
        // members such as GetStyleNames read it while loading.
        document = doc;
        LoadDocument(doc);
        return doc;
    }

    /// <summary>
    /// This runs the same name checks as ImportFromPath but sends the stream through the
    /// DocxPackage2 path instead of PackageContext.
    /// </summary>
    internal Document OpenDocumentFile(string fileName, Document doc)
    {
        if (fileName == null)
            throw new ArgumentOutOfRangeException("fileName");

        if (fileName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("fileName");
        }

        using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
        {
            return ProcessStreamContent(stream, doc);
        }
    }

    internal Document ProcessStreamContent(Stream stream, Document doc)
    {
        // The flag is set before the package is opened or read, so any code that checks it during
        // OpenPackage or ReadPackage sees true; this method does not reset it afterwards.
        isFormatDetectionNeeded = true;
        DocxPackage2 package = OpenPackage(stream);
        document = doc;
        // The document is assigned before ReadPackage for the same reason as in ImportFromStream:
        // reading code reaches the target through the document field.
        ReadPackage(package, doc);
        return doc;
    }

    #endregion
}
