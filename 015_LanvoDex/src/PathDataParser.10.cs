/*
 * Converts nodes that carry SVG-style path data into path objects and adds them to a chart series
 * element. The first method may first update one of the node's attributes from two parsed lengths.
 * It then has the path data parsed, applies style and border settings, and hands the path to the
 * series. Other helpers apply a node's transform to an existing path element, and turn one curve
 * command into a single cubic Bézier shape. Each curve segment records its points in its Extras so
 * that the next smooth segment can reflect a control point from it.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class PathDataParser
{
	internal void ProcessContentEntry(SvgNode A_0, ChartSeriesElement A_1, SizeF A_2, bool A_3)
	{
		try
		{
			string text = "";
			if (A_0.Attributes.ContainsKey(PdfNamedAction.b("\n", 15)) || A_0.Attributes.ContainsKey(PdfNamedAction.b("\n", 15)))
			{
				// A length whose attribute is absent stays 0. If only the first length is present,
				// the text built below holds "0" in the second slot.
				float num = 0f;
				float num2 = 0f;
				if (A_0.Attributes.ContainsKey(PdfNamedAction.b("\n", 15)))
				{
					num = ParseLength(A_0.Attributes[PdfNamedAction.b("\n", 15)].ToString(), PdfNamedAction.b("\n", 15), A_0);
				}
				if (A_0.Attributes.ContainsKey(PdfNamedAction.b("\n", 15)))
				{
					num2 = ParseLength(A_0.Attributes[PdfNamedAction.b("\n", 15)].ToString(), PdfNamedAction.b("\n", 15), A_0);
				}
				// The two lengths are joined with three literal pieces. The result is either
				// appended to an existing attribute value or stored as a new attribute, before the
				// node is passed to ParsePathData.
				text = string.Concat(new string[]
				{
					PdfNamedAction.b("\n", 15),
					num.ToString(),
					PdfNamedAction.b("\n", 15),
					num2.ToString(),
					PdfNamedAction.b("\n", 15)
				});
				if (A_0.Attributes.ContainsKey(PdfNamedAction.b("\n", 15)))
				{
					Hashtable attributes = A_0.Attributes;
					string key = PdfNamedAction.b("\n", 15);
					attributes[key] = string.Concat(attributes[key], text);
				}
				else
				{
					A_0.Attributes.Add(PdfNamedAction.b("\n", 15), text);
				}
			}
			PathGeometry2 path = ParsePathData(A_0, A_2, A_3);
			// A style node is built only when one of these attributes is present. Border styling
			// and the hand-off to the series through hvi run on every path that parsed.
			if (A_0.Attributes.ContainsKey(PdfNamedAction.b("\n", 15)) || A_0.Attributes.ContainsKey(PdfNamedAction.b("\n", 15)))
			{
				path.Style(BuildStyleNode(A_2, A_0));
			}
			ApplyBorderStyle(path, A_0, A_2, A_1);
			A_1.hvi(path);
		}
		catch (Exception)
		{
		}
	}

	private void ApplyPathToTarget(SvgNode A_0, PathElement2 A_1, SizeF A_2)
	{
		// The transform comes from the node's attribute text, which is resolved against the size
		// A_2.
		TransformMatrix matrix = TransformHelper.FromSystemMatrix(BuildTransformMatrix(A_0.Attributes[PdfNamedAction.b("\n", 18)].ToString(), A_2));
		PathGeometry2 geometry = A_1 as PathGeometry2;
		if (geometry != null)
		{
			// Depending on ahbe's result for the current Effect() and null, the new matrix either
			// replaces Effect() or is passed to the existing matrix's ahbg.
			if (!TransformMatrix.ahbe(geometry.Effect(), null))
			{
				geometry.Effect(matrix);
				return;
			}
			geometry.Effect().ahbg(matrix);
			return;
		}
		// A builder takes the matrix through AcceptVisitor. Elements of any other type are left
		// unchanged.
		PathBuilder4 builder = A_1 as PathBuilder4;
		if (builder != null)
		{
			builder.AcceptVisitor(matrix);
		}
	}

	/// <summary>
	/// A_4 and A_5 are the current point. A_2 is the previous segment, whose Extras are read by the
	/// smooth commands. The integer lists below are command codes compared against A_2.Command.
	/// </summary>
	private QuadrilateralShape BuildCurveSegments(SvgNode A_0, ref PathDataParser.PathSegment A_1, PathDataParser.PathSegment A_2, bool A_3, float A_4, float A_5)
	{
		float[] points = new float[8];
		ArrayList cubicCommands = new ArrayList(new int[]
		{
			9,
			10,
			11,
			12
		});
		ArrayList quadraticCommands = new ArrayList(new int[]
		{
			13,
			14,
			15,
			16
		});
		// Relative offsets add to X but subtract from Y. For example, with the current point
		// (10,20) and a first pair of (2,3), the first control point becomes (12,17).
		if (A_1.Command == PathCommand.CurveToAbsolute || A_1.Command == PathCommand.CurveToRelative)
		{
			points[0] = A_4;
			points[1] = A_5;
			if (A_1.Command != PathCommand.CurveToRelative)
			{
				points[2] = (float)A_1.Attributes[0];
				points[3] = (float)A_1.Attributes[1];
				points[4] = (float)A_1.Attributes[2];
				points[5] = (float)A_1.Attributes[3];
				points[6] = (float)A_1.Attributes[4];
				points[7] = (float)A_1.Attributes[5];
			}
			else
			{
				points[2] = A_4 + (float)A_1.Attributes[0];
				points[3] = A_5 - (float)A_1.Attributes[1];
				points[4] = A_4 + (float)A_1.Attributes[2];
				points[5] = A_5 - (float)A_1.Attributes[3];
				points[6] = A_4 + (float)A_1.Attributes[4];
				points[7] = A_5 - (float)A_1.Attributes[5];
			}
			// The eight points are appended to Extras, keyed by the running count. For a cubic
			// segment, Count-4 and Count-3 then hold the second control point, and Count-2 and
			// Count-1 hold the end point.
			for (int i = 0; i < points.Length; i++)
			{
				A_1.Extras.Add(A_1.Extras.Count, points[i]);
			}
		}
		else if (A_1.Command == PathCommand.SmoothCurveToAbsolute || A_1.Command == PathCommand.SmoothCurveToRelative)
		{
			// After a cubic segment, the previous segment's second control point and end point are
			// passed to ReflectPoint. After any other command, the first control point falls back
			// to the current point.
			if (cubicCommands.Contains((int)A_2.Command))
			{
				points[0] = A_4;
				points[1] = A_5;
				PointF reflected = ReflectPoint(new PointF((float)A_2.Extras[A_2.Extras.Count - 4], (float)A_2.Extras[A_2.Extras.Count - 3]), new PointF((float)A_2.Extras[A_2.Extras.Count - 2], (float)A_2.Extras[A_2.Extras.Count - 1]));
				points[2] = reflected.X;
				points[3] = reflected.Y;
			}
			else
			{
				points[0] = A_4;
				points[1] = A_5;
				points[2] = A_4;
				points[3] = A_5;
			}
			if (A_1.Command != PathCommand.SmoothCurveToRelative)
			{
				points[4] = (float)A_1.Attributes[0];
				points[5] = (float)A_1.Attributes[1];
				points[6] = (float)A_1.Attributes[2];
				points[7] = (float)A_1.Attributes[3];
			}
			else
			{
				points[4] = A_4 + (float)A_1.Attributes[0];
				points[5] = A_5 - (float)A_1.Attributes[1];
				points[6] = A_4 + (float)A_1.Attributes[2];
				points[7] = A_5 - (float)A_1.Attributes[3];
			}
			for (int i = 0; i < points.Length; i++)
			{
				A_1.Extras.Add(A_1.Extras.Count, points[i]);
			}
		}
		else if (A_1.Command == PathCommand.QuadraticCurveToAbsolute || A_1.Command == PathCommand.QuadraticCurveToRelative)
		{
			float[] quadratic = new float[6];
			quadratic[0] = A_4;
			quadratic[1] = A_5;
			if (A_1.Command != PathCommand.QuadraticCurveToRelative)
			{
				quadratic[2] = (float)A_1.Attributes[0];
				quadratic[3] = (float)A_1.Attributes[1];
				quadratic[4] = (float)A_1.Attributes[2];
				quadratic[5] = (float)A_1.Attributes[3];
			}
			else
			{
				quadratic[2] = A_4 + (float)A_1.Attributes[0];
				quadratic[3] = A_5 - (float)A_1.Attributes[1];
				quadratic[4] = A_4 + (float)A_1.Attributes[2];
				quadratic[5] = A_5 - (float)A_1.Attributes[3];
			}
			// Only the six quadratic values are stored in Extras, not the elevated cubic values,
			// so Count-4 and Count-3 hold the quadratic control point.
			points = BezierGeometry.ElevateQuadraticToCubic(quadratic);
			for (int i = 0; i < quadratic.Length; i++)
			{
				A_1.Extras.Add(A_1.Extras.Count, quadratic[i]);
			}
		}
		else if (A_1.Command == PathCommand.SmoothQuadraticCurveToAbsolute || A_1.Command == PathCommand.SmoothQuadraticCurveToRelative)
		{
			float[] quadratic = new float[6];
			if (quadraticCommands.Contains((int)A_2.Command))
			{
				quadratic[0] = A_4;
				quadratic[1] = A_5;
				// Here ReflectPoint receives the previous quadratic control point and the current
				// point.
				PointF reflected = ReflectPoint(new PointF((float)A_2.Extras[A_2.Extras.Count - 4], (float)A_2.Extras[A_2.Extras.Count - 3]), new PointF(A_4, A_5));
				quadratic[2] = reflected.X;
				quadratic[3] = reflected.Y;
			}
			else
			{
				quadratic[0] = A_4;
				quadratic[1] = A_5;
				quadratic[2] = A_4;
				quadratic[3] = A_5;
			}
			if (A_1.Command != PathCommand.SmoothQuadraticCurveToRelative)
			{
				quadratic[4] = (float)A_1.Attributes[0];
				quadratic[5] = (float)A_1.Attributes[1];
			}
			else
			{
				quadratic[4] = A_4 + (float)A_1.Attributes[0];
				quadratic[5] = A_5 - (float)A_1.Attributes[1];
			}
			points = BezierGeometry.ElevateQuadraticToCubic(quadratic);
			for (int i = 0; i < quadratic.Length; i++)
			{
				A_1.Extras.Add(A_1.Extras.Count, quadratic[i]);
			}
		}
		// A command outside these four groups leaves all eight values at zero, which gives a curve
		// whose points all lie at the origin.
		CubicBezier3 curve = default(CubicBezier3);
		curve.Start = new PointF(points[0], points[1]);
		curve.Control1 = new PointF(points[2], points[3]);
		curve.Control2 = new PointF(points[4], points[5]);
		curve.End = new PointF(points[6], points[7]);
		return new QuadrilateralShape(curve);
	}

	/// <summary>
	/// Right and Bottom act as extents added to Left and Top, and both edges are inclusive. With
	/// Left=10 and Right=5, X passes from 10 through 15.
	/// </summary>
	private static bool IsInsideBounds(float A_0, float A_1, UnitConverter3.LengthSpec A_2)
	{
		bool insideX = A_0 >= A_2.Left && A_0 <= A_2.Left + A_2.Right;
		bool insideY = A_1 >= A_2.Top && A_1 <= A_2.Top + A_2.Bottom;
		return insideX && insideY;
	}
}
