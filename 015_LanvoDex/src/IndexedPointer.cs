/*
 * Pairs an integer index with a native-sized pointer value in a plain struct.
 */
using System;
using System.Diagnostics.CodeAnalysis;

struct IndexedPointer
{
	public int Index;
	public nint Pointer;
}
