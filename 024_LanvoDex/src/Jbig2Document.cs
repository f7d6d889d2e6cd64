/*
 * Parses a JBIG2 stream into segments grouped by page and re-serializes them as raw bytes.
 * ReadSegments must run first: it checks the file header, reads each segment header with
 * ReadSegmentHeader, and loads segment bodies with ReadSegmentData. ReadSegmentHeader files each
 * segment either under its page (a Page2) or in the global set when its page association is 0.
 * ExportBytes writes the global segments out, and Page2.Assemble writes one page's segments,
 * optionally rewritten to claim page 1.
 */
using System;
using System.IO;
using System.Collections.Generic;

class Jbig2Document
{
  /// <summary>
  /// These constants are the segment type codes held in the low six bits of a header's flags byte;
  /// ExportBytes and Assemble test the EndOfPage (49) and EndOfFile (51) values as literals.
  /// </summary>
  const int SymbolDictionary = 0;
  const int IntermediateTextRegion = 4;
  const int ImmediateTextRegion = 6;
  const int ImmediateLosslessTextRegion = 7;
  const int PatternDictionary = 16;
  const int IntermediateHalftoneRegion = 20;
  const int ImmediateHalftoneRegion = 22;
  const int ImmediateLosslessHalftoneRegion = 23;
  const int IntermediateGenericRegion = 36;
  const int ImmediateGenericRegion = 38;
  const int ImmediateLosslessGenericRegion = 39;
  const int IntermediateGenericRefinementRegion = 40;
  const int ImmediateGenericRefinementRegion = 42;
  const int ImmediateLosslessGenericRefinementRegion = 43;
  const int PageInformation = 48;
  const int EndOfPage = 49;
  const int EndOfStripe = 50;
  const int EndOfFile = 51;
  const int Profiles = 52;
  const int Tables = 53;
  const int Extension = 62;
  Stream stream;
  bool sequential;
  bool pageCountKnown;
  bool segmentsRead;

  /// <summary>
  /// Keyed by segment number, so iteration and the random-access data pass both go in ascending
  /// number order; a repeated number replaces the earlier entry.
  /// </summary>
  SortedDictionary<Int32, Segment> segments = new SortedDictionary<int, Segment>();
  SortedDictionary<Int32, Page2> pages = new SortedDictionary<int, Page2>();
  /// <summary>
  /// Ordered through Segment.CompareTo, so global segments export in ascending segment-number
  /// order; the values are unused.
  /// </summary>
  SortedDictionary<Segment, object> globalSegments = new SortedDictionary<Segment, object>();
  /// <summary>
  /// Set from the header only when the page count is flagged as present and otherwise stays -1;
  /// GetPageCount does not read it.
  /// </summary>
  int pageCount = -1;

  public Jbig2Document(Stream input)
  {
    stream = input;
  }

  public static byte[] CopyBytes(byte[] source)
  {
    byte[] a = new byte[source.Length];
    Array.Copy(source, 0, a, 0, source.Length);
    return a;
  }

  /// <summary>
  /// Can run only once per instance, because a second call throws. In sequential organization each
  /// header is directly followed by its data until the stream ends. Otherwise all headers come
  /// first, up to and including the end-of-file segment, and the bodies are then read in ascending
  /// segment-number order.
  /// </summary>
  public void ReadSegments()
  {
    if (segmentsRead)
    {
      throw new InvalidOperationException();
    }
    segmentsRead = true;
    this.ReadFileHeader();

    Segment segment;
    if (sequential)
    {
      do
      {
        segment = ReadSegmentHeader();
        this.ReadSegmentData(segment);
        segments[segment.SegmentNumber] = segment;
      }
      while (stream.Position < stream.Length);
      return;
    }

    do
    {
      segment = ReadSegmentHeader();
      segments[segment.SegmentNumber] = segment;
    }
    while (segment.Type != EndOfFile);

    foreach (int number in segments.Keys)
    {
      this.ReadSegmentData(segments[number]);
    }
  }

  /// <summary>
  /// A data length of 0xFFFFFFFF marks an unknown length, so nothing is read and Data stays null.
  /// For a page-information segment, the first eight body bytes are re-read as big-endian width and
  /// height, and the stream is then restored to the end of the body.
  /// </summary>
  private void ReadSegmentData(Segment segment)
  {
    int start = (int)stream.Position;
    if (segment.DataLength == 4294967295L)
    {
      return;
    }

    if (segment.DataLength > stream.Length - stream.Position)
    {
      throw new InvalidOperationException();
    }

    byte[] data = new byte[(int)segment.DataLength];
    stream.Read(data, 0, data.Length);
    segment.Data = data;

    if (segment.Type == PageInformation)
    {
      int end = (int)stream.Position;
      stream.Seek((long)start, SeekOrigin.Begin);
      int width = BitHelper.ReadInt32BigEndian(stream);
      int height = BitHelper.ReadInt32BigEndian(stream);
      stream.Seek((long)end, SeekOrigin.Begin);
      Page2 page = pages[segment.PageAssociation];
      if (page == null)
      {
        throw new InvalidOperationException();
      }
      page.Width = width;
      page.Height = height;
    }
  }

