/*
 * Maps int keys to object values with separate chaining stored in parallel arrays: buckets hold
 * the index of each chain's first slot, next links slots, and hashCodes marks a removed slot with
 * -1. Removed slots form a free list that Insert reuses before growing. Every change bumps
 * version, which ValueEnumerator checks so it stops once the map is altered. Enumeration walks
 * slots in index order, skipping removed ones.
 */
using System;
using System.Collections;
using System.Reflection;
using LanvoDex.Actions;

[DefaultMember("Item")]
internal class AttributeMap
{
	/// <summary>
	/// Number of slots ever handed out, live or freed; scans stop here rather than at the array
	/// length.
	/// </summary>
	private int count;

	private int version;

	/// <summary>
	/// Head of the chain of freed slots, linked through next; -1 when empty.
	/// </summary>
	private int freeList;

	private int freeCount;

	private EnumerableView view;

	private const int NoIndex = -1;

	private int[] buckets;

	private int[] hashCodes;

	private int[] next;

	private int[] keys;

	private object[] values;

	private static int defaultKey;

	private static object defaultValue;

	/// <summary>
	/// Always null, so GetItem's missing-key result cannot be told apart from a stored null.
	/// </summary>
	private static readonly object NullSentinel;

	public AttributeMap()
		: this(0)
	{
	}

	static AttributeMap()
	{
		NullSentinel = CreateNullSentinel();
	}

	/// <summary>
	/// A negative capacity is rejected; zero leaves the arrays unallocated until the first Insert.
	/// </summary>
	public AttributeMap(int capacity)
	{
		int decodeKey = 1;
		ArgumentGuard.NotNegative(capacity, PdfNamedAction.DecodeString("繀ԂԀ\u0900ऀӂЀ\u0900ऀ", decodeKey));
		if (capacity > 0)
		{
			Initialize(capacity);
		}
	}

	public void Add(int key, object value)
	{
		Insert(key, value, true);
	}

	public bool ContainsValue(object value)
	{
		for (int i = 0; i < count; i++)
		{
			if (hashCodes[i] >= 0 && AreEqual(values[i], value))
			{
				return true;
			}
		}
		return false;
	}

	public void Clear()
	{
		if (count == 0)
		{
			return;
		}
		// Only the first count slots can hold data, so clearing stops there; the version bump
		// invalidates open enumerators.
		ResetBuckets(buckets);
		Array.Clear(hashCodes, 0, count);
		Array.Clear(next, 0, count);
		Array.Clear(keys, 0, count);
		Array.Clear(values, 0, count);
		freeList = -1;
		count = 0;
		freeCount = 0;
		version++;
	}

	private void ResetBuckets(int[] array)
	{
		int length = array.Length;
		for (int i = 0; i < length; i++)
		{
			array[i] = -1;
		}
	}

	public bool ContainsKey(int key)
	{
		return FindEntry(key) >= 0;
	}

	private int FindEntry(int key)
	{
		if (buckets == null)
		{
			return -1;
		}
		// The hash is the key masked to non-negative, so the modulo never yields a negative
		// bucket; for key -5 the hash is 2147483643.
		int hash = GetHash(key);
		for (int i = buckets[hash % buckets.Length]; i >= 0; i = next[i])
		{
			if (hashCodes[i] == hash && KeysEqual(keys[i], key))
			{
				return i;
			}
		}
		return -1;
	}

	public IEnumerable Entries()
	{
		if (view == null)
		{
			view = new EnumerableView(this);
		}
		return view;
	}

	public ValueEnumerator GetEnumerator()
	{
		return new ValueEnumerator(this);
	}

	private void Initialize(int capacity)
	{
		int size = MathUtil.GetPrime(capacity);
		buckets = new int[size];
		ResetBuckets(buckets);
		hashCodes = new int[size];
		next = new int[size];
		keys = new int[size];
		values = new object[size];
		freeList = -1;
	}

	public object GetItem(int key)
	{
		int index = FindEntry(key);
		if (index < 0)
		{
			return NullSentinel;
		}
		return values[index];
	}

	/// <summary>
	/// With add true a duplicate key throws; with add false its value is overwritten in place.
	/// </summary>
	private void Insert(int key, object value, bool add)
	{
		int decodeKey = 1;
		if (buckets == null)
		{
			Initialize(0);
		}
		int hash = GetHash(key);
		for (int i = buckets[hash % buckets.Length]; i >= 0; i = next[i])
		{
			if (hashCodes[i] == hash && KeysEqual(keys[i], key))
			{
				if (add)
				{
					throw new InvalidOperationException(PdfNamedAction.DecodeString("肮\u0000娰\u0000佲\u0000缴\u0000免\u0000游\u0000缺\u0000挼\u0000缾\u0000瀀\u0000嬂\u0000渄\u0000氆\u0000蜈\u0000挊\u0000甌\u0000嘎\u0000ਐ\u0000椒\u0000气\u0000氖\u0000꬘\u0000ured\u0000ᬢ\u0000", decodeKey));
				}
				values[i] = value;
				version++;
				return;
			}
		}
		int index;
		// A freed slot is reused before count grows, so Resize runs only when no slot is free and
		// every slot below count is live.
		if (freeCount > 0)
		{
			index = freeList;
			freeList = next[index];
			freeCount--;
		}
		else
		{
			if (count == hashCodes.Length)
			{
				Resize();
			}
			index = count;
			count++;
		}
		int bucket = hash % buckets.Length;
		hashCodes[index] = hash;
		// The new slot becomes the head of its bucket's chain.
		next[index] = buckets[bucket];
		keys[index] = key;
		values[index] = value;
		buckets[bucket] = index;
		version++;
	}

