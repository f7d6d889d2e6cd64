/*
 * Pairs a cache key with the absolute time after which PageCache.RemoveExpired treats it as stale.
 * Both values can be changed after construction.
 */
using System;

internal class ExpiringKey
{
	private string key;

	private DateTime expires;

	internal string Key
	{
		get
		{
			return this.key;
		}
		set
		{
			this.key = value;
		}
	}

	internal DateTime Expires
	{
		get
		{
			return this.expires;
		}
		set
		{
			this.expires = value;
		}
	}

	internal ExpiringKey(string key, DateTime expires)
	{
		this.key = key;
		this.expires = expires;
	}
}
