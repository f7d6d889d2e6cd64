/*
 * Rasterizes a diagram onto a new Canvas2. Render sizes the canvas from diagram values scaled by
 * the canvas factor over the diagram's unit count. It then optionally snaps outline coordinates to
 * control points and connectors, aligns every node collection in uju() to whole pixels, and
 * optionally walks the outline to draw lines and cubic curves. Drawing keeps a running pen
 * position and samples each segment at steps taken from AppSettings. Each sample goes to a plotter
 * that maps it to a pixel and sets that pixel only when its position inside the pixel and its
 * travel direction fall inside a fixed window. Snapping and alignment change the shared geometry
 * and nodes in place, so they run before drawing.
 */
using System;

internal class DiagramRenderer
{
	/// <summary>
	/// The diagram supplies the unit count ujs(), the outline ujk() and the node collections uju();
	/// snapping and alignment write back into its objects.
	/// </summary>
	private Diagram diagram;

	private int resolution;

	private double zoom;

	public DiagramRenderer(Diagram diagram, int resolution, double zoom)
	{
		this.diagram = diagram;
		this.resolution = resolution;
		this.zoom = zoom;
	}

	public Canvas2 Render()
	{
		Canvas2 canvas = new Canvas2(resolution, zoom);
		// num is the diagram's unit count and num2 the canvas factor; every conversion in this
		// class multiplies by the second and divides by the first.
		int num = diagram.ujs();
		double num2 = canvas.aevd();
		// The first two values are floored like the traced samples. The third is the diagram value
		// scaled by the canvas factor, then divided in integer arithmetic by the unit count, so
		// fractions truncate toward zero; e.g. 1000 * 1.5 / 7 gives 1500 / 7 = 214.
		canvas.aevg((int)Math.Floor((double)diagram.ujn() * num2 / (double)num));
		canvas.aevd((int)Math.Floor((double)diagram.ujo() * num2 / (double)num));
		canvas.aevc((int)((double)diagram.ujp() * num2) / num);
		// Snapping runs before alignment and drawing, so DrawOutline reads the snapped coordinates
		// from the ujk().ugv() items.
		if (AppSettings.iyn().iyr())
		{
			SnapRules(diagram.ujk().ugv());
		}
		if (diagram.uju().Count > 0)
		{
			foreach (NodeCollection nodes in diagram.uju())
			{
				AlignNodes(nodes, canvas);
			}
		}
		if (AppSettings.iyn().iyx())
		{
			DrawOutline(diagram.ujk(), canvas, num, num2);
		}
		return canvas;
	}

	/// <summary>
	/// Uses the factor zoom * resolution / 72 and truncates toward zero. For example, zoom 2,
	/// resolution 144 and 1000 units give factor 4, so 300 becomes 1.2 and returns 1.0. It reads
	/// only the fields, not the canvas.
	/// </summary>
	public double ScaleLength(double length)
	{
		double num = zoom * (double)resolution / 72.0;
		return (int)(length * num / (double)diagram.ujs());
	}

	/// <summary>
	/// The pen starts at (0, 0) and each drawn item starts where the previous one ended; a Vector2
	/// only moves the pen. An item of any other type ends the walk, so later items are not drawn.
	/// </summary>
	private void DrawOutline(Outline2 outline, Canvas2 canvas, int units, double scale)
	{
		double x = 0.0;
		double y = 0.0;
		foreach (Geometry item in outline.ugv())
		{
			if (item is Vector2)
			{
				Vector2 vector = (Vector2)item;
				x = vector.X();
				y = vector.Y();
				continue;
			}
			if (item is ComponentGlyph)
			{
				ComponentGlyph glyph = (ComponentGlyph)item;
				// The glyph's six values are passed as first control point, second control point
				// and end point, in this argument order.
				DrawCubicCurve(canvas, scale, units, x, y, glyph.uhd(), glyph.uhf(), glyph.uhh(), glyph.uhe(), glyph.uhj(), glyph.uhk());
				x = glyph.uhj();
				y = glyph.uhk();
				continue;
			}
			if (item is CompositeMarker)
			{
				CompositeMarker marker = (CompositeMarker)item;
				DrawLine(canvas, scale, units, x, y, marker.uho(), marker.uhq());
				x = marker.uho();
				y = marker.uhq();
				continue;
			}
			if (item is LineSegment)
			{
				LineSegment segment = (LineSegment)item;
				DrawLine(canvas, scale, units, x, y, segment.asys(), segment.asyu());
				x = segment.asys();
				y = segment.asyu();
				continue;
			}
			return;
		}
	}

