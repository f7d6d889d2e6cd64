/*
 * Builds line-end decoration shapes for each open figure of a path. BuildLineEndPaths creates a
 * fresh builder, and Build prepares two output nodes, a fill node and a stroke node. For each
 * qualifying figure, Build visits the first segment with IsBeingBackward set to true, then the
 * last segment with it cleared. The overrides below read that flag to choose which end settings of
 * ᜏ apply and which end of the segment to use. AddLineEnd then scales, offsets, rotates and places
 * a unit template at the end point, and adds the result to one of the two nodes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class LineEndPathBuilder : ElementVisitor
{
	private static float[] triangle_points;

	private static float[] stealth_points;

	private static float[] open_arrow_points;

	private static float[] diamond_points;

	private static float[] ArrowMarks;

	private static SizeF[][] StartLineEndDefaultSize;

	private ShapeNode fillNode;

	private ShapeNode strokeNode;

	/// <summary>
	/// Selects the start-side settings (ᜏ.ᜃ()) when true and the end-side settings (ᜏ.ᜀ()) when
	/// false; Build must set it before each visit.
	/// </summary>
	private bool IsBeingBackward;

	internal static ShapeNode[] BuildLineEndPaths(ShapeNode A_0, LineContext A_1)
	{
		if ((object)A_1 == null)
		{
			return null;
		}
		LineEndPathBuilder builder = new LineEndPathBuilder();
		return builder.Build(A_0, A_1);
	}

	private ShapeNode[] Build(ShapeNode A_0, LineContext A_1)
	{
		// Nothing is built when the cap is Flat and both ends are None; callers then receive null,
		// just as for a null context.
		ᜏ = A_1.ᜁ();
		if (ᜏ.ᜂ() == PsLineEndingCapType.Flat && ᜏ.ᜃ().ᜃ() == PsLineEndType.None && ᜏ.ᜀ().ᜃ() == PsLineEndType.None)
		{
			return null;
		}
		fillNode = new ShapeNode();
		fillNode.ᜀ(A_0.ᜀ().ᜌ());
		strokeNode = new ShapeNode(A_0.ᜀ().ᜈ());
		DashPattern2 pen = strokeNode.ᜀ();
		// Clamps small values up to a floor, so 0.5 becomes 0.75 while 2 stays 2.
		float lineWidth = (ᜏ.ᜄ() <= 0.75f) ? 0.75f : ᜏ.ᜄ();
		pen.ᜂ(lineWidth);
		strokeNode.ᜀ().ᜀ(DashStyle.Solid);
		strokeNode.ᜀ().ᜀ(LineJoin.Miter);
		strokeNode.ᜀ().ᜁ(LineCap.Round);
		strokeNode.ᜀ().ᜀ(LineCap.Round);
		for (int i = 0; i < ((sprᮢ)A_0).ᜋ(); i++)
		{
			IGeometryTarget target = (IGeometryTarget)(object)((sprᮢ)A_0).ᜀ(i);
			// Only figures that fail target.ᜁ() and have at least one segment get ends; for a
			// one-segment figure the same segment is visited twice, once for each end.
			if (!target.ᜁ() && ((sprᮢ)target).ᜋ() != 0)
			{
				IsBeingBackward = true;
				((sprᮢ)target).ᜀ(0).ᜀ((ElementVisitor)this);
				IsBeingBackward = false;
				((sprᮢ)target).ᜀ(((sprᮢ)target).ᜋ() - 1).ᜀ((ElementVisitor)this);
			}
		}
		// Index 0 holds the fill node and index 1 the stroke node.
		ShapeNode[] result = new ShapeNode[2];
		result[0] = fillNode;
		result[1] = strokeNode;
		return result;
	}

	public override void ApplyLineEnds(PathSegment A_0)
	{
		PsLineEndType lineEndType = GetLineEndType();
		PsLineEndSize width = GetLineEndWidth();
		PsLineEndSize length = GetLineEndLength();
		float num;
		switch (lineEndType)
		{
		case PsLineEndType.Triangle:
		case PsLineEndType.Stealth:
			// Worked example: with ᜏ.ᜄ() = 2 and ArrowMarks entry 1.0, the end is pulled back by
			// 1.5 × 2 × 1 = 3.
			num = 1.5f * ᜏ.ᜄ() * ArrowMarks[(int)length];
			break;
		case PsLineEndType.Diamond:
		case PsLineEndType.Oval:
			num = 0f;
			break;
		case PsLineEndType.Open:
		{
			SizeF sizeF = StartLineEndDefaultSize[(int)width][(int)length];
			num = ᜏ.ᜄ() * sizeF.Height;
			// This width/length pair is the same one GetLineEndOffset treats specially, and both
			// use a factor of 2.5.
			if (length == PsLineEndSize.Large && width == PsLineEndSize.Small)
			{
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
		int prevIndex;
		PsLineEndSize endWidth;
		PsLineEndSize endLength;
		if (!IsBeingBackward)
		{
			// The forward end uses the last point and its predecessor; the backward end uses the
			// first point and its successor.
			index = A_0.ᜀ().Count - 1;
			prevIndex = index - 1;
			endWidth = ᜏ.ᜀ().ᜂ();
			endLength = ᜏ.ᜀ().ᜀ();
		}
		else
		{
			index = 0;
			prevIndex = 1;
			endWidth = ᜏ.ᜃ().ᜂ();
			endLength = ᜏ.ᜃ().ᜀ();
		}
		PointF pointF = (PointF)A_0.ᜀ()[index];
		PointF pointF2 = (PointF)A_0.ᜀ()[prevIndex];
		if (num > 0f)
		{
			// Pulls the stored end point back toward its neighbour by num, while pointF keeps the
			// original tip for placing the decoration.
			A_0.ᜀ()[index] = mapPt(pointF, pointF2, num);
		}
		PointF direction = new PointF(pointF.X - pointF2.X, pointF.Y - pointF2.Y);
		float angle = 0f;
		if (direction.X != 0f || direction.Y != 0f)
		{
			float num2 = -direction.Y;
			// The cosine between the direction and the negative Y axis: for direction (0, -5) it
			// is 1, so Acos gives 0; for (3, 4) it is -0.8.
			float num3 = num2 / (float)Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
			angle = (float)MathUtil.ᜃ(Math.Acos(num3));
			if (direction.X < 0f)
			{
				// Acos cannot tell left from right, so directions with negative X are mirrored.
				angle = 360f - angle;
			}
		}
		AddLineEnd(pointF, angle, endWidth, endLength);
	}

	public override void ApplyLineEndPaths(spr᳛ A_0)
	{
		float num;
		switch (GetLineEndType())
		{
		case PsLineEndType.Triangle:
		case PsLineEndType.Stealth:
		case PsLineEndType.Open:
			num = ᜏ.ᜄ();
			break;
		case PsLineEndType.Diamond:
		case PsLineEndType.Oval:
			num = 0f;
			break;
		default:
			return;
		}
		PointF pointF;
		PointF pointF2;
		PsLineEndSize width;
		PsLineEndSize length;
		if (!IsBeingBackward)
		{
			pointF = A_0.ᜀ().ᜀ();
			pointF2 = A_0.ᜀ().ᜃ();
			if (num > 0f)
			{
				// The curve is a value type, so a new one is filled with the shifted point plus
				// the three original values and then written back with A_0.ᜀ.
				BezierCurve curve = default(BezierCurve);
				curve.ᜀ(mapPt(pointF, pointF2, num));
				curve.ᜃ(A_0.ᜀ().ᜄ());
				curve.ᜂ(A_0.ᜀ().ᜃ());
				curve.ᜁ(A_0.ᜀ().ᜂ());
				A_0.ᜀ(curve);
			}
			width = ᜏ.ᜀ().ᜂ();
			length = ᜏ.ᜀ().ᜀ();
		}
		else
		{
			pointF = A_0.ᜀ().ᜂ();
			pointF2 = A_0.ᜀ().ᜄ();
			if (num > 0f)
			{
				BezierCurve curve2 = default(BezierCurve);
				curve2.ᜁ(mapPt(pointF, pointF2, num));
				curve2.ᜃ(A_0.ᜀ().ᜄ());
				curve2.ᜂ(A_0.ᜀ().ᜃ());
				curve2.ᜀ(A_0.ᜀ().ᜀ());
				A_0.ᜀ(curve2);
			}
			width = ᜏ.ᜃ().ᜂ();
			length = ᜏ.ᜃ().ᜀ();
		}
		// As in the straight-segment case, a degenerate curve end with zero length leaves the
		// angle at 0.
		PointF direction = new PointF(pointF.X - pointF2.X, pointF.Y - pointF2.Y);
		float angle = 0f;
		if (direction.X != 0f || direction.Y != 0f)
		{
			float num2 = -direction.Y;
			float num3 = num2 / (float)Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
			angle = (float)MathUtil.ᜃ(Math.Acos(num3));
			if (direction.X < 0f)
			{
				angle = 360f - angle;
			}
		}
		AddLineEnd(pointF, angle, width, length);
	}

	/// <summary>
	/// Moves startpoint toward endpoint by length: start (0,0), end (0,10), length 3 gives (0,3);
	/// coincident points return startpoint unchanged.
	/// </summary>
	private static PointF mapPt(PointF startpoint, PointF endpoint, float length)
	{
		double num = endpoint.X - startpoint.X;
		double num2 = endpoint.Y - startpoint.Y;
		double num3 = Math.Sqrt(pow(num) + pow(num2));
		double num4 = 0.0;
		if (num3 != 0.0)
		{
			num4 = length / num3;
		}
		return new PointF((float)(startpoint.X + num * num4), (float)(startpoint.Y + num2 * num4));
	}

	private void AddLineEnd(PointF A_0, float A_1, PsLineEndSize A_2, PsLineEndSize A_3)
	{
		PsLineEndType lineEndType = GetLineEndType();
		IGeometryTarget target = new IGeometryTarget();
		ArrayList arrayList = new ArrayList();
		// Scale factor is at least 2, so a value of 1 scales as 2.
		float num = (ᜏ.ᜄ() <= 2.0) ? 2f : ᜏ.ᜄ();
		target.ᜀ(true);
		float num2 = ArrowMarks[(int)A_2];
		float num3 = ArrowMarks[(int)A_3];
		switch (lineEndType)
		{
		case PsLineEndType.Triangle:
			arrayList.Add(new PathSegment(triangle_points));
			break;
		case PsLineEndType.Stealth:
			arrayList.Add(new PathSegment(stealth_points));
			break;
		case PsLineEndType.Diamond:
			arrayList.Add(new PathSegment(diamond_points));
			break;
		case PsLineEndType.Oval:
		{
			__ncca0f2476de2245eddda54ec arc = new __ncca0f2476de2245eddda54ec();
			arc.ᜀ(new PointF(-1.5f, -1.5f));
			arc.ᜀ(new SizeF(3f, 3f));
			arc.ᜃ(0.0);
			arc.ᜂ(360.0);
			BezierCurve[] curves = arc.ᜃ();
			for (int i = 0; i < curves.Length; i++)
			{
				spr᳛ curvePath = new spr᳛();
				curvePath.ᜀ(curves[i]);
				arrayList.Add(curvePath);
			}
			break;
		}
		case PsLineEndType.Open:
		{
			arrayList.Add(new PathSegment(open_arrow_points));
			// Open arrows take a different path from the other types: target.ᜀ(false), scaling
			// from the stroke pen, and Width/Height from the default size table.
			target.ᜀ(false);
			num = strokeNode.ᜀ().ᜀ();
			SizeF sizeF = StartLineEndDefaultSize[(int)A_2][(int)A_3];
			num2 = sizeF.Width;
			num3 = sizeF.Height;
			break;
		}
		}
		// Types not listed above produce no template and add nothing.
		if (arrayList.Count == 0)
		{
			return;
		}
		num2 *= num;
		num3 *= num;
		TransformBuilder transform = new TransformBuilder();
		// The template is scaled first, then shifted along Y, rotated by the end angle, and
		// finally moved to the tip; for example, a triangle scaled by 2 × 2 spans x −3..3 and y
		// 0..6 before rotation.
		transform.ᜁ(num2, num3, MatrixOrder.Prepend);
		transform.ᜀ(0f, GetLineEndOffset(lineEndType, A_2, A_3), MatrixOrder.Append);
		transform.ᜀ(A_1, MatrixOrder.Append);
		transform.ᜀ(A_0.X, A_0.Y, MatrixOrder.Append);
		for (int j = 0; j < arrayList.Count; j++)
		{
			TransformedPath path = (TransformedPath)arrayList[j];
			path.ᜀ(transform);
			((sprᮢ)target).ᜁ((sprΩ)(object)path);
		}
		// The result goes to the stroke node or the fill node, chosen by target.ᜁ().
		if (!target.ᜁ())
		{
			((sprᮢ)strokeNode).ᜁ((sprΩ)target);
		}
		else
		{
			((sprᮢ)fillNode).ᜁ((sprΩ)target);
		}
	}

	private float GetLineEndOffset(PsLineEndType A_0, PsLineEndSize A_1, PsLineEndSize A_2)
	{
		if (A_0 != PsLineEndType.Open)
		{
			return 0f;
		}
		// A Small width with a Large length gets 2.5 times the pen value; other Open sizes get
		// exactly the pen value.
		if (A_1 == PsLineEndSize.Small && A_2 == PsLineEndSize.Large)
		{
			return strokeNode.ᜀ().ᜀ() * 2.5f;
		}
		return strokeNode.ᜀ().ᜀ();
	}

	private PsLineEndType GetLineEndType()
	{
		if (!IsBeingBackward)
		{
			return ᜏ.ᜀ().ᜃ();
		}
		return ᜏ.ᜃ().ᜃ();
	}

	private PsLineEndSize GetLineEndLength()
	{
		if (!IsBeingBackward)
		{
			return ᜏ.ᜀ().ᜀ();
		}
		return ᜏ.ᜃ().ᜀ();
	}

	private PsLineEndSize GetLineEndWidth()
	{
		if (!IsBeingBackward)
		{
			return ᜏ.ᜀ().ᜂ();
		}
		return ᜏ.ᜃ().ᜂ();
	}

	private static double pow(double A_0)
	{
		return A_0 * A_0;
	}

	static LineEndPathBuilder()
	{
		// Templates are flat x,y pairs with the tip at the origin; the triangle's base lies at y =
		// 3.
		triangle_points = new float[6] { -1.5f, 3f, 0f, 0f, 1.5f, 3f };
		stealth_points = new float[8] { -1.5f, 3f, 0f, 0f, 1.5f, 3f, 0f, ᜄ };
		open_arrow_points = new float[6] { -1.75f, 3f, 0f, 0f, 1.75f, 3f };
		// The diamond is centred on the origin with half-extent 1.5, matching the zero pull-back
		// used for Diamond.
		diamond_points = new float[8] { 0f, -1.5f, 1.5f, 0f, 0f, 1.5f, -1.5f, 0f };
		// Indexed by the size enum cast to int, so that enum needs exactly three values in order.
		ArrowMarks = new float[3] { 0.65f, 1f, 1.68f };
		// Indexed [width][length]: the first index picks Width (0.7, 1 or 1.42) and the second
		// picks Height (0.65, 1 or 1.5).
		StartLineEndDefaultSize = new SizeF[3][]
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
	}
}
