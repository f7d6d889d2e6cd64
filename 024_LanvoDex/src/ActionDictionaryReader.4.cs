/*
 * Converts parsed drawing nodes, whose settings are held in their attribute dictionaries, into
 * chart path elements that are added to a LayoutNode, and builds the matrix that fits a viewBox
 * into a target size. PaintBorderGroup and PaintBorderShape each wrap geometry in a ChartPath,
 * style it and add it to the layout. The geometry is either a rounded or plain rectangle from
 * CreateBorderPath or the result of BuildPathGeometry. PaintStateAppearance instead looks up other
 * nodes in NamedElements by an attribute value and hands them to ProcessNode and ProcessChildren.
 * The three Paint methods catch and drop every exception, so a bad node leaves whatever was
 * already added to the layout in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Spire.License;

internal partial class ActionDictionaryReader
{
	/// <summary>
	/// Runs two lookups driven by the same attribute. First, the attribute text with the key string
	/// removed is used as a NamedElements key, and a match is passed to ProcessNode. Second, the
	/// raw text is normalised by NormalizeFontKey and the entry stored there must be a
	/// DictionaryEntry whose Value is a PdfDictionary3. A missing entry or wrong type throws and
	/// ends the method silently.
	/// </summary>
	internal void PaintStateAppearance(PdfDictionary3 node, LayoutNode layout, System.Drawing.SizeF size, bool state)
	{
		string name;
		PdfDictionary3 target;
		string key;
		System.Collections.DictionaryEntry entry;
		try
		{
			// Starts as an empty string so that a node without the attribute still gives a defined
			// NamedElements lookup key.
			name = "";
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 4)))
			{
				name = node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 4)].ToString().Replace(LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 4), "");
			}
			if (NamedElements.ContainsKey(name))
			{
				target = (PdfDictionary3)NamedElements[name];
				this.ProcessNode(target, layout, size, false, true);
			}
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 4)))
			{
				key = this.NormalizeFontKey(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 4)].ToString());
				entry = (System.Collections.DictionaryEntry)NamedElements[key];
				ProcessChildren((PdfDictionary3)entry.Value, layout, size);
			}
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// Needs at least eight floats in the order start, first control, second control, end, with x
	/// before y in each pair. A shorter array throws IndexOutOfRangeException.
	/// </summary>
	private BezierCurve2 CreateBezierPath(float[] points)
	{
		BezierCurve2 curve = default(BezierCurve2);
		curve.SetStartPoint(new System.Drawing.PointF(points[0], points[1]));
		curve.SetFirstControlPoint(new System.Drawing.PointF(points[2], points[3]));
		curve.SetSecondControlPoint(new System.Drawing.PointF(points[4], points[5]));
		curve.SetEndPoint(new System.Drawing.PointF(points[6], points[7]));
		return curve;
	}

	/// <summary>
	/// Returns an empty figure unless the required attributes exist. Otherwise it returns a closed
	/// four-sided outline, with optional rounded corners, going left edge, bottom, right edge, top.
	/// </summary>
	private PathFigure2 CreateBorderPath(PdfDictionary3 node, System.Drawing.SizeF size, bool flipY)
	{
		float left = default(float), top = default(float), right = default(float), bottom = default(float), radiusX = default(float), radiusY = default(float);
		float offsetX, offsetY;
		PathFigure2 figure = new PathFigure2();
		// Must run before any attribute is read, because every lookup below reads node.Attributes.
		node.PrepareAttributes();
		if (!node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13))
			|| !node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13))
			|| !node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13))
			|| !node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
		{
			return figure;
		}
		left = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13), node);
		top = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13), node);
		if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
		{
			this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), "", node);
		}
		if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
		{
			this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), "", node);
		}
		// The offsets are added to the parsed extents, so right and bottom are absolute
		// coordinates. For example, an offsetX of 10 and a parsed value of 50 give right = 60.
		offsetX = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13), node);
		offsetY = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13), node);
		right = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13), node) + offsetX;
		bottom = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13), node) + offsetY;
		// Mirrors y within the target height through GetDifference. With a height of 200, a top of
		// 30 becomes 170.
		if (flipY)
		{
			top = this.GetDifference(top, size.Height);
			bottom = this.GetDifference(bottom, size.Height);
		}
		// Rounded corners are used when either radius attribute is present. A radius that is
		// absent copies the other one, so giving only one value produces circular corners.
		if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13))
			|| node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
		{
			radiusX = 0f;
			radiusY = 0f;
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
			{
				radiusX = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13), node);
			}
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
			{
				radiusY = this.ParseLength(node.Attributes[LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)].ToString(), LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13), node);
			}
			if (!node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
			{
				radiusX = radiusY;
			}
			if (!node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
			{
				radiusY = radiusX;
			}
			// Straight edges stop one radius short of each corner so the Bezier quadrants can join
			// them. With left 0, right 100 and radiusX 10, the bottom edge runs from x = 10 to x =
			// 90.
			figure.Add(new PathElement(new float[] { left, top - radiusY, left, bottom + radiusY }));
			// Each call builds an ellipse box two radii wide and tall in one corner. Only the
			// quadrant for that corner (index 0 to 3) is taken from the returned list.
			System.Collections.ArrayList arcs = ArrayUtil.GetEllipseQuadrants(left, bottom, radiusX * 2f, radiusY * 2f);

			figure.Add(new BezierCommand(this.CreateBezierPath((float[])arcs[0])));
			figure.Add(new PathElement(new float[] {left + radiusX, bottom, right - radiusX, bottom }));
			arcs = ArrayUtil.GetEllipseQuadrants(right - radiusX * 2, bottom, radiusX * 2, radiusY * 2);

			figure.Add(new BezierCommand(this.CreateBezierPath((float[])arcs[1])));
			figure.Add(new PathElement(new float[] { right, bottom + radiusY, right, top - radiusY }));
			arcs = ArrayUtil.GetEllipseQuadrants(right - radiusX * 2, top - radiusY * 2, radiusX * 2, radiusY * 2);
			figure.Add(new BezierCommand(this.CreateBezierPath((float[])arcs[2])));
			figure.Add(new PathElement(new float[] {right - radiusX, top, left + radiusX, top }));
			arcs = ArrayUtil.GetEllipseQuadrants(left, top - radiusY * 2, radiusX * 2, radiusY * 2);
			figure.Add(new BezierCommand(this.CreateBezierPath((float[])arcs[3])));
		}
		else
		{
			// Without radii the outline is four plain segments that meet exactly at the corners.
			figure.Add(new PathElement(new float[] { left, top, left, bottom }));
			figure.Add(new PathElement(new float[] { left, bottom, right, bottom }));
			figure.Add(new PathElement(new float[] { right, bottom, right, top }));
			figure.Add(new PathElement(new float[] { right, top, left, top }));
		}

		// Closing joins the last segment back to the first point, so fills and strokes treat the
		// outline as one shape.
		figure.SetClosed(true);
		if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)82 + "" + (char)68, 13)))
		{
			this.AppendElement(node, (ChartElement)figure, size);
		}
		return figure;
	}

	/// <summary>
	/// Styles the path before it is added to the layout, and applies the box after that, only when
	/// the attribute is present.
	/// </summary>
	internal void PaintBorderGroup(PdfDictionary3 node, LayoutNode layout, System.Drawing.SizeF size, bool flipY)
	{
		PathFigure2 figure;
		ChartPath path;
		try
		{
			figure = CreateBorderPath(node, size, flipY);
			path = new ChartPath();
			path.Add((ChartElement)figure);
			this.ApplyStyle(path, node, size, layout);
			layout.Add((ChartElement)path);
			// Both operands test the same key, so the box is applied exactly when that single
			// attribute exists.
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 3))
				|| node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 3)))
			{
				path.ApplyBox(this.BuildBox(size, node));
			}
		}
		catch (System.Exception)
		{
		}
	}

	internal void ClearAppearance(PdfDictionary3 node)
	{
	}

	/// <summary>
	/// Flips a coordinate within a span. For example, GetDifference(30, 200) returns 170.
	/// </summary>
	internal float GetDifference(float value, float total)
	{
		return total - value;
	}

	/// <summary>
	/// Unlike PaintBorderGroup, this adds the empty path to the layout first and fills it with
	/// BuildPathGeometry. It applies style last, after the box and the optional AppendElement.
	/// </summary>
	internal void PaintBorderShape(PdfDictionary3 node, LayoutNode layout, System.Drawing.SizeF size, bool flipY)
	{
		ChartPath path;
		try
		{
			path = new ChartPath();
			layout.Add((ChartElement)path);
			path.Add((ChartElement)this.BuildPathGeometry(node, flipY, size));
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 3))
				|| node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 3)))
			{
				path.ApplyBox(this.BuildBox(size, node));
			}
			if (node.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString((char)77 + "" + (char)78 + (char)71, 3)))
			{
				this.AppendElement(node, (ChartElement)path, size);
			}
			this.ApplyStyle(path, node, size, layout);
		}
		catch (System.Exception)
		{
		}
	}

	/// <summary>
	/// viewBox is read as [x, y, width, height]. If align matches the first decoded value, x and y
	/// are scaled separately to fill width by height exactly. Otherwise one uniform scale keeps the
	/// aspect ratio: height is fitted when the view is relatively narrower than the target, and
	/// width is fitted when it is not. A zero viewBox height or target height gives an infinite or
	/// NaN ratio rather than an exception.
	/// </summary>
	internal static TransformMatrix CreateRotationMatrix(float[] viewBox, float width, float height, string align)
	{
		TransformMatrix matrix = new TransformMatrix();
		float viewRatio = viewBox[2] / viewBox[3];
		float targetRatio = width / height;

		if (align == LanvoDex.Actions.PdfNamedAction.DecodeString("", 8))
		{
			matrix.Scale(width / viewBox[2], height / viewBox[3]);
			matrix.Translate(-viewBox[0], -viewBox[1]);
		}
		else if (viewRatio < targetRatio)
		{
			float scale = height / viewBox[3];
			matrix.Scale(scale, scale);
			if (align != null)
			{
				// The index table is static and built on first use. Later calls reuse it, and the
				// other branch keeps a separate table with the same six keys.
				if (LookupTables.StringIndexTableAurq == null)
				{
					System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(6);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)84 + "" + (char)79 + (char)80 + (char)76 + (char)69 + (char)70 + (char)84, 8), 0);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)84 + "" + (char)79 + (char)80 + (char)82 + (char)73 + (char)71 + (char)72 + (char)84, 8), 1);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)66 + "" + (char)79 + (char)84 + (char)84 + (char)79 + (char)77 + (char)76 + (char)69 + (char)70 + (char)84, 8), 2);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)66 + "" + (char)79 + (char)84 + (char)84 + (char)79 + (char)77 + (char)82 + (char)73 + (char)71 + (char)72 + (char)84, 8), 3);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)66 + "" + (char)79 + (char)84 + (char)84 + (char)79 + (char)77 + (char)70 + (char)73 + (char)84, 8), 4);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)66 + "" + (char)79 + (char)84 + (char)84 + (char)79 + (char)77 + (char)76 + (char)69 + (char)84 + (char)84 + (char)69 + (char)82 + (char)72 + (char)65 + (char)76 + (char)70 + (char)45 + (char)80 + (char)65 + (char)71 + (char)69 + (char)45 + (char)82 + (char)73 + (char)71 + (char)72 + (char)84, 8), 5);
					LookupTables.StringIndexTableAurq = table;
				}
				int index;
				if (LookupTables.StringIndexTableAurq.TryGetValue(align, out index))
				{
					switch (index)
					{
						// Indices 0 to 2 leave the content at the start of the spare space.
						// Indices 3 to 5 centre it by shifting half the leftover width, measured
						// in viewBox units.
						case 0:
						case 1:
						case 2:
							matrix.Translate(-viewBox[0], -viewBox[1]);
							return matrix;
						case 3:
						case 4:
						case 5:
							// For example, with viewBox [0,0,100,50] and a 400 by 100 target, the
							// scale is 2 and the leftover is 100 - 400*50/100 = -100. The x shift
							// is therefore +50 viewBox units.
							matrix.Translate(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height) / 2f, -viewBox[1]);
							return matrix;
					}
				}
			}
			// A null align or an unknown one shifts by the whole leftover. In the example above
			// that is +100 units, which puts the content at the far end.
			matrix.Translate(-viewBox[0] - (viewBox[2] - width * viewBox[3] / height), -viewBox[1]);
		}
		else
		{
			// The width-fitting branch mirrors the one above, with the spare space and the shift
			// on the y axis instead.
			float scale = width / viewBox[2];
			matrix.Scale(scale, scale);
			if (align != null)
			{
				if (LookupTables.AlignmentIndexTable == null)
				{
					System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(6);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)84 + "" + (char)79 + (char)80 + (char)76 + (char)69 + (char)70 + (char)84, 8), 0);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)84 + "" + (char)79 + (char)80 + (char)82 + (char)73 + (char)71 + (char)72 + (char)84, 8), 1);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)66 + "" + (char)79 + (char)84 + (char)84 + (char)79 + (char)77 + (char)76 + (char)69 + (char)70 + (char)84, 8), 2);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)66 + "" + (char)79 + (char)84 + (char)84 + (char)79 + (char)77 + (char)82 + (char)73 + (char)71 + (char)72 + (char)84, 8), 3);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)66 + "" + (char)79 + (char)84 + (char)84 + (char)79 + (char)77 + (char)70 + (char)73 + (char)84, 8), 4);
					table.Add(LanvoDex.Actions.PdfNamedAction.DecodeString((char)66 + "" + (char)79 + (char)84 + (char)84 + (char)79 + (char)77 + (char)76 + (char)69 + (char)84 + (char)84 + (char)69 + (char)82 + (char)72 + (char)65 + (char)76 + (char)70 + (char)45 + (char)80 + (char)65 + (char)71 + (char)69 + (char)45 + (char)82 + (char)73 + (char)71 + (char)72 + (char)84, 8), 5);
					LookupTables.AlignmentIndexTable = table;
				}
				int index;
				if (LookupTables.AlignmentIndexTable.TryGetValue(align, out index))
				{
					switch (index)
					{
						case 0:
						case 1:
						case 2:
							matrix.Translate(-viewBox[0], -viewBox[1]);
							return matrix;
						case 3:
						case 4:
						case 5:
							matrix.Translate(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width) / 2f);
							return matrix;
					}
				}
			}
			matrix.Translate(-viewBox[0], -viewBox[1] - (viewBox[3] - height * viewBox[2] / width));
		}
		return matrix;
	}
}
