/// <summary>
/// Builds a record header from a ValueStore preset with extra short 1, short 0, int 61449 and long
/// 16.
/// </summary>
internal class ConfigPacketFactory : MetaRecord
{
 public static ValueStore CreateHeader2()
 {
  ValueStore store = new ValueStore();
  store.ReplaceExtraShort(1);
  store.ReplaceShort(0);
  store.ReplaceInt(61449);
  store.ReplaceLong(16L);
  return store;
 }

 protected override DrawingRecordHeader CreateHeader()
 {
  return CreateHeader2().BuildValueRecord();
 }
}
