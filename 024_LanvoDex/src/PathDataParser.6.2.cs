/*
 * Renders form-field and annotation appearances into a ContentStream2, and computes
 * viewBox-to-viewport transforms. BuildBorderPath reads edge, origin and radius lengths from a
 * node's properties and turns them into a closed CurvePath: a plain rectangle, or a rounded one
 * made of shortened edges and Bezier corner arcs. RenderAppearance and RenderBorder wrap such a
 * path in a GraphicsPath2, add it to the stream, and apply style and transform. CreateTransform
 * builds a Matrix3 that either stretches a viewBox to a target size or scales it uniformly and
 * aligns the leftover space. The render methods swallow every exception, so a malformed node draws
 * nothing instead of stopping the caller.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal partial class PathDataParser
{
	/// <summary>
	/// Looks up a state name and renders the NamedActionTable template stored under it. A second
	/// property then names an entry, normalized by NormalizeToken, whose node's child fields are
	/// collected into the same stream.
	/// </summary>
	internal void RenderAnnotation(ContentNode jsobj, ContentStream2 stream, SizeF widgetSize, bool isDownState)
	{
		int method = 6;
		try
		{
			// Stays empty when the property is absent, so the table lookup below then uses "" as
			// its key.
			string stateName = "";
			if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				stateName = jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString().Replace(PdfNamedAction.TranslateName("", method), "");
			}

			if (NamedActionTable.ContainsKey(stateName))
			{
				ContentNode template = (ContentNode)NamedActionTable[stateName];
				this.WalkFieldEntries(template, stream, widgetSize, false, true);
			}

			if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				string resetName = this.NormalizeToken(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString());
				// The table entry for this key is cast to DictionaryEntry, and its Value is used
				// as the node; if the cast fails, the exception is absorbed by the catch below.
				DictionaryEntry de = (DictionaryEntry)NamedActionTable[resetName];
				this.CollectChildFields((ContentNode)de.Value, stream, widgetSize);
			}
		}
		catch (System.Exception)
		{
		}
	}
	/// <summary>
	/// Reads eight floats as four x,y pairs: start, first control, second control and end point; a
	/// shorter array throws IndexOutOfRangeException.
	/// </summary>
	private BezierCurve CreateCurve(float[] points)
	{
		BezierCurve curve = default(BezierCurve);
		curve.SetStartPoint(new PointF(points[0], points[1]));
		curve.SetFirstControlPoint(new PointF(points[2], points[3]));
		curve.SetSecondControlPoint(new PointF(points[4], points[5]));
		curve.SetEndPoint(new PointF(points[6], points[7]));
		return curve;
	}
	/// <summary>
	/// Returns an empty, unclosed path when the required keys are absent; otherwise the path is
	/// closed and may be further adjusted by ApplyPathEntry.
	/// </summary>
	private CurvePath BuildBorderPath(ContentNode jsobj, SizeF size, bool calPolyBorder)
	{
		float radiusX;
		float radiusY;
		int method = 7;
		var border = new CurvePath();
		jsobj.MergeLinks();
		if (!jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method))
			|| !jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method))
			|| !jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method))
			|| !jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
		{
			return border;
		}
		float left = ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), PdfNamedAction.TranslateName("", method), jsobj);
		float top = ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), PdfNamedAction.TranslateName("", method), jsobj);
		if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
		{
			ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), "", jsobj);
		}
		if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
		{
			ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), "", jsobj);
		}
		float originX = ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), PdfNamedAction.TranslateName("", method), jsobj);
		float originY = ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), PdfNamedAction.TranslateName("", method), jsobj);
		// The far edges are the parsed lengths offset by the origin, e.g. originX 10 and a length
		// of 50 give right = 60.
		float right = ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), PdfNamedAction.TranslateName("", method), jsobj) + originX;
		float bottom = ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), PdfNamedAction.TranslateName("", method), jsobj) + originY;
		// Flips vertical coordinates against the box height: with height 100, top 20 becomes 80.
		if (calPolyBorder)
		{
			top = Difference(top, size.Height);
			bottom = Difference(bottom, size.Height);
		}
		// Takes the rounded branch when either radius key is present.
		if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)) || jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
		{
			radiusX = 0f;
			radiusY = 0f;
			if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				radiusX = ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), PdfNamedAction.TranslateName("", method), jsobj);
			}
			if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				radiusY = ParseLength(jsobj.Properties[PdfNamedAction.TranslateName("", method)].ToString(), PdfNamedAction.TranslateName("", method), jsobj);
			}
			// A missing radius copies the other, so one given radius yields equal corner radii on
			// both axes.
			if (!jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				radiusX = radiusY;
			}
			if (!jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				radiusY = radiusX;
			}
			// Each edge is shortened by the radius at both ends so it meets the arcs exactly. Each
			// GetCornerArcs call gets a 2rx by 2ry box at one corner and takes the arc at index 0,
			// 1, 2 or 3 for that corner.
			border.Add(new CoordinateArray(new float[] { left, top - radiusY, left, bottom + radiusY }));
			ArrayList rcpoints = ArcGeometry.GetCornerArcs(left, bottom, radiusX * 2f, radiusY * 2f);
			border.Add(new ArcSegment(CreateCurve((float[])rcpoints[0])));
			border.Add(new CoordinateArray(new float[] { left + radiusX, bottom, right - radiusX, bottom }));
			rcpoints = ArcGeometry.GetCornerArcs(right - radiusX * 2f, bottom, radiusX * 2f, radiusY * 2f);
			border.Add(new ArcSegment(CreateCurve((float[])rcpoints[1])));
			border.Add(new CoordinateArray(new float[] { right, bottom + radiusY, right, top - radiusY }));
			rcpoints = ArcGeometry.GetCornerArcs(right - radiusX * 2f, top - radiusY * 2f, radiusX * 2f, radiusY * 2f);
			border.Add(new ArcSegment(CreateCurve((float[])rcpoints[2])));
			border.Add(new CoordinateArray(new float[] { right - radiusX, top, left + radiusX, top }));
			rcpoints = ArcGeometry.GetCornerArcs(left, top - radiusY * 2f, radiusX * 2f, radiusY * 2f);
			border.Add(new ArcSegment(CreateCurve((float[])rcpoints[3])));
		}
		else
		{
			// Four straight edges, each ending where the next begins, with no arcs.
			border.Add(new CoordinateArray(new float[] { left, top, left, bottom }));
			border.Add(new CoordinateArray(new float[] { left, bottom, right, bottom }));
			border.Add(new CoordinateArray(new float[] { right, bottom, right, top }));
			border.Add(new CoordinateArray(new float[] { right, top, left, top }));
		}
		border.SetClosed(true);
		if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
		{
			this.ApplyPathEntry(jsobj, border, size);
		}
		return border;
	}
	/// <summary>
	/// Builds the border path, applies style, adds it to the stream, and only then sets the
	/// transform when either transform-related key is present.
	/// </summary>
	internal void RenderAppearance(ContentNode jsobj, ContentStream2 stream, SizeF size, bool calPolyBorder)
	{
		int method = 15;
		try
		{
			CurvePath fieldPath = BuildBorderPath(jsobj, size, calPolyBorder);
			var graphicsPath = new GraphicsPath2();
			graphicsPath.Add(fieldPath);
			this.ApplyStyle(graphicsPath, jsobj, size, stream);
			stream.Add(graphicsPath);
			if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)) || jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				graphicsPath.SetTransform(this.ResolveStyle(size, jsobj));
			}
		}
		catch (System.Exception)
		{
		}
	}
	internal void PrepareAnnotation(ContentNode jsobj)
	{
	}
	/// <summary>
	/// Returns heightBox minus height, used to mirror a y coordinate within the box.
	/// </summary>
	internal float Difference(float height, float heightBox)
	{
		var result = heightBox - height;
		return result;
	}
	/// <summary>
	/// Unlike RenderAppearance, adds the empty GraphicsPath2 to the stream first, fills it from
	/// BuildCurvePath, then applies transform, path entry and style in that order.
	/// </summary>
	internal void RenderBorder(ContentNode jsobj, ContentStream2 stream, SizeF size, bool iscalpolyborder)
	{
		int method = 11;
		try
		{
			var fieldPath = new GraphicsPath2();
			stream.Add(fieldPath);
			fieldPath.Add(this.BuildCurvePath(jsobj, iscalpolyborder, size));
			if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)) || jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				fieldPath.SetTransform(this.ResolveStyle(size, jsobj));
			}
			if (jsobj.Properties.ContainsKey(PdfNamedAction.TranslateName("", method)))
			{
				this.ApplyPathEntry(jsobj, fieldPath, size);
			}
			this.ApplyStyle(fieldPath, jsobj, size, stream);
		}
		catch (System.Exception)
		{
		}
	}
	/// <summary>
	/// viewBox holds x, y, width and height. One alignment value stretches on each axis
	/// independently; any other value scales uniformly to fit, and the alignment then places the
	/// leftover space.
	/// </summary>
	internal static Matrix3 CreateTransform(float[] viewBox, float width, float height, string alignment)
	{
		int method = 15;
		var matrix = new Matrix3();
		// A zero viewBox height or target height yields infinity or NaN rather than an exception.
		float viewRatio = viewBox[2] / viewBox[3];
		float targetRatio = width / height;
		if (alignment == PdfNamedAction.TranslateName("", method))
		{
			matrix.Scale(width / viewBox[2], height / viewBox[3]);
			matrix.Translate(-viewBox[0], -viewBox[1]);
			return matrix;
		}
		// The viewBox is relatively narrower than the target, so height sets the scale and the
		// horizontal slack is placed. With viewBox 0,0,50,100 and a 200 by 100 target, the scale
		// is 1 and the slack term is 50 - 200 = -150.
		if (viewRatio < targetRatio)
		{
			float scale = height / viewBox[3];
			matrix.Scale(scale, scale);
			string[] horizontalAlignments = new string[]
			{
				PdfNamedAction.TranslateName("", method),
				PdfNamedAction.TranslateName("", method),
				PdfNamedAction.TranslateName("", method),
				PdfNamedAction.TranslateName("", method),
				PdfNamedAction.TranslateName("", method),
				PdfNamedAction.TranslateName("", method)
			};
			// Indices 0 to 2 keep the start edge, 3 and above shift by half the slack (75 in the
			// example, centering), and an unknown or null alignment (-1) shifts by the full slack
			// (150).
			int index = alignment == null ? -1 : Array.IndexOf(horizontalAlignments, alignment);
			if (index >= 0 && index <= 2)
			{
				matrix.Translate(-viewBox[0], -viewBox[1]);
			}
			else if (index >= 3)
			{
				matrix.Translate(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height) / 2f, -viewBox[1]);
			}
			else
			{
				matrix.Translate(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height), -viewBox[1]);
			}
			return matrix;
		}
		// The viewBox is relatively wider or the same, so width sets the scale and the same three
		// cases place the vertical slack.
		float widthScale = width / viewBox[2];
		matrix.Scale(widthScale, widthScale);
		string[] verticalAlignments = new string[]
		{
			PdfNamedAction.TranslateName("", method),
			PdfNamedAction.TranslateName("", method),
			PdfNamedAction.TranslateName("", method),
			PdfNamedAction.TranslateName("", method),
			PdfNamedAction.TranslateName("", method),
			PdfNamedAction.TranslateName("", method)
		};
		int position = alignment == null ? -1 : Array.IndexOf(verticalAlignments, alignment);
		if (position >= 0 && position <= 2)
		{
			matrix.Translate(-viewBox[0], -viewBox[1]);
		}
		else if (position >= 3)
		{
			matrix.Translate(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width) / 2f);
		}
		else
		{
			matrix.Translate(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width));
		}
		return matrix;
	}
}
