/*
 * Last-in, first-out store of objects guarded by the stack's SyncRoot: Push adds a non-null item
 * and Pop returns the most recently pushed one, or null when empty.
 */
using System;
using System.Collections;
using System.Threading;

internal sealed class ObjectPool
{
    /// <summary>
    /// Copy of the stack size, updated inside the lock after each push and pop.
    /// </summary>
    private int count;
    private readonly Stack stack = new Stack();

    internal ObjectPool()
    {
    }

    internal void Push(object item)
    {
        if (item == null)
            throw new ArgumentNullException("pooledStream");

        {
            object syncRoot;
            Monitor.Enter(syncRoot = stack.SyncRoot);
            try
            {
                stack.Push(item);
                count = stack.Count;
            }
            finally
            {
                Monitor.Exit(syncRoot);
            }
        }
    }

    internal object Pop()
    {
        object obj = null;
        lock (stack.SyncRoot)
        {
            if (0 < stack.Count)
            {
                obj = stack.Pop();
                count = stack.Count;
            }
        }

        return obj;
    }
}
