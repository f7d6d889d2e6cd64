/*
 * Writes a PDF document's object graph out as file bytes, and resolves objects from a source
 * stream when one is given. Reading goes through GetObject, which asks the CrossReferenceTable for
 * a referenced object, records it in the document's object collection and decrypts it when the
 * document was encrypted. Save writes the header, the objects, any pending object streams, then
 * either a classic cross-reference table with a trailer or a cross-reference stream, and finally
 * the startxref marker. Object numbers come from Count and NextObjectNumber. Each object's
 * position is recorded in the entries map, keyed by object number, and the cross-reference writers
 * read that map in contiguous runs.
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

/// <summary>
/// Holds the per-save state: entries, object streams and renumbering maps are cleared or rebuilt at
/// the start of each Save, while the cross table, catalog and trailer persist until Dispose.
/// </summary>
internal class PdfObjectConverter
	: IDisposable
{
	/// <summary>
	/// Null for a converter built without a source stream; several members then fall back to
	/// document settings or fresh objects.
	/// </summary>
	private CrossReferenceTable crossTable;
	private PdfDictionary catalog;
	private Stream stream;
	/// <summary>
	/// Cross-reference entries keyed by object number; a second Register call for the same number
	/// replaces the earlier entry.
	/// </summary>
	private Dictionary<long, XrefEntry> entries = new Dictionary<long, XrefEntry>();
	/// <summary>
	/// Cached object count; zero means "not yet read", so the Count getter reloads it from the
	/// source trailer.
	/// </summary>
	private int objectCount;
	private bool disposed;
	private IPdfPrimitive trailer;
	private PdfDocumentBase document;
	/// <summary>
	/// When set, every written object gets a fresh number through MapReference instead of keeping
	/// its existing one.
	/// </summary>
	private bool renumberObjects;
	/// <summary>
	/// Largest generation or stream value registered so far; it sets the width of the third field
	/// in cross-reference stream rows.
	/// </summary>
	private long maxFieldValue;
	/// <summary>
	/// Object stream that packable objects are currently being added to; null means the next
	/// packable object starts a new one.
	/// </summary>
	private ObjectStream currentObjectStream;
	/// <summary>
	/// References being resolved by nested GetObject calls; Decrypt uses the top entry's object
	/// number as the decryption key input.
	/// </summary>
	private Stack<PdfReference> referenceStack = new Stack<PdfReference>();
	/// <summary>
	/// Maps original references to renumbered ones so the same source object always gets the same
	/// new number within one save.
	/// </summary>
	private Dictionary<PdfReference, PdfReference> referenceMap;
	/// <summary>
	/// First number handed out in renumbering mode; zero or less falls back to the document object
	/// count.
	/// </summary>
	private int nextObjectNumber;
	/// <summary>
	/// Object streams created during WriteObjects, written afterwards by WriteObjectStreams.
	/// </summary>
	private List<PendingObject> objectStreams;
	private PdfDictionary encryptDictionary;
	private PdfObjectCollection objects;
	private bool readingEncryption;
	private Dictionary<IPdfPrimitive, object> savedObjects;

	internal bool ReadingEncryption
	{
		get { return readingEncryption; }
		set { readingEncryption = value; }
	}

	/// <summary>
	/// Lazily resolved from the cross table the first time it is read; stays null for a converter
	/// without a source stream.
	/// </summary>
	public PdfDictionary Catalog
	{
		get
		{
			if (catalog == null && crossTable != null)
			{
				catalog = Dereference((IPdfPrimitive)crossTable.ecx()) as PdfDictionary;
			}
			return catalog;
		}
	}

	internal Stream SourceStream
	{
		get { return crossTable.ecy(); }
	}

	/// <summary>
	/// Returns the current Count and then advances it, bumping zero to one first so number 0 is
	/// never handed out. Example: with Count 0 the getter sets Count to 1, returns 1 and leaves
	/// Count at 2.
	/// </summary>
	internal int NextObjectNumber
	{
		get
		{
			if (Count == 0)
			{
				Count = Count + 1;
			}
			int number = Count;
			Count = number + 1;
			return number;
		}
	}

	internal CrossReferenceTable CrossTable
	{
		get { return crossTable; }
	}

	/// <summary>
	/// The getter reads the count from the source trailer through edb().fvb only while the cached
	/// value is zero; with no cross table it uses 0. The setter rejects zero, which is the "unread"
	/// marker.
	/// </summary>
	internal int Count
	{
		get
		{
			if (objectCount == 0)
			{
				IPdfPrimitive size = null;
				if (crossTable != null)
				{
					size = crossTable.edb().fvb(PdfNamedAction.b("", 9));
				}
				PdfInteger number;
				if (size == null)
				{
					number = new PdfInteger(0);
				}
				else
				{
					number = Dereference(size) as PdfInteger;
				}
				objectCount = number.suu();
			}
			return objectCount;
		}
		set
		{
			if (value == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
			}
			objectCount = value;
		}
	}

	internal PdfDocumentBase Document
	{
		get { return document; }
		// Caches the document's object collection in objects, which the Objects property and
		// GetReference use.
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 15));
			}
			document = value;
			objects = document.PdfObjects;
		}
	}

	internal PdfObjectCollection Objects
	{
		get { return objects; }
	}

	/// <summary>
	/// Taken from the source cross table's edb() when there is one, otherwise a new PdfTrailer;
	/// either way it is created once and reused.
	/// </summary>
	internal PdfDictionary Trailer
	{
		get
		{
			if (trailer == null)
			{
				trailer = (crossTable == null ? new PdfTrailer() : crossTable.edb());
			}
			return trailer as PdfDictionary;
		}
	}

	internal StandardEncryptionHandler Encryptor
	{
		get { return crossTable.edc(); }
		// Stores a copy made by CloneHandler rather than the caller's handler.
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 9));
			}
			crossTable.eda(value.CloneHandler());
		}
	}

	private PdfObjectCollection DocumentObjects
	{
		get { return document.PdfObjects; }
	}

	/// <summary>
	/// readingEncryption is raised while the trailer entry is dereferenced and cleared afterwards,
	/// even when the dictionary was already cached.
	/// </summary>
	internal PdfDictionary EncryptDictionary
	{
		get
		{
			if (encryptDictionary == null)
			{
				readingEncryption = true;
				encryptDictionary = Dereference(Trailer.fvb(PdfNamedAction.b("", 15))) as PdfDictionary;
			}
			readingEncryption = false;
			return encryptDictionary;
		}
	}

	internal Dictionary<IPdfPrimitive, object> SavedObjects
	{
		get
		{
			if (savedObjects == null)
			{
				savedObjects = new Dictionary<IPdfPrimitive, object>();
			}
			return savedObjects;
		}
		set { savedObjects = value; }
	}

	/// <summary>
	/// Builds the CrossReferenceTable over the given stream, which this converter closes on
	/// Dispose.
	/// </summary>
	public PdfObjectConverter(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		this.stream = stream;
		crossTable = new CrossReferenceTable(stream, this);
	}

	/// <summary>
	/// Used when there is no source stream: Trailer then becomes a new PdfTrailer and Count starts
	/// from zero.
	/// </summary>
	public PdfObjectConverter()
	{
	}

	/// <summary>
	/// Switches on renumbering from the given starting number and presets the encryption dictionary
	/// so it is not looked up in the trailer.
	/// </summary>
	internal PdfObjectConverter(int nextNumber, PdfDictionary encryption) : this()
	{
		nextObjectNumber = nextNumber;
		renumberObjects = true;
		encryptDictionary = encryption;
	}

	~PdfObjectConverter()
	{
		Dispose(false);
	}

	/// <summary>
	/// Unwraps a PdfReferenceHolder through yqx(); every other value, including a bare
	/// PdfReference, comes back unchanged.
	/// </summary>
	public static IPdfPrimitive Dereference(IPdfPrimitive obj)
	{
		PdfReferenceHolder holder = obj as PdfReferenceHolder;
		if (holder != null)
		{
			obj = holder.yqx();
		}
		return obj;
	}

	/// <summary>
	/// A holder is unwrapped directly. A bare reference is pushed on referenceStack so that
	/// decryption, which happens during resolution, sees its object number, and it is popped before
	/// returning. A resolved object not yet in the collection is added under its reference; when
	/// the reference is already known, the object stored at that reference's index is returned
	/// instead.
	/// </summary>
	public IPdfPrimitive GetObject(IPdfPrimitive obj)
	{
		IPdfPrimitive result = obj;
		if (obj is PdfReferenceHolder)
		{
			result = (obj as PdfReferenceHolder).yqx();
		}
		else if (obj is PdfReference)
		{
			PdfReference reference = obj as PdfReference;
			referenceStack.Push(reference);
			IPdfPrimitive resolved = crossTable.eda(obj);
			resolved = ResolvePage(resolved);
			PdfObjectCollection collection = Objects;
			if (resolved != null && !collection.fwc(resolved))
			{
				if (!collection.fwc(reference))
				{
					collection.fwa(resolved, reference);
				}
				else
				{
					int index = collection.fwd(reference);
					resolved = collection.fwd(index);
				}
			}
			result = resolved;
			if (Document.WasEncrypted)
			{
				DecryptAll(result);
			}
		}
		if (Document.WasEncrypted)
		{
			Decrypt(result as PdfIndirectObject);
		}
		if (obj is PdfReference)
		{
			referenceStack.Pop();
		}
		return result;
	}

	/// <summary>
	/// Does nothing unless the document was encrypted, an encryptor exists, a reference is being
	/// resolved and the object is an indirect object for which __n4e07408562bedb8b60ce05c1() is
	/// false.
	/// </summary>
	private void Decrypt(PdfIndirectObject obj)
	{
		if (!Document.WasEncrypted)
		{
			return;
		}
		if (Encryptor == null)
		{
			return;
		}
		if (referenceStack.Count <= 0)
		{
			return;
		}
		if (obj == null)
		{
			return;
		}
		if (obj.__n4e07408562bedb8b60ce05c1())
		{
			return;
		}
		StandardEncryptionHandler handler = Encryptor;
		long objectNumber = referenceStack.Peek().yql;
		obj.__nd4735e3a265e16eee03f5971(handler, objectNumber);
	}

	/// <summary>
	/// Walks dictionaries (unless fvi() is true) and arrays recursively so that nested values are
	/// decrypted with the same object number taken from referenceStack.
	/// </summary>
	private void DecryptAll(IPdfPrimitive obj)
	{
		PdfDictionary dictionary = obj as PdfDictionary;
		PdfArray array = obj as PdfArray;
		if (dictionary != null && !dictionary.fvi())
		{
			foreach (IPdfPrimitive value in dictionary.fvd())
			{
				DecryptAll(value);
			}
			Decrypt(obj as PdfIndirectObject);
			return;
		}
		if (array != null)
		{
			foreach (IPdfPrimitive item in array)
			{
				DecryptAll(item);
			}
			return;
		}
		Decrypt(obj as PdfIndirectObject);
	}

	/// <summary>
	/// Delegates to the cross table's ecv; the call fails for a converter built without a source
	/// stream.
	/// </summary>
	public byte[] GetBytes(IPdfPrimitive obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		return crossTable.ecv(obj);
	}

	/// <summary>
	/// Records a normal in-file entry at the given offset and widens maxFieldValue to fit the
	/// reference's generation.
	/// </summary>
	public void Register(long offset, PdfReference reference)
	{
		if (reference == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 19));
		}
		entries[reference.yql] = new XrefEntry(offset, reference);
		maxFieldValue = Math.Max(maxFieldValue, (long)reference.yqm);
	}

	/// <summary>
	/// Records a packed entry inside an object stream; maxFieldValue grows to the stream's fvc()
	/// value so the third xref field can hold it.
	/// </summary>
	public void Register(ObjectStream objectStream, PdfReference reference)
	{
		entries[reference.yql] = new XrefEntry(this, objectStream, reference);
		maxFieldValue = Math.Max(maxFieldValue, (long)objectStream.fvc());
	}

	/// <summary>
	/// Same as the offset overload but can mark the entry free; Save uses it for object 0.
	/// </summary>
	public void Register(long offset, PdfReference reference, bool free)
	{
		if (reference == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 14));
		}
		entries[reference.yql] = new XrefEntry(offset, reference, free);
		maxFieldValue = Math.Max(maxFieldValue, (long)reference.yqm);
	}

	/// <summary>
	/// Entries, object streams, the current stream and the renumbering map are reset first, because
	/// WriteObjects and WriteObjectStreams rebuild them from scratch for this save.
	/// </summary>
	public void Save(PdfWriterStream writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 13));
		}
		WriteHeader(writer);
		bool securityEnabled = false;
		PdfSecurity security = document.Security;
		referenceMap = null;
		if (objectStreams != null)
		{
			objectStreams.Clear();
		}
		currentObjectStream = null;
		if (entries != null)
		{
			entries.Clear();
		}
		AddTrailerReferences();
		// For a new document written with a classic table, where a password is required but both
		// passwords are empty, security is turned off while the objects are written.
		if (document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
			&& security != null
			&& security.Enabled
			&& security.Encryptor.RequiresPassword
			&& document is PdfNewDocument
			&& security.Encryptor.OwnerPassword.Length == 0
			&& security.Encryptor.UserPassword.Length == 0)
		{
			securityEnabled = security.Enabled;
			security.Enabled = false;
		}
		WriteObjects(writer);
		if (document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable
			&& security != null
			&& security.Enabled
			&& security.Encryptor.RequiresPassword
			&& document is PdfNewDocument
			&& security.Encryptor.OwnerPassword.Length == 0
			&& security.Encryptor.UserPassword.Length == 0)
		{
			security.Enabled = securityEnabled;
		}
		// Count is captured before object streams and the xref stream take new numbers, and
		// restored at the end so those numbers are not kept after the save.
		int count = Count;
		WriteObjectStreams(writer);
		if (writer.tsd().CanSeek)
		{
			writer.tsc(writer.__n4b227777d4dd1fc61c6f884f());
		}
		// The cross-reference section starts at this position, which the xref stream entry and
		// startxref both record.
		long position = writer.__n4e07408562bedb8b60ce05c1();
		// Object 0 is registered as a free entry; its generation of -1 is printed as 65535 by
		// FormatEntry's ushort cast.
		Register(0L, new PdfReference(0L, -1), true);
		long previous = crossTable != null ? crossTable.ecv() : 0L;
		// A renumbered file has no link back to the source cross-reference section, so the
		// previous offset is dropped.
		if (renumberObjects)
		{
			previous = 0L;
		}
		if (!UseCrossReferenceStream(writer.__nef2d127de37b942baad06145()))
		{
			writer.tsb(PdfNamedAction.b("", 13));
			writer.tsb(PdfNamedAction.b("", 13));
			WriteCrossReferenceTable(writer);
			WriteTrailer(writer, (long)Count, previous);
		}
		else
		{
			PdfReference reference;
			PdfTrailer xrefStream = CreateCrossReferenceStream(previous, position, out reference);
			xrefStream.lav();
			WriteIndirectObject(xrefStream, reference, writer);
		}
		WriteStartXref(writer, position);
		Count = count;
		// After writing, each object's state is reset through __n4e07408562bedb8b60ce05c1(false).
		for (int index = 0; index < DocumentObjects.fwa(); index++)
		{
			PdfObjectSlot slot = DocumentObjects.fwa(index);
			slot.fwj().__n4e07408562bedb8b60ce05c1(false);
		}
	}

	internal PdfReference GetReference(IPdfPrimitive obj)
	{
		bool isNew;
		return GetReference(obj, out isNew);
	}

	/// <summary>
	/// Object streams get their numbers from the pending list. Holders and metadata sources are
	/// unwrapped before lookup. An object already present at its recorded index reuses that slot's
	/// reference. In renumbering mode the found or newly made reference is passed through
	/// MapReference. Otherwise an unknown object gets the next free number, is added to the
	/// collection and is stamped with that number and status None. isNew is true when a reference
	/// was created or when renumbering.
	/// </summary>
	internal PdfReference GetReference(IPdfPrimitive obj, out bool isNew)
	{
		bool created = false;
		if (obj is ObjectStream)
		{
			PdfReference streamReference = GetObjectStreamReference(obj as ObjectStream);
			isNew = created;
			return streamReference;
		}
		if (obj is PdfReferenceHolder)
		{
			obj = (obj as PdfReferenceHolder).yqx();
		}
		if (obj is IMetadataSource)
		{
			obj = (obj as IMetadataSource).__n6b86b273ff34fce19d6b804e();
		}
		PdfReference reference = null;
		bool replace;
		bool added;
		if (!obj.__n4b227777d4dd1fc61c6f884f())
		{
			reference = Document.PdfObjects.fwa(obj, out replace);
		}
		else if (objects.fwa() > 0
			&& obj.__nef2d127de37b942baad06145() > 0
			&& objects.fwa() > obj.__nef2d127de37b942baad06145() - 1)
		{
			if (objects.fwa(obj.__nef2d127de37b942baad06145() - 1).Equals(obj))
			{
				reference = Document.PdfObjects.fwc(obj.__nef2d127de37b942baad06145() - 1);
			}
			else
			{
				reference = Document.PdfObjects.fwa(obj, out replace);
			}
		}
		// Only an object without a reference whose status is not Referenced is marked for
		// replacement in the collection.
		if (reference == null)
		{
			replace = obj.__n4e07408562bedb8b60ce05c1() != PrimitiveStatus.Referenced;
		}
		else
		{
			replace = false;
		}
		if (renumberObjects)
		{
			if (reference == null)
			{
				long number;
				// Example: nextObjectNumber 5 yields number 5 and leaves 6; if both sources give
				// zero or less, number 1 is used and the next becomes 2.
				if (nextObjectNumber > 0)
				{
					number = nextObjectNumber++;
				}
				else
				{
					number = Document.PdfObjects.fwa();
				}
				if (number <= 0L)
				{
					number = 1L;
					nextObjectNumber = 2;
				}
				reference = new PdfReference(number, 0);
				if (!replace)
				{
					Document.PdfObjects.fwa(obj, reference, out added);
				}
				else
				{
					Document.PdfObjects.fwa(obj, reference);
				}
			}
			reference = MapReference(reference);
		}
		if (reference == null)
		{
			reference = new PdfReference((long)NextObjectNumber, 0);
			if (replace)
			{
				Document.PdfObjects.fwb(obj);
			}
			Document.PdfObjects.fwa(obj, reference, out added);
			obj.__n4e07408562bedb8b60ce05c1((int)reference.yql);
			obj.__n4e07408562bedb8b60ce05c1(PrimitiveStatus.None);
			created = true;
		}
		isNew = created || renumberObjects;
		return reference;
	}

	/// <summary>
	/// Removes a trailer key through fvn, moves the cached count into nextObjectNumber and turns on
	/// renumbering, so the next save numbers objects from there.
	/// </summary>
	internal void ResetObjectNumbers()
	{
		crossTable.edb().fvn(PdfNamedAction.b("", 10));
		crossTable.edb().fvn(PdfNamedAction.b("", 10));
		if (objectCount > 0)
		{
			nextObjectNumber = objectCount;
		}
		objectCount = 0;
		renumberObjects = true;
	}

	/// <summary>
	/// Each trailer value held by reference whose target fwc does not find among the document's
	/// objects is passed to fwb before writing.
	/// </summary>
	private void AddTrailerReferences()
	{
		PdfReferenceHolder holder = null;
		foreach (IPdfPrimitive value in Trailer.fvd())
		{
			holder = value as PdfReferenceHolder;
			if (holder != null && !Document.PdfObjects.fwc(holder.yqx()))
			{
				Document.PdfObjects.fwb(holder.yqx());
			}
		}
	}

	/// <summary>
	/// Returns the object unchanged unless it is a plain dictionary whose type entry names the
	/// checked value; such a dictionary is replaced by the page object from Pages.ape, both in the
	/// result and at its index in the document collection.
	/// </summary>
	private IPdfPrimitive ResolvePage(IPdfPrimitive obj)
	{
		if (obj is PdfPageWidget)
		{
			return obj;
		}
		PdfDictionary dictionary = obj as PdfDictionary;
		if (dictionary == null)
		{
			return obj;
		}
		if (obj is PdfNewPage)
		{
			return obj;
		}
		if (!dictionary.fvm(PdfNamedAction.b("", 4)))
		{
			return obj;
		}
		IPdfPrimitive type = dictionary.fvb(PdfNamedAction.b("", 4));
		PdfName typeName = GetObject(type) as PdfName;
		if (!(typeName.svf() == PdfNamedAction.b("", 4)))
		{
			return obj;
		}
		if (dictionary.fvm(PdfNamedAction.b("", 4)))
		{
			return obj;
		}
		PdfPageBase page = (Document as PdfPagedDocument).Pages.ape(dictionary);
		obj = ((IMetadataSource)page).__n6b86b273ff34fce19d6b804e();
		PdfObjectCollection collection = Document.PdfObjects;
		int index = collection.fwd(dictionary);
		if (index >= 0)
		{
			collection.fwa(index, obj);
		}
		return obj;
	}

	/// <summary>
	/// Reuses the trailer as the stream dictionary when it is a PdfTrailer. The stream's own
	/// reference is allocated and registered at the given position before the rows are built, so
	/// the stream appears in its own index. Keys from the source trailer that the new stream lacks
	/// are copied across, except the two excluded names.
	/// </summary>
	private PdfTrailer CreateCrossReferenceStream(long previous, long position, out PdfReference reference)
	{
		PdfTrailer xrefStream = Trailer as PdfTrailer;
		if (xrefStream != null)
		{
			xrefStream.fvn(PdfNamedAction.b("", 4));
			xrefStream.fvn(PdfNamedAction.b("", 4));
		}
		else
		{
			xrefStream = new PdfTrailer();
		}
		PdfArray index = new PdfArray();
		reference = new PdfReference((long)NextObjectNumber, 0);
		Register(position, reference);
		long start = 0L;
		long length = 0L;
		int[] widths = new int[] { 1, 8, 1 };
		// Example: position 70000 and Count 40 give widths {1, 3, 1} when maxFieldValue is below
		// 255, so each row is 5 bytes.
		widths[1] = Math.Max(GetByteCount((ulong)position), GetByteCount((ulong)Count));
		widths[2] = GetByteCount((ulong)maxFieldValue);
		using (MemoryStream data = new MemoryStream(100))
		{
			using (BinaryWriter writer = new BinaryWriter(data))
			{
				// Each run of present object numbers becomes a start and length pair in the index
				// array plus its binary rows.
				while ((length = GetSectionLength(ref start)) > 0L)
				{
					index.Add(new PdfInteger(start));
					index.Add(new PdfInteger(length));
					WriteEntries(writer, start, length, widths);
					start += length;
				}
				writer.Flush();
				xrefStream.las(data.ToArray());
			}
		}
		xrefStream.fva(PdfNamedAction.b("", 4), index);
		xrefStream.fva(PdfNamedAction.b("", 4), new PdfInteger(Count));
		if (previous != 0L)
		{
			xrefStream.fva(PdfNamedAction.b("", 4), new PdfInteger(previous));
		}
		xrefStream.fva(PdfNamedAction.b("", 4), new PdfName(PdfNamedAction.b("", 4)));
		xrefStream.fva(PdfNamedAction.b("", 4), new PdfArray(widths));
		if (crossTable != null)
		{
			PdfDictionary source = crossTable.edb();
			foreach (PdfName name in source.fvk())
			{
				if (xrefStream.fvj(name))
				{
					continue;
				}
				if (name.svf() != PdfNamedAction.b("", 4) && name.svf() != PdfNamedAction.b("", 4))
				{
					xrefStream.fva(name, source.fva(name));
				}
			}
		}
		ForceAsciiEncoding(xrefStream);
		xrefStream.fvh(false);
		return xrefStream;
	}

	/// <summary>
	/// Returns the bytes needed for a field: values below 255 take 1, below 65535 take 2, below
	/// 16777215 take 3, below 4294967295 take 4, anything larger takes 8. Example: 300 gives 2 and
	/// 70000 gives 3.
	/// </summary>
	private int GetByteCount(ulong value)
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
	/// Each row is a type byte followed by two fields. Free rows carry the object number and
	/// generation, normal rows the offset and generation, and packed rows the containing stream's
	/// number and the value from Offset. Numbers in the range must all be present in entries, which
	/// GetSectionLength makes sure of.
	/// </summary>
	private void WriteEntries(BinaryWriter writer, long start, long length, int[] widths)
	{
		for (long number = start; number < start + length; number++)
		{
			XrefEntry entry = entries[number];
			writer.Write((byte)entry.Type);
			switch (entry.Type)
			{
				case CrossReferenceTable.ObjectType.Free:
					WriteField(writer, entry.ObjectNumber, widths[1]);
					WriteField(writer, (long)entry.Generation, widths[2]);
					break;
				case CrossReferenceTable.ObjectType.Normal:
					WriteField(writer, entry.Offset, widths[1]);
					WriteField(writer, (long)entry.Generation, widths[2]);
					break;
				case CrossReferenceTable.ObjectType.Packed:
					WriteField(writer, entry.ObjectNumber, widths[1]);
					WriteField(writer, entry.Offset, widths[2]);
					break;
				default:
					throw new PdfDocumentException(PdfNamedAction.b("", 12));
			}
		}
	}

	/// <summary>
	/// Writes the low width bytes most significant first. Example: 0x1234 with width 3 gives bytes
	/// 00 12 34; higher bytes beyond the width are dropped.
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
	/// Returns early when the encryptor requires no password. Otherwise it reuses the existing
	/// encryption dictionary or creates a new one in the document's objects, fills it through
	/// WriteEncryptionDictionary and sets the trailer entries for the file identifiers and the
	/// dictionary reference.
	/// </summary>
	private void WriteEncryption()
	{
		PdfDictionary dictionary = null;
		PdfSecurity security = document.Security;
		Trailer.fvh(false);
		if (!security.Encryptor.RequiresPassword)
		{
			return;
		}
		dictionary = EncryptDictionary;
		if (dictionary == null)
		{
			dictionary = new PdfDictionary();
			dictionary.fvh(false);
			document.PdfObjects.fwb(dictionary);
			PdfReferenceHolder holder = new PdfReferenceHolder(dictionary);
			Trailer.fva(PdfNamedAction.b("", 4), holder);
		}
		security.Encryptor.WriteEncryptionDictionary(dictionary);
		Trailer.fva(PdfNamedAction.b("", 4), security.Encryptor.FileIdentifiers);
		Trailer.fva(PdfNamedAction.b("", 4), new PdfReferenceHolder(dictionary));
	}

	/// <summary>
	/// Renumbering restarts Count at 1 and clears the map, so NextObjectNumber hands out 1 first.
	/// </summary>
	private void WriteObjects(PdfWriterStream writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		PdfObjectCollection collection = DocumentObjects;
		if (renumberObjects)
		{
			Count = 1;
			referenceMap = null;
		}
		WriteEncryption();
		// New pages not yet in the page cache get default box arrays of 0, 0, width, height when
		// missing. They take the parent entry of the first existing kid and are appended to the
		// kids array, so the kids array must hold at least one entry.
		if (Catalog != null && Document.Sections != null && Document.Sections.aibs != null)
		{
			List<PdfDictionary> newPages = new List<PdfDictionary>();
			for (int sectionIndex = 0; sectionIndex < Document.Sections.Count; sectionIndex++)
			{
				PdfSection section = Document.Sections[sectionIndex];
				for (int pageIndex = 0; pageIndex < section.NewPages.Count; pageIndex++)
				{
					PdfNewPage page = section.NewPages[pageIndex];
					if (Document.Pages.PageCache.ContainsValue(page))
					{
						continue;
					}
					PdfDictionary pageDictionary = page.Dictionary;
					if (!pageDictionary.fvm(PdfNamedAction.b("", 12)))
					{
						PdfArray mediaBox = new PdfArray();
						mediaBox.Add(new PdfInteger(0));
						mediaBox.Add(new PdfInteger(0));
						mediaBox.Add(new PdfInteger(page.Size.Width));
						mediaBox.Add(new PdfInteger(page.Size.Height));
						pageDictionary.fvj(PdfNamedAction.b("", 12), mediaBox);
					}
					if (!pageDictionary.fvm(PdfNamedAction.b("", 12)))
					{
						PdfArray cropBox = new PdfArray();
						cropBox.Add(new PdfInteger(0));
						cropBox.Add(new PdfInteger(0));
						cropBox.Add(new PdfInteger(page.Size.Width));
						cropBox.Add(new PdfInteger(page.Size.Height));
						pageDictionary.fvj(PdfNamedAction.b("", 12), cropBox);
					}
					newPages.Add(pageDictionary);
				}
			}
			IPdfPrimitive pagesObject = Catalog.fvb(PdfNamedAction.b("", 12));
			if (pagesObject is PdfReferenceHolder)
			{
				pagesObject = (pagesObject as PdfReferenceHolder).yqx();
			}
			PdfDictionary pagesDictionary = pagesObject as PdfDictionary;
			IPdfPrimitive kidsObject = pagesDictionary.fvb(PdfNamedAction.b("", 12));
			if (kidsObject is PdfReferenceHolder)
			{
				kidsObject = (kidsObject as PdfReferenceHolder).yqx();
			}
			PdfArray kids = kidsObject as PdfArray;
			IPdfPrimitive firstKid = kids.abbz(0);
			if (firstKid is PdfReferenceHolder)
			{
				firstKid = (firstKid as PdfReferenceHolder).yqx();
			}
			PdfDictionary firstKidDictionary = firstKid as PdfDictionary;
			IPdfPrimitive parent = firstKidDictionary.fvb(PdfNamedAction.b("", 12));
			for (int i = 0; i < newPages.Count; i++)
			{
				newPages[i].fvj(PdfNamedAction.b("", 12), parent);
				kids.Add(newPages[i]);
			}
			pagesDictionary.fva(PdfNamedAction.b("", 12), kids);
			Catalog.fva(PdfNamedAction.b("", 12), pagesDictionary);
		}
		// Only slots for which fwh() is true are written unless renumbering, which writes all of
		// them; the trailer object itself is skipped.
		for (int index = 0; index < collection.fwa(); index++)
		{
			PdfObjectSlot slot = collection.fwa(index);
			if (slot.fwh() || renumberObjects)
			{
				IPdfPrimitive obj = slot.fwj();
				if (!ReferenceEquals(obj, Trailer))
				{
					WriteObject(obj, writer);
				}
			}
		}
	}

	/// <summary>
	/// Runs after WriteObjects so that every object stream is complete. A stream that never
	/// received a number gets the next one before it is registered at the current position.
	/// </summary>
	private void WriteObjectStreams(PdfWriterStream writer)
	{
		if (objectStreams != null)
		{
			foreach (PendingObject pending in objectStreams)
			{
				PdfReference reference = pending.Reference;
				if (reference == null)
				{
					reference = new PdfReference((long)NextObjectNumber, 0);
					pending.Reference = reference;
				}
				document.CurrentSavingObj = reference;
				Register(writer.__n4e07408562bedb8b60ce05c1(), reference);
				WriteIndirectObject(pending.Stream, reference, writer);
			}
		}
	}

	/// <summary>
	/// Returns the same new reference for repeated lookups of one source reference; a null
	/// reference stays null.
	/// </summary>
	private PdfReference MapReference(PdfReference reference)
	{
		if (reference == null)
		{
			return null;
		}
		if (referenceMap == null)
		{
			referenceMap = new Dictionary<PdfReference, PdfReference>(100);
		}
		PdfReference mapped = referenceMap.ContainsKey(reference) ? referenceMap[reference] : null;
		if (mapped == null)
		{
			mapped = new PdfReference((long)NextObjectNumber, 0);
			referenceMap[reference] = mapped;
		}
		return mapped;
	}

	/// <summary>
	/// Finds the pending entry by identity and gives it a number on first request;
	/// XrefEntry.ObjectNumber reaches this through GetReference when packed rows are written.
	/// </summary>
	private PdfReference GetObjectStreamReference(ObjectStream objectStream)
	{
		PendingObject pending = null;
		for (int i = 0, count = objectStreams.Count; i < count; i++)
		{
			pending = objectStreams[i];
			if (ReferenceEquals(pending.Stream, objectStream))
			{
				break;
			}
		}
		PdfReference reference = pending.Reference;
		if (reference == null)
		{
			reference = new PdfReference((long)NextObjectNumber, 0);
		}
		pending.Reference = reference;
		return reference;
	}

	/// <summary>
	/// A font object adds its reference to the trailer, and under the Pdf_A1B or Pdf_X1A2001
	/// conformance levels the file identifiers as well. An object is packed into an object stream
	/// only when cross-reference streams are used, its generation is 0, and it is not a trailer,
	/// font object, encryption-exempt object or dictionary whose fve() is false.
	/// </summary>
	internal void WriteObject(IPdfPrimitive obj, PdfWriterStream writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		if (obj == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		if (obj is StandardEncryptionHandler && !(obj as StandardEncryptionHandler).RequiresPassword)
		{
			return;
		}
		PdfReference reference = GetReference(obj);
		if (obj is PdfFontObject)
		{
			Trailer.fva(PdfNamedAction.b("", 2), reference);
			if (PdfNewDocument.ahwo == PdfConformanceLevel.Pdf_A1B || PdfNewDocument.ahwo == PdfConformanceLevel.Pdf_X1A2001)
			{
				PdfSecurity security = document.Security;
				Trailer.fva(PdfNamedAction.b("", 2), security.Encryptor.FileIdentifiers);
			}
		}
		document.CurrentSavingObj = reference;
		bool compressible = obj is PdfDictionary ? (obj as PdfDictionary).fve() : true;
		bool packable = !(obj is PdfTrailer) && compressible && !(obj is PdfFontObject) && !(obj is PdfEncryptionExempt);
		if (packable && UseCrossReferenceStream(writer.__nef2d127de37b942baad06145()) && reference.yqm == 0)
		{
			AddToObjectStream(obj, reference, writer);
			return;
		}
		Register(writer.__n4e07408562bedb8b60ce05c1(), reference);
		WriteIndirectObject(obj, reference, writer);
		// Once an object stream has been written directly, it is dropped as the current stream so
		// no further objects are added to it.
		if (ReferenceEquals(obj, currentObjectStream))
		{
			currentObjectStream = null;
		}
	}

	/// <summary>
	/// Starts a new stream and queues it when none is open; once obi() reports 100 or more the
	/// stream is closed, so the next packable object starts a new one.
	/// </summary>
	private void AddToObjectStream(IPdfPrimitive obj, PdfReference reference, PdfWriterStream writer)
	{
		if (currentObjectStream == null)
		{
			currentObjectStream = new ObjectStream(document);
			AddPendingStream(writer);
		}
		Register(currentObjectStream, reference);
		currentObjectStream.obk(obj, reference);
		if (currentObjectStream.obi() >= 100)
		{
			currentObjectStream = null;
		}
	}

	/// <summary>
	/// The reference stays null until GetObjectStreamReference or WriteObjectStreams assigns one.
	/// </summary>
	private void AddPendingStream(PdfWriterStream writer)
	{
		PendingObject pending = new PendingObject(null, currentObjectStream);
		if (objectStreams == null)
		{
			objectStreams = new List<PendingObject>(10);
		}
		objectStreams.Add(pending);
	}

	/// <summary>
	/// When the stream can seek and the writer is not at the position read from
	/// __n4b227777d4dd1fc61c6f884f(), it moves there before writing. Number and generation use the
	/// invariant culture so the digits do not depend on locale.
	/// </summary>
	private void WriteIndirectObject(IPdfPrimitive obj, PdfReference reference, PdfWriterStream writer)
	{
		long end = writer.__n4b227777d4dd1fc61c6f884f();
		if (writer.tsd().CanSeek && writer.__n4e07408562bedb8b60ce05c1() != end)
		{
			writer.tsc(end);
		}
		writer.tsb(reference.yql.ToString(CultureInfo.InvariantCulture));
		writer.tsb(PdfNamedAction.b("", 8));
		writer.tsb(reference.yqm.ToString(CultureInfo.InvariantCulture));
		writer.tsb(PdfNamedAction.b("", 8));
		writer.tsb(PdfNamedAction.b("", 8));
		writer.tsb(PdfNamedAction.b("", 8));
		obj.__n4e07408562bedb8b60ce05c1((IPdfOutput)writer);
		if (obj is PdfName || obj is PdfInteger || obj is PdfStreamObject)
		{
			writer.tsb(PdfNamedAction.b("", 8));
		}
		writer.tsb(PdfNamedAction.b("", 8));
		writer.tsb(PdfNamedAction.b("", 8));
	}

	/// <summary>
	/// Writes runs until GetSectionLength returns zero; the final zero-length call writes nothing.
	/// </summary>
	private void WriteCrossReferenceTable(PdfWriterStream writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		long start = 0L;
		long length = 0L;
		do
		{
			length = GetSectionLength(ref start);
			WriteSection(writer, start, length);
			start += length;
		}
		while (length != 0L);
	}

	/// <summary>
	/// Skips numbers missing from entries, moves start to the first present one and counts the run.
	/// Example: entries {0,1,2,5,6} with size 7 give (0,3), then (5,2), then 0. Size falls back to
	/// the object count plus one when Count is not positive.
	/// </summary>
	private long GetSectionLength(ref long start)
	{
		long length = 0L;
		int size = Count;
		if (size <= 0)
		{
			size = Document.PdfObjects.fwa() + 1;
		}
		if (start >= size)
		{
			return length;
		}
		long number = start;
		while (number < size && !entries.ContainsKey(number))
		{
			number++;
		}
		start = number;
		while (number < size && entries.ContainsKey(number))
		{
			length++;
			number++;
		}
		return length;
	}

	/// <summary>
	/// Writes the run header and one formatted line per entry; runs that are empty or start at or
	/// beyond Count are skipped.
	/// </summary>
	private void WriteSection(PdfWriterStream writer, long start, long length)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		if (length <= 0L)
		{
			return;
		}
		if (start >= Count)
		{
			return;
		}
		writer.tsb(string.Format(PdfNamedAction.b("", 7), start, length, PdfNamedAction.b("", 7)));
		for (long number = start; number < start + length; number++)
		{
			XrefEntry entry = entries[number];
			string line = FormatEntry(entry.Offset, (long)entry.Generation, entry.Type == CrossReferenceTable.ObjectType.Free);
			writer.tsb(line);
		}
	}

	/// <summary>
	/// The generation is cast to ushort, so the -1 of the free object 0 prints as 65535.
	/// </summary>
	internal static string FormatEntry(long offset, long generation, bool free)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(offset.ToString(PdfNamedAction.b("", 11)));
		ushort generationNumber = (ushort)generation;
		builder.Append(generationNumber.ToString(PdfNamedAction.b("", 11)));
		builder.Append(free ? PdfNamedAction.b("", 11) : PdfNamedAction.b("", 11));
		builder.Append(PdfNamedAction.b("", 11));
		return builder.ToString();
	}

	/// <summary>
	/// The size entry is set from the cached objectCount, and the dictionary is written as a copy
	/// made after fvh(false).
	/// </summary>
	private void WriteTrailer(PdfWriterStream writer, long count, long previous)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		writer.tsb(PdfNamedAction.b("", 10));
		PdfDictionary trailerDictionary = Trailer;
		if (previous != 0L)
		{
			trailerDictionary.fva(PdfNamedAction.b("", 10), new PdfInteger(previous));
		}
		ForceAsciiEncoding(trailerDictionary);
		trailerDictionary.fva(PdfNamedAction.b("", 10), new PdfInteger(objectCount));
		trailerDictionary = new PdfDictionary(trailerDictionary);
		trailerDictionary.fvh(false);
		trailerDictionary.fva((IPdfOutput)writer);
	}

	/// <summary>
	/// Every item of the referenced array is treated as a PdfFontEncoding, forced to ASCII and
	/// refreshed through hry(); it returns when the key holds no array.
	/// </summary>
	private void ForceAsciiEncoding(PdfDictionary dictionary)
	{
		PdfArray array = Dereference(dictionary.fvb(PdfNamedAction.b("", 4))) as PdfArray;
		if (array == null)
		{
			return;
		}
		foreach (PdfFontEncoding item in array)
		{
			item.hrt(PdfFontEncoding.ForceEncoding.ASCII);
			item.hry();
		}
	}

	/// <summary>
	/// Writes the marker, the position at which the cross-reference section starts, and the closing
	/// text.
	/// </summary>
	private void WriteStartXref(PdfWriterStream writer, long position)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 10));
		}
		writer.tsb(PdfNamedAction.b("", 10));
		writer.tsb(position.ToString() + PdfNamedAction.b("", 10));
		writer.tsb(PdfNamedAction.b("", 10));
	}

	/// <summary>
	/// Writes the marker text, the version string, then the fixed byte array on its own line.
	/// </summary>
	private void WriteHeader(PdfWriterStream writer)
	{
		byte[] binaryMarker = new byte[] { 37, 131, 146, 250, 254 };
		writer.tsb(PdfNamedAction.b("", 11));
		string version = GetVersionString(writer.__nef2d127de37b942baad06145());
		writer.tsb(version);
		writer.tsb(PdfNamedAction.b("", 11));
		writer.tsb(binaryMarker);
		writer.tsb(PdfNamedAction.b("", 11));
	}

	/// <summary>
	/// Appends the integer value of the document's Version enum to the prefix text.
	/// </summary>
	private string GetVersionString(PdfDocumentBase doc)
	{
		if (doc == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		int version = (int)doc.FileStructure.Version;
		string text = PdfNamedAction.b("", 12) + version.ToString();
		return text;
	}

	/// <summary>
	/// Without a source, the document's CrossReferenceType decides; with a source, it depends on
	/// whether the source trailer edb() is a PdfTrailer, so a loaded file keeps the form it was
	/// read in.
	/// </summary>
	private bool UseCrossReferenceStream(PdfDocumentBase doc)
	{
		if (doc == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		bool result = false;
		if (crossTable == null)
		{
			result = doc.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceStream;
		}
		else
		{
			result = crossTable.edb() is PdfTrailer;
		}
		return result;
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Guarded by disposed so repeated calls return at once; it closes the source stream and drops
	/// the references to the table, catalog, trailer and document.
	/// </summary>
	public void Dispose(bool disposing)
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
		objects = null;
	}

	/// <summary>
	/// Describes one cross-reference row. For packed rows, offset holds the packed object's own
	/// number, and the containing stream's number is resolved later.
	/// </summary>
	public class XrefEntry
	{
		private long objectNumber;
		public int Generation;
		private long offset;
		private ObjectStream objectStream;
		public CrossReferenceTable.ObjectType Type;
		private PdfObjectConverter converter;

		/// <summary>
		/// For packed rows the number is fetched through GetReference on first read and then
		/// cached; it is meant to be read during saving, once the stream can be numbered.
		/// </summary>
		internal long ObjectNumber
		{
			get
			{
				if (objectNumber == 0L && objectStream != null)
				{
					objectNumber = converter.GetReference((IPdfPrimitive)objectStream).yql;
				}
				return objectNumber;
			}
		}

		/// <summary>
		/// Packed rows ask the object stream's obk for the value matching the stored object number;
		/// other rows return the file offset as stored.
		/// </summary>
		internal long Offset
		{
			get
			{
				if (objectStream != null)
				{
					return objectStream.obk(offset);
				}
				return offset;
			}
		}

		public XrefEntry(long offset, PdfReference reference)
		{
			if (reference == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 2));
			}
			this.offset = offset;
			Generation = reference.yqm;
			objectNumber = reference.yql;
			Type = CrossReferenceTable.ObjectType.Normal;
		}

		public XrefEntry(long offset, PdfReference reference, bool free) : this(offset, reference)
		{
			if (reference == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 18));
			}
			Type = (free ? CrossReferenceTable.ObjectType.Free : CrossReferenceTable.ObjectType.Normal);
		}

		/// <summary>
		/// The generation is left at 0, and the object number is resolved lazily through
		/// ObjectNumber.
		/// </summary>
		public XrefEntry(PdfObjectConverter converter, ObjectStream objectStream, PdfReference reference)
		{
			this.converter = converter;
			this.objectStream = objectStream;
			offset = reference.yql;
			Type = CrossReferenceTable.ObjectType.Packed;
		}
	}

	/// <summary>
	/// Pairs an object stream with its reference, which may stay null until the stream is numbered.
	/// </summary>
	internal class PendingObject
	{
		public PdfReference Reference;
		public ObjectStream Stream;

		public PendingObject(PdfReference reference, ObjectStream stream)
		{
			Reference = reference;
			Stream = stream;
		}
	}
}
