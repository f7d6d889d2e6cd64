/*
 * Adds no behavior; it only forwards the entry, timeout and enabled flag to TimeoutStream.
 */
using System;

internal class TimedOperation : TimeoutStream
{
    internal TimedOperation(CachedEntry entry, TimeSpan timeout, bool enabled) : base(entry, timeout, enabled)
    {
    }
}
