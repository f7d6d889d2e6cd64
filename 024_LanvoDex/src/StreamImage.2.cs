/*
 * Reads header boxes from a byte stream to learn the width, height, component count, bits per
 * component and colour specifications. Save later writes image dictionary entries into Stream from
 * these fields. ParseBoxes runs in the constructor and always closes the stream, so the fields it
 * fills are the only source for later calls. Save runs once, guarded by ugr, and then releases
 * what parsing kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Graphics;

internal sealed partial class StreamImage : PdfImage
{
	[SpecialName]
	internal override Image GetImage()
	{
		return null;
	}

	[SpecialName]
	public override int GetWidth()
	{
		return ugo;
	}

	[SpecialName]
	public override int GetHeight()
	{
		return ugp;
	}

	[SpecialName]
	public override float GetHorizontalResolution()
	{
		return PdfUnitConvertor.clq;
	}

	[SpecialName]
	public override float GetVerticalResolution()
	{
		return PdfUnitConvertor.clr;
	}

	public StreamImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public StreamImage(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	public StreamImage(Stream stream)
	{
		// ugn stays -1 unless the second header layout sets it, which keeps Save from writing its
		// filter entries.
		ugn = -1;
		ugq = 1;
		ugg = stream;
		Stream = new spr1506(StreamHelper.pbj(stream));
		ParseBoxes();
	}

	/// <summary>
	/// Reads byteCount bytes as a big-endian value: bytes 0x01 0x02 with byteCount 2 give 0x0102 =
	/// 258. With four bytes, a high first byte overflows into the sign bit and the result is
	/// negative.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int result = 0;
		int index = byteCount - 1;
		while (index >= 0)
		{
			result += ugg.ReadByte() << (index << 3);
			index--;
		}
		return result;
	}

	/// <summary>
	/// Box lengths include the 8 header bytes, so callers skip ugh - 8 to pass a box body. A length
	/// of 1 means an 8-byte length follows, and only values whose upper four bytes are zero are
	/// accepted. A zero length is rejected in either case.
	/// </summary>
	private void ReadBoxHeader()
	{
		ugh = ReadInt(4);
		ugi = ReadInt(4);
		if (ugh == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException("");
			}
			ugh = ReadInt(4);
			if (ugh == 0)
			{
				throw new ArgumentException("");
			}
		}
		else if (ugh == 0)
		{
			throw new IOException("");
		}
	}

	private void ParseBoxes()
	{
		try
		{
			ugh = ReadInt(4);
			// The first four bytes select the layout. A value of 12 starts a box sequence walked
			// in a fixed order, one negative value starts a header with fields at fixed offsets,
			// and anything else is rejected.
			if (ugh == 12)
			{
				ugl = true;
				ugi = ReadInt(4);
				if (ugi != 1783636000)
				{
					throw new IOException("");
				}
				if (ReadInt(4) != 218793738)
				{
					throw new IOException("");
				}
				ReadBoxHeader();
				if (ugi != 1718909296)
				{
					throw new IOException("");
				}
				BitHelper.akns(ugg, ugh - 8);
				ReadBoxHeader();
				while (ugi != 1785737832)
				{
					if (ugi == 1785737827)
					{
						throw new IOException("");
					}
					BitHelper.akns(ugg, ugh - 8);
					ReadBoxHeader();
				}
				ReadBoxHeader();
				if (ugi != 1768449138)
				{
					throw new IOException("");
				}
				ugp = ReadInt(4);
				ugo = ReadInt(4);
				ugj = ReadInt(2);
				ugq = -1;
				ugq = ReadInt(1);
				BitHelper.akns(ugg, 3L);
				ReadBoxHeader();
				if (ugi == 1651532643)
				{
					ugm = ReadBoxPayload(ugh - 8);
				}
				else
				{
					// One or more colour boxes may follow. A failed header read after a box is
					// swallowed, so the loop test alone decides whether another colour box is
					// read.
					while (ugi == 1668246642)
					{
						if (ugk == null)
						{
							ugk = new List<NullableIntList>();
						}
						ugk.Add(ReadColorBox());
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
			else if (ugh == -11534511)
			{
				BitHelper.akns(ugg, 4L);
				int width = ReadInt(4);
				int height = ReadInt(4);
				int offsetX = ReadInt(4);
				int offsetY = ReadInt(4);
				BitHelper.akns(ugg, 16L);
				ugn = ReadInt(2);
				ugq = 8;
				// Sizes are measured from the offsets: a width of 1000 with offsetX 100 gives 900.
				ugp = height - offsetY;
				ugo = width - offsetX;
			}
			else
			{
				throw new IOException("");
			}
		}
		finally
		{
			if (ugg != null)
			{
				try
				{
					ugg.Close();
				}
				catch
				{
				}
				ugg = null;
			}
		}
	}

	private NullableIntList ReadColorBox()
	{
		// The count starts at 8 for the box header already read, so the payload is whatever
		// remains of ugh. With ugh 20 and a first value of 1, 8 + 3 + 4 = 15 leaves 5 payload
		// bytes.
		int bytesRead = 8;
		NullableIntList list = new NullableIntList();
		int index = 0;
		while (index < 3)
		{
			list.Add(ReadInt(1));
			bytesRead++;
			index++;
		}
		int? method = list.First();
		if (method == 1)
		{
			list.Add(ReadInt(4));
			bytesRead += 4;
		}
		else
		{
			// The zero placeholder keeps four entries, so Fourth returns a value whatever the
			// first entry is.
			list.Add(0);
		}
		if (ugh - bytesRead > 0)
		{
			byte[] array = ReadBoxPayload(ugh - bytesRead);
			list.SetPayload(array);
		}
		return list;
	}

	private byte[] ReadBoxPayload(int length)
	{
		if (length < 0)
		{
			throw new IOException("");
		}
		// On a seekable stream, a length beyond the remaining bytes is rejected before anything is
		// read.
		if (ugg.CanSeek && length > ugg.Length - ugg.Position)
		{
			throw new IOException("");
		}
		using (MemoryStream payload = new MemoryStream())
		{
			byte[] chunk = new byte[4096];
			int remaining = length;
			// Reads go in chunks of up to 4096 bytes: a length of 10000 takes 4096, 4096 and 1808.
			// A stream that ends early throws.
			while (remaining > 0)
			{
				int read = ugg.Read(chunk, 0, Math.Min(chunk.Length, remaining));
				if (read <= 0)
				{
					throw new IOException("");
				}
				payload.Write(chunk, 0, read);
				remaining -= read;
			}
			return payload.ToArray();
		}
	}

	private int GetComponentCount()
	{
		return ugj;
	}

	private byte[] GetBitsPerComponentData()
	{
		return ugm;
	}

	private List<NullableIntList> GetColorSpecifications()
	{
		return ugk;
	}

	private bool IsJp2()
	{
		return ugl;
	}

	private void ReleaseResources()
	{
		if (ugg != null)
		{
			ugg.Dispose();
			ugg = null;
		}
		if (ugm != null)
		{
			ugm = null;
		}
		if (ugk != null)
		{
			ugk.Clear();
			ugk = null;
		}
	}

	internal override void Save()
	{
		if (ugr)
		{
			return;
		}
		Stream.jkx("", new PdfName("Filter"));
		Stream.jkx("", new PdfName("DCTDecode"));
		Stream.jkx("", new PdfInteger(Width));
		Stream.jkx("", new PdfInteger(Height));
		Stream.jkx("", new PdfName("DeviceRGB"));
		// Filter entries are written only when the second layout set ugn. A value of 1 maps to
		// DCTDecode, 3 to JPXDecode, and any other positive value to FlateDecode.
		if (ugn > 0)
		{
			switch (ugn)
			{
			case 1:
				Stream.jkx("", new PdfName("DCTDecode"));
				break;
			case 3:
				Stream.jkx("", new PdfName("JPXDecode"));
				break;
			default:
				Stream.jkx("", new PdfName("FlateDecode"));
				break;
			}
			Stream.jkx("", new PdfInteger(ugq));
		}
		ugr = true;
		Stream.sch(false);
		ReleaseResources();
	}

	/// <summary>
	/// The argument is ignored; this runs Save only if it has not run yet.
	/// </summary>
	internal override void Save(int A_0)
	{
		if (!ugr)
		{
			Save();
		}
	}

	internal partial class NullableIntList : List<int?>
	{
		/// <summary>
		/// First through Fourth return null for a missing position instead of throwing.
		/// </summary>
		public int? First()
		{
			if (Count > 0)
			{
				return base[0];
			}
			return null;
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

		public byte[] GetPayload()
		{
			return uha;
		}

		internal void SetPayload(byte[] payload)
		{
			uha = payload;
		}
	}
}
