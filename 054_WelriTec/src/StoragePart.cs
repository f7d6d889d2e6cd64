/*
 * Exposes the named streams of a compound storage container as a part and writes that part's
 * content out. WritePart chooses by whether the main stream is present: if it is, SaveOleObject
 * extracts an embedded payload from it. Otherwise SaveImage uses the type prefix to pick a single
 * stream to copy, or a storage (nested or whole) to serialize. ReadSignature and SaveOleObject
 * both read the main stream through CreateReader, which rewinds it first, so each starts its
 * header parse from the beginning.
 */
using System;
using System.IO;
using System.Text;
using WelriTec;

internal class StoragePart : PartBase
{
	public MemoryStream ManifestStream
	{
		// Each stream property looks up the current storage by a fixed key on every call, so a
		// storage set through SetStorage changes what they return.
		get { return (MemoryStream)storage[BookmarkStart.b("", 17)]; }
	}

	public MemoryStream SignatureStream
	{
		get { return (MemoryStream)storage[BookmarkStart.b("", 5)]; }
	}

	public MemoryStream ThumbnailStream
	{
		get { return (MemoryStream)storage[BookmarkStart.b("", 13)]; }
	}

	public MemoryStream MainStream
	{
		get { return (MemoryStream)storage[BookmarkStart.b("", 0)]; }
	}

	public bool HasMainStream
	{
		// This gates both WritePart and the file-name fallback in ResolveFileType. The stream may
		// exist and still be empty, a case CreateReader handles.
		get { return MainStream != null; }
	}

	public CompoundStorage Storage
	{
		get { return storage; }
	}

	internal void SetStorage(CompoundStorage value)
	{
		storage = value;
	}

	private CompoundStorage storage;

	#region Constructors
	/// <summary>
	/// For internal class construction
	/// </summary>
	internal StoragePart(CompoundStorage streams)
		: this(0, streams)
	{
	}

	/// <summary>
	/// For internal class construction
	/// </summary>
	internal StoragePart(int position, CompoundStorage streams)
	{
		// The one-argument constructor passes 0 for the position.
		storage = streams;
		this.SetPosition(position);
	}
	#endregion

	#region Overrides
	internal override string GetContentType(string value)
	{
		if (value.StartsWith(BookmarkStart.b("", 17)))
			return BookmarkStart.b("", 17);

		if (value.StartsWith(BookmarkStart.b("", 17)))
			return BookmarkStart.b("", 17);

		if (value.StartsWith(BookmarkStart.b("", 17)))
			return BookmarkStart.b("", 17);

		return BookmarkStart.b("", 17);
	}