	/// <summary>
	/// Samples the line at steps of iyo() along its longer axis, signed toward the end, so the end
	/// point is sampled only when a whole number of steps reaches it. The first two samples are
	/// never plotted; from the third on, each sample's direction flags compare it with the sample
	/// before. For example, (0, 0) to (10, 4) with step 1 samples y = 0.4 x and starts plotting at
	/// (2, 0.8).
	/// </summary>
	private void DrawLine(Canvas2 canvas, double scale, int units, double startX, double startY, double endX, double endY)
	{
		double prevX = 0.0;
		double prevY = 0.0;
		int count = 0;
		// A vertical line, or one that changes more along y, steps along y instead, so a steep
		// line gets as many samples as its height needs.
		if (startX != endX && Math.Abs(endX - startX) >= Math.Abs(endY - startY))
		{
			for (double num = startX; (endX > startX) ? (num <= endX) : (num >= endX); num += (endX > startX) ? AppSettings.iyn().iyo() : (0.0 - AppSettings.iyn().iyo()))
			{
				double num2 = (endY - startY) * ((num - startX) / (endX - startX)) + startY;
				if (count > 1)
				{
					PlotLinePoint(canvas, scale, units, num, num2, num > prevX, num2 > prevY);
				}
				prevX = num;
				prevY = num2;
				count++;
			}
		}
		else
		{
			for (double num3 = startY; (endY > startY) ? (num3 <= endY) : (num3 >= endY); num3 += (endY > startY) ? AppSettings.iyn().iyo() : (0.0 - AppSettings.iyn().iyo()))
			{
				// In this branch startX != endX means the y change is larger than the x change, so
				// endY - startY is never zero where it is divided by.
				double lineX = (startX != endX) ? (endX - startX) * ((num3 - startY) / (endY - startY)) + startX : startX;
				if (count > 1)
				{
					PlotLinePoint(canvas, scale, units, lineX, num3, lineX > prevX, num3 > prevY);
				}
				prevX = lineX;
				prevY = num3;
				count++;
			}
		}
	}

	public void DrawCubicCurve(Canvas2 canvas, double scale, int units, double startX, double startY, double control1X, double control1Y, double control2X, double control2Y, double endX, double endY)
	{
		double a = startX;
		double b = startY;
		double num = 0.0;
		double num2 = 0.0;
		// These are the power-basis coefficients of the Bezier: c = 3(P1 - P0), b = 3(P2 - P1) -
		// c, a = P3 - P0 - c - b, so the point is a t^3 + b t^2 + c t + P0.
		double num3 = 3.0 * (control1X - a);
		double num4 = 3.0 * (control1Y - b);
		double num5 = 3.0 * (control2X - control1X) - num3;
		double num6 = 3.0 * (control2Y - control1Y) - num4;
		double num7 = endX - a - num3 - num5;
		double num8 = endY - b - num4 - num6;
		int num9 = (int)AppSettings.iyn().iyq();
		// The t values are spaced so that iyq() samples run from 0 to 1 inclusive; for example, 5
		// samples use t = 0, 0.25, 0.5, 0.75 and 1. Every sample is plotted, and the first one's
		// direction flags compare it with (0, 0).
		double num10 = 1.0 / ((double)num9 - 1.0);
		for (int i = 0; i < num9; i++)
		{
			double num11 = (double)i * num10;
			a = num7 * Math.Pow(num11, 3.0) + num5 * Math.Pow(num11, 2.0) + num3 * num11 + startX;
			b = num8 * Math.Pow(num11, 3.0) + num6 * Math.Pow(num11, 2.0) + num4 * num11 + startY;
			PlotCurvePoint(canvas, scale, units, a, b, a > num, b > num2);
			num = a;
			num2 = b;
		}
	}

