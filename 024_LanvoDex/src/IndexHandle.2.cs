/*
 * Pairs an integer index with a native handle pointer.
 */
using System;

internal struct IndexHandle
{
	public int Index;
	public IntPtr Handle;
}
