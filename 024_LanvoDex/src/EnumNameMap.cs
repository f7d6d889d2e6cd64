/*
 * Maps string keys to int values with a chained hash table built from parallel arrays: buckets
 * hold the head slot of each chain, and slot i spreads across hashCodes, nextEntries, keys and
 * values. Insert, FindEntry and Remove all hash the key the same way, walk a bucket's chain
 * through nextEntries, and compare the stored hash before the key. Removed slots go onto a free
 * list that later inserts reuse before the arrays grow. Every change bumps version, and
 * EntryEnumerator uses it to reject iteration after the map has changed.
 */
using System;
using System.Collections;

internal partial class EnumNameMap
{
	private const int NoEntry = -1;
	/// <summary>
	/// Head slot index of each bucket's chain, or NoEntry when the bucket is empty.
	/// </summary>
	private int[] buckets;
	/// <summary>
	/// Masked hash of each slot's key, which is never negative; a freed slot holds -1, which marks
	/// it as dead.
	/// </summary>
	private int[] hashCodes;
	/// <summary>
	/// Next slot in the same bucket chain for a live slot, or the next free slot for a freed one;
	/// -1 ends either list.
	/// </summary>
	private int[] nextEntries;
	private string[] keys;
	private int[] values;
	/// <summary>
	/// High-water mark of slots ever used; freed slots below it stay counted until Clear.
	/// </summary>
	private int entryCount;
	private int version;
	private int freeListHead;
	private int freeCount;
	private bool ignoreCase;
	private EntryCollection entries;
	private static string removedKey;
	private static int removedValue;
	/// <summary>
	/// Value the indexer returns for an absent key, set to int.MinValue by the static constructor.
	/// </summary>
	private static readonly int missingValue;

	public EnumNameMap()
		: this(0)
	{
	}

	public EnumNameMap(int capacity)
	{
		int messageId = 14;
		GeneralUtils.RequireNonNegative(capacity, LanvoDex.Actions.PdfNamedAction.b("", messageId));
		if (capacity > 0)
			Initialize(capacity);
	}

	public EnumNameMap(bool caseSensitive)
		: this()
	{
		// Set after the chained constructor runs; because it changes both hashing and comparison,
		// it must not change once entries exist.
		ignoreCase = !caseSensitive;
	}

	public EnumNameMap(int capacity, bool caseSensitive)
		: this(capacity)
	{
		ignoreCase = !caseSensitive;
	}

	public EnumNameMap(EnumNameMap other, bool caseSensitive)
		: this(other)
	{
		ignoreCase = !caseSensitive;
	}

	public void Add(string key, int value)
	{
		Insert(key, value, true);
	}

	public void Clear()
	{
		// An empty map still has its arrays, so returning early keeps them and leaves version
		// unchanged.
		if (entryCount == 0)
			return;

		// Buckets are reset to NoEntry and not zeroed, because 0 is a valid slot index.
		FillEmpty(buckets);
		Array.Clear(hashCodes, 0, entryCount);
		Array.Clear(nextEntries, 0, entryCount);
		Array.Clear(keys, 0, entryCount);
		Array.Clear(values, 0, entryCount);
		freeListHead = NoEntry;
		entryCount = 0;
		freeCount = 0;
		unchecked { version++; }
	}

	private void FillEmpty(int[] array)
	{
		int length = array.Length;

		int index = 0;

		while (index < length)
		{
			array[index] = NoEntry;
			index++;
		}
	}

	public bool ContainsKey(string key)
	{
		return FindEntry(key) >= 0;
	}

	public bool ContainsValue(int value)
	{
		for (int index = 0; index < entryCount; index++)
		{
			if (hashCodes[index] >= 0 && ValuesEqual(values[index], value))
				return true;
		}
		return false;
	}

	public EntryEnumerator GetEnumerator()
	{
		return new EntryEnumerator(this);
	}

	private int FindEntry(string key)
	{
		int hashCode;
		ValidateKey(key);
		if (buckets != null)
		{
			hashCode = GetKeyHash(key);
			// Masking in GetKeyHash keeps hashCode non-negative, so the modulo is a valid bucket;
			// for example hash 37 with 7 buckets starts at bucket 2.
			for (int index = buckets[hashCode % buckets.Length];
				index >= 0;
				index = nextEntries[index])
			{
				// The cheap integer check filters most chain entries before the string comparison.
				if (hashCodes[index] == hashCode)
					if (KeysEqual(keys[index], key))
						return index;
			}
		}
		return -1;
	}

