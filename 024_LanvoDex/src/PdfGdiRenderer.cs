/*
 * Builds a tree of layout elements under rootGroup from metafile drawing calls. The page transform
 * scales that tree to the target size. Each call reads the pen, brush, fill mode, transform and
 * clip from the player state's device context, then wraps the resulting shape in a group that
 * carries the current clip shape before adding it under the root. Between BeginRecording and
 * EndRecording, segments gather in currentPath and ApplyPendingState moves them into pendingShape;
 * the fill, stroke or clip-combine calls then commit pendingShape and clear it. When the clip
 * context reports clipping, the clipped ShapeFactory methods and PdfPath2 append helpers replace
 * the plain path calls.
 */
using System;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.Actions;

internal partial class PdfGdiRenderer : GdiRendererBase
{
	/// <summary>
	/// isClipped is read once here and chooses the clipped or plain code path for every later call;
	/// Initialize must run before any drawing because AddToRoot adds to rootGroup.
	/// </summary>
	internal PdfGdiRenderer(PageInfo page, SizeF targetSize, bool enabled, ClipContext clipContext) : base(page, enabled)
	{
		this.page = page;
		this.targetSize = targetSize;
		isClipped = clipContext.IsClipped();
		Initialize();
	}

	internal PointF GetCurrentPoint()
	{
		return GetPlayerState().GetCurrentPosition();
	}

	internal void SetCurrentPoint(PointF point)
	{
		GetPlayerState().SetCurrentPosition(point);
	}

	/// <summary>
	/// Scales each axis independently. For example, bounds 200x100 at (50,20) with a 400x100 target
	/// give scaleX 2 and scaleY 1, and the prepended translate moves (50,20) to the origin before
	/// scaling. A fresh matrix is set on each call, so repeated calls do not compound.
	/// </summary>
	internal LayoutElement2 GetPageTransform()
	{
		float scaleX = targetSize.Width / page.GetBounds().Width;
		float scaleY = targetSize.Height / page.GetBounds().Height;
		rootGroup.SetParentElement(new TransformMatrix2(scaleX, 0f, 0f, scaleY, 0f, 0f));
		rootGroup.Page().Translate(0f - page.GetBounds().X, 0f - page.GetBounds().Y, MatrixOrder.Prepend);
		return rootGroup;
	}

	/// <summary>
	/// Removes only the page scaling; the children already added to the root stay in place.
	/// </summary>
	internal LayoutElement2 ResetTransform()
	{
		rootGroup.SetParentElement(null);
		return rootGroup;
	}

	/// <summary>
	/// Replaces rootGroup, so everything drawn before this call is no longer reachable from the new
	/// root.
	/// </summary>
	public void Reinitialize()
	{
		Initialize();
	}

	private void Initialize()
	{
		rootGroup = new LayoutElement2();
		rootGroup.SetElementStyle(LineShape.FromRectangle(page.GetBounds()));
	}

	/// <summary>
	/// With the UpdateCP alignment flag set, the origin argument is ignored: text starts at the
	/// current position, which then advances by the summed text size. The background is added
	/// before the text element, so the text sits after it in root order.
	/// </summary>
	internal override void DrawText(PointF origin, string text, SizeF[] charSizes, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		DeviceContext deviceContext = GetPlayerState().GetDeviceContext();
		bool updateCurrentPosition = (deviceContext.GetTextAlign() & GdiTextAlign.UpdateCP) != 0;
		// Replacement happens before measuring, so the measured widths match the text that is
		// actually emitted.
		text = ReplaceControlChars(text);
		if (charSizes == null)
		{
			charSizes = MeasureCharacters(text);
		}
		SizeF textSize = SumSizes(charSizes);
		SizeF boundsSize = AddDescent(textSize);
		if (updateCurrentPosition)
		{
			origin = GetPlayerState().GetCurrentPosition();
			GetPlayerState().SetCurrentPosition(GeneralUtils.AddSize(origin, textSize));
		}
		TransformMatrix2 transform = deviceContext.GetTextTransform(origin, boundsSize, graphicsMode, scaleX, scaleY);
		DrawTextBackground(boundsSize, transform);
		AddTextElement(text, charSizes, transform, graphicsMode, scaleX, scaleY);
	}

