/*
 * Turns playback callbacks for metafile records into a tree of vector elements under one root
 * node, whose handle is a rectangle built from the metafile bounds. Each drawing call reads pen,
 * brush, fill mode, transform and clip from the player's current state, builds a shape and wraps
 * it in a node carrying the current clip source before appending it to the root. While inPath is
 * set, line and curve calls add to an open figure, and figures collect in a pending path.
 * ClosePath, StrokePath, FillPath or SetClipRegion later consume that path. The alternateGeometry
 * flag, taken from the options, picks between two sets of path factories and figure-append
 * helpers.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

internal class PageRenderer5 : MetafileRenderer
{
    private readonly SizeF targetSize;

    private readonly MetafileImage metafile;

    /// <summary>
    /// Set by RestoreState and cleared by BeginPath; while set, geometry calls add to currentFigure
    /// instead of emitting shapes.
    /// </summary>
    private bool inPath;

    private DocumentNode rootNode;

    /// <summary>
    /// The open figure that geometry calls extend; SetAntiAlias moves it into currentPath and sets
    /// it back to null.
    /// </summary>
    private PathFigure2 currentFigure;

    /// <summary>
    /// The pending path; it is null after FlushPath or SetClipRegion until RestoreState creates a
    /// new one.
    /// </summary>
    private sprḖ currentPath;

    private bool alternateGeometry;

	internal PageRenderer5(MetafileImage reader, SizeF size, bool flag, DrawingHost options) : base(reader, flag)
	{
		metafile = reader;
		targetSize = size;
		alternateGeometry = options.IsFrozen;
		InitializeRoot();
	}

	internal PointF CurrentPoint
	{
		get
		{
			return Player().Position;
		}
		set
		{
			Player().Position = value;
		}
	}

	/// <summary>
	/// Each read replaces the root's parent matrix. Scale is target size over bounds size, and the
	/// negated bounds origin is combined in prepend order so it acts before the scale. Example:
	/// bounds 200x100 with a 400x50 target give scaleX 2 and scaleY 0.5.
	/// </summary>
	internal DocumentNode ScaledRecords
	{
		get
		{
			float scaleX;
			float scaleY;
			SizeF size = targetSize;
			scaleX = size.Width / metafile.GetBounds().Width;
			scaleY = targetSize.Height / metafile.GetBounds().Height;
			rootNode.SetParent(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
			rootNode.GetParent().ᜀ(-metafile.GetBounds().X, -metafile.GetBounds().Y, MatrixOrder.Prepend);
			return rootNode;
		}
	}

	/// <summary>
	/// Clears any matrix a prior ScaledRecords read set, so the same root is returned in metafile
	/// units.
	/// </summary>
	internal DocumentNode UnscaledRecords
	{
		get
		{
			rootNode.SetParent(null);
			return rootNode;
		}
	}

	/// <summary>
	/// Drops every element collected so far by starting a new root.
	/// </summary>
	public void Reset()
	{
		this.InitializeRoot();
	}

	private void InitializeRoot()
	{
		rootNode = new DocumentNode();
		rootNode.SetHandle(sprḖ.FromRectangleSegment(metafile.GetBounds()));
	}

	/// <summary>
	/// With the UpdateCP alignment bit set, the passed origin is ignored and text starts at the
	/// player position, which then moves by the summed advances. When no advances are given, each
	/// code point is measured. The box height adds the font descent, so widths 5, 7 and 6 with
	/// descent 3 give an 18x3 box.
	/// </summary>
	internal override void DrawString(PointF origin, string text, SizeF[] advances, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		RenderContext context = Player().CurrentState;
		bool updateCurrentPoint = (context.TextAlignment & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiTextAlign.UpdateCP) != 0;
		text = this.ReplaceControlCharacters(text);
		if (advances == null)
		{
			advances = this.MeasureCharacters(text);
		}
		SizeF textSize = this.SumAdvances(advances);
		SizeF boxSize = this.AddDescent(textSize);
		if (updateCurrentPoint)
		{
			origin = Player().Position;
			Player().Position = sprᾘ.AddSize(origin, textSize);
		}
		TransformMatrix transform = context.BuildTransform(origin, boxSize, graphicsMode, scaleX, scaleY);
		this.DrawTextBackground(boxSize, transform);
		this.DrawGlyphs(text, advances, transform, graphicsMode, scaleX, scaleY);
	}

	/// <summary>
	/// Control code points are swapped for a substitute string, and every other code point is
	/// rebuilt from its value.
	/// </summary>
	private string ReplaceControlCharacters(string text)
	{
		int replacementKey = 0;
		StringBuilder builder = new StringBuilder();
		foreach (int codePoint in new CodePointEnumerator(text))
		{
			builder.Append(this.IsControlCharacter(codePoint) ? LanvoDex.Actions.PdfNamedAction.DecryptString("", replacementKey) : CodePoints.FromCodePoint(codePoint));
		}
		return builder.ToString();
	}

	/// <summary>
	/// True for the C0 range 0–31 and the C1 range 128–159; every other value, negative ones
	/// included, returns false.
	/// </summary>
	private bool IsControlCharacter(int codePoint)
	{
		if (codePoint >= 0 && codePoint <= 31)
		{
			return true;
		}
		if (codePoint < 128)
		{
			return false;
		}
		return codePoint <= 159;
	}

	/// <summary>
	/// Only widths are kept and heights are zero, so summed text height in DrawString comes only
	/// from the descent.
	/// </summary>
	private SizeF[] MeasureCharacters(string text)
	{
		ArrayList advances = new ArrayList();
		foreach (int codePoint in new CodePointEnumerator(text))
		{
			SizeF size = Player().CurrentState.MeasureText(CodePoints.FromCodePoint(codePoint));
			advances.Add(new SizeF(size.Width, 0f));
		}
		return (SizeF[])advances.ToArray(typeof(SizeF));
	}

	private SizeF SumAdvances(SizeF[] advances)
	{
		SizeF sizeF = new SizeF(0f, 0f);
		for (int i = 0; i < advances.Length; i++)
		{
			sizeF = sizeF + advances[i];
		}
		return sizeF;
	}

	private SizeF AddDescent(SizeF size)
	{
		return new SizeF(size.Width, size.Height + Player().CurrentState.CurrentFont.Descent);
	}

	/// <summary>
	/// All glyphs share one group node under the text transform. Each glyph gets its own offset
	/// from the running position, which grows by advances[index], so advances needs at least one
	/// entry per code point.
	/// </summary>
	private void DrawGlyphs(string text, SizeF[] advances, TransformMatrix transform, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
	{
		RenderContext context = Player().CurrentState;
		DocumentNode group = new DocumentNode();
		group.SetParent(transform);
		PointF position = new PointF();
		int index = 0;
		foreach (int codePoint in new CodePointEnumerator(text))
		{
			TextElement5 glyph = new TextElement5(context.CurrentFont, context.PenColor, ArgbColor.PredefinedColor142, new PointF(), CodePoints.FromCodePoint(codePoint), 0f);
			glyph.ᜀ(context.BuildScaleTransform(position, graphicsMode, scaleX, scaleY));
			group.Add3(glyph);
			position = sprᾘ.AddSize(position, advances[index++]);
		}
		this.AddElement(group);
	}

	/// <summary>
	/// A background colour with zero alpha means no box is drawn.
	/// </summary>
	private void DrawTextBackground(SizeF size, TransformMatrix transform)
	{
		if (Player().CurrentState.EffectiveBackgroundColor.Alpha == 0)
		{
			return;
		}
		sprḖ background = this.CreateTextBox(new PointF(), size);
		background.Style(new SolidBrush2(Player().CurrentState.EffectiveBackgroundColor));
		background.Owner = transform.ᜎ();
		this.AddElement(background);
	}

	/// <summary>
	/// The box top is raised by the font ascent, so the rectangle reaches from the ascent line down
	/// through the descent added in DrawString.
	/// </summary>
	private sprḖ CreateTextBox(PointF origin, SizeF size)
	{
		return sprḖ.FromRectangleSegment(new RectangleF(new PointF(origin.X, origin.Y - Player().CurrentState.CurrentFont.Ascent), size));
	}

	internal override void DrawText(PointF point, ArgbColor color)
	{
		sprḖ pixel = sprḖ.FromLine(point, point);
		pixel.Options(new sprỞ(color));
		this.Emit(pixel, false, false);
	}

	/// <summary>
	/// Outside a path this emits a stroked line from the player position. Inside a path it adds the
	/// same two-point segment to the open figure.
	/// </summary>
	internal override void MoveTo(PointF point)
	{
		if (!this.inPath)
		{
			sprḖ line = sprḖ.FromLine(Player().Position, point);
			this.Emit(line, true, false);
			return;
		}
		this.EnsureFigure();
		PointF[] points = new PointF[2];
		points[0] = Player().Position;
		points[1] = point;
		if (!this.alternateGeometry)
		{
			this.currentFigure.AddPolyline(points);
		}
		else
		{
			PathFigure2.AppendPoints(ref this.currentFigure, points);
		}
	}

	internal override void DrawEllipse(RectangleF rect)
	{
		sprḖ shape = sprḖ.FromRectangleSegment(rect);
		this.Emit(shape, true, true);
	}

	internal override void FillRectangle(RectangleF rect)
	{
		sprḖ shape = sprḖ.FromRectangleSegment(rect);
		this.Emit(shape, false, true);
	}

	/// <summary>
	/// Filled with the background colour instead of the current brush, through the useBackground
	/// form of Emit.
	/// </summary>
	internal override void DrawRectangle(RectangleF rect)
	{
		sprḖ shape = sprḖ.FromRectangleSegment(rect);
		this.Emit(shape, false, true, true);
	}

	/// <summary>
	/// Each rectangle of the region becomes one figure of a single path, and that path is drawn
	/// with the given pen and brush.
	/// </summary>
	internal override void DrawImage(RegionObject region, sprỞ pen, PsBrush brush)
	{
		sprḖ path = new sprḖ();
		for (int i = 0; i < region.Handle().Count; i++)
		{
			path.Add3(PathFigure2.CreateRectanglePath((RectangleF)region.Handle()[i]));
		}
		this.Render(path, pen, brush);
	}

	internal override void FillPolygon(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (!this.inPath)
		{
			sprḖ shape = this.alternateGeometry ? PathFactory.FromPointsOpen(points, false) : PathFactory.FromPoints(points, false);
			this.Emit(shape, true, false);
			return;
		}
		this.EnsureFigure();
		if (!this.alternateGeometry)
		{
			this.currentFigure.AddPolyline(points);
		}
		else
		{
			PathFigure2.AppendPoints(ref this.currentFigure, points);
		}
	}

	/// <summary>
	/// In a path, the alternate branch first moves the current point to points[0], so the figure
	/// EnsureFigure may create starts at the first control point.
	/// </summary>
	internal override void DrawPolygon(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (!this.inPath)
		{
			sprḖ shape = this.alternateGeometry ? PathFactory.FromPolyline(points) : PathFactory.FromPolygon(points);
			this.Emit(shape, true, false);
			return;
		}
		if (!this.alternateGeometry)
		{
			this.EnsureFigure();
			this.currentFigure.AddCurves(points);
		}
		else
		{
			this.CurrentPoint = points[0];
			this.EnsureFigure();
			PathFigure2.AppendBezierPoints(ref this.currentFigure, points);
		}
	}

	/// <summary>
	/// In the default mode, each point array becomes its own figure and is left open. In alternate
	/// mode, all arrays are appended to one figure.
	/// </summary>
	internal override void FillPaths(PointF[][] paths)
	{
		if (paths.Length <= 0)
		{
			return;
		}
		if (!this.inPath)
		{
			sprḖ shape = this.alternateGeometry ? PathFactory.FromPointSetsOpen(paths, false) : PathFactory.FromPointSets(paths, false);
			this.Emit(shape, true, false);
			return;
		}
		if (!this.alternateGeometry)
		{
			foreach (PointF[] points in paths)
			{
				this.EnsureFigure();
				this.currentFigure.AddPolyline(points);
				this.SetAntiAlias(false);
			}
		}
		else
		{
			this.EnsureFigure();
			for (int i = 0; i < paths.Length; i++)
			{
				PathFigure2.AppendPoints(ref this.currentFigure, paths[i]);
			}
		}
	}

	/// <summary>
	/// Inside a path in the default mode the points become a closed figure. Otherwise a shape is
	/// emitted; in alternate mode its first figure also becomes the open figure.
	/// </summary>
	internal override void DrawLines(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		if (this.inPath && !this.alternateGeometry)
		{
			this.EnsureFigure();
			this.currentFigure.AddPolyline(points);
			this.SetAntiAlias(true);
			return;
		}
		sprḖ shape = this.alternateGeometry ? PathFactory.FromPointsOpen(points, true) : PathFactory.FromPoints(points, true);
		if (this.alternateGeometry)
		{
			this.currentFigure = (PathFigure2)(shape).GetAt(0);
		}
		this.Emit(shape, true, true);
	}

	/// <summary>
	/// In the default mode inside a path, each point array becomes its own closed figure.
	/// </summary>
	internal override void DrawPaths(PointF[][] paths)
	{
		if (paths.Length <= 0)
		{
			return;
		}
		if (this.inPath && !this.alternateGeometry)
		{
			foreach (PointF[] points in paths)
			{
				this.EnsureFigure();
				this.currentFigure.AddPolyline(points);
				this.SetAntiAlias(true);
			}
			return;
		}
		sprḖ shape = this.alternateGeometry ? PathFactory.FromPointSetsOpen(paths, true) : PathFactory.FromPointSets(paths, true);
		this.Emit(shape, true, true);
	}

	internal override void DrawArc(RectangleF rect, PointF start, PointF end)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		sprḖ shape = this.alternateGeometry ? PathFactory.CreatePieFigure(rect, start, end) : PathFactory.CreateArcFigure(rect, start, end);
		this.Emit(shape, true, false);
	}

	internal override void FillEllipse(RectangleF rect)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		sprḖ shape = this.alternateGeometry ? PathFactory.CreateArcOutline(rect) : PathFactory.CreateRectangle(rect);
		this.Emit(shape, true, true);
	}

	internal override void DrawChord(RectangleF rect, PointF start, PointF end)
	{
		if (rect.IsEmpty)
		{
			return;
		}
		sprḖ shape = this.alternateGeometry ? PathFactory.CreatePieSlice(rect, start, end) : PathFactory.CreateCounterclockwiseArc(rect, start, end);
		this.Emit(shape, true, true);
	}

	internal override void DrawPie(RectangleF rect, PointF start, PointF end)
	{
		sprḖ shape = this.alternateGeometry ? PathFactory.CreateChord(rect, start, end) : PathFactory.CreateCounterclockwiseChord(rect, start, end);
		this.Emit(shape, true, true);
	}

	internal override void DrawRoundRect(RectangleF rect, SizeF corner)
	{
		sprḖ shape = this.alternateGeometry ? PathFactory.CreateRoundedRectangleBezier(rect, corner) : PathFactory.CreateRoundedRectangle(rect, corner);
		this.Emit(shape, true, true);
	}

	/// <summary>
	/// The image node takes a clone of the state's full transform, so the destination rectangle is
	/// given in record coordinates.
	/// </summary>
	internal override void DrawBitmap(RectangleF source, RectangleF destination, byte[] data)
	{
		DocumentNode node = new DocumentNode();
		PointF location = new PointF(destination.Left, destination.Top);
		SizeF size = new SizeF(destination.Width, destination.Height);
		ImageElement image = new ImageElement(location, size, data);
		node.Add3(image);
		node.SetParent(Player().CurrentState.Renderer.GetFullTransform().Clone());
		this.AddElement(node);
	}

	/// <summary>
	/// The given brush transform is combined before the full transform through prepend order.
	/// </summary>
	internal override void DrawBitmapBrush(RectangleF source, RectangleF destination, TransformMatrix transform, byte[] data)
	{
		DocumentNode node = new DocumentNode();
		PointF location = new PointF(destination.Left, destination.Top);
		SizeF size = new SizeF(destination.Width, destination.Height);
		ImageElement image = new ImageElement(location, size, data);
		node.Add3(image);
		node.SetParent(Player().CurrentState.Renderer.GetFullTransform().Clone());
		node.GetParent().ᜀ(transform, MatrixOrder.Prepend);
		this.AddElement(node);
	}

	private void Emit(sprḖ shape, bool stroke, bool fill)
	{
		this.Emit(shape, stroke, fill, false);
	}

	/// <summary>
	/// The pen is copied but the brush is used as held by the state. useBackground replaces the
	/// brush only when fill already produced one, so a fill-less call stays unfilled.
	/// </summary>
	private void Emit(sprḖ shape, bool stroke, bool fill, bool useBackground)
	{
		RenderContext context = Player().CurrentState;
		sprỞ pen = stroke ? CopyBrush(context.CurrentPen) : null;
		PsBrush brush = fill ? context.CurrentBrush : null;
		if (useBackground && brush != null)
		{
			brush = new SolidBrush2(context.EffectiveBackgroundColor);
		}
		this.Render(shape, pen, brush);
	}

	/// <summary>
	/// A null pen gives null. Solid pens are rebuilt from their colour, others from their brush.
	/// The dash pattern is copied only for non-solid dashing. Any exception is swallowed, leaving
	/// the copy as far as it got, or null if the constructor threw.
	/// </summary>
	public static sprỞ CopyBrush(sprỞ pen)
	{
		sprỞ copy = null;
		if (pen == null)
		{
			return null;
		}
		try
		{
			if (pen.Kind != PenType.SolidColor)
			{
				copy = new sprỞ(pen.Brush, pen.Width);
			}
			else
			{
				copy = new sprỞ(pen.BaseColor, pen.Width);
			}
			if (pen.Brush != null)
			{
				copy.Brush = pen.Brush;
			}
			copy.StartCap = pen.StartCap;
			copy.EndCap = pen.EndCap;
			copy.DashEnd = pen.DashEnd;
			copy.DashOffset = pen.DashOffset;
			if (pen.Dashing != DashStyle.Solid)
			{
				copy.DashPattern = pen.DashPattern;
			}
			copy.Dashing = pen.Dashing;
			copy.Join = pen.Join;
			copy.MiterLimit = pen.MiterLimit;
			copy.Kind = pen.Kind;
		}
		catch
		{
		}
		return copy;
	}

	/// <summary>
	/// When neither pen nor brush is given, nothing is added. Otherwise the fill mode and transform
	/// come from the current state at this moment.
	/// </summary>
	private void Render(sprḖ shape, sprỞ pen, PsBrush brush)
	{
		if (pen == null && brush == null)
		{
			return;
		}
		shape.Options(pen);
		shape.Style(brush);
		RenderContext context = Player().CurrentState;
		shape.FillMode(FillModeConverter.ToFillMode(context.FillMode));
		shape.Owner = context.Renderer.GetFullTransform().Clone();
		this.AddElement(shape);
	}

	/// <summary>
	/// Applies the state's fill mode to the pending path, and only while inPath is set.
	/// </summary>
	internal override void SetFillMode(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiFillMode fillMode)
	{
		if (this.inPath)
		{
			currentPath.FillMode(FillModeConverter.ToFillMode(Player().CurrentState.FillMode));
		}
	}

	/// <summary>
	/// In alternate mode a new figure starts at the player's current point; in the default mode it
	/// starts empty.
	/// </summary>
	private void EnsureFigure()
	{
		if (currentFigure == null)
		{
			currentFigure = alternateGeometry ? new PathFigure2(CurrentPoint) : new PathFigure2();
		}
	}

	internal override void ResetTransform()
	{
		this.SetAntiAlias(true);
	}

	/// <summary>
	/// Starts a new pending path and turns on figure collection.
	/// </summary>
	internal override void RestoreState()
	{
		inPath = true;
		currentPath = new sprḖ();
		currentFigure = null;
	}

	/// <summary>
	/// Ends the open figure unclosed, fixes the path transform and leaves path mode. The pending
	/// path stays for a later ClosePath, StrokePath or FillPath.
	/// </summary>
	internal override void BeginPath()
	{
		this.SetAntiAlias(false);
		this.ApplyPathTransform();
		inPath = false;
	}

	internal override void SaveState()
	{
		this.ApplyPathTransform();
	}

	/// <summary>
	/// Only the first call inside a path captures the transform, since an owner that is already set
	/// is kept.
	/// </summary>
	private void ApplyPathTransform()
	{
		if (!this.inPath)
		{
			return;
		}
		if (this.currentPath.Owner == null)
		{
			this.currentPath.Owner = Player().CurrentState.Renderer.GetFullTransform().Clone();
		}
	}

	/// <summary>
	/// Does nothing without an open figure. Otherwise it marks the figure closed or open, appends
	/// it to currentPath, and clears it so the next geometry call starts a fresh figure.
	/// </summary>
	public override void SetAntiAlias(bool closed)
	{
		if (this.currentFigure == null)
		{
			return;
		}
		this.currentFigure.IsClosed = closed;
		if (this.currentPath == null && this.alternateGeometry)
		{
			this.currentPath = new sprḖ();
		}
		this.currentPath.Add3(this.currentFigure);
		this.currentFigure = null;
	}

	/// <summary>
	/// Needs both a pending path and a brush; the last figure is closed before the path gets the
	/// brush and is emitted.
	/// </summary>
	internal override void ClosePath()
	{
		PsBrush brush = Player().CurrentState.CurrentBrush;
		if (this.currentPath == null || brush == null)
		{
			return;
		}
		this.SetAntiAlias(true);
		this.currentPath.Style(brush);
		this.FlushPath();
	}

	/// <summary>
	/// The last figure is left open, and only the pen is set, before the path is emitted.
	/// </summary>
	internal override void StrokePath()
	{
		sprỞ pen = Player().CurrentState.CurrentPen;
		if (this.currentPath == null || pen == null)
		{
			return;
		}
		this.SetAntiAlias(false);
		this.currentPath.Options(pen);
		this.FlushPath();
	}

	/// <summary>
	/// Runs when either a brush or a pen exists, and sets both on the path, even if one of them is
	/// null.
	/// </summary>
	internal override void FillPath()
	{
		PsBrush brush = Player().CurrentState.CurrentBrush;
		sprỞ pen = Player().CurrentState.CurrentPen;
		if (this.currentPath == null)
		{
			return;
		}
		if (brush == null && pen == null)
		{
			return;
		}
		this.SetAntiAlias(false);
		this.currentPath.Style(brush);
		this.currentPath.Options(pen);
		this.FlushPath();
	}

	/// <summary>
	/// Setting currentPath to null makes later path commands return early until RestoreState starts
	/// another path.
	/// </summary>
	private void FlushPath()
	{
		this.AddElement(this.currentPath);
		this.currentPath = null;
	}

	/// <summary>
	/// The pending path becomes the clip in the given mode and is discarded, not drawn.
	/// </summary>
	internal override void SetClipRegion(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiRegionMode mode)
	{
		if (this.currentPath == null)
		{
			return;
		}
		this.SetAntiAlias(true);
		Player().CurrentState.ApplyClipPath(this.currentPath, mode);
		this.currentPath = null;
	}

	/// <summary>
	/// Each element gets its own wrapper node holding the clip source current at emit time, so
	/// later clip changes do not reach earlier elements.
	/// </summary>
	private void AddElement(sprᯩ element)
	{
		DocumentNode node = new DocumentNode();
		node.SetHandle(Player().CurrentState.ClipSource);
		node.Add3(element);
		this.rootNode.Add3(node);
	}
}
