/*
 * Keyed table of elements that counts, for each key, how many ranges cover it. It also appends
 * another table's entries with shifted keys and indices, and formats each entry's key, index and
 * hit count as text.
 */
using System.Text;

internal class CountedTable : RecordTable
{
	internal CountedTable(int  kind) : base(kind){

	}

	/// <summary>
	/// 统计每个条目落在多少个区间内
	/// </summary>
	/// <param name="starts">区间起点序列</param>
	/// <param name="ends">区间终点序列</param>
	protected
		void Merge(CountedTable starts,
				  CountedTable ends)
	{
		int count = Count;

		for (int index = 0;
			index < count;
			index++)
		{
			int key = KeyAt(index);

			ElementBase element = (ElementBase)ValueAt(index);

			element.Hits = 0;

			for (int other = 0;
				other < count;
				other++)
			{
				// Range number other pairs the keys at that position in starts and ends, and an
				// empty range never counts. The loop stops once a range starts beyond key, so
				// starts are expected in ascending order.
				IntRange range = new IntRange(starts.KeyAt(other),
								   ends.KeyAt(other));

				if (!range.IsEmpty && range.Contains(key))
					element.Hits++;

				if (range.Start > key)
					break;
			}
		}
	}

	/// <summary>
	/// 连接一个序列
	/// </summary>
	/// <param name="source">序列</param>
	/// <param name="offset">偏移量</param>
	internal
		void CopyEntries(CountedTable source,
				  int offset)
	{
		int count = Count;

		for (int index = 0;
			index < source.Count;
			index++)
		{
			ElementBase element =
				(ElementBase)source.ValueAt(index);

			// Indices shift by this table's entry count from before the loop; e.g. with 3 existing
			// entries, source index 0 becomes 3.
			element.Index += count;

			int key = source.KeyAt(index);

			AddEntry(offset + key, element);
		}
	}

	internal
		string Describe()
	{
		StringBuilder builder = new StringBuilder();

		for (int index = 0;
			index < Count;
			index++)
		{
			ElementBase element =
				(ElementBase)ValueAt(index);

			builder.AppendFormat(WelriTec.BookmarkStart.b("", 18),
							  KeyAt(index), element.Index,
							  element.Hits);
		}
		return builder.ToString();
	}
}
