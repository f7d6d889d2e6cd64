/// <summary>
/// Holds a parsed offset table whose Offsets are one-based, where a zero entry means no offset of
/// its own. GetRange skips zero entries after index to reach the next real offset. For example,
/// with Offsets {1, 5, 0, 9} and index 1 it gives length 9 - 5 = 4 and start 5 - 1 = 4. Offsets
/// needs an element at position Count, because the scan can stop there.
/// </summary>
internal class OffsetTable
{
  private int count;
  private byte format;
  private int[] offsets;
  private byte[] data;
  private long start;
  private long end;

  public long Start
  {
    get
    {
      return this.start;
    }
    set
    {
      this.start = value;
    }
  }

  public long End
  {
    get
    {
      return this.end;
    }
    set
    {
      this.end = value;
    }
  }

  public int Count
  {
    get
    {
      return this.count;
    }
    set
    {
      this.count = value;
    }
  }

  public byte Format
  {
    get
    {
      return this.format;
    }
    set
    {
      this.format = value;
    }
  }

  public int[] Offsets
  {
    get
    {
      return this.offsets;
    }
    set
    {
      this.offsets = value;
    }
  }

  public byte[] Data
  {
    get
    {
      return this.data;
    }
    set
    {
      this.data = value;
    }
  }

  public void GetRange(int index, out int start, out int length)
  {
    int next = index + 1;
    while (next < this.Count && this.Offsets[next] == 0)
      ++next;
    length = this.Offsets[next] - this.Offsets[index];
    start = this.Offsets[index] - 1;
  }
}
