/*
 * A cloneable path segment that reports its bounding box, duplicates itself and moves to a given
 * point.
 */
using System;

interface IPathSegment : ICloneable
{
	BoundingBox Bounds();

	IPathSegment Duplicate();

	void MoveTo(double x, double y);
}
