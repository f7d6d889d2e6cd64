/*
 * Parses a binary stream made of segments and turns each segment into a processing object. Open
 * resets all state and checks for an eight-value signature. If the signature is present, it reads
 * a header flag byte; if not, it first parses any payload given through SetPayload. ReadSegments
 * then reads each segment header into a SegmentInfo and picks an Element2 subclass by the
 * segment's type number. Every element is stored in sections and processed either as soon as it is
 * read or all together after the loop, as dataFlag decides.
 */
using System;
using System.Linq;

internal class DocumentReader
{
	private ObjectReader objectReader;

	private byte[] payload;

	private HeaderReader headerReader;

	private TableReader tableReader;

	private System.Collections.IList records = new System.Collections.ArrayList();

	/// <summary>
	/// -1 after Reset; Open sets it to 1 only when no signature is found, and the header path
	/// leaves it at -1.
	/// </summary>
	private int state = -1;

	private bool priorityFlag;

	private bool dataFlag;

	private System.Collections.IList sections = new System.Collections.ArrayList();

	private BitStream stream;

	private int streamLength;

	private ByteLayout byteLayout = new ByteLayout();

	[System.Runtime.CompilerServices.SpecialName]
	internal ObjectReader GetObjectReader()
	{
		return objectReader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal HeaderReader GetHeaderReader()
	{
		return headerReader;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal TableReader GetTableReader()
	{
		return tableReader;
	}

	internal void AddRecord(Block block)
	{
		records.Add(block);
	}

	/// <summary>
	/// Reads eight values and compares them in order, so the stream has moved past eight positions
	/// whether or not they match.
	/// </summary>
	private bool HasFileSignature()
	{
		short[] array = new short[8] { 151, 74, 66, 50, 13, 10, 26, 10 };
		short[] array2 = new short[8];
		stream.zfx(array2);
		return array.SequenceEqual(array2);
	}

	internal void AlignToByte()
	{
		stream.zfx();
	}

	/// <summary>
	/// Reset runs first so that FindRecord and FindSection never see sections or records left over
	/// from an earlier call.
	/// </summary>
	internal void Open(byte[] data)
	{
		stream = new BitStream(data);
		streamLength = data.Length;
		Reset();
		bool flag = HasFileSignature();
		if (flag)
		{
			ReadFileHeader();
		}
		else
		{
			// Without a header, dataFlag is false, so each element is processed as soon as it is
			// read.
			priorityFlag = true;
			dataFlag = false;
			state = 1;
			if (payload != null)
			{
				// The payload gets its own stream and helper readers. Reset is not called again,
				// so its sections stay in the list for lookups made while the main data is parsed.
				stream = new BitStream(payload);
				streamLength = payload.Length;
				headerReader = new HeaderReader(stream);
				tableReader = new TableReader(stream);
				objectReader = new ObjectReader(stream);
				ReadSegments();
				stream = new BitStream(data);
				streamLength = data.Length;
			}
			else
			{
				stream.zfx(-8);
			}
		}
		// The helper readers are rebuilt here because the payload branch left them bound to the
		// payload stream.
		headerReader = new HeaderReader(stream);
		tableReader = new TableReader(stream);
		objectReader = new ObjectReader(stream);
		ReadSegments();
	}

	/// <summary>
	/// Returns the first block with a matching number, or null; later blocks with the same number
	/// are never returned.
	/// </summary>
	internal Block FindRecord(int number)
	{
		return (from Block record in records
			where record.anhs == number
			select record).FirstOrDefault();
	}

	/// <summary>
	/// Only type 48 segments create a Processor in ReadSegments, so this cast holds; it returns
	/// null when nothing matches.
	/// </summary>
	internal Processor FindSection(int number)
	{
		return (Processor)(from Element2 element in sections
			where element.kpc.ndo() == 48 && element.kpc.nds() == number
			select element).FirstOrDefault();
	}

	internal Element2 FindElement(int number)
	{
		return (from Element2 element in sections
			where element.kpc.ndm() == number
			select element).FirstOrDefault();
	}

	private int ReadFourBytes()
	{
		short[] buffer = new short[4];
		stream.zfx(buffer);
		return byteLayout.pzf(buffer);
	}

	internal Block ReadFirstRecord(int index)
	{
		// The index is ignored and section 1 is always used; if it is missing, calling tec on null
		// throws.
		return FindSection(1).tec();
	}

	/// <summary>
	/// The flag read through ndp selects a four-value field combined by pzf instead of a single
	/// value.
	/// </summary>
	private void ReadPageAssociation(SegmentInfo segment)
	{
		int value;
		if (!segment.ndp())
		{
			value = stream.zfw();
		}
		else
		{
			short[] buffer = new short[4];
			stream.zfx(buffer);
			value = byteLayout.pzf(buffer);
		}
		segment.ndp(value);
	}

	/// <summary>
	/// The width of each referred number depends on this segment's own number. For example, segment
	/// 300 falls in the second branch, so two values are read per reference.
	/// </summary>
	private void ReadReferredSegmentNumbers(SegmentInfo segment)
	{
		int count = segment.ndq();
		int[] array = new int[count];
		int segmentNumber = segment.ndm();
		if (segmentNumber <= 256)
		{
			for (int i = 0; i < count; i++)
			{
				array[i] = stream.zfw();
			}
		}
		else if (segmentNumber <= 65536)
		{
			short[] buffer = new short[2];
			int num2 = 0;
			while (num2 < count)
			{
				stream.zfx(buffer);
				array[num2] = byteLayout.pzg(buffer);
				num2++;
			}
		}
		else
		{
			short[] buffer2 = new short[4];
			int num3 = 0;
			while (num3 < count)
			{
				stream.zfx(buffer2);
				array[num3] = byteLayout.pzf(buffer2);
				num3++;
			}
		}
		segment.nds(array);
	}

	private void ReadDataLength(SegmentInfo segment)
	{
		short[] buffer = new short[4];
		stream.zfx(buffer);
		int num2 = byteLayout.pzf(buffer);
		segment.nds(num2);
	}

	private void ReadSegmentFlags(SegmentInfo segment)
	{
		short num2 = stream.zfw();
		segment.nds(num2);
	}

	private void ReadSegmentNumber(SegmentInfo segment)
	{
		short[] buffer = new short[4];
		stream.zfx(buffer);
		int num2 = byteLayout.pzf(buffer);
		segment.ndn(num2);
	}

	/// <summary>
	/// The top three bits give the count. For 0x45, (0x45 &amp; 0xE0) &gt;&gt; 5 gives 2, and the
	/// low five bits (5) are kept as a one-element array. Counts 5 and 6 leave the array null.
	/// </summary>
	private void ReadReferredSegmentInfo(SegmentInfo segment)
	{
		short num = stream.zfw();
		int num2 = (num & 0xE0) >> 5;
		short[] array = null;
		short lowBits = (short)(num & 0x1F);
		if (num2 <= 4)
		{
			array = new short[1] { lowBits };
		}
		else if (num2 == 7)
		{
			short[] array2 = new short[4];
			array2[0] = lowBits;
			int num3 = 1;
			while (num3 < 4)
			{
				array2[num3] = stream.zfw();
				num3++;
			}
			// For count 7, the five low bits and three more values form the real count, which is
			// checked against streamLength before any array is sized from it.
			num2 = byteLayout.pzf(array2);
			if (num2 < 0 || num2 > streamLength)
			{
				throw new System.IO.InvalidDataException("Referred segment count exceeds the available data.");
			}
			// For a count of 10, ceil(4 + 11/8) = ceil(5.375) = 6, so two more values are read.
			int num4 = (int)Math.Ceiling(4.0 + (double)(num2 + 1) / 8.0);
			array = new short[num4 - 4];
			stream.zfx(array);
		}
		segment.ndr(num2);
		segment.nds(array);
	}

	internal void ReadBits(int count)
	{
		stream.zfx(count);
	}

	internal int ReadInt()
	{
		return stream.zfy();
	}

	internal int ReadBitsValue(int count)
	{
		return stream.zfw(count);
	}

	internal short ReadShort()
	{
		return stream.zfw();
	}

	internal void ReadShorts(short[] buffer)
	{
		stream.zfx(buffer);
	}

	/// <summary>
	/// The steps must follow the stream layout, because each one reads from where the previous one
	/// stopped. Type 51 has no data length field.
	/// </summary>
	private void ReadSegmentHeader(SegmentInfo segment)
	{
		ReadSegmentNumber(segment);
		ReadSegmentFlags(segment);
		ReadReferredSegmentInfo(segment);
		ReadReferredSegmentNumbers(segment);
		ReadPageAssociation(segment);
		if (segment.ndo() != 51)
		{
			ReadDataLength(segment);
		}
	}

	private void ReadSegments()
	{
		bool flag = false;
		// The loop stops at the end of the stream or at a type 51 segment.
		while (!stream.zfz() && !flag)
		{
			SegmentInfo segmentInfo = new SegmentInfo();
			ReadSegmentHeader(segmentInfo);
			Element2 element = null;
			int num2 = segmentInfo.ndo();
			int[] referredSegments = segmentInfo.ndr();
			int referredCount = segmentInfo.ndq();
			switch (num2)
			{
			case 0:
				element = new ImageTileSet(this);
				element.kpc = segmentInfo;
				break;
			case 4:
				element = new TableLoader(this, false);
				element.kpc = segmentInfo;
				break;
			case 6:
			case 7:
				element = new TableLoader(this, true);
				element.kpc = segmentInfo;
				break;
			case 16:
				element = new ColorSection(this);
				element.kpc = segmentInfo;
				break;
			case 20:
				element = new ScanlineRenderer(this, false);
				element.kpc = segmentInfo;
				break;
			case 22:
			case 23:
				element = new ScanlineRenderer(this, true);
				element.kpc = segmentInfo;
				break;
			case 36:
				element = new GenericRegionDecoder(this, false);
				element.kpc = segmentInfo;
				break;
			case 38:
			case 39:
				element = new GenericRegionDecoder(this, true);
				element.kpc = segmentInfo;
				break;
			case 40:
				element = new FilterParameters(this, false, referredSegments, referredCount);
				element.kpc = segmentInfo;
				break;
			case 42:
			case 43:
				element = new FilterParameters(this, true, referredSegments, referredCount);
				element.kpc = segmentInfo;
				break;
			case 48:
				element = new Processor(this);
				element.kpc = segmentInfo;
				break;
			case 49:
				// Type 49 is skipped without creating or storing an element.
				continue;
			case 50:
				element = new LinkSection(this);
				element.kpc = segmentInfo;
				break;
			case 51:
				flag = true;
				continue;
			case 52:
			case 53:
				break;
			case 62:
				element = new LoopOperation(this);
				element.kpc = segmentInfo;
				break;
			default:
				Console.WriteLine(LanvoDex.Actions.PdfNamedAction.b("究萴子崕峎嵐巒幔底彠忢憤扦抨拪昬暮棰棴椶榸欺殼湀漂潄瀆灈烊焌煎牐獒珔璖瓘甚瘜皞径縠缨羪聬腮茺蒞蓲蕴薶藺袾襾謼跦軨逪鄬鉮鑰铲鏴鏶鑸閺闼隀雈韊頌颐饜駠騤驨魪鯬鳮鴰鷲黴", 5));
				break;
			}
			// Immediate processing happens only while the stream still has data left.
			if (!dataFlag && element != null && !stream.zfz())
			{
				element.kpi();
			}
			if (element != null)
			{
				sections.Add(element);
			}
		}
		// This is the deferred mode: every element collected in this pass is processed in the
		// order it was read.
		if (dataFlag)
		{
			foreach (Element2 item in sections)
			{
				item.kpi();
			}
		}
	}

	private void Reset()
	{
		priorityFlag = false;
		dataFlag = false;
		state = -1;
		sections.Clear();
		records.Clear();
	}

	private void ReadFileHeader()
	{
		short num = stream.zfw();
		// Any bit other than the two low bits only prints a warning; parsing continues.
		if ((num & 0xFC) != 0)
		{
			Console.WriteLine(LanvoDex.Actions.PdfNamedAction.b("砛碋硊碖砓砜噎噠噯噡击嚭坮噞址坰坹嚜噥噚噛圯噜坣噈墠壈垸坢噟噸堁噮嚫噼坼垺墰垿壅埥冔垭堵", 10) + num);
		}
		int num2 = num & 1;
		// A clear bit 0 defers processing, and a clear bit 1 sets priorityFlag. For example, 0x01
		// gives dataFlag false and priorityFlag true.
		dataFlag = num2 == 0;
		int num3 = num & 2;
		priorityFlag = num3 == 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.IList GetSections()
	{
		return sections;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPayload(byte[] data)
	{
		payload = data;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetState()
	{
		return state;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsPriorityFlagSet()
	{
		return priorityFlag;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsDataFlagSet()
	{
		return dataFlag;
	}
}
