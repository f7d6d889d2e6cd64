/// <summary>
/// Stores run-table fields set from outside. GetRunBounds skips zero offsets after index to find
/// the next one, returning their difference as length and the index offset minus one as start; for
/// offsets 1, 0, 0, 9 at index 0 the scan stops at position 3, giving length 8 and start 0.
/// </summary>
internal class RunTable
{
  private int count;
  private byte flags;
  private int[] offsets;
  private byte[] data;
  private long position;
  private long size;

  public long Position() => this.position;

  public void Position(long value) => this.position = value;

  public long Size() => this.size;

  public void Size(long value) => this.size = value;

  public int Count() => this.count;

  public void Count(int value) => this.count = value;

  public byte Flags() => this.flags;

  public void Flags(byte value) => this.flags = value;

  public int[] Offsets() => this.offsets;

  public void Offsets(int[] value) => this.offsets = value;

  public byte[] Data() => this.data;

  public void Data(byte[] value) => this.data = value;

  public void GetRunBounds(int index, out int start, out int length)
  {
    int next = index + 1;
    while (next < this.Count() && this.Offsets()[next] == 0)
      ++next;
    length = this.Offsets()[next] - this.Offsets()[index];
    start = this.Offsets()[index] - 1;
  }
}