  /// <summary>
  /// Decodes one header: the number, a flags byte (bit 7 deferred non-retain, bit 6 four-byte page
  /// association, bits 0-5 type), the referred-to segment list, the page association and a
  /// four-byte data length. It then seeks back and captures the raw header bytes in Header.
  /// </summary>
  private Segment ReadSegmentHeader()
  {
    int start = (int)stream.Position;
    int number = BitHelper.ReadInt32BigEndian(stream);
    Segment segment = new Segment(number);

    int flags = stream.ReadByte();
    segment.DeferredNonRetain = (flags & 128) == 128;
    bool largePageAssociation = (flags & 64) == 64;
    segment.Type = flags & 63;

    int countByte = stream.ReadByte();
    // The top three bits hold the count; the value 7 switches to the long form, and values 5 and 6
    // are rejected.
    int referredCount = (countByte & 224) >> 5;
    int[] referred = null;
    bool[] retain = null;

    if (referredCount == 7)
    {
      // Long form: the count byte is re-read as the first byte of a 32-bit word whose low 29 bits
      // are the count. Retention bits follow, packed least significant bit first, covering
      // referredCount + 1 bits.
      stream.Seek(stream.Position - 1L, SeekOrigin.Begin);
      referredCount = BitHelper.ReadInt32BigEndian(stream) & 536870911;
      if (referredCount > stream.Length - stream.Position)
      {
        throw new InvalidOperationException();
      }
      retain = new bool[referredCount + 1];
      int retainByte = 0;
      for (int n = 0; n <= referredCount; n++)
      {
        int bit = n % 8;
        if (bit == 0)
        {
          retainByte = stream.ReadByte();
        }
        retain[n] = (1 << bit & retainByte) >> bit == 1;
      }
    }
    else if (referredCount > 4)
    {
      throw new InvalidOperationException("Xref table: State is Modified in xref");
    }
    else
    {
      // Short form: the low five bits are the retention flags. For example, a count byte of 0x43
      // gives a count of 2 and flags true, true, false for indexes 0 to 2.
      retain = new bool[referredCount + 1];
      countByte &= 31;
      for (int r = 0; r <= referredCount; r++)
      {
        retain[r] = (1 << r & countByte) >> r == 1;
      }
    }

    segment.RetainFlags = retain;
    segment.ReferredCount = referredCount;
    // Index 0 is left unused; the referred numbers fill indexes 1 through referredCount.
    referred = new int[referredCount + 1];
    for (int s = 1; s <= referredCount; s++)
    {
      // The width of each referred number depends on this segment's own number: one byte up to
      // 256, two bytes up to 65536, and four bytes above that.
      if (number > 256)
      {
        if (number > 65536)
          referred[s] = (int)BitHelper.ReadUInt32BigEndian(stream);
        else
          referred[s] = BitHelper.ReadInt16BigEndian(stream);
      }
      else
      {
        referred[s] = stream.ReadByte();
      }
    }
    segment.ReferredSegments = referred;

    int pageAssociation;
    // Records where the page field sits within Header so that Assemble can overwrite it in a copy.
    int pageAssociationOffset = (int)stream.Position - start;
    if (largePageAssociation)
      pageAssociation = BitHelper.ReadInt32BigEndian(stream);
    else
      pageAssociation = stream.ReadByte();

    if (pageAssociation < 0)
    {
      throw new InvalidOperationException("Xref table: State is Modified in xref");
    }

    segment.PageAssociation = pageAssociation;
    segment.LargePageAssociation = largePageAssociation;
    segment.PageAssociationOffset = pageAssociationOffset;

    // Page 0 marks a global segment; any other page number creates its Page2 the first time it is
    // seen.
    if (pageAssociation > 0)
    {
      if (!pages.ContainsKey(pageAssociation))
      {
        pages[pageAssociation] = new Page2(pageAssociation, this);
      }
      pages[pageAssociation].AddSegment(segment);
    }
    else
    {
      globalSegments[segment] = null;
    }

    segment.DataLength = BitHelper.ReadUInt32BigEndian(stream);
    int end = (int)stream.Position;
    stream.Seek((long)start, SeekOrigin.Begin);
    byte[] header = new byte[end - start];
    stream.Read(header, 0, header.Length);
    segment.Header = header;
    return segment;
  }

