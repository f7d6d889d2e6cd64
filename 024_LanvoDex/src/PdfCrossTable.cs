/*
 * Writes the cross-reference data of a PDF document and resolves indirect references while the
 * document is read. On the reading side, ResolveReference turns references into objects through a
 * CrossReferenceTable, registers them in the document's object table and, for encrypted documents,
 * decrypts them while a stack of references in progress supplies the object number. Write drives
 * saving: it writes the header, resets per-save state, writes objects through WriteObject, flushes
 * any packed archives, then emits either a cross-reference stream or a classic section list with a
 * trailer, followed by the start pointer. The entries dictionary, maxGeneration, objectCount and
 * the archive list are shared state that this sequence fills and then reads, in that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.IO;
using LanvoDex.Security;

internal partial class PdfCrossTable : IDisposable
{
    /// <summary>
    /// One row of cross-reference data, stored in entries under its object number. Normal and free
    /// rows carry a byte offset and a generation. Packed rows keep the archive they were placed in
    /// and the owning table, so they can resolve their numbers later.
    /// </summary>
    public class XrefEntry
    {
        /// <summary>
        /// Creates a normal row. The reference supplies the object number (FirstValue) and the
        /// generation (SecondValue). Throws when the reference is null.
        /// </summary>
        public XrefEntry(long offset, OptionalContentMembership reference)
        {
            if (reference == null)
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));

            this.offset = offset;
            this.Generation = reference.SecondValue;
            this.objectNumber = reference.FirstValue;
            this.EntryType = CrossReferenceTable.ObjectType.Normal;
        }

        /// <summary>
        /// Chains to the normal constructor, so a null reference already throws there, then
        /// switches the type to Free when isFree is set. Write uses this for row 0 with generation
        /// -1.
        /// </summary>
        public XrefEntry(long offset, OptionalContentMembership reference, bool isFree)
            : this(offset, reference)
        {
            if (reference == null)
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));

            EntryType = isFree ? CrossReferenceTable.ObjectType.Free : CrossReferenceTable.ObjectType.Normal;
        }

        /// <summary>
        /// Creates a packed row. Here offset holds the reference's object number rather than a byte
        /// position, and Generation is left at 0. The archive and table are kept so that Offset and
        /// ResolvedObjectNumber can query them later.
        /// </summary>
        public XrefEntry(PdfCrossTable crossTable, PdfFileWriter archive, OptionalContentMembership reference)
        {
            this.crossTable = crossTable;
            this.archive = archive;
            this.offset = reference.FirstValue;
            this.EntryType = CrossReferenceTable.ObjectType.Packed;
        }

        #region Properties
        /// <summary>
        /// Returns objectNumber. Packed rows start with objectNumber at 0, so the first read asks
        /// the owning table for the archive's reference and caches its object number, and later
        /// reads return the cached value. Other rows return the number set in the constructor.
        /// </summary>
        internal long Offset
        {
            get
            {
                // A nonzero cached number or a missing archive ends the lookup. A normal row for
                // object 0 therefore returns 0 here.
                if (objectNumber != 0L || archive == null)
                    return objectNumber;

                objectNumber = crossTable.GetReference(archive).FirstValue;

                return objectNumber;
            }
        }

        /// <summary>
        /// For packed rows, asks the archive to map the stored object number through
        /// LookupObjectIndex. For other rows, returns the byte offset given at construction. The
        /// xref writers print this as the offset of normal rows and as the third field of packed
        /// rows.
        /// </summary>
        internal long ResolvedObjectNumber
        {
            get
            {
                return archive != null ? archive.LookupObjectIndex(offset) : offset;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Byte position for normal and free rows, object number for packed rows.
        /// </summary>
        private long offset;
        /// <summary>
        /// Object number for normal and free rows. For packed rows it is the archive's cached
        /// object number, 0 until Offset first resolves it.
        /// </summary>
        private long objectNumber;
        public int Generation;
        private PdfFileWriter archive;
        public CrossReferenceTable.ObjectType EntryType;
        private PdfCrossTable crossTable;
        #endregion
    }

    /// <summary>
    /// Pairs an archive with the reference it will be written under. Reference stays null until
    /// GetArchiveReference or WriteArchives assigns one, and both of them store the number back
    /// here so they agree.
    /// </summary>
    internal class PackedEntry
    {
        public PackedEntry(OptionalContentMembership reference, PdfFileWriter objectStream)
        {
            this.Reference = reference;
            this.ObjectStream = objectStream;
        }

        public OptionalContentMembership Reference;
        public PdfFileWriter ObjectStream;
    }

    #region Constructors

    /// <summary>
    /// Opens the table for a loaded document. The document's object table is read before the stream
    /// is checked, and the CrossReferenceTable is built over the stream with this instance passed
    /// in.
    /// </summary>
    public PdfCrossTable(Stream stream, PdfDocumentBase document)
    {
        this.document = document;
        this.objects = this.document.PdfObjects;
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 11));
        }
        this.stream = stream;
        this.crossReference = new CrossReferenceTable(stream, this);
    }

    /// <summary>
    /// Table for a new document. It has no CrossReferenceTable, so Trailer stays null, Catalog
    /// creates a fresh ContentStream, and XrefOffset starts from a count of 0.
    /// </summary>
    public PdfCrossTable()
    {
    }

    /// <summary>
    /// Rebuild-mode table. Object numbers are drawn from nextObjectNumber, and LookupReference
    /// renumbers every reference through MapReference. The given page tree is used in place of a
    /// lookup from Catalog.
    /// </summary>
    internal PdfCrossTable(int nextObjectNumber, PdfDictionary pageTree)
        : this()
    {
        this.nextObjectNumber = nextObjectNumber;
        this.rebuild = true;
        this.pageTree = pageTree;
    }
    #endregion

    /// <summary>
    /// Runs only when Dispose did not suppress finalization. ReleaseResources receives false here.
    /// </summary>
    ~PdfCrossTable()
    {
        ReleaseResources(false);
    }

    #region Fields
    private CrossReferenceTable crossReference;
    private PdfDictionary trailer;
    private Stream stream;
    /// <summary>
    /// Backing value of XrefOffset, the next object number to hand out. 0 means the getter has not
    /// computed it yet.
    /// </summary>
    private int objectCount;
    private bool disposed;
    /// <summary>
    /// Dictionary behind the Catalog property, created lazily. It is the dictionary that
    /// WriteTrailer and CreateXrefStream emit.
    /// </summary>
    private IStatusHolder catalog;
    private PdfDocumentBase document;
    /// <summary>
    /// Set by the rebuild constructor and by MarkIncremental. When set, all objects are written and
    /// all references are renumbered.
    /// </summary>
    private bool rebuild;
    /// <summary>
    /// Largest generation recorded by the Add*Entry methods. It sizes the third field of xref
    /// stream rows.
    /// </summary>
    private long maxGeneration;
    /// <summary>
    /// Archive currently being filled by WriteToArchive. It is reset to null once it holds 100
    /// objects, or when WriteObject writes it directly.
    /// </summary>
    private PdfFileWriter currentArchive;
    /// <summary>
    /// Maps source references to the numbers they get in the current save. It is cleared at the
    /// start of Write, and again in WriteObjects when rebuilding.
    /// </summary>
    private Dictionary<OptionalContentMembership, OptionalContentMembership> referenceMap;
    /// <summary>
    /// Next number for unregistered objects in rebuild mode. A value of 0 or less means the table
    /// count is used instead.
    /// </summary>
    private int nextObjectNumber;
    private List<PackedEntry> archives;
    private PdfDictionary pageTree;
    private PdfObjectTable objects;
    private bool isResolving;
    private Dictionary<IStatusHolder, object> attributes;
    /// <summary>
    /// Rows keyed by object number. Write clears them, the Add*Entry methods fill them, and
    /// GetNextSection and the row writers read them back.
    /// </summary>
    private Dictionary<long, XrefEntry> entries = new Dictionary<long, XrefEntry>();
    /// <summary>
    /// References currently being resolved. Nested resolutions push on top, and DecryptString reads
    /// the top entry's object number.
    /// </summary>
    private Stack<OptionalContentMembership> referenceStack = new Stack<OptionalContentMembership>();
    #endregion

    #region Properties

    /// <summary>
    /// Set to true by PageTree during its catalog lookup and reset to false after every PageTree
    /// read.
    /// </summary>
    internal bool IsResolving
    {
        get { return this.isResolving; }
        set { this.isResolving = value; }
    }

    /// <summary>
    /// Resolved once from the CrossReferenceTable's Catalog and cached. It stays null for tables
    /// without a stream. Write reads the field directly, so its incremental-update check only
    /// applies after this getter has run once.
    /// </summary>
    public PdfDictionary Trailer
    {
        get
        {
            if (crossReference != null && trailer == null)
            {
                this.trailer = UnwrapReference(this.crossReference.Catalog) as PdfDictionary;
            }
            return trailer;
        }
    }

    internal Stream XrefStream
    {
        get { return this.crossReference.SourceStream; }
    }

    /// <summary>
    /// Returns the current XrefOffset and advances it by one. A count of 0 is first raised to 1, so
    /// number 0, which Write fills with the free head row, is never handed out. Example: with
    /// XrefOffset at 5 the call returns 5 and leaves 6.
    /// </summary>
    internal int AllocateObjectNumber
    {
        get
        {
            if (XrefOffset == 0)
            {
                XrefOffset = XrefOffset + 1;
            }
            int number;
            XrefOffset = (number = XrefOffset) + 1;
            return number;
        }
    }

    internal CrossReferenceTable XrefTable
    {
        get { return this.crossReference; }
    }

    /// <summary>
    /// When objectCount is 0, reads a numeric trailer entry from the cross-reference table, or uses
    /// 0 when there is no table. A value not above the table's EntryCount is raised to EntryCount +
    /// 1. Example: a stored 10 with 12 parsed entries gives 13. The result is cached until set
    /// again.
    /// </summary>
    internal int XrefOffset
    {
        get
        {
            if (this.objectCount == 0)
            {
                IStatusHolder size = null;
                if (this.crossReference != null)
                {
                    size = this.crossReference.Trailer.ᜈ(PdfNamedAction.DecodeString("", 11));
                }
                NumericPrimitive number = size == null
                    ? new NumericPrimitive(0)
                    : UnwrapReference(size) as NumericPrimitive;
                this.objectCount = number.IntValue;
                if (this.crossReference != null && this.objectCount <= this.crossReference.EntryCount)
                {
                    this.objectCount = (int)this.crossReference.EntryCount + 1;
                }
            }
            return this.objectCount;
        }
        set
        {
            // Zero is rejected because 0 is the marker that makes the getter recompute.
            if (value == 0)
            {
                throw new ArgumentException(PdfNamedAction.DecodeString("", 7), PdfNamedAction.DecodeString("", 7));
            }
            this.objectCount = value;
        }
    }

    internal PdfDocumentBase Document
    {
        get { return this.document; }
        // The cached object table is refreshed together with the document, so ObjectCollection
        // follows the new document.
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
            }
            document = value;
            this.objects = this.document.PdfObjects;
        }
    }

    internal PdfObjectTable ObjectCollection
    {
        get { return this.objects; }
    }

    /// <summary>
    /// Lazily takes the parsed trailer, or a new ContentStream when no table was loaded. On every
    /// read it removes one named key before returning, so the key never survives into the written
    /// trailer.
    /// </summary>
    internal PdfDictionary Catalog
    {
        get
        {
            if (this.catalog == null)
            {
                this.catalog = this.crossReference == null ? new ContentStream() : this.crossReference.Trailer;
            }

            if ((this.catalog as PdfDictionary).HasName(PdfNamedAction.DecodeString("", 19)))
            {
                (this.catalog as PdfDictionary).RemoveKey(new PdfName(PdfNamedAction.DecodeString("", 19)));
            }
            return this.catalog as PdfDictionary;
        }
    }

    /// <summary>
    /// Both accessors go through the CrossReferenceTable, so they need a table built from a stream.
    /// The setter stores value.Clone3().
    /// </summary>
    internal IPdfEncryptor Encryption
    {
        get { return this.crossReference.Document; }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
            }
            this.crossReference.Document = value.Clone3();
        }
    }

    private PdfObjectTable DocumentObjects
    {
        get { return this.document.PdfObjects; }
    }

    /// <summary>
    /// Resolves the dictionary once from a Catalog entry and caches it. isResolving is true only
    /// while that lookup runs.
    /// </summary>
    internal PdfDictionary PageTree
    {
        get
        {
            if (this.pageTree == null)
            {
                this.isResolving = true;
                this.pageTree = UnwrapReference(Catalog.ᜈ(PdfNamedAction.DecodeString("", 6))) as PdfDictionary;
            }
            this.isResolving = false;
            return this.pageTree;
        }
    }

    /// <summary>
    /// Created on first read, so callers never receive null unless null was assigned through the
    /// setter.
    /// </summary>
    internal Dictionary<IStatusHolder, object> Attributes
    {
        get
        {
            if (this.attributes == null)
            {
                this.attributes = new Dictionary<IStatusHolder, object>();
            }
            return this.attributes;
        }
        set { this.attributes = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Returns the ResolvedObject of a PdfReference and returns any other input unchanged, null
    /// included.
    /// </summary>
    public static IStatusHolder UnwrapReference(IStatusHolder obj)
    {
        PdfReference reference = obj as PdfReference;
        if (reference != null)
            obj = reference.ResolvedObject;
        return obj;
    }

    /// <summary>
    /// Handles two kinds of reference. A PdfReference yields its ResolvedObject directly. An
    /// OptionalContentMembership is looked up through the CrossReferenceTable, passed through
    /// FixPageObject, and registered in the object table under that reference. If the reference is
    /// already registered, the object stored for it is returned instead, so repeated lookups share
    /// one instance. Any other input passes through.
    /// </summary>
    public IStatusHolder ResolveReference(IStatusHolder obj)
    {
        IStatusHolder result = obj;
        if (obj is PdfReference)
        {
            result = ((PdfReference)obj).ResolvedObject;
        }
        else if (obj is OptionalContentMembership)
        {
            OptionalContentMembership reference = obj as OptionalContentMembership;
            // The reference stays on the stack for the whole resolution, including the recursion
            // in FixPageObject, so DecryptString sees the right object number. It is popped at the
            // end only for this input kind, keeping pushes and pops paired.
            this.referenceStack.Push(reference);
            IStatusHolder resolved = this.crossReference.ResolveObject(obj);
            resolved = this.FixPageObject(resolved);
            PdfObjectTable table = this.ObjectCollection;
            if (resolved != null && !table.Contains(resolved))
            {
                if (!table.ContainsReference(reference))
                {
                    table.AddReference(resolved, reference);
                }
                else
                {
                    int index = table.IndexOfReference(reference);
                    resolved = table.GetObjectAt(index);
                }
            }
            result = resolved;
            // The resolved object graph is decrypted while its reference is still on top of the
            // stack.
            if (this.Document.WasEncrypted)
            {
                this.DecryptObject(result);
            }
        }

        // Runs for every input. DecryptString returns at once when the result is not a sprỴ or no
        // reference is on the stack.
        if (this.Document.WasEncrypted)
        {
            this.DecryptString(result as sprỴ);
        }
        if (obj is OptionalContentMembership)
        {
            this.referenceStack.Pop();
        }
        return result;
    }

    /// <summary>
    /// Returns early when the document was not encrypted, the value is null or already modified, no
    /// reference is being resolved, or no encryptor exists. Otherwise it passes the encryptor and
    /// the object number on top of the stack to the value's Write.
    /// </summary>
    private void DecryptString(sprỴ value)
    {
        if (!this.Document.WasEncrypted || value == null || value.IsModified())
            return;
        if (this.referenceStack.Count <= 0 || this.Encryption == null)
            return;

        IPdfEncryptor encryptor = this.Encryption;
        long objectNumber = this.referenceStack.Peek().FirstValue;
        value.Write(encryptor, objectNumber);
    }

    /// <summary>
    /// Walks dictionaries and arrays recursively and hands every node to DecryptString. Frozen
    /// dictionaries are skipped entirely. PdfString values already converted or parsed are left
    /// alone.
    /// </summary>
    private void DecryptObject(IStatusHolder obj)
    {
        PdfDictionary dictionary = obj as PdfDictionary;
        PdfArray array = obj as PdfArray;
        // When a named entry holds a PdfName with a matching encoded value, skipContents stops
        // recursion into the entry under the matching key, while the other entries and the
        // dictionary itself are still processed.
        if (dictionary != null && !dictionary.GetFrozen())
        {
            bool skipContents = false;
            if (dictionary.ᜈ(PdfNamedAction.DecodeString("", 16)) is PdfName
                && ((PdfName)dictionary.ᜈ(PdfNamedAction.DecodeString("", 16))).EncodedValue == PdfNamedAction.DecodeString("", 16))
            {
                skipContents = true;
            }
            else if (dictionary.ᜈ(PdfNamedAction.DecodeString("", 16)) is PdfName
                && ((PdfName)dictionary.ᜈ(PdfNamedAction.DecodeString("", 16))).EncodedValue == PdfNamedAction.DecodeString("", 16))
            {
                skipContents = true;
            }

            foreach (KeyValuePair<PdfName, IStatusHolder> entry in dictionary.GetEntries())
            {
                if (entry.Key.EncodedValue != PdfNamedAction.DecodeString("", 16) || !skipContents)
                {
                    this.DecryptObject(entry.Value);
                }
            }
            this.DecryptString(dictionary as sprỴ);
        }
        else if (array != null)
        {
            foreach (IStatusHolder item in array)
            {
                this.DecryptObject(item);
            }
        }
        else if (obj is PdfString)
        {
            if (!(((PdfString)obj).IsConverted || ((PdfString)obj).IsParsed))
            {
                this.DecryptString(obj as sprỴ);
            }
        }
        else
        {
            this.DecryptString(obj as sprỴ);
        }
    }

    /// <summary>
    /// Delegates to the CrossReferenceTable's ReadStreamBytes after the null check, so it needs a
    /// table built from a stream.
    /// </summary>
    public byte[] GetStreamBytes(IStatusHolder obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 2));
        }
        return this.crossReference.ReadStreamBytes(obj);
    }

    /// <summary>
    /// Adds or replaces the normal row for the reference's object number, so an object recorded
    /// twice keeps only its last offset. The largest generation seen is also tracked.
    /// </summary>
    public void AddEntry(long offset, OptionalContentMembership reference)
    {
        if (reference == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 13));
        }
        this.entries[reference.FirstValue] = new XrefEntry(offset, reference);
        this.maxGeneration = Math.Max(this.maxGeneration, reference.SecondValue);
    }

    /// <summary>
    /// Packed rows count as generation 0. This never lowers maxGeneration, since Math.Max keeps the
    /// existing value.
    /// </summary>
    public void AddPackedEntry(PdfFileWriter archive, OptionalContentMembership reference)
    {
        this.entries[reference.FirstValue] = new XrefEntry(this, archive, reference);
        this.maxGeneration = Math.Max(this.maxGeneration, 0L);
    }

    /// <summary>
    /// Same keyed replacement as AddEntry, but the row is typed Free or Normal according to isFree.
    /// </summary>
    public void AddFreeEntry(long offset, OptionalContentMembership reference, bool isFree)
    {
        if (reference == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 3));
        }
        this.entries[reference.FirstValue] = new XrefEntry(offset, reference, isFree);
        this.maxGeneration = Math.Max(this.maxGeneration, reference.SecondValue);
    }

    /// <summary>
    /// Saves the whole document. It writes the header, resets rows and archives, writes objects and
    /// then archives, adds row 0, and emits either an xref stream or classic sections with a
    /// trailer, followed by the start pointer. XrefOffset is restored afterwards, and the modified
    /// flags of all registered objects are cleared.
    /// </summary>
    public void Write(PdfWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
        }

        // The header is skipped only for an incremental update whose root dictionary, stored
        // directly or by reference, already has a given key. In all other cases it is written.
        if (this.trailer != null && this.trailer.HasName(PdfNamedAction.DecodeString("", 7))
            && this.Document.FileStructure.IncrementalUpdate)
        {
            PdfDictionary root = null;
            if (this.trailer.ᜈ(PdfNamedAction.DecodeString("", 7)) is PdfDictionary)
            {
                root = this.trailer.ᜈ(PdfNamedAction.DecodeString("", 7)) as PdfDictionary;
            }
            else if (this.trailer.ᜈ(PdfNamedAction.DecodeString("", 7)) is PdfReference)
            {
                root = (this.trailer.ᜈ(PdfNamedAction.DecodeString("", 7)) as PdfReference).ResolvedObject as PdfDictionary;
            }
            if (!root.HasName(PdfNamedAction.DecodeString("", 7)))
            {
                this.WriteHeader(writer);
            }
        }
        else
        {
            this.WriteHeader(writer);
        }

        bool wasEnabled = false;
        PdfSecurity security = this.document.Security;
        // Per-save state is cleared so that a repeated Write starts with no rows, archives, open
        // archive or reference mapping.
        this.referenceMap = null;
        if (this.archives != null)
        {
            this.archives.Clear();
        }
        this.currentArchive = null;
        if (this.entries != null)
        {
            this.entries.Clear();
        }
        // Objects referenced from Catalog's values are added to the object table if missing, so
        // they are written with the rest.
        this.RegisterTrailerReferences();

        // For a new document saved with a classic table, security that is enabled with empty user
        // passwords on both the settings and the encryptor is switched off while the objects are
        // written.
        if (this.document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
            && security != null && security.Enabled && this.document is PdfNewDocument
            && security.UserPassword.Length == 0 && security.Encryptor.UserPassword.Length == 0)
        {
            wasEnabled = security.Enabled;
            security.Enabled = false;
        }

        this.WriteObjects(writer);

        if (this.document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
            && security != null && security.Enabled && this.document is PdfNewDocument
            && security.UserPassword.Length == 0 && security.Encryptor.UserPassword.Length == 0)
        {
            security.Enabled = wasEnabled;
        }

        // Archives and the xref stream take numbers through AllocateObjectNumber after this point.
        // The count saved here is put back once writing ends.
        int savedCount = this.XrefOffset;
        this.WriteArchives(writer);
        if (writer.ᜂ().CanSeek)
        {
            writer.ᜁ(writer.ᜅ());
        }

        // Value recorded as the xref position, used for the xref stream's own row and printed by
        // WriteStartXref.
        long xrefPosition = writer.ᜄ();
        // Row 0 is always added as a free row with generation -1. FormatXrefLine casts that
        // generation to ushort, so it prints as 65535.
        this.AddFreeEntry(0L, new OptionalContentMembership(0L, -1), true);
        // The previous xref position comes from the parsed file. Rebuild mode forces it to 0,
        // which makes CreateXrefStream and WriteTrailer leave out the entry that carries it.
        long previousXref = this.crossReference != null ? this.crossReference.LastXrefOffset : 0L;
        previousXref = this.rebuild ? 0L : previousXref;

        // A loaded table decides by its trailer's type. A new document decides by the configured
        // cross-reference type.
        if (this.IsCrossReferenceStream(writer.ᜆ()))
        {
            OptionalContentMembership reference;
            ContentStream xrefStream = this.CreateXrefStream(previousXref, xrefPosition, out reference);
            xrefStream.SetEncrypted(false);
            this.WriteIndirect(xrefStream, reference, writer);
        }
        else
        {
            writer.ᜀ(PdfNamedAction.DecodeString("", 7));
            writer.ᜀ(PdfNamedAction.DecodeString("", 7));
            this.WriteXrefSections(writer);
            this.WriteTrailer(writer, this.XrefOffset, previousXref);
        }

        this.WriteStartXref(writer, xrefPosition);
        this.XrefOffset = savedCount;
        // Clearing every modified flag means that a later non-rebuild save writes only objects
        // changed after this one.
        for (int i = 0; i < this.DocumentObjects.Count; i++)
        {
            PdfObjectTable.RegistryEntry entry = this.DocumentObjects.ᜀ(i);
            entry.Primitive.SetModified(false);
        }
    }

    internal OptionalContentMembership GetReference(IStatusHolder obj)
    {
        bool isNew;
        return this.LookupReference(obj, out isNew);
    }

    /// <summary>
    /// Finds or creates the reference an object is written under. Archives go through
    /// GetArchiveReference. References and wrappers are unwrapped to the underlying primitive
    /// first. In rebuild mode every reference is renumbered through MapReference. Otherwise an
    /// unregistered object gets a fresh number from AllocateObjectNumber. isNew is true for a fresh
    /// number and always true in rebuild mode.
    /// </summary>
    internal OptionalContentMembership LookupReference(IStatusHolder obj, out bool isNew)
    {
        bool assigned = false;
        if (obj is PdfFileWriter)
        {
            // isNew is always false on the archive path.
            OptionalContentMembership archiveReference = this.GetArchiveReference(obj as PdfFileWriter);
            isNew = assigned;
            return archiveReference;
        }

        if (obj is PdfReference)
        {
            obj = ((PdfReference)obj).ResolvedObject;
            // In new documents, unwrapped objects are marked modified so they take the
            // modified-object path below.
            if (this.document is PdfNewDocument)
            {
                obj.SetModified(true);
            }
        }

        if (obj is IPdfWrapper)
        {
            obj = ((IPdfWrapper)obj).Element;
        }

        OptionalContentMembership reference = null;
        bool registered;
        if (!obj.IsModified())
        {
            reference = this.Document.PdfObjects.FindReference(obj, out registered);
        }
        else if (this.objects.Count > 0 && obj.GetIndex() > 0 && this.objects.Count > obj.GetIndex() - 1)
        {
            if (this.objects.ᜀ(obj.GetIndex() - 1).Equals(obj))
            {
                reference = this.Document.PdfObjects.GetReferenceAt(obj.GetIndex() - 1);
            }
            else
            {
                reference = this.Document.PdfObjects.FindReference(obj, out registered);
            }
        }

        // An object with no reference and a status other than Referenced must be added to the
        // table, not just registered.
        bool needsRegistration = reference == null && obj.GetStatus() != PrimitiveStatus.Referenced;

        if (this.rebuild)
        {
            if (reference == null)
            {
                long number;
                // Numbers come from nextObjectNumber when positive, otherwise from the table
                // count. A result of 0 or less becomes 1, with the counter moved to 2. Example:
                // nextObjectNumber 7 gives 7 and leaves 8.
                if (this.nextObjectNumber > 0)
                {
                    number = this.nextObjectNumber++;
                }
                else
                {
                    number = this.Document.PdfObjects.Count;
                }
                if (number <= 0L)
                {
                    number = 1L;
                    this.nextObjectNumber = 2;
                }
                reference = new OptionalContentMembership(number, 0);
                if (needsRegistration)
                {
                    this.Document.PdfObjects.AddReference(obj, reference);
                }
                else
                {
                    this.Document.PdfObjects.TryRegister(obj, reference, out registered);
                }
            }
            // Each reference, whether found or just created, is translated to its number for this
            // save, and a repeated source reference gets the same new one.
            reference = this.MapReference(reference);
        }

        if (reference == null)
        {
            reference = new OptionalContentMembership(this.AllocateObjectNumber, 0);
            if (needsRegistration)
            {
                this.Document.PdfObjects.Add(obj);
            }
            this.Document.PdfObjects.TryRegister(obj, reference, out registered);
            // The object's index is set to its new object number, and its status is reset to None.
            obj.SetIndex((int)reference.FirstValue);
            obj.SetStatus(PrimitiveStatus.None);
            assigned = true;
        }

        isNew = assigned || this.rebuild;
        return reference;
    }

    /// <summary>
    /// Prepares a later write in rebuild mode. Numbering continues from the current count, named
    /// trailer entries are removed, and objectCount is reset to 0 so XrefOffset recomputes it from
    /// the trailer.
    /// </summary>
    internal void MarkIncremental()
    {
        if (this.objectCount > 0)
        {
            this.nextObjectNumber = this.objectCount;
        }
        this.crossReference.Trailer.RemoveName(PdfNamedAction.DecodeString("", 8));
        this.crossReference.Trailer.RemoveName(PdfNamedAction.DecodeString("", 8));
        this.objectCount = 0;
        this.rebuild = true;
    }

    /// <summary>
    /// Only values that are PdfReference instances are considered, and their resolved objects are
    /// added only when missing, so repeated writes do not duplicate them.
    /// </summary>
    private void RegisterTrailerReferences()
    {
        foreach (IStatusHolder value in this.Catalog.GetValues())
        {
            PdfReference reference = value as PdfReference;
            if (reference != null && !this.Document.PdfObjects.Contains(reference.ResolvedObject))
            {
                this.Document.PdfObjects.Add(reference.ResolvedObject);
            }
        }
    }

    /// <summary>
    /// Replaces a loaded page dictionary with the element of the page that the document's page
    /// collection returns for it. That element is also placed into the dictionary's slot in the
    /// object table, so later lookups see the same instance. Page widgets, new pages,
    /// non-dictionaries, and dictionaries failing the named-entry checks come back unchanged. The
    /// entry's value may be a name or a string, and it is resolved through ResolveReference.
    /// </summary>
    private IStatusHolder FixPageObject(IStatusHolder obj)
    {
        if (obj is PdfPageWidget)
        {
            return obj;
        }

        PdfDictionary dictionary = obj as PdfDictionary;
        if (dictionary == null || obj is PdfNewPage || !dictionary.HasName(PdfNamedAction.DecodeString("", 8)))
        {
            return obj;
        }

        IStatusHolder typeValue = this.ResolveReference(dictionary.ᜈ(PdfNamedAction.DecodeString("", 8)));
        string type = string.Empty;
        if (typeValue is PdfName)
        {
            type = ((PdfName)typeValue).EncodedValue;
        }
        else if (typeValue is PdfString)
        {
            type = ((PdfString)typeValue).ReadText();
        }

        if (type != PdfNamedAction.DecodeString("", 8) || dictionary.HasName(PdfNamedAction.DecodeString("", 8)))
        {
            return obj;
        }

        // Reaching this point needs a LoadedPdfDocument, since the cast result is used directly.
        PdfPageBase page = (this.Document as LoadedPdfDocument).Pages.GetPage(dictionary);
        obj = ((IPdfWrapper)page).Element;
        PdfObjectTable table = this.Document.PdfObjects;
        int index = table.IndexOf(dictionary);
        if (index >= 0)
        {
            table.SetObjectAt(index, obj);
        }
        return obj;
    }

    /// <summary>
    /// Builds the xref stream from the rows. It reuses Catalog when Catalog is already a
    /// ContentStream, after removing named keys, and otherwise starts a new one. The stream's own
    /// reference is allocated and recorded at the given position first, so it appears in its own
    /// rows. Rows are written per contiguous section, and then the index array, the count, the
    /// previous position when nonzero, a name, the widths and remaining parsed trailer keys are
    /// added.
    /// </summary>
    private ContentStream CreateXrefStream(long previousXref, long position, out OptionalContentMembership reference)
    {
        ContentStream xrefStream = this.Catalog as ContentStream;
        if (xrefStream != null)
        {
            xrefStream.RemoveName(PdfNamedAction.DecodeString("", 13));
            xrefStream.RemoveName(PdfNamedAction.DecodeString("", 13));
        }
        else
        {
            xrefStream = new ContentStream();
        }

        PdfArray index = new PdfArray();
        reference = new OptionalContentMembership(this.AllocateObjectNumber, 0);
        this.AddEntry(position, reference);
        long start = 0L;
        long count = 0L;
        // Field widths in bytes. The type field is one byte, the second fits the larger of the
        // position and XrefOffset, and the third fits maxGeneration. Example: position 70000,
        // count 40 and generation 0 give widths 1, 3, 1.
        int[] widths = new int[] { 1, 8, 1 };
        widths[1] = Math.Max(this.GetByteWidth((ulong)position), this.GetByteWidth((ulong)this.XrefOffset));
        widths[2] = this.GetByteWidth((ulong)this.maxGeneration);

        using (MemoryStream data = new MemoryStream(100))
        {
            BinaryWriter binaryWriter = new BinaryWriter(data);
            // Each section adds its start and count to the index array, so readers can skip object
            // numbers that have no rows.
            while ((count = this.GetNextSection(ref start)) > 0L)
            {
                index.ᜃ(new NumericPrimitive(start));
                index.ᜃ(new NumericPrimitive(count));
                this.WriteXrefStreamEntries(binaryWriter, start, count, widths);
                start += count;
            }
            binaryWriter.Flush();
            xrefStream.SetBytes(data.ToArray());
        }

        ((PdfDictionary)xrefStream).ᜀ(PdfNamedAction.DecodeString("", 13), index);
        ((PdfDictionary)xrefStream).ᜀ(PdfNamedAction.DecodeString("", 13), new NumericPrimitive(this.XrefOffset));
        if (previousXref != 0L)
        {
            ((PdfDictionary)xrefStream).ᜀ(PdfNamedAction.DecodeString("", 13), new NumericPrimitive(previousXref));
        }
        ((PdfDictionary)xrefStream).ᜀ(PdfNamedAction.DecodeString("", 13), new PdfName(PdfNamedAction.DecodeString("", 13)));
        ((PdfDictionary)xrefStream).ᜀ(PdfNamedAction.DecodeString("", 13), new PdfArray(widths));

        if (this.crossReference != null)
        {
            PdfDictionary sourceTrailer = this.crossReference.Trailer;
            // Keys from the parsed trailer are copied only when the stream lacks them and they are
            // not one of two excluded names, so the values set above win.
            foreach (PdfName key in sourceTrailer.GetKeys())
            {
                if (!xrefStream.HasKey(key)
                    && key.EncodedValue != PdfNamedAction.DecodeString("", 13)
                    && key.EncodedValue != PdfNamedAction.DecodeString("", 13))
                {
                    xrefStream.ᜀ(key, sourceTrailer.GetItem(key));
                }
            }
        }

        this.ForceAsciiIds(xrefStream);
        // Auto-save is turned off on the finished stream before it is returned.
        xrefStream.SetAutoSave(false);
        return xrefStream;
    }

    /// <summary>
    /// Returns the byte count for a field, using thresholds at all-ones values: below 255 gives 1,
    /// from 255 gives 2, from 65535 gives 3, from 16777215 gives 4, and from 4294967295 gives 8.
    /// Example: 300 gives 2 and 70000 gives 3. Widths 5 to 7 are never produced.
    /// </summary>
    private int GetByteWidth(ulong value)
    {
        if (value >= 4294967295ul)
        {
            return 8;
        }
        if (value >= 65535ul)
        {
            return value >= 16777215ul ? 4 : 3;
        }
        return value >= 255ul ? 2 : 1;
    }

    /// <summary>
    /// Writes one binary row per object number in the section: a type byte followed by two
    /// big-endian fields. Free rows use Offset and Generation. Normal rows use
    /// ResolvedObjectNumber, which is the byte offset, and Generation. Packed rows use Offset, the
    /// archive's object number, and ResolvedObjectNumber, the value LookupObjectIndex returns.
    /// Every number in the range must have a row, which GetNextSection ensures.
    /// </summary>
    private void WriteXrefStreamEntries(BinaryWriter writer, long start, long count, int[] widths)
    {
        for (long number = start; number < start + count; number++)
        {
            XrefEntry entry = this.entries[number];
            writer.Write((byte)entry.EntryType);
            switch (entry.EntryType)
            {
                case CrossReferenceTable.ObjectType.Free:
                    this.WriteField(writer, entry.Offset, widths[1]);
                    this.WriteField(writer, entry.Generation, widths[2]);
                    break;
                case CrossReferenceTable.ObjectType.Normal:
                    this.WriteField(writer, entry.ResolvedObjectNumber, widths[1]);
                    this.WriteField(writer, entry.Generation, widths[2]);
                    break;
                case CrossReferenceTable.ObjectType.Packed:
                    this.WriteField(writer, entry.Offset, widths[1]);
                    this.WriteField(writer, entry.ResolvedObjectNumber, widths[2]);
                    break;
                default:
                    throw new PdfDocumentException(PdfNamedAction.DecodeString("", 5));
            }
        }
    }

    /// <summary>
    /// Writes the low width bytes of the value, most significant first. Example: 0x1234 with width
    /// 3 writes 00 12 34. Higher bytes are dropped, so -1 with width 1 writes FF.
    /// </summary>
    private void WriteField(BinaryWriter writer, long value, int width)
    {
        for (int i = width - 1; i >= 0; i--)
        {
            byte part = (byte)(value >> (i << 3) & 255L);
            writer.Write(part);
        }
    }

    /// <summary>
    /// Turns off auto-save on Catalog in every case. For enabled security it fills a dictionary
    /// from the encryptor and sets Catalog entries, the last being a new reference to that
    /// dictionary. The dictionary comes from PageTree; when that is null, a new one is added to the
    /// object table and referenced.
    /// </summary>
    private void WriteEncryption()
    {
        PdfSecurity security = this.document.Security;
        this.Catalog.SetAutoSave(false);
        if (!security.Enabled)
        {
            return;
        }

        PdfDictionary encryptDictionary = this.PageTree;
        if (encryptDictionary == null)
        {
            encryptDictionary = new PdfDictionary();
            encryptDictionary.SetAutoSave(false);
            this.document.PdfObjects.Add(encryptDictionary);
            PdfReference reference = new PdfReference(encryptDictionary);
            this.Catalog.ᜀ(PdfNamedAction.DecodeString("", 4), reference);
        }

        security.Encryptor.WriteToDictionary(encryptDictionary);
        this.Catalog.ᜀ(PdfNamedAction.DecodeString("", 4), (IStatusHolder)security.Encryptor.EncryptionDictionary);
        this.Catalog.ᜀ(PdfNamedAction.DecodeString("", 4), new PdfReference(encryptDictionary));
    }

    /// <summary>
    /// Writes every registered object that is modified, or every object in rebuild mode, through
    /// WriteObject. Before that it resets numbering for rebuild, writes encryption data, and
    /// appends section pages that are missing from the page cache to the array reached through the
    /// trailer. Catalog itself is skipped here, because WriteTrailer or CreateXrefStream emits it.
    /// </summary>
    private void WriteObjects(PdfWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 3));
        }

        PdfObjectTable table = this.DocumentObjects;
        if (this.rebuild)
        {
            // Numbering restarts at 1 and the old mapping is dropped, so MapReference hands out
            // numbers from 1 in write order.
            this.XrefOffset = 1;
            this.referenceMap = null;
        }
        this.WriteEncryption();

        if (this.Trailer != null && this.Document.Sections != null && this.Document.Sections.InnerList != null)
        {
            List<PdfDictionary> newPages = new List<PdfDictionary>();
            if (this.Document.Sections.Count > 0)
            {
                for (int i = 0; i < this.Document.Sections.Count; i++)
                {
                    PdfSection section = this.Document.Sections[i];
                    for (int j = 0; j < section.NewPages.Count; j++)
                    {
                        PdfNewPage page = section.NewPages[j];
                        if (this.Document.Pages.PageCache.ContainsValue(page))
                        {
                            continue;
                        }

                        PdfDictionary pageDictionary = page.Dictionary;
                        // A page lacking this key gets an array of 0, 0, width and height taken
                        // from the page size. The next block does the same for a second key.
                        if (!pageDictionary.HasName(PdfNamedAction.DecodeString("", 3)))
                        {
                            PdfArray box = new PdfArray();
                            box.ᜃ(new NumericPrimitive(0));
                            box.ᜃ(new NumericPrimitive(0));
                            box.ᜃ(new NumericPrimitive(page.Size.Width));
                            box.ᜃ(new NumericPrimitive(page.Size.Height));
                            pageDictionary.SetOrRemove(PdfNamedAction.DecodeString("", 3), box);
                        }
                        if (!pageDictionary.HasName(PdfNamedAction.DecodeString("", 3)))
                        {
                            PdfArray box = new PdfArray();
                            box.ᜃ(new NumericPrimitive(0));
                            box.ᜃ(new NumericPrimitive(0));
                            box.ᜃ(new NumericPrimitive(page.Size.Width));
                            box.ᜃ(new NumericPrimitive(page.Size.Height));
                            pageDictionary.SetOrRemove(PdfNamedAction.DecodeString("", 3), box);
                        }
                        newPages.Add(pageDictionary);
                    }
                }

                // Walks from a trailer entry to a dictionary, then to its array, then to the first
                // element's entry. That entry's value becomes the value set on each new page
                // before the page is appended to the array.
                IStatusHolder pages = this.Trailer.ᜈ(PdfNamedAction.DecodeString("", 3));
                if (pages is PdfReference)
                {
                    pages = ((PdfReference)pages).ResolvedObject;
                }
                PdfDictionary pagesDictionary = pages as PdfDictionary;
                IStatusHolder parent = pagesDictionary.ᜈ(PdfNamedAction.DecodeString("", 3));
                if (parent is PdfReference)
                {
                    parent = ((PdfReference)parent).ResolvedObject;
                }
                PdfArray kids = parent as PdfArray;
                parent = kids.ᜂ(0);
                if (parent is PdfReference)
                {
                    parent = ((PdfReference)parent).ResolvedObject;
                }
                PdfDictionary firstKid = parent as PdfDictionary;
                parent = firstKid.ᜈ(PdfNamedAction.DecodeString("", 3));
                for (int r = 0; r < newPages.Count; r++)
                {
                    newPages[r].SetOrRemove(PdfNamedAction.DecodeString("", 3), parent);
                    kids.ᜃ(newPages[r]);
                }
                pagesDictionary.ᜀ(PdfNamedAction.DecodeString("", 3), kids);
                this.Trailer.ᜀ(PdfNamedAction.DecodeString("", 3), pagesDictionary);
            }
        }

        // When a loaded document's form is flattened, a named key is removed from every dictionary
        // written below that has it.
        bool removeFormEntry = false;
        if (this.Document is LoadedPdfDocument
            && (this.Document as LoadedPdfDocument).GetCatalogDictionary() != null
            && this.Document.Form != null
            && this.Document.Form.IsFlatten)
        {
            removeFormEntry = true;
        }

        for (int t = 0; t < table.Count; t++)
        {
            PdfObjectTable.RegistryEntry entry = table.ᜀ(t);
            // Unmodified objects are skipped unless rebuilding. This relies on Write clearing the
            // modified flags after each save.
            if (!entry.IsModified && !this.rebuild)
            {
                continue;
            }

            IStatusHolder primitive = entry.Primitive;
            if (removeFormEntry && primitive is PdfDictionary
                && ((PdfDictionary)primitive).HasName(PdfNamedAction.DecodeString("", 3)))
            {
                ((PdfDictionary)primitive).RemoveName(PdfNamedAction.DecodeString("", 3));
            }

            // For new documents every object is marked modified.
            if (this.Document is PdfNewDocument)
            {
                primitive.SetModified(true);
            }

            // Under PDF/A-1a, a catalog gets a reference to the XMP writer's output stored under a
            // named key before it is written.
            if (primitive is PdfCatalog && PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1A)
            {
                PdfXmpWriter xmpWriter = new PdfXmpWriter(this.document);
                xmpWriter.ᜁ();
                ((PdfCatalog)primitive).ᜀ(PdfNamedAction.DecodeString("", 3), new PdfReference((IStatusHolder)xmpWriter.ᜃ()));
            }

            if (ReferenceEquals(primitive, this.Catalog))
            {
                continue;
            }

            // The same incremental-update rule as the header in Write: the catalog is written only
            // when the trailer's root lacks the given key.
            if (primitive is PdfCatalog && this.trailer != null
                && this.trailer.HasName(PdfNamedAction.DecodeString("", 3))
                && this.Document.FileStructure.IncrementalUpdate)
            {
                PdfDictionary root = null;
                if (this.trailer.ᜈ(PdfNamedAction.DecodeString("", 3)) is PdfDictionary)
                {
                    root = this.trailer.ᜈ(PdfNamedAction.DecodeString("", 3)) as PdfDictionary;
                }
                else if (this.trailer.ᜈ(PdfNamedAction.DecodeString("", 3)) is PdfReference)
                {
                    root = (this.trailer.ᜈ(PdfNamedAction.DecodeString("", 3)) as PdfReference).ResolvedObject as PdfDictionary;
                }
                if (!root.HasName(PdfNamedAction.DecodeString("", 3)))
                {
                    this.WriteObject(primitive, writer);
                }
            }
            else
            {
                this.WriteObject(primitive, writer);
            }
        }
    }

    /// <summary>
    /// Writes each collected archive as an indirect object after all other objects, giving archives
    /// that still lack a reference a fresh number. Each archive also gets a normal row whose offset
    /// is the value of writer.ᜄ().
    /// </summary>
    private void WriteArchives(PdfWriter writer)
    {
        if (this.archives == null)
        {
            return;
        }

        foreach (PackedEntry entry in this.archives)
        {
            OptionalContentMembership reference = entry.Reference;
            if (reference == null)
            {
                reference = new OptionalContentMembership(this.AllocateObjectNumber, 0);
                entry.Reference = reference;
            }
            this.document.CurrentSavingObj = reference;
            this.AddEntry(writer.ᜄ(), reference);
            this.WriteIndirect(entry.ObjectStream, reference, writer);
        }
    }

    /// <summary>
    /// Returns the number given to a source reference in this save, allocating the next one the
    /// first time the reference is seen. Example: with XrefOffset at 1, the first two distinct
    /// references get 1 and 2, and seeing the first again returns 1. A null reference returns null.
    /// </summary>
    private OptionalContentMembership MapReference(OptionalContentMembership reference)
    {
        if (reference == null)
        {
            return null;
        }

        if (this.referenceMap == null)
        {
            this.referenceMap = new Dictionary<OptionalContentMembership, OptionalContentMembership>(100);
        }

        OptionalContentMembership mapped = this.referenceMap.ContainsKey(reference) ? this.referenceMap[reference] : null;
        if (mapped == null)
        {
            mapped = new OptionalContentMembership(this.AllocateObjectNumber, 0);
            this.referenceMap[reference] = mapped;
        }
        return mapped;
    }

    /// <summary>
    /// Finds the PackedEntry holding this archive by identity and returns its reference. When there
    /// is none yet, it allocates one and stores it, so the packed rows and WriteArchives use the
    /// same number.
    /// </summary>
    private OptionalContentMembership GetArchiveReference(PdfFileWriter archive)
    {
        PackedEntry entry = null;
        int count = this.archives.Count;
        for (int i = 0; i < count; i++)
        {
            entry = this.archives[i];
            if (ReferenceEquals(entry.ObjectStream, archive))
            {
                break;
            }
        }

        OptionalContentMembership reference = entry.Reference;
        if (reference == null)
        {
            reference = new OptionalContentMembership(this.AllocateObjectNumber, 0);
        }
        entry.Reference = reference;
        return reference;
    }

    /// <summary>
    /// Writes one object. Encryptors that do not require encryption are skipped. Otherwise the
    /// reference is looked up or created, catalog handling runs, and the object is either packed
    /// into an archive or written directly with a normal row. Packing needs an xref stream,
    /// generation 0, and an object that is not a ContentStream, catalog or 3D stream and, for
    /// dictionaries, is tracked.
    /// </summary>
    internal void WriteObject(IStatusHolder obj, PdfWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
        }
        if (obj == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
        }
        if (obj is IPdfEncryptor && !((IPdfEncryptor)obj).RequiresEncryption)
        {
            return;
        }

        OptionalContentMembership reference = this.GetReference(obj);
        // Catalog's entry is set to this catalog's reference unless the entry already exists in a
        // new document. Under PDF/A-1b and PDF/X-1a, the encryptor's dictionary is also stored on
        // Catalog.
        if (obj is PdfCatalog)
        {
            if (!this.Catalog.HasName(PdfNamedAction.DecodeString("", 0))
                || (this.Catalog.HasName(PdfNamedAction.DecodeString("", 0)) && !(this.Document is PdfNewDocument)))
            {
                this.Catalog.ᜀ(PdfNamedAction.DecodeString("", 0), reference);
            }

            if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B
                || PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
            {
                PdfSecurity security = this.document.Security;
                this.Catalog.ᜀ(PdfNamedAction.DecodeString("", 0), (IStatusHolder)security.Encryptor.EncryptionDictionary);
            }
        }

        // The document's CurrentSavingObj is set to this reference before the object is packed or
        // written.
        this.document.CurrentSavingObj = reference;
        bool tracked = obj is PdfDictionary ? ((PdfDictionary)obj).GetTracked() : true;
        bool packable = !(obj is ContentStream) && tracked && !(obj is PdfCatalog) && !(obj is Pdf3DStreamObject);
        if (packable && this.IsCrossReferenceStream(writer.ᜆ()) && reference.SecondValue == 0)
        {
            this.WriteToArchive(obj, reference, writer);
            return;
        }

        // The row's offset is the value of writer.ᜄ() taken before WriteIndirect runs.
        this.AddEntry(writer.ᜄ(), reference);
        this.WriteIndirect(obj, reference, writer);
        // Writing the open archive directly closes it, so later packed objects start a new
        // archive.
        if (ReferenceEquals(obj, this.currentArchive))
        {
            this.currentArchive = null;
        }
    }

    /// <summary>
    /// Opens a new archive when none is active and lists it for WriteArchives. It then records a
    /// packed row and stores the object in the archive. At 100 objects the archive stops taking
    /// entries but stays listed, so it is still written later.
    /// </summary>
    private void WriteToArchive(IStatusHolder obj, OptionalContentMembership reference, PdfWriter writer)
    {
        if (this.currentArchive == null)
        {
            this.currentArchive = new PdfFileWriter(this.document);
            this.AddArchiveEntry(writer);
        }

        _ = this.currentArchive.Count;
        this.AddPackedEntry(this.currentArchive, reference);
        this.currentArchive.WriteObject(obj, reference);
        if (this.currentArchive.Count >= 100)
        {
            this.currentArchive = null;
        }
    }

    /// <summary>
    /// The list is created on first use. The entry's reference stays null until GetArchiveReference
    /// or WriteArchives needs a number.
    /// </summary>
    private void AddArchiveEntry(PdfWriter writer)
    {
        PackedEntry entry = new PackedEntry(null, this.currentArchive);
        if (this.archives == null)
        {
            this.archives = new List<PackedEntry>(10);
        }
        this.archives.Add(entry);
    }

    /// <summary>
    /// Emits the object number and generation between fixed tokens, then the object through Accept,
    /// then closing tokens. When the stream can seek and writer.ᜄ() differs from writer.ᜅ(),
    /// writer.ᜁ is called with the latter first. Names, numbers, nulls, arrays and any object under
    /// PDF/A-1b get one extra token before the closing ones.
    /// </summary>
    private void WriteIndirect(IStatusHolder obj, OptionalContentMembership reference, PdfWriter writer)
    {
        long position = writer.ᜅ();
        if (writer.ᜂ().CanSeek && writer.ᜄ() != position)
        {
            writer.ᜁ(position);
        }

        // The invariant culture keeps the numbers free of locale-specific formatting.
        writer.ᜀ(reference.FirstValue.ToString(CultureInfo.InvariantCulture));
        writer.ᜀ(PdfNamedAction.DecodeString("", 16));
        writer.ᜀ(reference.SecondValue.ToString(CultureInfo.InvariantCulture));
        writer.ᜀ(PdfNamedAction.DecodeString("", 16));
        writer.ᜀ(PdfNamedAction.DecodeString("", 16));
        writer.ᜀ(PdfNamedAction.DecodeString("", 16));
        obj.Accept(writer);

        if (obj is PdfName || obj is NumericPrimitive || obj is PdfNullValue || obj is PdfArray
            || this.Document.Conformance == PdfConformanceLevel.Pdf_A1B)
        {
            writer.ᜀ(PdfNamedAction.DecodeString("", 16));
        }
        writer.ᜀ(PdfNamedAction.DecodeString("", 16));
        writer.ᜀ(PdfNamedAction.DecodeString("", 16));
    }

    /// <summary>
    /// Writes section after section until GetNextSection reports 0. The final zero-count call
    /// writes nothing, because WriteXrefSection returns early.
    /// </summary>
    private void WriteXrefSections(PdfWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
        }

        long start = 0L;
        long count = 0L;
        do
        {
            count = this.GetNextSection(ref start);
            this.WriteXrefSection(writer, start, count);
            start += count;
        }
        while (count != 0L);
    }

    /// <summary>
    /// From start, skips object numbers without rows, moves start to the first number that has one,
    /// and counts the run of consecutive numbers with rows. The limit comes from XrefOffset, or the
    /// table count + 1 when XrefOffset is not positive. Example: rows 0, 1, 2, 5 and 6 with a limit
    /// of 7 give start 0 and count 3; start 3 then becomes 5 with count 2, and start 7 returns 0.
    /// </summary>
    private long GetNextSection(ref long start)
    {
        long count = 0L;
        int size = this.XrefOffset;
        if (size <= 0)
        {
            size = this.Document.PdfObjects.Count + 1;
        }
        if (start >= size)
        {
            return count;
        }

        long index = start;
        while (index < size && !this.entries.ContainsKey(index))
        {
            index++;
        }
        start = index;
        while (index < size && this.entries.ContainsKey(index))
        {
            count++;
            index++;
        }
        return count;
    }

    /// <summary>
    /// Writes a subsection header formatted with start and count, then one line per row. Normal
    /// rows print their byte offset, and free rows print their stored offset, which is 0 for the
    /// head row.
    /// </summary>
    private void WriteXrefSection(PdfWriter writer, long start, long count)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 17));
        }
        // Empty sections and sections starting at or above the object count produce no output.
        if (count <= 0L || start >= this.XrefOffset)
        {
            return;
        }

        writer.ᜀ(string.Format(PdfNamedAction.DecodeString("", 17), start, count, PdfNamedAction.DecodeString("", 17)));
        for (long number = start; number < start + count; number++)
        {
            XrefEntry entry = this.entries[number];
            string line = FormatXrefLine(entry.ResolvedObjectNumber, entry.Generation, entry.EntryType == CrossReferenceTable.ObjectType.Free);
            writer.ᜀ(line);
        }
    }

    /// <summary>
    /// Formats the offset and generation with format strings and appends one of two markers chosen
    /// by isFree, then a terminator. The generation is cast to ushort first, so -1 prints as 65535.
    /// </summary>
    internal static string FormatXrefLine(long offset, long generation, bool isFree)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(offset.ToString(PdfNamedAction.DecodeString("", 4)));
        builder.Append(((ushort)generation).ToString(PdfNamedAction.DecodeString("", 4)));
        builder.Append(isFree ? PdfNamedAction.DecodeString("", 4) : PdfNamedAction.DecodeString("", 4));
        builder.Append(PdfNamedAction.DecodeString("", 4));
        return builder.ToString();
    }

    /// <summary>
    /// Writes a keyword, then Catalog with the previous position when nonzero, its array entries
    /// forced to ASCII, and objectCount. The dictionary is written as a new PdfDictionary built
    /// from Catalog, with auto-save turned off.
    /// </summary>
    private void WriteTrailer(PdfWriter writer, long size, long previousXref)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 14));
        }

        writer.ᜀ(PdfNamedAction.DecodeString("", 14));
        PdfDictionary trailerDictionary = this.Catalog;
        if (previousXref != 0L)
        {
            trailerDictionary.ᜀ(PdfNamedAction.DecodeString("", 14), new NumericPrimitive(previousXref));
        }
        this.ForceAsciiIds(trailerDictionary);
        trailerDictionary.ᜀ(PdfNamedAction.DecodeString("", 14), new NumericPrimitive(this.objectCount));
        trailerDictionary = new PdfDictionary(trailerDictionary);
        trailerDictionary.SetAutoSave(false);
        ((IStatusHolder)trailerDictionary).Accept(writer);
    }

    /// <summary>
    /// Resolves an array under a named key and sets each element to ASCII encoding before
    /// normalizing it. Nothing happens when the entry is absent or is not an array. Each element is
    /// cast to PdfString by the loop.
    /// </summary>
    private void ForceAsciiIds(PdfDictionary dictionary)
    {
        PdfArray ids = UnwrapReference(dictionary.ᜈ(PdfNamedAction.DecodeString("", 15))) as PdfArray;
        if (ids == null)
        {
            return;
        }

        foreach (PdfString id in ids)
        {
            id.ForcedEncoding = PdfString.ForceEncoding.ASCII;
            id.Normalize();
        }
    }

    /// <summary>
    /// Writes a keyword, the given position followed by a suffix, and a closing marker.
    /// </summary>
    private void WriteStartXref(PdfWriter writer, long position)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 17));
        }
        writer.ᜀ(PdfNamedAction.DecodeString("", 17));
        writer.ᜀ(position.ToString() + PdfNamedAction.DecodeString("", 17));
        writer.ᜀ(PdfNamedAction.DecodeString("", 17));
    }

    /// <summary>
    /// Writes a prefix, the version string, a separator, a fixed five-byte array and a closing
    /// separator.
    /// </summary>
    private void WriteHeader(PdfWriter writer)
    {
        byte[] a = { ((byte)(0x25)), ((byte)(0xe2)), ((byte)(0xe3)), ((byte)0xcf), ((byte)0xd3) };
        writer.ᜀ(PdfNamedAction.DecodeString("", 12));
        string version = this.GetVersionString(writer.ᜆ());
        writer.ᜀ(version);
        writer.ᜀ(PdfNamedAction.DecodeString("", 12));
        writer.ᜀ(a);
        writer.ᜀ(PdfNamedAction.DecodeString("", 12));
    }

    /// <summary>
    /// Appends the integer value of the document's FileStructure.Version to a prefix.
    /// </summary>
    private string GetVersionString(PdfDocumentBase document)
    {
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 10));
        }
        int a = (int)document.FileStructure.Version;
        string version = PdfNamedAction.DecodeString("", 10) + a;
        return version;
    }

    /// <summary>
    /// A loaded table decides by whether its trailer is a ContentStream. Otherwise the document's
    /// configured CrossReferenceType decides. The document must be non-null even though only the
    /// second case reads it.
    /// </summary>
    private bool IsCrossReferenceStream(PdfDocumentBase document)
    {
        bool a;
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
        }
        if (this.crossReference != null)
        {
            a = this.crossReference.Trailer is ContentStream;
        }
        else
        {
            a = document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceStream;
        }
        return a;
    }

    /// <summary>
    /// Releases resources and suppresses the finalizer, so cleanup runs at most once through this
    /// path.
    /// </summary>
    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once, guarded by disposed. It disposes the open archive, closes the source stream and
    /// drops rows and references. The disposing flag does not change what is released, so the
    /// finalizer path also closes the stream.
    /// </summary>
    public void ReleaseResources(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        if (this.currentArchive != null)
        {
            this.currentArchive.Dispose();
            this.currentArchive = null;
        }
        if (this.stream != null)
        {
            this.stream.Close();
            this.stream = null;
        }
        if (this.entries != null)
        {
            this.entries.Clear();
            this.entries = null;
        }

        this.crossReference = null;
        this.trailer = null;
        this.catalog = null;
        this.document = null;
        this.disposed = true;
        this.objects = null;
    }

    #endregion
}
