/*
 * Opens a zip-based XPS package from a file path or a stream and turns its parts into schema
 * objects with XmlSerializer: the fixed document sequence, an optional document structure, the
 * resource part and every referenced fixed document. Load drives the chain LoadDocumentSequence,
 * InitFixedDocuments and InitFixedPages, and Documents and PageInfos are only filled once it has
 * run. The sequence is read first because finding the XPS namespace in it sets a flag that makes
 * every later deserialization apply per-type namespace overrides, and its XML declaration sets the
 * encoding later joined parts are converted with. A document split over several zip entries is
 * rebuilt by joining the text of every part that matches and cutting whatever follows the last '>'
 * before it is parsed. The class also hands out raw part streams and embedded font data whose
 * first 32 bytes are restored with a GUID key. It keeps caches of fonts, images and streams that
 * Dispose empties and releases together with the archive.
 */
using System;

using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Schema.Mc;

internal class Package : IDisposable
{
    #region Fields
    /// <summary>
    /// Used in three ways: its presence in a part's text switches on namespace overrides, it is the
    /// Namespace of every root, attribute and type override built below, and a Choice in alternate
    /// content is only taken when its Requires value equals it.
    /// </summary>
    private const string XmlNamespace = "http://schemas.microsoft.com/xps/2005/06";
    /// <summary>
    /// Archive holding every package part. Each constructor opens it and Dispose releases it, and
    /// every part lookup in this class is an index into its Parts list.
    /// </summary>
    private ZipArchive zip;
    private FixedDocumentSequence fixedDocumentSequence;
    private DocumentStructure documentStructure;
    private Stream resourceStream;
    private List<FixedDocument> fixedDocuments;
    private List<FixedPage> fixedPages;
    /// <summary>
    /// Holds one entry per PageContent over all documents, in document order and then page order.
    /// It stays null until InitFixedPages runs.
    /// </summary>
    private List<FixedPageLoad> pageLoads;
    private Dictionary<string, LanvoDex.Graphics.PdfTrueTypeFont> trueTypeFonts;
    private Dictionary<string, LanvoDex.Graphics.PdfImage> images;
    /// <summary>
    /// Matches any part path that contains a '/', then non-space characters, then ".fdseq". It is
    /// used to find the sequence part, and DeserializeObject derives a looser pattern from its text
    /// when it fails.
    /// </summary>
    private Regex r = new Regex("/\\S*\\.fdseq");
    /// <summary>
    /// Set only from the XML declaration of a sequence read through the joined-part path.
    /// DeserializeXml converts joined text to UTF-8 when this is empty or "utf-8", and to
    /// Encoding.Default for any other value.
    /// </summary>
    private string documentEncoding = string.Empty;
    /// <summary>
    /// Starts false and is only ever set to true, so once one part has been found to carry the XPS
    /// namespace, every later deserialization in this instance uses overrides.
    /// </summary>
    private bool useAttributeOverrides;
    private Dictionary<string, Stream> streams;
    /// <summary>
    /// Emptied in Dispose together with the other caches.
    /// </summary>
    internal Dictionary<string, ResourceDictionary> resourceDictionaries = new Dictionary<string, ResourceDictionary>();
    #endregion

    #region Props
    /// <summary>
    /// Gets whether the package parts are deserialized with namespace overrides.
    /// </summary>
    public bool UseFallbackSerializer
    {
        // True once DeserializeObject has found the XPS namespace in the sequence text.
        get { return this.useAttributeOverrides; }
    }

    /// <summary>
    /// Gets a <see cref="FixedDocumentSequence"/> from the package.
    /// </summary>
    /// <returns><see cref="FixedDocumentSequence"/> from the package, null otherwise.</returns>
    public FixedDocumentSequence DocumentSequence
    {
        get { return fixedDocumentSequence; }
    }

    /// <summary>
    /// Gets an array of <see cref="FixedDocument"/> objects from the package.
    /// </summary>
    /// <returns>An array of <see cref="FixedDocument"/> objects from the package.</returns>
    public FixedDocument[] Documents
    {
        get
        {
            // Throws until Load has built the list. Each call returns a new array copy, so
            // changing the array does not change the package.
            if (fixedDocuments == null)
                throw new ArgumentOutOfRangeException("Documents are not loaded.");
            return fixedDocuments.ToArray();
        }
    }

    /// <summary>
    /// Gets an array of <see cref="FixedPage"/> objects from the package.
    /// </summary>
    /// <returns>An array of <see cref="FixedPage"/> objects from the package.</returns>
    public FixedPage[] Pages
    {
        get
        {
            if (fixedPages == null)
                throw new ArgumentOutOfRangeException("Pages are not loaded.");
            return fixedPages.ToArray();
        }
    }

    /// <summary>
    /// Gets a list of <see cref="FixedPageLoad"/> objects from the package.
    /// </summary>
    /// <returns>A list of <see cref="FixedPageLoad"/> objects from the package.</returns>
    public List<FixedPageLoad> PageInfos
    {
        // Null before Load. Unlike Documents, this hands back the live list and not a copy.
        get { return pageLoads; }
    }

    /// <summary>
    /// Gets the resource stream from the package.
    /// </summary>
    public Stream GetResourceStream
    {
        get { return resourceStream; }
    }

