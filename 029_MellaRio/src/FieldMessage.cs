/// <summary>
/// Tag-128 packet with a fixed 8-byte payload, where the setters fill 16-bit fields at offsets 0
/// and 2 and single bytes at 4 and 6, leaving bytes 5 and 7 zero.
/// </summary>
internal class FieldMessage : PacketBase
{
  internal FieldMessage()
  {
    this.Tag(128);
    this.Size(8);
    this.data = new byte[8];
  }

  internal void SetWordAt2(ushort A_0)
  {
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0), 0, (System.Array) this.data, 2, 2);
  }

  internal void SetByteAt6(byte A_0)
  {
    this.data[6] = A_0;
  }

  internal void SetWordAt0(ushort A_0)
  {
    System.Array.Copy((System.Array) System.BitConverter.GetBytes(A_0), 0, (System.Array) this.data, 0, 2);
  }

  internal void SetByteAt4(byte A_0)
  {
    this.data[4] = A_0;
  }
}
