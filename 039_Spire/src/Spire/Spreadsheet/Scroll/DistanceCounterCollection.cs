/*
 * Maps an ordered run of items, each with its own distance, to cumulative distances and back, so
 * that a distance can be turned into an item index and an index into a start distance. Only a
 * prefix of the items is stored as entries in a TreeTableWithCounter, which sums their magnitudes.
 * Items past that prefix all count as DefaultDistance and are handled with plain arithmetic. The
 * prefix grows on demand up to the highest index that is set, cleared or given a nested
 * collection. An item can host a nested collection whose TotalDistance becomes that item's
 * distance through NestedTreeTableVisibleCounterSource, and the Resolve methods descend into such
 * nested collections to refine a distance.
 */
using System;
using Spire.Windows.Collections;

namespace Spire.Spreadsheet.Scroll
{
    internal class DistanceCounterCollection : IDistanceCounterCollection
    {
		/// <summary>
		/// Holds the stored prefix of items; the Magnitude(0) seed is the start value for the
		/// summed distances.
		/// </summary>
		TreeTableWithCounter m_TreeTable;

		/// <summary>
		/// Logical item count, which is kept apart from the number of stored entries; items between
		/// the two read as DefaultDistance.
		/// </summary>
		int m_Count = 0;

		double m_DefaultDistance = 1;

		public DistanceCounterCollection()
		{
			m_TreeTable = new TreeTableWithCounter(new Magnitude(0), false);
		}

		/// <summary>
		/// Removes every stored entry but keeps Count and DefaultDistance, so afterwards each item
		/// reads as DefaultDistance.
		/// </summary>
		public void Clear()
		{
			m_TreeTable.Clear();
		}

		//Provides the general interface of IDistanceCounterCollection:

		public int Count
		{
			get
			{
				return m_Count;
			}
			// Only records the new count and adds or removes no stored entries.
			set
			{
				m_Count = value;
			}
		}

		public double DefaultDistance
		{
			get
			{
				return m_DefaultDistance;
			}
			// Changes the distance of every unstored item at once; stored entries keep their own
			// values.
			set
			{
				m_DefaultDistance = value;
			}
		}

		public double TotalDistance
		{
			get
			{
				// Items past the stored prefix add DefaultDistance each. With DefaultDistance 10,
				// Count 5 and three stored entries summing to 50, this gives 50 + 2 * 10 = 70.
				int deltaCount = (int)Count - (int)InternalCount;

				return InternalTotalDistance + deltaCount * DefaultDistance;
			}

		}

		public void SetDistanceRange(int begin, int end, double distance)
		{
			CheckRange("begin", 0, Count - 1, begin);
			CheckRange("begin", 0, Count - 1, end);

			// Stores entries up to end first, so that every index in the loop has a tree entry to
			// update.
			IncreaseInternalCounter(end + 1);

			for (int i = begin; i <= end; i++)
			{
				TreeTableWithCounterEntry entry = m_TreeTable[i];

				Magnitude current = (Magnitude)entry.GetStartRange();

				// Entries that already hold the distance are skipped, so their counters are left
				// as they are.
				if (current.GetMagnitude() == distance)
					continue;

				entry.SetCounter(new CounterSourceBase(distance));

				entry.SetExpanded(true);
			}
		}


		public void AttachNested(int index, IDistanceCounterCollection nestedCounter)
		{
			CheckRange("index", 0, Count - 1, index);

			// The item needs a stored entry before its counter can be swapped for the nested one.
			IncreaseInternalCounter(index + 1);

			TreeTableWithCounterEntry entry = m_TreeTable[index];

			NestedTreeTableVisibleCounterSource counterSource = new NestedTreeTableVisibleCounterSource(this, nestedCounter);

			entry.SetCounter(counterSource);

			// Entry is assigned after the counter is set, so that the source's Refresh can reach
			// this entry later.
			entry.SetExpanded(false);

			counterSource.Entry = entry;
		}

		public IDistanceCounterCollection GetNestedCollection(int index)
		{
			// Items past the stored prefix can't carry a nested collection, so they give null
			// without touching the tree.
			if (index >= m_TreeTable.GetInternalCount())
				return null;

			TreeTableWithCounterEntry entry = m_TreeTable[index];

			if (entry == null)
				return null;

			NestedTreeTableVisibleCounterSource counterSource = entry.GetCounter() as NestedTreeTableVisibleCounterSource;

			if (counterSource == null)
				return null;

			return counterSource.NestedDistances;
		}

