/*
 * Connection subclass that adds a pooled flag and an owning CommandContext; ClearPooledState
 * resets both together.
 */
using System;
internal class ReplyHandler : Connection {
	internal bool isPooled;
	internal CommandContext owningPool;
	internal ReplyHandler(CacheItem cacheItem, System.TimeSpan idleTimeout, bool idleTimeoutEnabled) : base(cacheItem, idleTimeout, idleTimeoutEnabled) {
	}
	internal void ClearPooledState() {
		this.owningPool = null;
		this.isPooled = false;
	}
}
