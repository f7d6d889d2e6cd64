/*
 * Holds a binary record of four 16-bit words followed by a nested flags record, with two of the
 * words split into a 4-bit part and a 12-bit part. ReadFields and WriteFields use the same order:
 * index word, category/variant word, position/alignment word, trailer word, then the sub-record.
 */
using System.IO;
internal class Marker2 : RecordBase
    {
        private ushort index = 0;

        private ushort category = 0;

        private ushort variant = 0;

        private ushort position = 0;

        private ushort alignment = 0;

        private ushort trailer = 0;

        /// <summary>
        /// Created up front so that ReadFields can fill it in place through SubRecord() without a
        /// null check.
        /// </summary>
        private FlagsRecord subRecord = new FlagsRecord();

        public ushort Index()
        {
            return index;
        }

        public void Index(ushort value)
        {
            index = value;
        }

        public ushort Category()
        {
            return category;
        }

        public void Category(ushort value)
        {
            category = value;
        }

        public ushort Variant()
        {
            return variant;
        }

        public void Variant(ushort value)
        {
            variant = value;
        }

        public ushort Alignment2()
        {
            return position;
        }

        public void Position(ushort value)
        {
            position = value;
        }

        public ushort Alignment()
        {
            return alignment;
        }

        public void Alignment(ushort value)
        {
            alignment = value;
        }

        public ushort Trailer()
        {
            return trailer;
        }

        public void Trailer(ushort value)
        {
            trailer = value;
        }

        public FlagsRecord SubRecord()
        {
            return subRecord;
        }

        public void SubRecord(FlagsRecord value)
        {
            subRecord = value;
        }

        protected override void ReadFields(BinaryReader reader)
        {
            // Keeps only the low 12 bits of the first word, so 0xF123 stores 0x123 as the index.
            ushort num = reader.ReadUInt16();
            Index((ushort)(num & 4095));
            num = reader.ReadUInt16();
            // The low nibble is the category and the upper 12 bits are the variant, so 0x0135
            // gives category 5 and variant 0x13 (19).
            Category((ushort)(num & 15));
            Variant((ushort)(num >> 4));
            num = reader.ReadUInt16();
            Position((ushort)(num & 15));
            Alignment((ushort)(num >> 4));
            Trailer(reader.ReadUInt16());
            SubRecord().ReadFrom(reader);
        }

        protected override void WriteFields(BinaryWriter writer)
        {
            writer.Write(Index());
            // Reverses the split made on read; a category above 15 would spill into the variant's
            // bits, so it has to stay in 0..15.
            ushort value = (ushort)(Category() | Variant() << 4);
            writer.Write(value);
            // Alignment2() returns the position value, which goes in the low nibble; Alignment()
            // fills the upper bits, matching the third word read above.
            value = (ushort)(Alignment2() | Alignment() << 4);
            writer.Write(value);
            writer.Write(Trailer());
            SubRecord().WriteTo(writer);
        }
    }
