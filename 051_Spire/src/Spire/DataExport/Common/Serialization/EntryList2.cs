/*
 * A growable list of UShortPair items backed by an ArrayList. Items can be appended, inserted at a
 * given position, or enumerated in list order; the indexer reads them by position.
 */
using System.Collections;

namespace Spire.DataExport.Common.Serialization
{
    internal class EntryList2 : IEnumerable
    {
        private ArrayList items = new ArrayList();

        public UShortPair this[int index]
        {
            get
            {
                return this.items[index] as UShortPair;
            }
            set
            {
                this.items[index] = value;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        /// <summary>
        /// Returns the zero-based position at which the item was appended.
        /// </summary>
        public int Add(UShortPair item)
        {
            return this.items.Add(item);
        }

        public void Insert(int index, UShortPair item)
        {
            this.items.Insert(index, item);
        }
    }
}