    /// <summary>
    /// Gets a <see cref="DocumentStructure"/> object from the package.
    /// </summary>
    /// <returns>A <see cref="DocumentStructure"/>.</returns>
    public DocumentStructure Structure
    {
        get { return documentStructure; }
    }

    /// <summary>
    /// Gets a dictionary of true type fonts from the package.
    /// </summary>
    public Dictionary<string, LanvoDex.Graphics.PdfTrueTypeFont> TrueTypeFonts
    {
        get
        {
            // Created on first access, so callers can add fonts without checking for null. Images
            // and ResourceStreams below follow the same rule.
            if (trueTypeFonts == null)
                trueTypeFonts = new Dictionary<string, LanvoDex.Graphics.PdfTrueTypeFont>();

            return trueTypeFonts;
        }
    }

    /// <summary>
    /// Gets a dictionary of images from the package.
    /// </summary>
    public Dictionary<string, LanvoDex.Graphics.PdfImage> Images
    {
        get
        {
            if (images == null)
                images = new Dictionary<string, LanvoDex.Graphics.PdfImage>();

            return images;
        }
    }

    /// <summary>
    /// Gets a <see cref="Dictionary<string, Stream>"/> object from the package.
    /// </summary>
    public Dictionary<string, Stream> ResourceStreams
    {
        get
        {
            if (streams == null)
                streams = new Dictionary<string, Stream>();

            return streams;
        }
    }

    #endregion

    #region Ctors
    /// <summary>
    /// A missing file is reported as FileNotFoundException before the archive is opened.
    /// </summary>
    public Package(string path)
    {
        // Check file exists
        if (!File.Exists(path))
            throw new FileNotFoundException("File not found!");

        zip = new ZipArchive();
        zip.Open(path);
    }

    public Package(Stream stream)
    {
        if (!stream.CanRead && !stream.CanSeek)
            throw new ArgumentException("Stream must be readable and seekable");

        zip = new ZipArchive();
        zip.Open(stream, true);
    }
    #endregion

    #region Methods
    #region Public Methods
    /// <summary>
    /// Loads the document sequence, the structure and the documents of the package.
    /// </summary>
    public void Load()
    {
        // Calling Load again reads the parts once more and replaces the sequence, structure,
        // resource stream and both lists.
        LoadDocumentSequence();
    }

    #endregion

    #region Private Methods
    private void LoadDocumentSequence()
    {
        // Must come first: reading the sequence can set useAttributeOverrides and
        // documentEncoding, and the structure and document reads below depend on both. After it, a
        // part whose path contains ".struct" becomes the DocumentStructure if one exists.
        fixedDocumentSequence = (FixedDocumentSequence)this.DeserializeObject(r, typeof(FixedDocumentSequence));

        // Deserialize DocumentStructure
        if (FindPartIndex(".struct") >= 0)
            documentStructure = (DocumentStructure)this.DeserializeXml(".struct", typeof(DocumentStructure));

        // Get resource stream
        if (FindPartIndex("/Resources.xml") >= 0)
        {
            // FindPartIndex falls back to a case-insensitive substring match, so any part path
            // containing "Resources.xml" qualifies. GetPackageStream repeats the lookup and
            // returns that part's own stream, which is rewound here.
            resourceStream = GetPackageStream("/Resources.xml");
            if (resourceStream != null)
                resourceStream.Position = 0;
        }

        // Needs fixedDocumentSequence to be set, which the first line of this method ensures or
        // makes fail with an exception.
        InitFixedDocuments();
    }

    private void InitFixedDocuments()
    {
        // Deserialize FixedDocument
        FixedDocument fixedDocument;
        string filename;
        int id;
        // A fresh list on each Load, so documents from an earlier call are not kept.
        fixedDocuments = new List<FixedDocument>();
        foreach (DocumentReference documentReference in fixedDocumentSequence.DocumentReference)
        {
            // The leading '/' is trimmed so the name matches archive paths. DeserializeXml also
            // drops everything up to the last "../".
            fixedDocument = (FixedDocument)this.DeserializeXml(GetPackageFilename(documentReference.Source), typeof(FixedDocument));
            filename = documentReference.Source;
            // The document root is the source's folder. For example, "/Documents/1/FixedDoc.fdoc"
            // gives "/Documents/1". A source with no '/' after its first character, such as
            // "/Doc.fdoc", is kept whole, filename included.
            id = filename.LastIndexOf('/');
            if (id > 0)
                filename = filename.Substring(0, id);
            fixedDocument.DocumentReferenceRoot = filename;

            fixedDocuments.Add(fixedDocument);
        }

        InitFixedPages();
    }

    private void InitFixedPages()
    {
        // Collect FixedPage references
        PageContent[] pageContents;
        // Pages are not parsed here. Each FixedPageLoad only records the page's part name, the
        // FixedPage type and the root of the document that owns it.
        pageLoads = new List<FixedPageLoad>();
        foreach (FixedDocument fixedDocument in this.fixedDocuments)
        {
            pageContents = fixedDocument.PageContent;
            for (int i = 0; i < pageContents.Length; i++)
            {
                PageContent pageContent = pageContents[i];
                // The page source is only trimmed of leading slashes and is not combined with the
                // document root. The root is passed alongside it.
                pageLoads.Add(new FixedPageLoad(GetPackageFilename(pageContent.Source), typeof(FixedPage), fixedDocument.DocumentReferenceRoot));
            }
        }
    }

