/// <summary>
/// Fixed-capacity byte array filled in order by Append; Data returns the whole array and Length the
/// count written so far.
/// </summary>
internal class ByteBuffer
{
  private byte[] buffer;
  private int length;

  public ByteBuffer(int capacity) => this.buffer = new byte[capacity];

  public void Append(byte value)
  {
    this.buffer[this.length++] = value;
  }

  public byte[] Data() => this.buffer;

  public int Length() => this.length;
}
