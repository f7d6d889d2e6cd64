/*
 * Holds a shape's geometry, whose default bounds span 0 to 21600, and evaluates its guide
 * formulas. The constructors store the arrays as given, substituting shared static defaults for
 * null bounds or corners. Evaluate computes one entry of Entries. It resolves each argument from a
 * literal, another entry (recursively), the width or height, or an adjustment value, then applies
 * the operation code. The ref flags byte accumulates across the whole recursion.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.Collections;

internal sealed class PathGeometry2
{
	internal const int UnsetValue = -2147483648;

	private static PointPair[] DefaultBounds;

	public Point[] Anchors;

	public ushort[] Weights;

	public ShapeGuide[] Entries;

	public int[] Indices;

	public PointPair[] Bounds;

	public int Width;

	public int Height;

	public Point[] Corners;

	public CellBorderStyle[] Annotations;

	private static readonly int[] ZeroAdjustments;

	private static readonly int[] Adjustments1400;

	private static readonly int[] Adjustments1800;

	private static readonly int[] Adjustments2500;

	private static readonly int[] Adjustments2700;

	private static readonly int[] Adjustments3600;

	private static readonly int[] Adjustments3700;

	private static readonly int[] Adjustments5400;

	private static readonly int[] Adjustments8100;

	private static readonly int[] Adjustments10800;

	private static readonly int[] Adjustments16200And5400;

	private static readonly int[] Adjustments17694720And0;

	private static readonly Point[] DefaultCorners;

	internal PathGeometry2(Point[] anchors, ushort[] weights, ShapeGuide[] entries, int[] indices, PointPair[] bounds, int width, int height, int reserved1, int reserved2, Point[] corners)
		: this(anchors, weights, entries, indices, bounds, width, height, reserved1, reserved2, corners, null)
	{
	}

	internal PathGeometry2(Point[] anchors, ushort[] weights, ShapeGuide[] entries, int[] indices, PointPair[] bounds, int width, int height, int reserved1, int reserved2, Point[] corners, CellBorderStyle[] annotations)
	{
		Anchors = anchors;
		Weights = weights;
		Entries = entries;
		Indices = indices;
		// Null bounds share the static DefaultBounds array, so writing into Bounds elements would
		// affect every instance using the default.
		if (bounds == null)
		{
			bounds = DefaultBounds;
		}
		Bounds = bounds;
		Width = width;
		Height = height;
		if (corners == null)
		{
			Corners = DefaultCorners;
		}
		else
		{
			Corners = corners;
		}
		Annotations = annotations;
	}

	internal static PathGeometry2 CreateFrom(ShapeKind3 kind)
	{
		return null;
	}

	internal float Evaluate(short index, int[] adjustments, ref byte flags)
	{
		if (Entries == null)
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 2));
		}
		int operation = Entries[index].Operation;
		int[] arguments = new int[3]
		{
			Entries[index].FirstArgument,
			Entries[index].SecondArgument,
			Entries[index].ThirdArgument
		};
		double[] values = new double[3]
		{
			Entries[index].FirstArgument,
			Entries[index].SecondArgument,
			Entries[index].ThirdArgument
		};
		// Bit 13 plus argIndex of the operation marks that argument as a reference; when it is
		// clear, the raw argument number is used as a literal. For example, operation 0x2000
		// resolves only the first argument.
		for (int argIndex = 0; argIndex < 3; argIndex++)
		{
			if ((operation & (8192 << argIndex)) == 0)
			{
				continue;
			}
			// Bit 0x400 means the low byte names another entry, evaluated recursively with the
			// same adjustments and flags.
			if ((arguments[argIndex] & 0x400) != 0)
			{
				values[argIndex] = Evaluate((short)(arguments[argIndex] & 0xFF), adjustments, ref flags);
				continue;
			}
			switch (arguments[argIndex])
			{
			// Codes 320 to 323 yield 0, 0, Width and Height, setting flag bits 1, 4, 2 and 8
			// respectively.
			case 320:
				values[argIndex] = 0.0;
				flags = (byte)(flags | 1u);
				break;
			case 321:
				values[argIndex] = 0.0;
				flags = (byte)(flags | 4u);
				break;
			case 322:
				values[argIndex] = Width;
				flags = (byte)(flags | 2u);
				break;
			case 323:
				values[argIndex] = Height;
				flags = (byte)(flags | 8u);
				break;
			case 327:
			case 328:
			case 329:
			case 330:
			case 331:
			case 332:
			case 333:
			case 334:
			case 335:
			case 336:
				// Codes 327 to 336 index adjustments 0 to 9; a too-short array keeps the literal
				// code, so 328 with one element stays 328.
				try
				{
					values[argIndex] = adjustments[arguments[argIndex] - 327];
				}
				catch (IndexOutOfRangeException)
				{
				}
				break;
			default:
				values[argIndex] = 0.0;
				break;
			}
		}
		// The low byte selects the formula, and unknown codes return the first value unchanged.
		// Case 0 is a + b - c, e.g. 10800 + 5400 - 0 = 16200.
		switch (operation & 0xFF)
		{
		case 0:
			values[0] += values[1] - values[2];
			break;
		case 1:
			// A zero multiplier or divisor is skipped rather than applied, so division by zero
			// never happens.
			if (values[1] != 0.0)
			{
				values[0] *= values[1];
			}
			if (values[2] != 0.0)
			{
				values[0] /= values[2];
			}
			break;
		case 2:
			values[0] = (values[0] + values[1]) / 2.0;
			break;
		case 3:
			values[0] = Math.Abs(values[0]);
			break;
		case 4:
			if (values[0] > values[1])
			{
				values[0] = values[1];
			}
			break;
		case 5:
			if (values[0] < values[1])
			{
				values[0] = values[1];
			}
			break;
		case 6:
			if (values[0] > 0.0)
			{
				values[0] = values[1];
			}
			else
			{
				values[0] = values[2];
			}
			break;
		case 7:
			values[0] = Math.Sqrt(values[0] * values[0] + values[1] * values[1] + values[2] * values[2]);
			break;
		case 8:
			// The angle comes back in degrees scaled by 65536, so atan2(1, 0) gives 90 * 65536 =
			// 5898240.
			values[0] = AngleConverter.RadiansToDegrees(Math.Atan2(values[1], values[0])) * 65536.0;
			break;
		case 9:
			values[0] *= Math.Sin(AngleConverter.DegreesToRadians(values[1]) / 65536.0);
			break;
		case 10:
			values[0] *= Math.Cos(AngleConverter.DegreesToRadians(values[1]) / 65536.0);
			break;
		case 11:
			values[0] *= Math.Cos(Math.Atan2(values[2], values[1]));
			break;
		case 12:
			values[0] *= Math.Sin(Math.Atan2(values[2], values[1]));
			break;
		case 13:
			values[0] = Math.Sqrt(values[0]);
			break;
		case 14:
			values[0] += (values[1] - values[2]) * 65536.0;
			break;
		case 15:
			// With b nonzero this yields c * sqrt(1 - (a/b)^2); with b zero the first value is
			// returned as is.
			if (values[1] != 0.0)
			{
				values[0] /= values[1];
				values[0] = values[2] * Math.Sqrt(1.0 - values[0] * values[0]);
			}
			break;
		case 16:
			values[0] *= Math.Tan(values[1]);
			break;
		case 128:
			// With c nonzero, this is sqrt(c^2 - a^2), using b in place of a zero a; otherwise it
			// is the hypotenuse of a and b.
			if (values[2] != 0.0)
			{
				if (values[0] == 0.0)
				{
					values[0] = values[1];
				}
				values[0] = Math.Sqrt(values[2] * values[2] - values[0] * values[0]);
			}
			else
			{
				values[0] = Math.Sqrt(values[0] * values[0] + values[1] * values[1]);
			}
			break;
		case 129:
			// The constant is pi / 1800, so the third value is read in tenths of a degree and (a,
			// b) is rotated about (10800, 10800). For 900 and point (21600, 10800), the result is
			// 10800.
			values[2] *= 0.0017453292519943296;
			values[0] = 10800.0 + Math.Cos(values[2]) * (values[0] - 10800.0) + Math.Sin(values[2]) * (values[1] - 10800.0);
			break;
		case 130:
			values[2] *= 0.0017453292519943296;
			values[0] = 10800.0 - Math.Sin(values[2]) * (values[0] - 10800.0) + Math.Cos(values[2]) * (values[1] - 10800.0);
			break;
		}
		return (float)values[0];
	}

	static PathGeometry2()
	{
		DefaultBounds = new PointPair[1]
		{
			new PointPair(0, 0, 21600, 21600)
		};
		ZeroAdjustments = new int[1];
		Adjustments1400 = new int[1] { 1400 };
		Adjustments1800 = new int[1] { 1800 };
		Adjustments2500 = new int[1] { 2500 };
		Adjustments2700 = new int[1] { 2700 };
		Adjustments3600 = new int[1] { 3600 };
		Adjustments3700 = new int[1] { 3700 };
		Adjustments5400 = new int[1] { 5400 };
		Adjustments8100 = new int[1] { 8100 };
		Adjustments10800 = new int[1] { 10800 };
		Adjustments16200And5400 = new int[2] { 16200, 5400 };
		Adjustments17694720And0 = new int[2] { 17694720, 0 };
		// The default corners are the midpoints of the four edges of the 0 to 21600 square.
		DefaultCorners = new Point[4]
		{
			new Point(10800, 0),
			new Point(0, 10800),
			new Point(10800, 21600),
			new Point(21600, 10800)
		};
	}
}