    /// <summary>
    /// Gets a <see cref="Stream"/> object from the package.
    /// </summary>
    /// <param name="path">A package path for the Stream.</param>
    /// <returns>A <see cref="Stream"/>.</returns>
    public Stream GetPartStream(string path)
    {
        // Returns the part's stream as it stands, with no rewind. It throws ArgumentException when
        // no part matches.
        Stream stream = GetPackageStream(path);
        return stream;
    }

    private object DeserializeObject(Regex pathPartsRegex, Type type)
    {
        // Try find part using regular expression
        object obj = null;
        // First attempt: a single part found by the archive's own regex lookup is read in full.
        // The joined-part path below is skipped.
        int id = zip.IndexOf(pathPartsRegex);
        if (id >= 0)
        {
            using (PackagePart packagePart = zip.Parts[id])
            {
                // Get document structure
                packagePart.Stream.Position = 0;
                StreamReader streamReader = new StreamReader(packagePart.Stream);
                // The whole part is read as text only to test for the namespace. The stream is
                // then rewound so the serializer reads it again from the start.
                string documentStructure = streamReader.ReadToEnd();
                // The test uses IndexOf > 0 and not >= 0. A namespace declared inside an element
                // always appears after the first character.
                if (documentStructure.IndexOf(XmlNamespace) > 0)
                    this.useAttributeOverrides = true;

                packagePart.Stream.Position = 0;
                using (TextReader textReader = new StreamReader(packagePart.Stream))
                {
                    if (this.useAttributeOverrides)
                    {
                        // Overrides are chosen by the type's simple name. For a name that
                        // GetAttributeOverrides does not list, it returns an empty set.
                        XmlAttributeOverrides overrides = this.GetAttributeOverrides(type.Name);
                        XmlSerializer xmlSerializer = new XmlSerializer(type, overrides);
                        obj = xmlSerializer.Deserialize(textReader);
                    }
                    else
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(type);
                        obj = xmlSerializer.Deserialize(textReader);
                    }
                }
                streamReader.Dispose();
            }

            return obj;
        }

        // Try again with a relaxed expression
        pathPartsRegex = new Regex(pathPartsRegex.ToString().Replace("/", "") + "$");
        id = zip.IndexOf(pathPartsRegex);
        // For the sequence type only, if nothing matches even the looser pattern, the target named
        // in the package relationships part "_rels/.rels" is used instead.
        if (id == -1 && type == typeof(FixedDocumentSequence))
            id = FindRelationshipTarget("_rels/.rels");

        if (id == -1)
            throw new ArgumentException("Not exists package part!\n" + pathPartsRegex.ToString());

        // Join all matching parts
        string data = string.Empty;
        // Starting at the found part, this appends the text of every later part that matches the
        // looser pattern, in archive order, to build one document from pieces.
        while (id != -1)
        {
            using (PackagePart packagePart = zip.Parts[id])
            {
                if (packagePart.Stream != null)
                {
                    packagePart.Stream.Position = 0;
                    StreamReader reader = new StreamReader(packagePart.Stream);
                    string str = reader.ReadToEnd();
                    data = data + (string.IsNullOrEmpty(str) ? "" : str);
                    reader.Dispose();
                    // After each piece, anything after the last '>' is cut so padding between
                    // pieces does not break the XML. If the text has no '>' at all, length is 0
                    // and data becomes empty.
                    int length = data.LastIndexOf('>') + 1;
                    if (length < data.Length)
                        data = data.Substring(0, length);
                }
            }
            id = IndexOfMatchingPart(pathPartsRegex, id + 1);
        }

        // The joined text is turned back into bytes with Encoding.Default so XmlSerializer can
        // read it from a MemoryStream.
        byte[] bytes = Encoding.Default.GetBytes(data);
        // The same namespace test as above, applied to the joined text.
        if (data.IndexOf(XmlNamespace) > 0)
            this.useAttributeOverrides = true;

