/*
 * Reads an image header from a stream to learn its width, height and color depth without decoding
 * pixels, then writes those facts as dictionary entries into the PDF stream object when saved. The
 * constructor sets base.Stream from StreamUtil.ᜀ(stream) and then calls Parse, which reads
 * big-endian integers from the original stream along one of two header layouts chosen by the first
 * four bytes. Parse always closes that stream, so all reading happens during construction. Save
 * writes its entries once, guarded by isSaved, and then drops the parsed buffers.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Find;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.HtmlConverter;
using LanvoDex.IO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal sealed partial class EmbeddedImage : PdfImage
{
	internal partial class NullableIntList : List<int?>
	{
		/// <summary>
		/// Each positional accessor returns null instead of throwing when the list is too short;
		/// lists built by ReadEntry always hold four values.
		/// </summary>
		public int? FirstValue()
		{
			if (base.Count > 0)
			{
				return base[0];
			}
			return null;
		}

		public int? SecondValue()
		{
			if (base.Count > 1)
			{
				return base[1];
			}
			return null;
		}

		public int? ThirdValue()
		{
			if (base.Count > 2)
			{
				return base[2];
			}
			return null;
		}

		public int? FourthValue()
		{
			if (base.Count <= 3)
			{
				return null;
			}
			return base[3];
		}

		/// <summary>
		/// Null unless ReadEntry found bytes left in the chunk after its fixed fields.
		/// </summary>
		public byte[] Payload()
		{
			return payload;
		}

		internal void SetPayload(byte[] value)
		{
			payload = value;
		}
	}

	internal override Image PreviewImage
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
			return (int)imageWidth;
		}
	}

	public override int Height
	{
		get
		{
			return (int)imageHeight;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			// Resolution is a fixed value, not read from the image.
			return PdfUnitConvertor.eba;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			return PdfUnitConvertor.ᜁ;
		}
	}

	public EmbeddedImage(string path)
		: this(File.ReadAllBytes(path))
	{
	}

	public EmbeddedImage(byte[] data)
		: this(new MemoryStream(data))
	{
	}

	public EmbeddedImage(Stream stream)
	{
		// -1 makes Save skip its optional entries; only the second header layout in Parse assigns
		// a real value.
		pendingCount = -1;
		colorDepth = 1;
		sourceStream = stream;
		base.Stream = new sprᭂ(StreamUtil.ᜀ(stream));
		Parse();
	}

	/// <summary>
	/// Big-endian: shift &lt;&lt; 3 is shift * 8, so for byteCount 2 and bytes 0x01, 0x02 the
	/// result is 256 + 2 = 258.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int result = 0;
		for (int shift = byteCount - 1; shift >= 0; shift--)
		{
			result += sourceStream.ReadByte() << (shift << 3);
		}
		return result;
	}

	/// <summary>
	/// Reads a 4-byte size, which counts the 8 header bytes, and a 4-byte tag. Size 1 means an
	/// 8-byte size follows; its upper half must be zero and its lower half nonzero. Size 0 is
	/// rejected.
	/// </summary>
	private void ReadChunkHeader()
	{
		int num = 16;
		chunkSize = ReadInt(4);
		chunkTag = ReadInt(4);
		if (chunkSize == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			chunkSize = ReadInt(4);
			if (chunkSize == 0)
			{
				throw new ArgumentException(PdfNamedAction.b("", num));
			}
		}
		else if (chunkSize == 0)
		{
			throw new IOException(PdfNamedAction.b("", num));
		}
	}

	private void Parse()
	{
		int num = 17;
		try
		{
			// A first value of 12 selects the tagged-chunk layout; anything else must match the
			// constant checked in the else branch.
			chunkSize = ReadInt(4);
			if (chunkSize == 12)
			{
				isComplete = true;
				chunkTag = ReadInt(4);
				if (chunkTag != 1783636000)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				if (ReadInt(4) != 218793738)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				ReadChunkHeader();
				if (chunkTag != 1718909296)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				// Chunk sizes include the 8-byte header, so chunkSize - 8 skips just the body.
				StreamBlockReader.ᜀ(sourceStream, chunkSize - 8);
				ReadChunkHeader();
				// Skips chunks until the wanted tag appears, failing on one other tag. That
				// chunk's body is not skipped, so the next header read comes from inside it.
				while (chunkTag != 1785737832)
				{
					if (chunkTag == 1785737827)
					{
						throw new IOException(PdfNamedAction.b("", num));
					}
					StreamBlockReader.ᜀ(sourceStream, chunkSize - 8);
					ReadChunkHeader();
				}
				ReadChunkHeader();
				if (chunkTag != 1768449138)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				// Height is stored before width in this layout.
				imageHeight = ReadInt(4);
				imageWidth = ReadInt(4);
				headerFlags = ReadInt(2);
				colorDepth = ReadInt(1);
				StreamBlockReader.ᜀ(sourceStream, 3);
				ReadChunkHeader();
				if (chunkTag == 1651532643)
				{
					dataBytes = AllocateChunkData(chunkSize - 8);
					sourceStream.Read(dataBytes, 0, chunkSize - 8);
				}
				else
				{
					while (chunkTag == 1668246642)
					{
						if (entries == null)
						{
							entries = new List<NullableIntList>();
						}
						entries.Add(ReadEntry());
						// A failed header read is ignored so trailing data does not abort parsing;
						// the loop goes on only while chunkTag still matches.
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
				if (chunkSize != -11534511)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				StreamBlockReader.ᜀ(sourceStream, 4);
				// Width and height come from differences of the four values, e.g. a = 100 and c =
				// 20 give width 80.
				int a = ReadInt(4);
				int b = ReadInt(4);
				int c = ReadInt(4);
				int d = ReadInt(4);
				StreamBlockReader.ᜀ(sourceStream, 16);
				pendingCount = ReadInt(2);
				colorDepth = 8;
				imageHeight = b - d;
				imageWidth = a - c;
			}
		}
		finally
		{
			// Runs on success and on failure, so a stream that cannot be parsed is still closed.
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

	/// <summary>
	/// consumed starts at 8 for the header. With chunkSize 20 and a first value of 2, consumed ends
	/// at 11 and 9 payload bytes are read; with first value 1 and chunkSize 15, consumed reaches 15
	/// and no payload is kept.
	/// </summary>
	private NullableIntList ReadEntry()
	{
		int consumed = 8;
		NullableIntList entry = new NullableIntList();
		for (int i = 0; i < 3; i++)
		{
			entry.Add(ReadInt(1));
			consumed++;
		}
		int? method = entry.FirstValue();
		if (method == 1)
		{
			entry.Add(ReadInt(4));
			consumed += 4;
		}
		else
		{
			entry.Add(0);
		}
		if (chunkSize - consumed > 0)
		{
			byte[] array = AllocateChunkData(chunkSize - consumed);
			sourceStream.Read(array, 0, chunkSize - consumed);
			entry.SetPayload(array);
		}
		return entry;
	}

	private byte[] AllocateChunkData(int length)
	{
		// The length check against remaining bytes applies only to seekable streams, such as the
		// MemoryStream built by the path and byte-array constructors.
		if (length < 0 || (sourceStream.CanSeek && length > sourceStream.Length - sourceStream.Position))
		{
			throw new IOException("Invalid JPEG 2000 box length.");
		}
		return new byte[length];
	}

	private int GetHeaderFlags()
	{
		return headerFlags;
	}

	private byte[] GetDataBytes()
	{
		return dataBytes;
	}

	private List<NullableIntList> GetEntries()
	{
		return entries;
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
		if (dataBytes != null)
		{
			dataBytes = null;
		}
		if (entries != null)
		{
			entries.Clear();
			entries = null;
		}
	}

	internal override void Save()
	{
		int num = 2;
		// Repeated calls return at once, so entries are never written twice.
		if (isSaved)
		{
			return;
		}
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new IntegerObject(Width));
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new IntegerObject(Height));
		((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
		// True only after the second header layout, because the first one leaves pendingCount at
		// -1.
		if (pendingCount > 0)
		{
			switch (pendingCount)
			{
			case 1:
				((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
				break;
			case 3:
				((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
				break;
			default:
				((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new NameObject(PdfNamedAction.b("", num)));
				break;
			}
			((ContentWriter)base.Stream).ᜀ(PdfNamedAction.b("", num), new IntegerObject(colorDepth));
		}
		isSaved = true;
		base.Stream.ᜀ(false);
		// Runs after the stream is written, so the parsed data is no longer needed.
		ReleaseResources();
	}

	/// <summary>
	/// The argument is ignored; both overloads behave the same.
	/// </summary>
	internal override void Save(int value)
	{
		Save();
	}
}
