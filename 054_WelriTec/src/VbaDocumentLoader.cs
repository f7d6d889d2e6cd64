/*
 * Loads a document from an XML entry stream by walking the root element's children and passing
 * each known element to a dedicated loader for names, shape defaults, background, settings,
 * controls, fonts, OLE data, the macro project, body, styles and lists. Binary parts arrive as
 * base64 text, are decoded into mediaData by name, and are then unpacked by LoadOleData into
 * oleData or by ReadVbaProject into the document's macro fields. Other loaders reach the shared
 * state through GetEntryProvider, GetMediaData, LoadOleObject and the list-name getters. The
 * document's IsLoadComplete stays false during the element loop and is set true just before
 * FinishLoad and ApplyDeferredSettings run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal partial class VbaDocumentLoader : DocumentReaderBase
{
	/// <summary>
	/// Builds the empty lookup tables and wraps the stream in the XML entry reader; preserveMacros
	/// keeps its default of false here.
	/// </summary>
	internal VbaDocumentLoader(Stream stream, WelriTec.Document document, ReaderContext context)
		: base(document, context)
	{
		// Decoded binary parts keyed by their name attribute, filled by LoadMediaEntries and read
		// through GetMediaData.
		this.mediaData = new System.Collections.Generic.Dictionary<string, byte[]>();
		// Unpacked OLE payloads keyed by compound-storage entry name, consumed by LoadOleObject.
		this.oleData = new System.Collections.Generic.Dictionary<string, byte[]>();
		this.listStyleNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
		this.listLevelNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
		// Keys are a namespace URI joined directly to a local name; the value equals the key, so
		// only membership matters to HasRegisteredName.
		this.registeredNames = new System.Collections.Generic.Dictionary<string, string>();
		this.entryReader = new XmlEntryReader(stream);
	}

	/// <summary>
	/// Runs the full initialisation of the first constructor, then records the flag later returned
	/// by ShouldPreserveMacros.
	/// </summary>
	internal VbaDocumentLoader(Stream stream, WelriTec.Document document, ReaderContext context, bool preserveMacros)
		: this(stream, document, context)
	{
		this.preserveMacros = preserveMacros;
	}

	/// <summary>
	/// Repeats the first constructor's table setup without a reader context, so any table added
	/// there must also be created here.
	/// </summary>
	internal VbaDocumentLoader(Stream stream, WelriTec.Document document)
		: base(document)
	{
		this.mediaData = new System.Collections.Generic.Dictionary<string, byte[]>();
		this.oleData = new System.Collections.Generic.Dictionary<string, byte[]>();
		this.listStyleNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string>();
		this.listLevelNames = new System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string>();
		this.registeredNames = new System.Collections.Generic.Dictionary<string, string>();
		this.entryReader = new XmlEntryReader(stream);
	}

	internal void ReadVbaStorage()
	{
		int key = 12;
		string name;
		int index;

		this.GetDocument().IsLoadComplete = false;
		// The attribute lookup defaults to an empty string, so a missing attribute leaves
		// compatible format off unless the fixed comparison value matches that default.
		this.SetCompatibleFormat(this.entryReader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", key), "") == WelriTec.BookmarkStart.DecodeString("", key));

		while (this.entryReader.ReadWithin(WelriTec.BookmarkStart.DecodeString("", key)))
		{
			// Nodes without a local name are skipped so the loop can advance.
			if ((name = this.entryReader.LocalName()) == null)
			{
				this.entryReader.Skip();
				continue;
			}
			// The name-to-index table is static, so it is built on first use and reused by every
			// later loader; Dictionary.Add would throw if two of its 13 names were equal.
			if (BookmarkIndexMap.ElementIndexMap == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(13);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 0);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 1);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 2);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 3);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 4);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 5);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 6);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 7);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 8);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 9);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 10);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 11);
				dictionary.Add(WelriTec.BookmarkStart.DecodeString("", key), 12);
				BookmarkIndexMap.ElementIndexMap = dictionary;
			}
			// Elements whose names are not in the table are skipped whole.
			if (!BookmarkIndexMap.ElementIndexMap.TryGetValue(name, out index))
			{
				this.entryReader.Skip();
				continue;
			}
			// Each index from 0 to 12 selects one handler, matching the order the names were added
			// to the table.
			switch (index)
			{
			case 0:
				this.ReadRegisteredName();
				break;
			case 1:
				ShapeLoader.LoadShapeDefaults(this);
				break;
			case 2:
				ShapeLoader.LoadBackground(this);
				break;
			case 3:
				SettingsLoader.Load(this);
				break;
			case 4:
				break;
			case 5:
				ControlLoader.LoadControls(this);
				break;
			case 6:
				// Fonts are loaded before control fonts within the same element.
				FontLoader.LoadFonts(this);
				ControlLoader.LoadControlFonts(this);
				break;
			case 7:
				this.LoadOleData();
				break;
			case 8:
				this.ReadVbaProject();
				break;
			case 9:
				this.entryReader.Skip();
				break;
			case 10:
				ContentWriter.LoadBody(this);
				break;
			case 11:
				StyleLoader.LoadStyles(this);
				break;
			case 12:
				ListLevelLoader.LoadLists(this);
				break;
			default:
				this.entryReader.Skip();
				break;
			}
		}

		// The load flag is set before FinishLoad and ApplyDeferredSettings, so both run against a
		// document marked complete.
		this.GetDocument().IsLoadComplete = true;
		this.FinishLoad();
		this.ApplyDeferredSettings();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsEndOfStream()
	{
		if (!this.HasRegisteredName())
		{
			return !this.entryReader.CanRead();
		}
		return false;
	}

	/// <summary>
	/// Collects two child element texts until ReadNext fails and stores their concatenation; a
	/// repeated child overwrites the earlier value and a missing one contributes an empty string.
	/// </summary>
	private void ReadRegisteredName()
	{
		int key = 6;
		string name;
		string prefix = "";
		string localName = "";

		while (this.entryReader.ReadNext())
		{
			if ((name = this.entryReader.LocalName()) == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				prefix = this.entryReader.ReadElementString();
			}
			else if (name == WelriTec.BookmarkStart.DecodeString("", key))
			{
				localName = this.entryReader.ReadElementString();
			}
		}

		string text = prefix + localName;
		// Indexer assignment lets a duplicate name overwrite instead of throwing.
		this.registeredNames[text] = text;
	}

	private void LoadOleData()
	{
		// Binary data is loaded first so the named OLE part is present in mediaData.
		this.LoadBinaryData();
		byte[] data = this.GetMediaData(WelriTec.BookmarkStart.DecodeString("", 13));
		if (data.Length <= 0)
		{
			return;
		}
		MemoryStream stream = new MemoryStream(data);
		// Each entry of the compound storage is unpacked and stored under its entry name, a later
		// duplicate replacing an earlier one.
		IStorageRoot storage = new IStorageRoot(stream);
		IDictionaryEnumerator enumerator = storage.ReadEntries().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				byte[] array = VbaDocumentLoader.ReadOleStream((Stream)dictionaryEntry.Value);
				this.oleData[(string)dictionaryEntry.Key] = array;
			}
		}
		finally
		{
			// The enumerator is disposed only when it implements IDisposable.
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	private static byte[] ReadOleStream(Stream stream)
	{
		// The first four bytes of each entry stream are skipped before the rest is decompressed
		// with the stored method.
		stream.Position = 4L;
		return ZipArchive.Decompress(stream, 0, Spire.Compression.Zip.CompressionMethod.Stored);
	}

	private void ReadVbaProject()
	{
		WelriTec.Document document = this.GetDocument();
		this.LoadBinaryData();
		MemoryStream stream = new MemoryStream(this.GetMediaData(WelriTec.BookmarkStart.DecodeString("", 16)));
		BinaryReader reader = new BinaryReader(stream);
		// A fixed 10-byte header precedes the first record, and each loop pass begins by reading a
		// 4-byte record type.
		reader.ReadBytes(10);

		int recordLength = 0;
		int signatureLength = 0;
		int uncompressedSize = 0;
		int compressedSize = 0;
		int recordType = 0;

		while (stream.Position < stream.Length)
		{
			recordType = reader.ReadInt32();
			// After the length come 8 skipped bytes and four 4-byte integers, so the 20 subtracted
			// counts 8+4+4+4 and the remainder is the payload: length 120 with a 40-byte signature
			// leaves 60 bytes.
			if (recordType == -267976704)
			{
				recordLength = reader.ReadInt32();
				reader.ReadBytes(8);
				signatureLength = reader.ReadInt32();
				document.VbaDocumentEvents = (WelriTec.Documents.Converters.VbaDocumentEvents)reader.ReadInt32();
				if (signatureLength > 0)
				{
					document.VbaSignature = reader.ReadBytes(signatureLength);
				}
				uncompressedSize = reader.ReadInt32();
				compressedSize = recordLength - signatureLength - 20;
				if (compressedSize > 0)
				{
					byte[] compressed = reader.ReadBytes(compressedSize);
					// The payload is decompressed to the declared size and parsed as compound
					// storage whose entries become the document's macros.
					byte[] value = ZipArchive.Decompress(compressed, uncompressedSize, Spire.Compression.Zip.CompressionMethod.Stored);
					MemoryStream macroStream = new MemoryStream(value);
					IStorageRoot storage = new IStorageRoot(macroStream);
					document.VbaMacros = storage.ReadEntries();
				}
			}
			else if (recordType == -268369920 || recordType == -267714560)
			{
				// Both values of these records are read and discarded.
				reader.ReadInt32();
				reader.ReadInt32();
			}
			else if (recordType == -267583488)
			{
				// Length-prefixed record whose body goes to ReadExtendedRecord; any other record
				// type consumes only its 4-byte type.
				int count = reader.ReadInt32();
				byte[] data = reader.ReadBytes(count);
				this.ReadExtendedRecord(data);
			}
		}
	}

	private void ReadExtendedRecord(byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		stream.Position = 16L;
	}

	/// <summary>
	/// Remembers the current element's name and reads only inside it, handing each child with the
	/// fixed binary-data name to ReadBinaryDataElement.
	/// </summary>
	private void LoadBinaryData()
	{
		string name;
		this.entryReader.MoveToContent();
		string rootName = this.entryReader.LocalName();

		while (this.entryReader.ReadWithin(rootName))
		{
			if ((name = this.entryReader.LocalName()) != null && name == WelriTec.BookmarkStart.DecodeString("", 0))
			{
				this.ReadBinaryDataElement();
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override EntryProvider GetEntryProvider()
	{
		return this.entryReader;
	}

	public override WelriTec.Fields.DocOleObject LoadOleObject(string name, WelriTec.Fields.DocOleObject oleObject)
	{
		// Unknown names return null without touching the passed object.
		if (!this.oleData.ContainsKey(name))
		{
			return null;
		}
		byte[] data = this.oleData[name];
		using (MemoryStream stream = new MemoryStream(data))
		{
			// A second stream over the same bytes is used so that disposing the local stream at
			// the end of the using block leaves NativeDataStream readable.
			oleObject.NativeDataStream = new MemoryStream(data);
			WelriTec.Documents.OleObjectType type = oleObject.OleObjectType;
			switch (type)
			{
			case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
			case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
			case WelriTec.Documents.OleObjectType.ExcelChart:
			case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
			case WelriTec.Documents.OleObjectType.ExcelWorksheet:
			case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
			case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
			case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
			case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
			case WelriTec.Documents.OleObjectType.PowerPointPresentation:
			case WelriTec.Documents.OleObjectType.PowerPointSlide:
			case WelriTec.Documents.OleObjectType.VisioDrawing:
			case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
			case WelriTec.Documents.OleObjectType.WordDocument:
			case WelriTec.Documents.OleObjectType.WordMacroDocument:
			case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
				// For the listed types the stored bytes are kept unchanged as the native data.
				break;
			default:
				{
					CompoundFile2 compoundFile = null;
					// Other types are parsed as a compound file, and data is replaced by the
					// object data extracted from its root storage.
					stream.Position = 0L;
					compoundFile = new CompoundFile2(stream);
					OleObjectStorage storage = new OleObjectStorage();
					storage.ReadStorage(compoundFile.RootStorage());
					data = storage.ObjectData();
					// Package objects additionally receive the file name and path read from the
					// storage.
					if (oleObject.OleObjectType == WelriTec.Documents.OleObjectType.Package)
					{
						oleObject.SetPackageFileNames(storage.FileName(), storage.FilePath());
					}
					break;
				}
			}
		}
		// The same byte array becomes both the native data and the OLE data, with an empty string
		// as the second argument.
		oleObject.SetNativeData(data);
		oleObject.SetOleData(data, string.Empty);
		return oleObject;
	}

	public override byte[] GetMediaData(string name)
	{
		// Unknown names yield null rather than an empty array.
		if (this.mediaData.ContainsKey(name))
		{
			return this.mediaData[name];
		}
		return null;
	}

	public override string NormalizeName(string name)
	{
		return name;
	}

	public override bool IsExternalTarget(string target)
	{
		int key = 14;
		// A target counts as external when it lacks the fixed prefix; a null target throws when
		// StartsWith is called on it.
		return !target.StartsWith(WelriTec.BookmarkStart.DecodeString("", key));
	}

	public override void LoadMediaEntries()
	{
		int key = 16;
		string name = this.entryReader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", key), "");
		// Without a name attribute the element's text is left unread and nothing is stored.
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		string text = this.entryReader.ReadText();
		// Convert.FromBase64String throws FormatException on text that is not valid base64.
		byte[] data = Convert.FromBase64String(text);
		// The extension is lowercased so the comparisons ignore case; two extensions use
		// Decompress, a third uses DecompressRaw, and any other is kept as decoded.
		string extension = Path.GetExtension(name).ToLower();
		if (extension == WelriTec.BookmarkStart.DecodeString("", key) || extension == WelriTec.BookmarkStart.DecodeString("", key))
		{
			data = ByteCompressor.Decompress(data);
		}
		else if (extension == WelriTec.BookmarkStart.DecodeString("", key))
		{
			data = ByteCompressor.DecompressRaw(data);
		}
		// Every stored part passes through ConvertMediaData, and a repeated name replaces the
		// earlier bytes.
		this.mediaData[name] = this.ConvertMediaData(data);
	}

	public override void MarkAsTextbox(WelriTec.Fields.Shape.ShapeBase shape)
	{
		// The textbox flag is set before ProcessShape so that processing sees it.
		shape.IsTextbox = true;
		ShapeHelper.ProcessShape(this, shape);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool HasRegisteredName()
	{
		// Builds the key the same way ReadRegisteredName does, namespace URI followed directly by
		// local name.
		return this.registeredNames.ContainsKey(this.entryReader.NamespaceUri() + this.entryReader.LocalName());
	}

	/// <summary>
	/// Footnote creation is not available from this loader and always throws
	/// InvalidOperationException, as do AddComment and GetComment below.
	/// </summary>
	internal override WelriTec.Fields.Footnote CreateFootnote(WelriTec.FootnoteType type, int index)
	{
		int key = 9;
		throw new System.InvalidOperationException(WelriTec.BookmarkStart.DecodeString("", key));
	}

	internal override void AddComment(WelriTec.Fields.Comment comment)
	{
		int key = 16;
		throw new System.InvalidOperationException(WelriTec.BookmarkStart.DecodeString("", key));
	}

	internal override WelriTec.Fields.Comment GetComment(int index)
	{
		int key = 4;
		throw new System.InvalidOperationException(WelriTec.BookmarkStart.DecodeString("", key));
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsLegacyFormat()
	{
		// This loader always reports a non-legacy format.
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListStyle, string> GetListStyleNames()
	{
		// Returns the field itself, so loaders that fill it change the loader's own table.
		return this.listStyleNames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.Generic.Dictionary<WelriTec.Documents.ListLevel, string> GetListLevelNames()
	{
		return this.listLevelNames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool ShouldPreserveMacros()
	{
		// True only when the constructor taking the flag was called with true.
		return this.preserveMacros;
	}
}
