/*
 * Writes a PDF document's objects to a stream and ends it with cross-reference data, either a text
 * table followed by a trailer or a compressed cross-reference stream. SaveDocument drives each
 * save: it writes the header, registers objects referenced from the trailer dictionary, lets
 * WriteObjects number and write the objects, writes the filled object streams, then adds
 * cross-reference data and startxref. Each written object adds an entry to crossReferenceEntries
 * keyed by object number, and GetSubsectionLength groups consecutive numbers into subsections.
 * ResolveObject loads objects through the ObjectParser, registers them in the document's object
 * table and decrypts them when the document was encrypted. While renumberObjects is set,
 * references are remapped to freshly allocated numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Text;
using System.Globalization;

using LanvoDex;
using LanvoDex.IO;
using LanvoDex.Security;
using LanvoDex.Exceptions;

internal class PdfDocumentWriter : IDisposable
{
	#region Fields

	private ObjectParser parser;
	private PdfDictionary trailer;
	private Stream stream;
	/// <summary>
	/// Filled lazily by GetObjectCount from the trailer's Size; zero means "not yet computed",
	/// which is why SetObjectCount refuses zero.
	/// </summary>
	private int objectCount;
	/// <summary>
	/// Next number handed out while renumbering; set by the renumbering constructor or by
	/// ResetObjectCounter.
	/// </summary>
	private int nextObjectNumber;
	private bool disposed;
	/// <summary>
	/// When true, GetOrCreateReference maps every reference to a fresh number and WriteObjects
	/// writes every table item, not only modified ones.
	/// </summary>
	private bool renumberObjects;
	private PdfDocumentBase document;
	/// <summary>
	/// Largest value that goes in the third column of a cross-reference stream; packed entries feed
	/// the object stream's item count here, not a generation, and CreateCrossReferenceStream
	/// derives widths[2] from it.
	/// </summary>
	private long maxGeneration;
	/// <summary>
	/// Object stream that packable objects are currently added to; cleared once it holds 100
	/// objects, so the next packable object starts a new one.
	/// </summary>
	private ObjectStreamBuilder currentObjectStream;
	private PdfObjectTable objectTable;
	private PdfDictionary rootDictionary;
	private IVisibility catalog;
	private bool isSaving;
	/// <summary>
	/// Maps source references to renumbered ones; reset at the start of each save so numbering does
	/// not leak between saves.
	/// </summary>
	private Dictionary<PdfReference2, PdfReference2> referenceMap;
	private Dictionary<IVisibility, object> objectCache;
	/// <summary>
	/// One entry per object number; a later entry for the same number replaces the earlier one.
	/// </summary>
	private Dictionary<long, PdfDocumentWriter.CrossReferenceEntry> crossReferenceEntries = new Dictionary<long, PdfDocumentWriter.CrossReferenceEntry>();
	private List<PdfDocumentWriter.ObjectStreamEntry> objectStreams;
	/// <summary>
	/// References whose objects are being resolved, innermost on top; DecryptObject keys decryption
	/// on the top reference's object number.
	/// </summary>
	private Stack<PdfReference2> referenceStack = new Stack<PdfReference2>();

	[SpecialName]
	internal bool GetIsSaving()
	{
		return isSaving;
	}

	[SpecialName]
	internal void SetIsSaving(bool value)
	{
		isSaving = value;
	}
	#endregion
	#region Properties
	/// <summary>
	/// Resolves the parser's trailer object on first use and caches it; stays null when there is no
	/// parser.
	/// </summary>
	[SpecialName]
	public PdfDictionary Trailer()
	{
		if (parser != null && trailer == null)
		{
			trailer = Dereference(parser.GetTrailerObject()) as PdfDictionary;
		}
		return trailer;
	}

	[SpecialName]
	internal Stream ParserStream()
	{
		return parser.GetStream();
	}

	/// <summary>
	/// Returns the current count and bumps it by one. A count of zero is first raised to 1, so
	/// number 0, which SaveDocument writes as the free entry, is never handed out. Example with no
	/// parser: count 0 becomes 1, 1 is returned, count becomes 2.
	/// </summary>
	[SpecialName]
	internal int AllocateObjectNumber()
	{
		if (GetObjectCount() == 0)
		{
			SetObjectCount(GetObjectCount() + 1);
		}
		int result;
		SetObjectCount((result = GetObjectCount()) + 1);
		return result;
	}

	[SpecialName]
	internal ObjectParser Parser()
	{
		return parser;
	}

	/// <summary>
	/// Computes the count from the trailer's Size when the cached value is zero, then raises it
	/// past the parser's last object number. Example: Size 10 with last object number 12 gives 13.
	/// With no parser and no Size the result stays 0 and is recomputed on every call.
	/// </summary>
	[SpecialName]
	internal int GetObjectCount()
	{
		if (objectCount == 0)
		{
			IVisibility size = null;
			if (parser != null)
			{
				size = parser.GetTrailerDictionary().GetValue("Size");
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
			objectCount = number.GetIntValue();
			if (parser != null && objectCount <= parser.GetLastObjectNumber())
			{
				objectCount = (int)parser.GetLastObjectNumber() + 1;
			}
		}
		return objectCount;
	}

	/// <summary>
	/// Zero is reserved as the "not computed" marker used by GetObjectCount.
	/// </summary>
	[SpecialName]
	internal void SetObjectCount(int value)
	{
		if (value == 0)
		{
			throw new ArgumentException("Size could not be zero.", "value");
		}
		objectCount = value;
	}

	[SpecialName]
	internal PdfDocumentBase GetDocument()
	{
		return document;
	}

	/// <summary>
	/// Keeps objectTable pointing at the new document's object table.
	/// </summary>
	[SpecialName]
	internal void SetDocument(PdfDocumentBase value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("insertDocument");
		}
		document = value;
		objectTable = document.PdfObjects;
	}

	[SpecialName]
	internal PdfObjectTable GetObjectTable()
	{
		return objectTable;
	}

	/// <summary>
	/// Returns the parser's trailer dictionary, or with no parser a new PdfStream made once and
	/// cached; any Type key is removed on every call. This dictionary is what WriteTrailer writes
	/// and what CreateCrossReferenceStream starts from.
	/// </summary>
	[SpecialName]
	internal PdfDictionary GetCatalog()
	{
		if (this.catalog == null)
		{
			catalog = ((parser == null) ? new PdfStream() : parser.GetTrailerDictionary());
		}
		if ((catalog as PdfDictionary).ContainsKey("Type"))
		{
			(catalog as PdfDictionary).Remove(new PdfName("Type"));
		}
		return this.catalog as PdfDictionary;
	}

	[SpecialName]
	internal PdfSecurityHandler GetSecurityInfo()
	{
		return parser.GetSecurity();
	}

	[SpecialName]
	internal void SetSecurityInfo(PdfSecurityHandler value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		parser.SetSecurity(value.GetEncryptionInfo());
	}

	[SpecialName]
	private PdfObjectTable GetDocumentObjects()
	{
		return document.PdfObjects;
	}

	/// <summary>
	/// Resolves the Root entry of GetCatalog once and caches it; isSaving is true only during that
	/// first lookup. The renumbering constructor presets rootDictionary, so no lookup happens
	/// there.
	/// </summary>
	[SpecialName]
	internal PdfDictionary GetOrCreateTrailer()
	{
		if (rootDictionary == null)
		{
			isSaving = true;
			rootDictionary = (Dereference(GetCatalog().GetValue("Root")) as PdfDictionary);
		}
		isSaving = false;
		return rootDictionary;
	}

	[SpecialName]
	internal Dictionary<IVisibility, object> GetObjectCache()
	{
		if (objectCache == null)
		{
			objectCache = new Dictionary<IVisibility, object>();
		}
		return objectCache;
	}

	[SpecialName]
	internal void SetObjectCache(Dictionary<IVisibility, object> value)
	{
		objectCache = value;
	}
	#endregion

	/// <summary>
	/// The parser is built over the same stream and given this writer, so parsed objects can come
	/// back through ResolveObject.
	/// </summary>
	public PdfDocumentWriter(Stream stream, PdfDocumentBase document)
	{
		this.document = document;
		objectTable = this.document.PdfObjects;
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		this.stream = stream;
		parser = new ObjectParser(stream, this);
	}

	/// <summary>
	/// Leaves parser null; members that dereference parser, such as ParserStream, GetSecurityInfo
	/// and ResetObjectCounter, need one of the other setups.
	/// </summary>
	public PdfDocumentWriter()
	{
	}

	/// <summary>
	/// Starts in renumbering mode: new references begin at nextNumber and the root dictionary is
	/// preset.
	/// </summary>
	internal PdfDocumentWriter(int nextNumber, PdfDictionary root) : this()
	{
		nextObjectNumber = nextNumber;
		renumberObjects = true;
		rootDictionary = root;
	}

	/// <summary>
	/// Release ignores its argument, so finalization performs the same cleanup as Dispose.
	/// </summary>
	~PdfDocumentWriter()
	{
		Release(false);
	}

	/// <summary>
	/// Resolves one level of PdfReference only; PdfReference2 values pass through unchanged and
	/// need ResolveObject.
	/// </summary>
	public static IVisibility Dereference(IVisibility obj)
	{
		PdfReference reference = obj as PdfReference;
		if (reference != null)
		{
			obj = reference.GetObject();
		}
		return obj;
	}

	/// <summary>
	/// A PdfReference is resolved directly. A PdfReference2 is parsed by the parser, with its
	/// reference pushed so decryption can use its object number, and a page dictionary may be
	/// swapped for its page element. The result is added to the object table, or, when the table
	/// already holds that reference, the table's object is returned instead, so one reference keeps
	/// one instance.
	/// </summary>
	public IVisibility ResolveObject(IVisibility obj)
	{
		IVisibility result = obj;
		if (obj is PdfReference)
		{
			result = ((PdfReference)obj).GetObject();
		}
		else if (obj is PdfReference2)
		{
			PdfReference2 reference = obj as PdfReference2;
			referenceStack.Push(obj as PdfReference2);
			IVisibility parsed = parser.ParseObject(obj);
			parsed = ConvertPageWidget(parsed);
			PdfObjectTable pdfObjects = GetObjectTable();
			if (parsed != null && !pdfObjects.Contains(parsed))
			{
				if (!pdfObjects.Contains(reference))
				{
					pdfObjects.Add(parsed, reference);
				}
				else
				{
					int index = pdfObjects.IndexOf(reference);
					parsed = pdfObjects.GetObject(index);
				}
			}
			result = parsed;
			// Contained values are decrypted first; the resolved object itself is handled by the
			// DecryptObject call below.
			if (GetDocument().WasEncrypted)
			{
				DecryptRecursive(result);
			}
		}
		if (GetDocument().WasEncrypted)
		{
			DecryptObject(result as IPdfWritable);
		}
		// The pop comes after decryption so DecryptObject still sees this reference on top; only
		// PdfReference2 was pushed, so only it is popped.
		if (obj is PdfReference2)
		{
			referenceStack.Pop();
		}
		return result;
	}

	/// <summary>
	/// Does nothing unless the document was encrypted, the object is writable and not yet
	/// decrypted. It also needs a reference on the stack and a security handler; it then calls
	/// Encrypt with the handler and the top reference's object number.
	/// </summary>
	private void DecryptObject(IPdfWritable obj)
	{
		if (!GetDocument().WasEncrypted || obj == null || obj.IsDecrypted())
		{
			return;
		}
		if (referenceStack.Count > 0 && GetSecurityInfo() != null)
		{
			PdfSecurityHandler security = GetSecurityInfo();
			long number = referenceStack.Peek().ObjectNumber;
			obj.Encrypt(security, number);
		}
	}

	/// <summary>
	/// Unprocessed dictionaries recurse into every value and then transform themselves, skipping
	/// the P key when Type is Sig or Page. Arrays recurse into their items but are not transformed
	/// themselves. Strings already decoded are left alone; any other writable value is passed to
	/// DecryptObject.
	/// </summary>
	private void DecryptRecursive(IVisibility obj)
	{
		PdfDictionary dictionary = obj as PdfDictionary;
		PdfArray array = obj as PdfArray;
		if (dictionary != null && !dictionary.IsProcessed())
		{
			bool skipKey = false;
			if (dictionary.GetValue("Type") is PdfName && (dictionary.GetValue("Type") as PdfName).GetEncodedValue() == "Sig")
			{
				skipKey = true;
			}
			else if (dictionary.GetValue("Type") is PdfName && (dictionary.GetValue("Type") as PdfName).GetEncodedValue() == "Page")
			{
				skipKey = true;
			}
			foreach (KeyValuePair<PdfName, IVisibility> keyValuePair in dictionary.GetItems())
			{
				if (keyValuePair.Key.GetEncodedValue() == "P" && skipKey)
				{
					continue;
				}
				DecryptRecursive(keyValuePair.Value);
			}
			this.DecryptObject(dictionary as IPdfWritable);
			return;
		}
		if (array != null)
		{
			foreach (IVisibility item in array)
			{
				DecryptRecursive(item);
			}
			return;
		}
		if (obj is PdfStringObject && (obj as PdfStringObject).IsDecoded)
		{
			return;
		}
		this.DecryptObject(obj as IPdfWritable);
	}

	public byte[] GetObjectBytes(IVisibility obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException("obj");
		}
		return parser.GetObjectBytes(obj);
	}

	/// <summary>
	/// Records an in-use entry at a byte offset and widens maxGeneration if this generation is
	/// larger.
	/// </summary>
	public void AddEntry(long offset, PdfReference2 reference)
	{
		if (reference == null)
		{
			throw new ArgumentNullException("pKey");
		}
		this.crossReferenceEntries[reference.ObjectNumber] = new PdfDocumentWriter.CrossReferenceEntry(offset, reference);
		this.maxGeneration = Math.Max(this.maxGeneration, (long)reference.Generation);
	}

	/// <summary>
	/// Records a packed entry; maxGeneration takes the object stream's GetItemCount so the third
	/// column of the cross-reference stream is wide enough for it.
	/// </summary>
	public void AddObjectStreamEntry(ObjectStreamBuilder objectStream, PdfReference2 reference)
	{
		this.crossReferenceEntries[reference.ObjectNumber] = new PdfDocumentWriter.CrossReferenceEntry(this, objectStream, reference);
		this.maxGeneration = Math.Max(this.maxGeneration, (long)objectStream.GetItemCount());
	}

	public void AddEntryWithType(long offset, PdfReference2 reference, bool isFree)
	{
		if (reference == null)
		{
			throw new ArgumentNullException("pKey");
		}
		this.crossReferenceEntries[reference.ObjectNumber] = new PdfDocumentWriter.CrossReferenceEntry(offset, reference, isFree);
		this.maxGeneration = Math.Max(this.maxGeneration, (long)reference.Generation);
	}

	/// <summary>
	/// The state cleared below belongs to one save; keeping it would mix entries and object streams
	/// from an earlier save into this one.
	/// </summary>
	public void SaveDocument(PdfStreamWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		// When updating incrementally and the trailer already has Root, the header is written only
		// when that previous Root dictionary has no Type key; in every other case it is written.
		if (trailer != null && trailer.ContainsKey("Root") && GetDocument().FileStructure.IncrementalUpdate)
		{
			PdfDictionary previous = null;
			if (trailer.GetValue("Root") is PdfDictionary)
			{
				previous = trailer.GetValue("Root") as PdfDictionary;
			}
			else if (trailer.GetValue("Root") is PdfReference)
			{
				previous = (trailer.GetValue("Root") as PdfReference).GetObject() as PdfDictionary;
			}
			if (!previous.ContainsKey("Type"))
			{
				this.WriteHeader(writer);
			}
		}
		else
		{
			this.WriteHeader(writer);
		}
		bool enabled = false;
		PdfSecurity security = this.document.Security;
		referenceMap = null;
		if (objectStreams != null)
		{
			objectStreams.Clear();
		}
		currentObjectStream = null;
		if (crossReferenceEntries != null)
		{
			crossReferenceEntries.Clear();
		}
		this.RegisterTrailerReferences();
		// For a new document using a table whose security is enabled with empty user passwords,
		// security.Enabled is set false before WriteObjects, with the old value kept in enabled.
		if (document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable && security != null && security.Enabled && document is PdfNewDocument && security.UserPassword.Length == 0 && security.Encryptor.GetUserPassword().Length == 0)
		{
			enabled = security.Enabled;
			security.Enabled = false;
		}
		WriteObjects(writer);
		if (document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable && security != null && security.Enabled && document is PdfNewDocument && security.UserPassword.Length == 0 && security.Encryptor.GetUserPassword().Length == 0)
		{
			security.Enabled = enabled;
		}
		// Writing object streams and a cross-reference stream allocates more numbers; the count
		// taken here is restored at the end so the next save starts from it.
		int count = GetObjectCount();
		WriteObjectStreams(writer);
		// Moving to the end makes startOffset the first byte after everything written so far.
		if (writer.GetBaseStream().CanSeek)
		{
			writer.SetPosition(writer.Length());
		}
		long startOffset = writer.GetPosition();
		// Object 0 is the free entry with generation -1; FormatEntry casts the generation to
		// ushort, so a table shows it as 65535.
		this.AddEntryWithType(0L, new PdfReference2(0L, -1), true);
		long previousOffset;
		// The previous cross-reference offset comes from the parser's startxref; with no parser or
		// while renumbering it is 0, and a zero value adds no Prev or Index link later.
		if (parser == null)
		{
			previousOffset = 0L;
		}
		else
		{
			previousOffset = parser.GetStartXref();
		}
		if (renumberObjects)
		{
			previousOffset = 0L;
		}
		// The stream's own entry is added inside CreateCrossReferenceStream before its data is
		// built, so the stream lists itself.
		if (this.UsesCrossReferenceStream(writer.GetDocument()))
		{
			PdfReference2 streamReference;
			PdfStream crossReferenceStream = this.CreateCrossReferenceStream(previousOffset, startOffset, out streamReference);
			crossReferenceStream.Compress();
			this.WriteIndirectObject(crossReferenceStream, streamReference, writer);
		}
		else
		{
			writer.WriteString("xref");
			writer.WriteString("Empty Line");
			WriteCrossReferenceTable(writer);
			this.WriteTrailer(writer, (long)GetObjectCount(), previousOffset);
		}
		this.WriteStartXref(writer, startOffset);
		this.SetObjectCount(count);
		// Clears the visible flag on every table object once the save is complete.
		for (int i = 0; i < GetDocumentObjects().GetCount(); i++)
		{
			PdfObjectTable.PdfObjectTableItem item = GetDocumentObjects().GetItem(i);
			item.GetObject().SetIsVisible(false);
		}
	}

	internal PdfReference2 GetOrCreateReference(IVisibility obj)
	{
		bool isNew;
		return this.GetOrCreateReference(obj, out isNew);
	}

	/// <summary>
	/// Resolves obj to a reference, creating and registering one when needed; isNew reports whether
	/// a number was allocated or renumbering is on.
	/// </summary>
	internal PdfReference2 GetOrCreateReference(IVisibility obj, out bool isNew)
	{
		bool created = false;
		// Object streams keep their reference in their ObjectStreamEntry and never count as new.
		if (obj is ObjectStreamBuilder)
		{
			PdfReference2 streamReference = this.GetObjectStreamReference(obj as ObjectStreamBuilder);
			isNew = created;
			return streamReference;
		}
		if (obj is PdfReference)
		{
			obj = (obj as PdfReference).GetObject();
			if (document is PdfNewDocument)
			{
				obj.SetIsVisible(true);
			}
		}
		// Action collections are numbered through their underlying element.
		if (obj is IActionCollection)
		{
			obj = (obj as IActionCollection).GetElement();
		}
		PdfReference2 reference = null;
		bool found;
		// Invisible objects are looked up by identity. Visible ones treat their object number as a
		// 1-based table position: object number 5 checks item 4 and takes its reference when that
		// item matches, otherwise they fall back to identity lookup.
		if (!obj.IsVisible())
		{
			reference = GetDocument().PdfObjects.GetReference(obj, out found);
		}
		else if (objectTable.GetCount() > 0 && obj.GetObjectNumber() > 0 && objectTable.GetCount() > obj.GetObjectNumber() - 1)
		{
			if (objectTable.GetItem(obj.GetObjectNumber() - 1).Equals(obj))
			{
				reference = GetDocument().PdfObjects.GetReference(obj.GetObjectNumber() - 1);
			}
			else
			{
				reference = GetDocument().PdfObjects.GetReference(obj, out found);
			}
		}
		bool needsAdding;
		if (reference == null)
		{
			needsAdding = false;
		}
		else
		{
			needsAdding = obj.GetStatus() != PrimitiveStatus.Referenced;
		}
		bool registered;
		// While renumbering, an object without a reference first gets nextObjectNumber (or the
		// table count), never below 1, and is registered. Then every reference goes through
		// MapReference, so the written number comes from AllocateObjectNumber.
		if (renumberObjects)
		{
			if (reference == null)
			{
				long number;
				if (nextObjectNumber > 0)
				{
					number = nextObjectNumber++;
				}
				else
				{
					number = GetDocument().PdfObjects.GetCount();
				}
				if (number <= 0L)
				{
					number = 1L;
					nextObjectNumber = 2;
				}
				reference = new PdfReference2(number, 0);
				if (needsAdding)
				{
					GetDocument().PdfObjects.Add(obj, reference);
				}
				else
				{
					GetDocument().PdfObjects.Register(obj, reference, out registered);
				}
			}
			reference = this.MapReference(reference);
		}
		// Outside renumbering, an unknown object gets the next allocated number, is registered
		// under it, has it stamped on the object, and its status reset to None.
		if (reference == null)
		{
			reference = new PdfReference2((long)AllocateObjectNumber(), 0);
			if (needsAdding)
			{
				GetDocument().PdfObjects.Add(obj);
				GetDocument().PdfObjects.Register(obj, reference, out registered);
			}
			else
			{
				GetDocument().PdfObjects.Register(obj, reference, out registered);
			}
			obj.SetObjectNumber((int)reference.ObjectNumber);
			obj.SetStatus(PrimitiveStatus.None);
			created = true;
		}
		isNew = created || renumberObjects;
		return reference;
	}

	/// <summary>
	/// Drops Prev and XRefStm from the parser trailer; CreateCrossReferenceStream would otherwise
	/// copy them into the output. Numbering continues from the old count, and objectCount is zeroed
	/// so GetObjectCount recomputes it.
	/// </summary>
	internal void ResetObjectCounter()
	{
		parser.GetTrailerDictionary().Remove("Prev");
		parser.GetTrailerDictionary().Remove("XRefStm");
		if (objectCount > 0)
		{
			nextObjectNumber = objectCount;
		}
		objectCount = 0;
		renumberObjects = true;
	}

	/// <summary>
	/// Adds every indirect value of the trailer dictionary, such as Root, to the object table if
	/// missing, so WriteObjects writes it.
	/// </summary>
	private void RegisterTrailerReferences()
	{
		foreach (IVisibility item in GetCatalog().GetValues())
		{
			PdfReference reference = item as PdfReference;
			if (reference != null && !GetDocument().PdfObjects.Contains(reference.GetObject()))
			{
				GetDocument().PdfObjects.Add(reference.GetObject());
			}
		}
	}

	/// <summary>
	/// A dictionary whose Type, as a name or string, is Page and that has no Kids is replaced by
	/// the element of the matching page from the file document's page collection. The object table
	/// slot holding the dictionary is replaced as well. Page widgets, new pages and dictionaries
	/// without Type are returned unchanged.
	/// </summary>
	private IVisibility ConvertPageWidget(IVisibility obj)
	{
		if (obj is PdfPageWidget)
		{
			return obj;
		}
		PdfDictionary dictionary = obj as PdfDictionary;
		if (dictionary == null || obj is PdfNewPage || !dictionary.ContainsKey("Type"))
		{
			return obj;
		}
		IVisibility value = dictionary.GetValue("Type");
		IVisibility resolved = ResolveObject(value);
		string text = string.Empty;
		if (resolved is PdfName)
		{
			text = (resolved as PdfName).GetEncodedValue();
		}
		else if (resolved is PdfStringObject)
		{
			text = (resolved as PdfStringObject).Value;
		}
		if (text == "Page" && !dictionary.ContainsKey("Kids"))
		{
			PdfPageBase page = (GetDocument() as PdfFileDocument).Pages.GetPage(dictionary);
			obj = ((IActionCollection)page).GetElement();
			PdfObjectTable pdfObjects = GetDocument().PdfObjects;
			int index = pdfObjects.IndexOf(dictionary);
			if (index >= 0)
			{
				pdfObjects.SetObject(index, obj);
			}
		}
		return obj;
	}

	/// <summary>
	/// Starts from GetCatalog when it is a parsed stream and drops its Filter and DecodeParms,
	/// since the data is rebuilt and compressed again by the caller. The stream's number is
	/// allocated and its entry added first, so Size and Index cover it.
	/// </summary>
	private PdfStream CreateCrossReferenceStream(long previousOffset, long startOffset, out PdfReference2 reference)
	{
		PdfStream crossReferenceStream = GetCatalog() as PdfStream;
		if (crossReferenceStream != null)
		{
			crossReferenceStream.Remove("Filter");
			crossReferenceStream.Remove("DecodeParms");
		}
		else
		{
			crossReferenceStream = new PdfStream();
		}
		PdfArray index = new PdfArray();
		reference = new PdfReference2((long)AllocateObjectNumber(), 0);
		this.AddEntry(startOffset, reference);
		long start = 0L;
		long count;
		// Column widths: a 1-byte type, a second field sized for the larger of startOffset and the
		// object count, and a third sized for maxGeneration. Example: startOffset 70000 needs 3
		// bytes and count 40 needs 1, so widths[1] becomes 3.
		int[] widths = new int[]
		{
			1,
			8,
			1
		};
		widths[1] = Math.Max(this.GetByteCount((ulong)startOffset), this.GetByteCount((ulong)GetObjectCount()));
		widths[2] = this.GetByteCount((ulong)this.maxGeneration);
		using (MemoryStream memoryStream = new MemoryStream(100))
		{
			BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
			// Each run of consecutive numbers adds a start and count pair to Index. Example:
			// entries 0 to 5 and 9 to 10 give Index [0 6 9 2].
			while ((count = this.GetSubsectionLength(ref start)) > 0L)
			{
				index.Add(new PdfNumber(start));
				index.Add(new PdfNumber(count));
				this.WriteCrossReferenceSection(binaryWriter, start, count, widths);
				start += count;
			}
			binaryWriter.Flush();
			crossReferenceStream.SetData(memoryStream.ToArray());
		}
		crossReferenceStream.SetProperty("Index", index);
		crossReferenceStream.SetProperty("Size", new PdfNumber(GetObjectCount()));
		if (previousOffset != 0L)
		{
			crossReferenceStream.SetProperty("Prev", new PdfNumber(previousOffset));
		}
		crossReferenceStream.SetProperty("Type", new PdfName("XRef"));
		crossReferenceStream.SetProperty("W", new PdfArray(widths));
		// Copies the remaining parser trailer keys that are not already set, except Length and
		// DecodeParms, which belong to the old stream's data.
		if (parser != null)
		{
			PdfDictionary parserTrailer = parser.GetTrailerDictionary();
			foreach (PdfName key in parserTrailer.GetKeys())
			{
				if (crossReferenceStream.ContainsKey(key))
				{
					continue;
				}
				if (key.GetEncodedValue() != "Length" && key.GetEncodedValue() != "DecodeParms")
				{
					crossReferenceStream.SetProperty(key, parserTrailer.GetValue(key));
				}
			}
		}
		this.NormalizeIds(crossReferenceStream);
		crossReferenceStream.SetEncrypt(false);
		return crossReferenceStream;
	}

	/// <summary>
	/// Returns how many bytes a cross-reference field needs. The thresholds are inclusive, so 254
	/// gives 1 byte while 255 gives 2, 65535 gives 3, 16777215 gives 4, and 4294967295 or more
	/// gives 8.
	/// </summary>
	private int GetByteCount(ulong value)
	{
		int result;
		if (value >= 4294967295UL)
		{
			result = 8;
		}
		else if (value >= 65535UL)
		{
			if (value >= 16777215UL)
			{
				result = 4;
			}
			else
			{
				result = 3;
			}
		}
		else if (value >= 255UL)
		{
			result = 2;
		}
		else
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Writes one binary row per number from start to start+count-1: the type byte and two fields.
	/// Free rows carry the entry's object number and generation, normal rows the byte offset and
	/// generation, and packed rows the object stream's number and the object's index inside it.
	/// GetSubsectionLength only returns runs whose keys all exist.
	/// </summary>
	private void WriteCrossReferenceSection(BinaryWriter writer, long start, long count, int[] widths)
	{
		for (long num = start; num < start + count; num += 1L)
		{
			PdfDocumentWriter.CrossReferenceEntry entry = this.crossReferenceEntries[num];
			writer.Write((byte)entry.Type);
			switch (entry.Type)
			{
				case ObjectParser.ObjectType.Free:
					this.WriteField(writer, entry.ResolveObjectNumber(), widths[1]);
					this.WriteField(writer, (long)entry.Generation, widths[2]);
					break;
				case ObjectParser.ObjectType.Normal:
					this.WriteField(writer, entry.GetOffset(), widths[1]);
					this.WriteField(writer, (long)entry.Generation, widths[2]);
					break;
				case ObjectParser.ObjectType.Packed:
					this.WriteField(writer, entry.ResolveObjectNumber(), widths[1]);
					this.WriteField(writer, entry.GetOffset(), widths[2]);
					break;
				default:
					throw new PdfDocumentException("Invalid cross reference information.");
			}
		}
	}

	/// <summary>
	/// Writes the lowest size bytes of value, most significant first, and drops any higher bytes.
	/// Example: 0x012345 with size 3 writes 01 23 45; size 0 writes nothing.
	/// </summary>
	private void WriteField(BinaryWriter writer, long value, int size)
	{
		int num = size - 1;
		bool flag;
		do
		{
			if (num < 0)
			{
				break;
			}
			byte fieldByte = (byte)(value >> (num << 3) & 255L);
			writer.Write(fieldByte);
			num--;
			flag = true;
		}
		while (flag);
	}

	/// <summary>
	/// The trailer dictionary is kept unencrypted. When security is on, the root dictionary, or a
	/// new registered dictionary when there is none, is handed to security.Initialize. Encrypt then
	/// points at the encryption dictionary and ID at a reference to that dictionary.
	/// </summary>
	private void SetupEncryption()
	{
		PdfDictionary obj = null;
		PdfSecurity security = this.document.Security;
		this.GetCatalog().SetEncrypt(false);
		if (!security.Enabled)
		{
			return;
		}
		obj = GetOrCreateTrailer();
		if (obj == null)
		{
			obj = new PdfDictionary();
			obj.SetEncrypt(false);
			this.document.PdfObjects.Add(obj);
			PdfReference o = new PdfReference(obj);
			this.GetCatalog().SetProperty("ID", o);
		}
		security.Initialize(obj);
		this.GetCatalog().SetProperty("Encrypt", security.GetEncryptionDictionary());
		this.GetCatalog().SetProperty("ID", new PdfReference(obj));
	}

	private void WriteObjects(PdfStreamWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		PdfObjectTable objects = GetDocumentObjects();
		// Renumbering restarts the count at 1 and forgets earlier mappings, so numbers are handed
		// out from 1 for this save.
		if (renumberObjects)
		{
			this.SetObjectCount(1);
			referenceMap = null;
		}
		SetupEncryption();
		// New section pages not already in the page cache get a MediaBox and CropBox of [0 0 width
		// height] if missing; a 612 by 792 page gets [0 0 612 792]. They are then given the Parent
		// of the first kid of Root's Kids and appended to that array, so Root must have a Kids
		// array with at least one entry.
		if (Trailer() != null && this.GetDocument().Sections != null && this.GetDocument().Sections.Owner != null)
		{
			List<PdfDictionary> list = new List<PdfDictionary>();
			if (this.GetDocument().Sections.Count > 0)
			{
				for (int i = 0; i < this.GetDocument().Sections.Count; i++)
				{
					PdfSection pdfSection = this.GetDocument().Sections[i];
					for (int j = 0; j < pdfSection.NewPages.Count; j++)
					{
						PdfNewPage pdfNewPage = pdfSection.NewPages[j];
						if (this.GetDocument().Pages.PageCache.ContainsValue(pdfNewPage))
						{
							continue;
						}
						PdfDictionary pageDictionary = pdfNewPage.Dictionary;
						if (!pageDictionary.ContainsKey("MediaBox"))
						{
							PdfArray mediaBox = new PdfArray();
							mediaBox.Add(new PdfNumber(0));
							mediaBox.Add(new PdfNumber(0));
							mediaBox.Add(new PdfNumber(pdfNewPage.Size.Width));
							mediaBox.Add(new PdfNumber(pdfNewPage.Size.Height));
							pageDictionary.SetItem("MediaBox", mediaBox);
						}
						if (!pageDictionary.ContainsKey("CropBox"))
						{
							PdfArray cropBox = new PdfArray();
							cropBox.Add(new PdfNumber(0));
							cropBox.Add(new PdfNumber(0));
							cropBox.Add(new PdfNumber(pdfNewPage.Size.Width));
							cropBox.Add(new PdfNumber(pdfNewPage.Size.Height));
							pageDictionary.SetItem("CropBox", cropBox);
						}
						list.Add(pageDictionary);
					}
				}
				IVisibility value = null;
				IVisibility root = Trailer().GetValue("Root");
				if (root is PdfReference)
				{
					root = (root as PdfReference).GetObject();
				}
				PdfDictionary rootNode = root as PdfDictionary;
				value = rootNode.GetValue("Kids");
				if (value is PdfReference)
				{
					value = (value as PdfReference).GetObject();
				}
				PdfArray kids = value as PdfArray;
				value = kids.GetItem(0);
				if (value is PdfReference)
				{
					value = (value as PdfReference).GetObject();
				}
				PdfDictionary firstPage = value as PdfDictionary;
				value = firstPage.GetValue("Parent");
				for (int k = 0; k < list.Count; k++)
				{
					list[k].SetItem("Parent", value);
					kids.Add(list[k]);
				}
				rootNode.SetProperty("Kids", kids);
				Trailer().SetProperty("Root", rootNode);
			}
		}
		// When a file document with a page tree has a flattened form, the AcroForm key is removed
		// from every dictionary written below.
		bool removeForm = false;
		if (this.GetDocument() is PdfFileDocument && (this.GetDocument() as PdfFileDocument).GetPageTreeRoot() != null && this.GetDocument().Form != null && this.GetDocument().Form.IsFlatten)
		{
			removeForm = true;
		}
		for (int t = 0; t < objects.GetCount(); t++)
		{
			PdfObjectTable.PdfObjectTableItem item = objects.GetItem(t);
			// Without renumbering only modified items are written; with renumbering every item is.
			if (!item.IsModified() && !renumberObjects)
			{
				continue;
			}
			IVisibility obj = item.GetObject();
			if (removeForm && obj is PdfDictionary && (obj as PdfDictionary).ContainsKey("AcroForm"))
			{
				(obj as PdfDictionary).Remove("AcroForm");
			}
			if (this.GetDocument() is PdfNewDocument)
			{
				obj.SetIsVisible(true);
			}
			// Under PDF/A-1a conformance the form is flattened and the acro form's Metadata is set
			// to a reference to the flattener's result.
			if (obj is PdfAcroForm && PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1A)
			{
				PdfFormFlattener flattener = new PdfFormFlattener(this.document);
				flattener.Flatten();
				(obj as PdfAcroForm).SetProperty("Metadata", new PdfReference(flattener.GetResult()));
			}
			// The trailer dictionary is not written as an object; WriteTrailer or the
			// cross-reference stream handles it.
			if (obj == this.GetCatalog())
			{
				continue;
			}
			// In an incremental update whose previous Root exists, an acro form is written only
			// when that Root has no AcroForm key.
			if (obj is PdfAcroForm && trailer != null && trailer.ContainsKey("Root") && this.GetDocument().FileStructure.IncrementalUpdate)
			{
				PdfDictionary previous = null;
				if (trailer.GetValue("Root") is PdfDictionary)
				{
					previous = trailer.GetValue("Root") as PdfDictionary;
				}
				else if (trailer.GetValue("Root") is PdfReference)
				{
					previous = (trailer.GetValue("Root") as PdfReference).GetObject() as PdfDictionary;
				}
				if (!previous.ContainsKey("AcroForm"))
				{
					this.WriteObject(obj, writer);
				}
			}
			else
			{
				this.WriteObject(obj, writer);
			}
		}
	}

	/// <summary>
	/// Runs after WriteObjects so every object stream is complete. Its reference may already exist
	/// from GetObjectStreamReference; otherwise one is allocated and stored now, and the entry
	/// records the position where the stream starts.
	/// </summary>
	private void WriteObjectStreams(PdfStreamWriter writer)
	{
		if (this.objectStreams == null)
		{
			return;
		}
		foreach (PdfDocumentWriter.ObjectStreamEntry current in this.objectStreams)
		{
			PdfReference2 reference = current.Reference;
			if (reference == null)
			{
				reference = new PdfReference2((long)AllocateObjectNumber(), 0);
				current.Reference = reference;
			}
			document.CurrentSavingObj = reference;
			AddEntry(writer.GetPosition(), reference);
			WriteIndirectObject(current.Stream, reference, writer);
		}
	}

	/// <summary>
	/// The same key always maps to the same new reference within a save. Example: with the count at
	/// 5, the first lookup of 12 0 R allocates 5 0 R and the count becomes 6; later lookups of 12 0
	/// R return 5 0 R.
	/// </summary>
	private PdfReference2 MapReference(PdfReference2 reference)
	{
		if (reference == null)
		{
			return null;
		}
		if (this.referenceMap == null)
		{
			this.referenceMap = new Dictionary<PdfReference2, PdfReference2>(100);
		}
		PdfReference2 result;
		if (this.referenceMap.ContainsKey(reference))
		{
			result = this.referenceMap[reference];
		}
		else
		{
			result = null;
		}
		if (result == null)
		{
			result = new PdfReference2((long)this.AllocateObjectNumber(), 0);
			this.referenceMap[reference] = result;
		}
		return result;
	}

	/// <summary>
	/// Finds the entry holding this builder and gives it a reference on first request, stored on
	/// the entry so WriteObjectStreams and later calls reuse it.
	/// </summary>
	private PdfReference2 GetObjectStreamReference(ObjectStreamBuilder objectStream)
	{
		PdfDocumentWriter.ObjectStreamEntry entry = null;
		int count = this.objectStreams.Count;
		for (int i = 0; i < count; i++)
		{
			entry = this.objectStreams[i];
			if (entry.Stream == objectStream)
			{
				break;
			}
		}
		PdfReference2 pKey = entry.Reference;
		if (pKey == null)
		{
			pKey = new PdfReference2((long)this.AllocateObjectNumber(), 0);
		}
		entry.Reference = pKey;
		return pKey;
	}

	/// <summary>
	/// Password-less security handlers are not written. An acro form sets the trailer's Root to its
	/// reference: always for non-new documents, only when Root is missing for new ones. Under
	/// restricted conformance levels it also sets Encrypt.
	/// </summary>
	internal void WriteObject(IVisibility obj, PdfStreamWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (obj == null)
		{
			throw new ArgumentNullException("obj");
		}
		if (obj is PdfSecurityHandler && !(obj as PdfSecurityHandler).IsPasswordProtected())
		{
			return;
		}
		PdfReference2 pdfObject = GetOrCreateReference(obj);
		if (obj is PdfAcroForm)
		{
			if (!this.GetCatalog().ContainsKey("Root"))
			{
				this.GetCatalog().SetProperty("Root", pdfObject);
			}
			else if (this.GetCatalog().ContainsKey("Root") && !(this.GetDocument() is PdfNewDocument))
			{
				this.GetCatalog().SetProperty("Root", pdfObject);
			}
			if (BitmapComposer.IsConformanceRestricted(PdfNewDocument.ConformanceLevel) || PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
			{
				PdfSecurity security = this.document.Security;
				this.GetCatalog().SetProperty("Encrypt", security.GetEncryptionDictionary());
			}
		}
		this.document.CurrentSavingObj = pdfObject;
		bool compressible;
		if (obj is PdfDictionary)
		{
			compressible = (obj as PdfDictionary).IsCompressible();
		}
		else
		{
			compressible = true;
		}
		// Only compressible objects other than streams, acro forms and 3D streams may go into an
		// object stream, and only with cross-reference streams and generation 0; everything else
		// is written directly with a normal entry.
		bool packable;
		if (obj is PdfStream || !compressible || obj is PdfAcroForm)
		{
			packable = false;
		}
		else
		{
			packable = !(obj is Pdf3DStream);
		}
		if (packable && this.UsesCrossReferenceStream(writer.GetDocument()) && pdfObject.Generation == 0)
		{
			AddToObjectStream(obj, pdfObject, writer);
			return;
		}
		this.AddEntry(writer.GetPosition(), pdfObject);
		this.WriteIndirectObject(obj, pdfObject, writer);
		// Clears currentObjectStream when the object just written is that stream, so nothing more
		// is added to it.
		if (obj == this.currentObjectStream)
		{
			this.currentObjectStream = null;
		}
	}

	/// <summary>
	/// The entry is recorded before the object is added. Once a stream reaches 100 objects the next
	/// packable object starts a new one; 250 packable objects give streams of 100, 100 and 50.
	/// </summary>
	private void AddToObjectStream(IVisibility obj, PdfReference2 reference, PdfStreamWriter writer)
	{
		if (this.currentObjectStream == null)
		{
			this.currentObjectStream = new ObjectStreamBuilder(this.document);
			RegisterObjectStream(writer);
		}
		this.currentObjectStream.GetObjectCount();
		this.AddObjectStreamEntry(this.currentObjectStream, reference);
		this.currentObjectStream.AddObject(obj, reference);
		if (this.currentObjectStream.GetObjectCount() >= 100)
		{
			this.currentObjectStream = null;
		}
	}

	/// <summary>
	/// New object streams are listed with a null reference, which GetObjectStreamReference or
	/// WriteObjectStreams fills in later.
	/// </summary>
	private void RegisterObjectStream(PdfStreamWriter writer)
	{
		if (this.objectStreams == null)
		{
			this.objectStreams = new List<PdfDocumentWriter.ObjectStreamEntry>(10);
		}
		PdfDocumentWriter.ObjectStreamEntry item = new PdfDocumentWriter.ObjectStreamEntry(null, this.currentObjectStream);
		this.objectStreams.Add(item);
	}

	/// <summary>
	/// Moves to the end of the output when the position differs, then writes the object number and
	/// generation tokens, the object body via WriteTo, and endobj. Names, numbers, direct objects,
	/// arrays, and any object under PDF/A-1b get an extra line before endobj.
	/// </summary>
	private void WriteIndirectObject(IVisibility obj, PdfReference2 reference, PdfStreamWriter writer)
	{
		long length = writer.Length();
		if (writer.GetBaseStream().CanSeek)
		{
			if (writer.GetPosition() != length)
			{
				writer.SetPosition(length);
			}
		}
		long objectNumber = reference.ObjectNumber;
		writer.WriteString(objectNumber.ToString(CultureInfo.InvariantCulture));
		writer.WriteString("obj");
		int generation = reference.Generation;
		writer.WriteString(generation.ToString(CultureInfo.InvariantCulture));
		writer.WriteString("obj");
		writer.WriteString("Empty Line");
		writer.WriteString("Empty Line");
		obj.WriteTo(writer);
		if (obj is PdfName || obj is PdfNumber || obj is PdfDirectObject || obj is PdfArray || this.GetDocument().Conformance == PdfConformanceLevel.Pdf_A1B)
		{
			writer.WriteString("Empty Line");
		}
		writer.WriteString("endobj");
		writer.WriteString("Empty Line");
	}

	/// <summary>
	/// Loops until GetSubsectionLength returns 0; WriteSubsection writes nothing for that final
	/// empty run.
	/// </summary>
	private void WriteCrossReferenceTable(PdfStreamWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		long start = 0L;
		long count = 0L;
		do
		{
			count = this.GetSubsectionLength(ref start);
			this.WriteSubsection(writer, start, count);
			start += count;
		}
		while (count != 0L);
	}

	/// <summary>
	/// Skips numbers without entries, moves start to the first present one, then counts the
	/// consecutive present numbers below size. Example with entries {0,1,2,5,6} and size 7: start 0
	/// gives 3; start 3 moves to 5 and gives 2; start 7 gives 0. Size falls back to the table count
	/// plus one when the count is not positive.
	/// </summary>
	private long GetSubsectionLength(ref long start)
	{
		long count = 0L;
		int size = this.GetObjectCount();
		if (size <= 0)
		{
			size = this.GetDocument().PdfObjects.GetCount() + 1;
		}
		if (start < size)
		{
			long index = start;
			while (index < size && !this.crossReferenceEntries.ContainsKey(index))
			{
				index += 1L;
			}
			start = index;
			while (index < size && this.crossReferenceEntries.ContainsKey(index))
			{
				count += 1L;
				index += 1L;
			}
		}
		return count;
	}

	/// <summary>
	/// Writes a header line with start and count, then one formatted line per entry; runs starting
	/// at or above the object count are not written.
	/// </summary>
	private void WriteSubsection(PdfStreamWriter writer, long start, long count)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("file");
		}
		if (count <= 0L)
		{
			return;
		}
		if (start < (long)this.GetObjectCount())
		{
			writer.WriteString(string.Format("{0} {1} {2}", new object[]
			{
				start,
				count,
				"f "
			}));
			for (long num = start; num < start + count; num += 1L)
			{
				PdfDocumentWriter.CrossReferenceEntry entry = this.crossReferenceEntries[num];
				string text = PdfDocumentWriter.FormatEntry(entry.GetOffset(), (long)entry.Generation, entry.Type == ObjectParser.ObjectType.Free);
				writer.WriteString(text);
			}
		}
	}

	/// <summary>
	/// Builds a zero-padded 10-digit offset, a 5-digit generation cast to ushort, " n " or " f ",
	/// and CRLF. For offset 17 and generation 0 the pieces are 0000000017, 00000 and " n ";
	/// generation -1 becomes 65535.
	/// </summary>
	internal static string FormatEntry(long offset, long generation, bool isFree)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(offset.ToString("0000000000"));
		StringBuilder stringBuilder2 = stringBuilder;
		ushort num = (ushort)generation;
		stringBuilder2.Append(num.ToString("00000"));
		StringBuilder stringBuilder3 = stringBuilder;
		string str;
		if (!isFree)
		{
			str = " n ";
		}
		else
		{
			str = " f ";
		}
		stringBuilder3.Append(str);
		stringBuilder.Append("\r\n");
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Uses GetCatalog as the trailer; a nonzero previous offset is stored under Index, and Size
	/// comes from the objectCount field. A new PdfDictionary built from it is marked not to encrypt
	/// and saved.
	/// </summary>
	private void WriteTrailer(PdfStreamWriter writer, long size, long previousOffset)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("newXrefDict");
		}
		writer.WriteString("xref");
		PdfDictionary trailerDictionary = GetCatalog();
		if (previousOffset != 0L)
		{
			trailerDictionary.SetProperty("Index", new PdfNumber(previousOffset));
		}
		this.NormalizeIds(trailerDictionary);
		trailerDictionary.SetProperty("Size", new PdfNumber(this.objectCount));
		trailerDictionary = new PdfDictionary(trailerDictionary);
		trailerDictionary.SetEncrypt(false);
		trailerDictionary.Save(writer);
	}

	/// <summary>
	/// Forces each string in the ID array to ASCII encoding and normalizes it; a missing ID is
	/// skipped.
	/// </summary>
	private void NormalizeIds(PdfDictionary dictionary)
	{
		PdfArray ids = Dereference(dictionary.GetValue("ID")) as PdfArray;
		if (ids == null)
		{
			return;
		}
		foreach (PdfStringObject id in ids)
		{
			id.Encoding = PdfStringObject.ForceEncoding.ASCII;
			id.Normalize();
		}
	}

	private void WriteStartXref(PdfStreamWriter writer, long startOffset)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteString("startxref");
		writer.WriteString(string.Concat(startOffset.ToString(), "Empty Line"));
		writer.WriteString("%%EOF");
	}

	/// <summary>
	/// Writes the version line followed by a line holding the binary marker bytes.
	/// </summary>
	private void WriteHeader(PdfStreamWriter writer)
	{
		byte[] binaryMarker = new byte[] { 37, 226, 227, 207, 211 };
		writer.WriteString("Empty Line");
		string version = GetVersionString(writer.GetDocument());
		writer.WriteString(version);
		writer.WriteString("Empty Line");
		writer.WriteBytes(binaryMarker);
		writer.WriteString("Empty Line");
	}

	/// <summary>
	/// Appends the integer value of FileStructure.Version to "%PDF-1."; a value of 7 gives
	/// "%PDF-1.7".
	/// </summary>
	private string GetVersionString(PdfDocumentBase pdfDocument)
	{
		if (pdfDocument == null)
		{
			throw new ArgumentNullException("document");
		}
		int version = (int)pdfDocument.FileStructure.Version;
		return "%PDF-1." + version.ToString();
	}

	/// <summary>
	/// With a parser, follows the source file: a trailer that is a PdfStream means cross-reference
	/// streams. Without one, the FileStructure setting decides.
	/// </summary>
	private bool UsesCrossReferenceStream(PdfDocumentBase pdfDocument)
	{
		if (pdfDocument == null)
		{
			throw new ArgumentNullException("document");
		}
		bool result;
		if (parser != null)
		{
			result = parser.GetTrailerDictionary() is PdfStream;
		}
		else
		{
			result = pdfDocument.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceStream;
		}
		return result;
	}

	public void Dispose()
	{
		Release(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Runs once, guarded by disposed, and does not look at disposing. It disposes the open object
	/// stream, closes the stream, clears the entries and drops references, so the writer cannot be
	/// used afterwards.
	/// </summary>
	public void Release(bool disposing)
	{
		if (this.disposed)
		{
			return;
		}
		if (this.currentObjectStream != null)
		{
			this.currentObjectStream.Dispose();
			this.currentObjectStream = null;
		}
		if (this.stream != null)
		{
			this.stream.Close();
			this.stream = null;
		}
		if (this.crossReferenceEntries != null)
		{
			this.crossReferenceEntries.Clear();
			this.crossReferenceEntries = null;
		}
		this.parser = null;
		this.trailer = null;
		this.catalog = null;
		this.document = null;
		this.disposed = true;
		this.objectTable = null;
	}

	#region CrossReferenceEntry

	/// <summary>
	/// One cross-reference row. For packed rows, offset holds the object's own number, which
	/// GetOffset turns into its index in the object stream. objectNumber is filled later with the
	/// stream's own number.
	/// </summary>
	public class CrossReferenceEntry
	{
		#region Fields

		private long objectNumber;
		private long offset;
		private ObjectStreamBuilder objectStream;
		public ObjectParser.ObjectType Type;
		private PdfDocumentWriter writer;

		public int Generation;

		#endregion

		public CrossReferenceEntry(long offset, PdfReference2 reference)
		{
			if (reference == null)
			{
				throw new ArgumentNullException("pKey");
			}
			this.offset = offset;
			this.Generation = reference.Generation;
			objectNumber = reference.ObjectNumber;
			Type = ObjectParser.ObjectType.Normal;
		}

		public CrossReferenceEntry(long offset, PdfReference2 reference, bool isFree) : this(offset, reference)
		{
			if (reference == null)
			{
				throw new ArgumentNullException("pKey");
			}
			Type = (isFree ? ObjectParser.ObjectType.Free : ObjectParser.ObjectType.Normal);
		}

		/// <summary>
		/// Generation stays 0 for packed rows; the object number is resolved on demand through the
		/// writer.
		/// </summary>
		public CrossReferenceEntry(PdfDocumentWriter writer, ObjectStreamBuilder objectStream, PdfReference2 reference)
		{
			this.writer = writer;
			this.objectStream = objectStream;
			offset = reference.ObjectNumber;
			Type = ObjectParser.ObjectType.Packed;
		}

		#region Properties

		/// <summary>
		/// For packed rows a zero objectNumber means "not yet resolved", and the first call asks
		/// the writer for the object stream's reference; other rows return the stored number.
		/// </summary>
		[SpecialName]
		internal long ResolveObjectNumber()
		{
			if (objectStream != null && objectNumber == 0L)
			{
				objectNumber = writer.GetOrCreateReference(objectStream).ObjectNumber;
			}
			return objectNumber;
		}

		/// <summary>
		/// Packed rows return the object's index within its object stream; other rows return the
		/// stored byte offset.
		/// </summary>
		[SpecialName]
		internal long GetOffset()
		{
			long result;
			if (objectStream != null)
			{
				result = objectStream.GetIndex(offset);
			}
			else
			{
				result = offset;
			}
			return result;
		}
		#endregion

	}
	#endregion

	#region ObjectStreamEntry

	/// <summary>
	/// Pairs an object stream with its reference, which stays null until a number is allocated for
	/// it.
	/// </summary>
	internal class ObjectStreamEntry
	{
		public ObjectStreamEntry(PdfReference2 reference, ObjectStreamBuilder stream)
		{
			Reference = reference;
			Stream = stream;
		}

		public PdfReference2 Reference;
		public ObjectStreamBuilder Stream;
	}
	#endregion
}