	/// <summary>
	/// Maps a point in diagram units to a pixel by scale / units. It sets that pixel only if the
	/// fraction inside the pixel falls in a window chosen by the direction of travel. For example,
	/// x = 250 with scale 1.5 and 100 units gives 3.75, so the pixel is 3 and the fraction 0.75.
	/// </summary>
	private void PlotLinePoint(Canvas2 canvas, double scale, int units, double x, double y, bool increasingX, bool increasingY)
	{
		double num = x * scale / (double)units;
		double num2 = y * scale / (double)units;
		// Fractional position inside the pixel. Flooring keeps it in [0, 1) for negative
		// coordinates too.
		double num3 = num - Math.Floor(num);
		double num4 = num2 - Math.Floor(num2);
		num = Math.Floor(num);
		num2 = Math.Floor(num2);
		// When iyy() is set, both direction flags are inverted, which swaps the window each
		// direction uses.
		if (AppSettings.iyn().iyy())
		{
			increasingX = !increasingX;
			increasingY = !increasingY;
		}
		if (!increasingX && !increasingY)
		{
			if (num3 < 0.9 && num4 > 0.5)
			{
				canvas.aevg((int)num, (int)num2);
			}
		}
		else if (increasingX && increasingY)
		{
			if (num3 > 0.2 && num4 < 0.5)
			{
				canvas.aevg((int)num, (int)num2);
			}
		}
		else if (increasingX)
		{
			if (num3 < 0.7 && num4 < 0.5)
			{
				canvas.aevg((int)num, (int)num2);
			}
		}
		else if (num3 > 0.3 && num4 > 0.5)
		{
			canvas.aevg((int)num, (int)num2);
		}
	}

	/// <summary>
	/// Uses the same mapping as PlotLinePoint but with its own windows; when only x increases, it
	/// sets the pixel one row lower, at y + 1.
	/// </summary>
	private void PlotCurvePoint(Canvas2 canvas, double scale, int units, double x, double y, bool increasingX, bool increasingY)
	{
		double num = x * scale / (double)units;
		double num2 = y * scale / (double)units;
		double num3 = num - Math.Floor(num);
		double num4 = num2 - Math.Floor(num2);
		num = Math.Floor(num);
		num2 = Math.Floor(num2);
		if (AppSettings.iyn().iyy())
		{
			increasingX = !increasingX;
			increasingY = !increasingY;
		}
		if (!increasingX && !increasingY)
		{
			if (num3 > 0.5 && num4 > 0.5)
			{
				canvas.aevg((int)num, (int)num2);
			}
		}
		else if (increasingX && increasingY)
		{
			if (num3 < 0.5 && num4 < 0.3)
			{
				canvas.aevg((int)num, (int)num2);
			}
		}
		else if (increasingX)
		{
			if (num3 < 0.5 && num4 < 0.3)
			{
				canvas.aevg((int)num, (int)num2 + 1);
			}
		}
		else if (num3 < 0.7 && num4 < 0.5)
		{
			canvas.aevg((int)num, (int)num2);
		}
	}

	/// <summary>
	/// Each item's y is snapped first and the result is passed to SnapX, because SnapX pairs the
	/// item with others on the same row by comparing y values.
	/// </summary>
	private void SnapRules(RuleCollection rules)
	{
		foreach (Geometry item in rules)
		{
			if (item is Vector2)
			{
				Vector2 vector = (Vector2)item;
				vector.Y(SnapY(vector, vector.Y()));
				vector.X(SnapX(vector, vector.X(), vector.Y(), diagram.ujk().ugv()));
			}
			else if (item is CompositeMarker)
			{
				CompositeMarker marker = (CompositeMarker)item;
				marker.uhq(SnapY(marker, marker.uhq()));
				marker.uhp(SnapX(marker, marker.uho(), marker.uhq(), diagram.ujk().ugv()));
			}
			else if (item is ComponentGlyph)
			{
				ComponentGlyph glyph = (ComponentGlyph)item;
				glyph.uhg(SnapY(glyph, glyph.uhf()));
				glyph.uhe(SnapX(glyph, glyph.uhd(), glyph.uhf(), diagram.ujk().ugv()));
				glyph.uhh(SnapY(glyph, glyph.uhe()));
				glyph.uhi(SnapX(glyph, glyph.uhh(), glyph.uhe(), diagram.ujk().ugv()));
				glyph.uhf(SnapY(glyph, glyph.uhk()));
				glyph.uhd(SnapX(glyph, glyph.uhj(), glyph.uhk(), diagram.ujk().ugv()));
			}
			else if (item is LineSegment)
			{
				LineSegment segment = (LineSegment)item;
				segment.asyu(SnapY(segment, segment.asyu()));
				segment.asyt(SnapX(segment, segment.asys(), segment.asyu(), diagram.ujk().ugv()));
			}
		}
	}

