    /// <summary>
    /// Wraps an ItemSource, exposes its Header and Entries unchanged, and adds a linear lookup of
    /// entries by Id.
    /// </summary>
    internal class EntryLookup
    {
        private ItemSource source;

        [System.CLSCompliant(false)]
        internal EntryLookup(ItemSource A_0)
        {
            source = A_0;
        }

        internal ItemHeader Header
        {
            get { return source.Header; }
        }

        internal ItemEntry[] Entries
        {
            get { return source.Entries; }
        }

        /// <summary>
        /// Scans in array order and returns the first entry whose Id equals A_0, so with duplicate
        /// Ids later ones are never returned; returns null on no match or an empty array.
        /// </summary>
        [System.CLSCompliant(false)]
        internal ItemEntry FindEntry(int A_0)
        {
            for (int i = 0; i < Entries.Length; i++)
            {
                ItemEntry entry = Entries[i];
                if (entry.Id == A_0)
                {
                    return entry;
                }
            }

            return null;
        }
    }
