/*
 * Builds a tree of PageStyle containers for a page. Pages and entities each push a layer on
 * layerStack, and clip paths push containers on clipStack. New shapes, images and glyph runs are
 * added to CurrentLayer, which is the top clip container if there is one, else the top layer.
 * clipHistory keeps the clip stacks that were set aside, so BeginPage/BeginEntity and SaveState
 * must be paired with EndPage/EndEntity and RestoreState. Stroke and fill setup turns dash, cap,
 * join and opacity into pen and brush settings, and a fill can be held so the next stroke reuses
 * its shape.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class CanvasRenderer : sprᶽ, IDisposable
{
	/// <summary>
	/// Clip stacks set aside by BeginClipScope and SaveState; each EndClipScope restores one.
	/// </summary>
	private Stack clipHistory;
	private Stack layerStack;
	/// <summary>
	/// Active clip containers; entries are only pushed, so a clip lasts until this whole stack is
	/// replaced from clipHistory.
	/// </summary>
	private Stack clipStack;
	private sprᬘ page;
	private bool strokeEnabled;
	private bool clipEnabled;
	/// <summary>
	/// Shape from the last fill while jts is set; the next stroke puts its pen on this shape
	/// instead of adding a new one.
	/// </summary>
	private sprḖ pendingFill;

	public bool ClipEnabled
	{
		get
		{
			return clipEnabled;
		}
		set
		{
			clipEnabled = value;
		}
	}

	public bool StrokeEnabled
	{
		get
		{
			return strokeEnabled;
		}
		set
		{
			strokeEnabled = value;
		}
	}

	public CanvasRenderer(sprᧇ document)
		: this(document, sprḢ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		// After the chained constructor this pushes a second empty PageStyle, so layerStack holds
		// two entries and the canvas received the lower one.
		layerStack.Push(new PageStyle());
	}

	public CanvasRenderer(sprᧇ document, sprᢻ transform)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, document, transform)
	{
		clipHistory = new Stack();
		layerStack = new Stack();
		clipStack = new Stack();
		page = (sprᬘ)document;
		layerStack.Push(new PageStyle());
		// clipStack is still empty here, so CurrentLayer is the root PageStyle just pushed, and it
		// becomes the content of this canvas added to the page collection.
		sprỎ canvas = new sprỎ((float)ᜤ(), (float)ᜣ());
		canvas.ᜁ((sprᯩ)CurrentLayer);
		page.ᜀ().Add(canvas);
		ᜧ().ᜀ((sprᶠ)new sprᴬ((byte)0, (byte)0, (byte)0));
		ᜧ().ᜁ((sprᶠ)new sprᴬ((byte)0, (byte)0, (byte)0));
	}

	public override void BeginEntity(ji entity)
	{
		// The entity's content collects in this fresh layer and is attached to its parent only in
		// EndEntity.
		layerStack.Push(new PageStyle());
		BeginClipScope();
	}

	public override void EndEntity(ji entity)
	{
		// The clip scope is closed first so the popped layer lands in the enclosing clip container
		// or layer, not inside itself.
		EndClipScope();
		PageStyle style = layerStack.Pop() as PageStyle;
		CurrentLayer.ᜁ((sprᯩ)style);
	}

	public override void BeginPage(ji entity)
	{
		layerStack.Push(new PageStyle());
		BeginClipScope();
	}

	public override void EndPage(ji entity)
	{
		// The page layer is dropped here rather than attached to a parent.
		layerStack.Pop();
		ᜧ().ᜀ(entity);
		EndClipScope();
	}

	public override void ConcatenateMatrix(float a, float b, float c, float d, float e, float f)
	{
		sprᢻ current = ᜧ().ᜏ();
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.ᜂ(), current.ᜄ(), current.ᜅ(), current.ᜆ(), current.ᜇ(), current.ᜈ());
		// Matrix.Multiply defaults to MatrixOrder.Prepend, so the incoming matrix acts on points
		// before the current one; current 1,0,0,1,10,0 with incoming scale 2 gives 2,0,0,2,10,0,
		// mapping x to 2x+10.
		matrix.Multiply(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
		float[] elements = matrix.Elements;
		ᜧ().ᜏ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override sprᧇ GetDefaultLayer
	{
		get
		{
			Log(LanvoDex.Actions.PdfNamedAction.b("", 15));
			return page;
		}
	}

	public override bool IsReady
	{
		get
		{
			return true;
		}
	}

	public PageStyle CurrentLayer
	{
		get
		{
			// Clip containers take precedence, so drawing after a clip goes inside it.
			if (clipStack.Count > 0)
			{
				return clipStack.Peek() as PageStyle;
			}
			return layerStack.Peek() as PageStyle;
		}
	}

	public override void WriteStream(Stream output, sprᝲ options)
	{
		Log(LanvoDex.Actions.PdfNamedAction.b("", 7));
	}

	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
	{
		switch (cap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return System.Drawing.Drawing2D.LineCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return System.Drawing.Drawing2D.LineCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return System.Drawing.Drawing2D.LineCap.Square;
			default:
				return System.Drawing.Drawing2D.LineCap.Square;
		}
	}

	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
	{
		switch (cap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return System.Drawing.Drawing2D.DashCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return System.Drawing.Drawing2D.DashCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				// GDI+ DashCap has no square member, so square caps on dashes become flat.
				return System.Drawing.Drawing2D.DashCap.Flat;
			default:
				return System.Drawing.Drawing2D.DashCap.Flat;
		}
	}

	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
	{
		switch (join)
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

	protected override void ᜀ(sprᡥ stroke, spr᷹ path)
	{
		// Fill then stroke on one path: the pen goes onto the filled shape, its width is set, and
		// the method stops without adding a second shape.
		if (jts && pendingFill != null)
		{
			pendingFill.ᜀ(stroke.ᜃ() as sprỞ);
			if (pendingFill.ᜀ() != null)
			{
				pendingFill.ᜀ().ᜂ((float)base.ᜀ((double)ᜧ().__ne22aa5195d3e052c35b9387e()));
			}
			pendingFill = null;
			return;
		}

		stroke.ᜀ((float)base.ᜀ((double)ᜧ().__ne22aa5195d3e052c35b9387e()));
		// A zero width is raised to 1.
		if (stroke.ᜁ() == 0f)
		{
			stroke.ᜀ(1f);
		}

		sprỞ pen = stroke.ᜃ() as sprỞ;
		System.Drawing.Drawing2D.LineCap cap = ToGdiLineCap(ᜧ().__ndaa8f60f065c43639695d66b());
		if (ᜧ().__n6235e2d6b703075f237d6e78() != null)
		{
			int count = ᜧ().__n6235e2d6b703075f237d6e78().Length;
			// Dashing applies only with at least two entries and a second entry not near zero;
			// otherwise no dash pattern is set.
			if (count > 1 && Math.Abs(ᜧ().__n6235e2d6b703075f237d6e78()[1]) > 0.01f)
			{
				pen.ᜁ(1f);
				float[] pattern = new float[count];
				Array.Copy(ᜧ().__n6235e2d6b703075f237d6e78(), 0, pattern, 0, count);
				for (int i = 0; i < pattern.Length; i++)
				{
					// GDI+ dash entries are multiples of the pen width, hence the division: width
					// 2 and converted entries 6,3 give 3,1.5.
					pattern[i] = (float)base.ᜀ((double)pattern[i]) / stroke.ᜁ();
				}
				// With a non-flat cap the first dash grows by one width and the first gap shrinks
				// by one, so 3,1.5 becomes 4,0.5.
				if (cap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					pattern[0] = pattern[0] + 1f;
					if (pattern.Length > 1)
					{
						pattern[1] = pattern[1] - 1f;
					}
				}
				for (int i = 0; i < pattern.Length; i++)
				{
					// Entries below 1 are clamped, so 4,0.5 ends as 4,1.
					if (pattern[i] < 1f)
					{
						pattern[i] = 1f;
					}
				}
				pen.ᜁ(pattern);
				pen.ᜀ(ToGdiDashCap(ᜧ().__ndaa8f60f065c43639695d66b()));
			}
		}

		pen.ᜁ(cap);
		pen.ᜀ(ToGdiLineJoin(ᜧ().__n9ba8e90e2376b82eff7294a5()));
		pen.ᜀ(ᜧ().__n8e460346e8391531988bbcb9());
		pen.ᜀ(cap);

		sprḖ shape = path.ᜃ() as sprḖ;
		shape.ᜀ(stroke.ᜃ() as sprỞ);
		float opacity = ᜧ().__n72e339a6c48df2d7f70e5ceb();
		// The opacity can only drop, since it becomes the minimum over the enclosing states.
		ApplyStrokeOpacity(ref opacity);
		if (opacity != 1f)
		{
			sprῘ brush = shape.ᜀ().ᜌ() as sprῘ;
			if (brush != null)
			{
				brush.ᜀ(opacity);
			}
			else
			{
				spr៩ solid = shape.ᜀ().ᜌ() as spr៩;
				if (solid != null)
				{
					ArgbColor color = solid.ᜀ();
					// The opacity replaces the alpha with truncation, so 0.5 gives 127, while the
					// other three components are kept as read.
					solid.ᜀ(ArgbColor.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
				}
			}
		}
		CurrentLayer.ᜁ((sprᯩ)shape);
	}

	public override void SaveState()
	{
		base.ᜪ();
		clipHistory.Push(clipStack);
		// Stack.Clone is shallow, so clips pushed after this vanish on RestoreState while earlier
		// ones stay active.
		clipStack = clipStack.Clone() as Stack;
	}

	private void BeginClipScope()
	{
		clipHistory.Push(clipStack);
		clipStack = new Stack();
	}

	private void EndClipScope()
	{
		// With an empty history the current clip stack stays as it is.
		if (clipHistory.Count > 0)
		{
			clipStack = clipHistory.Pop() as Stack;
		}
	}

	public override void RestoreState()
	{
		base.ᜫ();
		if (ᜧ() != null)
		{
			EndClipScope();
		}
	}

	protected override void ᜀ(sprᱹ fill, spr᷹ path)
	{
		float opacity = ᜧ().__nf49f21b85715087a7275ff65();
		ApplyFillOpacity(ref opacity);
		sprḖ shape = path.ᜃ() as sprḖ;
		shape.ᜀ(fill.ᜃ() as sprᢽ);
		// A sprῘ brush takes the opacity even when it is 1; a solid color is rewritten only when
		// the opacity differs from 1.
		sprῘ brush = shape.ᜈ() as sprῘ;
		if (brush != null)
		{
			brush.ᜀ(opacity);
		}
		else
		{
			spr៩ solid = shape.ᜈ() as spr៩;
			if (solid != null && opacity != 1f)
			{
				ArgbColor color = solid.ᜀ();
				solid.ᜀ(ArgbColor.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
			}
		}
		if (jts)
		{
			// The shape is also added below, so a following stroke changes this same shape.
			pendingFill = shape;
		}
		CurrentLayer.ᜁ((sprᯩ)shape);
	}

	private void ApplyFillOpacity(ref float opacity)
	{
		sprᦏ state = (sprᦏ)((ry)ᜧ()).fmq();
		// Walks each state reached through fmq and dnh while ᜌ() holds, keeping the smallest
		// value: its own 0.8 with an enclosing 0.5 gives 0.5.
		while (state.ᜌ())
		{
			state = (sprᦏ)state.dnh();
			opacity = Math.Min(opacity, ((sprᥬ)state).__nf49f21b85715087a7275ff65());
		}
	}

	private void ApplyStrokeOpacity(ref float opacity)
	{
		// Same walk as ApplyFillOpacity, over the stroke value.
		sprᦏ state = (sprᦏ)((ry)ᜧ()).fmq();
		while (state.ᜌ())
		{
			state = (sprᦏ)state.dnh();
			opacity = Math.Min(opacity, ((sprᥬ)state).__n72e339a6c48df2d7f70e5ceb());
		}
	}

	protected override void ᜀ(sprὡ text, out spr᷹ path)
	{
		sprᜏ textObject = text as sprᜏ;
		textObject.ᜃ();
		// AddGlyphRun always leaves the path null.
		AddGlyphRun(text, out path);
	}

	public override void DrawLine(float x, float y)
	{
		Log(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 15), x, y));
	}

	public override void DrawImage(ib image)
	{
		// The frame sits at the origin with the image's own dimensions; the wrapping PageStyle
		// carries settings taken from the current transform.
		sprᡊ frame = new sprᡊ(new PointF(0f, 0f), new SizeF((float)image.ᜑ(), (float)image.ᜐ()), ((sprᡊ)image.ᜃ()).ᜉ());
		PageStyle style = new PageStyle();
		style.ᜀ((RotationSettings)ᜧ().ᜏ().ᜃ());
		style.ᜁ((sprᯩ)frame);
		CurrentLayer.ᜁ((sprᯩ)style);
	}

	public override void DrawText(sprỸ text)
	{
		// Text is dropped unless ClipEnabled is set.
		if (!clipEnabled)
		{
			return;
		}
		float opacity = ᜧ().__nf49f21b85715087a7275ff65();
		ApplyFillOpacity(ref opacity);
		text.ᜀ((sprᢜ)CurrentLayer, opacity, ᜣ());
	}

	protected override void ᜀ(spr᷹ clipPath, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		// A null clip path adds nothing.
		if (clipPath == null)
		{
			return;
		}
		// The clip container is nested in the current container and then becomes CurrentLayer
		// itself.
		PageStyle clip = new PageStyle();
		CurrentLayer.ᜁ((sprᯩ)clip);
		clipStack.Push(clip);
		clipPath = clipPath.__n844e20388dd97f9e974f1348();
		clipPath.ᜂ(ᜧ().ᜏ());
		clipPath.ᜂ(sprḢ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜣ(), ᜩ()));
		sprḖ shape = clipPath.ᜃ() as sprḖ;
		clip.ᜀ(shape.ᜆ());
		// Fill modes other than Alternate and Winding throw, after the clip container has already
		// been added.
		switch (fillMode)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
				clip.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
				return;
			case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
				clip.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
				return;
			default:
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
	}

	private void AddGlyphRun(sprὡ text, out spr᷹ path)
	{
		path = null;
		sprᜏ textObject = text as sprᜏ;
		StyleSource style = textObject.ᜃ() as StyleSource;
		// Without a StyleSource nothing is added.
		if (style == null)
		{
			return;
		}
		// Glyph runs are built only when StrokeEnabled is set; otherwise the style is added
		// unchanged.
		if (strokeEnabled)
		{
			spr᳜.ᜁ builder = new spr᳜.ᜁ();
			double advance = 0d;
			sprᬒ previous = null;
			foreach (sprᬒ glyph in text.ᜀ().ᜐ())
			{
				// One segment is emitted per glyph once the next glyph arrives: its advance plus
				// ᜃ(), or plus ᜄ() and ᜃ() for code 32 (space), at its position with y negated. A
				// glyph whose advance is not positive emits nothing, and its advance carries into
				// the next one.
				if (advance > 0d)
				{
					if (previous.ᜅ() == 32)
					{
						advance += previous.ᜄ() + previous.ᜃ();
					}
					else
					{
						advance += previous.ᜃ();
					}
					builder.ᜀ((spr᳜.ᜂ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
					advance = 0d;
				}
				advance += glyph.ᜂ().ᜁ;
				previous = glyph;
			}
			// For the last glyph a space adds only ᜄ() and any other glyph adds ᜃ(); an empty
			// glyph list emits no segment.
			if (previous != null)
			{
				if (previous.ᜅ() == 32)
				{
					advance += previous.ᜄ();
				}
				else
				{
					advance += previous.ᜃ();
				}
				builder.ᜀ((spr᳜.ᜂ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
			}
			style.ᜀ(builder.ᜃ());
		}
		CurrentLayer.ᜁ((sprᯩ)style);
	}

	public override void Dispose()
	{
		Log(LanvoDex.Actions.PdfNamedAction.b("", 3));
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	private static void Log(string message)
	{
	}
}
