/*
 * A string-to-int hash map that stores entries in parallel arrays indexed by slot: buckets hold
 * the head slot of each chain, next links slots within a chain, and hashCodes marks live slots
 * with a non-negative hash and free slots with -1. Insert and Remove keep these arrays consistent
 * and reuse removed slots through a free list threaded through next. Every change bumps version,
 * which EntryCursor and the IEnumerable returned by Entries check so that a walk fails once the
 * map changes under it.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal partial class OrderedStringMap
{
	/// <summary>
	/// Walks live slots from 0 up to lastIndex, so entries come out in slot order, and a reused
	/// removed slot can put a newer key ahead of older ones.
	/// </summary>
	public class EntryCursor
	{
		private readonly OrderedStringMap map;

		/// <summary>
		/// Snapshot of the map's version at creation; any later Insert, Remove or Clear makes every
		/// call that checks it throw.
		/// </summary>
		private readonly int version;

		/// <summary>
		/// -1 means before the first entry or past the last one, and Key and Value refuse to read
		/// in that state.
		/// </summary>
		private int index;

		internal EntryCursor(OrderedStringMap map)
		{
			this.map = map;
			this.version = map.version;
			this.index = -1;
		}

		public bool Advance()
		{
			this.CheckVersion();
			// Skips removed slots, whose hash code is -1; stored hashes are masked to be
			// non-negative, so this test separates live entries from free ones.
			while (++this.index < this.map.lastIndex)
			{
				if (this.map.hashCodes[this.index] >= 0)
				{
					return true;
				}
			}
			// Resetting to -1 after the end makes a further Key or Value call throw rather than
			// read a stale slot.
			this.index = -1;
			return false;
		}

		public void Restart()
		{
			this.CheckVersion();
			this.index = -1;
		}

		private void CheckVersion()
		{
			if (this.version != this.map.version)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 18));
			}
		}

		private void CheckPosition()
		{
			if (this.index == -1)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 12));
			}
		}

		public string Key()
		{
			this.CheckPosition();
			return this.map.keys[this.index];
		}

		public int Value()
		{
			this.CheckPosition();
			return this.map.values[this.index];
		}
	}

	/// <summary>
	/// Adapts the cursor to the non-generic IEnumerable pattern, yielding only keys as Current.
	/// </summary>
	private class EntryEnumerable : IEnumerable
	{
		private class EntryEnumerator : IEnumerator
		{
			private readonly EntryCursor cursor;

			object IEnumerator.Current
			{
				get
				{
					// Before the first MoveNext, and after MoveNext returns false, this throws
					// through CheckPosition.
					return this.cursor.Key();
				}
			}

			internal EntryEnumerator(OrderedStringMap map)
			{
				this.cursor = map.GetCursor();
			}

			bool IEnumerator.MoveNext()
			{
				return this.cursor.Advance();
			}

			void IEnumerator.Reset()
			{
				this.cursor.Restart();
			}
		}

		private readonly OrderedStringMap map;

		internal EntryEnumerable(OrderedStringMap map)
		{
			this.map = map;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new EntryEnumerator(this.map);
		}
	}

	/// <summary>
	/// Bucket heads, -1 for an empty chain; all arrays stay null until the first insert or a
	/// positive capacity.
	/// </summary>
	private int[] buckets;

	private int[] hashCodes;

	private int[] next;

	private string[] keys;

	private int[] values;

	private int lastIndex;

	private int version;

	/// <summary>
	/// Head of the chain of removed slots, linked through next; -1 when empty.
	/// </summary>
	private int freeList;

	private int freeCount;

	private bool ignoreCase;

	private EntryEnumerable entries;

	private static string emptyKey;

	private static int emptyValue;

	/// <summary>
	/// int.MinValue, returned by Get for absent keys; a stored int.MinValue reads the same, so
	/// ContainsKey or IsMissingValue decides which case holds.
	/// </summary>
	private static readonly int missingValue;

	static OrderedStringMap()
	{
		missingValue = GetMissingValue();
	}

	public OrderedStringMap()
		: this(0)
	{
	}

	public OrderedStringMap(int capacity)
	{
		CommonHelper.CheckNonNegative(capacity, PdfNamedAction.DecodeString("", 1));
		// Capacity 0 defers allocation, so the lookup methods must handle null buckets.
		if (capacity > 0)
		{
			this.Initialize(capacity);
		}
	}

	public OrderedStringMap(bool caseSensitive)
		: this()
	{
		this.ignoreCase = !caseSensitive;
	}

	public OrderedStringMap(int capacity, bool caseSensitive)
		: this(capacity)
	{
		this.ignoreCase = !caseSensitive;
	}

	public OrderedStringMap(OrderedStringMap source, bool caseSensitive)
		: this(source)
	{
		this.ignoreCase = !caseSensitive;
	}

	public int Count()
	{
		// Slots below lastIndex minus the removed ones waiting on the free list, e.g. 5 used slots
		// with 2 removed gives 3.
		return this.lastIndex - this.freeCount;
	}

	public int Get(string key)
	{
		int index = this.FindEntry(key);
		if (index < 0)
		{
			return missingValue;
		}
		return this.values[index];
	}

	public void Set(string key, int value)
	{
		this.Insert(key, value, false);
	}

	public void Put(string key, int value)
	{
		this.Insert(key, value, true);
	}

	/// <summary>
	/// Created once and cached; each GetEnumerator call still builds a fresh cursor against the
	/// current version.
	/// </summary>
	public IEnumerable Entries()
	{
		if (this.entries == null)
		{
			this.entries = new EntryEnumerable(this);
		}
		return this.entries;
	}

	public void Clear()
	{
		if (this.lastIndex == 0)
		{
			return;
		}
		// Only slots below lastIndex are cleared, since higher slots were never written.
		this.FillWithNoEntry(this.buckets);
		Array.Clear(this.hashCodes, 0, this.lastIndex);
		Array.Clear(this.next, 0, this.lastIndex);
		Array.Clear(this.keys, 0, this.lastIndex);
		Array.Clear(this.values, 0, this.lastIndex);
		this.freeList = -1;
		this.lastIndex = 0;
		this.freeCount = 0;
		this.version++;
	}

	private void FillWithNoEntry(int[] array)
	{
		int length = array.Length;
		for (int i = 0; i < length; i++)
		{
			array[i] = -1;
		}
	}

	public bool ContainsKey(string key)
	{
		return this.FindEntry(key) >= 0;
	}

	public bool ContainsValue(int value)
	{
		for (int i = 0; i < this.lastIndex; i++)
		{
			if (this.hashCodes[i] >= 0 && ValuesEqual(this.values[i], value))
			{
				return true;
			}
		}
		return false;
	}

	public EntryCursor GetCursor()
	{
		return new EntryCursor(this);
	}

	private int FindEntry(string key)
	{
		CheckKey(key);
		if (this.buckets == null)
		{
			return -1;
		}
		int hash = this.GetHash(key);
		// Follows the chain for the key's bucket, comparing the cached hash before the possibly
		// case-insensitive string comparison.
		for (int i = this.buckets[hash % this.buckets.Length]; i >= 0; i = this.next[i])
		{
			if (this.hashCodes[i] == hash && this.KeysEqual(this.keys[i], key))
			{
				return i;
			}
		}
		return -1;
	}

	private void Initialize(int capacity)
	{
		int size = MathUtil.GetPrime(capacity);
		this.buckets = new int[size];
		this.FillWithNoEntry(this.buckets);
		this.hashCodes = new int[size];
		this.next = new int[size];
		this.keys = new string[size];
		this.values = new int[size];
		this.freeList = -1;
	}

	private void Insert(string key, int value, bool add)
	{
		CheckKey(key);
		if (this.buckets == null)
		{
			this.Initialize(0);
		}
		int hash = this.GetHash(key);
		// On a match, Put throws for the duplicate key, while Set overwrites the value and still
		// bumps version.
		for (int i = this.buckets[hash % this.buckets.Length]; i >= 0; i = this.next[i])
		{
			if (this.hashCodes[i] == hash && this.KeysEqual(this.keys[i], key))
			{
				if (add)
				{
					throw new InvalidOperationException(PdfNamedAction.DecodeString("", 8));
				}
				this.values[i] = value;
				this.version++;
				return;
			}
		}
		int index;
		// Removed slots are reused first, so the arrays grow only when no free slot is left.
		if (this.freeCount > 0)
		{
			index = this.freeList;
			this.freeList = this.next[index];
			this.freeCount--;
		}
		else
		{
			// Resize runs only when the free list is empty, which is why it can rebuild the chains
			// from slots 0 to lastIndex without skipping removed ones.
			if (this.lastIndex == this.hashCodes.Length)
			{
				this.Resize();
			}
			index = this.lastIndex;
			this.lastIndex++;
		}
		// The bucket is computed again here because Resize may have changed buckets.Length since
		// the search above.
		int bucket = hash % this.buckets.Length;
		this.hashCodes[index] = hash;
		this.next[index] = this.buckets[bucket];
		this.keys[index] = key;
		this.values[index] = value;
		this.buckets[bucket] = index;
		this.version++;
	}

	private void Resize()
	{
		// The new size comes from MathUtil.GetPrime given twice the used slot count, and every
		// chain is rebuilt because bucket indices depend on the array length.
		int newSize = MathUtil.GetPrime(this.lastIndex * 2);
		int[] newBuckets = new int[newSize];
		this.FillWithNoEntry(newBuckets);
		int[] newHashCodes = new int[newSize];
		Array.Copy(this.hashCodes, 0, newHashCodes, 0, this.lastIndex);
		int[] newNext = new int[newSize];
		string[] newKeys = new string[newSize];
		Array.Copy(this.keys, 0, newKeys, 0, this.lastIndex);
		int[] newValues = new int[newSize];
		Array.Copy(this.values, 0, newValues, 0, this.lastIndex);
		for (int i = 0; i < this.lastIndex; i++)
		{
			int bucket = newHashCodes[i] % newSize;
			newNext[i] = newBuckets[bucket];
			newBuckets[bucket] = i;
		}
		this.buckets = newBuckets;
		this.hashCodes = newHashCodes;
		this.next = newNext;
		this.keys = newKeys;
		this.values = newValues;
	}

	public bool Remove(string key)
	{
		CheckKey(key);
		if (this.buckets == null)
		{
			return false;
		}
		int hash = this.GetHash(key);
		int bucket = hash % this.buckets.Length;
		int previous = -1;
		for (int i = this.buckets[bucket]; i >= 0; i = this.next[i])
		{
			if (this.hashCodes[i] == hash && this.KeysEqual(this.keys[i], key))
			{
				// Unlinks the slot from its chain, either by skipping it from the previous slot
				// or, if it was the head, by moving the bucket head.
				if (previous >= 0)
				{
					this.next[previous] = this.next[i];
				}
				else
				{
					this.buckets[bucket] = this.next[i];
				}
				// Marking the hash as -1 is what Advance and ContainsValue use to skip this slot,
				// and next now links it onto the free list.
				this.hashCodes[i] = -1;
				this.next[i] = this.freeList;
				this.keys[i] = emptyKey;
				this.values[i] = emptyValue;
				this.freeList = i;
				this.freeCount++;
				this.version++;
				return true;
			}
			previous = i;
		}
		return false;
	}

	private static void CheckKey(string key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
		}
	}

	private int GetHash(string key)
	{
		if (this.ignoreCase)
		{
			// Masking off the sign bit keeps hash % length a valid index and keeps -1 free as the
			// removed-slot marker, e.g. -5 becomes 2147483643.
			return IgnoreCaseHash(key) & 0x7FFFFFFF;
		}
		return key.GetHashCode() & 0x7FFFFFFF;
	}

	public static int IgnoreCaseHash(string key)
	{
		return StringComparer.OrdinalIgnoreCase.GetHashCode(key);
	}

	private bool KeysEqual(string first, string second)
	{
		if (this.ignoreCase)
		{
			// Must agree with IgnoreCaseHash, because keys that compare equal here have to land in
			// the same bucket.
			return CommonHelper.EqualsIgnoreCase(first, second);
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
}