		/// <summary>
		/// Finds the item at distance and, when it hosts a nested collection, resolves the
		/// remaining offset inside it, returning item start plus nested result if that lies within
		/// the nested total. Otherwise it moves to the index that FindIndexBefore returns and gives
		/// its start distance, or NaN when that index is outside 0 to Count - 1.
		/// </summary>
		public double ResolveDistance(double distance)
		{
			int index = FindIndexAtDistance(distance);

			double result = GetDistanceAt(index);

			double restDistance = distance - result;

			IDistanceCounterCollection nested = GetNestedCollection(index);

			if (nested != null)
			{
				double restResult = nested.ResolveDistance(restDistance);

				if (!double.IsNaN(restResult) && restResult >= 0 && restResult < nested.TotalDistance)
					return result + restResult;
			}

			index = FindIndexBefore(index);

			if (index < 0 || index >= Count)
				return double.NaN;

			return GetDistanceAt(index);
		}

		public double ResolveDistanceDetailed(double distance)
		{
			int index = FindIndexAtDistance(distance);

			double indexDistance = GetDistanceAt(index);

			double restDistance = distance - indexDistance;

			IDistanceCounterCollection nested;

			// Only a positive remainder reaches into the current item's nested collection; at an
			// exact item start the code instead takes the index from FindIndexAfter.
			if (restDistance > 0)
			{
				nested = GetNestedCollection(index);

				if (nested == null)
					return GetDistanceAt(index);

				double restResult = nested.ResolveDistanceDetailed(restDistance);

				if (double.IsNaN(restResult) || restResult < 0 || restResult >= nested.TotalDistance)
					return GetDistanceAt(index);

				return indexDistance + restResult;
			}

			index = FindIndexAfter(index);

			if (index < 0 || index >= Count)
				return double.NaN;

			indexDistance = GetDistanceAt(index);

			nested = GetNestedCollection(index);

			if (nested == null)
				return indexDistance;

			// Resolving at the nested total gives the position the nested collection reports for
			// its end, which is then offset by the item's start.
			restDistance = nested.TotalDistance;
			double restIndex = nested.ResolveDistanceDetailed(restDistance);

			if (double.IsNaN(restIndex) || restIndex < 0 || restIndex >= nested.TotalDistance)
				return indexDistance;

			return indexDistance + restIndex;
		}

		public double ResolveDistanceStart(double distance)
		{
			int index = FindIndexAtDistance(distance);

			double indexDistance = GetDistanceAt(index);

			double restDistance = distance - indexDistance;

			// A distance that falls exactly on an item start returns that start without looking
			// into any nested collection.
			if (restDistance <= 0)
				return GetDistanceAt(index);

			IDistanceCounterCollection nested = GetNestedCollection(index);

			if (nested == null)
				return GetDistanceAt(index);

			double restResult = nested.ResolveDistanceStart(restDistance);

			if (double.IsNaN(restResult) || restResult < 0 || restResult >= nested.TotalDistance)
				return GetDistanceAt(index);

			return indexDistance + restResult;
		}

		public void SetCounterSource(ITreeTableCounterSource source)
		{
			// NestedTreeTableVisibleCounterSource calls this on the collection it wraps, handing
			// itself to the tree's Lock.
			m_TreeTable.Lock(source);
		}

