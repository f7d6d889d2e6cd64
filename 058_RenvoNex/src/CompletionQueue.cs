/*
 * Timers are kept in a circular doubly linked list built around a sentinel node, and the sentinel
 * also serves as the lock for every change to the list. ActiveQueue.CreateTimer inserts each new
 * node just after the sentinel. ActiveQueue.Fire takes nodes from the other end, so the oldest
 * node is handled first. When the list goes from empty to non-empty, a GCHandle to the queue is
 * allocated and CompletionQueue.oim().oip() is called. Fire frees that handle once it finds the
 * list empty. NullQueue keeps no list and returns a gx for every request.
 */
using System;
using System.Runtime.InteropServices;
internal sealed partial class CompletionQueue
{
	private class ActiveQueue : gp
	{
		private IntPtr handle;

		/// <summary>
		/// The list is empty exactly when sentinel.Previous is the sentinel itself. The sentinel is
		/// also handed to each node as its syncRoot, so insertions and removals all lock the same
		/// object.
		/// </summary>
		private QueueNode sentinel;

		internal ActiveQueue(int durationMilliseconds)
			: base(durationMilliseconds)
		{
			sentinel = new QueueNode();
			sentinel.Previous = sentinel;
			sentinel.Next = sentinel;
		}

		internal override gq CreateTimer(gr callback, object state)
		{
			// The node is built before the lock is taken, so only the linking is done under the
			// lock.
			QueueNode node = new QueueNode(callback, state, oir(), sentinel);
			bool needSignal = false;
			lock (sentinel)
			{
				// The handle is only allocated on the empty-to-non-empty transition, and only if
				// none is already held. The signal is sent after the lock is released.
				if (sentinel.Previous == sentinel)
				{
					if (handle == IntPtr.Zero)
					{
						handle = (IntPtr)GCHandle.Alloc(this);
					}
					needSignal = true;
				}
				// The node is inserted at the head, while Fire reads from the tail.
				node.Previous = sentinel;
				node.Next = sentinel.Next;
				sentinel.Next.Previous = node;
				sentinel.Next = node;
			}
			if (needSignal)
			{
				CompletionQueue.oim().oip();
			}
			return node;
		}

		internal bool Fire(out int nextExpiration)
		{
			while (true)
			{
				// This read is not locked. An empty list is checked again under the lock before
				// the handle is freed, because CreateTimer may have added a node in between.
				QueueNode node = sentinel.Previous;
				if (node == sentinel)
				{
					lock (sentinel)
					{
						node = sentinel.Previous;
						if (node == sentinel)
						{
							if (handle != IntPtr.Zero)
							{
								GCHandle gcHandle = (GCHandle)handle;
								gcHandle.Free();
								handle = IntPtr.Zero;
							}
							nextExpiration = 0;
							return false;
						}
					}
				}
				// A true result means the node was already finished or has just fired, so the loop
				// moves on to the new tail. A false result stops the loop and reports the node's
				// oix() as nextExpiration.
				if (!node.InvokeCallback())
				{
					nextExpiration = node.oix();
					return true;
				}
			}
		}
	}

	private class NullQueue : gp
	{
		internal NullQueue()
			: base(-1)
		{
		}

		internal override gq CreateTimer(gr callback, object state)
		{
			return new gx();
		}
	}

	private class QueueNode : gq
	{
		private enum NodeState
		{
			Ready,
			Fired,
			Cancelled,
			Sentinel
		}

		/// <summary>
		/// The state moves from Ready to either Fired or Cancelled, and only under syncRoot. The
		/// sentinel keeps the Sentinel state.
		/// </summary>
		private NodeState state;

		private gr callback;

		private object callbackState;

		private object syncRoot;

		private QueueNode previous;

		private QueueNode next;

		internal QueueNode(gr callback, object callbackState, int durationMilliseconds, object syncRoot)
			: base(durationMilliseconds)
		{
			if (callback != null)
			{
				this.callback = callback;
				this.callbackState = callbackState;
			}
			state = NodeState.Ready;
			this.syncRoot = syncRoot;
		}

		internal QueueNode()
			: base(0)
		{
			state = NodeState.Sentinel;
		}

		internal override bool HasExpired
		{
			get
			{
				return state == NodeState.Fired;
			}
		}

		internal QueueNode Previous
		{
			get
			{
				return previous;
			}
			set
			{
				previous = value;
			}
		}

		internal QueueNode Next
		{
			get
			{
				return next;
			}
			set
			{
				next = value;
			}
		}

		/// <summary>
		/// The state is checked once without the lock and again with it. Only the call that
		/// actually unlinks a Ready node returns true, so a second cancel, or a cancel after
		/// firing, returns false.
		/// </summary>
		internal override bool Complete()
		{
			if (state != NodeState.Ready)
			{
				return false;
			}
			lock (syncRoot)
			{
				if (state == NodeState.Ready)
				{
					Previous.Next = Next;
					Next.Previous = Previous;
					Previous = null;
					Next = null;
					callback = null;
					callbackState = null;
					state = NodeState.Cancelled;
					return true;
				}
			}
			return false;
		}

		internal bool InvokeCallback()
		{
			if (state != NodeState.Ready)
			{
				return true;
			}
			// The same tick value is used both for the oin check and as the argument passed to the
			// callback.
			int now = Environment.TickCount;
			if (CompletionQueue.oin(oiw(), oix(), now))
			{
				return false;
			}
			// The node is unlinked under the lock, but the callback runs after the lock is
			// released.
			bool needCallback = false;
			lock (syncRoot)
			{
				if (state == NodeState.Ready)
				{
					state = NodeState.Fired;
					Previous.Next = Next;
					Next.Previous = Previous;
					Previous = null;
					Next = null;
					needCallback = callback != null;
				}
			}
			if (needCallback)
			{
				try
				{
					// The fields are cleared before the call, so the node stops referencing the
					// callback and its state.
					gr callbackToRun = callback;
					object context = callbackState;
					callback = null;
					callbackState = null;
					callbackToRun(this, now, context);
				}
				catch (Exception ex)
				{
					// Non-fatal exceptions from a callback are swallowed, so Fire keeps processing
					// later nodes. Only exceptions that IsFatal accepts are rethrown.
					if (HostAddressCache.IsFatal(ex))
					{
						throw;
					}
				}
			}
			return true;
		}
	}
}
