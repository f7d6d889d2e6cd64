/*
 * Keeps payload objects alongside a sorted tree of boundary keys. When the list is built through
 * InsertOrAppend, the first key is a start, each later key ends the preceding segment, and there
 * is one more key than there are values. FindSegment binary-searches adjacent key pairs to map a
 * position to a segment number, which LowerBound, UpperBound and ExactIndex then interpret.
 */
using System;
using System.Collections;

/// <summary>
/// 区间对象
/// </summary>
internal class OrderedObjectList
{
	/// <summary>
	/// 最小索引位置
	/// </summary>
	public int First
	{
		get
		{
			return keys.GetKey(0);
		}
	}

	/// <summary>
	/// 最大索引位置
	/// </summary>
	public int Last
	{
		get
		{
			if (keys.GetCount() > 0)
				return keys.GetKey(keys.GetCount() - 1);
			else
				return 0;
		}

		set
		{
			// Overwrites the final boundary key, which is the end of the last segment.
			keys.SetKey(keys.GetCount() - 1, value);
		}
	}

	/// <summary>
	/// 区间数
	/// </summary>
	public int TreeCount
	{
		get
		{
			return keys.GetCount();
		}
	}

	//对象数
	public int Count
	{
		get
		{
			return values.Count;
		}
	}

	/// <summary>
	/// 列表为空时先登记起始位置，然后追加
	/// </summary>
	/// <param name="start">起始位置</param>
	/// <param name="end">结束位置</param>
	/// <param name="value">载荷数据</param>
	/// <returns>插入后的索引位置</returns>
	public
		int InsertOrAppend(int start, int end, object value)
	{
		if (keys.GetCount() == 0)
			keys.Add(start);

		// Only a call on an empty list records start, so segments are contiguous; e.g. (0,5,a)
		// then (5,9,b) gives keys 0,5,9 and values a,b.
		return AddEntry(end, value);
	}

	/// <summary>
	/// 追加
	/// </summary>
	/// <param name="key">区间位置</param>
	/// <param name="value">要追加的载荷数据</param>
	/// <returns>追加后的索引位置</returns>
	public
		int AddEntry(int key, object value)
	{
		keys.Add(key);

		return values.Add(value);
	}

	/// <summary>
	/// 插入
	/// </summary>
	/// <param name="index">插入的位置序号</param>
	/// <param name="key">区间位置</param>
	/// <param name="value">要插入的载荷数据</param>
	public
		void InsertEntry(int index, int key, object value)
	{
		keys.Insert(index, key);

		values.Insert(index, value);
	}

	public void Register(int key)
	{
		keys.Add(key);
	}

	/// <summary>
	/// 删除
	/// </summary>
	/// <param name="index">索引位置</param>
	public
		void RemoveAt(int index)
	{
		keys.RemoveAt(index);

		values.RemoveAt(index);
	}

	/// <summary>
	/// 恢复到初始化状态
	/// </summary>
	public
		void Clear()
	{
		keys.Clear();

		values.Clear();
	}

	public
		int LowerBound(int position)
	{
		int index = FindSegment(position, false);

		if (index >= 0)

			return index;

		// With at least two keys, any position outside every segment maps to the last one; e.g.
		// keys 0,5,9 and position 12 give 1.
		if (keys.GetCount() <= 1)
			throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 10));

		return keys.GetCount() - 2;
	}

	public
		int UpperBound(int position)
	{
		return FindSegment(position, true);
	}

	public
		int CountBelow(int position)
	{
		return keys.CountBelow(position);
	}

	public
		int ExactIndex(int position)
	{
		// Succeeds only on a segment's start; e.g. with keys 0,5,9, position 5 gives 1 and
		// position 6 throws.
		int index = UpperBound(position);

		if (index >= 0)

			return index;

		throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 4));
	}

	public Cursor SeekCursor(int position)
	{
		// Linear scan for the first key not below position; if there is none, both cursor
		// arguments are int.MaxValue.
		for (int index = 0;;)
		{
			if (index >= keys.GetCount())

				return new Cursor(this, int.MaxValue,

				              int.MaxValue);

			else if (keys.GetKey(index) < position)
				index++;
			else
				return new Cursor(this, index, keys.GetKey(index));
		}
	}

	public
		int KeyAt(int index)
	{
		return keys.GetKey(index);
	}

	public void SetKey(int index, int key)
	{
		keys.SetKey(index, key);
	}

	public
		object ValueAt(int index)
	{
		return values[index];
	}

	public
		override string
		ToString()
	{
		return keys.ToString();
	}

	/// <summary>
	/// 二分查找包含指定位置的区间
	/// </summary>
	/// <param name="position">目标位置</param>
	/// <param name="exact">为 true 时只接受与区间起点相同的位置</param>
	/// <returns>区间序号；未找到时为按位取反的插入位置</returns>
	private
		int FindSegment(int position, bool exact)
	{
		int low = 0;

		int high = keys.GetCount() - 1;

		// Segment middle needs keys middle and middle+1, so the search covers segment numbers 0 to
		// key count minus 2.
		high--;

		while (low <= high)
		{
			int middle = (low + high) >> 1;

			int start = keys.GetKey(middle);

			int end = keys.GetKey(middle + 1);

			if (position >= start)
			{
				if (position < end)
				{
					if (position == start)

						return middle;

					// Position 6 with keys 0,5,9 lands inside segment 1: exact mode returns ~1,
					// otherwise 1.
					if (exact)

						return ~low;
					else
						return middle;
				}
				else
					low = middle + 1;
			}
			else
				high = middle - 1;
		}

		// A negative result means no segment contains the position.
		return ~low;
	}

	readonly ArrayList values = new ArrayList();
	internal readonly IndexTree keys = new IndexTree();
}
