/*
 * Growable char array with a separate fill count, used to collect text from several kinds of
 * source under a length limit given by the caller. Every append goes through EnsureSpace, which
 * allocates 64 chars on first use and doubles the array when it is full. Each append then copies
 * as much as the free space allows and loops until the source or the limit is used up. Span and
 * GetString read back the filled prefix, which always starts at offset 0.
 */
using System;

internal struct CharBuffer
{
  private char[] chars;
  private int length;

  public char[] Chars()
  {
    return this.chars;
  }

  public int Offset()
  {
    return 0;
  }

  public int Length() => this.length;

  public void SetLength(int value) => this.length = value;

  /// <summary>
  /// Reports 64 before any allocation, the size EnsureSpace creates first.
  /// </summary>
  public int Capacity() => this.chars != null ? this.chars.Length : 64;

  public CharSpan Span() => new CharSpan(this.chars, 0, this.length);

  public CharSpan Slice(int start, int count) => new CharSpan(this.chars, start, count);

  public char GetChar(int index) => this.chars[index];

  public void SetChar(int index, char value) => this.chars[index] = value;

  public void Reset() => this.length = 0;

  /// <summary>
  /// Each pass fetches a reader from the source and lets it fill the free tail. A count of zero
  /// means the source is drained, and the result only says whether anything was added.
  /// </summary>
  public bool AppendFrom(ByteSegment source, int limit)
  {
    int total = 0;
    int count;
    while ((count = this.EnsureSpace(limit)) != 0)
    {
      ByteSegment.BlockInfo reader = source.goy();
      if ((count = reader.gpw(this.chars, this.length, count)) == 0)
        break;
      this.length += count;
      total += count;
    }
    return total != 0;
  }

  public bool AppendFrom(CharHelper source, int limit)
  {
    int total = 0;
    int count;
    while ((count = this.EnsureSpace(limit)) != 0)
    {
      CharHelper.TextRunWriter writer = source.hsz();
      if ((count = writer.hut(this.chars, this.length, count)) == 0)
        break;
      this.length += count;
      total += count;
    }
    return total != 0;
  }

  public bool AppendFrom(HtmlAttribute source, int limit)
  {
    int total = 0;
    int count;
    while ((count = this.EnsureSpace(limit)) != 0)
    {
      HtmlPartCatalog.AttributeText text = source.oag();
      if ((count = text.lsc(this.chars, this.length, count)) == 0)
        break;
      this.length += count;
      total += count;
    }
    return total != 0;
  }

  public bool AppendFrom(EntryView source, int limit)
  {
    int total = 0;
    int count;
    while ((count = this.EnsureSpace(limit)) != 0)
    {
      PropertyBlock.AnnotationView annotations = source.Annotations();
      if ((count = annotations.sxv(this.chars, this.length, count)) == 0)
        break;
      this.length += count;
      total += count;
    }
    return total != 0;
  }

  public int AppendChar(char value, int limit)
  {
    if (this.EnsureSpace(limit) == 0)
      return 0;
    this.chars[this.length++] = value;
    return 1;
  }

  public int AppendString(string value, int limit)
  {
    int total = 0;
    int count;
    // Each chunk is the smaller of the free space and the part of value not yet copied, so the
    // loop ends when value is fully copied or the limit is reached. Returns the number of chars
    // copied.
    while ((count = Math.Min(this.EnsureSpace(limit), value.Length - total)) != 0)
    {
      value.CopyTo(total, this.chars, this.length, count);
      this.length += count;
      total += count;
    }
    return total;
  }

  public int AppendChars(char[] source, int offset, int count, int limit)
  {
    int total = 0;
    int chunk;
    while ((chunk = Math.Min(this.EnsureSpace(limit), count)) != 0)
    {
      // Buffer.BlockCopy counts bytes and a char is two bytes, so the char offsets and lengths are
      // doubled.
      System.Buffer.BlockCopy((Array) source, offset * 2, (Array) this.chars, this.length * 2, chunk * 2);
      this.length += chunk;
      offset += chunk;
      count -= chunk;
      total += chunk;
    }
    return total;
  }

  public string GetString(int start, int count)
  {
    return new string(this.chars, start, count);
  }

  public void Clear()
  {
    // Unlike Reset, this also drops the array, so the next append starts again from a new 64-char
    // array.
    this.chars = (char[]) null;
    this.length = 0;
  }

  private int EnsureSpace(int limit)
  {
    // Once length reaches limit, every append stops and returns nothing added.
    if (this.length >= limit)
      return 0;
    if (this.chars == null)
    {
      this.chars = new char[64];
    }
    else if (this.chars.Length == this.length)
    {
      // A full array is replaced by one twice its size with the contents copied over, for example
      // 64 to 128, so repeated appends stay cheap.
      char[] grown = new char[this.chars.Length * 2];
      Buffer.BlockCopy((Array) this.chars, 0, (Array) grown, 0, this.length * 2);
      this.chars = grown;
    }
    // Returns all free slots of the array, and callers treat this as the most they may copy in one
    // chunk.
    return this.chars.Length - this.length;
  }
}
