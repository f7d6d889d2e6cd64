/*
 * Reads and writes a record as a 16-bit code followed by a payload block, which the constructor
 * creates so that Read and Write always have an instance to use.
 */
using System.IO;

internal partial class PdfActionEntry : RecordBase {
        internal PayloadBlock Payload {
            get { return payload; }
        }

        protected override void Read(BinaryReader reader) {
            code = reader.ReadUInt16();
            payload.__n5feceb66ffc86f38d952786c(reader);
        }

        protected override void Write(BinaryWriter writer) {
            writer.Write(code);
            payload.__n353767b239099863e13ca954(writer);
        }

        public PdfActionEntry() {
            this.payload = new PayloadBlock();
        }
    }
