/*
 * Turns a dictionary of drawing attributes into path objects and hands them to a render context.
 * ProcessDocumentActions may first append a text built from two parsed lengths to one entry. It
 * then parses the path, resolves nodes, applies styles and passes the result to hww, swallowing
 * any exception. EmitTransformedPath parses a transform string and attaches the matrix to an
 * ActionInfo or AnnotationPath. ConvertPathSegment turns curve commands into four cubic control
 * points and logs each command's points in the segment's Metadata, which a later smooth command
 * reads back. IsWithinBounds is an inclusive point-in-rectangle test.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ActionTextLayout
{
	internal void ProcessDocumentActions(ActionDictionary A_0, RenderContext3 A_1, SizeF A_2, bool A_3)
	{
		// Any exception skips all later steps, so nothing reaches A_1.hww for this dictionary.
		try
		{
			string text = "";
			if (A_0.hoh.ContainsKey(C901Actions.\u0392\u0391\u0393) || A_0.hoh.ContainsKey(C901Actions.\u0392\u0391\u0393))
			{
				// Each length stays 0 when its key is missing, so the built text then carries "0"
				// in that slot.
				float num = 0f;
				float num2 = 0f;
				if (A_0.hoh.ContainsKey(C901Actions.\u0392\u0391\u0393))
				{
					num = ParseLength(A_0.hoh[C901Actions.\u0392\u0393\u0394].ToString(), C901Actions.\u0392\u0393\u0394, A_0);
				}
				if (A_0.hoh.ContainsKey(C901Actions.\u0392\u0391\u0393))
				{
					num2 = ParseLength(A_0.hoh[C901Actions.\u0392\u0393\u0394].ToString(), C901Actions.\u0392\u0393\u0394, A_0);
				}
				text = C901Actions.\u0392\u0391\u0393 + num.ToString() + C901Actions.\u0392\u0391\u0393 + num2.ToString() + C901Actions.\u0392\u0391\u0393;
				// The text is appended to an existing entry or added as a new one. This happens
				// before ParsePath, which receives the updated dictionary.
				if (A_0.hoh.ContainsKey(C901Actions.\u0392\u0393\u0392))
				{
					A_0.hoh[C901Actions.\u0392\u0393\u0392] = string.Concat(A_0.hoh[C901Actions.\u0392\u0393\u0392], text);
				}
				else
				{
					A_0.hoh.Add(C901Actions.\u0392\u0393\u0392, text);
				}
			}
			ActionInfo actionInfo = ParsePath(A_0, A_2, A_3);
			if (A_0.hoh.ContainsKey(C901Actions.\u0392\u0391\u0393) || A_0.hoh.ContainsKey(C901Actions.\u0392\u0391\u0393))
			{
				actionInfo.hxf(ResolveNodes(A_2, A_0));
			}
			ApplyStyles(actionInfo, A_0, A_2, A_1);
			A_1.hww(actionInfo);
		}
		catch (Exception)
		{
		}
	}

	private void EmitTransformedPath(ActionDictionary A_0, IContentElement A_1, SizeF A_2)
	{
		// The transform is parsed against the A_2 size.
		TransformMatrix matrix = GeometryHelper2.uex(ParseTransform(A_0.hoh[C901Actions.\u0392\u0394\u0392].ToString(), A_2));
		ActionInfo actionInfo = A_1 as ActionInfo;
		if (actionInfo != null)
		{
			// If ahbt reports true for the element's current matrix against null, the new matrix
			// goes to ahbv. Otherwise hxf gets it.
			if (TransformMatrix.ahbt(actionInfo.__nd4735e3a265e16eee03f5971(), null))
			{
				actionInfo.__nd4735e3a265e16eee03f5971().ahbv(matrix);
				return;
			}
			actionInfo.hxf(matrix);
			return;
		}
		// An element that is neither type gets no matrix; the parsed value is dropped.
		AnnotationPath annotationPath = A_1 as AnnotationPath;
		if (annotationPath != null)
		{
			annotationPath.naq(matrix);
		}
	}

	/// <summary>
	/// A_4 and A_5 are the current point. Relative Y arguments are subtracted, not added. With
	/// current point (10,20) and arguments 1,2, the first control point is (11,18). A command
	/// outside the four curve groups leaves all eight values at 0.
	/// </summary>
	private CurveSegment ConvertPathSegment(ActionDictionary A_0, ref PathSegment A_1, PathSegment A_2, bool A_3, float A_4, float A_5)
	{
		float[] array = new float[8];
		// Numeric command values checked against the previous segment's command.
		ArrayList arrayList = new ArrayList(new int[4]
		{
			9,
			10,
			11,
			12
		});
		ArrayList arrayList2 = new ArrayList(new int[4]
		{
			13,
			14,
			15,
			16
		});
		if (A_1.Command == PathCommand.CurveToAbsolute || A_1.Command == PathCommand.CurveToRelative)
		{
			array[0] = A_4;
			array[1] = A_5;
			if (A_1.Command == PathCommand.CurveToRelative)
			{
				array[2] = A_4 + (float)A_1.Arguments[0];
				array[3] = A_5 - (float)A_1.Arguments[1];
				array[4] = A_4 + (float)A_1.Arguments[2];
				array[5] = A_5 - (float)A_1.Arguments[3];
				array[6] = A_4 + (float)A_1.Arguments[4];
				array[7] = A_5 - (float)A_1.Arguments[5];
			}
			else
			{
				array[2] = (float)A_1.Arguments[0];
				array[3] = (float)A_1.Arguments[1];
				array[4] = (float)A_1.Arguments[2];
				array[5] = (float)A_1.Arguments[3];
				array[6] = (float)A_1.Arguments[4];
				array[7] = (float)A_1.Arguments[5];
			}
			// Metadata is keyed by its own Count, so entries get indices 0,1,2,…. That lets the
			// next segment read the last four values by Count-4 to Count-1.
			foreach (float value in array)
			{
				A_1.Metadata.Add(A_1.Metadata.Count, value);
			}
		}
		else if (A_1.Command == PathCommand.SmoothCurveToAbsolute || A_1.Command == PathCommand.SmoothCurveToRelative)
		{
			// If the previous command is in the first list, the new first control point reflects
			// that segment's last two logged points. For a cubic these are its second control
			// point and its end point. Otherwise the control point equals the current point.
			if (arrayList.Contains((int)A_2.Command))
			{
				array[0] = A_4;
				array[1] = A_5;
				PointF pointF = ReflectPoint(new PointF((float)A_2.Metadata[A_2.Metadata.Count - 4], (float)A_2.Metadata[A_2.Metadata.Count - 3]), new PointF((float)A_2.Metadata[A_2.Metadata.Count - 2], (float)A_2.Metadata[A_2.Metadata.Count - 1]));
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
				array[4] = A_4 + (float)A_1.Arguments[0];
				array[5] = A_5 - (float)A_1.Arguments[1];
				array[6] = A_4 + (float)A_1.Arguments[2];
				array[7] = A_5 - (float)A_1.Arguments[3];
			}
			else
			{
				array[4] = (float)A_1.Arguments[0];
				array[5] = (float)A_1.Arguments[1];
				array[6] = (float)A_1.Arguments[2];
				array[7] = (float)A_1.Arguments[3];
			}
			foreach (float value in array)
			{
				A_1.Metadata.Add(A_1.Metadata.Count, value);
			}
		}
		else if (A_1.Command == PathCommand.QuadraticCurveToAbsolute || A_1.Command == PathCommand.QuadraticCurveToRelative)
		{
			float[] array2 = new float[6];
			array2[0] = A_4;
			array2[1] = A_5;
			if (A_1.Command == PathCommand.QuadraticCurveToRelative)
			{
				array2[2] = A_4 + (float)A_1.Arguments[0];
				array2[3] = A_5 - (float)A_1.Arguments[1];
				array2[4] = A_4 + (float)A_1.Arguments[2];
				array2[5] = A_5 - (float)A_1.Arguments[3];
			}
			else
			{
				array2[2] = (float)A_1.Arguments[0];
				array2[3] = (float)A_1.Arguments[1];
				array2[4] = (float)A_1.Arguments[2];
				array2[5] = (float)A_1.Arguments[3];
			}
			// The six quadratic values are stored in Metadata, not the eight that hqu returns. So
			// the next smooth quadratic reads the quadratic control point at Count-4.
			array = BezierMath.hqu(array2);
			foreach (float value in array2)
			{
				A_1.Metadata.Add(A_1.Metadata.Count, value);
			}
		}
		else if (A_1.Command == PathCommand.SmoothQuadraticCurveToAbsolute || A_1.Command == PathCommand.SmoothQuadraticCurveToRelative)
		{
			float[] array3 = new float[6];
			if (arrayList2.Contains((int)A_2.Command))
			{
				array3[0] = A_4;
				array3[1] = A_5;
				// The previous quadratic control point is reflected using the current point.
				PointF pointF2 = ReflectPoint(new PointF((float)A_2.Metadata[A_2.Metadata.Count - 4], (float)A_2.Metadata[A_2.Metadata.Count - 3]), new PointF(A_4, A_5));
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
				array3[4] = A_4 + (float)A_1.Arguments[0];
				array3[5] = A_5 - (float)A_1.Arguments[1];
			}
			else
			{
				array3[4] = (float)A_1.Arguments[0];
				array3[5] = (float)A_1.Arguments[1];
			}
			array = BezierMath.hqu(array3);
			foreach (float value in array3)
			{
				A_1.Metadata.Add(A_1.Metadata.Count, value);
			}
		}
		// All four curve points come from the same eight-value array. Any source array must
		// therefore hold at least eight entries.
		BezierCurve bezierCurve = default(BezierCurve);
		bezierCurve.anvk(new PointF(array[0], array[1]));
		bezierCurve.anvm(new PointF(array[2], array[3]));
		bezierCurve.anvj(new PointF(array[4], array[5]));
		bezierCurve.anvn(new PointF(array[6], array[7]));
		return new CurveSegment(bezierCurve);
	}

	private static bool IsWithinBounds(float A_0, float A_1, SegmentCollection.CurveSegment A_2)
	{
		// Both edges count as inside. With xju=0 and xjw=5, A_0=5 passes.
		bool a = A_0 >= A_2.xju && A_0 <= A_2.xju + A_2.xjw;
		bool b = A_1 >= A_2.xjv && A_1 <= A_2.xjv + A_2.xjx;
		if (a && b)
		{
			return true;
		}
		return false;
	}
}
