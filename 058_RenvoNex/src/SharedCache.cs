/*
 * Keeps one process-wide CacheItem per host, port and user. It creates the item on the first
 * request and hands the same instance to every later caller. All reads and writes of the Hashtable
 * happen under a single lock object.
 */
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;

internal class SharedCache
{
	private static Hashtable cache;

	private static object syncRoot;

	private SharedCache()
	{
	}

	[SpecialName]
	private static object SyncRoot()
	{
		// The lock object is created lazily. CompareExchange stores only the first object created,
		// so racing threads all end up locking the same one.
		if (syncRoot == null)
		{
			object value = new object();
			Interlocked.CompareExchange(ref syncRoot, value, null);
		}
		return syncRoot;
	}

	private static string BuildKey(string host, int port, string user)
	{
		// The parts are joined with carriage returns, so host h, port 110 and user u give the key
		// h\r110\ru. The port is written with invariant digits.
		string[] obj = new string[5] { host, "\r", null, null, null };
		obj[2] = port.ToString(NumberFormatInfo.InvariantInfo);
		obj[3] = "\r";
		obj[4] = user;
		return string.Concat(obj);
	}

	internal static CacheItem GetOrCreate(ServerEndpoint endpoint, string user, ItemConverter converter)
	{
		string text = BuildKey(endpoint.vdf(), endpoint.vdh(), user);
		object lockObject = SyncRoot();
		Monitor.Enter(lockObject);
		try
		{
			CacheItem item = (CacheItem)cache[text];
			if (item == null)
			{
				item = new CacheItem(endpoint, endpoint.vdg(), 0, endpoint.vdi(), converter);
				cache[text] = item;
			}
			return item;
		}
		finally
		{
			Monitor.Exit(lockObject);
		}
	}

	internal static bool Remove(ServerEndpoint endpoint, string user)
	{
		string text = BuildKey(endpoint.vdf(), endpoint.vdh(), user);
		object lockObject = SyncRoot();
		Monitor.Enter(lockObject);
		try
		{
			// Returns false when no entry exists for this key.
			if ((CacheItem)cache[text] == null)
			{
				return false;
			}
			cache[text] = null;
			cache.Remove(text);
			return true;
		}
		finally
		{
			Monitor.Exit(lockObject);
		}
	}

	static SharedCache()
	{
		cache = new Hashtable();
	}
}
