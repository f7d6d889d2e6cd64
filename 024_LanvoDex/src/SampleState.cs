/*
 * Mutable holder for an index, a count, an active flag and a ratio, with no behaviour of its own.
 */
using System;

internal class SampleState {
	internal int Index;

	internal int Count;

	internal bool IsActive;

	internal float Ratio;
}
