/// <summary>
/// Draws a tree of document nodes onto a GDI+ Graphics surface by acting as a visitor that the
/// nodes call back through Accept. The public Render overloads set up the target's units and
/// transform and then walk the tree; the Visit and Accept overrides draw text, shapes, lines and
/// images as they are reached. Path nodes are passed to the shared pathBuilder, which collects
/// geometry between a LineShape's Visit and its Accept call. Each element that needs its own
/// transform or clip pushes the current state onto two stacks on entry and pops it on exit, so
/// Begin and End calls must pair up in strict nesting order.
/// </summary>
internal class GraphicsRenderer : ExportState
{
	/// <summary>
	/// A copy of the generic typographic format with trailing spaces measured, so a string that
	/// ends in spaces is laid out at its full width; it is used for both filled and stroked text.
	/// </summary>
	private static readonly System.Drawing.StringFormat typographicFormat;

	private readonly IWarningSink warningSink;

	/// <summary>
	/// Holds the surface of the current Render call; every Visit method draws onto it.
	/// </summary>
	private System.Drawing.Graphics graphics;

	/// <summary>
	/// Replaced by a new loader on each Render call and disposed when the walk ends.
	/// </summary>
	private FontLoader fontLoader;

	internal bool isPrinting;

	/// <summary>
	/// When true, PushState builds each clip region itself with SetClipFromShape instead of running
	/// the clip path through pathBuilder.
	/// </summary>
	internal bool clipEnabled;

	private readonly System.Collections.Stack clipStack = new System.Collections.Stack();

	private readonly System.Collections.Stack transformStack = new System.Collections.Stack();

	internal readonly PathBuilder4 pathBuilder = new PathBuilder4();

	static GraphicsRenderer()
	{
		typographicFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
		typographicFormat.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
	}

	public GraphicsRenderer()
		: this((IWarningSink)null)
	{
	}

	/// <summary>
	/// A null sink is swapped for EffectStyles.NullSink, so warningSink is never null after
	/// construction.
	/// </summary>
	public GraphicsRenderer(IWarningSink warnings)
	{
		IWarningSink sink;
		if (warnings == null)
		{
			sink = EffectStyles.NullSink;
		}
		else
		{
			sink = warnings;
		}
		warningSink = sink;
	}

