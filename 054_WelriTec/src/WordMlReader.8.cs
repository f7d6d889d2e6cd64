/*
 * Reads a WordML package into a Document, part by part. ReadParts pulls part names from the
 * package reader rlf and maps each name through a lazily built table to its handler; unknown names
 * are skipped. Handlers keep what they read in per-reader dictionaries: images in imageData, OLE
 * storages in oleStorages and component keys in registeredNames. GetBinaryData, ImportOleObject
 * and IsNameRegistered later look values up in those dictionaries, so a name that was never stored
 * makes the first two throw KeyNotFoundException. VBA project records are written straight onto
 * the document.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class WordMlReader : ConverterBase
{
	/// <summary>
	/// Keyed by the ImageType file name; values are the decoded bytes after they pass through rks.
	/// </summary>
	private Dictionary<string, byte[]> imageData;

	/// <summary>
	/// Keyed by entry name from the embedded zip package; each value is that entry's data read from
	/// offset 4.
	/// </summary>
	private Dictionary<string, byte[]> oleStorages;

	private Dictionary<ListStyle, string> listStyleNames;

	private Dictionary<ListLevel, string> listLevelNames;

	/// <summary>
	/// Used as a set: each key is stored with itself as the value.
	/// </summary>
	private Dictionary<string, string> registeredNames;

	/// <summary>
	/// Set only by the four-argument constructor; otherwise false.
	/// </summary>
	private bool isNested;

	internal WordMlReader(Stream stream, Document document, ConvertOptions options)
		: base(document, options, WelriTec.Documents.Convertors.Warning.WarningSource.WordML)
	{
		imageData = new Dictionary<string, byte[]>();
		oleStorages = new Dictionary<string, byte[]>();
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		registeredNames = new Dictionary<string, string>();
		// The third constructor builds its package reader without these options or the warning
		// source.
		rlf = new WordMlPackageReader(stream, options.ikr(), WelriTec.Documents.Convertors.Warning.WarningSource.WordML);
	}

	internal WordMlReader(Stream stream, Document document, ConvertOptions options, bool nested)
		: this(stream, document, options)
	{
		isNested = nested;
	}

	internal WordMlReader(Stream stream, Document document)
		: base(document)
	{
		imageData = new Dictionary<string, byte[]>();
		oleStorages = new Dictionary<string, byte[]>();
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		registeredNames = new Dictionary<string, string>();
		rlf = new WordMlPackageReader(stream);
	}

	internal void ReadParts()
	{
		// The document's asm flag stays false while parts are read and is set back to true once
		// the loop finishes.
		__n5feceb66ffc86f38d952786c().asm = false;
		rks(rlf.dvb("WordDocument().included", "") == "WordDocument");
		while (rlf.__n4e07408562bedb8b60ce05c1(""))
		{
			string name = rlf.dva();
			// A null name means the current element is skipped and the loop moves on.
			if (name == null)
			{
				rlf.__nd4735e3a265e16eee03f5971();
				continue;
			}
			// The table is built once and cached in a static field for all readers. For example,
			// "HDR" maps to 6, which runs two handlers in order.
			if (ColumnIndexMap.zcy == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add("Paragraph", 0);
				dictionary.Add("Table", 1);
				dictionary.Add("Picture", 2);
				dictionary.Add("Style", 3);
				dictionary.Add("List", 4);
				dictionary.Add("Image", 5);
				dictionary.Add("HDR", 6);
				dictionary.Add("Shape", 7);
				dictionary.Add("Caption", 8);
				dictionary.Add("AN", 9);
				dictionary.Add("SubTbl", 10);
				dictionary.Add("OLE", 11);
				dictionary.Add("control", 12);
				ColumnIndexMap.zcy = dictionary;
			}
			int value;
			// Lookup is case-sensitive, and any name not in the table becomes -1, which falls to
			// the default skip.
			switch (ColumnIndexMap.zcy.TryGetValue(name, out value) ? value : -1)
			{
			case 0:
				ReadComponent();
				break;
			case 1:
				spr172.wmx(this);
				break;
			case 2:
				spr172.wmy(this);
				break;
			case 3:
				spr1072.hhk(this);
				break;
			case 4:
				break;
			case 5:
				spr681.xea(this);
				break;
			case 6:
				spr1120.meo(this);
				spr681.xed(this);
				break;
			case 7:
				ReadOleObjects();
				break;
			case 8:
				ReadVbaProject();
				break;
			case 9:
				rlf.__nd4735e3a265e16eee03f5971();
				break;
			case 10:
				break;
			case 11:
				spr119.gry(this);
				break;
			case 12:
				spr531.lpn(this);
				break;
			default:
				rlf.__nd4735e3a265e16eee03f5971();
				break;
			}
		}
		__n5feceb66ffc86f38d952786c().asm = true;
		rkp();
		rkr();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsSkipped()
	{
		// Returns true only when rkq() is false and rlf.osp() is also false.
		if (!rkq())
		{
			return !rlf.osp();
		}
		return false;
	}

	private void ReadComponent()
	{
		string text = "";
		string text2 = "";
		// Only CName and CType children are used. Whichever of them is absent stays empty in the
		// key.
		while (rlf.dvk())
		{
			string name = rlf.dva();
			if (name == null)
			{
				continue;
			}
			if (name == "CName")
			{
				text = rlf.dvc();
			}
			else if (name == "CType")
			{
				text2 = rlf.dvc();
			}
		}
		// The key is a plain concatenation, so "Box" plus "Text" and "Bo" plus "xText" both give
		// "BoxText".
		string key = text + text2;
		// The indexer assignment means a repeated key overwrites the entry instead of throwing.
		registeredNames[key] = key;
	}

	private void ReadOleObjects()
	{
		ReadStorageHeader();
		byte[] data = __n2c624232cdd221771294dfbb("VBA");
		// An empty VBA payload stores nothing.
		if (data.Length <= 0)
		{
			return;
		}
		ZipPackage2 package = new ZipPackage2(new MemoryStream(data));
		IDictionaryEnumerator enumerator = package.wpl().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				// Each entry value must be a MemoryStream and each key a string, or the casts
				// throw.
				byte[] value = ReadCompressedData((MemoryStream)dictionaryEntry.Value);
				oleStorages[(string)dictionaryEntry.Key] = value;
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	private static byte[] ReadCompressedData(Stream stream)
	{
		// Reading starts after the first 4 bytes of the stream.
		stream.Position = 4L;
		return ZipCompressor.qxa(stream, 0, Spire.Compression.Zip.CompressionMethod.Stored);
	}

	private void ReadVbaProject()
	{
		Document document = __n5feceb66ffc86f38d952786c();
		ReadStorageHeader();
		MemoryStream input = new MemoryStream(__n2c624232cdd221771294dfbb("VBAProject"));
		BinaryReader binaryReader = new BinaryReader(input);
		// Skips a 10-byte header before the first record type.
		binaryReader.ReadBytes(10);
		while (input.Position < input.Length)
		{
			// An unrecognized type consumes only its 4 bytes, so the next 4 bytes are read as the
			// next type. A stream whose tail is shorter than 4 bytes makes ReadInt32 throw
			// EndOfStreamException.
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
					int count = binaryReader.ReadInt32();
					// Clamping keeps a declared size from reaching past the end of the stream.
					byte[] data = binaryReader.ReadBytes(LimitToRemaining(input, count));
					ReadVbaBlock(data);
				}
			}
			else if (recordType == -268369920)
			{
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
			}
			else if (recordType == -267976704)
			{
				int totalSize = binaryReader.ReadInt32();
				binaryReader.ReadBytes(8);
				int signatureSize = binaryReader.ReadInt32();
				document.VbaDocumentEvents = (WelriTec.Documents.Convertors.WordXml.Input.VbaDocumentEvents)binaryReader.ReadInt32();
				if (signatureSize > 0)
				{
					document.VbaSignature = binaryReader.ReadBytes(LimitToRemaining(input, signatureSize));
				}
				int uncompressedSize = binaryReader.ReadInt32();
				// The fixed 20 is subtracted along with the signature length from the record's
				// total size. For example, totalSize 120 with signatureSize 40 leaves 60
				// compressed bytes.
				int compressedSize = totalSize - signatureSize - 20;
				if (compressedSize > 0)
				{
					byte[] data2 = binaryReader.ReadBytes(LimitToRemaining(input, compressedSize));
					byte[] data3 = ZipCompressor.qxa(data2, uncompressedSize, Spire.Compression.Zip.CompressionMethod.Stored);
					ZipPackage2 package = new ZipPackage2(new MemoryStream(data3));
					document.VbaMacros = package.wpl();
				}
			}
		}
	}

	/// <summary>
	/// Negative sizes throw; otherwise the result is the smaller of size and the bytes left. For
	/// example, position 90, length 100 and size 50 give 10. Max keeps the remaining count from
	/// going below 0.
	/// </summary>
	private static int LimitToRemaining(Stream stream, int size)
	{
		if (size < 0)
		{
			throw new InvalidDataException("Invalid record size.");
		}
		long remaining = Math.Max(0L, stream.Length - stream.Position);
		return (int)Math.Min((long)size, remaining);
	}

	private void ReadVbaBlock(byte[] data)
	{
		MemoryStream obj = new MemoryStream(data);
		obj.Position = 16L;
	}

	private void ReadStorageHeader()
	{
		rlf.dvj();
		string text = rlf.dva();
		// Iterates the children of the element whose name was read just above.
		while (rlf.__n4e07408562bedb8b60ce05c1(text))
		{
			string text2 = rlf.dva();
			if (text2 == "CompObj")
			{
				__n4fc82b26aecb47d2868c4efb();
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override CellRange __n6b51d431df5d7f141cbececc()
	{
		return rlf;
	}

	public override DocOleObject ImportOleObject(string name, DocOleObject oleObject)
	{
		// The stored name drops backslashes, but the lookup below uses the original name, which
		// must match a key in oleStorages exactly.
		oleObject.OleStorageName = name.Replace("\\", string.Empty);
		byte[] array = null;
		MemoryStream obj = new MemoryStream(oleStorages[name]);
		OleCompoundFile compoundFile = new OleCompoundFile(obj);
		OleStorageWriter writer = new OleStorageWriter();
		writer.pfy(compoundFile.__n5feceb66ffc86f38d952786c());
		array = writer.pfx();
		// Package objects first get agi with pfz() and pga(); every object then gets agi again
		// with the storage bytes and an empty string.
		if (oleObject.OleObjectType == WelriTec.Documents.OleObjectType.Package)
		{
			oleObject.agi(writer.pfz(), writer.pga());
		}
		obj.Position = 0L;
		oleObject.SetNativeData(array);
		oleObject.agi(array, string.Empty);
		return oleObject;
	}

	public override byte[] GetBinaryData(string name)
	{
		return imageData[name];
	}

	public override string Normalize(string name)
	{
		return name;
	}

	public override bool IsUnprefixed(string name)
	{
		// Uses the culture-sensitive StartsWith overload and is case-sensitive.
		return !name.StartsWith("cid:");
	}

	public override void LoadFileData()
	{
		// An empty ImageType means no image is read at this element.
		string fileName = rlf.dvb("ImageType", "");
		if (!string.IsNullOrEmpty(fileName))
		{
			string base64 = rlf.dvl();
			byte[] array = Convert.FromBase64String(base64);
			// The extension is lowercased before matching. .wmf and .emf bytes go through the
			// codec, and other extensions keep the bytes decoded from base64. A repeated file name
			// replaces the earlier data.
			switch (Path.GetExtension(fileName).ToLower())
			{
			case ".wmf":
				array = Base64Codec.xqd(array);
				break;
			case ".emf":
				array = Base64Codec.xqc(array);
				break;
			}
			imageData[fileName] = rks(array);
		}
	}

	public override void MarkAsTextbox(ShapeBase shape)
	{
		shape.IsTextbox = true;
		ShapeHelper.wmq((ConverterBase)this, (DocumentObject)shape);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsNameRegistered()
	{
		// Tests the concatenation of two reader values against the keys ReadComponent stored.
		return registeredNames.ContainsKey(rlf.dvg() + rlf.dva());
	}

	internal override Footnote AddFootnote(FootnoteType type, int id)
	{
		// Each of these three overrides throws unconditionally.
		throw new InvalidOperationException("Bookmark is not supported here.");
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException("Bookmark is not supported here.");
	}

	internal override Comment GetComment(int id)
	{
		throw new InvalidOperationException("Bookmark is not supported here.");
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsReadOnly()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Dictionary<ListStyle, string> ListStyleNames()
	{
		// Returns the field itself, so callers share and can change the reader's dictionary.
		return listStyleNames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Dictionary<ListLevel, string> ListLevelNames()
	{
		return listLevelNames;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsNested()
	{
		return isNested;
	}
}
