/*
 * Parses a stream of numbered segments, groups them by page and writes them back out. ReadSegments
 * must run once first: it checks the file header, then reads each segment header and its data.
 * Reading a header also registers the segment, either with its page or, when its page association
 * is 0, with the global set. Page-information segments (type 48) fill in page width and height.
 * Afterwards BuildOutput emits the global segments and Jbig2Page.BuildPageData emits one page's
 * segments, each in ascending segment number; embedded mode drops types 49 and 51 and rewrites
 * page associations to 1.
 */
using System.Collections.Generic;
using System.IO;

internal class Jbig2Reader
{
	/// <summary>
	/// One parsed segment; fields set to -1 mark values not yet read. CompareTo orders by Number
	/// alone, which is what keeps globalSegments in segment-number order.
	/// </summary>
	internal class Jbig2Segment : System.IComparable<Jbig2Segment>
	{
		public int Number;

		public long DataLength = -1L;

		public int PageAssociation = -1;

		/// <summary>
		/// Holds ReferredSegmentCount+1 slots; slot 0 is never filled, and the referred numbers sit
		/// in slots 1 through ReferredSegmentCount.
		/// </summary>
		public int[] ReferredSegments;

		public bool[] RetainFlags;

		public int Type = -1;

		public bool HasLongPageAssociation;

		public int ReferredSegmentCount = -1;

		public byte[] Data;

		/// <summary>
		/// Raw bytes from the segment start through the data-length field. Data stays null when
		/// DataLength was uint.MaxValue.
		/// </summary>
		public byte[] Header;

		public bool DeferredNonRetain;

		/// <summary>
		/// Offset within Header where the page association field starts; BuildPageData overwrites
		/// bytes from here.
		/// </summary>
		public int HeaderLength = -1;

		public Jbig2Segment(int number)
		{
			Number = number;
		}

		public int CompareTo(Jbig2Segment other)
		{
			return Number - other.Number;
		}
	}

	/// <summary>
	/// Collects the segments whose page association equals PageNumber, keyed by segment number so
	/// output comes out in ascending order; a repeated number replaces the earlier segment.
	/// </summary>
	internal class Jbig2Page
	{
		public int PageNumber;

		private SortedDictionary<int, Jbig2Segment> segments = new SortedDictionary<int, Jbig2Segment>();

		private Jbig2Reader reader;

		public int Width = -1;

		public int Height = -1;

		public Jbig2Page(int pageNumber, Jbig2Reader reader)
		{
			PageNumber = pageNumber;
			this.reader = reader;
		}

		/// <summary>
		/// Concatenates header then data for each segment. In embedded mode types 49 and 51 are
		/// dropped, and each header is cloned so the stored bytes stay unchanged. The page
		/// association is then set to 1: the four bytes 0,0,0,1 when DeferredNonRetain chose the
		/// long field, otherwise the single byte. A segment on page 3 thus reads as page 1.
		/// </summary>
		public byte[] BuildPageData(bool embedded)
		{
			MemoryStream memoryStream = new MemoryStream();
			foreach (int key in segments.Keys)
			{
				Jbig2Segment segment = segments[key];
				if ((segment.Type == 49 || segment.Type == 51) && embedded)
				{
					continue;
				}
				if (embedded)
				{
					byte[] array = Jbig2Reader.CloneBytes(segment.Header);
					if (segment.DeferredNonRetain)
					{
						array[segment.HeaderLength] = 0;
						array[segment.HeaderLength + 1] = 0;
						array[segment.HeaderLength + 2] = 0;
						array[segment.HeaderLength + 3] = 1;
					}
					else
					{
						array[segment.HeaderLength] = 1;
					}
					memoryStream.Write(array, 0, array.Length);
				}
				else
				{
					memoryStream.Write(segment.Header, 0, segment.Header.Length);
				}
				memoryStream.Write(segment.Data, 0, segment.Data.Length);
			}
			// ToArray still returns the contents after Close on a MemoryStream.
			memoryStream.Close();
			return memoryStream.ToArray();
		}

