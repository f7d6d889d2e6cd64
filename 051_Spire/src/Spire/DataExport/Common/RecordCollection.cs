/*
 * Keeps sprdq records in insertion order in one ArrayList, offering positional access, insertion
 * and removal; enumeration and Count read that same list.
 */
using sys = System;

namespace Spire.DataExport.Common
{
	[sys.Reflection.DefaultMember("Item")]
	internal class RecordCollection : sys.Collections.IEnumerable
	{
		private sys.Collections.ArrayList items = new sys.Collections.ArrayList();

		public sys.Collections.IEnumerator GetEnumerator()
		{
			return (sys.Collections.IEnumerator) this.items.GetEnumerator();
		}

		public int Add(sprdq record)
		{
			return this.items.Add((object) record);
		}

		public void RemoveAt(int index)
		{
			this.items.RemoveAt(index);
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException when the collection is empty, since index 0 does not
		/// exist.
		/// </summary>
		public sprdq First()
		{
			return this[0];
		}

		public int IndexOf(sprdq record)
		{
			return this.items.IndexOf((object) record);
		}

		public void Insert(int index, sprdq record)
		{
			this.items.Insert(index, (object) record);
		}

		public sprdq Last()
		{
			return this[this.items.Count - 1];
		}

		/// <summary>
		/// Returns the index the record held before removal, or -1 when it was absent; only the
		/// first equal entry is removed.
		/// </summary>
		public int Remove(sprdq record)
		{
			int index = this.IndexOf(record);
			this.items.Remove((object) record);
			return index;
		}

		public sprdq this[int index]
		{
			get
			{
				return this.items[index] as sprdq;
			}
			set
			{
				this.items[index] = (object) value;
			}
		}

		public int Count
		{
			get
			{
				return this.items.Count;
			}
		}
	}
}
