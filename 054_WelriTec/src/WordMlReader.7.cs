/*
 * Reads a WordML XML package into a Document. ReadContent walks the package's elements, looks up
 * the string read for each one in a table keyed by namespace URIs, and hands the element to a
 * helper or a local method by case number; unknown strings are skipped. The local methods collect
 * base64 binary parts, VBA module bytes from a zip archive, and VBA project records that set the
 * document's VBA events, signature and macros. Skipped elements are stored by key so that
 * IsRegistered and HasMoreContent can stop on them later. Footnote and comment lookups throw
 * InvalidOperationException.
 */
using WelriTec;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents;
using WelriTec.Documents.Convertors.WordXml.Input;
using WelriTec.Documents.Convertors.Warning;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using Spire.Compression.Zip;


internal class WordMlReader : DocumentReaderBase
{
	private WordXmlPackage xmlPackage;
	/// <summary>
	/// Decoded parts keyed by the name read in LoadBinaryParts; GetBinaryPart indexes this
	/// directly, so an unknown name throws KeyNotFoundException.
	/// </summary>
	private Dictionary<string, byte[]> binaryParts = new Dictionary<string, byte[]>();
	/// <summary>
	/// Filled by LoadVbaModules and keyed by zip entry name; a repeated name overwrites the earlier
	/// bytes.
	/// </summary>
	private Dictionary<string, byte[]> vbaModules = new Dictionary<string, byte[]>();
	private Dictionary<ListStyle, string> listStyleNames = new Dictionary<ListStyle, string>();
	private Dictionary<ListLevel, string> listLevelNames = new Dictionary<ListLevel, string>();
	/// <summary>
	/// The value repeats the key, so only membership matters; ReadSkippedElement adds keys and
	/// IsRegistered tests them.
	/// </summary>
	private Dictionary<string, string> skippedElements = new Dictionary<string, string>();
	/// <summary>
	/// Set only by the four-argument constructor; false otherwise.
	/// </summary>
	private bool includeVba;

	internal WordMlReader(Stream stream, Document document, ReaderContext context)
		: base(document, context, WarningSource.WordML)
	{
		this.xmlPackage = new WordXmlPackage(stream, context.ᜆ(), WarningSource.WordML);
	}

	internal WordMlReader(Stream stream, Document document, ReaderContext context, bool includeVba)
		: this(stream, document, context)
	{
		this.includeVba = includeVba;
	}

	/// <summary>
	/// Builds the package from the stream alone, without the context's value or a warning source.
	/// </summary>
	internal WordMlReader(Stream stream, Document document)
		: base(document)
	{
		this.xmlPackage = new WordXmlPackage(stream);
	}

	internal void ReadContent()
	{
		// The document's zv flag stays false while elements are read and is set back to true after
		// the loop, before the two finishing calls.
		__ne22aa5195d3e052c35b9387e().zv = false;
		ᜁ(xmlPackage.ᜀ("", "") == "");
		while (xmlPackage.ᜃ(""))
		{
			string text = xmlPackage.ᜩ();
			// A null read skips the element without dispatching it.
			if (text == null)
			{
				xmlPackage.ᜂ();
				continue;
			}
			// Built on first use and then reused; each URI maps to a case number of the switch
			// below.
			if (LookupTables.ifq == null)
			{
				LookupTables.ifq = new Dictionary<string, int>(13)
				{
					{
						"http://schemas.microsoft.com/office/word/2003/wordml/sp2",
						0
					},
					{
						"http://schemas.microsoft.com/office/word/2003/wordml",
						1
					},
					{
						"http://schemas.microsoft.com/office/2006/wordml",
						2
					},
					{
						"http://schemas.microsoft.com/office/mac/word/2006/wordml",
						3
					},
					{
						"http://schemas.microsoft.com/office/word/2003/auxHint",
						4
					},
					{
						"http://schemas.microsoft.com/office/word/2003/wordml/combineSpaces",
						5
					},
					{
						"http://www.w3.org/2001/SMIL20/",
						6
					},
					{
						"http://www.w3.org/2001/SMIL20/Language",
						7
					},
					{
						"http://www.w3.org/TR/REC-MathML/",
						8
					},
					{
						"http://www.w3.org/1998/Math/MathML",
						9
					},
					{
						"uuid:BDC6E3F0-6DA3-11d1-A2A3-00AA00C14882",
						10
					},
					{
						"urn:schemas-microsoft-com:vml",
						11
					},
					{
						"urn:schemas-microsoft-com:office:word",
						12
					}
				};
			}
			int value;
			// Strings that are not in the table skip the element, and the loop goes on.
			if (!LookupTables.ifq.TryGetValue(text, out value))
			{
				xmlPackage.ᜂ();
				continue;
			}
			switch (value)
			{
			case 0:
				ReadSkippedElement();
				break;
			case 1:
				FieldHelper.ᜁ(this);
				break;
			case 2:
				FieldHelper.ᜀ(this);
				break;
			case 3:
				ParagraphHelper.ᜀ(this);
				break;
			// Cases 4 and 10 take no action here.
			case 4:
				break;
			case 5:
				HeaderHelper.ᜄ(this);
				break;
			case 6:
				NoteHelper.ᜃ(this);
				HeaderHelper.ᜀ(this);
				break;
			case 7:
				LoadVbaModules();
				break;
			case 8:
				ReadVbaProject();
				break;
			case 9:
				xmlPackage.ᜂ();
				break;
			case 10:
				break;
			case 11:
				StyleHelper.ᜀ(this);
				break;
			case 12:
				ContentHelper.ᜁ(this);
				break;
			default:
				xmlPackage.ᜂ();
				break;
			}
		}
		__ne22aa5195d3e052c35b9387e().zv = true;
		fnr();
		ᜐ();
	}

