/*
 * Reads the header of an image stored either as a raw codestream or as length-and-type boxes,
 * keeping its size, component and colour data, and wraps the image bytes as a PDF stream. Every
 * constructor ends in the Stream one, which sets defaults, builds Stream and calls Parse. Save
 * then writes the dictionary entries once and releases the parsed data.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class EncodedImage : PdfImage
{
	/// <summary>
	/// A first value equal to this selects the boxed format, and any other first value must be
	/// RawCodestreamMarker.
	/// </summary>
	private const int SignatureBoxLength = 12;

	/// <summary>
	/// ReadInt sums into a signed int, so a first byte of 0x80 or more gives a negative value.
	/// </summary>
	private const int RawCodestreamMarker = -11534511;

	private const int SignatureBoxType = 1783636000;

	private const int SignatureContent = 218793738;

	private const int FileTypeBoxType = 1718909296;

	private const int HeaderBoxType = 1785737832;

	private const int CodestreamBoxType = 1785737827;

	private const int ImageHeaderBoxType = 1768449138;

	private const int BitsPerComponentBoxType = 1651532643;

	private const int ColourSpecificationBoxType = 1668246642;

	internal override Image Thumbnail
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
			return mdw;
		}
	}

	public override int Height
	{
		get
		{
			return mdx;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			return PdfUnitConvertor.eag;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			return PdfUnitConvertor.ᜁ;
		}
	}

	public EncodedImage(string fileName)
		: this(File.ReadAllBytes(fileName))
	{
	}

	public EncodedImage(byte[] image)
		: this(new MemoryStream(image))
	{
	}

	public EncodedImage(Stream file)
	{
		// Only the raw path sets mdv, so for boxed files it stays -1 and Save skips the entries
		// that depend on it.
		mdv = -1;
		mdy = 1;
		mds = file;
		Stream = new spr᭄(StreamUtility.ᜀ(file));
		Parse();
	}

	private int ReadInt(int byteCount)
	{
		int value = 0;
		// Bytes are combined big-endian: bytes 00 00 01 02 with byteCount 4 use shifts 24, 16, 8
		// and 0 and give 258.
		for (int shift = byteCount - 1; shift >= 0; shift--)
		{
			value += mds.ReadByte() << (shift << 3);
		}
		return value;
	}

	private void ReadBoxHeader()
	{
		int num = 4;
		// The length in mdt includes the 8 header bytes, which is why callers skip mdt - 8.
		mdt = ReadInt(4);
		ᜎ = ReadInt(4);
		// A length of 1 means an 8-byte length follows; its upper four bytes must be zero, and its
		// nonzero lower four bytes replace mdt.
		if (mdt == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			mdt = ReadInt(4);
			if (mdt == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
		}
		else if (mdt == 0)
		{
			throw new IOException(PdfNamedAction.b("", num));
		}
	}

	private void Parse()
	{
		int num = 6;
		try
		{
			mdt = ReadInt(4);
			// On the raw path, sizes minus offsets give the dimensions, so xSize 1024 with xOffset
			// 24 gives mdw 1000, and mdy becomes 8.
			if (mdt != SignatureBoxLength)
			{
				if (mdt != RawCodestreamMarker)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				StreamSkipper.ᜀ(mds, 4);
				int xSize = ReadInt(4);
				int ySize = ReadInt(4);
				int xOffset = ReadInt(4);
				int yOffset = ReadInt(4);
				StreamSkipper.ᜀ(mds, 16);
				mdv = ReadInt(2);
				mdy = 8;
				mdx = ySize - yOffset;
				mdw = xSize - xOffset;
				return;
			}
			ᜑ = true;
			ᜎ = ReadInt(4);
			if (ᜎ != SignatureBoxType)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			if (ReadInt(4) != SignatureContent)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			ReadBoxHeader();
			if (ᜎ != FileTypeBoxType)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			StreamSkipper.ᜀ(mds, mdt - 8);
			ReadBoxHeader();
			// Boxes before HeaderBoxType are skipped, and meeting CodestreamBoxType first is an
			// error.
			while (ᜎ != HeaderBoxType)
			{
				if (ᜎ == CodestreamBoxType)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				StreamSkipper.ᜀ(mds, mdt - 8);
				ReadBoxHeader();
			}
			ReadBoxHeader();
			if (ᜎ != ImageHeaderBoxType)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			// Height comes before width here, the reverse of the raw path's reading order.
			mdx = ReadInt(4);
			mdw = ReadInt(4);
			ᜏ = ReadInt(2);
			mdy = ReadInt(1);
			StreamSkipper.ᜀ(mds, 3);
			ReadBoxHeader();
			// Only one branch runs: a bits-per-component box goes whole into mdu, and otherwise
			// consecutive colour specification boxes fill ᜐ.
			if (ᜎ == BitsPerComponentBoxType)
			{
				if (!IsValidPayloadLength(mdt - 8))
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				mdu = new byte[mdt - 8];
				mds.Read(mdu, 0, mdt - 8);
			}
			else
			{
				while (ᜎ == ColourSpecificationBoxType)
				{
					if (ᜐ == null)
					{
						ᜐ = new List<ChunkValues>();
					}
					ᜐ.Add(ReadChunkValues());
					try
					{
						// A failed header read is ignored, and the loop continues only while ᜎ
						// still holds the colour specification type.
						ReadBoxHeader();
					}
					catch (Exception)
					{
					}
				}
			}
		}
		finally
		{
			// mds is closed on every exit, including exceptions, so ReleaseResources usually finds
			// it null.
			if (mds != null)
			{
				try
				{
					mds.Close();
				}
				catch
				{
				}
				mds = null;
			}
		}
	}

	private bool IsValidPayloadLength(int length)
	{
		if (length < 0)
		{
			return false;
		}
		// Non-seekable streams accept any non-negative length; with Length 100 and Position 90, a
		// length of 10 passes but 11 fails.
		return !mds.CanSeek || length <= mds.Length - mds.Position;
	}

	private ChunkValues ReadChunkValues()
	{
		int num = 6;
		// bytesRead starts at 8 to count the header, and the list always ends up with four values,
		// the last being 0 unless the first is 1.
		int bytesRead = 8;
		ChunkValues values = new ChunkValues();
		for (int i = 0; i < 3; i++)
		{
			values.Add(ReadInt(1));
			bytesRead++;
		}
		int? method = values.FirstValue();
		if (method == 1)
		{
			values.Add(ReadInt(4));
			bytesRead += 4;
		}
		else
		{
			values.Add(0);
		}
		// The rest of the box becomes the payload: mdt 20 with a first value of 2 counts 11 bytes,
		// which leaves 9.
		if (mdt - bytesRead > 0)
		{
			if (!IsValidPayloadLength(mdt - bytesRead))
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			byte[] payload = new byte[mdt - bytesRead];
			mds.Read(payload, 0, mdt - bytesRead);
			values.SetPayload(payload);
		}
		return values;
	}

	private int GetComponentCount()
	{
		return ᜏ;
	}

	private byte[] GetBitsPerComponentData()
	{
		return mdu;
	}

	private List<ChunkValues> GetColourSpecifications()
	{
		return ᜐ;
	}

	private bool IsBoxedFile()
	{
		return ᜑ;
	}

	private void ReleaseResources()
	{
		if (mds != null)
		{
			mds.Dispose();
			mds = null;
		}
		if (mdu != null)
		{
			mdu = null;
		}
		if (ᜐ != null)
		{
			ᜐ.Clear();
			ᜐ = null;
		}
	}

	internal override void Save()
	{
		int num = 1;
		// mdz makes Save run once, so repeat calls write nothing.
		if (mdz)
		{
			return;
		}
		((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
		((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
		((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new IntegerObject(Width));
		((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new IntegerObject(Height));
		((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
		// mdv values of 1, 3 and any other positive value each pick a different name, followed by
		// mdy.
		if (mdv > 0)
		{
			switch (mdv)
			{
			case 1:
				((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
				break;
			case 3:
				((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
				break;
			default:
				((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
				break;
			}
			((ObjectWriter)Stream).ᜀ(PdfNamedAction.b("", num), new IntegerObject(mdy));
		}
		mdz = true;
		Stream.ᜀ(false);
		ReleaseResources();
	}

	internal override void Save(int index)
	{
		// The index is ignored.
		Save();
	}

	internal partial class ChunkValues : List<int?>
	{
		/// <summary>
		/// Each accessor returns null when the list is too short instead of throwing.
		/// </summary>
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

		/// <summary>
		/// This is null when the colour specification box had nothing past its fixed fields.
		/// </summary>
		public byte[] GetPayload()
		{
			return mea;
		}

		internal void SetPayload(byte[] payload)
		{
			mea = payload;
		}
	}
}
