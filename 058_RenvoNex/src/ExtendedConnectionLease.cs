/*
 * Connection lease subtype whose only addition is an isPinned flag.
 */
using System;
internal class ExtendedConnectionLease : ConnectionLease {
    internal bool isPinned;
    internal ExtendedConnectionLease(CacheEntry entry, TimeSpan timeout, bool useTimeout) : base(entry, timeout, useTimeout){ }
}
