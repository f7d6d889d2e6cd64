/// <summary>
/// Writes a record that has only a header. Both WriteTo overloads pass record type 61457 with this
/// record's code, options and payload size to CellBinaryUtils. GetSize reports just the BiffHeader
/// size, so the payload size is zero.
/// </summary>
internal class DataRecord : RecordBase
{
  public DataRecord(ushort code, ushort options)
    : base(code, options)
  {
  }

  public override void WriteTo(TransferStream stream)
  {
    CellBinaryUtils.WriteCellRecord((ushort) 61457, this.GetCode(), this.GetOptions(), this.GetPayloadSize(), stream);
  }

  public override void WriteTo(byte[] buffer, ref int offset)
  {
    CellBinaryUtils.WriteCellRecord((ushort) 61457, this.GetCode(), this.GetOptions(), this.GetPayloadSize(), buffer, ref offset);
  }

  public override unsafe int GetSize()
  {
    return sizeof (BiffHeader);
  }
}
