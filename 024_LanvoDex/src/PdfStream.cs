/*
 * Holds the raw bytes of a PDF stream object in a memory buffer next to its dictionary entries,
 * and turns them into the bytes written between the stream and endstream keywords. Content is
 * appended as UTF-8 text or raw bytes. Before output it is decoded through its filters when
 * needed, Flate-compressed, and encrypted, in that order. The isNew flag records whether the
 * buffer holds unencoded data. When it is set, saving compresses the data and adds FlateDecode;
 * after the write that filter entry is removed, so the dictionary matches the buffer again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Exceptions;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal class PdfStream : PdfDictionary, IPdfElement, IDisposable, PdfObject
{
	private const string StreamKeyword = "stream";

	private const string EndStreamKeyword = "endstream";

	private MemoryStream stream;

	private bool bypassSecurity;

	private bool isEncrypted;

	private bool isNew;

	private PdfImageFormat imageFormat;

	/// <summary>
	/// Replacing the buffer disposes the previous one, so a caller must not keep using a stream it
	/// has handed over here.
	/// </summary>
	internal MemoryStream Stream
	{
		get
		{
			return this.stream;
		}
		set
		{
			if (this.stream != null)
			{
				this.stream.Dispose();
			}
			this.stream = value;
		}
	}

	/// <summary>
	/// Getting returns a copy of the whole buffer whatever the current position. Setting truncates
	/// the buffer, writes the new bytes so the position ends at their end, and marks the object
	/// dirty.
	/// </summary>
	internal byte[] Content
	{
		get
		{
			return this.stream.ToArray();
		}
		set
		{
			this.stream.SetLength(0L);
			this.stream.Write(value, 0, value.Length);
			this.MarkDirty();
		}
	}

	internal bool IsNew
	{
		get
		{
			return this.isNew;
		}
		set
		{
			this.isNew = value;
			this.MarkDirty();
		}
	}

	internal PdfImageFormat ImageFormat
	{
		get
		{
			return this.imageFormat;
		}
		set
		{
			this.imageFormat = value;
		}
	}

	public bool IsDirect
	{
		get
		{
			throw new Exception("Please change the CanCompress into an array.");
		}
	}

	public bool IsEncrypted
	{
		get
		{
			return this.isEncrypted;
		}
	}

	internal PdfStream()
	{
		this.stream = new MemoryStream();
		this.isNew = true;
	}

	internal PdfStream(MemoryStream stream)
	{
		this.stream = stream;
		this.isNew = true;
	}

	/// <summary>
	/// Presizes the buffer to the data length and fills it through Content. isNew is cleared
	/// afterwards, so bytes read from an existing file are written back without being compressed
	/// again.
	/// </summary>
	internal PdfStream(PdfDictionary dictionary, byte[] data)
		: base(dictionary)
	{
		this.stream = new MemoryStream(data.Length);
		this.Content = data;
		this.isNew = false;
	}

	/// <summary>
	/// Sets the buffer to null after disposing it, so a second call does nothing.
	/// </summary>
	public void Dispose()
	{
		if (this.stream != null)
		{
			this.stream.Dispose();
			this.stream = null;
		}
	}

	public static byte[] ReadAllBytes(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		return PdfStream.ReadStreamBytes(stream, false);
	}

	/// <summary>
	/// With useLength false, a stream at position 0 is read whole, and any other stream only up to
	/// its position. For example, a 100-byte stream at position 40 yields 40 bytes. The caller's
	/// position is restored afterwards.
	/// </summary>
	public static byte[] ReadStreamBytes(Stream stream, bool useLength)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		long position = stream.Position;
		long length;
		if (stream.Position == 0L)
		{
			length = stream.Length;
		}
		else
		{
			length = stream.Position;
		}
		long num = useLength ? stream.Length : length;
		byte[] array = new byte[num];
		stream.Position = 0L;
		stream.Read(array, 0, (int)num);
		stream.Position = position;
		return array;
	}

	/// <summary>
	/// Reads through ReadAllBytes, so the same position rule applies. It treats the bytes as
	/// little-endian UTF-16 and swaps each pair, so 41 00 becomes 00 41.
	/// </summary>
	public static byte[] ConvertToBigEndianUnicode(Stream stream)
	{
		byte[] bytes = PdfStream.ReadAllBytes(stream);
		return Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, bytes);
	}

	/// <summary>
	/// Once capacity has reached 4 MiB and the next write would pass it, capacity grows by 50 KiB
	/// instead of the MemoryStream's usual doubling.
	/// </summary>
	internal void AppendChar(char value)
	{
		if (this.stream.Capacity >= 4194304 && this.stream.Capacity < this.stream.Position + 1L)
		{
			this.stream.Capacity += 51200;
		}
		this.AppendString(value.ToString());
	}

	internal void AppendString(string text)
	{
		if (this.stream.Capacity >= 4194304 && this.stream.Capacity < this.stream.Position + text.Length)
		{
			this.stream.Capacity += 51200;
		}
		if (text == null)
		{
			throw new ArgumentNullException("txt");
		}
		if (text.Length <= 0)
		{
			throw new ArgumentException("Invalid text passed in argument.", "txt");
		}
		// A character outside ASCII becomes two to four bytes, so the bytes written can outnumber
		// text.Length.
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		this.AppendBytes(bytes);
	}

	internal void AppendBytes(byte[] bytes)
	{
		if (this.stream.Capacity >= 4194304 && this.stream.Capacity < this.stream.Position + bytes.Length)
		{
			this.stream.Capacity += 51200;
		}
		if (bytes == null)
		{
			throw new ArgumentNullException("bytes");
		}
		if (bytes.Length <= 0)
		{
			throw new ArgumentException("Invalid data passed in argument.", "bytes");
		}
		this.stream.Write(bytes, 0, bytes.Length);
		this.MarkDirty();
	}

	/// <summary>
	/// Makes EncryptContent leave this stream unencrypted on every later save.
	/// </summary>
	internal void BypassSecurity()
	{
		this.bypassSecurity = true;
	}

	/// <summary>
	/// Decodes Content through each named filter in array order, a direct or indirect name or array
	/// being accepted, and then drops Filter. isNew is set so the next save compresses the decoded
	/// data again.
	/// </summary>
	internal void WriteValue()
	{
		PdfObject filter = this["Filter"];
		if (filter is IndirectReference)
		{
			filter = ((IndirectReference)filter).GetInnerObject();
		}
		if (filter != null)
		{
			if (filter is PdfName)
			{
				this.Content = this.ApplyFilter(this.Content, ((PdfName)filter).Value);
			}
			else if (filter is PdfArray)
			{
				foreach (PdfObject item in (PdfArray)filter)
				{
					string text = (item as PdfName).Value;
					if (text == null)
					{
						throw new PdfDocumentException("Invalid filter.");
					}
					this.Content = this.ApplyFilter(this.Content, text);
				}
			}
			else
			{
				throw new PdfDocumentException("Invalid filter.");
			}
		}
		this.Remove("Filter");
		this.isNew = true;
	}

	/// <summary>
	/// Empties the buffer and drops any filter, leaving a new, empty stream to be filled with
	/// appends.
	/// </summary>
	internal void Reset()
	{
		this.Stream.SetLength(0L);
		this.Stream.Position = 0L;
		this.Remove("Filter");
		this.isNew = true;
		this.MarkDirty();
	}

	/// <summary>
	/// Replaces the buffer with the prepared bytes and clears isNew, so a later CompressContent
	/// does not compress them a second time.
	/// </summary>
	internal void LoadContent(IDocumentStream writer)
	{
		byte[] array = this.PrepareContent(writer);
		if (this.stream != null)
		{
			this.stream.Dispose();
		}
		this.stream = new MemoryStream();
		this.stream.Position = 0L;
		this.stream.Write(array, 0, array.Length);
		this.isNew = false;
	}

	public override void WriteTo(IDocumentStream writer)
	{
		// Change notification runs before any bytes are produced. The saving notification runs
		// only after endstream has been written.
		ISignatureContext context = new ISignatureContext(writer);
		this.OnObjectChanged(context);
		byte[] array = this.CompressContent(writer);
		array = this.EncryptContent(array, writer);
		// Length must be the size after compression and encryption, because that is the byte count
		// written after the keyword.
		this.SetValue2("Length", new PdfNumber(array.Length));
		this.WriteTo(writer, false);
		writer.Write("stream");
		writer.Write("\r\n");
		// An empty stream gets no data line, so stream is followed straight by endstream.
		if (array.Length > 0)
		{
			writer.Write(array);
			writer.Write("\r\n");
		}
		writer.Write("endstream");
		writer.Write("\r\n");
		ISignatureContext savedContext = new ISignatureContext(writer);
		this.OnObjectSaving(savedContext);
		// CompressContent added FlateDecode to the dictionary while the buffer still holds
		// unencoded data. Removing it here keeps the two in step for the next save.
		if (this.isNew)
		{
			this.Remove("Filter");
		}
	}

	/// <summary>
	/// isEncrypted is set before the work is done, so repeated calls for the same object encrypt
	/// only once. A null handler leaves the content as it is.
	/// </summary>
	public void WriteSegment(StandardSecurityHandler handler, long position)
	{
		if (handler == null || this.isEncrypted)
		{
			return;
		}
		this.isEncrypted = true;
		bool encrypt = true;
		if (!handler.CanEncrypt() && this.ContainsKey2("Filter"))
		{
			PdfName filter = this["Filter"] as PdfName;
			if (filter != null && filter.Value == "FlateDecode")
			{
				encrypt = false;
			}
		}
		if (encrypt)
		{
			this.Content = handler.ComputeObjectKey(position, this.Content, false);
		}
	}

	/// <summary>
	/// Empty data is returned unchanged, without looking up the filter.
	/// </summary>
	internal byte[] ApplyFilter(byte[] data, string filterName)
	{
		if (data == null)
		{
			throw new ArgumentNullException("data");
		}
		if (filterName == null)
		{
			throw new ArgumentNullException("filter");
		}
		if (data.Length == 0)
		{
			return data;
		}
		ICompressible filter = this.CreateFilter(filterName);
		return this.DecodePredictor(filter.Decompress(data), filterName);
	}

	private ICompressible CreateFilter(string filterName)
	{
		if (filterName == null)
		{
			throw new ArgumentNullException("filter");
		}
		// The name table is built once and shared through KeywordTables. Unknown names fall
		// through to the exception.
		if (KeywordTables.LookupTable035 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add("FlateDecode", 0);
			dictionary.Add("LZWDecode", 1);
			dictionary.Add("DCTDecode", 2);
			dictionary.Add("DecodeParms", 3);
			dictionary.Add("ASCIIHexDecode", 4);
			dictionary.Add("RunLengthDecode", 5);
			dictionary.Add("ASCII85Decode", 6);
			dictionary.Add("Crypt", 7);
			dictionary.Add("CCITTFaxDecode", 8);
			dictionary.Add("JBIG2Decode", 9);
			KeywordTables.LookupTable035 = dictionary;
		}
		if (KeywordTables.LookupTable035.TryGetValue(filterName, out var value))
		{
			switch (value)
			{
			case 0:
			case 1:
				return new FlateFilter2();
			case 2:
			case 3:
				return new LzwCompressor();
			case 4:
			case 5:
				return new CompressedStreamFilter();
			case 6:
			case 7:
				return new AsciiHexFilter();
			}
		}
		throw new PdfDocumentException("Wrong filter type: " + filterName + ".");
	}

	private byte[] DecodePredictor(byte[] data, string filterName)
	{
		if (filterName != "DCTDecode")
		{
			return data;
		}
		PdfObject decodeParms = this["DecodeParms"];
		if (decodeParms == null)
		{
			return data;
		}
		PdfDictionary parameters = decodeParms as PdfDictionary;
		PdfArray parameterArray = decodeParms as PdfArray;
		if (parameters == null && parameterArray == null)
		{
			throw new PdfDocumentException("Invalid DecodeParms.");
		}
		// A missing Predictor means 1, which returns the data as is. Predictor 2 and values
		// outside 3 to 15 throw. Values from 3 to 15 undo PNG row prediction using Colors, Columns
		// and BitsPerComponent, which default to 1, 1 and 8.
		int predictor = 1;
		if (parameters != null && parameters.ContainsKey2("Predictor"))
		{
			predictor = (parameters["Predictor"] as PdfNumber).IntValue;
		}
		else if (parameterArray != null && !(parameterArray[0] is PrimitiveOptions))
		{
			predictor = (parameterArray[0] as PdfDictionary).GetInt("Predictor");
		}
		if (predictor == 1)
		{
			return data;
		}
		if (predictor == 2)
		{
			throw new PdfDocumentException("Unsupported Predictor.");
		}
		if (predictor >= 16 || predictor <= 2)
		{
			throw new PdfDocumentException("Invalid Predictor:" + predictor.ToString());
		}
		if (parameters == null)
		{
			parameters = parameterArray[0] as PdfDictionary;
		}
		int colors = 1;
		int columns = 1;
		int bitsPerComponent = 8;
		PdfObject value = parameters["Colors"];
		if (value != null)
		{
			colors = (value as PdfNumber).IntValue;
		}
		value = parameters["Columns"];
		if (value != null)
		{
			columns = (value as PdfNumber).IntValue;
		}
		value = parameters["BitsPerComponent"];
		if (value != null)
		{
			bitsPerComponent = (value as PdfNumber).IntValue;
		}
		return PngFilterCodec.ExtractScanlines(data, colors, columns, bitsPerComponent);
	}

	private bool IsDecodableFilter(string filterName)
	{
		if (filterName == "FlateDecode")
		{
			return true;
		}
		if (filterName == "JPXDecode")
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// If any filter in the chain is FlateDecode or JPXDecode, the whole chain is decoded through
	/// WriteValue. Otherwise the content and Filter stay as they are.
	/// </summary>
	private void DecodeUnsupportedFilters()
	{
		bool decode = false;
		PdfObject filter = this["Filter"];
		if (filter is IndirectReference)
		{
			filter = ((IndirectReference)filter).GetInnerObject();
		}
		if (filter is PdfName)
		{
			decode = this.IsDecodableFilter(((PdfName)filter).Value);
		}
		else if (filter is PdfArray)
		{
			foreach (PdfObject item in (PdfArray)filter)
			{
				string text = (item as PdfName).Value;
				if (text == null)
				{
					throw new PdfDocumentException("Invalid filter.");
				}
				decode = this.IsDecodableFilter(text);
				if (decode)
				{
					break;
				}
			}
		}
		if (decode)
		{
			this.WriteValue();
			this.Remove("Filter");
		}
	}

	private byte[] CompressContent(IDocumentStream writer)
	{
		PdfCompressionLevel compressionLevel = PdfCompressionLevel.None;
		PdfDocumentBase pdfDocumentBase = writer.Document;
		if (pdfDocumentBase != null)
		{
			compressionLevel = pdfDocumentBase.CompressionLevel;
			PdfNewDocument newDocument = pdfDocumentBase as PdfNewDocument;
			// For PDF/A-1b and PDF/X-1a documents, streams with these filters are decoded first.
			if (newDocument != null && (newDocument.Conformance == PdfConformanceLevel.Pdf_A1B || newDocument.Conformance == PdfConformanceLevel.Pdf_X1A2001))
			{
				this.DecodeUnsupportedFilters();
			}
		}
		bool compress = compressionLevel != PdfCompressionLevel.None;
		byte[] array = this.Content;
		if (compress)
		{
			// Only unencoded, non-empty data is compressed. Bytes loaded from a file pass through
			// unchanged.
			if (this.isNew && this.Content.Length > 0)
			{
				FlateFilter2 filter = new FlateFilter2(compressionLevel);
				array = filter.Compress(array);
				this.AddFilter("FlateDecode");
			}
			return array;
		}
		PdfNewDocument document = writer.Document as PdfNewDocument;
		// With compression off, a new document of other conformance compresses at Normal level
		// those streams whose only filter is the name FlateDecode and which have no Length1 entry.
		if (document != null && document.Conformance != PdfConformanceLevel.Pdf_A1B && document.Conformance != PdfConformanceLevel.Pdf_X1A2001 && !this.ContainsKey2("Length1") && this.ContainsKey2("Filter"))
		{
			PdfName filterName = this["Filter"] as PdfName;
			if (filterName != null && filterName.Value == "FlateDecode")
			{
				FlateFilter2 filter = new FlateFilter2(PdfCompressionLevel.Normal);
				array = filter.Compress(array);
				this.AddFilter("FlateDecode");
			}
		}
		return array;
	}

	private byte[] PrepareContent(IDocumentStream writer)
	{
		byte[] array = this.Content;
		if (this.isNew)
		{
			FlateFilter2 filter = new FlateFilter2(PdfCompressionLevel.Normal);
			array = filter.Compress(array);
			this.AddFilter("FlateDecode");
		}
		return array;
	}

	/// <summary>
	/// The new filter goes first, since readers apply filters in array order and the newest
	/// encoding must be undone first. For example, /DCTDecode becomes [/FlateDecode /DCTDecode]. An
	/// existing array, including one reached through a reference, is changed in place.
	/// </summary>
	private void AddFilter(string filterName)
	{
		PdfObject filter = this["Filter"];
		if (filter is IndirectReference)
		{
			filter = ((IndirectReference)filter).GetInnerObject();
		}
		PdfArray filters = filter as PdfArray;
		PdfName name = filter as PdfName;
		if (name != null)
		{
			filters = new PdfArray();
			filters.Insert(0, name);
			this.SetValue2("Filter", filters);
		}
		name = new PdfName(filterName);
		if (filters != null)
		{
			filters.Insert(0, name);
		}
		else
		{
			this.SetValue2("Filter", name);
		}
	}

	/// <summary>
	/// The object number of the object being saved is passed to Encrypt with the data. Streams
	/// marked through BypassSecurity are returned as they are.
	/// </summary>
	private byte[] EncryptContent(byte[] data, IDocumentStream writer)
	{
		PdfDocumentBase pdfDocumentBase = writer.Document;
		PdfSecurity security = pdfDocumentBase.Security;
		if (security.Enabled && !this.bypassSecurity)
		{
			data = security.Encrypt(pdfDocumentBase.CurrentSavingObj.ObjectNumber, data, true);
		}
		return data;
	}
}
