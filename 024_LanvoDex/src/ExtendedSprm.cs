/*
 * Reads and writes a record made of the marker byte 2, an offset, and a DataBlock built from that
 * offset, which then reads or writes its own contents on the same stream.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Word.Doc;
using LanvoDex.Actions;

internal class ExtendedSprm : RecordBase {
private long offset;
private DataBlock data;

internal long Offset() {
return offset;
}
internal void SetOffset(long A_0) {
offset = A_0;
}
internal DataBlock Data() {
return data;
}
internal void SetData(DataBlock A_0) {
data = A_0;
}
public ExtendedSprm () : base () {
data = new DataBlock();
}
protected override void Read(System.IO.BinaryReader A_0) {
const int ERROR_CODE = 14;
// Any first byte other than 2 throws, and the stream is left just past that byte.
if (2 != A_0.ReadByte())
throw new Exception(PdfNamedAction.b("", ERROR_CODE));
this.SetOffset(BinaryHelper.htp(A_0));
this.SetData(new DataBlock(this.Offset()));
Data().__n5feceb66ffc86f38d952786c(A_0);
}
protected override void Write(System.IO.BinaryWriter A_0) {
const int ERROR_CODE = 14;
if(Data() == null)
throw new Exception(PdfNamedAction.b("", ERROR_CODE));
A_0.Write((byte)2);
BinaryHelper.hto(A_0, this.Offset());
Data().__n353767b239099863e13ca954(A_0);
}
}
