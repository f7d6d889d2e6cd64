/*
 * Reads a document package through a sprᤸ state object built over the input stream and fills the
 * Document from it. ReadDocumentParts walks the package's named entries and hands each one to a
 * matching loader, several of which call back into this reader. LoadImages stores decoded byte
 * blobs in m_emfList under their item names. ReadOleObjects and ReadVbaProject then look up their
 * data in that map with GetImageData, so an entry must be loaded before the part that reads it.
 * OLE payloads go into m_oleList for later LoadOleObject calls, and VBA data is written straight
 * onto the Document.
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

internal class WordVbaReader : sprῩ
{
	private sprᤸ m_State;
	private Dictionary<string, byte[]> m_emfList;
	private Dictionary<string, byte[]> m_oleList;
	private Dictionary<ListStyle, string> m_listLevelLink;
	private Dictionary<ListLevel, string> m_styleLevelLink;
	/// <summary>
	/// Keys are the concatenated names recorded by ReadParagraphChanges; the value repeats the key,
	/// so only key membership matters to HasStyleEntry.
	/// </summary>
	private Dictionary<string, string> m_paraChanged;
	/// <summary>
	/// Stays false unless the four-argument constructor sets it; IsVbaEnabled reports it.
	/// </summary>
	private bool m_isParseIgnore;

	internal WordVbaReader(Stream stream, Document doc, ReaderContext options)
		: base(doc, options)
	{
		m_emfList = new Dictionary<string, byte[]>();
		m_oleList = new Dictionary<string, byte[]>();
		m_listLevelLink = new Dictionary<ListStyle, string>();
		m_styleLevelLink = new Dictionary<ListLevel, string>();
		m_paraChanged = new Dictionary<string, string>();
		m_State = new sprᤸ(stream);
	}

	internal WordVbaReader(Stream stream, Document doc, ReaderContext options, bool parseIgnore) :
		this(stream, doc, options)
	{
		m_isParseIgnore = parseIgnore;
	}

	/// <summary>
	/// Unlike the other constructors, this calls the base without ReaderContext options.
	/// </summary>
	internal WordVbaReader(Stream stream, Document doc) : base(doc)
	{
		m_emfList = new Dictionary<string, byte[]>();
		m_oleList = new Dictionary<string, byte[]>();
		m_listLevelLink = new Dictionary<ListStyle, string>();
		m_styleLevelLink = new Dictionary<ListLevel, string>();
		m_paraChanged = new Dictionary<string, string>();
		m_State = new sprᤸ(stream);
	}

	internal void ReadDocumentParts()
	{
		// The flag is cleared for the whole dispatch loop and set to true only after every entry
		// has been visited.
		Document.ass = false;
		// A missing attribute defaults to the empty string, so the call gets false unless the
		// value is exactly "Activemode".
		ᜁ(m_State.ᜀ("ActivationMode", "") == "Activemode");

		while (m_State.ᜃ(BookmarkStart.b("", 19)))
		{
			// Names are matched case-sensitively, so "shapes" and "Shapes" go to different
			// loaders.
			switch (m_State.ᜭ())
			{
				case "Doc":
					ReadParagraphChanges();
					break;
				case "Arse":
					ShapeLoader.ᜁ(this);
					break;
				case "Label":
					ShapeLoader.ᜀ(this);
					break;
				case "UniBroString.":
					sprἳ.ᜀ(this);
					break;
				case "BroString.":
					// Unlike the default branch, this case does not call m_State.ᜂ().
					break;
				case "VBA":
					DocumentPartLoader.ᜄ(this);
					break;
				case "VBA_PROJECT":
					// Styles are read before DocumentPartLoader.ᜀ runs for the same entry.
					sprḖ.ReadStyles(this);
					DocumentPartLoader.ᜀ(this);
					break;
				case "VBAProject":
					ReadOleObjects();
					break;
				case "Macros":
					ReadVbaProject();
					break;
				case "_SX_DB_CUR":
					m_State.ᜂ();
					break;
				case "StyleSheet":
					ObjectConverter.ᜃ(this);
					break;
				case "shapes":
					spr᪰.ᜀ(this);
					break;
				case "Shapes":
					MacroLoader.ᜁ(this);
					break;
				default:
					m_State.ᜂ();
					break;
			}
		}

		Document.ass = true;
		foc();
		ᜎ();
	}

	internal override bool IsPlainPackage()
	{
		return !HasStyleEntry() && !m_State.ᜁ();
	}

	private void ReadParagraphChanges()
	{
		string arseName = string.Empty;
		string labelName = string.Empty;
		while (m_State.ᜧ())
		{
			string name = m_State.ᜭ();
			if (name == "Arse")
			{
				arseName = m_State.ᜪ();
			}
			else if (name == "Label")
			{
				labelName = m_State.ᜪ();
			}
		}
		// Example: Arse "A" and Label "B" give key "AB". A repeated pair overwrites its own entry
		// through the indexer, so duplicates do not throw.
		string key = arseName + labelName;
		m_paraChanged[key] = key;
	}

	private void ReadOleObjects()
	{
		ReadStorageChildren();
		byte[] buff = GetImageData(BookmarkStart.b("", 16));

		// A missing entry (null) or empty data is skipped, and no OLE objects are recorded.
		if (buff != null && buff.Length > 0)
		{
			MemoryStream stream = new MemoryStream(buff);
			VbaProjectReader svd = new VbaProjectReader(stream);
			foreach (DictionaryEntry entry in svd.ᜃ())
			{
				byte[] emf = Decompress((MemoryStream)entry.Value);

				// A later entry with the same key replaces the earlier bytes.
				m_oleList[(string)entry.Key] = emf;
			}
		}
	}

	private static byte[] Decompress(Stream stream)
	{
		// The first four bytes of each stream are skipped before decompression begins.
		stream.Position = 4;
		byte[] data = Decompressor.ᜀ(stream, 0, CompressionMethod.Stored);
		return data;
	}

	private void ReadVbaProject()
	{
		Document doc = Document;
		ReadStorageChildren();
		// The data must already be in m_emfList, because the lookup result is wrapped in a
		// MemoryStream without a null check.
		byte[] buff = GetImageData(BookmarkStart.b("", 5));

		using (MemoryStream stream = new MemoryStream(buff))
		{
			using (BinaryReader br = new BinaryReader(stream))
			{
				// A 10-byte header is skipped. After that the buffer is a run of records, each
				// starting with a 4-byte code. An unrecognised code consumes only those four
				// bytes.
				br.ReadBytes(10);
				while (stream.Position < stream.Length)
				{
					int code = br.ReadInt32();

					switch (code)
					{
						case -268369920:
							br.ReadInt32();
							br.ReadInt32();
							break;
						case -267976704:
							int stmLength = br.ReadInt32();
							br.ReadBytes(8);
							int pLength = br.ReadInt32();

							doc.VbaDocumentEvents = (VbaDocumentEvents)br.ReadInt32();
							if (pLength > 0)
							{
								byte[] signature = ReadBounded(br, pLength);
								doc.VbaSignature = signature;
							}
							int dirSize = br.ReadInt32();
							// The directory length is what remains of the stream length after the
							// signature and 20 fixed bytes. Example: stmLength 120 and pLength 40
							// give 60.
							int dirLength = stmLength - pLength - 20;
							if (dirLength > 0 && dirSize >= 0)
							{
								byte[] compressedDir = ReadBounded(br, dirLength);
								byte[] uncompressedDir = Decompressor.ᜀ(compressedDir, dirSize, CompressionMethod.Stored);
								MemoryStream innerStream = new MemoryStream(uncompressedDir);
								VbaProjectReader dir = new VbaProjectReader(innerStream);
								doc.VbaMacros = (dir.ᜃ());
							}
							break;
						case -267714560:
							br.ReadInt32();
							br.ReadInt32();
							break;
						case -267583488:
							int recordLength = br.ReadInt32();
							// ReadBounded clamps the length, so a length larger than the remaining
							// data yields a shorter record rather than reading past the end.
							byte[] record = ReadBounded(br, recordLength);
							ReadExtendedRecord(record);
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clamps count into the range from 0 to the bytes left. Example: count 100 with 30 bytes left
	/// reads 30, and count -5 reads none.
	/// </summary>
	private static byte[] ReadBounded(BinaryReader br, int count)
	{
		Stream stream = br.BaseStream;
		long remaining = Math.Max(stream.Length - stream.Position, 0);
		if (count < 0)
		{
			count = 0;
		}
		return br.ReadBytes((int)Math.Min(count, remaining));
	}

	private void ReadExtendedRecord(byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		stream.Position = 16;
	}

	private void ReadStorageChildren()
	{
		// The current entry's name becomes the parent whose children are iterated. Only children
		// with the matching name are read as storages.
		m_State.ᜨ();
		string parent = m_State.ᜭ();
		while (m_State.ᜃ(parent))
		{
			if (m_State.ᜭ() == BookmarkStart.b("", 3))
			{
				ReadCurrentStorage();
			}
		}
	}

	public override spr᳧ GetPackage()
	{
		return m_State;
	}

	public override DocOleObject LoadOleObject(string name, DocOleObject docObject)
	{
		byte[] testArray;
		// Unknown names return null, and docObject is left untouched.
		if (m_oleList.ContainsKey(name))
		{
			testArray = m_oleList[name];
			MemoryStream stream = new MemoryStream(testArray);
			try
			{
				// nbn gets its own stream over the original bytes, so disposing the local stream
				// in finally does not affect it.
				docObject.nbn = new MemoryStream(testArray);

				switch (docObject.OleObjectType)
				{
					case OleObjectType.Word_97_2003_Document:
					case OleObjectType.Excel_97_2003_Worksheet:
					case OleObjectType.VisioDrawing:
					case OleObjectType.PowerPoint_97_2003_Slide:
					case OleObjectType.PowerPoint_97_2003_Presentation:
					case OleObjectType.WordDocument:
					case OleObjectType.ExcelBinaryWorksheet:
					case OleObjectType.ExcelChart:
					case OleObjectType.ExcelWorksheet:
					case OleObjectType.WordMacroDocument:
					case OleObjectType.PowerPointPresentation:
					case OleObjectType.PowerPointSlide:
					case OleObjectType.ExcelMacroWorksheet:
					case OleObjectType.PowerPointMacroPresentation:
					case OleObjectType.PowerPointMacroSlide:
					case OleObjectType.VisioDrawing_2013:
						break;
					default:
						// Types other than those listed are reparsed and rebuilt. The rebuilt
						// bytes replace testArray before they are stored as native data.
						VbaProjectParser package = null;
						stream.Position = 0;
						package = new VbaProjectParser(stream);
						VbaBuilder arrayComposer = new VbaBuilder();
						arrayComposer.ᜂ(package.ᜇ());
						testArray = arrayComposer.ᜃ();
						if (docObject.OleObjectType == OleObjectType.Package)
						{
							docObject.ᜀ(arrayComposer.ᜀ(), arrayComposer.ᜁ());
						}
						break;
				}
			}
			finally
			{
				if (stream != null)
					stream.Dispose();
			}

			docObject.SetNativeData(testArray);
			docObject.ᜁ(testArray, string.Empty);
			return docObject;
		}
		return null;
	}

	public override byte[] GetImageData(string name)
	{
		if (m_emfList.ContainsKey(name))
		{
			return m_emfList[name];
		}
		return null;
	}

	public override string ResolveTargetName(string name)
	{
		return name;
	}

	public override bool IsExternalTarget(string item)
	{
		// Any item with this prefix is treated as internal; everything else is external. A null
		// item throws NullReferenceException.
		if (item.StartsWith(BookmarkStart.b("", 2)))
		{
			return false;
		}
		return true;
	}

	public override void LoadImages()
	{
		byte[] buff;
		string itemName;
		string key;

		itemName = m_State.ᜀ(BookmarkStart.b("", 8), "");
		// With no item name there is nothing to decode and no entry is added.
		if (string.IsNullOrEmpty(itemName))
		{
			return;
		}

		var dataString = m_State.ᜢ();
		// Throws FormatException if the text is not valid Base64.
		buff = Convert.FromBase64String(dataString);

		// The extension is lower-cased so the comparisons ignore the file name's case.
		key = Path.GetExtension(itemName).ToLower();
		if (key == BookmarkStart.b("", 8) || key == BookmarkStart.b("", 8))
		{
			buff = DataCipher.ᜁ(buff);
		}
		else if (key == BookmarkStart.b("", 8))
		{
			buff = DataCipher.ᜃ(buff);
		}

		// The processed bytes are keyed by the full item name, not the extension, and replace any
		// earlier entry with that name.
		m_emfList[itemName] = ᜁ(buff);
	}

	public override void ConvertToTextbox(ShapeBase tb)
	{
		tb.IsTextbox = true;
		sprᝓ.ᜀ(this, tb);
	}

	internal override bool HasStyleEntry()
	{
		// Builds the key the same way ReadParagraphChanges does, from two names concatenated.
		return m_paraChanged.ContainsKey(m_State.ᜡ() + m_State.ᜭ());
	}

	internal override Footnote GetFootnote(FootnoteType fnType, int nId)
	{
		throw new InvalidOperationException("Not applicable to FIB");
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException("Not applicable to FIB");
	}

	internal override Comment GetComment(int id)
	{
		throw new InvalidOperationException("Not applicable to FIB");
	}

	internal override bool SupportsNativeData()
	{
		return false;
	}

	internal Dictionary<ListStyle, string> GetListStyleNames()
	{
		// Returns the field itself, so callers' changes show up in this reader.
		return m_listLevelLink;
	}

	internal Dictionary<ListLevel, string> GetListLevelNames()
	{
		return m_styleLevelLink;
	}

	internal bool IsVbaEnabled()
	{
		return m_isParseIgnore;
	}
}