  /// <summary>
  /// Requires the fixed eight-byte signature at the start of the stream. Bit 0 of the next byte
  /// selects sequential organization, a clear bit 1 means a four-byte page count follows, and bits
  /// 2-7 must be zero.
  /// </summary>
  private void ReadFileHeader()
  {
    byte[] a;
    byte[] magic;

    int d;

    stream.Seek(0L, SeekOrigin.Begin);
    a = new byte[8];
    stream.Read(a, 0, a.Length);
    magic = new byte[] { 151, 74, 66, 50, 13, 10, 26, 10 };
    for (int c = 0; c < a.Length; c++)
    {
      if (a[c] != magic[c])
      {
        throw new InvalidOperationException(spr2476.hashcode("DRNxQQ=="));
      }
    }

    d = stream.ReadByte();
    sequential = ((d & 1) == 1);
    pageCountKnown = ((d & 2) == 0);
    if ((d & 252) != 0)
    {
      throw new InvalidOperationException(spr2476.hashcode("DRNxQQ=="));
    }

    if (pageCountKnown)
    {
      pageCount = BitHelper.ReadInt32BigEndian(stream);
    }
  }

  public void Close()
  {
    // Nulling the field makes later calls do nothing.
    if (stream != null)
    {
      stream.Close();
      stream = null;
    }
  }

  public int GetPageCount()
  {
    // Counts pages that had at least one segment, not the count declared in the header.
    return pages.Count;
  }

  public int GetPageHeight(int pageNumber)
  {
    // An unknown page number throws KeyNotFoundException; width and height stay -1 until a
    // page-information segment is read.
    return pages[pageNumber].Height;
  }

  public int GetPageWidth(int pageNumber)
  {
    return pages[pageNumber].Width;
  }

  public Page2 GetPage(int pageNumber)
  {
    return pages[pageNumber];
  }

  /// <summary>
  /// Concatenates each global segment's header and data, optionally leaving out end-of-page and
  /// end-of-file segments. Any exception, such as a null Data on an unknown-length segment, ends
  /// the loop, keeping what was written so far. The method returns null when nothing was written.
  /// </summary>
  public byte[] ExportBytes(bool skipEndSegments)
  {
    var memoryStream = new MemoryStream();
    try
    {
      foreach (Segment b in globalSegments.Keys)
      {
        if (skipEndSegments && (b.Type == 51 || b.Type == 49))
          continue;
        memoryStream.Write(b.Header, 0, b.Header.Length);
        memoryStream.Write(b.Data, 0, b.Data.Length);
      }
    }
    catch
    {
    }

    if (memoryStream.Length > 0L)
    {
      return memoryStream.ToArray();
    }
    return null;
  }

  internal class Segment : IComparable<Segment>
  {
    public Int32 SegmentNumber;
    public Int64 DataLength = -1L;
    public Int32 PageAssociation = -1;
    public Int32[] ReferredSegments;
    public Int32 Type = -1;
    public Boolean[] RetainFlags;
    public Boolean DeferredNonRetain;
    public Int32 ReferredCount = -1;
    public Byte[] Data;
    public Byte[] Header;
    public Int32 PageAssociationOffset = -1;
    public Boolean LargePageAssociation;

    public Segment(Int32 number)
    {
      SegmentNumber = number;
    }

    /// <summary>
    /// The ordering is by segment number alone, so two segments with the same number compare as
    /// equal.
    /// </summary>
    public Int32 CompareTo(Segment other)
    {
      return SegmentNumber - other.SegmentNumber;
    }
  }

  internal class Page2
  {
    public Int32 PageNumber;
    public Int32 Width = -1;
    public Int32 Height = -1;
    SortedDictionary<Int32, Segment> segments = new SortedDictionary<int, Segment>();
    Jbig2Document document;

    public Page2(Int32 pageNumber, Jbig2Document owner)
    {
      PageNumber = pageNumber;
      document = owner;
    }

    /// <summary>
    /// Writes the page's segments in ascending number order. With renumberPage set, it drops
    /// end-of-page and end-of-file segments and writes each header from a copy whose page
    /// association is set to 1: the four bytes 00 00 00 01 in large form, or a single byte 1. The
    /// stored headers are left unchanged.
    /// </summary>
    public Byte[] Assemble(Boolean renumberPage)
    {
      var memoryStream = new MemoryStream();
      byte[] array = null;
      foreach (Int32 key in segments.Keys)
      {
        Segment segment = segments[key];
        if (renumberPage)
        {
          if (segment.Type == 51 || segment.Type == 49)
            continue;
          array = Jbig2Document.CopyBytes(segment.Header);
          if (segment.LargePageAssociation)
          {
            array[segment.PageAssociationOffset + 0] = 0;
            array[segment.PageAssociationOffset + 1] = 0;
            array[segment.PageAssociationOffset + 2] = 0;
            array[segment.PageAssociationOffset + 3] = 1;
          }
          else
          {
            array[segment.PageAssociationOffset] = 1;
          }
          memoryStream.Write(array, 0, array.Length);
        }
        else
        {
          memoryStream.Write(segment.Header, 0, segment.Header.Length);
        }
        memoryStream.Write(segment.Data, 0, segment.Data.Length);
      }
      memoryStream.Close();
      return memoryStream.ToArray();
    }

    public void AddSegment(Segment segment)
    {
      segments[segment.SegmentNumber] = segment;
    }
  }
}
