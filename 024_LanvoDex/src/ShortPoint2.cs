/*
 * Stores a point as two 16-bit coordinates and converts it to and from System.Drawing points.
 * Widening to Point or PointF is exact; narrowing from them keeps only what fits in Int16.
 */
using System;

using System.Runtime.CompilerServices;
using System.Drawing;

internal struct ShortPoint2
{
	public Int16 X;
	public Int16 Y;

	public ShortPoint2(Int16 x, Int16 y)
	{
		X = x;
		Y = y;
	}

	[SpecialName]
	public static System.Drawing.Point ToPoint(ShortPoint2 point)
	{
		return new System.Drawing.Point((System.Int32)point.X, (System.Int32)point.Y);
	}

	[SpecialName]
	public static System.Drawing.PointF ToPointF(ShortPoint2 point)
	{
		return new System.Drawing.PointF((System.Single)point.X, (System.Single)point.Y);
	}

	[SpecialName]
	public static ShortPoint2 FromPoint(System.Drawing.Point point)
	{
		// Unchecked casts keep the low 16 bits, so 40000 becomes -25536.
		return new ShortPoint2((Int16)point.X, (Int16)point.Y);
	}

	[SpecialName]
	public static ShortPoint2 FromPointF(System.Drawing.PointF point)
	{
		// Float-to-short casts truncate toward zero: 2.7 becomes 2 and -2.7 becomes -2.
		return new ShortPoint2((Int16)point.X, (Int16)point.Y);
	}
}
