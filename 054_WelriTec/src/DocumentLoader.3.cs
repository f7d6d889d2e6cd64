/*
 * Loads a document from an XML stream read through a WordMlReader. ReadVbaProject walks the root's
 * children, maps each element name through a shared lookup table to a kind, and passes the loader
 * itself to the style, property, body, macro, shape, field and list readers, which call back into
 * it. Base64 parts gathered by ReadMacroEntries are stored in binaryData. ReadOleData and
 * ReadEditData then pull named parts out of it: ReadOleData unpacks embedded objects that
 * ResolveOleObject later serves, and ReadEditData fills the document's VBA signature, events and
 * macros. Element names recorded by ReadIgnoredElement make HasMoreData report false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class DocumentLoader : DocumentReaderBase
{
	/// <summary>
	/// Static, so it is built once on first use in ReadVbaProject and then shared by every loader
	/// instance.
	/// </summary>
	private static Dictionary<string, int> elementKinds;

	private WordMlReader reader;
	/// <summary>
	/// Decoded parts keyed by name, filled by ReadMacroEntries and looked up through GetObjectData;
	/// null is returned for names never stored.
	/// </summary>
	private Dictionary<string, byte[]> binaryData;
	/// <summary>
	/// Unpacked embedded-object payloads keyed by stream name, filled by ReadOleData and consumed
	/// by ResolveOleObject.
	/// </summary>
	private Dictionary<string, byte[]> oleObjects;
	private Dictionary<ListStyle, string> listStyleNames;
	private Dictionary<ListLevel, string> listLevelNames;
	/// <summary>
	/// Keys are namespace URI and local name joined with no separator; the value repeats the key,
	/// so only ContainsKey matters.
	/// </summary>
	private Dictionary<string, string> ignoredElements;
	private bool keepRaw;

	internal DocumentLoader(System.IO.Stream stream, Document doc, ReadOptions options) :
		base(doc, options)
	{
		// The maps start empty and are filled only while reading, so every lookup before that
		// finds nothing.
		binaryData = new Dictionary<string, byte[]>();
		oleObjects = new Dictionary<string, byte[]>();
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		ignoredElements = new Dictionary<string, string>();
		reader = new WordMlReader(stream);
	}

	/// <summary>
	/// Chains to the three-argument constructor, so the maps and reader exist before keepRaw is
	/// set.
	/// </summary>
	internal DocumentLoader(System.IO.Stream stream, Document doc, ReadOptions options, bool keepRaw) :
		this(stream, doc, options)
	{
		this.keepRaw = keepRaw;
	}

	/// <summary>
	/// Same setup as the three-argument constructor but without read options; keepRaw stays false.
	/// </summary>
	internal DocumentLoader(System.IO.Stream stream, Document doc) :
		base(doc)
	{
		binaryData = new Dictionary<string, byte[]>();
		oleObjects = new Dictionary<string, byte[]>();
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		ignoredElements = new Dictionary<string, string>();
		reader = new WordMlReader(stream);
	}

	internal void ReadVbaProject()
	{
		// The flag is held false for the whole child loop and set true just before FinishReading
		// and CompleteDocument run.
		GetDocument().IsLoadCompleted = false;
		SetMacrosPresent(reader.GetAttribute(BookmarkStart.DecodeText("", 4), "") == BookmarkStart.DecodeText("", 4));

		while (reader.ReadChildOf(BookmarkStart.DecodeText("", 4)))
		{
			string name = reader.GetLocalName();
			if (name == null)
			{
				reader.Skip();
				continue;
			}

			// The table is filled lazily here and not in a static constructor, so the first
			// element read triggers its construction.
			if (elementKinds == null)
			{
				Dictionary<string, int> kinds = new Dictionary<string, int>(13);
				kinds.Add(BookmarkStart.DecodeText("", 4), 0);
				kinds.Add(BookmarkStart.DecodeText("", 4), 1);
				kinds.Add(BookmarkStart.DecodeText("", 4), 2);
				kinds.Add(BookmarkStart.DecodeText("", 4), 3);
				kinds.Add(BookmarkStart.DecodeText("", 4), 4);
				kinds.Add(BookmarkStart.DecodeText("", 4), 5);
				kinds.Add(BookmarkStart.DecodeText("", 4), 6);
				kinds.Add(BookmarkStart.DecodeText("", 4), 7);
				kinds.Add(BookmarkStart.DecodeText("", 4), 8);
				kinds.Add(BookmarkStart.DecodeText("", 4), 9);
				kinds.Add(BookmarkStart.DecodeText("", 4), 10);
				kinds.Add(BookmarkStart.DecodeText("", 4), 11);
				kinds.Add(BookmarkStart.DecodeText("", 4), 12);
				elementKinds = kinds;
			}

			int kind;
			// Names that are not in the table are skipped whole, so unknown elements never reach a
			// reader.
			if (!elementKinds.TryGetValue(name, out kind))
			{
				reader.Skip();
				continue;
			}

			switch (kind)
			{
				case 0:
					ReadIgnoredElement();
					break;
				case 1:
					StyleReader.ReadStyleDefaults(this);
					break;
				case 2:
					StyleReader.ReadStyles(this);
					break;
				case 3:
					DocumentPropertiesReader.Read(this);
					break;
				case 4:
					break;
				case 5:
					MacroReader.ReadCustomizations(this);
					break;
				case 6:
					// Macro reading follows the body read for the same element, so it runs only
					// after the body content is in place.
					BodyReader.Read(this);
					MacroReader.ReadMacros(this);
					break;
				case 7:
					ReadOleData();
					break;
				case 8:
					ReadEditData();
					break;
				case 9:
					reader.Skip();
					break;
				case 10:
					ShapeReader.ReadShapes(this);
					break;
				case 11:
					FieldReader.ReadFields(this);
					break;
				case 12:
					ListLevelLoader.ReadLists(this);
					break;
			}
		}

		// Finishing steps come after the loop, once every child has been dispatched.
		GetDocument().IsLoadCompleted = true;
		FinishReading();
		CompleteDocument();
	}

	internal override bool HasMoreData
	{
		get
		{
			// An element registered through ReadIgnoredElement counts as having no data, even when
			// it has content.
			if (!IsNameRegistered)
				return !reader.IsEmptyElement();
			return false;
		}
	}

	private void ReadIgnoredElement()
	{
		string namespaceUri = "";
		string elementName = "";

		while (reader.MoveToNextChild())
		{
			string name = reader.GetLocalName();
			if (name == null)
				continue;

			if (name == BookmarkStart.DecodeText("", 7))
				namespaceUri = reader.ReadElementText();
			else if (name == BookmarkStart.DecodeText("", 7))
				elementName = reader.ReadElementText();
		}

		// For example, a namespace of "urn:a" and a name of "x" give the key "urn:ax", which is
		// the same form IsNameRegistered builds from the current element. A child that is missing
		// leaves its part empty.
		string key = namespaceUri + elementName;
		ignoredElements[key] = key;
	}

	private void ReadOleData()
	{
		LoadBinaryData();
		// LoadBinaryData must run first, because GetObjectData only sees parts already gathered; a
		// missing or empty part leaves oleObjects unchanged.
		byte[] data = GetObjectData(BookmarkStart.DecodeText("", 19));
		if (data == null || data.Length <= 0)
			return;

		MemoryStream stream = new MemoryStream(data);
		VbaDecompressor decompressor = new VbaDecompressor(stream);
		foreach (DictionaryEntry entry in decompressor.ReadStreams())
		{
			byte[] content = ReadOleEntry((MemoryStream)entry.Value);
			// A repeated stream name overwrites the earlier payload.
			oleObjects[(string)entry.Key] = content;
		}
	}

	private static byte[] ReadOleEntry(System.IO.Stream stream)
	{
		// Reading starts at offset 4, so the first four bytes never appear in the returned
		// content.
		stream.Position = 4L;
		byte[] content = ZipStreamHelper.Decompress(stream, 0, CompressionMethod.Stored);
		return content;
	}

	private void ReadEditData()
	{
		Document document = GetDocument();
		LoadBinaryData();
		// The part must exist here, because a null result makes the MemoryStream constructor throw
		// ArgumentNullException. The first 10 bytes are skipped before records begin.
		MemoryStream stream = new MemoryStream(GetObjectData(BookmarkStart.DecodeText("", 1)));
		BinaryReader binaryReader = new BinaryReader(stream);
		binaryReader.ReadBytes(10);

		while (stream.Position < stream.Length)
		{
			// Each record starts with a 32-bit type. Types not matched below consume only these
			// four bytes, and the loop goes on with the next four.
			int recordType = binaryReader.ReadInt32();

			if (recordType > -267976704)
			{
				if (recordType == -267714560)
				{
					binaryReader.ReadInt32();
					binaryReader.ReadInt32();
				}
				else if (recordType == -267583488)
				{
					int length = binaryReader.ReadInt32();
					ReadRecordBytes(binaryReader, length);
				}
			}
			else if (recordType == -268369920)
			{
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
			}
			else if (recordType == -267976704)
			{
				// The compressed size comes from the total size less the signature and 20 bytes of
				// fixed fields. For example, a total of 120 with a 40-byte signature leaves 60
				// compressed bytes.
				int totalSize = binaryReader.ReadInt32();
				binaryReader.ReadBytes(8);
				int signatureSize = binaryReader.ReadInt32();
				document.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();

				if (signatureSize > 0)
					document.VbaSignature = ReadRecordBytes(binaryReader, signatureSize);

				int uncompressedSize = binaryReader.ReadInt32();
				int compressedSize = totalSize - signatureSize - 20;
				if (compressedSize > 0)
				{
					byte[] compressed = ReadRecordBytes(binaryReader, compressedSize);
					// A declared size below zero or above the stored byte count is rejected before
					// decompression.
					if (uncompressedSize < 0 || uncompressedSize > compressed.Length)
						throw new InvalidDataException();
					byte[] project = ZipStreamHelper.Decompress(compressed, uncompressedSize, CompressionMethod.Stored);
					MemoryStream projectStream = new MemoryStream(project);
					VbaDecompressor decompressor = new VbaDecompressor(projectStream);
					document.VbaMacros = decompressor.ReadStreams();
				}
			}
		}
	}

	private static byte[] ReadRecordBytes(BinaryReader binaryReader, int count)
	{
		// Clamps the count to what the stream still holds. For example, a request for 100 bytes
		// with 30 left returns 30 bytes, and with nothing left returns an empty array.
		long remaining = binaryReader.BaseStream.Length - binaryReader.BaseStream.Position;
		if (count > remaining)
			count = (int)Math.Max(0L, remaining);
		return binaryReader.ReadBytes(count);
	}

	private void LoadBinaryData()
	{
		// The current element's name bounds the loop, so only its direct children are scanned.
		// Each call rescans the data, and ReadOleData and ReadEditData each call it.
		reader.MoveToContent();
		string parentName = reader.GetLocalName();

		while (reader.ReadChildOf(parentName))
		{
			string name = reader.GetLocalName();
			if (name != null && name == BookmarkStart.DecodeText("", 18))
				ReadBinaryEntry();
		}
	}

	public override XmlStorageReader ActiveStorage
	{
		get { return reader; }
	}

	/// <summary>
	/// Returns null for names that ReadOleData never stored, leaving the passed object untouched.
	/// </summary>
	public override DocOleObject ResolveOleObject(string name, DocOleObject oleObject)
	{
		if (!oleObjects.ContainsKey(name))
			return null;

		byte[] data = oleObjects[name];
		using (MemoryStream stream = new MemoryStream(data))
		{
			// NativeStream gets its own stream over the same bytes, because the using block
			// disposes of the local one.
			oleObject.NativeStream = new MemoryStream(data);
			OleObjectType type = oleObject.OleObjectType;

			switch (type)
			{
				case OleObjectType.Excel_97_2003_Worksheet:
				case OleObjectType.ExcelBinaryWorksheet:
				case OleObjectType.ExcelChart:
				case OleObjectType.ExcelMacroWorksheet:
				case OleObjectType.ExcelWorksheet:
				case OleObjectType.PowerPoint_97_2003_Presentation:
				case OleObjectType.PowerPoint_97_2003_Slide:
				case OleObjectType.PowerPointMacroPresentation:
				case OleObjectType.PowerPointMacroSlide:
				case OleObjectType.PowerPointPresentation:
				case OleObjectType.PowerPointSlide:
				case OleObjectType.VisioDrawing:
				case OleObjectType.Word_97_2003_Document:
				case OleObjectType.WordDocument:
				case OleObjectType.WordMacroDocument:
				case OleObjectType.VisioDrawing_2013:
					break;
				// Other object types are parsed as an entry set and rebuilt, and the rebuilt bytes
				// replace the raw payload. Package objects also take their file name and source
				// path from the rebuilt set.
				default:
					stream.Position = 0L;
					VbaProjectParser parser = new VbaProjectParser(stream);
					VbaSignatureBuilder builder = new VbaSignatureBuilder();
					builder.Load(parser.ReadEntries());
					data = builder.GetData();
					if (oleObject.OleObjectType == OleObjectType.Package)
						oleObject.SetPackageInfo(builder.GetFileName(), builder.GetSourcePath());
					break;
			}
		}

		oleObject.SetNativeData(data);
		oleObject.SetOleData(data, string.Empty);
		return oleObject;
	}

	public override byte[] GetObjectData(string name)
	{
		if (binaryData.ContainsKey(name))
			return binaryData[name];
		return null;
	}

	public override string NormalizeName(string name)
	{
		return name;
	}

	public override bool IsVisibleEntry(string name)
	{
		// Entries whose names begin with a fixed prefix are hidden.
		return !name.StartsWith(BookmarkStart.DecodeText("", 12));
	}

	public override void ReadMacroEntries()
	{
		string name = reader.GetAttribute(BookmarkStart.DecodeText("", 0), "");
		// Returns without reading the content when the name attribute is missing or empty, so
		// nothing is stored.
		if (string.IsNullOrEmpty(name))
			return;

		string content = reader.ReadContentAsString();
		byte[] data = System.Convert.FromBase64String(content);

		// The lowercased extension picks the decompression routine. Other extensions keep the
		// decoded bytes as they are.
		string extension = Path.GetExtension(name).ToLower();
		if (extension != null)
		{
			if (extension == BookmarkStart.DecodeText("", 0) || extension == BookmarkStart.DecodeText("", 0))
				data = CompressionHelper.Decompress(data);
			else if (extension == BookmarkStart.DecodeText("", 0))
				data = CompressionHelper.DecompressMso(data);
		}

		// A repeated name replaces the earlier part.
		binaryData[name] = UnwrapData(data);
	}

	public override void ApplyTextbox(ShapeBase shape)
	{
		// The shape is flagged as a textbox before TextboxReader reads its content.
		shape.IsTextbox = true;
		TextboxReader.Read(this, shape);
	}

	internal override bool IsNameRegistered
	{
		get { return ignoredElements.ContainsKey(reader.GetNamespaceUri() + reader.GetLocalName()); }
	}

	internal override Footnote GetFootnote(FootnoteType type, int index)
	{
		// Footnotes, and comments below, are not supported by this loader, so any call throws.
		throw new InvalidOperationException(BookmarkStart.DecodeText("", 13));
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException(BookmarkStart.DecodeText("", 2));
	}

	internal override Comment GetComment(int index)
	{
		throw new InvalidOperationException(BookmarkStart.DecodeText("", 5));
	}

	internal override bool HasPendingData
	{
		get { return false; }
	}

	internal Dictionary<ListStyle, string> ListStyleNameMap
	{
		// Returns the live map, so entries the list readers add are seen by every other caller.
		get { return listStyleNames; }
	}

	internal Dictionary<ListLevel, string> ListLevelNameMap
	{
		get { return listLevelNames; }
	}

	internal bool KeepRaw
	{
		// True only when the four-argument constructor was given true.
		get { return keepRaw; }
	}
}
