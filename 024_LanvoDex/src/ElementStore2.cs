/*
 * Maps int keys to object values with a chained hash table held in parallel arrays: buckets holds
 * each chain's first slot, next links the slots, and hashCodes, keys and values hold the entries.
 * Add and the indexer setter both go through Insert, and lookups go through FindEntry. Removed
 * slots go onto a free list, which Insert reuses before appending. Every change bumps version,
 * which ElementStoreCursor checks, so an enumeration fails once the store changes.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class ElementStore2
{
	/// <summary>
	/// Marks an empty bucket and, in hashCodes, a freed slot. Live hashes are masked non-negative,
	/// so hashCodes[i] &gt;= 0 identifies a live entry.
	/// </summary>
	private const int NoEntry = -1;

	private int[] buckets;

	private int[] hashCodes;

	private int[] next;

	private int[] keys;

	private object[] values;

	/// <summary>
	/// Counts the slots used so far, freed ones included; Count subtracts freeCount.
	/// </summary>
	private int count;

	private int version;

	/// <summary>
	/// Head of the chain of freed slots, linked through next; -1 when there are none.
	/// </summary>
	private int freeList;

	private int freeCount;

	private EntriesEnumerable entries;

	/// <summary>
	/// Removed slots are overwritten with these, which keep their defaults of 0 and null.
	/// </summary>
	private static int defaultKey;

	private static object defaultValue;

	private static readonly object missingValue;

	public ElementStore2()
		: this(0)
	{
	}

	public ElementStore2(int capacity)
	{
		int stringKey = 11;
		GeneralUtils.RequireNonNegative(capacity, PdfNamedAction.b("ୋ ″큙퀿ᤃ罅潇❉쥋륍⽏嵑홓ᩕ䵗촙鱛⍝必␟嫡穣맥丧鱫ﭭʯ䱱锳啵土❻⹹ᱻ祽畿⭁Ｃ罅졇ᩉ丌칎辐﬒", stringKey));
		// A capacity of zero leaves the arrays null, and Insert allocates them on first use.
		if (capacity > 0)
		{
			Initialize(capacity);
		}
	}

	public void Add(int key, object value)
	{
		Insert(key, value, true);
	}

	public void Clear()
	{
		if (count == 0)
		{
			return;
		}
		// Only the first count slots have ever held data, so clearing stops there, but every
		// bucket must be reset to NoEntry.
		FillWithNoEntry(buckets);
		Array.Clear(hashCodes, 0, count);
		Array.Clear(next, 0, count);
		Array.Clear(keys, 0, count);
		Array.Clear(values, 0, count);
		freeList = -1;
		count = 0;
		freeCount = 0;
		version++;
	}

	private void FillWithNoEntry(int[] array)
	{
		int length = array.Length;
		for (int i = 0; i < length; i++)
		{
			array[i] = NoEntry;
		}
	}

	public bool ContainsKey(int key)
	{
		return FindEntry(key) >= 0;
	}

	public bool ContainsValue(object value)
	{
		for (int i = 0; i < count; i++)
		{
			// Skips freed slots, whose hash code is NoEntry.
			if (hashCodes[i] >= 0 && ValuesEqual(values[i], value))
			{
				return true;
			}
		}
		return false;
	}

	public ElementStoreCursor GetEntryEnumerator()
	{
		return new ElementStoreCursor(this);
	}

	private int FindEntry(int key)
	{
		if (buckets == null)
		{
			return -1;
		}
		int hash = GetKeyHash(key);
		for (int i = buckets[hash % buckets.Length]; i >= 0; i = next[i])
		{
			if (hashCodes[i] == hash && KeysEqual(keys[i], key))
			{
				return i;
			}
		}
		return -1;
	}

	private void Initialize(int capacity)
	{
		// MathUtil2.ajqu gives the size, and all five arrays share it.
		int size = MathUtil2.ajqu(capacity);
		buckets = new int[size];
		FillWithNoEntry(buckets);
		hashCodes = new int[size];
		next = new int[size];
		keys = new int[size];
		values = new object[size];
		freeList = -1;
	}

	private void Insert(int key, object value, bool add)
	{
		int stringKey = 7;
		if (buckets == null)
		{
			// Allocates on first insert, with the size given by MathUtil2.ajqu(0).
			Initialize(0);
		}
		int hash = GetKeyHash(key);
		for (int i = buckets[hash % buckets.Length]; i >= 0; i = next[i])
		{
			if (hashCodes[i] == hash && KeysEqual(keys[i], key))
			{
				// Add rejects a duplicate key, while the indexer setter overwrites its value
				// instead.
				if (add)
				{
					throw new InvalidOperationException(PdfNamedAction.b("ୋ ″큙퀿ᤃ罅潇❉쥋乍빔惖輰꿲䋴갶崸幺댼㼾샀窂ᘄ旆砈稊婌㬰ꫪ튬牀傒왔橆⡘屚缜晞膠忢逤◦ၨ꣪揬", stringKey));
				}
				values[i] = value;
				version++;
				return;
			}
		}
		int index;
		// A freed slot is reused before the arrays grow, so Resize runs only when freeCount is 0.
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
		// The bucket is computed after any Resize, because buckets.Length may have changed. The
		// new slot is pushed onto the front of its chain.
		int bucket = hash % buckets.Length;
		hashCodes[index] = hash;
		next[index] = buckets[bucket];
		keys[index] = key;
		values[index] = value;
		buckets[bucket] = index;
		version++;
	}

	private void Resize()
	{
		// Runs only when no slots are free, so all count slots are live. Each one is relinked into
		// the larger table using its stored hash.
		int newSize = MathUtil2.ajqu(count * 2);
		int[] newBuckets = new int[newSize];
		FillWithNoEntry(newBuckets);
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

	public bool Remove(int key)
	{
		if (buckets == null)
		{
			return false;
		}
		int hash = GetKeyHash(key);
		int bucket = hash % buckets.Length;
		int last = -1;
		for (int i = buckets[bucket]; i >= 0; i = next[i])
		{
			if (hashCodes[i] == hash && KeysEqual(keys[i], key))
			{
				// last is the previous slot in the chain; if there is none, the removed slot was
				// the chain head and the bucket skips past it.
				if (last >= 0)
				{
					next[last] = next[i];
				}
				else
				{
					buckets[bucket] = next[i];
				}
				// For example, removing slot 3 while freeList is 1 sets next[3] = 1 and freeList =
				// 3, so the next Insert reuses slot 3.
				hashCodes[i] = NoEntry;
				next[i] = freeList;
				keys[i] = defaultKey;
				values[i] = defaultValue;
				freeList = i;
				freeCount++;
				version++;
				return true;
			}
			last = i;
		}
		return false;
	}

	private int GetKeyHash(int key)
	{
		// int.GetHashCode returns the value itself; the mask clears the sign bit so the modulo is
		// never negative, so -5 becomes 2147483643.
		return key.GetHashCode() & int.MaxValue;
	}

	private bool KeysEqual(int first, int second)
	{
		return first == second;
	}

	private static bool ValuesEqual(object first, object second)
	{
		if (first == null)
		{
			return second == null;
		}
		return first.Equals(second);
	}

	private static object CreateMissingValue()
	{
		return null;
	}

	public static bool IsMissingValue(object value)
	{
		return ValuesEqual(value, missingValue);
	}

	public int Count
	{
		get
		{
			return count - freeCount;
		}
	}

	public IEnumerable Entries
	{
		get
		{
			// Created once and cached, but each enumeration still gets its own cursor.
			if (entries == null)
			{
				entries = new EntriesEnumerable(this);
			}
			return entries;
		}
	}

	public object this[int key]
	{
		get
		{
			// An absent key returns missingValue, which is null, the same as a stored null.
			// ContainsKey tells the two apart.
			int index = FindEntry(key);
			if (index < 0)
			{
				return missingValue;
			}
			return values[index];
		}
		set
		{
			Insert(key, value, false);
		}
	}

	static ElementStore2()
	{
		missingValue = CreateMissingValue();
	}

	internal class ElementStoreCursor
	{
		private readonly ElementStore2 owner;

		/// <summary>
		/// A snapshot of the store's version; any later change that bumps it makes MoveNext and
		/// Reset throw.
		/// </summary>
		private readonly int version;

		private int index;

		internal ElementStoreCursor(ElementStore2 store)
		{
			owner = store;
			version = store.version;
			index = -1;
		}

		public bool MoveNext()
		{
			CheckVersion();
			while (++index < owner.count)
			{
				if (owner.hashCodes[index] >= 0)
				{
					return true;
				}
			}
			// Past the last live slot the index returns to -1, so Key and Value throw, and a
			// further MoveNext starts again from slot 0.
			index = -1;
			return false;
		}

		public void Reset()
		{
			CheckVersion();
			index = -1;
		}

		private void CheckVersion()
		{
			int stringKey = 15;
			if (version != owner.version)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", stringKey));
			}
		}

		private void CheckCurrent()
		{
			int stringKey = 2;
			if (index == -1)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", stringKey));
			}
		}

		public int Key
		{
			get
			{
				CheckCurrent();
				return owner.keys[index];
			}
		}

		public object Value
		{
			get
			{
				CheckCurrent();
				return owner.values[index];
			}
		}
	}

	private class EntriesEnumerable : IEnumerable
	{
		private readonly ElementStore2 owner;

		internal EntriesEnumerable(ElementStore2 store)
		{
			owner = store;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new EntryEnumeratorAdapter(owner);
		}

		internal class EntryEnumeratorAdapter : IEnumerator
		{
			private readonly ElementStoreCursor cursor;

			internal EntryEnumeratorAdapter(ElementStore2 store)
			{
				cursor = store.GetEntryEnumerator();
			}

			bool IEnumerator.MoveNext()
			{
				return cursor.MoveNext();
			}

			void IEnumerator.Reset()
			{
				cursor.Reset();
			}

			object IEnumerator.Current
			{
				get
				{
					// The non-generic enumeration yields only values; keys are available through
					// ElementStoreCursor.Key.
					return cursor.Value;
				}
			}
		}
	}
}
