using System;
using System.Collections;

/// <summary>
/// Represents a locked pool of reusable objects.
/// </summary>
internal sealed class StreamPool
{
 private int count;
 private readonly Stack stack = new Stack();

 internal StreamPool()
 {
 }

 /// <summary> 
 /// Puts an instance back into the pool.
 /// </summary>
 internal void Release(object pooledStream)
 {
  // A null instance is refused here, so Acquire returning null always means the pool was empty.
  if (pooledStream == null)
   throw new ArgumentNullException("pooledStream");

  lock (stack.SyncRoot)
  {
   stack.Push(pooledStream);
   count = stack.Count;
  }
 }

 /// <summary>
 /// Gets a pooled object from the pool. Null is returned if the pool is empty.
 /// </summary>
 internal object Acquire()
 {
  object pStream;

  lock (stack.SyncRoot)
  {
   // The loop body returns on its first pass, so this acts as a single check; at most one object
   // is popped per call.
   while (stack.Count > 0)
   {
    pStream = stack.Pop();
    count = stack.Count;
    return pStream;
   }

   pStream = null;
  }

  return pStream;
 }
}
