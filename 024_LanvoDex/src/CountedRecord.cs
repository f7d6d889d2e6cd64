internal partial class CountedRecord : RecordBase
    {
        internal int Count()
        {
            return count;
        }

        internal void Count(int value)
        {
            count = value;
        }

        /// <summary>
        /// Only the low 22 bits of the stored int are kept, so 0xFFC00005 becomes 5.
        /// </summary>
        protected override void ReadContent(System.IO.BinaryReader reader)
        {
            Count(reader.ReadInt32() & 0x3FFFFF);
        }

        /// <summary>
        /// Writes Count as a full int without masking.
        /// </summary>
        protected override void WriteContent(System.IO.BinaryWriter writer)
        {
            writer.Write(Count());
        }

        public CountedRecord()
        {
        }
    }
