/*
 * Turns path markup strings into PdfPath objects. BuildPath walks the command letters one at a
 * time, building a GDI+ GraphicsPath while it tracks the current point, the figure start, the
 * previous command and the last curve control point. Each coordinate passes through ToPoints, and
 * relative (lowercase) commands add it to the current point. Elliptical arcs go through
 * ArcToCurves, which relies on ComputeArcAngles and ApproximateArcLength to emit cubic Bezier
 * points. Two small helpers, one reading semicolon-separated counts and one picking a line indent,
 * stand apart from the path code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;

internal partial class GlyphsRenderer : IDisposable
{
	/// <summary>
	/// Reads the first comma-separated number of each ';' segment after any "(...)" prefix; empty
	/// or unparsable segments give 0, so "(a)3,4;;5" yields [3, 0, 5].
	/// </summary>
	private int[] ParseSegmentCounts(string value)
	{
		string text = value;
		string[] segments = text.Split(new char[]
		{
			';'
		});
		int count = segments.Length;
		int[] result = new int[count];
		int number = 0;
		int open = 0;
		int close = 0;
		for (int i = 0; i < segments.Length; i++)
		{
			if (!string.IsNullOrEmpty(segments[i]))
			{
				open = segments[i].IndexOf('(');
				close = segments[i].IndexOf(')');
				text = segments[i];
				// Only text after the closing parenthesis is kept, and only when a '(' comes
				// before it.
				if (open >= 0 && close > open)
				{
					text = text.Substring(close + 1, text.Length - close - 1);
				}
				string[] parts = text.Split(new char[]
				{
					','
				});
				int.TryParse(parts[0], out number);
				result[i] = number;
			}
		}
		return result;
	}

	public PdfPath BuildPath(string data)
	{
		// Null input yields null, whereas input with no usable geometry yields an empty PdfPath.
		if (data == null)
		{
			return null;
		}
		if (data.Contains("Path.Data"))
		{
			LanvoDex.Exporting.XPS.Schema.PathGeometry pathGeometry = this.ResolveResource(data) as LanvoDex.Exporting.XPS.Schema.PathGeometry;
			// A resource without a Figures string is converted from its structured form; otherwise
			// its Figures text is parsed below.
			if (pathGeometry.Figures == null)
			{
				return this.ConvertPathGeometry(pathGeometry);
			}
			data = pathGeometry.Figures;
		}
		data = data.Trim();
		DashArrayConverter parser = new DashArrayConverter(data);
		parser.lfl(0);
		PointF current = PointF.Empty;
		PointF start = PointF.Empty;
		GraphicsPath graphicsPath = new GraphicsPath();
		char previous = '\0';
		PointF lastControl = PointF.Empty;
		char command;
		while ((command = parser.lfm()) != '\0')
		{
			switch (command)
			{
			case 'F':
				{
					float fillRule;
					if (parser.lfl(out fillRule))
					{
						// A fill rule of 0 selects even-odd filling; any other value selects
						// nonzero winding.
						graphicsPath.FillMode = (fillRule == 0f) ? FillMode.Alternate : FillMode.Winding;
					}
					previous = command;
					break;
				}
			case 'M':
			case 'm':
				{
					PointF point;
					if (parser.lfl(out point))
					{
						graphicsPath.StartFigure();
						point = this.ToPoints(point);
						if (command == 'm')
						{
							point = new PointF(current.X + point.X, current.Y + point.Y);
						}
						// The figure start is saved so Z can return the current point to it.
						start = (current = point);
					}
					previous = command;
					break;
				}
			case 'L':
			case 'l':
				{
					PointF point;
					// Repeats while coordinates follow, so "L 1,1 2,2" adds two segments from one
					// letter.
					while (parser.lfl(out point))
					{
						point = this.ToPoints(point);
						if (command == 'l')
						{
							point = new PointF(current.X + point.X, current.Y + point.Y);
						}
						graphicsPath.AddLine(current, point);
						current = point;
					}
					previous = command;
					break;
				}
			case 'S':
			case 's':
				{
					List<PointF> list = new List<PointF>();
					list.Add(current);
					PointF[] controls = parser.lfo();
					controls[0] = this.ToPoints(controls[0]);
					controls[1] = this.ToPoints(controls[1]);
					if (controls.Length != 2)
					{
						break;
					}
					// After a curve, the first control point mirrors the last control point
					// through the current point; with current (10,10) and lastControl (8,6) it
					// becomes (12,14). After any other command it coincides with the current
					// point.
					if (previous == 's' || previous == 'S' || previous == 'C' || previous == 'c')
					{
						list.Add(new PointF(current.X - lastControl.X + current.X, current.Y - lastControl.Y + current.Y));
					}
					else
					{
						list.Add(current);
					}
					if (command == 's')
					{
						list.Add(new PointF(controls[0].X + current.X, controls[0].Y + current.Y));
						list.Add(new PointF(controls[1].X + current.X, controls[1].Y + current.Y));
					}
					else
					{
						list.Add(new PointF(controls[0].X, controls[0].Y));
						list.Add(new PointF(controls[1].X, controls[1].Y));
					}
					graphicsPath.AddBeziers(list.ToArray());
					current = list[list.Count - 1];
					// The second-to-last point is the end control point, kept so a following S can
					// mirror it.
					lastControl = list[list.Count - 2];
					list.Clear();
					previous = command;
					break;
				}
			case 'C':
			case 'c':
				{
					List<PointF> list = new List<PointF>();
					list.Add(current);
					PointF[] points;
					while (parser.lfl(out points))
					{
						foreach (PointF point in points)
						{
							if (command == 'c')
							{
								PointF offset = this.ToPoints(point);
								list.Add(new PointF(current.X + offset.X, current.Y + offset.Y));
							}
							else
							{
								list.Add(this.ToPoints(point));
							}
						}
					}
					// Start point plus whole curves gives 1 + 3n points, so 7 points make two
					// curves; any other count falls back to straight lines through the points.
					if ((list.Count - 1) % 3 == 0)
					{
						graphicsPath.AddBeziers(list.ToArray());
					}
					else
					{
						graphicsPath.AddLines(list.ToArray());
					}
					current = list[list.Count - 1];
					lastControl = list[list.Count - 2];
					list.Clear();
					previous = command;
					break;
				}
			case 'H':
				{
					float value;
					if (parser.lfl(out value))
					{
						float x = this.ToPoints((double)value);
						graphicsPath.AddLine(current, new PointF(x, current.Y));
						current = new PointF(x, current.Y);
					}
					previous = command;
					break;
				}
			case 'V':
				{
					float value;
					if (parser.lfl(out value))
					{
						float y = this.ToPoints((double)value);
						graphicsPath.AddLine(current, new PointF(current.X, y));
						current = new PointF(current.X, y);
					}
					previous = command;
					break;
				}
			case 'h':
				{
					float value;
					if (parser.lfl(out value))
					{
						float dx = this.ToPoints((double)value);
						graphicsPath.AddLine(current, new PointF(current.X + dx, current.Y));
						current = new PointF(current.X + dx, current.Y);
					}
					previous = command;
					break;
				}
			case 'v':
				{
					float value;
					if (parser.lfl(out value))
					{
						float dy = this.ToPoints((double)value);
						graphicsPath.AddLine(current, new PointF(current.X, current.Y + dy));
						current = new PointF(current.X, current.Y + dy);
					}
					previous = command;
					break;
				}
			case 'A':
			case 'a':
				{
					PointF radius;
					if (parser.lfl(out radius))
					{
						float rotation;
						float largeArc;
						float sweep;
						PointF end;
						parser.lfl(out rotation);
						parser.lfl(out largeArc);
						parser.lfl(out sweep);
						parser.lfl(out end);
						radius = this.ToPoints(radius);
						end = this.ToPoints(end);
						if (command == 'a')
						{
							end = new PointF(current.X + end.X, current.Y + end.Y);
						}
						// A sweep flag other than 1 is passed as a negative sweep, and only an
						// exact 1 counts as a large arc.
						List<PointF> arc = this.ArcToCurves(current, end, radius.X, radius.Y, rotation, largeArc == 1.0, sweep != 1.0);
						if (arc.Count == 0)
						{
							graphicsPath.AddLine(current, end);
							current = end;
						}
						else
						{
							graphicsPath.AddBeziers(arc.ToArray());
							current = arc[arc.Count - 1];
						}
					}
					previous = command;
					break;
				}
			case 'Z':
			case 'z':
				if (parser.lfi())
				{
					graphicsPath.CloseAllFigures();
				}
				else
				{
					graphicsPath.CloseFigure();
					// Closing moves the current point back to the figure start for the next
					// relative command.
					current = start;
					previous = command;
				}
				break;
			}
		}
		// Geometry that produced no points or fails IsValidPolygon becomes an empty path rather
		// than null.
		if (graphicsPath.PathData.Points.LongLength > 0L && this.IsValidPolygon(graphicsPath.PathData.Points))
		{
			return new PdfPath(graphicsPath.PathPoints, graphicsPath.PathTypes)
			{
				FillMode = ((graphicsPath.FillMode == FillMode.Alternate) ? PdfFillMode.Alternate : PdfFillMode.Winding)
			};
		}
		return new PdfPath();
	}

	/// <summary>
	/// Converts an endpoint-form elliptical arc to cubic Beziers: it finds the centre on a unit
	/// circle in the ellipse frame, splits the swept angle into segments, and maps each segment
	/// back through a matrix. The list holds start, three points per segment and the exact end,
	/// i.e. 3n + 1 points.
	/// </summary>
	private List<PointF> ArcToCurves(PointF start, PointF end, float radiusX, float radiusY, double rotation, bool largeArc, bool negativeSweep)
	{
		List<PointF> list = new List<PointF>();
		list.Add(start);
		bool scaled = false;
		double halfX = (end.X - start.X) / 2f;
		double halfY = (end.Y - start.Y) / 2f;
		// Degrees become radians, negated because the chord is rotated into the ellipse frame.
		rotation = -rotation * 0.017453292519943295;
		double cos = Math.Cos(rotation);
		double sin = Math.Sin(rotation);
		double temp = halfX * cos - halfY * sin;
		halfY = halfX * sin + halfY * cos;
		halfX = temp;
		halfX /= radiusX;
		halfY /= radiusY;
		double ratio = halfX * halfX + halfY * halfY;
		double centerX;
		double centerY;
		// Radii too small to span the chord are scaled up just enough, putting the centre at the
		// chord midpoint; a half-chord of 2 on unit radii gives ratio 4, so radii double.
		if (ratio > 1.0)
		{
			temp = Math.Sqrt(ratio);
			radiusX *= (float)temp;
			radiusY *= (float)temp;
			centerX = (centerY = 0.0);
			scaled = true;
			halfX /= temp;
			halfY /= temp;
		}
		else
		{
			temp = Math.Sqrt((1.0 - ratio) / ratio);
			// The flag comparison picks which of the two candidate centres is used.
			if (largeArc != negativeSweep)
			{
				centerX = temp * halfY;
				centerY = -temp * halfX;
			}
			else
			{
				centerX = -temp * halfY;
				centerY = temp * halfX;
			}
		}
		// Both endpoints relative to the centre lie on the unit circle, because the centre offset
		// makes their squared length ratio + (1 - ratio) = 1.
		PointF from = new PointF((float)(-halfX - centerX), (float)(-halfY - centerY));
		PointF to = new PointF((float)(halfX - centerX), (float)(halfY - centerY));
		double offsetX = scaled ? 0.0 : (cos * radiusX * centerX + sin * radiusX * centerY);
		double offsetY = scaled ? 0.0 : (-sin * radiusY * centerX + cos * radiusY * centerY);
		// Scales by the radii, rotates back and translates to the chord midpoint plus the centre
		// offset.
		Matrix matrix = new Matrix((float)cos * radiusX, (float)(-sin) * radiusX, (float)sin * radiusY, (float)cos * radiusY, (float)offsetX + (end.X + start.X) / 2f, (float)offsetY + (end.Y + start.Y) / 2f);
		double stepCos;
		double stepSin;
		int segments;
		this.ComputeArcAngles(from, to, largeArc, negativeSweep, out stepCos, out stepSin, out segments);
		double handle = this.ApproximateArcLength(stepCos, 1.0);
		if (negativeSweep)
		{
			handle = -handle;
		}
		// The tangent is the radius turned 90 degrees and scaled by the handle length, giving each
		// control point's offset.
		PointF tangent = new PointF((float)(-handle) * from.Y, (float)handle * from.X);
		if (!double.IsNaN(centerX) || !double.IsNaN(centerY))
		{
			for (int i = 1; i < segments; i++)
			{
				PointF next = new PointF((float)(from.X * stepCos - from.Y * stepSin), (float)(from.X * stepSin + from.Y * stepCos));
				PointF nextTangent = new PointF((float)(-handle) * next.Y, (float)handle * next.X);
				PointF[] points = new PointF[]
				{
					new PointF(from.X + tangent.X, from.Y + tangent.Y),
					new PointF(next.X - nextTangent.X, next.Y - nextTangent.Y),
					next
				};
				matrix.TransformPoints(points);
				list.AddRange(points);
				from = next;
				tangent = nextTangent;
			}
			PointF endTangent = new PointF((float)(-handle) * to.Y, (float)handle * to.X);
			PointF[] lastPoints = new PointF[]
			{
				new PointF(from.X + tangent.X, from.Y + tangent.Y),
				new PointF(to.X - endTangent.X, to.Y - endTangent.Y)
			};
			matrix.TransformPoints(lastPoints);
			list.AddRange(lastPoints);
		}
		// The exact end is appended instead of a transformed one so the next command starts
		// precisely there.
		list.Add(new PointF(end.X, end.Y));
		matrix.Dispose();
		return list;
	}

	/// <summary>
	/// Dot and cross products of the unit endpoints give the cosine and sine of the angle between
	/// them; with a small arc under 90 degrees they are returned unchanged as a single segment.
	/// Otherwise the angle uses 2, 3 or 4 segments and is first moved into the sweep direction,
	/// e.g. +90 degrees under a negative sweep becomes -270.
	/// </summary>
	private void ComputeArcAngles(PointF from, PointF to, bool largeArc, bool negativeSweep, out double cosine, out double sine, out int segments)
	{
		cosine = (double)(from.X * to.X + from.Y * to.Y);
		sine = (double)(from.X * to.Y - from.Y * to.X);
		if (cosine >= 0.0)
		{
			if (!largeArc)
			{
				segments = 1;
				return;
			}
			segments = 4;
		}
		else
		{
			segments = (largeArc ? 3 : 2);
		}
		double angle = Math.Atan2(sine, cosine);
		if (negativeSweep)
		{
			if (angle > 0.0)
			{
				angle -= 6.283185307179586;
			}
		}
		else if (angle < 0.0)
		{
			angle += 6.283185307179586;
		}
		angle /= (double)segments;
		cosine = Math.Cos(angle);
		sine = Math.Sin(angle);
	}

	/// <summary>
	/// With radius 1 this works out to 4/3 times tan(angle/4), the Bezier handle length for a
	/// segment whose step cosine is given; a 90 degree step gives about 0.5523. Degenerate steps
	/// return 0.
	/// </summary>
	private double ApproximateArcLength(double cosine, double radius)
	{
		double squared = radius * radius;
		double result = 0.0;
		double half = (squared + cosine) / 2.0;
		if (half < 0.0)
		{
			return result;
		}
		double distance = squared - half;
		if (distance <= 0.0)
		{
			return result;
		}
		distance = Math.Sqrt(distance);
		half = Math.Sqrt(half);
		result = 4.0 * (radius - half) / 3.0;
		if (result <= distance * 1E-06)
		{
			return 0.0;
		}
		return 4.0 * (radius - half) / distance / 3.0;
	}

	private void ResetState()
	{
		return;
	}

	private float GetLineIndent(PdfStringFormat format, SizeF size, bool firstLine)
	{
		// Null format means no indent; otherwise the first line uses FirstLineIndent and later
		// lines ParagraphIndent, capped at a positive width, so width 50 and indent 80 give 50.
		float result = 0f;
		if (format != null)
		{
			result = (firstLine ? format.FirstLineIndent : format.ParagraphIndent);
			if (size.Width > 0f)
			{
				result = Math.Min(size.Width, result);
			}
		}
		return result;
	}
}
