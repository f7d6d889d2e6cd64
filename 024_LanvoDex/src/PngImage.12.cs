/*
 * Parses image header data from a stream at construction and later writes entries describing the
 * image into a content stream. The path and byte array constructors feed the stream constructor,
 * which keeps the stream in lnm, builds base.Stream and calls ParseHeader. ParseHeader reads
 * big-endian words through ReadInt and ReadBoxHeader, accepts one of two leading layouts, fills
 * lnq, lnr, lns and either lno or ᜐ, and closes lnm when it finishes. Save runs at most once,
 * writes entries from Width, Height, lnp and lns, and then drops the parsed buffers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class PngImage : PdfImage
{
	internal override Image Preview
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
			return (int)lnq;
		}
	}

	public override int Height
	{
		get
		{
			return (int)lnr;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			return PdfUnitConvertor.dgy;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			return PdfUnitConvertor.ᜁ;
		}
	}

	public PngImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public PngImage(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	public PngImage(Stream stream)
	{
		// lnp stays -1 unless the second layout sets it, and Save writes its extra entries only
		// when lnp is positive.
		lnp = -1;
		lns = 1;
		lnm = stream;
		base.Stream = new ImageStream(StreamAdapter.ᜀ(stream));
		// ParseHeader closes and nulls lnm on every outcome, so no parsing method can read lnm
		// after the constructor returns.
		ParseHeader();
	}

	/// <summary>
	/// Builds a big-endian value: with 4 bytes the first is shifted left 24, so 00 00 00 0C gives
	/// 12.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int value = 0;
		for (int index = byteCount - 1; index >= 0; index--)
		{
			value += lnm.ReadByte() << (index << 3);
		}
		return value;
	}

	/// <summary>
	/// Reads a 4-byte size into lnn and a 4-byte word into ᜎ. A size of 1 means an 8-byte size
	/// follows, whose high 4 bytes must be zero and whose low 4 bytes replace lnn. A size of 0 is
	/// rejected in both cases.
	/// </summary>
	private void ReadBoxHeader()
	{
		int key = 15;
		lnn = ReadInt(4);
		ᜎ = ReadInt(4);
		if (lnn == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.b("", key));
			}
			lnn = ReadInt(4);
			if (lnn == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", key));
			}
		}
		else if (lnn == 0)
		{
			throw new IOException(PdfNamedAction.b("", key));
		}
	}

	private void ParseHeader()
	{
		int key = 11;
		try
		{
			lnn = ReadInt(4);
			// A first word of 12 selects the box layout, and the next two words must match fixed
			// constants before any box is walked.
			if (lnn == 12)
			{
				ᜑ = true;
				ᜎ = ReadInt(4);
				if (1783636000 != ᜎ)
				{
					throw new IOException(PdfNamedAction.b("", key));
				}
				if (218793738 != ReadInt(4))
				{
					throw new IOException(PdfNamedAction.b("", key));
				}
				ReadBoxHeader();
				if (1718909296 != ᜎ)
				{
					throw new IOException(PdfNamedAction.b("", key));
				}
				sprᩪ.ᜀ(lnm, lnn - 8);
				ReadBoxHeader();
				// Boxes are passed over until the word 1785737832 appears, and meeting 1785737827
				// first is an error.
				while (1785737832 != ᜎ)
				{
					if (ᜎ == 1785737827)
					{
						throw new IOException(PdfNamedAction.b("", key));
					}
					sprᩪ.ᜀ(lnm, lnn - 8);
					ReadBoxHeader();
				}
				ReadBoxHeader();
				if (1768449138 != ᜎ)
				{
					throw new IOException(PdfNamedAction.b("", key));
				}
				// Height is read before width, because lnr backs Height and lnq backs Width.
				lnr = ReadInt(4);
				lnq = ReadInt(4);
				ᜏ = ReadInt(2);
				lns = ReadInt(1);
				sprᩪ.ᜀ(lnm, 3);
				ReadBoxHeader();
				// Next comes either one box whose payload becomes lno or a run of boxes that
				// ReadColorBox parses into ᜐ.
				if (ᜎ == 1651532643)
				{
					lno = ReadBoxData(lnn - 8);
				}
				else
				{
					while (ᜎ == 1668246642)
					{
						if (ᜐ == null)
						{
							ᜐ = new List<PixelRow>();
						}
						ᜐ.Add(ReadColorBox());
						// An exception from the next header read is swallowed, and the loop then
						// tests ᜎ as ReadBoxHeader left it.
						try
						{
							ReadBoxHeader();
						}
						catch (Exception)
						{
						}
					}
				}
			}
			else if (lnn == -11534511)
			{
				// In this layout the fields sit at fixed offsets, and each size is the extent
				// minus its offset, so a width of 100 with offsetX 10 gives a Width of 90. lns is
				// fixed at 8.
				sprᩪ.ᜀ(lnm, 4);
				int width = ReadInt(4);
				int height = ReadInt(4);
				int offsetX = ReadInt(4);
				int offsetY = ReadInt(4);
				sprᩪ.ᜀ(lnm, 16);
				lnp = ReadInt(2);
				lns = 8;
				lnr = height - offsetY;
				lnq = width - offsetX;
			}
			else
			{
				throw new IOException(PdfNamedAction.b("", key));
			}
		}
		finally
		{
			if (lnm != null)
			{
				try
				{
					lnm.Close();
				}
				catch
				{
				}
				lnm = null;
			}
		}
	}

	/// <summary>
	/// read starts at 8 because lnn counts the header. Three single bytes follow, then a 4-byte
	/// value if the first byte is 1 or a 0 otherwise, so the row always holds four items. With lnn
	/// 15 and a first byte of 0, 11 bytes are counted and the last 4 go to LoadBytes.
	/// </summary>
	private PixelRow ReadColorBox()
	{
		int read = 8;
		PixelRow box = new PixelRow();
		for (int index = 0; index < 3; index++)
		{
			box.Add(ReadInt(1));
			read++;
		}
		int? method = box.FirstItem();
		if (method == 1)
		{
			box.Add(ReadInt(4));
			read += 4;
		}
		else
		{
			box.Add(0);
		}
		if (lnn - read > 0)
		{
			byte[] rest = ReadBoxData(lnn - read);
			box.LoadBytes(rest);
		}
		return box;
	}

	/// <summary>
	/// Rejects a negative length, or one past the end of a seekable stream. An unseekable stream is
	/// read in chunks of up to 4096 bytes, so a length of 10000 takes 4096, 4096 and 1808, and a
	/// read of 0 before the end throws.
	/// </summary>
	private byte[] ReadBoxData(int length)
	{
		if (length < 0 || (lnm.CanSeek && length > lnm.Length - lnm.Position))
		{
			throw new IOException(PdfNamedAction.b("", 11));
		}
		if (lnm.CanSeek)
		{
			byte[] data = new byte[length];
			lnm.Read(data, 0, length);
			return data;
		}
		using (MemoryStream buffer = new MemoryStream())
		{
			byte[] chunk = new byte[4096];
			int remaining = length;
			while (remaining > 0)
			{
				int count = lnm.Read(chunk, 0, Math.Min(chunk.Length, remaining));
				if (count <= 0)
				{
					throw new IOException(PdfNamedAction.b("", 11));
				}
				buffer.Write(chunk, 0, count);
				remaining -= count;
			}
			return buffer.ToArray();
		}
	}

	private int GetComponentCount()
	{
		return ᜏ;
	}

	private byte[] GetBitsPerComponent()
	{
		return lno;
	}

	private List<PixelRow> GetColorBoxes()
	{
		return ᜐ;
	}

	private bool IsJp2File()
	{
		return ᜑ;
	}

	private void ReleaseResources()
	{
		if (lnm != null)
		{
			lnm.Dispose();
			lnm = null;
		}
		if (lno != null)
		{
			lno = null;
		}
		if (ᜐ != null)
		{
			ᜐ.Clear();
			ᜐ = null;
		}
	}

	/// <summary>
	/// lnt makes this run once. When lnp is positive it adds an entry chosen by lnp and then lns.
	/// Afterwards ReleaseResources empties lno and ᜐ, so GetBitsPerComponent and GetColorBoxes
	/// return null.
	/// </summary>
	internal override void Save()
	{
		int key = 2;
		if (lnt)
		{
			return;
		}
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new NumberObject(Width));
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new NumberObject(Height));
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
		if (lnp > 0)
		{
			switch (lnp)
			{
			case 1:
				((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
				break;
			case 2:
				((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
				break;
			case 3:
				((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
				break;
			default:
				((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new PdfName(PdfNamedAction.b("", key)));
				break;
			}
			((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", key), new NumberObject(lns));
		}
		lnt = true;
		base.Stream.ᜀ(false);
		ReleaseResources();
	}

	/// <summary>
	/// The argument is ignored.
	/// </summary>
	internal override void Save(int value)
	{
		Save();
	}

	internal partial class PixelRow : List<int?>
	{
		/// <summary>
		/// Each positional accessor returns null when the row is too short, rather than throwing.
		/// </summary>
		public int? FirstItem()
		{
			if (Count <= 0)
			{
				return null;
			}
			return base[0];
		}

		public int? SecondItem()
		{
			if (Count <= 1)
			{
				return null;
			}
			return base[1];
		}

		public int? ThirdItem()
		{
			if (Count <= 2)
			{
				return null;
			}
			return base[2];
		}

		public int? FourthItem()
		{
			if (Count <= 3)
			{
				return null;
			}
			return base[3];
		}

		public byte[] RawBytes()
		{
			return lnu;
		}

		internal void LoadBytes(byte[] data)
		{
			lnu = data;
		}
	}
}
