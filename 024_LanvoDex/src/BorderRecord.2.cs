/*
 * Holds a fixed-layout border record and converts it to and from a binary stream. Read and Write
 * use the same field order, so a read-then-written record keeps its fields, except that bit 7 of
 * the packed second byte and the skipped 4-byte value are both written as zero.
 */
using System;
using System.IO;

using LanvoDex.General.Paper.Word.Doc;

internal class BorderRecord : RecordBase {
private int index;
private byte flags;
private byte level;
private bool flagBit2;
private bool flagBit3;
private bool flagBit4;
private bool flagBit5;
private bool flagBit6;
private byte[] extraBytes;
private byte kind;
private int dataValue;
private byte mode;
private byte weight;
private byte extraByte1;
private byte extraByte2;

public int Index() {
return index;
}
public void SetIndex(int A_0) {
index = A_0;
}
public byte Flags() {
return flags;
}
public void SetFlags(byte A_0) {
flags = A_0;
}
public byte Level() {
return level;
}
public void SetLevel(byte A_0) {
level = A_0;
}
public byte Kind() {
return kind;
}
public void SetKind(byte A_0) {
kind = A_0;
}
public byte Mode() {
return mode;
}
public void SetMode(byte A_0) {
mode = A_0;
}
public byte Weight() {
return weight;
}
public void SetWeight(byte A_0) {
weight = A_0;
}
protected override void Read(System.IO.BinaryReader A_0) {
this.index = A_0.ReadInt32();
this.flags = A_0.ReadByte();
byte flag = A_0.ReadByte();
// The packed byte is split so that bits 0-1 give level and bits 2-6 become booleans; for 0x2D,
// level is 1 and bits 2, 3 and 5 are set.
this.level = (byte) (flag & 0x03);
this.flagBit2 = (flag & 0x04) == 0x04;
this.flagBit3 = (flag & 0x08) == 0x08;
this.flagBit4 = (flag & 0x10) == 0x10;
this.flagBit5 = (flag & 0x20) == 0x20;
this.flagBit6 = (flag & 0x40) == 0x40;
extraBytes = new byte[9];
for (int i = 0; i < this.extraBytes.Length; i++)
{
this.extraBytes [i] = A_0.ReadByte();
}
this.kind = A_0.ReadByte();
this.dataValue = A_0.ReadInt32();
// This 4-byte value is read and discarded, and Write puts a zero int in its place.
A_0.ReadInt32();
this.mode = A_0.ReadByte();
this.weight = A_0.ReadByte();
this.extraByte1 = A_0.ReadByte();
this.extraByte2 = A_0.ReadByte();
}
protected override void Write(System.IO.BinaryWriter A_0) {
A_0.Write(this.index);
A_0.Write(this.flags);
// Level is ORed in without a mask, so it must stay within 0-3; a value of 5 would also set bit 2.
A_0.Write((byte) (this.level | (this.flagBit2 ? 0x04 : 0) | (this.flagBit3 ? 0x08 : 0) | (this.flagBit4 ? 0x10 : 0) | (this.flagBit5 ? 0x20 : 0) | (this.flagBit6 ? 0x40 : 0)));
byte[] sgc = this.extraBytes;
foreach (byte b in sgc)
{
A_0.Write(b);
}
A_0.Write(this.kind);
A_0.Write(this.dataValue);
A_0.Write(0);
A_0.Write(this.mode);
A_0.Write(this.weight);
A_0.Write(this.extraByte1);
A_0.Write(this.extraByte2);
}
public BorderRecord() {
}
}
