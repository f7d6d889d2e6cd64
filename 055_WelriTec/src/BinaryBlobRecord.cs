/*
 * Keeps a record's payload as raw bytes: Read takes GetDataLength() bytes from the stream, and
 * Write emits that same array unchanged.
 */
using System.IO;
using WelriTec.Documents;

internal class BinaryBlobRecord : BinaryRecord
    {
        private byte[] data;

        internal BinaryBlobRecord(int type, int length) : base(type, length) {
        }

        internal override void Read(BinaryReader reader) {
            this.data = reader.ReadBytes(this.GetDataLength());
        }

        internal override void Write(BinaryWriter writer) {
            writer.Write(this.data);
        }
    }