		public void ClearDistanceRange(int index, int end)
		{
			CheckRange("index", 0, Count - 1, index);
			CheckRange("index", 0, Count - 1, end);

			// A range that starts past the stored prefix is already all defaults, so there is
			// nothing to clear.
			if (index >= m_TreeTable.GetInternalCount())
				return;

			// When the whole range is stored, the entries are reset in place to DefaultDistance
			// and stay in the tree.
			if (end < m_TreeTable.GetInternalCount())
			{
				for (int i = index; i <= end; i++)
				{
					TreeTableWithCounterEntry entry = m_TreeTable[i];

					Magnitude current = (Magnitude)entry.GetStartRange();

					if (current.GetMagnitude() == DefaultDistance)
						continue;

					entry.SetCounter(DefaultDistance);
					entry.SetExpanded(false);
				}

				return;
			}

			// A range that runs past the stored prefix is cleared by removing entries from index
			// to the end of the prefix; from index 0 the whole tree is cleared, and the loop below
			// then has nothing left.
			if (index == 0)
				Clear();

			end = m_TreeTable.GetInternalCount() - 1;

			// Removing from the last entry back keeps the indices of the entries not yet visited
			// valid.
			for (int i = end; i >= index; i--)
			{
				TreeTableWithCounterEntry entry = m_TreeTable[i];

				Magnitude current = (Magnitude)entry.GetStartRange();

				if (current.GetMagnitude() != DefaultDistance)
					entry.SetExpanded(false);

				m_TreeTable.Remove(entry);
			}
		}

		public double this[int index]
		{
			get
			{
				CheckRange("index", 0, Count - 1, index);

				// Unstored items read as the default, with no tree access.
				if (index >= InternalCount)
					return DefaultDistance;

				Magnitude current = (Magnitude)m_TreeTable[index].GetStartRange();

				return current.GetMagnitude();
			}
			set
			{
				CheckRange("index", 0, Count - 1, index);

				// Setting an unstored item first grows the prefix through it, filling the gap with
				// default entries.
				if (index >= InternalCount)
					IncreaseInternalCounter(index + 1);

				TreeTableWithCounterEntry entry = m_TreeTable[index];

				Magnitude current = (Magnitude)entry.GetStartRange();

				if (current.GetMagnitude() != value)
				{
					entry.SetCounter(new CounterSourceBase(value));
					entry.SetExpanded(false);
				}
			}
		}

		/// <summary>
		/// Returns the index of the stored entry that follows index in the tree, or index + 1 past
		/// the prefix. At the last stored entry it gives InternalCount if unstored items remain, or
		/// -1 if none do.
		/// </summary>
		public int FindIndexBefore(int index)
		{
			CheckRange("index", 0, Count - 1, index);

			if (index >= InternalCount)
				return index + 1;

			TreeTableWithCounterEntry entry = m_TreeTable[index];

			entry = m_TreeTable.NextEntry(entry);

			if (entry != null)
				return m_TreeTable.GetIndexOfEntry(entry);

			if (InternalCount >= Count)
				return -1;

			return InternalCount;
		}

		public int FindIndexAfter(int index)
		{
			// Unlike most checks, index may equal Count here.
			CheckRange("index", 0, Count, index);

			// Index 0 and indices past the prefix step back by plain arithmetic; 0 gives -1.
			if (index > InternalCount || index == 0)
				return index - 1;

			TreeTableWithCounterEntry entry;

			if (index == InternalCount)
			{
				entry = m_TreeTable[index - 1];
				Magnitude distance = (Magnitude)entry.GetStartRange();

				// At the end of the prefix, a last stored entry with zero distance is passed over
				// by stepping back one more entry.
				if (distance.GetMagnitude() == 0)
					entry = m_TreeTable.PreviousEntry(entry);
			}
			else
			{
				entry = m_TreeTable[index];

				entry = m_TreeTable.PreviousEntry(entry);
			}

			return m_TreeTable.GetIndexOfEntry(entry);
		}

		public int FindIndexAtDistance(double distance)
		{
			if (InternalCount == 0)
			{
				// With nothing stored, the index is the distance divided by the default and
				// rounded down: distance 25 with default 10 gives 2.
				return (int)Math.Floor(distance / DefaultDistance);
			}

			int deltaIndex = 0;
			double internalTotalDistance = InternalTotalDistance;

			if (distance >= internalTotalDistance)
			{
				// Past the stored total, whole default-sized items are counted on. With internal
				// total 50, three stored items and default 10, distance 65 gives 3 + floor(15 /
				// 10) = 4.
				deltaIndex = (int)Math.Floor((distance - internalTotalDistance) / DefaultDistance);

				return InternalCount + deltaIndex;
			}

			LoaderBase node = m_TreeTable.GetEntryAtDistance(new Magnitude(distance), 32768, false);

			return m_TreeTable.GetIndexOfEntry((ITreeNode)node) + deltaIndex;
		}