		public void AddSegment(Jbig2Segment segment)
		{
			segments[segment.Number] = segment;
		}
	}

	/// <summary>
	/// Segment type codes as held in the low six bits of the header flags byte.
	/// </summary>
	private const int SymbolDictionary = 0;

	private const int IntermediateTextRegion = 4;

	private const int ImmediateTextRegion = 6;

	private const int ImmediateLosslessTextRegion = 7;

	private const int PatternDictionary = 16;

	private const int IntermediateHalftoneRegion = 20;

	private const int ImmediateHalftoneRegion = 22;

	private const int ImmediateLosslessHalftoneRegion = 23;

	private const int IntermediateGenericRegion = 36;

	private const int ImmediateGenericRegion = 38;

	private const int ImmediateLosslessGenericRegion = 39;

	private const int IntermediateGenericRefinementRegion = 40;

	private const int ImmediateGenericRefinementRegion = 42;

	private const int ImmediateLosslessGenericRefinementRegion = 43;

	private const int PageInformation = 48;

	private const int EndOfPage = 49;

	private const int EndOfStripe = 50;

	private const int EndOfFile = 51;

	private const int Profiles = 52;

	private const int Tables = 53;

	private const int Extension = 62;

	private Stream stream;

	private bool isSequential;

	private bool hasPageCount;

	private bool isRead;

	/// <summary>
	/// All segments by number. pages and globalSegments are filled as each header is read.
	/// </summary>
	private SortedDictionary<int, Jbig2Segment> segments = new SortedDictionary<int, Jbig2Segment>();

	private SortedDictionary<int, Jbig2Page> pages = new SortedDictionary<int, Jbig2Page>();

	private SortedDictionary<Jbig2Segment, object> globalSegments = new SortedDictionary<Jbig2Segment, object>();

	/// <summary>
	/// Stays -1 unless the file header says a page count follows; GetPageCount does not read it.
	/// </summary>
	private int pageCount = -1;

	public Jbig2Reader(Stream stream)
	{
		this.stream = stream;
	}

	public static byte[] CloneBytes(byte[] source)
	{
		byte[] array = new byte[source.Length];
		System.Array.Copy(source, 0, array, 0, source.Length);
		return array;
	}

