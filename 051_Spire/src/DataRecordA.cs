/// <summary>
/// Adds nothing of its own; the constructor hands owner, code, length and data unchanged to the
/// base class.
/// </summary>
internal class DataRecordA : sprg1
{
  public DataRecordA(spraz owner, ushort code, ushort length, byte[] data)
    : base(owner, code, length, data)
  {
  }
}