	public void Render(TreeNode node, System.Drawing.Graphics target)
	{
		if (node == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		if (target == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
		}
		// The tree's coordinates are taken as points, so the unit is switched to Point with a
		// scale of 1 for the walk, and the caller's unit and scale are put back afterwards.
		System.Drawing.GraphicsUnit pageUnit = target.PageUnit;
		target.PageUnit = System.Drawing.GraphicsUnit.Point;
		float pageScale = target.PageScale;
		target.PageScale = 1f;
		graphics = target;
		FontLoader loader = (fontLoader = new FontLoader());
		try
		{
			node.Accept((ExportState)this);
		}
		finally
		{
			((System.IDisposable)loader)?.Dispose();
		}
		target.PageScale = pageScale;
		target.PageUnit = pageUnit;
	}

	public System.Drawing.SizeF Render(TreeNode node, System.Drawing.SizeF size, System.Drawing.Graphics target, float x, float y, float scale)
	{
		if (node == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		if (target == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		if (scale <= 0f)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		// The scale is prepended, so it applies to the tree's coordinates before the x,y offset
		// and the caller's own transform.
		System.Drawing.Drawing2D.Matrix matrix = CreateBaseTransform(target, x, y);
		matrix.Scale(scale, scale, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		System.Drawing.Drawing2D.Matrix transform = target.Transform;
		target.Transform = matrix;
		Render(node, target);
		target.Transform = transform;
		// The returned size is in the target's page units, times scale; with PageUnit Point,
		// PageScale 1, size 100x50 and scale 2, the result is 200x100.
		System.Drawing.PointF pointF = PointsToPageUnits(size.ToPointF(), target);
		return new System.Drawing.SizeF(pointF.X * scale, pointF.Y * scale);
	}

	public float Render(TreeNode node, System.Drawing.SizeF size, System.Drawing.Graphics target, float x, float y, float width, float height)
	{
		if (node == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		if (target == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		if (width <= 0f)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		if (height <= 0f)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		System.Drawing.Drawing2D.Matrix matrix = CreateBaseTransform(target, x, y);
		// The box is converted to points so that it matches the units of size; the smaller of the
		// two ratios keeps the aspect ratio and fits the tree inside the box. A 200x100 point box
		// and a 100x100 size give 2 and 1, so the factor 1 is used and returned.
		System.Drawing.PointF pointF = PageUnitsToPoints(new System.Drawing.PointF(width, height), target);
		float num = pointF.X / size.Width;
		float num2 = pointF.Y / size.Height;
		float num3 = System.Math.Min(num, num2);
		matrix.Scale(num3, num3, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		System.Drawing.Drawing2D.Matrix transform = target.Transform;
		target.Transform = matrix;
		Render(node, target);
		target.Transform = transform;
		return num3;
	}

	/// <summary>
	/// Rebuilds the caller's transform for a Point page unit. The linear part is kept, the offset
	/// is converted from the caller's page units to points, and a translation to x,y, also
	/// converted to points, is prepended so it applies before the caller's transform.
	/// </summary>
	private static System.Drawing.Drawing2D.Matrix CreateBaseTransform(System.Drawing.Graphics target, float x, float y)
	{
		System.Drawing.Drawing2D.Matrix transform = target.Transform;
		System.Drawing.PointF pointF = PageUnitsToPoints(new System.Drawing.PointF(transform.OffsetX, transform.OffsetY), target);
		float[] elements = transform.Elements;
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(elements[0], elements[1], elements[2], elements[3], pointF.X, pointF.Y);
		System.Drawing.PointF pointF2 = PageUnitsToPoints(new System.Drawing.PointF(x, y), target);
		matrix.Translate(pointF2.X, pointF2.Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		return matrix;
	}

	/// <summary>
	/// World and Point need no unit change; every case, those two included, is then multiplied by
	/// PageScale. With Point and a PageScale of 2, a value of 10 becomes 20. Document is converted
	/// as pixels at 300 dpi.
	/// </summary>
	private static System.Drawing.PointF PageUnitsToPoints(System.Drawing.PointF value, System.Drawing.Graphics target)
	{
		switch (target.PageUnit)
		{
		case System.Drawing.GraphicsUnit.World:
		case System.Drawing.GraphicsUnit.Point:
			break;
		case System.Drawing.GraphicsUnit.Pixel:
			value.X = (float)UnitConverter.PixelsToPointsAtDpi(value.X, target.DpiX);
			value.Y = (float)UnitConverter.PixelsToPointsAtDpi(value.Y, target.DpiY);
			break;
		case System.Drawing.GraphicsUnit.Inch:
			value.X = (float)UnitConverter.InchesToPoints(value.X);
			value.Y = (float)UnitConverter.InchesToPoints(value.Y);
			break;
		case System.Drawing.GraphicsUnit.Document:
			value.X = (float)UnitConverter.PixelsToPointsAtDpi(value.X, 300.0);
			value.Y = (float)UnitConverter.PixelsToPointsAtDpi(value.Y, 300.0);
			break;
		case System.Drawing.GraphicsUnit.Millimeter:
			value.X = (float)UnitConverter.MillimetersToPoints(value.X);
			value.Y = (float)UnitConverter.MillimetersToPoints(value.Y);
			break;
		case System.Drawing.GraphicsUnit.Display:
			// Display is converted as pixels at 100 dpi when both resolutions are at least 300, as
			// on printers, and at the device resolution otherwise.
			if (target.DpiX >= 300f && target.DpiY >= 300f)
			{
				value.X = (float)UnitConverter.PixelsToPointsAtDpi(value.X, 100.0);
				value.Y = (float)UnitConverter.PixelsToPointsAtDpi(value.Y, 100.0);
			}
			else
			{
				value.X = (float)UnitConverter.PixelsToPointsAtDpi(value.X, target.DpiX);
				value.Y = (float)UnitConverter.PixelsToPointsAtDpi(value.Y, target.DpiY);
			}
			break;
		default:
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		return new System.Drawing.PointF(value.X * target.PageScale, value.Y * target.PageScale);
	}

	private static System.Drawing.PointF PointsToPageUnits(System.Drawing.PointF value, System.Drawing.Graphics target)
	{
		// Finds how many points one page unit holds and divides by it; if one unit is 2 points, 10
		// points become 5 units.
		System.Drawing.PointF pointF = PageUnitsToPoints(new System.Drawing.PointF(1f, 1f), target);
		return new System.Drawing.PointF(value.X / pointF.X, value.Y / pointF.Y);
	}

	public override void Visit(TextElement2 element)
	{
		// Text smaller than 0.1 is skipped entirely, so no state is pushed and no restore is
		// called.
		if (element.FontInfo().Size() < 0.1f)
		{
			return;
		}
		// The text scope always saves the transform, so the font transform prepended below is
		// undone by EndTextScope.
		BeginTextScope(element);
		System.Drawing.PointF point = GetTextOrigin(element);
		if (element.FontInfo().HasTransform())
		{
			System.Drawing.Drawing2D.Matrix matrix = GeometryHelper.ToMatrix(element.Transform());
			try
			{
				graphics.MultiplyTransform(matrix, System.Drawing.Drawing2D.MatrixOrder.Prepend);
			}
			finally
			{
				((System.IDisposable)matrix)?.Dispose();
			}
		}
		// Fill and stroke are each drawn only when their color differs from ArgbColor.Empty; with
		// both set, the stroke outline is drawn over the filled glyphs.
		if (ArgbColor.AreDifferent(element.FillColor(), ArgbColor.Empty))
		{
			ChildInfo color = new ChildInfo(element.FillColor());
			System.Drawing.Brush brush = BrushFactory.CreateBrush((BrushElement)color);
			try
			{
				System.Drawing.Font font2 = FontResolver.ResolveFont(element.FontInfo(), fontLoader);
				try
				{
					graphics.DrawString(element.Text(), font2, brush, point, typographicFormat);
				}
				finally
				{
					((System.IDisposable)font2)?.Dispose();
				}
			}
			finally
			{
				((System.IDisposable)brush)?.Dispose();
			}
		}
		if (ArgbColor.AreDifferent(element.StrokeColor(), ArgbColor.Empty))
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
			try
			{
				System.Drawing.Font font = FontResolver.ResolveFont(element.FontInfo(), fontLoader);
				try
				{
					// The outline path takes its em size from FontInfo().Size() in world units,
					// not from the resolved font's size.
					graphicsPath.AddString(element.Characters(), font.FontFamily, (int)font.Style, element.FontInfo().Size(), point, typographicFormat);
				}
				finally
				{
					((System.IDisposable)font)?.Dispose();
				}
				Pen2 pen = new Pen2(element.StrokeColor());
				System.Drawing.Pen pen2 = PenConverter.ToPen(pen);
				try
				{
					graphics.DrawPath(pen2, graphicsPath);
				}
				finally
				{
					((System.IDisposable)pen2)?.Dispose();
				}
			}
			finally
			{
				((System.IDisposable)graphicsPath)?.Dispose();
			}
		}
		EndTextScope(element);
		element.FontInfo().State().Restore();
	}

	private System.Drawing.PointF GetTextOrigin(TextElement2 element)
	{
		System.Drawing.PointF result = new System.Drawing.PointF(element.X(), element.Y());
		// For the matching baseline value, X is kept but Y is replaced rather than offset: with
		// size 12, descent 3 and ascent 9 the origin Y is -(12 + 6 - 9) = -9.
		if (element.FontInfo().Baseline() == LanvoDex.Actions.PdfNamedAction.b("", 18))
		{
			result.Y = 0f - (element.FontInfo().Size() + element.FontInfo().Descent() * 2f - element.FontInfo().Ascent());
		}
		return result;
	}

	/// <summary>
	/// Visit and Visit2 bracket a layout element's children, so its transform and clip cover
	/// everything drawn inside it.
	/// </summary>
	public override void Visit(LayoutElement2 element)
	{
		BeginScope(element);
	}

	public override void Visit2(LayoutElement2 element)
	{
		EndScope(element);
	}

	/// <summary>
	/// Opens the shape's scope and starts collecting geometry; the path nodes visited next add to
	/// pathBuilder until Accept closes the shape.
	/// </summary>
	public override void Visit(LineShape shape)
	{
		BeginScope(shape);
		pathBuilder.Visit(shape);
	}

	public override void Accept(LineShape shape)
	{
		pathBuilder.Accept(shape);
		// The fill is drawn before the stroke so the outline stays visible on top; either one may
		// be absent.
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = pathBuilder.CreatePath();
		try
		{
			if (shape.Fill() != null)
			{
				System.Drawing.Brush brush = BrushFactory.CreateBrush(shape.Fill());
				try
				{
					graphics.FillPath(brush, graphicsPath);
				}
				finally
				{
					((System.IDisposable)brush)?.Dispose();
				}
			}
			if (shape.Stroke() != null)
			{
				System.Drawing.Pen pen = PenConverter.ToPen(shape.Stroke());
				try
				{
					graphics.DrawPath(pen, graphicsPath);
				}
				finally
				{
					((System.IDisposable)pen)?.Dispose();
				}
			}
		}
		finally
		{
			((System.IDisposable)graphicsPath)?.Dispose();
		}
		// The scope is closed only after drawing, so the shape is drawn under its own transform
		// and clip.
		EndScope(shape);
	}

	public override void Visit(PdfPath2 path)
	{
		pathBuilder.Visit(path);
	}

	public override void Visit2(PdfPath2 path)
	{
		pathBuilder.Visit2(path);
	}

	public override void Visit(ActionCollection actions)
	{
		pathBuilder.Visit(actions);
	}

	public override void Visit(BezierElement bezier)
	{
		pathBuilder.Visit(bezier);
	}

	public override void Visit(PointPath pointPath)
	{
		pathBuilder.Visit(pointPath);
	}

	public override void Visit(BezierSegment segment)
	{
		pathBuilder.Visit(segment);
	}

	public override void Visit(LineElement line)
	{
		// A missing line or pen draws nothing.
		if (line != null && line.Pen != null)
		{
			System.Drawing.Pen pen = Pen2.ToGdiPen(line.Pen);
			try
			{
				graphics.DrawLine(pen, line.Start, line.End);
			}
			finally
			{
				((System.IDisposable)pen)?.Dispose();
			}
		}
	}

	public override void Visit(PaperImage image)
	{
		// Any failure of the first attempt triggers one retry with a compatible copy; an exception
		// from the retry propagates.
		try
		{
			DrawImage(image);
		}
		catch
		{
			DrawImage(PaperImage.CreateCompatibleCopy(image));
		}
	}

	private void DrawImage(PaperImage paperImage)
	{
		// Children are attached before the crop and format data are read from the image.
		TreeHelper.AttachChildren((TreeNode)paperImage, paperImage.Children());
		System.Drawing.Image image = System.Drawing.Image.FromStream((System.IO.Stream)new System.IO.MemoryStream(paperImage.ImageData()));
		try
		{
			ImageAttributes2 crop = paperImage.Parent2();
			System.Drawing.Imaging.ImageAttributes imageAttributes = null;
			if (paperImage.FormatInfo() != null)
			{
				imageAttributes = new System.Drawing.Imaging.ImageAttributes();
				imageAttributes.SetColorKey(paperImage.FormatInfo().ColorLow().ToColor(), paperImage.FormatInfo().ColorHigh().ToColor());
			}
			System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
			// The source rectangle is in pixels of the decoded image, narrowed by the crop unless
			// it is empty.
			System.Drawing.RectangleF rect = image.GetBounds(ref unit);
			if (!ImageAttributes2.IsEmpty(crop))
			{
				rect = crop.Apply(rect);
			}
			System.Drawing.RectangleF rectangleF = paperImage.Bounds();
			// GDI+ reads three destination points as the upper-left, upper-right and lower-left
			// corners, so the image is mapped onto the element's bounds under the current
			// transform.
			System.Drawing.PointF[] destPoints = new System.Drawing.PointF[3]
			{
				rectangleF.Location,
				new System.Drawing.PointF(rectangleF.X + rectangleF.Width, rectangleF.Y),
				new System.Drawing.PointF(rectangleF.X, rectangleF.Y + rectangleF.Height)
			};
			graphics.DrawImage(image, destPoints, rect, unit, imageAttributes);
		}
		finally
		{
			((System.IDisposable)image)?.Dispose();
		}
	}

	private void BeginScope(IPageSource source)
	{
		// The flags are worked out again from the same source in EndScope; if they come out
		// differently, the pops would not match the pushes and the stacks would drift out of line.
		PushState(source, ActionHelper.IsUnresolvedReference(source), ActionHelper.HasNonEmptyEntries(source));
	}

	private void BeginTextScope(TextElement2 element)
	{
		PushState((IPageSource)element, true, ActionHelper.HasNonEmptyEntries((IPageSource)element));
	}

	private void EndTextScope(TextElement2 element)
	{
		PopState(true, ActionHelper.HasNonEmptyEntries((IPageSource)element));
	}

	private void PushState(IPageSource source, bool saveTransform, bool saveClip)
	{
		if (saveTransform)
		{
			transformStack.Push(graphics.Transform.Clone());
			TransformMatrix2 pageTransform = (TransformMatrix2.AreEqual(source.Page(), (TransformMatrix2)null) ? new TransformMatrix2() : source.Page());
			System.Drawing.Drawing2D.Matrix matrix = GeometryHelper.ToMatrix(pageTransform);
			try
			{
				graphics.MultiplyTransform(matrix, System.Drawing.Drawing2D.MatrixOrder.Prepend);
			}
			finally
			{
				((System.IDisposable)matrix)?.Dispose();
			}
		}
		if (saveClip)
		{
			// The clip is saved after the transform change, in the coordinates of the new
			// transform, and PopState restores it before restoring the transform so that the saved
			// region is read back in those same coordinates.
			clipStack.Push(graphics.Clip.Clone());
			if (clipEnabled)
			{
				SetClipFromShape(source.ClipPath());
				// Returning here is safe because the transform step is already done; both branches
				// intersect with the existing clip, so nested scopes can only narrow it.
				return;
			}
			source.ClipPath().Accept((ExportState)pathBuilder);
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = pathBuilder.CreatePath();
			try
			{
				graphics.SetClip(graphicsPath, System.Drawing.Drawing2D.CombineMode.Intersect);
			}
			finally
			{
				((System.IDisposable)graphicsPath)?.Dispose();
			}
		}
	}

	/// <summary>
	/// Builds a GDI+ path from the shape's subpaths without using pathBuilder. Each child of a
	/// subpath starts again from the subpath's origin, not from where the previous child ended, and
	/// children of any other type are skipped.
	/// </summary>
	private void SetClipFromShape(LineShape shape)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		System.Collections.IEnumerator enumerator = shape.GetChildren().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PdfPath2 subpath = (PdfPath2)enumerator.Current;
				System.Collections.IEnumerator enumerator2 = subpath.GetChildren().GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						TreeNode child = (TreeNode)enumerator2.Current;
						System.Drawing.PointF[] array;
						if (child is PointPath)
						{
							PointPath pointPath = (PointPath)child;
							System.Collections.ArrayList points = pointPath.Points();
							// The origin is followed by every point, so n points give n + 1
							// vertices for AddLines.
							array = new System.Drawing.PointF[points.Count + 1];
							array[0] = subpath.Origin();
							int num = 0;
							while (num < points.Count)
							{
								array[num + 1] = (System.Drawing.PointF)points[num];
								num++;
							}
							graphicsPath.AddLines(array);
							continue;
						}
						if (child is BezierElement)
						{
							BezierElement bezier = (BezierElement)child;
							BezierPoint[] array2 = bezier.Segments();
							// AddBeziers needs a start point plus three points per curve, so two
							// segments give 7 points: origin, then control1, control2 and end for
							// each segment.
							array = new System.Drawing.PointF[array2.Length * 3 + 1];
							array[0] = subpath.Origin();
							for (int i = 0; i < array2.Length; i++)
							{
								BezierPoint point = array2[i];
								array[i * 3 + 1] = point.Control1();
								array[i * 3 + 2] = point.Control2();
								array[i * 3 + 3] = point.End();
							}
							graphicsPath.AddBeziers(array);
							continue;
						}
						if (!(child is ActionCollection))
						{
							continue;
						}
						ActionCollection actions = (ActionCollection)child;
						System.Drawing.PointF[] array4 = new System.Drawing.PointF[actions.get_Items().Count * 3 + 1];
						array4[0] = subpath.Origin();
						for (int j = 0; j < actions.get_Items().Count; j++)
						{
							BezierPoint point2 = (BezierPoint)actions.get_Items()[j];
							array4[j * 3 + 1] = point2.Control1();
							array4[j * 3 + 2] = point2.Control2();
							array4[j * 3 + 3] = point2.End();
						}
						graphicsPath.AddBeziers(array4);
					}
				}
				finally
				{
					(enumerator2 as System.IDisposable)?.Dispose();
				}
				// Only subpaths marked closed are joined back to their start; the others stay open
				// in the clip path.
				if (subpath.IsClosed())
				{
					graphicsPath.CloseFigure();
				}
			}
		}
		finally
		{
			(enumerator as System.IDisposable)?.Dispose();
		}
		graphics.SetClip(graphicsPath, System.Drawing.Drawing2D.CombineMode.Intersect);
	}

	private void EndScope(IPageSource source)
	{
		PopState(ActionHelper.IsUnresolvedReference(source), ActionHelper.HasNonEmptyEntries(source));
	}

	private void PopState(bool restoreTransform, bool restoreClip)
	{
		// The clip is popped before the transform, the reverse of the push order, so each region
		// is restored under the transform it was saved with.
		if (restoreClip)
		{
			graphics.Clip = (System.Drawing.Region)clipStack.Pop();
		}
		if (restoreTransform)
		{
			graphics.Transform = (System.Drawing.Drawing2D.Matrix)transformStack.Pop();
		}
	}
}
