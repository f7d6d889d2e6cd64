/*
 * Builds a tree of drawing commands for a page instead of drawing directly: every paint, stroke,
 * image, fill and text call wraps its style or shape as a command and appends it to the state
 * returned by CurrentState. Groups and layers push a fresh GraphicsState on graphicsStates, and
 * FillPath pushes clip states on clipStack, so later commands nest inside them. Clip stacks are
 * saved and swapped by BeginGroup, BeginLayer and BeginClipScope and are brought back by the
 * matching End calls, so Begin and End calls must pair up. Line caps, joins, dash patterns and
 * fill modes are converted to GDI+ types on the way.
 */
using System;
using LanvoDex.Actions;

internal class ViewLayerRenderer : sprὖ, System.IDisposable
{
	/// <summary>
	/// When set, ApplyPaintColor keeps its path style in currentPath so that the next
	/// ApplyStrokeStyle adds the stroke to that same style instead of appending a new command.
	/// </summary>
	private bool isSuspended;

	private bool isTextActive;

	private bool isVisible;

	/// <summary>
	/// Clip stacks set aside by SaveClipStack and BeginClipScope, restored in last-in, first-out
	/// order.
	/// </summary>
	private System.Collections.Stack savedClipStacks;

	/// <summary>
	/// Group and layer states; the bottom entry is the one attached to the page in the constructor.
	/// </summary>
	private System.Collections.Stack graphicsStates;

	/// <summary>
	/// Clip states pushed by FillPath; while it is non-empty its top entry, not the graphics state,
	/// receives new commands.
	/// </summary>
	private System.Collections.Stack clipStack;

	private sprᝓ page;

	private IPathStyle currentPath;

