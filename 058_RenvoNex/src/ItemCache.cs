/*
 * Keeps one process-wide Hashtable of CacheEntry objects, keyed by two values from the request
 * plus a name. GetOrCreate and TryRemove hold the same lock while they touch the table, so a key
 * gets at most one entry between removals.
 */
using System.Collections;
using System.Globalization;
using System.Web.Services;

internal class ItemCache {
  private static Hashtable entries = new Hashtable();
  private static object syncRoot;

  private ItemCache() {}

  /// <summary>
  /// The lock object is made lazily. CompareExchange keeps only the first one stored, so racing
  /// threads all lock on the same object.
  /// </summary>
  private static object SyncRoot() {
    if (syncRoot == null) {
      object created;
      created = new object();
      System.Threading.Interlocked.CompareExchange(ref syncRoot, created, null);
    }
    return syncRoot;
  }

  /// <summary>
  /// Carriage returns separate the parts, and the number is written with invariant digits: scope
  /// "a", id 7 and name "x" give "a\r7\rx".
  /// </summary>
  private static string MakeKey(string scope, int id, string name) {
    return scope + "\r" + id.ToString(NumberFormatInfo.InvariantInfo) + "\r" + name;
  }

  internal static CacheEntry GetOrCreate(CacheRequest request, string name, ResolverDelegate resolver) {
    CacheEntry entry;
    string key;
    bool lockTaken = false;

    key = MakeKey(request.vcl(), request.vcn(), name);
    System.Threading.Monitor.Enter(SyncRoot(), ref lockTaken);
    try {
      entry = (CacheEntry)entries[key];
      if (entry == null) {
        entry = new CacheEntry(request, request.vcm(), 0, request.vco(), resolver);
        entries[key] = entry;
      }
    } finally {
      if (lockTaken) {
        System.Threading.Monitor.Exit(SyncRoot());
      }
    }
    return entry;
  }

  internal static bool TryRemove(CacheRequest request, string name) {
    string key;
    bool lockTaken = false;

    key = MakeKey(request.vcl(), request.vcn(), name);
    System.Threading.Monitor.Enter(SyncRoot(), ref lockTaken);
    try {
      CacheEntry entry;
      entry = (CacheEntry)entries[key];
      if (entry != null) {
        entries[key] = null;
        entries.Remove(key);
        return true;
      }
    } finally {
      if (lockTaken) {
        System.Threading.Monitor.Exit(SyncRoot());
      }
    }
    return false;
  }
}
