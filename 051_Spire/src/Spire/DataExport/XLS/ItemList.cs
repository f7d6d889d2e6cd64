/*
 * Wraps an ArrayList as an enumerable, indexable collection bound to an owner fixed at
 * construction; all members other than Owner pass straight through to that list.
 */
using System;
using System.Collections;
using System.Drawing.Design;

namespace Spire.DataExport.XLS
{
	internal class ItemList : IEnumerable
	{
		private sprf9 owner;
		private ArrayList items = new ArrayList();

		public ItemList(sprf9 owner)
		{
			this.owner = owner;
		}

		public IEnumerator GetEnumerator()
		{
			return this.items.GetEnumerator();
		}

		public int Add(object item)
		{
			return this.items.Add(item);
		}

		public void RemoveAt(int index)
		{
			this.items.RemoveAt(index);
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException on an empty list, as does Last, which then reads
		/// index -1.
		/// </summary>
		public object First()
		{
			return this[0];
		}

		public int IndexOf(object item)
		{
			return this.items.IndexOf(item);
		}

		public void Insert(int index, object item)
		{
			this.items.Insert(index, item);
		}

		public object Last()
		{
			return this[this.items.Count - 1];
		}

		/// <summary>
		/// Returns the index the item had before removal, or -1 when it is absent; only the first
		/// equal entry is removed.
		/// </summary>
		public int Remove(object item)
		{
			int result = this.IndexOf(item);
			this.items.Remove(item);
			return result;
		}

		public void Clear()
		{
			this.items.Clear();
		}

		public void Sort()
		{
			// Elements must implement IComparable, or the sort throws.
			this.items.Sort();
		}

		public void Sort(IComparer comparer)
		{
			this.items.Sort(comparer);
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}

		public object this[int index]
		{
			get
			{
				return this.items[index];
			}
			set
			{
				this.items[index] = value;
			}
		}

		public sprf9 Owner
		{
			get
			{
				return this.owner;
			}
		}
	}
}
