/*
 * Pairs an integer index with a native handle pointer.
 */
using System;

internal struct HandleEntry
{
	public int Index;

	public IntPtr Handle;
}
