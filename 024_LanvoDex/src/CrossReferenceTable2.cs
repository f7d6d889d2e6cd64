/*
 * Builds a map from object number to cross-reference entry for a PDF held in a seekable stream. It
 * locates the cross-reference data near the end of the file, reads the first section into Entries
 * and takes its dictionary as the trailer, then follows the offset stored in each section
 * dictionary to earlier sections until that key is missing or the offset is zero or less. An entry
 * either points at a byte offset in the file or at an index inside a compressed object stream.
 * ResolveObject parses objects on first request and caches them in the entry. Decoded object
 * streams and their parsers are cached so each is built once.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

class CrossReferenceTable2
{
	#region Fields
	Stream baseStream;
	PdfFileReader reader;
	PdfParser parser;
	/// <summary>
	/// Filled by GetStreamParser so each object stream's bytes are wrapped in a reader and parser
	/// only once.
	/// </summary>
	System.Collections.Generic.Dictionary<PdfStream, PdfParser> streamParsers = new System.Collections.Generic.Dictionary<PdfStream, PdfParser>();
	/// <summary>
	/// Filled by GetObjectStream so each object stream is parsed and prepared with rhv only once.
	/// </summary>
	System.Collections.Generic.Dictionary<long, PdfStream> objectStreams = new System.Collections.Generic.Dictionary<long, PdfStream>();
	/// <summary>
	/// Filled on first read of Catalog and set back to null by IsModified on failure and by
	/// ReplaceEntries, so the next read looks it up again from the current trailer.
	/// </summary>
	PdfReference catalog;
	long xrefOffset;
	CrossReferenceTable crossTable;
	/// <summary>
	/// Overwritten by every ReadXrefSubsection call, so after several subsections these hold the
	/// values of the last one read.
	/// </summary>
	internal long SubsectionStart;
	internal long SubsectionCount;
	/// <summary>
	/// Starts true and is only cleared, never set back, by the constructor.
	/// </summary>
	internal bool IsValid = true;
	#endregion
	#region Indexers
	internal System.Collections.Generic.Dictionary<long, XrefEntry> Entries;
	/// <summary>
	/// Returns null rather than throwing for an unknown object number; ResolveObject turns that
	/// null into a new PdfNull.
	/// </summary>
	internal XrefEntry this[long objectNumber]
	{
		get
		{
			return ((Entries.ContainsKey(objectNumber)) ? (Entries[objectNumber]) : (null));
		}
	}
	#endregion
	#region Properties
	public long EntryCount
	{
		get
		{
			return Entries.Count;
		}
	}
	/// <summary>
	/// Trailer must already be set. A value under the key that is not a PdfReference throws
	/// PdfDocumentException, and nothing is cached in that case.
	/// </summary>
	public PdfReference Catalog
	{
		get
		{
			PdfObject root;
			PdfDictionary trailerDictionary;
			if (PdfReference.ahur(catalog, null))
			{
				trailerDictionary = Trailer;
				root = trailerDictionary.jfm(PdfNamedAction.b("", 10));
				if (root is PdfReference)
				{
					catalog = (PdfReference)root;
				}
				else
				{
					throw new PdfDocumentException(PdfNamedAction.b("", 10));
				}
			}
			return catalog;
		}
	}
	internal Stream BaseStream
	{
		get
		{
			return baseStream;
		}
	}
	internal long XrefOffset
	{
		get
		{
			return xrefOffset;
		}
	}
	public PdfFileReader Reader
	{
		get
		{
			if (reader == null)
				reader = new PdfFileReader(baseStream);

			return reader;
		}
	}
	/// <summary>
	/// Depends on Reader and crossTable, so crossTable must be assigned before the first access, as
	/// the constructor does.
	/// </summary>
	public PdfParser Parser
	{
		get
		{
			if (parser == null)
				parser = new PdfParser(this, Reader, crossTable);

			return parser;
		}
	}
	PdfDictionary trailer;
	internal PdfDictionary Trailer
	{
		get
		{
			return trailer;
		}
	}
	PdfSecurityHandler securityHandler;
	internal PdfSecurityHandler SecurityHandler
	{
		get
		{
			return securityHandler;
		}
		// Null is rejected, so once a handler is set this property cannot clear it; ResolveObject
		// and GetObjectStream pass the handler to the objects they parse.
		set
		{
			if (value == null)
				throw new System.ArgumentNullException(PdfNamedAction.b("", 6));

			securityHandler = value;
		}
	}
	#endregion
	/// <summary>
	/// The stream must be seekable and readable because reading seeks from the end and then jumps
	/// to offsets found inside the file.
	/// </summary>
	public CrossReferenceTable2(Stream stream, CrossReferenceTable table)
	{
		if (stream == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 15));
		if (!stream.CanSeek)
			throw new PdfDocumentException(PdfNamedAction.b("", 15));
		if (!stream.CanRead)
			throw new PdfDocumentException(PdfNamedAction.b("", 15));
		if (table == null)
			throw new System.ArgumentNullException(PdfNamedAction.b("", 15));

		baseStream = stream;
		crossTable = table;
		Entries = new System.Collections.Generic.Dictionary<long, XrefEntry>();
		PdfFileReader fileReader = Reader;
		PdfParser fileParser = Parser;
		long offset = fileReader.__nd4735e3a265e16eee03f5971(0L, SeekOrigin.End);
		long end = fileReader.__nd4735e3a265e16eee03f5971(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		// When the two positions differ and the line at end + 5 is non-empty and does not begin
		// with a NUL character, the first end + 5 bytes are copied into a MemoryStream, and a new
		// reader and parser over that copy are used from here on. For example, end 1000 gives a
		// 1005-byte copy.
		if (offset != end + 5L)
		{
			fileReader.abzt(end + 5L);
			string tail = fileReader.abzv();
			if (tail != string.Empty && tail[0] != '\0')
			{
				Stream truncated = new MemoryStream();
				baseStream.Position = 0L;
				byte[] buffer = new byte[end + 5L];
				baseStream.Read(buffer, 0, buffer.Length);
				truncated.Write(buffer, 0, buffer.Length);
				fileReader = new PdfFileReader(truncated);
				fileParser = new PdfParser(this, fileReader, crossTable);
			}
		}
		offset = fileReader.__nd4735e3a265e16eee03f5971(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		fileParser.wtw(offset);
		// If wuc throws, the position found by the reader's own search is used instead.
		try
		{
			offset = fileParser.wuc();
		}
		catch (Exception)
		{
			offset = fileReader.__nd4735e3a265e16eee03f5971(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
		}
		xrefOffset = offset;
		try
		{
			fileParser.wtw(offset);
			string line = fileReader.abzv();
			// When the line at offset does not match and does not start with a digit, the reader
			// searches again, and offset moves only if the match lies further into the file.
			if (line != PdfNamedAction.b("", 15) && !char.IsNumber(line[0]))
			{
				long found = fileReader.abzt(PdfNamedAction.b("", 15));
				if (found > offset)
				{
					offset = found;
					xrefOffset = offset;
				}
			}
			fileParser.wtw(offset);
			// ReadXrefSubsection and ReadStreamEntries add a number only when it is absent, so the
			// section read first keeps its entries over the same numbers in older sections reached
			// later.
			trailer = fileParser.wtw(Entries, this) as PdfDictionary;
			PdfDictionary section = trailer;
			while (section.jfx(PdfNamedAction.b("", 15)))
			{
				offset = (section.jfm(PdfNamedAction.b("", 15)) as PdfNumber).aawv();
				if (offset <= 0L)
					break;
				fileParser.wtw(offset);
				section = fileParser.wtw(Entries, this) as PdfDictionary;
			}
		}
		catch (Exception)
		{
			IsValid = false;
		}
		if (IsValid)
		{
			IsValid = IsModified();
			if (Entries.Count == 0)
				IsValid = false;
		}
	}
	/// <summary>
	/// Drops the reference only; the stream is not closed here.
	/// </summary>
	~CrossReferenceTable2()
	{
		baseStream = null;
	}
	/// <summary>
	/// Returns false and clears catalog when the lookup or parse throws, or when the catalog parses
	/// to a dictionary whose name under "Root" is not "Catalog". It returns true otherwise,
	/// including when the catalog number has no entry.
	/// </summary>
	bool IsModified()
	{
		bool modified = true;
		try
		{
			PdfReference catalogReference = Catalog;
			if (Entries.ContainsKey(catalogReference.ahur().ahud))
			{
				XrefEntry entry = Entries[catalogReference.ahur().ahud];
				PdfParser entryParser = entry.ObjectParser;
				long offset = entry.ResolveOffset;
				PdfObject catalogObject = entryParser.wty(offset);
				if (catalogObject is PdfDictionary)
				{
					PdfDictionary catalogDictionary = (PdfDictionary)catalogObject;
					PdfName typeName = catalogDictionary.jfm(("Root")) as PdfName;
					if (PdfName.__n6b86b273ff34fce19d6b804e(typeName, null))
					{
						if (typeName.aaxh() != "Catalog")
						{
							modified = false;
						}
					}
				}
			}
		}
		catch (System.Exception)
		{
			modified = false;
		}
		if (!modified)
			catalog = null;
		return modified;
	}
	/// <summary>
	/// Adopts newXRef and scans every entry. Each entry that parses to a dictionary naming
	/// "Catalog" under "Root" replaces the trailer with a fresh one holding Size and Root, so the
	/// last such entry enumerated wins. With no match the old trailer stays while catalog is null.
	/// Entries that fail to parse are skipped silently.
	/// </summary>
	internal void ReplaceEntries(System.Collections.Generic.Dictionary<long, XrefEntry> newXRef, CrossReferenceTable encrypto)
	{
		Entries.Clear();
		Entries = newXRef;
		catalog = null;
		foreach (long num in newXRef.Keys)
		{
			try
			{
				XrefEntry entry = newXRef[num];
				PdfParser entryParser = entry.ObjectParser;
				long offset = entry.ResolveOffset;
				PdfObject entryObject = entryParser.wty(offset);
				if (entryObject is PdfDictionary)
				{
					PdfDictionary dictionary = (PdfDictionary)entryObject;
					PdfName typeName = dictionary.jfm(("Root")) as PdfName;
					if (PdfName.__n6b86b273ff34fce19d6b804e(typeName, null))
					{
						if (typeName.aaxh() == "Catalog")
						{
							trailer = new PdfDictionary();
							trailer.jfl(("Size"), new PdfNumber(Entries.Count));
							trailer.jfl(("Root"), new PdfReference(new ObjectId(num, 0), encrypto));
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
	/// <summary>
	/// Values that are not ObjectId pass through unchanged. A cached Value is returned first.
	/// Compressed entries are read through ReadObjectAt and handed to the security handler with
	/// their object number. Other entries are read with wty. wtw(false) is called after every
	/// lookup that reaches an entry, undoing the wtw(true) made when crossTable.aeev() holds.
	/// </summary>
	public PdfObject ResolveObject(PdfObject obj)
	{
		if (obj == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		if (!(obj is ObjectId))
			return obj;

		ObjectId id = obj as ObjectId;
		XrefEntry entry = this[id.ahud];
		if (entry == null)
			return new PdfNull();
		if (crossTable.aeev())
			entry.ObjectParser.wtw(true);

		PdfParser entryParser = entry.ObjectParser;
		long offset = entry.ResolveOffset;
		PdfObject result;
		if (entry.Value != null)
		{
			result = entry.Value;
		}
		else if (entry.StreamLocation != null)
		{
			result = ReadObjectAt(entryParser, offset);
			if (SecurityHandler != null)
			{
				if (result is PdfDictionary)
					(result as PdfDictionary).jfu(true);
				ISaveable saveable = result as ISaveable;
				if (saveable != null)
					saveable.__nd4735e3a265e16eee03f5971(SecurityHandler, id.ahud);
			}
		}
		else
		{
			result = entryParser.wty(offset);
		}
		entry.Value = result;
		entry.ObjectParser.wtw(false);
		return result;
	}
	/// <summary>
	/// Returns null when the resolved object is not a PdfStream.
	/// </summary>
	public byte[] GetObjectBytes(PdfObject obj)
	{
		if (obj == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 14));

		PdfStream stream = ResolveObject(obj) as PdfStream;
		if (stream == null)
			return null;
		return stream.rhr();
	}
	/// <summary>
	/// The position returned by each ReadStreamEntries call is passed to the next, so subsections
	/// are decoded back to back from byte 0 of the stream data.
	/// </summary>
	internal void LoadObjectStream(PdfStream stream, System.Collections.Generic.Dictionary<long, XrefEntry> entries)
	{
		if (stream == null)
			throw new PdfDocumentException(PdfNamedAction.b("", 19));

		stream.rhv();
		System.Collections.Generic.List<ObjectStreamIndex> subsections = ReadSubsections(stream);
		int position = 0;
		foreach (ObjectStreamIndex subsection in subsections)
		{
			position = ReadStreamEntries(stream, subsection, entries, position);
		}
	}
	/// <summary>
	/// Each row holds an offset, an ignored second number and a kind character; only 'n' rows
	/// create Normal entries. A free row seen while the start is 1 lowers it to 0 once, so later
	/// rows map one number lower. For example, start 1 with rows 'f' then 'n' maps the 'n' row to
	/// object 1, not 2.
	/// </summary>
	internal void ReadXrefSubsection(PdfParser xrefParser, System.Collections.Generic.Dictionary<long, XrefEntry> entries)
	{
		SubsectionStart = (xrefParser.wud() as PdfNumber).aawv();
		SubsectionCount = (xrefParser.wud() as PdfNumber).aawv();
		for (int i = 0; i < SubsectionCount; i++)
		{
			long offset = (xrefParser.wud() as PdfNumber).aawv();
			(xrefParser.wud() as PdfNumber).aawv();
			char kind = xrefParser.wue();
			if (kind == 'n')
			{
				XrefEntry entry = new XrefEntry(ObjectType.Normal, offset, null, this);
				long objectNumber = SubsectionStart + i;
				if (!entries.ContainsKey(objectNumber))
					entries[objectNumber] = entry;
			}
			if (kind == 'f')
			{
				if (SubsectionStart == 1L)
					SubsectionStart--;
			}
		}
	}
	/// <summary>
	/// A null location means an uncompressed object, which uses the main parser field; the
	/// constructor reads Parser, so that field is already set by then.
	/// </summary>
	PdfParser GetStreamParser(CompressedObjectRef location)
	{
		if (location == null)
			return parser;

		PdfStream stream = location.ObjectStream;
		PdfParser streamParser = null;
		if (streamParsers.ContainsKey(stream))
			streamParser = streamParsers[stream];
		if (streamParser == null)
		{
			PdfFileReader streamReader = new PdfFileReader(new MemoryStream(stream.rhr(), false));
			streamParser = new PdfParser(this, streamReader, crossTable);
			streamParsers[stream] = streamParser;
		}
		return streamParser;
	}
	/// <summary>
	/// The entry for objectNumber must exist and parse to a PdfStream. It is given the security
	/// handler and object number before rhv is called and the result is cached.
	/// </summary>
	PdfStream GetObjectStream(long objectNumber)
	{
		PdfStream stream = null;
		if (objectStreams.ContainsKey(objectNumber))
			stream = objectStreams[objectNumber];
		if (stream == null)
		{
			XrefEntry entry = this[objectNumber];
			PdfParser entryParser = entry.ObjectParser;
			stream = entryParser.wty(entry.ResolveOffset) as PdfStream;
			stream.__nd4735e3a265e16eee03f5971(SecurityHandler, objectNumber);
			stream.rhv();
			objectStreams[objectNumber] = stream;
		}
		return stream;
	}
	/// <summary>
	/// Size must be nonzero. With no index array, one subsection from object 0 covers size rows.
	/// Otherwise the array must have an even length and is read as start/count pairs, so [0 5 10 3]
	/// gives (0,5) and (10,3).
	/// </summary>
	System.Collections.Generic.List<ObjectStreamIndex> ReadSubsections(PdfStream stream)
	{
		System.Collections.Generic.List<ObjectStreamIndex> subsections = new System.Collections.Generic.List<ObjectStreamIndex>();
		int size = (stream.jfm(PdfNamedAction.b("", 1)) as PdfNumber).aawv();
		if (size == 0)
			throw new PdfDocumentException(PdfNamedAction.b("", 1));

		PdfObject indexObject = stream.jfm(PdfNamedAction.b("", 1));
		if (indexObject == null)
		{
			subsections.Add(new ObjectStreamIndex(size));
			return subsections;
		}
		PdfArray index = ResolveObject(indexObject) as PdfArray;
		if (index == null)
			throw new PdfDocumentException(PdfNamedAction.b("", 1));
		if ((index.aksa() & 1) != 0)
			throw new PdfDocumentException(PdfNamedAction.b("", 1));

		int i = 0;
		while (i < index.aksa())
		{
			int start = (index.akrz(i) as PdfNumber).aawv();
			i++;
			int count = (index.akrz(i) as PdfNumber).aawv();
			subsections.Add(new ObjectStreamIndex(start, count));
			i++;
		}
		return subsections;
	}
	/// <summary>
	/// subsection.RelativeOffset is used as the row count. Each field is a big-endian integer of
	/// widths[field] bytes, and a width of 0 yields 0. With widths [1 2 1] and bytes 01 00 1F 00,
	/// the row is type 1 with offset 31. Type 1 keeps the offset, type 2 records the stream number
	/// and index, and type 0 adds nothing. The return value is the byte position after the last
	/// row.
	/// </summary>
	int ReadStreamEntries(PdfStream stream, ObjectStreamIndex subsection, System.Collections.Generic.Dictionary<long, XrefEntry> entries, int position)
	{
		int current = position;
		PdfArray widthsArray = ResolveObject(stream.jfm(PdfNamedAction.b("", 12))) as PdfArray;
		int fieldCount = widthsArray.aksa();
		int[] widths = new int[fieldCount];
		for (int i = 0; i < fieldCount; i++)
		{
			widths[i] = (widthsArray.akrz(i) as PdfNumber).aawv();
		}
		long[] fields = new long[fieldCount];
		byte[] data = stream.rhr();
		int count = subsection.RelativeOffset;
		for (int entryIndex = 0; entryIndex < count; entryIndex++)
		{
			for (int field = 0; field < fieldCount; field++)
			{
				int value = 0;
				for (int b = 0; b < widths[field]; b++)
				{
					value <<= 8;
					value += data[current++];
				}
				fields[field] = value;
			}
			long offset = 0L;
			CompressedObjectRef location = null;
			if (fields[0] == 1L)
			{
				offset = fields[1];
			}
			else if (fields[0] == 2L)
			{
				location = new CompressedObjectRef(fields[1], fields[2], new StreamLoader(GetObjectStream));
			}
			XrefEntry entry = null;
			if (fields[0] != 0L)
				entry = new XrefEntry((ObjectType)fields[0], offset, location, this);
			if (entry != null)
			{
				long objectNumber = subsection.ObjectNumber + entryIndex;
				if (!entries.ContainsKey(objectNumber))
					entries[objectNumber] = entry;
			}
		}
		return current;
	}
	/// <summary>
	/// wuf moves the parser to offset, then wud reads the single object found there.
	/// </summary>
	PdfObject ReadObjectAt(PdfParser objectParser, long offset)
	{
		objectParser.wuf(offset);
		PdfObject result = objectParser.wud();
		return result;
	}
	/// <summary>
	/// The stream is fetched through loader on the first ObjectStream access and kept afterward;
	/// ReadStreamEntries supplies GetObjectStream as the loader.
	/// </summary>
	internal class CompressedObjectRef
	{
		long streamNumber;
		long index;
		PdfStream stream;
		StreamLoader loader;
		public PdfStream ObjectStream
		{
			get
			{
				if (stream == null)
					stream = loader(streamNumber);

				return stream;
			}
		}
		public long IndexInStream
		{
			get
			{
				return index;
			}
		}
		internal long StreamNumber
		{
			get
			{
				return streamNumber;
			}
		}
		public CompressedObjectRef(long streamNumber, long index, StreamLoader loader)
		{
			this.streamNumber = streamNumber;
			this.index = index;
			this.loader = loader;
		}
	}
	internal class XrefEntry
	{
		ObjectType kind;
		CompressedObjectRef streamLocation;
		PdfParser parser;
		long offset;
		CrossReferenceTable2 table;
		public PdfObject Value;
		public ObjectType Kind
		{
			get
			{
				return kind;
			}
		}
		/// <summary>
		/// Resolved through the owning table on first use, so a packed entry shares its stream's
		/// cached parser.
		/// </summary>
		public PdfParser ObjectParser
		{
			get
			{
				if (parser == null)
					parser = table.GetStreamParser(streamLocation);

				return parser;
			}
		}
		/// <summary>
		/// A zero offset on a packed entry triggers the lookup. The parser rewinds to 0 and reads
		/// count number pairs from the stream start. The second number of the pair at IndexInStream
		/// is then added to a value from the stream dictionary. Pairs (12 0)(15 40), index 1 and
		/// value 100 give offset 140. The result is stored, so this runs once. An unpacked entry
		/// with offset 0 simply returns 0.
		/// </summary>
		public long ResolveOffset
		{
			get
			{
				if (offset == 0L)
				{
					PdfParser streamParser = ObjectParser;
					streamParser.wuf(0L);
					if (StreamLocation != null)
					{
						PdfObject countObject = StreamLocation.ObjectStream.jfm(PdfNamedAction.b("", 9));
						int count = (countObject as PdfNumber).aawv();
						byte[] streamData = StreamLocation.ObjectStream.rhr();
						// Count must lie between 0 and half the data length, since every pair
						// needs at least two bytes.
						if (count < 0 || streamData == null || count > streamData.Length / 2)
							throw new PdfDocumentException(PdfNamedAction.b("", 9) + StreamLocation.StreamNumber);

						int[] offsets = new int[count * 2];
						ObjectParser.wtu().Clear();
						for (int i = 0; i < count; i++)
						{
							PdfObject value = streamParser.wud();
							if (value is PdfNumber)
								offsets[i * 2] = (value as PdfNumber).aawv();
							value = streamParser.wud();
							if (value is PdfNumber)
								offsets[i * 2 + 1] = (value as PdfNumber).aawv();
						}
						ObjectParser.wtu().Clear();
						long index = StreamLocation.IndexInStream;
						if (index * 2L >= offsets.Length)
							throw new PdfDocumentException(PdfNamedAction.b("", 9) + StreamLocation.StreamNumber);

						offset = offsets[index * 2L + 1L];
						long first = (StreamLocation.ObjectStream.jfm(PdfNamedAction.b("", 9)) as PdfNumber).aawv();
						offset += first;
					}
				}
				return offset;
			}
		}
		public CompressedObjectRef StreamLocation
		{
			get
			{
				return streamLocation;
			}
		}
		public static long OffsetOf(XrefEntry entry)
		{
			return entry.ResolveOffset;
		}
		public XrefEntry(ObjectType kind, long offset, CompressedObjectRef streamLocation, CrossReferenceTable2 table)
		{
			this.kind = kind;
			this.offset = offset;
			this.streamLocation = streamLocation;
			this.table = table;
		}
	}
	struct ObjectStreamIndex
	{
		public int ObjectNumber;
		public int RelativeOffset;
		public ObjectStreamIndex(int objectNumber, int relativeOffset)
		{
			ObjectNumber = objectNumber;
			RelativeOffset = relativeOffset;
		}
		/// <summary>
		/// Starts the subsection at object number 0.
		/// </summary>
		public ObjectStreamIndex(int relativeOffset)
		{
			ObjectNumber = 0;
			RelativeOffset = relativeOffset;
		}
	}
	internal delegate PdfStream StreamLoader(long streamNumber);
	/// <summary>
	/// The numeric values must match the type field of stream rows, because ReadStreamEntries casts
	/// fields[0] straight to this enum.
	/// </summary>
	internal enum ObjectType
	{
		Free = 0,
		Normal = 1,
		Packed = 2,
	}
}
