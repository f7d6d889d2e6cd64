/*
 * Last-in, first-out pool of objects guarded by the stack's SyncRoot lock. Push rejects null, so a
 * null from Pop always means the pool is empty; Pop returns that null instead of throwing.
 */
using System;
using System.Collections;

internal sealed class StreamPool
{
	int count;
	readonly Stack streams = new Stack();

	internal StreamPool()
	{
	}

	internal void Push(object pooledStream)
	{
		if (pooledStream == null)
		{
			throw new ArgumentNullException("pooledStream");
		}
		lock (streams.SyncRoot)
		{
			streams.Push(pooledStream);
			count = streams.Count;
		}
	}

	internal object Pop()
	{
		lock (streams.SyncRoot)
		{
			object stream = null;
			if (0 < streams.Count)
			{
				stream = streams.Pop();
				count = streams.Count;
			}
			return stream;
		}
	}
}
