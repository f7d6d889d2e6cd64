/// <summary>
/// Forwards session, two ushort values and data straight to DataRecord.
/// </summary>
internal class FontRecord : DataRecord {
 public FontRecord(ExportSessionBase session, ushort A_1, ushort A_2, byte[] data) : base(session, A_1, A_2, data) {
 }
}