	/// <summary>
	/// May run only once per reader; a second call throws before touching the stream.
	/// </summary>
	public void ReadSegments()
	{
		if (isRead)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("Ú\vÛ¢·ãÉ¸Çâ¤õ¤þíöíöí\u0085ÏÈÙÜÂñûÂçÃÑÆýì÷ÿë\u0081à¾âõÒÐÔÏàþë\u0080çÊÎíÈâñ\u0080\x07Õ¢Éã¡³", 0));
		}
		isRead = true;
		ReadFileHeader();
		Jbig2Segment segment;
		// Sequential layout puts each header directly before its data, so both are read in turn
		// until the stream ends; the do-while reads at least one segment.
		if (isSequential)
		{
			do
			{
				segment = ReadSegmentHeader();
				ReadSegmentData(segment);
				segments[segment.Number] = segment;
			}
			while (stream.Position < stream.Length);
			return;
		}
		// Otherwise all headers come first, ending with a type-51 header, and the data blocks
		// follow in ascending segment-number order, which the sorted keys supply.
		do
		{
			segment = ReadSegmentHeader();
			segments[segment.Number] = segment;
		}
		while (segment.Type != 51);
		foreach (int key in segments.Keys)
		{
			ReadSegmentData(segments[key]);
		}
	}

	private void ReadSegmentData(Jbig2Segment segment)
	{
		int start = (int)stream.Position;
		// A length of uint.MaxValue leaves Data null and consumes nothing.
		if (segment.DataLength == uint.MaxValue)
		{
			return;
		}
		// Rejects lengths beyond the remaining bytes, for example 100 when only 40 are left.
		if (segment.DataLength < 0 || segment.DataLength > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
		byte[] array = new byte[(int)segment.DataLength];
		stream.Read(array, 0, array.Length);
		segment.Data = array;
		// For type 48 the stream is rewound to the data start to read width then height with
		// BitUtility.amfm. It is then restored to the end of the data so the next header is read
		// from the right place.
		if (segment.Type == 48)
		{
			int end = (int)stream.Position;
			stream.Seek(start, SeekOrigin.Begin);
			int width = BitUtility.amfm(stream);
			int height = BitUtility.amfm(stream);
			stream.Seek(end, SeekOrigin.Begin);
			Jbig2Page page = pages[segment.PageAssociation];
			if (page == null)
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ÚÉÆøÃåÊÜä¿í×þ¶üùúñ¡áæâÇÚÈ¤Ø÷", 14));
			}
			page.Width = width;
			page.Height = height;
		}
	}

	/// <summary>
	/// Parses one header starting at the current position and leaves the stream just after its
	/// data-length field.
	/// </summary>
	private Jbig2Segment ReadSegmentHeader()
	{
		int start = (int)stream.Position;
		int number = BitUtility.amfm(stream);
		Jbig2Segment segment = new Jbig2Segment(number);
		int flags = stream.ReadByte();
		// Bits 0x80 and 0x40 of the flags byte are stored as the two flags and the low six bits as
		// the type. Bit 0x40 later picks the width of the page association field.
		bool hasLongPageAssociation = (flags & 0x80) == 128;
		segment.HasLongPageAssociation = hasLongPageAssociation;
		bool deferredNonRetain = (flags & 0x40) == 64;
		int type = flags & 0x3F;
		segment.Type = type;
		int countByte = stream.ReadByte();
		// The top three bits of the next byte give the referred-segment count: 0 to 4 are inline,
		// 7 selects the long form, and 5 and 6 are rejected.
		int count = (countByte & 0xE0) >> 5;
		int[] referredSegments = null;
		bool[] retainFlags = null;
		if (count == 7)
		{
			// Long form: step back one byte so the count byte becomes the first byte of a value
			// read with amfm, keeping its low 29 bits. Retain flags follow, one bit for each of
			// count+1 entries, eight per byte; a count of 10 gives 11 flags over 2 bytes.
			stream.Seek(stream.Position - 1, SeekOrigin.Begin);
			count = BitUtility.amfm(stream) & 0x1FFFFFFF;
			if (count > stream.Length - stream.Position)
			{
				throw new EndOfStreamException();
			}
			retainFlags = new bool[count + 1];
			int retainByte = 0;
			for (int i = 0; i <= count; i++)
			{
				int bit = i % 8;
				if (bit == 0)
				{
					retainByte = stream.ReadByte();
				}
				retainFlags[i] = ((1 << bit) & retainByte) >> bit == 1;
			}
		}
		else if (count <= 4)
		{
			retainFlags = new bool[count + 1];
			// Short form: retain bits are the low five bits of the same byte, so no extra bytes
			// are read.
			countByte &= 0x1F;
			for (int j = 0; j <= count; j++)
			{
				retainFlags[j] = ((1 << j) & countByte) >> j == 1;
			}
		}
		else if (count == 5 || count == 6)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ÚÉÆøÃåÊÜä¿í×þ¶üùúñ¡áæâÇÚÈ¤Ø÷", 16));
		}
		segment.RetainFlags = retainFlags;
		segment.ReferredSegmentCount = count;
		referredSegments = new int[count + 1];
		// Referred numbers are one byte when this segment's number is at most 256, otherwise read
		// with amfo, or with amfn above 65536.
		for (int k = 1; k <= count; k++)
		{
			if (number > 256)
			{
				if (number > 65536)
				{
					referredSegments[k] = (int)BitUtility.amfn(stream);
				}
				else
				{
					referredSegments[k] = BitUtility.amfo(stream);
				}
			}
			else
			{
				referredSegments[k] = stream.ReadByte();
			}
		}
		segment.ReferredSegments = referredSegments;
		int pageAssociation;
		// Measured before the page association field, this gives the offset that BuildPageData
		// patches.
		int headerLength = (int)stream.Position - start;
		if (!deferredNonRetain)
		{
			pageAssociation = stream.ReadByte();
		}
		else
		{
			pageAssociation = BitUtility.amfm(stream);
		}
		if (pageAssociation < 0)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("ÚÉÆøÃåÊÜä¿í×þ¶üùúñ¡áæâÇÚÈ¤Ø÷", 16));
		}
		segment.PageAssociation = pageAssociation;
		segment.DeferredNonRetain = deferredNonRetain;
		segment.HeaderLength = headerLength;
		// Page association 0 marks a global segment; any other value creates its page on first
		// sight and adds the segment to it.
		if (pageAssociation > 0 && !pages.ContainsKey(pageAssociation))
		{
			pages[pageAssociation] = new Jbig2Page(pageAssociation, this);
		}
		if (pageAssociation > 0)
		{
			pages[pageAssociation].AddSegment(segment);
		}
		else
		{
			globalSegments[segment] = null;
		}
		segment.DataLength = BitUtility.amfn(stream);
		int end = (int)stream.Position;
		// Rewind to the header start and copy all its bytes, so Header is the exact header to
		// write back out.
		stream.Seek(start, SeekOrigin.Begin);
		byte[] header = new byte[end - start];
		stream.Read(header, 0, header.Length);
		segment.Header = header;
		return segment;
	}

	private void ReadFileHeader()
	{
		// Always starts at offset 0 and requires the first eight bytes to equal the expected
		// signature.
		stream.Seek(0L, SeekOrigin.Begin);
		byte[] signature = new byte[8];
		stream.Read(signature, 0, signature.Length);
		byte[] expected = new byte[] { 151, 74, 66, 50, 13, 10, 26, 10 };
		for (int i = 0; i < signature.Length; i++)
		{
			if (signature[i] != expected[i])
			{
				throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
			}
		}
		int flags = stream.ReadByte();
		// Bit 0 selects sequential layout and bit 1 clear means a page count follows; any higher
		// bit is rejected.
		isSequential = (flags & 1) == 1;
		hasPageCount = (flags & 2) == 0;
		if ((flags & 0xFC) != 0)
		{
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		if (hasPageCount)
		{
			pageCount = BitUtility.amfm(stream);
		}
	}

	public void Close()
	{
		// A second call does nothing because stream is set to null.
		if (stream != null)
		{
			stream.Close();
			stream = null;
		}
	}

	public int GetPageCount()
	{
		// Counts pages seen in segment headers, not the count from the file header.
		return pages.Count;
	}

	public int GetPageHeight(int pageNumber)
	{
		// Lookups throw KeyNotFoundException for a page number never seen in a header.
		return pages[pageNumber].Height;
	}

	public int GetPageWidth(int pageNumber)
	{
		return pages[pageNumber].Width;
	}

	public Jbig2Page GetPage(int pageNumber)
	{
		return pages[pageNumber];
	}

	/// <summary>
	/// Writes header then data for each global segment in segment-number order, skipping types 49
	/// and 51 in embedded mode. Any exception ends the loop and keeps what was already written.
	/// Returns null when nothing was written.
	/// </summary>
	public byte[] BuildOutput(bool embedded)
	{
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			foreach (Jbig2Segment current in globalSegments.Keys)
			{
				if ((current.Type == 49 || current.Type == 51) && embedded)
				{
					continue;
				}
				memoryStream.Write(current.Header, 0, current.Header.Length);
				memoryStream.Write(current.Data, 0, current.Data.Length);
			}
		}
		catch
		{
		}
		if (memoryStream.Length <= 0)
		{
			return null;
		}
		return memoryStream.ToArray();
	}
}