	private void Initialize(int capacity)
	{
		int size = MathUtil2.ajqu(capacity);
		buckets = new int[size];
		FillEmpty(buckets);
		hashCodes = new int[size];
		nextEntries = new int[size];
		keys = new string[size];
		values = new int[size];
		freeListHead = NoEntry;
	}

	private void Insert(string key, int value, bool add)
	{
		int messageId = 15;
		int hashCode;
		int bucket;
		ValidateKey(key);
		if (buckets == null)
			Initialize(0);
		hashCode = GetKeyHash(key);
		for (int index = buckets[hashCode % buckets.Length];
			index >= 0;
			index = nextEntries[index])
		{
			if (hashCodes[index] == hashCode)
				if (KeysEqual(keys[index], key))
				{
					// With add false (the indexer setter) an existing key is overwritten; with add
					// true (Add) a duplicate throws.
					if (!add)
					{
						values[index] = value;
						unchecked { version++; }
						return;
					}
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\x408f\ue146\udd85\udc9a\u4ba1\u4891\u2766\u579d\x9df0\udc0a\u91f4\u9621\uf9cc\u6e0d\x65ad\u70b3", messageId));
				}
		}

		int newIndex;
		// Freed slots are reused first, so the arrays grow only when no free slot is left.
		if (freeCount > 0)
		{
			newIndex = freeListHead;
			freeListHead = nextEntries[newIndex];
			freeCount--;
		}
		else
		{
			// Resize runs only when freeCount is 0, so every slot below entryCount is live at that
			// point.
			if (entryCount == hashCodes.Length)
				Resize();
			newIndex = entryCount;
			entryCount++;
		}

		bucket = hashCode % buckets.Length;
		hashCodes[newIndex] = hashCode;
		// The new slot is put at the head of its bucket's chain.
		nextEntries[newIndex] = buckets[bucket];
		keys[newIndex] = key;
		values[newIndex] = value;
		buckets[bucket] = newIndex;
		unchecked { version++; }
	}

	private void Resize()
	{
		// The new size comes from entryCount * 2; stored hashes are reused and not recomputed.
		int newSize = MathUtil2.ajqu(unchecked(entryCount * 2));
		int[] newBuckets = new int[newSize];
		FillEmpty(newBuckets);

		int[] newHashCodes = new int[newSize];
		Array.Copy(hashCodes, 0, newHashCodes, 0, entryCount);
		int[] newNextEntries = new int[newSize];
		string[] newKeys = new string[newSize];
		Array.Copy(keys, 0, newKeys, 0, entryCount);
		int[] newValues = new int[newSize];
		Array.Copy(values, 0, newValues, 0, entryCount);

		// Chains are rebuilt from scratch because bucket positions depend on the array length.
		for (int index = 0;
			index < entryCount;
			index++)
		{
			int bucket = unchecked(newHashCodes[index] % newSize);
			newNextEntries[index] = newBuckets[bucket];
			newBuckets[bucket] = index;
		}

		buckets = newBuckets;
		hashCodes = newHashCodes;
		nextEntries = newNextEntries;
		keys = newKeys;
		values = newValues;
	}

	public bool Remove(string key)
	{
		int hashCode;
		int bucket;
		int last;
		int index;

		ValidateKey(key);

		if (buckets != null)
		{
			hashCode = GetKeyHash(key);
			bucket = hashCode % buckets.Length;
			last = -1;
			index = buckets[bucket];

			while (index >= 0)
			{
				if (hashCodes[index] == hashCode)
					if (KeysEqual(keys[index], key))
					{
						// The slot is unlinked from its predecessor, or from the bucket head when
						// it is first in the chain.
						if (last >= 0)
							nextEntries[last] = nextEntries[index];
						else
							buckets[bucket] = nextEntries[index];
						// -1 can never be a masked hash, so ContainsValue and the enumerator skip
						// this slot.
						hashCodes[index] = -1;
						// The freed slot's link now points into the free list, which is separate
						// from every bucket chain.
						nextEntries[index] = freeListHead;
						keys[index] = removedKey;
						values[index] = removedValue;
						freeListHead = index;
						freeCount++;
						unchecked { version++; }
						return true;
					}

				last = index;
				index = nextEntries[index];
			}
		}

		return false;
	}

