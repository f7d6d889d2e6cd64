/*
 * Turns one embedded object, held as a storage of named entries, into a type code, a file
 * extension and written content. Whether a "Package" stream exists (HasData) decides both
 * ResolvePath and WriteContent. With it, output comes from that stream: either everything after
 * its first four bytes, or a bounded payload that follows a parsed header. Without it, a stream
 * picked by the type name's prefix is copied, or a whole storage is written through
 * CompoundFileReader.
 */
using System.IO;

internal class OleEmbeddedObject : EmbeddedObject
{
	private EmbeddedStorage container;

	internal OleEmbeddedObject(EmbeddedStorage A_0)
		: this(0, A_0)
	{
	}

	internal OleEmbeddedObject(int A_0, EmbeddedStorage A_1)
	{
		container = A_1;
		PartIndex = A_0;
	}

	/// <summary>
	/// Only the first letter decides, so any name starting with "E", such as "EXCELWORKSPACE", maps
	/// to "EMF", and names matching no letter give "?".
	/// </summary>
	internal override string GetContentType(string A_0)
	{
		if (A_0.StartsWith("B"))
		{
			return "BMP";
		}
		if (A_0.StartsWith("E"))
		{
			return "EMF";
		}
		if (A_0.StartsWith("I"))
		{
			return "ICO";
		}
		return "?";
	}

	internal override string ResolvePath(string A_0)
	{
		string text = PathNormalizer.ᜀ(GetContentType(A_0));
		// A non-empty result derived from GetContentType is returned before any of the name checks
		// below are tried.
		if (text != "")
		{
			return text;
		}
		if (A_0.StartsWith("PACKAGE"))
		{
			return ".bin";
		}
		if (A_0.StartsWith("EXCELWORKSPACE"))
		{
			return ".xlw";
		}
		if (A_0.StartsWith("ESP"))
		{
			return ".eps";
		}
		if (A_0.StartsWith("PCD"))
		{
			return ".pcd";
		}
		if (A_0.StartsWith("PCX"))
		{
			return ".pcx";
		}
		if (A_0.StartsWith("PICT"))
		{
			return ".pct";
		}
		if (A_0.StartsWith("PLUS"))
		{
			return ".msp";
		}
		if (A_0.StartsWith("POWERPOINTSHOW"))
		{
			return ".pps";
		}
		if (A_0.StartsWith("WORDDOCUMENT") || A_0.StartsWith("WORDPRINTPICTURE"))
		{
			return ".doc";
		}
		// Without a Package stream the generic ".ole" is used; otherwise the extension comes from
		// the header name, lowercased, so "Report.PDF" gives ".pdf" and an empty header text gives
		// "".
		if (!HasData)
		{
			return ".ole";
		}
		return Path.GetExtension(ReadHeaderText()).ToLower();
	}

	internal override void WriteContent(Stream A_0, string A_1)
	{
		if (HasData)
		{
			WritePackage(A_0);
		}
		else
		{
			WriteStorageContent(A_0, A_1);
		}
	}

	/// <summary>
	/// Needs the Package stream to exist, because CreateDataReader reads its Length; an empty
	/// stream or a format other than 2 yields "".
	/// </summary>
	internal string ReadHeaderText()
	{
		BinaryReader binaryReader = CreateDataReader();
		if (binaryReader != null)
		{
			sprὠ header = new sprὠ(binaryReader);
			if (header.Format == 2)
			{
				return header.FamilyName;
			}
		}
		return "";
	}

