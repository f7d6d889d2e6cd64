/*
 * Keeps sprbd entries in an ArrayList in the order they are added or inserted, and offers
 * positional add, insert, indexed access and enumeration.
 */
namespace Spire.DataExport
{
    using System.Collections;

    internal class EntryCollection : IEnumerable
    {
        private ArrayList items = new ArrayList();

        /// <summary>
        /// Returns the zero-based index the entry was stored at, so the first Add returns 0.
        /// </summary>
        public int Add(sprbd entry)
        {
            return this.items.Add(entry);
        }

        public sprbd this[int index]
        {
            get
            {
                return (this.items[index] as sprbd);
            }
            set
            {
                this.items[index] = value;
            }
        }

        public void Insert(int index, sprbd entry)
        {
            this.items.Insert(index, entry);
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }
}