	internal override bool HasMoreContent()
	{
		// A skipped element recorded earlier ends the content at once; otherwise content remains
		// while the package's ᜁ() is false.
		if (this.IsRegistered())
		{
			return false;
		}
		return !xmlPackage.ᜁ();
	}

	/// <summary>
	/// Loops while xmlPackage.ᜦ() is true, keeps two values picked by name, and stores their
	/// concatenation; if a name repeats, its last value wins.
	/// </summary>
	private void ReadSkippedElement()
	{
		string text = "";
		string oldValue = "";
		while (xmlPackage.ᜦ())
		{
			string name = xmlPackage.ᜩ();
			if (name == null)
			{
				continue;
			}
			if (name == "")
			{
				text = xmlPackage.ᜡ();
			}
			else if (name == "")
			{
				oldValue = xmlPackage.ᜡ();
			}
		}
		string text2 = text + oldValue;
		this.skippedElements[text2] = text2;
	}

	private void LoadVbaModules()
	{
		// Reads the binary element first, then takes bytes from ᜃ; a zero-length result returns
		// with vbaModules unchanged.
		ReadBinaryElement();
		byte[] vbaMacro = ᜃ("");
		if (vbaMacro.Length <= 0)
		{
			return;
		}
		MemoryStream stream = new MemoryStream(vbaMacro);
		ZipArchive archive = new ZipArchive(stream);
		IDictionaryEnumerator enumerator = archive.ᜃ().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				// Each entry value is cast to MemoryStream and decompressed.
				byte[] value = WordMlReader.DecompressModule((MemoryStream)dictionaryEntry.Value);
				this.vbaModules[(string)dictionaryEntry.Key] = value;
			}
		}
		finally
		{
			// Disposes the enumerator only if it implements IDisposable, as a foreach loop would.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	private static byte[] DecompressModule(Stream stream)
	{
		// The first four bytes are skipped before the rest is decoded.
		stream.Position = 4L;
		byte[] a = ZipDecoder.ᜀ(stream, 0, CompressionMethod.Stored);
		return a;
	}

	private void ReadVbaProject()
	{
		Document doc = __ne22aa5195d3e052c35b9387e();
		ReadBinaryElement();
		MemoryStream val = new MemoryStream(ᜃ(""));
		BinaryReader binaryReader = new BinaryReader(val);
		// After a ten-byte header, records are read until the stream ends, each one starting with
		// a 32-bit type.
		binaryReader.ReadBytes(10);
		while (val.Position < val.Length)
		{
			int recordType = binaryReader.ReadInt32();
			// Two record types skip two ints, one passes its length-prefixed body to
			// OpenRecordData, and one carries the VBA project; for any other type only the type
			// word is consumed.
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
					byte[] data = WordMlReader.ReadRecordBytes(binaryReader, length);
					this.OpenRecordData(data);
				}
			}
			else if (recordType == -268369920)
			{
				binaryReader.ReadInt32();
				binaryReader.ReadInt32();
			}
			else if (recordType == -267976704)
			{
				int recordSize = binaryReader.ReadInt32();
				binaryReader.ReadBytes(8);
				int signatureSize = binaryReader.ReadInt32();
				doc.VbaDocumentEvents = (VbaDocumentEvents)binaryReader.ReadInt32();
				if (signatureSize > 0)
				{
					doc.VbaSignature = WordMlReader.ReadRecordBytes(binaryReader, signatureSize);
				}
				int uncompressedSize = binaryReader.ReadInt32();
				// The payload is the record size minus the signature and the 20 bytes read after
				// the size (8 skipped bytes plus three ints); for example, size 120 with a 40-byte
				// signature leaves 60.
				int compressedSize = recordSize - signatureSize - 20;
				if (compressedSize > 0)
				{
					// A negative uncompressed size is rejected as though the stream had ended
					// early.
					if (uncompressedSize < 0)
					{
						throw new EndOfStreamException();
					}
					byte[] array = WordMlReader.ReadRecordBytes(binaryReader, compressedSize);
					byte[] array2 = ZipDecoder.ᜀ(array, uncompressedSize, CompressionMethod.Stored);
					MemoryStream stream = new MemoryStream(array2);
					ZipArchive archive = new ZipArchive(stream);
					doc.VbaMacros = archive.ᜃ();
				}
			}
		}
	}

	private static byte[] ReadRecordBytes(BinaryReader reader, int count)
	{
		Stream stream = reader.BaseStream;
		// Rejects negative counts and counts larger than the bytes left, so a corrupt length
		// throws EndOfStreamException instead of ReadBytes quietly returning a short array.
		if (count < 0 || count > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
		return reader.ReadBytes(count);
	}

	private void OpenRecordData(byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		stream.Position = 16L;
	}

	private void ReadBinaryElement()
	{
		// Records the parent's name, then loops over its children until that parent ends, calling
		// ᜆ for one matching child name.
		xmlPackage.ᜤ();
		string parentName = xmlPackage.ᜩ();
		while (xmlPackage.ᜃ(parentName))
		{
			string text = xmlPackage.ᜩ();
			if (text == null)
			{
				continue;
			}
			if (text == "")
			{
				ᜆ();
			}
		}
	}

	public override IPackageReader Package()
	{
		return xmlPackage;
	}

	public override byte[] GetBinaryPart(string name)
	{
		return this.binaryParts[name];
	}

	/// <summary>
	/// Paths are returned unchanged.
	/// </summary>
	public override string ResolvePath(string path)
	{
		return path;
	}

	public override bool IsExternalPath(string path)
	{
		return !path.StartsWith("http://");
	}

	public override void LoadBinaryParts()
	{
		// A null or empty name means there is no part to load.
		string c = xmlPackage.ᜀ("", "");
		if (string.IsNullOrEmpty(c))
		{
			return;
		}
		byte[] imageData = Convert.FromBase64String(xmlPackage.bcp());
		// The lower-cased extension chooses the transform: PNG and GIF go through one
		// ByteTransformer method and WMF through another; other types stay as decoded.
		string extension = Path.GetExtension(c).ToLower();
		if (extension != null)
		{
			if (extension == ".png" || extension == ".gif")
			{
				imageData = ByteTransformer.ᜁ(imageData);
			}
			else if (extension == ".wmf")
			{
				imageData = ByteTransformer.ᜃ(imageData);
			}
		}
		// Replaces any earlier part stored under the same name.
		this.binaryParts[c] = ᜁ(imageData);
	}

	public override void MarkAsTextbox(ShapeBase shape)
	{
		shape.IsTextbox = true;
		// The flag is set before the shape is handed to ReaderHelper.
		ReaderHelper.ᜀ(this, shape);
	}

	internal override bool IsRegistered()
	{
		// The key has the same shape as the one ReadSkippedElement builds, two strings
		// concatenated.
		string item = xmlPackage.bco() + xmlPackage.ᜩ();
		return skippedElements.ContainsKey(item);
	}

	internal override Footnote GetFootnote(FootnoteType type, int id)
	{
		throw new InvalidOperationException("");
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException("");
	}

	internal override Comment GetComment(int id)
	{
		throw new InvalidOperationException("");
	}

	internal override bool ShouldSkipContent()
	{
		return false;
	}

	/// <summary>
	/// Returns the live dictionary, so callers share it and can change it.
	/// </summary>
	internal Dictionary<ListStyle, string> ListStyleNames()
	{
		return listStyleNames;
	}

	internal Dictionary<ListLevel, string> ListLevelNames()
	{
		return listLevelNames;
	}

	internal bool IncludeVba()
	{
		return includeVba;
	}
}
