/*
 * Reads a document stored as XML through a storage cursor: it walks the children of the root
 * element, hands each known element name to a binder or reader, and turns embedded binary parts
 * into the document's macro, signature and OLE data. Several dictionaries hold state between
 * steps. Embedded parts are keyed by name. Decompressed modules are filled by
 * ReadCompressedModules and looked up by LoadOleObject. Processed keys are filled by
 * ReadProcessedKey and tested by HasProcessedName. ReadVbaProject drives the whole read and
 * finishes the document once the walk ends.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class VbaProjectReader : DocumentReaderBase
{
	/// <summary>
	/// Creates empty caches and wraps the stream in the storage cursor that every later read goes
	/// through.
	/// </summary>
	internal VbaProjectReader(Stream stream, Document document, ImportOptions options) : base(document, options)
	{
		this.embeddedObjects = new Dictionary<string, byte[]>();
		this.compressedModules = new Dictionary<string, byte[]>();
		this.listStyleNames = new Dictionary<ListStyle, string>();
		this.listLevelNames = new Dictionary<ListLevel, string>();
		this.processedKeys = new Dictionary<string, string>();
		this.storage = new XmlDocumentStorage(stream);
	}

	/// <summary>
	/// Runs the first constructor, then keeps the macro flag that IsVbaEnabled returns.
	/// </summary>
	internal VbaProjectReader(Stream stream, Document document, ImportOptions options, bool macroEnabled) : this(stream, document, options)
	{
		this.macroEnabled = macroEnabled;
	}

	/// <summary>
	/// Sets up the same caches as the first constructor but passes no import options to the base.
	/// </summary>
	internal VbaProjectReader(Stream stream, Document document) : base(document)
	{
		this.embeddedObjects = new Dictionary<string, byte[]>();
		this.compressedModules = new Dictionary<string, byte[]>();
		this.listStyleNames = new Dictionary<ListStyle, string>();
		this.listLevelNames = new Dictionary<ListLevel, string>();
		this.processedKeys = new Dictionary<string, string>();
		this.storage = new XmlDocumentStorage(stream);
	}

	/// <summary>
	/// IsLoaded stays false for the whole element walk and becomes true only before EndReading and
	/// CompleteDocument, which run in that order after the last child.
	/// </summary>
	internal void ReadVbaProject()
	{
		this.GetDocument().IsLoaded = false;
		// The flag is true only when the root attribute's value equals the same literal used as
		// its name; a missing attribute yields "" and so false.
		this.SetDocumentFlag(this.storage.GetAttribute(BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 14), "") == BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 14));
		while (this.storage.ReadWithin(BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 14)))
		{
			string text = this.storage.GetLocalName();
			// Nodes without a local name are skipped so the loop keeps advancing.
			if (text == null)
			{
				this.storage.Skip();
				continue;
			}
			// The name-to-index table is built once and kept in a static field, so later readers
			// reuse it.
			if (LookupTables.VbaElementIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 0);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 1);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 2);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 3);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 4);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 5);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 6);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 7);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 8);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 9);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 10);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 11);
				dictionary.Add(BookmarkStart.DecodeString("", 14), 12);
				LookupTables.VbaElementIndex = dictionary;
			}
			// Unknown names and index 9 are skipped. Index 4 consumes nothing here, and the next
			// ReadWithin moves on.
			if (LookupTables.VbaElementIndex.TryGetValue(text, out int num))
			{
				switch (num)
				{
				case 0:
					this.ReadProcessedKey();
					break;
				case 1:
					StyleBinder.BindStyles(this);
					break;
				case 2:
					StyleBinder.BindFonts(this);
					break;
				case 3:
					DocumentPropertyBinder.Bind(this);
					break;
				case 4:
					break;
				case 5:
					DocumentEventBinder.BindEvents(this);
					break;
				case 6:
					StyleWriter.WriteStyles(this);
					DocumentEventBinder.BindDocument(this);
					break;
				case 7:
					this.ReadCompressedModules();
					break;
				case 8:
					this.ReadVbaData();
					break;
				case 9:
					this.storage.Skip();
					break;
				case 10:
					ReaderExtensions.ReadElement(this);
					break;
				case 11:
					SettingsBinder.Bind(this);
					break;
				case 12:
					ListBinder.BindLists(this);
					break;
				default:
					this.storage.Skip();
					break;
				}
			}
			else
			{
				this.storage.Skip();
			}
		}
		this.GetDocument().IsLoaded = true;
		this.EndReading();
		this.CompleteDocument();
	}

	internal override bool HasNoPendingData
	{
		get
		{
			return !this.HasProcessedName && !this.storage.IsAtEnd();
		}
	}

	/// <summary>
	/// Joins the text of the two matching children into one key that is stored as its own value. A
	/// missing child adds "", and a repeated key overwrites. For example, children "w" and "p" give
	/// the key "wp".
	/// </summary>
	private void ReadProcessedKey()
	{
		string text = "";
		string text2 = "";
		while (this.storage.ReadChild())
		{
			string a = this.storage.GetLocalName();
			if (a == BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 19))
			{
				text = this.storage.ReadElementText();
			}
			else if (a == BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 19))
			{
				text2 = this.storage.ReadElementText();
			}
		}
		// The prefix-then-name order matches how HasProcessedName builds its lookup key.
		string text4 = text + text2;
		this.processedKeys[text4] = text4;
	}

	/// <summary>
	/// Each module from the named part is decompressed and stored under its entry key, which
	/// LoadOleObject later uses as the object name.
	/// </summary>
	private void ReadCompressedModules()
	{
		this.LoadBinaryData();
		byte[] array = this.GetEmbeddedObject(BookmarkStart.DecodeString("摪採摵押摫摱摨摥", 9));
		if (array.Length > 0)
		{
			foreach (object obj in new VbaDecompressor(new MemoryStream(array)).ReadModules())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
				byte[] value = VbaProjectReader.DecompressModule((MemoryStream)dictionaryEntry.Value);
				this.compressedModules[(string)dictionaryEntry.Key] = value;
			}
		}
	}

	/// <summary>
	/// The first 4 bytes of each module stream are skipped before the rest is passed on.
	/// </summary>
	private static byte[] DecompressModule(Stream stream)
	{
		stream.Position = 4L;
		return ZipDecompressor.Decompress(stream, 0, CompressionMethod.Stored);
	}

	/// <summary>
	/// Skips a 10-byte header, then reads 4-byte record tags until the stream ends. Two tags carry
	/// two ints that are discarded. One tag holds the signature, events and macros. One tag holds a
	/// length-prefixed block. Any other tag consumes only its 4 bytes, and reading resumes at the
	/// next 4 bytes.
	/// </summary>
	private void ReadVbaData()
	{
		Document document = this.GetDocument();
		this.LoadBinaryData();
		MemoryStream memoryStream = new MemoryStream(this.GetEmbeddedObject(BookmarkStart.DecodeString("摗採摥摤採", 5)));
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(10);
		while (memoryStream.Position < memoryStream.Length)
		{
			int num = binaryReader.ReadInt32();
			if (num <= -267976704)
			{
				if (num == -268369920)
				{
					binaryReader.ReadInt32();
					binaryReader.ReadInt32();
				}
				else if (num == -267976704)
				{
					// The record length is read first. After 8 skipped bytes come the signature
					// length, the events value, the signature itself and a decompression argument.
					int num2 = binaryReader.ReadInt32();
					binaryReader.ReadBytes(8);
					int value = binaryReader.ReadInt32();
					document.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
					if (value > 0)
					{
						document.VbaSignature = VbaProjectReader.ReadBlock(binaryReader, value);
					}
					int num3 = binaryReader.ReadInt32();
					// What is left of the record after the signature and 20 fixed bytes is the
					// compressed macro data. For example, length 120 with a 40-byte signature
					// leaves 60 bytes.
					int count = num2 - value - 20;
					if (count > 0)
					{
						byte[] buffer = VbaProjectReader.ReadBlock(binaryReader, count);
						byte[] buffer2 = ZipDecompressor.Decompress(buffer, num3, CompressionMethod.Stored);
						MemoryStream input = new MemoryStream(buffer2);
						VbaDecompressor vbaDecompressor = new VbaDecompressor(input);
						document.VbaMacros = vbaDecompressor.ReadModules();
					}
				}
			}
			else if (num == -267714560)
			{
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
			}
			else if (num == -267583488)
			{
				int count2 = binaryReader.ReadInt32();
				byte[] block = VbaProjectReader.ReadBlock(binaryReader, count2);
				this.ParseExtensionBlock(block);
			}
		}
	}

	/// <summary>
	/// Clamps the read to what remains in the stream. A count of 100 with 30 bytes left reads 30,
	/// and a negative count reads 0.
	/// </summary>
	private static byte[] ReadBlock(BinaryReader reader, int count)
	{
		long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
		return reader.ReadBytes((int)Math.Max(0L, Math.Min((long)count, remaining)));
	}

	private void ParseExtensionBlock(byte[] data)
	{
		new MemoryStream(data)
		{
			Position = 16L
		};
	}

	/// <summary>
	/// Rewinds the storage and scans the root's children, reading every matching binary element.
	/// </summary>
	private void LoadBinaryData()
	{
		this.storage.Reset();
		string a = this.storage.GetLocalName();
		while (this.storage.ReadWithin(a))
		{
			string text = this.storage.GetLocalName();
			if (text == BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 2))
			{
				this.ReadBinaryDataElement();
			}
		}
	}

	public override DocumentStorage GetStorage
	{
		get
		{
			return this.storage;
		}
	}

	/// <summary>
	/// Returns null when no module has this name. NativeDataStream gets its own stream over the raw
	/// bytes. The listed Office and Visio types keep those raw bytes. Any other type is parsed as
	/// an OLE package and rebuilt, and Package objects also get the file name and ProgId. The
	/// resulting bytes become both native and object data.
	/// </summary>
	public override DocOleObject LoadOleObject(string name, DocOleObject oleObject)
	{
		byte[] array;
		if (!this.compressedModules.ContainsKey(name))
		{
			return null;
		}
		array = this.compressedModules[name];
		MemoryStream memoryStream;
		using (memoryStream = new MemoryStream(array))
		{
			oleObject.NativeDataStream = new MemoryStream(array);
			OleObjectType oleObjectType = oleObject.OleObjectType;
			switch (oleObjectType)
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
			default:
			{
				OleStreamParser oleStreamParser = null;
				memoryStream.Position = 0L;
				oleStreamParser = new OleStreamParser(memoryStream);
				OleDataBuilder oleDataBuilder = new OleDataBuilder();
				oleDataBuilder.Load(oleStreamParser.ReadPackage());
				array = oleDataBuilder.ToArray();
				if (oleObject.OleObjectType == OleObjectType.Package)
				{
					oleObject.SetOleData(oleDataBuilder.GetFileName(), oleDataBuilder.GetProgId());
				}
				break;
			}
			}
		}
		oleObject.SetNativeData(array);
		oleObject.SetObjectData(array, string.Empty);
		return oleObject;
	}

	/// <summary>
	/// Returns null, not an empty array, when no part has this name.
	/// </summary>
	public override byte[] GetEmbeddedObject(string name)
	{
		if (this.embeddedObjects.ContainsKey(name))
		{
			return this.embeddedObjects[name];
		}
		return null;
	}

	public override string NormalizeName(string name)
	{
		return name;
	}

	/// <summary>
	/// A name counts as hidden when it starts with the decoded prefix.
	/// </summary>
	public override bool IsNotHiddenName(string name)
	{
		return !name.StartsWith(BookmarkStart.DecodeString("摗採摥摤採", 3));
	}

	/// <summary>
	/// The part name comes from an attribute, and elements without one are ignored. The content is
	/// base64-decoded, then decompressed by one of two routines chosen by the lower-cased
	/// extension. The result is stored under its name after PrepareData, so a repeated name
	/// replaces the earlier part.
	/// </summary>
	public override void LoadEmbeddedObjects()
	{
		string text = this.storage.GetAttribute(BookmarkStart.DecodeString("摗採摥摤採", 14), "");
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		string a = this.storage.ReadContent();
		byte[] bytes = Convert.FromBase64String(a);
		string extension = Path.GetExtension(text).ToLower();
		if (extension == BookmarkStart.DecodeString("栮摉摛撯摱摉摫穮穵", 14) || extension == BookmarkStart.DecodeString("栮摉摛摶摤摪摰摡", 14))
		{
			bytes = CompressionUtil.Decompress(bytes);
		}
		else if (extension == BookmarkStart.DecodeString("栮摉摛摲", 14))
		{
			bytes = CompressionUtil.DecompressMso(bytes);
		}
		this.embeddedObjects[text] = this.PrepareData(bytes);
	}

	/// <summary>
	/// The shape is marked as a text box before ShapeReader reads it through this reader.
	/// </summary>
	public override void MarkAsTextbox(ShapeBase shape)
	{
		shape.IsTextbox = true;
		ShapeReader.ReadShape(this, shape);
	}

	/// <summary>
	/// True when the prefix plus local name of the current element matches a key from
	/// ReadProcessedKey.
	/// </summary>
	internal override bool HasProcessedName
	{
		get
		{
			return this.processedKeys.ContainsKey(this.storage.GetPrefix() + this.storage.GetLocalName());
		}
	}

	/// <summary>
	/// This reader creates no footnotes, so any call throws.
	/// </summary>
	internal override Footnote CreateFootnote(FootnoteType type, int index)
	{
		throw new InvalidOperationException(BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 7));
	}

	/// <summary>
	/// Comments are not supported here, so adding one throws.
	/// </summary>
	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException(BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 3));
	}

	/// <summary>
	/// Comment lookup throws for the same reason.
	/// </summary>
	internal override Comment GetComment(int index)
	{
		throw new InvalidOperationException(BookmarkStart.DecodeString("摭摪摰摢摹摨摪採", 5));
	}

	/// <summary>
	/// False, which agrees with the comment members above that throw.
	/// </summary>
	internal override bool SupportsComments
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// The same dictionary instance is returned on every call, so entries added by callers persist
	/// for the reader's lifetime.
	/// </summary>
	internal Dictionary<ListStyle, string> ListStyleNames
	{
		get
		{
			return this.listStyleNames;
		}
	}

	internal Dictionary<ListLevel, string> ListLevelNames
	{
		get
		{
			return this.listLevelNames;
		}
	}

	/// <summary>
	/// False unless the macro-enabled constructor received true.
	/// </summary>
	internal bool IsVbaEnabled
	{
		get
		{
			return this.macroEnabled;
		}
	}
}
