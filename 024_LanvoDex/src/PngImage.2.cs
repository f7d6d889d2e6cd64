/*
 * Reads an image header from a path, byte array or stream, records its pixel size, bit depth and
 * color type, and then writes these as entries of a PDF image dictionary. The constructor builds
 * the PdfStream from the source and runs Parse once. Parse closes the source stream in its finally
 * block, so ReadInt, ReadChunkHeader, ReadChunkData and EnsureAvailable only work during that
 * call. The first four bytes choose between two layouts: one walked header by header, and one read
 * at fixed offsets. Save fills the dictionary only once and then drops the buffered data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Graphics;


internal sealed class PngImage : PdfImage
{
	private Stream sourceStream;

	/// <summary>
	/// Length of the current box as read from its header. It includes the 8 header bytes, so the
	/// body is chunkLength - 8.
	/// </summary>
	private int chunkLength;

	private byte[] imageData;

	/// <summary>
	/// Stays -1 unless the fixed-offset layout is parsed. Save writes ColorSpace and
	/// BitsPerComponent only when this is positive.
	/// </summary>
	private int colorType;

	private int pixelWidth;

	private int pixelHeight;

	private int bitDepth;

	private bool isSaved;

	private int chunkType;

	private int filterMethod;

	private List<PngChunkData> chunks;

	private bool isComplete;

	/// <summary>
	/// No decoded bitmap is kept. Callers only get the header values and the PDF stream.
	/// </summary>
	internal override Image Bitmap
	{
		get
		{
			return null;
		}
	}

	public override int Width
	{
		get
		{
			return pixelWidth;
		}
	}

	public override int Height
	{
		get
		{
			return pixelHeight;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			return PdfUnitConvertor.dze;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			return PdfUnitConvertor.ᜁ;
		}
	}

	public PngImage(string A_0)
		: this(File.ReadAllBytes(A_0))
	{
	}

	public PngImage(byte[] A_0)
		: this(new MemoryStream(A_0))
	{
	}

	public PngImage(Stream A_0)
	{
		// These defaults must be set before Parse, which may overwrite them.
		colorType = -1;
		bitDepth = 1;
		sourceStream = A_0;
		Stream = new PdfStream(PdfNumberReader.ᜀ(A_0));
		Parse();
	}

	/// <summary>
	/// Builds a big-endian value from byteCount bytes. For example, the bytes 00 00 01 02 give
	/// 1&lt;&lt;8 + 2 = 258.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int value = 0;
		int shift = byteCount - 1;
		while (shift >= 0)
		{
			value += sourceStream.ReadByte() << (shift << 3);
			shift--;
		}
		return value;
	}

	private void ReadChunkHeader()
	{
		chunkLength = ReadInt(4);
		chunkType = ReadInt(4);
		// A length of 1 means the real length follows in 8 bytes. The high 4 bytes must be zero,
		// and the low 4 bytes become the length.
		if (chunkLength == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException("Abbreviated tables PNG format not supported");
			}
			chunkLength = ReadInt(4);
			if (chunkLength == 0)
			{
				throw new ArgumentException("Unknown PNG tag: ");
			}
		}
		else if (chunkLength == 0)
		{
			throw new IOException("Corrupt PNG image");
		}
		// Anything shorter than 8 cannot hold its own header.
		if (chunkLength < 8)
		{
			throw new IOException("Corrupt PNG image");
		}
	}

	private void EnsureAvailable(int count)
	{
		// A non-seekable stream cannot report what remains, so for it only negative counts are
		// rejected.
		if (count < 0 || (sourceStream.CanSeek && count > sourceStream.Length - sourceStream.Position))
		{
			throw new IOException("Corrupt PNG image");
		}
	}

	private void Parse()
	{
		try
		{
			chunkLength = ReadInt(4);
			if (chunkLength == 12)
			{
				isComplete = true;
				chunkType = ReadInt(4);
				if (1783636000 != chunkType)
				{
					throw new IOException("Corrupt PNG image");
				}
				if (218793738 != ReadInt(4))
				{
					throw new IOException("Corrupt PNG image");
				}
				ReadChunkHeader();
				if (1718909296 != chunkType)
				{
					throw new IOException("Corrupt PNG image");
				}
				// The body length, with the header excluded, is passed along before the next
				// header is read.
				FlateCompressor.ᜀ(sourceStream, (long)(chunkLength - 8));
				ReadChunkHeader();
				// Boxes are passed over until the expected type appears. Meeting the other checked
				// type first is treated as corrupt.
				while (1785737832 != chunkType)
				{
					if (chunkType == 1785737827)
					{
						throw new IOException("Corrupt PNG image");
					}
					FlateCompressor.ᜀ(sourceStream, (long)(chunkLength - 8));
					ReadChunkHeader();
				}
				ReadChunkHeader();
				if (1768449138 != chunkType)
				{
					throw new IOException("Corrupt PNG image");
				}
				// Height is stored before width, matching the field order in this box.
				pixelHeight = ReadInt(4);
				pixelWidth = ReadInt(4);
				filterMethod = ReadInt(2);
				bitDepth = -1;
				bitDepth = ReadInt(1);
				FlateCompressor.ᜀ(sourceStream, 3L);
				ReadChunkHeader();
				// Only one of two paths runs. Either this box's body is buffered whole into
				// imageData, or a run of the other box type is collected into chunks.
				if (chunkType == 1651532643)
				{
					EnsureAvailable(chunkLength - 8);
					imageData = new byte[chunkLength - 8];
					sourceStream.Read(imageData, 0, chunkLength - 8);
				}
				else
				{
					while (chunkType == 1668246642)
					{
						if (chunks == null)
						{
							chunks = new List<PngChunkData>();
						}
						chunks.Add(ReadChunkData());
						try
						{
							ReadChunkHeader();
						}
						catch (Exception)
						{
						}
					}
				}
			}
			else
			{
				if (chunkLength != -11534511)
				{
					throw new IOException("Corrupt PNG image");
				}
				FlateCompressor.ᜀ(sourceStream, 4L);
				int xSize = ReadInt(4);
				int ySize = ReadInt(4);
				int xOffset = ReadInt(4);
				int yOffset = ReadInt(4);
				FlateCompressor.ᜀ(sourceStream, 16L);
				colorType = ReadInt(2);
				bitDepth = 8;
				// The size is the extent minus the offset. For example, xSize 800 and xOffset 100
				// give a width of 700.
				pixelHeight = ySize - yOffset;
				pixelWidth = xSize - xOffset;
			}
		}
		finally
		{
			// The stream is closed and cleared here even on failure, so later calls to
			// ReleaseResources find it already null.
			if (sourceStream != null)
			{
				try
				{
					sourceStream.Close();
				}
				catch
				{
				}
				sourceStream = null;
			}
		}
	}

	private PngChunkData ReadChunkData()
	{
		// Starts at 8 to count the header that has already been consumed.
		int consumed = 8;
		PngChunkData chunkData = new PngChunkData();
		for (int count = 0; count < 3; count++)
		{
			chunkData.Add(ReadInt(1));
			consumed++;
		}
		int? first = chunkData.GetFirst();
		// The fourth entry is a 4-byte value only when the first byte is 1. Otherwise 0 is added,
		// so the list always holds four entries.
		if (first == 1)
		{
			chunkData.Add(ReadInt(4));
			consumed += 4;
		}
		else
		{
			chunkData.Add(0);
		}
		// Whatever is left is kept as raw bytes. For example, chunkLength 20 with a first byte of
		// 0 leaves 20 - 11 = 9 bytes.
		if (chunkLength - consumed > 0)
		{
			EnsureAvailable(chunkLength - consumed);
			byte[] rest = new byte[chunkLength - consumed];
			sourceStream.Read(rest, 0, chunkLength - consumed);
			chunkData.SetData(rest);
		}
		return chunkData;
	}

	private int GetFilterMethod()
	{
		return filterMethod;
	}

	private byte[] GetImageData()
	{
		return imageData;
	}

	private List<PngChunkData> GetChunks()
	{
		return chunks;
	}

	private bool IsComplete()
	{
		return isComplete;
	}

	private void ReleaseResources()
	{
		if (sourceStream != null)
		{
			sourceStream.Dispose();
			sourceStream = null;
		}
		if (imageData != null)
		{
			imageData = null;
		}
		if (chunks != null)
		{
			chunks.Clear();
			chunks = null;
		}
	}

	internal override void Save()
	{
		// Repeated calls return here, so the dictionary entries are written only once.
		if (isSaved)
		{
			return;
		}
		((PdfDictionary)Stream).ᜀ("Type", new PdfName("XObject"));
		((PdfDictionary)Stream).ᜀ("Subtype", new PdfName("Image"));
		((PdfDictionary)Stream).ᜀ("Width", new PdfNumber(Width));
		((PdfDictionary)Stream).ᜀ("Height", new PdfNumber(Height));
		((PdfDictionary)Stream).ᜀ("Filter", new PdfName("DCTDecode"));
		if (colorType > 0)
		{
			switch (colorType)
			{
			case 1:
				((PdfDictionary)Stream).ᜀ("ColorSpace", new PdfName("DeviceGray"));
				break;
			case 3:
				((PdfDictionary)Stream).ᜀ("ColorSpace", new PdfName(""));
				break;
			default:
				((PdfDictionary)Stream).ᜀ("ColorSpace", new PdfName(""));
				break;
			}
			((PdfDictionary)Stream).ᜀ("BitsPerComponent", new PdfNumber(bitDepth));
		}
		isSaved = true;
		// isSaved is set before resources are released, so a later Save cannot reach the cleared
		// state.
		Stream.ᜀ(false);
		ReleaseResources();
	}

	internal override void Save(int A_0)
	{
		// The argument is ignored, and this behaves the same as Save().
		Save();
	}

	/// <summary>
	/// Header bytes are kept as nullable ints, with the body bytes stored alongside. Each getter
	/// returns null when the list is too short to hold that position.
	/// </summary>
	internal class PngChunkData : List<int?>
	{
		private byte[] rawBytes;

		public int? GetFirst()
		{
			if (Count <= 0)
			{
				return null;
			}
			return base[0];
		}

		public int? GetSecond()
		{
			if (Count <= 1)
			{
				return null;
			}
			return base[1];
		}

		public int? GetThird()
		{
			if (Count <= 2)
			{
				return null;
			}
			return base[2];
		}

		public int? GetFourth()
		{
			if (Count <= 3)
			{
				return null;
			}
			return base[3];
		}

		public byte[] GetData()
		{
			return rawBytes;
		}

		internal void SetData(byte[] A_0)
		{
			rawBytes = A_0;
		}
	}
}