		public double GetDistanceAt(int index)
		{
			// Accepts 0 to Count + 1; Count + 1 stands for the total distance.
			CheckRange("index", 0, Count + 1, index);

			if (index == Count + 1)
				return TotalDistance;

			if (index == 0)
				return 0;

			int restIndex = 0;
			int internalCount = InternalCount;

			if (internalCount == 0)
				return index * DefaultDistance;

			Magnitude end;

			if (index < internalCount)
			{
				end = (Magnitude)m_TreeTable[index].GetEndRange();
			}
			else
			{
				// Past the prefix, the tree total is extended by whole defaults. With three stored
				// entries summing to 50 and default 10, index 4 gives 50 + 1 * 10 = 60.
				restIndex = index - internalCount;
				end = (Magnitude)m_TreeTable.GetTotal();
			}

			return end.GetMagnitude() + restIndex * DefaultDistance;
		}

		public void InsertDistances(int index, int count)
		{
			Count += count;

			// Inserting at or past the end of the prefix only grows Count, since unstored items
			// are implicit defaults.
			if (index >= InternalCount)
				return;

			// New default entries go in at index, so later stored entries shift up and keep their
			// distances.
			for (int i = 0; i < count; i++)
			{
				TreeTableWithCounterEntry entry = new TreeTableWithCounterEntry();
				entry.SetCounter(new CounterSourceBase(DefaultDistance));
				((ITreeTableEntryBinder)entry).RegisterTreeTable(m_TreeTable);

				m_TreeTable.Insert(index + i, entry);

				entry.SetExpanded(false);
			}
		}

		public void RemoveDistances(int index, int count)
		{
			Count -= count;

			if (index >= InternalCount)
				return;

			// Removing from the highest index down keeps lower indices valid; indices past the
			// prefix are skipped.
			for (int i = count - 1; i >= 0; i--)
			{
				int entryIndex = index + i;

				if (entryIndex >= InternalCount)
					continue;

				TreeTableWithCounterEntry entry = m_TreeTable[entryIndex];
				entry.SetExpanded(false);

				m_TreeTable.Remove(entry);
			}
		}

		/// <summary>
		/// Appends default entries until the tree holds count entries, and does nothing when it
		/// already holds that many. Filling an empty tree is wrapped in BeginInit and EndInit.
		/// </summary>
		private void IncreaseInternalCounter(int count)
		{
			int oldCount = m_TreeTable.GetInternalCount();
			TreeTableWithCounterEntry entry;

			if (oldCount == 0)
			{
				m_TreeTable.BeginInit();

				for (int i = 0; i < count; i++)
				{
					entry = new TreeTableWithCounterEntry();
					entry.SetCounter(new CounterSourceBase(DefaultDistance));
					((ITreeTableEntryBinder)entry).RegisterTreeTable(m_TreeTable);

					m_TreeTable.Append(entry);
				}

				m_TreeTable.EndInit();
				return;
			}

			for (int i = oldCount; i < count; i++)
			{
				entry = new TreeTableWithCounterEntry();
				entry.SetCounter(new CounterSourceBase(DefaultDistance));
				((ITreeTableEntryBinder)entry).RegisterTreeTable(m_TreeTable);

				m_TreeTable.Append(entry);
			}
		}

		private int InternalCount
		{
			get
			{
				return m_TreeTable.GetInternalCount();
			}
			set
			{
				// Only growth takes effect; a smaller value leaves the stored entries untouched.
				if (value >= InternalCount)
				{
					IncreaseInternalCounter(value);
					return;
				}
			}
		}

		private double InternalTotalDistance
		{
			get
			{
				int internalCount = InternalCount;

				if (internalCount == 0)
					return 0;

				Magnitude total = (Magnitude)m_TreeTable.GetTotal();

				return total.GetMagnitude();
			}
		}

		private void CheckRange(string argumentName, int minIndex, int maxIndex, int argument)
		{
			// Both bounds are inclusive.
			if (argument < minIndex || argument > maxIndex)
				throw new ArgumentOutOfRangeException(argumentName, argument, "[" + minIndex.ToString() + "," + maxIndex.ToString());

			return;
		}

		//FOR TEST:

