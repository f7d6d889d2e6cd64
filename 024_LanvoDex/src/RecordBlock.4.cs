/*
 * Serializes a block made of a length, a revision number, a list of short entries and a list of
 * NestedRecord2 children. ReadPayload clears both lists, reads revision + 1 entries, and then
 * reads children until the stored length is used up. WritePayload writes the same fields in the
 * same order and takes the length from GetSize.
 */
using System.Collections;
using System.IO;

    internal partial class RecordBlock : SerializableBase
    {
        internal short GetRevision()
        {
            return this.gfc;
        }

        internal void SetRevision(short value)
        {
            this.gfc = value;
        }

        internal System.Collections.ArrayList GetEntries()
        {
            return this.gfd;
        }

        internal void SetEntries(System.Collections.ArrayList value)
        {
            this.gfd = value;
        }

        internal System.Collections.ArrayList GetChildren()
        {
            return this.gfe;
        }

        internal void SetChildren(System.Collections.ArrayList value)
        {
            this.gfe = value;
        }

        private int GetSize()
        {
            // Counts 3, plus 2 per entry, plus 20 per child; for 2 entries and 1 child that gives
            // 27, and 26 is written.
            return 3 + this.GetEntries().Count * 2 + this.GetChildren().Count * 20;
        }

        protected override void ReadPayload(System.IO.BinaryReader reader)
        {
            this.GetEntries().Clear();
            this.GetChildren().Clear();
            int length = BinaryHelper.esq(reader);
            // end marks where the children stop, so no child count is stored. The entry count is
            // not stored either: it is revision + 1, so revision 2 reads three entries. A written
            // block reads back intact only when its entry list has exactly that size.
            long end = reader.BaseStream.Position + length - 1L;
            this.SetRevision(BinaryHelper.eso(reader));
            for (int index = 0; index <= this.GetRevision(); index++)
            {
                this.GetEntries().Add(reader.ReadInt16());
            }
            while (end > reader.BaseStream.Position)
            {
                NestedRecord2 child = new NestedRecord2();
                child.__n5feceb66ffc86f38d952786c(reader);
                this.GetChildren().Add(child);
            }
        }

        protected override void WritePayload(System.IO.BinaryWriter writer)
        {
            BinaryHelper.eso(writer, this.GetSize() - 1);
            BinaryHelper.eso(writer, this.GetRevision());
            foreach (short entry in this.GetEntries())
            {
                writer.Write(entry);
            }
            foreach (NestedRecord2 child in this.GetChildren())
            {
                child.__n0e6523810856a138a75dec70(writer);
            }
        }

        public RecordBlock()
        {
            this.gfd = new System.Collections.ArrayList();
            this.gfe = new System.Collections.ArrayList();
        }
    }
