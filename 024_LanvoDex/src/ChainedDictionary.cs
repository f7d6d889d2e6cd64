/*
 * Maps object keys to int values using separate chaining kept in parallel arrays. buckets holds
 * each chain's first entry index, or -1 for an empty bucket. next links the entries of a chain,
 * and hashCodes, keys and values hold each entry's data. A removed slot gets hash -1 and is
 * threaded through next into a free list, which Insert reuses before appending at count. Each
 * change bumps version so enumerators can detect it, and the indexer returns int.MinValue for an
 * absent key instead of throwing.
 */
using System;
using System.Collections;

internal class ChainedDictionary
{
  private int[] buckets;
  private int[] hashCodes;
  private int[] next;
  private object[] keys;
  private int[] values;
  /// <summary>
  /// Counts slots ever used, live plus freed, not live entries; Count subtracts freeCount to get
  /// the live total.
  /// </summary>
  private int count;
  private int version;
  /// <summary>
  /// Head of the chain of freed slots, linked through next; -1 when there are none.
  /// </summary>
  private int freeList;
  private int freeCount;
  private KeyEnumerable keyCollection;
  private static object defaultKey;
  private static int defaultValue;
  /// <summary>
  /// Set to int.MinValue by the static constructor and returned by the indexer for absent keys, so
  /// IsMissing is also true for a stored int.MinValue.
  /// </summary>
  private static readonly int MissingValue;

  public ChainedDictionary ()
    : this (0)
  {
  }

  public ChainedDictionary (int capacity)
  {
    GeneralUtils.RequireNonNegative (capacity, LanvoDex.Actions.PdfNamedAction.b ("", 7));
    // A capacity of 0 leaves every array null; Insert allocates them on first use.
    if (capacity > 0)
    {
      Initialize (capacity);
    }
  }

  public void Add (object key, int value)
  {
    Insert (key, value, true);
  }

  public void Clear ()
  {
    if (count == 0)
    {
      return;
    }
    FillWithMinusOne (buckets);
    // Only slots below count can hold data, so clearing stops there.
    System.Array.Clear ((Array) hashCodes, 0, count);
    System.Array.Clear ((Array) next, 0, count);
    System.Array.Clear ((Array) keys, 0, count);
    System.Array.Clear ((Array) values, 0, count);
    freeList = -1;
    count = 0;
    freeCount = 0;
    ++version;
  }

  private void FillWithMinusOne (int[] array)
  {
    int length = array.Length;
    for (int i = 0; i < length; i++)
    {
      array[i] = -1;
    }
  }

  public bool ContainsKey (object key)
  {
    return FindEntry (key) >= 0;
  }

  public bool ContainsValue (int value)
  {
    // Linear scan over used slots that skips freed slots, whose hash is -1.
    for (int i = 0; i < count; i++)
    {
      if (hashCodes[i] >= 0 && ValuesEqual (values[i], value))
      {
        return true;
      }
    }
    return false;
  }

  public EntryEnumerator GetEnumerator ()
  {
    return new EntryEnumerator (this);
  }

  private int FindEntry (object key)
  {
    CheckKey (key);
    if (buckets == null)
    {
      return -1;
    }
    int hash = GetKeyHash (key);
    // Example: hash 23 with 7 buckets starts at buckets[2] and follows next until it reaches -1.
    int index = buckets[hash % buckets.Length];
    while (index >= 0)
    {
      // Comparing stored hashes first skips Equals for entries whose hash differs.
      if (hashCodes[index] == hash && KeysEqual (keys[index], key))
      {
        return index;
      }
      index = next[index];
    }
    return -1;
  }

  private void Initialize (int capacity)
  {
    // The size comes from MathUtil2.ajqu, and buckets and the four entry arrays always share that
    // one length.
    int size = MathUtil2.ajqu (capacity);
    buckets = new int[size];
    this.FillWithMinusOne (buckets);
    hashCodes = new int[size];
    next = new int[size];
    keys = new object[size];
    values = new int[size];
    freeList = -1;
  }

  private void Insert (object key, int value, bool add)
  {
    CheckKey (key);
    if (buckets == null)
    {
      this.Initialize (0);
    }
    int hash = this.GetKeyHash (key);
    int entry = buckets[hash % buckets.Length];
    while (entry >= 0)
    {
      // An equal key is rejected with InvalidOperationException when add is true; otherwise its
      // value is overwritten in place.
      if (hashCodes[entry] == hash && this.KeysEqual (keys[entry], key))
      {
        if (add)
        {
          throw new InvalidOperationException (LanvoDex.Actions.PdfNamedAction.b ("", 12));
        }
        values[entry] = value;
        ++version;
        return;
      }
      entry = next[entry];
    }
    int index;
    // Freed slots are reused before the arrays grow, so Resize runs only when no slot is free and
    // every slot below count is live.
    if (freeCount > 0)
    {
      index = freeList;
      freeList = next[index];
      --freeCount;
    }
    else
    {
      if (count == hashCodes.Length)
      {
        this.Resize ();
      }
      index = count;
      count++;
    }
    // Recomputed here because Resize may have changed buckets.Length since the lookup above.
    int bucket = hash % buckets.Length;
    hashCodes[index] = hash;
    // The new entry goes to the front of its chain.
    next[index] = buckets[bucket];
    keys[index] = key;
    values[index] = value;
    buckets[bucket] = index;
    ++version;
  }

