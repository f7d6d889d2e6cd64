internal sealed partial class ConstantHolder {
    private static System.Collections.Hashtable cache;

    public static string GetText(long key) {
        if (cache.Count == 0) {
            lock (cache.SyncRoot) {
                // Rechecked under the lock so only the first of several racing callers fills the
                // empty cache.
                if (cache.Count == 0) {
                    InitializeCache();
                }
            }
        }
        string text = cache[(object)key] as string;
        if (text != null) {
            return text;
        }
        // A missing key or a non-string entry returns an empty string, never null.
        return string.Empty;
    }
}