	internal override string ResolveFileType(string value)
	{
		// The content type is normalized first. Any result other than the one generic value is
		// returned as is, and only the generic case goes on to the prefix checks.
		string contentType = TextNormalizer.Normalize(GetContentType(value));
		if (contentType != BookmarkStart.b("", 11))
			return contentType;

		if (value.StartsWith(BookmarkStart.b("", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("ἃἀἅἁἅἄἁἃἂἌἆἄἎἄἃἆἏἓἈἎἄἀἋἍἀἊἄἆἏἍἄἆἋἊἓ", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("ἴἲἳἴἴἳἽἷἬἶἱἲἽἲἮἶἫἾἱἼἭἹἵἲἷἫἾἱἵἶἵἩἾἼἴἲἹἶἼἵ", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("ἑἐἓἑἓἐἑὅἇἌἎἉἐἇὀἃἐἑἀἂἐ", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("ἒἐἐἑἓἏἊἀἓἆἍἈἋἏἂἓἴἒἕἑἏἀἓἏἐἒἏἀ", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("ᜀᜄᜁᜄᜂᜁᜄᜇᜀᜉᜄᜂᜃᜂᜄᜇᜊ", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("ᜀ", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("", 11)))
			return BookmarkStart.b("", 11);

		if (value.StartsWith(BookmarkStart.b("", 11)))
			return BookmarkStart.b("", 11);

		// When no prefix matches, the extension of the file name stored in the OLE header is
		// returned in lower case. An empty name from ReadSignature gives an empty extension.
		if (HasMainStream)
			return Path.GetExtension(ReadSignature()).ToLower();

		return BookmarkStart.b("", 11);
	}

	internal override void WritePart(Stream destination, string type)
	{
		// A main stream takes precedence: its OLE payload is written and the type argument is not
		// used.
		if (HasMainStream)
		{
			SaveOleObject(destination);
			return;
		}

		SaveImage(destination, type);
	}
	#endregion

	#region Methods
	/// <summary>
	/// Returns the embedded file name only for format 2 headers. Any other format, or an empty main
	/// stream, gives an empty string.
	/// </summary>
	internal string ReadSignature()
	{
		BinaryReader reader = CreateReader();
		if (reader == null)
			return "";

		OleNativeHeader header = new OleNativeHeader(reader);
		if (header.Format != 2)
			return "";

		return header.FileName;
	}

	private BinaryReader CreateReader()
	{
		// Null tells callers the stream is empty, so they return without parsing a header.
		// Rewinding is needed because earlier reads or copies may have left the position
		// elsewhere.
		if (MainStream.Length == 0)
			return null;

		MainStream.Position = 0;

		return new BinaryReader(MainStream, Encoding.ASCII);
	}

	private void SaveImage(Stream destination, string type)
	{
		MemoryStream data = null;
		CompoundStorage nested = null;

		// Each branch either picks a stream to copy as is or picks a nested storage. The first
		// branch only prepares the stream in place and leaves data null, so it falls through to
		// serializing the whole storage.
		if (type.StartsWith(BookmarkStart.b("", 0)))
		{
			OleHelper.Prepare(storage[BookmarkStart.b("", 0)] as MemoryStream);
		}
		else if (type.StartsWith(BookmarkStart.b("", 0)))
		{
			data = new MemoryStream();
			OleHelper.Transfer(storage[BookmarkStart.b("", 0)] as MemoryStream, data);
		}
		else if (type.StartsWith(BookmarkStart.b("", 0)) || type.StartsWith(BookmarkStart.b("", 0)))
		{
			data = storage[BookmarkStart.b("", 0)] as MemoryStream;
		}
		else if (type.StartsWith(BookmarkStart.b("", 0)) || type.StartsWith(BookmarkStart.b("", 0)) || type.StartsWith(BookmarkStart.b("", 0)))
		{
			data = storage[BookmarkStart.b("", 0)] as MemoryStream;
		}
		else if (type.StartsWith(BookmarkStart.b("", 0)))
		{
			data = storage[BookmarkStart.b("", 0)] as MemoryStream;
		}
		else if (type.StartsWith(BookmarkStart.b("", 0)))
		{
			data = storage[BookmarkStart.b("", 0)] as MemoryStream;
		}
		else if (type.StartsWith(BookmarkStart.b("", 0)) || type.StartsWith(BookmarkStart.b("", 0)))
		{
			nested = storage[BookmarkStart.b("", 0)] as CompoundStorage;
		}

		// A chosen stream is rewound and copied raw. Otherwise the nested storage, or the part's
		// whole storage when none was chosen, is saved through DocumentContext2.
		if (data != null)
		{
			data.Position = 0;
			Utilities2.CopyStream(data, destination);
			return;
		}

		WriteStorage(destination, nested != null ? nested : storage);
	}

	private static void WriteStorage(Stream destination, CompoundStorage source)
	{
		DocumentContext2 context = new DocumentContext2(source);
		context.Save(destination);
	}

	private void SaveOleObject(Stream destination)
	{
		BinaryReader reader = CreateReader();
		if (reader == null)
			return;

		OleNativeHeader header = new OleNativeHeader(reader);
		// A header with any format other than 2 is treated as a 4-byte prefix before raw data.
		// Everything from byte 4 onward is copied, whatever the header parse consumed.
		if (header.Format != 2)
		{
			MainStream.Position = 4; // Skip the first 4 bytes and copy the rest.
			Utilities2.CopyStream(MainStream, destination);
			return;
		}

		// Under format 2, only data type 3 is written; any other type produces no output.
		if (header.DataType == 3)
		{
			long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
			// The declared length is clamped between 0 and the bytes left. For example, DataLength
			// 500 with 200 bytes remaining copies 200, and a negative length copies nothing.
			long length = Math.Min(Math.Max((long)header.DataLength, 0L), Math.Max(remaining, 0L));
			byte[] data = new byte[length];
			reader.Read(data, 0, data.Length);
			destination.Write(data, 0, data.Length);
		}
	}

	#endregion Methods
}
