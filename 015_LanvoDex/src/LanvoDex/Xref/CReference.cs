/*
 * Reads and writes the indirect objects of a PDF file and the cross-reference data that locates
 * them. When reading, the constructor wraps the stream in a PdfReader, and GetObject resolves
 * references through it, swaps loaded page dictionaries for page elements, caches each result in
 * the document's object collection and decrypts it when the document was encrypted. When saving,
 * Save writes the header and then the objects, written directly or packed into object streams. It
 * then writes the object streams and either a cross-reference stream or a text table with a
 * trailer, and ends with the table's start position. Every RegisterObject call records an entry
 * keyed by object number in m_xrefSectionsCached, and both output forms read those entries back in
 * runs of consecutive numbers. In merge mode (m_hybirdSection) GetReference gives every object a
 * fresh number through m_mappedReferences.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.IO;
using LanvoDex.Security;

namespace LanvoDex.Xref
{
	/// <summary>
	/// Cross-Reference aspect.
	/// </summary>
	internal class CReference : IDisposable
	{
		#region Fields
		/// <summary>
		/// Null when built with the parameterless or merging constructor; DocumentCatalog, Count,
		/// Trailer and IsCrossReferenceStream check for that and take a path without the reader.
		/// </summary>
		private PdfReader m_reader;
		/// <summary>
		/// Filled lazily by DocumentCatalog; Save and SaveIndirectObjects read the field directly,
		/// so they see null until that property has been read once.
		/// </summary>
		private PdfDictionary m_documentCatalog;
        private Stream m_fileStream;
		/// <summary>
		/// Zero means the count is not known yet, which makes the Count getter look it up again
		/// from the trailer.
		/// </summary>
		private int m_count;
		private bool m_isDisposed;
        /// <summary>
        /// Trailer dictionary of the cross-reference section.
        /// </summary>
        private PdfDictionary m_crossReferenceTrailer;
		/// <summary>
		/// Source of the object collection, security settings, file structure options and pages
		/// used while reading and saving.
		/// </summary>
		private PdfDocumentBase m_document;
		/// <summary>
		/// True when the document is being merged into another one.
		/// </summary>
		private bool m_hybirdSection;
		/// <summary>
		/// Largest value given by any RegisterObject call: the generation number for direct
		/// entries, the archive's object count for packed ones; PrepareXRefStream sizes the third
		/// column of the stream rows from it.
		/// </summary>
		private long m_maxGenNumber;
		/// <summary>
		/// Object stream that AddToArchive is currently filling; set back to null once it holds 100
		/// objects, or when SaveObject writes that stream itself.
		/// </summary>
		private PdfArchiveStream m_archive;
		/// <summary>
		/// Maps each reference to the fresh reference it gets in merge mode; Save and
		/// SaveIndirectObjects reset it, so a mapping lasts for one save only.
		/// </summary>
		private Dictionary<PdfReference, PdfReference> m_mappedReferences;
		/// <summary>
		/// Next object number used while merging.
		/// </summary>
		private int m_crossReferenceOffset;
		/// <summary>
		/// Every object stream opened during a save, in opening order; SaveArchives writes them
		/// after the other objects.
		/// </summary>
		private List<ArchiveInformation> m_archives;
		/// <summary>
		/// May be supplied by the merging constructor; otherwise EncryptorDictionary loads it from
		/// the trailer on first use.
		/// </summary>
		private PdfDictionary m_encryptorDictionary;
        /// <summary>
        /// Represents pdf objects collection.
        /// </summary>
		private CPdfObjectCollection m_Pdfobjects;
		/// <summary>
		/// True only while EncryptorDictionary is dereferencing the trailer entry, and false again
		/// after every read of that property.
		/// </summary>
		private bool m_loadingEncryptorDictionary;
		private Dictionary<IPdfPrimitive, object> m_pageCorrespondence;
        /// <summary>
        /// Registered objects by their object number.
        /// </summary>
        private Dictionary<long, ObjectInformation> m_xrefSectionsCached = new Dictionary<long, ObjectInformation>();
        /// <summary>
        /// References of the objects that are being dereferenced.
        /// </summary>
        private Stack<PdfReference> m_referenceStack = new Stack<PdfReference>();
		#endregion

		#region Constructors
        /// <summary>
        /// Constructor for reading PDF file.
        /// </summary>
        public CReference(Stream fileStream, PdfDocumentBase document)
        {
            // The object cache is taken from the document, so everything GetObject adds is visible
            // through document.PdfObjects as well.
            m_document = document;
            m_Pdfobjects = m_document.PdfObjects;

            if (fileStream == null)
                throw new ArgumentNullException("fileStream");
            m_fileStream = fileStream;            
            m_reader = new PdfReader(fileStream, this);
        }

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public CReference()
        { }

        /// <summary>
        /// Constructor used while merging, starting at the given object number.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="encryptorDictionary"></param>
        internal CReference(int offset, PdfDictionary encryptorDictionary)
            : this()
        {
            // First object number GetReference hands out in merge mode; it is increased by one for
            // each new object.
            m_crossReferenceOffset = offset;
            // Turns on merge mode, which makes GetReference remap every reference and
            // SaveIndirectObjects save all objects, not only modified ones.
            m_hybirdSection = true;
            m_encryptorDictionary = encryptorDictionary;
        }

        /// <summary>
        /// Finalizer path; Dispose(bool) does the same work whatever the flag, including closing
        /// the file stream.
        /// </summary>
        ~CReference()
        {
            Dispose(false);
        }
		#endregion

		#region Properties
		/// <summary>
		/// True while the encryption dictionary is being loaded.
		/// </summary>
		internal bool IsEncryptorDictionaryLoading
		{
			get
			{
				return m_loadingEncryptorDictionary;
			}
			set
			{
				m_loadingEncryptorDictionary = value;
			}
		}

		/// <summary>
		/// Represents the document catalog.
		/// </summary>
		public PdfDictionary DocumentCatalog
		{
			get
			{
				// Resolved once and cached; without a reader, or when the catalog entry is not a
				// dictionary, it stays null and the lookup is tried again on the next read.
				if (m_documentCatalog == null && m_reader != null)
					m_documentCatalog = Dereference(m_reader.DocumentCatalog) as PdfDictionary;
				return m_documentCatalog;
			}
		}

		internal Stream Stream
		{
			get
			{
				return m_reader.Stream;
			}
		}

		/// <summary>
		/// Returns the next free object number.
		/// </summary>
		internal int NextObjNumber
		{
			get
			{
				// Object number 0 is kept for the free entry that Save registers, so a zero count
				// is first bumped to 1. Example: Count 0 becomes 1, the call returns 1 and Count
				// becomes 2; with a count of 12 read from the trailer, the call returns 12 and
				// leaves 13.
				if (Count == 0)
					Count++;
				return Count++;
			}
		}

		internal PdfReader Reader
		{
			get
			{
				return m_reader;
			}
		}

		/// <summary>
		/// Number of the objects in the cross-reference table.
		/// </summary>
		internal int Count
		{
			get
			{
				// Read from a trailer entry, which is dereferenced in case it is indirect; with no
				// reader or no entry the value is 0, so the lookup repeats on each read until the
				// setter stores a nonzero number.
				if (m_count == 0)
				{
					IPdfPrimitive size = null;
					if (m_reader != null)
						size = m_reader.Trailer[PdfNamedAction.b("", 13)];
					PdfNumber number;
					if (size == null)
						number = new PdfNumber(0);
					else
						number = Dereference(size) as PdfNumber;
					m_count = number.IntValue;
				}
				return m_count;
			}
			set
			{
				// Zero is refused because the getter treats a zero field as "not yet known".
				if (value == 0)
					throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
				m_count = value;
			}
		}

        internal PdfDocumentBase Document 
        {
            get 
            {
                return m_document;
            }
            set 
            {
                // Setting the document also refreshes m_Pdfobjects, so the cached collection
                // always belongs to the current document.
                if (value == null)
                    throw new ArgumentNullException("Document"); 
                m_document = value;
                m_Pdfobjects = m_document.PdfObjects;
            }
        }

        /// <summary>
        /// Represents object cache.
        /// </summary>
        internal CPdfObjectCollection PdfObjects
        {
            get
            {
                return m_Pdfobjects;
            }
        }

		/// <summary>
		/// Represents trailer dictionary of the PDF document.
		/// </summary>
		internal PdfDictionary Trailer
		{ 
			get
			{
				// Without a reader an empty PdfStream is created, so in that case
				// PrepareXRefStream finds a stream here and reuses it.
				if (m_crossReferenceTrailer == null)
					m_crossReferenceTrailer = m_reader == null ? new PdfStream() : m_reader.Trailer;
				// Every read removes this fixed entry, so callers never get it from the trailer,
				// even if it was set earlier.
				if (m_crossReferenceTrailer.ContainsKey(PdfNamedAction.b("", 2)))
					m_crossReferenceTrailer.Remove(new PdfName(PdfNamedAction.b("", 2)));
				return m_crossReferenceTrailer;
			}
		}

		internal PdfEncryptor Encryptor
		{
			get
			{
				return m_reader.Encryptor;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException(PdfNamedAction.b("", 9));
				m_reader.Encryptor = value.Clone();
			}
		}

		private CPdfObjectCollection ObjectCollection
		{
			get
			{
				// Read through the document each time, unlike m_Pdfobjects, which is cached when
				// the document is set.
				return m_document.PdfObjects;
			}
		}

		/// <summary>
		/// Encryption dictionary referenced from the trailer.
		/// </summary>
		internal PdfDictionary EncryptorDictionary
		{
			get
			{
				// Loaded only while the field is null; a failed lookup leaves it null, so the next
				// read tries again.
				if (m_encryptorDictionary == null)
				{
					m_loadingEncryptorDictionary = true;
					m_encryptorDictionary = Dereference(Trailer[PdfNamedAction.b("", 6)]) as PdfDictionary;
				}
				m_loadingEncryptorDictionary = false;
				return m_encryptorDictionary;
			}
		}

		internal Dictionary<IPdfPrimitive, object> PageCorrespondence
		{
			get
			{
				// Created on first access, so the getter never returns null unless the setter
				// stored null.
				if (m_pageCorrespondence == null)
					m_pageCorrespondence = new Dictionary<IPdfPrimitive, object>();
				return m_pageCorrespondence;
			}
			set
			{
				m_pageCorrespondence = value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Returns the object a reference holder points to.
		/// </summary>
		public static IPdfPrimitive Dereference(IPdfPrimitive obj)
		{
			// Unwraps one level of PdfReferenceHolder only; a PdfReference, null or any direct
			// value is returned unchanged, and no reader is needed.
			PdfReferenceHolder holder = obj as PdfReferenceHolder;
			if (holder != null)
				obj = holder.Object;
			return obj;
		}

		/// <summary>
		/// Resolves the object the pointer refers to.
		/// </summary>
		public IPdfPrimitive GetObject(IPdfPrimitive pointer)
		{
			// Three cases: a holder yields its object, a PdfReference is loaded through the
			// reader, and any other value is returned as it is.
			IPdfPrimitive result = pointer;
			if (pointer is PdfReferenceHolder)
			{
				result = (pointer as PdfReferenceHolder).Object;
			}
			else if (pointer is PdfReference)
			{
				PdfReference reference = pointer as PdfReference;
				// The reference stays on the stack while the object is loaded and corrected, so
				// Decrypt, and nested GetObject calls made by PageCorrection, use the number of
				// the innermost reference being resolved; it is popped just before returning.
				m_referenceStack.Push(reference);
				IPdfPrimitive obj = m_reader.GetObject(pointer);
				obj = PageCorrection(obj);
				CPdfObjectCollection items = PdfObjects;
				// If the collection already holds a different object under this reference, that
				// cached object is returned instead, so one reference resolves to one instance.
				if (obj != null && !items.Contains(obj))
				{
					if (!items.ContainsReference(reference))
					{
						items.Add(obj, reference);
					}
					else
					{
						int index = items.GetObjectIndex(reference);
						obj = items.GetObject(index);
					}
				}
				result = obj;
				// Objects loaded from a reference are decrypted in depth, through their dictionary
				// values and array elements.
				if (Document.WasEncrypted)
					DecryptObject(result);
			}
			// Every result also passes through Decrypt, which does nothing when the result is
			// already decrypted or when no reference is being resolved; a holder resolved outside
			// any reference resolution is therefore left as it is.
			if (Document.WasEncrypted)
				Decrypt(result as IPdfDecryptable);
			if (pointer is PdfReference)
				m_referenceStack.Pop();
			return result;
		}

		private void Decrypt(IPdfDecryptable obj)
		{
			// The object number of the innermost reference on the stack is passed to
			// IPdfDecryptable.Decrypt together with the encryptor.
			if (!Document.WasEncrypted || obj == null || obj.Decrypted || m_referenceStack.Count <= 0 || Encryptor == null)
				return;
			PdfEncryptor encryptor = Encryptor;
			long objNum = m_referenceStack.Peek().ObjNum;
			obj.Decrypt(encryptor, objNum);
		}

		private void DecryptObject(IPdfPrimitive obj)
		{
			// Dictionaries are decrypted after their values, arrays only through their elements,
			// and strings are skipped when they or their parent are already decrypted; any other
			// value goes to Decrypt.
			PdfDictionary dictionary = obj as PdfDictionary;
			PdfArray array = obj as PdfArray;
			if (dictionary != null && !dictionary.Decrypted)
			{
				foreach (IPdfPrimitive value in dictionary.Values)
					DecryptObject(value);
				Decrypt(dictionary as IPdfDecryptable);
				return;
			}
			if (array != null)
			{
				foreach (IPdfPrimitive element in array)
					DecryptObject(element);
				return;
			}
			if (obj is PdfString)
			{
				PdfString text = obj as PdfString;
				if (text.IsParentDecrypted || text.Decrypted)
					return;
			}
			Decrypt(obj as IPdfDecryptable);
		}

		public byte[] GetStream(IPdfPrimitive obj)
		{
			// Null is refused; the bytes come from the reader, so this needs a table built over a
			// file stream.
			if (obj == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 15));
			return m_reader.GetStream(obj);
		}

		/// <summary>
		/// Registers an object written at the given offset.
		/// </summary>
		public void RegisterObject(long offset, PdfReference reference)
		{
			if (reference == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 3));
			// Marks the entry as in use (Normal); a second registration with the same object
			// number replaces the first.
			m_xrefSectionsCached[reference.ObjNum] = new ObjectInformation(offset, reference);
			m_maxGenNumber = Math.Max(m_maxGenNumber, reference.GenNum);
		}

		/// <summary>
		/// Registers an object stored in an object stream.
		/// </summary>
		public void RegisterObject(PdfArchiveStream archive, PdfReference reference)
		{
			// Packed entry: its third column holds the index inside the archive, which is why the
			// maximum tracks archive.Count here rather than a generation.
			m_xrefSectionsCached[reference.ObjNum] = new ObjectInformation(this, archive, reference);
			m_maxGenNumber = Math.Max(m_maxGenNumber, archive.Count);
		}

		public void RegisterObject(long offset, PdfReference reference, bool free)
		{
			if (reference == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 9));
			// Save uses this overload for object 0 with generation -1, which Math.Max ignores; as
			// a free entry it is written as 65535 by GetItem and as all 0xFF bytes by SaveLong.
			m_xrefSectionsCached[reference.ObjNum] = new ObjectInformation(offset, reference, free);
			m_maxGenNumber = Math.Max(m_maxGenNumber, reference.GenNum);
		}

		/// <summary>
		/// Saves the document objects and the cross-reference section.
		/// </summary>
		public void Save(PdfWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 8));
			// With incremental update on and a certain catalog entry present, the header is
			// written only when that entry's dictionary lacks a given key; in every other case it
			// is always written.
			if (m_documentCatalog != null && m_documentCatalog.ContainsKey(PdfNamedAction.b("", 8)) && Document.FileStructure.IncrementalUpdate)
			{
				PdfDictionary dictionary = null;
				if (m_documentCatalog[PdfNamedAction.b("", 8)] is PdfDictionary)
					dictionary = m_documentCatalog[PdfNamedAction.b("", 8)] as PdfDictionary;
				else if (m_documentCatalog[PdfNamedAction.b("", 8)] is PdfReferenceHolder)
					dictionary = (m_documentCatalog[PdfNamedAction.b("", 8)] as PdfReferenceHolder).Object as PdfDictionary;
				if (!dictionary.ContainsKey(PdfNamedAction.b("", 8)))
					SaveHead(writer);
			}
			else
			{
				SaveHead(writer);
			}

			bool enabled = false;
			PdfSecurity security = m_document.Security;
			// Resets the state of any earlier save: mappings, opened archives, the open archive
			// and all registered entries, so each save numbers and registers its objects from
			// scratch.
			m_mappedReferences = null;
			if (m_archives != null)
				m_archives.Clear();
			m_archive = null;
			if (m_xrefSectionsCached != null)
				m_xrefSectionsCached.Clear();
			// Trailer values held through a PdfReferenceHolder are added to the collection here so
			// they receive numbers and are saved.
			MarkTrailerReferences();

			// For a new document saved with a table, with encryption requested and both passwords
			// empty, security is switched off before the objects are written; enabled records the
			// previous setting.
			if (m_document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable && security != null && security.Enabled
				&& security.Encryptor.Encrypt && m_document is PdfNewDocument
				&& security.Encryptor.OwnerPassword.Length == 0 && security.Encryptor.UserPassword.Length == 0)
			{
				enabled = security.Enabled;
				security.Enabled = false;
			}
			SaveIndirectObjects(writer);
			if (m_document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceTable && security != null && security.Enabled
				&& security.Encryptor.Encrypt && m_document is PdfNewDocument
				&& security.Encryptor.OwnerPassword.Length == 0 && security.Encryptor.UserPassword.Length == 0)
			{
				security.Enabled = enabled;
			}

			// Taken after the indirect objects are numbered; restoring it after the end marker
			// discards the numbers taken by archives and the cross-reference stream.
			int count = Count;
			SaveArchives(writer);
			// Objects are appended, so the table starts at the end of the output; this position is
			// written by SaveEnd.
			if (writer.Stream.CanSeek)
				writer.Position = writer.Length;
			long xrefPosition = writer.Position;
			// Entry 0 is always registered as free with generation -1, so every run list starts at
			// 0.
			RegisterObject(0, new PdfReference(0, -1), true);
			// For a loaded file this links back to its previous cross-reference section; merge
			// mode and documents without a reader use 0, and 0 means no link entry is written.
			long prevXRef = m_reader == null ? 0 : m_reader.StartCrossReference;
			if (m_hybirdSection)
				prevXRef = 0;

			if (IsCrossReferenceStream(writer.Document))
			{
				PdfReference reference;
				// The stream takes a number from NextObjNumber and is registered at xrefPosition
				// inside PrepareXRefStream, so it lists its own entry.
				PdfStream xrefStream = PrepareXRefStream(prevXRef, xrefPosition, out reference);
				xrefStream.Compress();
				DoSaveObject(xrefStream, reference, writer);
			}
			else
			{
				writer.Write(PdfNamedAction.b("", 8));
				writer.Write(PdfNamedAction.b("", 8));
				SaveSections(writer);
				SaveTrailer(writer, Count, prevXRef);
			}
			SaveEnd(writer, xrefPosition);
			Count = count;
			// Clears IsSaving on every object, so the next GetReference outside a save searches
			// the collection instead of trusting ObjectCollectionIndex.
			for (int i = 0; i < ObjectCollection.Count; i++)
			{
				CPdfObjectCollection.ObjectInfo info = ObjectCollection[i];
				info.Object.IsSaving = false;
			}
		}

		internal PdfReference GetReference(IPdfPrimitive obj)
		{
			bool isNew;
			return GetReference(obj, out isNew);
		}

		/// <summary>
		/// Returns the reference of the object, registering the object if needed.
		/// </summary>
		internal PdfReference GetReference(IPdfPrimitive obj, out bool isNew)
		{
			// Object streams are looked up in m_archives rather than in the collection, and isNew
			// is false for them.
			bool created = false;
			if (obj is PdfArchiveStream)
			{
				PdfReference archiveReference = GetArchiveReference(obj as PdfArchiveStream);
				isNew = created;
				return archiveReference;
			}
			// A holder is unwrapped to its object; for new documents that object is marked as
			// saving.
			if (obj is PdfReferenceHolder)
			{
				obj = (obj as PdfReferenceHolder).Object;
				if (m_document is PdfNewDocument)
					obj.IsSaving = true;
			}
			if (obj is IPdfWrapper)
				obj = (obj as IPdfWrapper).Element;

			PdfReference reference = null;
			bool found;
			// While saving, ObjectCollectionIndex (counted from 1) gives a fast lookup: if the
			// entry at index-1 is this object its reference is taken by index, otherwise by
			// search; an index of 0 or out of range leaves the reference null.
			if (obj.IsSaving)
			{
				if (m_Pdfobjects.Count > 0 && obj.ObjectCollectionIndex > 0 && m_Pdfobjects.Count > obj.ObjectCollectionIndex - 1)
				{
					if (m_Pdfobjects[obj.ObjectCollectionIndex - 1].Equals(obj))
						reference = Document.PdfObjects.GetReference(obj.ObjectCollectionIndex - 1);
					else
						reference = Document.PdfObjects.GetReference(obj, out found);
				}
			}
			else
			{
				reference = Document.PdfObjects.GetReference(obj, out found);
			}

			bool isNewObject;
			// An object with no reference that is not already in Referenced status must be added
			// to the collection, not just given a reference.
			if (reference == null)
				isNewObject = obj.Status != PrimitiveStatus.Referenced;
			else
				isNewObject = false;

			if (m_hybirdSection)
			{
				if (reference == null)
				{
					long objectNumber;
					// Provisional number: the next value of m_crossReferenceOffset, or the
					// collection count; a non-positive result becomes 1 and the offset moves to 2.
					// Example: offset 0 and an empty collection give 1, and the next call gives 2.
					if (m_crossReferenceOffset > 0)
						objectNumber = m_crossReferenceOffset++;
					else
						objectNumber = Document.PdfObjects.Count;
					if (objectNumber <= 0)
					{
						objectNumber = 1;
						m_crossReferenceOffset = 2;
					}
					reference = new PdfReference(objectNumber, 0);
					if (isNewObject)
						Document.PdfObjects.Add(obj, reference);
					else
						Document.PdfObjects.TrySetReference(obj, reference, out found);
				}
				// In merge mode every reference, found or new, is then replaced by a mapped one
				// from NextObjNumber, so the caller always receives the renumbered reference.
				reference = GetMappedReference(reference);
			}

			if (reference == null)
			{
				// Outside merge mode an unregistered object gets the next free number, is added if
				// new, and gets its position and status updated.
				reference = new PdfReference(NextObjNumber, 0);
				if (isNewObject)
				{
					Document.PdfObjects.Add(obj);
					Document.PdfObjects.TrySetReference(obj, reference, out found);
				}
				else
				{
					Document.PdfObjects.TrySetReference(obj, reference, out found);
				}
				obj.Position = (int)reference.ObjNum;
				obj.Status = PrimitiveStatus.None;
				created = true;
			}
			// In merge mode isNew is always true.
			isNew = created || m_hybirdSection;
			return reference;
		}

		/// <summary>
		/// Prepares the cross table for merging into another document.
		/// </summary>
		internal void PrepareForMerging()
		{
			// Strips two fixed entries from the reader's trailer.
			m_reader.Trailer.Remove(PdfNamedAction.b("", 16));
			m_reader.Trailer.Remove(PdfNamedAction.b("", 16));
			// The loaded object count becomes the starting point of GetReference's provisional
			// numbers. Example: m_count 25 gives numbers 25, 26 and so on; m_count is then reset
			// so Count is looked up again.
			if (m_count > 0)
				m_crossReferenceOffset = m_count;
			m_count = 0;
			m_hybirdSection = true;
		}

		private void MarkTrailerReferences()
		{
			// Only values held through a PdfReferenceHolder whose object is not yet in the
			// collection are added; direct values are left alone. Reading Trailer here also
			// removes its fixed entry.
			foreach (IPdfPrimitive value in Trailer.Values)
			{
				PdfReferenceHolder holder = value as PdfReferenceHolder;
				if (holder != null && !Document.PdfObjects.Contains(holder.Object))
					Document.PdfObjects.Add(holder.Object);
			}
		}

		/// <summary>
		/// Replaces a loaded page dictionary with its page element.
		/// </summary>
		private IPdfPrimitive PageCorrection(IPdfPrimitive obj)
		{
			// Widgets, new pages, non-dictionaries and dictionaries without a certain entry are
			// returned unchanged.
			if (obj is PdfPageWidget)
				return obj;
			PdfDictionary dictionary = obj as PdfDictionary;
			if (dictionary == null || obj is PdfNewPage || !dictionary.ContainsKey(PdfNamedAction.b("", 4)))
				return obj;
			// The entry goes through GetObject, so an indirect value is resolved, and its text is
			// taken from either a name or a string.
			IPdfPrimitive type = GetObject(dictionary[PdfNamedAction.b("", 4)]);
			string name = string.Empty;
			if (type is PdfName)
				name = (type as PdfName).Value;
			else if (type is PdfString)
				name = (type as PdfString).Value;
			// When the text matches and a second fixed entry is absent, the dictionary is replaced
			// by the element of the page the loaded document's page collection returns for it, and
			// the collection entry is re-registered so later lookups return that element.
			if (name == PdfNamedAction.b("", 4) && !dictionary.ContainsKey(PdfNamedAction.b("", 4)))
			{
				PdfPageBase page = (Document as PdfLoadedDocument).Pages.GetPage(dictionary);
				obj = ((IPdfWrapper)page).Element;
				CPdfObjectCollection objects = Document.PdfObjects;
				int index = objects.IndexOf(dictionary);
				if (index >= 0)
					objects.ReregisterReference(index, obj);
			}
			return obj;
		}

		/// <summary>
		/// Builds the cross-reference stream.
		/// </summary>
		private PdfStream PrepareXRefStream(long prevXRef, long position, out PdfReference reference)
		{
			// Reuses the trailer when it is a stream: a loaded cross-reference stream, or the
			// empty stream Trailer creates without a reader. Two entries are removed from it
			// before it is rebuilt.
			PdfStream xrefStream = Trailer as PdfStream;
			if (xrefStream == null)
			{
				xrefStream = new PdfStream();
			}
			else
			{
				xrefStream.Remove(PdfNamedAction.b("", 10));
				xrefStream.Remove(PdfNamedAction.b("", 10));
			}

			PdfArray sections = new PdfArray();
			// The stream's own number is registered before the rows are built, so it appears among
			// them.
			reference = new PdfReference(NextObjNumber, 0);
			RegisterObject(position, reference);
			long objectNumber = 0;
			long count = 0;
			// Column widths in bytes: one for the type, the second from the larger of the table
			// position and Count, the third from m_maxGenNumber. Example: position 70000, Count 40
			// and maximum generation 0 give 1, 3, 1, so each row is 5 bytes.
			int[] format = new int[] { 1, 8, 1 };
			format[1] = Math.Max(GetSize((ulong)position), GetSize((ulong)Count));
			format[2] = GetSize((ulong)m_maxGenNumber);
			using (MemoryStream stream = new MemoryStream(100))
			{
				using (BinaryWriter writer = new BinaryWriter(stream))
				{
					// Each run of consecutive registered numbers adds its first number and length
					// to the sections array and writes its rows; objectNumber then moves past the
					// run.
					while ((count = PrepareSubsection(ref objectNumber)) > 0)
					{
						sections.Add(new PdfNumber(objectNumber));
						sections.Add(new PdfNumber(count));
						SaveSubsection(writer, objectNumber, count, format);
						objectNumber += count;
					}
					writer.Flush();
					xrefStream.Data = stream.ToArray();
				}
			}

			xrefStream[PdfNamedAction.b("", 10)] = sections;
			xrefStream[PdfNamedAction.b("", 10)] = new PdfNumber(Count);
			if (prevXRef != 0)
				xrefStream[PdfNamedAction.b("", 10)] = new PdfNumber(prevXRef);
			xrefStream[PdfNamedAction.b("", 10)] = new PdfName(PdfNamedAction.b("", 10));
			xrefStream[PdfNamedAction.b("", 10)] = new PdfArray(format);
			// Entries of the loaded trailer that are not already set are copied in, except two
			// fixed keys.
			if (m_reader != null)
			{
				PdfDictionary trailer = m_reader.Trailer;
				foreach (PdfName key in trailer.Keys)
				{
					bool contains = xrefStream.ContainsKey(key);
					if (!contains && key.Value != PdfNamedAction.b("", 10) && key.Value != PdfNamedAction.b("", 10))
						xrefStream[key] = trailer[key];
				}
			}
			PrepareIdentifiers(xrefStream);
			// The cross-reference stream itself is never encrypted.
			xrefStream.Encrypt = false;
			return xrefStream;
		}

		/// <summary>
		/// Returns the number of bytes needed to store the value.
		/// </summary>
		private int GetSize(ulong value)
		{
			// Thresholds are tested with >=, so a value equal to a byte limit takes the next size:
			// 254 needs 1, 255 needs 2, 65535 needs 3, 16777215 needs 4 and 4294967295 needs 8;
			// sizes 5 to 7 are never returned.
			int size = 0;
			if (value >= 4294967295ul)
				size = 8;
			else if (value >= 65535ul)
			{
				if (value >= 16777215ul)
					size = 4;
				else
					size = 3;
			}
			else if (value >= 255ul)
				size = 2;
			else
				size = 1;
			return size;
		}

		private void SaveSubsection(BinaryWriter writer, long start, long count, int[] format)
		{
			// Every number in the range must be registered; PrepareSubsection only returns runs
			// that are. Free rows hold the object number and generation, Normal rows the byte
			// offset and generation, and Packed rows the containing stream's number and the index
			// inside it.
			for (long i = start; i < start + count; i++)
			{
				ObjectInformation info = m_xrefSectionsCached[i];
				writer.Write((byte)info.Type);
				switch (info.Type)
				{
					case PdfReader.ObjectType.Free:
						SaveLong(writer, info.ObjectNumber, format[1]);
						SaveLong(writer, info.Generation, format[2]);
						break;
					case PdfReader.ObjectType.Normal:
						SaveLong(writer, info.Offset, format[1]);
						SaveLong(writer, info.Generation, format[2]);
						break;
					case PdfReader.ObjectType.Packed:
						SaveLong(writer, info.ObjectNumber, format[1]);
						SaveLong(writer, info.Offset, format[2]);
						break;
					default:
						throw new PdfDocumentException(PdfNamedAction.b("", 9));
				}
			}
		}

		private void SaveLong(BinaryWriter writer, long number, int size)
		{
			for (int i = size - 1; i >= 0; i--)
			{
				// Big-endian: only the low size bytes are written, highest first. Example: 70000
				// with size 3 gives bytes 1, 17, 112; -1 with size 1 gives 255.
				byte value = (byte)(number >> (i << 3) & 255L);
				writer.Write(value);
			}
		}

		/// <summary>
		/// Writes the encryption dictionary into the trailer.
		/// </summary>
		private void SaveEncryptor()
		{
			PdfSecurity security = m_document.Security;
			// The trailer is never encrypted, and nothing more is done when the encryptor does not
			// encrypt.
			Trailer.Encrypt = false;
			if (!security.Encryptor.Encrypt)
				return;
			// A missing encryption dictionary is created unencrypted and added to the collection,
			// so it gets a number and is saved with the other objects.
			PdfDictionary dictionary = EncryptorDictionary;
			if (dictionary == null)
			{
				dictionary = new PdfDictionary();
				dictionary.Encrypt = false;
				m_document.PdfObjects.Add(dictionary);
				PdfReferenceHolder holder = new PdfReferenceHolder(dictionary);
				Trailer[PdfNamedAction.b("", 19)] = holder;
			}
			security.Encryptor.SaveToDictionary(dictionary);
			Trailer[PdfNamedAction.b("", 19)] = security.Encryptor.FileID;
			Trailer[PdfNamedAction.b("", 19)] = new PdfReferenceHolder(dictionary);
		}

		/// <summary>
		/// Saves all indirect objects of the document.
		/// </summary>
		private void SaveIndirectObjects(PdfWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 9));
			CPdfObjectCollection objects = ObjectCollection;
			// Merge mode restarts numbering at 1 and drops the mappings, so every object is
			// renumbered during this save.
			if (m_hybirdSection)
			{
				Count = 1;
				m_mappedReferences = null;
			}
			// Run before the loop so that a newly created encryption dictionary is already in the
			// collection when it is walked.
			SaveEncryptor();

			// New section pages missing from the page cache are appended to the kids of the
			// catalog's page tree; pages without the two box entries get boxes of 0, 0, width,
			// height, and each page gets the parent value read from the first existing kid.
			if (DocumentCatalog != null && Document.Sections != null && Document.Sections.SectionDictionary != null)
			{
				List<PdfDictionary> pages = new List<PdfDictionary>();
				if (Document.Sections.Count > 0)
				{
					for (int i = 0; i < Document.Sections.Count; i++)
					{
						PdfSection section = Document.Sections[i];
						for (int j = 0; j < section.NewPages.Count; j++)
						{
							PdfNewPage page = section.NewPages[j];
							if (Document.Pages.PageCache.ContainsValue(page))
								continue;
							PdfDictionary pageDictionary = page.Dictionary;
							if (!pageDictionary.ContainsKey(PdfNamedAction.b("", 9)))
							{
								PdfArray mediaBox = new PdfArray();
								mediaBox.Add(new PdfNumber(0));
								mediaBox.Add(new PdfNumber(0));
								mediaBox.Add(new PdfNumber(page.Size.Width));
								mediaBox.Add(new PdfNumber(page.Size.Height));
								pageDictionary.SetProperty(PdfNamedAction.b("", 9), mediaBox);
							}
							if (!pageDictionary.ContainsKey(PdfNamedAction.b("", 9)))
							{
								PdfArray cropBox = new PdfArray();
								cropBox.Add(new PdfNumber(0));
								cropBox.Add(new PdfNumber(0));
								cropBox.Add(new PdfNumber(page.Size.Width));
								cropBox.Add(new PdfNumber(page.Size.Height));
								pageDictionary.SetProperty(PdfNamedAction.b("", 9), cropBox);
							}
							pages.Add(pageDictionary);
						}
					}

					IPdfPrimitive pagesEntry = DocumentCatalog[PdfNamedAction.b("", 9)];
					if (pagesEntry is PdfReferenceHolder)
						pagesEntry = (pagesEntry as PdfReferenceHolder).Object;
					PdfDictionary pagesDictionary = pagesEntry as PdfDictionary;
					IPdfPrimitive kids = pagesDictionary[PdfNamedAction.b("", 9)];
					if (kids is PdfReferenceHolder)
						kids = (kids as PdfReferenceHolder).Object;
					PdfArray kidsArray = kids as PdfArray;
					IPdfPrimitive firstKid = kidsArray[0];
					if (firstKid is PdfReferenceHolder)
						firstKid = (firstKid as PdfReferenceHolder).Object;
					PdfDictionary firstKidDictionary = firstKid as PdfDictionary;
					IPdfPrimitive parent = firstKidDictionary[PdfNamedAction.b("", 9)];
					for (int r = 0; r < pages.Count; r++)
					{
						pages[r].SetProperty(PdfNamedAction.b("", 9), parent);
						kidsArray.Add(pages[r]);
					}
					pagesDictionary[PdfNamedAction.b("", 9)] = kidsArray;
					DocumentCatalog[PdfNamedAction.b("", 9)] = pagesDictionary;
				}
			}

			// When a loaded form is flattened, a fixed key is removed from every saved dictionary
			// that has it.
			bool flatten = false;
			if (Document is PdfLoadedDocument && (Document as PdfLoadedDocument).LoadedForm != null
				&& Document.Form != null && Document.Form.IsFlatten)
				flatten = true;

			for (int i = 0; i < objects.Count; i++)
			{
				CPdfObjectCollection.ObjectInfo info = objects[i];
				// Only modified objects are written, except in merge mode, where all are.
				if (!info.Modified && !m_hybirdSection)
					continue;
				IPdfPrimitive obj = info.Object;
				if (flatten && obj is PdfDictionary && (obj as PdfDictionary).ContainsKey(PdfNamedAction.b("", 9)))
					(obj as PdfDictionary).Remove(PdfNamedAction.b("", 9));
				if (Document is PdfNewDocument)
					obj.IsSaving = true;
				// For PDF/A-1a the catalog gets a structure tree built from the document before it
				// is written.
				if (obj is PdfCatalog && PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1A)
				{
					PdfStructureTreeBuilder builder = new PdfStructureTreeBuilder(m_document);
					builder.Build();
					(obj as PdfCatalog)[PdfNamedAction.b("", 9)] = new PdfReferenceHolder(builder.StructTreeRoot);
				}
				// The trailer sits in the collection but is written by SaveTrailer or
				// PrepareXRefStream, not as an indirect object.
				if (ReferenceEquals(obj, Trailer))
					continue;
				// The same incremental-update test as in Save: the catalog is skipped when the
				// catalog entry's dictionary already has the given key.
				if (obj is PdfCatalog && m_documentCatalog != null && m_documentCatalog.ContainsKey(PdfNamedAction.b("", 9))
					&& Document.FileStructure.IncrementalUpdate)
				{
					PdfDictionary dictionary = null;
					if (m_documentCatalog[PdfNamedAction.b("", 9)] is PdfDictionary)
						dictionary = m_documentCatalog[PdfNamedAction.b("", 9)] as PdfDictionary;
					else if (m_documentCatalog[PdfNamedAction.b("", 9)] is PdfReferenceHolder)
						dictionary = (m_documentCatalog[PdfNamedAction.b("", 9)] as PdfReferenceHolder).Object as PdfDictionary;
					if (!dictionary.ContainsKey(PdfNamedAction.b("", 9)))
						SaveObject(obj, writer);
				}
				else
				{
					SaveObject(obj, writer);
				}
			}
		}

		/// <summary>
		/// Saves the object streams.
		/// </summary>
		private void SaveArchives(PdfWriter writer)
		{
			// Runs after SaveIndirectObjects, because the archives are filled while the objects
			// are saved; each gets a number if GetArchiveReference did not already give one, and
			// is written as a normal entry at the current position.
			if (m_archives == null)
				return;
			foreach (ArchiveInformation info in m_archives)
			{
				PdfReference reference = info.Reference;
				if (reference == null)
				{
					reference = new PdfReference(NextObjNumber, 0);
					info.Reference = reference;
				}
				m_document.CurrentSavingObj = reference;
				RegisterObject(writer.Position, reference);
				DoSaveObject(info.Archive, reference, writer);
			}
		}

		/// <summary>
		/// Returns the reference the given reference is mapped to while merging.
		/// </summary>
		private PdfReference GetMappedReference(PdfReference reference)
		{
			// Each reference is mapped once; later calls with an equal key return the same mapped
			// reference.
			if (reference == null)
				return null;
			if (m_mappedReferences == null)
				m_mappedReferences = new Dictionary<PdfReference, PdfReference>(100);
			PdfReference mapped = m_mappedReferences.ContainsKey(reference) ? m_mappedReferences[reference] : null;
			if (mapped == null)
			{
				mapped = new PdfReference(NextObjNumber, 0);
				m_mappedReferences[reference] = mapped;
			}
			return mapped;
		}

		private PdfReference GetArchiveReference(PdfArchiveStream archive)
		{
			// Archives are matched by identity; the reference is assigned on first request and
			// stored, so SaveArchives and ObjectInformation.ObjectNumber use the same number.
			int index = 0;
			ArchiveInformation info = null;
			int count = m_archives.Count;
			for (; index < count; index++)
			{
				info = m_archives[index];
				if (ReferenceEquals(info.Archive, archive))
					break;
			}
			PdfReference reference = info.Reference;
			if (reference == null)
				reference = new PdfReference(NextObjNumber, 0);
			info.Reference = reference;
			return reference;
		}

		/// <summary>
		/// Saves the object either directly or into an object stream.
		/// </summary>
		internal void SaveObject(IPdfPrimitive obj, PdfWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 2));
			if (obj == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 2));
			// Encryptor objects that do not encrypt are not written.
			if (obj is PdfEncryptor && !(obj as PdfEncryptor).Encrypt)
				return;

			PdfReference reference = GetReference(obj);
			// The catalog's reference is written into the trailer when the entry is missing; when
			// it exists, it is replaced only for documents that are not PdfNewDocument.
			if (obj is PdfCatalog)
			{
				if (!Trailer.ContainsKey(PdfNamedAction.b("", 2)))
					Trailer[PdfNamedAction.b("", 2)] = reference;
				else if (Trailer.ContainsKey(PdfNamedAction.b("", 2)) && !(Document is PdfNewDocument))
					Trailer[PdfNamedAction.b("", 2)] = reference;
			}
			// For archive conformance levels and PDF/X-1a:2001 the trailer gets the encryptor's
			// file identifier.
			if (ConformanceHelper.IsArchiveConformance(PdfNewDocument.ConformanceLevel)
				|| PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_X1A2001)
			{
				PdfSecurity security = m_document.Security;
				Trailer[PdfNamedAction.b("", 2)] = security.Encryptor.FileID;
			}
			m_document.CurrentSavingObj = reference;

			// Streams, the catalog, signature dictionaries and dictionaries with Archive false are
			// written directly; all others are packed, but only when cross-reference streams are
			// used and the generation is 0.
			bool archivable = obj is PdfDictionary ? (obj as PdfDictionary).Archive : true;
			bool toArchive;
			if (obj is PdfStream || !archivable || obj is PdfCatalog)
				toArchive = false;
			else
				toArchive = !(obj is PdfSignatureDictionary);

			if (toArchive && IsCrossReferenceStream(writer.Document) && reference.GenNum == 0)
			{
				AddToArchive(obj, reference, writer);
				return;
			}
			RegisterObject(writer.Position, reference);
			DoSaveObject(obj, reference, writer);
			// If the open archive is itself written here, it is closed so nothing more is added to
			// it.
			if (ReferenceEquals(obj, m_archive))
				m_archive = null;
		}

		private void AddToArchive(IPdfPrimitive obj, PdfReference reference, PdfWriter writer)
		{
			// A new archive is recorded in m_archives at once, with no reference, so SaveArchives
			// writes it later.
			if (m_archive == null)
			{
				m_archive = new PdfArchiveStream(m_document);
				RegisterArchive(writer);
			}
			m_archive.GetObjectCount();
			// The entry is registered as packed before the object is stored in the archive.
			RegisterObject(m_archive, reference);
			m_archive.SaveObject(obj, reference);
			// An archive is closed after 100 objects, and the next packed object opens a new one.
			if (m_archive.GetObjectCount() >= 100)
				m_archive = null;
		}

		private void RegisterArchive(PdfWriter writer)
		{
			ArchiveInformation info = new ArchiveInformation(null, m_archive);
			if (m_archives == null)
				m_archives = new List<ArchiveInformation>(10);
			m_archives.Add(info);
		}

		/// <summary>
		/// Writes an indirect object.
		/// </summary>
		private void DoSaveObject(IPdfPrimitive obj, PdfReference reference, PdfWriter writer)
		{
			// Moves to the end of the output when the position is elsewhere, so objects are always
			// appended and their registered positions are correct.
			long length = writer.Length;
			if (writer.Stream.CanSeek && writer.Position != length)
				writer.Position = length;
			// Header: object number and generation as invariant-culture digits, separated and
			// followed by fixed text.
			writer.Write(reference.ObjNum.ToString(CultureInfo.InvariantCulture));
			writer.Write(PdfNamedAction.b("", 16));
			writer.Write(reference.GenNum.ToString(CultureInfo.InvariantCulture));
			writer.Write(PdfNamedAction.b("", 16));
			writer.Write(PdfNamedAction.b("", 16));
			writer.Write(PdfNamedAction.b("", 16));
			obj.Save(writer);
			// Names, numbers, booleans, arrays and every object in PDF/A-1b output get an extra
			// separator before the closing text.
			if (obj is PdfName || obj is PdfNumber || obj is PdfBoolean || obj is PdfArray
				|| Document.Conformance == PdfConformanceLevel.Pdf_A1B)
				writer.Write(PdfNamedAction.b("", 16));
			writer.Write(PdfNamedAction.b("", 16));
			writer.Write(PdfNamedAction.b("", 16));
		}

		/// <summary>
		/// Writes all sections of the cross-reference table.
		/// </summary>
		private void SaveSections(PdfWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 8));
			long objectNumber = 0;
			long count = 0;
			// The last pass finds no run; SaveSubsection returns at once for a count of 0 and the
			// loop ends.
			do
			{
				count = PrepareSubsection(ref objectNumber);
				SaveSubsection(writer, objectNumber, count);
				objectNumber += count;
			}
			while (count != 0);
		}

		/// <summary>
		/// Finds the next run of registered objects.
		/// </summary>
		private long PrepareSubsection(ref long objectNumber)
		{
			// The limit is Count, or the collection size plus one when Count is not positive.
			// Example: entries 0, 1, 2, 5 and 6 with a limit of 7 give the run 0 (3 entries), then
			// 5 (2 entries), then 0 entries.
			long count = 0;
			int size = Count;
			if (size <= 0)
				size = Document.PdfObjects.Count + 1;
			if (objectNumber >= size)
				return count;
			long index = objectNumber;
			while (index < size && !m_xrefSectionsCached.ContainsKey(index))
				index++;
			objectNumber = index;
			for (; index < size && m_xrefSectionsCached.ContainsKey(index); index++)
				count++;
			return count;
		}

		private void SaveSubsection(PdfWriter writer, long objectNumber, long count)
		{
			if (writer == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 0));
			// Empty runs and runs starting at or past Count are skipped; SaveObject packs objects
			// only for cross-reference streams, so table entries are Normal or Free.
			if (count <= 0 || objectNumber >= Count)
				return;
			writer.Write(string.Format(PdfNamedAction.b("", 0), objectNumber, count, PdfNamedAction.b("", 0)));
			for (long i = objectNumber; i < objectNumber + count; i++)
			{
				ObjectInformation info = m_xrefSectionsCached[i];
				// Each row comes from GetItem with the offset, generation and free flag of the
				// registered entry.
				string item = GetItem(info.Offset, info.Generation, info.Type == PdfReader.ObjectType.Free);
				writer.Write(item);
			}
		}

		/// <summary>
		/// Builds a row of the cross-reference table.
		/// </summary>
		internal static string GetItem(long offset, long generation, bool isFree)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append(offset.ToString(PdfNamedAction.b("", 12)));
			// The generation is cast to ushort, so the free entry's -1 is written as 65535.
			builder.Append(((ushort)generation).ToString(PdfNamedAction.b("", 12)));
			builder.Append(isFree ? PdfNamedAction.b("", 12) : PdfNamedAction.b("", 12));
			builder.Append(PdfNamedAction.b("", 12));
			return builder.ToString();
		}

		private void SaveTrailer(PdfWriter writer, long count, long prevXRef)
		{
			if (writer == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 14));
			writer.Write(PdfNamedAction.b("", 14));
			PdfDictionary trailer = Trailer;
			// The link to the previous section is set only when prevXRef is nonzero.
			if (prevXRef != 0)
				trailer[PdfNamedAction.b("", 14)] = new PdfNumber(prevXRef);
			PrepareIdentifiers(trailer);
			// The object count written comes from m_count, and Encrypt is turned off on the
			// dictionary built from the trailer, so the trailer is written without encryption.
			trailer[PdfNamedAction.b("", 14)] = new PdfNumber(m_count);
			trailer = new PdfDictionary(trailer);
			trailer.Encrypt = false;
			trailer.Save(writer);
		}

		/// <summary>
		/// Forces the file identifiers to be written as ASCII.
		/// </summary>
		private void PrepareIdentifiers(PdfDictionary dictionary)
		{
			// The entry may be indirect, so it is dereferenced; without an array nothing changes.
			PdfArray identifiers = Dereference(dictionary[PdfNamedAction.b("", 2)]) as PdfArray;
			if (identifiers == null)
				return;
			foreach (PdfString identifier in identifiers)
			{
				identifier.Encode = PdfString.ForceEncoding.ASCII;
				identifier.ApplyEncoding();
			}
		}

		private void SaveEnd(PdfWriter writer, long position)
		{
			if (writer == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 16));
			writer.Write(PdfNamedAction.b("", 16));
			// The table position recorded by Save is written between two fixed markers.
			writer.Write(position.ToString() + PdfNamedAction.b("", 16));
			writer.Write(PdfNamedAction.b("", 16));
		}

		/// <summary>
		/// Writes the file header.
		/// </summary>
		private void SaveHead(PdfWriter writer)
		{
			byte[] binaryMarker = new byte[] { 37, 226, 227, 207, 211 };
			// Order: fixed prefix, version text, separator, fixed binary marker bytes, separator.
			writer.Write(PdfNamedAction.b("", 11));
			string version = GenerateFileVersion(writer.Document);
			writer.Write(version);
			writer.Write(PdfNamedAction.b("", 11));
			writer.Write(binaryMarker);
			writer.Write(PdfNamedAction.b("", 11));
		}

		private string GenerateFileVersion(PdfDocumentBase document)
		{
			if (document == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 19));
			// The version is the integer value of the document's FileStructure.Version, appended
			// to a fixed prefix.
			int version = (int)document.FileStructure.Version;
			string header = PdfNamedAction.b("", 19) + version.ToString();
			return header;
		}

		private bool IsCrossReferenceStream(PdfDocumentBase document)
		{
			if (document == null)
				throw new ArgumentNullException(PdfNamedAction.b("", 16));
			bool result = false;
			// A loaded document keeps the form it was read in, a trailer that is a stream,
			// whatever FileStructure says; a document without a reader follows its
			// CrossReferenceType setting.
			if (m_reader != null)
				result = m_reader.Trailer is PdfStream;
			else
				result = document.FileStructure.CrossReferenceType == PdfCrossReferenceType.CrossReferenceStream;
			return result;
		}
		#endregion

		#region 'IDisposable' members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);    
		}

		/// <summary>
		/// Closing cross-reference section.
		/// </summary>
		/// <param name="disposing">Indicating disposing.</param>
		public void Dispose(bool disposing)
		{
            // Repeated calls do nothing; the first one closes the file stream and drops the
            // reader, catalog, trailer, document and cache, so the table can no longer be used.
            if (this.m_isDisposed)
                return;
			if (m_fileStream != null)
			{
				m_fileStream.Close();
				m_fileStream = null;
			}
			if (m_xrefSectionsCached != null)
			{
				m_xrefSectionsCached.Clear();
				m_xrefSectionsCached = null;
			}
			this.m_reader = null;
			this.m_documentCatalog = null;
			this.m_crossReferenceTrailer = null;
			this.m_document = null;
            this.m_isDisposed = true;
			this.m_Pdfobjects = null;
		}
		#endregion

		#region Nested types
		/// <summary>
		/// Information about a registered object.
		/// </summary>
		public class ObjectInformation
		{
			private long m_objectNumber;
			public int Generation;
			private long m_offset;
			private PdfArchiveStream m_archive;
			public PdfReader.ObjectType Type;
			private CReference m_crossTable;

			internal long ObjectNumber
			{
				get
				{
					// A packed entry starts with number 0, and its number is fetched from its
					// archive through GetReference on first read; that call assigns the archive a
					// number if it has none yet.
					if (m_objectNumber == 0 && m_archive != null)
						m_objectNumber = m_crossTable.GetReference(m_archive).ObjNum;
					return m_objectNumber;
				}
			}

			internal long Offset
			{
				get
				{
					long offset;
					// For a packed entry m_offset holds the object's own number, and the archive
					// turns it into the object's index inside the stream.
					if (m_archive != null)
						offset = m_archive.GetIndex(m_offset);
					else
						offset = m_offset;
					return offset;
				}
			}

			public ObjectInformation(long offset, PdfReference reference)
			{
				if (reference == null)
					throw new ArgumentNullException(PdfNamedAction.b("", 2));
				m_offset = offset;
				Generation = reference.GenNum;
				m_objectNumber = reference.ObjNum;
				// Direct entries default to Normal; the three-argument overload below can mark
				// them free.
				Type = PdfReader.ObjectType.Normal;
			}

			public ObjectInformation(long offset, PdfReference reference, bool free)
				: this(offset, reference)
			{
				Type = free ? PdfReader.ObjectType.Free : PdfReader.ObjectType.Normal;
			}

			public ObjectInformation(CReference crossTable, PdfArchiveStream archive, PdfReference reference)
			{
				m_crossTable = crossTable;
				m_archive = archive;
				// Generation stays 0 for packed entries, and the object number is kept in m_offset
				// for the index lookup in Offset.
				m_offset = reference.ObjNum;
				Type = PdfReader.ObjectType.Packed;
			}
		}

		/// <summary>
		/// Object stream with its reference.
		/// </summary>
		internal class ArchiveInformation
		{
			/// <summary>
			/// Null until GetArchiveReference or SaveArchives assigns a number.
			/// </summary>
			public PdfReference Reference;
			public PdfArchiveStream Archive;

			public ArchiveInformation(PdfReference reference, PdfArchiveStream archive)
			{
				Reference = reference;
				Archive = archive;
			}
		}
		#endregion
	}
}
