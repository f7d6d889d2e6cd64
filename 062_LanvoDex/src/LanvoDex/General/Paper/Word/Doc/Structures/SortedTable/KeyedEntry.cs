/*
 * Reads and writes one keyed entry as a record. Each entry is a 16-bit flag word, then a key, then
 * an optional body. Load decides from bit 0 of the flags whether a body follows. For a body it
 * tries the extended layout and falls back to the basic one. Save writes the flag from IsExtended,
 * so that property decides both the flag value and whether Body is written.
 */
namespace LanvoDex.General.Paper.Word.Doc.Structures.SortedTable
{
    internal class KeyedEntry : RecordBase
    {
        private bool isExtended;
        private EntryKey key;
        private EntryBody body;

        internal bool IsExtended()
        {
            return this.isExtended;
        }

        internal void IsExtended(bool value)
        {
            this.isExtended = value;
        }

        internal EntryKey Key()
        {
            return this.key;
        }

        internal void Key(EntryKey value)
        {
            this.key = value;
        }

        internal EntryBody Body()
        {
            return this.body;
        }

        internal void Body(EntryBody value)
        {
            this.body = value;
        }

        protected override void Load(System.IO.BinaryReader reader)
        {
            // Only bit 0 is tested below. Other bits are not kept and are written back as zero by
            // Save.
            int num = BinaryHelper.ReadUInt16(reader);
            this.Key(new EntryKey());
            this.Key().ReadFrom(reader);
            // Bit 0 set means there is no body. For example, a flag value of 3 returns here and
            // leaves IsExtended and Body unchanged.
            if ((num & 1) == 1)
            {
                return;
            }
            this.IsExtended(true);
            this.Body(new ExtendedBody());
            // The extended layout is used only if CanRead accepts the reader. Otherwise a
            // BasicBody reads the same bytes instead.
            if (!((ExtendedBody)this.Body()).CanRead(reader))
            {
                this.Body((EntryBody)new BasicBody());
            }
            this.Body().ReadFrom(reader);
        }

        protected override void Save(System.IO.BinaryWriter writer)
        {
            int flags = 0;
            if (!this.IsExtended())
            {
                // This is the inverse of Load: a non-extended entry gets bit 0 set and its body is
                // skipped.
                flags = 1;
            }
            BinaryHelper.WriteUInt16(writer, flags);
            this.Key().WriteTo(writer);
            if (this.IsExtended())
            {
                this.Body().WriteTo(writer);
            }
        }

        /// <summary>
        /// Two entries match when their keys' Id values are equal. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool HasSameKey(KeyedEntry other)
        {
            return this.Key().Id() == other.Key().Id();
        }
    }
}
