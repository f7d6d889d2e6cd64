/*
 * Reads and writes a list of SprmRecord entries whose byte span is given by GetLength, padding the
 * body to an even byte count.
 */
using System.Collections;
using System.IO;

internal partial class SizedRecordList : EntryListBase {
   public ArrayList Items() {
      return this.items;
   }

   public void SetItems(ArrayList value) {
      this.items = value;
   }

   internal ushort GetLength() {
      return this.length;
   }

   internal void SetLength(ushort value) {
      this.length = value;
   }

   /// <summary>
   /// Reads whole records until the position reaches the end, so a record that crosses the end is
   /// still read in full. For example, length 5 reads records covering 5 bytes, then skips one pad
   /// byte.
   /// </summary>
   protected override void ReadBody(BinaryReader reader) {
      long end = reader.BaseStream.Position + (long)this.GetLength();
      while (reader.BaseStream.Position < end) {
         SprmRecord record = new SprmRecord();
         record.Read(reader);
         this.items.Add(record);
      }

      if (this.GetLength() % 2 != 0) {
         reader.ReadByte();
      }
   }

   protected override void WriteBody(BinaryWriter writer) {
      long start = writer.BaseStream.Position;
      foreach (SprmRecord record in this.items) {
         record.Write(writer);
      }

      if ((writer.BaseStream.Position - start) % 2L != 0L) {
         writer.Write((byte)0);
      }
   }

   public SizedRecordList() {
      this.items = new ArrayList();
   }
}