	/// <summary>
	/// Returns the result of the first ControlPoint in Basis() whose __n5feceb66ffc86f38d952786c
	/// check accepts x. Otherwise, when iyp() is set, it looks for another rule item whose y passes
	/// Numeric2.lrp against this y and whose x lies on the opposite side of the control point at a
	/// distance that passes the same check. It then shifts that item's x by agzq() and returns x
	/// shifted by the same amount; with no match, x comes back unchanged.
	/// </summary>
	private double SnapX(Geometry geometry, double x, double y, RuleCollection rules)
	{
		foreach (Node node in geometry.Basis())
		{
			ControlPoint controlPoint = node as ControlPoint;
			if (controlPoint == null)
			{
				continue;
			}
			if (controlPoint.__n5feceb66ffc86f38d952786c(x))
			{
				return controlPoint.__n6b86b273ff34fce19d6b804e(x);
			}
			if (!AppSettings.iyn().iyp())
			{
				continue;
			}
			double num = 0.0;
			bool flag = false;
			GetDistance(controlPoint, x, out num, out flag);
			foreach (Geometry item in rules)
			{
				if (item == geometry)
				{
					continue;
				}
				double num2;
				bool flag2;
				if (item is Vector2)
				{
					Vector2 vector = (Vector2)item;
					if (!Numeric2.lrp(y, vector.Y(), AppSettings.iyn().iyv()))
					{
						continue;
					}
					GetDistance(controlPoint, vector.X(), out num2, out flag2);
					// flag != flag2 requires one x to lie before the span's start and the other
					// not. Absolute distances are compared because a value inside the span gets a
					// negative distance.
					if (flag != flag2 && Numeric2.lrp(Math.Abs(num), Math.Abs(num2), AppSettings.iyn().iyv()))
					{
						vector.X(vector.X() + controlPoint.agzq());
						return x + controlPoint.agzq();
					}
				}
				else if (item is LineSegment)
				{
					LineSegment segment = (LineSegment)item;
					if (!Numeric2.lrp(y, segment.asyu(), AppSettings.iyn().iyv()))
					{
						continue;
					}
					GetDistance(controlPoint, segment.asys(), out num2, out flag2);
					if (flag != flag2 && Numeric2.lrp(Math.Abs(num), Math.Abs(num2), AppSettings.iyn().iyv()))
					{
						segment.asyt(segment.asys() + controlPoint.agzq());
						return x + controlPoint.agzq();
					}
				}
				else if (item is CompositeMarker)
				{
					CompositeMarker marker = (CompositeMarker)item;
					if (!Numeric2.lrp(y, marker.uhq(), AppSettings.iyn().iyv()))
					{
						continue;
					}
					GetDistance(controlPoint, marker.uho(), out num2, out flag2);
					if (flag != flag2 && Numeric2.lrp(Math.Abs(num), Math.Abs(num2), AppSettings.iyn().iyv()))
					{
						marker.uhp(marker.uho() + controlPoint.agzq());
						return x + controlPoint.agzq();
					}
				}
			}
		}
		return x;
	}

	/// <summary>
	/// Measures value against the span that starts at agzn() with length agzo(). Before the start,
	/// the distance is agzn() - value; otherwise it is counted from the span's end, so it is
	/// negative inside the span. For example, with 100 and 50, the value 80 gives 20 before, 170
	/// gives 20 after, and 120 gives -30.
	/// </summary>
	private void GetDistance(ControlPoint point, double value, out double distance, out bool before)
	{
		before = false;
		if (value < point.agzn())
		{
			before = true;
			distance = point.agzn() - value;
		}
		else
		{
			distance = value - (point.agzn() + point.agzo());
		}
	}

	/// <summary>
	/// Returns the result of the first Connector in Basis() whose check accepts value, or else
	/// value unchanged. This check is gated by iyp() while SnapX's first check is not, so with that
	/// flag off every node is skipped.
	/// </summary>
	private double SnapY(Geometry geometry, double value)
	{
		double result = value;
		foreach (Node item in geometry.Basis())
		{
			if (!AppSettings.iyn().iyp())
			{
				continue;
			}
			Connector connector = item as Connector;
			if (connector != null && connector.__n5feceb66ffc86f38d952786c(value))
			{
				return connector.__n6b86b273ff34fce19d6b804e(value);
			}
		}
		return result;
	}

