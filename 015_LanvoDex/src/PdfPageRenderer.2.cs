/// <summary>
/// Turns PDF drawing operations into a tree of PdfLayer nodes on the target canvas: each paint,
/// text, rectangle or fill call builds a node and attaches it to whichever layer CurrentLayer
/// returns. layerStack holds one layer per saved graphics or form state, and clipLayers holds
/// layers opened by FillPath, which take priority as the attach point until the clip stack is
/// popped. clipStackHistory keeps the earlier clipLayers stacks, so every PushClipStack, PushPath
/// or SaveState must be matched by PopClipStack, EndLayer or RestoreState. Stroke and fill alpha
/// are capped by walking a node chain before colours are applied.
/// </summary>
internal class PdfPageRenderer : PdfRendererBase, System.IDisposable
{
	/// <summary>
	/// Saved clipLayers stacks, one per open state, path or save; PopClipStack restores the most
	/// recent.
	/// </summary>
	private System.Collections.Stack clipStackHistory;

	private System.Collections.Stack layerStack;

	/// <summary>
	/// Layers opened by FillPath in the current scope; while it is non-empty its top receives all
	/// new content.
	/// </summary>
	private System.Collections.Stack clipLayers;

	private spr᪕ canvas;

	private bool fillEnabled;

	private bool strokeEnabled;

	/// <summary>
	/// Paint held back by PaintText when oay is set, so the next PaintShape call puts its pen on
	/// this paint instead of adding a new one.
	/// </summary>
	private dv pendingTextPaint;

	public bool GetStrokeEnabled()
	{
		return strokeEnabled;
	}

	public void SetStrokeEnabled(bool value)
	{
		strokeEnabled = value;
	}

	public bool GetFillEnabled()
	{
		return fillEnabled;
	}

	public void SetFillEnabled(bool value)
	{
		fillEnabled = value;
	}

	/// <summary>
	/// Chains to the two-argument constructor, which already pushed one layer, then pushes a second
	/// layer on top of it.
	/// </summary>
	public PdfPageRenderer(spr᯲ target) : this(target, bgb.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		layerStack.Push(new PdfLayer());
	}

