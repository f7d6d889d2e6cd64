/*
 * Builds marker shapes for the two ends of each path in a FitContext and pulls the path's end
 * points back toward their neighbours by an amount that depends on the marker type. Create calls
 * Build, which hands the first and then the last item of each CurvePath this visitor, setting
 * isStart before each call so that the callbacks and the GetEnd* helpers read the start or the end
 * settings of lineFormat. DrawStartEnding works on PointPath items and DrawEndEnding works on
 * CurveGeometry items; both trim the end point, compute a direction angle and call AddEndShape.
 * AddEndShape scales, offsets, rotates and moves a shape onto the end point and adds it to
 * fillResult or strokeResult, and Build returns those two contexts as a pair.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class LineEndingBuilder : DocumentVisitor
{
	private const float TriangleLength = 3f;

	private const float TriangleWidth = 3f;

	private const float StealthLength = 3f;

	private const float StealthWidth = 3f;

	private const float StealthNotch = 1.8000001f;

	private const float OpenArrowWidth = 3.5f;

	private const float OpenArrowLength = 3f;

	private const float HalfWidth = 1.5f;

	private const float HalfLength = 1.5f;

	/// <summary>
	/// Unit outlines stored as x,y pairs: the triangle, stealth and open-arrow outlines have their
	/// tip at the origin and their base at y = 3, so the body extends along positive y; the diamond
	/// is centred on the origin.
	/// </summary>
	private static readonly float[] TrianglePoints = new float[6] { -1.5f, 3f, 0f, 0f, 1.5f, 3f };

	private static readonly float[] StealthPoints = new float[8]
	{
		-1.5f, 3f, 0f, 0f, 1.5f, 3f, 0f, 1.8000001f
	};

	private static readonly float[] OpenArrowPoints = new float[6] { -1.75f, 3f, 0f, 0f, 1.75f, 3f };

	private static readonly float[] DiamondPoints = new float[8]
	{
		0f, -1.5f, 1.5f, 0f, 0f, 1.5f, -1.5f, 0f
	};

	/// <summary>
	/// Scale factors indexed by a PsLineEndSize cast to int, so the enum values used here must stay
	/// within 0..2.
	/// </summary>
	private static readonly float[] SizeScales = new float[3] { 0.65f, 1f, 1.68f };

	/// <summary>
	/// Indexed first by the width size and then by the length size. Width depends only on the first
	/// index and Height only on the second, so [0][2] gives (0.7, 1.5).
	/// </summary>
	private static readonly SizeF[][] OpenArrowSizes = new SizeF[3][]
	{
		new SizeF[3]
		{
			new SizeF(0.7f, 0.65f),
			new SizeF(0.7f, 1f),
			new SizeF(0.7f, 1.5f)
		},
		new SizeF[3]
		{
			new SizeF(1f, 0.65f),
			new SizeF(1f, 1f),
			new SizeF(1f, 1.5f)
		},
		new SizeF[3]
		{
			new SizeF(1.42f, 0.65f),
			new SizeF(1.42f, 1f),
			new SizeF(1.42f, 1.5f)
		}
	};

	private LineAnnotation lineFormat;

	/// <summary>
	/// Selects which end is being processed; Build sets it before each visitor call, and
	/// GetEndType, GetEndLength and GetEndWidth all read it.
	/// </summary>
	private bool isStart;

	private FitContext fillResult;

	private FitContext strokeResult;

	internal static FitContext[] Create(FitContext A_0, LineAnnotation A_1)
	{
		if (A_1 == null)
		{
			return null;
		}
		return new LineEndingBuilder().Build(A_0, A_1);
	}

	private FitContext[] Build(FitContext A_0, LineAnnotation A_1)
	{
		// Build returns null without creating any contexts when the cap type is Round and neither
		// end has a marker type (both are Style0).
		lineFormat = A_1.__n2c624232cdd221771294dfbb();
		if (lineFormat.__n4b227777d4dd1fc61c6f884f() == PsLineEndingCapType.Round && lineFormat.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54() == PsLineEndType.Style0 && lineFormat.__n7902699be42c8a8e46fbbb45().__ne7f6c011776e8db7cd330b54() == PsLineEndType.Style0)
		{
			return null;
		}
		fillResult = new FitContext();
		fillResult.__n454f63ac30c8322997ef025e(A_0.__nf6e0a1e2ac41945a9aa7ff8a().__n6f4b6612125fb3a0daecd279());
		strokeResult = new FitContext(A_0.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca());
		CurveTension s = strokeResult.__nf6e0a1e2ac41945a9aa7ff8a();
		// Gives the stroke context a value of at least 0.75, so a value of 0.4 from lineFormat
		// becomes 0.75. The pen is then set to solid dashes, mitre joins and round caps for the
		// outline markers.
		float num = ((!(lineFormat.__nef2d127de37b942baad06145() > 0.75f)) ? 0.75f : lineFormat.__nef2d127de37b942baad06145());
		s.__ne629fa6598d732768f7c726b(num);
		strokeResult.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(DashStyle.Solid);
		strokeResult.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(LineJoin.Miter);
		strokeResult.__nf6e0a1e2ac41945a9aa7ff8a().__ne629fa6598d732768f7c726b(LineCap.Round);
		strokeResult.__nf6e0a1e2ac41945a9aa7ff8a().__n8527a891e224136950ff32ca(LineCap.Round);
		for (int num2 = 0; num2 < ((ElementContainer)A_0).__n85daaf6f7055cd5736287fae(); num2++)
		{
			CurvePath obj = (CurvePath)(object)((ElementContainer)A_0).__n5ef6fdf32513aa7cd11f72be(num2);
			// Skips paths for which this flag is true, and also skips empty paths.
			if (obj.__n1253e9373e781b7500266caa())
			{
				continue;
			}
			if (((ElementContainer)obj).__n85daaf6f7055cd5736287fae() == 0)
			{
				continue;
			}
			// The start marker is taken from item 0 and the end marker from the last item. A path
			// with a single item therefore gets both markers on that same item, with the start
			// trim applied first.
			isStart = true;
			((ElementContainer)obj).__n5ef6fdf32513aa7cd11f72be(0).__n454f63ac30c8322997ef025e((DocumentVisitor)this);
			isStart = false;
			((ElementContainer)obj).__n5ef6fdf32513aa7cd11f72be(((ElementContainer)obj).__n85daaf6f7055cd5736287fae() - 1).__n454f63ac30c8322997ef025e((DocumentVisitor)this);
		}
		// Index 0 holds the filled markers and index 1 the stroked open arrows; the contexts can
		// be empty if no end produced a shape.
		return new FitContext[2] { fillResult, strokeResult };
	}

	public override void DrawStartEnding(PointPath A_0)
	{
		PsLineEndType psLineEndType = GetEndType();
		PsLineEndSize psLineEndSize = GetEndWidth();
		PsLineEndSize psLineEndSize2 = GetEndLength();
		float num;
		// The trim distance depends on the type. For Style1 and Style2 it is 1.5 × width value ×
		// length scale, so a value of 2 at length index 1 gives 3. Style3 and Style4 are not
		// trimmed, and any other type draws nothing.
		switch (psLineEndType)
		{
		case PsLineEndType.Style1:
		case PsLineEndType.Style2:
			num = 1.5f * lineFormat.__nef2d127de37b942baad06145() * SizeScales[(int)psLineEndSize2];
			break;
		case PsLineEndType.Style3:
		case PsLineEndType.Style4:
			num = 0f;
			break;
		case PsLineEndType.Style5:
		{
			SizeF sizeF = OpenArrowSizes[(int)psLineEndSize][(int)psLineEndSize2];
			num = lineFormat.__nef2d127de37b942baad06145() * sizeF.Height;
			if (psLineEndSize2 == PsLineEndSize.Size2 && psLineEndSize == PsLineEndSize.Size0)
			{
				// Uses the same width 0 / length 2 case in which GetEndOffset multiplies the arrow
				// offset by 2.5.
				num *= 2.5f;
			}
			else
			{
				num *= 1.3f;
			}
			break;
		}
		default:
			return;
		}
		int index;
		int index2;
		PsLineEndSize widthSize;
		PsLineEndSize lengthSize;
		// For the start, the end point is point 0 and its neighbour is point 1; for the end, the
		// last point and the one before it. Both cases assume the path has at least two points.
		if (isStart)
		{
			index = 0;
			index2 = 1;
			widthSize = lineFormat.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
			lengthSize = lineFormat.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
		}
		else
		{
			index = A_0.__n5ef6fdf32513aa7cd11f72be().Count - 1;
			index2 = index - 1;
			widthSize = lineFormat.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
			lengthSize = lineFormat.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1();
		}
		PointF pointF = (PointF)A_0.__n5ef6fdf32513aa7cd11f72be()[index];
		PointF pointF2 = (PointF)A_0.__n5ef6fdf32513aa7cd11f72be()[index2];
		// The stored point is moved, but pointF keeps the original position, so the marker is
		// still placed at the untrimmed end.
		if (num > 0f)
		{
			A_0.__n5ef6fdf32513aa7cd11f72be()[index] = MoveTowards(pointF, pointF2, num);
		}
		// The direction points outward from the neighbour to the end point. The cosine of its
		// angle from (0,-1) is -dy/length, and mirroring when X < 0 gives a full-turn angle:
		// (0,-5) → 0, (5,0) → 90, (-5,0) → 270. Coincident points leave the angle at 0.
		PointF pointF3 = new PointF(pointF.X - pointF2.X, pointF.Y - pointF2.Y);
		float num2 = 0f;
		if (pointF3.X != 0f || pointF3.Y != 0f)
		{
			float num3 = 0f - pointF3.Y;
			float num4 = num3 / (float)Math.Sqrt(pointF3.X * pointF3.X + pointF3.Y * pointF3.Y);
			num2 = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(Math.Acos(num4));
			if (pointF3.X < 0f)
			{
				num2 = 360f - num2;
			}
		}
		AddEndShape(pointF, num2, widthSize, lengthSize);
	}

	public override void DrawEndEnding(CurveGeometry A_0)
	{
		PsLineEndType psLineEndType = GetEndType();
		float num;
		// Bezier ends are trimmed by the plain width value, with no size scaling, for every filled
		// type and for Style5.
		switch (psLineEndType)
		{
		case PsLineEndType.Style1:
		case PsLineEndType.Style2:
		case PsLineEndType.Style5:
			num = lineFormat.__nef2d127de37b942baad06145();
			break;
		case PsLineEndType.Style3:
		case PsLineEndType.Style4:
			num = 0f;
			break;
		default:
			return;
		}
		PointF pointF;
		PointF pointF2;
		PsLineEndSize psLineEndSize;
		PsLineEndSize psLineEndSize2;
		// At the start, the end point is the segment's first point and the direction comes from
		// the adjacent control point. The segment is rebuilt with only that point moved and is
		// written back through the setter.
		if (isStart)
		{
			pointF = A_0.__n5ef6fdf32513aa7cd11f72be().__ne7f6c011776e8db7cd330b54();
			pointF2 = A_0.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45();
			if (num > 0f)
			{
				CubicBezier bezier = default(CubicBezier);
				bezier.__ne7f6c011776e8db7cd330b54(MoveTowards(pointF, pointF2, num));
				bezier.__nef2d127de37b942baad06145(A_0.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45());
				bezier.__n4b227777d4dd1fc61c6f884f(A_0.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145());
				bezier.__n7902699be42c8a8e46fbbb45(A_0.__n5ef6fdf32513aa7cd11f72be().__n2c624232cdd221771294dfbb());
				A_0.__n454f63ac30c8322997ef025e(bezier);
			}
			psLineEndSize = lineFormat.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
			psLineEndSize2 = lineFormat.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
		}
		else
		{
			// At the end, the final point and the control point before it play the same roles.
			pointF = A_0.__n5ef6fdf32513aa7cd11f72be().__n2c624232cdd221771294dfbb();
			pointF2 = A_0.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145();
			if (num > 0f)
			{
				CubicBezier bezier2 = default(CubicBezier);
				bezier2.__n7902699be42c8a8e46fbbb45(MoveTowards(pointF, pointF2, num));
				bezier2.__nef2d127de37b942baad06145(A_0.__n5ef6fdf32513aa7cd11f72be().__n7902699be42c8a8e46fbbb45());
				bezier2.__n4b227777d4dd1fc61c6f884f(A_0.__n5ef6fdf32513aa7cd11f72be().__nef2d127de37b942baad06145());
				bezier2.__ne7f6c011776e8db7cd330b54(A_0.__n5ef6fdf32513aa7cd11f72be().__ne7f6c011776e8db7cd330b54());
				A_0.__n454f63ac30c8322997ef025e(bezier2);
			}
			psLineEndSize = lineFormat.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
			psLineEndSize2 = lineFormat.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1();
		}
		PointF pointF3 = new PointF(pointF.X - pointF2.X, pointF.Y - pointF2.Y);
		float num2 = 0f;
		if (pointF3.X != 0f || pointF3.Y != 0f)
		{
			float num3 = 0f - pointF3.Y;
			float num4 = num3 / (float)Math.Sqrt(pointF3.X * pointF3.X + pointF3.Y * pointF3.Y);
			num2 = (float)MathHelper.__n4b227777d4dd1fc61c6f884f(Math.Acos(num4));
			if (pointF3.X < 0f)
			{
				num2 = 360f - num2;
			}
		}
		AddEndShape(pointF, num2, psLineEndSize, psLineEndSize2);
	}

	/// <summary>
	/// Moves A_0 toward A_1 by the distance A_2: from (0,0) toward (3,4) by 2, the length is 5 and
	/// the ratio 0.4, giving (1.2,1.6). Coincident points return A_0 unchanged, and a distance
	/// longer than the segment goes past A_1.
	/// </summary>
	private static PointF MoveTowards(PointF A_0, PointF A_1, float A_2)
	{
		double num = A_1.X - A_0.X;
		double a = A_1.Y - A_0.Y;
		double num2 = Math.Sqrt(Square(num) + Square(a));
		double num3 = 0.0;
		if (num2 != 0.0)
		{
			num3 = A_2 / num2;
		}
		return new PointF((float)(A_0.X + num * num3), (float)(A_0.Y + a * num3));
	}

	private void AddEndShape(PointF A_0, float A_1, PsLineEndSize A_2, PsLineEndSize A_3)
	{
		PsLineEndType psLineEndType = GetEndType();
		CurvePath obj = new CurvePath();
		ArrayList arrayList = new ArrayList();
		// Filled shapes are scaled by the width value with a floor of 2, so a value of 1 scales by
		// 2 and a value of 3 scales by 3.
		float num = ((!(lineFormat.__nef2d127de37b942baad06145() <= 2.0)) ? lineFormat.__nef2d127de37b942baad06145() : 2f);
		// Starts out as a filled path; only Style5 clears this flag, which sends the shape to
		// strokeResult.
		obj.__n454f63ac30c8322997ef025e(true);
		float width = SizeScales[(int)A_2];
		float height = SizeScales[(int)A_3];
		switch (psLineEndType)
		{
		case PsLineEndType.Style1:
			arrayList.Add(new PointPath(TrianglePoints));
			break;
		case PsLineEndType.Style2:
			arrayList.Add(new PointPath(StealthPoints));
			break;
		case PsLineEndType.Style3:
			arrayList.Add(new PointPath(DiamondPoints));
			break;
		// The circle is a 3×3 arc from 0 to 360 centred on the origin, split into its Bezier
		// pieces, with each piece wrapped in its own CurveGeometry.
		case PsLineEndType.Style4:
		{
			ArcShape obj4 = new ArcShape();
			obj4.__ne7f6c011776e8db7cd330b54(new PointF(-1.5f, -1.5f));
			obj4.__ne7f6c011776e8db7cd330b54(new SizeF(3f, 3f));
			obj4.__n19581e27de7ced00ff1ce50b(0.0);
			obj4.__n2c624232cdd221771294dfbb(360.0);
			CubicBezier[] beziers = obj4.__n8527a891e224136950ff32ca();
			for (int i = 0; i < beziers.Length; i++)
			{
				CurveGeometry obj2 = new CurveGeometry();
				obj2.__n454f63ac30c8322997ef025e(beziers[i]);
				arrayList.Add(obj2);
			}
			break;
		}
		// The open arrow takes its scale from the stroke context's value instead of the width
		// value, and its sizes from OpenArrowSizes instead of SizeScales.
		case PsLineEndType.Style5:
		{
			PointPath obj9 = new PointPath(OpenArrowPoints);
			arrayList.Add(obj9);
			obj.__n454f63ac30c8322997ef025e(false);
			num = strokeResult.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367();
			SizeF sizeF = OpenArrowSizes[(int)A_2][(int)A_3];
			width = sizeF.Width;
			height = sizeF.Height;
			break;
		}
		}
		// Types with no shape (Style0 or unknown values) add nothing.
		if (arrayList.Count == 0)
		{
			return;
		}
		width *= num;
		height *= num;
		// The transforms apply in this order: scale the shape, shift it along local y by the end
		// offset, rotate it by the direction angle, then move it to the end point. For Style1 at
		// index 1/1 with a scale of 2, the triangle becomes (-3,6),(0,0),(3,6) before rotation.
		TransformMatrix obj12 = new TransformMatrix();
		obj12.__n19581e27de7ced00ff1ce50b(width, height, MatrixOrder.Prepend);
		obj12.__n2c624232cdd221771294dfbb(0f, GetEndOffset(psLineEndType, A_2, A_3), MatrixOrder.Append);
		obj12.__n2c624232cdd221771294dfbb(A_1, MatrixOrder.Append);
		obj12.__n2c624232cdd221771294dfbb(A_0.X, A_0.Y, MatrixOrder.Append);
		for (int j = 0; j < arrayList.Count; j++)
		{
			ArrowElement obj13 = (ArrowElement)arrayList[j];
			obj13.__n5feceb66ffc86f38d952786c(obj12);
			((ElementContainer)obj).__n454f63ac30c8322997ef025e((IPathItem)(object)obj13);
		}
		if (obj.__n1253e9373e781b7500266caa())
		{
			((ElementContainer)fillResult).__n454f63ac30c8322997ef025e((IPathItem)obj);
		}
		else
		{
			((ElementContainer)strokeResult).__n454f63ac30c8322997ef025e((IPathItem)obj);
		}
	}

	/// <summary>
	/// Only Style5 is shifted, by the stroke context's value or by 2.5 times that value for width 0
	/// with length 2, which moves the open arrow back along the line.
	/// </summary>
	private float GetEndOffset(PsLineEndType A_0, PsLineEndSize A_1, PsLineEndSize A_2)
	{
		if (A_0 == PsLineEndType.Style5)
		{
			if (A_1 == PsLineEndSize.Size0 && A_2 == PsLineEndSize.Size2)
			{
				return strokeResult.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367() * 2.5f;
			}
			return strokeResult.__nf6e0a1e2ac41945a9aa7ff8a().__n535fa30d7e25dd8a49f15367();
		}
		return 0f;
	}

	private PsLineEndType GetEndType()
	{
		return (!isStart) ? lineFormat.__n7902699be42c8a8e46fbbb45().__ne7f6c011776e8db7cd330b54() : lineFormat.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54();
	}

	private PsLineEndSize GetEndLength()
	{
		return (!isStart) ? lineFormat.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1() : lineFormat.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1();
	}

	private PsLineEndSize GetEndWidth()
	{
		if (!isStart)
		{
			return lineFormat.__n7902699be42c8a8e46fbbb45().__n4b227777d4dd1fc61c6f884f();
		}
		return lineFormat.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f();
	}

	private static double Square(double A_0)
	{
		return A_0 * A_0;
	}
}
