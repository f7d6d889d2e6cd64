/// <summary>
/// Gives DataRecord its session, two ushort values and bytes unchanged.
/// </summary>
internal class NumberFormatRecord : DataRecord {
 public NumberFormatRecord(ExportSessionBase session, ushort A_1, ushort A_2, byte[] data) : base(session, A_1, A_2, data) {
 }
}
