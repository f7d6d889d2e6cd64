using System;
internal class ConnectionLease : Channel2 {
    internal bool isDetached;
    internal ICredentialProvider poolEntry;
    internal ConnectionLease(CacheEntry entry, TimeSpan timeout, bool useTimeout) : base(entry, timeout, useTimeout) {
    }
    /// <summary>
    /// Clears the pool entry and sets isDetached to true.
    /// </summary>
    internal void Detach() {
        poolEntry = null;
        isDetached = true;
    }
}
