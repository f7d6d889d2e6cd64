/*
 * Reads and writes a record made of a marker byte 2, a number, and an SprmPayload built from that
 * number. Read throws on any other marker, and Write throws when the payload is null.
 */
using System;
using System.IO;

internal class LongSprmOperand : PropertyBase {
 private long number;
 private SprmPayload payload;

 internal long Number {
  get { return number; }
  set { number = value; }
 }

 internal SprmPayload Payload {
  get { return payload; }
  set { payload = value; }
 }

 public LongSprmOperand() {
  payload = new SprmPayload();
 }

 protected override void Read(BinaryReader b) {
  int messageKey = 3;
  if (b.ReadByte() != 2)
   throw new Exception(LanvoDex.Actions.PdfNamedAction.b("\u065f", messageKey));

  Number = BinaryFieldIO.fcd(b);
  // The payload is rebuilt from the number just read, replacing the one made by the constructor.
  Payload = new SprmPayload(Number);
  Payload.ReadFrom(b);
 }

 protected override void Write(BinaryWriter b) {
  int messageKey = 1;
  if (Payload == null)
   throw new Exception(LanvoDex.Actions.PdfNamedAction.b("⽳", messageKey));

  b.Write((byte)2);
  BinaryFieldIO.fcc(b, Number);
  Payload.WriteTo(b);
 }
}
