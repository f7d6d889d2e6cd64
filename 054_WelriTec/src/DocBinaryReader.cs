/*
 * Builds a Document from a stream by reading named elements and sending each top-level element to
 * a handler chosen by its name. LoadDocument drives the process: it loops over child elements,
 * finds each name in a 13-entry index table built on first use, and passes this instance to the
 * matching handler. The handlers read through Context() and the accessors below.
 * LoadExternalResources fills binaryParts, which GetImageBytes reads back; LoadOleObjects fills
 * oleObjects, which GetOrAddOleObject turns into DocOleObject instances. Names recorded by
 * ReadIgnorableElement drive IsRevisionEnabled, which in turn gates IsSectionBreak.
 */
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class DocBinaryReader : sprῥ
{
	/// <summary>
	/// Part bytes keyed by part name; a repeated name replaces the earlier bytes.
	/// </summary>
	private Dictionary<string, byte[]> binaryParts;

	/// <summary>
	/// Raw OLE payloads keyed by package entry name, with the first four bytes of each entry
	/// already stripped.
	/// </summary>
	private Dictionary<string, byte[]> oleObjects;

	private spr᤺ reader;

	private Dictionary<ListStyle, string> listStyleNames;

	private Dictionary<ListLevel, string> listLevelNames;

	/// <summary>
	/// Only the four-argument constructor can set this; the other constructors leave it false.
	/// </summary>
	private bool compatibilityMode;

	/// <summary>
	/// Used as a set: each key maps to itself, and only key lookups matter.
	/// </summary>
	private Dictionary<string, string> ignorableElements;

	internal DocBinaryReader(Stream stream, Document document, DocumentOptions options)
		: base(document, options)
	{
		binaryParts = new Dictionary<string, byte[]>();
		oleObjects = new Dictionary<string, byte[]>();
		reader = new spr᤺(stream);
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		ignorableElements = new Dictionary<string, string>();
	}

	internal DocBinaryReader(Stream stream, Document document, DocumentOptions options, bool compatibility)
		: this(stream, document, options)
	{
		compatibilityMode = compatibility;
	}

	/// <summary>
	/// Calls the base constructor without options, but otherwise initialises the same fields as the
	/// first constructor.
	/// </summary>
	internal DocBinaryReader(Stream stream, Document document)
		: base(document)
	{
		binaryParts = new Dictionary<string, byte[]>();
		oleObjects = new Dictionary<string, byte[]>();
		reader = new spr᤺(stream);
		listStyleNames = new Dictionary<ListStyle, string>();
		listLevelNames = new Dictionary<ListLevel, string>();
		ignorableElements = new Dictionary<string, string>();
	}

	internal void LoadDocument()
	{
		// atr is false while the element loop runs and is set back to true before fow and ᜎ run,
		// so those two calls see it true.
		__n72e339a6c48df2d7f70e5ceb().atr = false;
		IsPrepared(reader.ᜀ(BookmarkStart.b("", 18), "") == BookmarkStart.b("", 18));
		while (reader.ᜃ(BookmarkStart.b("", 18)))
		{
			string name;
			int index;
			// A null name and an unknown name are both passed to reader.ᜂ() and the loop
			// continues, so neither stops the load.
			if ((name = reader.ᜭ()) == null)
			{
				reader.ᜂ();
				continue;
			}
			// The table lives in a static field, so it is built once and then shared by every
			// reader instance; the capacity of 13 matches indexes 0 to 12.
			if (ElementIndexTable.ᡕ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
				dictionary.Add(BookmarkStart.b("", 18), 0);
				dictionary.Add(BookmarkStart.b("", 18), 1);
				dictionary.Add(BookmarkStart.b("", 18), 2);
				dictionary.Add(BookmarkStart.b("", 18), 3);
				dictionary.Add(BookmarkStart.b("", 18), 4);
				dictionary.Add(BookmarkStart.b("", 18), 5);
				dictionary.Add(BookmarkStart.b("", 18), 6);
				dictionary.Add(BookmarkStart.b("", 18), 7);
				dictionary.Add(BookmarkStart.b("", 18), 8);
				dictionary.Add(BookmarkStart.b("", 18), 9);
				dictionary.Add(BookmarkStart.b("", 18), 10);
				dictionary.Add(BookmarkStart.b("", 18), 11);
				dictionary.Add(BookmarkStart.b("", 18), 12);
				ElementIndexTable.ᡕ = dictionary;
			}
			if (!ElementIndexTable.ᡕ.TryGetValue(name, out index))
			{
				reader.ᜂ();
				continue;
			}
			switch (index)
			{
			case 0:
				ReadIgnorableElement();
				break;
			case 1:
				spr᠔.ᜁ(this);
				break;
			case 2:
				spr᠔.ᜀ(this);
				break;
			case 3:
				sprἯ.ApplyDefaultFonts(this);
				break;
			case 4:
				break;
			case 5:
				py.ᜄ(this);
				break;
			case 6:
				// Index 6 runs two handlers, and the styles handler always runs before py.ᜀ.
				sprḓ.WriteStyles(this);
				py.ᜀ(this);
				break;
			case 7:
				LoadOleObjects();
				break;
			case 8:
				LoadVbaProject();
				break;
			case 9:
				reader.ᜂ();
				break;
			case 10:
				ShapeFactory.ᜃ(this);
				break;
			case 11:
				spr᪳.ᜀ(this);
				break;
			case 12:
				aaz.ᜁ(this);
				break;
			default:
				reader.ᜂ();
				break;
			}
		}
		__n72e339a6c48df2d7f70e5ceb().atr = true;
		fow();
		ᜎ();
	}

	/// <summary>
	/// Returns false whenever the current element is recorded as ignorable; otherwise it returns
	/// the negated result of reader.ᜁ().
	/// </summary>
	internal override bool IsSectionBreak()
	{
		if (!IsRevisionEnabled())
		{
			return !reader.ᜁ();
		}
		return false;
	}

	/// <summary>
	/// Collects two child values and stores their concatenation; a value that is missing adds
	/// nothing to the key. IsRevisionEnabled rebuilds the same kind of key from reader.ᜡ() and
	/// reader.ᜭ().
	/// </summary>
	private void ReadIgnorableElement()
	{
		string text3 = "";
		string text4 = "";
		while (reader.ᜧ())
		{
			string text = reader.ᜭ();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", 0))
			{
				text3 = reader.ᜪ();
			}
			else if (text == BookmarkStart.b("", 0))
			{
				text4 = reader.ᜪ();
			}
		}
		string key = text3 + text4;
		ignorableElements[key] = key;
	}

	private void LoadOleObjects()
	{
		ReadBinaryParts();
		// The named part is read as a package, and every entry becomes one oleObjects slot.
		byte[] array = GetImageBytes(BookmarkStart.b("", 6));
		if (array.Length > 0)
		{
			MemoryStream stream = new MemoryStream(array);
			DocumentContext2 package = new DocumentContext2(stream);
			IDictionaryEnumerator enumerator = package.ᜃ().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
					byte[] value = ExtractOleData((MemoryStream)dictionaryEntry.Value);
					oleObjects[(string)dictionaryEntry.Key] = value;
				}
			}
			finally
			{
				// IDictionaryEnumerator does not itself implement IDisposable, so the cast
				// disposes the enumerator only when it supports disposal.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	private static byte[] ExtractOleData(Stream stream)
	{
		// Decompression starts at offset 4, so the first four bytes of every entry are skipped.
		stream.Position = 4L;
		return ZipCompressionHelper.DecompressStreamLength(stream, 0, CompressionMethod.Stored);
	}

	/// <summary>
	/// Parses a record stream after a 10-byte header; each record begins with a 32-bit tag, and a
	/// tag with no matching case reads nothing more.
	/// </summary>
	private void LoadVbaProject()
	{
		Document document = __n72e339a6c48df2d7f70e5ceb();
		ReadBinaryParts();
		MemoryStream input = new MemoryStream(GetImageBytes(BookmarkStart.b("", 19)));
		BinaryReader binaryReader = new BinaryReader(input);
		binaryReader.ReadBytes(10);
		while (input.Position < input.Length)
		{
			int tag = binaryReader.ReadInt32();
			switch (tag)
			{
			// These two tags carry two 32-bit fields, which are read and discarded.
			case -267714560:
			case -268369920:
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
				break;
			case -267583488:
			{
				int length = binaryReader.ReadInt32();
				byte[] data = binaryReader.ReadBytes(LimitToRemaining(input, length));
				ReadActiveXControl(data);
				break;
			}
			// The record holds a total size, 8 skipped bytes, the signature size, the events
			// value, an optional signature, the output length, and then the payload.
			case -267976704:
			{
				int totalSize = binaryReader.ReadInt32();
				binaryReader.ReadBytes(8);
				int signatureSize = binaryReader.ReadInt32();
				document.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
				if (signatureSize > 0)
				{
					document.VbaSignature = binaryReader.ReadBytes(LimitToRemaining(input, signatureSize));
				}
				int outputLength = binaryReader.ReadInt32();
				// For example, a totalSize of 120 with a signatureSize of 40 leaves 60 payload
				// bytes; a result of zero or less means no macros are read.
				int compressedSize = totalSize - signatureSize - 20;
				if (compressedSize > 0)
				{
					byte[] sourceArray = binaryReader.ReadBytes(LimitToRemaining(input, compressedSize));
					// The output length is capped at the number of bytes actually read.
					byte[] array = ZipCompressionHelper.DecompressLength(sourceArray, Math.Min(outputLength, sourceArray.Length), CompressionMethod.Stored);
					MemoryStream input2 = new MemoryStream(array);
					DocumentContext2 package = new DocumentContext2(input2);
					document.VbaMacros = package.ᜃ();
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Limits a read to the bytes left in the stream: a length of 100 with 30 bytes left returns
	/// 30. The cast cannot overflow because the result never exceeds length.
	/// </summary>
	private static int LimitToRemaining(Stream stream, int length)
	{
		return (int)Math.Min((long)length, stream.Length - stream.Position);
	}

	private void ReadActiveXControl(byte[] data)
	{
		MemoryStream memoryStream = new MemoryStream(data);
		memoryStream.Position = 16L;
	}

	private void ReadBinaryParts()
	{
		// The current element name becomes the parent, and the loop calls Flush for each child
		// whose name matches.
		reader.ᜨ();
		string parentName = reader.ᜭ();
		while (reader.ᜃ(parentName))
		{
			string name = reader.ᜭ();
			if (name != null && name == BookmarkStart.b("", 15))
			{
				Flush();
			}
		}
	}

	/// <summary>
	/// Returns the same reader the constructor built, so handlers share its position.
	/// </summary>
	public override spr᳦ Context()
	{
		return reader;
	}

	public override DocOleObject GetOrAddOleObject(string name, DocOleObject oleObject)
	{
		// Returns null, and leaves oleObject untouched, when no payload was stored under name.
		if (!oleObjects.ContainsKey(name))
		{
			return null;
		}
		byte[] array = oleObjects[name];
		MemoryStream memoryStream = new MemoryStream(array);
		try
		{
			// nbl gets its own stream over the raw bytes, so the finally block disposing
			// memoryStream does not affect it.
			oleObject.nbl = new MemoryStream(array);
			OleObjectType oleObjectType = oleObject.OleObjectType;
			// The listed types keep the raw payload; any other type is re-encoded through
			// OffsetCalculator and OleDataEncoder, and Package also receives two values from the
			// encoder.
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
				OffsetCalculator calculator = null;
				memoryStream.Position = 0L;
				calculator = new OffsetCalculator(memoryStream);
				OleDataEncoder encoder = new OleDataEncoder();
				encoder.ᜂ(calculator.ᜇ());
				array = encoder.ᜃ();
				if (oleObject.OleObjectType == OleObjectType.Package)
				{
					oleObject.ᜀ(encoder.ᜀ(), encoder.ᜁ());
				}
				break;
			}
			}
		}
		finally
		{
			if (memoryStream != null)
			{
				((IDisposable)memoryStream).Dispose();
			}
		}
		// Both calls get the re-encoded bytes in the default branch and the raw bytes otherwise.
		oleObject.SetNativeData(array);
		oleObject.ᜁ(array, string.Empty);
		return oleObject;
	}

	public override byte[] GetImageBytes(string name)
	{
		if (binaryParts.ContainsKey(name))
		{
			return binaryParts[name];
		}
		return null;
	}

	public override string ResolveLinkTarget(string target)
	{
		return target;
	}

	public override bool IsExternalTarget(string target)
	{
		return !target.StartsWith(BookmarkStart.b("", 0));
	}

	public override void LoadExternalResources()
	{
		// Returns without changes when the name attribute is null or empty; otherwise the element
		// text is base64-decoded.
		string text2 = reader.ᜀ(BookmarkStart.b("", 8), "");
		if (string.IsNullOrEmpty(text2))
		{
			return;
		}
		string a2 = reader.ᜢ();
		byte[] array = Convert.FromBase64String(a2);
		// The lower-cased extension selects a conversion, with two extensions sharing the
		// CoordinateFormatter.ᜁ path; any other extension keeps the decoded bytes unchanged.
		string a = Path.GetExtension(text2).ToLower();
		if (a != null)
		{
			if (a == BookmarkStart.b("", 8) || a == BookmarkStart.b("", 8))
			{
				array = CoordinateFormatter.ᜁ(array);
			}
			else if (a == BookmarkStart.b("", 8))
			{
				array = CoordinateFormatter.ᜃ(array);
			}
		}
		binaryParts[text2] = CacheImage(array);
	}

	public override void ApplyTextboxShape(ShapeBase shape)
	{
		// The textbox flag is set before the handler runs, so the handler already sees the shape
		// as a textbox.
		shape.IsTextbox = true;
		sprᝓ.ᜀ(this, shape);
	}

	internal override bool IsRevisionEnabled()
	{
		// Builds its key the same way ReadIgnorableElement stored it, from the current element's
		// prefix and name.
		return ignorableElements.ContainsKey(reader.ᜡ() + reader.ᜭ());
	}

	/// <summary>
	/// Footnotes, comments and comment lookup are not supported here; each of these three calls
	/// throws.
	/// </summary>
	internal override Footnote CreateFootnote(FootnoteType type, int index)
	{
		throw new InvalidOperationException(BookmarkStart.b("", 8));
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException(BookmarkStart.b("", 12));
	}

	internal override Comment GetComment(int index)
	{
		throw new InvalidOperationException(BookmarkStart.b("", 13));
	}

	internal override bool IsDeleteMode()
	{
		return false;
	}

	internal Dictionary<ListStyle, string> ListStyleNames2()
	{
		return listStyleNames;
	}

	internal Dictionary<ListLevel, string> ListLevelNames()
	{
		return listLevelNames;
	}

	internal bool IsCompatibilityMode()
	{
		return compatibilityMode;
	}
}
