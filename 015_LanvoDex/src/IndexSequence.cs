/*
 * Abstract integer sequence with a count and depth; ICloneable.Clone forwards to the subclass's
 * Duplicate.
 */
using System;

internal abstract class IndexSequence : ICloneable
{
	internal abstract int Count { get; }

	internal abstract int Depth { get; }

	internal abstract int this[int index] { get; }

	internal abstract void Accept(ByteSegmentList visitor);

	internal abstract IndexSequence Duplicate();

	object ICloneable.Clone()
	{
		return Duplicate();
	}
}
