/*
 * Keeps string content by key in static, process-wide collections, and evicts entries when
 * capacity is reached or their lifetime runs out. Initialize must run before Add, because with
 * capacity 0 the first Add reads the tail of an empty list. expiryOrder gets new keys at the
 * front, so its tail holds the oldest. Eviction and expiry both remove from that tail and drop the
 * key from entries and activeKeys. A System.Timers timer calls RemoveExpired on each tick and then
 * forces a garbage collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;

internal class PageCache
{
	private static int capacity = 0;

	private static double interval = 0.0;

	private static int lifetimeSeconds = 0;

	private static List<string> activeKeys = new List<string>();

	private static LinkedList<ExpiringKey> expiryOrder = new LinkedList<ExpiringKey>();

	private static Dictionary<string, CacheEntry> entries = new Dictionary<string, CacheEntry>();

	private static Dictionary<string, Rectangle[]> pageRectangles = new Dictionary<string, Rectangle[]>();

	private static Timer cleanupTimer = null;

	internal static Dictionary<string, Rectangle[]> PageRectangles
	{
		get
		{
			return PageCache.pageRectangles;
		}
	}

	private PageCache()
	{
	}

	internal static void Initialize(int maxEntries, int expirySeconds, int intervalSeconds)
	{
		// Each setting is taken only while it is still zero, so later calls keep the first nonzero
		// values.
		if (PageCache.capacity == 0)
		{
			PageCache.capacity = maxEntries;
		}
		if (PageCache.lifetimeSeconds == 0)
		{
			PageCache.lifetimeSeconds = expirySeconds;
		}
		if (PageCache.interval == 0.0)
		{
			// The timer needs milliseconds, so for example 30 seconds becomes 30000.0.
			PageCache.interval = intervalSeconds * 1000;
		}
		PageCache.StartTimer();
	}

	private static void StartTimer()
	{
		if (PageCache.cleanupTimer == null)
		{
			PageCache.cleanupTimer = new Timer(PageCache.interval);
			PageCache.cleanupTimer.Elapsed += new ElapsedEventHandler(PageCache.OnTimerElapsed);
			PageCache.cleanupTimer.Interval = PageCache.interval;
			PageCache.cleanupTimer.Enabled = true;
		}
	}

	private static void OnTimerElapsed(object sender, ElapsedEventArgs e)
	{
		PageCache.RemoveExpired();
		GC.Collect();
	}

	internal static List<string> ActiveKeys
	{
		get
		{
			return PageCache.activeKeys;
		}
	}

	/// <summary>
	/// Keys prefix+from through prefix+to, inclusive, are split into hits, which are added with
	/// their content to found, and misses, which are returned. For example, prefix "p" over 1..3
	/// with only p2 cached fills found with p2 and returns [p1, p3]. found.Add throws if found
	/// already holds a key.
	/// </summary>
	internal static List<string> GetCachedPages(Dictionary<string, string> found, string prefix, int from, int to)
	{
		List<string> result = new List<string>();
		for (int i = from; i <= to; i++)
		{
			string text = prefix + i;
			if (PageCache.activeKeys.Contains(text))
			{
				found.Add(text, PageCache.entries[text].Content);
			}
			else
			{
				result.Add(text);
			}
		}
		return result;
	}

	internal static void Add(CacheEntry entry)
	{
		// At capacity, the oldest key at the tail is removed from all three collections before the
		// new key is added.
		if (PageCache.expiryOrder.Count == PageCache.capacity)
		{
			string value = PageCache.expiryOrder.Last.Value.Key;
			PageCache.expiryOrder.RemoveLast();
			PageCache.activeKeys.Remove(value);
			PageCache.entries.Remove(value);
		}
		PageCache.expiryOrder.AddFirst(new ExpiringKey(entry.Key, DateTime.Now.AddSeconds((double)PageCache.lifetimeSeconds)));
		// A key already in entries keeps its old entry but still gets another expiryOrder node and
		// another activeKeys item.
		if (!PageCache.entries.ContainsKey(entry.Key))
		{
			PageCache.entries.Add(entry.Key, entry);
		}
		PageCache.activeKeys.Add(entry.Key);
	}

	internal static void RemoveExpired()
	{
		DateTime dateTime = DateTime.Now;
		// The loop walks from the oldest end and stops at the first key not yet past Expires.
		// Newer keys sit nearer the front with later times.
		while (PageCache.expiryOrder.Count > 0 && dateTime.CompareTo(PageCache.expiryOrder.Last.Value.Expires) > 0)
		{
			string text = PageCache.expiryOrder.Last.Value.Key;
			PageCache.expiryOrder.RemoveLast();
			// A repeated key whose entry an earlier node already removed is skipped.
			if (PageCache.entries.ContainsKey(text))
			{
				PageCache.entries[text].Content = null;
				PageCache.entries.Remove(text);
				PageCache.activeKeys.Remove(text);
			}
		}
	}
}
