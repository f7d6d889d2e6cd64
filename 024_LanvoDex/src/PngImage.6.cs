/*
 * Reads width, height and component data from the header of a JPEG 2000 image, either a
 * box-structured file or a bare codestream, then writes them as stream entries for PDF output.
 * ReadInt, ReadBoxHeader, ReadBoxData and ReadChunk all consume mee in sequence, so Parse mirrors
 * the layout of the data, and it closes mee whether it succeeds or throws. Save writes once,
 * guarded by mel, and then drops the parsed data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class PngImage : PdfImage
{
	internal partial class PngChunk : List<int?>
	{
		/// <summary>
		/// These return null instead of throwing on a short list; ReadChunk always adds four
		/// values.
		/// </summary>
		public int? First()
		{
			if (Count <= 0)
			{
				return null;
			}
			return base[0];
		}

		public int? Second()
		{
			if (Count <= 1)
			{
				return null;
			}
			return base[1];
		}

		public int? Third()
		{
			if (Count <= 2)
			{
				return null;
			}
			return base[2];
		}

		public int? Fourth()
		{
			if (Count <= 3)
			{
				return null;
			}
			return base[3];
		}

		public byte[] Data()
		{
			return mem;
		}

		internal void SetData(byte[] data)
		{
			mem = data;
		}
	}

	internal override Image Image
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
			return (int)mei;
		}
	}

	public override int Height
	{
		get
		{
			return (int)mej;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			return PdfUnitConvertor.dzj;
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
		meh = -1;
		mek = 1;
		mee = stream;
		// Stream is built before Parse reads the header from mee and closes it.
		Stream = new DecodedStream(StreamBuffer.ᜀ(stream));
		Parse();
	}

	private int ReadInt(int byteCount)
	{
		int result = 0;
		// Big-endian: bytes 0x01 0x02 with byteCount 2 give (1 << 8) + 2 = 258.
		for (int shift = byteCount - 1; shift >= 0; shift--)
		{
			result += mee.ReadByte() << (shift << 3);
		}
		return result;
	}

	private void ReadBoxHeader()
	{
		mef = ReadInt(4);
		ᜎ = ReadInt(4);
		// Length 1 means an 8-byte length follows: its upper four bytes must be zero, and the
		// lower four, which replace mef, must still cover the 8-byte header. Any other length
		// under 8, 0 included, is rejected.
		if (mef == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.b("", 16));
			}
			mef = ReadInt(4);
			if (mef < 8)
			{
				throw new ArgumentException(PdfNamedAction.b("", 16));
			}
		}
		else if (mef < 8)
		{
			throw new IOException(PdfNamedAction.b("", 16));
		}
	}

	private byte[] ReadBoxData(int length)
	{
		if (length < 0 || (mee.CanSeek && length > mee.Length - mee.Position))
		{
			throw new IOException(PdfNamedAction.b("", 13));
		}
		byte[] data = new byte[length];
		mee.Read(data, 0, length);
		return data;
	}

	private void Parse()
	{
		try
		{
			mef = ReadInt(4);
			if (mef == 12)
			{
				// 'jP  ' signature box
				ᜑ = true;
				ᜎ = ReadInt(4);
				if (ᜎ != 1783636000)
				{
					throw new IOException(PdfNamedAction.b("", 13));
				}
				if (ReadInt(4) != 218793738)
				{
					throw new IOException(PdfNamedAction.b("", 13));
				}
				ReadBoxHeader();
				// 'ftyp'
				if (ᜎ != 1718909296)
				{
					throw new IOException(PdfNamedAction.b("", 13));
				}
				ImageBitHelper.ᜀ(mee, mef - 8);
				ReadBoxHeader();
				// skip boxes up to 'jp2h'; a 'jp2c' before it is an error
				while (ᜎ != 1785737832)
				{
					if (ᜎ == 1785737827)
					{
						throw new IOException(PdfNamedAction.b("", 13));
					}
					ImageBitHelper.ᜀ(mee, mef - 8);
					ReadBoxHeader();
				}
				ReadBoxHeader();
				// 'ihdr'
				if (ᜎ != 1768449138)
				{
					throw new IOException(PdfNamedAction.b("", 13));
				}
				// Height comes before width, so mej backs Height and mei backs Width.
				mej = ReadInt(4);
				mei = ReadInt(4);
				ᜏ = ReadInt(2);
				mek = -1;
				mek = ReadInt(1);
				ImageBitHelper.ᜀ(mee, 3);
				// The next box decides the rest: bpcc fills meg with per-component bit depths,
				// otherwise consecutive colr boxes are collected into ᜐ.
				ReadBoxHeader();
				// 'bpcc'
				if (ᜎ == 1651532643)
				{
					meg = ReadBoxData(mef - 8);
				}
				else
				{
					// 'colr'
					while (ᜎ == 1668246642)
					{
						if (ᜐ == null)
						{
							ᜐ = new List<PngChunk>();
						}
						ᜐ.Add(ReadChunk());
						try
						{
							// An exception here is swallowed, leaving whatever mef and ᜎ were
							// read; the loop goes on only while ᜎ equals the colr type.
							ReadBoxHeader();
						}
						catch (Exception)
						{
						}
					}
				}
			}
			else if (mef == -11534511)
			{
				// raw codestream starting with the SOC and SIZ markers
				ImageBitHelper.ᜀ(mee, 4);
				// Example: a 1024 by 768 image with zero offsets gives mei = 1024 - 0 = 1024 and
				// mej = 768 - 0 = 768.
				int right = ReadInt(4);
				int bottom = ReadInt(4);
				int left = ReadInt(4);
				int top = ReadInt(4);
				ImageBitHelper.ᜀ(mee, 16);
				// Only this branch sets meh, so Save writes its meh-dependent entries only for
				// bare codestreams; the boxed branch leaves it at -1.
				meh = ReadInt(2);
				mek = 8;
				mej = bottom - top;
				mei = right - left;
			}
			else
			{
				throw new IOException(PdfNamedAction.b("", 13));
			}
		}
		finally
		{
			if (mee != null)
			{
				try
				{
					mee.Close();
				}
				catch
				{
				}
				mee = null;
			}
		}
	}

	private PngChunk ReadChunk()
	{
		// Starts at 8 to count the box header ReadBoxHeader already read.
		int bytesRead = 8;
		PngChunk chunk = new PngChunk();
		for (int i = 0; i < 3; i++)
		{
			chunk.Add(ReadInt(1));
			bytesRead++;
		}
		// A 4-byte value follows only when the first byte is 1; otherwise 0 keeps the chunk at
		// four values.
		if (chunk.First() == 1)
		{
			chunk.Add(ReadInt(4));
			bytesRead += 4;
		}
		else
		{
			chunk.Add(0);
		}
		// The rest of the box becomes the chunk data: a 100-byte box whose first byte is 2 leaves
		// 100 - 11 = 89 bytes.
		if (mef - bytesRead > 0)
		{
			byte[] data = ReadBoxData(mef - bytesRead);
			chunk.SetData(data);
		}
		return chunk;
	}

	private int GetComponentCount()
	{
		return ᜏ;
	}

	private byte[] GetComponentBitDepths()
	{
		return meg;
	}

	private List<PngChunk> GetColorSpecifications()
	{
		return ᜐ;
	}

	private bool HasSignature()
	{
		return ᜑ;
	}

	private void ReleaseResources()
	{
		if (mee != null)
		{
			mee.Dispose();
			mee = null;
		}
		if (meg != null)
		{
			meg = null;
		}
		if (ᜐ != null)
		{
			ᜐ.Clear();
			ᜐ = null;
		}
	}

	internal override void Save()
	{
		// Repeat calls, Save(int) included, return here.
		if (mel)
		{
			return;
		}
		((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfName(PdfNamedAction.b("", 7)));
		((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfName(PdfNamedAction.b("", 7)));
		((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfNumber(Width));
		((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfNumber(Height));
		((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfName(PdfNamedAction.b("", 7)));
		if (meh > 0)
		{
			switch (meh)
			{
			case 1:
				((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfName(PdfNamedAction.b("", 7)));
				break;
			case 3:
				((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfName(PdfNamedAction.b("", 7)));
				break;
			default:
				((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfName(PdfNamedAction.b("", 7)));
				break;
			}
			((IStreamWriter)Stream).ᜀ(PdfNamedAction.b("", 7), new PdfNumber(mek));
		}
		mel = true;
		Stream.ᜀ(false);
		ReleaseResources();
	}

	internal override void Save(int index)
	{
		Save();
	}
}
