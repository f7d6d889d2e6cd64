/*
 * Holds a 3D data stream as a PDF stream object. Bytes collect in an in-memory buffer through
 * SetBuffer, WriteString and WriteBytes. WriteTo first compresses the buffer, so the Length entry
 * matches the bytes actually written. It then fills dictionary entries for the animation, index,
 * views and name, and writes the dictionary followed by the stream body. The compress flag,
 * exposed as Editable, decides whether Flate is applied: new streams start with it true, streams
 * built from existing content with it false.
 */
using System;
using System.Text;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Exceptions;

internal partial class Pdf3DStream : PdfDictionary, IPdfSerializable, IFlagHolder
{
private const string StreamStart = "stream";
private const string StreamEnd = "endstream";
private byte[] dataBytes;
private Pdf3DAnimation animation;
private int index;
private string streamName;
private Pdf3DViewCollection views;
/// <summary>
/// Stream body shared by every write path; GetBufferBytes returns a copy via ToArray, so editing
/// that array does not change the buffer.
/// </summary>
private System.IO.MemoryStream buffer;
private bool encryptionDisabled;
private bool decrypted;
/// <summary>
/// Read by CompressContent when saving and set back to true by Reset.
/// </summary>
private bool compress;

public Pdf3DAnimation GetAnimation()
{
	return animation;
}

public void SetAnimation(Pdf3DAnimation value)
{
	animation = value;
}

/// <summary>
/// Gets a bytes of 3D data stream
/// </summary>
public byte[] GetData()
{
	return dataBytes;
}

public void SetData(byte[] value)
{
	dataBytes = value;
}

public int GetIndex()
{
	return index;
}

public void SetIndex(int value)
{
	index = value;
}

public string GetName()
{
	return streamName;
}

public void SetName(string value)
{
	streamName = value;
}

public Pdf3DViewCollection GetViews()
{
	return views;
}

internal System.IO.MemoryStream GetBuffer()
{
	return buffer;
}

internal byte[] GetBufferBytes()
{
	return buffer.ToArray();
}

internal void SetBuffer(byte[] value)
{
	// Truncating first makes the buffer hold exactly value afterwards, not old bytes followed by
	// new ones.
	buffer.SetLength(0);
	buffer.Write(value, 0, value.Length);
	jai();
}

internal bool GetEditable()
{
	return compress;
}

internal void SetEditable(bool value)
{
	compress = value;
	jai();
}

internal Pdf3DStream()
: base() 
{
	// 100 is only the starting capacity; MemoryStream grows as bytes are written.
	buffer = new System.IO.MemoryStream(100);
	compress = true;
	views = new Pdf3DViewCollection();
}

internal Pdf3DStream(PdfDictionary dict, byte[] contentStr)
: base(dict)
{
	// The buffer must exist before SetBuffer writes into it; compress is cleared afterwards so
	// loaded content is written back without recompression.
	buffer = new System.IO.MemoryStream(contentStr.Length);
	SetBuffer(contentStr);
	compress = false;
}

/// <summary>
/// Reads all bytes of Stream
/// </summary>
/// <param name="stream">Stream, from which to read</param>
/// <returns>Bytes </returns>
public static byte[] ReadAllBytes(System.IO.Stream stream)
{
	if (stream == null)
	{
		throw new ArgumentNullException("stream");
	}
	else
	{
		return ReadStreamContent(stream, false);
	}
}

/// <summary>
/// With ignorePositioning false, a nonzero Position marks the end of content, e.g. Position 40 on a
/// Length 100 stream reads bytes 0 to 39, while Position 0 reads all 100; the caller's Position is
/// restored afterwards.
/// </summary>
public static byte[] ReadStreamContent(System.IO.Stream stream, bool ignorePositioning)
{
	long positon, 
	length;
	byte[] buffer;
	if (stream != null)
	{
		positon = stream.Position;
		length = ignorePositioning ? stream.Length : 0;
		if (!ignorePositioning)
		{
			if (stream.Position != 0)
			{
				length = stream.Position;
			}
			else
			{
				length = stream.Length;
			}
		}
		buffer = new byte[length];
		stream.Position = 0;
		stream.Read(buffer, 0, (int)length);
		stream.Position = positon;
		return buffer;
	}
	else
	{
		throw new ArgumentNullException("stream");
	}
}

public static byte[] ToBigEndianUnicode(System.IO.Stream stream)
{
	// Treats the bytes as little-endian UTF-16, so Convert swaps each code unit, e.g. 41 00
	// becomes 00 41.
	byte[] result = ReadAllBytes(stream);
	return System.Text.Encoding.Convert(System.Text.Encoding.Unicode,
	System.Text.Encoding.BigEndianUnicode, result);
}

internal void WriteChar(char value)
{
	WriteString(value.ToString());
}

internal void WriteString(string Data)
{
	byte[] dataTemp;
	if (Data != null)
	{
		// Empty input is rejected with an exception rather than silently ignored.
		if (Data.Length > 0)
		{
			dataTemp = System.Text.Encoding.UTF8.GetBytes(Data);
			this.WriteBytes(dataTemp);
		}
		else
		{
			throw new ArgumentException(spr4155.spr6705, spr4155.spr6705);
		}
	}
	else
	{
		throw new ArgumentNullException(spr4155.spr6705);
	}
}

internal void WriteBytes(byte[] Data)
{
	if (Data != null)
	{
		if (Data.Length > 0)
		{
			buffer.Write(Data, 0, Data.Length);
			jai();
		}
		else
		{
			throw new ArgumentException(spr4155.spr6705, spr4155.spr6705);
		}
	}
	else
	{
		throw new ArgumentNullException(spr4155.spr6705);
	}
}

internal void DisableEncryption()
{
	encryptionDisabled = true;
}

internal void Reset()
{
	// Position is also reset so the next WriteBytes starts at offset 0, and compress is turned
	// back on.
	GetBuffer().SetLength(0);
	GetBuffer().Position = 0;
	jad(spr4155.spr6716);
	compress = true;
	jai();
}

public override void WriteTo(PdfWriter2 file)
{
	PdfArray array;
	ItemEventArgs2 p;
	byte[] convertedDictionary = null;
	int i;
	ItemEventArgs2 dataStart;
	p = new ItemEventArgs2(file);
	this.izq(p);
	// Must run before the Length entry is set and before the dictionary is written at the izq
	// call, since it may add the Flate filter entry.
	convertedDictionary = CompressContent(file);
	base[spr4155.spr6710] = new PdfName(spr4155.spr6710);
	base[spr4155.spr6711] = new PdfName(spr4155.spr6711);
	if (animation != null)
	{
		base[spr4155.spr6715] = new IndirectObjectHolder((IFlagProvider)animation);
	}
	base[spr4155.spr6712] = new PdfNumber(index);
	if (views != null && views.Count > 0)
	{
		array = new PdfArray();
		// Each view is stored as an indirect reference at its own array index.
		for (i = 0; i < views.Count; i++)
		{
			array.akoh(i, new IndirectObjectHolder((IFlagProvider)views[i]));
		}
		base[spr4155.spr6714] = new PdfArray(array);
	}
	if (streamName != null)
	{
		base[spr4155.spr6713] = new IndirectObjectHolder(new PdfString(streamName));
	}
	// Save stream length.
	base[spr4155.spr6704] = new PdfNumber(convertedDictionary.Length);
	this.izq(file, false);
	file.__n4e07408562bedb8b60ce05c1(spr4155.spr6701);
	file.__n4e07408562bedb8b60ce05c1(spr4155.spr6702);
	// For an empty body only the surrounding keywords are written, without the separator.
	if (convertedDictionary.Length > 0)
	{
		file.__n4e07408562bedb8b60ce05c1(convertedDictionary);
		file.__n4e07408562bedb8b60ce05c1(spr4155.spr454a);
	}
	file.__n4e07408562bedb8b60ce05c1(spr4155.spr6703);
	file.__n4e07408562bedb8b60ce05c1(spr4155.spr6706);
	dataStart = new ItemEventArgs2(file);
	izz(dataStart);
	if (compress)
	{
		jad(spr4155.spr6716);
	}
}

public bool GetCanSeek()
{
	throw new Exception(spr4155.spr6723);
}

public bool GetDecrypted()
{
	return decrypted;
}

public void ProcessContent(EncryptionHandler context, long offset)
{
	if (context != null)
	{
		// Setting decrypted before SetBuffer ensures the handler transforms the same bytes at most
		// once; a null context leaves the buffer untouched.
		if (!decrypted) 
		{
			decrypted = true;
			SetBuffer(context.amce(offset, GetBufferBytes(), false));
		}
	}
}

private byte[] EncodeWithFilter(byte[] data, string filter)
{
	ICompressor filterImpl;
	if (data != null)
	{
		if (filter != null)
		{
			// Empty data is returned unchanged without looking up a filter.
			if (data.Length != 0)
			{
				filterImpl = this.GetFilter(filter);
				return this.ApplyFilter(filterImpl.__n4e07408562bedb8b60ce05c1(data), filter);
			}
		}
		else
		{
			throw new ArgumentNullException(spr4155.spr6718);
		}
	}
	else
	{
		throw new ArgumentNullException(spr4155.spr6716);
	}
	return data;
}

private ICompressor GetFilter(string filter)
{
	string currentFilter;
	if (filter == null)
	{
		throw new ArgumentNullException(spr4155.spr6720);
	}
	else
	{
		// Only two filter names are recognised; any other name throws PdfDocumentException
		// containing that name.
		switch ((currentFilter = filter))
		{
			case spr4155.spr6717:
			{
				return new Ascii85Filter();
			}
			case spr4155.spr6721:
			{
				return new FlateCompressor();
			}
			default:
			{
				throw new PdfDocumentException(spr4155.spr6722 + filter + spr4155.spr6719);
			}
		}
	}
}

private byte[] CompressContent(PdfWriter2 file)
{
	PdfCompressionLevel level;
	bool useDeflate;
	byte[] data;
	FlateCompressor flate;
	file.__nef2d127de37b942baad06145().CompressionLevel = PdfCompressionLevel.AboveNormal;
	level = file.__nef2d127de37b942baad06145().CompressionLevel;
	// Flate is used only when the level is not BestSpeed and compress is set; otherwise the raw
	// buffer bytes are returned and no filter entry is added.
	useDeflate = level != PdfCompressionLevel.BestSpeed;
	data = GetBufferBytes();
	if (useDeflate && compress)
	{
		flate = new FlateCompressor(level);
		data = flate.CompressBytes(data);
		this.AddFilter(spr4155.spr6721);
	}
	return data;
}

private byte[] EncryptContent(byte[] data, PdfWriter2 file)
{
	PdfDocumentBase doc = file.__nef2d127de37b942baad06145();
	EncryptionHandler encryptor = doc.Security.Encryptor;
	// Data is transformed only when amct returns true and DisableEncryption has not been called;
	// the current saving object's ahrg is passed where ProcessContent passes its offset.
	if (encryptor.amct())
	{
		if (!encryptionDisabled)
		{
			data = encryptor.amce(doc.CurrentSavingObj.ahrg, data, true);
		}
	}
	return data;
}
}
