/*
 * Paints one 3D bar segment as a shaded cuboid: eight corner points are built from a start and an
 * end value, then up to three four-sided faces are filled using the shape's tile style and
 * outlined with a dashed pen. Corners 0–3 form the lower ring and corners 4–7 sit directly above
 * them, raised by a height equal to width times the scale for that edge. The first loop pass
 * places the start-value edge (corners 0 and 3), and the second pass places the end-value edge
 * (corners 1 and 2). The sign of valueDelta decides which faces are painted.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartRenderer
{
	private static void PaintCuboidFaces(Canvas canvas, ShapeElement shape, ChartView view, float position, float width, float depth, float startValue, float valueDelta, float endScale, float startScale)
	{
		TileStyle fill = shape.PageSetup();
		PointF[] points = new PointF[8];
		float baseline = view.GetGridStyle().CenterX();
		float value = startValue;
		// An offset of 3 on the first pass stores the paired corner at index 3; switching it to 1
		// puts the second pass's pair at index 2, so the ring runs 0, 1, 2, 3.
		int offset = 3;
		float scaledDepth = depth * startScale;
		float height = width * startScale;
		// Centres the narrowed bar on position. For example, position 100, width 10 and startScale
		// 0.5 give left 97.5 and height 5.
		float left = position - width * (1f - startScale) / 2f;
		for (int index = 0; index < 2; index++)
		{
			float extent;
			// Above the baseline, vertex kinds 1 and 2 are used, with extent equal to twice the
			// distance (baseline 4, value 7 gives 6); otherwise kinds 0 and 3 are used.
			if (value > baseline)
			{
				extent = 2f * (value - baseline);
				points[index] = LabelLayout.GetVertexPoint(view, left, extent, scaledDepth, 1);
				points[index + 4].X = points[index].X;
				points[index + 4].Y = points[index].Y - height;
				points[index + offset] = LabelLayout.GetVertexPoint(view, left, extent, scaledDepth, 2);
				points[index + offset + 4].X = points[index + offset].X;
				points[index + offset + 4].Y = points[index + offset].Y - height;
			}
			else
			{
				extent = 2f * (baseline - value);
				points[index] = LabelLayout.GetVertexPoint(view, left, extent, scaledDepth, 0);
				points[index + 4].X = points[index].X;
				points[index + 4].Y = points[index].Y - height;
				points[index + offset] = LabelLayout.GetVertexPoint(view, left, extent, scaledDepth, 3);
				points[index + offset + 4].X = points[index + offset].X;
				points[index + offset + 4].Y = points[index + offset].Y - height;
			}
			// These updates set up the second pass at startValue plus valueDelta, using endScale
			// in place of startScale.
			offset = 1;
			value += valueDelta;
			left = position - width * (1f - endScale) / 2f;
			scaledDepth = depth * endScale;
			height = width * endScale;
		}
		using (Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
		{
			// When the delta is zero, both edges share one value, so the front and top faces are
			// skipped and only the start-edge side is painted.
			if (valueDelta != 0f)
			{
				GraphicsPath frontPath = new GraphicsPath();
				frontPath.AddPolygon(new PointF[4]
				{
					points[0],
					points[1],
					points[5],
					points[4]
				});
				using (System.Drawing.Brush frontBrush = BrushFactory3.CreateBrush(fill, GraphicsUtilities.GetPathBounds(frontPath)))
				{
					canvas.FillPath(frontBrush, frontPath);
				}
				GraphicsPath topPath = new GraphicsPath();
				topPath.AddPolygon(new PointF[4]
				{
					points[4],
					points[5],
					points[6],
					points[7]
				});
				// The top and side faces pass an extra factor to CreateBrush (0.6666667, 0.5 or
				// 0), while the front face uses the call without one.
				using (System.Drawing.Brush topBrush = BrushFactory3.CreateBrush(fill, GraphicsUtilities.GetPathBounds(topPath), 0.6666667f))
				{
					canvas.FillPath(topBrush, topPath);
				}
				// Both outlines are drawn after both fills, so the top fill cannot cover the front
				// face's edge.
				canvas.DrawPath(pen, frontPath);
				canvas.DrawPath(pen, topPath);
			}
			// A rising segment shows the face at its end edge (corners 1 and 2), and a falling one
			// shows the face at its start edge (corners 0 and 3).
			if (valueDelta > 0f)
			{
				GraphicsPath sidePath = new GraphicsPath();
				sidePath.AddPolygon(new PointF[4]
				{
					points[1],
					points[2],
					points[6],
					points[5]
				});
				using (System.Drawing.Brush sideBrush = BrushFactory3.CreateBrush(fill, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
				{
					canvas.FillPath(sideBrush, sidePath);
				}
				canvas.DrawPath(pen, sidePath);
			}
			else if (valueDelta < 0f)
			{
				GraphicsPath sidePath = new GraphicsPath();
				sidePath.AddPolygon(new PointF[4]
				{
					points[0],
					points[3],
					points[7],
					points[4]
				});
				using (System.Drawing.Brush sideBrush = BrushFactory3.CreateBrush(fill, GraphicsUtilities.GetPathBounds(sidePath), 0f))
				{
					canvas.FillPath(sideBrush, sidePath);
				}
				canvas.DrawPath(pen, sidePath);
			}
			else
			{
				GraphicsPath sidePath = new GraphicsPath();
				sidePath.AddPolygon(new PointF[4]
				{
					points[0],
					points[3],
					points[7],
					points[4]
				});
				using (System.Drawing.Brush sideBrush = BrushFactory3.CreateBrush(fill, GraphicsUtilities.GetPathBounds(sidePath), 0.5f))
				{
					canvas.FillPath(sideBrush, sidePath);
				}
				canvas.DrawPath(pen, sidePath);
			}
		}
	}
}
