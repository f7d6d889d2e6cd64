/*
 * Parses a sequence of segments from a byte array: each segment header is read field by field, its
 * type code picks a ReaderBase subclass, and that object gets the header and is rendered. Load
 * first checks for a file header; with one, its flag byte sets the random-access and
 * unknown-length modes; without one, the page id becomes 1 and any bytes given through StreamData
 * are parsed before the main data. One BitReader is shared by the decoder and its ByteBuffer2,
 * ReadCursor and BitmapReader wrappers, which are rebuilt whenever the reader is replaced. Parsed
 * segments and images added through AddSegment are kept in lists and searched by page, segment
 * number or id.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal class Jbig2Decoder
{
	private ByteBuffer2 dataReader;

	private byte[] streamData;

	private ReadCursor pageReader;

	private BitmapReader bitmapReader;

	private bool randomAccess;

	private bool unknownLength;

	private BitReader reader;

	/// <summary>
	/// Length of the array behind the current reader; it bounds the long referred-segment count
	/// read in ReadReferredCount.
	/// </summary>
	private int readerLength;

	/// <summary>
	/// Filled only by AddSegment and searched by GetSegment; cleared by Reset at the start of each
	/// Load.
	/// </summary>
	private IList images = new ArrayList();

	/// <summary>
	/// Stays -1 after Reset; only the no-header path of Load sets it to 1.
	/// </summary>
	private int currentPageId = -1;

	private IList segments = new ArrayList();

	private ChecksumCalculator checksum = new ChecksumCalculator();

	/// <summary>
	/// These three accessors return the wrappers around the current reader, so a caller holding an
	/// old one keeps reading the replaced reader.
	/// </summary>
	[SpecialName]
	internal ByteBuffer2 DataReader()
	{
		return dataReader;
	}

	[SpecialName]
	internal ReadCursor PageReader()
	{
		return pageReader;
	}

	[SpecialName]
	internal BitmapReader BitmapReader()
	{
		return bitmapReader;
	}

	internal void AddSegment(ByteImage image)
	{
		images.Add(image);
	}

	/// <summary>
	/// Consumes eight values from the reader and tests them against the fixed signature; the result
	/// picks the header or no-header path in Load.
	/// </summary>
	private bool HasFileHeader()
	{
		short[] signature = new short[8]
		{
			151,
			74,
			66,
			50,
			13,
			10,
			26,
			10
		};
		short[] buffer = new short[8];
		reader.FillBuffer(buffer);
		return signature.Equals(buffer);
	}

	internal void AlignToByte()
	{
		reader.AlignToByte();
	}

	internal void Load(byte[] data)
	{
		reader = new BitReader(data);
		readerLength = data.Length;
		// Reset runs before any parsing, so segments and images from an earlier Load are dropped,
		// while streamData is kept and reused.
		Reset();
		bool hasHeader = HasFileHeader();
		if (hasHeader)
		{
			ReadFileHeader();
		}
		else
		{
			randomAccess = true;
			unknownLength = false;
			currentPageId = 1;
			if (streamData == null)
			{
				// Moves the reader back by 8, so the values consumed by the signature check are
				// parsed again as segment data.
				reader.Skip(-8);
			}
			else
			{
				reader = new BitReader(streamData);
				readerLength = streamData.Length;
				pageReader = new ReadCursor(reader);
				bitmapReader = new BitmapReader(reader);
				dataReader = new ByteBuffer2(reader);
				// Segments from the StreamData bytes are parsed first and stay in the shared
				// segments list, ahead of those from data, so later lookups can find them.
				ReadSegments();
				reader = new BitReader(data);
				readerLength = data.Length;
			}
		}
		pageReader = new ReadCursor(reader);
		bitmapReader = new BitmapReader(reader);
		dataReader = new ByteBuffer2(reader);
		ReadSegments();
	}

	internal ByteImage GetSegment(int id)
	{
		// Linear search that returns the first image with a matching id, or null if none matches.
		foreach (ByteImage image in images)
		{
			if (image.ajkl == id)
			{
				return image;
			}
		}
		return null;
	}

	internal StreamHeader2 GetPageSegment(int pageId)
	{
		foreach (ReaderBase segment in segments)
		{
			FrameHeader header = segment.Primary;
			// Only kind 48 segments are considered, and ReadSegments creates a StreamHeader2 for
			// that kind, so the cast below holds.
			if (header.Kind != 48)
			{
				continue;
			}
			if (header.Index != pageId)
			{
				continue;
			}
			return (StreamHeader2)segment;
		}
		return null;
	}

	internal ReaderBase GetRegionSegment(int number)
	{
		foreach (ReaderBase segment in segments)
		{
			// Priority holds the segment number read by ReadSegmentNumber; the first segment with
			// that number wins.
			if (segment.Primary.Priority == number)
			{
				return segment;
			}
		}
		return null;
	}

	internal ByteImage GetDocumentSegment(int pageId)
	{
		return GetPageSegment(1).Segment();
	}

	private void ReadPageAssociation(FrameHeader header)
	{
		int page;
		// The page field is four values wide when IsFlagged is set, otherwise a single byte.
		if (header.IsFlagged)
		{
			short[] buffer = new short[4];
			reader.FillBuffer(buffer);
			page = checksum.oxe(buffer);
		}
		else
		{
			page = reader.ReadByte();
		}
		header.Index = page;
	}

	private void ReadReferredSegments(FrameHeader header)
	{
		// Count comes from ReadReferredCount, so this must run after it.
		int count = header.Weight;
		int[] referred = new int[count];
		int segmentNumber = header.Priority;
		// The width of each referred number follows this segment's own number: up to 256 takes one
		// byte, up to 65536 two values, anything larger four. For example, segment 300 reads two
		// values per reference.
		if (segmentNumber > 256)
		{
			if (segmentNumber > 65536)
			{
				short[] buffer = new short[4];
				for (int i = 0; i < count; i++)
				{
					reader.FillBuffer(buffer);
					referred[i] = checksum.oxe(buffer);
				}
			}
			else
			{
				short[] buffer = new short[2];
				for (int i = 0; i < count; i++)
				{
					reader.FillBuffer(buffer);
					referred[i] = checksum.oxf(buffer);
				}
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				referred[i] = reader.ReadByte();
			}
		}
		header.Offsets = referred;
	}

	private void ReadDataLength(FrameHeader header)
	{
		short[] buffer = new short[4];
		reader.FillBuffer(buffer);
		int length = checksum.oxe(buffer);
		header.Mark = length;
	}

	private void ReadFlags(FrameHeader header)
	{
		short flags = reader.ReadByte();
		header.ApplyFlags(flags);
	}

	private void ReadSegmentNumber(FrameHeader header)
	{
		short[] buffer = new short[4];
		reader.FillBuffer(buffer);
		int number = checksum.oxe(buffer);
		header.Priority = number;
	}

	private void ReadReferredCount(FrameHeader header)
	{
		short flags = reader.ReadByte();
		// The top three bits give the referred count and the low five bits hold retention bits;
		// for example, flags 0x43 give count 2 and retention bits 3.
		int count = (flags & 0xE0) >> 5;
		short[] retention = null;
		short retentionBits = (short)(flags & 0x1F);
		if (count <= 4)
		{
			retention = new short[] { retentionBits };
		}
		else if (count == 7)
		{
			short[] countBytes = new short[4];
			countBytes[0] = retentionBits;
			for (int i = 1; i < 4; i++)
			{
				countBytes[i] = reader.ReadByte();
			}
			count = checksum.oxe(countBytes);
			if (count < 0 || count > readerLength)
			{
				throw new InvalidOperationException();
			}
			// This reads ceil((count + 1) / 8) retention values; for example, count 10 gives
			// ceil(5.375) = 6 total and 2 remaining.
			int total = (int)Math.Ceiling(4d + (count + 1) / 8d);
			int remaining = total - 4;
			retention = new short[remaining];
			reader.FillBuffer(retention);
		}
		header.Weight = count;
		header.Samples = retention;
	}

	internal void SkipBits(int count)
	{
		reader.Skip(count);
	}

	internal int ReadUInt32()
	{
		return reader.ReadBit();
	}

	internal int ReadBits(int count)
	{
		return reader.ReadBits(count);
	}

	internal short ReadShort()
	{
		return reader.ReadByte();
	}

	internal void ReadShorts(short[] buffer)
	{
		reader.FillBuffer(buffer);
	}

	private void ReadSegmentHeader(FrameHeader header)
	{
		// Order matters: ReadReferredSegments needs the Priority set here and the Weight set by
		// ReadReferredCount.
		ReadSegmentNumber(header);
		ReadFlags(header);
		ReadReferredCount(header);
		ReadReferredSegments(header);
		ReadPageAssociation(header);
		// Kind 51 segments carry no data length field.
		if (header.Kind != 51)
		{
			ReadDataLength(header);
		}
	}

	private void ReadSegments()
	{
		bool finished = false;
		// Parsing stops at the end of the data or after a kind 51 segment.
		while (!reader.IsNearEnd() && !finished)
		{
			FrameHeader header = new FrameHeader();
			ReadSegmentHeader(header);
			ReaderBase segment = null;
			int kind = header.Kind;
			int[] offsets = header.Offsets;
			int weight = header.Weight;
			switch (kind)
			{
			case 0:
				segment = new ImageTileDecoder(this);
				break;
			case 4:
				segment = new TableBuilder(this, false);
				break;
			case 6:
			case 7:
				segment = new TableBuilder(this, true);
				break;
			case 16:
				segment = new SegmentBuilder(this);
				break;
			case 20:
				segment = new PatternDictionary2(this, false);
				break;
			case 22:
			case 23:
				segment = new PatternDictionary2(this, true);
				break;
			case 36:
				segment = new GenericRegionDecoder(this, false);
				break;
			case 38:
			case 39:
				segment = new GenericRegionDecoder(this, true);
				break;
			case 40:
				segment = new ColorMapFilter(this, false, offsets, weight);
				break;
			case 42:
			case 43:
				segment = new ColorMapFilter(this, true, offsets, weight);
				break;
			case 48:
				segment = new StreamHeader2(this);
				break;
			// Kinds 49, 52 and 53 produce no segment object, and unrecognised kinds only log a
			// message.
			case 49:
				break;
			case 50:
				segment = new RepeatLoop(this);
				break;
			case 51:
				finished = true;
				break;
			case 52:
			case 53:
				break;
			case 62:
				segment = new LoopInstruction(this);
				break;
			default:
				Console.WriteLine(PdfNamedAction.b("", 9));
				break;
			}
			if (segment != null)
			{
				// Primary is assigned before Render runs, so the segment can reach its header.
				segment.Primary = header;
			}
			// Outside unknown-length mode each segment renders as soon as it is read, unless the
			// reader is already near the end; it is still added to the list.
			if (!unknownLength && segment != null && !reader.IsNearEnd())
			{
				segment.Render();
			}
			if (segment != null)
			{
				segments.Add(segment);
			}
		}
		// In unknown-length mode all headers are read first, then every listed segment renders in
		// order.
		if (unknownLength)
		{
			foreach (ReaderBase segment in segments)
			{
				segment.Render();
			}
		}
	}

	private void Reset()
	{
		randomAccess = false;
		unknownLength = false;
		currentPageId = -1;
		segments.Clear();
		images.Clear();
	}

	private void ReadFileHeader()
	{
		short flags = reader.ReadByte();
		// Set bits other than the low two only produce a warning; parsing continues.
		if ((flags & 0xFC) != 0)
		{
			Console.WriteLine(PdfNamedAction.b("", 8) + flags);
		}
		int organisationBit = flags & 1;
		// A clear bit 0 turns on unknown-length mode, and a clear bit 1 turns on random access.
		unknownLength = organisationBit == 0;
		int pageCountBit = flags & 2;
		randomAccess = pageCountBit == 0;
	}

	[SpecialName]
	internal IList Segments()
	{
		return segments;
	}

	[SpecialName]
	internal void StreamData(byte[] data)
	{
		streamData = data;
	}

	[SpecialName]
	internal int CurrentPageId()
	{
		return currentPageId;
	}

	[SpecialName]
	internal bool IsRandomAccess()
	{
		return randomAccess;
	}

	[SpecialName]
	internal bool HasUnknownLength()
	{
		return unknownLength;
	}
}
