/*
 * Renders a shape whose outline is described by a PathGeometry2 in its own coordinate space,
 * scaled into the rectangle given by Left, Top, Width and Height. A geometry coordinate from
 * int.MinValue to -1073741825 is not a literal value. Its low 16 bits name a formula that
 * Geometry.Evaluate computes from Data, and ResolveValue then corrects the result for the shape's
 * aspect ratio. Draw resolves and transforms every anchor point once. It then calls BuildNextPath
 * with a shared GridPosition2 cursor until that returns null, and paints all fills before any
 * outline.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer9
{
	/// <summary>
	/// Working copy of the geometry's Indices, passed to Geometry.Evaluate for every formula
	/// coordinate. It stays null when there is no geometry or no Indices, which makes Adjustments
	/// return null.
	/// </summary>
	internal int[] Data;
	private PathGeometry2 geometry;
	private int left;
	private int top;
	private int width;
	private int height;
	private ShapeKind3 kind;
	private Color lineColor;
	private float lineWidth;
	private Color fillColor;
	private bool flipHorizontal;
	private bool flipVertical;
	private float rotation;

	/// <summary>
	/// Seeds Data from the geometry's Indices, then overwrites only the overlapping leading entries
	/// with adjustValues. With 3 indices and 5 adjust values, the last two values are ignored; with
	/// 5 indices and 2 values, entries 2 to 4 keep their defaults.
	/// </summary>
	internal ShapeRenderer9(ShapeKind3 kind, int left, int top, int width, int height, int[] adjustValues, Color lineColor, float lineWidth, Color fillColor)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		this.kind = kind;
		this.lineColor = lineColor;
		this.lineWidth = lineWidth;
		this.fillColor = fillColor;
		this.geometry = PathGeometry2.CreateFrom(this.Kind);
		if (this.geometry == null)
		{
			return;
		}
		if (this.Geometry.Indices == null)
		{
			return;
		}
		// Cloned so that applying adjust values never changes the array held by the geometry.
		this.Data = (int[])this.Geometry.Indices.Clone();
		if (adjustValues == null)
		{
			return;
		}
		int minimum = Math.Min(adjustValues.Length, this.Data.Length);
		for (int i = 0; i < minimum; i++)
		{
			this.Data[i] = adjustValues[i];
		}
	}

	internal ShapeRenderer9(ShapeKind3 kind, int left, int top, int width, int height, Color lineColor, float lineWidth, Color fillColor, PathGeometry2 geometry)
	{
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
		this.kind = kind;
		this.lineColor = lineColor;
		this.lineWidth = lineWidth;
		this.fillColor = fillColor;
		this.geometry = geometry;

		if (this.geometry == null)
		{
			return;
		}
		if (geometry.Indices == null)
		{
			return;
		}
		this.Data = (int[])geometry.Indices.Clone();
	}

	internal PathGeometry2 Geometry
	{
		get
		{
			return this.geometry;
		}
		set
		{
			this.geometry = value;
		}
	}

	/// <summary>
	/// Width of the geometry coordinate space, the divisor that maps geometry units to Width; it
	/// may itself be a formula reference.
	/// </summary>
	private int GeometryWidth
	{
		get
		{
			int num = this.Geometry.Width;
			// The second test alone decides, since every value below -1073741824 has the sign bit
			// set. For 0x80000004, the low 16 bits give formula index 4.
			if ((num & -2147483648) != 0 && num < -1073741824)
			{
				return (int)this.ResolveValue((short)(num & 65535), this.Width, this.Height);
			}
			return num;
		}
	}

	private int GeometryHeight
	{
		get
		{
			int num = this.Geometry.Height;
			if ((num & -2147483648) != 0 && num < -1073741824)
			{
				return (int)this.ResolveValue((short)(num & 65535), this.Width, this.Height);
			}
			return num;
		}
	}

	private PointF[] GetPathPoints()
	{
		Point[] anchors = this.Geometry.Anchors;
		PointF[] array = new PointF[anchors.Length];
		float shapeWidth = this.Width;
		float shapeHeight = this.Height;
		for (int i = 0; i < array.Length; i++)
		{
			Point point = anchors[i];
			array[i] = new PointF(((point.X & -2147483648) != 0 && point.X < -1073741824) ? this.ResolveValue((short)(point.X & 65535), shapeWidth, shapeHeight) : point.X, ((point.Y & -2147483648) != 0 && point.Y < -1073741824) ? this.ResolveValue((short)(point.Y & 65535), shapeWidth, shapeHeight) : point.Y);
		}
		return array;
	}

	/// <summary>
	/// Maps the first bounds rectangle into page coordinates, scaling by Width/GeometryWidth and
	/// Height/GeometryHeight, offsetting by Left and Top, and truncating each result. With Width
	/// 200, GeometryWidth 21600, Left 10 and a rect X of 5400, x is 10 + 50 = 60.
	/// </summary>
	public RectangleF TextBounds
	{
		get
		{
			RectangleF rect = this.GetBounds(0);
			float num = (float)this.Width / (float)this.GeometryWidth;
			float num2 = this.Height / this.GeometryHeight;
			float x = ((int)(this.Left + rect.X * num));
			float y = ((int)(this.Top + rect.Y * num2));
			float width = (int)(rect.Width * num);
			float height = (int)(rect.Height * num2);
			return new RectangleF(x, y, width, height);
		}
	}

	private RectangleF GetBounds(int index)
	{
		Point point = this.Geometry.Bounds[index].Start;
		Point point2 = this.Geometry.Bounds[index].End;
		float shapeWidth = this.Width;
		float shapeHeight = this.Height;
		float x = ((point.X & -2147483648) != 0 && point.X < -1073741824) ? this.ResolveValue((short)(point.X & 65535), shapeWidth, shapeHeight) : point.X;
		float y = ((point.Y & -2147483648) != 0 && point.Y < -1073741824) ? this.ResolveValue((short)(point.Y & 65535), shapeWidth, shapeHeight) : point.Y;
		float right = ((point2.X & -2147483648) != 0 && point2.X < -1073741824) ? this.ResolveValue((short)(point2.X & 65535), shapeWidth, shapeHeight) : point2.X;
		float bottom = ((point2.Y & -2147483648) != 0 && point2.Y < -1073741824) ? this.ResolveValue((short)(point2.Y & 65535), shapeWidth, shapeHeight) : point2.Y;
		return new RectangleF(x, y, right - x, bottom - y);
	}

	/// <summary>
	/// Evaluates a formula and corrects it for a non-square shape using the flag bits Evaluate
	/// returns. When the shape is wider than tall, ratio = height/width and bits 1 and 2 apply;
	/// otherwise ratio = width/height and bits 4 and 8 apply, so a square gets ratio 1 and no
	/// change. With 200 by 100 (ratio 0.5), a value of 21600 with bits 1|2 becomes (21600 - 10800)
	/// * 0.5 + 10800 = 16200; with bit 1 alone it becomes 10800.
	/// </summary>
	private float ResolveValue(short index, float shapeWidth, float shapeHeight)
	{
		byte b = 0;
		float num = this.Geometry.Evaluate(index, this.Data, ref b);
		if (shapeWidth > shapeHeight)
		{
			float num2 = shapeHeight / shapeWidth;
			if ((b & 1) != 0)
			{
				if ((b & 2) != 0)
				{
					num = (num - 10800f) * num2 + 10800f;
				}
				else
				{
					num *= num2;
				}
			}
			else if ((b & 2) != 0)
			{
				// Bit 2 alone keeps the value's distance from GeometryWidth, scaled by the ratio.
				num = this.GeometryWidth - (this.GeometryWidth - num) * num2;
			}
		}
		else
		{
			float num3 = shapeWidth / shapeHeight;
			if ((b & 4) != 0)
			{
				if ((b & 8) != 0)
				{
					num = (num - 10800f) * num3 + 10800f;
				}
				else
				{
					num *= num3;
				}
			}
			else if ((b & 8) != 0)
			{
				num = this.GeometryHeight - (this.GeometryHeight - num) * num3;
			}
		}
		return num;
	}

	/// <summary>
	/// Consumes commands from the cursor in position, where Row is the next command index and
	/// Column the next point index. It returns one path per end command (top nibble 8), with that
	/// path's fill style, border, shading and visibility. The cursor is saved on return so the next
	/// call resumes after it; once everything is consumed it returns null.
	/// </summary>
	private GraphicsPath BuildNextPath(ref GridPosition2 position, ushort[] commands, PointF[] points, out GridPosition2.LineStyle2 fillStyle, out GridPosition2.BorderType borderType, out bool hasShading, out bool isVisible)
	{
		fillStyle = GridPosition2.LineStyle2.Normal;
		borderType = GridPosition2.BorderType.Standard;
		hasShading = false;
		isVisible = true;
		// Without commands, all points become one closed polygon, returned only on the first call;
		// setting Row to 1 makes the next call return null.
		if (commands == null || commands.Length == 0)
		{
			if (points == null || points.Length == 0)
			{
				return null;
			}
			if (position.Row != 0)
			{
				return null;
			}
			GraphicsPath polygon = new GraphicsPath();
			polygon.AddLines(points);
			polygon.CloseFigure();
			position.Row = 1;
			position.Column = points.Length;
			return polygon;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		int commandIndex = position.Row;
		bool figureStarted = false;
		bool hasClosedFigure = false;
		bool figureClosed = false;
		bool noFill = false;
		bool noStroke = false;
		// The point at pointIndex - 1 is the pen position and pointIndex is the next point to draw
		// to. nextPointIndex is where the cursor lands after the current command.
		int pointIndex = position.Column;
		int nextPointIndex = position.Column;
		int figureStart = position.Column;
		while (commandIndex < commands.Length)
		{
			try
			{
				ushort command = commands[commandIndex++];
				int count;
				// The top 4 bits select the command; other values fall through without drawing.
				switch (command >> 12)
				{
					case 0:
						{
							count = command & 4095;
							if (figureStarted || graphicsPath.PointCount == 0)
							{
								pointIndex++;
							}
							figureStarted = false;
							nextPointIndex = pointIndex + count;
							for (int i = 0; i < count; i++)
							{
								graphicsPath.AddLine(points[pointIndex - 1], points[pointIndex]);
								pointIndex++;
							}
							break;
						}
					case 2:
						{
							count = command & 4095;
							if (figureStarted || graphicsPath.PointCount == 0)
							{
								pointIndex++;
							}
							figureStarted = false;
							nextPointIndex = pointIndex + count * 3;
							for (int i = 0; i < count; i++)
							{
								graphicsPath.AddBezier(points[pointIndex - 1], points[pointIndex], points[pointIndex + 1], points[pointIndex + 2]);
								pointIndex += 3;
							}
							break;
						}
					case 4:
						{
							// Two start commands in a row leave the first move-to point unused, so
							// the cursor skips it.
							if (figureStarted)
							{
								nextPointIndex++;
							}
							graphicsPath.StartFigure();
							hasClosedFigure = hasClosedFigure | figureClosed;
							figureClosed = false;
							figureStart = pointIndex;
							figureStarted = true;
							break;
						}
					case 6:
						{
							graphicsPath.CloseFigure();
							figureClosed = true;
							if (graphicsPath.PointCount > 0)
							{
								hasClosedFigure = true;
							}
							break;
						}
					case 8:
						{
							// An end command with nothing drawn yet is skipped, and the loop
							// continues.
							if (graphicsPath.PointCount == 0)
							{
								break;
							}
							// Closes the figure when its last point coincides with the figure's
							// first point.
							if (!figureClosed && graphicsPath.PointCount > 1 && graphicsPath.PathPoints[graphicsPath.PointCount - 1] == points[figureStart])
							{
								figureClosed = true;
								graphicsPath.CloseFigure();
							}
							if (noFill)
							{
								fillStyle = GridPosition2.LineStyle2.None;
							}
							else
							{
								// The low 4 bits choose the fill style unless an earlier sub-kind
								// 10 command in this call suppressed fill.
								switch (command & 15)
								{
									case 1:
										fillStyle = GridPosition2.LineStyle2.DarkenLess;
										break;
									case 2:
										fillStyle = GridPosition2.LineStyle2.Lighten;
										break;
									case 3:
										fillStyle = GridPosition2.LineStyle2.None;
										break;
									case 4:
										fillStyle = GridPosition2.LineStyle2.Normal;
										hasShading = true;
										break;
									case 5:
										fillStyle = GridPosition2.LineStyle2.Darken;
										break;
									case 6:
										fillStyle = GridPosition2.LineStyle2.LightenLess;
										break;
									default:
										fillStyle = GridPosition2.LineStyle2.Normal;
										break;
								}
							}
							// Bit 16 or sub-kind 11 removes the outline, bit 32 selects the
							// flat-capped pen in Draw, and bit 256 marks the path invisible.
							if ((command & 16) != 0 || noStroke)
							{
								borderType = GridPosition2.BorderType.None;
							}
							else if ((command & 32) != 0)
							{
								borderType = GridPosition2.BorderType.Flat;
							}
							else
							{
								borderType = GridPosition2.BorderType.Standard;
							}
							isVisible = ((command & 256) == 0);
							position.Column = nextPointIndex;
							position.Row = commandIndex;
							return graphicsPath;
						}
					case 10:
					case 11:
						{
							count = command & 255;
							byte kind = (byte)((command & 3840) >> 8);
							switch (kind)
							{
								case 3:
								case 4:
								case 5:
									{
										if (count == 0)
										{
											break;
										}
										nextPointIndex = pointIndex + count;
										// Two points are opposite corners of a full ellipse. A
										// pending move-to point is kept as a zero-length line and
										// skipped.
										if (count == 2)
										{
											if (figureStarted)
											{
												pointIndex++;
												nextPointIndex++;
												graphicsPath.AddLine(points[pointIndex - 1], points[pointIndex - 1]);
											}
											figureStarted = false;
											graphicsPath.AddEllipse(points[pointIndex].X, points[pointIndex].Y, points[pointIndex + 1].X - points[pointIndex].X, points[pointIndex + 1].Y - points[pointIndex].Y);
											pointIndex += 2;
											figureClosed = true;
											break;
										}
										// Each arc takes four points: two box corners, then a
										// start point and an end point whose angles around the box
										// centre give the arc. Any other count throws; the catch
										// swallows it, and the cursor skips those points.
										if (count % 4 != 0)
										{
											throw new Exception("Invalid point sequence: " + command.ToString());
										}
										if (figureStarted)
										{
											pointIndex++;
											nextPointIndex++;
											graphicsPath.AddLine(points[pointIndex - 1], points[pointIndex - 1]);
										}
										figureStarted = false;
										while (count > 0)
										{
											RectangleF rectangleF = new RectangleF(points[pointIndex].X, points[pointIndex].Y, points[pointIndex + 1].X - points[pointIndex].X, points[pointIndex + 1].Y - points[pointIndex].Y);
											PointF startPoint = points[pointIndex + 2];
											PointF endPoint = points[pointIndex + 3];
											PointF center = new PointF(rectangleF.Left + rectangleF.Width / 2f, rectangleF.Top + rectangleF.Height / 2f);
											float startAngle = ShapeRenderer9.GetAngle(startPoint.X - center.X, startPoint.Y - center.Y);
											float endAngle = ShapeRenderer9.GetAngle(endPoint.X - center.X, endPoint.Y - center.Y);
											// The sweep is made positive first, and kinds other
											// than 5 then go the other way. For start 0 and end
											// 90, kind 5 sweeps 90 degrees and kinds 3 and 4 sweep
											// -270.
											float sweepAngle = endAngle - startAngle;
											if (sweepAngle < 0f)
											{
												sweepAngle += 360f;
											}
											if (kind != 5)
											{
												sweepAngle -= 360f;
											}
											graphicsPath.AddArc(rectangleF, startAngle, sweepAngle);
											pointIndex += 4;
											count -= 4;
										}
										break;
									}
								// These flags last until this call returns and take effect at the
								// next end command.
								case 10:
									noFill = true;
									break;
								case 11:
									noStroke = true;
									break;
								default:
									{
										if (count == 0)
										{
											break;
										}
										if (figureStarted || graphicsPath.PointCount == 0)
										{
											pointIndex++;
										}
										figureStarted = false;
										nextPointIndex = pointIndex + count;
										// Each step becomes a cubic curve whose control points lie
										// halfway along one axis. firstDirection records whether
										// the first step's dx and dy share a sign; each step
										// compares its own signs with it to choose the axis it
										// leaves along, and kind 7 swaps that choice.
										bool firstDirection = Math.Sign(points[pointIndex].X - points[pointIndex - 1].X) == Math.Sign(points[pointIndex].Y - points[pointIndex - 1].Y);
										for (int i = 0; i < count; i++)
										{
											PointF from = points[pointIndex - 1];
											PointF to = points[pointIndex];
											float dx = to.X - from.X;
											float dy = to.Y - from.Y;
											bool horizontalFirst = firstDirection != (Math.Sign(dx) == Math.Sign(dy));
											if (kind == 7)
											{
												horizontalFirst = !horizontalFirst;
											}
											if (horizontalFirst)
											{
												graphicsPath.AddBezier(from, new PointF(from.X + dx / 2f, from.Y), new PointF(to.X, to.Y - dy / 2f), to);
											}
											else
											{
												graphicsPath.AddBezier(from, new PointF(from.X, from.Y + dy / 2f), new PointF(to.X - dx / 2f, to.Y), to);
											}
											pointIndex++;
										}
										break;
									}
							}
							break;
						}
				}
			}
			catch (Exception)
			{
			}
			// Resyncing here moves the cursor to the command's end even if the command threw
			// partway through.
			pointIndex = nextPointIndex;
		}
		// Commands ran out without an end command, so the rest is returned as one path, filled
		// only if a figure was closed. Moving the cursor to the end makes the next call return
		// null.
		if (graphicsPath.PointCount <= 0)
		{
			return null;
		}
		fillStyle = hasClosedFigure ? GridPosition2.LineStyle2.Normal : GridPosition2.LineStyle2.None;
		position.Column = points.Length;
		position.Row = commands.Length;
		return graphicsPath;
	}

	/// <summary>
	/// Saves the smoothing mode and restores it after drawing, even when an exception silently
	/// stops the drawing.
	/// </summary>
	internal void Draw(Canvas canvas, Shape shape, RectangleF bounds)
	{
		SmoothingMode smoothingMode = canvas.SmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.HighQuality);
		Pen pen = new Pen(this.lineColor, this.lineWidth);
		pen.StartCap = LineCap.Flat;
		pen.EndCap = LineCap.Flat;
		try
		{
			ushort[] array = this.Geometry.Weights;
			float geometryWidth = this.GeometryWidth;
			float geometryHeight = this.GeometryHeight;
			Matrix matrix = new Matrix();
			// Both steps are prepended, so points are scaled first and then translated. With
			// GeometryWidth 21600, Width 200 and Left 10, x 10800 maps to 10800 * 200 / 21600 + 10
			// = 110.
			matrix.Translate(this.Left, this.Top, MatrixOrder.Prepend);
			matrix.Scale(this.Width / geometryWidth, this.Height / geometryHeight, MatrixOrder.Prepend);
			PointF[] points = this.GetPathPoints();
			if (this.Kind == ShapeKind3.Arc)
			{
				// Arc points are rescaled in geometry units, before the transform is applied.
				this.NormalizeArcPoints(points);
			}
			matrix.TransformPoints(points);
			ArrayList arrayList = new ArrayList();
			GridPosition2 position = new GridPosition2(0);
			while (true)
			{
				GridPosition2.LineStyle2 fillStyle;
				GridPosition2.BorderType borderType;
				bool hasShading;
				bool isVisible;
				GraphicsPath graphicsPath = this.BuildNextPath(ref position, array, points, out fillStyle, out borderType, out hasShading, out isVisible);
				if (graphicsPath == null)
				{
					break;
				}
				Brush brush = null;
				if (!this.fillColor.IsEmpty && fillStyle != GridPosition2.LineStyle2.None)
				{
					brush = GraphicsHelper.CreateFillBrushForPath(shape.getSelectionHandler(), graphicsPath);
				}
				Pen outline = null;
				if (!this.lineColor.IsEmpty)
				{
					switch (borderType)
					{
						case GridPosition2.BorderType.None:
							break;
						case GridPosition2.BorderType.Flat:
							// Only a Flat border uses the flat-capped pen; a standard border gets
							// a pen built from the shape's handle style.
							outline = pen;
							break;
						default:
							outline = GraphicsHelper.CreatePen(shape.getHandleStyle());
							break;
					}
				}
				arrayList.Add(new PaintedPath(graphicsPath, brush, outline, isVisible));
			}
			// Every fill is painted before any outline, so no outline is covered by a later path's
			// fill.
			foreach (PaintedPath paintedPath in arrayList)
			{
				if (paintedPath.Fill != null)
				{
					canvas.FillPath(paintedPath.Fill, paintedPath.GraphicsPath);
				}
			}
			foreach (PaintedPath paintedPath in arrayList)
			{
				if (paintedPath.Outline != null)
				{
					canvas.DrawPath(paintedPath.Outline, paintedPath.GraphicsPath);
				}
			}
		}
		catch (Exception)
		{
		}
		canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Each flip scales one axis by -1 and translates by twice the centre, mirroring across it:
	/// with centre y 60, y 10 becomes -10 + 120 = 110.
	/// </summary>
	internal virtual Matrix GetTransform()
	{
		Matrix matrix = new Matrix();
		Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, 0f);
		Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, 0f, 0f);
		float num = this.Left + this.Width / 2f;
		float num2 = this.Top + this.Height / 2f;
		if (this.FlipVertical)
		{
			matrix.Multiply(matrix2, MatrixOrder.Append);
			matrix.Translate(0f, num2 * 2f, MatrixOrder.Append);
		}
		if (this.FlipHorizontal)
		{
			matrix.Multiply(matrix3, MatrixOrder.Append);
			matrix.Translate(num * 2f, 0f, MatrixOrder.Append);
		}
		float num3 = this.Rotation;
		// A single flip reverses the sense of rotation, so the angle is negated; two flips cancel.
		if (this.FlipVertical != this.FlipHorizontal)
		{
			num3 = -num3;
		}
		// RotateAt prepends by default, so points are rotated about the centre before the flips
		// are applied.
		matrix.RotateAt(num3, new PointF(num, num2));
		return matrix;
	}

	public ShapeKind3 Kind
	{
		get
		{
			return this.kind;
		}
	}

	internal ShapeAdjustCollection Adjustments
	{
		get
		{
			if (this.Data == null)
			{
				return null;
			}
			return new ShapeAdjustCollection(this);
		}
	}

	/// <summary>
	/// Returns the angle of (x, y) in degrees, from 0 up to but not including 360. With y pointing
	/// down, (0, 1) gives 90 and (0, -1) gives 270.
	/// </summary>
	private static float GetAngle(float x, float y)
	{
		float num = (float)AngleConverter.RadiansToDegrees(Math.Atan2((double)y, (double)x));
		if (num < 0f)
		{
			num += 360f;
		}
		return num;
	}

	/// <summary>
	/// Rescales the points so that the drawn arc's bounding box spans 0 to the values in points[1].
	/// Angles come from adjustments 0 and 1, divided by 65536 and wrapped into 0 to 360. A box edge
	/// reaches points[0] or points[1] only if the arc passes 270 (top), 180 (left), 90 (bottom) or
	/// 0 (right); otherwise it stops at the arc's end points, points[2] and points[3].
	/// </summary>
	private void NormalizeArcPoints(PointF[] points)
	{
		float num = this.Adjustments[0] / 65536 % 360;
		float num2 = this.Adjustments[1] / 65536 % 360;
		if (num < 0f)
		{
			num += 360f;
		}
		if (num2 < 0f)
		{
			num2 += 360f;
		}
		float top;
		float left;
		float bottom;
		float right;
		// When start < end the arc cannot pass 0, so right comes from the end points. For start
		// 300 and end 60 the arc wraps, so top, left and bottom come from the end points and right
		// from points[1].
		if (num < num2)
		{
			if (num < 270f && num2 > 270f)
			{
				top = points[0].Y;
			}
			else
			{
				top = Math.Min(points[2].Y, points[3].Y);
			}
			if (num < 180f && num2 > 180f)
			{
				left = points[0].X;
			}
			else
			{
				left = Math.Min(points[2].X, points[3].X);
			}
			if (num < 90f && num2 > 90f)
			{
				bottom = points[1].Y;
			}
			else
			{
				bottom = Math.Max(points[2].Y, points[3].Y);
			}
			right = Math.Max(points[2].X, points[3].X);
		}
		else
		{
			if (num < 270f || num2 > 270f)
			{
				top = points[0].Y;
			}
			else
			{
				top = Math.Min(points[2].Y, points[3].Y);
			}
			if (num < 180f || num2 > 180f)
			{
				left = points[0].X;
			}
			else
			{
				left = Math.Min(points[2].X, points[3].X);
			}
			if (num < 90f || num2 > 90f)
			{
				bottom = points[1].Y;
			}
			else
			{
				bottom = Math.Max(points[2].Y, points[3].Y);
			}
			right = points[1].X;
		}
		// The box is widened to always contain 10800 on both axes.
		top = Math.Min(top, 10800f);
		left = Math.Min(left, 10800f);
		bottom = Math.Max(bottom, 10800f);
		right = Math.Max(right, 10800f);
		float num16 = right - left;
		float num17 = bottom - top;
		// Read before the loop, which overwrites points[1].
		float x = points[1].X;
		float y = points[1].Y;
		// A box under one unit on either side leaves the points unchanged, so the loop never
		// divides by a near-zero size.
		if (num17 < 1f || num16 < 1f)
		{
			return;
		}
		for (int i = 0; i < points.Length; i++)
		{
			points[i].X = (points[i].X - left) / num16 * x;
			points[i].Y = (points[i].Y - top) / num17 * y;
		}
	}

	public int Width
	{
		get
		{
			return this.width;
		}
	}

	public float Height
	{
		get
		{
			return this.height;
		}
	}

	public float Left
	{
		get
		{
			return this.left;
		}
	}

	public float Top
	{
		get
		{
			return this.top;
		}
	}

	public bool FlipVertical
	{
		get
		{
			return this.flipVertical;
		}
		set
		{
			this.flipVertical = value;
		}
	}

	public bool FlipHorizontal
	{
		get
		{
			return this.flipHorizontal;
		}
		set
		{
			this.flipHorizontal = value;
		}
	}

	public float Rotation
	{
		get
		{
			return this.rotation;
		}
		set
		{
			this.rotation = value;
		}
	}
}
