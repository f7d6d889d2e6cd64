/*
 * Serializes a record body as its Payload followed by two trailing bytes: reading skips those
 * bytes, and writing emits a zero 16-bit value.
 */
using System.IO;

internal partial class PayloadRecord : EntryListBase {
   internal Payload Payload() {
      return this.payload;
   }

   internal void SetPayload(Payload value) {
      this.payload = value;
   }

   protected override void ReadBody(BinaryReader reader) {
      this.Payload().Read(reader);
      reader.ReadBytes(2);
   }

   protected override void WriteBody(BinaryWriter writer) {
      this.Payload().Write(writer);
      SprmIO.WriteUInt16(writer, 0);
   }

   public PayloadRecord() {
      this.payload = new Payload();
   }
}