	/// <summary>
	/// Each code from CharEnumerable becomes either the PdfNamedAction.b result, when it is a
	/// control code, or the CharFormatter.ToText form of that code.
	/// </summary>
	private string ReplaceControlChars(string text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		IEnumerator enumerator = new CharEnumerable(text).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int code = (int)enumerator.Current;
				stringBuilder.Append(IsControlChar(code) ? PdfNamedAction.b("", 1) : CharFormatter.ToText(code));
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Codes 0-31 and 128-159 count as control codes. 127 and any negative code return false.
	/// </summary>
	private bool IsControlChar(int code)
	{
		if (code >= 0 && code <= 31)
		{
			return true;
		}
		if (code < 128)
		{
			return false;
		}
		return code <= 159;
	}

	/// <summary>
	/// Only the measured width is kept and the height is set to zero. For example, widths 5, 6 and
	/// 7 sum to (18, 0), and AddDescent then makes the height equal to the font descent.
	/// </summary>
	private SizeF[] MeasureCharacters(string text)
	{
		ArrayList arrayList = new ArrayList();
		IEnumerator enumerator = new CharEnumerable(text).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				int code = (int)enumerator.Current;
				SizeF sizeF = GetPlayerState().GetDeviceContext().MeasureText(CharFormatter.ToText(code));
				arrayList.Add(new SizeF(sizeF.Width, 0f));
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return (SizeF[])arrayList.ToArray(typeof(SizeF));
	}

	private SizeF SumSizes(SizeF[] sizes)
	{
		SizeF result = new SizeF(0f, 0f);
		for (int i = 0; i < sizes.Length; i++)
		{
			result += sizes[i];
		}
		return result;
	}

	private SizeF AddDescent(SizeF size)
	{
		return new SizeF(size.Width, size.Height + GetPlayerState().GetDeviceContext().GetFont().GetDescent());
	}

	/// <summary>
	/// The text sits at (0,0) inside a group whose parent is the text transform, so the transform
	/// alone positions it. The background colour of the text element is transparent because
	/// DrawTextBackground paints the background separately.
	/// </summary>
	private void AddTextElement(string text, SizeF[] charSizes, TransformMatrix2 transform, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		DeviceContext deviceContext = GetPlayerState().GetDeviceContext();
		LayoutElement2 group = new LayoutElement2();
		group.SetParentElement(transform);
		PointF location = default(PointF);
		TextElement2 value = new TextElement2(deviceContext.GetFont(), deviceContext.GetTextColor(), ArgbColor.Transparent, location, text, 0f);
		group.Add3(value);
		AddToRoot(group);
	}

	/// <summary>
	/// A background colour with zero alpha draws nothing. Otherwise a rectangle filled with that
	/// colour is added under a copy of the text transform.
	/// </summary>
	private void DrawTextBackground(SizeF size, TransformMatrix2 transform)
	{
		if (GetPlayerState().GetDeviceContext().GetBackgroundColor().GetAlpha() == 0)
		{
			return;
		}
		PointF origin = default(PointF);
		LineShape shape = CreateTextBounds(origin, size);
		shape.SetBrush(new ChildInfo(GetPlayerState().GetDeviceContext().GetBackgroundColor()));
		shape.SetTransform(transform.Clone());
		AddToRoot(shape);
	}

	/// <summary>
	/// The box top is origin.Y minus the font ascent, so it begins above the baseline and extends
	/// down by the given height.
	/// </summary>
	private LineShape CreateTextBounds(PointF origin, SizeF size)
	{
		return LineShape.FromRectangle(new RectangleF(new PointF(origin.X, origin.Y - GetPlayerState().GetDeviceContext().GetFont().GetAscent()), size));
	}

	/// <summary>
	/// A zero-length line with a pen of the given colour and no fill, so only the pen's width
	/// shows.
	/// </summary>
	internal override void DrawPointMarker(PointF point, ArgbColor color)
	{
		LineShape shape = LineShape.FromLine(point, point);
		shape.SetPen(new Pen2(color));
		AddShape(shape, false, false);
	}

	/// <summary>
	/// Outside recording, a stroked line is drawn from the current position, and the current
	/// position is not changed here. While recording, the segment joins the open path. The clipped
	/// helper takes the path by ref and may replace it.
	/// </summary>
	internal override void MoveOrLineTo(PointF point)
	{
		if (!isRecording)
		{
			LineShape shape = LineShape.FromLine(GetPlayerState().GetCurrentPosition(), point);
			AddShape(shape, true, false);
			return;
		}
		EnsurePath();
		PointF[] points = new PointF[2];
		points[0] = GetPlayerState().GetCurrentPosition();
		points[1] = point;
		if (!isClipped)
		{
			currentPath.AddPolyline(points);
			return;
		}
		PdfPath2.AppendPoints(ref currentPath, points);
	}

	internal override void FillAndStrokeRectangle(RectangleF rect)
	{
		LineShape shape = LineShape.FromRectangle(rect);
		AddShape(shape, true, true);
	}

	internal override void FillRectangle(RectangleF rect)
	{
		LineShape shape = LineShape.FromRectangle(rect);
		AddShape(shape, false, true);
	}

	/// <summary>
	/// useBackground swaps the device brush for a solid background-colour brush, but only when the
	/// context has a brush; with no brush the shape has neither pen nor brush and is dropped.
	/// </summary>
	internal override void SetClipRectangle(RectangleF rect)
	{
		LineShape shape = LineShape.FromRectangle(rect);
		AddShape(shape, false, true, true);
	}

	/// <summary>
	/// Each region rectangle becomes one subpath of a single shape, styled with the given pen and
	/// brush rather than those of the device context.
	/// </summary>
	internal override void AddPolyItems(GdiRegion region, Pen2 pen, BrushElement brush)
	{
		LineShape shape = new LineShape();
		for (int i = 0; i < region.Rectangles().Count; i++)
		{
			shape.Add3(PdfPath2.CreateRectangle((RectangleF)region.Rectangles()[i]));
		}
		AddStyledShape(shape, pen, brush);
	}

	/// <summary>
	/// Outside recording the polygon is only stroked; while recording its points extend the open
	/// path, which stays unclosed until ApplyPendingState.
	/// </summary>
	internal override void DrawPolygon(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (!isRecording)
		{
			LineShape shape = isClipped ? ShapeFactory.CreateClippedShape(points, false) : ShapeFactory.CreateShape(points, false);
			AddShape(shape, true, false);
			return;
		}
		EnsurePath();
		if (!isClipped)
		{
			currentPath.AddPolyline(points);
			return;
		}
		PdfPath2.AppendPoints(ref currentPath, points);
	}

	internal override void DrawBezier(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (!isRecording)
		{
			LineShape shape = isClipped ? ShapeFactory.CreateClippedShape(points) : ShapeFactory.CreateShape(points);
			AddShape(shape, true, false);
			return;
		}
		if (!isClipped)
		{
			EnsurePath();
			currentPath.AddBeziers(points);
			return;
		}
		// Moving the current point first makes a newly created clipped path start at the first
		// Bezier point; if a path already exists, only the current position changes.
		SetCurrentPoint(points[0]);
		EnsurePath();
		PdfPath2.AppendBeziers(ref currentPath, points);
	}

	/// <summary>
	/// Unlike the single-polygon calls, an empty array is not rejected here. Unclipped recording
	/// moves each polygon into pendingShape as its own open path, while clipped recording appends
	/// all polygons to one path.
	/// </summary>
	internal override void DrawPolyPolygon(PointF[][] polygons)
	{
		if (!isRecording)
		{
			LineShape shape = isClipped ? ShapeFactory.CreateClippedShape(polygons, false) : ShapeFactory.CreateShape(polygons, false);
			AddShape(shape, true, false);
			return;
		}
		if (!isClipped)
		{
			for (int i = 0; i < polygons.Length; i++)
			{
				EnsurePath();
				currentPath.AddPolyline(polygons[i]);
				ApplyPendingState(false);
			}
			return;
		}
		EnsurePath();
		for (int i = 0; i < polygons.GetLength(0); i++)
		{
			PdfPath2.AppendPoints(ref currentPath, polygons[i]);
		}
	}

	internal override void DrawPolyline(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (isRecording && !isClipped)
		{
			EnsurePath();
			currentPath.AddPolyline(points);
			ApplyPendingState(true);
			return;
		}
		// In clipped mode the built shape's first child becomes currentPath, so EnsurePath keeps
		// it and later recorded segments are appended to it.
		LineShape shape = isClipped ? ShapeFactory.CreateClippedShape(points, true) : ShapeFactory.CreateShape(points, true);
		if (isClipped)
		{
			currentPath = (PdfPath2)shape.GetChild(0);
		}
		AddShape(shape, true, true);
	}

	internal override void FillPolyPolygon(PointF[][] polygons)
	{
		if (polygons.Length <= 0)
		{
			return;
		}
		// While recording unclipped, each polygon is moved into pendingShape as a closed path;
		// otherwise one shape is both stroked and filled.
		if (isRecording && !isClipped)
		{
			for (int i = 0; i < polygons.Length; i++)
			{
				EnsurePath();
				currentPath.AddPolyline(polygons[i]);
				ApplyPendingState(true);
			}
			return;
		}
		LineShape shape = isClipped ? ShapeFactory.CreateClippedShape(polygons, true) : ShapeFactory.CreateShape(polygons, true);
		AddShape(shape, true, true);
	}

	/// <summary>
	/// RectangleF.IsEmpty is true for a zero or negative width or height, so such arcs are skipped.
	/// Arcs are stroke-only, while ellipses and pies are stroked and filled.
	/// </summary>
	internal override void DrawArc(RectangleF rect, PointF start, PointF end)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		LineShape shape = isClipped ? ShapeFactory.CreateClippedArc(rect, start, end) : ShapeFactory.CreateArc(rect, start, end);
		AddShape(shape, true, false);
	}

