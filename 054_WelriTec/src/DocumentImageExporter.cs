/*
 * Supplies the shape-writing context with shared services and writes images and embedded OLE
 * objects during export. Image bytes come in through the byte-array interface method, are hashed,
 * and reuse the name already written for the same hash; otherwise they get a new counter-based
 * name and, when there is no package writer, are written as an entry through the RTF writer.
 * Embedded OLE objects from the z-order writer's document are packed into one compound file on the
 * first OutputStream call. Shape names are gathered into a lookup table the first time one is
 * asked for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class DocumentImageExporter : ShapeContext2
{
	readonly DocxPackageWriter docxWriter;
	/// <summary>
	/// Maps the content hash of image bytes to the entry name already produced, so repeated images
	/// reuse their first name.
	/// </summary>
	internal Hashtable imageCache = new Hashtable();
	readonly ShapeZOrderWriter zOrderWriter;
	readonly Utf8RtfWriter rtfWriter;
	readonly StyleNameCache styleNames;
	readonly Document document;
	MemoryStream embeddedObjects;
	ArrayList items;
	/// <summary>
	/// Starts at 1 and goes up once per written entry, which keeps entry names distinct within one
	/// exporter.
	/// </summary>
	int imageCounter = 1;
	Hashtable shapeNames;
	bool flag;

	internal DocumentImageExporter(ShapeZOrderWriter zOrder, Utf8RtfWriter writer)
	{
		zOrderWriter = zOrder;
		rtfWriter = writer;
		styleNames = new StyleNameCache(zOrderWriter.Document.Styles);
	}

	internal DocumentImageExporter(ShapeZOrderWriter zOrder, Document doc, Utf8RtfWriter writer)
	{
		zOrderWriter = zOrder;
		document = doc;
		rtfWriter = writer;
		styleNames = new StyleNameCache(document.Styles);
	}

	internal DocumentImageExporter(ShapeZOrderWriter zOrder, Document doc, Utf8RtfWriter writer, DocxPackageWriter packageWriter)
	{
		zOrderWriter = zOrder;
		document = doc;
		rtfWriter = writer;
		docxWriter = packageWriter;
		if (packageWriter == null)
		{
			styleNames = new StyleNameCache(document.Styles);
		}
	}

	internal Document Document()
	{
		return document;
	}

	internal OutputSettings Settings()
	{
		return (OutputSettings)zOrderWriter.Options;
	}

	internal Utf8RtfWriter PackageWriter()
	{
		return rtfWriter;
	}

	internal DocxPackageWriter Renderer()
	{
		return docxWriter;
	}

	internal string ResolveStyleName(int istd)
	{
		return styleNames.GetStyleNameByIstd(istd);
	}

	internal string ResolveStyleName(string styleId)
	{
		return styleNames.GetStyleNameByStyleId(styleId);
	}

	internal MemoryStream OutputStream()
	{
		// Built on first use and then reused. It stays null when the document has no OLE objects,
		// so each later call tries the build again and still returns null.
		if (embeddedObjects == null)
		{
			BuildEmbeddedObjects();
		}
		return embeddedObjects;
	}

	void BuildEmbeddedObjects()
	{
		CompoundFile2 file = new CompoundFile2(Guid.Empty);
		foreach (KeyValuePair<string, DocOleObject> entry in zOrderWriter.Document.DocOleObjects)
		{
			string key = entry.Key;
			DocOleObject ole = entry.Value;
			Guid classId = ImageWriter2.pit(ole.ObjectType);
			IPackageItem item = ImageWriter2.pit(classId, ole.ObjectType, ole, ole.DisplayAsIcon);
			// Each OLE object becomes its own packed stream in the root storage, under its
			// dictionary key.
			file.Root().aewq(key, PackObject(item));
		}
		// An empty root leaves embeddedObjects null instead of writing an empty compound file.
		if (file.Root().Count <= 0)
		{
			return;
		}
		embeddedObjects = new MemoryStream();
		file.WriteTo2(embeddedObjects);
	}

	/// <summary>
	/// Serializes the item into its own compound file, then copies it after a length prefix using
	/// the Stored method, which means no compression.
	/// </summary>
	static MemoryStream PackObject(IPackageItem item)
	{
		CompoundFile2 file = new CompoundFile2(item);
		MemoryStream raw = new MemoryStream();
		file.WriteTo2(raw);
		// Rewinds the serialized stream so the copy reads from the start and not from the end left
		// by the write.
		raw.Position = 0;
		MemoryStream packed = new MemoryStream();
		// The raw length, taken as a uint, is written ahead of the content.
		StringHelper.nnn((uint)raw.Length, packed);
		DeflateCompressor.ahku(raw, packed, Spire.Compression.Zip.CompressionMethod.Stored);
		return packed;
	}

	public ShapeZOrderWriter Context()
	{
		return zOrderWriter;
	}

	public string ImageUriPrefix()
	{
		if (docxWriter != null)
		{
			return LocalString.x7f66;
		}
		return LocalString.x7f66;
	}

	public string ImageUriSuffix()
	{
		if (docxWriter != null)
		{
			return LocalString.x7c78;
		}
		return LocalString.x7d41;
	}

	ArrayList ShapeContext2.__n5feceb66ffc86f38d952786c()
	{
		if (items == null)
		{
			items = new ArrayList();
		}
		return items;
	}

	string ShapeContext2.__n5feceb66ffc86f38d952786c(int shapeId)
	{
		// Built once. Only shapes whose names begin with the given prefix are indexed, keyed by
		// the CRC of the name, and a later shape with the same CRC overwrites an earlier one.
		if (shapeNames == null)
		{
			shapeNames = new Hashtable();
			foreach (ShapeObject shape in Document().GetChildElements(DocumentObjectType.Shape, true))
			{
				string name = shape.Name;
				if (!name.StartsWith(LocalString.x7bd3))
				{
					continue;
				}
				shapeNames[PropertyFormatter.ComputeNameCrc(name)] = name;
			}
		}
		// An id with no entry gives null.
		return shapeNames[shapeId] as string;
	}

	string ShapeContext2.__n5feceb66ffc86f38d952786c(string name)
	{
		return name;
	}

	string ShapeContext2.__n5feceb66ffc86f38d952786c(byte[] data)
	{
		string prefix, extension;
		// The hash is checked before format detection, so cached images are neither detected nor
		// written again.
		Guid hash = ContentHasher.ablf(data);
		if (imageCache.ContainsKey(hash))
		{
			return (string)imageCache[hash];
		}
		ImageFormat format = ImageIo.DetectFormat(data);
		byte[] bytes = data;
		switch (format)
		{
			case ImageFormat.Jpeg:
				prefix = LocalString.x7c78;
				extension = LocalString.x7d41;
				break;
			case ImageFormat.Emf:
				prefix = LocalString.x7c78;
				extension = LocalString.x7d41;
				// EMF and WMF bytes are compressed with a header before writing. The other formats
				// are written unchanged.
				bytes = PropertyFormatter.CompressWithHeader(data);
				break;
			case ImageFormat.Png:
				prefix = LocalString.x7c78;
				extension = LocalString.x7d41;
				break;
			case ImageFormat.Bmp:
				prefix = LocalString.x7c78;
				extension = LocalString.x7d41;
				break;
			case ImageFormat.Gif:
				prefix = LocalString.x7c78;
				extension = LocalString.x7d41;
				break;
			case ImageFormat.Wmf:
				prefix = LocalString.x7c78;
				extension = LocalString.x7d41;
				bytes = PropertyFormatter.CompressWithHeader(data);
				break;
			case ImageFormat.Tiff:
				prefix = LocalString.x7c78;
				extension = LocalString.x7d41;
				break;
			default:
				// An unrecognized format throws before anything is cached or counted.
				throw new InvalidOperationException(LocalString.x7b5e);
		}
		string name = WriteImageEntry(prefix, extension, bytes);
		// Add cannot meet a duplicate here, because the cache lookup above already returned for
		// known hashes.
		imageCache.Add(hash, name);
		return name;
	}

	bool ShapeContext2.__n4b227777d4dd1fc61c6f884f()
	{
		return flag;
	}

	void ShapeContext2.__n5feceb66ffc86f38d952786c(bool value)
	{
		flag = value;
	}

	internal string RenderShapeImage(byte[] imageData, ShapeObject shape)
	{
		// Null data returns null without building a picture.
		if (imageData == null)
		{
			return null;
		}
		DocPicture picture = new DocPicture(shape.Document);
		picture.LoadImage(imageData);
		picture.ahz = shape.Owner;
		return RenderPicture(picture);
	}

	public string RenderPicture(DocPicture picture)
	{
		return Renderer().ResolveImageSource(picture, false, null);
	}

	internal string WriteImageEntry(string prefix, string extension, MemoryStream data)
	{
		return WriteImageEntry(prefix, extension, data.ToArray());
	}

	string WriteImageEntry(string prefix, string extension, byte[] data)
	{
		// The counter is read and then advanced, so the first entry uses 1 and the second uses 2.
		string number = ValueConverter2.FormatIntegerPadNineteen(imageCounter);
		imageCounter++;
		string name = string.Format(LocalString.xbf4, prefix, number, extension);
		// Bytes are only written when there is no package writer; otherwise only the name is
		// produced.
		if (docxWriter == null)
		{
			// Starts the entry, writes the name value, then the bytes, then closes the entry. The
			// close must come last.
			rtfWriter.jha(LocalString.xbf7);
			rtfWriter.WriteStringValue(LocalString.xbf7, name);
			rtfWriter.jgx(data, 0, data.Length);
			rtfWriter.jhb();
		}
		return name;
	}
}
