/*
 * Reads a VBA project and its binary parts from an element stream wrapped in jtx, and fills the
 * target Document with macros, signature, events and embedded objects. ReadVbaProject walks the
 * top-level elements and maps each name through a shared table to a local reader or a helper
 * loader. Parts decoded by ReadEmbeddedFiles are cached by name in jty and served by
 * GetStreamBytes. ReadEmbeddedObjects and ReadVbaData unpack those parts: object bytes go into jtz
 * for LoadOleObject, and macro data goes onto the Document. Names gathered by RegisterElementName
 * land in juc, which HasKnownName and IsAtEnd consult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class VbaDocumentReader : sprῤ
{
	/// <summary>
	/// All five dictionaries are created before any read, so later lookups and stores never see a
	/// null dictionary; jud keeps its default of false.
	/// </summary>
	internal VbaDocumentReader(Stream stream, Document document, ReaderContext context)
		: base(document, context)
	{
		jty = new Dictionary<string, byte[]>();
		jtz = new Dictionary<string, byte[]>();
		jua = new Dictionary<ListStyle, string>();
		jub = new Dictionary<ListLevel, string>();
		juc = new Dictionary<string, string>();
		jtx = new sprᤶ(stream);
	}

	/// <summary>
	/// Chains to the context constructor and then records the flag that IsRawPreserved reports.
	/// </summary>
	internal VbaDocumentReader(Stream stream, Document document, ReaderContext context, bool preserveRaw)
		: this(stream, document, context)
	{
		jud = preserveRaw;
	}

	/// <summary>
	/// Builds the same state as the context constructor but uses the base overload that takes only
	/// the document.
	/// </summary>
	internal VbaDocumentReader(Stream stream, Document document)
		: base(document)
	{
		jty = new Dictionary<string, byte[]>();
		jtz = new Dictionary<string, byte[]>();
		jua = new Dictionary<ListStyle, string>();
		jub = new Dictionary<ListLevel, string>();
		juc = new Dictionary<string, string>();
		jtx = new sprᤶ(stream);
	}

	/// <summary>
	/// The document's asq flag is held false for the whole element loop and set true only after it,
	/// and then fnu and ᜎ run.
	/// </summary>
	internal void ReadVbaProject()
	{
		int num = 14;
		__n72e339a6c48df2d7f70e5ceb().asq = false;
		ᜁ(jtx.ᜀ(BookmarkStart.b("", num), string.Empty) == BookmarkStart.b("", num));
		while (jtx.ᜃ(BookmarkStart.b("", num)))
		{
			string key = jtx.ᜭ();
			// Elements with no name are skipped with jtx.ᜂ, so the loop keeps moving forward.
			if (key == null)
			{
				jtx.ᜂ();
				continue;
			}
			// The table is built once, on first use, in a static field; later reads reuse it, and
			// its thirteen names map to the cases 0 through 12 below.
			if (VbaNameTable.ᡕ == null)
			{
				VbaNameTable.ᡕ = new Dictionary<string, int>(13)
				{
					{
						BookmarkStart.b("", num),
						0
					},
					{
						BookmarkStart.b("", num),
						1
					},
					{
						BookmarkStart.b("", num),
						2
					},
					{
						BookmarkStart.b("", num),
						3
					},
					{
						BookmarkStart.b("", num),
						4
					},
					{
						BookmarkStart.b("", num),
						5
					},
					{
						BookmarkStart.b("", num),
						6
					},
					{
						BookmarkStart.b("", num),
						7
					},
					{
						BookmarkStart.b("", num),
						8
					},
					{
						BookmarkStart.b("", num),
						9
					},
					{
						BookmarkStart.b("", num),
						10
					},
					{
						BookmarkStart.b("", num),
						11
					},
					{
						BookmarkStart.b("", num),
						12
					}
				};
			}
			int value;
			// Names missing from the table are skipped rather than dispatched.
			if (!VbaNameTable.ᡕ.TryGetValue(key, out value))
			{
				jtx.ᜂ();
				continue;
			}
			switch (value)
			{
			case 0:
				RegisterElementName();
				break;
			case 1:
				DocumentPartLoader.ᜁ(this);
				break;
			case 2:
				DocumentPartLoader.ᜀ(this);
				break;
			case 3:
				sprἯ.ᜀ(this);
				break;
			case 4:
				break;
			case 5:
				EventRegistrar.ᜄ(this);
				break;
			case 6:
				sprḑ.ᜃ(this);
				EventRegistrar.ᜀ(this);
				break;
			case 7:
				ReadEmbeddedObjects();
				break;
			case 8:
				ReadVbaData();
				break;
			case 9:
				jtx.ᜂ();
				break;
			case 10:
				ObjectLinker.ᜃ((IDocumentState)this);
				break;
			case 11:
				FieldRegistrar.ᜀ(this);
				break;
			case 12:
				VbaLoader.ᜁ(this);
				break;
			default:
				jtx.ᜂ();
				break;
			}
		}
		__n72e339a6c48df2d7f70e5ceb().asq = true;
		fnu();
		ᜎ();
	}

	/// <summary>
	/// A name registered in juc never counts as the end; otherwise the end comes when jtx.ᜁ returns
	/// false.
	/// </summary>
	internal override bool IsAtEnd()
	{
		if (!HasKnownName())
		{
			return !jtx.ᜁ();
		}
		return false;
	}

	/// <summary>
	/// Joins the values of two child elements into one name and stores it in juc as both key and
	/// value; a missing child leaves its half empty, and a repeated name just overwrites. For
	/// example, "ab" and "cd" register "abcd", which HasKnownName rebuilds from jtx.ᜡ and jtx.ᜭ.
	/// </summary>
	private void RegisterElementName()
	{
		int p = 10;
		string text2 = "";
		string text3 = "";
		while (jtx.ᜧ())
		{
			string text = jtx.ᜭ();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", p))
			{
				text2 = jtx.ᜪ();
			}
			else if (text == BookmarkStart.b("", p))
			{
				text3 = jtx.ᜪ();
			}
		}
		string fullName = text2 + text3;
		juc[fullName] = fullName;
	}

	/// <summary>
	/// Reads the parts, then splits a cached directory part into named entries and stores each
	/// one's payload in jtz; an empty part adds nothing.
	/// </summary>
	private void ReadEmbeddedObjects()
	{
		int by = 16;
		ReadBinaryParts();
		byte[] outBuf = GetStreamBytes(BookmarkStart.b("", by));
		if (outBuf.Length <= 0)
		{
			return;
		}
		MemoryStream stream = new MemoryStream(outBuf);
		DirectoryReader directoryReader = new DirectoryReader(stream);
		foreach (DictionaryEntry dictionaryEntry in directoryReader.ᜃ())
		{
			byte[] value = ReadObjectData((MemoryStream)dictionaryEntry.Value);
			jtz[(string)dictionaryEntry.Key] = value;
		}
	}

	/// <summary>
	/// The first four bytes are skipped, and the rest is read as stored data.
	/// </summary>
	private static byte[] ReadObjectData(Stream stream)
	{
		stream.Position = 4L;
		byte[] array = ZipStreamHelper.DecompressStreamWithSize(stream, 0, Spire.Compression.Zip.CompressionMethod.Stored);
		return array;
	}

	private void ReadVbaData()
	{
		int on = 18;
		Document a = __n72e339a6c48df2d7f70e5ceb();
		ReadBinaryParts();
		MemoryStream stream = new MemoryStream(GetStreamBytes(BookmarkStart.b("", on)));
		BinaryReader binaryReader = new BinaryReader(stream);
		// A ten-byte header comes before the first record; each record then starts with an Int32
		// type.
		binaryReader.ReadBytes(10);
		while (stream.Position < stream.Length)
		{
			int recordType = binaryReader.ReadInt32();
			switch (recordType)
			{
			case -267976704:
			{
				int totalSize = binaryReader.ReadInt32();
				binaryReader.ReadBytes(8);
				int signatureSize = binaryReader.ReadInt32();
				a.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
				if (signatureSize > 0)
				{
					a.VbaSignature = ReadAvailableBytes(binaryReader, signatureSize);
				}
				int uncompressedSize = binaryReader.ReadInt32();
				// The 20 covers the fields read after totalSize apart from the signature: 8
				// skipped bytes plus three Int32 values. For example, totalSize 120 with a 30-byte
				// signature leaves 70 bytes of packed macro data.
				int compressedSize = totalSize - signatureSize - 20;
				if (compressedSize > 0)
				{
					byte[] data = ReadAvailableBytes(binaryReader, compressedSize);
					byte[] array = ZipStreamHelper.DecompressBytesWithSize(data, uncompressedSize, Spire.Compression.Zip.CompressionMethod.Stored);
					MemoryStream macroStream = new MemoryStream(array);
					DirectoryReader directoryReader = new DirectoryReader(macroStream);
					a.VbaMacros = directoryReader.ᜃ();
				}
				break;
			}
			// These record types carry two Int32 values that are read and discarded; other unknown
			// types consume only their type field.
			case -268369920:
			case -267714560:
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
				break;
			// Length-prefixed record: the count gives its payload size.
			case -267583488:
			{
				int count = binaryReader.ReadInt32();
				byte[] data = ReadAvailableBytes(binaryReader, count);
				ReadVbaExtraData(data);
				break;
			}
			}
		}
	}

	/// <summary>
	/// Clamps the request to the bytes left in the stream, so a count of 100 with 40 bytes
	/// remaining returns 40 bytes.
	/// </summary>
	private static byte[] ReadAvailableBytes(BinaryReader reader, int count)
	{
		long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
		return reader.ReadBytes(count > remaining ? (int)remaining : count);
	}

	private void ReadVbaExtraData(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		memoryStream.Position = 16L;
	}

	/// <summary>
	/// Keeps the current element's name and loops over its children, calling
	/// __n9ba8e90e2376b82eff7294a5 for each child whose name matches.
	/// </summary>
	private void ReadBinaryParts()
	{
		int d = 12;
		jtx.ᜨ();
		string text = jtx.ᜭ();
		while (jtx.ᜃ(text))
		{
			string key2 = jtx.ᜭ();
			if (key2 != null && key2 == BookmarkStart.b("", d))
			{
				__n9ba8e90e2376b82eff7294a5();
			}
		}
	}

	public override spr᳢ GetReader()
	{
		return jtx;
	}

	/// <summary>
	/// Returns null when no bytes were cached under the name. nbq gets its own stream over the
	/// cached bytes. The listed Office and Visio types keep those bytes as they are; every other
	/// type is parsed as a package and rebuilt, and the Package type is also given the builder's
	/// two extra results.
	/// </summary>
	public override DocOleObject LoadOleObject(string name, DocOleObject oleObject)
	{
		if (!jtz.ContainsKey(name))
		{
			return null;
		}
		byte[] array = jtz[name];
		using (MemoryStream memoryStream = new MemoryStream(array))
		{
			oleObject.nbq = new MemoryStream(array);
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
				memoryStream.Position = 0L;
				PackageParser packageParser = new PackageParser(memoryStream);
				OleDataBuilder oleDataBuilder = new OleDataBuilder();
				oleDataBuilder.ᜂ(packageParser.ᜇ());
				array = oleDataBuilder.ᜃ();
				if (oleObject.OleObjectType == OleObjectType.Package)
				{
					oleObject.ᜀ(oleDataBuilder.ᜀ(), oleDataBuilder.ᜁ());
				}
				break;
			}
			}
		}
		oleObject.SetNativeData(array);
		oleObject.ᜁ(array, string.Empty);
		return oleObject;
	}

	/// <summary>
	/// Returns null, not an empty array, for an unknown name.
	/// </summary>
	public override byte[] GetStreamBytes(string name)
	{
		if (jty.ContainsKey(name))
		{
			return jty[name];
		}
		return null;
	}

	public override string ResolveName(string name)
	{
		return name;
	}

	/// <summary>
	/// A name counts as excluded unless it starts with the fixed prefix.
	/// </summary>
	public override bool IsExcludedName(string name)
	{
		int a = 18;
		return !name.StartsWith(BookmarkStart.b("", a));
	}

	/// <summary>
	/// Stops when the name attribute is missing or empty. Otherwise it decodes the base64 content
	/// and picks a decoder from the lowercased extension: two extensions use DeflateCodec.ᜁ, a
	/// third uses ᜃ, and others pass through unchanged. The result is run through ᜁ and cached
	/// under the full name, replacing any earlier entry.
	/// </summary>
	public override void ReadEmbeddedFiles()
	{
		int p = 16;
		string text2 = jtx.ᜀ(BookmarkStart.b("", p), string.Empty);
		if (string.IsNullOrEmpty(text2))
		{
			return;
		}
		byte[] array = Convert.FromBase64String(jtx.ᜢ());
		string text = Path.GetExtension(text2).ToLower();
		if (text == BookmarkStart.b("", p) || text == BookmarkStart.b("", p))
		{
			array = DeflateCodec.ᜁ(array);
		}
		else if (text == BookmarkStart.b("", p))
		{
			array = DeflateCodec.ᜃ(array);
		}
		jty[text2] = ᜁ(array);
	}

	/// <summary>
	/// The shape is flagged as a textbox before it is handed on, so the handler sees the flag.
	/// </summary>
	public override void RegisterTextbox(ShapeBase shape)
	{
		shape.IsTextbox = true;
		sprᝓ.ᜀ(this, shape);
	}

	internal override bool HasKnownName()
	{
		return juc.ContainsKey(jtx.ᜡ() + jtx.ᜭ());
	}

	/// <summary>
	/// Always throws InvalidOperationException.
	/// </summary>
	internal override Footnote GetFootnote(FootnoteType type, int index)
	{
		int a = 4;
		throw new InvalidOperationException(BookmarkStart.b("", a));
	}

	internal override void AddComment(Comment comment)
	{
		int num = 0;
		throw new InvalidOperationException(BookmarkStart.b("", num));
	}

	internal override Comment GetComment(int index)
	{
		int a = 2;
		throw new InvalidOperationException(BookmarkStart.b("", a));
	}

	internal override bool IsProtected()
	{
		return false;
	}

	/// <summary>
	/// Returns the live dictionary, so changes made by callers are seen by this reader.
	/// </summary>
	internal Dictionary<ListStyle, string> GetListStyleNames()
	{
		return jua;
	}

	internal Dictionary<ListLevel, string> GetListLevelNames()
	{
		return jub;
	}

	internal bool IsRawPreserved()
	{
		return jud;
	}
}