	internal override void DrawEllipse(RectangleF rect)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		LineShape shape = isClipped ? ShapeFactory.CreateClippedShape(rect) : ShapeFactory.CreateShape(rect);
		AddShape(shape, true, true);
	}

	internal override void DrawArcRectangle(RectangleF rect, PointF start, PointF end)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		LineShape shape = isClipped ? ShapeFactory.CreateClippedPie(rect, start, end) : ShapeFactory.CreatePie(rect, start, end);
		AddShape(shape, true, true);
	}

	/// <summary>
	/// Has no empty-rectangle guard, unlike the other arc and ellipse calls.
	/// </summary>
	internal override void ClipArcRectangle(RectangleF rect, PointF start, PointF end)
	{
		LineShape shape = isClipped ? ShapeFactory.CreateClippedShape(rect, start, end) : ShapeFactory.CreateShape(rect, start, end);
		AddShape(shape, true, true);
	}

	internal override void FillRoundRectangle(RectangleF rect, SizeF cornerSize)
	{
		LineShape shape = isClipped ? ShapeFactory.CreateClippedShape(rect, cornerSize) : ShapeFactory.CreateShape(rect, cornerSize);
		AddShape(shape, true, true);
	}

	/// <summary>
	/// The image takes destRect's position and size, and its group's parent is a copy of the
	/// current graphics transform.
	/// </summary>
	internal override void DrawImageData(RectangleF sourceRect, RectangleF destRect, byte[] imageData)
	{
		LayoutElement2 group = new LayoutElement2();
		PointF location = new PointF(destRect.Left, destRect.Top);
		SizeF size = new SizeF(destRect.Width, destRect.Height);
		PaperImage value = new PaperImage(location, size, imageData);
		group.Add3(value);
		group.SetParentElement(GetPlayerState().GetDeviceContext().GetGraphicsState().GetTransform().Clone());
		AddToRoot(group);
	}

	internal override void DrawTransformedImage(RectangleF sourceRect, RectangleF destRect, TransformMatrix2 transform, byte[] imageData)
	{
		LayoutElement2 group = new LayoutElement2();
		PointF location = new PointF(destRect.Left, destRect.Top);
		SizeF size = new SizeF(destRect.Width, destRect.Height);
		PaperImage value = new PaperImage(location, size, imageData);
		group.Add3(value);
		group.SetParentElement(GetPlayerState().GetDeviceContext().GetGraphicsState().GetTransform().Clone());
		// Prepending makes the given transform act on image coordinates before the device
		// transform does.
		group.Page().Multiply(transform, MatrixOrder.Prepend);
		AddToRoot(group);
	}

	private void AddShape(LineShape shape, bool stroke, bool fill)
	{
		AddShape(shape, stroke, fill, false);
	}

	/// <summary>
	/// The pen is copied only when stroking; the brush is used as the device context returns it.
	/// </summary>
	private void AddShape(LineShape shape, bool stroke, bool fill, bool useBackground)
	{
		DeviceContext deviceContext = GetPlayerState().GetDeviceContext();
		Pen2 pen = stroke ? CloneBrushStyle(deviceContext.GetPen()) : null;
		BrushElement brush = fill ? deviceContext.GetBrush() : null;
		if (useBackground && brush != null)
		{
			brush = new ChildInfo(deviceContext.GetBackgroundColor());
		}
		AddStyledShape(shape, pen, brush);
	}

	/// <summary>
	/// Kind 0 builds the copy from the source colour and any other Kind from its brush. The dash
	/// pattern is copied only for a non-zero dash style. If copying throws, the method returns the
	/// pen built so far, or null if construction failed.
	/// </summary>
	public static Pen2 CloneBrushStyle(Pen2 source)
	{
		if (source == null)
		{
			return null;
		}
		Pen2 pen = null;
		try
		{
			if (source.Kind != 0)
			{
				pen = new Pen2(source.GetBrush(), source.GetWidth());
			}
			else
			{
				pen = new Pen2(source.GetColor(), source.GetWidth());
			}
			if (source.GetBrush() != null)
			{
				pen.SetProperty(source.GetBrush());
			}
			pen.SetProperty(source.GetStartCap());
			pen.SetArray(source.GetCompoundArray());
			pen.SetProperty(source.GetEndCap());
			pen.SetMiterLimit(source.GetMiterLimit());
			if (source.GetDashStyle() != 0)
			{
				pen.SetArray(source.GetDashPattern());
			}
			pen.SetProperty(source.GetDashStyle());
			pen.SetProperty(source.GetLineJoin());
			pen.SetProperty(source.GetAlignment());
			pen.Kind = source.Kind;
		}
		catch
		{
		}
		return pen;
	}

	/// <summary>
	/// A shape with neither pen nor brush is dropped. Otherwise it takes a copy of the current
	/// transform, so later transform changes do not move it.
	/// </summary>
	private void AddStyledShape(LineShape shape, Pen2 pen, BrushElement brush)
	{
		if (pen == null && brush == null)
		{
			return;
		}
		shape.SetPen(pen);
		shape.SetBrush(brush);
		DeviceContext deviceContext = GetPlayerState().GetDeviceContext();
		shape.SetFillMode(FillModeConverter.ToFillMode(deviceContext.GetFillMode()));
		shape.SetTransform(deviceContext.GetGraphicsState().GetTransform().Clone());
		AddToRoot(shape);
	}

	/// <summary>
	/// Only acts while recording, and reads the fill mode from the device context.
	/// </summary>
	internal override void SetFillMode(GdiFillMode fillMode)
	{
		if (isRecording)
		{
			pendingShape.SetFillMode(FillModeConverter.ToFillMode(GetPlayerState().GetDeviceContext().GetFillMode()));
		}
	}

	/// <summary>
	/// A clipped path is seeded with the current position; an existing path is kept, so calls keep
	/// extending it.
	/// </summary>
	private void EnsurePath()
	{
		if (currentPath != null)
		{
			return;
		}
		currentPath = isClipped ? new PdfPath2(GetCurrentPoint()) : new PdfPath2();
	}

	internal override void FlushPendingShape()
	{
		ApplyPendingState(true);
	}

	/// <summary>
	/// Starts an empty pending shape and drops any half-built path, so segments from before
	/// recording are not carried in.
	/// </summary>
	internal override void BeginRecording()
	{
		isRecording = true;
		pendingShape = new LineShape();
		currentPath = null;
	}

	/// <summary>
	/// Any open path goes in unclosed, then pendingShape receives the current transform if it has
	/// none.
	/// </summary>
	internal override void EndRecording()
	{
		ApplyPendingState(false);
		ApplyPendingTransform();
		isRecording = false;
	}

	internal override void FlushShapes()
	{
		ApplyPendingTransform();
	}

	/// <summary>
	/// The transform is set only once, so the first flush during a recording fixes it.
	/// </summary>
	private void ApplyPendingTransform()
	{
		if (!isRecording)
		{
			return;
		}
		if (TransformMatrix2.AreEqual(pendingShape.GetTransform(), null))
		{
			pendingShape.SetTransform(GetPlayerState().GetDeviceContext().GetGraphicsState().GetTransform().Clone());
		}
	}

	/// <summary>
	/// Moves the open path into pendingShape and clears currentPath. A missing pendingShape is
	/// recreated only in clipped mode.
	/// </summary>
	public override void ApplyPendingState(bool closed)
	{
		if (currentPath == null)
		{
			return;
		}
		currentPath.SetClosed(closed);
		if (pendingShape == null && isClipped)
		{
			pendingShape = new LineShape();
		}
		pendingShape.Add3(currentPath);
		currentPath = null;
	}

	/// <summary>
	/// Closes the path, fills the pending shape with the device brush and commits it; nothing
	/// happens without both a pending shape and a brush.
	/// </summary>
	internal override void StartPathRecording()
	{
		BrushElement brush = GetPlayerState().GetDeviceContext().GetBrush();
		if (pendingShape == null || brush == null)
		{
			return;
		}
		ApplyPendingState(true);
		pendingShape.SetBrush(brush);
		CommitPendingShape();
	}

	/// <summary>
	/// Strokes the pending shape with the device pen without closing its path, then commits it.
	/// </summary>
	internal override void SetPen()
	{
		Pen2 pen = GetPlayerState().GetDeviceContext().GetPen();
		if (pendingShape == null || pen == null)
		{
			return;
		}
		ApplyPendingState(false);
		pendingShape.SetPen(pen);
		CommitPendingShape();
	}

	/// <summary>
	/// Needs at least a brush or a pen; the pending shape is then committed with both, either of
	/// which may be null.
	/// </summary>
	internal override void FillAndStrokePath()
	{
		BrushElement brush = GetPlayerState().GetDeviceContext().GetBrush();
		Pen2 pen = GetPlayerState().GetDeviceContext().GetPen();
		if (pendingShape == null)
		{
			return;
		}
		if (brush == null && pen == null)
		{
			return;
		}
		ApplyPendingState(false);
		pendingShape.SetBrush(brush);
		pendingShape.SetPen(pen);
		CommitPendingShape();
	}

	private void CommitPendingShape()
	{
		AddToRoot(pendingShape);
		pendingShape = null;
	}

	/// <summary>
	/// The pending shape becomes part of the clip instead of being drawn, and is then discarded.
	/// </summary>
	internal override void CombineClipRegion(GdiRegionMode regionMode)
	{
		if (pendingShape == null)
		{
			return;
		}
		ApplyPendingState(true);
		GetPlayerState().GetDeviceContext().CombineClip(pendingShape, regionMode);
		pendingShape = null;
	}

	/// <summary>
	/// Each element gets its own group styled with the clip shape current at that moment, so later
	/// clip changes do not affect it.
	/// </summary>
	private void AddToRoot(TreeNode element)
	{
		LayoutElement2 group = new LayoutElement2();
		group.SetElementStyle(GetPlayerState().GetDeviceContext().GetClipShape());
		group.Add3(element);
		rootGroup.Add3(group);
	}
}
