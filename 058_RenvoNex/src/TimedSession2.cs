/*
 * Subclass that passes the cache entry, timeout and flag to its base constructor unchanged.
 */
using System;

internal class TimedSession2 : spr10317 {
    internal TimedSession2(CacheEntry entry, TimeSpan timeout, bool flag) : base(entry, timeout, flag) {
    }
}
