/*
 * Adds nothing to ReplyHandler; the constructor only forwards its three arguments.
 */
using System;

internal class TimedSession2 : ReplyHandler
{
    internal TimedSession2(CacheItem item, TimeSpan interval, bool enabled) : base(item, interval, enabled)
    {
    }
}
