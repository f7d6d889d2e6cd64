/*
 * Process-wide cache of CachedEntry objects keyed by host, port and name, guarded by one lock so
 * concurrent callers asking for the same key get the same instance.
 */
using System.Collections;
using System.Globalization;
using System.Threading;

internal class EntryCache
{
	private static Hashtable entries;

	private static object syncRoot;

	private EntryCache()
	{
	}

	private static object SyncRoot
	{
		get
		{
			if (syncRoot == null)
			{
				// CompareExchange installs the object only if none exists, so racing threads still
				// share one lock.
				Interlocked.CompareExchange(ref syncRoot, new object(), null);
			}
			return syncRoot;
		}
	}

	private static string BuildKey(string host, int port, string name)
	{
		// Fields are joined by carriage returns, e.g. host "mail", port 993, name "a" give
		// "mail\r993\ra".
		return string.Concat(host, "\r", port.ToString(NumberFormatInfo.InvariantInfo), "\r", name);
	}

	internal static CachedEntry GetOrAddEntry(ConnectionInfo connection, string name, ConnectCallback callback)
	{
		CachedEntry result;
		lock (SyncRoot)
		{
			string key = BuildKey(connection.qak(), connection.qam(), name);
			CachedEntry entry;
			// The Hashtable indexer returns null for a missing key; the callback is passed on only
			// when the entry is first created.
			if ((entry = (entries[key] as CachedEntry)) == null)
			{
				entry = new CachedEntry(connection, connection.qal(), 0, connection.qan(), callback);
				entries[key] = entry;
			}
			result = entry;
		}
		return result;
	}

	internal static bool RemoveEntry(ConnectionInfo connection, string name)
	{
		lock (SyncRoot)
		{
			string key = BuildKey(connection.qak(), connection.qam(), name);
			CachedEntry entry;
			if ((entry = (entries[key] as CachedEntry)) != null)
			{
				entries[key] = null;
				entries.Remove(key);
				return true;
			}
		}
		return false;
	}

	static EntryCache()
	{
		entries = new Hashtable();
	}
}