	private static void ValidateKey(string key)
	{
		int messageId = 15;
		if (key == null)
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
	}

	private int GetKeyHash(string key)
	{
		if (ignoreCase)
		{
			// Both branches clear the sign bit, so bucket arithmetic never sees a negative hash.
			return ComputeHash(key) & int.MaxValue;
		}

		return key.GetHashCode() & int.MaxValue;
	}

	public static int ComputeHash(string key)
	{
		return System.StringComparer.OrdinalIgnoreCase.GetHashCode(key);
	}

	private bool KeysEqual(string first, string second)
	{
		if (ignoreCase)
		{
			return GeneralUtils.AreEqual(first, second);
		}
		return first.Equals(second);
	}

	private static bool ValuesEqual(int first, int second)
	{
		return first == second;
	}

	private static int GetMissingValue()
	{
		return int.MinValue;
	}

	public static bool IsMissingValue(int value)
	{
		return ValuesEqual(value, missingValue);
	}

	public int Count
	{
		get
		{
			// Live entries are the used slots minus the freed ones; for example 5 used and 2
			// removed gives 3.
			return unchecked(entryCount - freeCount);
		}
	}

	public IEnumerable Entries
	{
		get
		{
			if (entries == null)
				entries = new EntryCollection(this);
			return entries;
		}
	}

	public int this[string key]
	{
		get
		{
			int index = FindEntry(key);
			if (index < 0)
			{
				// A stored int.MinValue reads the same as an absent key; IsMissingValue tests for
				// this sentinel.
				return missingValue;
			}
			return values[index];
		}
		set
		{
			Insert(key, value, false);
		}
	}

	static EnumNameMap()
	{
		missingValue = GetMissingValue();
	}

	/// <summary>
	/// Walks the slot arrays in index order and takes a version snapshot when created; any later
	/// change to the map makes Advance and Rewind throw.
	/// </summary>
	public class EntryEnumerator
	{
		private readonly EnumNameMap map;
		private readonly int version;
		private int index;

		internal EntryEnumerator(EnumNameMap map)
		{
			this.map = map;
			version = map.version;
			index = -1;
		}

		public bool Advance()
		{
			CheckVersion();
			// Freed slots are skipped by their negative hash.
			while (++index < map.entryCount)
			{
				if (map.hashCodes[index] >= 0)
					return true;
			}

			// After the end, index goes back to -1, so Key and Value throw until Advance succeeds
			// again.
			index = -1;
			return false;
		}

		public void Rewind()
		{
			CheckVersion();
			index = -1;
		}

		private void CheckVersion()
		{
			int messageId = 14;
			if (version == map.version)
			{
				return;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("\x75d4\ue0e7\u3a53\uba31\u6399\u1b80\uaa6d\u6591", messageId));
		}

		private void CheckCurrent()
		{
			int messageId = 15;
			if (index != -1)
				return;
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", messageId));
		}

		public string Key
		{
			get
			{
				CheckCurrent();
				return map.keys[index];
			}
		}

		public int Value
		{
			get
			{
				CheckCurrent();
				return map.values[index];
			}
		}
	}

	private class EntryCollection : IEnumerable
	{
		private readonly EnumNameMap map;

		internal EntryCollection(EnumNameMap map)
		{
			this.map = map;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new EntryEnumeratorAdapter(map);
		}

		internal class EntryEnumeratorAdapter : IEnumerator
		{
			private readonly EntryEnumerator enumerator;

			internal EntryEnumeratorAdapter(EnumNameMap map)
			{
				enumerator = map.GetEnumerator();
			}

			bool IEnumerator.MoveNext()
			{
				return enumerator.Advance();
			}

			void IEnumerator.Reset()
			{
				enumerator.Rewind();
			}

			object IEnumerator.Current
			{
				get
				{
					// The non-generic enumeration yields only keys, and values are not exposed
					// through it.
					return enumerator.Key;
				}
			}
		}
	}
}