		public static void RunDemo()
		{
			Console.WriteLine("Initial collection");

			DistanceCounterCollection collection = new DistanceCounterCollection();

			collection.DefaultDistance = 10;

			Console.WriteLine("Initial count: {0}", collection.Count);
			Console.WriteLine("Initial total distance: {0}", collection.TotalDistance);
			Console.WriteLine("Initial internal total distance: {0}", collection.InternalTotalDistance);
			Console.WriteLine("Initial internal count:{0}", collection.InternalCount);

			Console.WriteLine();

			collection.Count = 5;

			Console.WriteLine("New count: {0}", collection.Count);
			Console.WriteLine("New total distance: {0}", collection.TotalDistance);
			Console.WriteLine("New internal total distance: {0}", collection.InternalTotalDistance);
			Console.WriteLine("new internal count:{0}", collection.InternalCount);

			for (int i = 0; i < collection.Count; i++)
				Console.WriteLine("Counter value at {0}:{1}", i, collection[i]);

			double[] oldResults, newResults;

			oldResults = new double[collection.m_Count];

			for (int i = 0; i < collection.Count; i++)
				Console.WriteLine("Old distance at counter {0}: {1}", i, oldResults[i] = collection.GetDistanceAt(i));

			for (int i = 0; i < oldResults.Length; i++)
				Console.WriteLine("Old counter at distance: {0}:{1}", i, oldResults[i], collection.FindIndexAtDistance(oldResults[i]));

			Console.WriteLine();

			collection[4] = 30;

			Console.WriteLine("New count: {0}", collection.Count);
			Console.WriteLine("New total distance: {0}", collection.TotalDistance);
			Console.WriteLine("New internal total distance: {0}", collection.InternalTotalDistance);
			Console.WriteLine("new internal count:{0}", collection.InternalCount);

			for (int i = 0; i < collection.Count; i++)
				Console.WriteLine("Counter value at {0}:{1}", i, collection[i]);

			newResults = new double[collection.m_Count];

			for (int i = 0; i < collection.Count; i++)
				Console.WriteLine("New distance at counter {0}: {1}", i, newResults[i] = collection.GetDistanceAt(i));

			for (int i = 0; i < newResults.Length; i++)
				Console.WriteLine("New counter at distance: {0}:{1}", i, newResults[i], collection.FindIndexAtDistance(newResults[i]));

			for (int i = 0; i < 16; i++)
			{
				Console.WriteLine("{0}: {1}, {2}, {3} {4} {5} {6} {7} {8}");
			}
		}

		#region Class NestedTreeTableVisibleCounterSource
		/// <summary>
		/// Counter source that makes a parent item's distance equal to the nested collection's
		/// TotalDistance and reaches back to the parent's tree entry.
		/// </summary>
		private class NestedTreeTableVisibleCounterSource : CounterSourceBase
		{
			IDistanceCounterCollection m_NestedDistances;
			
			IDistanceCounterCollection m_ParentDistances;
			
			TreeTableWithCounterEntry m_Entry;

			/// <summary>
			/// Starts at magnitude 0 and registers itself with the nested collection, so that
			/// collection's tree reports to this source.
			/// </summary>
			public NestedTreeTableVisibleCounterSource(IDistanceCounterCollection parentDistances, IDistanceCounterCollection nestedDistances) : base(0)
			{
				this.m_ParentDistances = parentDistances;
				this.m_NestedDistances = nestedDistances;

				nestedDistances.SetCounterSource(this);
			}

			public TreeTableWithCounterEntry Entry
			{
				get
				{
					return m_Entry;
				}
				set
				{
					m_Entry = value;
				}
			}

			public IDistanceCounterCollection ParentDistances
			{
				get
				{
					return m_ParentDistances;
				}
			}

			public IDistanceCounterCollection NestedDistances
			{
				get
				{
					return m_NestedDistances;
				}
			}

			/// <summary>
			/// Marks the owning parent entry as expanded again; before Entry is assigned, it does
			/// nothing.
			/// </summary>
			public override void Refresh()
			{
                if (Entry != null)
				{
					Entry.SetExpanded(true);
				}
			}

			public override IMatrixAccessor GetDistanceValue()
			{
				// Read each time the value is asked for, so it follows the nested collection's
				// current total.
				return new Magnitude(m_NestedDistances.TotalDistance);
			}
		}
		#endregion
	}
}
