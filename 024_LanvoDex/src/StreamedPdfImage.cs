/*
 * Reads an image header from a stream to learn pixel size, component count and bit depth, and
 * writes matching entries onto an ImageStreamReader when saved. The constructor hands the reader
 * StreamHelper.ReadAll(stream). ReadHeader then parses the source stream and closes it in a
 * finally block. Save writes its entries once, and Release then drops any parsed header data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Represents an image in PDF format.
/// </summary>
internal sealed partial class StreamedPdfImage : PdfImage
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.Image Thumbnail()
	{
		return null;
	}

    [System.Runtime.CompilerServices.SpecialName]
    public override int PixelWidth()
    {
        return pixelWidth;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int PixelHeight()
    {
        return pixelHeight;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override float ImageUnitScaleX()
    {
        return PdfUnitConvertor.HorizontalScale;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override float ImageUnitScaleY()
    {
        return PdfUnitConvertor.VerticalScale;
    }
	/// <summary>
	/// Initializes a new instance of the <see cref="StreamedPdfImage"/> class.
	/// </summary>
	/// <param name="filePath">The file path to the image.</param>
	public StreamedPdfImage(string filePath)
		: this(System.IO.File.ReadAllBytes(filePath))
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="StreamedPdfImage"/> class.
	/// </summary>
	/// <param name="bytes">The image as byte array.</param>
	public StreamedPdfImage(byte[] bytes) : this(new System.IO.MemoryStream(bytes))
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="StreamedPdfImage"/> class.
	/// </summary>
	/// <param name="stream">The image as stream.</param>
	public StreamedPdfImage(Stream stream)
	{
		// ReadHeader may overwrite these values. The -1 marks the component count as unknown,
		// which Save tests with colorComponents > 0.
		colorComponents = -1;
		bitsPerComponent = 1;
		this.source = stream;
		this.Stream = new ImageStreamReader(StreamHelper.ReadAll(stream));
		ReadHeader();
	}

	/// <summary>
	/// Reads byteCount bytes as a big-endian integer, so bytes 00 00 01 02 give 258. With four
	/// bytes, a first byte of 0x80 or more lands in the sign bit and the result is negative.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int i = 0;
		for (int j = byteCount - 1; j >= 0; j--)
		{
			i += this.source.ReadByte() << j * 8;
		}

		return i;
	}

	/// <summary>
	/// Reads a 4-byte length and a 4-byte type. When the length is 1, the next 4 bytes must be zero
	/// and the 4 after them become the length.
	/// </summary>
	private void ReadBoxHeader()
	{
		this.boxLength = this.ReadInt(4);
		this.boxType = this.ReadInt(4);
		if (this.boxLength == 1)
		{
			if (this.ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xe\x0\x11\x18\x25\x11\x6\x3\x16\x7\x8\x25\xd\x8\x16\x6", 14));
			}

			this.boxLength = this.ReadInt(4);
			if (this.boxLength == 0)
			{
				throw new ArgumentException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xd\x6\x1d\x1b\x1b\x25\x17\xe\x23\x13\x17\x17", 14));
			}
		}
		else if (this.boxLength == 0)
		{
			throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xc\x18\x16\x11\x17\x8\x5\x4\x25\x6\x6\x25\xc\xb\x17\x1b", 14));
		}

		// The length counts the 8 header bytes already read, and callers skip or read boxLength -
		// 8. Shorter lengths, including negative ones from ReadInt, are therefore rejected.
		if (this.boxLength < 8)
		{
			throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xc\x18\x16\x11\x17\x8\x5\x4\x25\x6\x6\x25\xc\xb\x17\x1b", 14));
		}
	}

	private byte[] ReadBoxBytes(int length)
	{
		// The upper bound against the remaining bytes is checked only on seekable streams.
		if (length < 0 || (this.source.CanSeek && length > this.source.Length - this.source.Position))
		{
			throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xc\x18\x16\x11\x17\x8\x5\x4\x25\x6\x6\x25\xc\xb\x17\x1b", 11));
		}

		var data = new byte[length];
		this.source.Read(data, 0, length);
		return data;
	}

	/// <summary>
	/// The first 4 bytes pick the layout. A value of 12 leads to a chain of typed boxes, one fixed
	/// value leads to fixed offsets, and anything else throws IOException.
	/// </summary>
	private void ReadHeader()
	{
		try
		{
			this.boxLength = this.ReadInt(4);
			if (this.boxLength == 12)
			{
				this.isJp2 = true;
				this.boxType = this.ReadInt(4);
				if (1783636000 != this.boxType)
				{
					throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xc\x18\x16\x11\x17\x8\x5\x4\x25\x6\x6\x25\xc\xb\x17\x1b", 11));
				}

				if (218793738 != this.ReadInt(4))
				{
					throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xe\x0\x11\x18\x25\x11\x6\x3\x16\x7\x8\x25\xd\x8\x16\x6", 11));
				}

				// After two fixed-value checks, the next box must have the expected type, and its
				// body is skipped. Later boxes are skipped until the wanted type appears, and
				// meeting one other type first throws.
				this.ReadBoxHeader();
				if (1718909296 != this.boxType)
				{
					throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xc\x18\x16\x11\x17\x8\x5\x4\x25\x6\x6\x25\xc\xb\x17\x1b", 11));
				}

				StreamUtils.Skip(this.source, this.boxLength - 8);
				this.ReadBoxHeader();
				while (1785737832 != this.boxType)
				{
					if (this.boxType == 1785737827)
					{
						throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xe\x0\x11\x18\x25\x11\x6\x3\x16\x7\x8\x25\xd\x8\x16\x6", 11));
					}

					StreamUtils.Skip(this.source, this.boxLength - 8);
					this.ReadBoxHeader();
				}

				// The matched box's body was not skipped, so this header is read from inside that
				// body.
				this.ReadBoxHeader();
				if (1768449138 != this.boxType)
				{
					throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xc\x18\x16\x11\x17\x8\x5\x4\x25\x6\x6\x25\xc\xb\x17\x1b", 11));
				}

				// Height is stored before width. After them come a 2-byte component count, a
				// 1-byte bit depth and 3 skipped bytes.
				pixelHeight = ReadInt(4);
				pixelWidth = ReadInt(4);
				this.componentCount = this.ReadInt(2);
				this.bitsPerComponent = this.ReadInt(1);
				StreamUtils.Skip(this.source, 3);
				this.ReadBoxHeader();
				// The next box either supplies raw bytes kept as bitsPerComponentData or starts a
				// run of same-typed boxes, each parsed by ReadColourSpec. A failure while reading
				// a header inside that run is swallowed.
				if (this.boxType == 1651532643)
				{
					this.bitsPerComponentData = this.ReadBoxBytes(this.boxLength - 8);
				}
				else if (this.boxType == 1668246642)
				{
					do
					{
						if (this.colourSpecs == null)
						{
							this.colourSpecs = new System.Collections.Generic.List<StreamedPdfImage.ValueList>();
						}

						this.colourSpecs.Add(ReadColourSpec());
						try
						{
							this.ReadBoxHeader();
						}
						catch (Exception)
						{
						}
					}
					while (this.boxType == 1668246642);
				}
			}
			else if (this.boxLength == -11534511)
			{
				// The sizes are differences of the four values: a=640, b=480, c=0 and d=0 give
				// width 640 and height 480. Bit depth is fixed at 8.
				StreamUtils.Skip(this.source, 4);
				int a = this.ReadInt(4);
				int b = this.ReadInt(4);
				int c = this.ReadInt(4);
				int d = this.ReadInt(4);
				StreamUtils.Skip(this.source, 16);
				this.colorComponents = this.ReadInt(2);
				this.bitsPerComponent = 8;
				this.pixelHeight = b - d;
				this.pixelWidth = a - c;
			}
			else
			{
				throw new IOException(PdfNamedAction.Decrypt("\x12\x11\x18\x4\xe\x0\x11\x18\x25\x11\x6\x3\x16\x7\x8\x25\xd\x8\x16\x6", 11));
			}
		}
		finally
		{
			// Runs on success or failure and ignores errors from Close, so source is null once the
			// constructor returns.
			if (this.source != null)
			{
				try
				{
					this.source.Close();
				}
				catch
				{
				}

				this.source = null;
			}
		}
	}

	private ValueList ReadColourSpec()
	{
		// a counts the bytes consumed from this box, starting with its 8 header bytes.
		var a = 8;
		var b = new ValueList();
		var c = 0;
		while (c < 3)
		{
			b.Add(this.ReadInt(1));
			a += 1;
			c += 1;
		}

		// A first value of 1 adds a 4-byte value and any other first value adds 0, so the list
		// always holds four entries.
		if (b.FirstValue() == 1)
		{
			b.Add(ReadInt(4));
			a += 4;
		}
		else
		{
			b.Add(0);
		}

		// boxLength 20 with a first byte of 2 gives a = 11, which leaves 9 payload bytes.
		// boxLength 15 with a first byte of 1 gives a = 15 and leaves none.
		if (this.boxLength - a > 0)
		{
			var e = this.ReadBoxBytes(this.boxLength - a);
			b.SetPayload(e);
		}

		return b;
	}

	private int GetComponentCount()
	{
		return this.componentCount;
	}

	private byte[] GetBitsPerComponentData()
	{
		return bitsPerComponentData;
	}

	private List<ValueList> GetColourSpecs()
	{
		return this.colourSpecs;
	}

	private bool IsJp2()
	{
		return this.isJp2;
	}

	private void Release()
	{
		if (this.source != null)
		{
			this.source.Dispose();
			this.source = null;
		}

		if (this.colourSpecs != null)
		{
			this.colourSpecs.Clear();
			this.colourSpecs = null;
		}

		if (this.bitsPerComponentData != null)
		{
			this.bitsPerComponentData = null;
		}
	}

	internal override void Save()
	{
		// isSaved makes the property writes and Release happen only once.
		if (isSaved)
		{
			return;
		}

		// The keys come from the decode helper. The values are the names FlateDecode, DCTDecode
		// and DeviceRGB, plus integer Width and Height.
		Stream.SetProperty(PdfNamedAction.Decrypt("\x19\x11\x14\x10", 6), new NameObject("FlateDecode"));
		Stream.SetProperty(PdfNamedAction.Decrypt("\x16\x12\x2\x13\x18\x14", 6), new NameObject("DCTDecode"));
		Stream.SetProperty(PdfNamedAction.Decrypt("\x18\x4\x13\x2", 6), new IntegerObject(this.Width));
		Stream.SetProperty(PdfNamedAction.Decrypt("\x2\xe\x0\x13\x12\x8", 6), new IntegerObject(this.Height));
		Stream.SetProperty(PdfNamedAction.Decrypt("\x13\x10\x1b\x15\x1a\x11\x1b\x19\x10\x14\x18\xc", 6), new NameObject("DeviceRGB"));
		// ReadHeader sets colorComponents only in its fixed-offset branch. A count of 1 writes a
		// FlateDecode name, other positive counts share one name, and bitsPerComponent is written
		// for any positive count.
		if (colorComponents > 0)
		{
			switch (colorComponents)
			{
				case 1:
					Stream.SetProperty(PdfNamedAction.Decrypt("\x1b\x11\x17\x1a\x6\x11\x14\x4", 6), new NameObject("FlateDecode"));
					break;
				case 3:
					Stream.SetProperty(PdfNamedAction.Decrypt("\x1b\x11\x17\x1a\x6\x11\x14\x4", 6), new NameObject(PdfNamedAction.Decrypt("", 6)));
					break;
				default:
					Stream.SetProperty(PdfNamedAction.Decrypt("\x1b\x11\x17\x1a\x6\x11\x14\x4", 6), new NameObject(PdfNamedAction.Decrypt("", 6)));
					break;
			}

			Stream.SetProperty(PdfNamedAction.Decrypt("\xa\xc\x15\x1d\x11\x11\x1b\x15\x3\x11\x18", 6), new IntegerObject(this.bitsPerComponent));
		}

		isSaved = true;
		// Release afterwards disposes any remaining source and drops colourSpecs and
		// bitsPerComponentData.
		this.Stream.SetCompressed(false);
		Release();
	}

	internal override void Save(int A_0)
	{
		Save();
	}

	internal partial class ValueList : List<int?>
	{
		/// <summary>
		/// Each positional accessor returns null instead of throwing when the list is too short.
		/// </summary>
		public int? FirstValue()
		{
			if (Count <= 0)
			{
				return null;
			}

			return this[0];
		}

		public int? SecondValue()
		{
			if (Count <= 1)
			{
				return null;
			}

			return this[1];
		}

		public int? ThirdValue()
		{
			if (Count <= 2)
			{
				return null;
			}

			return this[2];
		}

		public int? FourthValue()
		{
			if (Count <= 3)
			{
				return null;
			}

			return this[3];
		}

		public byte[] Payload()
		{
			return this.payload;
		}

		internal void SetPayload(byte[] data)
		{
			this.payload = data;
		}
	}
}
