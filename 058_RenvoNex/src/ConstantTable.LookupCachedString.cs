internal sealed partial class ConstantTable
{
    #region Methods
    /// <summary>
    /// Returns the cached string stored under the specified key
    /// </summary>
    /// <param name="type">Lookup key</param>
    /// <returns>The cached string, or an empty string when none is stored</returns>
    public static string LookupCachedString(long type)
    {
        bool booltlc = false;
        string msg = null;

        if (entries.Count == 0) {
            object syncRoot = entries.SyncRoot;
            try {
                System.Threading.Monitor.Enter(syncRoot, ref booltlc);
                // Check again under the lock, because another thread may have filled the table
                // while this one waited, and it must be filled only once.
                if (entries.Count == 0) {
                    InitializePropertyNames();
                }
            }
            finally {
                // Exit only if Enter actually took the lock.
                if (booltlc) {
                    System.Threading.Monitor.Exit(syncRoot);
                }
            }
        }

        msg = entries[type] as string;
        // A missing key and a non-string value both give null here, and both return an empty
        // string.
        if (msg == null) {
            msg = string.Empty;
        }

        return msg;
    }
    #endregion
}
