/*
 * Reads a WordprocessingML XML stream into a Document. LoadDocument walks the top-level child
 * elements and sends each one to the style, font, settings, theme, body or property readers,
 * skipping elements it does not handle. Embedded binary parts are base64-decoded into binaryParts
 * by ReadPackagePart and read back through GetPartBytes by the VBA loaders. After the loop, the
 * document is flagged loaded, references are resolved, and reading completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Convertors.Warning;
using WelriTec.Documents.Convertors.WordXml.Input;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class WordMlDocumentReader : WordReaderBase
{
	/// <summary>
	/// Decoded parts keyed by part name. A later part with the same name replaces an earlier one. A
	/// lookup of an unknown name throws KeyNotFoundException.
	/// </summary>
	Dictionary<string, byte[]> binaryParts = new Dictionary<string, byte[]>();
	/// <summary>
	/// Streams taken from a compound storage part, keyed by stream name. ApplyOleObjectData looks
	/// its data up here.
	/// </summary>
	Dictionary<string, byte[]> vbaStreams = new Dictionary<string, byte[]>();
	Dictionary<ListStyle, string> listStyleNames = new Dictionary<ListStyle, string>();
	Dictionary<ListLevel, string> listLevelNames = new Dictionary<ListLevel, string>();
	/// <summary>
	/// Keys built from two element texts. HasRegisteredPart checks the current element against
	/// them.
	/// </summary>
	Dictionary<string, string> registeredKeys = new Dictionary<string, string>();
	private bool keepOpenFlag;
	WmlReader mainReader;

	internal WordMlDocumentReader(Stream sourceStream, Document document, WarningInfoCollection warnings)
		: base(document, warnings, WarningSource.WordML)
	{
		mainReader = new WmlReader(sourceStream, warnings.DocumentProperties, WarningSource.WordML);
	}

	internal WordMlDocumentReader(Stream sourceStream, Document document, WarningInfoCollection warnings, bool keepOpen) : this(sourceStream, document, warnings)
	{
		keepOpenFlag = keepOpen;
	}

	/// <summary>
	/// This overload passes no warning collection to the base or to the reader.
	/// </summary>
	internal WordMlDocumentReader(Stream sourceStream, Document document)
		: base(document)
	{
		mainReader = new WmlReader(sourceStream);
	}

	internal void LoadDocument()
	{
		// IsLoaded stays false while parts are read and is set only after the loop, before
		// references are resolved.
		MainDocument.IsLoaded = false;
		SetIsWordMl(mainReader.GetAttribute("", "") == "");
		while (mainReader.ReadChild(""))
		{
			string partName = mainReader.LocalName;
			if (partName == null)
			{
				mainReader.Skip();
				continue;
			}

			if (partName == "")
				ReadRegisteredKey();
			else if (partName == "")
				StylesReader.ReadListStyles(this);
			else if (partName == "")
				StylesReader.ReadStyles(this);
			else if (partName == "")
				FontTableReader.Read(this);
			else if (partName == "" || partName == "")
			{
				// recognised parts that need no reading
			}
			else if (partName == "")
				SettingsReader.ReadWebSettings(this);
			else if (partName == "")
			{
				ThemeReader.Read(this);
				SettingsReader.ReadSettings(this);
			}
			else if (partName == "")
				ReadVbaStreams();
			else if (partName == "")
				ReadVbaProject();
			else if (partName == "")
				mainReader.Skip();
			else if (partName == "")
				BodyReader.Read(this);
			else if (partName == "")
				DocumentPropertiesReader.Read(this);
			else
				mainReader.Skip();
		}
		MainDocument.IsLoaded = true;
		// Resolution runs after all parts are read, so it does not depend on the order in which
		// parts appear.
		ResolveReferences();
		CompleteReading();
	}

	internal override bool IsComplete
	{
		get
		{
			// Returns true only for a non-empty element that is not a registered part. A
			// registered part always returns false.
			if (!HasRegisteredPart)
				return !mainReader.IsEmptyElement;
			return false;
		}
	}

	private void ReadRegisteredKey()
	{
		string firstPart = "";
		string secondPart = "";
		// Loops until Read returns false and keeps the last text seen for each name. The joined
		// string is stored as both key and value, so a repeated key just overwrites itself.
		while (mainReader.Read())
		{
			string name = mainReader.LocalName;
			if (name == null)
				continue;
			if (name == "")
				firstPart = mainReader.ReadElementString();
			else if (name == "")
				secondPart = mainReader.ReadElementString();
		}
		string key = string.Concat(firstPart, secondPart);
		registeredKeys[key] = key;
	}

	private void ReadVbaStreams()
	{
		ReadCurrentPart();
		byte[] data = GetPartBytes("");
		// An empty part adds no streams.
		if (data.Length <= 0)
			return;

		MemoryStream stream = new MemoryStream(data);
		CompoundStorage storage = new CompoundStorage(stream);
		foreach (DictionaryEntry entry in storage.GetStreams())
		{
			byte[] bytes = DecompressStream((MemoryStream)entry.Value);
			vbaStreams[(string)entry.Key] = bytes;
		}
	}

	private static byte[] DecompressStream(Stream stream)
	{
		// The first 4 bytes of each stream are skipped before decompression.
		stream.Position = 4L;
		byte[] data = ZipHelper.Decompress(stream, 0, CompressionMethod.Stored);
		return data;
	}

	private void ReadVbaProject()
	{
		Document document = MainDocument;
		ReadCurrentPart();
		MemoryStream stream = new MemoryStream(GetPartBytes(""));
		BinaryReader reader = new BinaryReader(stream);
		// After a 10-byte header, records are read as a 32-bit tag followed by fields that depend
		// on the tag. An unmatched tag reads nothing more, so the next 4 bytes are taken as the
		// next tag.
		reader.ReadBytes(10);
		while (stream.Position < stream.Length)
		{
			switch (reader.ReadInt32())
			{
				case -268369920:
					reader.ReadInt32();
					reader.ReadInt32();
					break;
				case -267976704:
				{
					int recordLength = reader.ReadInt32();
					reader.ReadBytes(8);
					int signatureLength = reader.ReadInt32();
					document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
					if (signatureLength > 0)
						document.VbaSignature = ReadAvailableBytes(reader, signatureLength);
					int uncompressedLength = reader.ReadInt32();
					// The payload is the record length minus the signature and the 20 bytes of
					// fixed fields read after the length. A length of 120 with a 40-byte signature
					// leaves 60.
					int compressedLength = recordLength - signatureLength - 20;
					if (compressedLength > 0)
					{
						byte[] compressed = ReadAvailableBytes(reader, compressedLength);
						byte[] macros = ZipHelper.Decompress(compressed, uncompressedLength, CompressionMethod.Stored);
						CompoundStorage storage = new CompoundStorage(new MemoryStream(macros));
						document.VbaMacros = storage.GetStreams();
					}
					break;
				}
				case -267714560:
					reader.ReadInt32();
					reader.ReadInt32();
					break;
				case -267583488:
				{
					int length = reader.ReadInt32();
					byte[] data = ReadAvailableBytes(reader, length);
					ReadVbaData(data);
					break;
				}
			}
		}
	}

	private static byte[] ReadAvailableBytes(BinaryReader reader, int count)
	{
		Stream stream = reader.BaseStream;
		long remaining = stream.Length - stream.Position;
		// Clamps count to the bytes left in the stream, so a declared length past the end yields a
		// shorter array.
		if (count > remaining)
			count = (int)Math.Max(0L, remaining);
		return reader.ReadBytes(count);
	}

	private void ReadVbaData(byte[] data)
	{
		MemoryStream stream = new MemoryStream(data);
		stream.Position = 16L;
	}

	private void ReadCurrentPart()
	{
		// Moves back from any attribute to the element, then passes each matching child to
		// ReadPackagePart.
		mainReader.MoveToElement();
		string partElement = mainReader.LocalName;
		while (mainReader.ReadChild(partElement))
		{
			string name = mainReader.LocalName;
			if (name != null && name == "")
				ReadPackagePart();
		}
	}

	public override XmlPartReader PartReader
	{
		get
		{
			return mainReader;
		}
	}

	public override DocOleObject ApplyOleObjectData(string pid, DocOleObject obj)
	{
		// The pid with its embeddings prefix removed; "/word/embeddings/oleObject1.bin" becomes
		// "oleObject1.bin".
		obj.OleStorageName = pid.Replace("/word/embeddings/", string.Empty);

		byte[] package = null;
		// Indexing vbaStreams throws if pid was not loaded.
		System.IO.MemoryStream stream = new System.IO.MemoryStream(vbaStreams[pid]);
		CompoundFileStorage storage = null;

		storage = new CompoundFileStorage(stream);
		OlePackageReader reader = new OlePackageReader();
		reader.Read(storage.GetRootStorage());
		package = reader.GetPackage();

		// Only package objects get the file name and path.
		if(obj.OleObjectType == OleObjectType.Package)
			obj.SetStreams(reader.FileName, reader.FilePath);

		stream.Position = 0;
		obj.SetNativeData(package);
		// The same package bytes serve as both native data and Iv data.
		obj.SetIvData(package, string.Empty);
		return obj;
	}

	public override byte[] GetPartBytes(string pid)
	{
		return binaryParts[pid];
	}

	public override string NormalizePartName(string val)
	{
		// Part names are used exactly as given.
		return val;
	}

	public override bool IsNonPackagePart(string val)
	{
		return !val.StartsWith("");
	}

	public override void ReadPackagePart()
	{
		string partName = mainReader.GetAttribute("", "");
		if (string.IsNullOrEmpty(partName))
			return;

		// The base64 content is decoded, transformed by a VBA helper for some extensions, then
		// passed through ConvertPartData before it is stored.
		string binary64Str = mainReader.ReadElementContentAsString();
		byte[] data = System.Convert.FromBase64String(binary64Str);
		string extension = Path.GetExtension(partName).ToLower();
		if (extension != null)
		{
			if (extension == "" || extension == "")
				data = VbaProjectHelper.GetVbaProjectInfo(data);
			else if (extension == "")
				data = VbaProjectHelper.GetVbaProjectData(data);
		}
		binaryParts[partName] = ConvertPartData(data);
	}

	public override void MarkShapeAsTextbox(ShapeBase shape)
	{
		// The flag is set before the textbox content is read.
		shape.IsTextbox = true;
		TextboxReader.Read(this, shape);
	}

	internal override bool HasRegisteredPart
	{
		get
		{
			// Builds the key from the current ActualValue followed by LocalName.
			return registeredKeys.ContainsKey(mainReader.ActualValue + mainReader.LocalName);
		}
	}

	internal override Footnote GetFootnote(FootnoteType noteType, int refline)
	{
		// This reader does not support footnote or comment lookup; these members always throw.
		throw new InvalidOperationException("");
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException("");
	}

	internal override Comment GetComment(int nIdx)
	{
		throw new InvalidOperationException("");
	}

	internal override bool SupportsEmbeddedFonts
	{
		get
		{
			// Embedded fonts are always reported as unsupported.
			return false;
		}
	}

	internal Dictionary<ListStyle, string> GetListStyleNames
	{get{return listStyleNames;}}

	internal Dictionary<ListLevel, string> GetListLevelNames
	{get{return listLevelNames;}}

	/// <summary>
	/// Holds the keepOpen value given to the constructor; it is false when that constructor was not
	/// used.
	/// </summary>
	internal bool KeepOpen
	{
		get
		{
			return keepOpenFlag;
		}
	}
}
