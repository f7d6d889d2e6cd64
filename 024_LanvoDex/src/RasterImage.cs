/*
 * Reads image header fields from a file, byte array or stream and later writes them as properties
 * of a PDF image stream. The constructor copies the stream's content into an ImageStream and then
 * runs ParseChunks. The first four-byte value selects one of two layouts. One layout reads four
 * bounds and derives the size from them. The other walks length-and-type headers, checking
 * expected type values in order, then reads the dimensions followed by either one data block or a
 * run of parameter records. Save writes the properties once and then releases the parsed state.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Graphics;

internal sealed partial class RasterImage : PdfImage
{
	internal override Image GetImage()
	{
		return null;
	}

	public override int GetWidth()
	{
		return (int)imageWidth;
	}

	public override int GetHeight()
	{
		return (int)imageHeight;
	}

	public override float GetHorizontalResolution()
	{
		return PdfUnitConvertor.HorizontalDpi;
	}

	public override float GetVerticalResolution()
	{
		return PdfUnitConvertor.VerticalDpi;
	}

	public RasterImage(string fileName) : this(File.ReadAllBytes(fileName))
	{
	}

	public RasterImage(byte[] data) : this(new MemoryStream(data))
	{
	}

	public RasterImage(Stream stream)
	{
		pendingOffset = -1;
		bitsPerComponent = 1;
		sourceStream = stream;
		Stream = new ImageStream(StreamDecoder.ReadAll(stream));
		ParseChunks();
	}

	/// <summary>
	/// Reads byteCount bytes as a big-endian value, shifting each byte left by eight times its
	/// remaining position. For example, the bytes 0x01 0x02 give 0x0102 = 258.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int value = 0;
		for (int shift = byteCount - 1; shift >= 0; shift--) {
			value += sourceStream.ReadByte() << (shift << 3);
		}
		return value;
	}

	private byte[] ReadChunkData(int count)
	{
		// Rejects negative counts and, on seekable streams, counts beyond the remaining bytes,
		// throwing before the buffer is allocated.
		if (count < 0 || (sourceStream.CanSeek && count > sourceStream.Length - sourceStream.Position)) {
			throw new IOException("PngImage.DecodeChunks (10) - Chunk length error");
		}
		byte[] buffer = new byte[count];
		sourceStream.Read(buffer, 0, count);
		return buffer;
	}

	private void ReadChunkHeader()
	{
		chunkLength = ReadInt(4);
		chunkType = ReadInt(4);
		// A length of 1 marks an extended form: the next four bytes must be zero and the following
		// four give the real length, which must be nonzero. A plain length of 0 is rejected.
		if (chunkLength == 1) {
			if (ReadInt(4) != 0) {
				throw new IOException("PngImage.DecodeIdatChunks (3) - Error in deflate stream");
			}
			chunkLength = ReadInt(4);
			if (chunkLength == 0) {
				throw new ArgumentException("PngImage.DecodeIdatChunks (4) - Bad IHDR checksum");
			}
		} else if (chunkLength == 0) {
			throw new IOException("PngImage.DecodeIdatChunks (2) - Critical chunk length error");
		}
	}

	private void ParseChunks()
	{
		// The finally block closes and nulls the source stream on every exit, including both early
		// returns and any thrown error.
		try {
			chunkLength = ReadInt(4);
			// Any first value other than 12 must equal the alternative marker, or parsing stops
			// with an IOException.
			if (chunkLength != 12) {
				if (chunkLength != -11534511) {
					throw new IOException("PngImage.DecodeChunks (1) - IHDR length error");
				}
				ImageCodec.Skip(sourceStream, 4);
				int right = ReadInt(4);
				int bottom = ReadInt(4);
				int left = ReadInt(4);
				int top = ReadInt(4);
				ImageCodec.Skip(sourceStream, 16);
				pendingOffset = ReadInt(2);
				bitsPerComponent = 8;
				// The size is the difference of the bounds read as right, bottom, left, top; for
				// example, right 300 and left 100 give width 200.
				imageHeight = bottom - top;
				imageWidth = right - left;
				return;
			}
			hasParsedChunks = true;
			chunkType = ReadInt(4);
			if (1783636000 != chunkType) {
				throw new IOException("PngImage.DecodeChunks (5) - IDAT chunk length error");
			}
			if (218793738 != ReadInt(4)) {
				throw new IOException("PngImage.DecodeChunks (4) - IHDR length error");
			}
			ReadChunkHeader();
			if (1718909296 != chunkType) {
				throw new IOException("PngImage.DecodeChunks (6) - IDAT chunk length error");
			}
			// A header's length includes its own eight bytes, so skipping length minus 8 lands on
			// the next header.
			ImageCodec.Skip(sourceStream, chunkLength - 8);
			ReadChunkHeader();
			// Skips headers until the stop type appears, but one particular type met first aborts
			// the parse.
			while (1785737832 != chunkType) {
				if (chunkType == 1785737827) {
					throw new IOException("PngImage.DecodeChunks (7) - HDR chunk checksum error");
				}
				ImageCodec.Skip(sourceStream, chunkLength - 8);
				ReadChunkHeader();
			}
			// Reads the next header straight away, without skipping any body of the stop header.
			ReadChunkHeader();
			if (1768449138 != chunkType) {
				throw new IOException("PngImage.DecodeChunks (9) - Premature end of data: no IHDR chunk.");
			}
			// In this layout the height is read before the width.
			imageHeight = ReadInt(4);
			imageWidth = ReadInt(4);
			colorSpaceCode = ReadInt(2);
			bitsPerComponent = -1;
			bitsPerComponent = ReadInt(1);
			ImageCodec.Skip(sourceStream, 3);
			ReadChunkHeader();
			// One type value means the rest of the block is the image data, and parsing ends
			// there; otherwise parameter records are collected for as long as the type stays the
			// expected one.
			if (chunkType == 1651532643) {
				imageData = ReadChunkData(chunkLength - 8);
				return;
			}
			while (chunkType == 1668246642) {
				if (chunkValues == null) {
					chunkValues = new List<ImageParameters>();
				}
				chunkValues.Add(ReadChunkParameters());
				// Errors from reading the next header are swallowed, and the loop then continues
				// only if the type just read still matches.
				try {
					ReadChunkHeader();
				} catch (Exception) {
				}
			}
		} finally {
			if (sourceStream != null) {
				try {
					sourceStream.Close();
				} catch {
				}
				sourceStream = null;
			}
		}
	}

	private ImageParameters ReadChunkParameters()
	{
		// num counts the bytes consumed, starting with the 8-byte header. Three one-byte values
		// are always read; a four-byte value follows only when the first value is 1, otherwise 0
		// is stored. Any leftover bytes become the record's data. For example, length 20 with
		// first value 1 gives num 15, leaving 5 bytes.
		int num = 8;
		ImageParameters parameters = new ImageParameters();
		for (int i = 0; i < 3; i++) {
			parameters.Add(ReadInt(1));
			num++;
		}
		if (parameters.GetFirstValue() == 1) {
			parameters.Add(ReadInt(4));
			num += 4;
		} else {
			parameters.Add(0);
		}
		if (chunkLength - num > 0) {
			byte[] value = ReadChunkData(chunkLength - num);
			parameters.SetData(value);
		}
		return parameters;
	}

	private int GetColorSpaceCode()
	{
		return colorSpaceCode;
	}

	private byte[] GetImageData()
	{
		return imageData;
	}

	private List<ImageParameters> GetChunkValues()
	{
		return chunkValues;
	}

	private bool HasParsedChunks()
	{
		return hasParsedChunks;
	}

	private void ReleaseResources()
	{
		// Drops the stream, data and records after saving; the record list is cleared before its
		// reference is released.
		if (sourceStream != null) {
			sourceStream.Dispose();
			sourceStream = null;
		}
		if (imageData != null) {
			imageData = null;
		}
		if (chunkValues != null) {
			chunkValues.Clear();
			chunkValues = null;
		}
	}

	internal override void Save()
	{
		// isSaved makes every later call return at once, so the data released below is never
		// needed again.
		if (isSaved) {
			return;
		}
		((PdfDictionaryStream)Stream).SetProperty("Image.ImageType", new NameObject("ColorType"));
		((PdfDictionaryStream)Stream).SetProperty("Image.Stride", new NameObject("Stride"));
		((PdfDictionaryStream)Stream).SetProperty("Image.Width", new IntegerObject(Width));
		((PdfDictionaryStream)Stream).SetProperty("Image.Height", new IntegerObject(Height));
		((PdfDictionaryStream)Stream).SetProperty("", new NameObject(""));
		// The extra properties are written only when pendingOffset is positive, which the parsing
		// above sets only in the bounds layout.
		if (pendingOffset > 0) {
			switch (pendingOffset) {
				case 1:
					((PdfDictionaryStream)Stream).SetProperty("", new NameObject(""));
					break;
				case 3:
					((PdfDictionaryStream)Stream).SetProperty("", new NameObject(""));
					break;
				default:
					((PdfDictionaryStream)Stream).SetProperty("", new NameObject(""));
					break;
			}
			((PdfDictionaryStream)Stream).SetProperty("", new IntegerObject(bitsPerComponent));
		}
		isSaved = true;
		Stream.SetCompression(false);
		ReleaseResources();
	}

	internal override void Save(int format)
	{
		// The format argument is ignored, and saving always follows the parameterless path.
		Save();
	}

	internal partial class ImageParameters : List<int?>
	{
		public int? GetFirstValue()
		{
			// Each positional getter returns null rather than throwing when the list has too few
			// entries.
			if (Count <= 0) {
				return null;
			}
			return base[0];
		}

		public int? GetSecondValue()
		{
			if (Count <= 1) {
				return null;
			}
			return base[1];
		}

		public int? GetThirdValue()
		{
			if (Count <= 2) {
				return null;
			}
			return base[2];
		}

		public int? GetFourthValue()
		{
			if (Count <= 3) {
				return null;
			}
			return base[3];
		}

		public byte[] GetData()
		{
			return data;
		}

		internal void SetData(byte[] value)
		{
			data = value;
		}

		public ImageParameters()
		{
		}
	}
}