	private void WritePackage(Stream A_0)
	{
		BinaryReader binaryReader = CreateDataReader();
		if (binaryReader == null)
		{
			return;
		}
		sprὠ header = new sprὠ(binaryReader);
		if (header.Format != 2)
		{
			// The header read moved the shared stream, so it is set back to offset 4 and
			// everything after the first four bytes is copied.
			DataStream.Position = 4L;
			CommonHelper.CopyStream(DataStream, A_0);
			return;
		}
		// Only NameId 3 writes anything; other format-2 headers produce no output.
		if (header.NameId == 3)
		{
			long length = header.LanguageId;
			long remaining = binaryReader.BaseStream.Length - binaryReader.BaseStream.Position;
			// Clamps the declared length to between zero and the bytes left, so LanguageId 500
			// with 120 bytes remaining copies 120, and a negative value copies nothing.
			length = System.Math.Min(System.Math.Max(length, 0L), System.Math.Max(remaining, 0L));
			byte[] buffer = new byte[length];
			int read = binaryReader.Read(buffer, 0, buffer.Length);
			// Writes only the count actually read, which can be fewer than requested.
			A_0.Write(buffer, 0, read);
		}
	}

	private BinaryReader CreateDataReader()
	{
		if (DataStream.Length == 0L)
		{
			return null;
		}
		// Rewinds because the same Package stream is read again by each caller.
		DataStream.Position = 0L;
		return new BinaryReader(DataStream, System.Text.Encoding.ASCII);
	}

	/// <summary>
	/// Picks an entry by the type name's prefix; when no stream ends up chosen (for OLE, an
	/// unmatched name, or an entry that is not a MemoryStream), the chosen sub-storage or else the
	/// whole container is written.
	/// </summary>
	private void WriteStorageContent(Stream A_0, string A_1)
	{
		MemoryStream memoryStream = null;
		EmbeddedStorage storage = null;
		if (A_1.StartsWith("OLE"))
		{
			MemoryStream source = container["\u0001Ole"] as MemoryStream;
			StreamCopier.ᜀ(source);
		}
		else if (A_1.StartsWith("PACKAGE"))
		{
			memoryStream = new MemoryStream();
			StreamCopier.ᜀ(container["\u0001Ole"] as MemoryStream, memoryStream);
		}
		else if (A_1.StartsWith("POWERPOINTSLIDE") || A_1.StartsWith("POWERPOINTSHOW"))
		{
			memoryStream = container["Contents"] as MemoryStream;
		}
		else if (A_1.StartsWith("WORDPICTURE") || A_1.StartsWith("WORDDOCUMENT") || A_1.StartsWith("WORDPRINTPICTURE"))
		{
			memoryStream = container["WordDocument"] as MemoryStream;
		}
		else if (A_1.StartsWith("EVMP"))
		{
			memoryStream = container["PrinterData"] as MemoryStream;
		}
		else if (A_1.StartsWith("VISIO1"))
		{
			memoryStream = container["\u0001Ole10Native"] as MemoryStream;
		}
		else if (A_1.StartsWith("VISIO") || A_1.StartsWith("EXCELWORKSPACE"))
		{
			storage = container["Package"] as EmbeddedStorage;
		}
		if (memoryStream != null)
		{
			// Copies from the start whatever the stream's current position is.
			memoryStream.Position = 0L;
			CommonHelper.CopyStream(memoryStream, A_0);
			return;
		}
		WriteStorage(A_0, storage ?? container);
	}

	private static void WriteStorage(Stream A_0, EmbeddedStorage A_1)
	{
		new CompoundFileReader(A_1).ᜂ(A_0);
	}

	internal MemoryStream SourceStream
	{
		get
		{
			// A direct cast, so an entry of another type throws InvalidCastException while a null
			// entry gives null.
			return (MemoryStream)container["Workbook"];
		}
	}

	internal MemoryStream HeaderStream
	{
		get
		{
			return (MemoryStream)container["WordDocument"];
		}
	}

	internal MemoryStream DataStream
	{
		get
		{
			return (MemoryStream)container["Package"];
		}
	}

	internal MemoryStream MetadataStream
	{
		get
		{
			return (MemoryStream)container["\u0001Native"];
		}
	}

	internal bool HasData
	{
		get
		{
			return DataStream != null;
		}
	}

	internal EmbeddedStorage Container
	{
		get
		{
			return container;
		}
		set
		{
			container = value;
		}
	}
}
