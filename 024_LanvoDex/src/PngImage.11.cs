/*
 * Parses an image header once, in the constructor, from a length-and-type block layout or from a
 * fixed-offset layout. The constructor first copies the stream into Stream. ParseHeader then reads
 * the original input through ReadInt, ReadBoxHeader, ReadColorChunk and ReadBoxData, filling
 * width, height, flags, bitDepth, offset and raw or per-record data, and closes that input. Save
 * later writes entries built from these fields into Stream once, guarded by disposed, and then
 * releases the parsed buffers.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

internal sealed partial class PngImage : PdfImage
{
	internal partial class PngChunk : List<int?>
	{
		internal void SetData(byte[] value)
		{
			data = value;
		}

		/// <summary>
		/// First through Fourth return null for a missing position instead of throwing, so callers
		/// can test an entry without checking Count.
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

		public byte[] GetData()
		{
			return data;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Image GetImage()
	{
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetWidth()
	{
		return (int)width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int GetHeight()
	{
		return (int)height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override float GetHorizontalResolution()
	{
		return PdfUnitConvertor.cnl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override float GetVerticalResolution()
	{
		return PdfUnitConvertor.cnm;
	}

	public PngImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public PngImage(byte[] bytes)
		: this(new MemoryStream(bytes))
	{
	}

	public PngImage(Stream stream)
	{
		offset = -1;
		bitDepth = 1;
		input = stream;
		// The copy is made before ParseHeader reads and closes input, so Stream keeps its own data
		// after parsing.
		Stream = new DecodingStream(TextHelper.CopyToMemoryStream(stream));
		ParseHeader();
	}

	/// <summary>
	/// Reads byteCount bytes big-endian, shifting each by 8 bits per remaining byte. Example: bytes
	/// 00 00 01 02 give 256 + 2 = 258.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int result = 0;
		for (int shift = byteCount - 1; shift >= 0; shift--)
		{
			result += input.ReadByte() << (shift << 3);
		}
		return result;
	}

	/// <summary>
	/// A length of 1 means an 8-byte length follows, whose high 4 bytes must be zero. A length of 0
	/// is rejected. chunkType is always set before any throw here.
	/// </summary>
	private void ReadBoxHeader()
	{
		int messageId = 11;
		chunkLength = ReadInt(4);
		chunkType = ReadInt(4);
		if (chunkLength == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.b("", messageId));
			}
			chunkLength = ReadInt(4);
			if (chunkLength == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", messageId));
			}
		}
		else if (chunkLength == 0)
		{
			throw new IOException(PdfNamedAction.b("", messageId));
		}
	}

	private void ParseHeader()
	{
		int messageId = 17;
		try
		{
			chunkLength = ReadInt(4);
			// A first length of 12 selects the block layout; any other value must match the
			// fixed-layout marker below.
			if (chunkLength == 12)
			{
				sawEnd = true;
				chunkType = ReadInt(4);
				if (1783636000 != chunkType)
				{
					throw new IOException(PdfNamedAction.b("", messageId));
				}
				if (218793738 != ReadInt(4))
				{
					throw new IOException(PdfNamedAction.b("", messageId));
				}
				ReadBoxHeader();
				if (1718909296 != chunkType)
				{
					throw new IOException(PdfNamedAction.b("", messageId));
				}
				// chunkLength includes the 8 header bytes already read, so only the content is
				// skipped.
				BitHelper.alkx(input, chunkLength - 8);
				ReadBoxHeader();
				// Blocks are skipped until the required type appears; meeting the other listed
				// type first is an error.
				while (1785737832 != chunkType)
				{
					if (chunkType == 1785737827)
					{
						throw new IOException(PdfNamedAction.b("", messageId));
					}
					BitHelper.alkx(input, chunkLength - 8);
					ReadBoxHeader();
				}
				ReadBoxHeader();
				if (1768449138 != chunkType)
				{
					throw new IOException(PdfNamedAction.b("", messageId));
				}
				height = ReadInt(4);
				width = ReadInt(4);
				flags = ReadInt(2);
				bitDepth = ReadInt(1);
				BitHelper.alkx(input, 3L);
				ReadBoxHeader();
				if (chunkType == 1651532643)
				{
					rawData = ReadBoxData(chunkLength - 8);
				}
				else
				{
					while (chunkType == 1668246642)
					{
						if (records == null)
						{
							records = new List<PngChunk>();
						}
						records.Add(ReadColorChunk());
						// A failed header read is swallowed. Because ReadBoxHeader has already set
						// chunkType, the newly read type still decides whether the loop continues.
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
			else
			{
				if (chunkLength != -11534511)
				{
					throw new IOException(PdfNamedAction.b("", messageId));
				}
				BitHelper.alkx(input, 4L);
				int imageWidth = ReadInt(4);
				int imageHeight = ReadInt(4);
				int offsetX = ReadInt(4);
				int offsetY = ReadInt(4);
				BitHelper.alkx(input, 16L);
				offset = ReadInt(2);
				bitDepth = 8;
				// Size is extent minus origin. Example: imageWidth 640 and offsetX 40 give width
				// 600.
				height = imageHeight - offsetY;
				width = imageWidth - offsetX;
			}
		}
		finally
		{
			// Input is closed on success and on failure, so no Read helper works after
			// construction.
			if (input != null)
			{
				try
				{
					input.Close();
				}
				catch
				{
				}
				input = null;
			}
		}
	}

	private PngChunk ReadColorChunk()
	{
		// Starts at 8 so that it counts the block header already consumed.
		int bytesRead = 8;
		PngChunk chunk = new PngChunk();
		for (int i = 0; i < 3; i++)
		{
			chunk.Add(ReadInt(1));
			bytesRead++;
		}
		if (chunk.First() == 1)
		{
			chunk.Add(ReadInt(4));
			bytesRead += 4;
		}
		else
		{
			// A placeholder keeps every chunk at four entries.
			chunk.Add(0);
		}
		// Example: chunkLength 20 with a first byte of 0 gives bytesRead 11, leaving 9 data bytes.
		if (chunkLength - bytesRead > 0)
		{
			byte[] array = ReadBoxData(chunkLength - bytesRead);
			chunk.SetData(array);
		}
		return chunk;
	}

	private byte[] ReadBoxData(int length)
	{
		// The length is checked against the remaining bytes only when the stream can seek.
		if (length < 0 || (input.CanSeek && length > input.Length - input.Position))
		{
			throw new IOException(PdfNamedAction.b("", 17));
		}
		byte[] array = new byte[length];
		input.Read(array, 0, length);
		return array;
	}

	private int GetFlags()
	{
		return flags;
	}

	private byte[] GetRawData()
	{
		return rawData;
	}

	private List<PngChunk> GetRecords()
	{
		return records;
	}

	private bool GetSawEnd()
	{
		return sawEnd;
	}

	private void ReleaseResources()
	{
		if (input != null)
		{
			input.Dispose();
			input = null;
		}
		if (rawData != null)
		{
			rawData = null;
		}
		if (records != null)
		{
			records.Clear();
			records = null;
		}
	}

	internal override void Save()
	{
		int messageId = 9;
		// disposed makes repeat calls return at once, because the buffers are released below.
		if (disposed)
		{
			return;
		}
		Stream.jqd(PdfNamedAction.b("", messageId), new PdfName(PdfNamedAction.b("", messageId)));
		Stream.jqd(PdfNamedAction.b("", messageId), new PdfName(PdfNamedAction.b("", messageId)));
		Stream.jqd(PdfNamedAction.b("", messageId), new PdfNumber(Width));
		Stream.jqd(PdfNamedAction.b("", messageId), new PdfNumber(Height));
		Stream.jqd(PdfNamedAction.b("", messageId), new PdfName(PdfNamedAction.b("", messageId)));
		// offset stays -1 unless the fixed-layout branch set it, so images parsed in the block
		// layout skip these entries.
		if (offset > 0)
		{
			switch (offset)
			{
			case 1:
				Stream.jqd(PdfNamedAction.b("", messageId), new PdfName(PdfNamedAction.b("", messageId)));
				break;
			case 3:
				Stream.jqd(PdfNamedAction.b("", messageId), new PdfName(PdfNamedAction.b("", messageId)));
				break;
			default:
				Stream.jqd(PdfNamedAction.b("", messageId), new PdfName(PdfNamedAction.b("", messageId)));
				break;
			}
			Stream.jqd(PdfNamedAction.b("", messageId), new PdfNumber(bitDepth));
		}
		disposed = true;
		Stream.smx(false);
		ReleaseResources();
	}

	/// <summary>
	/// The index is ignored; every call goes to the single-image Save.
	/// </summary>
	internal override void Save(int index)
	{
		Save();
	}
}
