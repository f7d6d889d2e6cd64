/*
 * Serializes a PDF document's object collection into a complete file, with a header, numbered
 * indirect objects, a cross-reference section (either a classic table plus trailer, or a
 * cross-reference stream) and the end-of-file marker. WriteDocument drives the save. WriteObjects
 * walks the document's ReferenceCollection, and GetReference gives each object a number.
 * WritePrimitive then writes the object directly or packs it into an object stream, recording its
 * xref entry in indexer. CountRange and the xref writers later read those entries back in
 * contiguous runs. The running object count (last_increment) is shared by every numbering path.
 * When need_prepare_save is set, every reference is renumbered through MapReference instead of
 * keeping existing numbers. WriteObject resolves references from the source reader and, for
 * documents that were encrypted, passes resolved strings and primitives to their encryption hook
 * keyed by the object number on reference_stack.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Globalization;
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.IO;
using LanvoDex.Security;

/// <summary>
/// Owns the source stream given to its stream-taking constructor: both Dispose and the finalizer
/// close it through Dispose3.
/// </summary>
internal class PdfFileWriter : IDisposable
{
	/// <summary>
	/// Cross-reference table of the source stream; it stays null after the parameterless
	/// constructors, and then ReadObjectCount starts from zero, GetOrCreateTrailer builds a new
	/// PdfStream and UsesXrefStream follows the document's FileStructure setting.
	/// </summary>
	private CrossReferenceTable2 reader;
	private PdfObjectDictionary trailer;
	private Stream reader_stream;
	/// <summary>
	/// Next free object number and the value written as the trailer's Size; zero means not yet
	/// read, so ReadObjectCount reloads it from the source trailer.
	/// </summary>
	private int last_increment;
	private bool disposed;
	private IEnabledState savingPrimitive;
	private PdfDocumentBase doc;
	/// <summary>
	/// Full-rewrite mode: numbering restarts at 1 in WriteObjects, every object in the collection
	/// is written, GetReference remaps numbers through MapReference, and no Prev offset is emitted.
	/// </summary>
	private bool need_prepare_save;
	/// <summary>
	/// Largest value the third column of a cross-reference stream must hold; CreateXrefStream sizes
	/// that column from it.
	/// </summary>
	private long offset_diff;
	/// <summary>
	/// Object stream currently being filled by AddToObjectStream; null means the next packed object
	/// starts a new one.
	/// </summary>
	private PdfXrefWriter compressLast;
	/// <summary>
	/// Maps a provisional reference to its renumbered reference during a full rewrite, so the same
	/// source reference always gets the same output number.
	/// </summary>
	private Dictionary<IndirectReference, IndirectReference> refs;
	/// <summary>
	/// Counter that seeds provisional object numbers in GetReference during a full rewrite; zero
	/// means fall back to the collection count.
	/// </summary>
	private int nestedEncryption;
	/// <summary>
	/// Object streams created during this save, written by WriteObjectStreams after all ordinary
	/// objects.
	/// </summary>
	private List<ObjectStreamEntry> contents_to_encrypt;
	/// <summary>
	/// Cached Encrypt dictionary; the constructor that takes one presets it so
	/// CreateEncryptDictionary skips the trailer lookup.
	/// </summary>
	private PdfObjectDictionary actual_trailer;
	private ReferenceCollection cross;
	/// <summary>
	/// True only while CreateEncryptDictionary resolves the trailer's Encrypt entry, and reported
	/// through GetIsEncrypting during that resolution.
	/// </summary>
	private bool continue_parse;
	private Dictionary<IEnabledState, object> m_table;
	internal bool GetIsEncrypting() { return continue_parse; }
	
	internal void SetIsEncrypting(bool value) { continue_parse = value; }
	
	/// <summary>
	/// Cross-reference entries keyed by object number; a later registration for the same number
	/// replaces the earlier one.
	/// </summary>
	private Dictionary<long, CrossRefEntry> indexer = new Dictionary<long, CrossRefEntry>();
	/// <summary>
	/// References currently being resolved by WriteObject; the top entry's object number is the one
	/// EncryptPrimitive passes to the security handler.
	/// </summary>
	private Stack<IndirectReference> reference_stack = new Stack<IndirectReference>();
	
	///<exception cref="ArgumentNullException">stream is null.</exception>
	public PdfFileWriter(Stream stream, PdfDocumentBase document)
	{
		doc = document;
		cross = doc.PdfObjects;
		if (stream == null)
			throw new ArgumentNullException("stream");
		reader_stream = stream;
		// The table is given this writer, so it can call back into it while reading objects from
		// the stream.
		reader = new CrossReferenceTable2(stream, this);
	}
	
	public PdfObjectDictionary Trailer
	{
		get
		{
			// Resolved on first access from the reader's Catalog2 and cached; once the reader is
			// null, for example after Dispose, it yields whatever was cached or null.
			if (reader != null && trailer == null)
			{
				trailer = ResolveObject(reader.Catalog2) as PdfObjectDictionary;
			}
			return trailer;
		}
	}
	
	internal Stream GetBaseStream() { return reader.SourceStream2; }
	
	internal int AllocateObjectNumber()
	{
		// A count of zero is first raised to 1, so object 0 is never handed out. For example, a
		// fresh writer returns 1 and leaves the count at 2; with a source Size of 5 it returns 5
		// and leaves the count at 6.
		if (ReadObjectCount() == 0)
			SetNextObjectNumber(1);
		int prev = ReadObjectCount();
		SetNextObjectNumber(prev + 1);
		return prev;
	}
	
	internal CrossReferenceTable2 GetCrossRefTable()
	{
		return reader;
	}
	
	internal int ReadObjectCount()
	{
		// Only the first call with a nonzero result is cached. Without a reader, or when Size is
		// missing, the value is treated as 0 and read again on the next call.
		if (last_increment == 0)
		{
			IEnabledState t = null;
			if (reader != null)
				t = reader.Trailer2["Size"];
			PdfNumber so = t == null ? new PdfNumber(0) : ResolveObject(t) as PdfNumber;
			last_increment = so.IntValue;
		}
		return last_increment;
	}
	
	internal void SetNextObjectNumber(int value)
	{
		// Zero is refused because ReadObjectCount treats zero as "not loaded" and would reload the
		// source trailer's Size.
		if (value == 0)
			throw new ArgumentException("objectsCount", "objectsCount");
		last_increment = value;
	}
	
	internal PdfDocumentBase GetDocument() { return doc; }
	
	internal void SetDocument(PdfDocumentBase value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		doc = value;
		cross = doc.PdfObjects;
	}
	
	internal ReferenceCollection GetPdfObjects() { return cross; }
	
	internal PdfObjectDictionary GetOrCreateTrailer()
	{
		// The output trailer is chosen once: the source trailer when there is a reader, otherwise
		// a new PdfStream. Root is removed on every call so the catalog can set it again while it
		// is being written.
		if (savingPrimitive == null)
			savingPrimitive = reader == null ? new PdfStream() : reader.Trailer2;
		if ((savingPrimitive as PdfObjectDictionary).ContainsName("Root"))
			(savingPrimitive as PdfObjectDictionary).Remove(new PdfName("Root"));
		return savingPrimitive as PdfObjectDictionary;
	}
	
	internal PdfStandardSecurity GetEncryptionInfo()
	{
		return reader.SecurityHandler2;
	}
	
	internal void SetEncryptionInfo(PdfStandardSecurity value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		// The handler is stored as a copy, so later changes to the caller's instance do not affect
		// this writer.
		reader.SecurityHandler2 = value.Copy();
	}
	
	private ReferenceCollection GetDocumentObjects()
	{
		return doc.PdfObjects;
	}
	
	internal PdfObjectDictionary CreateEncryptDictionary()
	{
		if (actual_trailer == null)
		{
			// The flag is raised around the resolution so code running during it can see, through
			// GetIsEncrypting, that the Encrypt dictionary is being read; it is cleared before
			// returning whether or not the lookup ran.
			continue_parse = true;
			actual_trailer = ResolveObject(GetOrCreateTrailer()["Encrypt"]) as PdfObjectDictionary;
		}
		continue_parse = false;
		return actual_trailer;
	}
	
	internal Dictionary<IEnabledState, object> GetPendingObjects()
	{
		if (m_table == null)
			m_table = new Dictionary<IEnabledState, object>();
		return m_table;
	}
	
	internal void SetPendingObjects(Dictionary<IEnabledState, object> value) { m_table = value; }
	
	public PdfFileWriter() { }
	
	internal PdfFileWriter(int nextObjectNumber, PdfObjectDictionary encryptDictionary) : this()
	{
		// Starts in full-rewrite mode with provisional numbering beginning at nextObjectNumber and
		// a preset Encrypt dictionary; no reader is created.
		nestedEncryption = nextObjectNumber;
		need_prepare_save = true;
		actual_trailer = encryptDictionary;
	}
	
	~PdfFileWriter()
	{
		Dispose3(false);
	}
	
	/// <summary>
	/// Only IndirectObjectEntry wrappers are unwrapped; every other primitive, including
	/// IndirectReference, is returned unchanged.
	/// </summary>
	public static IEnabledState ResolveObject(IEnabledState primitive)
	{
		IndirectObjectEntry reference = primitive as IndirectObjectEntry;
		if (reference != null)
			primitive = reference.GetOrCreateObject();
		return primitive;
	}
	
	/// <summary>
	/// Returns the resolved primitive. An IndirectReference is resolved through the source reader
	/// and, if the result is not yet in the document's collection, it is either replaced by the
	/// object already stored under that reference or added under it. This keeps one in-memory
	/// object per source reference.
	/// </summary>
	public IEnabledState WriteObject(IEnabledState obj)
	{
		IEnabledState result = obj;
		if (obj is IndirectObjectEntry)
		{
			result = (obj as IndirectObjectEntry).GetOrCreateObject();
		}
		else if (obj is IndirectReference)
		{
			IndirectReference loader_reference = obj as IndirectReference;
			// The reference stays on the stack until the end of the method, so nested WriteObject
			// calls from ResolvePagePrimitive encrypt with their own number and then fall back to
			// this one.
			reference_stack.Push(loader_reference);
			IEnabledState primitive_value = reader.ResolveObject(obj);
			primitive_value = ResolvePagePrimitive(primitive_value);
			ReferenceCollection pdfObjects = GetPdfObjects();
			// If the collection already holds the reference, the stored primitive wins over the
			// freshly resolved one, so later edits made to the stored object are kept.
			if (primitive_value != null && !pdfObjects.Contains(primitive_value))
			{
				if (pdfObjects.Contains(loader_reference))
				{
					int obj_num = pdfObjects.IndexOfObject(loader_reference);
					primitive_value = pdfObjects.PrimitiveAt(obj_num);
				}
				else
					pdfObjects.AddReference(primitive_value, loader_reference);
			}
			result = primitive_value;
			// Strings inside a resolved reference are handled first by EncryptStrings; the result
			// itself is then passed to EncryptPrimitive below for every kind of input.
			if (GetDocument().WasEncrypted)
			{
				EncryptStrings(result);
			}
		}
		if (GetDocument().WasEncrypted)
		{
			EncryptPrimitive(result as IPdfEncodable);
		}
		// Pops only in the branch that pushed, keeping the stack balanced for direct objects and
		// IndirectObjectEntry inputs.
		if (obj is IndirectReference)
		{
			reference_stack.Pop();
		}
		return result;
	}
	
	private void EncryptPrimitive(IPdfEncodable primitive)
	{
		// Nothing happens when the document was not encrypted, the primitive is null or not
		// IPdfEncodable, its __n4e07408562bedb8b60ce05c1 call returns true, no reference is being
		// resolved, or there is no security handler.
		if (!GetDocument().WasEncrypted || primitive == null || primitive.__n4e07408562bedb8b60ce05c1())
			return;
		if (reference_stack.Count <= 0 || GetEncryptionInfo() == null)
			return;
		PdfStandardSecurity security = GetEncryptionInfo();
		// The object number of the innermost reference being resolved is handed to the handler
		// together with the security settings.
		long obj_num = reference_stack.Peek().ObjectNumber;
		primitive.__nd4735e3a265e16eee03f5971(security, obj_num);
	}
	
	private void EncryptStrings(IEnabledState primitive)
	{
		// Walks containers depth first. Unsealed dictionaries recurse into their values and are
		// then passed to EncryptPrimitive themselves. Arrays only recurse. Sealed dictionaries are
		// passed on without their values. Strings already normalized or parsed are skipped.
		PdfObjectDictionary d = primitive as PdfObjectDictionary;
		PdfArray2 array = primitive as PdfArray2;
		if (d != null && !d.GetIsSealed())
		{
			foreach (IEnabledState o in d.GetValues())
				EncryptStrings(o);
			EncryptPrimitive(d as IPdfEncodable);
			return;
		}
		if (array != null)
		{
			foreach (IEnabledState inner in array)
				EncryptStrings(inner);
			return;
		}
		if (primitive is PdfString)
		{
			if ((primitive as PdfString).GetIsNormalized() || (primitive as PdfString).GetIsParsed())
				return;
		}
		EncryptPrimitive(primitive as IPdfEncodable);
	}
	
	public byte[] GetObjectBytes(IEnabledState obj)
	{
		if (obj == null)
			throw new ArgumentNullException("obj");
		return reader.GetObjectBytes(obj);
	}
	
	/// <summary>
	/// Records a normal in-use entry at the given byte offset; offset_diff follows the reference's
	/// ahty value, which CrossRefEntry stores as Generation.
	/// </summary>
	public void RegisterObject(long offset, IndirectReference reference)
	{
		if (reference == null)
			throw new ArgumentNullException("reference");
		indexer[reference.ObjectNumber] = new CrossRefEntry(offset, reference);
		offset_diff = Math.Max(offset_diff, (long)reference.ahty);
	}
	
	public void RegisterPackedObject(PdfXrefWriter writer, IndirectReference reference)
	{
		// For packed entries the third xref stream column holds the object's index inside the
		// object stream, so offset_diff has to cover the writer's GetCount.
		indexer[reference.ObjectNumber] = new CrossRefEntry(this, writer, reference);
		offset_diff = Math.Max(offset_diff, (long)writer.GetCount());
	}
	
	public void RegisterFreeObject(long offset, IndirectReference reference, bool isFree)
	{
		if (reference == null)
			throw new ArgumentNullException("reference");
		indexer[reference.ObjectNumber] = new CrossRefEntry(offset, reference, isFree);
		offset_diff = Math.Max(offset_diff, (long)reference.ahty);
	}
	
	/// <summary>
	/// The save runs in a fixed order: header, state reset, objects, object streams, the
	/// cross-reference section at the end of the output, then the end-of-file marker. The xref
	/// offset must be captured after every object is written so that it points past them.
	/// </summary>
	public void WriteDocument(PdfStreamWriter stream)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		// In an incremental update whose catalog already has a Type entry, no header is written;
		// otherwise one is.
		if (trailer != null && trailer.ContainsName("Root") && GetDocument().FileStructure.IncrementalUpdate)
		{
			PdfObjectDictionary catalog = null;
			if (trailer["Root"] is PdfObjectDictionary)
				catalog = trailer["Root"] as PdfObjectDictionary;
			else if (trailer["Root"] is IndirectObjectEntry)
				catalog = (trailer["Root"] as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
			if (!catalog.ContainsName("Type"))
				WriteHeader(stream);
		}
		else
			WriteHeader(stream);
		bool security_enabled = false;
		PdfSecurity security_provider = doc.Security;
		// Clears state left by a previous save, so the same writer can save again without stale
		// offsets, mappings or object streams.
		refs = null;
		if (contents_to_encrypt != null)
			contents_to_encrypt.Clear();
		compressLast = null;
		if (indexer != null)
			indexer.Clear();
		AddTrailerReferences();
		// Encryption is switched off only while the objects are written and is restored to its
		// earlier state right after.
		if (CanDisableSecurity(security_provider))
		{
			security_enabled = security_provider.Enabled;
			security_provider.Enabled = false;
		}
		WriteObjects(stream);
		if (CanDisableSecurity(security_provider))
			security_provider.Enabled = security_enabled;
		// The count is taken before object streams and the xref stream allocate their numbers, and
		// it is restored after the file is finished.
		int object_count = ReadObjectCount();
		WriteObjectStreams(stream);
		// Seeking to the end ensures the cross-reference section is appended after every written
		// object even if an earlier write moved the position.
		if (stream.GetBaseStream().CanSeek)
			stream.SetPosition(stream.GetLength());
		long xref_offset = stream.__n4e07408562bedb8b60ce05c1();
		// Object 0 is registered as free with generation -1. In a classic table the cast to ushort
		// in FormatXrefEntry turns it into 65535; in a stream WriteBigEndian writes all 0xFF
		// bytes.
		RegisterFreeObject(0L, new IndirectReference(0L, -1), true);
		long prev_offset = reader != null ? reader.StartXRef2 : 0L;
		// A full rewrite produces a standalone file, so no Prev link to the source's
		// cross-reference is written.
		if (need_prepare_save)
			prev_offset = 0L;
		if (UsesXrefStream(stream.__nef2d127de37b942baad06145()))
		{
			IndirectReference xref_reference;
			PdfStream xref_stream = CreateXrefStream(prev_offset, xref_offset, out xref_reference);
			xref_stream.MarkEncryptionSkipped();
			WriteIndirectObject(xref_stream, xref_reference, stream);
		}
		else
		{
			stream.WriteText(PdfOperators.Newline);
			stream.WriteText("xref\r\n");
			WriteXrefTable(stream);
			WriteTrailer(stream, (long)ReadObjectCount(), prev_offset);
		}
		WriteEndOfFile(stream, xref_offset);
		// Rolls the counter back to its value before object streams and the xref stream took
		// numbers.
		SetNextObjectNumber(object_count);
		// Every object in the collection has __n4e07408562bedb8b60ce05c1 called with false once
		// the file is complete.
		for (int i = 0; i < GetDocumentObjects().Count; i++)
		{
			ReferenceCollection.ReferenceEntry entry = GetDocumentObjects()[i];
			entry.Primitive.__n4e07408562bedb8b60ce05c1(false);
		}
	}
	
	private bool CanDisableSecurity(PdfSecurity security_provider)
	{
		// True only for a new document saved with a classic cross-reference table whose enabled
		// security has content access and empty owner and user passwords.
		return doc.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
			&& security_provider != null
			&& security_provider.Enabled
			&& security_provider.Encryptor.HasContentAccess()
			&& doc is PdfNewDocument
			&& security_provider.Encryptor.GetOwnerPassword().Length == 0
			&& security_provider.Encryptor.GetUserPassword().Length == 0;
	}
	
	internal IndirectReference GetReference(IEnabledState obj) { bool d; return GetReference(obj, out d); }
	
	/// <summary>
	/// Object streams are numbered through their ObjectStreamEntry. Wrappers are unwrapped to their
	/// content before lookup. An object found in the collection keeps its reference. Otherwise a
	/// new number is allocated, the object is added or assigned, and its number and status are
	/// stamped on it. isNew is true for a new allocation and for every call in full-rewrite mode.
	/// </summary>
	internal IndirectReference GetReference(IEnabledState obj, out bool isNew)
	{
		bool res = false;
		if (obj is PdfXrefWriter)
		{
			IndirectReference revision_ref = GetObjectStreamReference(obj as PdfXrefWriter);
			isNew = res;
			return revision_ref;
		}
		if (obj is IndirectObjectEntry)
		{
			obj = (obj as IndirectObjectEntry).GetOrCreateObject();
			if (doc is PdfNewDocument)
				obj.__n4e07408562bedb8b60ce05c1(true);
		}
		if (obj is IProvider2)
		{
			obj = (obj as IProvider2).Content;
		}
		IndirectReference loader_reference = null;
		bool found;
		// Unflagged objects are searched for in the collection. Flagged objects first try the
		// one-based index returned by __nef2d127de37b942baad06145 and fall back to a search when
		// the slot holds another object.
		if (!obj.Flag)
		{
			loader_reference = GetDocument().PdfObjects.FindObject(obj, out found);
		}
		else if (cross.Count > 0 && obj.__nef2d127de37b942baad06145() > 0 && cross.Count > obj.__nef2d127de37b942baad06145() - 1)
		{
			if (cross[obj.__nef2d127de37b942baad06145() - 1].Equals(obj))
				loader_reference = GetDocument().PdfObjects.ObjectAt(obj.__nef2d127de37b942baad06145() - 1);
			else
				loader_reference = GetDocument().PdfObjects.FindObject(obj, out found);
		}
		bool is_new_entry;
		// A missing object counts as a new entry unless its status is already Referenced, in which
		// case it is assigned rather than added.
		if (!IndirectReference.AreEqual(loader_reference, null))
			is_new_entry = false;
		else
			is_new_entry = obj.__n4e07408562bedb8b60ce05c1() != PrimitiveStatus.Referenced;
		// In full-rewrite mode a missing object first gets a provisional number to register it
		// under; every reference, found or provisional, is then replaced by a fresh sequential
		// number from MapReference.
		if (need_prepare_save)
		{
			if (IndirectReference.AreEqual(loader_reference, null))
			{
				long obj_num;
				if (nestedEncryption > 0)
					obj_num = nestedEncryption++;
				else
					obj_num = GetDocument().PdfObjects.Count;
				// A provisional number of 0 or less is forced to 1, with the counter continuing at
				// 2, so the collection never registers object 0.
				if (obj_num <= 0)
				{
					obj_num = 1;
					nestedEncryption = 2;
				}
				loader_reference = new IndirectReference(obj_num, 0);
				if (is_new_entry)
					GetDocument().PdfObjects.AddReference(obj, loader_reference);
				else
					GetDocument().PdfObjects.AssignObject(obj, loader_reference, out found);
			}
			loader_reference = MapReference(loader_reference);
		}
		// Reached with a null reference only outside full-rewrite mode, because MapReference never
		// returns null for a non-null input.
		if (IndirectReference.AreEqual(loader_reference, null))
		{
			loader_reference = new IndirectReference(AllocateObjectNumber(), 0);
			if (is_new_entry)
			{
				GetDocument().PdfObjects.AddPrimitive(obj);
				GetDocument().PdfObjects.AssignObject(obj, loader_reference, out found);
			}
			else
			{
				GetDocument().PdfObjects.AssignObject(obj, loader_reference, out found);
			}
			obj.__n4e07408562bedb8b60ce05c1((int)loader_reference.ObjectNumber);
			obj.__n4e07408562bedb8b60ce05c1(PrimitiveStatus.None);
			res = true;
		}
		isNew = res || need_prepare_save;
		return loader_reference;
	}
	
	/// <summary>
	/// Switches the writer from an incremental save to a full rewrite. Root and Info are dropped
	/// from the source trailer, and the old count seeds the provisional numbering. The count is
	/// reset so it is read again.
	/// </summary>
	internal void ResetIncrementalState()
	{
		reader.Trailer2.RemoveName("Root");
		reader.Trailer2.RemoveName("Info");
		if (last_increment > 0)
			nestedEncryption = last_increment;
		last_increment = 0;
		need_prepare_save = true;
	}
	
	/// <summary>
	/// Makes sure objects referenced directly from trailer entries are in the document's
	/// collection, so WriteObjects writes them and GetReference can find them.
	/// </summary>
	private void AddTrailerReferences()
	{
		foreach (IEnabledState item in GetOrCreateTrailer().GetValues())
		{
			IndirectObjectEntry reference_to_add = item as IndirectObjectEntry;
			if (reference_to_add == null)
				continue;
			if (!GetDocument().PdfObjects.Contains(reference_to_add.GetOrCreateObject()))
			{
				GetDocument().PdfObjects.AddPrimitive(reference_to_add.GetOrCreateObject());
			}
		}
	}
	
	/// <summary>
	/// Replaces a page dictionary that has Type Page but no Parent with the content of the page
	/// object returned by Pages.atpl. The replacement is stored back at the same index of the
	/// collection. Dictionaries without Type, new pages and widgets are returned unchanged.
	/// </summary>
	private IEnabledState ResolvePagePrimitive(IEnabledState primitive)
	{
		if (primitive is PdfPageWidget)
			return primitive;
		PdfObjectDictionary primitive_d = primitive as PdfObjectDictionary;
		if (primitive_d == null || primitive is PdfNewPage || !primitive_d.ContainsName("Type"))
			return primitive;
		IEnabledState loader_reference = primitive_d["Type"];
		IEnabledState primitive_s = WriteObject(loader_reference);
		string type = string.Empty;
		if (primitive_s is PdfName)
			type = (primitive_s as PdfName).Encoded;
		else if (primitive_s is PdfString)
			type = (primitive_s as PdfString).GetText();
		// The Type value is accepted either as a name or as a string, after resolving it through
		// WriteObject.
		if (type != "Page" || primitive_d.ContainsName("Parent"))
			return primitive;
		PdfPageBase page = (GetDocument() as EditablePdfDocument).Pages.atpl(primitive_d);
		primitive = ((IProvider2)page).Content;
		ReferenceCollection cross_pdfObjects = GetDocument().PdfObjects;
		int obj_num = cross_pdfObjects.IndexOf((IEnabledState)primitive_d);
		if (obj_num >= 0)
			cross_pdfObjects.SetPrimitiveAt(obj_num, primitive);
		return primitive;
	}
	
	/// <summary>
	/// Reuses the output trailer as the stream when it already is a PdfStream, removing its old
	/// Prev and Index. Otherwise it starts a new stream. The stream's own entry is registered
	/// before widths and ranges are computed, so the stream describes itself.
	/// </summary>
	private PdfStream CreateXrefStream(long prev_offset, long xref_offset, out IndirectReference xref_reference)
	{
		PdfStream new_xref_table = GetOrCreateTrailer() as PdfStream;
		if (new_xref_table != null)
		{
			new_xref_table.RemoveName("Prev");
			new_xref_table.RemoveName("Index");
		}
		else
			new_xref_table = new PdfStream();
		PdfArray2 entry = new PdfArray2();
		xref_reference = new IndirectReference(AllocateObjectNumber(), 0);
		RegisterObject(xref_offset, xref_reference);
		long offset = 0;
		long len = 0;
		// Columns are entry type, then offset or object number, then generation or index. For
		// example, an xref offset of 70000 needs 3 bytes and a count of 40 needs 1, so the middle
		// column is 3 bytes wide. The count matters because free and packed entries put an object
		// number in that column.
		int[] xref_stream_widths = { 1, 8, 1 };
		xref_stream_widths[1] = Math.Max(GetByteWidth((ulong)xref_offset), GetByteWidth((ulong)ReadObjectCount()));
		xref_stream_widths[2] = GetByteWidth((ulong)offset_diff);
		MemoryStream st = new MemoryStream(100);
		try
		{
			BinaryWriter writer = new BinaryWriter(st);
			// Each contiguous run of registered numbers adds a start and count pair to Index and
			// its entries to the binary data; for example entries 0–2 and 5–6 give Index [0 3 5
			// 2].
			while ((len = CountRange(ref offset)) > 0)
			{
				entry.Add(new PdfNumber(offset));
				entry.Add(new PdfNumber(len));
				WriteXrefStreamEntries(writer, offset, len, xref_stream_widths);
				offset += len;
			}
			writer.Flush();
			new_xref_table.Bytes = st.ToArray();
		}
		finally
		{
			st.Dispose();
		}
		new_xref_table["Index"] = entry;
		// Size is read after the stream's own number was allocated, so it covers the stream
		// object.
		new_xref_table["Size"] = new PdfNumber(ReadObjectCount());
		if (prev_offset != 0)
			new_xref_table["Prev"] = new PdfNumber(prev_offset);
		new_xref_table["Type"] = new PdfName("XRef");
		new_xref_table["W"] = new PdfArray2(xref_stream_widths);
		if (reader != null)
		{
			PdfObjectDictionary reader_trailer = reader.Trailer2;
			// Keys of the source trailer are copied unless already set here; Prev and XRefStm are
			// not carried over because they describe the source's xref chain.
			foreach (PdfName key in reader_trailer.GetKeys())
			{
				if (new_xref_table.ContainsKey2(key))
					continue;
				if (key.Encoded != "Prev" && key.Encoded != "XRefStm")
					new_xref_table[key] = reader_trailer[key];
			}
		}
		EncodeIdStrings(new_xref_table);
		new_xref_table.SetIsAttached(false);
		return new_xref_table;
	}
	
	/// <summary>
	/// The thresholds are exclusive, so 255 itself needs 2 bytes; for example 300 gives 2 and 70000
	/// gives 3. Values of 2^32-1 and above get 8 bytes.
	/// </summary>
	private int GetByteWidth(ulong value)
	{
		int res = 0;
		if (value < 255)
			res = 1;
		else if (value < 65535)
			res = 2;
		else if (value < 16777215)
			res = 3;
		else if (value < 4294967295)
			res = 4;
		else
			res = 8;
		return res;
	}
	
	/// <summary>
	/// Writes one fixed-width record per object number in the run. The type byte is the EntryType
	/// value. A number missing from indexer would throw, which CountRange prevents by returning
	/// only runs of registered numbers.
	/// </summary>
	private void WriteXrefStreamEntries(BinaryWriter writer, long start, long count, int[] widths)
	{
		long obj_num = start;
		while (obj_num < start + count)
		{
			CrossRefEntry obj = indexer[obj_num];
			writer.Write((byte)obj.EntryType);
			switch (obj.EntryType)
			{
				case CrossReferenceTable2.ObjectType.Free:
					WriteBigEndian(writer, obj.ObjectNumber, widths[1]);
					WriteBigEndian(writer, obj.Generation, widths[2]);
					break;
					
				case CrossReferenceTable2.ObjectType.Normal:
					WriteBigEndian(writer, obj.Offset, widths[1]);
					WriteBigEndian(writer, obj.Generation, widths[2]);
					break;
					
				// Packed entries store the object stream's number and the object's index within
				// that stream, both resolved lazily through CrossRefEntry.
				case CrossReferenceTable2.ObjectType.Packed:
					WriteBigEndian(writer, obj.ObjectNumber, widths[1]);
					WriteBigEndian(writer, obj.Offset, widths[2]);
					break;
				
				default:
					throw new PdfDocumentException("Invalid cross-reference entry type.");
			}
			obj_num++;
		}
	}
	
	/// <summary>
	/// Writes the low width bytes, most significant first; for example 0x012345 with width 3 gives
	/// 01 23 45. A larger value loses its high bytes.
	/// </summary>
	private void WriteBigEndian(BinaryWriter writer, long value, int width)
	{
		int idx = (width - 1);
		while (idx >= 0)
		{
			byte val = (byte)((value >> (idx << 3)) & 0xFFL);
			writer.Write(val);
			--idx;
		}
	}
	
	/// <summary>
	/// Without content access only the trailer is detached. Otherwise the existing Encrypt
	/// dictionary, or a new one added to the collection, is filled by the encryptor. The trailer
	/// then gets the document ID array and an Encrypt entry pointing at it.
	/// </summary>
	private void PrepareEncryption()
	{
		PdfSecurity security = doc.Security;
		GetOrCreateTrailer().SetIsAttached(false);
		if (!security.Encryptor.HasContentAccess())
			return;
		PdfObjectDictionary encrypt_dictionary = CreateEncryptDictionary();
		if (encrypt_dictionary == null)
		{
			encrypt_dictionary = new PdfObjectDictionary();
			encrypt_dictionary.SetIsAttached(false);
			doc.PdfObjects.AddPrimitive(encrypt_dictionary);
			IndirectObjectEntry encrypted_catalog = new IndirectObjectEntry(encrypt_dictionary);
			GetOrCreateTrailer()["Encrypt"] = encrypted_catalog;
		}
		security.Encryptor.WriteEncryptDictionary(encrypt_dictionary);
		GetOrCreateTrailer()["ID"] = (IEnabledState)security.Encryptor.GetDocumentIdArray();
		GetOrCreateTrailer()["Encrypt"] = new IndirectObjectEntry(encrypt_dictionary);
	}
	
	/// <summary>
	/// Builds [0 0 width height] from the page size.
	/// </summary>
	private PdfArray2 CreatePageBox(PdfNewPage page)
	{
		PdfArray2 box = new PdfArray2();
		box.Add(new PdfNumber(0));
		box.Add(new PdfNumber(0));
		SizeF size = page.Size;
		box.Add(new PdfNumber(size.Width));
		size = page.Size;
		box.Add(new PdfNumber(size.Height));
		return box;
	}
	
	/// <summary>
	/// Before walking the collection this restarts numbering for a full rewrite, prepares
	/// encryption and appends new section pages to the catalog.
	/// </summary>
	private void WriteObjects(PdfStreamWriter stream)
	{
		if (stream == null)
			throw new ArgumentNullException("saving_stream");
		ReferenceCollection cross = GetDocumentObjects();
		if (need_prepare_save)
		{
			SetNextObjectNumber(1);
			refs = null;
		}
		PrepareEncryption();
		// New section pages not already in the page cache get MediaBox and CropBox from their size
		// when missing. They are appended to the catalog's Pages array with the first existing
		// element's Parent as their own.
		if (Trailer != null && GetDocument().Sections != null && GetDocument().Sections.dcs != null)
		{
			List<PdfObjectDictionary> all_pages = new List<PdfObjectDictionary>();
			if (GetDocument().Sections.Count > 0)
			{
				PdfSection section;
				PdfNewPage page;
				for (int section_index = 0; section_index < GetDocument().Sections.Count; section_index++)
				{
					section = GetDocument().Sections[section_index];
					for (int page_index_in_section = 0; page_index_in_section < section.NewPages.Count; page_index_in_section++)
					{
						page = section.NewPages[page_index_in_section];
						if (GetDocument().Pages.PageCache.ContainsValue((PdfPageBase)page))
						{
							continue;
						}
						PdfObjectDictionary dictionary = page.Dictionary;
						if (!dictionary.ContainsName("MediaBox"))
							dictionary.PutEntry("MediaBox", CreatePageBox(page));
						if (!dictionary.ContainsName("CropBox"))
							dictionary.PutEntry("CropBox", CreatePageBox(page));
						all_pages.Add(dictionary);
					}
				}
				IEnabledState parent = null;
				IEnabledState root = Trailer["Root"];
				if (root is IndirectObjectEntry)
					root = (root as IndirectObjectEntry).GetOrCreateObject();
				PdfObjectDictionary catalog = root as PdfObjectDictionary;
				parent = catalog["Pages"];
				if (parent is IndirectObjectEntry)
					parent = (parent as IndirectObjectEntry).GetOrCreateObject();
				PdfArray2 page_array = parent as PdfArray2;
				parent = page_array[0];
				if (parent is IndirectObjectEntry)
					parent = (parent as IndirectObjectEntry).GetOrCreateObject();
				PdfObjectDictionary first_page = parent as PdfObjectDictionary;
				parent = first_page["Parent"];
				for (int page_index = 0; page_index < all_pages.Count; page_index++)
				{
					all_pages[page_index].PutEntry("Parent", parent);
					page_array.Add(all_pages[page_index]);
				}
				catalog["Pages"] = page_array;
				Trailer["Root"] = catalog;
			}
		}
		bool remove_form = false;
		if (GetDocument() is EditablePdfDocument
			&& (GetDocument() as EditablePdfDocument).GetPageTreeRoot() != null
			&& GetDocument().Form != null
			&& GetDocument().Form.IsFlatten)
		{
			remove_form = true;
		}
		// Count is re-read on each pass, so objects appended to the collection while writing, for
		// example by GetReference or WriteObject, are written in the same loop.
		for (int object_index = 0; object_index < cross.Count; object_index++)
		{
			ReferenceCollection.ReferenceEntry outer_objects = cross[object_index];
			// Indirect entries are skipped in incremental saves and written only in a full
			// rewrite.
			if (!outer_objects.IsDirect && !need_prepare_save)
				continue;
			IEnabledState primitive_value = outer_objects.Primitive;
			if (remove_form && primitive_value is PdfObjectDictionary && (primitive_value as PdfObjectDictionary).ContainsName("AcroForm"))
			{
				(primitive_value as PdfObjectDictionary).RemoveName("AcroForm");
			}
			if (GetDocument() is PdfNewDocument)
				primitive_value.__n4e07408562bedb8b60ce05c1(true);
			if (primitive_value is DocumentCatalog && PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1A)
			{
				StructureTreeBuilder builder = new StructureTreeBuilder(doc);
				builder.BuildParentTree();
				(primitive_value as DocumentCatalog)["StructTreeRoot"] = new IndirectObjectEntry(builder.GetRootDictionary());
			}
			// The trailer is written by WriteTrailer or CreateXrefStream, never as an ordinary
			// object.
			if ((object)primitive_value == (object)GetOrCreateTrailer())
				continue;
			// In an incremental update whose trailer already points at a catalog with a Type
			// entry, the catalog object is not written again.
			if (primitive_value is DocumentCatalog && trailer != null && trailer.ContainsName("Root") && GetDocument().FileStructure.IncrementalUpdate)
			{
				PdfObjectDictionary catalog = null;
				if (trailer["Root"] is PdfObjectDictionary)
					catalog = trailer["Root"] as PdfObjectDictionary;
				else if (trailer["Root"] is IndirectObjectEntry)
					catalog = (trailer["Root"] as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
				if (catalog.ContainsName("Type"))
					continue;
			}
			WritePrimitive(primitive_value, stream);
		}
	}
	
	/// <summary>
	/// Runs after all ordinary objects, so each object stream is complete. A stream whose number
	/// was already assigned through GetObjectStreamReference, while packed entries were resolved,
	/// keeps that number.
	/// </summary>
	private void WriteObjectStreams(PdfStreamWriter stream)
	{
		if (contents_to_encrypt != null)
		{
			foreach (ObjectStreamEntry item in contents_to_encrypt)
			{
				IndirectReference loader_ref = item.Reference;
				if (loader_ref == null)
				{
					loader_ref = new IndirectReference(AllocateObjectNumber(), 0);
					item.Reference = loader_ref;
				}
				doc.CurrentSavingObj = loader_ref;
				RegisterObject(stream.__n4e07408562bedb8b60ce05c1(), loader_ref);
				WriteIndirectObject((IEnabledState)item.Writer, loader_ref, stream);
			}
		}
	}
	
	/// <summary>
	/// The mapping is created lazily; an unseen reference gets the next allocated number, and later
	/// calls return that same reference.
	/// </summary>
	private IndirectReference MapReference(IndirectReference reference)
	{
		if (reference == null)
			return null;
		IndirectReference loader_reference;
		if (refs == null)
			refs = new Dictionary<IndirectReference, IndirectReference>(100);
		if (refs.ContainsKey(reference))
		{
			loader_reference = refs[reference];
		}
		else
		{
			loader_reference = null;
		}
		if (loader_reference == null)
		{
			loader_reference = new IndirectReference(AllocateObjectNumber(), 0);
			refs[reference] = loader_reference;
		}
		return loader_reference;
	}
	
	/// <summary>
	/// Finds the entry holding this writer and gives it a number on first request, storing it so
	/// WriteObjectStreams writes the stream under the same number.
	/// </summary>
	private IndirectReference GetObjectStreamReference(PdfXrefWriter writer)
	{
		IndirectReference loader_reference = null;
		int i = 0;
		int count = contents_to_encrypt.Count;
		ObjectStreamEntry revision = null;
		
		while (i < count)
		{
			revision = contents_to_encrypt[i];
			if (revision.Writer == writer)
			{
				break;
			}
			++i;
		}
		loader_reference = revision.Reference;
		if (loader_reference == null)
		{
			loader_reference = new IndirectReference(AllocateObjectNumber(), 0);
		}
		revision.Reference = loader_reference;
		return loader_reference;
	}
	
	/// <summary>
	/// Security handlers without content access are not written. The catalog claims the trailer's
	/// Root when it is missing, or when EmbeddedFiles is present in a document that is not new.
	/// Conformance levels selected by MatrixHelper.mig, and PDF/X-1a:2001, add the document ID
	/// array.
	/// </summary>
	internal void WritePrimitive(IEnabledState obj, PdfStreamWriter stream)
	{
		if (stream == null)
			throw new ArgumentNullException("saving_stream");
		if (obj == null)
			throw new ArgumentNullException("obj");
		if (obj is PdfStandardSecurity && !(obj as PdfStandardSecurity).HasContentAccess())
			return;
		IndirectReference loader_reference = GetReference(obj);
		if (obj is DocumentCatalog)
		{
			if (!GetOrCreateTrailer().ContainsName("Root")
				|| (GetOrCreateTrailer().ContainsName("EmbeddedFiles") && !(GetDocument() is PdfNewDocument)))
			{
				GetOrCreateTrailer()["Root"] = loader_reference;
			}
			if (MatrixHelper.mig(PdfNewDocument.ConformanceLevel) || PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
			{
				PdfSecurity security_provider = doc.Security;
				GetOrCreateTrailer()["ID"] = (IEnabledState)security_provider.Encryptor.GetDocumentIdArray();
			}
		}
		doc.CurrentSavingObj = loader_reference;
		// Only non-stream objects that are new, and that are neither the catalog nor animated
		// content, are eligible for an object stream; non-dictionaries count as new.
		bool is_new = obj is PdfObjectDictionary ? (obj as PdfObjectDictionary).GetIsNew() : true;
		bool compress = !(obj is PdfStream) && is_new && !(obj is DocumentCatalog) && !(obj is PdfAnimatedContent);
		// Packing also requires a cross-reference stream and a reference whose ahty value is 0;
		// every other object gets its own normal entry at the current stream value.
		if (compress && UsesXrefStream(stream.__nef2d127de37b942baad06145()) && loader_reference.ahty == 0)
		{
			AddToObjectStream(obj, loader_reference, stream);
			return;
		}
		RegisterObject(stream.__n4e07408562bedb8b60ce05c1(), loader_reference);
		WriteIndirectObject(obj, loader_reference, stream);
		if ((object)obj == (object)compressLast)
			compressLast = null;
	}
	
	/// <summary>
	/// Opens a new object stream when none is current, registers the object as packed under it and
	/// writes the object into it.
	/// </summary>
	private void AddToObjectStream(IEnabledState obj, IndirectReference reference, PdfStreamWriter stream)
	{
		if (compressLast == null)
		{
			compressLast = new PdfXrefWriter(doc);
			AddObjectStreamEntry(stream);
		}
		RegisterPackedObject(compressLast, reference);
		compressLast.WriteObject(obj, reference);
		// Caps each object stream at 100 objects; for example 250 eligible objects produce streams
		// of 100, 100 and 50.
		if (compressLast.ObjectCount >= 100)
		{
			compressLast = null;
		}
	}
	
	private void AddObjectStreamEntry(PdfStreamWriter stream)
	{
		ObjectStreamEntry item = new ObjectStreamEntry(null, compressLast);
		if (contents_to_encrypt == null)
			contents_to_encrypt = new List<ObjectStreamEntry>(10);
		contents_to_encrypt.Add(item);
	}
	
	/// <summary>
	/// Emits the object number, the ahty value, the IndirectObject operator and a newline. It then
	/// writes the body through the object's own __n4e07408562bedb8b60ce05c1 overload and closes
	/// with the End operator.
	/// </summary>
	private void WriteIndirectObject(IEnabledState obj, IndirectReference reference, PdfStreamWriter stream)
	{
		long length = stream.GetLength();
		// Moves to the end first, so an object is never written over earlier output when the
		// position was left elsewhere.
		if (stream.GetBaseStream().CanSeek && stream.__n4e07408562bedb8b60ce05c1() != length)
			stream.SetPosition(length);
		stream.WriteText(reference.ObjectNumber.ToString(CultureInfo.InvariantCulture));
		stream.WriteText(PdfOperators.Whitespace);
		stream.WriteText(reference.ahty.ToString(CultureInfo.InvariantCulture));
		stream.WriteText(PdfOperators.Whitespace);
		stream.WriteText(PdfOperators.IndirectObject);
		stream.WriteText(PdfOperators.Newline);
		obj.__n4e07408562bedb8b60ce05c1((IStreamSource)stream);
		// Names, numbers, arrays and PrimitiveStateHolder objects, and every object under
		// PDF/A-1B, get an extra newline before the End operator.
		if (obj is PdfName || obj is PdfNumber || obj is PrimitiveStateHolder || obj is PdfArray2
			|| GetDocument().Conformance == PdfConformanceLevel.Pdf_A1B)
		{
			stream.WriteText(PdfOperators.Newline);
		}
		stream.WriteText(PdfOperators.End);
		stream.WriteText(PdfOperators.Newline);
	}
	
	/// <summary>
	/// Throws when the trailer's Root entry is missing or is not a PdfObjectDictionary.
	/// </summary>
	private PdfObjectDictionary GetCatalog()
	{
		PdfObjectDictionary found_catalog = null;
		IEnabledState actual_catalog = Trailer["Root"];
		if (actual_catalog == null)
		{
			throw new PdfDocumentException("Pdf doc has no root element.");
		}
		found_catalog = actual_catalog as PdfObjectDictionary;
		if (found_catalog == null)
		{
			throw new PdfDocumentException("Pdf doc has no root element.");
		}
		return found_catalog;
	}
	
	/// <summary>
	/// Writes one subsection per contiguous run; the loop ends when CountRange returns 0, and that
	/// last call writes nothing because WriteXrefSection ignores empty runs.
	/// </summary>
	private void WriteXrefTable(PdfStreamWriter stream)
	{
		if (stream == null)
			throw new ArgumentNullException("saving_stream");
		long offset = 0;
		long count = 0;
		do
		{
			count = CountRange(ref offset);
			WriteXrefSection(stream, offset, count);
			offset += count;
		} while (count != 0);
	}
	
	/// <summary>
	/// Advances start past unregistered numbers, then counts the registered run that follows. For
	/// example, with entries 0,1,2,5,6 and a limit of 7, start 0 yields 3, start 3 moves to 5 and
	/// yields 2, and start 7 yields 0. A nonpositive count falls back to the collection count plus
	/// one.
	/// </summary>
	private long CountRange(ref long start)
	{
		long len = 0;
		int objects_count = ReadObjectCount();
		if (objects_count <= 0)
			objects_count = GetDocument().PdfObjects.Count + 1;
		if (start >= objects_count)
			return len;
		long obj_num = start;
		while (obj_num < objects_count && !indexer.ContainsKey(obj_num))
			++obj_num;
		start = obj_num;
		while (obj_num < objects_count && indexer.ContainsKey(obj_num))
		{
			++len;
			++obj_num;
		}
		return len;
	}
	
	///<exception cref="ArgumentNullException">saving_stream is null</exception>
	private void WriteXrefSection(PdfStreamWriter stream, long start, long count)
	{
		if (stream == null)
			throw new ArgumentNullException("saving_stream");
		// Runs that are empty or start at or beyond the object count are skipped.
		if (count <= 0 || start >= ReadObjectCount())
			return;
		stream.WriteText(string.Format("{0} {1}{2}", start, count, PdfOperators.Newline));
		long obj_num = start;
		while (obj_num < start + count)
		{
			CrossRefEntry line = indexer[obj_num];
			string line_str = FormatXrefEntry(line.Offset, line.Generation, line.EntryType == CrossReferenceTable2.ObjectType.Free);
			stream.WriteText(line_str);
			++obj_num;
		}
	}
	
	/// <summary>
	/// Concatenates a ten-digit offset, a five-digit generation, the letter 'f' or 'n' and CR LF;
	/// for example offset 1234, generation 0, in use gives "000000123400000n" followed by CR LF.
	/// </summary>
	internal static string FormatXrefEntry(long offset, long generation, bool isFree)
	{
		StringBuilder buffer = new StringBuilder();
		buffer.Append(offset.ToString("0000000000"));
		StringBuilder data = buffer;
		// Casting to ushort maps -1, used for object 0, to 65535.
		ushort gen_num = (ushort)generation;
		data.Append(gen_num.ToString("00000"));
		data.Append((char)(isFree ? 102 : 110));
		buffer.Append("\r\n");
		return buffer.ToString();
	}
	
	/// <summary>
	/// Sets Prev only when there is a previous section and Size from the current count. It then
	/// writes a detached copy of the trailer after the Trailer operator.
	/// </summary>
	private void WriteTrailer(PdfStreamWriter stream, long objects_count, long prev_offset)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		stream.WriteText(PdfOperators.Trailer);
		PdfObjectDictionary dic = GetOrCreateTrailer();
		if (prev_offset != 0)
		{
			dic["Prev"] = new PdfNumber(prev_offset);
		}
		EncodeIdStrings(dic);
		dic["Size"] = new PdfNumber(last_increment);
		dic = new PdfObjectDictionary(dic);
		dic.SetIsAttached(false);
		dic.WriteTo((IStreamSource)stream);
	}
	
	/// <summary>
	/// Each string in the trailer's ID array is forced to ASCII encoding and reloaded from its
	/// bytes; without an array nothing changes.
	/// </summary>
	private void EncodeIdStrings(PdfObjectDictionary dictionary)
	{
		PdfArray2 arr = ResolveObject(dictionary["ID"]) as PdfArray2;
		if (arr == null)
			return;
		foreach (PdfString index in arr)
		{
			index.SetEncoding(PdfString.ForceEncoding.ASCII);
			index.ReloadFromBytes();
		}
	}
	
	/// <summary>
	/// Writes PdfOperators.ReleaseOutput, the xref offset on its own line, then PdfOperators.Eof.
	/// </summary>
	private void WriteEndOfFile(PdfStreamWriter stream, long xref_offset)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		stream.WriteText(PdfOperators.ReleaseOutput);
		stream.WriteText(xref_offset.ToString() + PdfOperators.Newline);
		stream.WriteText(PdfOperators.Eof);
	}
	
	/// <summary>
	/// Writes a newline, the version line from GetHeader, another newline, then the fixed byte
	/// sequence and a newline.
	/// </summary>
	private void WriteHeader(PdfStreamWriter stream)
	{
		byte[] pdf_spec_comment = new byte[] { 0x25, 0xE2, 0xE3, 0xCF, 0xD3 };
		stream.WriteText(PdfOperators.Newline);
		string head = GetHeader(stream.__nef2d127de37b942baad06145());
		stream.WriteText(head);
		stream.WriteText(PdfOperators.Newline);
		stream.WriteBytes(pdf_spec_comment);
		stream.WriteText(PdfOperators.Newline);
	}
	
	/// <summary>
	/// The FileStructure version enum's integer value becomes the minor version, so a value of 4
	/// gives "%PDF-1.4".
	/// </summary>
	private string GetHeader(PdfDocumentBase document)
	{
		if (document == null)
			throw new ArgumentNullException("doc");
		int version = (int)(document.FileStructure.Version);
		string header = "%PDF-1." + version.ToString();
		return header;
	}
	
	/// <summary>
	/// A loaded document keeps the source's cross-reference form, judged by whether its trailer is
	/// a stream; a document without a reader follows the configured CrossReferenceType.
	/// </summary>
	private bool UsesXrefStream(PdfDocumentBase document)
	{
		if (document == null)
			throw new ArgumentNullException("doc");
		bool res = false;
		if (reader != null)
			res = reader.Trailer2 is PdfStream;
		else
			res = document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceStream;
		return res;
	}
	
	public void Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}
	
	/// <summary>
	/// Runs at most once. It clears the xref entries, disposes the current object stream and drops
	/// references to the reader, trailers and document.
	/// </summary>
	public void Dispose3(bool disposing)
	{
		if (disposed)
			return;
		if (indexer != null)
		{
			indexer.Clear();
			indexer = null;
		}
		if (compressLast != null)
		{
			compressLast.Dispose();
			compressLast = null;
		}
		// The source stream is closed on both the Dispose and the finalizer path.
		if (reader_stream != null)
		{
			reader_stream.Close();
			reader_stream = null;
		}
		reader = null;
		trailer = null;
		savingPrimitive = null;
		doc = null;
		disposed = true;
		cross = null;
	}
	
	/// <summary>
	/// One cross-reference record, which can be normal, free or packed. Packed entries hold the
	/// object stream writer and resolve their object number and index only when the xref is
	/// written.
	/// </summary>
	public class CrossRefEntry
	{
		private long object_number;
		public int Generation;
		private long offset;
		private PdfXrefWriter writer;
		public CrossReferenceTable2.ObjectType EntryType;
		private PdfFileWriter owner;
		
		internal long ObjectNumber
		{
			get
			{
				// An object number of 0 means not yet resolved, so the object stream's reference
				// is looked up through the owning writer on first read and then cached.
				if (object_number == 0 && writer != null)
					object_number = owner.GetReference((IEnabledState)writer).ObjectNumber;
				return object_number;
			}
		}
		
		internal long Offset
		{
			// For packed entries the stored value is the object's own number, which the writer's
			// GetOffset turns into its position inside the object stream.
			get { return (writer != null ? writer.GetOffset(offset) : offset); }
		}
		
		public CrossRefEntry(long offset, IndirectReference reference)
		{
			if (reference == null)
				throw new ArgumentNullException("reference");
			this.offset = offset;
			Generation = reference.ahty;
			object_number = reference.ObjectNumber;
			EntryType = CrossReferenceTable2.ObjectType.Normal;
		}
		
		public CrossRefEntry(long offset, IndirectReference reference, bool isFree) : this(offset, reference)
		{
			if (reference == null)
				throw new ArgumentNullException("reference");
			EntryType = isFree ? CrossReferenceTable2.ObjectType.Free : CrossReferenceTable2.ObjectType.Normal;
		}
		
		/// <summary>
		/// The packed object's number is kept in the offset field; object_number stays 0 until
		/// ObjectNumber resolves the stream's number.
		/// </summary>
		public CrossRefEntry(PdfFileWriter owner, PdfXrefWriter writer, IndirectReference reference)
		{
			this.owner = owner;
			this.writer = writer;
			offset = reference.ObjectNumber;
			EntryType = CrossReferenceTable2.ObjectType.Packed;
		}
	}
	
	/// <summary>
	/// Pairs a pending object stream with its reference, which stays null until
	/// GetObjectStreamReference or WriteObjectStreams assigns one.
	/// </summary>
	internal class ObjectStreamEntry
	{
		public IndirectReference Reference;
		public PdfXrefWriter Writer;
		public ObjectStreamEntry(IndirectReference reference, PdfXrefWriter writer)
		{
			Reference = reference;
			Writer = writer;
		}
	}
}
