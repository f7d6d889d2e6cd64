/*
 * Pairs an integer index with a native-sized handle value in a plain struct.
 */
using System;
using System.Diagnostics.CodeAnalysis;

struct SlotHandle
{
	public int Index;
	public nint Handle;
}