	public void SetItem(int key, object value)
	{
		Insert(key, value, false);
	}

	/// <summary>
	/// Unlinks the slot from its chain, tags it -1 so scans skip it, and pushes it onto the free
	/// list; the slot's index is kept for reuse.
	/// </summary>
	public bool Remove(int key)
	{
		if (buckets == null)
		{
			return false;
		}
		int hash = GetHash(key);
		int bucket = hash % buckets.Length;
		int previous = -1;
		for (int i = buckets[bucket]; i >= 0; i = next[i])
		{
			if (hashCodes[i] == hash && KeysEqual(keys[i], key))
			{
				if (previous >= 0)
				{
					next[previous] = next[i];
				}
				else
				{
					buckets[bucket] = next[i];
				}
				hashCodes[i] = -1;
				next[i] = freeList;
				keys[i] = defaultKey;
				values[i] = defaultValue;
				freeList = i;
				freeCount++;
				version++;
				return true;
			}
			previous = i;
		}
		return false;
	}

	/// <summary>
	/// Copies slots below count into arrays sized by MathUtil.GetPrime of twice count and rebuilds
	/// every chain, since bucket positions depend on the array length.
	/// </summary>
	private void Resize()
	{
		int newSize = MathUtil.GetPrime(count * 2);
		int[] newBuckets = new int[newSize];
		ResetBuckets(newBuckets);
		int[] newHashCodes = new int[newSize];
		Array.Copy(hashCodes, 0, newHashCodes, 0, count);
		int[] newNext = new int[newSize];
		int[] newKeys = new int[newSize];
		Array.Copy(keys, 0, newKeys, 0, count);
		object[] newValues = new object[newSize];
		Array.Copy(values, 0, newValues, 0, count);
		for (int i = 0; i < count; i++)
		{
			int bucket = newHashCodes[i] % newSize;
			newNext[i] = newBuckets[bucket];
			newBuckets[bucket] = i;
		}
		buckets = newBuckets;
		hashCodes = newHashCodes;
		next = newNext;
		keys = newKeys;
		values = newValues;
	}

	private int GetHash(int key)
	{
		return key.GetHashCode() & 2147483647;
	}

	private bool KeysEqual(int first, int second)
	{
		return first == second;
	}

	private static bool AreEqual(object first, object second)
	{
		if (first != null)
		{
			return first.Equals(second);
		}
		return second == null;
	}

	private static object CreateNullSentinel()
	{
		return null;
	}

	/// <summary>
	/// True for a missing-key result from GetItem and also for any stored null value.
	/// </summary>
	public static bool IsNullSentinel(object value)
	{
		return AreEqual(value, NullSentinel);
	}

	/// <summary>
	/// Freed slots stay below count, so they are subtracted.
	/// </summary>
	public int Count()
	{
		return count - freeCount;
	}

	/// <summary>
	/// Yields live slots in index order; after MoveNext returns false the index is reset to -1, so
	/// CurrentKey and CurrentValue throw until MoveNext succeeds again.
	/// </summary>
	internal class ValueEnumerator
	{
		private readonly AttributeMap map;

		private readonly int version;

		private int index;

		internal ValueEnumerator(AttributeMap map)
		{
			this.map = map;
			version = map.version;
			index = -1;
		}

		public bool MoveNext()
		{
			CheckVersion();
			while (++index < map.count)
			{
				if (map.hashCodes[index] >= 0)
				{
					return true;
				}
			}
			index = -1;
			return false;
		}

		public void Reset()
		{
			CheckVersion();
			index = -1;
		}

		/// <summary>
		/// An Add, a SetItem, a Remove that finds its key, or a Clear with count above zero after
		/// this enumerator was created makes every later MoveNext or Reset throw.
		/// </summary>
		private void CheckVersion()
		{
			int decodeKey = 12;
			if (version != map.version)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", decodeKey));
			}
		}

		private void CheckCurrent()
		{
			int decodeKey = 15;
			if (index == -1)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", decodeKey));
			}
		}

		public int CurrentKey()
		{
			CheckCurrent();
			return map.keys[index];
		}

		public object CurrentValue()
		{
			CheckCurrent();
			return map.values[index];
		}
	}

	/// <summary>
	/// Returned by Entries and cached there; each enumeration gets a fresh adapter whose Current is
	/// the slot's value, not its key.
	/// </summary>
	private class EnumerableView : IEnumerable
	{
		private readonly AttributeMap map;

		internal EnumerableView(AttributeMap map)
		{
			this.map = map;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new EnumeratorAdapter(map);
		}

		private class EnumeratorAdapter : IEnumerator
		{
			private readonly ValueEnumerator enumerator;

			internal EnumeratorAdapter(AttributeMap map)
			{
				enumerator = map.GetEnumerator();
			}

			bool IEnumerator.MoveNext()
			{
				return enumerator.MoveNext();
			}

			void IEnumerator.Reset()
			{
				enumerator.Reset();
			}

			object IEnumerator.Current
			{
				get
				{
					return enumerator.CurrentValue();
				}
			}
		}
	}
}
