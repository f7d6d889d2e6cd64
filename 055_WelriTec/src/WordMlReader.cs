/*
 * Imports a document from an XML stream: ReadDocument walks the top-level elements through an
 * MlElementReader, maps each element name to a number through a shared lookup table and hands the
 * reader to the loader for that number. Binary content arrives as base64 and is kept in
 * binaryParts by name, and OLE payloads and VBA data are decoded from those parts into oleStreams
 * and the Document. Accessors such as GetBinaryPart and LoadOleObject then answer from these
 * dictionaries, while footnote and comment access always throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.Warning;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class WordMlReader : DocumentCursor
{
	/// <summary>
	/// The dictionaries are created up front because the lookups below call ContainsKey and
	/// indexers on them directly.
	/// </summary>
	internal WordMlReader(Stream stream, Document document, ImportContext context)
		: base(document, context, WarningSource.WordML)
	{
		binaryParts = new Dictionary<string, byte[]>();
		oleStreams = new Dictionary<string, byte[]>();
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		seenNames = new Dictionary<string, string>();
		reader = new MlElementReader(stream, context.ᜆ(), WarningSource.WordML);
	}

	/// <summary>
	/// Runs the full setup first and then records preserveSource, which ShouldPreserveSource
	/// returns; the other constructors do not set it.
	/// </summary>
	internal WordMlReader(Stream stream, Document document, ImportContext context, bool preserveSource)
		: this(stream, document, context)
	{
		keepLayout = preserveSource;
	}

	/// <summary>
	/// Uses the document-only base constructor and a reader built from the stream alone, so no
	/// import context or warning source is supplied.
	/// </summary>
	internal WordMlReader(Stream stream, Document document)
		: base(document)
	{
		binaryParts = new Dictionary<string, byte[]>();
		oleStreams = new Dictionary<string, byte[]>();
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		seenNames = new Dictionary<string, string>();
		reader = new MlElementReader(stream);
	}

	/// <summary>
	/// Loops over the children of the root element. A child with no name, or with a name missing
	/// from the lookup table, is passed to reader.ᜂ() and the loop goes on. After the loop the
	/// document flag bfz is set back to true and two final steps run.
	/// </summary>
	internal void ReadDocument()
	{
		string a = null;
		int b = 0;
		__ne22aa5195d3e052c35b9387e().bfz = false;
		ᜁ(reader.ᜀ(ColumnCollection.b("", 7), "") == ColumnCollection.b("", 7));
		while (reader.ᜃ(ColumnCollection.b("", 7)))
		{
			if ((a = reader.ᜭ()) == null)
			{
				reader.ᜂ();
				continue;
			}
			// The table is static and built on first use, so later documents reuse it; it maps 13
			// names to the case numbers 0 through 12 of the switch below.
			if (LookupTables.ᡇ == null)
			{
				LookupTables.ᡇ = new Dictionary<string, int>(13)
				{
					{
						ColumnCollection.b("", 7),
						0
					},
					{
						ColumnCollection.b("", 7),
						1
					},
					{
						ColumnCollection.b("", 7),
						2
					},
					{
						ColumnCollection.b("", 7),
						3
					},
					{
						ColumnCollection.b("", 7),
						4
					},
					{
						ColumnCollection.b("", 7),
						5
					},
					{
						ColumnCollection.b("", 7),
						6
					},
					{
						ColumnCollection.b("", 7),
						7
					},
					{
						ColumnCollection.b("", 7),
						8
					},
					{
						ColumnCollection.b("", 7),
						9
					},
					{
						ColumnCollection.b("", 7),
						10
					},
					{
						ColumnCollection.b("", 7),
						11
					},
					{
						ColumnCollection.b("", 7),
						12
					}
				};
			}
			if (!LookupTables.ᡇ.TryGetValue(a, out b))
			{
				reader.ᜂ();
				continue;
			}
			// Case 6 runs StyleTransfer before NumberingLoader.ᜀ. Case 4 calls nothing at all,
			// unlike case 9 and the default, which call reader.ᜂ().
			switch (b)
			{
			case 0:
				ReadSeenName();
				break;
			case 1:
				PropertyLoader.ᜁ(this);
				break;
			case 2:
				PropertyLoader.ᜀ(this);
				break;
			case 3:
				sprῳ.ᜀ(this);
				break;
			case 4:
				break;
			case 5:
				NumberingLoader.ᜄ(this);
				break;
			case 6:
				StyleTransfer.ᜃ(this);
				NumberingLoader.ᜀ(this);
				break;
			case 7:
				LoadOleStreams();
				break;
			case 8:
				LoadVbaData();
				break;
			case 9:
				reader.ᜂ();
				break;
			case 10:
				ShapeFactory2.ᜃ((IShapeSource)this);
				break;
			case 11:
				sprὢ.ᜀ(this);
				break;
			case 12:
				sprẞ.ᜁ(this);
				break;
			default:
				reader.ᜂ();
				break;
			}
		}
		__ne22aa5195d3e052c35b9387e().bfz = true;
		ksu();
		ᜏ();
	}

	/// <summary>
	/// True only while the current element is not among the names recorded by ReadSeenName and
	/// reader.ᜁ() is false.
	/// </summary>
	[SpecialName]
	internal override bool CanReadNext()
	{
		return !HasStringMappings() && !reader.ᜁ();
	}

	/// <summary>
	/// Collects two child values, joins them with no separator and records the result in seenNames
	/// as both key and value, so the dictionary acts as a set and a repeated name just overwrites
	/// its entry. HasStringMappings builds its key the same way to test against it.
	/// </summary>
	private void ReadSeenName()
	{
		string d = null;
		string text = "";
		string text2 = "";
		while (reader.ᜧ())
		{
			if ((d = reader.ᜭ()) == null)
			{
				continue;
			}
			if (d == ColumnCollection.b("", 6))
			{
				text = reader.ᜪ();
			}
			else if (d == ColumnCollection.b("", 6))
			{
				text2 = reader.ᜪ();
			}
		}
		// Example: values "ab" and "cd" give the key "abcd"; a child that never appears leaves its
		// half as the empty string.
		string key = text + text2;
		seenNames[key] = key;
	}

	/// <summary>
	/// Reads the binary data element first, then looks up one named part; an empty part leaves
	/// oleStreams unchanged. Otherwise each storage entry is stored under its key after
	/// ExtractOleData, and a later entry with the same key replaces an earlier one.
	/// </summary>
	private void LoadOleStreams()
	{
		ReadBinaryData();
		byte[] array = GetBinaryPart(ColumnCollection.b("", 15));
		if (array.Length <= 0)
		{
			return;
		}
		sprἹ storage = new sprἹ(new MemoryStream(array));
		foreach (DictionaryEntry dictionaryEntry in storage.ᜃ())
		{
			byte[] value = ExtractOleData((MemoryStream)dictionaryEntry.Value);
			oleStreams[(string)dictionaryEntry.Key] = value;
		}
	}

	private static byte[] ExtractOleData(Stream stream)
	{
		// Skips the first 4 bytes of each stream before its stored, uncompressed content is read.
		stream.Position = 4L;
		byte[] result = sprṩ.DecompressStreamWithSize(stream, 0, CompressionMethod.Stored);
		return result;
	}

	/// <summary>
	/// Walks the VBA part as a sequence of records after a 10-byte header, each record starting
	/// with a 4-byte tag. A tag not matched by the switch consumes only the tag itself, so the next
	/// read starts right after it.
	/// </summary>
	private void LoadVbaData()
	{
		Document document = __ne22aa5195d3e052c35b9387e();
		ReadBinaryData();
		MemoryStream memoryStream = new MemoryStream(GetBinaryPart(ColumnCollection.b("", 5)));
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(10);
		while (memoryStream.Position < memoryStream.Length)
		{
			int num = binaryReader.ReadInt32();
			switch (num)
			{
			case -268369920:
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
				break;
			case -267976704:
			{
				int size = binaryReader.ReadInt32();
				binaryReader.ReadBytes(8);
				int signatureLength = binaryReader.ReadInt32();
				// The event flags are taken as raw bits; the enum cast accepts any int value.
				document.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
				if (signatureLength > 0)
				{
					document.VbaSignature = ReadChunk(binaryReader, signatureLength);
				}
				int uncompressedSize = binaryReader.ReadInt32();
				// The 20 bytes are the fixed fields after size: 8 skipped bytes, then the
				// signature length, event flags and uncompressed size at 4 bytes each. For size
				// 120 and a 30-byte signature, 70 compressed bytes remain. A non-positive result
				// leaves VbaMacros unset.
				int compressedSize = size - signatureLength - 20;
				if (compressedSize > 0)
				{
					byte[] array2 = ReadChunk(binaryReader, compressedSize);
					byte[] array3 = sprṩ.DecompressBytesWithSize(array2, uncompressedSize, CompressionMethod.Stored);
					MemoryStream memoryStream2 = new MemoryStream(array3);
					sprἹ storage = new sprἹ(memoryStream2);
					document.VbaMacros = storage.ᜃ();
				}
				break;
			}
			case -267714560:
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
				break;
			case -267583488:
			{
				int length = binaryReader.ReadInt32();
				byte[] array = ReadChunk(binaryReader, length);
				ReadVbaBlock(array);
				break;
			}
			}
		}
	}

	/// <summary>
	/// Checks the count against the bytes left, because BinaryReader.ReadBytes would otherwise
	/// return a shorter array at the end of the stream instead of failing. A negative count also
	/// ends up as EndOfStreamException rather than ArgumentOutOfRangeException.
	/// </summary>
	private static byte[] ReadChunk(BinaryReader binaryReader, int count)
	{
		Stream stream = binaryReader.BaseStream;
		if (count < 0 || count > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
		return binaryReader.ReadBytes(count);
	}

	private void ReadVbaBlock(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		memoryStream.Position = 16L;
	}

	/// <summary>
	/// Takes the name of the current element and calls __n01485efd6a05ab365aec7ee8 for each child
	/// whose name matches; other children trigger nothing.
	/// </summary>
	private void ReadBinaryData()
	{
		string text2 = null;
		reader.ᜨ();
		string name = reader.ᜭ();
		while (reader.ᜃ(name))
		{
			if ((text2 = reader.ᜭ()) == null)
			{
				continue;
			}
			if (text2 == ColumnCollection.b("", 10))
			{
				__n01485efd6a05ab365aec7ee8();
			}
		}
	}

	[SpecialName]
	public override ValueReader GetReader()
	{
		return reader;
	}

	/// <summary>
	/// Returns null when no stream was loaded under name. Office document, sheet, slide and drawing
	/// types keep the stored bytes as they are. Every other type is parsed as a compound file and
	/// replaced by the converter's output, and Package objects also receive two further values from
	/// the converter.
	/// </summary>
	public override DocOleObject LoadOleObject(string name, DocOleObject oleObject)
	{
		if (!oleStreams.ContainsKey(name))
		{
			return null;
		}
		byte[] array = oleStreams[name];
		using (MemoryStream memoryStream = new MemoryStream(array))
		{
			// bbv gets its own stream over the same array, so it stays usable after the using
			// block disposes memoryStream.
			oleObject.bbv = new MemoryStream(array);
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
				break;
			default:
			{
				memoryStream.Position = 0L;
				CompoundFile2 compoundFile = new CompoundFile2(memoryStream);
				sprᫍ converter = new sprᫍ();
				converter.ᜂ(compoundFile.ᜇ());
				array = converter.ᜃ();
				if (oleObject.OleObjectType == OleObjectType.Package)
				{
					oleObject.ᜀ(converter.ᜀ(), converter.ᜁ());
				}
				break;
			}
			}
		}
		// Both calls receive the converted bytes for non-Office types and the stored bytes
		// otherwise.
		oleObject.SetNativeData(array);
		oleObject.ᜁ(array, string.Empty);
		return oleObject;
	}

	/// <summary>
	/// Returns null, not an empty array, for an unknown name.
	/// </summary>
	public override byte[] GetBinaryPart(string name)
	{
		if (binaryParts.ContainsKey(name))
		{
			return binaryParts[name];
		}
		return null;
	}

	public override string NormalizePartName(string name)
	{
		return name;
	}

	public override bool IsExternalPart(string name)
	{
		return !name.StartsWith(ColumnCollection.b("", 7));
	}

	/// <summary>
	/// Takes the part name from the current element with an empty default. A missing or empty name
	/// stores nothing and returns before the base64 text is taken.
	/// </summary>
	public override void LoadBinaryParts()
	{
		string text = reader.ᜀ(ColumnCollection.b("", 0), "");
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		string base64String = reader.ᜢ();
		// Convert.FromBase64String throws FormatException on malformed text.
		byte[] array = Convert.FromBase64String(base64String);
		// The extension includes the leading dot and is lowercased, so the extension checks below
		// ignore case.
		string a = Path.GetExtension(text).ToLower();
		if (a == ColumnCollection.b("", 0) || a == ColumnCollection.b("", 0))
		{
			array = ByteCompressor.ᜁ(array);
		}
		else if (a == ColumnCollection.b("", 0))
		{
			array = ByteCompressor.ᜃ(array);
		}
		// A later part with the same name replaces the earlier bytes.
		binaryParts[text] = ᜁ(array);
	}

	public override void MarkShapeAsTextbox(ShapeBase shape)
	{
		shape.IsTextbox = true;
		ShapeTextboxLoader.ᜀ(this, shape);
	}

	[SpecialName]
	internal override bool HasStringMappings()
	{
		return seenNames.ContainsKey(string.Concat(reader.ᜡ(), reader.ᜭ()));
	}

	/// <summary>
	/// Footnote and comment access is not available from this reader; this override and the two
	/// that follow always throw InvalidOperationException.
	/// </summary>
	internal override Footnote GetFootnote(FootnoteType type, int index)
	{
		throw new InvalidOperationException(ColumnCollection.b("", 11));
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException(ColumnCollection.b("", 11));
	}

	internal override Comment GetComment(int index)
	{
		throw new InvalidOperationException(ColumnCollection.b("", 3));
	}

	[SpecialName]
	internal override bool SupportsRevisions()
	{
		return false;
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so callers that add names change the reader's own
	/// table; the same holds for GetListLevelNames.
	/// </summary>
	[SpecialName]
	internal Dictionary<ListStyle, string> GetListStyleNames()
	{
		return listStyleNames;
	}

	[SpecialName]
	internal Dictionary<ListLevel, string> GetListLevelNames()
	{
		return listLevelNames;
	}

	[SpecialName]
	internal bool ShouldPreserveSource()
	{
		return keepLayout;
	}
}
