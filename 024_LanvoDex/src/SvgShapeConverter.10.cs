/*
 * Turns parsed nodes into drawable shapes. BuildShapes may first fold two resolved lengths into a
 * node attribute. It then builds the geometry, styles it and adds it to a layout element.
 * AppendShape applies a transform built from a node attribute to a line shape or a path.
 * BuildCurvePath turns one curve command into a cubic Bezier segment and records its points in the
 * command's Attributes, where the next smooth command reads them. IsPointInBounds tests a point
 * against edge values.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class SvgShapeConverter
{
	internal void BuildShapes(ConfigNode A_0, LayoutElement2 A_1, SizeF A_2, bool A_3)
	{
		// Each length stays 0 when its attribute is absent.
		float num = 0,
			num2 = 0;
		LineShape lineShape;
		string value;
		try
		{
			// When either length attribute exists, both are resolved and formatted into one string
			// before BuildGeometry runs. That string either becomes a new attribute or is appended
			// to the existing one.
			if (A_0.iqt.ContainsKey(PdfNamedAction.b("", 11)) || A_0.iqt.ContainsKey(PdfNamedAction.b("", 11)))
			{
				if (A_0.iqt.ContainsKey(PdfNamedAction.b("", 11)))
				{
					num = ResolveLength(A_0.iqt[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
				}
				if (A_0.iqt.ContainsKey(PdfNamedAction.b("", 11)))
				{
					num2 = ResolveLength(A_0.iqt[PdfNamedAction.b("", 11)].ToString(), PdfNamedAction.b("", 11), A_0);
				}
				// float.ToString uses the current culture, so 2.5 may appear as "2,5". A length of
				// 5 and one of -3 give prefix + "5" + separator + "-3" + suffix.
				value = PdfNamedAction.b("", 11) + num.ToString() + PdfNamedAction.b("", 11) + num2.ToString() + PdfNamedAction.b("", 11);
				if (!A_0.iqt.ContainsKey(PdfNamedAction.b("", 11)))
				{
					A_0.iqt.Add(PdfNamedAction.b("", 11), value);
				}
				else
				{
					// Appending keeps any earlier value and adds the new text after it.
					A_0.iqt[PdfNamedAction.b("", 11)] = A_0.iqt[PdfNamedAction.b("", 11)] + value;
				}
			}
			lineShape = BuildGeometry(A_0, A_2, A_3);
			if (A_0.iqt.ContainsKey(PdfNamedAction.b("", 11)) || A_0.iqt.ContainsKey(PdfNamedAction.b("", 11)))
			{
				// ResolveStyle's result is set only when one of these attributes exists.
				// ApplyStyle below runs in every case.
				lineShape.izr(ResolveStyle(A_2, A_0));
			}
			ApplyStyle(lineShape, A_0, A_2, A_1);
			// The shape is added only if every step above succeeds. Any exception is caught and
			// discarded, so that node yields no shape and no error.
			A_1.Add3(lineShape);
		}
		catch (Exception)
		{
		}
	}

	private void AppendShape(ConfigNode A_0, TreeNode A_1, SizeF A_2)
	{
		TransformMatrix2 matrix = GeometryHelper.wuc(BuildTransformMatrix(A_0.iqt[PdfNamedAction.b("", 10)].ToString(), A_2));
		LineShape lineShape = A_1 as LineShape;
		if (lineShape != null)
		{
			// The check on the shape's current Page() value against null decides the call. One
			// branch hands the matrix to the shape through izv, and the other passes it to the
			// existing Page() object.
			if (!TransformMatrix2.alhe(lineShape.Page(), null))
			{
				lineShape.izv(matrix);
			}
			else
			{
				lineShape.Page().alhg(matrix);
			}
			return;
		}
		// Nodes that are neither a LineShape nor a PdfPath2 are left unchanged.
		PdfPath2 path = A_1 as PdfPath2;
		if (path != null)
		{
			path.Apply(matrix);
		}
	}

	/// <summary>
	/// A_1 is the current command, A_2 the previous one, and (A_4, A_5) the current point. The
	/// array holds start, first control, second control and end. Relative values add to x but
	/// subtract from y, so the point (10, 20) with offsets (3, 4) gives (13, 16).
	/// </summary>
	private BezierSegment BuildCurvePath(ConfigNode A_0, ref ArcParameters A_1, ArcParameters A_2, bool A_3, float A_4, float A_5)
	{
		float[] array = new float[8];
		// These are the previous-command codes that allow reflection in the smooth cubic and
		// smooth quadratic cases.
		ArrayList arrayList = new ArrayList(new int[4] { 9, 10, 11, 12 });
		ArrayList arrayList2 = new ArrayList(new int[4] { 13, 14, 15, 16 });
		switch (A_1.Command)
		{
		case PathCommand.CurveToAbsolute:
		case PathCommand.CurveToRelative:
			array[0] = A_4;
			array[1] = A_5;
			if (A_1.Command == PathCommand.CurveToRelative)
			{
				array[2] = A_4 + (float)A_1.Parameters[0];
				array[3] = A_5 - (float)A_1.Parameters[1];
				array[4] = A_4 + (float)A_1.Parameters[2];
				array[5] = A_5 - (float)A_1.Parameters[3];
				array[6] = A_4 + (float)A_1.Parameters[4];
				array[7] = A_5 - (float)A_1.Parameters[5];
			}
			else
			{
				array[2] = (float)A_1.Parameters[0];
				array[3] = (float)A_1.Parameters[1];
				array[4] = (float)A_1.Parameters[2];
				array[5] = (float)A_1.Parameters[3];
				array[6] = (float)A_1.Parameters[4];
				array[7] = (float)A_1.Parameters[5];
			}
			// Each value is keyed by the running Count. A later smooth command can therefore read
			// the last four as the second control point and the end point.
			foreach (float item in array)
			{
				A_1.Attributes.Add(A_1.Attributes.Count, item);
			}
			break;
		case PathCommand.SmoothCurveToAbsolute:
		case PathCommand.SmoothCurveToRelative:
			if (arrayList.Contains((int)A_2.Command))
			{
				array[0] = A_4;
				array[1] = A_5;
				// The previous command's second control point and end point go to ReflectPoint.
				// Without a matching previous command, the first control equals the current point.
				PointF pointF = ReflectPoint(new PointF((float)A_2.Attributes[A_2.Attributes.Count - 4], (float)A_2.Attributes[A_2.Attributes.Count - 3]), new PointF((float)A_2.Attributes[A_2.Attributes.Count - 2], (float)A_2.Attributes[A_2.Attributes.Count - 1]));
				array[2] = pointF.X;
				array[3] = pointF.Y;
			}
			else
			{
				array[0] = A_4;
				array[1] = A_5;
				array[2] = A_4;
				array[3] = A_5;
			}
			if (A_1.Command == PathCommand.SmoothCurveToRelative)
			{
				array[4] = A_4 + (float)A_1.Parameters[0];
				array[5] = A_5 - (float)A_1.Parameters[1];
				array[6] = A_4 + (float)A_1.Parameters[2];
				array[7] = A_5 - (float)A_1.Parameters[3];
			}
			else
			{
				array[4] = (float)A_1.Parameters[0];
				array[5] = (float)A_1.Parameters[1];
				array[6] = (float)A_1.Parameters[2];
				array[7] = (float)A_1.Parameters[3];
			}
			foreach (float item2 in array)
			{
				A_1.Attributes.Add(A_1.Attributes.Count, item2);
			}
			break;
		case PathCommand.QuadraticCurveToAbsolute:
		case PathCommand.QuadraticCurveToRelative:
		{
			float[] array2 = new float[6];
			array2[0] = A_4;
			array2[1] = A_5;
			if (A_1.Command == PathCommand.QuadraticCurveToRelative)
			{
				array2[2] = A_4 + (float)A_1.Parameters[0];
				array2[3] = A_5 - (float)A_1.Parameters[1];
				array2[4] = A_4 + (float)A_1.Parameters[2];
				array2[5] = A_5 - (float)A_1.Parameters[3];
			}
			else
			{
				array2[2] = (float)A_1.Parameters[0];
				array2[3] = (float)A_1.Parameters[1];
				array2[4] = (float)A_1.Parameters[2];
				array2[5] = (float)A_1.Parameters[3];
			}
			// itg turns the six quadratic values into eight cubic ones. Only the six quadratic
			// values are recorded, so the entries at Count-4 and Count-3 hold the quadratic
			// control point.
			array = ArcFactory.itg(array2);
			foreach (float num6 in array2)
			{
				A_1.Attributes.Add(A_1.Attributes.Count, num6);
			}
			break;
		}
		case PathCommand.SmoothQuadraticCurveToAbsolute:
		case PathCommand.SmoothQuadraticCurveToRelative:
		{
			float[] array3 = new float[6];
			if (arrayList2.Contains((int)A_2.Command))
			{
				array3[0] = A_4;
				array3[1] = A_5;
				// The previous quadratic control point is reflected about the current point.
				PointF pointF2 = ReflectPoint(new PointF((float)A_2.Attributes[A_2.Attributes.Count - 4], (float)A_2.Attributes[A_2.Attributes.Count - 3]), new PointF(A_4, A_5));
				array3[2] = pointF2.X;
				array3[3] = pointF2.Y;
			}
			else
			{
				array3[0] = A_4;
				array3[1] = A_5;
				array3[2] = A_4;
				array3[3] = A_5;
			}
			if (A_1.Command == PathCommand.SmoothQuadraticCurveToRelative)
			{
				array3[4] = A_4 + (float)A_1.Parameters[0];
				array3[5] = A_5 - (float)A_1.Parameters[1];
			}
			else
			{
				array3[4] = (float)A_1.Parameters[0];
				array3[5] = (float)A_1.Parameters[1];
			}
			array = ArcFactory.itg(array3);
			foreach (float item3 in array3)
			{
				A_1.Attributes.Add(A_1.Attributes.Count, item3);
			}
			break;
		}
		}
		// A command outside these cases leaves the array all zeros, which gives a segment
		// collapsed at the origin.
		BezierSegment2 segment = default(BezierSegment2);
		segment.StartPoint(new PointF(array[0], array[1]));
		segment.FirstControl(new PointF(array[2], array[3]));
		segment.SecondControl(new PointF(array[4], array[5]));
		segment.EndPoint(new PointF(array[6], array[7]));
		BezierSegment item4 = new BezierSegment(segment);
		return item4;
	}

	/// <summary>
	/// Right and Bottom act as width and height, with inclusive limits. With Left 10 and Right 50,
	/// any x from 10 to 60 passes.
	/// </summary>
	private static bool IsPointInBounds(float A_0, float A_1, UnitConverter2.EdgeValues A_2)
	{
		if (A_0 >= A_2.Left && A_0 <= A_2.Left + A_2.Right)
		{
			if (A_1 >= A_2.Top)
			{
				return A_1 <= A_2.Top + A_2.Bottom;
			}
			return false;
		}
		return false;
	}
}
