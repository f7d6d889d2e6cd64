/*
 * Tracks an asynchronous operation that finishes only after its final outstanding reference is
 * released. pendingCount starts at 0 and completion fires when it drops to -1, so each Acquire
 * needs a matching Release before the single Complete or Abandon call can finish it. End waits for
 * completion and returns the stored result.
 */
using System;
using System.Threading;

internal class AsyncOperation2 : AsyncOperationResult
{
  private int pendingCount;
  private object state;

  internal AsyncOperation2(object state, AsyncCallback callback, object asyncState)
    : base(state, asyncState, callback)
  {
    this.state = state;
  }

  internal object State()
  {
    return this.state;
  }

  internal void Acquire()
  {
    this.AddReference();
  }

  internal void Release()
  {
    this.ReleaseReference();
  }

  internal void Complete(object result)
  {
    this.SetResult(result);
    this.ReleaseReference();
  }

  private void ReleaseReference()
  {
    // Completion runs only on the decrement that lands exactly on -1. With two Acquire calls, two
    // Releases and one Complete, the count goes 0, 1, 2, 1, 0, -1.
    if (Interlocked.Decrement(ref this.pendingCount) != -1)
      return;
    this.CompleteWithResult(this.GetResult());
  }

  private void AddReference()
  {
    Interlocked.Increment(ref this.pendingCount);
  }

  /// <summary>
  /// Releases the base reference without calling SetResult, so End returns whatever result is
  /// already stored.
  /// </summary>
  internal void Abandon()
  {
    this.ReleaseReference();
  }

  internal static object End(IAsyncResult asyncResult)
  {
    AsyncOperation2 operation = (AsyncOperation2) asyncResult;
    operation.WaitForCompletion();
    return operation.GetResult();
  }
}
