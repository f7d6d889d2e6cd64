/*
 * Serializes a PDF document's object table to an output stream. The output is a header, the
 * indirect objects, any compressed object streams, and then either a classic cross-reference table
 * with a trailer or a cross-reference stream, followed by the start-of-xref marker. When built
 * over a source stream, it also reads objects back through a PdfObjectReader, registers them in
 * the document's ObjectInfo and decrypts them if the source was encrypted. WriteDocument drives
 * saving: it writes modified objects (or all objects when renumbering) through
 * WriteObjectWithReference, which records a byte offset or packs the object into an object stream,
 * then writes the queued object streams and the cross-reference data built from xrefEntries.
 * Object numbers come from a single counter, which is seeded from a numeric trailer entry and
 * advanced by NextObjectNumber.
 */
using System;
using System.Text;
using System.IO;
internal class PdfFileWriter : System.IDisposable
{
    /// <summary>
    /// Cross-reference entries keyed by object number; each Register* call overwrites any earlier
    /// entry for the same number, and WriteDocument clears the map before each save.
    /// </summary>
    private System.Collections.Generic.Dictionary<long, XrefEntry> xrefEntries = new System.Collections.Generic.Dictionary<long, XrefEntry>();
    private PdfObjectReader reader;
    private PdfDictionary trailer;
    private Stream stream;
    /// <summary>
    /// Keys of the objects currently being read by WriteObject; DecryptStream uses the top key's
    /// object number, so the push and pop around a read must stay balanced.
    /// </summary>
    private System.Collections.Generic.Stack<ObjectKey> keyStack = new System.Collections.Generic.Stack<ObjectKey>();
    /// <summary>
    /// Next-object-number counter; zero means "not yet computed", which makes ComputeXrefPosition
    /// re-read it from the trailer.
    /// </summary>
    private int xrefPosition;
    /// <summary>
    /// Largest value that must fit in the third field of a cross-reference stream row: a generation
    /// number for ordinary entries, or an object-stream count for packed ones.
    /// </summary>
    private long maxGeneration;
    /// <summary>
    /// Object stream currently receiving packed objects; null means the next packable object starts
    /// a new one.
    /// </summary>
    private PdfObjectStream currentObjectStream;
    /// <summary>
    /// Maps original keys to freshly numbered keys in renumber mode; it is recreated lazily and
    /// reset at the start of each save.
    /// </summary>
    private System.Collections.Generic.Dictionary<ObjectKey, ObjectKey> keyMap;
    private bool disposed;
    /// <summary>
    /// Starting number handed out by ResolveReference in renumber mode before keys are remapped;
    /// zero or less falls back to the object count.
    /// </summary>
    private int nextNumber;
    /// <summary>
    /// When true, every written object gets a new sequential number and the previous
    /// cross-reference offset is not chained.
    /// </summary>
    private bool renumber;
    /// <summary>
    /// Object streams waiting to be written after the main objects, each paired with its lazily
    /// assigned key.
    /// </summary>
    private System.Collections.Generic.List<PendingObject> pendingStreams;
    private PdfDictionary encryptionDictionary;
    private ObjectInfo objects;
    /// <summary>
    /// Set only while LoadEncryptionDictionary resolves the encryption dictionary; other code can
    /// query it through GetLoading.
    /// </summary>
    private bool loading = false;
    private PdfObject catalog;
    private System.Collections.Generic.Dictionary<PdfObject, object> objectProperties = null;
    private LanvoDex.PdfDocumentBase document;
    internal bool GetLoading()
    {
        return loading;
    }
    internal void SetLoading(bool value)
    {
        loading = value;
    }
    public PdfDictionary GetTrailer()
    {
        // The trailer is resolved lazily from the reader on first use; without a reader, this
        // returns whatever the field holds.
        if (reader != null && trailer == null)
        {
            trailer = ResolveObject(reader.GetTrailerObject()) as PdfDictionary;
        }
        return trailer;
    }
    internal Stream OpenSourceStream()
    {
        return reader.GetStream();
    }
    internal int NextObjectNumber()
    {
        int number;
        // The counter is bumped to 1 if it is zero so that 0 is never handed out. For example,
        // with no reader the counter computes to 0, is set to 1, 1 is returned and the counter
        // becomes 2; the next call returns 2.
        if (ComputeXrefPosition() == 0)
        {
            SetXrefPosition(ComputeXrefPosition() + 1);
        }
        number = ComputeXrefPosition();
        SetXrefPosition(number + 1);
        return number;
    }
    internal PdfObjectReader GetReader()
    {
        return reader;
    }
    internal int ComputeXrefPosition()
    {
        // Computed at most once while non-zero: it reads a numeric trailer entry, resolving an
        // indirect reference, and falls back to 0 when there is no reader or no entry.
        if (xrefPosition == 0)
        {
            PdfObject sizeValue = null;
            if (reader != null)
            {
                sizeValue = reader.GetTrailerDictionary().GetValue(PdfStream.s_e666a0caf76ee7b996b3c941);
            }
            PdfNumber size;
            if (sizeValue == null)
            {
                size = new PdfNumber(0);
            }
            else
            {
                size = ResolveObject(sizeValue) as PdfNumber;
            }
            xrefPosition = size.GetIntValue();
        }
        return xrefPosition;
    }
    internal void SetXrefPosition(int position)
    {
        // Zero is the "not computed" sentinel used by ComputeXrefPosition, so it is rejected here.
        if (position == 0)
        {
            throw new System.ArgumentException(PdfStream.s_cafe7ece5d429be7ae44988a, PdfStream.s_cafe7ece5d429be7ae44988a);
        }
        xrefPosition = position;
    }
    internal LanvoDex.PdfDocumentBase GetDocument()
    {
        return document;
    }
    internal void SetDocument(LanvoDex.PdfDocumentBase value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_cafe7ece5d429be7ae44988a);
        }
        // Keeps the cached object table in step with the new document.
        document = value;
        objects = document.PdfObjects;
    }
    internal ObjectInfo GetObjects()
    {
        return objects;
    }
    internal PdfDictionary GetCatalog()
    {
        // The dictionary comes from the reader's trailer when one exists, or is a new empty
        // PdfStream for a document built from scratch; it is cached after the first call.
        if (catalog == null)
        {
            catalog = reader == null ? new PdfStream() : reader.GetTrailerDictionary();
        }
        // On every call, one key is removed from the cached dictionary whenever another key is
        // present.
        if ((catalog as PdfDictionary).ContainsKey(PdfStream.s_aed8f8a05da0e31e32ab275d))
        {
            (catalog as PdfDictionary).Remove(new PdfName(PdfStream.s_10245ff5549d04776bdbc298));
        }
        return catalog as PdfDictionary;
    }
    internal PdfStreamData GetContent()
    {
        return reader.GetStreamData();
    }
    internal void SetContent(PdfStreamData value)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_2cc1a8bf3f761e4395ee0f64);
        }
        reader.ReadObject(value.GetData());
    }
    private ObjectInfo GetDocumentObjects()
    {
        return document.PdfObjects;
    }
    internal PdfDictionary LoadEncryptionDictionary()
    {
        // The result is cached; the loading flag is raised only for the duration of the resolve
        // and is cleared again on every call.
        if (encryptionDictionary == null)
        {
            loading = true;
            encryptionDictionary = ResolveObject(GetCatalog().GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d)) as PdfDictionary;
        }
        loading = false;
        return encryptionDictionary;
    }
    internal System.Collections.Generic.Dictionary<PdfObject, object> GetObjectProperties()
    {
        if (objectProperties == null)
        {
            objectProperties = new System.Collections.Generic.Dictionary<PdfObject, object>();
        }
        return objectProperties;
    }
    internal void SetObjectProperties(System.Collections.Generic.Dictionary<PdfObject, object> value)
    {
        objectProperties = value;
    }
    public PdfFileWriter(Stream source, LanvoDex.PdfDocumentBase owner)
    {
        // The owner is dereferenced before the source is checked, so a null owner fails first with
        // a null-reference error rather than the argument exception.
        document = owner;
        objects = document.PdfObjects;
        if (source == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_1f33437156dbdd010e4ec5f1);
        }
        stream = source;
        reader = new PdfObjectReader(source, this);
    }
    public PdfFileWriter()
    {
    }
    /// <summary>
    /// Writer used purely for output in renumber mode: numbering starts at firstNumber and a
    /// supplied encryption dictionary is preset.
    /// </summary>
    internal PdfFileWriter(int firstNumber, PdfDictionary encryption)
        : this()
    {
        nextNumber = firstNumber;
        renumber = true;
        encryptionDictionary = encryption;
    }
    ~PdfFileWriter()
    {
        Dispose3(false);
    }
    /// <summary>
    /// Follows only one level of indirection; non-reference values, including null, are returned
    /// unchanged.
    /// </summary>
    public static PdfObject ResolveObject(PdfObject obj)
    {
        PdfReference reference = obj as PdfReference;
        if (reference != null)
        {
            obj = reference.Target();
        }
        return obj;
    }
    /// <summary>
    /// References resolve to their target. An ObjectKey is read from the source, adjusted by
    /// PreparePage and registered in the object table, and the result is decrypted if the source
    /// document was encrypted.
    /// </summary>
    public PdfObject WriteObject(PdfObject obj)
    {
        PdfObject result = obj;
        if (obj is PdfReference)
        {
            result = (obj as PdfReference).Target();
        }
        else if (obj is ObjectKey)
        {
            ObjectKey key = obj as ObjectKey;
            // Pushed before reading so that decryption during and after the read can find this
            // object's number.
            keyStack.Push(key);
            PdfObject resolved = reader.ReadObject(obj);
            resolved = PreparePage(resolved);
            ObjectInfo objectInfo = GetObjects();
            // A newly read object is registered under its key. If the key is already registered to
            // another instance, that instance is returned instead, so one key maps to a single
            // object.
            if (resolved != null && !objectInfo.Contains(resolved))
            {
                if (!objectInfo.Contains(key))
                {
                    objectInfo.Register(resolved, key);
                }
                else
                {
                    int index = objectInfo.IndexOf(key);
                    resolved = objectInfo.GetObjectAt(index);
                }
            }
            result = resolved;
            if (GetDocument().WasEncrypted)
            {
                DecryptObject(result);
            }
        }
        // Runs for every input, including reference targets; when the stack is empty,
        // DecryptStream returns without acting, and otherwise it uses whatever key is on top.
        if (GetDocument().WasEncrypted)
        {
            DecryptStream(result as PdfStreamPrimitive);
        }
        // Pop only when a push happened above, keeping the stack balanced.
        if (obj is ObjectKey)
        {
            keyStack.Pop();
        }
        return result;
    }
    private void DecryptStream(PdfStreamPrimitive primitive)
    {
        // Skips work when the document was not encrypted, the object is not a stream primitive, it
        // is already decrypted, there is no current key, or the reader has no stream data.
        if (!GetDocument().WasEncrypted || primitive == null || primitive.IsDecrypted())
        {
            return;
        }
        if (keyStack.Count <= 0 || GetContent() == null)
        {
            return;
        }
        PdfStreamData data = GetContent();
        long objectNumber = keyStack.Peek().ObjectNumber;
        primitive.Decrypt(data, objectNumber);
    }
    private void DecryptObject(PdfObject obj)
    {
        // Recurses through dictionary values and array items. A dictionary already marked
        // decrypted is not recursed into but still falls through to the stream check at the end.
        PdfDictionary dictionary = obj as PdfDictionary;
        PdfArray array = obj as PdfArray;
        if (dictionary != null && !dictionary.IsDecrypted())
        {
            foreach (PdfObject item in dictionary.GetValues())
            {
                DecryptObject(item);
            }
            DecryptStream(obj as PdfStreamPrimitive);
            return;
        }
        if (array != null)
        {
            foreach (PdfObject item in array)
            {
                DecryptObject(item);
            }
            return;
        }
        PdfString text = obj as PdfString;
        // Strings that are already encoded or flagged to skip decryption are left untouched.
        if (text != null && (text.IsEncoded() || text.IsDecryptionSkipped()))
        {
            return;
        }
        DecryptStream(obj as PdfStreamPrimitive);
    }
    public byte[] GetObjectBytes(PdfObject obj)
    {
        if (obj == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_2cc1a8bf3f761e4395ee0f64);
        }
        return reader.ReadObjectBytes(obj);
    }
    /// <summary>
    /// Records an in-use entry at the given byte offset; later registrations for the same object
    /// number replace earlier ones.
    /// </summary>
    public void RegisterObject(long offset, ObjectKey key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_cafe7ece5d429be7ae44988a);
        }
        xrefEntries[key.ObjectNumber] = new XrefEntry(offset, key);
        maxGeneration = System.Math.Max(maxGeneration, (long)key.GenerationNumber);
    }
    public void RegisterPackedObject(PdfObjectStream objectStream, ObjectKey key)
    {
        xrefEntries[key.ObjectNumber] = new XrefEntry(this, objectStream, key);
        // A packed entry's third field is its index inside the object stream, so the stream's
        // object count is folded into maxGeneration to size that field.
        maxGeneration = System.Math.Max(maxGeneration, (long)objectStream.GetObjectCount());
    }
    public void RegisterObjectWithFlag(long offset, ObjectKey key, bool isFree)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_cafe7ece5d429be7ae44988a);
        }
        xrefEntries[key.ObjectNumber] = new XrefEntry(offset, key, isFree);
        maxGeneration = System.Math.Max(maxGeneration, (long)key.GenerationNumber);
    }
    public void WriteDocument(PdfOutputStream writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_abee153ef05dd928021f2e84);
        }
        // In incremental-update mode, the header is written only when the previous root dictionary
        // lacks a particular key; otherwise the existing header is kept.
        if (trailer != null && trailer.ContainsKey(PdfStream.s_aed8f8a05da0e31e32ab275d) && GetDocument().FileStructure.IncrementalUpdate)
        {
            PdfDictionary root = null;
            if (trailer.GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d) is PdfDictionary)
            {
                root = trailer.GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d) as PdfDictionary;
            }
            else if (trailer.GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d) is PdfReference)
            {
                root = (trailer.GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d) as PdfReference).Target() as PdfDictionary;
            }
            if (!root.ContainsKey(PdfStream.s_2c0e2d25977d14178c1c711a))
            {
                WriteHeader(writer);
            }
        }
        else
        {
            WriteHeader(writer);
        }
        bool enabled = false;
        LanvoDex.Security.PdfSecurity security = document.Security;
        // Per-save state is cleared so that entries and object streams from an earlier save do not
        // leak into this one.
        keyMap = null;
        if (pendingStreams != null)
        {
            pendingStreams.Clear();
        }
        currentObjectStream = null;
        if (xrefEntries != null)
        {
            xrefEntries.Clear();
        }
        // Targets referenced from the trailer dictionary must be in the object table so they get
        // numbers and are written.
        RegisterTrailerReferences();
        // For a new document saved with a cross-reference table while encrypting with both
        // passwords empty, security is switched off while objects are written and the same
        // condition restores it afterwards.
        if (document.FileStructure.CrossReferenceType == LanvoDex.PdfCrossReferenceType.CrossReferenceTable && security != null && security.Enabled && security.Encryptor.IsEncrypting() && document is LanvoDex.PdfNewDocument && security.Encryptor.GetUserPassword().Length == 0 && security.Encryptor.GetOwnerPassword().Length == 0)
        {
            enabled = security.Enabled;
            security.Enabled = false;
        }
        WriteObjects(writer);
        if (document.FileStructure.CrossReferenceType == LanvoDex.PdfCrossReferenceType.CrossReferenceTable && security != null && security.Enabled && security.Encryptor.IsEncrypting() && document is LanvoDex.PdfNewDocument && security.Encryptor.GetUserPassword().Length == 0 && security.Encryptor.GetOwnerPassword().Length == 0)
        {
            security.Enabled = enabled;
        }
        // The counter is captured before object streams and the xref stream take numbers, and it
        // is restored after writing, so those numbers are reused on the next save.
        int count = ComputeXrefPosition();
        WritePendingStreams(writer);
        // Seeks to the end so that the recorded cross-reference position matches where the data is
        // actually appended.
        if (writer.GetStream().CanSeek)
        {
            writer.SetPosition(writer.GetLength());
        }
        long position = writer.GetPosition();
        // Entry 0 is registered as free with generation -1; FormatXrefEntry casts it to ushort,
        // giving 65535, and in an xref stream every byte of the field becomes 0xFF.
        RegisterObjectWithFlag(0L, new ObjectKey(0L, -1), true);
        long previous = reader == null ? 0L : reader.GetStartXref();
        // A renumbered file is written as a standalone structure, so it carries no back-pointer to
        // the source's cross-reference.
        previous = renumber ? 0L : previous;
        if (UsesXrefStream(writer.GetDocument()))
        {
            ObjectKey key;
            PdfStream xrefStream = CreateXrefStream(previous, position, out key);
            xrefStream.Compress();
            WriteIndirectObject(xrefStream, key, writer);
        }
        else
        {
            writer.Write(PdfStream.s_aed8f8a05da0e31e32ab275d);
            writer.Write(PdfStream.s_819425537755ff8394d0c42b);
            WriteXrefTable(writer);
            WriteTrailer(writer, (long)ComputeXrefPosition(), previous);
        }
        WriteStartXref(writer, position);
        // Clears the processed mark on every object so that the next save starts clean.
        SetXrefPosition(count);
        for (int i = 0; i < GetDocumentObjects().GetCount(); i++)
        {
            ObjectInfo.ObjectSlot slot = GetDocumentObjects().GetSlot(i);
            slot.GetObject().SetProcessed(false);
        }
    }
    internal ObjectKey GetReference(PdfObject obj)
    {
        bool isNew;
        return ResolveReference(obj, out isNew);
    }
    /// <summary>
    /// Returns the key an object is written under, assigning one if needed; isNew is true when a
    /// number was assigned here or when renumbering.
    /// </summary>
    internal ObjectKey ResolveReference(PdfObject obj, out bool isNew)
    {
        bool assigned = false;
        // Object streams are not in the object table; their keys come from the pending list
        // instead.
        if (obj is PdfObjectStream)
        {
            ObjectKey streamKey = GetStreamKey(obj as PdfObjectStream);
            isNew = assigned;
            return streamKey;
        }
        // A reference is unwrapped to its target. New documents mark the target processed at this
        // point.
        if (obj is PdfReference)
        {
            obj = (obj as PdfReference).Target();
            if (document is LanvoDex.PdfNewDocument)
            {
                obj.SetProcessed(true);
            }
        }
        if (obj is IDestination)
        {
            obj = (obj as IDestination).GetElement();
        }
        ObjectKey key = null;
        bool unregistered;
        // Unmarked objects are looked up by search. Marked objects try the slot at object number
        // minus one first, so number 5 checks slot 4 and searches only if that slot does not
        // match.
        if (!obj.IsMarked())
        {
            key = GetDocument().PdfObjects.GetKey(obj, out unregistered);
        }
        else
        {
            int index = obj.GetObjectNumber() - 1;
            if (objects.GetCount() > 0 && obj.GetObjectNumber() > 0 && objects.GetCount() > index)
            {
                if (objects.GetSlot(index).Equals(obj))
                {
                    key = GetDocument().PdfObjects.GetKeyAt(index);
                }
                else
                {
                    key = GetDocument().PdfObjects.GetKey(obj, out unregistered);
                }
            }
        }
        // "Unregistered" means not yet in the table; without a key, an object counts as
        // unregistered unless its status is Referenced.
        if (key != null)
        {
            unregistered = false;
        }
        else
        {
            unregistered = obj.GetStatus() != LanvoDex.IO.PrimitiveStatus.Referenced;
        }
        bool registered;
        if (renumber)
        {
            if (key == null)
            {
                long number;
                // Picks a provisional number. For example, with nextNumber 0 and an empty table
                // the count gives 0, which is corrected to 1 with nextNumber set to 2.
                if (nextNumber > 0)
                {
                    number = nextNumber++;
                }
                else
                {
                    number = GetDocument().PdfObjects.GetCount();
                }
                if (number <= 0L)
                {
                    number = 1L;
                    nextNumber = 2;
                }
                key = new ObjectKey(number, 0);
                if (unregistered)
                {
                    GetDocument().PdfObjects.Register(obj, key);
                }
                else
                {
                    GetDocument().PdfObjects.Register(obj, key, out registered);
                }
            }
            // In renumber mode, the key actually written is always the remapped one, even when the
            // object already had a key.
            key = MapKey(key);
        }
        // Outside renumber mode, an object with no key takes the next counter number, is stamped
        // with it, and has its status reset to None.
        if (key == null)
        {
            key = new ObjectKey(NextObjectNumber(), 0);
            if (unregistered)
            {
                GetDocument().PdfObjects.Add(obj);
            }
            GetDocument().PdfObjects.Register(obj, key, out registered);
            obj.SetObjectNumber((int)key.ObjectNumber);
            obj.SetStatus(LanvoDex.IO.PrimitiveStatus.None);
            assigned = true;
        }
        isNew = assigned || renumber;
        return key;
    }
    internal void ResetXref()
    {
        // Drops two trailer entries, carries the counter over as the renumbering start, and
        // switches on renumbering so that the next save writes fresh numbers.
        reader.GetTrailerDictionary().Remove(PdfStream.s_86b74d0d8d386604ffe60036);
        reader.GetTrailerDictionary().Remove(PdfStream.s_cb2d663747d1ba37c8ca8940);
        if (xrefPosition > 0)
        {
            nextNumber = xrefPosition;
        }
        xrefPosition = 0;
        renumber = true;
    }
    private void RegisterTrailerReferences()
    {
        // Only direct reference values of the trailer dictionary are considered; nested values are
        // not walked.
        foreach (PdfObject value in GetCatalog().GetValues())
        {
            PdfReference reference = value as PdfReference;
            if (reference != null && !GetDocument().PdfObjects.Contains(reference.Target()))
            {
                GetDocument().PdfObjects.Add(reference.Target());
            }
        }
    }
    private PdfObject PreparePage(PdfObject obj)
    {
        // Widgets, new pages and dictionaries without the checked key pass through unchanged.
        if (obj is LanvoDex.PdfPageWidget)
        {
            return obj;
        }
        PdfDictionary dictionary = obj as PdfDictionary;
        if (dictionary == null || obj is LanvoDex.PdfNewPage || !dictionary.ContainsKey(PdfStream.s_5a50da1c7e3ea97de27297bb))
        {
            return obj;
        }
        PdfObject typeValue = WriteObject(dictionary.GetValue(PdfStream.s_5a50da1c7e3ea97de27297bb));
        string text = string.Empty;
        if (typeValue is PdfName)
        {
            text = (typeValue as PdfName).GetValue();
        }
        else if (typeValue is PdfString)
        {
            text = (typeValue as PdfString).GetValue();
        }
        // For a dictionary whose resolved type text matches and which lacks a second key, the
        // editor's page object replaces it, both in the return value and in its table slot. This
        // path expects the document to be a PdfDocumentEditor.
        if (text == PdfStream.s_2c0e2d25977d14178c1c711a && !dictionary.ContainsKey(PdfStream.s_fd5dd34443b02c36782b0c96))
        {
            LanvoDex.PdfPageBase page = (GetDocument() as PdfDocumentEditor).Pages.GetPage(dictionary);
            obj = ((IDestination)page).GetElement();
            ObjectInfo objectInfo = GetDocument().PdfObjects;
            int index = objectInfo.IndexOf((PdfObject)dictionary);
            if (index >= 0)
            {
                objectInfo.SetObjectAt(index, obj);
            }
        }
        return obj;
    }
    private PdfStream CreateXrefStream(long previous, long position, out ObjectKey key)
    {
        // Reuses the source trailer when it is already a stream, so the source's trailer keys
        // carry over; otherwise it starts a new stream.
        PdfStream xrefStream = GetCatalog() as PdfStream;
        if (xrefStream != null)
        {
            xrefStream.Remove(PdfStream.s_e30e1a373e95dadae97cab51);
            xrefStream.Remove(PdfStream.s_e30e1a373e95dadae97cab51);
        }
        else
        {
            xrefStream = new PdfStream();
        }
        PdfArray index = new PdfArray();
        // The xref stream takes a number and is registered at its own position, so it lists
        // itself.
        key = new ObjectKey(NextObjectNumber(), 0);
        RegisterObject(position, key);
        long start = 0L;
        long count = 0L;
        // Field 1 is a one-byte type. Field 2 must hold the largest offset or object number,
        // bounded by the xref position and the counter. Field 3 is sized from maxGeneration.
        int[] widths = new int[3] { 1, 8, 1 };
        widths[1] = System.Math.Max(GetByteCount((ulong)position), GetByteCount((ulong)ComputeXrefPosition()));
        widths[2] = GetByteCount((ulong)maxGeneration);
        using (MemoryStream memoryStream = new MemoryStream(100))
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                // Each contiguous run adds a start/count pair to the index array. For example,
                // entries 0–5 and 9–10 give the pairs 0 6 and 9 2, with rows written in the same
                // order.
                while ((count = FindSection(ref start)) > 0)
                {
                    index.Add(new PdfNumber(start));
                    index.Add(new PdfNumber(count));
                    WriteXrefStreamSection(binaryWriter, start, count, widths);
                    start += count;
                }
                binaryWriter.Flush();
                xrefStream.SetData(memoryStream.ToArray());
            }
        }
        xrefStream.SetValue(PdfStream.s_e30e1a373e95dadae97cab51, index);
        xrefStream.SetValue(PdfStream.s_e30e1a373e95dadae97cab51, new PdfNumber(ComputeXrefPosition()));
        if (previous != 0L)
        {
            xrefStream.SetValue(PdfStream.s_e30e1a373e95dadae97cab51, new PdfNumber(previous));
        }
        xrefStream.SetValue(PdfStream.s_e30e1a373e95dadae97cab51, new PdfName(PdfStream.s_e30e1a373e95dadae97cab51));
        xrefStream.SetValue(PdfStream.s_e30e1a373e95dadae97cab51, new PdfArray(widths));
        // Source trailer keys not already set are copied across, except one excluded name.
        if (reader != null)
        {
            PdfDictionary source = reader.GetTrailerDictionary();
            foreach (PdfName name in source.GetKeys())
            {
                if (!xrefStream.ContainsProperty(name) && name.GetValue() != PdfStream.s_e30e1a373e95dadae97cab51)
                {
                    xrefStream.SetValue(name, source.GetValue(name));
                }
            }
        }
        ConvertIdStrings(xrefStream);
        // ID strings are converted to plain ASCII and the stream is marked unencrypted before it
        // is written.
        xrefStream.SetEncrypted(false);
        return xrefStream;
    }
    private int GetByteCount(ulong value)
    {
        int result;
        // Uses strict comparisons, so 254 needs 1 byte, while 255 and 300 need 2; 70000 needs 3,
        // and values at or above uint.MaxValue take 8.
        if (value < byte.MaxValue)
        {
            result = 1;
        }
        else if (value < 65535)
        {
            result = 2;
        }
        else if (value < 16777215)
        {
            result = 3;
        }
        else if (value < uint.MaxValue)
        {
            result = 4;
        }
        else
        {
            result = 8;
        }
        return result;
    }
    private void WriteXrefStreamSection(BinaryWriter output, long start, long count, int[] widths)
    {
        // Every number in the range must have an entry, which FindSection guarantees; any entry
        // type other than Free, Normal or Packed throws.
        for (long i = start; i < start + count; i++)
        {
            XrefEntry entry = xrefEntries[i];
            output.Write((byte)(int)entry.type);
            switch (entry.type)
            {
                case PdfObjectReader.ObjectType.Free:
                    WriteBigEndian(output, entry.GetObjectNumber(), widths[1]);
                    WriteBigEndian(output, entry.generation, widths[2]);
                    break;
                case PdfObjectReader.ObjectType.Normal:
                    // In-use rows carry the byte offset and generation. Packed rows carry the
                    // containing stream's object number and the object's index inside it.
                    WriteBigEndian(output, entry.GetStreamOffset(), widths[1]);
                    WriteBigEndian(output, entry.generation, widths[2]);
                    break;
                case PdfObjectReader.ObjectType.Packed:
                    WriteBigEndian(output, entry.GetObjectNumber(), widths[1]);
                    WriteBigEndian(output, entry.GetStreamOffset(), widths[2]);
                    break;
                default:
                    throw new LanvoDex.Exceptions.PdfDocumentException(PdfStream.s_53ecfcc0fe9afd27ed86b116);
            }
        }
    }
    private void WriteBigEndian(BinaryWriter output, long value, int width)
    {
        // Writes the low width bytes, most significant first; for example, value 0x1234 with width
        // 3 gives 00 12 34.
        int num = width - 1;
        byte b;
        while (num >= 0)
        {
            b = (byte)((value >> (num << 3)) & 0xFF);
            output.Write(b);
            num--;
        }
    }
    private void SetupEncryption()
    {
        LanvoDex.Security.PdfSecurity security = document.Security;
        // The trailer dictionary itself is never encrypted. When encrypting, the encryption
        // dictionary is reused if it can be resolved, or created, added to the object table and
        // referenced.
        GetCatalog().SetEncrypted(false);
        if (security.Encryptor.IsEncrypting())
        {
            PdfDictionary dictionary = LoadEncryptionDictionary();
            if (dictionary == null)
            {
                dictionary = new PdfDictionary();
                dictionary.SetEncrypted(false);
                document.PdfObjects.Add(dictionary);
                PdfReference reference = new PdfReference(dictionary);
                GetCatalog().SetValue(PdfStream.s_819425537755ff8394d0c42b, reference);
            }
            security.Encryptor.SaveTo(dictionary);
            GetCatalog().SetValue(PdfStream.s_819425537755ff8394d0c42b, security.Encryptor.GetFileId());
            GetCatalog().SetValue(PdfStream.s_819425537755ff8394d0c42b, new PdfReference(dictionary));
        }
    }
    private void WriteObjects(PdfOutputStream writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_abee153ef05dd928021f2e84);
        }
        ObjectInfo objectInfo = GetDocumentObjects();
        if (renumber)
        {
            // In renumber mode, numbering restarts at 1 and earlier remappings are discarded.
            SetXrefPosition(1);
            keyMap = null;
        }
        SetupEncryption();
        // New pages not yet in the page cache are appended to the array under the root's key,
        // after receiving a default box entry of 0 0 width height when it is missing.
        if (GetTrailer() != null && GetDocument().Sections != null && GetDocument().Sections.PageTree != null)
        {
            System.Collections.Generic.List<PdfDictionary> newPages = new System.Collections.Generic.List<PdfDictionary>();
            if (GetDocument().Sections.Count > 0)
            {
                for (int sectionIndex = 0; sectionIndex < GetDocument().Sections.Count; sectionIndex++)
                {
                    LanvoDex.PdfSection section = GetDocument().Sections[sectionIndex];
                    for (int pageIndex = 0; pageIndex < section.NewPages.Count; pageIndex++)
                    {
                        LanvoDex.PdfNewPage page = section.NewPages[pageIndex];
                        if (GetDocument().Pages.PageCache.ContainsValue(page))
                        {
                            continue;
                        }
                        PdfDictionary pageDictionary = page.Dictionary;
                        if (!pageDictionary.ContainsKey(PdfStream.s_ab3cda9a6c28bdf20abb5670))
                        {
                            PdfArray box = new PdfArray();
                            box.Add(new PdfNumber(0));
                            box.Add(new PdfNumber(0));
                            box.Add(new PdfNumber(page.Size.Width));
                            box.Add(new PdfNumber(page.Size.Height));
                            pageDictionary.SetProperty(PdfStream.s_ab3cda9a6c28bdf20abb5670, box);
                        }
                        if (!pageDictionary.ContainsKey(PdfStream.s_ab3cda9a6c28bdf20abb5670))
                        {
                            PdfArray box = new PdfArray();
                            box.Add(new PdfNumber(0));
                            box.Add(new PdfNumber(0));
                            box.Add(new PdfNumber(page.Size.Width));
                            box.Add(new PdfNumber(page.Size.Height));
                            pageDictionary.SetProperty(PdfStream.s_ab3cda9a6c28bdf20abb5670, box);
                        }
                        newPages.Add(pageDictionary);
                    }
                }
                PdfObject rootValue = GetTrailer().GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d);
                if (rootValue is PdfReference)
                {
                    rootValue = (rootValue as PdfReference).Target();
                }
                PdfDictionary root = rootValue as PdfDictionary;
                PdfObject value = root.GetValue(PdfStream.s_e30e1a373e95dadae97cab51);
                if (value is PdfReference)
                {
                    value = (value as PdfReference).Target();
                }
                PdfArray kids = value as PdfArray;
                // Expects the array to have at least one element; that element's value under a
                // second key is copied onto every new page before it is appended.
                value = kids.GetElement(0);
                if (value is PdfReference)
                {
                    value = (value as PdfReference).Target();
                }
                PdfDictionary firstKid = value as PdfDictionary;
                value = firstKid.GetValue(PdfStream.s_fd5dd34443b02c36782b0c96);
                for (int i = 0; i < newPages.Count; i++)
                {
                    newPages[i].SetProperty(PdfStream.s_fd5dd34443b02c36782b0c96, value);
                    kids.Add(newPages[i]);
                }
                root.SetValue(PdfStream.s_e30e1a373e95dadae97cab51, kids);
                GetTrailer().SetValue(PdfStream.s_aed8f8a05da0e31e32ab275d, root);
            }
        }
        for (int index = 0; index < objectInfo.GetCount(); index++)
        {
            ObjectInfo.ObjectSlot slot = objectInfo.GetSlot(index);
            // Without renumbering, only modified slots are written.
            if (!slot.IsModified() && !renumber)
            {
                continue;
            }
            PdfObject obj = slot.GetObject();
            if (GetDocument() is LanvoDex.PdfNewDocument)
            {
                obj.SetProcessed(true);
            }
            // Under PDF/A-1A conformance, the catalog dictionary gets a reference to a freshly
            // built handler dictionary before it is written.
            if (obj is PdfCatalogDictionary && LanvoDex.PdfNewDocument.ConformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1A)
            {
                PdfEncryptionHandler handler = new PdfEncryptionHandler(document);
                handler.Build();
                (obj as PdfCatalogDictionary).SetValue(PdfStream.s_cc8c3b6c68abff6784633c10, new PdfReference(handler.GetDictionary()));
            }
            // The trailer dictionary is written by WriteTrailer or CreateXrefStream, not as an
            // indirect object.
            if ((object)obj == GetCatalog())
            {
                continue;
            }
            // In incremental-update mode, a catalog dictionary is rewritten only when the previous
            // root lacks the same key tested in WriteDocument.
            if (obj is PdfCatalogDictionary && trailer != null && trailer.ContainsKey(PdfStream.s_aed8f8a05da0e31e32ab275d) && GetDocument().FileStructure.IncrementalUpdate)
            {
                PdfDictionary previousRoot = null;
                if (trailer.GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d) is PdfDictionary)
                {
                    previousRoot = trailer.GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d) as PdfDictionary;
                }
                else if (trailer.GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d) is PdfReference)
                {
                    previousRoot = (trailer.GetValue(PdfStream.s_aed8f8a05da0e31e32ab275d) as PdfReference).Target() as PdfDictionary;
                }
                if (!previousRoot.ContainsKey(PdfStream.s_2c0e2d25977d14178c1c711a))
                {
                    WriteObjectWithReference(obj, writer);
                }
            }
            else
            {
                WriteObjectWithReference(obj, writer);
            }
        }
    }
    private void WritePendingStreams(PdfOutputStream writer)
    {
        if (pendingStreams == null)
        {
            return;
        }
        // Runs after all main objects, because packing happens while they are written and streams
        // are complete only then.
        foreach (PendingObject pending in pendingStreams)
        {
            ObjectKey key = pending.reference;
            if (key == null)
            {
                key = new ObjectKey(NextObjectNumber(), 0);
                pending.reference = key;
            }
            document.CurrentSavingObj = key;
            RegisterObject(writer.GetPosition(), key);
            WriteIndirectObject(pending.stream, key, writer);
        }
    }
    private ObjectKey MapKey(ObjectKey key)
    {
        if (key == null)
        {
            return null;
        }
        // The first lookup of a key allocates the next counter number, and repeated lookups return
        // the same mapped key; for example, with the counter at 1, keys A, B, A map to 1, 2, 1.
        if (keyMap == null)
        {
            keyMap = new System.Collections.Generic.Dictionary<ObjectKey, ObjectKey>(100);
        }
        ObjectKey mapped = keyMap.ContainsKey(key) ? keyMap[key] : null;
        if (mapped == null)
        {
            mapped = new ObjectKey(NextObjectNumber(), 0);
            keyMap[key] = mapped;
        }
        return mapped;
    }
    private ObjectKey GetStreamKey(PdfObjectStream objectStream)
    {
        PendingObject pending = null;
        // Finds the queued entry for this stream and assigns its key on first request, storing it
        // so that WritePendingStreams and later lookups reuse the same number.
        int count = pendingStreams.Count;
        for (int i = 0; i < count; i++)
        {
            pending = pendingStreams[i];
            if ((object)pending.stream == objectStream)
            {
                break;
            }
        }
        ObjectKey key = pending.reference;
        if (key == null)
        {
            key = new ObjectKey(NextObjectNumber(), 0);
        }
        pending.reference = key;
        return key;
    }
    internal void WriteObjectWithReference(PdfObject obj, PdfOutputStream writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_cafe7ece5d429be7ae44988a);
        }
        if (obj == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_cc4aa5aafc6e17b6428c0df8);
        }
        // Stream data that is not encrypting is not written here.
        if (obj is PdfStreamData && !((object)obj as PdfStreamData).IsEncrypting())
        {
            return;
        }
        ObjectKey key = GetReference(obj);
        // A catalog dictionary's key is recorded in the trailer dictionary, except for a new
        // document that already has that entry.
        if (obj is PdfCatalogDictionary)
        {
            if (!GetCatalog().ContainsKey(PdfStream.s_cc4aa5aafc6e17b6428c0df8) || !(GetDocument() is LanvoDex.PdfNewDocument))
            {
                GetCatalog().SetValue(PdfStream.s_cc4aa5aafc6e17b6428c0df8, key);
            }
            if (MatrixHelper.IsConformant(LanvoDex.PdfNewDocument.ConformanceLevel) || LanvoDex.PdfNewDocument.ConformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_X1A2001)
            {
                LanvoDex.Security.PdfSecurity security = document.Security;
                GetCatalog().SetValue(PdfStream.s_819425537755ff8394d0c42b, security.Encryptor.GetFileId());
            }
        }
        document.CurrentSavingObj = key;
        // Only non-stream, modified, non-catalog, non-encryptable objects with generation 0 are
        // packed, and only when cross-reference streams are in use, as object streams require in
        // PDF.
        bool modified = obj is PdfDictionary ? (obj as PdfDictionary).IsModified() : true;
        bool packable = !(obj is PdfStream) && modified && !(obj is PdfCatalogDictionary) && !(obj is PdfEncryptableObject);
        if (packable && UsesXrefStream(writer.GetDocument()) && key.GenerationNumber == 0)
        {
            AddToObjectStream(obj, key, writer);
            return;
        }
        RegisterObject(writer.GetPosition(), key);
        WriteIndirectObject(obj, key, writer);
        // Once an object stream has been written directly, it stops being the target for further
        // packing.
        if ((object)obj == currentObjectStream)
        {
            currentObjectStream = null;
        }
    }
    private void AddToObjectStream(PdfObject obj, ObjectKey key, PdfOutputStream writer)
    {
        if (currentObjectStream == null)
        {
            currentObjectStream = new PdfObjectStream(document);
            AddPendingStream(writer);
        }
        RegisterPackedObject(currentObjectStream, key);
        currentObjectStream.AddObject(obj, key);
        // Caps each object stream at 100 objects; the next packable object then starts a new
        // stream.
        if (currentObjectStream.GetCount() >= 100)
        {
            currentObjectStream = null;
        }
    }
    private void AddPendingStream(PdfOutputStream writer)
    {
        // The stream's key is left null until GetStreamKey or WritePendingStreams assigns one.
        PendingObject pending = new PendingObject(null, currentObjectStream);
        if (pendingStreams == null)
        {
            pendingStreams = new System.Collections.Generic.List<PendingObject>(10);
        }
        pendingStreams.Add(pending);
    }
    private void WriteIndirectObject(PdfObject obj, ObjectKey key, PdfOutputStream writer)
    {
        long length = writer.GetLength();
        // Ensures the object is appended at the end of a seekable stream.
        if (writer.GetStream().CanSeek && writer.GetPosition() != length)
        {
            writer.SetPosition(length);
        }
        // Writes the object number and generation with invariant formatting, each followed by a
        // separator constant, then an opening token, the object body, and a closing sequence.
        writer.Write(key.ObjectNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
        writer.Write(PdfStream.s_90e302fa3e0a57b7d0ad7b97);
        writer.Write(key.GenerationNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
        writer.Write(PdfStream.s_90e302fa3e0a57b7d0ad7b97);
        writer.Write(PdfStream.s_b6da006eef3f2bfc4c8b16c8);
        writer.Write(PdfStream.s_90e302fa3e0a57b7d0ad7b97);
        obj.Save((IPdfWritable)writer);
        // Names, numbers, collections, arrays and PDF/A-1B output get an extra separator before
        // the closing sequence.
        if (obj is PdfName || obj is PdfNumber || obj is PdfCollection || obj is PdfArray || GetDocument().Conformance == LanvoDex.PdfConformanceLevel.Pdf_A1B)
        {
            writer.Write(PdfStream.s_7e77a84358698d7d5f4e954b);
        }
        writer.Write(PdfStream.s_7e77a84358698d7d5f4e954b);
        writer.Write(PdfStream.s_b6da006eef3f2bfc4c8b16c8);
    }
    private PdfDictionary GetRootDictionary()
    {
        // Throws when the entry is missing or is not a direct dictionary; an indirect reference is
        // not resolved here.
        PdfObject value = GetTrailer().GetValue(PdfStream.s_fd5dd34443b02c36782b0c96);
        if (value == null)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(PdfStream.s_fd5dd34443b02c36782b0c96);
        }
        PdfDictionary dictionary = value as PdfDictionary;
        if (dictionary == null)
        {
            throw new LanvoDex.Exceptions.PdfDocumentException(PdfStream.s_fd5dd34443b02c36782b0c96);
        }
        return dictionary;
    }
    private void WriteXrefTable(PdfOutputStream writer)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_abee153ef05dd928021f2e84);
        }
        long start = 0L;
        long count = 0L;
        // Stops after FindSection returns 0; that last zero-count call writes nothing because
        // WriteXrefSection ignores empty sections.
        do
        {
            count = FindSection(ref start);
            WriteXrefSection(writer, start, count);
            start += count;
        }
        while (count != 0L);
    }
    private long FindSection(ref long start)
    {
        long count = 0L;
        // Scans up to the counter, or the object count plus one when the counter is not positive.
        // For example, with entries {0,1,2,5} and size 6, start 0 gives count 3, start 3 moves to
        // 5 with count 1, and start 6 gives 0.
        int size = ComputeXrefPosition();
        if (size <= 0)
        {
            size = GetDocument().PdfObjects.GetCount() + 1;
        }
        if (start < size)
        {
            long index = start;
            while (index < size && !xrefEntries.ContainsKey(index))
            {
                index++;
            }
            start = index;
            while (index < size && xrefEntries.ContainsKey(index))
            {
                count++;
                index++;
            }
        }
        return count;
    }
    private void WriteXrefSection(PdfOutputStream writer, long start, long count)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_abee153ef05dd928021f2e84);
        }
        // Empty sections and sections starting at or beyond the counter are skipped.
        if (count <= 0L || start >= ComputeXrefPosition())
        {
            return;
        }
        writer.Write(string.Format(PdfStream.s_2e4d96340708f12531b8b596, start, count, PdfStream.s_2e4d96340708f12531b8b596));
        for (long num = start; num < start + count; num++)
        {
            XrefEntry entry = xrefEntries[num];
            string text = FormatXrefEntry(entry.GetStreamOffset(), entry.generation, entry.type == PdfObjectReader.ObjectType.Free);
            writer.Write(text);
        }
    }
    internal static string FormatXrefEntry(long offset, long generation, bool isFree)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // The offset uses a format constant, and the generation is cast to ushort, so -1 prints as
        // 65535; a free or in-use marker and a terminator follow.
        stringBuilder.Append(offset.ToString(PdfStream.s_08c7b4c95e63c62edd9e5a45));
        stringBuilder.Append(((ushort)generation).ToString(PdfStream.s_08c7b4c95e63c62edd9e5a45));
        stringBuilder.Append(isFree ? PdfStream.s_a359f2fb2450f1b20c7273a5 : PdfStream.s_5bc1b2885d1fa4262c54227f);
        stringBuilder.Append(PdfStream.s_2e4d96340708f12531b8b596);
        return stringBuilder.ToString();
    }
    private void WriteTrailer(PdfOutputStream writer, long size, long previous)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_88dcf1648daa05c0cbc23f03);
        }
        // The previous-offset entry is set only when chaining to an earlier cross-reference, and
        // the counter field is stored before saving.
        writer.Write(PdfStream.s_cb2d663747d1ba37c8ca8940);
        PdfDictionary dictionary = GetCatalog();
        if (previous != 0L)
        {
            dictionary.SetValue(PdfStream.s_86b74d0d8d386604ffe60036, new PdfNumber(previous));
        }
        ConvertIdStrings(dictionary);
        dictionary.SetValue(PdfStream.s_26ac0289ccb317986c38cf30, new PdfNumber(xrefPosition));
        // A new dictionary built from the trailer dictionary is saved, marked unencrypted.
        dictionary = new PdfDictionary(dictionary);
        dictionary.SetEncrypted(false);
        dictionary.Save((IPdfWritable)writer);
    }
    private void ConvertIdStrings(PdfDictionary dictionary)
    {
        // Every element of the ID array must be a PdfString, because the foreach casts each one.
        PdfArray array = ResolveObject(dictionary.GetValue(PdfStream.s_3820d2d766cce25d1754b906)) as PdfArray;
        if (array != null)
        {
            foreach (PdfString text in array)
            {
                text.SetEncoding(PdfString.ForceEncoding.ASCII);
                text.Encode();
            }
        }
    }
    private void WriteStartXref(PdfOutputStream writer, long position)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_2ac12d7ed34dd686acf6307f);
        }
        // Writes the cross-reference position in decimal between constant tokens.
        writer.Write(PdfStream.s_86b74d0d8d386604ffe60036);
        writer.Write(position.ToString() + PdfStream.s_86b74d0d8d386604ffe60036);
        writer.Write(PdfStream.s_86b74d0d8d386604ffe60036);
    }
    private void WriteHeader(PdfOutputStream writer)
    {
        // The header is a constant, the version string, a constant, a fixed five-byte marker and a
        // final constant.
        byte[] array = new byte[5] { 37, 226, 227, 207, 211 };
        writer.Write(PdfStream.s_540c3ca2d65e97c2dc506306);
        string text = GetVersionString(writer.GetDocument());
        writer.Write(text);
        writer.Write(PdfStream.s_540c3ca2d65e97c2dc506306);
        writer.Write(array);
        writer.Write(PdfStream.s_540c3ca2d65e97c2dc506306);
    }
    private string GetVersionString(LanvoDex.PdfDocumentBase owner)
    {
        if (owner == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_61bb34c3a2103175e36bf509);
        }
        int num = (int)owner.FileStructure.Version;
        // The integer value of the file-structure version enum is appended to a prefix constant.
        return PdfStream.s_4633b0fc755b9cdd8849566b + num;
    }
    private bool UsesXrefStream(LanvoDex.PdfDocumentBase owner)
    {
        if (owner == null)
        {
            throw new System.ArgumentNullException(PdfStream.s_b95534bf58230c830ee5600b);
        }
        // With a source file, its existing cross-reference form is kept; otherwise the document's
        // file-structure setting decides.
        if (reader != null)
        {
            return reader.GetTrailerDictionary() is PdfStream;
        }
        return owner.FileStructure.CrossReferenceType == LanvoDex.PdfCrossReferenceType.CrossReferenceStream;
    }
    public void Dispose()
    {
        // Finalization is suppressed because Dispose3 has already released the stream.
        Dispose3(true);
        System.GC.SuppressFinalize(this);
    }
    public void Dispose3(bool disposing)
    {
        // Idempotent: the second and later calls do nothing. The source stream is closed, and
        // references are dropped so the writer cannot be used afterwards.
        if (!disposed)
        {
            if (xrefEntries != null)
            {
                xrefEntries.Clear();
                xrefEntries = null;
            }
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
            reader = null;
            trailer = null;
            catalog = null;
            document = null;
            disposed = true;
            objects = null;
        }
    }
    /// <summary>
    /// One cross-reference row: ordinary entries hold a byte offset and generation, while packed
    /// entries hold their own object number in offset and resolve their stream position lazily.
    /// </summary>
    public class XrefEntry
    {
        private long objectNumber = 0L;
        private bool[] flags = null;
        private long offset;
        private PdfObjectStream objectStream = null;
        private PdfFileWriter writer = null;
        public PdfObjectReader.ObjectType type;
        public int generation;
        [System.Runtime.CompilerServices.SpecialName]
        internal long GetObjectNumber()
        {
            // For packed entries, the number reported is that of the containing object stream,
            // obtained from the writer on first request, which may assign the stream a key.
            if (objectNumber == 0L && objectStream != null)
            {
                objectNumber = writer.GetReference(objectStream).ObjectNumber;
            }
            return objectNumber;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal long GetStreamOffset()
        {
            // For packed entries, the value returned is the object's index within the object
            // stream, looked up by its own object number.
            if (objectStream != null)
            {
                return objectStream.GetIndex(offset);
            }
            return offset;
        }
        public XrefEntry(long entryOffset, ObjectKey key)
        {
            if (key == null)
            {
                throw new System.ArgumentNullException(PdfStream.s_cafe7ece5d429be7ae44988a);
            }
            offset = entryOffset;
            generation = (int)key.GenerationNumber;
            objectNumber = key.ObjectNumber;
            type = PdfObjectReader.ObjectType.Normal;
        }
        /// <summary>
        /// The key is checked again after chaining; the type is then set to Free or Normal from the
        /// flag.
        /// </summary>
        public XrefEntry(long entryOffset, ObjectKey key, bool isFree)
            : this(entryOffset, key)
        {
            if (key == null)
            {
                throw new System.ArgumentNullException(PdfStream.s_cafe7ece5d429be7ae44988a);
            }
            type = (isFree ? PdfObjectReader.ObjectType.Free : PdfObjectReader.ObjectType.Normal);
        }
        /// <summary>
        /// Packed entries keep the owning writer so that the stream's key can be resolved when the
        /// table is finally written.
        /// </summary>
        public XrefEntry(PdfFileWriter owner, PdfObjectStream container, ObjectKey key)
        {
            writer = owner;
            objectStream = container;
            offset = key.ObjectNumber;
            type = PdfObjectReader.ObjectType.Packed;
        }
    }
    /// <summary>
    /// Pairs an object stream with its key; the key stays null until first needed.
    /// </summary>
    internal class PendingObject
    {
        public ObjectKey reference;
        public PdfObjectStream stream;
        public PendingObject(ObjectKey key, PdfObjectStream objectStream)
        {
            reference = key;
            stream = objectStream;
        }
    }
}
