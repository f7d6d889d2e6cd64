/*
 * Reads a WordML-style XML source through a WordmlXmlWriter and hands each top-level child of the
 * document element to a matching handler such as the settings, body, package or properties
 * writers. Along the way it fills per-instance dictionaries: recorded keys, embedded parts and
 * decoded images. Later calls like IsKeyWritten, HasPendingContent and GetMedia consult these
 * dictionaries. VBA project data read from a binary part is stored directly on the Document.
 * Document.IsSplit stays false while children are dispatched and is set true before CompleteRead
 * and ResolvePendingItems run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using WelriTec.Documents.Converters.Warning;
using System.Linq;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Documents.Converters;
using Spire.Compression.Zip;

internal class WordmlWriter : DocumentWriterBase
{
	private WordmlXmlWriter xmlWriter;
	/// <summary>
	/// Keyed by the image's name attribute; StoreImage fills it with converted bytes and GetMedia
	/// reads it.
	/// </summary>
	private Dictionary<string, byte[]> mediaParts;
	/// <summary>
	/// Keyed by the entry keys returned from the embedded zip reader in ReadEmbeddedParts.
	/// </summary>
	private Dictionary<string, byte[]> embeddedParts;
	private Dictionary<ListStyle, string> listStyleKeys;
	private Dictionary<ListLevel, string> listLevelKeys;
	/// <summary>
	/// Used as a set: each key maps to itself, formed by concatenating the namespace and the local
	/// name.
	/// </summary>
	private Dictionary<string, string> writtenKeys;
	private bool includeVba;

	/// <summary>
	/// Only the overload that takes includeVba changes that flag; otherwise it stays false.
	/// </summary>
	internal WordmlWriter(Stream stream, Document doc, ConvertOptions options)
		: base(doc, options, WarningSource.WordML)
	{
		mediaParts = new Dictionary<string, byte[]>();
		embeddedParts = new Dictionary<string, byte[]>();
		listStyleKeys = new Dictionary<ListStyle, string>();
		listLevelKeys = new Dictionary<ListLevel, string>();
		writtenKeys = new Dictionary<string, string>();

		xmlWriter = new WordmlXmlWriter(stream, options.Encoding, WarningSource.WordML);

	}
	internal WordmlWriter(Stream stream, Document doc, ConvertOptions options, bool includeVba)
		: this(stream, doc, options)
	{
		this.includeVba = includeVba;
	}
	internal WordmlWriter(Stream stream, Document doc)
		: base(doc)
	{
		mediaParts = new Dictionary<string, byte[]>();
		embeddedParts = new Dictionary<string, byte[]>();
		listStyleKeys = new Dictionary<ListStyle, string>();
		listLevelKeys = new Dictionary<ListLevel, string>();
		writtenKeys = new Dictionary<string, string>();

		xmlWriter = new WordmlXmlWriter(stream);
	}
	internal void WriteDocument()
	{
		Document.IsSplit = false;
		// Strict mode is on only when the conformance attribute equals WordMLName.STRICT.
		SetStrict(xmlWriter.GetAttribute(WordMLName.CONFORMANCE, "") == WordMLName.STRICT);

		while (xmlWriter.ReadNextChild(WordMLName.DOCUMENT))
		{
			switch (xmlWriter.LocalName)
			{
				case WordMLName.WRITTEN_KEY:
					ReadWrittenKey();
					break;
				case WordMLName.SETTINGS:
					SettingsWriter.WriteSettings(this);
					break;
				case WordMLName.WEB_SETTINGS:
					SettingsWriter.WriteWebSettings(this);
					break;
				case WordMLName.CUSTOM_XML:
					CustomXmlWriter.Write(this);
					break;
				case WordMLName.IGNORED:
					break;
				case WordMLName.RELATIONSHIPS:
					RelationshipWriter.WriteRelationships(this);
					break;
				case WordMLName.PACKAGE:
					// The package is written before its package relationships.
					PackageWriter.Write(this);
					RelationshipWriter.WritePackageRelationships(this);
					break;
				case WordMLName.EMBEDDINGS:
					ReadEmbeddedParts();
					break;
				case WordMLName.VBA_PROJECT:
					ReadVbaProject();
					break;
				case WordMLName.SKIPPED:
					xmlWriter.Skip();
					break;
				case WordMLName.BODY:
					BodyWriter.Write(this);
					break;
				case WordMLName.MACROS:
					MacroWriter.Write(this);
					break;
				case WordMLName.PROPERTIES:
					PropertiesWriter.Write(this);
					break;
				default:
					xmlWriter.Skip();
					break;
			}
		}

		// The flag flips only after every child is dispatched, and pending items are resolved
		// last, after CompleteRead.
		Document.IsSplit = true;
		CompleteRead();
		ResolvePendingItems();
	}

	internal override bool HasPendingContent
	{
		get
		{
			// Content counts as pending only when the current element's key was not recorded and
			// the element is not empty.
			if (!IsKeyWritten)
			{
				return !xmlWriter.IsEmptyElement;
			}
			return false;
		}
	}

	/// <summary>
	/// Attributes other than the two key attributes are ignored, and a missing one contributes an
	/// empty string. For example, namespace "urn:a/" with name "b" records "urn:a/b". Reading the
	/// same key again just overwrites the entry.
	/// </summary>
	private void ReadWrittenKey()
	{
		string namespaceUri = "";
		string localName = "";
		while (xmlWriter.MoveToNextAttribute())
		{
			string name = xmlWriter.LocalName;
			if (name == WordMLName.KEY_NAMESPACE)
			{
				namespaceUri = xmlWriter.Value;
			}
			else if (name == WordMLName.KEY_NAME)
			{
				localName = xmlWriter.Value;
			}
		}
		string key = namespaceUri + localName;
		writtenKeys[key] = key;
	}

	private void ReadEmbeddedParts()
	{
		ReadBinaryParts();
		byte[] data = GetPartData(WordMLName.EMBEDDINGS_PART);
		// An empty part adds no embedded entries.
		if (data.Length > 0)
		{
			MemoryStream stream = new MemoryStream(data);
			EmbeddedZipReader reader = new EmbeddedZipReader(stream);
			foreach (DictionaryEntry entry in reader.ReadEntries())
			{
				byte[] value = ReadEmbeddedStream((MemoryStream)entry.Value);
				embeddedParts[(string)entry.Key] = value;
			}
		}
	}

	private static byte[] ReadEmbeddedStream(Stream stream)
	{
		// Decompression starts after the stream's first four bytes and uses the Stored method.
		stream.Position = 4;
		return ZipHelper.Decompress(stream, 0, CompressionMethod.Stored);
	}

	private void ReadVbaProject()
	{
		Document document = Document;
		ReadBinaryParts();
		MemoryStream stream = new MemoryStream(GetPartData(WordMLName.VBA_DATA_PART));
		BinaryReader reader = new BinaryReader(stream);
		// The first 10 bytes come before the records and are skipped.
		reader.ReadBytes(10);

		int dataLength = 0;
		int signatureLength = 0;
		int dataOffset = 0;
		int packedLength = 0;

		// Each record begins with a 4-byte id. Two ids skip two further ints, and one id reads a
		// length-prefixed block. The header id fills the VBA fields, and any other id consumes
		// only itself.
		while (stream.Position < stream.Length)
		{
			int id = reader.ReadInt32();
			if (id > -267976704)
			{
				if (id == -267714560)
				{
					reader.ReadInt32();
					reader.ReadInt32();
				}
				else if (id == -267583488)
				{
					int count = reader.ReadInt32();
					byte[] binaryData = reader.ReadBytes(count);
					ReadBinaryData(binaryData);
				}
			}
			else if (id == -268369920)
			{
				reader.ReadInt32();
				reader.ReadInt32();
			}
			else if (id == -267976704)
			{
				dataLength = reader.ReadInt32();
				reader.ReadBytes(8);
				signatureLength = reader.ReadInt32();
				document.VbaDocumentEvents = (VbaDocumentEvents)reader.ReadInt32();
				if (signatureLength > 0)
				{
					document.VbaSignature = reader.ReadBytes(signatureLength);
				}
				dataOffset = reader.ReadInt32();
				// The remainder after the signature and 20 header bytes is the packed project. For
				// example, dataLength 120 and signatureLength 16 give 84 bytes, and the project is
				// read only when this is positive.
				packedLength = dataLength - signatureLength - 20;
				if (packedLength > 0)
				{
					byte[] packedData = reader.ReadBytes(packedLength);
					byte[] contentProject = ZipHelper.Decompress(packedData, dataOffset, CompressionMethod.Stored);
					MemoryStream projectStream = new MemoryStream(contentProject);
					EmbeddedZipReader projectReader = new EmbeddedZipReader(projectStream);
					document.VbaMacros = projectReader.ReadEntries();
				}
			}
		}
	}

	private void ReadBinaryData(byte[] binaryStream)
	{
		MemoryStream subStream = new MemoryStream(binaryStream);
		subStream.Position = 16;
	}

	private void ReadBinaryParts()
	{
		// Only BINARY_PART children of the current element are handed to ReadBinaryPart.
		xmlWriter.MoveToContent();
		string parentName = xmlWriter.LocalName;
		while (xmlWriter.ReadNextChild(parentName))
		{
			if (xmlWriter.LocalName == WordMLName.BINARY_PART)
			{
				ReadBinaryPart();
			}
		}
	}

	public override IWordmlSource Source
	{
		get
		{
			return xmlWriter;
		}
	}

	public override byte[] GetMedia(string fileName)
	{
		// Returns null for a name that StoreImage never stored.
		if (this.mediaParts.ContainsKey(fileName))
			return this.mediaParts[fileName];
		else
			return null;
	}

	public override string ResolveLink(string fileName)
	{
		return fileName;
	}

	public override bool IsRelativePath(string target)
	{
		// Any target not starting with '#' counts as relative, so "#x" is false and "img.png" is
		// true.
		return !target.StartsWith("#");
	}

	public override void StoreImage()
	{
		string name = xmlWriter.GetAttribute(WordMLName.NAME, "");
		// Without a name, the element's content is not read and nothing is stored.
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		byte[] data = Convert.FromBase64String(xmlWriter.ReadString());
		// The extension is lower-cased, so the match ignores case; other extensions keep the
		// base64-decoded bytes unchanged.
		switch (Path.GetExtension(name).ToLower())
		{
			case WordMLName.PACKED_IMAGE_EXT_A:
			case WordMLName.PACKED_IMAGE_EXT_B:
				data = BinaryTransform.Unpack(data);
				break;
			case WordMLName.ENCODED_IMAGE_EXT:
				data = BinaryTransform.Decode(data);
				break;
		}
		// A later image with the same name replaces the earlier one.
		mediaParts[name] = ConvertImage(data);
	}

	public override void WriteTextbox(ShapeBase sb)
	{
		// The textbox flag is set before the shared shape writer runs.
		sb.IsTextbox = true;
		ShapeHelper.WriteShape(this, sb);
	}

	internal override bool IsKeyWritten
	{
		get
		{
			// Builds the same namespace-plus-local-name key that ReadWrittenKey records.
			return writtenKeys.ContainsKey(xmlWriter.NamespaceURI + xmlWriter.LocalName);
		}
	}

	/// <summary>
	/// Footnote and comment operations are not supported here and always throw.
	/// </summary>
	internal override Footnote ReadFootnote(FootnoteType type, int noteId)
	{
		throw new InvalidOperationException(MessageKey.InvalidData);
	}

	internal override void AddComment(Comment comment)
	{
		throw new InvalidOperationException(MessageKey.InvalidData);
	}

	internal override Comment GetComment(int id)
	{
		throw new InvalidOperationException(MessageKey.InvalidData);
	}

	internal override bool ShouldSkipFields { get { return false; } }

	internal Dictionary<ListStyle, string> ListStyleKeys
	{
		get
		{
			return listStyleKeys;
		}
	}

	internal Dictionary<ListLevel, string> ListLevelKeys
	{
		get
		{
			return listLevelKeys;
		}
	}

	internal bool IncludeVba
	{
		get
		{
			return includeVba;
		}
	}
}
