internal sealed partial class Constants
{
    public static string GetString(long key)
    {
        // Count is checked again under the lock, so threads that find it empty at once do not each
        // call abtc.
        if (lookup.Count == 0)
        {
            lock (lookup.SyncRoot)
            {
                if (lookup.Count == 0)
                {
                    abtc();
                }
            }
        }
        // A missing or non-string entry returns an empty string.
        string str = lookup[key] as string;
        if (str != null)
        {
            return str;
        }
        return string.Empty;
    }
}
