/*
 * Holds a path as a list of commands plus a flat array of formula references, in a Width by Height
 * coordinate space, and turns it into a GraphicsPath scaled and offset into a target rectangle.
 * BuildPath walks Commands in order and consumes Arguments sequentially: two for a move or line,
 * four for an arc or quadratic curve, and six for a cubic. Each argument is resolved through the
 * supplied PresetGeometry using the guide values and flags. A running current point links each
 * segment to the next, and the closed output reports whether any Close command appeared.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal class PathGeometry
{
	/// <summary>
	/// Read strictly in order by BuildPath, so it must hold at least as many entries as the
	/// commands consume.
	/// </summary>
	internal long[] Arguments;

	internal PathPointType[] Commands;

	/// <summary>
	/// A width of zero or less leaves the X scale at 1.
	/// </summary>
	internal long Width;

	internal long Height;

	internal FillMode2 FillMode = FillMode2.Normal;

	internal bool Stroked = true;

	internal bool ExtrusionOk = true;

	internal PathGeometry(PathPointType[] commands, long[] arguments, long width, long height, FillMode2 fillMode, bool stroked, bool extrusionOk)
	{
		Width = width;
		Height = height;
		Commands = commands;
		Arguments = arguments;
		FillMode = fillMode;
		Stroked = stroked;
		ExtrusionOk = extrusionOk;
	}

	/// <summary>
	/// Returns a new GraphicsPath that the caller must dispose. Coordinates are scaled from the
	/// Width and Height space into width and height, then shifted by the offsets.
	/// </summary>
	public GraphicsPath BuildPath(PresetGeometry geometry, double[] guideValues, CellFlags2[] guideFlags, float offsetX, float offsetY, float width, float height, out bool closed)
	{
		GraphicsPath path = new GraphicsPath();
		int argIndex = 0;
		float currentX = 0f;
		float currentY = 0f;
		long pathWidth = GetWidth();
		long pathHeight = GetHeight();
		float scaleX = 1f;
		float scaleY = 1f;

		// For example, Width 21600 with a target width of 216 gives scaleX 0.01.
		if( Width > 0)
		{
			scaleX = width / pathWidth;
		}
		if( Height > 0)
		{
			scaleY = height / pathHeight;
		}

		closed = false;
		PathPointType[] commands = Commands;

		for( int index = 0; index < commands.Length; index++)
		{
			switch( commands[index])
			{
			case PathPointType.Close:
				path.CloseFigure();
				// The flag stays true for the rest of the walk, even if later commands start new
				// figures.
				closed = true;
				break;

			case PathPointType.MoveTo:
				// Starts a new figure so the next segment is not joined to the previous one; a
				// move only sets the current point and adds no points itself.
				path.StartFigure();
				currentX = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleX + offsetX;
				currentY = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleY + offsetY;
				break;

			case PathPointType.LineTo:
			{
				float endX = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleX + offsetX;
				float endY = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleY + offsetY;
				path.AddLine( currentX, currentY, endX, endY);
				currentX = endX;
				currentY = endY;
				break;
			}

			case PathPointType.ArcTo:
			{
				// Radii are lengths rather than positions, so they are scaled but not offset.
				float radiusX = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleX;
				float radiusY = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleY;
				float startAngle = geometry.EvaluateInDegrees(guideValues, guideFlags, Arguments[argIndex++]);
				float sweepAngle = geometry.EvaluateInDegrees(guideValues, guideFlags, Arguments[argIndex++]);

				// Near-zero radii skip the arc entirely and leave the current point unchanged. The
				// four arguments are already consumed, so argIndex stays in step.
				if( Math.Abs(radiusX) + Math.Abs(radiusY) < 0.005)
				{
					break;
				}

				double startRadians = startAngle / 180f * Math.PI;

				// When the two scales differ by more than 0.01%, the start and end angles are
				// remapped through the stretch using Atan2. For example, a start of 45° with
				// scaleX 2 and scaleY 1 becomes atan2(0.707, 1.414) ≈ 26.57°.
				if( scaleX / scaleY < 0.9999 || scaleX / scaleY > 1.0001)
				{
					double endRadians = (startAngle + sweepAngle) / 180f * Math.PI;
					double cosValue = Math.Cos(startRadians) * scaleX;
					double sinValue = Math.Sin(startRadians) * scaleY;
					startRadians = Math.Atan2(sinValue, cosValue);
					startAngle = (float)(startRadians * 180d / Math.PI);
					cosValue = Math.Cos(endRadians) * scaleX;
					sinValue = Math.Sin(endRadians) * scaleY;
					endRadians = Math.Atan2(sinValue, cosValue);
					float adjustedSweep = (float)(endRadians * 180d / Math.PI) - startAngle;

					// Atan2 returns values in -180..180, so the adjusted sweep can flip sign; 360
					// is added or subtracted to keep the original direction. For example, a sweep
					// of 270 from 0 remaps to -90, which becomes 270 again.
					if( sweepAngle < 0f && adjustedSweep > 0f)
					{
						sweepAngle = adjustedSweep - 360f;
					}
					else if( sweepAngle > 0f && adjustedSweep < 0f)
					{
						sweepAngle = adjustedSweep + 360f;
					}
					else
					{
						sweepAngle = adjustedSweep;
					}
				}

				double cosStart = Math.Cos(startRadians);
				double sinStart = Math.Sin(startRadians);
				// This is the ellipse's distance from its centre in the start direction. The
				// centre is placed so the current point lies on the ellipse at the start angle;
				// with both radii 10, start 0 and current point (100, 50), the centre is (90, 50).
				double radius = Math.Sqrt(1d / (cosStart * cosStart / radiusX / radiusX + sinStart * sinStart / radiusY / radiusY));
				float centerX = (float)(currentX - cosStart * radius);
				float centerY = (float)(currentY - sinStart * radius);
				path.AddArc( centerX - radiusX, centerY - radiusY, radiusX * 2f, radiusY * 2f, startAngle, sweepAngle);

				// The current point continues from wherever AddArc ended. With fewer than two path
				// points it falls back to (0, 0).
				if( path.PointCount >= 2)
				{
					PointF lastPoint = path.PathPoints[path.PointCount - 1];
					currentX = lastPoint.X;
					currentY = lastPoint.Y;
				}
				else
				{
					currentX = currentY = 0f;
				}
				break;
			}

			case PathPointType.QuadBezierTo:
			{
				float controlX = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleX + offsetX;
				float controlY = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleY + offsetY;
				float endX = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleX + offsetX;
				float endY = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleY + offsetY;
				// The quadratic curve is drawn as a cubic whose control points lie 2/3 of the way
				// from each end toward the single control point. For example, start (0, 0),
				// control (30, 0) and end (30, 30) give (20, 0) and (30, 10).
				path.AddBezier( currentX, currentY, currentX + (controlX - currentX) * 2f / 3f, currentY + (controlY - currentY) * 2f / 3f, endX + (controlX - endX) * 2f / 3f, endY + (controlY - endY) * 2f / 3f, endX, endY);
				currentX = endX;
				currentY = endY;
				break;
			}

			case PathPointType.CubicBezierTo:
			{
				float control1X = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleX + offsetX;
				float control1Y = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleY + offsetY;
				float control2X = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleX + offsetX;
				float control2Y = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleY + offsetY;
				float endX = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleX + offsetX;
				float endY = geometry.EvaluateFormula(guideValues, guideFlags, Arguments[argIndex++]) * scaleY + offsetY;
				path.AddBezier( currentX, currentY, control1X, control1Y, control2X, control2Y, endX, endY);
				currentX = endX;
				currentY = endY;
				break;
			}
			}
		}

		return path;
	}

	/// <summary>
	/// GetWidth and GetHeight return 1 instead of a non-positive size.
	/// </summary>
	internal long GetWidth()
	{
		if( Width <= 0)
		{
			return 1;
		}
		return Width;
	}

	internal long GetHeight()
	{
		if( Height <= 0)
		{
			return 1;
		}
		return Height;
	}

}
