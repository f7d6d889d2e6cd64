/*
 * Reads an XML Word package through a WordXmlReader by walking the children of the root element
 * and sending each known element name to a handler chosen from an index table. Base64 binary parts
 * are decoded into embeddedFiles by name. The OLE storage and macro parts are then unpacked from
 * there: OLE streams go into oleObjectData, and the document gets its VBA macros, signature and
 * event flags. LoadOleObject later serves the stored OLE bytes back by name, and names recorded in
 * seenKeys are what IsNameRegistered and HasPendingContent check.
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

internal class WordVbaReader : DocumentReaderBase
{
	private WordXmlReader streamReader;
	/// <summary>
	/// Base64-decoded parts keyed by their name attribute; a later part with the same name replaces
	/// the earlier one.
	/// </summary>
	private Dictionary<string, byte[]> embeddedFiles;
	/// <summary>
	/// Contents of the OLE storage's streams keyed by stream name, filled by ReadOleStorage and
	/// read by LoadOleObject.
	/// </summary>
	private Dictionary<string, byte[]> oleObjectData;
	private Dictionary<ListStyle, string> listStyleNames;
	private Dictionary<ListLevel, string> listLevelNames;
	/// <summary>
	/// Namespace-plus-name keys; only key lookup is used, and each value equals its key.
	/// </summary>
	private Dictionary<string, string> seenKeys;
	/// <summary>
	/// Stays false unless the four-argument constructor sets it; read back through
	/// ShouldPreserveRaw.
	/// </summary>
	private bool preserveBinary;

	internal WordVbaReader(Stream stream, Document doc, LoadOptions options)
		: base(doc, options)
	{
		embeddedFiles = new Dictionary<string, byte[]>();
		oleObjectData = new Dictionary<string, byte[]>();
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		seenKeys = new Dictionary<string, string>();
		streamReader = new WordXmlReader(stream);
	}

	/// <summary>
	/// Chains to the three-argument constructor, so the flag is set after all dictionaries and the
	/// XML reader exist.
	/// </summary>
	internal WordVbaReader(Stream stream, Document doc, LoadOptions options, bool preserveBinary)
		: this(stream, doc, options)
	{
		this.preserveBinary = preserveBinary;
	}

	/// <summary>
	/// Same setup as the first constructor but calls the base constructor that takes only the
	/// document.
	/// </summary>
	internal WordVbaReader(Stream stream, Document doc)
		: base(doc)
	{
		embeddedFiles = new Dictionary<string, byte[]>();
		oleObjectData = new Dictionary<string, byte[]>();
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		seenKeys = new Dictionary<string, string>();
		streamReader = new WordXmlReader(stream);
	}

	internal void ReadVbaProject()
	{
		// LoadCompleted is false while elements are dispatched and becomes true before
		// FinishReading and PostProcess run.
		GetDocument().LoadCompleted = false;
		SetDocumentFlag(streamReader.GetAttribute(BookmarkStart.b("", 13), "") == BookmarkStart.b("", 13));

		while (streamReader.ReadChild(BookmarkStart.b("", 13)))
		{
			string name = streamReader.GetElementName();
			if (name == null)
			{
				streamReader.Skip();
				continue;
			}

			// The name-to-kind table is built once and kept in the shared
			// BookmarkCache.ElementIndex, so later readers reuse it; its thirteen entries map to
			// kinds 0 through 12.
			if (BookmarkCache.ElementIndex == null)
			{
				Dictionary<string, int> index = new Dictionary<string, int>(13);
				index.Add(BookmarkStart.b("", 13), 0);
				index.Add(BookmarkStart.b("", 13), 1);
				index.Add(BookmarkStart.b("", 13), 2);
				index.Add(BookmarkStart.b("", 13), 3);
				index.Add(BookmarkStart.b("", 13), 4);
				index.Add(BookmarkStart.b("", 13), 5);
				index.Add(BookmarkStart.b("", 13), 6);
				index.Add(BookmarkStart.b("", 13), 7);
				index.Add(BookmarkStart.b("", 13), 8);
				index.Add(BookmarkStart.b("", 13), 9);
				index.Add(BookmarkStart.b("", 13), 10);
				index.Add(BookmarkStart.b("", 13), 11);
				index.Add(BookmarkStart.b("", 13), 12);
				BookmarkCache.ElementIndex = index;
			}

			int kind;
			// A name missing from the table is skipped whole, so the loop resumes at the next
			// sibling.
			if (!BookmarkCache.ElementIndex.TryGetValue(name, out kind))
			{
				streamReader.Skip();
				continue;
			}

			switch (kind)
			{
				case 0:
					RegisterIgnoredElement();
					break;
				case 1:
					FieldHelper.ReadFields(this);
					break;
				case 2:
					FieldHelper.ReadFieldOptions(this);
					break;
				case 3:
					DocumentPropertyReader.Read(this);
					break;
				case 4:
					// Kind 4 is accepted and left unread by this loop.
					break;
				case 5:
					VbaEventHelper.ReadEvents(this);
					break;
				case 6:
					// Settings are read before ApplyEvents, which can then use any events stored
					// by an earlier kind-5 element.
					SettingsReader.Read(this);
					VbaEventHelper.ApplyEvents(this);
					break;
				case 7:
					ReadOleStorage();
					break;
				case 8:
					ReadMacroData();
					break;
				case 9:
					streamReader.Skip();
					break;
				case 10:
					ProcessingHelper.Process(this);
					break;
				case 11:
					MacroHelper.Read(this);
					break;
				case 12:
					RevisionHelper.Read(this);
					break;
				default:
					streamReader.Skip();
					break;
			}
		}

		GetDocument().LoadCompleted = true;
		FinishReading();
		PostProcess();
	}

	internal override bool HasPendingContent()
	{
		// True only while the current element is not in seenKeys and the stream has not ended.
		return !IsNameRegistered() && !streamReader.IsEndOfStream();
	}

	private void RegisterIgnoredElement()
	{
		string ns = "";
		string name = "";
		// Reads through the element, keeping the last text of each matching child; the two are
		// then joined into one key.
		while (streamReader.Read())
		{
			string element = streamReader.GetElementName();
			if (element == BookmarkStart.b("", 19))
			{
				ns = streamReader.ReadElementString();
			}
			else if (element == BookmarkStart.b("", 19))
			{
				name = streamReader.ReadElementString();
			}
		}
		// Same key shape as IsNameRegistered: namespace directly followed by element name, with no
		// separator.
		string key = ns + name;
		seenKeys[key] = key;
	}

	private void ReadOleStorage()
	{
		// Decodes the element's binary parts first, because the storage bytes are then looked up
		// in embeddedFiles; a missing or zero-length part leaves oleObjectData unchanged.
		ReadBinaryData();
		byte[] data = GetEmbeddedFile(BookmarkStart.b("", 5));
		if (data == null || data.Length <= 0)
		{
			return;
		}

		MemoryStream stream = new MemoryStream(data);
		DocumentStorage storage = new DocumentStorage(stream);
		foreach (DictionaryEntry entry in storage.GetStreams())
		{
			// Each stream is decompressed and stored under its stream name, replacing any entry
			// with the same name.
			byte[] content = DecompressStream((MemoryStream)entry.Value);
			oleObjectData[(string)entry.Key] = content;
		}
	}

	private static byte[] DecompressStream(Stream stream)
	{
		// The first four bytes of the stream are passed over before the rest goes to
		// ZipArchiveHelper.Decompress.
		stream.Position = 4L;
		byte[] data = ZipArchiveHelper.Decompress(stream, 0, CompressionMethod.Stored);
		return data;
	}

	private void ReadMacroData()
	{
		Document document = GetDocument();
		ReadBinaryData();
		byte[] data = GetEmbeddedFile(BookmarkStart.b("", 8));
		if (data == null)
		{
			return;
		}
		MemoryStream stream = new MemoryStream(data);
		BinaryReader reader = new BinaryReader(stream);
		// After 10 leading bytes, the data is a run of records that each start with a 32-bit tag;
		// an unmatched tag consumes only those four bytes before the loop reads the next one.
		reader.ReadBytes(10);

		while (stream.Position < stream.Length)
		{
			int tag = reader.ReadInt32();
			switch (tag)
			{
				case -268369920:
					reader.ReadInt32();
					reader.ReadInt32();
					break;
				case -267976704:
					// Record layout: total size, 8 skipped bytes, signature size, event flags,
					// signature bytes, decompressed size, then the compressed macro bytes; with
					// allSize 1000 and signatureSize 100, macroSize is 1000 - 100 - 20 = 880.
					int allSize = reader.ReadInt32();
					reader.ReadBytes(8);
					int signatureSize = reader.ReadInt32();
					document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
					if (signatureSize > 0)
					{
						document.VbaSignature = ReadSizedBytes(reader, signatureSize);
					}
					int decompressSize = reader.ReadInt32();
					if (decompressSize < 0)
					{
						// A negative decompressed size ends the read with InvalidDataException.
						throw new InvalidDataException();
					}
					int macroSize = allSize - signatureSize - 20;
					if (macroSize > 0)
					{
						byte[] compressed = ReadSizedBytes(reader, macroSize);
						byte[] decompressed = ZipArchiveHelper.Decompress(compressed, decompressSize, CompressionMethod.Stored);
						MemoryStream macroStream = new MemoryStream(decompressed);
						DocumentStorage storage = new DocumentStorage(macroStream);
						// The decompressed bytes are opened as a compound storage, and its stream
						// table becomes the document's macros.
						document.VbaMacros = storage.GetStreams();
					}
					break;
				case -267714560:
					reader.ReadInt32();
					reader.ReadInt32();
					break;
				case -267583488:
					int blobSize = reader.ReadInt32();
					byte[] blob = ReadSizedBytes(reader, blobSize);
					ParseSignature(blob);
					break;
			}
		}
	}

	private static byte[] ReadSizedBytes(BinaryReader reader, int count)
	{
		Stream stream = reader.BaseStream;
		// Negative counts and counts beyond the remaining bytes throw InvalidDataException instead
		// of letting BinaryReader.ReadBytes return a short array.
		if (count < 0 || count > stream.Length - stream.Position)
		{
			throw new InvalidDataException();
		}
		return reader.ReadBytes(count);
	}

	private void ParseSignature(byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		stream.Position = 16L;
	}

	private void ReadBinaryData()
	{
		// Loops over the children of whichever element is current and hands only the matching ones
		// to ProcessEmbeddedFile.
		streamReader.MoveToContent();
		string parent = streamReader.GetElementName();
		while (streamReader.ReadChild(parent))
		{
			string name = streamReader.GetElementName();
			if (name == BookmarkStart.b("", 17))
			{
				ProcessEmbeddedFile();
			}
		}
	}

	public override ContentSource GetContentReader()
	{
		return streamReader;
	}

	public override DocOleObject LoadOleObject(string name, DocOleObject oleObject)
	{
		// Returns null when no stream of that name was read, leaving oleObject untouched.
		if (!oleObjectData.ContainsKey(name))
		{
			return null;
		}

		byte[] data = oleObjectData[name];
		using (MemoryStream stream = new MemoryStream(data))
		{
			// NativeDataStream gets its own MemoryStream over the stored array, separate from the
			// local stream that is parsed below.
			oleObject.NativeDataStream = new MemoryStream(data);
			switch (oleObject.OleObjectType)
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
					// For these Office and Visio types the raw stream bytes are kept as the object
					// data.
					break;
				default:
					// Other types are parsed from the start as a block layout holding a package,
					// and data is replaced by the package's data; only the Package type also gets
					// a file name and content.
					stream.Position = 0L;
					BlockLayout layout = new BlockLayout(stream);
					OlePackage package = new OlePackage();
					package.Load(layout.GetPackageStream());
					data = package.GetData();
					if (oleObject.OleObjectType == OleObjectType.Package)
					{
						oleObject.SetPackageInfo(package.GetFileName(), package.GetContent());
					}
					break;
			}
		}

		oleObject.SetNativeData(data);
		oleObject.SetObjectData(data, string.Empty);
		return oleObject;
	}

	public override byte[] GetEmbeddedFile(string name)
	{
		// Returns null for an unknown name.
		if (embeddedFiles.ContainsKey(name))
		{
			return embeddedFiles[name];
		}
		return null;
	}

	public override string ResolveName(string name)
	{
		return name;
	}

	public override bool IsExternalName(string name)
	{
		return !name.StartsWith(BookmarkStart.b("", 18));
	}

	public override void ProcessEmbeddedFile()
	{
		// A part whose name attribute is missing or empty is left unread and not stored.
		string name = streamReader.GetAttribute(BookmarkStart.b("", 7), "");
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		string content = streamReader.ReadElementContent();
		// Convert.FromBase64String throws FormatException on malformed content.
		byte[] data = Convert.FromBase64String(content);

		// Extensions are lowercased before comparison, so case in the part name does not change
		// which conversion is chosen.
		string extension = Path.GetExtension(name).ToLower();
		if (extension == BookmarkStart.b("", 7) || extension == BookmarkStart.b("", 7))
		{
			data = ByteTransformer.ConvertImage(data);
		}
		else if (extension == BookmarkStart.b("", 7))
		{
			data = ByteTransformer.ConvertMetafile(data);
		}

		// Every stored part passes through PrepareImageData, whether or not a conversion ran
		// above.
		embeddedFiles[name] = PrepareImageData(data);
	}

	public override void MarkAsTextbox(ShapeBase shape)
	{
		// The textbox flag is set before the shape is handed to BookmarkPermissionCollector.
		shape.IsTextbox = true;
		BookmarkPermissionCollector.ProcessObjectInContext(this, shape);
	}

	internal override bool IsNameRegistered()
	{
		return seenKeys.ContainsKey(streamReader.GetNamespace() + streamReader.GetElementName());
	}

	/// <summary>
	/// This reader does not support footnotes or comments; each of these three members always
	/// throws InvalidOperationException.
	/// </summary>
	internal override Footnote CreateFootnote(FootnoteType type, int index)
	{
		throw new InvalidOperationException(BookmarkStart.b("", 18));
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException(BookmarkStart.b("", 14));
	}

	internal override Comment GetComment(int index)
	{
		throw new InvalidOperationException(BookmarkStart.b("", 0));
	}

	internal override bool IsEmpty()
	{
		// Always false for this reader.
		return false;
	}

	/// <summary>
	/// Returns the field itself, so callers fill and read the same dictionary the reader holds.
	/// </summary>
	internal Dictionary<ListStyle, string> GetListStyleNames()
	{
		return listStyleNames;
	}

	internal Dictionary<ListLevel, string> GetListLevelNames()
	{
		return listLevelNames;
	}

	internal bool ShouldPreserveRaw()
	{
		return preserveBinary;
	}
}
