/*
 * Reads image dimensions and sample depth from a byte stream and writes them, with the stream
 * bytes, as an XObject image dictionary. The constructor builds a PdfStream from the source, then
 * ReadHeader parses a big-endian header through ReadInt, ReadBoxHeader, ReadEntry and ReadBoxData
 * and closes the source when done. Two layouts are accepted, told apart by the first four bytes,
 * and anything else raises IOException. Save writes the dictionary once, guarded by isSaved, then
 * drops the parsed buffers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Graphics;

internal sealed partial class PngImage : PdfImage
{
	internal override Image GetImage()
	{
		return default(Image);
	}

	public override int Height
	{
		get
		{
			return (int)this.pixelHeight;
		}
	}

	public override int Width
	{
		get
		{
			return (int)this.pixelWidth;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			return (float)PdfUnitConvertor.cng;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			return (float)PdfUnitConvertor.cni;
		}
	}

	public PngImage(string A_0)
		: this(File.ReadAllBytes(A_0))
	{
	}

	public PngImage(byte[] A_0)
		: this((Stream)new MemoryStream(A_0))
	{
	}

	public PngImage(Stream A_0)
	{
		// dataOffset stays -1 unless the second header layout sets it, so Save writes no
		// color-space, mask or depth entries for the first layout.
		this.dataOffset = -1;
		this.bitsPerSample = 1;
		this.sourceStream = A_0;
		this.Stream = new PdfStream(ContentTextUtil.CopyToMemoryStream(A_0));
		// ReadHeader closes and clears sourceStream in its finally block, so the PdfStream has to
		// be built from the source before this call.
		this.ReadHeader();
	}

	private int ReadInt(int A_0)
	{
		// Assembles A_0 bytes big-endian: for A_0 = 4 and bytes 00 00 01 02 the shifts are 24, 16,
		// 8 and 0, giving 258.
		int num = 0;
		for (int num2 = A_0 - 1; num2 >= 0; num2--)
		{
			num += this.sourceStream.ReadByte() << (num2 << 3);
		}
		return num;
	}

	private void ReadBoxHeader()
	{
		this.chunkLength = this.ReadInt(4);
		this.chunkType = this.ReadInt(4);
		// A length of 1 means the real length follows in 8 bytes, of which only the low 4 are kept
		// and the high 4 must be zero; a length of 0 is rejected either way.
		if (this.chunkLength == 1)
		{
			if (this.ReadInt(4) != 0)
			{
				throw new IOException();
			}
			this.chunkLength = this.ReadInt(4);
			if (this.chunkLength == 0)
			{
				throw new ArgumentException();
			}
		}
		else if (this.chunkLength == 0)
		{
			throw new IOException();
		}
	}

	private void ReadHeader()
	{
		try
		{
			this.chunkLength = this.ReadInt(4);
			if (this.chunkLength == 12)
			{
				// A first length of 12 selects the box layout; each box is matched against fixed
				// type constants, and skipping chunkLength - 8 steps over a body whose length
				// counts its 8 header bytes.
				this.isComplete = true;
				this.chunkType = this.ReadInt(4);
				if (1783636000 != this.chunkType)
				{
					throw new IOException();
				}
				if (218793738 != this.ReadInt(4))
				{
					throw new IOException();
				}
				this.ReadBoxHeader();
				if (1718909296 != this.chunkType)
				{
					throw new IOException();
				}
				BitHelper.SkipBytes(this.sourceStream, this.chunkLength - 8);
				this.ReadBoxHeader();
				// Boxes are skipped until the expected type arrives, and meeting the other listed
				// type first is treated as a malformed file.
				while (1785737832 != this.chunkType)
				{
					if (this.chunkType == 1785737827)
					{
						throw new IOException();
					}
					BitHelper.SkipBytes(this.sourceStream, this.chunkLength - 8);
					this.ReadBoxHeader();
				}
				this.ReadBoxHeader();
				if (1768449138 != this.chunkType)
				{
					throw new IOException();
				}
				// Width, height, a 2-byte field kept as pixelInfo and a 1-byte sample depth are
				// read in that order, then 3 trailing bytes are skipped.
				this.pixelWidth = this.ReadInt(4);
				this.pixelHeight = this.ReadInt(4);
				this.pixelInfo = this.ReadInt(2);
				this.bitsPerSample = -1;
				this.bitsPerSample = this.ReadInt(1);
				BitHelper.SkipBytes(this.sourceStream, 3);
				this.ReadBoxHeader();
				if (this.chunkType == 1651532643)
				{
					this.rawData = this.ReadBoxData(this.chunkLength - 8);
				}
				else
				{
					// Consecutive boxes of this type become ChunkBuffer entries; the list is
					// created on the first one, so it stays null when none occur.
					while (this.chunkType == 1668246642)
					{
						if (this.entries == null)
						{
							this.entries = new List<ChunkBuffer>();
						}
						this.entries.Add(this.ReadEntry());
						try
						{
							this.ReadBoxHeader();
						}
						catch (Exception)
						{
						}
					}
				}
			}
			else if (this.chunkLength == -11534511)
			{
				BitHelper.SkipBytes(this.sourceStream, 4);
				int num2 = this.ReadInt(4);
				int num3 = this.ReadInt(4);
				int num4 = this.ReadInt(4);
				int num5 = this.ReadInt(4);
				BitHelper.SkipBytes(this.sourceStream, 16);
				this.dataOffset = this.ReadInt(2);
				this.bitsPerSample = 8;
				// The size comes from two coordinate pairs: with num2 = 100, num4 = 20, num3 = 60
				// and num5 = 10 the image is 50 wide and 80 high.
				this.pixelWidth = num3 - num5;
				this.pixelHeight = num2 - num4;
			}
			else
			{
				throw new IOException();
			}
		}
		finally
		{
			if (this.sourceStream != null)
			{
				try
				{
					this.sourceStream.Close();
				}
				catch
				{
				}
				this.sourceStream = null;
			}
		}
	}

	private ChunkBuffer ReadEntry()
	{
		// Starts at 8 to count the box header already read. An entry always holds four values, the
		// fourth being 0 when the first byte is not 1; for chunkLength 20 and a first byte of 0,
		// num reaches 11 and the other 9 bytes become the payload.
		int num = 8;
		ChunkBuffer chunkBuffer = new ChunkBuffer();
		for (int num2 = 0; num2 < 3; num2++)
		{
			chunkBuffer.Add(this.ReadInt(1));
			num++;
		}
		int? num3 = chunkBuffer.FirstValue();
		if (num3 == 1)
		{
			chunkBuffer.Add(this.ReadInt(4));
			num += 4;
		}
		else
		{
			chunkBuffer.Add(0);
		}
		if (this.chunkLength - num > 0)
		{
			byte[] array = this.ReadBoxData(this.chunkLength - num);
			chunkBuffer.SetData(array);
		}
		return chunkBuffer;
	}

	private byte[] ReadBoxData(int A_0)
	{
		// A negative length, or on a seekable stream one longer than the bytes left, raises
		// IOException before any buffer is allocated.
		if (A_0 < 0 || (this.sourceStream.CanSeek && A_0 > this.sourceStream.Length - this.sourceStream.Position))
		{
			throw new IOException();
		}
		byte[] array = new byte[A_0];
		this.sourceStream.Read(array, 0, A_0);
		return array;
	}

	private int GetPixelInfo()
	{
		return (int)this.pixelInfo;
	}

	private byte[] GetRawData()
	{
		return this.rawData;
	}

	private List<ChunkBuffer> GetEntries()
	{
		return this.entries;
	}

	private bool IsComplete()
	{
		return this.isComplete;
	}

	private void ReleaseResources()
	{
		if (this.sourceStream != null)
		{
			this.sourceStream.Dispose();
			this.sourceStream = null;
		}
		if (this.rawData != null)
		{
			this.rawData = null;
		}
		if (this.entries != null)
		{
			this.entries.Clear();
			this.entries = null;
		}
	}

	internal override void Save()
	{
		// Later calls return at once, since the first call marks the image saved and releases the
		// parsed data.
		if (this.isSaved)
		{
			return;
		}
		this.Stream.jrl("/Filter", new PdfName("/FlateDecode"));
		this.Stream.jrl("/Filter", new PdfName("/FlateDecode"));
		this.Stream.jrl("/Width", new PdfNumber(Width));
		this.Stream.jrl("/Height", new PdfNumber(Height));
		this.Stream.jrl("/Type", new PdfName("/XObject"));
		if (this.dataOffset > 0)
		{
			switch (this.dataOffset)
			{
			case 1:
				this.Stream.jrl("/SMask", new PdfName("null"));
				break;
			case 3:
				this.Stream.jrl("/ColorSpace", new PdfName("/DeviceRGB"));
				break;
			default:
				this.Stream.jrl("/SMask", new PdfName("1"));
				break;
			}
			this.Stream.jrl("/BitsPerComponent", new PdfNumber(this.bitsPerSample));
		}
		this.isSaved = true;
		this.Stream.soh(false);
		this.ReleaseResources();
	}

	internal override void Save(int A_0)
	{
		this.Save();
	}

	internal partial class ChunkBuffer : List<int?>
	{
		/// <summary>
		/// Each positional accessor returns null when the list is too short to hold that position.
		/// </summary>
		public int? FirstValue()
		{
			if (base.Count <= 0)
			{
				return null;
			}
			return base[0];
		}

		public int? SecondValue()
		{
			if (base.Count <= 1)
			{
				return null;
			}
			return base[1];
		}

		public int? ThirdValue()
		{
			if (base.Count <= 2)
			{
				return null;
			}
			return base[2];
		}

		public int? FourthValue()
		{
			if (base.Count <= 3)
			{
				return null;
			}
			return base[3];
		}

		public byte[] GetData()
		{
			return this.payload;
		}

		internal void SetData(byte[] A_0)
		{
			this.payload = A_0;
		}
	}
}
