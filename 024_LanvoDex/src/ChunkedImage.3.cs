/*
 * Reads only the header of an image stored either as a run of length-and-type chunks or as a
 * layout that starts with a fixed four-byte marker, to get width, height, component count and bit
 * depth. The constructor wraps the input in a PdfContentStream and then runs Process once. Process
 * walks the chunks with Next and ReadInt on the private stream and closes that stream whether or
 * not parsing fails. Save later writes dictionary entries from the parsed values, then drops the
 * parsed data, and repeat calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;
sealed class ChunkedImage
	: PdfImage
{
	System.IO.Stream stream;
	int length;
	int type;
	int numComponents;
	List<ChunkValues> colorSpecs;
	bool isJp2;
	byte[] data;
	int colorComponents;
	int height;
	int width;
	int bitDepth;
	bool saved;
	internal override System.Drawing.Image GetImage()
	{
		return null;
	}
	public override int Width {
		get
		{ return width;
		}
	}
	public override int Height {
		get
		{ return height;
		}
	}
	public override float HorizontalResolution {
		get
		{ return PdfUnitConvertor.cmo;
		}
	}
	public override float VerticalResolution {
		get
		{ return PdfUnitConvertor.cmp;
		}
	}
	public ChunkedImage(
		string filename
	)
		: this(
			File.ReadAllBytes(filename)
		)
	{
	}
	public ChunkedImage(
		byte[] buffer
	)
		: this(
			new MemoryStream(buffer)
		)
	{
	}
	public ChunkedImage(
		System.IO.Stream stream
	)
	{
		colorComponents = -1;
		bitDepth = 1;
		this.stream = stream;
	// This is built before Process runs, because Process closes and clears this.stream.
	Stream =  new PdfContentStream(  StreamHelper.ppc( stream));
		Process();
	}
	/// <summary>
	/// Builds a big-endian value: bytes 00 00 01 02 with a length of 4 give 258.
	/// </summary>
	int ReadInt(
		int length
	)
	{
		int i = 0;
		for (int num = length - 1; num >= 0; num--)
		{
			i += stream.ReadByte() << (num << 3);
		}
		return i;
	}
	/// <summary>
	/// Reads one chunk header and leaves the stream at its payload, so the payload is length minus
	/// 8 bytes.
	/// </summary>
	void Next()
	{
		int num = 2;
		length = ReadInt(4);
		type = ReadInt(4);
		// A length of 1 means an extended length whose high four bytes must be zero; a length of 0
		// is rejected.
		if (length == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			length = ReadInt(4);
			if (length == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
		}
		else if (length == 0)
		{
			throw new IOException(PdfNamedAction.b("", num));
		}
	}
	void Process()
	{
		int num = 7;
		try
		{
			length = ReadInt(4);
			// A leading value of 12 selects the chunk layout; any other value must equal the fixed
			// marker in the else branch.
			if (length == 12)
			{
				isJp2 = true;
				type = ReadInt(4);
				if (type != 1783636000)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				if (ReadInt(4) != 218793738)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				Next();
				if (type != 1718909296)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				// The length counts the 8-byte header, so a length of 20 skips 12 payload bytes.
				StreamSeeker.alsc(stream, length - 8);
				Next();
				// Skips chunks until the wanted type appears; meeting the other checked type first
				// counts as malformed input.
				while (type != 1785737832)
				{
					if (type == 1785737827)
					{
						throw new IOException(PdfNamedAction.b("", num));
					}
					StreamSeeker.alsc(stream, length - 8);
					Next();
				}
				Next();
				if (type != 1768449138)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				// The fields take 4+4+2+1 bytes and 3 more are skipped, so the next chunk starts
				// 14 bytes on.
				width = ReadInt(4);
				height = ReadInt(4);
				numComponents = ReadInt(2);
				bitDepth = ReadInt(1);
				StreamSeeker.alsc(stream, 3);
				Next();
				if (type == 1651532643)
				{
					int size = CheckBoxPayloadSize(length - 8);
					data = new byte[size];
					stream.Read(data, 0, size);
				}
				else if (type == 1668246642)
				{
					do
					{
						if (colorSpecs == null)
						{
							colorSpecs = new List<ChunkValues>();
						}
						colorSpecs.Add(ReadColorSpec());
						// Exceptions from Next are ignored, and the loop condition then tests
						// whatever type value is current.
						try
						{
							Next();
						}
						catch (Exception)
						{
						}
					}
					while (type == 1668246642);
				}
			}
			else
			{
				if (length != -11534511)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				StreamSeeker.alsc(stream, 4);
				int xSize = ReadInt(4);
				int ySize = ReadInt(4);
				int xOffset = ReadInt(4);
				int yOffset = ReadInt(4);
				StreamSeeker.alsc(stream, 16);
				colorComponents = ReadInt(2);
				bitDepth = 8;
				// Width comes from the y values and height from the x values: xSize 100 and
				// xOffset 10 give a height of 90.
				width = ySize - yOffset;
				height = xSize - xOffset;
			}
		}
		finally
		{
			if (this.stream != null)
			{
				try
				{
					this.stream.Close();
				}
				catch
				{
				}
				this.stream = null;
			}
		}
	}
	/// <summary>
	/// num2 counts the bytes used, starting with the 8-byte header. With a length of 15 and a first
	/// byte of 1, num2 reaches 15 and no raw bytes remain. With a first byte of 2, num2 is 11 and 4
	/// raw bytes are stored. The fourth entry is 0 unless the first byte is 1.
	/// </summary>
	ChunkValues ReadColorSpec()
	{
		int num2 = 8;
		ChunkValues list = new ChunkValues();
		for (int i = 0; i < 3; i++)
		{
			list.Add(ReadInt(1));
			num2++;
		}
		if (list.First() == 1)
		{
			list.Add(ReadInt(4));
			num2 += 4;
		}
		else
		{
			list.Add(0);
		}
		if (length - num2 > 0)
		{
			int size = CheckBoxPayloadSize(length - num2);
			byte[] raw = new byte[size];
			stream.Read(raw, 0, size);
			list.SetRawData(raw);
		}
		return list;
	}
	/// <summary>
	/// Rejects negative sizes and, on seekable streams, sizes past the remaining bytes, before any
	/// buffer is allocated.
	/// </summary>
	int CheckBoxPayloadSize(
		int size
	)
	{
		if (size < 0 || (stream.CanSeek && size > stream.Length - stream.Position))
		{
			throw new IOException(PdfNamedAction.b("", 7));
		}
		return size;
	}
	int GetNumComponents()
	{
		return numComponents;
	}
	byte[] GetBpcData()
	{
		return data;
	}
	List<ChunkValues> GetColorSpecs()
	{
		return colorSpecs;
	}
	bool IsJp2()
	{
		return isJp2;
	}
	void ReleaseResources()
	{
		if (stream != null)
		{
			stream.Dispose();
			stream = null;
		}
		if (data != null)
		{
			data = null;
		}
		if (colorSpecs != null)
		{
			colorSpecs.Clear();
			colorSpecs = null;
		}
	}
	/// <summary>
	/// colorComponents is set only in the marker branch, so the color entries are written only for
	/// that layout.
	/// </summary>
	internal override void Save()
	{
		int num = 7;
		if (saved)
		{
			return;
		}
		Stream.jvd(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
		Stream.jvd(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
		Stream.jvd(PdfNamedAction.b("", num), new PdfNumber(Width));
		Stream.jvd(PdfNamedAction.b("", num), new PdfNumber(Height));
		Stream.jvd(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
		if (colorComponents > 0)
		{
			switch (colorComponents)
			{
			case 1:
				Stream.jvd(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
				break;
			case 3:
				Stream.jvd(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
				break;
			default:
				Stream.jvd(PdfNamedAction.b("", num), new PdfName(PdfNamedAction.b("", num)));
				break;
			}
			Stream.jvd(PdfNamedAction.b("", num), new PdfNumber(bitDepth));
		}
		// The flag is set before the stream is finalised and resources are released, so any later
		// call returns at once.
		saved = true;
		Stream.srs(false);
		ReleaseResources();
	}
	/// <summary>
	/// The index is ignored; every call saves the whole image.
	/// </summary>
	internal override void Save(int index)
	{
		Save();
	}
	/// <summary>
	/// The accessors return null instead of throwing when an entry is absent.
	/// </summary>
	internal class ChunkValues : List<int?>
	{
		byte[] rawData;
		public int? First()
		{
			if (Count > 0)
			{
				return this[0];
			}
			return null;
		}
		public int? Second()
		{
			if (Count > 1)
			{
				return this[1];
			}
			return null;
		}
		public int? Third()
		{
			if (Count > 2)
			{
				return this[2];
			}
			return null;
		}
		public int? Fourth()
		{
			if (Count > 3)
			{
				return this[3];
			}
			return null;
		}
		public byte[] GetRawData()
		{
			return rawData;
		}
		internal void SetRawData(byte[] A_0)
		{
			rawData = A_0;
		}
	}
}
