/*
 * Maps keys to values in a dictionary capped at a given capacity, 1024 by default, and removes the
 * least recently used quarter when an insert finds it full. Each key is wrapped in a CacheKey that
 * records when it was created or last touched, and each entry holds that wrapper together with the
 * value. The indexer, ContainsKey and Put all go through FindEntry, which refreshes the wrapper's
 * time, so every lookup counts as use for eviction.
 */
using System;
using System.Collections.Generic;

internal class BoundedCache<T0, T1>
{
	public BoundedCache() : this(1024)
	{
	}

	public BoundedCache(int capacity)
	{
		// Keyed by object so that a bare T0 can look up a stored CacheKey; this works because
		// CacheKey hashes as its wrapped key and its Equals(object) accepts a bare key.
		this.entries = new Dictionary<object, BoundedCache<T0, T1>.CacheEntry<T0, T1>>();
		this.capacity = capacity;
	}

	public T1 this[T0 key]
	{
		get
		{
			BoundedCache<T0, T1>.CacheEntry<T0, T1> entry = this.FindEntry(key);
			if (entry == null)
			{
				throw new KeyNotFoundException();
			}
			return entry.Value;
		}
		set
		{
			this.Put(key, value);
		}
	}

	private BoundedCache<T0, T1>.CacheEntry<T0, T1> FindEntry(T0 key)
	{
		BoundedCache<T0, T1>.CacheEntry<T0, T1> result = null;
		if (this.entries.ContainsKey(key))
		{
			result = this.entries[key];
			if (result != null)
			{
				// Refreshing here means that even a ContainsKey check moves the key to the back of
				// the eviction order.
				result.KeyWrapper.Touch();
			}
		}
		return result;
	}

	public bool ContainsKey(T0 key)
	{
		return this.FindEntry(key) != null;
	}

	public void Clear()
	{
		this.entries.Clear();
	}

	public int Count
	{
		get
		{
			return this.entries.Count;
		}
	}

	private void Evict()
	{
		BoundedCache<T0, T1>.CacheKey<T0>[] array = new BoundedCache<T0, T1>.CacheKey<T0>[this.entries.Keys.Count];
		this.entries.Keys.CopyTo(array, 0);
		// The sort uses CacheKey.CompareTo, which orders by last access, so the oldest keys come
		// first and are the ones removed below.
		Array.Sort<BoundedCache<T0, T1>.CacheKey<T0>>(array);
		// A quarter of capacity is removed, for example 256 of 1024 entries, which leaves room for
		// many inserts before the next sort.
		int num = (int)((double)this.capacity * 0.25);
		for (int i = 0; i < num; i++)
		{
			this.entries.Remove(array[i]);
		}
	}

	public void Put(T0 key, T1 value)
	{
		BoundedCache<T0, T1>.CacheEntry<T0, T1> entry = this.FindEntry(key);
		if (entry != null)
		{
			entry.Value = value;
		}
		else
		{
			// Eviction happens only when a new key is added, never when an existing key's value is
			// replaced.
			if (this.entries.Count >= this.capacity)
			{
				this.Evict();
			}
			BoundedCache<T0, T1>.CacheKey<T0> cacheKey = new BoundedCache<T0, T1>.CacheKey<T0>(key);
			entry = new BoundedCache<T0, T1>.CacheEntry<T0, T1>(cacheKey, value);
			this.entries[cacheKey] = entry;
		}
	}

	private Dictionary<object, BoundedCache<T0, T1>.CacheEntry<T0, T1>> entries;

	private int capacity = 1024;

	internal class CacheKey<T2> : IEquatable<BoundedCache<T0, T1>.CacheKey<T2>>, IEquatable<T2>, IComparable<BoundedCache<T0, T1>.CacheKey<T2>>
	{
		public CacheKey(T2 key)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			this.hashCode = key.GetHashCode();
			this.key = key;
			this.lastAccess = DateTime.Now;
		}

		public T2 Key
		{
			get
			{
				return this.key;
			}
		}

		public void Touch()
		{
			this.lastAccess = DateTime.Now;
		}

		public override int GetHashCode()
		{
			return this.hashCode;
		}

		public bool Equals(T2 other)
		{
			return this.Key.Equals(other);
		}

		bool IEquatable<BoundedCache<T0, T1>.CacheKey<T2>>.Equals(BoundedCache<T0, T1>.CacheKey<T2> other)
		{
			return this.Key.Equals(other.Key);
		}

		public override bool Equals(object obj)
		{
			bool result;
			if (obj is T2)
			{
				result = this.Equals((T2)obj);
			}
			else if (obj is BoundedCache<T0, T1>.CacheKey<T2>)
			{
				result = ((IEquatable<BoundedCache<T0, T1>.CacheKey<T2>>)this).Equals((BoundedCache<T0, T1>.CacheKey<T2>)obj);
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Orders by last access time, so keys used earlier sort first; the key values themselves
		/// play no part.
		/// </summary>
		public int CompareTo(BoundedCache<T0, T1>.CacheKey<T2> other)
		{
			return this.lastAccess.CompareTo(other.lastAccess);
		}

		private int hashCode;

		private DateTime lastAccess;

		private T2 key;
	}

	internal class CacheEntry<T2, T3>
	{
		public CacheEntry(BoundedCache<T0, T1>.CacheKey<T2> keyWrapper, T3 value)
		{
			this.keyWrapper = keyWrapper;
			this.value = value;
		}

		public BoundedCache<T0, T1>.CacheKey<T2> KeyWrapper
		{
			get
			{
				return this.keyWrapper;
			}
		}

		public T3 Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}

		private BoundedCache<T0, T1>.CacheKey<T2> keyWrapper;

		private T3 value;
	}
}
