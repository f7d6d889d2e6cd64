// Written from its callers (ItemCache.GetOrCreate, ServerConnection, MailConnection, Channel2): the pool of connections
// to one end point. arv hands out a connected stream: one its resolver makes (a TimedSession for the IMAP connection),
// connected through the end point.
using System;

internal class CacheEntry
{
	private readonly CacheRequest request;
	private readonly ResolverDelegate resolver;

	/// <summary>
	/// The pool size limits and idle time are the end point's settings; each stream is made and connected when asked for.
	/// </summary>
	internal CacheEntry(CacheRequest request, int maxCount, int minCount, int idleTime, ResolverDelegate resolver)
	{
		this.request = request;
		this.resolver = resolver;
	}

	/// <summary>The end point of the pool.</summary>
	internal CacheRequest ary()
	{
		return request;
	}

	/// <summary>
	/// A connected stream for the owner; the connect runs now (the callback, when given, gets the stream or the error).
	/// </summary>
	internal Channel2 arv(object owner, StateChangedHandler2 callback, int timeout)
	{
		Channel2 channel = resolver(this);
		channel.SetOwner(owner);
		channel.ConnectTo(owner, callback);
		return channel;
	}
}
