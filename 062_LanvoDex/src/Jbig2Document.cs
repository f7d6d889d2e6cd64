/*
 * Parses a JBIG2 byte stream into a list of segment objects, and gives those segments shared
 * access to its bit reader and decoders. LoadDocument resets state, checks for the file signature
 * and header, and may first decode a separate global data stream. It then hands the main stream to
 * ReadSegments. ReadSegments reads each segment header field by field and builds a segment object
 * chosen by the header's type. It decodes each segment either at once or, in random-access mode,
 * after every header has been read. Lookups by page, segment number or bitmap depth scan the
 * collected lists in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;

using LanvoDex.Actions;

internal class Jbig2Document
{
	private IRangeCoder rangeCoder;
	private byte[] fileData;
	private HuffmanDecoder huffmanDecoder;
	private MmrDecoder mmrDecoder;
	private bool pageCountFlag;
	private bool randomAccess;
	private Jbig2StreamReader reader;
	private int dataLength;
	/// <summary>
	/// Bitmaps registered by segments through AddSegment and searched by GetSegment; this list is
	/// cleared on each LoadDocument.
	/// </summary>
	private IList bitmaps = new ArrayList();
	/// <summary>
	/// Holds the four-byte value read after the file header, 1 for a stream without the signature,
	/// or -1 before anything is loaded.
	/// </summary>
	private int currentPage = -1;
	private IList segments = new ArrayList();
	private Jbig2BitOps bigEndianReader = new Jbig2BitOps();

	internal IRangeCoder SegmentReader
	{
		get { return rangeCoder; }
	}

	internal HuffmanDecoder PageInfoReader
	{
		get { return huffmanDecoder; }
	}

	internal MmrDecoder StripeReader
	{
		get { return mmrDecoder; }
	}

	internal void AddSegment(PlaneBitmap bitmap)
	{
		bitmaps.Add(bitmap);
	}

	private bool IsJbig2File()
	{
		// The eight signature bytes are read as shorts. Any mismatch returns false with those
		// eight bytes already consumed, which LoadDocument undoes by moving the pointer back.
		short[] signature = new short[8] {151, 74, 66, 50, 13, 10, 26, 10};
		short[] header = new short[8];
		reader.ReadBytes(header);
		for (int i = 0; i < signature.Length; i++)
		{
			if (signature[i] != header[i])
			{
				return false;
			}
		}
		return true;
	}

	internal void FlushDecoder()
	{
		reader.ConsumeRemainingBits();
	}

	internal void LoadDocument(byte[] data)
	{
		reader = new Jbig2StreamReader(data);
		dataLength = data.Length;
		// Clearing segments, bitmaps and flags first lets one instance load several documents in
		// turn.
		ResetDecoder();
		bool flag = IsJbig2File();
		if (flag)
		{
			ReadFileHeader();
			if (pageCountFlag)
			{
				currentPage = ReadInt32();
			}
		}
		else
		{
			pageCountFlag = true;
			randomAccess = false;
			currentPage = 1;
			// Without the signature, the data is treated as a bare segment stream. When FileData
			// was set, its segments are read and decoded first, with decoders bound to its own
			// reader, and they stay in the segment list ahead of the main stream's segments.
			if (fileData != null)
			{
				reader = new Jbig2StreamReader(fileData);
				dataLength = fileData.Length;
				huffmanDecoder = new HuffmanDecoder(reader);
				mmrDecoder = new MmrDecoder(reader);
				rangeCoder = new IRangeCoder(reader);
				ReadSegments();
				// Rebuilding the reader on data restarts at offset 0, so this path needs no
				// rewind.
				reader = new Jbig2StreamReader(data);
				dataLength = data.Length;
			}
			else
			{
				// Undoes the eight bytes consumed by the signature check, so that the first
				// segment header is read from its start.
				reader.MovePointer(-8);
			}
		}
		// The decoders are rebuilt on the current reader because segments reach it through
		// SegmentReader, PageInfoReader and StripeReader.
		huffmanDecoder = new HuffmanDecoder(reader);
		mmrDecoder = new MmrDecoder(reader);
		rangeCoder = new IRangeCoder(reader);
		ReadSegments();
	}

	internal PlaneBitmap GetSegment(int depth)
	{
		foreach (PlaneBitmap item in bitmaps)
		{
			if (item.Depth == depth)
			{
				return item;
			}
		}
		return null;
	}

	internal PageInformationSegment GetPage(int page)
	{
		foreach (Jbig2Segment item in segments)
		{
			SegmentList header = item.Segments;
			if (header.GetSegmentType() != 48)
			{
				continue;
			}
			if (header.GetPageAssociation() == page)
			{
				return (PageInformationSegment)item;
			}
		}
		return null;
	}

	internal Jbig2Segment GetRegion(int segmentNumber)
	{
		foreach (Jbig2Segment item in segments)
		{
			if (item.Segments.GetSegmentNumber() == segmentNumber)
			{
				return item;
			}
		}
		return null;
	}

	private int ReadInt32()
	{
		short[] buffer = new short[4];
		reader.ReadBytes(buffer);
		return bigEndianReader.ReadInt32(buffer);
	}

	internal PlaneBitmap GetDefaultSegment(int page)
	{
		return GetPage(1).GetPageBitmap();
	}

	private void ReadPageAssociation(SegmentList header)
	{
		int pageAssociation;
		// The flag stored by ReadSegmentFlags chooses a four-byte association over a single byte,
		// so the flags must already have been read.
		if (header.IsPageAssociationFieldLarge())
		{
			short[] buffer = new short[4];
			reader.ReadBytes(buffer);
			pageAssociation = bigEndianReader.ReadInt32(buffer);
		}
		else
		{
			pageAssociation = reader.ReadByte();
		}
		header.SetPageAssociation(pageAssociation);
	}

	private void ReadReferredToSegmentNumbers(SegmentList header)
	{
		int count = header.GetReferredToSegmentCount();
		int[] numbers = new int[count];
		// Each referred-to number is as wide as this segment's own number requires: one byte up to
		// 256, two bytes up to 65536, otherwise four. For example, segment 300 reads two-byte
		// references.
		int segmentNumber = header.GetSegmentNumber();
		if (segmentNumber <= 256)
		{
			for (int i = 0; i < count; i++)
			{
				numbers[i] = reader.ReadByte();
			}
		}
		else if (segmentNumber <= 65536)
		{
			short[] buffer = new short[2];
			for (int j = 0; j < count; j++)
			{
				reader.ReadBytes(buffer);
				numbers[j] = bigEndianReader.ReadInt16(buffer);
			}
		}
		else
		{
			short[] buffer = new short[4];
			for (int k = 0; k < count; k++)
			{
				reader.ReadBytes(buffer);
				numbers[k] = bigEndianReader.ReadInt32(buffer);
			}
		}
		header.SetReferredToSegments(numbers);
	}

	private void ReadDataLength(SegmentList header)
	{
		// ReadSegments does not skip ahead by this length, so each segment's Decode has to consume
		// its own data.
		short[] buffer = new short[4];
		reader.ReadBytes(buffer);
		int value = bigEndianReader.ReadInt32(buffer);
		header.SetDataLength(value);
	}

	private void ReadSegmentFlags(SegmentList header)
	{
		short value = reader.ReadByte();
		header.SetFlags(value);
	}

	private void ReadSegmentNumber(SegmentList header)
	{
		short[] buffer = new short[4];
		reader.ReadBytes(buffer);
		int segmentNumber = bigEndianReader.ReadInt32(buffer);
		header.SetSegmentNumber(segmentNumber);
	}

	private void ReadReferredToSegmentCount(SegmentList header)
	{
		short flags = reader.ReadByte();
		// The top three bits hold the count. With a count of up to 4, the low five bits are kept
		// as the single retention-flag entry.
		int count = (flags & 0xE0) >> 5;
		short[] retentionFlags = null;
		short firstBits = (short)(flags & 0x1F);
		if (count <= 4)
		{
			retentionFlags = new short[1] { firstBits };
		}
		else if (count == 7)
		{
			// A count of 7 marks the long form. The low five bits become the high byte of a
			// four-byte big-endian count, which the next three bytes complete.
			short[] longCount = new short[4];
			longCount[0] = firstBits;
			for (int i = 1; i < 4; i++)
			{
				longCount[i] = reader.ReadByte();
			}
			count = bigEndianReader.ReadInt32(longCount);
			// Bounding the count by the total data length rejects values the stream cannot hold
			// before any arrays are sized from them.
			if (count < 0 || count > dataLength)
			{
				throw new FormatException("Referred-to segment count exceeds the available data");
			}
			// One retention bit is needed per referred segment plus one for this segment, rounded
			// up to whole bytes. For count 10, ceil(4 + 11/8) = 6, so 2 bytes are read.
			int bytes = (int)Math.Ceiling(4.0 + (count + 1) / 8.0);
			retentionFlags = new short[bytes - 4];
			reader.ReadBytes(retentionFlags);
		}
		header.SetReferredToSegmentCount(count);
		header.SetRetentionFlags(retentionFlags);
	}

	/// <summary>
	/// Moves the reader pointer relative to its current position, in the same way as the -8 rewind
	/// in LoadDocument.
	/// </summary>
	internal void WriteCount(int offset)
	{
		reader.MovePointer(offset);
	}

	/// <summary>
	/// Reads a single bit from the shared reader.
	/// </summary>
	internal int ReadCount()
	{
		return reader.ReadBit();
	}

	internal int ReadBits(int count)
	{
		return reader.ReadBits(count);
	}

	internal short ReadByte()
	{
		return reader.ReadByte();
	}

	internal void FillBuffer(short[] buffer)
	{
		reader.ReadBytes(buffer);
	}

	private void ReadSegmentHeader(SegmentList header)
	{
		// The fields are read in stream order, and later steps depend on earlier ones. The flags
		// give the type and the association width, and the segment number fixes the width of the
		// referred-to numbers.
		ReadSegmentNumber(header);
		ReadSegmentFlags(header);
		ReadReferredToSegmentCount(header);
		ReadReferredToSegmentNumbers(header);
		ReadPageAssociation(header);
		// Type 51 headers carry no data-length field.
		if (header.GetSegmentType() != 51)
		{
			ReadDataLength(header);
		}
	}

	private void ReadSegments()
	{
		bool endOfFile = false;
		// Stops at the end of the reader's data or after a type 51 header.
		while (!reader.IsFinished() && !endOfFile)
		{
			SegmentList header = new SegmentList();
			ReadSegmentHeader(header);
			Jbig2Segment segment = null;
			int segmentType = header.GetSegmentType();
			int[] referredToSegments = header.GetReferredToSegments();
			int referredToSegmentCount = header.GetReferredToSegmentCount();
			switch (segmentType)
			{
			case 0:
				segment = new PatternDictionary(this);
				segment.Segments = header;
				break;
			case 4:
				segment = new SymbolRegion(this, false);
				segment.Segments = header;
				break;
			case 6:
			case 7:
				segment = new SymbolRegion(this, true);
				segment.Segments = header;
				break;
			case 16:
				segment = new HalftoneRegion(this);
				segment.Segments = header;
				break;
			case 20:
				segment = new TextRegion(this, false);
				segment.Segments = header;
				break;
			case 22:
			case 23:
				segment = new TextRegion(this, true);
				segment.Segments = header;
				break;
			case 36:
				segment = new BitmapRegion(this, false);
				segment.Segments = header;
				break;
			case 38:
			case 39:
				segment = new BitmapRegion(this, true);
				segment.Segments = header;
				break;
			case 40:
				segment = new GenericRegion(this, false, referredToSegments, referredToSegmentCount);
				segment.Segments = header;
				break;
			case 42:
			case 43:
				segment = new GenericRegion(this, true, referredToSegments, referredToSegmentCount);
				segment.Segments = header;
				break;
			case 48:
				segment = new PageInformationSegment(this);
				segment.Segments = header;
				break;
			// Type 49 headers produce no segment object and are not added to the list.
			case 49:
				continue;
			case 50:
				segment = new TableSegment(this);
				segment.Segments = header;
				break;
			case 51:
				endOfFile = true;
				continue;
			// Types 52 and 53 create no segment object.
			case 52:
			case 53:
				break;
			case 62:
				segment = new CountedSegmentReader(this);
				segment.Segments = header;
				break;
			default:
				Console.WriteLine(PdfNamedAction.DecryptString("", 14));
				break;
			}
			// In sequential mode, each segment decodes right after its header and reads its data
			// from the reader's current position.
			if (!randomAccess && segment != null)
			{
				segment.Decode();
			}
			segments.Add(segment);
		}
		// In random-access mode, decoding waits until every header has been read, then runs in
		// list order.
		if (randomAccess)
		{
			foreach (Jbig2Segment item in segments)
			{
				item.Decode();
			}
		}
	}

	private void ResetDecoder()
	{
		pageCountFlag = false;
		randomAccess = false;
		currentPage = -1;
		segments.Clear();
		bitmaps.Clear();
	}

	private void ReadFileHeader()
	{
		// When bit 0 is clear, random access is selected. When bit 1 is clear, pageCountFlag is
		// set, so LoadDocument reads the four-byte value into currentPage. Any higher bit only
		// prints a console message.
		short flags = reader.ReadByte();
		if ((flags & 0xFC) != 0)
		{
			Console.WriteLine(PdfNamedAction.DecryptString("", 12) + flags);
		}
		randomAccess = (flags & 1) == 0;
		pageCountFlag = (flags & 2) == 0;
	}

	internal IList Pages
	{
		get { return segments; }
	}

	internal byte[] FileData
	{
		set { fileData = value; }
	}

	internal int CurrentPage
	{
		get { return currentPage; }
	}

	internal bool IsPageCountUnknown
	{
		get { return pageCountFlag; }
	}

	internal bool IsRandomAccess
	{
		get { return randomAccess; }
	}
}