        using (MemoryStream memoryStream = new MemoryStream(bytes))
        {
            if (this.useAttributeOverrides)
            {
                XmlAttributeOverrides overrides = this.GetAttributeOverrides(type.Name);
                XmlSerializer xmlSerializer = new XmlSerializer(type, overrides);
                obj = xmlSerializer.Deserialize(memoryStream);
            }
            else
            {
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                obj = xmlSerializer.Deserialize(memoryStream);
            }

            // Only the sequence's own declaration sets documentEncoding. A declaration without an
            // encoding leaves the earlier value in place.
            if (type == typeof(FixedDocumentSequence))
            {
                // GetXmlDeclarationValue parses the joined text a second time as an XmlDocument,
                // so text that XmlSerializer accepted must also load there.
                string encoding = GetXmlDeclarationValue(data, "encoding");
                if (!string.IsNullOrEmpty(encoding))
                    documentEncoding = encoding;
            }
        }
        bytes = null;
        return obj;
    }

    /// <summary>
    /// Deserializes the XML.
    /// </summary>
    /// <param name="filename">The filename.</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    internal object DeserializeXml(string filename, Type type)
    {
        // Remove relative path prefix
        int id = filename.LastIndexOf("../");
        // Everything up to and including the last "../" is dropped. For example,
        // "../Pages/1.fpage" becomes "Pages/1.fpage" and "a/../../b.xml" becomes "b.xml".
        if (id != -1)
        {
            id += 3;
            filename = filename.Substring(id);
        }

        object obj = null;
        // Uses the same exact-then-substring lookup as FindPartIndex. It throws ArgumentException
        // when nothing matches.
        id = FindPartIndex(filename);
        if (id == -1)
            throw new ArgumentException("Not exists package part!\n" + filename);

        using (PackagePart packagePart = zip.Parts[id])
        {
            // A non-.xaml part with a stream is deserialized on its own. A .xaml part, or a part
            // with no stream, goes to the join loop below.
            if (System.IO.Path.GetExtension(packagePart.Path) != ".xaml" && packagePart.Stream != null)
            {
                // Get file data
                byte[] bs = (packagePart.Stream as MemoryStream).ToArray();
                StreamReader streamReader = new StreamReader(new MemoryStream(bs));
                string str = streamReader.ReadToEnd();
                streamReader.Dispose();

                // Check if its AlternateContent:
                if (str.StartsWith("<mc:AlternateContent"))
                {
                    obj = DeserializeAlternateContent(bs, type);
                    // When no Choice or Fallback holds an item of the wanted type, the same part
                    // is deserialized in the normal way below.
                    if (obj != null)
                        return obj;
                }

                // Rewound because earlier reads may have left the part stream at its end.
                packagePart.Stream.Position = 0;
                using (TextReader textReader = new StreamReader(packagePart.Stream))
                {
                    if (this.useAttributeOverrides)
                    {
                        XmlAttributeOverrides overrides = this.GetAttributeOverrides(type.Name);
                        XmlSerializer xmlSerializer = new XmlSerializer(type, overrides);
                        obj = xmlSerializer.Deserialize(textReader);
                    }
                    else
                    {
                        XmlSerializer xmlSerializer = new XmlSerializer(type);
                        obj = xmlSerializer.Deserialize(textReader);
                    }
                }
                return obj;
            }

            // Join all parts of the same name
            string documentStructure = string.Empty;
            // Every part from the found index on whose path contains filename is appended, with
            // empty parts skipped. Unlike the other join loops, the text after the last '>' is cut
            // once, after joining.
            while (id != -1)
            {
                using (PackagePart part = zip.GetPart(id))
                {
                    if (part.Stream != null && part.Length != 0)
                    {
                        part.Stream.Position = 0;
                        StreamReader reader = new StreamReader(part.Stream);
                        documentStructure += reader.ReadToEnd();
                        reader.Dispose();
                    }
                    // The next index comes from IndexOfPart. Its substring fallback can also pick
                    // up parts whose longer paths contain this name.
                    id = IndexOfPart(filename, id + 1);
                }
            }

            int length = documentStructure.LastIndexOf('>') + 1;
            if (length < documentStructure.Length)
                documentStructure = documentStructure.Substring(0, length);

            byte[] bytes;
            // Code page 65001 is UTF-8. Any other declared encoding falls back to Encoding.Default
            // rather than the named encoding.
            if (string.IsNullOrEmpty(documentEncoding) || documentEncoding.ToLower() == "utf-8")
                bytes = Encoding.GetEncoding(65001).GetBytes(documentStructure);
            else
                bytes = Encoding.Default.GetBytes(documentStructure);

            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                if (this.useAttributeOverrides)
                {
                    XmlAttributeOverrides overrides = this.GetAttributeOverrides(type.Name);
                    XmlSerializer xmlSerializer = new XmlSerializer(type, overrides);
                    obj = xmlSerializer.Deserialize(memoryStream);
                }
                else
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(type);
                    obj = xmlSerializer.Deserialize(memoryStream);
                }
            }
            bytes = null;
            return obj;
        }
    }

    /// <summary>
    /// Gets a value of the XML declaration.
    /// </summary>
    /// <param name="xml">The XML text.</param>
    /// <param name="name">The name of the declaration value.</param>
    /// <returns></returns>
    private string GetXmlDeclarationValue(string xml, string name)
    {
        // With XmlResolver null, no external DTDs or entities are fetched while loading. LoadXml
        // throws on text that is not well-formed.
        XmlDocument document = new XmlDocument();
        document.XmlResolver = null;
        document.LoadXml(xml);
        string result = string.Empty;
        // Only a declaration that is the document's first node counts. Text without one, or any
        // name other than "encoding" or "version", gives an empty string.
        XmlDeclaration declaration = document.FirstChild as XmlDeclaration;
        if (declaration != null)
        {
            switch (name)
            {
                case "encoding":
                    result = declaration.Encoding;
                    break;
                case "version":
                    result = declaration.Version;
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// Gets the index of the part a relationship part points to.
    /// </summary>
    /// <param name="path">The path of the relationship part.</param>
    /// <returns></returns>
    private int FindRelationshipTarget(string path)
    {
        // Returns -1 when the relationships part is missing, when it has no stream, or when it
        // holds no relationship.
        int result = -1;
        int id = zip.IndexOf(path);
        if (id == -1)
            return result;

        using (PackagePart packagePart = zip.Parts[id])
        {
            if (packagePart.Stream != null)
            {
                // Get relationship
                packagePart.Stream.Position = 0;
                Relationship relationship = null;
                using (TextReader textReader = new StreamReader(packagePart.Stream))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Relationships));
                    // Only the single Relationship value of the deserialized Relationships is
                    // used. This serializer gets no overrides.
                    relationship = (xmlSerializer.Deserialize(textReader) as Relationships).Relationship;
                }

                if (relationship != null)
                {
                    // All leading slashes are trimmed from the target. For example,
                    // "/FixedDocSeq.fdseq" is looked up as "FixedDocSeq.fdseq".
                    string filename = relationship.Target.TrimStart(new char[1] { '/' });
                    result = zip.IndexOf(filename);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Deserializes an object from alternate content.
    /// </summary>
    /// <param name="data">The part data.</param>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    private object DeserializeAlternateContent(byte[] data, Type type)
    {
        // o1 holds the chosen item. flag makes the loop skip the remaining items once one has been
        // taken.
        object o1 = null;
        bool flag = false;
        using (MemoryStream memoryStream = new MemoryStream(data))
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AlternateContent));
            AlternateContent alternateContent = xmlSerializer.Deserialize(memoryStream) as AlternateContent;
            if (alternateContent != null)
            {
                object[] obj = alternateContent.Items;
                // Items are scanned in document order, so whichever comes first wins: a matching
                // Choice or a matching Fallback. Matching uses exact type equality, so a subclass
                // of type is not taken.
                for (int i = 0; i < obj.Length; i++)
                {
                    object o = obj[i];
                    if (flag)
                        continue;

                    if (o is Choice)
                    {
                        Choice choice = o as Choice;
                        // Choices that require anything other than the XPS namespace are ignored
                        // entirely.
                        if (choice.Requires == XmlNamespace)
                        {
                            for (int j = 0; j < choice.Items.Length; j++)
                            {
                                if (choice.Items[j].GetType() == type)
                                {
                                    o1 = choice.Items[j];
                                    flag = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (o is Fallback)
                    {
                        Fallback fallback = (o as Fallback);
                        for (int j = 0; j < fallback.Items.Length; j++)
                        {
                            if (fallback.Items[j].GetType() == type)
                            {
                                o1 = fallback.Items[j];
                                flag = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Null when nothing matched, which tells DeserializeXml to fall back to normal
        // deserialization.
        return o1;
    }

    #endregion

    /// <summary>
    /// Gets the package filename.
    /// </summary>
    /// <param name="filename">The filename.</param>
    /// <returns></returns>
    private string GetPackageFilename(string filename)
    {
        // Removes every leading slash, not just one. For example, "//a/b" becomes "a/b".
        return filename.TrimStart(new char[] { '/' });
    }

    /// <summary>
    /// Gets the index of package parts.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns></returns>
    public int FindPartIndex(string path)
    {
        // Searches from the first part, so the first part that matches wins.
        return IndexOfPart(path, 0);
    }

    /// <summary>
    /// Gets the index of package parts.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="fromIndex">Index of from.</param>
    /// <returns></returns>
    internal int IndexOfPart(string path, int fromIndex)
    {
        // A null or empty path gives -1 without touching the archive.
        if (string.IsNullOrEmpty(path))
            return -1;

        // The archive's own lookup is used only if it lands at or after fromIndex. Otherwise the
        // parts from fromIndex on are scanned for a path that contains the trimmed path, ignoring
        // case. For example, ".struct" matches the first path containing ".struct".
        int id = zip.IndexOf(path);
        if (id != -1 && id >= fromIndex)
            return id;

        path = GetPackageFilename(path);
        for (int i = fromIndex; i < zip.Parts.Count; i++)
            if (zip.Parts[i].Path != null && zip.Parts[i].Path.IndexOf(path, StringComparison.OrdinalIgnoreCase) >= 0)
                return i;

        return -1;
    }

    /// <summary>
    /// Gets the index of package parts.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <param name="fromIndex">Index of from.</param>
    /// <returns></returns>
    internal int IndexOfMatchingPart(Regex path, int fromIndex)
    {
        if (path == null)
            return -1;

        // Regex version of the scan. Parts with a null path are skipped, and a null pattern gives
        // -1.
        for (int i = fromIndex; i < zip.Parts.Count; i++)
            if (zip.Parts[i].Path != null && path.IsMatch(zip.Parts[i].Path))
                return i;

        return -1;
    }

    /// <summary>
    /// Gets the package stream.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns></returns>
    private Stream GetPackageStream(string path)
    {
        // Get package part stream
        int id = this.FindPartIndex(path);
        // Throws rather than returning null, so callers only receive null when the found part's
        // own stream is null.
        if (id == -1)
            throw new ArgumentException("Not found path!\n" + path);

        // Returns the part's stream reference, not a copy, and leaves its position as it was.
        return zip.Parts[id].Stream;
    }

    #region GetFontData

    /// <summary>
    ///  Gets the data of a package part.
    /// </summary>
    /// <param name="filename">A part filename with path.</param>
    /// <returns>Stream for demand filename.</returns>
    public Stream GetPartData(string filename)
    {
        // Receives the restored font bytes in the .odttf branch.
        Stream stream = new MemoryStream();

        if (filename.StartsWith("/")) filename = filename.Substring(3);

        int id = FindPartIndex(filename);
        if (filename.Split(new char[] { '.' })[1].ToLower() == "odttf")
        {
            // The text between the last '/' and the last '.' must parse as a GUID, or new Guid
            // throws FormatException. Formatting it with "N" gives 32 hex digits with no hyphens,
            // which DecryptFontStream reads as 16 key bytes.
            int length = filename.LastIndexOf('/') + 1;
            int idLength = filename.LastIndexOf('.') - length;
            string name = filename.Substring(length, idLength);
            Guid guid = new Guid(name);
            name = guid.ToString("N");
            Stream fontStream = zip.Parts[id].Stream;
            fontStream.Position = 0;
            DecryptFontStream(fontStream, stream, name);
            // The stream is left at its end after the writes, so a reader has to rewind it first.
            return stream;
        }
        else
        {
            // For any other part, the bytes are copied into a new MemoryStream positioned at 0.
            // The caller gets its own buffer, separate from the part stream.
            Stream result = zip.Parts[id].Stream;
            result.Position = 0;
            int count = (int)result.Length;
            byte[] buffer = new byte[count];
            result.Read(buffer, 0, count);
            return new MemoryStream(buffer);
        }
    }

    /// <summary>
    /// Gets a font style from a font package part.
    /// </summary>
    /// <param name="filename">A package path including font filename.</param>
    /// <returns></returns>
    public System.Drawing.FontStyle ReadFontStyle(string filename)
    {
        // Regular is returned unless the font's style flags report bold or italic.
        System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
        using (MemoryStream stream = new MemoryStream())
        {
            // Get resources strings
            int id = FindPartIndex(filename);
            int length = filename.LastIndexOf('/') + 1;
            int idLength = filename.LastIndexOf('.') - length;
            // The key is derived from the part's file name exactly as in GetPartData, so the same
            // GUID naming rule applies here.
            string name = filename.Substring(length, idLength);
            Guid guid = new Guid(name);
            name = guid.ToString("N");
            Stream fontStream = zip.Parts[id].Stream;
            fontStream.Position = 0;
            DecryptFontStream(fontStream, stream, name);
            using (BinaryReader br = new BinaryReader(stream))
            {
                FontMetrics o = new FontMetrics(br);
                // Both flags are tested first so a bold italic font is not reported as only Bold.
                // ReadStyleFlags is called again for each test.
                if (o.ReadStyleFlags().IsBold() && o.ReadStyleFlags().IsItalic())
                    result = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
                // Bold
                else if (o.ReadStyleFlags().IsBold())
                    result = System.Drawing.FontStyle.Bold;
                // Italic
                else if (o.ReadStyleFlags().IsItalic())
                    result = System.Drawing.FontStyle.Italic;
            }
        }
        return result;
    }

    /// <summary>
    /// Decrypts the font stream.
    /// </summary>
    /// <param name="input">The input.</param>
    /// <param name="output">The output.</param>
    /// <param name="guidString">The guid string.</param>
    private void DecryptFontStream(Stream input, Stream output, string guidString)
    {
        // The key is 16 bytes, each parsed from two hex characters. guidString must therefore hold
        // at least 32 hex characters.
        byte[] index = new byte[16];
        for (int i = 0; i < index.Length; i++)
        {
            index[i] = Convert.ToByte(guidString.Substring(i * 2, 2), 16);
        }

        // Get first 32 bytes from input stream
        byte[] buffer = new byte[32];
        // Only the first 32 bytes of the part are changed. The loop below restores them.
        input.Read(buffer, 0, 32);

        // Decrypt first 32 bytes of the input stream using guid as a 
        // byte array
        for (int i = 0; i < 32; i++)
        {
            // The key is applied in reverse: byte i is XORed with key[15 - i % 16]. So byte 0 uses
            // key byte 15, byte 15 uses key byte 0, and byte 16 starts again at key byte 15. XOR
            // is its own inverse, so the same step also reverses itself.
            int iIndex = index.Length - (i % index.Length) - 1;
            buffer[i] = (byte)(buffer[i] ^ index[iIndex]);
        }
        output.Write(buffer, 0, 32);

        // Copy the remaining data
        buffer = new byte[4096];
        int read;
        // The rest of the font is copied unchanged in 4096-byte chunks, starting where the 32-byte
        // read stopped.
        while ((read = input.Read(buffer, 0, 4096)) > 0)
        {
            output.Write(buffer, 0, read);
        }

        buffer = null;
        index = null;
    }
    #endregion

    /// <summary>
    /// Opens a package part; parts of the same name are joined.
    /// </summary>
    /// <param name="filename">The filename.</param>
    /// <returns></returns>
    public Stream OpenPart(string filename)
    {
        // Get file data
        int id = this.FindPartIndex(filename);
        // Throws a plain Exception here, while GetPackageStream throws ArgumentException for the
        // same case.
        if (id == -1)
            throw new Exception("Not found path!");

        // Any part whose path does not contain ".xaml" is returned directly as its own shared
        // stream, rewound to 0.
        if (zip.Parts[id].Path.IndexOf(".xaml") < 0)
        {
            Stream result = zip.Parts[id].Stream;
            result.Position = 0;
            return result;
        }

        string str = string.Empty;
        // .xaml pieces are joined as in DeserializeObject, cutting the text after the last '>'
        // after each piece. Any later part whose path contains filename is appended.
        while (id != -1)
        {
            PackagePart package = zip.Parts[id];
            package.Stream.Position = 0;
            StreamReader reader = new StreamReader(package.Stream);
            string input = reader.ReadToEnd();
            str = str + (string.IsNullOrEmpty(input) ? "" : input);
            int length = str.LastIndexOf('>') + 1;
            if (length < str.Length)
                str = str.Substring(0, length);

            id = IndexOfPart(filename, id + 1);
        }

        // The result is a new MemoryStream at position 0, built with Encoding.Default and
        // independent of the part streams.
        byte[] buffer = Encoding.Default.GetBytes(str);
        MemoryStream memoryStream1 = new MemoryStream(buffer);
        buffer = null;
        return memoryStream1;
    }
    #endregion

    /// <summary>
    /// Gets the XML attribute overrides.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <returns></returns>
    internal XmlAttributeOverrides GetAttributeOverrides(string type)
    {
        // Switches on the simple type name with no namespace. A name not listed gets an empty
        // override set, so the serializer keeps the attributes declared on the types.
        switch (type)
        {
            case "FixedDocumentSequence":
                return this.GetFixedDocumentSequenceAttributeOverride();
            case "DocumentStructure":
                return this.GetDocumentStructureAttributeOverride();
            case "FixedDocument":
                return this.GetFixedDocumentAttributeOverride();
            case "FixedPage":
                return this.GetFixedPageAttributeOverride();
            case "ResourceDictionary":
                return this.GetResourceDictionaryAttributeOverride();
            default:
                break;
        }
        return new XmlAttributeOverrides();
    }

    /// <summary>
    /// Gets the resource dictionary attribute override.
    /// </summary>
    /// <returns></returns>
    private XmlAttributeOverrides GetResourceDictionaryAttributeOverride()
    {
        // Add ResourceDictionary types as root.
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        // One XmlAttributes instance, carrying an XmlRoot with the XPS namespace, is shared by
        // every listed type. That lets each of them be read as a namespaced root element.
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttr = new XmlRootAttribute();
        xmlRootAttr.Namespace = XmlNamespace;
        attributes.XmlRoot = xmlRootAttr;
        overrides.Add(typeof(ResourceDictionary), attributes);
        overrides.Add(typeof(Canvas), attributes);
        overrides.Add(typeof(Glyphs), attributes);
        overrides.Add(typeof(ImageBrush), attributes);
        overrides.Add(typeof(LinearGradientBrush), attributes);
        overrides.Add(typeof(MatrixTransform), attributes);
        overrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), attributes);
        overrides.Add(typeof(PathGeometry), attributes);
        overrides.Add(typeof(RadialGradientBrush), attributes);
        overrides.Add(typeof(SolidColorBrush), attributes);
        overrides.Add(typeof(VisualBrush), attributes);

        // Add element types as attribute.
        attributes = new XmlAttributes();
        // Second set: each Add(type, member, ...) targets the member with that name on that type,
        // for example the member PathGeometry of type PathGeometry. It maps that member to an XML
        // attribute in the XPS namespace.
        XmlAttributeAttribute xmlAttrAttr = new XmlAttributeAttribute();
        xmlAttrAttr.Namespace = XmlNamespace;
        attributes.XmlAttribute = xmlAttrAttr;
        overrides.Add(typeof(PathGeometry), "PathGeometry", attributes);
        overrides.Add(typeof(Canvas), "Canvas", attributes);
        overrides.Add(typeof(Glyphs), "Glyphs", attributes);
        overrides.Add(typeof(ImageBrush), "ImageBrush", attributes);
        overrides.Add(typeof(LinearGradientBrush), "LinearGradientBrush", attributes);
        overrides.Add(typeof(MatrixTransform), "MatrixTransform", attributes);
        overrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), "Path", attributes);
        overrides.Add(typeof(RadialGradientBrush), "RadialGradientBrush", attributes);
        overrides.Add(typeof(SolidColorBrush), "SolidColorBrush", attributes);
        overrides.Add(typeof(VisualBrush), "VisualBrush", attributes);

        return overrides;
    }

    /// <summary>
    /// Gets the document structure attribute override.
    /// </summary>
    /// <returns></returns>
    private XmlAttributeOverrides GetDocumentStructureAttributeOverride()
    {
        // Add DocumentStructure types as root.
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        // Gives the structure, outline and story types a namespaced root so a namespaced .struct
        // part can be read.
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttr = new XmlRootAttribute();
        xmlRootAttr.Namespace = XmlNamespace;
        attributes.XmlRoot = xmlRootAttr;
        overrides.Add(typeof(DocumentStructure), attributes);
        overrides.Add(typeof(Outline), attributes);
        overrides.Add(typeof(DocumentOutline), attributes);
        overrides.Add(typeof(OutlineEntry), attributes);
        overrides.Add(typeof(Story), attributes);
        overrides.Add(typeof(StoryFragmentReference), attributes);
        return overrides;
    }


    /// <summary>
    /// Gets the fixed page attribute override.
    /// </summary>
    /// <returns></returns>
    private XmlAttributeOverrides GetFixedPageAttributeOverride()
    {
        // Add FixedPage types as root.
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        // Every type that can appear in a fixed page gets a namespaced root. This includes the
        // base Transform, Geometry, Brush and Visual types as well as their concrete kinds.
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttr = new XmlRootAttribute();
        xmlRootAttr.Namespace = XmlNamespace;
        attributes.XmlRoot = xmlRootAttr;
        overrides.Add(typeof(FixedPage), attributes);
        overrides.Add(typeof(Resources), attributes);
        overrides.Add(typeof(ResourceDictionary), attributes);
        overrides.Add(typeof(Canvas), attributes);
        overrides.Add(typeof(Transform), attributes);
        overrides.Add(typeof(MatrixTransform), attributes);
        overrides.Add(typeof(Geometry), attributes);
        overrides.Add(typeof(PathGeometry), attributes);
        overrides.Add(typeof(PathFigure), attributes);
        overrides.Add(typeof(ArcSegment), attributes);
        overrides.Add(typeof(PolyBezierSegment), attributes);
        overrides.Add(typeof(PolyLineSegment), attributes);
        overrides.Add(typeof(PolyQuadraticBezierSegment), attributes);
        overrides.Add(typeof(Brush), attributes);
        overrides.Add(typeof(ImageBrush), attributes);
        overrides.Add(typeof(LinearGradientBrush), attributes);
        overrides.Add(typeof(GradientStop), attributes);
        overrides.Add(typeof(RadialGradientBrush), attributes);
        overrides.Add(typeof(SolidColorBrush), attributes);
        overrides.Add(typeof(VisualBrush), attributes);
        overrides.Add(typeof(Visual), attributes);
        overrides.Add(typeof(Glyphs), attributes);
        overrides.Add(typeof(LanvoDex.Exporting.XPS.Schema.Path), attributes);

        attributes = new XmlAttributes();
        XmlTypeAttribute xmlTypeAttr = new XmlTypeAttribute();
        xmlTypeAttr.Namespace = XmlNamespace;
        // The enum types get an XmlType override with the namespace instead of an XmlRoot
        // override.
        attributes.XmlType = xmlTypeAttr;
        overrides.Add(typeof(SweepDirection), attributes);
        overrides.Add(typeof(FillRule), attributes);
        overrides.Add(typeof(TileMode), attributes);
        overrides.Add(typeof(ViewUnits), attributes);
        overrides.Add(typeof(ClrIntMode), attributes);
        overrides.Add(typeof(SpreadMethod), attributes);
        overrides.Add(typeof(MappingMode), attributes);
        overrides.Add(typeof(EdgeMode), attributes);
        overrides.Add(typeof(StyleSimulations), attributes);
        overrides.Add(typeof(DashCap), attributes);
        overrides.Add(typeof(LineCap), attributes);
        overrides.Add(typeof(LineJoin), attributes);

        return overrides;
    }

    /// <summary>
    /// Gets the fixed document attribute override.
    /// </summary>
    /// <returns></returns>
    private XmlAttributeOverrides GetFixedDocumentAttributeOverride()
    {
        // Add FixedDocument type as root.
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        // Covers the document root and the page and link entries it contains.
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttr = new XmlRootAttribute();
        xmlRootAttr.Namespace = XmlNamespace;
        attributes.XmlRoot = xmlRootAttr;
        overrides.Add(typeof(FixedDocument), attributes);
        overrides.Add(typeof(PageContent), attributes);
        overrides.Add(typeof(LinkTarget), attributes);
        return overrides;
    }

    /// <summary>
    /// Gets the fixed document sequence attribute override.
    /// </summary>
    /// <returns></returns>
    private XmlAttributeOverrides GetFixedDocumentSequenceAttributeOverride()
    {
        // Add FixedDocumentSequence type as root.
        XmlAttributeOverrides overrides = new XmlAttributeOverrides();
        // Covers the sequence root and its document references, the only two types the sequence
        // part needs.
        XmlAttributes attributes = new XmlAttributes();
        XmlRootAttribute xmlRootAttr = new XmlRootAttribute();
        xmlRootAttr.Namespace = XmlNamespace;
        attributes.XmlRoot = xmlRootAttr;
        overrides.Add(typeof(FixedDocumentSequence), attributes);
        overrides.Add(typeof(DocumentReference), attributes);
        return overrides;
    }

    #region IDisposable Members
    public void Dispose()
    {
        // The archive is released first. The cached collections are then emptied or released one
        // by one.
        zip.Dispose();
        fixedDocumentSequence = null;

        if (fixedDocuments != null)
            fixedDocuments.Clear();

        if (fixedPages != null)
            fixedPages.Clear();

        // Resources
        resourceDictionaries.Clear();

        if (trueTypeFonts != null)
            trueTypeFonts.Clear();

        if (images != null)
        {
            // Images
            List<LanvoDex.Graphics.PdfBitmap> pdfBitmaps = new List<LanvoDex.Graphics.PdfBitmap>();
            foreach (var item in images.Values)
            {
                if (item is LanvoDex.Graphics.PdfBitmap)
                    pdfBitmaps.Add(item as LanvoDex.Graphics.PdfBitmap);
            }
            images.Clear();

            foreach (var item in pdfBitmaps)
            {
                item.Dispose();
            }

            pdfBitmaps.Clear();
        }

        if (streams != null)
        {
            // Streams
            foreach (var item in streams.Values)
            {
                // Every cached stream is closed before the dictionary is emptied.
                item.Close();
            }
            streams.Clear();
        }

        // resourceStream was taken from an archive part. It is disposed here in addition to the
        // archive.
        if (resourceStream != null)
            resourceStream.Dispose();
    }
    #endregion
}
