/*
 * Turns a node's entry table into drawable geometry and adds it to a shape group. Two optional
 * offset entries are first folded into a transform entry on the node, and the node is then built
 * into a path, styled and added to the group. Another node's transform can also be applied to a
 * path or figure that already exists. Curve commands become cubic Bézier curves; each segment
 * records its points in its Lookup so the following smooth command can reflect a control point
 * from it. A separate helper tests whether a point lies inside a rectangle, edges included.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
	internal void AddFieldAppearance(ActionDictionary node, ShapeGroup2 group, SizeF pageSize, bool useBounds)
	{
		const int stringKey = 11;
		// If any step throws, the method returns quietly without adding the path, but entries
		// already changed on the node stay changed.
		try
		{
			string valueX = "";
			// The offset step runs when either of the two offset entries is present. A missing one
			// stays 0, so only one axis moves.
			if (node.Entries.ContainsKey(PdfNamedAction.b("뻱౮", stringKey)) || node.Entries.ContainsKey(PdfNamedAction.b("씞෶", stringKey)))
			{
				float xOffSet = 0F;
				float yOffSet = 0F;
				if (node.Entries.ContainsKey(PdfNamedAction.b("뻱౮", stringKey)))
				{
					xOffSet = this.ConvertToPoints(node.Entries[PdfNamedAction.b("뻱౮", stringKey)].ToString(), PdfNamedAction.b("씏೘", stringKey), node);
				}
				if (node.Entries.ContainsKey(PdfNamedAction.b("씞෶", stringKey)))
				{
					yOffSet = this.ConvertToPoints(node.Entries[PdfNamedAction.b("씞෶", stringKey)].ToString(), PdfNamedAction.b("½ᩡ", stringKey), node);
				}
				// The offset text is built from fixed pieces with the two converted offsets
				// between them. Each float is written with its default ToString formatting.
				valueX = PdfNamedAction.b("زᄱ", stringKey) + xOffSet.ToString() + PdfNamedAction.b("롺ᩡ", stringKey) + yOffSet.ToString() + PdfNamedAction.b("ꌾሸ", stringKey);
				// The new text goes after any existing value of this entry, so earlier content
				// comes first. This all happens before BuildPath, which is given the updated node.
				if (node.Entries.ContainsKey(PdfNamedAction.b("롶ᩡ", stringKey)))
				{
					Hashtable entries = node.Entries;
					string transformKey = PdfNamedAction.b("롶ᩡ", stringKey);
					entries[transformKey] = string.Concat(entries[transformKey], valueX);
				}
				else
				{
					node.Entries.Add(PdfNamedAction.b("롶ᩡ", stringKey), valueX);
				}
			}
			PdfPath2 path = this.BuildPath(node, pageSize, useBounds);
			// ParseStyle runs only when one of these two entries exists. ApplyStyle below runs in
			// every case.
			if (node.Entries.ContainsKey(PdfNamedAction.b("먙ᰱ", stringKey)) || node.Entries.ContainsKey(PdfNamedAction.b("먙ፍ", stringKey)))
			{
				path.SetStyle(this.ParseStyle(pageSize, node));
			}
			this.ApplyStyle(path, node, pageSize, group);
			group.AddElement(path);
		}
		catch (Exception)
		{
		}
	}

	private void AppendPathContent(ActionDictionary node, ContentElement element, SizeF pageSize)
	{
		const int stringKey = 11;
		// The indexer on the Hashtable returns null for a missing key, and ToString on null
		// throws. So this entry must be present before the call.
		TransformMatrix3 matrix = MatrixConverter.ToMatrix(this.BuildTransform(node.Entries[PdfNamedAction.b("¿੦", stringKey)].ToString(), pageSize));
		PdfPath2 path = element as PdfPath2;
		if (path != null)
		{
			TransformMatrix3 transform = path.GetTransform();
			// A path that already has a transform has the new matrix multiplied into it, so both
			// apply. A path without one simply takes the matrix.
			if (transform != null)
			{
				transform.Multiply(matrix);
			}
			else
			{
				path.SetTransform(matrix);
			}
			return;
		}
		PathFigure2 figure = element as PathFigure2;
		if (figure != null)
		{
			// A figure has its own geometry transformed directly. An element that is neither type
			// is left unchanged.
			figure.Transform(matrix);
		}
	}

	private BezierCurve2 ConvertPathCommand(ActionDictionary node, ref AnnotationPainter.PathSegment segment, AnnotationPainter.PathSegment previous, bool isFirst, float x, float y)
	{
		float[] points = new float[8];
		// These lists hold the integer values of command kinds. A smooth command tests its
		// predecessor against them to decide whether there is a control point to reflect.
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
		if (segment.Command == AnnotationPainter.PathCommand.CurveToAbsolute || segment.Command == AnnotationPainter.PathCommand.CurveToRelative)
		{
			points[0] = x;
			points[1] = y;
			// Relative offsets are added to x but subtracted from y. For example, with x=10, y=20
			// and a first pair of (1, 2), the first control point is (11, 18).
			if (segment.Command == AnnotationPainter.PathCommand.CurveToRelative)
			{
				points[2] = x + (float)segment.Attributes[0];
				points[3] = y - (float)segment.Attributes[1];
				points[4] = x + (float)segment.Attributes[2];
				points[5] = y - (float)segment.Attributes[3];
				points[6] = x + (float)segment.Attributes[4];
				points[7] = y - (float)segment.Attributes[5];
			}
			else
			{
				points[2] = (float)segment.Attributes[0];
				points[3] = (float)segment.Attributes[1];
				points[4] = (float)segment.Attributes[2];
				points[5] = (float)segment.Attributes[3];
				points[6] = (float)segment.Attributes[4];
				points[7] = (float)segment.Attributes[5];
			}
			for (int i = 0; i < points.Length; i++)
			{
				// Lookup is keyed by its running Count, so values are appended in order: start,
				// control points, then end.
				segment.Lookup.Add(segment.Lookup.Count, points[i]);
			}
		}
		else if (segment.Command == AnnotationPainter.PathCommand.SmoothCurveToAbsolute || segment.Command == AnnotationPainter.PathCommand.SmoothCurveToRelative)
		{
			// If the previous command is not cubic, the first control point falls back to the
			// current point (x, y).
			if (!cubicCommands.Contains((int)previous.Command))
			{
				points[0] = x;
				points[1] = y;
				points[2] = x;
				points[3] = y;
			}
			else
			{
				points[0] = x;
				points[1] = y;
				// The previous segment's second control point (Count-4, Count-3) and its end point
				// (Count-2, Count-1) are passed to ReflectPoint. This needs at least four recorded
				// values.
				PointF reflected = this.ReflectPoint(new PointF((float)previous.Lookup[previous.Lookup.Count - 4], (float)previous.Lookup[previous.Lookup.Count - 3]), new PointF((float)previous.Lookup[previous.Lookup.Count - 2], (float)previous.Lookup[previous.Lookup.Count - 1]));
				points[2] = reflected.X;
				points[3] = reflected.Y;
			}
			if (segment.Command == AnnotationPainter.PathCommand.SmoothCurveToRelative)
			{
				points[4] = x + (float)segment.Attributes[0];
				points[5] = y - (float)segment.Attributes[1];
				points[6] = x + (float)segment.Attributes[2];
				points[7] = y - (float)segment.Attributes[3];
			}
			else
			{
				points[4] = (float)segment.Attributes[0];
				points[5] = (float)segment.Attributes[1];
				points[6] = (float)segment.Attributes[2];
				points[7] = (float)segment.Attributes[3];
			}
			for (int i = 0; i < points.Length; i++)
			{
				segment.Lookup.Add(segment.Lookup.Count, points[i]);
			}
		}
		else if (segment.Command == AnnotationPainter.PathCommand.QuadraticCurveToAbsolute || segment.Command == AnnotationPainter.PathCommand.QuadraticCurveToRelative)
		{
			float[] quadratic = new float[6];
			quadratic[0] = x;
			quadratic[1] = y;
			if (segment.Command == AnnotationPainter.PathCommand.QuadraticCurveToRelative)
			{
				quadratic[2] = x + (float)segment.Attributes[0];
				quadratic[3] = y - (float)segment.Attributes[1];
				quadratic[4] = x + (float)segment.Attributes[2];
				quadratic[5] = y - (float)segment.Attributes[3];
			}
			else
			{
				quadratic[2] = (float)segment.Attributes[0];
				quadratic[3] = (float)segment.Attributes[1];
				quadratic[4] = (float)segment.Attributes[2];
				quadratic[5] = (float)segment.Attributes[3];
			}
			// The quadratic's six values are turned into the eight cubic values used below. Only
			// the six quadratic values are recorded in Lookup, so a later smooth quadratic finds
			// its control point at Count-4 and Count-3.
			points = ArcMath.QuadraticToCubic(quadratic);
			for (int i = 0; i < quadratic.Length; i++)
			{
				segment.Lookup.Add(segment.Lookup.Count, quadratic[i]);
			}
		}
		else if (segment.Command == AnnotationPainter.PathCommand.SmoothQuadraticCurveToAbsolute || segment.Command == AnnotationPainter.PathCommand.SmoothQuadraticCurveToRelative)
		{
			float[] quadratic = new float[6];
			if (!quadraticCommands.Contains((int)previous.Command))
			{
				quadratic[0] = x;
				quadratic[1] = y;
				quadratic[2] = x;
				quadratic[3] = y;
			}
			else
			{
				quadratic[0] = x;
				quadratic[1] = y;
				// Here the previous quadratic's control point is reflected against the current
				// point (x, y), not against a recorded end point.
				PointF reflected = this.ReflectPoint(new PointF((float)previous.Lookup[previous.Lookup.Count - 4], (float)previous.Lookup[previous.Lookup.Count - 3]), new PointF(x, y));
				quadratic[2] = reflected.X;
				quadratic[3] = reflected.Y;
			}
			if (segment.Command == AnnotationPainter.PathCommand.SmoothQuadraticCurveToRelative)
			{
				quadratic[4] = x + (float)segment.Attributes[0];
				quadratic[5] = y - (float)segment.Attributes[1];
			}
			else
			{
				quadratic[4] = (float)segment.Attributes[0];
				quadratic[5] = (float)segment.Attributes[1];
			}
			points = ArcMath.QuadraticToCubic(quadratic);
			for (int i = 0; i < quadratic.Length; i++)
			{
				segment.Lookup.Add(segment.Lookup.Count, quadratic[i]);
			}
		}
		// For a command outside the four handled pairs, all eight values stay zero and a curve at
		// the origin is returned.
		BezierSegment bezier = default(BezierSegment);
		bezier.SetStartPoint(new PointF(points[0], points[1]));
		bezier.SetFirstControlPoint(new PointF(points[2], points[3]));
		bezier.SetSecondControlPoint(new PointF(points[4], points[5]));
		bezier.SetEndPoint(new PointF(points[6], points[7]));
		return new BezierCurve2(bezier);
	}

	private static bool IsWithinBounds(float x, float y, MeasureHelper.ShapeMetrics bounds)
	{
		// Both comparisons include the edges. With X=0 and Width=10, x=10 counts as inside; a
		// negative width or height makes the test false for every point.
		bool insideX = x >= bounds.X && x <= bounds.X + bounds.Width;
		bool insideY = y >= bounds.Y && y <= bounds.Y + bounds.Height;
		return insideX && insideY;
	}
}
