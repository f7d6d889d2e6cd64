/*
 * Reads and writes an entry made of the marker byte 2, an offset, and a ValueBlock built from that
 * offset, in that order in both directions; the constructor's empty block is replaced on every
 * Read.
 */
using System;
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc.Structures
{
    internal class OffsetEntry : RecordBase
    {

        #region Class Fields
        private long offset;

        private ValueBlock value;

        #endregion

        #region Class Properties

        internal long Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        internal ValueBlock Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        #endregion


        public OffsetEntry()
        {
            this.value = new ValueBlock();
        }

        protected override void Read(BinaryReader reader)
        {
            // Any marker other than 2 aborts with an exception whose message is empty.
            if (2 != reader.ReadByte())
            {
                throw new Exception("");
            }
            this.Offset = BinaryHelper.idg(reader);
            // The block is constructed from the offset just read before it consumes its own data,
            // so the offset must be read first.
            this.Value = new ValueBlock(this.Offset);
            this.Value.__n5feceb66ffc86f38d952786c(reader);
        }

        protected override void Write(BinaryWriter writer)
        {

            // A null Value is rejected before anything is written, so no partial entry reaches the
            // writer.
            if (this.Value == null)
            {
                throw new Exception("");
            }
            writer.Write((byte)(2));
            BinaryHelper.idf(writer, this.Offset);
            this.Value.__n06de973bb45531d52cdbd483(writer);

        }


    }
}
