using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;

internal partial class PageRenderer : ViewRenderer, System.IDisposable
{
	internal bool IsVisible()
	{
		while (true)
		{
			return this.visible;
		}
	}

	internal void SetVisible(bool value)
	{
		while (true)
		{
			this.visible = value;
			break;
		}
	}

	public bool IsClipped()
	{
		while (true)
		{
			return this.clipped;
		}
	}

	public void SetClipped(bool value)
	{
		while (true)
		{
			this.clipped = value;
			break;
		}
	}

	public bool IsStroked()
	{
		while (true)
		{
			return this.stroked;
		}
	}

	public void SetStroked(bool value)
	{
		while (true)
		{
			this.stroked = value;
			break;
		}
	}

	/// <summary>
	/// Chains to the two-argument constructor with a matrix from bsa.ᜂ, then pushes one more
	/// AxisLine, so stateStack starts with two entries and CurrentState returns this newer one.
	/// </summary>
	public PageRenderer(sprᩜ target)
		: this(target, bsa.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		this.stateStack.Push(new AxisLine());
	}

	/// <summary>
	/// All three stacks must exist before CurrentState is called below, because CurrentState reads
	/// clipStack. The first AxisLine becomes the root state: it is attached to a DrawingContext
	/// sized from base.ᜥ() and base.ᜤ(), and that context is added to the canvas.
	/// </summary>
	public PageRenderer(sprᩜ target, TransformMatrix transform)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, target, transform)
	{
		this.savedClips = new Stack();
		this.stateStack = new Stack();
		this.clipStack = new Stack();
		this.canvas = (sprḞ)target;
		this.stateStack.Push(new AxisLine());
		DrawingContext context = new DrawingContext((float)base.ᜥ(), (float)base.ᜤ());
		context.ᜁ((DrawingElement)this.CurrentState());
		this.canvas.ᜀ().Add(context);
		base.ᜩ().ᜀ(new Color(0, 0, 0));
		base.ᜩ().ᜁ(new Color(0, 0, 0));
	}

	/// <summary>
	/// Opens a nested group. Its clip list starts empty because SaveClips moves the current
	/// clipStack onto savedClips; the paired ᜀ(LayerInfo) undoes both steps.
	/// </summary>
	public override void ᜁ(LayerInfo layer)
	{
		while (true)
		{
			this.stateStack.Push(new AxisLine());
			this.SaveClips();
			break;
		}
	}

	/// <summary>
	/// Clips are restored before the group is popped. This lets CurrentState see the enclosing clip
	/// group again, so the finished layer group is nested inside that clip rather than placed
	/// directly under the outer state.
	/// </summary>
	public override void ᜀ(LayerInfo layer)
	{
		while (true)
		{
			this.RestoreClips();
			AxisLine group = this.stateStack.Pop() as AxisLine;
			this.CurrentState().ᜁ((DrawingElement)group);
			break;
		}
	}

	public override void ᜂ(LayerInfo layer)
	{
		while (true)
		{
			this.stateStack.Push(new AxisLine());
			this.SaveClips();
			break;
		}
	}

	/// <summary>
	/// Unlike ᜀ(LayerInfo), the popped group is discarded instead of attached, so anything drawn
	/// into it is not kept; the layer is then passed to the base object before clips are restored.
	/// </summary>
	public override void ᜃ(LayerInfo layer)
	{
		while (true)
		{
			this.stateStack.Pop();
			base.ᜩ().ᜀ(layer);
			this.RestoreClips();
			break;
		}
	}

	/// <summary>
	/// System.Drawing's Matrix.Multiply prepends by default, so the new matrix acts before the
	/// current one. For example, current (1,0,0,1,10,0) times (2,0,0,2,0,0) gives (2,0,0,2,10,0),
	/// which maps x to 2x+10. The six elements are written back into the same matrix object.
	/// </summary>
	public override void ᜀ(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		while (true)
		{
			TransformMatrix current = base.ᜩ().ᜏ();
			Matrix matrix = new Matrix(current.ᜀ(), current.ᜁ(), current.ᜂ(), current.ᜃ(), current.ᜄ(), current.ᜅ());
			matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
			float[] elements = matrix.Elements;
			base.ᜩ().ᜏ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
			break;
		}
	}

	/// <summary>
	/// Returns the constructor's target, held as the sprḞ canvas.
	/// </summary>
	public override sprᩜ GetPage()
	{
		Trace(LanvoDex.Actions.PdfNamedAction.b(LanvoDex.General.Render.ViewLayer.LayerType.GDI.ToString(), 17));
		return this.canvas;
	}

	public override bool ᜀ()
	{
		while (true)
		{
			return true;
		}
	}

	/// <summary>
	/// While any clip group is pushed, new elements go into the newest clip group; otherwise they
	/// go into the top of stateStack.
	/// </summary>
	public AxisLine CurrentState()
	{
		while (true)
		{
			if (this.clipStack.Count <= 0)
			{
				break;
			}
			return this.clipStack.Peek() as AxisLine;
		}
		return this.stateStack.Peek() as AxisLine;
	}

	public override void ᜀ(Stream stream, uh options)
	{
		while (true)
		{
			Trace(LanvoDex.Actions.PdfNamedAction.b(LanvoDex.General.Render.ViewLayer.LayerType.GDI.ToString(), 7));
			break;
		}
	}

	/// <summary>
	/// Values outside the three known caps fall back to Square.
	/// </summary>
	internal static LineCap ToLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
	{
		while (true)
		{
			switch (cap)
			{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return LineCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return LineCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return LineCap.Square;
			default:
				return LineCap.Square;
			}
		}
	}

	/// <summary>
	/// GDI+ DashCap has no square member, so square caps and unknown values both map to Flat.
	/// </summary>
	internal static DashCap ToDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
	{
		while (true)
		{
			switch (cap)
			{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return DashCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return DashCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return DashCap.Flat;
			default:
				return DashCap.Flat;
			}
		}
	}

	/// <summary>
	/// Values outside the three known joins fall back to Miter.
	/// </summary>
	internal static LineJoin ToLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
	{
		while (true)
		{
			switch (join)
			{
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
				return LineJoin.Miter;
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
				return LineJoin.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
				return LineJoin.Bevel;
			default:
				return LineJoin.Miter;
			}
		}
	}

	/// <summary>
	/// Strokes a path. If a fill was just recorded with hasPendingPath set, that filled path takes
	/// this brush and width instead of a new path being added, and pathBuilder is cleared so only
	/// one stroke merges into it.
	/// </summary>
	protected override void ᜀ(IPathObject pathObject, IRenderStyle style)
	{
		if (this.hasPendingPath && this.pathBuilder != null)
		{
			this.pathBuilder.ᜀ(pathObject.ᜍ() as IBrush);
			if (this.pathBuilder.ᜀ() != null)
			{
				this.pathBuilder.ᜀ().ᜂ((float)base.ᜀ((double)base.ᜩ().__ne22aa5195d3e052c35b9387e()));
			}
			this.pathBuilder = null;
			return;
		}
		pathObject.ᜀ((float)base.ᜀ((double)base.ᜩ().__ne22aa5195d3e052c35b9387e()));
		// Forcing a zero width to 1 keeps the division of each dash entry below from dividing by
		// zero.
		if (pathObject.ᜊ() == 0f)
		{
			pathObject.ᜀ(1f);
		}
		IBrush brush = pathObject.ᜍ() as IBrush;
		LineCap lineCap = ToLineCap(base.ᜩ().__ndaa8f60f065c43639695d66b());
		if (base.ᜩ().__n6235e2d6b703075f237d6e78() != null)
		{
			int count = base.ᜩ().__n6235e2d6b703075f237d6e78().Length;
			// A dash array is applied only when it has at least two entries and the second exceeds
			// 0.01 in magnitude; otherwise the line stays solid.
			if (count > 1 && Math.Abs(base.ᜩ().__n6235e2d6b703075f237d6e78()[1]) > 0.01f)
			{
				brush.ᜁ(1f);
				float[] dashes = new float[count];
				Array.Copy(base.ᜩ().__n6235e2d6b703075f237d6e78(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// GDI+ dash patterns are in multiples of pen width, hence the division.
					// Converted values 6 and 3 with width 3 give {2,1}; a round cap then makes
					// them {3,0}, and the clamp raises that to {3,1}.
					dashes[i] = (float)base.ᜀ((double)dashes[i]) / pathObject.ᜊ();
				}
				if (lineCap != LineCap.Flat)
				{
					dashes[0] += 1f;
					if (dashes.Length > 1)
					{
						dashes[1] -= 1f;
					}
				}
				for (int j = 0; j < dashes.Length; j++)
				{
					if (dashes[j] < 1f)
					{
						dashes[j] = 1f;
					}
				}
				brush.ᜁ(dashes);
				brush.ᜀ(ToDashCap(base.ᜩ().__ndaa8f60f065c43639695d66b()));
			}
		}
		brush.ᜁ(lineCap);
		brush.ᜀ(ToLineJoin(base.ᜩ().__n9ba8e90e2376b82eff7294a5()));
		brush.ᜀ(base.ᜩ().__n8e460346e8391531988bbcb9());
		brush.ᜀ(lineCap);
		GraphicsPath path = style.ᜍ() as GraphicsPath;
		path.ᜀ(pathObject.ᜍ() as IBrush);
		// Stroke opacity is reduced to the smallest value found in the enclosing resource chain. A
		// pen color gets an alpha of opacity×255, truncated, so 0.5 becomes 127.
		float opacity = base.ᜩ().__n72e339a6c48df2d7f70e5ceb();
		this.ApplyStrokeOpacity(ref opacity);
		if (opacity != 1f)
		{
			IShading shading = path.ᜀ().ᜌ() as IShading;
			if (shading != null)
			{
				shading.ᜀ(opacity);
			}
			else
			{
				IPen pen = path.ᜀ().ᜌ() as IPen;
				if (pen != null)
				{
					PenColor color = pen.ᜀ();
					pen.ᜀ(PenColor.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜇ(), color.ᜄ()));
				}
			}
		}
		this.CurrentState().ᜁ((DrawingElement)path);
	}

	/// <summary>
	/// Pair with FlushStates: the clips are set aside while the style is active and are restored
	/// only by FlushStates.
	/// </summary>
	public void PushStyle(IRenderStyle style)
	{
		while (true)
		{
			this.SaveClips();
			base.ᜩ().ᜀ(style);
			break;
		}
	}

	public void FlushStates()
	{
		while (true)
		{
			this.RestoreClips();
			break;
		}
	}

	/// <summary>
	/// Stack.Clone is a shallow copy. The saved and working stacks therefore share existing clip
	/// groups, but clips pushed after this call do not reach the saved stack.
	/// </summary>
	public override void ᜁ()
	{
		while (true)
		{
			base.ᜬ();
			this.savedClips.Push(this.clipStack);
			this.clipStack = (this.clipStack.Clone() as Stack);
			break;
		}
	}

	/// <summary>
	/// A fresh empty stack means CurrentState falls back to stateStack until a new clip is pushed.
	/// </summary>
	private void SaveClips()
	{
		while (true)
		{
			this.savedClips.Push(this.clipStack);
			this.clipStack = new Stack();
			break;
		}
	}

	/// <summary>
	/// An unbalanced call with nothing saved leaves clipStack unchanged.
	/// </summary>
	private void RestoreClips()
	{
		while (true)
		{
			if (this.savedClips.Count > 0)
			{
				this.clipStack = (this.savedClips.Pop() as Stack);
			}
			break;
		}
	}

	/// <summary>
	/// Clips are restored only if base.ᜩ() is still non-null after base.ᜭ().
	/// </summary>
	public override void ᜂ()
	{
		while (true)
		{
			base.ᜭ();
			if (base.ᜩ() != null)
			{
				this.RestoreClips();
			}
			break;
		}
	}

	/// <summary>
	/// Shading always receives the opacity, even 1. A pen's color is rebuilt only when the opacity
	/// is below or above 1. With hasPendingPath set, the path is kept so the next stroke call
	/// merges into it.
	/// </summary>
	protected override void ᜀ(IPaintStyle paintStyle, IRenderStyle style)
	{
		float opacity = base.ᜩ().__nf49f21b85715087a7275ff65();
		this.ApplyFillOpacity(ref opacity);
		GraphicsPath path = style.ᜍ() as GraphicsPath;
		path.ᜀ(paintStyle.ᜍ() as IPathSource);
		IShading shading = path.ᜈ() as IShading;
		if (shading != null)
		{
			shading.ᜀ(opacity);
		}
		else
		{
			IPen pen = path.ᜈ() as IPen;
			if (pen != null && opacity != 1f)
			{
				PenColor color = pen.ᜀ();
				pen.ᜀ(PenColor.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜇ(), color.ᜄ()));
			}
		}
		if (this.hasPendingPath)
		{
			this.pathBuilder = path;
		}
		this.CurrentState().ᜁ((DrawingElement)path);
	}

	/// <summary>
	/// Walks parent resources through hoo() while ᜌ() is true and keeps the minimum. For example,
	/// 0.8 with parents 0.5 and 0.9 gives 0.5, and the result never exceeds the starting value.
	/// </summary>
	private void ApplyFillOpacity(ref float opacity)
	{
		IResource resource = (IResource)((spr᪰)base.ᜩ()).jxy();
		while (resource.ᜌ())
		{
			resource = (IResource)resource.hoo();
			opacity = Math.Min(opacity, ((IResourceValue)resource).__nf49f21b85715087a7275ff65());
		}
	}

	private void ApplyStrokeOpacity(ref float opacity)
	{
		IResource resource = (IResource)((spr᪰)base.ᜩ()).jxy();
		while (resource.ᜌ())
		{
			resource = (IResource)resource.hoo();
			opacity = Math.Min(opacity, ((IResourceValue)resource).__n72e339a6c48df2d7f70e5ceb());
		}
	}

	protected override void ᜀ(IDrawable drawable, out IRenderStyle style)
	{
		sprᶀ textObject = drawable as sprᶀ;
		textObject.ᜍ();
		this.BuildTextRun(drawable, out style);
	}

	public override void ᜀ(float x, float y)
	{
		Trace(string.Format(LanvoDex.Actions.PdfNamedAction.b(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus.ToString(), 2), x, y));
	}

	public override void ᜀ(spr᩵ source)
	{
		// The image is placed at the origin with the source's size, then wrapped in its own
		// AxisLine so the value from base.ᜩ().ᜏ().ᜍ() applies to it alone.
		sprὈ image = new sprὈ(new PointF(0f, 0f), new SizeF((float)source.ᜌ(), (float)source.ᜋ()), ((sprὈ)source.ᜍ()).ᜊ());
		AxisLine group = new AxisLine();
		group.ᜀ((IFont)base.ᜩ().ᜏ().ᜍ());
		group.ᜁ((DrawingElement)image);
		this.CurrentState().ᜁ((DrawingElement)group);
	}

	public override void ᜀ(sprᾭ shape)
	{
		// Shapes are drawn only while the clipped flag is set; otherwise the call does nothing.
		if (!this.clipped)
		{
			return;
		}
		float opacity = base.ᜩ().__nf49f21b85715087a7275ff65();
		this.ApplyFillOpacity(ref opacity);
		shape.ᜀ((sprἕ)this.CurrentState(), opacity, base.ᜤ());
	}

	/// <summary>
	/// The clip group is attached to the current state and pushed onto clipStack, so later elements
	/// nest inside it until clips are restored. An unknown fill mode throws after the group has
	/// already been pushed.
	/// </summary>
	protected override void ᜀ(IRenderStyle style, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (style == null)
		{
			return;
		}
		AxisLine clipGroup = new AxisLine();
		this.CurrentState().ᜁ((DrawingElement)clipGroup);
		this.clipStack.Push(clipGroup);
		style = style.__n72e339a6c48df2d7f70e5ceb();
		style.ᜂ(base.ᜩ().ᜏ());
		// With h from base.ᜤ(), the matrix (1,0,0,-1,0,h) maps y to h−y. For example, with h=792,
		// y=100 becomes 692.
		style.ᜂ(bsa.ᜀ(1f, 0f, 0f, -1f, 0f, (float)base.ᜤ(), base.ᜫ()));
		GraphicsPath path = style.ᜍ() as GraphicsPath;
		clipGroup.ᜀ(path.ᜅ());
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			clipGroup.ᜃ().ᜀ(FillMode.Alternate);
			return;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			clipGroup.ᜃ().ᜀ(FillMode.Winding);
			return;
		default:
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus.ToString(), 7));
		}
	}

	/// <summary>
	/// A drawable whose ᜍ() is not a TextRun2 yields a null style and adds nothing. When stroked is
	/// set, glyph advances are grouped into layout entries. An entry is emitted only once the
	/// running offset is nonzero, so a zero-advance glyph merges into the next one.
	/// </summary>
	private void BuildTextRun(IDrawable drawable, out IRenderStyle style)
	{
		style = null;
		sprᶀ textObject = drawable as sprᶀ;
		TextRun2 textRun = textObject.ᜍ() as TextRun2;
		if (textRun == null)
		{
			return;
		}
		if (this.stroked)
		{
			TextLayout.ᜁ layout = new TextLayout.ᜁ();
			double offset = 0.0;
			sprₙ previous = null;
			foreach (sprₙ glyph in drawable.ᜐ())
			{
				// Advances 5 then 7, with a previous ᜃ of 1: the first pass emits nothing and
				// leaves offset 5, the second emits 6 and restarts at 7, and the tail adds the
				// last glyph's ᜃ.
				if (offset != 0.0)
				{
					if (previous.ᜅ() == 32)
					{
						offset += previous.ᜄ() + previous.ᜃ();
					}
					else
					{
						offset += previous.ᜃ();
					}
					layout.ᜀ((TextLayout.ᜂ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
					offset = 0.0;
				}
				offset += glyph.ᜂ().ᜁ;
				previous = glyph;
			}
			if (previous != null)
			{
				// For the last glyph, the 32 case adds only ᜄ, not ᜄ plus ᜃ as inside the loop.
				if (previous.ᜅ() == 32)
				{
					offset += previous.ᜄ();
				}
				else
				{
					offset += previous.ᜃ();
				}
				layout.ᜀ((TextLayout.ᜂ)null, (float)offset, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
				offset = 0.0;
			}
			textRun.ᜀ(layout.ᜃ());
		}
		// The run is added whether or not stroked is set.
		this.CurrentState().ᜁ((DrawingElement)textRun);
	}

	internal void AddGroup(AxisLine group)
	{
		while (true)
		{
			group.ᜀ((IFont)base.ᜩ().ᜏ().ᜍ());
			this.CurrentState().ᜁ((DrawingElement)group);
			break;
		}
	}

	internal void AddImage(sprὈ image)
	{
		while (true)
		{
			AxisLine group = new AxisLine();
			group.ᜀ((IFont)base.ᜩ().ᜏ().ᜍ());
			group.ᜁ((DrawingElement)image);
			this.CurrentState().ᜁ((DrawingElement)group);
			break;
		}
	}

	internal void AddTextRun(TextRun2 textRun)
	{
		while (true)
		{
			AxisLine group = new AxisLine();
			group.ᜀ((IFont)base.ᜩ().ᜏ().ᜍ());
			// Text groups also take a GraphicsPath from
			// base.ᜩ().__n844e20388dd97f9e974f1348().ᜍ(), which AddImage does not set.
			group.ᜀ((GraphicsPath)base.ᜩ().__n844e20388dd97f9e974f1348().ᜍ());
			group.ᜁ((DrawingElement)textRun);
			this.CurrentState().ᜁ((DrawingElement)group);
			break;
		}
	}

	/// <summary>
	/// The brush is assigned before the path is appended to the current state.
	/// </summary>
	internal void AddPath(IBrush brush, GraphicsPath path)
	{
		while (true)
		{
			path.ᜀ(brush);
			this.CurrentState().ᜁ((DrawingElement)path);
			break;
		}
	}

	public override void Dispose()
	{
		Trace(LanvoDex.Actions.PdfNamedAction.b(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus.ToString(), 7));
	}

	/// <summary>
	/// Calls through the ViewRenderer cast, so virtual dispatch runs the public Dispose override.
	/// </summary>
	void System.IDisposable.Dispose()
	{
		((ViewRenderer)this).Dispose();
	}

	/// <summary>
	/// The message is discarded, but callers still build their argument strings before each call.
	/// </summary>
	private static void Trace(string message)
	{
		while (true)
		{
			return;
		}
	}
}
