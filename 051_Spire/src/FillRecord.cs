/// <summary>
/// Hands its session, two ushort values and bytes unchanged to DataRecord.
/// </summary>
internal class FillRecord : DataRecord {
 public FillRecord(ExportSessionBase session, ushort A_1, ushort A_2, byte[] data) : base(session, A_1, A_2, data) {
 }
}
