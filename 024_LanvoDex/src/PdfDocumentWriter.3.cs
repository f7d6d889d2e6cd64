/*
 * Serializes a PDF document to a stream. It writes the header, then every object in the document's
 * object table, either as an indirect object or packed into an object stream. It then writes a
 * classic cross-reference table with a trailer, or a cross-reference stream, followed by the
 * cross-reference start position. Each write records an XrefEntry keyed by object number in the
 * entries dictionary. NextSection later walks those keys in contiguous runs to emit the table or
 * the stream rows, so all objects must be written before the cross-reference data. Object numbers
 * come from GetOrAllocateReference, which draws on the shared XrefSize counter through
 * NextObjectNumber and, when renumbering, maps old references to fresh ones. On the reading side,
 * ResolveObject loads referenced objects through the cross table and passes them to the encryption
 * handler under the number of the innermost reference being resolved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Exceptions;
using LanvoDex.IO;
using LanvoDex.Security;

internal class PdfDocumentWriter
	: IDisposable
{
	/// <summary>
	/// One cross-reference record. Normal and Free entries keep a fixed offset plus the reference's
	/// number and generation. Packed entries keep the ObjectWriter holding them, so their number
	/// and offset are only derived when read.
	/// </summary>
	public class XrefEntry
	{
		private long number;

		public int Generation;

		private long offset;

		private ObjectWriter writer;

		public CrossTable2.ObjectType Type;

		private PdfDocumentWriter owner;

		internal long Number
		{
			get
			{
				// A packed entry is built with number zero, so its number is fetched on first read
				// from the owner's reference for its writer. That call may allocate the writer's
				// number at that moment.
				if (number == 0 && writer != null)
				{
					number = owner.GetReference(writer).ooi;
				}
				return number;
			}
		}

		internal long Offset
		{
			get
			{
				long result;
				// For packed entries the stored value is passed through writer.yow and that result
				// is reported. Other entries report their stored byte offset unchanged.
				if (writer != null)
				{
					result = writer.yow(offset);
				}
				else
				{
					result = offset;
				}
				return result;
			}
		}

		public XrefEntry(long offset, ObjectReference reference)
		{
			if (reference == null)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 11));
			}
			this.offset = offset;
			Generation = reference.ooj;
			number = reference.ooi;
			Type = CrossTable2.ObjectType.Normal;
		}

		public XrefEntry(long offset, ObjectReference reference, bool free)
			: this(offset, reference)
		{
			if (reference == null)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 11));
			}
			// The chained constructor has already set Normal; the free flag only switches the type
			// to Free.
			Type = free ? CrossTable2.ObjectType.Free : CrossTable2.ObjectType.Normal;
		}

		public XrefEntry(PdfDocumentWriter owner, ObjectWriter writer, ObjectReference reference)
		{
			this.owner = owner;
			this.writer = writer;
			// The reference's ooi value is kept in the offset slot and is only turned into the
			// reported Offset by the writer.
			offset = reference.ooi;
			Type = CrossTable2.ObjectType.Packed;
		}
	}

	/// <summary>
	/// Pairs an object-stream writer with the reference it will be written under. The reference
	/// starts null and is filled in lazily by GetObjectStreamReference or WritePendingObjects.
	/// </summary>
	internal class PendingObject
	{
		public ObjectReference Reference;

		public ObjectWriter Writer;

		public PendingObject(ObjectReference reference, ObjectWriter writer)
		{
			Reference = reference;
			Writer = writer;
		}
	}

	/// <summary>
	/// Keyed by object number. Adding an entry for a number already present replaces the earlier
	/// one, so the last write of a number wins.
	/// </summary>
	private Dictionary<long, XrefEntry> entries = new Dictionary<long, XrefEntry>();

	private CrossTable2 crossTable;

	private PdfDictionary catalog;

	private Stream stream;

	/// <summary>
	/// Zero means "not loaded yet". The XrefSize getter then reads the value from the trailer on
	/// each call until a nonzero value is stored.
	/// </summary>
	private int xrefSize;

	private bool disposed;

	private PdfObject trailer;

	private ObjectTable objectTable;

	private PdfDictionary encryptDictionary;

	/// <summary>
	/// Holds the references currently being resolved, nested. EncryptObject uses the innermost
	/// one's number.
	/// </summary>
	private Stack<ObjectReference> referenceStack = new Stack<ObjectReference>();

	/// <summary>
	/// When true, every object gets a fresh number through MapReference, every table entry is
	/// written, and no previous cross-reference offset is emitted.
	/// </summary>
	private bool renumber;

	/// <summary>
	/// Largest generation seen across added entries. It sizes the third field of cross-reference
	/// stream rows; for packed entries the writer's dia value is counted instead.
	/// </summary>
	private long maxGeneration;

	/// <summary>
	/// Object stream currently being filled. It is cleared after 100 objects or once it has itself
	/// been written, so the next packable object starts a new one.
	/// </summary>
	private ObjectWriter objectStream;

	/// <summary>
	/// Maps original references to newly numbered ones during renumbering. It is reset at the start
	/// of every WriteDocument.
	/// </summary>
	private Dictionary<ObjectReference, ObjectReference> referenceMap;

	private int nextNumber;

	private List<PendingObject> pendingObjects;

	private PdfDocumentBase document;

	private bool isSaving;

	private Dictionary<PdfObject, object> resolvedObjects;

	internal bool IsSaving
	{
		get
		{
			return isSaving;
		}
		set
		{
			isSaving = value;
		}
	}

	public PdfDictionary Catalog
	{
		get
		{
			if (catalog == null && crossTable != null)
			{
				// Resolved once from the cross table's root value and cached. Without a cross
				// table it stays null.
				catalog = Dereference((PdfObject)crossTable.abys()) as PdfDictionary;
			}
			return catalog;
		}
	}

	internal Stream SourceStream
	{
		get
		{
			return crossTable.abyt();
		}
	}

	internal int NextObjectNumber
	{
		get
		{
			// Number zero is reserved for the free head entry, so an unset size is bumped to 1
			// first. For example, XrefSize 0 yields 1 and leaves the size at 2, while XrefSize 5
			// yields 5 and leaves 6.
			if (XrefSize == 0)
			{
				XrefSize = XrefSize + 1;
			}
			int result = XrefSize;
			XrefSize = result + 1;
			return result;
		}
	}

	internal CrossTable2 CrossTable
	{
		get
		{
			return crossTable;
		}
	}

	internal int XrefSize
	{
		get
		{
			// A missing cross table or a missing trailer entry yields PdfNumber(0). The field then
			// stays zero and the trailer is consulted again on the next read.
			if (xrefSize == 0)
			{
				PdfObject size = null;
				if (crossTable != null)
				{
					size = crossTable.abyw().dhz(Pdf3DActivation.b("", 11));
				}
				PdfNumber number;
				if (size == null)
				{
					number = new PdfNumber(0);
				}
				else
				{
					number = Dereference(size) as PdfNumber;
				}
				xrefSize = number.nma();
			}
			return xrefSize;
		}
		set
		{
			// Zero is rejected because it is the marker that makes the getter reload the size from
			// the trailer.
			if (value == 0)
			{
				throw new ArgumentException(Pdf3DActivation.b("", 1), Pdf3DActivation.b("", 1));
			}
			xrefSize = value;
		}
	}

	internal PdfDocumentBase Document
	{
		get
		{
			return document;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 5));
			}
			document = value;
			// Keeps objectTable pointing at the new document's table so lookups and writes use the
			// same objects.
			objectTable = document.PdfObjects;
		}
	}

	internal ObjectTable ObjectTable
	{
		get
		{
			return objectTable;
		}
	}

	internal PdfDictionary Trailer
	{
		get
		{
			if (trailer == null)
			{
				// Without a cross table a new PdfStream becomes the trailer, which BuildXrefStream
				// can then reuse directly as the cross-reference stream.
				trailer = (crossTable == null) ? new PdfStream() : crossTable.abyw();
			}
			return trailer as PdfDictionary;
		}
	}

	internal EncryptionHandler CrossReferenceSource
	{
		get
		{
			return crossTable.abyx();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 13));
			}
			crossTable.abyy(value.dfx());
		}
	}

	private ObjectTable DocumentObjects
	{
		get
		{
			return document.PdfObjects;
		}
	}

	internal PdfDictionary ReadTrailer
	{
		get
		{
			if (encryptDictionary == null)
			{
				// isSaving is true only while the trailer entry is dereferenced. It is cleared on
				// every read, including reads served from the cached dictionary.
				isSaving = true;
				encryptDictionary = Dereference(Trailer.dhz(Pdf3DActivation.b("", 4))) as PdfDictionary;
			}
			isSaving = false;
			return encryptDictionary;
		}
	}

	internal Dictionary<PdfObject, object> ResolvedObjects
	{
		get
		{
			if (resolvedObjects == null)
			{
				resolvedObjects = new Dictionary<PdfObject, object>();
			}
			return resolvedObjects;
		}
		set
		{
			resolvedObjects = value;
		}
	}

	public PdfDocumentWriter(Stream stream, PdfDocumentBase document)
	{
		this.document = document;
		objectTable = this.document.PdfObjects;
		if (stream == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 19));
		}
		this.stream = stream;
		crossTable = new CrossTable2(stream, this);
	}

	public PdfDocumentWriter()
	{
	}

	/// <summary>
	/// Used for renumbering into another document: numbering starts from nextNumber, and the preset
	/// dictionary makes ReadTrailer return it without consulting a trailer.
	/// </summary>
	internal PdfDocumentWriter(int nextNumber, PdfDictionary encryptDictionary)
		: this()
	{
		this.nextNumber = nextNumber;
		renumber = true;
		this.encryptDictionary = encryptDictionary;
	}

	~PdfDocumentWriter()
	{
		ReleaseResources(false);
	}

	public static PdfObject Dereference(PdfObject obj)
	{
		// Only one level of indirection is removed. A reference that resolves to another reference
		// is returned as that inner reference.
		PdfReference reference = obj as PdfReference;
		if (reference != null)
		{
			obj = reference.oou();
		}
		return obj;
	}

	public PdfObject ResolveObject(PdfObject obj)
	{
		PdfObject result = obj;
		if (obj is PdfReference)
		{
			result = (obj as PdfReference).oou();
		}
		else if (obj is ObjectReference)
		{
			// The reference is pushed before loading so that any nested resolution and the
			// encryption calls below use this object's number.
			ObjectReference reference = obj as ObjectReference;
			referenceStack.Push(reference);
			PdfObject resolved = crossTable.abyy(obj);
			resolved = ReplaceWithPage(resolved);
			ObjectTable table = ObjectTable;
			// An object already in the table is left alone. Otherwise an earlier object registered
			// for the same reference replaces the freshly loaded one, so each reference maps to a
			// single instance; only an unseen reference registers the new object.
			if (resolved != null && !table.dkv(resolved))
			{
				if (table.dkv(reference))
				{
					int index = table.dkw(reference);
					resolved = table.dkw(index);
				}
				else
				{
					table.dkt(resolved, reference);
				}
			}
			result = resolved;
			if (Document.WasEncrypted)
			{
				EncryptTree(result);
			}
		}
		// This runs for plain objects and PdfReference results too, but EncryptObject acts only
		// while some reference is on the stack, that is, inside an outer ResolveObject call.
		if (Document.WasEncrypted)
		{
			EncryptObject(result as spr3202);
		}
		if (obj is ObjectReference)
		{
			// Matches the push above, so the stack depth returns to what it was on entry.
			referenceStack.Pop();
		}
		return result;
	}

	/// <summary>
	/// Hands one object to the cross-reference source's handler together with the innermost
	/// reference's object number. It does nothing for null, for objects whose
	/// __n4e07408562bedb8b60ce05c1() flag is set, when no reference is on the stack, or when there
	/// is no handler.
	/// </summary>
	private void EncryptObject(spr3202 obj)
	{
		if (!Document.WasEncrypted)
		{
			return;
		}
		if (obj == null || obj.__n4e07408562bedb8b60ce05c1())
		{
			return;
		}
		if (referenceStack.Count <= 0 || CrossReferenceSource == null)
		{
			return;
		}
		EncryptionHandler encryptor = CrossReferenceSource;
		long objectNumber = referenceStack.Peek().ooi;
		obj.__nd4735e3a265e16eee03f5971(encryptor, objectNumber);
	}

	/// <summary>
	/// Walks a resolved object. Dictionaries whose dig() is false have every value visited and are
	/// then passed themselves. Arrays have only their items visited. Strings with either adlw() or
	/// the other flag set are skipped, and anything else goes to EncryptObject, which ignores
	/// non-spr3202 objects.
	/// </summary>
	private void EncryptTree(PdfObject obj)
	{
		PdfDictionary dictionary = obj as PdfDictionary;
		PdfArray array = obj as PdfArray;
		if (dictionary != null && !dictionary.dig())
		{
			foreach (PdfObject item in dictionary.dib())
			{
				EncryptTree(item);
			}
			EncryptObject(obj as spr3202);
			return;
		}
		if (array != null)
		{
			foreach (PdfObject item in array)
			{
				EncryptTree(item);
			}
			return;
		}
		PdfString text = obj as PdfString;
		if (text != null)
		{
			if (text.__ne7f6c011776e8db7cd330b54() || text.adlw())
			{
				return;
			}
		}
		EncryptObject(obj as spr3202);
	}

	public byte[] GetObjectBytes(PdfObject obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 12));
		}
		return crossTable.abyq(obj);
	}

	public void AddEntry(long offset, ObjectReference reference)
	{
		if (reference == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 7));
		}
		entries[reference.ooi] = new XrefEntry(offset, reference);
		// maxGeneration later decides the byte width of generation fields in a cross-reference
		// stream.
		maxGeneration = Math.Max(maxGeneration, (long)reference.ooj);
	}

	public void AddPackedEntry(ObjectWriter writer, ObjectReference reference)
	{
		entries[reference.ooi] = new XrefEntry(this, writer, reference);
		maxGeneration = Math.Max(maxGeneration, (long)writer.dia());
	}

	public void AddEntry(long offset, ObjectReference reference, bool free)
	{
		if (reference == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 3));
		}
		entries[reference.ooi] = new XrefEntry(offset, reference, free);
		maxGeneration = Math.Max(maxGeneration, (long)reference.ooj);
	}

	/// <summary>
	/// Full save sequence: header, reset per-save state, register trailer objects, write table
	/// objects, write queued object streams, then the free head entry, the cross-reference data,
	/// and the start pointer. Per-save state is cleared first so repeated saves on the same writer
	/// start from empty entries and mappings.
	/// </summary>
	public void WriteDocument(PdfStreamWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 14));
		}
		WriteHeader(writer);
		bool securityEnabled = false;
		PdfSecurity security = document.Security;
		referenceMap = null;
		if (pendingObjects != null)
		{
			pendingObjects.Clear();
		}
		objectStream = null;
		if (entries != null)
		{
			entries.Clear();
		}
		RegisterTrailerReferences();
		// For a new document using a classic table, security is switched off while objects are
		// written when the encryptor's dfp() is true and both its dfg() and dfe() arrays are
		// empty.
		if (document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
			&& security != null
			&& security.Enabled
			&& security.Encryptor.dfp()
			&& document is PdfNewDocument
			&& security.Encryptor.dfg().Length == 0
			&& security.Encryptor.dfe().Length == 0)
		{
			securityEnabled = security.Enabled;
			security.Enabled = false;
		}
		WriteObjects(writer);
		if (document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
			&& security != null
			&& security.Enabled
			&& security.Encryptor.dfp()
			&& document is PdfNewDocument
			&& security.Encryptor.dfg().Length == 0
			&& security.Encryptor.dfe().Length == 0)
		{
			security.Enabled = securityEnabled;
		}
		// Captures the size after the document's own objects are numbered. The numbers taken later
		// for object streams and the cross-reference stream are then rolled back at the end of the
		// save.
		int savedSize = XrefSize;
		WritePendingObjects(writer);
		// On seekable output the writer is moved to the position reported by
		// __n4b227777d4dd1fc61c6f884f before the cross-reference start offset is recorded.
		if (writer.mgy().CanSeek)
		{
			writer.mgx(writer.__n4b227777d4dd1fc61c6f884f());
		}
		long xrefPosition = writer.__n4e07408562bedb8b60ce05c1();
		// Object 0 is written as a free entry with generation -1. In a classic table
		// FormatXrefLine casts this to ushort, giving 65535; in a stream its low bytes are all
		// 0xFF.
		AddEntry(0L, new ObjectReference(0L, -1), true);
		// The previous cross-reference offset is emitted only when nonzero. Renumbering forces
		// zero, because the output no longer continues the source file's chain.
		long previousXref = (crossTable == null) ? 0L : crossTable.abyu();
		if (renumber)
		{
			previousXref = 0L;
		}
		if (IsCrossReferenceStream(writer.__nef2d127de37b942baad06145()))
		{
			ObjectReference streamReference;
			// BuildXrefStream adds the stream's own entry before encoding the rows, so the stream
			// lists its own offset.
			PdfStream xrefStream = BuildXrefStream(previousXref, xrefPosition, out streamReference);
			xrefStream.djc();
			WriteIndirectObject(xrefStream, streamReference, writer);
		}
		else
		{
			writer.mgw(Pdf3DActivation.b("", 14));
			writer.mgw(Pdf3DActivation.b("", 14));
			WriteXrefTable(writer);
			WriteTrailer(writer, (long)XrefSize, previousXref);
		}
		WriteStartXref(writer, xrefPosition);
		XrefSize = savedSize;
		// Every table object is reset through __n4e07408562bedb8b60ce05c1(false) after saving, so
		// the next save sees the same starting state.
		for (int index = 0; index < DocumentObjects.dkt(); index++)
		{
			var entry = DocumentObjects.dkt(index);
			entry.dlc().__n4e07408562bedb8b60ce05c1(false);
		}
	}

	internal ObjectReference GetReference(PdfObject obj)
	{
		bool isNew;
		return GetOrAllocateReference(obj, out isNew);
	}

	/// <summary>
	/// Returns the reference an object is written under, allocating and registering one if needed.
	/// isNew reports whether a number was assigned here or renumbering is active. Object-stream
	/// writers bypass the table and take the number kept in their PendingObject.
	/// </summary>
	internal ObjectReference GetOrAllocateReference(PdfObject obj, out bool isNew)
	{
		bool assigned = false;
		if (obj is ObjectWriter)
		{
			ObjectReference streamReference = GetObjectStreamReference(obj as ObjectWriter);
			isNew = assigned;
			return streamReference;
		}
		if (obj is PdfReference)
		{
			obj = (obj as PdfReference).oou();
		}
		if (obj is IDestination)
		{
			obj = (obj as IDestination).__n6b86b273ff34fce19d6b804e();
		}
		ObjectReference reference = null;
		bool unregistered = false;
		bool registered;
		// Objects with this flag carry a stored number used as a table index hint. For example, a
		// stored 3 checks table slot 2 first and falls back to a search when that slot holds a
		// different object.
		if (obj.__n4b227777d4dd1fc61c6f884f())
		{
			if (objectTable.dkt() > 0
				&& obj.__nef2d127de37b942baad06145() > 0
				&& objectTable.dkt() > obj.__nef2d127de37b942baad06145() - 1)
			{
				if (objectTable.dkt(obj.__nef2d127de37b942baad06145() - 1).Equals(obj))
				{
					reference = Document.PdfObjects.dkv(obj.__nef2d127de37b942baad06145() - 1);
				}
				else
				{
					reference = Document.PdfObjects.dkt(obj, out unregistered);
				}
			}
		}
		else
		{
			reference = Document.PdfObjects.dkt(obj, out unregistered);
		}
		if (reference != null)
		{
			unregistered = false;
		}
		else
		{
			// With no reference found, an object whose status is anything other than Referenced
			// counts as unregistered, which changes how it is added below.
			unregistered = obj.__n4e07408562bedb8b60ce05c1() != PrimitiveStatus.Referenced;
		}
		if (renumber)
		{
			if (reference == null)
			{
				long number;
				// A temporary number comes from nextNumber, or from the table count when
				// nextNumber is zero. Zero or negative results become 1 with nextNumber set to 2.
				// MapReference then gives the final number from NextObjectNumber.
				if (nextNumber > 0)
				{
					number = nextNumber++;
				}
				else
				{
					number = Document.PdfObjects.dkt();
				}
				if (number <= 0)
				{
					number = 1L;
					nextNumber = 2;
				}
				reference = new ObjectReference(number, 0);
				if (unregistered)
				{
					Document.PdfObjects.dkt(obj, reference);
				}
				else
				{
					Document.PdfObjects.dkt(obj, reference, out registered);
				}
			}
			reference = MapReference(reference);
		}
		// Without renumbering, a new object takes the next number from XrefSize and is registered;
		// unregistered objects are removed and re-added. The number and a None status are then
		// stored on the object itself.
		if (reference == null)
		{
			reference = new ObjectReference((long)NextObjectNumber, 0);
			if (unregistered)
			{
				Document.PdfObjects.dku(obj);
				Document.PdfObjects.dkt(obj, reference, out registered);
			}
			else
			{
				Document.PdfObjects.dkt(obj, reference, out registered);
			}
			obj.__n4e07408562bedb8b60ce05c1((int)reference.ooi);
			obj.__n4e07408562bedb8b60ce05c1(PrimitiveStatus.None);
			assigned = true;
		}
		isNew = assigned || renumber;
		return reference;
	}

	/// <summary>
	/// Prepares renumbering from the loaded size. A trailer entry is removed, the known size
	/// becomes the next number, and xrefSize is zeroed so it is re-read. Renumbering stays on for
	/// later writes.
	/// </summary>
	internal void SyncXrefSize()
	{
		crossTable.abyw().dil(Pdf3DActivation.b("", 15));
		crossTable.abyw().dil(Pdf3DActivation.b("", 15));
		if (xrefSize > 0)
		{
			nextNumber = xrefSize;
		}
		xrefSize = 0;
		renumber = true;
	}

	/// <summary>
	/// Objects referenced directly from the trailer are added to the object table if missing, so
	/// they get written and numbered like any other object.
	/// </summary>
	private void RegisterTrailerReferences()
	{
		foreach (PdfObject item in Trailer.dib())
		{
			PdfReference reference = item as PdfReference;
			if (reference != null)
			{
				if (!Document.PdfObjects.dkv(reference.oou()))
				{
					Document.PdfObjects.dku(reference.oou());
				}
			}
		}
	}

	/// <summary>
	/// Swaps a loaded dictionary for its page object. Page widgets, non-dictionaries, new pages,
	/// dictionaries lacking the checked key, and dictionaries whose type name differs are returned
	/// unchanged. Otherwise the page from Pages.aei replaces the dictionary, also in its
	/// object-table slot when present.
	/// </summary>
	private PdfObject ReplaceWithPage(PdfObject obj)
	{
		if (obj is PdfPageWidget)
		{
			return obj;
		}
		PdfDictionary dictionary = obj as PdfDictionary;
		if (dictionary == null || obj is PdfNewPage)
		{
			return obj;
		}
		if (!dictionary.dik(Pdf3DActivation.b("", 1)))
		{
			return obj;
		}
		PdfObject typeObject = dictionary.dhz(Pdf3DActivation.b("", 1));
		DestinationName type = ResolveObject(typeObject) as DestinationName;
		if (!(type.yom() == Pdf3DActivation.b("", 1)))
		{
			return obj;
		}
		if (dictionary.dik(Pdf3DActivation.b("", 1)))
		{
			return obj;
		}
		PdfPageBase page = (Document as PdfFileDocument).Pages.aei(dictionary);
		obj = ((IDestination)page).__n6b86b273ff34fce19d6b804e();
		ObjectTable table = Document.PdfObjects;
		int index = table.dkw(dictionary);
		if (index >= 0)
		{
			table.dkt(index, obj);
		}
		return obj;
	}

	/// <summary>
	/// Builds the cross-reference stream. It reuses the trailer stream (after removing two entries)
	/// or creates one, reserves and records its own number at xrefPosition, and encodes one row per
	/// entry in contiguous sections. It then sets the index, size, previous offset, type and
	/// widths, and copies the remaining source trailer keys that are not already present.
	/// </summary>
	private PdfStream BuildXrefStream(long previousXref, long xrefPosition, out ObjectReference reference)
	{
		PdfStream xrefStream = Trailer as PdfStream;
		if (xrefStream != null)
		{
			xrefStream.dil(Pdf3DActivation.b("", 5));
			xrefStream.dil(Pdf3DActivation.b("", 5));
		}
		else
		{
			xrefStream = new PdfStream();
		}
		PdfArray index = new PdfArray();
		reference = new ObjectReference((long)NextObjectNumber, 0);
		AddEntry(xrefPosition, reference);
		long start = 0L;
		long count = 0L;
		int[] widths = new int[3] { 1, 8, 1 };
		// The middle field must hold both offsets and object numbers. For example, xrefPosition
		// 70000 gives width 3, XrefSize 40 gives 1, so 3 is used; a maxGeneration of 0 gives a
		// third width of 1.
		widths[1] = Math.Max(ByteWidth((ulong)xrefPosition), ByteWidth((ulong)XrefSize));
		widths[2] = ByteWidth((ulong)maxGeneration);
		using (MemoryStream memoryStream = new MemoryStream(100))
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
			{
				while ((count = NextSection(ref start)) > 0)
				{
					index.Add(new PdfNumber(start));
					index.Add(new PdfNumber(count));
					WriteXrefStreamEntries(binaryWriter, start, count, widths);
					start += count;
				}
				binaryWriter.Flush();
				xrefStream.dja(memoryStream.ToArray());
			}
		}
		xrefStream.dhy(Pdf3DActivation.b("", 5), index);
		xrefStream.dhy(Pdf3DActivation.b("", 5), new PdfNumber(XrefSize));
		if (previousXref != 0)
		{
			xrefStream.dhy(Pdf3DActivation.b("", 5), new PdfNumber(previousXref));
		}
		xrefStream.dhy(Pdf3DActivation.b("", 5), new DestinationName(Pdf3DActivation.b("", 5)));
		xrefStream.dhy(Pdf3DActivation.b("", 5), new PdfArray(widths));
		if (crossTable != null)
		{
			PdfDictionary source = crossTable.abyw();
			// Source trailer keys already present are skipped, as are the two excluded names, so
			// values set above are never overwritten.
			foreach (DestinationName key in source.dii())
			{
				bool present = xrefStream.dih(key);
				if (!present
					&& key.yom() != Pdf3DActivation.b("", 5)
					&& key.yom() != Pdf3DActivation.b("", 5))
				{
					xrefStream.dhy(key, source.dhy(key));
				}
			}
		}
		PrepareIds(xrefStream);
		xrefStream.dif(false);
		return xrefStream;
	}

	/// <summary>
	/// The thresholds are inclusive. For example, 254 gives 1, 255 gives 2, 65535 gives 3, 16777215
	/// gives 4, and 4294967295 or more gives 8.
	/// </summary>
	private int ByteWidth(ulong value)
	{
		if (value >= 4294967295UL)
		{
			return 8;
		}
		if (value >= 65535UL)
		{
			if (value >= 16777215UL)
			{
				return 4;
			}
			return 3;
		}
		if (value >= 255UL)
		{
			return 2;
		}
		return 1;
	}

	private void WriteXrefStreamEntries(BinaryWriter writer, long start, long count, int[] widths)
	{
		for (long number = start; number < start + count; number++)
		{
			// NextSection only reports numbers present in entries, so this lookup finds a row for
			// every number in the range.
			XrefEntry entry = entries[number];
			writer.Write((byte)entry.Type);
			switch (entry.Type)
			{
			case CrossTable2.ObjectType.Free:
				WriteField(writer, entry.Number, widths[1]);
				WriteField(writer, (long)entry.Generation, widths[2]);
				break;
			case CrossTable2.ObjectType.Normal:
				WriteField(writer, entry.Offset, widths[1]);
				WriteField(writer, (long)entry.Generation, widths[2]);
				break;
			case CrossTable2.ObjectType.Packed:
				// Packed rows hold the containing stream's number in the middle field and the
				// writer-mapped value in the third field.
				WriteField(writer, entry.Number, widths[1]);
				WriteField(writer, entry.Offset, widths[2]);
				break;
			default:
				throw new PdfDocumentException(Pdf3DActivation.b("", 6));
			}
		}
	}

	/// <summary>
	/// Writes the low width bytes of value, most significant first. For example, 500 with width 3
	/// becomes 00 01 F4.
	/// </summary>
	private void WriteField(BinaryWriter writer, long value, int width)
	{
		for (int i = width - 1; i >= 0; i--)
		{
			byte part = (byte)((value >> (i << 3)) & 255L);
			writer.Write(part);
		}
	}

	/// <summary>
	/// Applies encryption settings to the trailer. When the encryptor's dfp() is true, it reuses
	/// the existing encrypt dictionary or creates and registers a new one. The encryptor fills that
	/// dictionary, and the trailer gets the encryptor's dex() value and a reference to the
	/// dictionary.
	/// </summary>
	private void SetupEncryption()
	{
		PdfSecurity security = document.Security;
		Trailer.dif(false);
		if (!security.Encryptor.dfp())
		{
			return;
		}
		PdfDictionary encrypt = ReadTrailer;
		if (encrypt == null)
		{
			encrypt = new PdfDictionary();
			encrypt.dif(false);
			document.PdfObjects.dku(encrypt);
			PdfReference encryptReference = new PdfReference(encrypt);
			Trailer.dhy(Pdf3DActivation.b("", 11), encryptReference);
		}
		security.Encryptor.dfa(encrypt);
		Trailer.dhy(Pdf3DActivation.b("", 11), (PdfObject)security.Encryptor.dex());
		Trailer.dhy(Pdf3DActivation.b("", 11), new PdfReference(encrypt));
	}

	/// <summary>
	/// Renumbering restarts numbering at 1 and clears the old mapping. Encryption is set up before
	/// any object is written, and new section pages are attached to the page tree before the table
	/// is walked.
	/// </summary>
	private void WriteObjects(PdfStreamWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 15));
		}
		ObjectTable table = DocumentObjects;
		if (renumber)
		{
			XrefSize = 1;
			referenceMap = null;
		}
		SetupEncryption();
		if (Catalog != null
			&& Document.Sections != null
			&& Document.Sections.akcz != null)
		{
			List<PdfDictionary> pages = new List<PdfDictionary>();
			if (Document.Sections.Count > 0)
			{
				for (int sectionIndex = 0; sectionIndex < Document.Sections.Count; sectionIndex++)
				{
					PdfSection section = Document.Sections[sectionIndex];
					for (int pageIndex = 0; pageIndex < section.NewPages.Count; pageIndex++)
					{
						PdfNewPage page = section.NewPages[pageIndex];
						// Pages already in the page cache are part of the tree and are not
						// appended again.
						if (Document.Pages.PageCache.ContainsValue(page))
						{
							continue;
						}
						PdfDictionary pageDictionary = page.Dictionary;
						// A missing box is filled with 0, 0, page width, page height.
						if (!pageDictionary.dik(Pdf3DActivation.b("", 15)))
						{
							PdfArray box = new PdfArray();
							box.Add(new PdfNumber(0));
							box.Add(new PdfNumber(0));
							box.Add(new PdfNumber(page.Size.Width));
							box.Add(new PdfNumber(page.Size.Height));
							pageDictionary.dih(Pdf3DActivation.b("", 15), box);
						}
						if (!pageDictionary.dik(Pdf3DActivation.b("", 15)))
						{
							PdfArray box = new PdfArray();
							box.Add(new PdfNumber(0));
							box.Add(new PdfNumber(0));
							box.Add(new PdfNumber(page.Size.Width));
							box.Add(new PdfNumber(page.Size.Height));
							pageDictionary.dih(Pdf3DActivation.b("", 15), box);
						}
						pages.Add(pageDictionary);
					}
				}
				PdfObject pagesObject = Catalog.dhz(Pdf3DActivation.b("", 15));
				if (pagesObject is PdfReference)
				{
					pagesObject = (pagesObject as PdfReference).oou();
				}
				PdfDictionary pagesDictionary = pagesObject as PdfDictionary;
				PdfObject kidsObject = pagesDictionary.dhz(Pdf3DActivation.b("", 15));
				if (kidsObject is PdfReference)
				{
					kidsObject = (kidsObject as PdfReference).oou();
				}
				PdfArray kids = kidsObject as PdfArray;
				// New pages borrow the parent entry of the existing first kid, so this step
				// expects a non-empty kids array.
				PdfObject firstKid = kids.mgm(0);
				if (firstKid is PdfReference)
				{
					firstKid = (firstKid as PdfReference).oou();
				}
				PdfDictionary firstKidDictionary = firstKid as PdfDictionary;
				PdfObject parent = firstKidDictionary.dhz(Pdf3DActivation.b("", 15));
				for (int i = 0; i < pages.Count; i++)
				{
					pages[i].dih(Pdf3DActivation.b("", 15), parent);
					kids.Add(pages[i]);
				}
				pagesDictionary.dhy(Pdf3DActivation.b("", 15), kids);
				Catalog.dhy(Pdf3DActivation.b("", 15), pagesDictionary);
			}
		}
		// The count is re-read on every pass, so entries added to the table while writing are also
		// visited. Entries are written when dla() is true or when renumbering; the trailer itself
		// is never written as an object.
		for (int index = 0; index < table.dkt(); index++)
		{
			var entry = table.dkt(index);
			if (entry.dla() || renumber)
			{
				PdfObject obj = entry.dlc();
				if ((object)obj != Trailer)
				{
					WriteObject(obj, writer);
				}
			}
		}
	}

	/// <summary>
	/// Runs after the main objects so each queued object stream is complete. Any stream still
	/// without a number gets one here and is recorded at the current position.
	/// </summary>
	private void WritePendingObjects(PdfStreamWriter writer)
	{
		if (pendingObjects == null)
		{
			return;
		}
		foreach (PendingObject pending in pendingObjects)
		{
			ObjectReference reference = pending.Reference;
			if (reference == null)
			{
				reference = new ObjectReference((long)NextObjectNumber, 0);
				pending.Reference = reference;
			}
			document.CurrentSavingObj = reference;
			AddEntry(writer.__n4e07408562bedb8b60ce05c1(), reference);
			WriteIndirectObject(pending.Writer, reference, writer);
		}
	}

	/// <summary>
	/// Returns the same new reference for a reference seen earlier in this save. Otherwise it
	/// allocates the next number and remembers the pairing.
	/// </summary>
	private ObjectReference MapReference(ObjectReference reference)
	{
		if (reference == null)
		{
			return null;
		}
		if (referenceMap == null)
		{
			referenceMap = new Dictionary<ObjectReference, ObjectReference>(100);
		}
		ObjectReference mapped;
		if (referenceMap.ContainsKey(reference))
		{
			mapped = referenceMap[reference];
		}
		else
		{
			mapped = null;
		}
		if (mapped == null)
		{
			mapped = new ObjectReference((long)NextObjectNumber, 0);
			referenceMap[reference] = mapped;
		}
		return mapped;
	}

	/// <summary>
	/// Finds the writer's PendingObject by identity and gives it a number if it has none. The
	/// number is stored back so packed entries and the final write agree.
	/// </summary>
	private ObjectReference GetObjectStreamReference(ObjectWriter writer)
	{
		int index = 0;
		PendingObject pending = null;
		int count = pendingObjects.Count;
		while (index < count)
		{
			pending = pendingObjects[index];
			if ((object)pending.Writer == writer)
			{
				break;
			}
			index++;
		}
		ObjectReference reference = pending.Reference;
		if (reference == null)
		{
			reference = new ObjectReference((long)NextObjectNumber, 0);
		}
		pending.Reference = reference;
		return reference;
	}

	internal void WriteObject(PdfObject obj, PdfStreamWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 18));
		}
		if (obj == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 18));
		}
		// Encryption handlers whose dfp() is false produce no object.
		if (obj is EncryptionHandler && !(obj as EncryptionHandler).dfp())
		{
			return;
		}
		ObjectReference reference = GetReference(obj);
		if (obj is PdfCatalog)
		{
			// The catalog reference is stored in the trailer when that trailer key is absent.
			if (!Trailer.dik(Pdf3DActivation.b("", 18))
				|| (!Trailer.dik(Pdf3DActivation.b("", 18)) && !(Document is PdfNewDocument)))
			{
				Trailer.dhy(Pdf3DActivation.b("", 18), (PdfObject)reference);
			}
			if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B
				|| PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
			{
				PdfSecurity security = document.Security;
				Trailer.dhy(Pdf3DActivation.b("", 18), (PdfObject)security.Encryptor.dex());
			}
		}
		document.CurrentSavingObj = reference;
		bool compressible;
		if (obj is PdfDictionary)
		{
			compressible = (obj as PdfDictionary).dic();
		}
		else
		{
			compressible = true;
		}
		bool packable;
		// Streams, catalogs, dictionaries whose dic() is false, and spr4640 objects are never
		// packed. Packing also requires cross-reference stream mode and generation 0.
		if (obj is PdfStream || !compressible || obj is PdfCatalog)
		{
			packable = false;
		}
		else
		{
			packable = !(obj is spr4640);
		}
		if (packable && IsCrossReferenceStream(writer.__nef2d127de37b942baad06145()) && reference.ooj == 0)
		{
			AddToObjectStream(obj, reference, writer);
			return;
		}
		AddEntry(writer.__n4e07408562bedb8b60ce05c1(), reference);
		WriteIndirectObject(obj, reference, writer);
		// Once the current object stream has itself been written, it can take no more objects, so
		// the next packable object starts a new one.
		if ((object)obj == objectStream)
		{
			objectStream = null;
		}
	}

	private void AddToObjectStream(PdfObject obj, ObjectReference reference, PdfStreamWriter writer)
	{
		// A new object stream is queued immediately so it gets written in WritePendingObjects even
		// if it stays partly filled.
		if (objectStream == null)
		{
			objectStream = new ObjectWriter(document);
			QueueObjectStream(writer);
		}
		objectStream.yov();
		// The entry is added before the object is appended, pointing at the containing stream
		// rather than a file offset.
		AddPackedEntry(objectStream, reference);
		objectStream.yow(obj, reference);
		// Caps each stream at 100 objects. For example, after the 100th append the stream is
		// dropped and the 101st object starts a new one.
		if (objectStream.yov() >= 100)
		{
			objectStream = null;
		}
	}

	private void QueueObjectStream(PdfStreamWriter writer)
	{
		PendingObject pending = new PendingObject(null, objectStream);
		if (pendingObjects == null)
		{
			pendingObjects = new List<PendingObject>(10);
		}
		pendingObjects.Add(pending);
	}

	private void WriteIndirectObject(PdfObject obj, ObjectReference reference, PdfStreamWriter writer)
	{
		// On seekable output the writer moves to the position reported by
		// __n4b227777d4dd1fc61c6f884f whenever it differs from the current position.
		long end = writer.__n4b227777d4dd1fc61c6f884f();
		if (writer.mgy().CanSeek && writer.__n4e07408562bedb8b60ce05c1() != end)
		{
			writer.mgx(end);
		}
		// Writes the number and generation, separated and followed by fixed tokens, then the
		// object body and closing tokens. Names, numbers, raw streams, arrays and PDF/A-1b output
		// get one extra token after the body.
		writer.mgw(reference.ooi.ToString(CultureInfo.InvariantCulture));
		writer.mgw(Pdf3DActivation.b("", 12));
		writer.mgw(reference.ooj.ToString(CultureInfo.InvariantCulture));
		writer.mgw(Pdf3DActivation.b("", 12));
		writer.mgw(Pdf3DActivation.b("", 12));
		writer.mgw(Pdf3DActivation.b("", 12));
		obj.__n4e07408562bedb8b60ce05c1((spr7387)writer);
		if (obj is DestinationName
			|| obj is PdfNumber
			|| obj is PdfRawStream
			|| obj is PdfArray
			|| Document.Conformance == PdfConformanceLevel.Pdf_A1B)
		{
			writer.mgw(Pdf3DActivation.b("", 12));
		}
		writer.mgw(Pdf3DActivation.b("", 12));
		writer.mgw(Pdf3DActivation.b("", 12));
	}

	private void WriteXrefTable(PdfStreamWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 2));
		}
		long start = 0L;
		long count = 0L;
		// The loop ends after a call that finds no further section. That final call has count 0,
		// so WriteXrefSection writes nothing for it.
		do
		{
			count = NextSection(ref start);
			WriteXrefSection(writer, start, count);
			start += count;
		}
		while (count != 0);
	}

	/// <summary>
	/// Skips numbers with no entry, then counts consecutive numbers that have one, all below size.
	/// For example, with entries 0, 1, 2, 5, 6 and size 7: start 0 gives 3, start 3 moves to 5 and
	/// gives 2, start 7 gives 0.
	/// </summary>
	private long NextSection(ref long start)
	{
		long count = 0L;
		int size = XrefSize;
		if (size <= 0)
		{
			// A non-positive size falls back to the table count plus one, which covers the
			// reserved number 0.
			size = Document.PdfObjects.dkt() + 1;
		}
		if (start >= size)
		{
			return count;
		}
		long number = start;
		while (number < size && !entries.ContainsKey(number))
		{
			number++;
		}
		start = number;
		while (number < size && entries.ContainsKey(number))
		{
			count++;
			number++;
		}
		return count;
	}

	private void WriteXrefSection(PdfStreamWriter writer, long start, long count)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 14));
		}
		// Empty sections and sections starting at or past XrefSize produce no header or lines.
		if (count <= 0 || start >= XrefSize)
		{
			return;
		}
		writer.mgw(string.Format(Pdf3DActivation.b("", 14), start, count, Pdf3DActivation.b("", 14)));
		for (long number = start; number < start + count; number++)
		{
			XrefEntry entry = entries[number];
			string line = FormatXrefLine(entry.Offset, (long)entry.Generation, entry.Type == CrossTable2.ObjectType.Free);
			writer.mgw(line);
		}
	}

	/// <summary>
	/// Builds one classic table line from the offset, the generation and a free or in-use marker,
	/// each formatted by tokens from Pdf3DActivation.b. The generation is cast to ushort, so -1
	/// prints as 65535.
	/// </summary>
	internal static string FormatXrefLine(long offset, long generation, bool free)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(offset.ToString(Pdf3DActivation.b("", 9)));
		stringBuilder.Append(((ushort)generation).ToString(Pdf3DActivation.b("", 9)));
		stringBuilder.Append(free ? Pdf3DActivation.b("", 9) : Pdf3DActivation.b("", 9));
		stringBuilder.Append(Pdf3DActivation.b("", 9));
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Sets the previous offset when nonzero, normalizes the IDs and stores the size from the
	/// xrefSize field. A copy of the trailer, with dif(false) applied, is what gets serialized.
	/// </summary>
	private void WriteTrailer(PdfStreamWriter writer, long size, long previousXref)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 14));
		}
		writer.mgw(Pdf3DActivation.b("", 14));
		PdfDictionary trailerDictionary = Trailer;
		if (previousXref != 0)
		{
			trailerDictionary.dhy(Pdf3DActivation.b("", 14), new PdfNumber(previousXref));
		}
		PrepareIds(trailerDictionary);
		trailerDictionary.dhy(Pdf3DActivation.b("", 14), new PdfNumber(xrefSize));
		trailerDictionary = new PdfDictionary(trailerDictionary);
		trailerDictionary.dif(false);
		trailerDictionary.dhy((spr7387)writer);
	}

	/// <summary>
	/// Forces every ID string to ASCII encoding and calls admd() on it, for both the table trailer
	/// and the stream trailer.
	/// </summary>
	private void PrepareIds(PdfDictionary dictionary)
	{
		PdfArray ids = Dereference(dictionary.dhz(Pdf3DActivation.b("", 14))) as PdfArray;
		if (ids == null)
		{
			return;
		}
		foreach (PdfString id in ids)
		{
			id.adly(PdfString.ForceEncoding.ASCII);
			id.admd();
		}
	}

	private void WriteStartXref(PdfStreamWriter writer, long position)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 4));
		}
		// The recorded position is written between fixed tokens after the cross-reference data.
		writer.mgw(Pdf3DActivation.b("", 4));
		writer.mgw(position.ToString() + Pdf3DActivation.b("", 4));
		writer.mgw(Pdf3DActivation.b("", 4));
	}

	/// <summary>
	/// Writes a fixed token, the version string, and the five marker bytes between further fixed
	/// tokens.
	/// </summary>
	private void WriteHeader(PdfStreamWriter writer)
	{
		byte[] marker = new byte[5] { 37, 131, 146, 250, 254 };
		writer.mgw(Pdf3DActivation.b("", 18));
		string version = GetVersionString(writer.__nef2d127de37b942baad06145());
		writer.mgw(version);
		writer.mgw(Pdf3DActivation.b("", 18));
		writer.mgw(marker);
		writer.mgw(Pdf3DActivation.b("", 18));
	}

	private string GetVersionString(PdfDocumentBase target)
	{
		if (target == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 14));
		}
		// The FileStructure version enum value is cast to int and appended to a fixed prefix.
		int version = (int)target.FileStructure.Version;
		return Pdf3DActivation.b("", 14) + version.ToString();
	}

	private bool IsCrossReferenceStream(PdfDocumentBase target)
	{
		if (target == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 10));
		}
		bool result = false;
		// With a loaded cross table the choice follows the source trailer's type; without one it
		// follows the requested FileStructure setting.
		if (crossTable == null)
		{
			result = target.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceStream;
		}
		else
		{
			result = crossTable.abyw() is PdfStream;
		}
		return result;
	}

	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Runs only once, guarded by disposed. It closes the output stream and drops references to the
	/// entries, cross table, catalog, trailer, document and object table, whether called from
	/// Dispose or from the finalizer.
	/// </summary>
	public void ReleaseResources(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (stream != null)
		{
			stream.Close();
			stream = null;
		}
		if (entries != null)
		{
			entries.Clear();
			entries = null;
		}
		crossTable = null;
		catalog = null;
		trailer = null;
		document = null;
		disposed = true;
		objectTable = null;
	}
}
