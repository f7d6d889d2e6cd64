/*
 * Connects an Open XML import to the DocumentContext interface. It holds a field reader over the
 * source path or stream, the target document, and an importer that supplies parts, id maps and
 * shape reading. Shapes and shape attributes are cached in two per-instance string-keyed
 * dictionaries, where a later set replaces an earlier one. An image requested by id is added to
 * the document once and recorded in the importer's id map, so later requests reuse that image.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class DocumentImportHandler : DocumentContext
{
	private readonly DocFieldReader fieldReader;

	private readonly Document document;

	private readonly WordXmlImporter importer;

	/// <summary>
	/// Cache for SetShape and GetShape; a missing key reads as null rather than throwing.
	/// </summary>
	private Dictionary<string, WelriTec.Fields.Shape.ShapeBase> shapes = new Dictionary<string, WelriTec.Fields.Shape.ShapeBase>();

	private Dictionary<string, ShapeAttributes> shapeAttributes = new Dictionary<string, ShapeAttributes>();

	/// <summary>
	/// One prefix-to-URI table built once by the static constructor; only the path constructor
	/// passes it to the field reader.
	/// </summary>
	private static readonly Hashtable namespaces;

	Document DocumentContext.GetDocument()
	{
		return document;
	}

	DocFieldReader DocumentContext.GetFieldReader()
	{
		return fieldReader;
	}

	DocOleObject DocumentContext.LoadOleObject(string partName, DocOleObject oleObject)
	{
		StreamHolder part = GetResources().GetPart(partName);
		// Returns null when the part is missing, leaving the given object untouched.
		if (part == null)
		{
			return null;
		}
		byte[] data = null;
		// Rewound so a full read starts at the first byte; the same stream is also kept on the
		// object as its storage stream.
		part.BaseStream().Position = 0L;
		oleObject.OleStorageStream = part.BaseStream();
		if (GetResources().IsSupportedOleType(oleObject.OleObjectType))
		{
			data = new byte[part.BaseStream().Length];
			part.BaseStream().Read(data, 0, data.Length);
		}
		else
		{
			CompoundStorage storage = new CompoundStorage(part.BaseStream());
			OleBinaryBuffer buffer = new OleBinaryBuffer();
			buffer.Load(storage.GetRootStorage());
			data = buffer.ToArray();
			// Package objects also receive the package's own data and name from the parsed
			// storage.
			if (oleObject.OleObjectType == OleObjectType.Package)
			{
				oleObject.SetNativeData(buffer.GetPackageData(), buffer.GetPackageName());
			}
		}
		// Rewound again so later readers of OleStorageStream start at the beginning.
		part.BaseStream().Position = 0L;
		oleObject.SetObjectData(data);
		oleObject.SetNativeData(data, string.Empty);
		return oleObject;
	}

	byte[] DocumentContext.GetImageBytes(string id)
	{
		string text = GetResources().LookupValue(id, false, false);
		// The importer's map ties a looked-up value to an image id: the first call extracts the
		// bytes, adds a new ImageReference and records its id; a repeat call finds the entry and
		// returns the stored image's bytes.
		if (GetResources().GetIntIdMap().ContainsKey(text))
		{
			ImageReference image = document.Images.Find(GetResources().GetIntIdMap()[text]);
			return image.GetImageBytes();
		}
		byte[] data = GetResources().ExtractEmbeddedBytes(text);
		ImageReference newImage = new ImageReference(data);
		document.Images.Add(newImage);
		GetResources().GetIntIdMap().Add(text, newImage.GetId());
		return data;
	}

	string DocumentContext.ResolveLink(string id)
	{
		return null;
	}

	bool DocumentContext.ContainsItem(string id)
	{
		return false;
	}

	void DocumentContext.RegisterShape(WelriTec.Fields.Shape.ShapeBase shape)
	{
	}

	void DocumentContext.SetShape(string key, WelriTec.Fields.Shape.ShapeBase shape)
	{
		if (!shapes.ContainsKey(key))
		{
			shapes.Add(key, shape);
			return;
		}
		shapes[key] = shape;
	}

	WelriTec.Fields.Shape.ShapeBase DocumentContext.GetShape(string key)
	{
		if (shapes.ContainsKey(key))
		{
			return shapes[key];
		}
		return null;
	}

	void DocumentContext.Complete()
	{
	}

	internal WordXmlImporter GetResources()
	{
		return importer;
	}

	void DocumentContext.ReadShape(WelriTec.Fields.Shape.ShapeBase shape)
	{
		// Reads from the field reader's current position, so the reader must already be on this
		// shape's content.
		GetResources().ReadShapeContent(fieldReader.GetReader(), shape);
	}

	void DocumentContext.SetShapeAttributes(string key, ShapeAttributes attributes)
	{
		if (!shapeAttributes.ContainsKey(key))
		{
			shapeAttributes.Add(key, attributes);
			return;
		}
		shapeAttributes[key] = attributes;
	}

	ShapeAttributes DocumentContext.GetShapeAttributes(string key)
	{
		// For keys that start with this prefix, TrimStart removes every leading '#' before the
		// lookup.
		if (key.StartsWith(BookmarkStart.b("", 17)))
		{
			key = key.TrimStart('#');
		}
		if (shapeAttributes.ContainsKey(key))
		{
			return shapeAttributes[key];
		}
		return null;
	}

	internal DocumentImportHandler(string path)
	{
		fieldReader = new DocFieldReader(path, namespaces);
	}

	internal DocumentImportHandler(Stream stream)
	{
		fieldReader = new DocFieldReader(stream);
	}

	/// <summary>
	/// Constructors chain: stream sets the field reader, then the document, then the importer.
	/// </summary>
	internal DocumentImportHandler(Stream stream, Document document)
		: this(stream)
	{
		this.document = document;
	}

	internal DocumentImportHandler(Stream stream, Document document, WordXmlImporter importer)
		: this(stream, document)
	{
		this.importer = importer;
	}

	static DocumentImportHandler()
	{
		namespaces = new Hashtable();
		namespaces.Add("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		namespaces.Add("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
	}
}
