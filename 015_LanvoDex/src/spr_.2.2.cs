/*
 * Reads indirect objects from a source stream through a parser and writes a document's objects
 * back out, keeping a byte offset for each object number. Reading goes through ᜄ. It resolves
 * references with the parser, reconciles each result with the document's object collection and
 * decrypts it when the document was encrypted. Saving starts at ᜅ(writer), which writes the
 * header, resets per-save state, writes each object directly or packs it into an object stream,
 * then writes the object streams, a cross-reference stream or text table with trailer, and finally
 * the start pointer. The entries dictionary, objectCount, nextObjectNumber, referenceMap and
 * renumberObjects are the state these steps share, so the order of the calls inside ᜅ matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Once built with a source stream, an instance holds that stream and closes it in ᜁ, which is
/// reached from Dispose and from the finalizer.
/// </summary>
internal class sprᷛ : System.IDisposable
{
    #region prv var

    private ar parser;
    /// <summary>
    /// Cross-reference rows keyed by object number. Writing a row for a number that already has one
    /// replaces it, and ᜅ clears the whole dictionary at the start of each save so only rows from
    /// that save are written.
    /// </summary>
    private Dictionary<long, sprᷛ.bdz> entries = new Dictionary<long, sprᷛ.bdz>();
    private LanvoDex.PdfDocumentBase document;
    /// <summary>
    /// When true, every reference is passed through MapReference for a fresh number, WriteObjects
    /// writes all stored objects whatever their flag, and the previous-section offset given to the
    /// trailer is forced to zero.
    /// </summary>
    private bool renumberObjects;
    /// <summary>
    /// Largest third-field value recorded so far (a generation, or the object stream's gtq value
    /// for packed rows). It sets the width of the third field in cross-reference stream rows.
    /// </summary>
    private long maxGeneration;
    private sprẊ currentObjectStream;
    /// <summary>
    /// Maps each original reference to its new one, so the same source reference gets the same
    /// number throughout one save. It is reset to null by ᜅ and by WriteObjects in renumber mode.
    /// </summary>
    private Dictionary<bmn, bmn> referenceMap;
    /// <summary>
    /// Next number handed out in renumber mode. A value of 0 makes ᜀ(primitive, out isNew) fall
    /// back to the collection's count.
    /// </summary>
    private int nextObjectNumber;
    private List<bea> objectStreams;
    private sprᡪ encryptionDictionary;
    private sprᾞ documentObjects;
    private sprᡪ catalog;
    private Stream stream;
    /// <summary>
    /// Cached object count. Zero means not loaded, so ᜉ rereads it from the parser's trailer on the
    /// next call.
    /// </summary>
    private int objectCount = 0;
    private bool disposed = false;
    private sprỶ trailer;
    /// <summary>
    /// References currently being resolved by ᜄ, with the innermost on top. DecryptPrimitive uses
    /// the top's object number, so a reference resolved inside another one decrypts with its own
    /// number.
    /// </summary>
    private Stack<bmn> referenceStack = new Stack<bmn>();
    /// <summary>
    /// True only while ᜇ resolves the encryption dictionary. ᜇ clears it again on every call.
    /// </summary>
    private bool loadingEncryption;
    private Dictionary<sprỶ, object> primitiveCache;

    #endregion

    #region internal var

    internal bool ᜐ()
    {
        return loadingEncryption;
    }

    internal void ᜀ(bool value)
    {
        loadingEncryption = value;
    }

    #endregion

    #region prv property

    /// <summary>
    /// Resolves the catalog from the parser's ᜆ() on first use and caches it. Without a parser,
    /// this returns whatever catalog is already held, possibly null.
    /// </summary>
    public sprᡪ ᜊ()
    {
        if (catalog == null && parser != null)
            catalog = ᜂ((sprỶ)parser.ᜆ()) as sprᡪ;

        return catalog;
    }
    
    internal Stream ᜎ()
    {
        return parser.ᜉ();
    }
    
    /// <summary>
    /// Hands out the next object number and advances the count. Number 0 is never handed out: a
    /// count of 0 is first raised to 1, so this returns 1 and leaves the count at 2. With a count
    /// of 7 it returns 7 and leaves 8.
    /// </summary>
    internal int ᜆ()
    {
        if (this.ᜉ() == 0)
            this.ᜀ(this.ᜉ() + 1);

        int number = this.ᜉ();
        this.ᜀ(number + 1);
        return number;
    }

    internal ar ᜌ()
    {
        return parser;
    }

    /// <summary>
    /// When the cache is zero, reads an entry from the parser's trailer and resolves it through ᜂ.
    /// With no parser or no such entry the count stays 0 and is read again on the next call.
    /// </summary>
    internal int ᜉ()
    {
        if (objectCount == 0)
        {
            sprỶ size = null;

            if (parser != null)
                size = parser.ᜅ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("224", 15));

            sprỘ num;

            if (size == null)
                num = new sprỘ(0);
            else
                num = ᜂ(size) as sprỘ;

            objectCount = num.ᜀ();
        }

        return objectCount;
    }

    /// <summary>
    /// Zero is refused because zero marks the count as not loaded for ᜉ.
    /// </summary>
    internal void ᜀ(int value)
    {
        if (value == 0)
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("185", 9), LanvoDex.Actions.PdfNamedAction.b("185", 9));

        objectCount = value;
    }

    internal LanvoDex.PdfDocumentBase ᜍ()
    {
        return document;
    }

    /// <summary>
    /// Also refreshes the cached object collection, so later reads and writes use the new
    /// document's objects.
    /// </summary>
    internal void ᜂ(LanvoDex.PdfDocumentBase value)
    {
        if (value == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("212", 17));

        document = value;
        documentObjects = document.PdfObjects;
    }
    
    internal sprᾞ pny()
    {
        return documentObjects;
    }

    internal sprᡪ ᜋ()
    {
        if (trailer == null)
        {
            // Reading a file uses the parser's trailer; otherwise a new yv is created once and
            // kept.
            trailer = (parser == null) ? new yv() : parser.ᜅ();
        }

        if ((trailer as sprᡪ).ᜆ(LanvoDex.Actions.PdfNamedAction.b("226", 8)))
            (trailer as sprᡪ).ᜂ(new aut(LanvoDex.Actions.PdfNamedAction.b("227", 8)));

        return trailer as sprᡪ;
    }

    internal bxp ᜅ()
    {
        return parser.ᜇ();
    }

    internal void ᜀ(bxp value)
    {
        if (value == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("228", 3));

        parser.ᜀ(value.ᜢ());
    }

    private sprᾞ GetDocumentObjects()
    {
        return document.PdfObjects;
    }

    /// <summary>
    /// Resolves the encryption dictionary from the trailer only once. An instance built with an
    /// explicit encryption dictionary never resolves one from the trailer.
    /// </summary>
    internal sprᡪ ᜇ()
    {
        if (encryptionDictionary == null)
        {
            loadingEncryption = true;
            this.encryptionDictionary = ᜂ(this.ᜋ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("229", 17))) as sprᡪ;
        }
        loadingEncryption = false;
        return encryptionDictionary;
    }

    /// <summary>
    /// Created on first request, so callers never get null unless null was set through the setter
    /// below.
    /// </summary>
    internal Dictionary<sprỶ, object> ᜈ()
    {
        if (this.primitiveCache == null)
            this.primitiveCache = new Dictionary<sprỶ, object>();

        return this.primitiveCache;
    }

    internal void ᜀ(Dictionary<sprỶ, object> value)
    {
        primitiveCache = value;
    }
    #endregion

    #region .ctor
    /// <summary>
    /// Creates the parser over the source and passes this instance to it. The stream is held so
    /// that ᜁ can close it.
    /// </summary>
    public sprᷛ(Stream source, LanvoDex.PdfDocumentBase pdfDocument)
    {
        document = pdfDocument;
        documentObjects = document.PdfObjects;
        if (source == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("230", 15));
        }
        stream = source;
        parser = new ar(source, this);
    }

    public sprᷛ()
    {
    }

    /// <summary>
    /// Renumbering constructor: numbering starts at startNumber, and the given encryption
    /// dictionary stands in for one resolved from a trailer.
    /// </summary>
    internal sprᷛ(int startNumber, sprᡪ encryption)
        : this()
    {
        this.nextObjectNumber = startNumber;
        this.renumberObjects = true;
        this.encryptionDictionary = encryption;
    }
    #endregion

    #region prt method

    ~sprᷛ()
    {
        this.ᜁ(false);
    }
    #endregion

    /// <summary>
    /// Unwraps one sprី wrapper when the static sprី.ᜀ comparison against null passes, otherwise
    /// returns the argument unchanged. It never goes through the parser, so bmn references stay
    /// unresolved.
    /// </summary>
    public static sprỶ ᜂ(sprỶ primitive)
    {
        sprី reference = primitive as sprី;
        if (sprី.ᜀ(reference, (sprី)null))
            primitive = reference.ᜅ();

        return primitive;
    }

    /// <summary>
    /// Resolves a primitive for reading. A sprី is unwrapped. A bmn is read through the parser,
    /// possibly swapped for a page's dictionary, and then reconciled with the document's object
    /// collection. If the result is not stored but its reference is, the stored object for that
    /// reference is returned instead, so one reference yields one instance. Otherwise the result is
    /// stored under the reference.
    /// </summary>
    public sprỶ ᜄ(sprỶ primitive)
    {
        sprỶ result = primitive;

        if (primitive is sprី)
        {
            result = (primitive as sprី).ᜅ();
        }
        else if (primitive is bmn)
        {
            bmn reference = primitive as bmn;
            // Pushed before parsing so any decryption during this resolution, including nested
            // ones, sees this object's number. It is popped just before returning.
            referenceStack.Push(reference);
            sprỶ resolved = parser.ᜀ(primitive);
            resolved = this.ReplacePageDictionary(resolved);
            sprᾞ objects = pny();

            if (resolved != null && !objects.ᜁ(resolved))
            {
                if (objects.ᜁ(reference))
                {
                    int index = objects.ᜂ(reference);
                    resolved = objects.ᜂ(index);
                }
                else
                {
                    objects.ᜀ(resolved, reference);
                }
            }

            result = resolved;

            if (ᜍ().WasEncrypted)
                this.DecryptChildren(result);
        }

        // Also runs for non-reference input. DecryptPrimitive then does nothing unless an outer
        // resolution has a reference on the stack.
        if (ᜍ().WasEncrypted)
            this.DecryptPrimitive(result as sprᜂ);

        if (primitive is bmn)
            referenceStack.Pop();

        return result;
    }

    /// <summary>
    /// Decrypts one value with the document's security object, using the object number of the
    /// reference on top of the stack. Nothing happens when the document was not encrypted, the
    /// value is not a sprᜂ, its ᜁ() is true, the stack is empty or there is no security object.
    /// </summary>
    private void DecryptPrimitive(sprᜂ primitive)
    {
        if (ᜍ().WasEncrypted && primitive != null && !primitive.ᜁ() && referenceStack.Count > 0 && ᜅ() != null)
        {
            bxp security = ᜅ();
            long number = this.referenceStack.Peek().qwx;
            primitive.ᜀ(security, number);
        }
    }

    /// <summary>
    /// Walks dictionaries and arrays depth-first, decrypting nested values before the dictionary
    /// itself; arrays themselves are not passed to DecryptPrimitive. A dictionary whose ᜑ() is true
    /// is not walked and is decrypted as a single value. A sprᴓ whose ᜄ() or ᜃ() is true is left as
    /// it is.
    /// </summary>
    private void DecryptChildren(sprỶ primitive)
    {
        sprᡪ dictionary = primitive as sprᡪ;
        buc array = primitive as buc;

        if (dictionary != null && !dictionary.ᜑ())
        {
            foreach (sprỶ item in dictionary.gtr())
                this.DecryptChildren(item);

            this.DecryptPrimitive(dictionary as sprᜂ);
            return;
        }

        if (array != null)
        {
            foreach (sprỶ item in array)
                this.DecryptChildren(item);

            return;
        }

        if (!(primitive is sprᴓ))
        {
            this.DecryptPrimitive(primitive as sprᜂ);
            return;
        }

        if ((primitive as sprᴓ).ᜄ() || (primitive as sprᴓ).ᜃ())
            return;

        this.DecryptPrimitive(primitive as sprᜂ);
    }

    /// <summary>
    /// Returns the parser's bytes for the primitive. This needs a parser, so it only works on an
    /// instance built over a source stream.
    /// </summary>
    public byte[] ᜅ(sprỶ primitive)
    {
        if (primitive == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("231", 8));

        return parser.ᜁ(primitive);
    }
    
    /// <summary>
    /// Records a normal row at a byte offset and widens maxGeneration to the reference's
    /// generation.
    /// </summary>
    public void ᜀ(long offset, bmn reference)
    {
        if (bmn.ᜁ(reference, (bmn)null))
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("232", 10));

        this.entries[reference.qwx] = new sprᷛ.bdz(offset, reference);

        this.maxGeneration = System.Math.Max(maxGeneration, (long)reference.qwy);
    }

    /// <summary>
    /// Records a packed row pointing into objectStream. maxGeneration follows the stream's gtq()
    /// because the third field of a packed row holds the stream's per-object value, not a
    /// generation.
    /// </summary>
    public void ᜀ(sprẊ objectStream, bmn reference)
    {
        this.entries[reference.qwx] = new sprᷛ.bdz(this, objectStream, reference);

        this.maxGeneration = System.Math.Max(maxGeneration, (long)objectStream.gtq());
    }
    
    /// <summary>
    /// Same as the normal-row overload, but free marks the row as free.
    /// </summary>
    public void ᜀ(long offset, bmn reference, bool free)
    {
        if (bmn.ᜁ(reference, (bmn)null))
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("233", 16));

        this.entries[reference.qwx] = new sprᷛ.bdz(offset, reference, free);

        this.maxGeneration = System.Math.Max(this.maxGeneration, (long)reference.qwy);
    }
    
    /// <summary>
    /// Saves the whole document to writer. During an incremental update where the catalog has a
    /// particular entry, the header is written only when the dictionary under a second key lacks a
    /// third key. Otherwise the header always opens the output.
    /// </summary>
    public void ᜅ(ayf writer)
    {
        if (writer == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("234", 15));

        if (catalog != null && catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("235", 15)) && ᜍ().FileStructure.IncrementalUpdate)
        {
            sprᡪ previousCatalog = null;
            if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("236", 15)) is sprᡪ)
                previousCatalog = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("236", 15)) as sprᡪ;
            else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("236", 15)) is sprី)
                previousCatalog = (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("236", 15)) as sprី).ᜅ() as sprᡪ;

            if (!previousCatalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("237", 15)))
                this.WriteHeader(writer);
        }
        else
        {
            this.WriteHeader(writer);
        }

        bool securityEnabled = false;
        LanvoDex.Security.PdfSecurity security = document.Security;
        // Per-save state is reset so numbers and offsets from an earlier save do not reach this
        // one. Trailer targets are then registered so they are written along with the other
        // objects.
        referenceMap = null;
        if (objectStreams != null)
            objectStreams.Clear();
        currentObjectStream = null;
        if (entries != null)
            entries.Clear();
        this.RegisterTrailerReferences();

        // With a text table, a new document and an encryptor that reports swe() true with both
        // svz() and svy() empty, objects are written with security.Enabled set to false. The
        // earlier value is held in securityEnabled.
        if (document.FileStructure.CrossReferenceType == LanvoDex.PdfCrossReferenceType.CrossReferenceTable
            && security != null && security.Enabled && security.Encryptor.swe()
            && document is LanvoDex.PdfNewDocument
            && security.Encryptor.svz().Length == 0 && security.Encryptor.svy().Length == 0)
        {
            securityEnabled = security.Enabled;
            security.Enabled = false;
        }

        this.WriteObjects(writer);

        if (document.FileStructure.CrossReferenceType == LanvoDex.PdfCrossReferenceType.CrossReferenceTable
            && security != null && security.Enabled && security.Encryptor.swe()
            && document is LanvoDex.PdfNewDocument
            && security.Encryptor.svz().Length == 0 && security.Encryptor.svy().Length == 0)
        {
            security.Enabled = securityEnabled;
        }

        // The count after the objects are written but before object streams and the
        // cross-reference stream take numbers. ᜀ(num) near the end writes it back, so those later
        // numbers do not stay in the count.
        int num = this.ᜉ();
        this.WriteObjectStreams(writer);
        if (writer.ᜂ().CanSeek)
            writer.ᜁ(writer.ᜅ());

        // Offset where the cross-reference data starts. It goes into the start pointer written
        // last, and for a stream also into the stream's own row.
        long position = writer.ᜄ();
        // Object 0 is recorded as a free row. Its generation of -1 becomes 65535 when the text
        // table casts it to ushort.
        this.ᜀ(0L, new bmn(0L, -1), true);
        // Offset of the source file's previous section, so the new section can link to it. It is
        // zeroed when renumbering, which keeps it out of the trailer because only nonzero values
        // are added.
        long previous = parser != null ? parser.ᜂ() : 0L;
        previous = renumberObjects ? 0L : previous;

        if (this.UsesCrossReferenceStream(writer.ᜆ()))
        {
            bmn reference;
            yv crossReferenceStream = this.CreateCrossReferenceStream(previous, position, out reference);
            crossReferenceStream.ᜄ();
            this.WriteIndirectObject((sprỶ)crossReferenceStream, reference, writer);
        }
        else
        {
            // Text form: two constant strings, then every table section, then the trailer with the
            // current count.
            writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("238", 15));
            writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("239", 15));
            this.WriteCrossReferenceTable(writer);
            this.WriteTrailer(writer, (long)this.ᜉ(), previous);
        }

        this.WriteStartCrossReference(writer, position);
        this.ᜀ(num);
        // Runs after the start pointer has been written, so the ᜀ(false) calls on each stored
        // object cannot change what this save wrote.
        for (int index = 0; index < this.GetDocumentObjects().ᜀ(); index++)
        {
            sprᾞ.hz entry = this.GetDocumentObjects().ᜀ(index);
            entry.ᜂ().ᜀ(false);
        }
    }

    /// <summary>
    /// Same lookup as the overload below, with the isNew result discarded.
    /// </summary>
    internal bmn ᜃ(sprỶ primitive)
    {
        bool isNew;
        return this.ᜀ(primitive, out isNew);
    }

    /// <summary>
    /// Finds or assigns the reference under which primitive is written. An object stream gets its
    /// stream reference. A sprី is unwrapped, and for new documents its target gets ᜀ(true). A sprᾎ
    /// is replaced by its ᜀ(). A number already stamped on the primitive is trusted only when that
    /// collection slot holds this same object; otherwise the collection is searched.
    /// </summary>
    internal bmn ᜀ(sprỶ primitive, out bool isNew)
    {
        bool registered = false;

        if (primitive is sprẊ)
        {
            bmn streamReference = this.GetObjectStreamReference(primitive as sprẊ);
            isNew = registered;
            return streamReference;
        }

        if (primitive is sprី)
        {
            primitive = (primitive as sprី).ᜅ();
            if (document is LanvoDex.PdfNewDocument)
                primitive.ᜀ(true);
        }

        if (primitive is sprᾎ)
            primitive = (primitive as sprᾎ).ᜀ();

        bmn reference = null;
        bool notReferenced;

        if (primitive.ᜁ())
        {
            // Example: with ᜂ() = 5 and ten stored objects, slot 4 is checked. If it equals the
            // primitive, that slot's reference is reused; if not, the collection is searched for
            // the object. A stamped number of 0, or one past the count, leaves the reference null.
            if (documentObjects.ᜀ() > 0 && primitive.ᜂ() > 0 && documentObjects.ᜀ() > primitive.ᜂ() - 1)
            {
                if (documentObjects.ᜀ(primitive.ᜂ() - 1).Equals(primitive))
                    reference = ᜍ().PdfObjects.ᜁ(primitive.ᜂ() - 1);
                else
                    reference = ᜍ().PdfObjects.ᜀ(primitive, out notReferenced);
            }
        }
        else
        {
            reference = ᜍ().PdfObjects.ᜀ(primitive, out notReferenced);
        }

        // notReferenced is true only when no reference was found and the status is not Referenced.
        // It decides how the object is added before it gets its reference.
        if (bmn.ᜁ(reference, (bmn)null))
            notReferenced = primitive.ᜀ() != LanvoDex.IO.PrimitiveStatus.Referenced;
        else
            notReferenced = false;

        bool added;

        if (renumberObjects)
        {
            // Renumber mode. An unregistered object gets nextObjectNumber (post-incremented), or
            // the collection count when that is 0. A result of 0 or less becomes 1, with 2 next.
            // Every reference, old or new, then goes through MapReference, so the written number
            // always comes from ᜆ.
            if (bmn.ᜁ(reference, (bmn)null))
            {
                long number = nextObjectNumber > 0 ? nextObjectNumber++ : ᜍ().PdfObjects.ᜀ();
                if (number <= 0L)
                {
                    number = 1L;
                    nextObjectNumber = 2;
                }

                reference = new bmn(number, 0);

                if (notReferenced)
                    ᜍ().PdfObjects.ᜀ(primitive, reference);
                else
                    ᜍ().PdfObjects.ᜀ(primitive, reference, out added);
            }

            reference = this.MapReference(reference);
        }

        // Normal mode with no reference yet: take the next number from ᜆ, add the object under it
        // (calling ᜃ first when notReferenced), stamp the number on the primitive and reset its
        // status to None.
        if (bmn.ᜁ(reference, (bmn)null))
        {
            reference = new bmn((long)ᜆ(), 0);

            if (notReferenced)
            {
                ᜍ().PdfObjects.ᜃ(primitive);
                ᜍ().PdfObjects.ᜀ(primitive, reference, out added);
            }
            else
            {
                ᜍ().PdfObjects.ᜀ(primitive, reference, out added);
            }

            primitive.ᜀ((int)reference.qwx);
            primitive.ᜀ(LanvoDex.IO.PrimitiveStatus.None);
            registered = true;
        }

        // isNew is always true in renumber mode. Otherwise it is true only when a number was just
        // assigned here, and it is false for object streams.
        isNew = registered || renumberObjects;
        return reference;
    }

    /// <summary>
    /// Switches to renumber mode. It removes two entries from the parser's trailer, continues
    /// numbering from the cached count when that is positive, and zeroes the cache so ᜉ reads it
    /// again.
    /// </summary>
    internal void ᜏ()
    {
        parser.ᜅ().ᜇ(LanvoDex.Actions.PdfNamedAction.b("248", 6));
        parser.ᜅ().ᜇ(LanvoDex.Actions.PdfNamedAction.b("249", 6));

        if (objectCount > 0)
            nextObjectNumber = objectCount;

        objectCount = 0;
        renumberObjects = true;
    }

    /// <summary>
    /// Each trailer value that is a sprី wrapper whose target is not yet stored gets its target
    /// added, so that target is written and numbered like any other object.
    /// </summary>
    private void RegisterTrailerReferences()
    {
        foreach (sprỶ item in ᜋ().gtr())
        {
            sprី reference = item as sprី;
            if (sprី.ᜀ(reference, (sprី)null) && !ᜍ().PdfObjects.ᜁ(reference.ᜅ()))
                ᜍ().PdfObjects.ᜃ(reference.ᜅ());
        }
    }

    /// <summary>
    /// A dictionary whose resolved type entry equals a certain name and which lacks a certain other
    /// key is replaced by the dictionary of the page the document's page collection returns for it.
    /// The new dictionary is put into the same collection slot, so later lookups find it. Page
    /// widgets, new pages and non-dictionaries pass through unchanged.
    /// </summary>
    private sprỶ ReplacePageDictionary(sprỶ primitive)
    {
        if (primitive is LanvoDex.PdfPageWidget)
            return primitive;

        sprᡪ dictionary = primitive as sprᡪ;
        if (dictionary == null || primitive is LanvoDex.PdfNewPage || !dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("250", 18)))
            return primitive;

        sprỶ typeEntry = dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("250", 18));
        // Resolved through ᜄ, so an indirect type value may be read from the parser and may push
        // onto the reference stack.
        sprỶ type = ᜄ(typeEntry);
        string typeName = string.Empty;

        if (type is aut)
            typeName = (type as aut).ᜅ();
        else if (type is sprᴓ)
            typeName = (type as sprᴓ).ᜆ();

        if (typeName == LanvoDex.Actions.PdfNamedAction.b("251", 18) && !dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("252", 18)))
        {
            LanvoDex.PdfPageBase page = (ᜍ() as spr⃜).Pages.ᜄ(dictionary);
            primitive = ((sprᾎ)page).ᜀ();
            sprᾞ objects = ᜍ().PdfObjects;
            int index = objects.ᜂ((sprỶ)dictionary);

            if (index >= 0)
                objects.ᜀ(index, primitive);
        }

        return primitive;
    }

    /// <summary>
    /// Builds the cross-reference stream. It reuses the trailer object when that is a yv, removing
    /// two entries first. It takes a new number for itself and records its own row at position, so
    /// the stream lists itself. Each contiguous run of numbers adds a start and count pair to the
    /// sections array, and the packed rows become the stream data.
    /// </summary>
    private yv CreateCrossReferenceStream(long previous, long position, out bmn reference)
    {
        yv crossReference = ᜋ() as yv;

        if (crossReference == null)
        {
            crossReference = new yv();
        }
        else
        {
            crossReference.ᜇ(LanvoDex.Actions.PdfNamedAction.b("253", 4));
            crossReference.ᜇ(LanvoDex.Actions.PdfNamedAction.b("254", 4));
        }

        buc sections = new buc();
        reference = new bmn((long)ᜆ(), 0);
        this.ᜀ(position, reference);
        long start = 0L;
        long count = 0L;
        // Field widths: 1 byte for the type, then enough for the larger of position and the object
        // count, then enough for maxGeneration. Example: position 70000 with 40 objects gives
        // max(3,1) = 3, and maxGeneration 0 gives 1, so widths are {1,3,1} and each row takes 5
        // bytes.
        int[] widths = new int[] { 1, 8, 1 };
        widths[1] = System.Math.Max(this.GetByteCount((ulong)position), this.GetByteCount((ulong)ᜉ()));
        widths[2] = this.GetByteCount((ulong)maxGeneration);

        using (MemoryStream data = new MemoryStream(100))
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(data))
            {
                // FindNextSection moves start past any gap, and the loop stops at the first empty
                // run.
                while ((count = this.FindNextSection(ref start)) > 0L)
                {
                    sections.ᜃ((sprỶ)new sprỘ(start));
                    sections.ᜃ((sprỶ)new sprỘ(count));
                    this.WriteStreamEntries(binaryWriter, start, count, widths);
                    start += count;
                }

                binaryWriter.Flush();
                crossReference.ᜁ(data.ToArray());
            }
        }

        ((sprᡪ)crossReference).ᜀ(LanvoDex.Actions.PdfNamedAction.b("257", 4), (sprỶ)sections);
        ((sprᡪ)crossReference).ᜀ(LanvoDex.Actions.PdfNamedAction.b("258", 4), (sprỶ)new sprỘ(ᜉ()));

        // The previous-section link is added only when nonzero, which is never the case in
        // renumber mode.
        if (previous != 0L)
            ((sprᡪ)crossReference).ᜀ(LanvoDex.Actions.PdfNamedAction.b("259", 4), (sprỶ)new sprỘ(previous));

        ((sprᡪ)crossReference).ᜀ(LanvoDex.Actions.PdfNamedAction.b("260", 4), (sprỶ)new aut(LanvoDex.Actions.PdfNamedAction.b("261", 4)));
        ((sprᡪ)crossReference).ᜀ(LanvoDex.Actions.PdfNamedAction.b("262", 4), (sprỶ)new buc(widths));

        // Copies every entry of the source trailer that the new stream lacks, except two keys, so
        // an update keeps the rest of the original trailer.
        if (parser != null)
        {
            sprᡪ sourceTrailer = parser.ᜅ();
            foreach (aut key in sourceTrailer.gtt())
            {
                bool exists = ((sprᡪ)crossReference).ᜁ(key);
                if (!exists
                    && key.ᜅ() != LanvoDex.Actions.PdfNamedAction.b("255", 4)
                    && key.ᜅ() != LanvoDex.Actions.PdfNamedAction.b("256", 4))
                {
                    ((sprᡪ)crossReference).ᜀ(key, sourceTrailer.ᜀ(key));
                }
            }
        }

        this.ForceAsciiIdentifiers((sprᡪ)crossReference);
        ((sprᡪ)crossReference).ᜃ(false);
        return crossReference;
    }

    /// <summary>
    /// Byte width for a value. Thresholds use &gt;=, so 254 gives 1, 255 gives 2, 65535 gives 3,
    /// 16777215 gives 4, and 4294967295 or more gives 8. No width between 5 and 7 is ever returned.
    /// </summary>
    private int GetByteCount(ulong value)
    {
        if (value >= 4294967295ul)
            return 8;

        if (value >= 65535ul)
            return value >= 16777215ul ? 4 : 3;

        return value >= 255ul ? 2 : 1;
    }

    /// <summary>
    /// Writes count rows starting at start. Every number in the range needs a row, which
    /// FindNextSection ensures. Free rows write ᜀ() and the generation, normal rows write the byte
    /// offset ᜁ() and the generation, and packed rows write the containing stream's number and the
    /// stream's value for this object.
    /// </summary>
    private void WriteStreamEntries(BinaryWriter binaryWriter, long start, long count, int[] widths)
    {
        for (long number = start; number < start + count; number++)
        {
            sprᷛ.bdz entry = entries[number];
            // The enum value cast to a byte is the row's type field. Any other type makes the
            // switch throw.
            binaryWriter.Write((byte)entry.ᜄ);

            switch (entry.ᜄ)
            {
                case ar.ObjectType.Free:
                    this.WriteNumber(binaryWriter, entry.ᜀ(), widths[1]);
                    this.WriteNumber(binaryWriter, (long)entry.pob, widths[2]);
                    break;
                case ar.ObjectType.Normal:
                    this.WriteNumber(binaryWriter, entry.ᜁ(), widths[1]);
                    this.WriteNumber(binaryWriter, (long)entry.pob, widths[2]);
                    break;
                case ar.ObjectType.Packed:
                    this.WriteNumber(binaryWriter, entry.ᜀ(), widths[1]);
                    this.WriteNumber(binaryWriter, entry.ᜁ(), widths[2]);
                    break;
                default:
                    throw new LanvoDex.Exceptions.PdfDocumentException(LanvoDex.Actions.PdfNamedAction.b("263", 2));
            }
        }
    }

    /// <summary>
    /// Writes big-endian, highest byte first. Example: 0x012345 at width 3 writes 01 23 45. At
    /// width 4 it gains a leading 00, and at width 2 the 01 is dropped.
    /// </summary>
    private void WriteNumber(BinaryWriter binaryWriter, long value, int width)
    {
        for (int index = width - 1; index >= 0; index--)
        {
            byte part = (byte)(value >> (index << 3) & 255L);
            binaryWriter.Write(part);
        }
    }

    /// <summary>
    /// Sets the trailer's ᜃ(false). When the encryptor's swe() is true, it makes sure an encryption
    /// dictionary exists, creating and storing one and linking it from the trailer if needed. The
    /// encryptor then fills the dictionary, and two trailer entries are set: the encryptor's svw()
    /// and a reference to the dictionary.
    /// </summary>
    private void PrepareEncryption()
    {
        LanvoDex.Security.PdfSecurity security = document.Security;
        ᜋ().ᜃ(false);

        if (!security.Encryptor.swe())
            return;

        sprᡪ dictionary = ᜇ();
        if (dictionary == null)
        {
            dictionary = new sprᡪ();
            dictionary.ᜃ(false);
            document.PdfObjects.ᜃ(dictionary);
            sprី reference = new sprី((sprỶ)dictionary);
            ᜋ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("264", 2), (sprỶ)reference);
        }

        security.Encryptor.ᜀ(dictionary);
        ᜋ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("265", 2), (sprỶ)security.Encryptor.svw());
        ᜋ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("266", 2), (sprỶ)new sprី((sprỶ)dictionary));
    }

    private void WriteObjects(ayf writer)
    {
        if (writer == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("267", 11));

        sprᾞ objects = this.GetDocumentObjects();

        // Restarting the count at 1 makes ᜆ hand out 1, 2, 3 and so on in write order.
        if (renumberObjects)
        {
            this.ᜀ(1);
            referenceMap = null;
        }

        this.PrepareEncryption();

        // Pages added through sections that are not in the page cache are appended to the kids
        // array of the catalog's page tree. A page missing either of two keys gets a four-number
        // array 0 0 width height for it. Each added page copies the parent entry of the first
        // existing kid, so that kids array must not be empty.
        if (ᜊ() != null && ᜍ().Sections != null && ᜍ().Sections.dxz != null)
        {
            List<sprᡪ> pageDictionaries = new List<sprᡪ>();

            if (ᜍ().Sections.Count > 0)
            {
                for (int sectionIndex = 0; sectionIndex < ᜍ().Sections.Count; sectionIndex++)
                {
                    LanvoDex.PdfSection section = ᜍ().Sections[sectionIndex];

                    for (int pageIndex = 0; pageIndex < section.NewPages.Count; pageIndex++)
                    {
                        LanvoDex.PdfNewPage page = section.NewPages[pageIndex];

                        if (ᜍ().Pages.PageCache.ContainsValue((LanvoDex.PdfPageBase)page))
                            continue;

                        sprᡪ pageDictionary = page.Dictionary;

                        if (!pageDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("268", 11)))
                        {
                            buc box = new buc();
                            box.ᜃ((sprỶ)new sprỘ(0));
                            box.ᜃ((sprỶ)new sprỘ(0));
                            box.ᜃ((sprỶ)new sprỘ(page.Size.Width));
                            box.ᜃ((sprỶ)new sprỘ(page.Size.Height));
                            pageDictionary.ᜁ(LanvoDex.Actions.PdfNamedAction.b("268", 11), (sprỶ)box);
                        }

                        if (!pageDictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.b("269", 11)))
                        {
                            buc box = new buc();
                            box.ᜃ((sprỶ)new sprỘ(0));
                            box.ᜃ((sprỶ)new sprỘ(0));
                            box.ᜃ((sprỶ)new sprỘ(page.Size.Width));
                            box.ᜃ((sprỶ)new sprỘ(page.Size.Height));
                            pageDictionary.ᜁ(LanvoDex.Actions.PdfNamedAction.b("269", 11), (sprỶ)box);
                        }

                        pageDictionaries.Add(pageDictionary);
                    }
                }

                sprỶ pagesEntry = ᜊ().ᜈ(LanvoDex.Actions.PdfNamedAction.b("270", 11));
                if (pagesEntry is sprី)
                    pagesEntry = (pagesEntry as sprី).ᜅ();

                sprᡪ pages = pagesEntry as sprᡪ;
                sprỶ kidsEntry = pages.ᜈ(LanvoDex.Actions.PdfNamedAction.b("271", 11));
                if (kidsEntry is sprី)
                    kidsEntry = (kidsEntry as sprី).ᜅ();

                buc kids = kidsEntry as buc;
                sprỶ firstKid = kids.ᜂ(0);
                if (firstKid is sprី)
                    firstKid = (firstKid as sprី).ᜅ();

                sprᡪ firstPage = firstKid as sprᡪ;
                sprỶ parent = firstPage.ᜈ(LanvoDex.Actions.PdfNamedAction.b("272", 11));

                for (int index = 0; index < pageDictionaries.Count; index++)
                {
                    pageDictionaries[index].ᜁ(LanvoDex.Actions.PdfNamedAction.b("272", 11), parent);
                    kids.ᜃ((sprỶ)pageDictionaries[index]);
                }

                pages.ᜀ(LanvoDex.Actions.PdfNamedAction.b("271", 11), (sprỶ)kids);
                ᜊ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("270", 11), (sprỶ)pages);
            }
        }

        bool flattenForm = false;
        // When the document is an spr⃜ with a non-null ᜊ() and its form is flattened, one key is
        // removed from each dictionary written.
        if (ᜍ() is spr⃜ && (ᜍ() as spr⃜).ᜊ() != null && ᜍ().Form != null && ᜍ().Form.IsFlatten)
            flattenForm = true;

        for (int index = 0; index < objects.ᜀ(); index++)
        {
            sprᾞ.hz entry = objects.ᜀ(index);

            // Without renumbering, stored entries whose ᜀ() is false are skipped; with
            // renumbering, every stored object is written.
            if (!entry.ᜀ() && !renumberObjects)
                continue;

            sprỶ primitive = entry.ᜂ();

            if (flattenForm && primitive is sprᡪ && (primitive as sprᡪ).ᜆ(LanvoDex.Actions.PdfNamedAction.b("273", 11)))
                (primitive as sprᡪ).ᜇ(LanvoDex.Actions.PdfNamedAction.b("273", 11));

            if (ᜍ() is LanvoDex.PdfNewDocument)
                primitive.ᜀ(true);

            // For a bud when the conformance level is Pdf_A1A, a bqh structure is built and a
            // reference to its ᜃ() result is stored in the bud before writing.
            if (primitive is bud && LanvoDex.PdfNewDocument.ConformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1A)
            {
                bqh structure = new bqh(document);
                structure.ᜁ();
                (primitive as bud).ᜀ(LanvoDex.Actions.PdfNamedAction.b("274", 11), (sprỶ)new sprី((sprỶ)structure.ᜃ()));
            }

            // The trailer is never written as a numbered object here. It goes out as the trailer
            // or the cross-reference stream.
            if (object.ReferenceEquals(primitive, ᜋ()))
                continue;

            // Same incremental-update check as for the header: when the dictionary under the
            // second key has the third key, the bud is not written.
            if (primitive is bud && catalog != null && catalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("275", 11)) && ᜍ().FileStructure.IncrementalUpdate)
            {
                sprᡪ previousCatalog = null;
                if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("276", 11)) is sprᡪ)
                    previousCatalog = catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("276", 11)) as sprᡪ;
                else if (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("276", 11)) is sprី)
                    previousCatalog = (catalog.ᜈ(LanvoDex.Actions.PdfNamedAction.b("276", 11)) as sprី).ᜅ() as sprᡪ;

                if (!previousCatalog.ᜆ(LanvoDex.Actions.PdfNamedAction.b("277", 11)))
                    this.ᜀ(primitive, writer);
            }
            else
            {
                this.ᜀ(primitive, writer);
            }
        }
    }

    /// <summary>
    /// Runs after all objects have been packed. A stream without a reference gets a number now,
    /// then its offset is recorded and it is written as a normal object.
    /// </summary>
    private void WriteObjectStreams(ayf writer)
    {
        if (objectStreams == null)
            return;

        foreach (sprᷛ.bea entry in objectStreams)
        {
            bmn reference = entry.ᜀ;

            if (bmn.ᜁ(reference, (bmn)null))
            {
                reference = new bmn((long)ᜆ(), 0);
                entry.ᜀ = reference;
            }

            document.CurrentSavingObj = reference;
            this.ᜀ(writer.ᜄ(), reference);
            this.WriteIndirectObject((sprỶ)entry.ᜁ, reference, writer);
        }
    }

    /// <summary>
    /// Null maps to null. Otherwise the first request for a reference takes a new number from ᜆ,
    /// and every later request returns that same number.
    /// </summary>
    private bmn MapReference(bmn reference)
    {
        if (bmn.ᜁ(reference, (bmn)null))
            return null;

        if (referenceMap == null)
            referenceMap = new Dictionary<bmn, bmn>(100);

        bmn mapped = referenceMap.ContainsKey(reference) ? referenceMap[reference] : null;

        if (bmn.ᜁ(mapped, (bmn)null))
        {
            mapped = new bmn((long)ᜆ(), 0);
            referenceMap[reference] = mapped;
        }

        return mapped;
    }

    /// <summary>
    /// Finds the entry for this stream by identity and gives it a reference on first request.
    /// Storing that reference on the entry means the packed rows and the stream's written header
    /// use the same number.
    /// </summary>
    private bmn GetObjectStreamReference(sprẊ objectStream)
    {
        sprᷛ.bea entry = null;
        int count = objectStreams.Count;

        for (int index = 0; index < count; index++)
        {
            entry = objectStreams[index];
            if (object.ReferenceEquals(entry.ᜁ, objectStream))
                break;
        }

        bmn reference = entry.ᜀ;
        if (bmn.ᜁ(reference, (bmn)null))
            reference = new bmn((long)ᜆ(), 0);

        entry.ᜀ = reference;
        return reference;
    }

    /// <summary>
    /// Writes one object: a bxp whose swe() is false is skipped. For a bud, one trailer entry is
    /// set to its reference when that entry is absent, or when it is present and the document is
    /// not new. Under certain conformance levels the encryptor's svw() is also stored in the
    /// trailer.
    /// </summary>
    internal void ᜀ(sprỶ primitive, ayf writer)
    {
        if (writer == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("278", 2));

        if (primitive == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("279", 2));

        if (primitive is bxp && !(primitive as bxp).swe())
            return;

        bmn reference = ᜃ(primitive);

        if (primitive is bud)
        {
            if (!ᜋ().ᜆ(LanvoDex.Actions.PdfNamedAction.b("280", 2))
                || (ᜋ().ᜆ(LanvoDex.Actions.PdfNamedAction.b("281", 2)) && !(ᜍ() is LanvoDex.PdfNewDocument)))
            {
                ᜋ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("282", 2), (sprỶ)reference);
            }

            if (sprṈ.ᜀ(LanvoDex.PdfNewDocument.ConformanceLevel)
                || LanvoDex.PdfNewDocument.ConformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_X1A2001)
            {
                LanvoDex.Security.PdfSecurity security = document.Security;
                ᜋ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("283", 2), (sprỶ)security.Encryptor.svw());
            }
        }

        document.CurrentSavingObj = reference;

        // Anything other than a yv, a bud, an auv or a dictionary whose ᜐ() is false can be
        // packed. Packing happens only when the output uses a cross-reference stream and the
        // generation is 0.
        bool compressible = primitive is sprᡪ ? (primitive as sprᡪ).ᜐ() : true;
        bool packable;
        if (primitive is yv || !compressible || primitive is bud)
            packable = false;
        else
            packable = !(primitive is auv);

        if (packable && this.UsesCrossReferenceStream(writer.ᜆ()) && reference.qwy == 0)
        {
            this.AddToObjectStream(primitive, reference, writer);
            return;
        }

        this.ᜀ(writer.ᜄ(), reference);
        this.WriteIndirectObject(primitive, reference, writer);

        // If the object just written directly is the stream being filled, later objects start a
        // new stream.
        if (object.ReferenceEquals(primitive, currentObjectStream))
            currentObjectStream = null;
    }

    /// <summary>
    /// Records the packed row before adding the object to the stream. Each stream holds up to 100
    /// objects: once ᜂ() reaches 100, the next call starts a new stream.
    /// </summary>
    private void AddToObjectStream(sprỶ primitive, bmn reference, ayf writer)
    {
        if (currentObjectStream == null)
        {
            currentObjectStream = new sprẊ(document);
            this.RegisterObjectStream(writer);
        }

        currentObjectStream.ᜂ();
        this.ᜀ(currentObjectStream, reference);
        currentObjectStream.ᜀ(primitive, reference);

        if (currentObjectStream.ᜂ() >= 100)
            currentObjectStream = null;
    }

    /// <summary>
    /// The new entry has no reference yet. GetObjectStreamReference or WriteObjectStreams assigns
    /// one later.
    /// </summary>
    private void RegisterObjectStream(ayf writer)
    {
        sprᷛ.bea entry = new sprᷛ.bea(null, currentObjectStream);

        if (objectStreams == null)
            objectStreams = new List<sprᷛ.bea>(10);

        objectStreams.Add(entry);
    }

    /// <summary>
    /// Writes the object number, a separator, the generation and constant strings, then the
    /// serialized primitive. Names, numbers, sprᜮ values and arrays, or any object under Pdf_A1B,
    /// get one extra constant string before the closing strings. The stream is repositioned to
    /// writer.ᜅ() when it is seekable and differs from ᜄ().
    /// </summary>
    private void WriteIndirectObject(sprỶ primitive, bmn reference, ayf writer)
    {
        long position = writer.ᜅ();

        if (writer.ᜂ().CanSeek && writer.ᜄ() != position)
            writer.ᜁ(position);

        writer.ᜀ(reference.qwx.ToString(CultureInfo.InvariantCulture));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("284", 16));
        writer.ᜀ(reference.qwy.ToString(CultureInfo.InvariantCulture));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("285", 16));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("286", 16));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("287", 16));
        primitive.ᜀ((oa)writer);

        if (primitive is aut || primitive is sprỘ || primitive is sprᜮ || primitive is buc
            || ᜍ().Conformance == LanvoDex.PdfConformanceLevel.Pdf_A1B)
        {
            writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("288", 16));
        }

        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("289", 16));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("290", 16));
    }

    /// <summary>
    /// Loops until FindNextSection returns 0. That last zero-length call is still passed on, and
    /// WriteCrossReferenceSection ignores it.
    /// </summary>
    private void WriteCrossReferenceTable(ayf writer)
    {
        if (writer == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("291", 19));

        long start = 0L;
        long count = 0L;

        do
        {
            count = this.FindNextSection(ref start);
            this.WriteCrossReferenceSection(writer, start, count);
            start += count;
        }
        while (count != 0L);
    }

    /// <summary>
    /// Moves start to the first number at or after it that has a row and returns how many
    /// consecutive numbers have rows. The limit is the object count, or the collection count plus
    /// one when the count is not positive. Example: rows {0,1,2,5,6} with a limit of 7: start 0
    /// returns 3, start 3 moves to 5 and returns 2, start 7 returns 0.
    /// </summary>
    private long FindNextSection(ref long start)
    {
        long length = 0L;
        int size = ᜉ();

        if (size <= 0)
            size = ᜍ().PdfObjects.ᜀ() + 1;

        if (start >= size)
            return length;

        long number = start;
        while (number < size && !entries.ContainsKey(number))
            number++;

        start = number;

        while (number < size && entries.ContainsKey(number))
        {
            length++;
            number++;
        }

        return length;
    }

    private void WriteCrossReferenceSection(ayf writer, long start, long count)
    {
        if (writer == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("292", 1));

        // Empty runs and runs starting at or past the object count write nothing, not even a
        // header line.
        if (count <= 0L || start >= ᜉ())
            return;

        writer.ᜀ(string.Format(LanvoDex.Actions.PdfNamedAction.b("293", 1), (object)start, (object)count, (object)LanvoDex.Actions.PdfNamedAction.b("294", 1)));

        for (long number = start; number < start + count; number++)
        {
            sprᷛ.bdz entry = entries[number];
            string line = ᜀ(entry.ᜁ(), (long)entry.pob, entry.ᜄ == ar.ObjectType.Free);
            writer.ᜀ(line);
        }
    }

    /// <summary>
    /// Builds one text-table line: the offset and the generation (cast to ushort) formatted with
    /// constant patterns, one of two markers depending on free, then a terminator.
    /// </summary>
    internal static string ᜀ(long offset, long generation, bool free)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(offset.ToString(LanvoDex.Actions.PdfNamedAction.b("295", 0)));
        builder.Append(((ushort)generation).ToString(LanvoDex.Actions.PdfNamedAction.b("296", 0)));
        builder.Append(free ? LanvoDex.Actions.PdfNamedAction.b("297", 0) : LanvoDex.Actions.PdfNamedAction.b("298", 0));
        builder.Append(LanvoDex.Actions.PdfNamedAction.b("299", 0));
        return builder.ToString();
    }

    private void WriteTrailer(ayf writer, long size, long previous)
    {
        if (writer == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("300", 17));

        // Adds the previous link only when nonzero and sets the count from the cached objectCount.
        // It then serializes a new sprᡪ built from the trailer with ᜃ(false), leaving the stored
        // trailer's own ᜃ flag as it was.
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("301", 17));
        sprᡪ trailerDictionary = ᜋ();

        if (previous != 0L)
            trailerDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("302", 17), (sprỶ)new sprỘ(previous));

        this.ForceAsciiIdentifiers(trailerDictionary);
        trailerDictionary.ᜀ(LanvoDex.Actions.PdfNamedAction.b("303", 17), (sprỶ)new sprỘ(objectCount));
        trailerDictionary = new sprᡪ(trailerDictionary);
        trailerDictionary.ᜃ(false);
        trailerDictionary.ᜀ((oa)writer);
    }

    /// <summary>
    /// Resolves an array entry and switches each element to ASCII encoding. The foreach casts every
    /// element to sprᴓ, so any other element type throws.
    /// </summary>
    private void ForceAsciiIdentifiers(sprᡪ dictionary)
    {
        buc identifiers = ᜂ(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.b("304", 7))) as buc;

        if (identifiers == null)
            return;

        foreach (sprᴓ identifier in identifiers)
        {
            identifier.ᜀ(sprᴓ.ForceEncoding.ASCII);
            identifier.ᜉ();
        }
    }

    private void WriteStartCrossReference(ayf writer, long position)
    {
        if (writer == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("240", 13));

        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("241", 13));
        writer.ᜀ(position.ToString() + LanvoDex.Actions.PdfNamedAction.b("242", 13));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("243", 13));
    }

    /// <summary>
    /// Writes the version string and a fixed five-byte sequence, each followed by the same constant
    /// string that also opens the header.
    /// </summary>
    private void WriteHeader(ayf writer)
    {
        byte[] sourceArray = new byte[5] { (byte)37, (byte)226, (byte)227, (byte)207, (byte)211 };
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("63", 15));
        
        string version = this.GetVersionString(writer.ᜆ());
        writer.ᜀ(version);
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("63", 15));
        writer.ᜀ(sourceArray);
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.b("63", 15));
    }

    private string GetVersionString(LanvoDex.PdfDocumentBase pdfDocument)
    {
        if (pdfDocument == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("244", 7));

        // The Version enum's integer value is appended to a constant prefix, so a value of 7
        // yields the prefix followed by "7".
        int num = (int)pdfDocument.FileStructure.Version;
        string str = LanvoDex.Actions.PdfNamedAction.b("244", 7) + num.ToString();
        return str;
    }

    /// <summary>
    /// With a parser, the output follows the source file's form: a stream when the source trailer
    /// is a yv, otherwise a table. Without a parser, the document's CrossReferenceType setting
    /// decides.
    /// </summary>
    private bool UsesCrossReferenceStream(LanvoDex.PdfDocumentBase pdfDocument)
    {
        if (pdfDocument == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("245", 18));

        bool preferStreams;
        if (parser == null)
            preferStreams = pdfDocument.FileStructure.CrossReferenceType == LanvoDex.PdfCrossReferenceType.CrossReferenceStream;
        else
            preferStreams = (object)parser.ᜅ() as yv != null;
        return preferStreams;
    }
    
    public void Dispose()
    {
        this.ᜁ(true);
        System.GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Repeat calls return at once because of the disposed flag. The first call closes the held
    /// stream and drops the rows, parser, catalog, trailer and document.
    /// </summary>
    public void ᜁ(bool disposing)  
    {
        if (this.disposed)
            return;

        if (stream != null)
        {
            stream.Close();
            stream = null;
        }
        if (this.entries != null)
        {
            entries.Clear();
            this.entries = (Dictionary<long, bdz>)null;
        }

        parser = null;
        catalog = null;
        trailer = null;
        document = null;
        this.disposed = true;
        this.documentObjects = (sprᾞ)null;
    }

    #region klas
    /// <summary>
    /// One cross-reference row. Normal and free rows keep a byte offset and a generation in pob.
    /// Packed rows keep their containing stream and store the object's own number in offset.
    /// </summary>
    public class bdz
    {
        public int pob;
        private long number;
        private long offset;
        private sprẊ objectStream;
        private sprᷛ owner;
        public ar.ObjectType ᜄ;

        public bdz(long offset, bmn reference)
        {
            if (bmn.ᜁ(reference, (bmn)null))
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("246", 1));

            this.offset = offset;
            this.pob = reference.qwy;
            this.number = reference.qwx;
            this.ᜄ = ar.ObjectType.Normal;
        }

        public bdz(long offset, bmn reference, bool free)
            : this(offset, reference)
        {
            if (bmn.ᜁ(reference, (bmn)null))
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("247", 17));
            this.ᜄ = free ? ar.ObjectType.Free : ar.ObjectType.Normal;
        }

        public bdz(sprᷛ owner, sprẊ objectStream, bmn reference)
        {
            this.owner = owner;
            this.objectStream = objectStream;
            this.offset = reference.qwx;
            this.ᜄ = ar.ObjectType.Packed;
        }

        /// <summary>
        /// For a packed row, asks the owner for the stream's reference on first use and caches its
        /// number. For other rows, returns the number taken from the reference.
        /// </summary>
        internal long ᜀ()
        {
            if (this.number == 0L && this.objectStream != null)
                this.number = this.owner.ᜃ((sprỶ)this.objectStream).qwx;

            return this.number;
        }

        /// <summary>
        /// For a packed row, the stream's ᜀ turns the stored object number into its value inside
        /// the stream. For other rows, it returns the byte offset.
        /// </summary>
        internal long ᜁ()
        {
            if (this.objectStream != null)
                return this.objectStream.ᜀ(this.offset);
            return this.offset;
        }
    }

    /// <summary>
    /// Pairs an object stream with its reference, which stays null until a number is assigned.
    /// </summary>
    internal class bea
    {
        public bmn ᜀ;
        public sprẊ ᜁ;
        public bea(bmn A_0, sprẊ A_1)
        {
            this.ᜀ = A_0;
            this.ᜁ = A_1;
        }
    }
    #endregion
}