  private void Resize ()
  {
    int newSize = MathUtil2.ajqu (count * 2);
    int[] newBuckets = new int[newSize];
    this.FillWithMinusOne (newBuckets);
    int[] newHashCodes = new int[newSize];
    Array.Copy ((Array) hashCodes, 0, (Array) newHashCodes, 0, count);
    int[] newNext = new int[newSize];
    object[] newKeys = new object[newSize];
    Array.Copy ((Array) keys, 0, (Array) newKeys, 0, count);
    int[] newValues = new int[newSize];
    Array.Copy ((Array) values, 0, (Array) newValues, 0, count);
    // Every slot here is live (see Insert), so each hash is non-negative and the modulo gives a
    // valid bucket; chains are rebuilt because bucket positions depend on the array length.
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

  public bool Remove (object key)
  {
    CheckKey (key);
    if (buckets == null)
    {
      return false;
    }
    int hash = this.GetKeyHash (key);
    int bucket = hash % buckets.Length;
    int last = -1;
    int index = buckets[bucket];
    while (index >= 0)
    {
      if (hashCodes[index] == hash && this.KeysEqual (keys[index], key))
      {
        // Unlinks the entry by bypassing it from its predecessor, or by moving the bucket head
        // when it was first.
        if (last >= 0)
        {
          next[last] = next[index];
        }
        else
        {
          buckets[bucket] = next[index];
        }
        // Hash -1 marks the slot as free for scans and enumerators, and the slot then joins the
        // free list.
        hashCodes[index] = -1;
        next[index] = freeList;
        // defaultKey and defaultValue are never assigned, so the slot is reset to null and 0.
        keys[index] = defaultKey;
        values[index] = defaultValue;
        freeList = index;
        freeCount++;
        version++;
        return true;
      }
      last = index;
      index = next[index];
    }
    return false;
  }

  private static void CheckKey (object key)
  {
    if (key == null)
    {
      throw new ArgumentNullException (LanvoDex.Actions.PdfNamedAction.b ("", 18));
    }
  }

  private int GetKeyHash (object key)
  {
    // Masking the sign bit keeps hashes non-negative, leaving -1 free as the free-slot mark; for
    // example, a GetHashCode of -1 becomes 2147483647.
    return key.GetHashCode () & int.MaxValue;
  }

  private bool KeysEqual (object first, object second)
  {
    return first.Equals (second);
  }

  private static bool ValuesEqual (int first, int second)
  {
    return first == second;
  }

  private static int GetMissingValue ()
  {
    return int.MinValue;
  }

  public static bool IsMissing (int value)
  {
    return ValuesEqual (value, MissingValue);
  }

  public int Count
  {
    get
    {
      return count - freeCount;
    }
  }

  public IEnumerable Keys
  {
    get
    {
      // Created once and cached; each enumeration makes its own KeyEnumerator, so the cached
      // object holds no position.
      if (keyCollection == null)
      {
        keyCollection = new KeyEnumerable (this);
      }
      return keyCollection;
    }
  }

  public int this[object key]
  {
    get
    {
      int index = this.FindEntry (key);
      if (index < 0)
      {
        return MissingValue;
      }
      return values[index];
    }
    set
    {
      // Adds the key, or overwrites its value if present; unlike Add it never throws for an
      // existing key.
      Insert (key, value, false);
    }
  }

  static ChainedDictionary ()
  {
    MissingValue = GetMissingValue ();
  }

  public class EntryEnumerator
  {
    private readonly ChainedDictionary dictionary;
    /// <summary>
    /// Version snapshot: any later change that bumps the dictionary's version makes MoveNext and
    /// Reset throw.
    /// </summary>
    private readonly int version;
    private int index;

    internal EntryEnumerator (ChainedDictionary dictionary)
    {
      this.dictionary = dictionary;
      version = dictionary.version;
      index = -1;
    }

    public bool MoveNext ()
    {
      CheckVersion ();
      // Walks slots in index order and skips freed ones, so after removals and reuse the order is
      // slot order, not insertion order.
      while (++index < dictionary.count)
      {
        if (dictionary.hashCodes[index] >= 0)
        {
          return true;
        }
      }
      // Going back to -1 at the end makes Current and CurrentValue throw rather than read a stale
      // slot.
      index = -1;
      return false;
    }

    public void Reset ()
    {
      CheckVersion ();
      index = -1;
    }

    private void CheckVersion ()
    {
      if (version != dictionary.version)
      {
        throw new InvalidOperationException (LanvoDex.Actions.PdfNamedAction.b ("", 3));
      }
    }

    private void CheckCurrent ()
    {
      if (index == -1)
      {
        throw new InvalidOperationException (LanvoDex.Actions.PdfNamedAction.b ("", 10));
      }
    }

    public object Current
    {
      get
      {
        CheckCurrent ();
        return dictionary.keys[index];
      }
    }

    public int CurrentValue
    {
      get
      {
        CheckCurrent ();
        return dictionary.values[index];
      }
    }
  }

  private class KeyEnumerable : IEnumerable
  {
    private readonly ChainedDictionary dictionary;

    internal KeyEnumerable (ChainedDictionary dictionary)
    {
      this.dictionary = dictionary;
    }

    IEnumerator IEnumerable.GetEnumerator ()
    {
      return new KeyEnumerator (dictionary);
    }

    internal class KeyEnumerator : IEnumerator
    {
      private readonly EntryEnumerator entries;

      internal KeyEnumerator (ChainedDictionary dictionary)
      {
        // Each key enumerator wraps its own EntryEnumerator, which takes its version snapshot
        // here.
        entries = dictionary.GetEnumerator ();
      }

      bool IEnumerator.MoveNext ()
      {
        return entries.MoveNext ();
      }

      void IEnumerator.Reset ()
      {
        entries.Reset ();
      }

      object IEnumerator.Current
      {
        get
        {
          return entries.Current;
        }
      }
    }
  }
}