	/// <summary>
	/// Read by PaintText: text is skipped while this is false.
	/// </summary>
	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
		set
		{
			isVisible = value;
		}
	}

	/// <summary>
	/// Read by ExtractTextRuns to decide whether glyph positions are rebuilt.
	/// </summary>
	public bool IsTextActive
	{
		get
		{
			return isTextActive;
		}
		set
		{
			isTextActive = value;
		}
	}

	public ViewLayerRenderer(spr᷋ document)
		: this(document, LayerFactory.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		// Pushes a second state on top of the one the chained constructor attached to the page.
		graphicsStates.Push(new GraphicsState());
	}

	public ViewLayerRenderer(spr᷋ document, ITransformState transform)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, document, transform)
	{
		savedClipStacks = new System.Collections.Stack();
		graphicsStates = new System.Collections.Stack();
		clipStack = new System.Collections.Stack();
		page = (sprᝓ)(object)document;
		graphicsStates.Push(new GraphicsState());
		// The root state is wrapped in an sprḿ and added to the page, so everything appended under
		// it ends up in the page.
		sprḿ sprḿ = new sprḿ(ᜤ(), ᜣ());
		sprḿ.ᜁ((DrawingCommand)CurrentState());
		page.ᜀ().Add(sprḿ);
		ᜧ().ᜀ((IPaint)new RgbColor(0, 0, 0));
		ᜧ().ᜁ((IPaint)new RgbColor(0, 0, 0));
	}

	public override void BeginGroup(sprῃ group)
	{
		graphicsStates.Push(new GraphicsState());
		SaveClipStack();
	}

	public override void EndGroup(sprῃ group)
	{
		RestoreClipStack();
		GraphicsState state = graphicsStates.Pop() as GraphicsState;
		CurrentState().ᜁ((DrawingCommand)state);
	}

	public override void BeginLayer(sprῃ layer)
	{
		graphicsStates.Push(new GraphicsState());
		SaveClipStack();
	}

	public override void EndLayer(sprῃ layer)
	{
		// Unlike EndGroup, the popped state is not appended to any parent.
		graphicsStates.Pop();
		ᜧ().ᜀ(layer);
		RestoreClipStack();
	}

	public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		ITransformState transform = ᜧ().ᜏ();
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(transform.ᜋ(), transform.ᜌ(), transform.ᜍ(), transform.ᜎ(), transform.ᜏ(), transform.ᜐ());
		// Matrix.Multiply prepends by default, so the new matrix acts before the current one. For
		// example, with a current translation of (10,0) and a new scale of 2, the point (1,0)
		// becomes (2,0) and then (12,0).
		matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		ᜧ().ᜏ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override spr᷋ Page()
	{
		int num = 0;
		Trace(PdfNamedAction.b("", num));
		return page;
	}

	public override bool SupportsTransparency()
	{
		return true;
	}

	public GraphicsState CurrentState()
	{
		// Stack.Peek throws on an empty stack, so graphicsStates must keep at least one entry.
		if (clipStack.Count > 0)
		{
			return clipStack.Peek() as GraphicsState;
		}
		return graphicsStates.Peek() as GraphicsState;
	}

	public override void DrawStream(System.IO.Stream stream, sprᶊ options)
	{
		int num = 4;
		Trace(PdfNamedAction.b("", num));
	}

	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return System.Drawing.Drawing2D.LineCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return System.Drawing.Drawing2D.LineCap.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			return System.Drawing.Drawing2D.LineCap.Square;
		default:
			// Values not handled above fall back to a square cap.
			return System.Drawing.Drawing2D.LineCap.Square;
		}
	}

	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return System.Drawing.Drawing2D.DashCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return System.Drawing.Drawing2D.DashCap.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			// GDI+ DashCap has no square style, so square caps map to flat.
			return System.Drawing.Drawing2D.DashCap.Flat;
		default:
			return System.Drawing.Drawing2D.DashCap.Flat;
		}
	}

	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
	{
		switch (lineJoin)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
			return System.Drawing.Drawing2D.LineJoin.Miter;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
			return System.Drawing.Drawing2D.LineJoin.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
			return System.Drawing.Drawing2D.LineJoin.Bevel;
		default:
			return System.Drawing.Drawing2D.LineJoin.Miter;
		}
	}

	protected override void ApplyStrokeStyle(IStrokeContext context, IRenderTarget target)
	{
		// This is the second half of a fill-and-stroke pair: ApplyPaintColor has already appended
		// currentPath, so here only the stroke is added to it. Clearing currentPath makes the
		// pairing apply once.
		if (isSuspended && currentPath != null)
		{
			currentPath.ᜀ(context.ᜄ() as IStrokeParams);
			if (currentPath.ᜀ() != null)
			{
				currentPath.ᜀ().ᜂ((float)base.ᜀ((double)ᜧ().__ne22aa5195d3e052c35b9387e()));
			}
			currentPath = null;
			return;
		}
		context.ᜀ((float)base.ᜀ((double)ᜧ().__ne22aa5195d3e052c35b9387e()));
		// A width of zero is raised to one.
		if (context.ᜁ() == 0f)
		{
			context.ᜀ(1f);
		}
		IStrokeParams strokeParams = context.ᜄ() as IStrokeParams;
		System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(ᜧ().__ndaa8f60f065c43639695d66b());
		float[] dashPattern = ᜧ().__n6235e2d6b703075f237d6e78();
		// A pattern is only applied when it has a gap entry whose size is above 0.01; a single
		// value or a near-zero gap leaves the line solid.
		if (dashPattern != null && dashPattern.Length > 1 && Math.Abs(dashPattern[1]) > 0.01f)
		{
			int length = dashPattern.Length;
			strokeParams.ᜁ(1f);
			float[] array = new float[length];
			Array.Copy(dashPattern, 0, array, 0, length);
			for (int i = 0; i < array.Length; i++)
			{
				// GDI+ dash lengths are multiples of the pen width, so each scaled entry is
				// divided by the width.
				array[i] = (float)base.ᜀ((double)array[i]) / context.ᜁ();
			}
			// Round and square caps add length to each dash, so dashes grow by one width unit and
			// gaps shrink by one. Example, if base.ᜀ leaves the values unchanged: width 2 and
			// pattern [6,2] give [3,1], then [4,0] with round caps, which the clamp below turns
			// into [4,1].
			if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
			{
				array[0] += 1f;
				if (array.Length > 1)
				{
					array[1] -= 1f;
				}
			}
			for (int j = 0; j < array.Length; j++)
			{
				if (array[j] < 1f)
				{
					array[j] = 1f;
				}
			}
			strokeParams.ᜁ(array);
			strokeParams.ᜀ(ToGdiDashCap(ᜧ().__ndaa8f60f065c43639695d66b()));
		}
		strokeParams.ᜁ(lineCap);
		strokeParams.ᜀ(ToGdiLineJoin(ᜧ().__n9ba8e90e2376b82eff7294a5()));
		strokeParams.ᜀ(ᜧ().__n8e460346e8391531988bbcb9());
		strokeParams.ᜀ(lineCap);
		IPathStyle pathStyle = target.ᜄ() as IPathStyle;
		pathStyle.ᜀ(context.ᜄ() as IStrokeParams);
		float alpha = ᜧ().__n72e339a6c48df2d7f70e5ceb();
		ApplyInheritedStrokeAlpha(ref alpha);
		// Translucent strokes set the alpha on a stroke style. Otherwise the alpha is built into a
		// fill style's ARGB color, where 0.5 gives an alpha byte of 127.
		if (alpha != 1f)
		{
			IStrokeStyle strokeStyle = pathStyle.ᜀ().ᜌ() as IStrokeStyle;
			if (strokeStyle != null)
			{
				strokeStyle.ᜀ(alpha);
			}
			else
			{
				IFillStyle fillStyle = pathStyle.ᜀ().ᜌ() as IFillStyle;
				if (fillStyle != null)
				{
					ArgbColor color = fillStyle.ᜀ();
					fillStyle.ᜀ(ArgbColor.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
				}
			}
		}
		CurrentState().ᜁ((DrawingCommand)pathStyle);
	}

	public override void BeginClipScope()
	{
		base.ᜪ();
		savedClipStacks.Push(clipStack);
		// The clone lets clips added inside the scope sit on top of the outer ones without
		// changing the saved stack. Stack.Clone is shallow, so both stacks share the same state
		// objects.
		clipStack = clipStack.Clone() as System.Collections.Stack;
	}

	private void SaveClipStack()
	{
		savedClipStacks.Push(clipStack);
		// An empty stack makes CurrentState fall back to the group or layer state just pushed.
		clipStack = new System.Collections.Stack();
	}

	private void RestoreClipStack()
	{
		// Does nothing when no stack has been saved.
		if (savedClipStacks.Count > 0)
		{
			clipStack = savedClipStacks.Pop() as System.Collections.Stack;
		}
	}

	public override void EndClipScope()
	{
		base.ᜫ();
		if (ᜧ() != null)
		{
			RestoreClipStack();
		}
	}

	protected override void ApplyPaintColor(spr⁀ paint, IRenderTarget target)
	{
		float alpha = ᜧ().__nf49f21b85715087a7275ff65();
		ApplyInheritedFillAlpha(ref alpha);
		IPathStyle pathStyle = target.ᜄ() as IPathStyle;
		pathStyle.ᜀ(paint.ᜄ() as IImageData);
		IStrokeStyle strokeStyle = pathStyle.ᜈ() as IStrokeStyle;
		// A stroke style always gets the alpha. A fill style only changes when the alpha is not 1.
		if (strokeStyle != null)
		{
			strokeStyle.ᜀ(alpha);
		}
		else
		{
			IFillStyle fillStyle = pathStyle.ᜈ() as IFillStyle;
			if (fillStyle != null && alpha != 1f)
			{
				ArgbColor color = fillStyle.ᜀ();
				fillStyle.ᜀ(ArgbColor.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
			}
		}
		if (isSuspended)
		{
			currentPath = pathStyle;
		}
		CurrentState().ᜁ((DrawingCommand)pathStyle);
	}

	private void ApplyInheritedFillAlpha(ref float alpha)
	{
		sprᭀ sprᭀ = (sprᭀ)(object)((sprự)(object)ᜧ()).fzp();
		// Walks up the parent chain keeping the smallest fill alpha, so nesting can only lower
		// opacity. For example, 0.8 under parents of 0.5 and 1 gives 0.5.
		while (sprᭀ.ᜌ())
		{
			sprᭀ = (sprᭀ)(object)sprᭀ.dzs();
			alpha = Math.Min(alpha, ((spr᳗)(object)sprᭀ).__nf49f21b85715087a7275ff65());
		}
	}

	private void ApplyInheritedStrokeAlpha(ref float alpha)
	{
		sprᭀ sprᭀ = (sprᭀ)(object)((sprự)(object)ᜧ()).fzp();
		// Same walk as ApplyInheritedFillAlpha, but for stroke alpha.
		while (sprᭀ.ᜌ())
		{
			sprᭀ = (sprᭀ)(object)sprᭀ.dzs();
			alpha = Math.Min(alpha, ((spr᳗)(object)sprᭀ).__n72e339a6c48df2d7f70e5ceb());
		}
	}

	protected override void ExtractContent(IContentSource source, out IRenderTarget target)
	{
		IContentStream contentStream = source as IContentStream;
		contentStream.ᜄ();
		ExtractTextRuns(source, out target);
	}

	public override void WriteCoordinates(float x, float y)
	{
		int num = 0;
		Trace(string.Format(PdfNamedAction.b("", num), x, y));
	}

	public override void DrawImage(IImageSource image)
	{
		// The image becomes a rectangle at the origin with the image's two dimensions, wrapped in
		// its own state that carries the current transform.
		RectangleShape rectangle = new RectangleShape(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(image.ᜇ(), image.ᜆ()), ((RectangleShape)image.ᜄ()).ᜉ());
		GraphicsState state = new GraphicsState();
		state.ᜀ((sprἢ)ᜧ().ᜏ().ᜄ());
		state.ᜁ((DrawingCommand)rectangle);
		CurrentState().ᜁ((DrawingCommand)state);
	}

	public override void PaintText(IGlyphRenderer renderer)
	{
		if (!isVisible)
		{
			return;
		}
		float num = ᜧ().__nf49f21b85715087a7275ff65();
		ApplyInheritedFillAlpha(ref num);
		renderer.ᜀ((spr᪱)CurrentState(), num, ᜣ());
	}

	protected override void FillPath(IRenderTarget target, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (target == null)
		{
			return;
		}
		GraphicsState state = new GraphicsState();
		// The new state is appended and also pushed as a clip, so later commands nest inside it
		// until the clip stack is restored.
		CurrentState().ᜁ((DrawingCommand)state);
		clipStack.Push(state);
		target = target.__n72e339a6c48df2d7f70e5ceb();
		target.ᜂ(ᜧ().ᜏ());
		// Flips the y axis about ᜣ(). For example, if ᜣ() is 792, y = 100 maps to 692.
		target.ᜂ(LayerFactory.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜣ(), ᜩ()));
		IPathStyle pathStyle = target.ᜄ() as IPathStyle;
		state.ᜀ(pathStyle.ᜆ());
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			state.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
			break;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			state.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
			break;
		default:
			// Any other mode throws after the state has already been pushed onto clipStack.
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 6));
		}
	}

	private void ExtractTextRuns(IContentSource source, out IRenderTarget target)
	{
		target = null;
		IContentStream contentStream = source as IContentStream;
		sprỦ sprỦ = contentStream.ᜄ() as sprỦ;
		if (sprỦ == null)
		{
			return;
		}
		if (isTextActive)
		{
			IPdfTextWriter.ᜂ writer = new IPdfTextWriter.ᜂ();
			double offset = 0.0;
			ITextRun previous = null;
			// Each position is written one run late, once the previous run's advance is known. The
			// first pass, or any pass where the offset is not above zero, only accumulates.
			foreach (ITextRun run in source.ᜀ().ᜐ())
			{
				if (offset > 0.0)
				{
					// A previous run whose ᜅ() is 32, the space code, adds ᜄ() on top of ᜃ().
					if (previous.ᜅ() == 32)
					{
						offset += previous.ᜄ() + previous.ᜃ();
					}
					else
					{
						offset += previous.ᜃ();
					}
					writer.ᜀ((IPdfTextWriter.ᜀ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
					offset = 0.0;
				}
				offset += run.ᜂ().ᜁ;
				previous = run;
			}
			if (previous != null)
			{
				// For the last run, a space adds only ᜄ(), not ᜃ() plus ᜄ() as in the loop.
				if (previous.ᜅ() == 32)
				{
					offset += previous.ᜄ();
				}
				else
				{
					offset += previous.ᜃ();
				}
				writer.ᜀ((IPdfTextWriter.ᜀ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
			}
			sprỦ.ᜀ(writer.ᜃ());
		}
		// The text command is appended whether or not positions were rebuilt.
		CurrentState().ᜁ((DrawingCommand)sprỦ);
	}

	public override void Dispose()
	{
		int num = 8;
		Trace(PdfNamedAction.b("", num));
	}

	void System.IDisposable.Dispose()
	{
		((sprὖ)this).Dispose();
	}

	/// <summary>
	/// Has an empty body, so all trace messages are discarded.
	/// </summary>
	private static void Trace(string message)
	{
	}
}
