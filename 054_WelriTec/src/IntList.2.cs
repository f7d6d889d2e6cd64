using System;
using System.Text;
using WelriTec;
/// <summary>
/// IntList 的摘要说明。
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class IntList
{
	/// <summary>
	/// 默认的缓冲区容量。
	/// </summary>
	private const int DefaultCapacity = 16;

	private int[] _array;
	private int _size;
	/// <summary>
	/// IntList构造函数
	/// </summary>
	public IntList()
	{
		_array = new int[DefaultCapacity];
	}
	/// <summary>
	/// IntList构造函数
	/// </summary>
	/// <param name="capacity">缓冲区容量。</param>
	/// <exception cref="ArgumentOutOfRangeException">capacity 小于 0。</exception>
	public IntList(int capacity) 
	{
		// 容量不能小于0
		if (capacity < 0) throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 14));
		_array = new int[capacity];
	}
	/// <summary>
	/// 缓冲区容量。
	/// </summary>
	/// <exception cref="ArgumentOutOfRangeException">capacity 小于 Count 的值。</exception>
	/// <exception cref="OutOfMemoryException">没有足够的内存可用。</exception>
	public int Capacity
	{
		get 
		{
			return _array.Length;
		}

		set 
		{
			// 容量参数检查
			if (value != _array.Length) 
			{
				if (value < _size)
					throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 7));
				if (value > 0) 
				{
					// 扩大或缩小容量
					int[] newarr = new int[value];
					Array.Copy(_array, 0, newarr, 0, _size);
					_array = newarr;
				} 
				else
				{ 
					// 容量为0时，初始化为默认值
					_array = new int[DefaultCapacity]; 
				}
			}
		}
	}
	/// <summary>
	/// 已存储在缓冲区中的元素数目。
	/// </summary>
	public int Count
	{
		get { return _size; }
	}

	/// <summary>
	/// 是否是只读的。
	/// </summary>
	public bool IsReadOnly
	{
		get { return false; }
	}

	/// <summary>
	/// 是否是固定大小的
	/// </summary>
	public bool IsFixedSize
	{
		get { return false; }
	}

	/// <summary>
	/// 是否是线程安全的
	/// </summary>
	public bool IsSynchronized
	{
		get { return false; }
	}

	/// <summary>
	/// 本身的引用，即返回this。
	/// </summary>
	public object SyncRoot
	{
		get { return this; }
	}

	/// <summary>
	/// 获取包含指定数组下标处的数字。
	/// </summary>
	/// <param name="index">数组下标。从0开始。</param>
	/// <returns>int。指定数组下标处的数字。</returns>
	/// <exception cref="ArgumentOutOfRangeException">index 小于 0。
	/// -或-
	/// index 大于等于 Count。
	/// </exception>
	public int this[int index] 
	{
		get 
		{
			// index参数检查
			if ((index < 0) || (index >= _size))
				throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 12));
			return _array[index];
		}
		set 
		{
			// index参数检查
			if ((index < 0) || (index >= _size))
				throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 16));
			_array[index] = value;
		}
	}

	/// <summary>
	/// 从尾部添加数字到缓冲区。
	/// </summary>
	/// <param name="value">要添加的数字。</param>
	public int Add(int value)
	{
		// 如果满了，自动扩大缓冲区容量
		if (_size == _array.Length) CheckNewSize(_size + 1);
		_array[_size] = value;
		return _size++;
	}
	/// <summary>
	/// 在已排序集合的某个范围内用二分法搜索数字。
	/// </summary>
	/// <param name="index">要搜索的范围的起始下标。</param>
	/// <param name="count">要搜索的数字数目。</param>
	/// <param name="value">要查找的数字。</param>
	/// <returns>找到的数字的从零开始的索引，否则为负数。</returns>
	/// <exception cref="ArgumentOutOfRangeException">index 小于 0。-或-count 小于 0。</exception>
	/// <exception cref="ArgumentException">index 和 count 不表示集合中的有效范围。</exception>
	public int BinarySearch(int index, int count, int value)
	{
		if ((index < 0) || (count < 0))
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 6));
		if (_size - index < count)
			throw new ArgumentException(BookmarkStart.b("柷昨昍昞匜匝匡", 6));

		return Array.BinarySearch(_array, index, count, value);
	}
	/// <summary>
	/// 在已排序的整个集合中用二分法搜索数字。
	/// </summary>
	/// <param name="value">要查找的数字。</param>
	/// <returns>找到的数字的从零开始的索引，否则为负数。</returns>
	public int BinarySearch(int value)
	{
		return BinarySearch(0, Count, value);
	}
	/// <summary>
	/// 清除所有数字。
	/// </summary>
	public void Clear() 
	{
		Array.Clear(_array, 0, _size);
		_size = 0; // 容量保持不变。
	}
	/// <summary>
	/// 返回IntList的副本。
	/// </summary>
	/// <returns>IntList。返回的副本。</returns>
	public IntList Clone() 
	{
		IntList sa = new IntList(_size);
		sa._size = _size;
		Array.Copy(_array, 0, sa._array, 0, _size);
		return sa;
	}
	/// <summary>
	/// 确定某数字是否包含在集合中。
	/// </summary>
	/// <param name="value">目标数字。</param>
	/// <returns>如果找到数字，则为 true；否则为 false。</returns>
	public bool Contains(int value) 
	{
		for (int i = 0; i < _size ; i++) 
		{
			if (value == _array[i]) return true;
		}
		return false;
	}
	/// <summary>
	/// 扩大容量至至少存放min个元素。
	/// </summary>
	/// <param name="min">最小容量。</param>
	private void CheckNewSize(int min) 
	{
		if (_array.Length < min) 
		{
			// 缓冲区容量默认16。
			int newsize = (_array.Length == 0) ? 16 : _array.Length * 2;
			if (newsize < min) newsize = min;
			Capacity = newsize;
		}
	}
	/// <summary>
	/// 在集合中搜索指定数字，并返回整个索引中第一个匹配项的从零开始的索引。
	/// </summary>
	/// <param name="value">要在集合中查找的值。</param>
	/// <returns>集合中第一个匹配项的从零开始的索引（如果找到相应数字），否则为 -1.</returns>
	public int IndexOf(int value)
	{
		return Array.IndexOf(_array, value, 0, _size);
	}
	/// <summary>
	/// 在集合中搜索指定数字，并返回从指定下标开始到集合结束的第一个匹配项的从零开始的索引。
	/// </summary>
	/// <param name="value">要在集合中查找的值。</param>
	/// <param name="start">开始搜索的起始下标。</param>
	/// <returns>集合中第一个匹配项的从零开始的索引（如果找到相应数字），否则为 -1.</returns>
	/// <exception cref="ArgumentOutOfRangeException">start 为负值或大于当前集合的大小。 </exception>
	public int IndexOf(int value, int start)
	{
		// 检查如果start大于当前集合的大小，抛出异常。
		if (start > _size) throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 8));
		return Array.IndexOf(_array, value, start, _size - start);
	}
	/// <summary>
	/// 在集合中搜索指定数字，并返回从指定下标开始到指定数目的元素中第一个匹配项的零开始的索引。
	/// </summary>
	/// <param name="value">要在集合中查找的值。</param>
	/// <param name="start">开始搜索的起始下标。</param>
	/// <param name="count">要搜索的元素数。</param>
	/// <returns>集合中第一个匹配项的从零开始的索引（如果找到相应数字），否则为 -1.</returns>
	/// <exception cref="ArgumentOutOfRangeException">start 为负值或大于当前集合的大小。-或-count 为负值。-或-start 和 count
	/// 未指定当前集合中的节。 </exception>
	public int IndexOf(int value, int start, int count)
	{
		// 检查如果start + count大于当前集合的大小，抛出异常。
		if (start + count > _size) throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 4));
		return Array.IndexOf(_array, value, start, count);
	}
	/// <summary>
	/// 在集合中的特定位置插入一个数字。
	/// </summary>
	/// <param name="index">从零开始的插入的位置。</param>
	/// <param name="value">要插入的数字。</param>
	/// <exception cref="ArgumentOutOfRangeException">index 小于 0。-或-index 大于 Count。</exception>
	public void Insert(int index, int value) 
	{
		// 变量index不能小于0或大于集合的大小，否则抛出异常。
		if ((index > _size) || (index < 0)) 
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷华昛昞", 7));
		// 如果数组已满，需扩大数组的容量。
		if (_size == _array.Length) CheckNewSize(_size + 1);

		// 如果index不在集合的末尾，需要挪出位置给value。
		if (index < _size)
			// 把数组的index及其之后的部分后移一个位置
			Array.Copy(_array, index, _array, index + 1, _size - index);
		// 把value插入index处。
		_array[index] = value;
		_size++;
	}
	/// <summary>
	/// 在整个集合中搜索指定数字，并返回最后一个匹配项的从零开始的索引。
	/// </summary>
	/// <param name="value">要在集合中查找的值。</param>
	/// <returns>集合中最后一个匹配项的从零开始的索引（如果找到相应数字），否则为 -1.</returns>
	public int LastIndexOf(int value)
	{
		return LastIndexOf(value, _size - 1, _size);
	}
	/// <summary>
	/// 从指定下标开始向前搜索指定数字，并返回最后一个匹配项的从零开始的索引。
	/// </summary>
	/// <param name="value">要在集合中查找的值。</param>
	/// <param name="start">向后搜索的起始下标。</param>
	/// <returns>集合中最后一个匹配项的从零开始的索引（如果找到相应数字），否则为 -1.</returns>
	/// <exception cref="ArgumentOutOfRangeException">start 大于等于 Count。</exception>
	public int LastIndexOf(int value, int start)
	{
		if (start >= _size)
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 16));
		return LastIndexOf(value, start, start + 1);
	}
	/// <summary>
	/// 从指定下标开始向前在指定数目的元素中搜索指定数字，并返回最后一个匹配项的从零开始的索引。
	/// </summary>
	/// <param name="value">要在集合中查找的值。</param>
	/// <param name="start">向后搜索的起始下标。</param>
	/// <param name="count">要搜索的元素数。</param>
	/// <returns>集合中最后一个匹配项的从零开始的索引（如果找到相应数字），否则为 -1.</returns>
	/// <exception cref="ArgumentOutOfRangeException">start 或 count 为负值。-或-start 大于等于 Count。-或-count 大于 start + 1。</exception>
	public int LastIndexOf(int value, int start, int count)
	{
		// 空集合直接返回-1。
		if (_size == 0) return -1;
		if ((start < 0) || (count < 0))
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 19));
		if ((start >= _size) || (count > start + 1))
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 19));

		return Array.LastIndexOf(_array, value, start, count);
	}
	/// <summary>
	/// 在集合中的特定位置删除元素。
	/// </summary>
	/// <param name="index">要删除的元素从零开始的从属索引。应介于 0 和 Count-1 之间。
	/// </param>
	/// <exception cref="ArgumentOutOfRangeException">index 小于 0。-或-index 大于等于 Count。</exception>
	public void RemoveAt(int index) 
	{
		// 当index不在正确范围内，抛出异常。
		if ((index >= _size) || (index < 0)) 
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 6));

		_size--;
		// 当index不是集合的最后一个元素。
		if (index < _size)
			Array.Copy(_array, index + 1, _array, index, _size - index);

		_array[_size] = 0;
	}
	/// <summary>
	/// 从集合中删除指定数字的第一个匹配项。
	/// </summary>
	/// <param name="value">要从集合中删除的数字。 </param>
	public void Remove(int value)
	{
		// 调用集合的IndexOf方法，找到时调用this.RemoveAt(int index)，删除数字。
		int index = IndexOf(value);
		if (index >= 0)
			RemoveAt(index);
	}
	/// <summary>
	/// 删除集合中某个范围的数字。  
	/// </summary>
	/// <param name="index">要删除的范围的从零开始的起始索引。</param>
	/// <param name="count">要删除的元素数目。</param>
	/// <exception cref="ArgumentOutOfRangeException">index 小于 0。-或-count 小于 0。</exception>
	/// <exception cref="ArgumentException">index 和 count 不表示集合中的有效范围。</exception>
	public void RemoveRange(int index, int count)
	{
		// 要删除范围的起始下标不能小于0。
		if ((index < 0) || (count < 0)) 
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 8));
		// 要删除的范围超过了集合的范围
		if (index + count > _size) 
			throw new ArgumentException(BookmarkStart.b("柷昨昍昞匜匝匡", 8));

		// 如果不是要删除索引末尾部分的数据，则需将后边的数字前移。
		if (index + count < _size) 
			Array.Copy(_array, index + count, _array, index, _size - (index + count));

		_size -= count;
		for (int x = _size ; count > 0 ; x++, count--)
			// 将清空了的尾部数字的值都设为0。
			_array[x] = 0;
	}
	/// <summary>
	/// 反转集合中的所有数组，确保Reverse(Sort(array))的时候可以得到一个降序的集合。
	/// </summary>
	public void Reverse() 
	{
		Reverse(0, Count);
	}
	/// <summary>
	/// 反转集合中某个范围内的数字。
	/// </summary>
	/// <param name="index">要反转的范围的起始下标。</param>
	/// <param name="count">要反转的数字数目。</param>
	/// <exception cref="ArgumentOutOfRangeException">index 小于 0。-或-count 小于 0。</exception>
	/// <exception cref="ArgumentException">index 和 count 不表示集合中的有效范围。</exception>
	public void Reverse(int index, int count)
	{
		if ((index < 0) || (count < 0)) 
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 10));
		if (index + count > _size)
			throw new ArgumentException(BookmarkStart.b("柷昨昍昞匜匝匡", 10));

		Array.Reverse(_array, index, count);
	}
	/// <summary>
	/// 对集合中的数字排序。
	/// </summary>
	public void Sort()
	{
		Sort(0, Count);
	}
	/// <summary>
	/// 对类集合中某个范围的数字排序。
	/// </summary>
	/// <param name="index">要排序的范围的起始索引。</param>
	/// <param name="count">要排序的数字数目。</param>
	/// <exception cref="ArgumentOutOfRangeException">index 小于 0。-或-count 小于 0。
	/// </exception>
	/// <exception cref="ArgumentException">index 和 count 不表示集合中的有效范围。</exception>
	public void Sort(int index, int count)
	{
		if ((index < 0) || (count < 0)) 
			throw new ArgumentOutOfRangeException(BookmarkStart.b("柷昨昍昞匜匝匡", 17));
		if (index + count > _size)
			throw new ArgumentException(BookmarkStart.b("柷昨昍昞匜匝匡", 17));

		Array.Sort(_array, index, count);
	}
	/// <summary>
	/// 将存储在集合中的数字复制到新的 int 数组中。
	/// </summary>
	/// <returns>包含已从集合中复制的数字 int 数组。</returns>
	public int[] ToArray()
	{
		int[] copy = new int[_size];
		Array.Copy(_array, 0, copy, 0, _size);
		return copy;
	}
	/// <summary>
	/// 将容量设置为集合中实际数字的数目。
	/// </summary>
	public void TrimToSize() 
	{
		Capacity = _size;
	}
	/// <summary>
	/// 将集合中的数字转换为字符串，以分隔符分开。
	/// </summary>
	/// <returns>string。返回的字符串。</returns>
	public override string ToString()
	{
		// 使用StringBuilder进行连接
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < this.Count ; i++)
		{
			sb.Append(this[i]);
			// 除末尾数字外，每个数字后添加分隔符
			if (i < this.Count - 1)
				sb.Append(BookmarkStart.b("", 13));
		}
		return sb.ToString();
	}
}
