/// <summary>
/// Maps a character to a byte code through a 256-entry table read from the reader; characters above
/// 255 map to 0.
/// </summary>
internal class CharMapEncoding : CharEncodingBase
{
  private byte[] map;

  public CharMapEncoding(ushort A_0, ushort A_1)
    : base(A_0, A_1)
  {
  }

  internal override void ReadEncoding(BinaryStateReader reader)
  {
    reader.itq();
    reader.itq();
    this.map = new byte[256];
    for (int index = 0; index < this.map.Length; ++index)
      this.map[index] = reader.itp();
    base.itu(reader);
  }

  public override int MapChar(char ch)
  {
    if ((int) ch > (int) byte.MaxValue)
      return 0;
    return (int) this.map[(int) ch];
  }
}
