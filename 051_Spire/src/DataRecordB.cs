/// <summary>
/// Only forwards owner, code, length and the data bytes to the base constructor, with no further
/// behavior.
/// </summary>
internal class DataRecordB : sprg1
{
  public DataRecordB(spraz owner, ushort code, ushort length, byte[] data)
    : base(owner, code, length, data)
  {
  }
}
