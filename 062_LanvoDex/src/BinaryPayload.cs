/// <summary>
/// Holds a byte array, a length that starts at 4 and a compressed flag, each read and set through a
/// pair of same-named accessor methods.
/// </summary>
internal class BinaryPayload
{
  private byte[] data;
  private int length = 4;
  private bool compressed;

  public byte[] Data()
  {
    return this.data;
  }

  public void Data(byte[] A_0)
  {
    this.data = A_0;
  }

  public int Length()
  {
    return this.length;
  }

  public void Length(int A_0)
  {
    this.length = A_0;
  }

  public bool IsCompressed()
  {
    return this.compressed;
  }

  public void IsCompressed(bool A_0)
  {
    this.compressed = A_0;
  }
}
