/*
 * Turns a bitmap, an image stream, a file or a list of block rows into JPEG data, keeps it in
 * memory, and hands it out as raw JPEG bytes, a second encoded form or a decoded Bitmap. Stream
 * input whose first two bytes are 255 and 216 keeps those bytes as is. Any other input is read as
 * a Bitmap and split by SetBitmap into one BlockCollection per pixel row, which Encode passes
 * through a FrameSource to JpegEncoder. JpegStream, EncodedStream and CachedBitmap fill on first
 * use, each building on the JPEG stream, and Dispose releases them. BigEndianReader is a
 * BinaryReader whose numeric reads can decode big-endian bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Render.Decode.Jpeg;

internal sealed class StreamCompressor : IDisposable
{
	private bool disposed;

	private int width;

	private int height;

	private byte bitsPerComponent;

	private byte componentCount;

	private Colorspace colorSpace;

	/// <summary>
	/// Set as a side effect of IsJpeg and passed to the writer in EncodeToStream; it stays false
	/// for bitmap and tile input.
	/// </summary>
	internal bool hasAdobeMarker;

	private MemoryStream jpegStream;

	private EncodeOptions encodeOptions;

	private MemoryStream encodedStream;

	private Bitmap bitmap;

	/// <summary>
	/// Holds one entry per image row; Encode reads it together with colorSpace.
	/// </summary>
	private List<BlockCollection> blocks = new List<BlockCollection>();

	public StreamCompressor(Bitmap image)
	{
		InitializeFromBitmap(image);
	}

	public StreamCompressor(Stream imageStream)
	{
		InitializeFromStream(imageStream);
	}

	public StreamCompressor(string filename)
	{
		FileStream stream = null;
		try
		{
			if (filename == null)
			{
				throw new ArgumentNullException("filename");
			}
			// The stream is disposed in the finally block once initialization returns, whichever
			// path it took.
			stream = new FileStream(filename, FileMode.Open);
			InitializeFromStream(stream);
		}
		finally
		{
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	public StreamCompressor(BlockCollection[] tiles, Colorspace colorspace)
	{
		if (tiles == null)
		{
			throw new ArgumentNullException("tiles");
		}
		if (tiles.Length == 0)
		{
			throw new ArgumentException("Tiles must contain at least one element.");
		}
		if (colorspace == Colorspace.Unknown)
		{
			throw new ArgumentException("Image contains unsupported colorspace.");
		}
		// Width comes from the first collection's block count and Height from the number of
		// collections, so three collections of five blocks give a 5 by 3 image.
		blocks = new List<BlockCollection>(tiles);
		BlockCollection firstRow = blocks[0];
		width = firstRow.BlockCount();
		height = blocks.Count;
		CipherBlock firstBlock = firstRow.BlockAt(0);
		// Bit depth and component count come from the first block only, so every row is assumed to
		// match it.
		bitsPerComponent = firstBlock.aadj();
		componentCount = firstBlock.aadk();
		colorSpace = colorspace;
	}

	public static StreamCompressor CreateFromBitmap(Bitmap image)
	{
		return new StreamCompressor(image);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			if (jpegStream != null)
			{
				jpegStream.Dispose();
			}
			if (encodedStream != null)
			{
				encodedStream.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
		encodeOptions = null;
		jpegStream = null;
		encodedStream = null;
		bitmap = null;
		blocks = null;
		disposed = true;
	}

	public int Width
	{
		get
		{
			return width;
		}
		internal set
		{
			width = value;
		}
	}

	public int Height
	{
		get
		{
			return height;
		}
		internal set
		{
			height = value;
		}
	}

	public byte ComponentCount
	{
		get
		{
			return componentCount;
		}
		internal set
		{
			componentCount = value;
		}
	}

	public byte BitsPerComponent
	{
		get
		{
			return bitsPerComponent;
		}
		internal set
		{
			bitsPerComponent = value;
		}
	}

	public Colorspace ColorSpace
	{
		get
		{
			return colorSpace;
		}
		internal set
		{
			colorSpace = value;
		}
	}

	public BlockCollection GetComponent(int index)
	{
		return blocks[index];
	}

	public void Save(Stream output)
	{
		SaveWithOptions(output, new EncodeOptions());
	}

	public void SaveWithOptions(Stream output, EncodeOptions options)
	{
		// Encode returns early when the options equal the ones last used, so saving twice with
		// equal options writes the same cached bytes.
		Encode(options);
		JpegStream.WriteTo(output);
	}

	public void WriteEncodedTo(Stream output)
	{
		EncodedStream.WriteTo(output);
	}

	/// <summary>
	/// Clone gives the caller a separate Bitmap, so disposing it leaves the cached one alive.
	/// </summary>
	public Bitmap CloneBitmap()
	{
		return CachedBitmap.Clone() as Bitmap;
	}

	private MemoryStream JpegStream
	{
		get
		{
			if (jpegStream == null)
			{
				// On first access with no JPEG yet, the blocks are encoded with default options.
				Encode(new EncodeOptions());
			}
			return jpegStream;
		}
	}

	private MemoryStream EncodedStream
	{
		get
		{
			// A null or empty stream triggers a fresh encode; once it has data, it is reused.
			if (encodedStream == null)
			{
				EncodeToStream();
			}
			else if (encodedStream.Length == 0L)
			{
				EncodeToStream();
			}
			return encodedStream;
		}
	}

	private Bitmap CachedBitmap
	{
		get
		{
			if (bitmap == null)
			{
				// Decoding a Bitmap moves the stream position, so the old position is saved and
				// restored afterwards.
				long position = JpegStream.Position;
				bitmap = new Bitmap(JpegStream);
				JpegStream.Seek(position, SeekOrigin.Begin);
			}
			return bitmap;
		}
	}

	internal void AddComponent(BlockCollection tile)
	{
		if (tile == null)
		{
			throw new ArgumentNullException("tile");
		}
		blocks.Add(tile);
	}

	private bool IsJpeg(Stream stream)
	{
		if (stream == null)
		{
			return false;
		}
		// Streams of two bytes or fewer are rejected before any byte is read.
		if (stream.Length <= 2)
		{
			return false;
		}
		stream.Seek(0L, SeekOrigin.Begin);
		int first = stream.ReadByte();
		int second = stream.ReadByte();
		// The byte at offset 23 is read even when the header check later fails; past the end,
		// ReadByte returns -1 and the flag stays false.
		stream.Position = 23L;
		int marker = stream.ReadByte();
		hasAdobeMarker = marker == 12;
		if (first == 255)
		{
			return second == 216;
		}
		return false;
	}

	private void InitializeFromBitmap(Bitmap image)
	{
		SetBitmap(image);
		Encode(new EncodeOptions());
	}

	private void InitializeFromStream(Stream imageStream)
	{
		if (imageStream == null)
		{
			throw new ArgumentNullException("imagestream");
		}
		if (IsJpeg(imageStream))
		{
			// Only the JPEG branch skips the pixel split, so blocks stays empty and width, height
			// and colour data stay unset here.
			jpegStream = StreamAndColorHelper.CopyToMemoryStream(imageStream);
		}
		else
		{
			InitializeFromBitmap(new Bitmap(imageStream));
		}
	}

	private void SetBitmap(Bitmap image)
	{
		if (image == null)
		{
			throw new ArgumentNullException("image");
		}
		bitmap = image;
		width = bitmap.Width;
		height = bitmap.Height;
		// The pixel format must be set before CreateBlocks, because each row is built with
		// bitsPerComponent and componentCount.
		SetPixelFormat(image.PixelFormat);
		CreateBlocks();
	}

	private void Encode(EncodeOptions options)
	{
		FrameSource source = new FrameSource(blocks, colorSpace);
		Encode(source, options);
	}

	private void Encode(IFrameSource source, EncodeOptions options)
	{
		// A repeat call with equal options keeps the existing jpegStream and encodeOptions.
		if (!NeedsEncoding(options))
		{
			return;
		}
		jpegStream = new MemoryStream();
		// The stored options are what NeedsEncoding compares against on the next call.
		encodeOptions = new EncodeOptions(options);
		JpegEncoder encoder = new JpegEncoder();
		// Options are handed to the encoder before the source is encoded into jpegStream.
		encoder.akla(encodeOptions);
		encoder.aklb(source, jpegStream);
	}

	private bool NeedsEncoding(EncodeOptions options)
	{
		if (jpegStream == null)
		{
			return true;
		}
		if (encodeOptions == null)
		{
			return true;
		}
		// Comparison uses EncodeOptions.Equals, so equality depends on that type.
		return !encodeOptions.Equals(options);
	}

	private void EncodeToStream()
	{
		encodedStream = new MemoryStream();
		EncodeStreamWriter writer = new EncodeStreamWriter(encodedStream);
		writer.aopl = hasAdobeMarker;
		JpegEncoder encoder = new JpegEncoder();
		// Reading JpegStream here may itself run a default encode first.
		encoder.aklb(JpegStream, writer);
	}

	private void SetPixelFormat(PixelFormat format)
	{
		// 16-bit grayscale is checked first and returns early, as one component at 16 bits.
		if (format == PixelFormat.Format16bppGrayScale)
		{
			bitsPerComponent = 16;
			componentCount = 1;
			colorSpace = Colorspace.Grayscale;
			return;
		}
		byte lowByte = (byte)((int)format & 0xFF);
		byte highByte = (byte)((int)format & 0xFF00);
		if (highByte == 32 && lowByte == 15)
		{
			bitsPerComponent = 8;
			componentCount = 4;
			colorSpace = Colorspace.CMYK;
			return;
		}
		// Formats not caught by a branch end as 8-bit, three-component RGB.
		bitsPerComponent = 8;
		componentCount = 3;
		colorSpace = Colorspace.RGB;
		if (highByte == 16)
		{
			bitsPerComponent = 6;
			return;
		}
		if (highByte == 24 || highByte == 32)
		{
			bitsPerComponent = 8;
			return;
		}
		if (highByte == 48 || highByte == 64)
		{
			bitsPerComponent = 16;
		}
	}

	private void CreateBlocks()
	{
		for (int i = 0; i < Height; i++)
		{
			// Every pixel stores three shorts in R, G, B order whatever componentCount says, so a
			// 4-pixel row gives a 12-element array.
			short[] array = new short[Width * 3];
			for (int j = 0; j < Width; j++)
			{
				// GetPixel is called per pixel, so cost grows with Width times Height.
				Color pixel = bitmap.GetPixel(j, i);
				array[j * 3] = pixel.R;
				array[j * 3 + 1] = pixel.G;
				array[j * 3 + 2] = pixel.B;
			}
			blocks.Add(new BlockCollection(array, bitsPerComponent, componentCount));
		}
	}
}
/// <summary>
/// With isBigEndian false, every override defers to BinaryReader's little-endian reads; only the
/// three-argument constructor can set it.
/// </summary>
internal class BigEndianReader : BinaryReader
{
	private bool isBigEndian;

	public BigEndianReader(Stream input)
		: base(input)
	{
	}

	public BigEndianReader(Stream input, Encoding encoding)
		: base(input, encoding)
	{
	}

	public BigEndianReader(Stream input, Encoding encoding, bool bigEndian)
		: base(input, encoding)
	{
		isBigEndian = bigEndian;
	}

	public override decimal ReadDecimal()
	{
		if (isBigEndian)
		{
			byte[] bytes = ReadBytes(16);
			// After reversing all 16 bytes, the int at offset 0 comes from the last four stream
			// bytes, so the stream is read as flags, hi, mid, lo, each big-endian.
			Array.Reverse(bytes);
			return new decimal(new int[4]
			{
				BitConverter.ToInt32(bytes, 0),
				BitConverter.ToInt32(bytes, 4),
				BitConverter.ToInt32(bytes, 8),
				BitConverter.ToInt32(bytes, 12)
			});
		}
		return base.ReadDecimal();
	}

	public override double ReadDouble()
	{
		if (isBigEndian)
		{
			// Reversing the bytes gives big-endian decoding where BitConverter is little-endian; a
			// short read near the end leaves too few bytes and BitConverter throws.
			byte[] array = ReadBytes(8);
			Array.Reverse(array);
			return BitConverter.ToDouble(array, 0);
		}
		return base.ReadDouble();
	}

	public override short ReadInt16()
	{
		if (isBigEndian)
		{
			byte[] array = ReadBytes(2);
			Array.Reverse(array);
			return BitConverter.ToInt16(array, 0);
		}
		return base.ReadInt16();
	}

	public override int ReadInt32()
	{
		// The same reverse-then-convert pattern is used for every integer width, taking 2, 4 or 8
		// bytes.
		if (!isBigEndian)
		{
			return base.ReadInt32();
		}
		byte[] array = ReadBytes(4);
		Array.Reverse(array);
		return BitConverter.ToInt32(array, 0);
	}

	public override long ReadInt64()
	{
		if (!isBigEndian)
		{
			return base.ReadInt64();
		}
		byte[] array = ReadBytes(8);
		Array.Reverse(array);
		return BitConverter.ToInt64(array, 0);
	}

	public override float ReadSingle()
	{
		if (isBigEndian)
		{
			byte[] array = ReadBytes(4);
			Array.Reverse(array);
			return BitConverter.ToSingle(array, 0);
		}
		return base.ReadSingle();
	}

	public override ushort ReadUInt16()
	{
		if (isBigEndian)
		{
			byte[] array = ReadBytes(2);
			Array.Reverse(array);
			return BitConverter.ToUInt16(array, 0);
		}
		return base.ReadUInt16();
	}

	public override uint ReadUInt32()
	{
		if (!isBigEndian)
		{
			return base.ReadUInt32();
		}
		byte[] array = ReadBytes(4);
		Array.Reverse(array);
		return BitConverter.ToUInt32(array, 0);
	}

	public override ulong ReadUInt64()
	{
		if (!isBigEndian)
		{
			return base.ReadUInt64();
		}
		byte[] array = ReadBytes(8);
		Array.Reverse(array);
		return BitConverter.ToUInt64(array, 0);
	}
}