	/// <summary>
	/// For each Connector or ControlPoint, finds which edge, the start or the start plus length,
	/// lies nearer to a whole pixel after scaling. It moves the node so that edge sits on that
	/// pixel plus the offset iys(), whose sign follows the length's sign. Other node types are
	/// ignored.
	/// </summary>
	private void AlignNodes(NodeCollection nodes, Canvas2 canvas)
	{
		int num = diagram.ujs();
		double num2 = canvas.aevd();
		// num3 is the number of diagram units in one pixel; for example, 1000 units at factor 2
		// give 500.
		double num3 = (double)num / num2;
		foreach (Node item in nodes)
		{
			Connector connector = item as Connector;
			if (connector != null)
			{
				double num4 = connector.agzx() * num2 / (double)num;
				double num5 = Math.Round(num4);
				double num6 = (connector.agzx() + connector.ahab()) * num2 / (double)num;
				double num7 = Math.Round(num6);
				double num8 = AppSettings.iyn().iys();
				bool flag = false;
				// For example, at 500 units per pixel, start 1240 maps to 2.48 and start plus
				// length 760 maps to 4.0. The end is nearer a whole pixel, so the else branch
				// places the node at 2000 - 760, with the offset added.
				if (Math.Abs(num4 - num5) < Math.Abs(num6 - num7))
				{
					if (connector.ahab() < 0.0)
					{
						num8 = 0.0 - num8;
					}
					connector.ahaa((double)num * num5 / num2 + num8);
					connector.agzy(connector.agzz() - connector.agzx());
					flag = true;
				}
				else
				{
					if (connector.ahab() > 0.0)
					{
						num8 = 0.0 - num8;
					}
					connector.ahaa((double)num * num7 / num2 - connector.ahab() + num8);
					connector.agzy(connector.agzz() - connector.agzx());
					flag = false;
				}
				// With iyw() set, a span over one pixel whose excess over num9 whole pixels is
				// under half a pixel leads to agzx being set to num9 pixels less iyv(). For
				// example, 1100 units at 500 per pixel give num9 = 2 and an excess of 100, so agzx
				// becomes 1000 - iyv().
				if (!AppSettings.iyn().iyw() || !(Math.Abs(connector.agzy()) > num3))
				{
					continue;
				}
				int num9 = (int)(Math.Abs(connector.agzy()) / num3);
				if (num9 <= 0 || !(Math.Abs(connector.agzy()) - (double)num9 * num3 < num3 / 2.0))
				{
					continue;
				}
				connector.agzx((double)num9 * num3 - AppSettings.iyn().iyv());
				if (connector.agzy() < 0.0)
				{
					connector.agzx(0.0 - connector.ahab());
				}
				// flag is false when the end edge was snapped. In that case ahaa is recomputed
				// from agzz, moved by the gap between agzy and ahab in the direction of agzy's
				// sign.
				if (!flag)
				{
					double num10 = Math.Abs(connector.agzy() - connector.ahab());
					connector.ahaa(connector.agzz() + ((connector.agzy() > 0.0) ? num10 : (0.0 - num10)));
				}
				continue;
			}
			// A ControlPoint goes through the same steps with its own members: agzn and agzr for
			// the edges, agzq for the placed position, and agzo for the span.
			ControlPoint controlPoint = item as ControlPoint;
			if (controlPoint == null)
			{
				continue;
			}
			double num11 = controlPoint.agzn() * num2 / (double)num;
			double num12 = Math.Round(num11);
			double num13 = (controlPoint.agzn() + controlPoint.agzr()) * num2 / (double)num;
			double num14 = Math.Round(num13);
			double num15 = AppSettings.iyn().iys();
			bool flag2 = false;
			if (Math.Abs(num11 - num12) < Math.Abs(num13 - num14))
			{
				if (controlPoint.agzr() < 0.0)
				{
					num15 = 0.0 - num15;
				}
				controlPoint.agzq((double)num * num12 / num2 + num15);
				controlPoint.agzn(controlPoint.agzp() - controlPoint.agzn());
				flag2 = true;
			}
			else
			{
				if (controlPoint.agzr() > 0.0)
				{
					num15 = 0.0 - num15;
				}
				controlPoint.agzq((double)num * num14 / num2 - controlPoint.agzr() + num15);
				controlPoint.agzn(controlPoint.agzp() - controlPoint.agzn());
				flag2 = false;
			}
			if (!AppSettings.iyn().iyw() || !(Math.Abs(controlPoint.agzo()) > num3))
			{
				continue;
			}
			int num16 = (int)(Math.Abs(controlPoint.agzo()) / num3);
			if (num16 <= 0 || !(Math.Abs(controlPoint.agzo()) - (double)num16 * num3 < num3 / 2.0))
			{
				continue;
			}
			controlPoint.agzo((double)num16 * num3 - AppSettings.iyn().iyv());
			if (controlPoint.agzo() < 0.0)
			{
				controlPoint.agzo(0.0 - controlPoint.agzr());
			}
			if (!flag2)
			{
				double num17 = Math.Abs(controlPoint.agzo() - controlPoint.agzr());
				controlPoint.agzq(controlPoint.agzp() + ((controlPoint.agzo() > 0.0) ? num17 : (0.0 - num17)));
			}
		}
	}
}
