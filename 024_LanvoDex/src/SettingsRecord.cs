/*
 * Stores a header and six long values, and reads or writes them on a binary stream in one fixed
 * order.
 */
using System.IO;

internal class SettingsRecord : SerializableBase {
 private HeaderInfo header;


 internal HeaderInfo Header {
  get {
   return header;
  }
  }


 public long Value1 { get; set; }


 public long Value2 { get; set; }


 public long Value3 { get; set; }


 public long Value4 { get; set; }


 public long Value5 { get; set; }


 public long Value6 { get; set; }


 /// <summary>
 /// Header has no setter, so both overloads below work on this one instance.
 /// </summary>
 public SettingsRecord() {
  header = new HeaderInfo();
  }


 /// <summary>
 /// Field order must match the writer overload, or the values shift.
 /// </summary>
 protected override void sqk(BinaryReader A_0) {
  Header.__n5feceb66ffc86f38d952786c(A_0);
  Value1 = BinaryHelper.esp(A_0);
  Value2 = BinaryHelper.esp(A_0);
  Value3 = BinaryHelper.esp(A_0);
  Value4 = BinaryHelper.esp(A_0);
  Value5 = BinaryHelper.esp(A_0);
  Value6 = BinaryHelper.esp(A_0);
  }


 /// <summary>
 /// Header first, then Value1 to Value6.
 /// </summary>
 protected override void sqk(BinaryWriter A_0) {
  Header.__n0e6523810856a138a75dec70(A_0);
  BinaryHelper.eso(A_0, Value1);
  BinaryHelper.eso(A_0, Value2);
  BinaryHelper.eso(A_0, Value3);
  BinaryHelper.eso(A_0, Value4);
  BinaryHelper.eso(A_0, Value5);
  BinaryHelper.eso(A_0, Value6);
  }

}
