/// <summary>
/// Packs bits most-significant first into a caller-supplied byte array: a mask steps from 128 down
/// to 1, set bits add into a pending byte, and that byte is stored when the mask reaches 1 or when
/// FinishStream is called.
/// </summary>
internal class BitStreamWriter
{
  private readonly byte[] buffer;
  private int bitMask;
  private int bytePosition;
  private int currentByte;
  public BitStreamWriter(byte[] A_0)
  {
    buffer = A_0;
    ResetByte();
  }
  public int BytePosition
  {
    get
    {
      return bytePosition;
    }
    set
    {
      FinishStream();
      ResetByte();
      bytePosition = value;
    }
  }
  private bool IsLastBit
  {
    get
    {
      return bitMask == 1;
    }
  }
  public void EncodeString(string A_0)
  {
    // Characters other than '0' and '1' are skipped.
    foreach (char bit in A_0)
    {
      switch (bit)
      {
        case '0':
          AdvanceBit();
          break;
        case '1':
          AccumulateBit();
          AdvanceBit();
          break;
      }
    }
  }
  public void AccumulateBit()
  {
    unchecked
    {
      // With "101", the pending byte becomes 128 + 32 = 160.
      currentByte += (byte)bitMask;
    }
  }
  public void AdvanceBit()
  {
    if (IsLastBit)
    {
      WriteCurrentByte();
      BytePosition = BytePosition + 1;
      return;
    }
    bitMask >>= 1;
  }
  public void FinishStream()
  {
    // Mask 128 means no bit has advanced, so nothing is written.
    if (bitMask == 128)
    {
      return;
    }
    if (bytePosition >= buffer.Length)
    {
      return;
    }
    WriteCurrentByte();
  }
  private void ResetByte()
  {
    bitMask = 128;
    currentByte = 0;
  }
  private void WriteCurrentByte()
  {
    unchecked
    {
      buffer[BytePosition] = (byte)currentByte;
    }
  }
}
