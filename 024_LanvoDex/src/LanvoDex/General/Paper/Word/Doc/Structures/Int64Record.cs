/*
 * Reads and writes a record made of a count byte that must be 2, a long value, and a StreamValue
 * built from that value. Read and Write handle the parts in the same order, so a record that was
 * read can be written back the same way.
 */
using System;
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc.Structures
{
    internal class Int64Record : RecordBase
    {
        private long value;
        private StreamValue content;

        internal long Value
        {
            get { return value; }
            set { this.value = value; }
        }

        internal StreamValue Content
        {
            get { return content; }
            set { content = value; }
        }

        public Int64Record()
        {
            content = new StreamValue();
        }

        protected override void Read(BinaryReader reader)
        {
            // Any count byte other than 2 stops the read with an exception before the long value
            // is touched.
            if (2 != reader.ReadByte())
            {
                throw new Exception("cch not equals 2");
            }
            this.Value = BinaryHelper.hyg(reader);
            // Any existing Content is replaced by a StreamValue constructed from the long just
            // read, and only then is it filled from the reader.
            this.Content = new StreamValue(this.Value);
            this.Content.__n5feceb66ffc86f38d952786c(reader);
        }
        protected override void Write(BinaryWriter writer)
        {
            // Write needs a Content, so assigning null through the property makes the record
            // unwritable.
            if (this.Content == null)
                throw new Exception("SepX can not be null");
            writer.Write((byte)2);
            BinaryHelper.hyf(writer, this.Value);
            this.Content.__n06de973bb45531d52cdbd483(writer);
        }
    }
}
