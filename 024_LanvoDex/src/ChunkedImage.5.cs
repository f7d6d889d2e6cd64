/*
 * Parses an image header from a stream during construction and, on the first Save, writes name and
 * integer entries, including Width and Height, into Stream. ReadHeader branches on the first four
 * bytes. CodestreamStart selects fixed-position fields; SignatureBoxLength selects a walk over
 * length-and-type boxes through ReadBoxHeader, up to HeaderBox and its ImageHeaderBox, with
 * optional BitsPerComponentBox or ColourSpecificationBox content after it. ReadHeader closes and
 * nulls vct in its finally block, so the readers work only during construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class ChunkedImage : PdfImage
{
	/// <summary>
	/// These are compared with big-endian values from ReadInt(4); CodestreamStart is negative
	/// because a first byte of 128 or more lands in the int's sign bit.
	/// </summary>
	private const int SignatureBoxLength = 12;
	private const int CodestreamStart = -11534511;
	private const int SignatureBox = 1783636000;
	private const int SignatureContent = 218793738;
	private const int FileTypeBox = 1718909296;
	private const int HeaderBox = 1785737832;
	private const int CodestreamBox = 1785737827;
	private const int ImageHeaderBox = 1768449138;
	private const int BitsPerComponentBox = 1651532643;
	private const int ColourSpecificationBox = 1668246642;

	internal override Image NativeImage
	{
		get
		{
			return null;
		}
	}

	public override int PixelHeight
	{
		get
		{
			return (int) vdb;
		}
	}

	public override int PixelWidth
	{
		get
		{
			return (int) vdc;
		}
	}

	public override float ResolutionX
	{
		get
		{
			return PdfUnitConvertor.cnz;
		}
	}

	public override float ResolutionY
	{
		get
		{
			return PdfUnitConvertor.coa;
		}
	}

	public ChunkedImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public ChunkedImage(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	public ChunkedImage(Stream stream)
	{
		// vda -1 and vdd 1 remain unless ReadHeader replaces them; the box path never sets vda, so
		// Save then writes only its first five entries.
		vda = -1;
		vdd = 1;
		vct = stream;
		Stream = new DataStreamReader(StreamUtility.pqv(stream));
		ReadHeader();
	}

	private int ReadInt(int byteCount)
	{
		int value = 0;
		for (int shift = byteCount - 1; shift >= 0; shift--)
		{
			value += vct.ReadByte() << (shift << 3);
		}
		return value;
	}

	/// <summary>
	/// vcu gets the box length and vcv the type. A length of 1 means an eight-byte length follows,
	/// accepted only when its high four bytes are zero, so vcu becomes the low four; a length of 0
	/// is rejected.
	/// </summary>
	private void ReadBoxHeader()
	{
		int num = 2;
		vcu = ReadInt(4);
		vcv = ReadInt(4);
		if (vcu == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.b(string.Empty, num));
			}
			vcu = ReadInt(4);
			if (vcu == 0)
			{
				throw new ArgumentException(PdfNamedAction.b(string.Empty, num));
			}
		}
		else if (vcu == 0)
		{
			throw new IOException(PdfNamedAction.b(string.Empty, num));
		}
	}

	private void ReadHeader()
	{
		int num = 15;
		try
		{
			vcu = ReadInt(4);
			if (vcu != SignatureBoxLength)
			{
				if (vcu != CodestreamStart)
				{
					throw new IOException(PdfNamedAction.b(string.Empty, num));
				}
				StreamHelper.altm(vct, 4);
				int xSize = ReadInt(4);
				int ySize = ReadInt(4);
				int xOffset = ReadInt(4);
				int yOffset = ReadInt(4);
				StreamHelper.altm(vct, 16);
				vda = ReadInt(2);
				vdd = 8;
				// Both sizes are extents minus offsets, e.g. xSize 640 with xOffset 40 gives vdb
				// 600; vdd is fixed at 8, and vda takes a two-byte value that Save switches on.
				vdc = ySize - yOffset;
				vdb = xSize - xOffset;
				return;
			}

			vcy = true;
			vcv = ReadInt(4);
			if (vcv != SignatureBox)
			{
				throw new IOException(PdfNamedAction.b(string.Empty, num));
			}
			if (ReadInt(4) != SignatureContent)
			{
				throw new IOException(PdfNamedAction.b(string.Empty, num));
			}

			ReadBoxHeader();
			if (vcv != FileTypeBox)
			{
				throw new IOException(PdfNamedAction.b(string.Empty, num));
			}
			// The box length includes its header, so vcu - 8 is passed for the bytes left after
			// the basic eight-byte header.
			StreamHelper.altm(vct, vcu - 8);
			ReadBoxHeader();

			while (vcv != HeaderBox)
			{
				if (vcv == CodestreamBox)
				{
					throw new IOException(PdfNamedAction.b(string.Empty, num));
				}
				StreamHelper.altm(vct, vcu - 8);
				ReadBoxHeader();
			}

			ReadBoxHeader();
			if (vcv != ImageHeaderBox)
			{
				throw new IOException(PdfNamedAction.b(string.Empty, num));
			}
			vdc = ReadInt(4);
			vdb = ReadInt(4);
			vcw = ReadInt(2);
			vdd = -1;
			vdd = ReadInt(1);
			StreamHelper.altm(vct, 3);
			ReadBoxHeader();

			// Only the box after the ImageHeaderBox fields is checked: BitsPerComponentBox content
			// is kept whole in vcz, while ColourSpecificationBox starts a loop that collects one
			// IntegerRow per consecutive box of that type.
			if (vcv == BitsPerComponentBox)
			{
				vcz = ReadBoxContent(vcu - 8);
			}
			else if (vcv == ColourSpecificationBox)
			{
				do
				{
					if (vcx == null)
					{
						vcx = new List<IntegerRow>();
					}
					vcx.Add(ReadColourSpecification());
					// A failed header read is ignored; vcv is assigned before ReadBoxHeader's
					// length checks throw, so the loop test still sees the newly read type.
					try
					{
						ReadBoxHeader();
					}
					catch (Exception)
					{
					}
				}
				while (vcv == ColourSpecificationBox);
			}
		}
		finally
		{
			if (vct != null)
			{
				try
				{
					vct.Close();
				}
				catch
				{
				}
				vct = null;
			}
		}
	}

	private IntegerRow ReadColourSpecification()
	{
		// consumed starts at 8 for the box header. The row always gets four entries; the fourth is
		// a four-byte value only when the first byte is 1, else 0. E.g. vcu 100 with first byte 2
		// leaves 89 bytes for SetData.
		int consumed = 8;
		IntegerRow row = new IntegerRow();
		for (int index = 0; index < 3; index++)
		{
			row.Add(ReadInt(1));
			consumed++;
		}
		int? method = row.FirstValue();
		if (method == 1)
		{
			row.Add(ReadInt(4));
			consumed += 4;
		}
		else
		{
			row.Add(0);
		}
		if (vcu - consumed > 0)
		{
			byte[] data = ReadBoxContent(vcu - consumed);
			row.SetData(data);
		}
		return row;
	}

	private byte[] ReadBoxContent(int length)
	{
		if (length < 0 || (vct.CanSeek && length > vct.Length - vct.Position))
		{
			throw new IOException("Invalid box length.");
		}
		byte[] data = new byte[length];
		vct.Read(data, 0, length);
		return data;
	}

	private int GetComponentCount()
	{
		return vcw;
	}

	private byte[] GetBitsPerComponent()
	{
		return vcz;
	}

	private List<IntegerRow> GetColourSpecifications()
	{
		return vcx;
	}

	private bool IsJp2File()
	{
		return vcy;
	}

	private void ReleaseResources()
	{
		if (vct != null)
		{
			vct.Dispose();
			vct = null;
		}
		if (vcz != null)
		{
			vcz = null;
		}
		if (vcx != null)
		{
			vcx.Clear();
			vcx = null;
		}
	}

	internal override void Save()
	{
		int num = 2;
		// vde makes Save write its entries once; Save(int) ignores its index and calls this.
		if (vde)
		{
			return;
		}
		Stream.jww(PdfNamedAction.b(string.Empty, num), new NameToken(PdfNamedAction.b(string.Empty, num)));
		Stream.jww(PdfNamedAction.b(string.Empty, num), new NameToken(PdfNamedAction.b(string.Empty, num)));
		Stream.jww(PdfNamedAction.b(string.Empty, num), new IntegerToken(Width));
		Stream.jww(PdfNamedAction.b(string.Empty, num), new IntegerToken(Height));
		Stream.jww(PdfNamedAction.b(string.Empty, num), new NameToken(PdfNamedAction.b(string.Empty, num)));
		// vda picks one of three names for 1, 3 or any other positive value, followed by vdd as an
		// integer.
		if (vda > 0)
		{
			switch (vda)
			{
			case 1:
				Stream.jww(PdfNamedAction.b(string.Empty, num), new NameToken(PdfNamedAction.b(string.Empty, num)));
				break;
			case 3:
				Stream.jww(PdfNamedAction.b(string.Empty, num), new NameToken(PdfNamedAction.b(string.Empty, num)));
				break;
			default:
				Stream.jww(PdfNamedAction.b(string.Empty, num), new NameToken(PdfNamedAction.b(string.Empty, num)));
				break;
			}
			Stream.jww(PdfNamedAction.b(string.Empty, num), new IntegerToken(vdd));
		}
		vde = true;
		Stream.stj(false);
		ReleaseResources();
	}

	internal override void Save(int index)
	{
		Save();
	}

	internal partial class IntegerRow : List<int?>
	{
		public int? FirstValue()
		{
			if (Count <= 0)
			{
				return null;
			}
			return base[0];
		}

		public int? SecondValue()
		{
			if (Count <= 1)
			{
				return null;
			}
			return base[1];
		}

		public int? ThirdValue()
		{
			if (Count <= 2)
			{
				return null;
			}
			return base[2];
		}

		public int? FourthValue()
		{
			if (Count <= 3)
			{
				return null;
			}
			return base[3];
		}

		public byte[] GetData()
		{
			return vdn;
		}

		internal void SetData(byte[] data)
		{
			vdn = data;
		}
	}
}
