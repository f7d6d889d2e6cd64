/*
 * Computes the rectangle covered by a line shape, including any heads at its two ends. Four corner
 * points built from aosf(), aosg() and the aosi() rectangle are collected first. If IsVisible is
 * true, the box around those corners is returned. Otherwise each head is sized from Scale() and
 * placed by aora along the direction (aosb, aosd). Its points from ComputeLineEndpoints and any
 * cap points join the same list, which ToPointArray and GetBoundingRectangle turn into the result.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial struct CapRenderer
{
	internal static RectangleF GetBounds(ShapeStyle5 shape)
	{
		ShapeStyle2 style = shape.aosk();
		// Nothing is ever removed from this list, so the four corners always stay inside the
		// result.
		ArrayList points = new ArrayList();
		points.Add(new PointF(shape.aosf(), shape.aosg()));
		points.Add(new PointF(shape.aosf(), shape.aosi().Bottom));
		points.Add(new PointF(shape.aosi().Right, shape.aosg()));
		points.Add(new PointF(shape.aosi().Right, shape.aosi().Bottom));
		// A true IsVisible returns early, so no head geometry is computed.
		if (style.IsVisible)
		{
			return GetBoundingRectangle(ToPointArray(points));
		}

		// Every head size is a multiple of this value; for example, a Scale() of 2 with Wide gives
		// a start width of 12.
		float lineWidth = (float)style.Scale();
		float startLength = 0f;
		float startWidth = 0f;
		// Any Style value other than Narrow, Medium or Wide leaves the width at 0.
		switch (style.Style())
		{
			case ArrowStyle2.Narrow:
				startWidth = 3f * lineWidth;
				break;
			case ArrowStyle2.Medium:
				startWidth = 4f * lineWidth;
				break;
			case ArrowStyle2.Wide:
				startWidth = 6f * lineWidth;
				break;
		}
		switch (style.Border())
		{
			// The start head treats Short as 3 widths, the same as the end head.
			case AlignmentMode.Short:
				startLength = 3f * lineWidth;
				break;
			case AlignmentMode.Medium:
				startLength = 4f * lineWidth;
				break;
			case AlignmentMode.Long:
				startLength = 6f * lineWidth;
				break;
		}
		// An Open head grows by two line widths in both length and width; with width 2, a
		// Medium/Medium head goes from 8 by 8 to 12 by 12.
		if (style.Fill() == StateKind.Open)
		{
			startLength += 2f * lineWidth;
			startWidth += 2f * lineWidth;
		}

		// Diagonal of the direction vector; a zero-length line uses 1 so the offsets below come
		// out as zero.
		double length = Math.Sqrt(Math.Pow((double)shape.aosb(), 2.0) + Math.Pow((double)shape.aosd(), 2.0));
		if (length == 0.0)
		{
			length = 1.0;
		}
		// Only Triangle, Stealth and Open pull the inner point back along the direction; with
		// direction (3, 4), length 5 and width 12, the offset is (7.2, 9.6).
		double offsetX = 0.0;
		double offsetY = 0.0;
		switch (style.Fill())
		{
			case StateKind.Triangle:
			case StateKind.Stealth:
			case StateKind.Open:
				offsetX = shape.aosb() * startWidth / length;
				offsetY = shape.aosd() * startWidth / length;
				break;
		}
		// An aora of 1 or 2 anchors X at aosf() and steps forward; other values anchor it at Right
		// and step back. Y uses aosg() for 1 and 4 and Bottom otherwise.
		double innerX = (shape.aora == 1 || shape.aora == 2) ? shape.aosf() + offsetX : shape.aosi().Right - offsetX;
		double innerY = (shape.aora == 1 || shape.aora == 4) ? shape.aosg() + offsetY : shape.aosi().Bottom - offsetY;

		double x1;
		double y1;
		double x2;
		double y2;
		// aora picks which diagonal of aosi() runs from (x1, y1) to (x2, y2); values other than 2,
		// 3 or 4 fall to the default, like 1.
		switch (shape.aora)
		{
			case 2:
				x1 = shape.aosi().X;
				y1 = shape.aosi().Bottom;
				x2 = shape.aosi().Right;
				y2 = shape.aosi().Y;
				break;
			case 3:
				x1 = shape.aosi().Right;
				y1 = shape.aosi().Bottom;
				x2 = shape.aosi().X;
				y2 = shape.aosi().Y;
				break;
			case 4:
				x1 = shape.aosi().Right;
				y1 = shape.aosi().Y;
				x2 = shape.aosi().X;
				y2 = shape.aosi().Bottom;
				break;
			default:
				x1 = shape.aosi().X;
				y1 = shape.aosi().Y;
				x2 = shape.aosi().Right;
				y2 = shape.aosi().Bottom;
				break;
		}
		PointF[] startPoints;
		// With no head, the inner point is the start point itself and the line width stands in as
		// the length.
		if (style.Fill() == StateKind.None)
		{
			startPoints = ComputeLineEndpoints(x1, y1, x1, y1, (double)lineWidth, x2, y2);
		}
		else
		{
			startPoints = ComputeLineEndpoints(x1, y1, innerX, innerY, startLength, x2, y2);
		}
		points.AddRange(startPoints);

		StateKind startKind = style.Fill();
		// Diamond and Oval caps reach half the head width outward past the anchor, so the box
		// covers their far side.
		if (startKind == StateKind.Diamond || startKind == StateKind.Oval)
		{
			double half = startWidth / 2f;
			offsetX = shape.aosb() * half / length;
			offsetY = shape.aosd() * half / length;
			double capX = (shape.aora == 1 || shape.aora == 2) ? shape.aosf() - offsetX : shape.aosi().Right + offsetX;
			double capY = (shape.aora == 1 || shape.aora == 4) ? shape.aosg() - offsetY : shape.aosi().Bottom + offsetY;
			points.Add(new PointF((float)capX, (float)capY));
		}

		// The end head repeats the start logic, using Shadow for width, Frame for length and
		// Highlight for kind.
		float endLength = 0f;
		float endWidth = 0f;
		switch (style.Shadow())
		{
			case ArrowStyle2.Narrow:
				endWidth = 3f * lineWidth;
				break;
			case ArrowStyle2.Medium:
				endWidth = 4f * lineWidth;
				break;
			case ArrowStyle2.Wide:
				endWidth = 6f * lineWidth;
				break;
		}
		switch (style.Frame())
		{
			case AlignmentMode.Short:
				endLength = 3f * lineWidth;
				break;
			case AlignmentMode.Medium:
				endLength = 4f * lineWidth;
				break;
			case AlignmentMode.Long:
				endLength = 6f * lineWidth;
				break;
		}
		if (style.Highlight() == StateKind.Open)
		{
			endLength += 2f * lineWidth;
			endWidth += 2f * lineWidth;
		}

		double endOffsetX = 0.0;
		double endOffsetY = 0.0;
		switch (style.Highlight())
		{
			case StateKind.Triangle:
			case StateKind.Stealth:
			case StateKind.Open:
				endOffsetX = shape.aosb() * endWidth / length;
				endOffsetY = shape.aosd() * endWidth / length;
				break;
		}
		// The end anchor uses mirrored aora groups: X sits at aosf() for 3 and 4, and Y sits at
		// aosg() for 3 and 2.
		double endInnerX = (shape.aora == 3 || shape.aora == 4) ? shape.aosf() + endOffsetX : shape.aosi().Right - endOffsetX;
		double endInnerY = (shape.aora == 3 || shape.aora == 2) ? shape.aosg() + endOffsetY : shape.aosi().Bottom - endOffsetY;

		double endX1;
		double endY1;
		double endX2;
		double endY2;
		switch (shape.aora)
		{
			case 1:
				endX1 = shape.aosi().Right;
				endY1 = shape.aosi().Bottom;
				endX2 = shape.aosf();
				endY2 = shape.aosg();
				break;
			case 2:
				endX1 = shape.aosi().Right;
				endY1 = shape.aosg();
				endX2 = shape.aosf();
				endY2 = shape.aosi().Bottom;
				break;
			case 4:
				endX1 = shape.aosf();
				endY1 = shape.aosi().Bottom;
				endX2 = shape.aosi().Right;
				endY2 = shape.aosg();
				break;
			default:
				endX1 = shape.aosf();
				endY1 = shape.aosg();
				endX2 = shape.aosi().Right;
				endY2 = shape.aosi().Bottom;
				break;
		}
		PointF[] endPoints;
		if (style.Highlight() == StateKind.None)
		{
			endPoints = ComputeLineEndpoints(endX1, endY1, endX1, endY1, (double)lineWidth, endX2, endY2);
		}
		else
		{
			endPoints = ComputeLineEndpoints(endX1, endY1, endInnerX, endInnerY, endLength, endX2, endY2);
		}
		points.AddRange(endPoints);

		StateKind endKind = style.Highlight();
		if (endKind == StateKind.Diamond || endKind == StateKind.Oval)
		{
			double half = endWidth / 2f;
			endOffsetX = shape.aosb() * half / length;
			endOffsetY = shape.aosd() * half / length;
			double capX = (shape.aora == 3 || shape.aora == 4) ? shape.aosf() - endOffsetX : shape.aosi().Right + endOffsetX;
			double capY = (shape.aora == 3 || shape.aora == 2) ? shape.aosg() - endOffsetY : shape.aosi().Bottom + endOffsetY;
			points.Add(new PointF((float)capX, (float)capY));
			// An Oval end adds four more points around (endX1, endY1): half the width to the left
			// and right, and half the length above and below.
			if (endKind == StateKind.Oval)
			{
				points.Add(new PointF((float)(endX1 - endWidth / 2f), (float)endY1));
				points.Add(new PointF((float)(endX1 + endWidth / 2f), (float)endY1));
				points.Add(new PointF((float)endX1, (float)(endY1 - endLength / 2f)));
				points.Add(new PointF((float)endX1, (float)(endY1 + endLength / 2f)));
			}
		}

		return GetBoundingRectangle(ToPointArray(points));
	}
}
