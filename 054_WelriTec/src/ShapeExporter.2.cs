/*
 * Serves as the export context behind the sprṤ interface for one conversion job: it exposes the
 * job, document and content writer, resolves style names, and turns embedded content into named
 * entries. Images are identified by their bytes and cached, so identical images share one name,
 * and are written through the writer under sequentially numbered names. OLE objects from the job
 * are packed into one compound storage that is built on first request. Shape names are looked up
 * through a table filled lazily from the document's shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Spire.Compression.Zip;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapeExporter : sprṤ
{
	private readonly ShapeParent parent;

	private readonly ConversionJob job;

	private readonly ContentWriter2 writer;

	private readonly StyleResolver styleResolver;

	private readonly Document document;

	/// <summary>
	/// Lazily built compound storage holding every OLE object of the job; it stays null when the
	/// job has none.
	/// </summary>
	private MemoryStream oleData;

	private ArrayList items;

	/// <summary>
	/// Maps normalized shape keys to shape names; it is filled on the first lookup and never
	/// rebuilt, so shapes added later are not seen.
	/// </summary>
	private Hashtable shapeNames;

	private bool isFlagged;

	/// <summary>
	/// Maps an image content id (Guid) to the entry name already written for it, so the same bytes
	/// are emitted only once.
	/// </summary>
	internal Hashtable ImageCache = new Hashtable();

	/// <summary>
	/// Counter for entry names; each WriteEntry call takes the current value and increments it,
	/// starting at 1.
	/// </summary>
	private int nextImageIndex = 1;

	internal ShapeExporter(ConversionJob job, ContentWriter2 writer)
	{
		this.job = job;
		this.writer = writer;
		styleResolver = new StyleResolver(this.job.jjh.Styles);
	}

	internal ShapeExporter(ConversionJob job, Document document, ContentWriter2 writer)
	{
		this.job = job;
		this.document = document;
		this.writer = writer;
		styleResolver = new StyleResolver(this.document.Styles);
	}

	internal ShapeExporter(ConversionJob job, Document document, ContentWriter2 writer, ShapeParent parent)
	{
		this.job = job;
		this.document = document;
		this.writer = writer;
		this.parent = parent;
		// The style resolver is only created when there is no parent; with a parent it stays null.
		if (parent == null)
		{
			styleResolver = new StyleResolver(this.document.Styles);
		}
	}

	internal Document Document
	{
		get
		{
			return document;
		}
	}

	internal PackageRoot PackageRoot
	{
		get
		{
			return job.jjk;
		}
	}

	internal ContentWriter2 Writer
	{
		get
		{
			return writer;
		}
	}

	internal ShapeParent GetContainer()
	{
		return parent;
	}

	internal string GetStyleName(int styleIndex)
	{
		return styleResolver.ᜁ(styleIndex);
	}

	internal string GetStyleNameOf(string styleName)
	{
		return styleResolver.ᜁ(styleName);
	}

	internal MemoryStream OleData
	{
		get
		{
			// When the job has no OLE objects, BuildOleData leaves the field null, so every access
			// repeats the scan and returns null.
			if (oleData == null)
			{
				BuildOleData();
			}
			return oleData;
		}
	}

	private void BuildOleData()
	{
		CompoundFile2 storage = new CompoundFile2(Guid.Empty);
		foreach (KeyValuePair<string, DocOleObject> current in job.jjh.DocOleObjects)
		{
			string key = current.Key;
			DocOleObject value = current.Value;
			// The class id is derived from the object type, and both feed the entry factory
			// together with the icon display flag.
			Guid classId = OleObjectFactory.ᜀ(value.ObjectType);
			OleEntry entry = OleObjectFactory.ᜀ(classId, value.ObjectType, value, value.DisplayAsIcon);
			// Each object is stored under its dictionary key as a separately packed stream.
			storage.ᜃ().ᜀ(key, PackOleEntry(entry));
		}
		// The output stream is only created when at least one entry was added.
		if (storage.ᜃ().Count > 0)
		{
			oleData = new MemoryStream();
			storage.ᜂ(oleData);
		}
	}

	private static MemoryStream PackOleEntry(OleEntry entry)
	{
		// Serializes the entry as its own compound file, then copies it into a new stream behind a
		// length value.
		CompoundFile2 file = new CompoundFile2(entry);
		MemoryStream memoryStream = new MemoryStream();
		file.ᜂ(memoryStream);
		// Rewind so the copy below reads the serialized file from its start.
		memoryStream.Position = 0L;
		MemoryStream memoryStream2 = new MemoryStream();
		// The length goes as a uint to StringUtil.ᜀ on the output stream ahead of the payload,
		// which is copied with CompressionMethod.Stored, that is without compression.
		StringUtil.ᜀ((uint)memoryStream.Length, memoryStream2);
		ZipCompressor.ᜀ(memoryStream, memoryStream2, CompressionMethod.Stored);
		return memoryStream2;
	}

	public ConversionJob Container
	{
		get
		{
			return job;
		}
	}

	ConversionJob sprṤ.ᜁ()
	{
		return Container;
	}

	public string DisplayName
	{
		get
		{
			return BookmarkStart.b("㜈㐉㬊ⴋ刌 㨍㤎㘏㜐休㜒Ɱ", 14);
		}
	}

	string sprṤ.ᜂ()
	{
		return DisplayName;
	}

	public string GetDisplayName()
	{
		return BookmarkStart.b("㜆㐇㬈ⴉ刊 㨋㤌㘍㜎伏㜐Ǝ", 18);
	}

	string sprṤ.ᜃ()
	{
		return GetDisplayName();
	}

	ArrayList sprṤ.ᜀ()
	{
		if (items == null)
		{
			items = new ArrayList();
		}
		return items;
	}

	string sprṤ.ᜀ(int shapeKey)
	{
		if (shapeNames == null)
		{
			shapeNames = new Hashtable();
			// Only names starting with the fixed prefix are kept; a later shape whose name
			// normalizes to the same key overwrites the earlier entry.
			foreach (DocumentObject child in Document.GetChildElements(DocumentObjectType.Shape, true))
			{
				ShapeObject shapeObject = (ShapeObject)child;
				string text = shapeObject.Name;
				if (text.StartsWith(BookmarkStart.b("㜎㐏㬐ⴑ划 㨓㤔㘕", 2)))
				{
					shapeNames[KeyNormalizer.ᜀ(text)] = text;
				}
			}
		}
		// Hashtable returns null for a missing key and the as cast yields null for non-string
		// values, so unknown keys give null.
		return shapeNames[shapeKey] as string;
	}

	string sprṤ.ᜀ(string name)
	{
		return name;
	}

	string sprṤ.ᜀ(byte[] imageBytes)
	{
		// The id is computed from the image bytes, so identical content maps to the same cache
		// entry whatever shape it came from.
		Guid imageId = ImageIdentifier.ᜀ(imageBytes);
		if (ImageCache.ContainsKey(imageId))
		{
			return (string)ImageCache[imageId];
		}
		ImageFormat imageFormat = ImageFormatDetector.dzp(imageBytes);
		byte[] data = imageBytes;
		string text;
		string text2;
		switch (imageFormat)
		{
		case ImageFormat.Bmp:
			text = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			text2 = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			break;
		case ImageFormat.Emf:
			text = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			text2 = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			// EMF and WMF data go through KeyNormalizer.ᜂ before writing; the other formats are
			// written with their original bytes.
			data = KeyNormalizer.ᜂ(imageBytes);
			break;
		case ImageFormat.Gif:
			text = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			text2 = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			break;
		case ImageFormat.Jpeg:
			text = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			text2 = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			break;
		case ImageFormat.Png:
			text = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			text2 = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			break;
		case ImageFormat.Wmf:
			text = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			text2 = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			data = KeyNormalizer.ᜂ(imageBytes);
			break;
		case ImageFormat.Tiff:
			text = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			text2 = BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場", 8);
			break;
		default:
			// Formats outside the seven listed ones stop the export with an
			// InvalidOperationException, and nothing is cached or written.
			throw new InvalidOperationException(BookmarkStart.b("㜐㐑㬒ⴓ刔 㨕㤖㘗㜘伙㜚場㰜ㄝ㴞㐟㬠", 8));
		}
		string result = WriteEntry(text, text2, data);
		// Add throws on a duplicate key, but the ContainsKey check above ensures this id is new.
		ImageCache.Add(imageId, result);
		return result;
	}

	bool sprṤ.ᜄ()
	{
		return isFlagged;
	}

	void sprṤ.ᜀ(bool value)
	{
		isFlagged = value;
	}

	internal string GetImageName(byte[] imageBytes, ShapeObject shape)
	{
		if (imageBytes == null)
		{
			return null;
		}
		// Wraps the raw bytes in a new picture of the shape's document, sets its hby to the
		// shape's Owner, and hands it on for registration.
		DocPicture docPicture = new DocPicture(shape.Document);
		docPicture.LoadImage(imageBytes);
		docPicture.hby = shape.Owner;
		return RegisterPicture(docPicture);
	}

	public string RegisterPicture(DocPicture picture)
	{
		// Delegates to the parent container, so this path needs an exporter created with a parent.
		return GetContainer().ᜀ(picture, false, null);
	}

	internal string WriteEntry(string prefix, string extension, MemoryStream stream)
	{
		// ToArray copies the whole buffer regardless of the stream's Position.
		return WriteEntry(prefix, extension, stream.ToArray());
	}

	private string WriteEntry(string prefix, string extension, byte[] data)
	{
		// The index is consumed even when nothing is written below, so each call gets a new index.
		string text = sprẦ.ᜁ(nextImageIndex);
		nextImageIndex++;
		// The name combines prefix, formatted index and extension through a fixed format string.
		string text2 = string.Format(BookmarkStart.b("⼎㠏䄐䌑伒㰓ⴔ愕或␗嬘丙愚礜㜝", 4), prefix, text, extension);
		// Only an exporter without a parent writes the bytes through the writer; one with a parent
		// just returns the name.
		if (parent == null)
		{
			// ᜊ and ᜃ receive the same fixed string, ᜃ also the new name; the full byte array
			// follows from offset 0, and ᜐ ends the sequence.
			writer.ᜊ(BookmarkStart.b("⼐㠍䄎䌏伐㰑ⴒ愓戔", 4));
			writer.ᜃ(BookmarkStart.b("⼐㠍䄎䌏伐㰑ⴒ愓戔", 4), text2);
			writer.ᜀ(data, 0, data.Length);
			writer.ᜐ();
		}
		return text2;
	}
}
