/*
 * Keeps a PDF stream's content in an owned in-memory buffer next to its dictionary entries, and
 * turns that content into output when the stream is written. The write methods append bytes and
 * call MarkDirty; the dirty flag then decides whether rif compresses the content. On output, rif
 * prepares the content by compressing it according to the document's compression level and
 * conformance, encrypts it unless encryption was skipped, records the final byte count in the
 * dictionary, and writes the dictionary followed by the data. Filter names in the dictionary are
 * mapped to codecs by GetDecompressor, and ApplyPredictor follows them with an optional predictor
 * step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

internal partial class PdfStream : PdfObjectDictionary, IPdfEncodable, IDisposable, IEnabledState
{
	/// <summary>
	/// Owned by this stream: it is disposed when the Buffer setter replaces it, when
	/// LoadFromDocument reloads, or when Dispose runs.
	/// </summary>
	private MemoryStream buffer;

	/// <summary>
	/// Set only by MarkEncryptionSkipped; when true, EncryptForOutput leaves the bytes unencrypted.
	/// </summary>
	private bool encryptionSkipped;

	/// <summary>
	/// Set on the first EncryptContent call that has a handler, so the content is never encrypted
	/// twice.
	/// </summary>
	private bool encrypted;

	/// <summary>
	/// True for content built in memory, which PrepareContent compresses at output; false for
	/// content that LoadFromDocument or the dictionary-and-data constructor treat as already
	/// encoded.
	/// </summary>
	private bool dirty;

	private const string StreamKeyword = "stream";

	private const string EndStreamKeyword = "endstream";

	/// <summary>
	/// Assigning a new stream disposes the current one, so a caller must not keep using the old
	/// buffer afterwards.
	/// </summary>
	internal MemoryStream Buffer
	{
		get
		{
			return buffer;
		}
		set
		{
			if (buffer != null)
			{
				buffer.Dispose();
			}
			buffer = value;
		}
	}

	internal byte[] Bytes
	{
		get
		{
			// ToArray returns a copy, so changing the returned array does not change the stream.
			return buffer.ToArray();
		}
		set
		{
			// Truncating and then writing replaces the content and leaves the position at the end,
			// so later WriteBytes calls append after it.
			buffer.SetLength(0L);
			buffer.Write(value, 0, value.Length);
			MarkDirty();
		}
	}

	internal bool IsDirty
	{
		get
		{
			return dirty;
		}
		set
		{
			dirty = value;
			MarkDirty();
		}
	}

	/// <summary>
	/// Streams created empty or from a caller's buffer start dirty, so their content is compressed
	/// at output when compression is on.
	/// </summary>
	internal PdfStream()
	{
		buffer = new MemoryStream();
		dirty = true;
	}

	internal PdfStream(MemoryStream memoryStream)
	{
		buffer = memoryStream;
		dirty = true;
	}

	internal PdfStream(PdfObjectDictionary dictionary, byte[] data)
		: base(dictionary)
	{
		// The buffer is presized to the data, and dirty is cleared after the Bytes setter runs, so
		// loaded content counts as unchanged.
		buffer = new MemoryStream(data.Length);
		Bytes = data;
		dirty = false;
	}

	public new void Dispose()
	{
		// Nulling the field makes a second Dispose call do nothing.
		if (buffer != null)
		{
			buffer.Dispose();
			buffer = null;
		}
	}

	public static byte[] ReadStreamBytes(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("戡捇Ᵽㄴ⬶┸㈺㌼㨾㔀≂⸄⬆⤈⬊㐌⼎⨐㜒⠔愖嘘娚挜涞瀠笢椤С挦尨࢛㶭㐯㞱㸳嬵〷ⰹㄻ㠽Ⰿ⸂渄簈琊簌ᄎ⸐搒瀴尶朸紺愼Ⴔ㜆⸈漊倌挎圐洒倔紖㈘吚㔜娞攠", 11));
		}
		return ReadStreamContent(stream, false);
	}

	/// <summary>
	/// Reads from offset 0 up to the current position, or the whole stream when the position is 0
	/// or readAll is set; the position is then restored. For example, with length 100 and position
	/// 40, it returns the first 40 bytes and leaves the position at 40.
	/// </summary>
	public static byte[] ReadStreamContent(Stream stream, bool readAll)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		long position = stream.Position;
		long length = (stream.Position != 0L) ? stream.Position : stream.Length;
		if (readAll)
		{
			length = stream.Length;
		}
		byte[] result = new byte[length];
		stream.Position = 0L;
		stream.Read(result, 0, (int)length);
		stream.Position = position;
		return result;
	}

	public static byte[] ToBigEndianUnicode(Stream stream)
	{
		byte[] bytes = ReadStreamBytes(stream);
		// Reinterprets the bytes as little-endian UTF-16 and re-encodes them as big-endian UTF-16.
		return Encoding.Convert(Encoding.Unicode, Encoding.BigEndianUnicode, bytes);
	}

	internal void WriteChar(char value)
	{
		if (buffer.Capacity < buffer.Position + 1 && buffer.Capacity >= 4194304)
		{
			buffer.Capacity += 51200;
		}
		WriteString(value.ToString());
	}

	internal void WriteString(string text)
	{
		if (buffer.Capacity < buffer.Position + text.Length && buffer.Capacity >= 4194304)
		{
			buffer.Capacity += 51200;
		}
		if (text == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		if (text.Length <= 0)
		{
			throw new ArgumentException(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
		}
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		WriteBytes(bytes);
		bytes = null;
	}

	internal void WriteBytes(byte[] data)
	{
		// Below 4194304 bytes the MemoryStream grows by itself; once capacity reaches that size it
		// grows in 51200-byte steps. For example, capacity 4194304 with position 4194300 and a
		// 10-byte write becomes 4245504.
		if (buffer.Capacity < buffer.Position + data.Length && buffer.Capacity >= 4194304)
		{
			buffer.Capacity += 51200;
		}
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 1));
		}
		if (data.Length <= 0)
		{
			throw new ArgumentException(PdfNamedAction.b("", 1), PdfNamedAction.b("", 1));
		}
		buffer.Write(data, 0, data.Length);
		MarkDirty();
	}

	internal void MarkEncryptionSkipped()
	{
		encryptionSkipped = true;
	}

	/// <summary>
	/// Reads a filter entry, following an indirect reference if there is one, and runs the bytes
	/// through EncryptBytes for each named filter. It then removes the entry and marks the stream
	/// dirty, because the content is no longer encoded.
	/// </summary>
	internal void WriteReferencedObjects()
	{
		IEnabledState filter = izy(PdfNamedAction.b("", 11));
		if (filter is IndirectObjectEntry)
		{
			filter = ((IndirectObjectEntry)filter).GetOrCreateObject();
		}
		if (filter != null)
		{
			if (filter is PdfName)
			{
				Bytes = EncryptBytes(Bytes, ((PdfName)filter).Encoded);
			}
			else
			{
				if (!(filter is PdfArray2))
				{
					throw new PdfDocumentException(PdfNamedAction.b("", 11));
				}
				// Array entries are applied in their order, each one to the output of the one
				// before; any element that is not a name stops the pass with an exception.
				foreach (IEnabledState item in (PdfArray2)filter)
				{
					string text = (item as PdfName).Encoded;
					if (text != null)
					{
						Bytes = EncryptBytes(Bytes, text);
						continue;
					}
					throw new PdfDocumentException(PdfNamedAction.b("", 11));
				}
			}
		}
		RemoveName(PdfNamedAction.b("", 11));
		dirty = true;
	}

	/// <summary>
	/// Empties the content and removes a dictionary entry, so the stream is ready to be rewritten
	/// from scratch.
	/// </summary>
	internal void Reset()
	{
		Buffer.SetLength(0L);
		Buffer.Position = 0L;
		RemoveName(PdfNamedAction.b("", 1));
		dirty = true;
		MarkDirty();
	}

	internal void LoadFromDocument(IStreamSource source)
	{
		byte[] array = GetCompressedBytes(source);
		if (buffer != null)
		{
			buffer.Dispose();
		}
		buffer = new MemoryStream();
		buffer.Position = 0L;
		buffer.Write(array, 0, array.Length);
		dirty = false;
	}

	/// <summary>
	/// The order of the steps matters: the length entry has to be set after compression and
	/// encryption so that it matches the bytes actually written, and the dictionary has to be
	/// written before the data.
	/// </summary>
	public override void rif(IStreamSource writer)
	{
		PayloadEventArgs changingArgs = new PayloadEventArgs(writer);
		OnChanging(changingArgs);
		byte[] array = PrepareContent(writer);
		array = EncryptForOutput(array, writer);
		izx(PdfNamedAction.b("", 5), (IEnabledState)new PdfNumber(array.Length));
		WriteWithSecurity(writer, false);
		writer.__n4e07408562bedb8b60ce05c1("stream");
		writer.__n4e07408562bedb8b60ce05c1(Environment.NewLine);
		// Empty content writes no data and no separating newline.
		if (array.Length > 0)
		{
			writer.__n4e07408562bedb8b60ce05c1(array);
			writer.__n4e07408562bedb8b60ce05c1(Environment.NewLine);
		}
		writer.__n4e07408562bedb8b60ce05c1("stream");
		writer.__n4e07408562bedb8b60ce05c1(Environment.NewLine);
		array = null;
		PayloadEventArgs changedArgs = new PayloadEventArgs(writer);
		OnChanged(changedArgs);
		// A dirty stream loses its length entry again after output, while a clean one keeps it.
		if (dirty)
		{
			RemoveName(PdfNamedAction.b("", 5));
		}
	}

	public bool IsNotSupported
	{
		get
		{
			throw new Exception(PdfNamedAction.b("", 12));
		}
	}

	public bool __n4e07408562bedb8b60ce05c1
	{
		get
		{
			return encrypted;
		}
	}

	public new void EncryptContent(EncryptionHandler security, long objectNumber)
	{
		// A null handler, or a stream that was already encrypted, is left unchanged.
		if (security == null || encrypted)
		{
			return;
		}
		encrypted = true;
		bool flag = true;
		// When the handler reports MD5 disabled and a particular entry holds a particular name,
		// the bytes are left unencrypted, but the stream is still marked as encrypted.
		if (!security.IsMd5Enabled && ContainsName(PdfNamedAction.b("", 13)))
		{
			PdfName name = izy(PdfNamedAction.b("", 13)) as PdfName;
			if (PdfName.NotEqual(name, null) && name.Encoded == PdfNamedAction.b("", 13))
			{
				flag = false;
			}
		}
		if (flag)
		{
			Bytes = security.ComputeObjectKey(objectNumber, Bytes, false);
		}
	}

	/// <summary>
	/// Empty data is returned as it is, without a codec. Other data goes through the codec chosen
	/// for the filter name, and the result is then passed to ApplyPredictor.
	/// </summary>
	internal byte[] EncryptBytes(byte[] data, string filterName)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		if (filterName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 17));
		}
		if (data.Length == 0)
		{
			return data;
		}
		ICompressor compressor = GetDecompressor(filterName);
		return ApplyPredictor(compressor.__n4e07408562bedb8b60ce05c1(data), filterName);
	}

	private ICompressor GetDecompressor(string filterName)
	{
		if (filterName == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 15));
		}
		// The name table is shared and static, and it is built only on the first call.
		if (SymbolTables.NameIndex32 == null)
		{
			SymbolTables.NameIndex32 = new Dictionary<string, int>(10)
			{
				{
					PdfNamedAction.b("", 15),
					0
				},
				{
					PdfNamedAction.b("", 15),
					1
				},
				{
					PdfNamedAction.b("", 15),
					2
				},
				{
					PdfNamedAction.b("", 15),
					3
				},
				{
					PdfNamedAction.b("", 15),
					4
				},
				{
					PdfNamedAction.b("", 15),
					5
				},
				{
					PdfNamedAction.b("", 15),
					6
				},
				{
					PdfNamedAction.b("", 15),
					7
				},
				{
					PdfNamedAction.b("", 15),
					8
				},
				{
					PdfNamedAction.b("", 15),
					9
				}
			};
		}
		int value;
		if (SymbolTables.NameIndex32.TryGetValue(filterName, out value))
		{
			// Indices are paired, so each pair of names selects the same codec; for example, a
			// name mapped to 3 yields an LzwCodec. Indices 8 and 9 and unknown names reach the
			// exception, whose message includes the name.
			switch (value)
			{
			case 0:
			case 1:
				return new FlateStreamCompressor();
			case 2:
			case 3:
				return new LzwCodec();
			case 4:
			case 5:
				return new PdfRc4Encryptor();
			case 6:
			case 7:
				return new PdfIdentityEncryptor();
			}
		}
		throw new PdfDocumentException(PdfNamedAction.b("", 15) + filterName + PdfNamedAction.b("", 15));
	}

	private byte[] ApplyPredictor(byte[] data, string filterName)
	{
		// Only one filter name has a predictor step; any other name returns the data unchanged.
		if (!(filterName == PdfNamedAction.b("", 10)))
		{
			return data;
		}
		IEnabledState parameters = izy(PdfNamedAction.b("", 10));
		if (parameters == null)
		{
			return data;
		}
		PdfObjectDictionary dictionary = parameters as PdfObjectDictionary;
		PdfArray2 array = parameters as PdfArray2;
		if (dictionary == null && array == null)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 10));
		}
		// Predictor 1, the default, means no prediction. The value is read from a parameter
		// dictionary, or from the first array element when that element is not a
		// PrimitiveStateHolder.
		int predictor = 1;
		if (dictionary != null && dictionary.ContainsName(PdfNamedAction.b("", 10)))
		{
			predictor = (dictionary.izy(PdfNamedAction.b("", 10)) as PdfNumber).IntValue;
		}
		else if (array != null && !(array.akro(0) is PrimitiveStateHolder))
		{
			predictor = (array.akro(0) as PdfObjectDictionary).GetIntegerValue(PdfNamedAction.b("", 10));
		}
		if (predictor == 1)
		{
			return data;
		}
		if (predictor == 2)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 10));
		}
		// Since 1 and 2 were handled above, only values 3 through 15 get past this check; for
		// example, 12 continues and 16 throws.
		if (predictor >= 16 || predictor <= 2)
		{
			throw new PdfDocumentException(PdfNamedAction.b("", 10) + predictor.ToString());
		}
		// Unset parameters default to 1 color, 1 column and 8 bits per component.
		int colors = 1;
		int columns = 1;
		int bitsPerComponent = 8;
		IEnabledState value = dictionary.izy(PdfNamedAction.b("", 10));
		if (value != null)
		{
			colors = (value as PdfNumber).IntValue;
		}
		value = dictionary.izy(PdfNamedAction.b("", 10));
		if (value != null)
		{
			columns = (value as PdfNumber).IntValue;
		}
		value = dictionary.izy(PdfNamedAction.b("", 10));
		if (value != null)
		{
			bitsPerComponent = (value as PdfNumber).IntValue;
		}
		return PngPredictor.DecodeImage(data, colors, columns, bitsPerComponent);
	}

	/// <summary>
	/// Replaces a one-element array entry with its single element.
	/// </summary>
	private void CollapseSingleElementArray()
	{
		PdfArray2 array = izy(PdfNamedAction.b("", 19)) as PdfArray2;
		if (array != null && array.ItemCount == 1)
		{
			izx(PdfNamedAction.b("", 19), array.akro(0));
		}
	}

	private bool IsFilterToRemove(string filterName)
	{
		if (!(filterName == PdfNamedAction.b("", 11)) && !(filterName == PdfNamedAction.b("", 11)))
		{
			return false;
		}
		return true;
	}

	private void DecompressForbiddenFilters()
	{
		IEnabledState filter = izy(PdfNamedAction.b("", 1));
		if (filter is IndirectObjectEntry)
		{
			filter = ((IndirectObjectEntry)filter).GetOrCreateObject();
		}
		bool flag = false;
		// A single name or an array of names is checked; in an array the check stops at the first
		// name that matches.
		if (filter is PdfName)
		{
			flag = IsFilterToRemove(((PdfName)filter).Encoded);
		}
		else if (filter is PdfArray2)
		{
			foreach (IEnabledState item in (PdfArray2)filter)
			{
				string text = (item as PdfName).Encoded;
				if (text == null)
				{
					throw new PdfDocumentException(PdfNamedAction.b("", 1));
				}
				flag = IsFilterToRemove(text);
				if (flag)
				{
					break;
				}
			}
		}
		if (flag)
		{
			// Decoded content is stored without those filters, and the filter entry is dropped.
			WriteReferencedObjects();
			RemoveName(PdfNamedAction.b("", 1));
		}
	}

	private byte[] PrepareContent(IStreamSource writer)
	{
		PdfDocumentBase document = writer.__nef2d127de37b942baad06145();
		// Without a document, compression stays None.
		PdfCompressionLevel pdfCompressionLevel = PdfCompressionLevel.None;
		if (document != null)
		{
			pdfCompressionLevel = document.CompressionLevel;
			if (document is PdfNewDocument)
			{
				PdfNewDocument newDocument = document as PdfNewDocument;
				if (newDocument.Conformance == PdfConformanceLevel.Pdf_A1B || newDocument.Conformance == PdfConformanceLevel.Pdf_X1A2001)
				{
					DecompressForbiddenFilters();
				}
			}
		}
		bool flag = pdfCompressionLevel != PdfCompressionLevel.None;
		byte[] array = Bytes;
		// Only dirty, non-empty content is compressed here, at the document's level, and its
		// filter name is added. Clean content is returned as it is because it is treated as
		// already encoded.
		if (flag && dirty && Bytes.Length > 0)
		{
			array = new FlateStreamCompressor(pdfCompressionLevel).Compress(array);
			AddFilter(PdfNamedAction.b("", 1));
			return array;
		}
		if (flag)
		{
			return array;
		}
		if (document is PdfNewDocument)
		{
			PdfNewDocument pdfNewDocument = document as PdfNewDocument;
			if (pdfNewDocument.Conformance != PdfConformanceLevel.Pdf_A1B && pdfNewDocument.Conformance != PdfConformanceLevel.Pdf_X1A2001 && !ContainsName(PdfNamedAction.b("", 1)) && ContainsName(PdfNamedAction.b("", 1)))
			{
				PdfName name = izy(PdfNamedAction.b("", 1)) as PdfName;
				if (PdfName.NotEqual(name, null) && name.Encoded == PdfNamedAction.b("", 1))
				{
					array = new FlateStreamCompressor(PdfCompressionLevel.Normal).Compress(array);
					AddFilter(PdfNamedAction.b("", 1));
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Dirty content is compressed at Normal level and gets a filter entry; clean content is
	/// returned unchanged.
	/// </summary>
	private byte[] GetCompressedBytes(IStreamSource source)
	{
		byte[] array = Bytes;
		if (dirty)
		{
			array = new FlateStreamCompressor(PdfCompressionLevel.Normal).Compress(array);
			AddFilter(PdfNamedAction.b("", 17));
		}
		return array;
	}

	/// <summary>
	/// The new filter is inserted at index 0. PDF applies a filter array in order when decoding, so
	/// the filter applied last when encoding must come first. An existing single name becomes the
	/// array [new, existing], and a missing entry gets the name alone.
	/// </summary>
	private void AddFilter(string filterName)
	{
		IEnabledState filter = izy(PdfNamedAction.b("", 0));
		if (filter is IndirectObjectEntry)
		{
			filter = ((IndirectObjectEntry)filter).GetOrCreateObject();
		}
		PdfArray2 filters = filter as PdfArray2;
		PdfName existing = filter as PdfName;
		if (PdfName.NotEqual(existing, null))
		{
			filters = new PdfArray2();
			filters.Insert(0, (IEnabledState)existing);
			izx(PdfNamedAction.b("", 0), (IEnabledState)filters);
		}
		PdfName name = new PdfName(filterName);
		if (filters != null)
		{
			filters.Insert(0, (IEnabledState)name);
		}
		else
		{
			izx(PdfNamedAction.b("", 0), (IEnabledState)name);
		}
	}

	/// <summary>
	/// Uses the document's encryptor together with the ahtx value of the object being saved, and
	/// does nothing when encryption is off or this stream was marked as skipped.
	/// </summary>
	private byte[] EncryptForOutput(byte[] data, IStreamSource writer)
	{
		PdfDocumentBase document = writer.__nef2d127de37b942baad06145();
		EncryptionHandler encryptor = document.Security.Encryptor;
		if (encryptor.EncryptionEnabled && !encryptionSkipped)
		{
			data = encryptor.ComputeObjectKey(document.CurrentSavingObj.ahtx, data, true);
		}
		return data;
	}
}
