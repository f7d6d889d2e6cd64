/*
 * Passes entry, timeout and enabled flag unchanged to TimeoutStream.
 */
using System;

internal class TimedTransport : TimeoutStream
{
	internal TimedTransport(CachedEntry entry, TimeSpan timeout, bool enabled)
		: base(entry, timeout, enabled)
	{
	}
}