	public PdfPageRenderer(spr᯲ target, sprᴅ transform) : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, target, transform)
	{
		clipStackHistory = new System.Collections.Stack();
		layerStack = new System.Collections.Stack();
		clipLayers = new System.Collections.Stack();
		canvas = (spr᪕)(object)target;
		layerStack.Push(new PdfLayer());
		// The context is built from ᜥ() and ᜤ() and gets the bottom layer as its content, which
		// links the layer tree to the canvas.
		IDrawingContext context = new IDrawingContext((float)ᜥ(), (float)ᜤ());
		context.ᜁ((sprᾷ)CurrentLayer());
		canvas.ᜀ().Add(context);
		ᜨ().ᜀ((sprᷙ)new PdfColorRgb((byte)0, (byte)0, (byte)0));
		ᜨ().ᜁ((sprᷙ)new PdfColorRgb((byte)0, (byte)0, (byte)0));
	}

	public override void PushState(IPdfStateChange state)
	{
		layerStack.Push(new PdfLayer());
		PushClipStack();
	}

	/// <summary>
	/// The popped layer is attached as a child of the layer below it, so content drawn inside the
	/// state stays in the tree.
	/// </summary>
	public override void PopState(IPdfStateChange state)
	{
		PopClipStack();
		PdfLayer layer = layerStack.Pop() as PdfLayer;
		CurrentLayer().ᜁ((sprᾷ)layer);
	}

	public override void PushFormState(IPdfStateChange state)
	{
		layerStack.Push(new PdfLayer());
		PushClipStack();
	}

	/// <summary>
	/// Unlike PopState, the popped layer is discarded rather than nested.
	/// </summary>
	public override void PopFormState(IPdfStateChange state)
	{
		layerStack.Pop();
		ᜨ().ᜀ(state);
		PopClipStack();
	}

	public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		sprᴅ current = ᜨ().ᜀ();
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.ᜉ(), current.ᜋ(), current.ᜌ(), current.ᜍ(), current.ᜎ(), current.ᜏ());
		// Matrix.Multiply prepends by default, so the new matrix applies before the current one,
		// as PDF cm requires; for example, concatenating a translation of (10, 0) onto a 2x scale
		// moves points 20 units in the output.
		matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		ᜨ().ᜀ().ᜁ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override spr᯲ GetCanvas()
	{
		Log(LanvoDex.Actions.PdfNamedAction.b("", 4));
		return canvas;
	}

	public override bool CanRender()
	{
		return true;
	}

	/// <summary>
	/// Clip layers win over the state stack, so after FillPath content goes inside the clip layer
	/// until its scope is popped.
	/// </summary>
	public PdfLayer CurrentLayer()
	{
		if (clipLayers.Count > 0)
		{
			return clipLayers.Peek() as PdfLayer;
		}
		return layerStack.Peek() as PdfLayer;
	}

	public override void LoadResources(System.IO.Stream stream, IPdfResources resources)
	{
		Log(LanvoDex.Actions.PdfNamedAction.b("", 7));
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
		// Values not listed map to a square cap.
		default:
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
			// SquareCap maps to a flat dash cap.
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

	protected override void PaintShape(aql shape, sprᫍ path)
	{
		// With oay set after PaintText, this stroke's pen goes onto the pending text paint, the
		// width is applied there, and no new shape node is added.
		if (oay && pendingTextPaint != null)
		{
			pendingTextPaint.ᜀ(shape.ᜊ() as sprἭ);
			if (pendingTextPaint.ᜀ() != null)
			{
				pendingTextPaint.ᜀ().ᜂ((float)base.ᜀ((double)ᜨ().ᜈ()));
			}
			pendingTextPaint = null;
			return;
		}
		shape.ᜀ((float)base.ᜀ((double)ᜨ().ᜈ()));
		// A zero width is raised to 1.
		if (shape.__n7e6de8310002e8a3b1672ab1() == 0f)
		{
			shape.ᜀ(1f);
		}
		sprἭ pen = shape.ᜊ() as sprἭ;
		System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(ᜨ().ᜄ());
		if (ᜨ().ᜆ() != null)
		{
			int count = ᜨ().ᜆ().Length;
			// Dashing is applied only when there are at least two entries and the second exceeds
			// 0.01 in magnitude; otherwise the line stays solid.
			if (count > 1 && System.Math.Abs(ᜨ().ᜆ()[1]) > 0.01f)
			{
				pen.ᜁ(1f);
				float[] dashes = new float[count];
				System.Array.Copy(ᜨ().ᜆ(), 0, dashes, 0, count);
				for (int index = 0; index < dashes.Length; index++)
				{
					// GDI+ dash lengths are multiples of the pen width, so each converted length
					// is divided by the width; for example, converted values 6 and 3 with width 2
					// become 3 and 1.5.
					dashes[index] = (float)base.ᜀ((double)dashes[index]) / shape.__n7e6de8310002e8a3b1672ab1();
				}
				// With a non-flat cap, the first dash grows by 1 and the first gap shrinks by 1;
				// continuing the example, 3 and 1.5 become 4 and 0.5.
				if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}
				// Entries below 1 are raised to 1, so the 0.5 gap above ends up as 1.
				for (int index = 0; index < dashes.Length; index++)
				{
					if (dashes[index] < 1f)
					{
						dashes[index] = 1f;
					}
				}
				pen.ᜁ(dashes);
				pen.ᜀ(ToGdiDashCap(ᜨ().ᜄ()));
			}
		}
		pen.ᜁ(lineCap);
		pen.ᜀ(ToGdiLineJoin(ᜨ().ᜅ()));
		pen.ᜀ(ᜨ().ᜇ());
		pen.ᜀ(lineCap);
		dv paint = path.ᜊ() as dv;
		paint.ᜀ(shape.ᜊ() as sprἭ);
		float alpha = ᜨ().ᜊ();
		LimitStrokeAlpha(ref alpha);
		// Alpha goes onto a ud brush directly; an alv brush is rebuilt with alpha * 255 truncated,
		// so 0.5 gives 127.
		if (alpha != 1f)
		{
			ud translucentBrush = (object)paint.ᜀ().ᜌ() as ud;
			if (translucentBrush != null)
			{
				translucentBrush.ᜀ(alpha);
			}
			else
			{
				alv solidBrush = (object)paint.ᜀ().ᜌ() as alv;
				if (solidBrush != null)
				{
					Area color = solidBrush.ᜀ();
					solidBrush.ᜀ(Area.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
				}
			}
		}
		CurrentLayer().ᜁ((sprᾷ)paint);
	}

	public void PushPath(sprᫍ path)
	{
		PushClipStack();
		ᜨ().ᜀ(path);
	}

	public void EndLayer()
	{
		PopClipStack();
	}

	/// <summary>
	/// The clone keeps the clip layers already open visible after the save, whereas PushClipStack
	/// starts an empty stack; Stack.Clone is shallow, so both stacks share the same layer objects.
	/// </summary>
	public override void SaveState()
	{
		base.ᜫ();
		clipStackHistory.Push(clipLayers);
		clipLayers = clipLayers.Clone() as System.Collections.Stack;
	}

	private void PushClipStack()
	{
		clipStackHistory.Push(clipLayers);
		clipLayers = new System.Collections.Stack();
	}

	/// <summary>
	/// Does nothing when there is no saved stack.
	/// </summary>
	private void PopClipStack()
	{
		if (clipStackHistory.Count > 0)
		{
			clipLayers = clipStackHistory.Pop() as System.Collections.Stack;
		}
	}

	public override void RestoreState()
	{
		base.ᜬ();
		// The clip stack is popped only when ᜨ() is non-null after the base restore.
		if (ᜨ() != null)
		{
			PopClipStack();
		}
	}

	protected override void PaintText(sprឈ text, sprᫍ path)
	{
		// Unlike PaintShape, a ud brush always gets the alpha, even when it is 1.
		float alpha = ᜨ().ᜋ();
		LimitFillAlpha(ref alpha);
		dv paint = path.ᜊ() as dv;
		paint.ᜀ(text.ᜊ() as sprṱ);
		ud translucentBrush = (object)paint.ᜈ() as ud;
		if (translucentBrush != null)
		{
			translucentBrush.ᜀ(alpha);
		}
		else
		{
			alv solidBrush = (object)paint.ᜈ() as alv;
			if (solidBrush != null && alpha != 1f)
			{
				Area color = solidBrush.ᜀ();
				solidBrush.ᜀ(Area.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
			}
		}
		if (oay)
		{
			pendingTextPaint = paint;
		}
		CurrentLayer().ᜁ((sprᾷ)paint);
	}

	/// <summary>
	/// Lowers alpha to the smallest ᜋ() found on each node reached through gnd() while the loop
	/// test holds, so the result never exceeds the starting value.
	/// </summary>
	private void LimitFillAlpha(ref float alpha)
	{
		sprᱟ node = (sprᱟ)(object)((bgc)(object)ᜨ()).itb();
		while (node.__n6235e2d6b703075f237d6e78())
		{
			node = (sprᱟ)(object)node.gnd();
			alpha = System.Math.Min(alpha, ((sprᰱ)(object)node).ᜋ());
		}
	}

	/// <summary>
	/// Same walk as LimitFillAlpha, but it takes the minimum of ᜊ().
	/// </summary>
	private void LimitStrokeAlpha(ref float alpha)
	{
		sprᱟ node = (sprᱟ)(object)((bgc)(object)ᜨ()).itb();
		while (node.__n6235e2d6b703075f237d6e78())
		{
			node = (sprᱟ)(object)node.gnd();
			alpha = System.Math.Min(alpha, ((sprᰱ)(object)node).ᜊ());
		}
	}

	protected override void ExtractPath(ayv textObject, out sprᫍ path)
	{
		bsi source = (object)textObject as bsi;
		source.ᜊ();
		BuildTextPath(textObject, out path);
	}

	public override void MoveTo(float x, float y)
	{
		Log(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 5), x, y));
	}

	/// <summary>
	/// The rectangle sits at the origin with the image's two dimensions and is wrapped in a layer
	/// that carries the current transform.
	/// </summary>
	public override void AddRectangle(sprℭ image)
	{
		sprỲ rectangle = new sprỲ(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)image.__nb90eea43b1018d208bd0d121(), (float)image.__ne22aa5195d3e052c35b9387e()), ((sprỲ)image.ᜊ()).ᜉ());
		PdfLayer layer = new PdfLayer();
		layer.ᜀ((ShapeTransform)ᜨ().ᜀ().ᜊ());
		layer.ᜁ((sprᾷ)rectangle);
		CurrentLayer().ᜁ((sprᾷ)layer);
	}

	public override void DrawStrokedContent(bjz content)
	{
		// Returns without drawing while stroking is disabled; the content gets the current layer,
		// an alpha capped by LimitFillAlpha, and ᜤ().
		if (!strokeEnabled)
		{
			return;
		}
		float alpha = ᜨ().ᜋ();
		LimitFillAlpha(ref alpha);
		content.ᜀ((ds)CurrentLayer(), alpha, ᜤ());
	}

	protected override void FillPath(sprᫍ path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		// A null path adds nothing and leaves the clip stack unchanged.
		if (path == null)
		{
			return;
		}
		PdfLayer layer = new PdfLayer();
		CurrentLayer().ᜁ((sprᾷ)layer);
		// Pushing the new layer makes it the current layer for every later drawing call until the
		// enclosing clip stack is popped.
		clipLayers.Push(layer);
		path = path.ᜂ();
		path.ᜀ(ᜨ().ᜀ());
		// As an affine matrix, the values 1, 0, 0, -1, 0, ᜤ() mirror y; with ᜤ() at 792, a point
		// at y 100 maps to 692.
		path.ᜀ(bgb.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜤ(), ᜪ()));
		dv paint = path.ᜊ() as dv;
		layer.ᜀ(paint.ᜆ());
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			layer.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
			return;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			layer.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
			return;
		default:
			// The layer is already attached and pushed when an unknown fill mode throws.
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
	}

	private void BuildTextPath(ayv textObject, out sprᫍ path)
	{
		path = null;
		bsi source = (object)textObject as bsi;
		dx textLayer = source.ᜊ() as dx;
		if (textLayer == null)
		{
			return;
		}
		// Glyph positions are built only when filling is enabled; otherwise the text layer is
		// attached without them.
		if (fillEnabled)
		{
			dy.ᜀ builder = new dy.ᜀ();
			double offset = 0d;
			sprᥬ previous = null;
			foreach (sprᥬ glyph in textObject.ᜀ().ᜐ())
			{
				// An entry for the previous glyph is written only when the offset is positive; if
				// the offset is zero, that glyph's own advance is dropped and only the next
				// glyph's ᜁ starts the new offset.
				if (offset > 0d)
				{
					// A glyph whose ᜅ() is 32 adds ᜄ() + ᜃ() to the offset, while any other glyph
					// adds only ᜃ().
					if (previous.ᜅ() == 32)
					{
						offset += previous.ᜄ() + previous.ᜃ();
					}
					else
					{
						offset += previous.ᜃ();
					}
					builder.gba((dy.ᜂ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
					offset = 0d;
				}
				offset += glyph.ᜂ().ᜁ;
				previous = glyph;
			}
			// For the final glyph, a value of 32 adds only ᜄ(), without ᜃ(), before its entry is
			// written.
			if (previous != null)
			{
				if (previous.ᜅ() == 32)
				{
					offset += previous.ᜄ();
				}
				else
				{
					offset += previous.ᜃ();
				}
				builder.gba((dy.ᜂ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
				offset = 0d;
			}
			textLayer.ᜀ(builder.ᜃ());
		}
		CurrentLayer().ᜁ((sprᾷ)textLayer);
	}

	/// <summary>
	/// The layer takes the current transform before it is attached.
	/// </summary>
	internal void AddLayer(PdfLayer layer)
	{
		layer.ᜀ((ShapeTransform)ᜨ().ᜀ().ᜊ());
		CurrentLayer().ᜁ((sprᾷ)layer);
	}

	internal void AddRectangleLayer(sprỲ rectangle)
	{
		PdfLayer layer = new PdfLayer();
		layer.ᜀ((ShapeTransform)ᜨ().ᜀ().ᜊ());
		layer.ᜁ((sprᾷ)rectangle);
		CurrentLayer().ᜁ((sprᾷ)layer);
	}

	internal void AddTextLayer(dx textLayer)
	{
		PdfLayer layer = new PdfLayer();
		layer.ᜀ((ShapeTransform)ᜨ().ᜀ().ᜊ());
		// Besides the transform, the wrapper takes the paint from ᜨ().ᜍ(), so the text is drawn
		// with that paint.
		layer.ᜀ((dv)ᜨ().ᜍ().ᜊ());
		layer.ᜁ((sprᾷ)textLayer);
		CurrentLayer().ᜁ((sprᾷ)layer);
	}

	/// <summary>
	/// The paint is attached directly, with no wrapping layer and no transform.
	/// </summary>
	internal void AddPaintLayer(sprἭ pen, dv paint)
	{
		paint.ᜀ(pen);
		CurrentLayer().ᜁ((sprᾷ)paint);
	}

	public override void Dispose()
	{
		Log(LanvoDex.Actions.PdfNamedAction.b("", 14));
	}

	void System.IDisposable.Dispose()
	{
		((PdfRendererBase)this).Dispose();
	}

	private static void Log(string message)
	{
	}
}
