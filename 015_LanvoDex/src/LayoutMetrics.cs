/*
 * Collects bounds, edge and size integers, a native matrix header, counters, a checksum and flags
 * in one mutable struct.
 */
using System;
using System.Diagnostics.CodeAnalysis;

struct LayoutMetrics
{
	public BoundsHelper Bounds;
	public int Left, Top, Right, Bottom, Width, High, Deep;
	public NativeMatrix Header;
	public int Count, Index, Level, Rank, Mode;
	public uint Checksum;
	public int Flags, Reserved;
}
