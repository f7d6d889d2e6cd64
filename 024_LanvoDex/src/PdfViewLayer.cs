/*
 * Acts as a view layer that builds an element tree in a PageDocument instead of rasterizing: each
 * drawing call wraps its result in an element and attaches it to CurrentState. CurrentState is the
 * top of activeLayers when that stack is non-empty, otherwise the top of stateStack. Groups and
 * clips push a new state and swap in an empty activeLayers, keeping the old one on savedStacks
 * until the matching End call, while PushState keeps a copy instead. FillPath pushes its state
 * onto activeLayers so later draws nest inside it, and alpha values are lowered to the minimum
 * found along the graphics-state chain.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class PdfViewLayer : sprὐ, System.IDisposable
{
	public bool Visible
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

	public bool Filled
	{
		get
		{
			return isFilled;
		}
		set
		{
			isFilled = value;
		}
	}

	/// <summary>
	/// After the chained constructor has attached its state to the root, another empty state is
	/// pushed on top, so CurrentState starts at this unattached state.
	/// </summary>
	public PdfViewLayer(spr᷃ document): this (document, sprἕ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		stateStack.Push(new sprᯧ());
	}

	public PdfViewLayer(spr᷃ document, sprᰫ transform): base (LanvoDex.General.Render.ViewLayer.LayerType.PS, document, transform)
	{
		// The stacks must exist before CurrentState is read below. The cast throws
		// InvalidCastException if document is not a PageDocument.
		savedStacks = new Stack();
		stateStack = new Stack();
		activeLayers = new Stack();
		page = (PageDocument)document;
		stateStack.Push(new sprᯧ());
		// The first state hangs off a root element sized from ᜤ() and ᜣ(), and the root is added
		// to the page.
		sprḺ root = new sprḺ((float)ᜤ(), (float)ᜣ());
		root.ᜁ((cf)CurrentState);
		page.ᜀ().Add(root);
		ᜧ().ᜀ((sprᝎ)new sprᬂ(((byte)0), ((byte)0), ((byte)0)));
		ᜧ().ᜁ((sprᝎ)new sprᬂ(((byte)0), ((byte)0), ((byte)0)));
	}

	public override void BeginGroup(pt group)
	{
		stateStack.Push(new sprᯧ());
		// An empty activeLayers makes the new group state CurrentState, hiding fill layers opened
		// outside the group.
		SaveLayers();
	}

	public override void EndGroup(pt group)
	{
		// Layers are restored before attaching, so the finished group goes to the parent's current
		// state rather than to a fill layer opened inside the group.
		RestoreLayers();
		sprᯧ state = stateStack.Pop() as sprᯧ;
		CurrentState.ᜁ((cf)state);
	}

	public override void BeginClip(pt clip)
	{
		stateStack.Push(new sprᯧ());
		SaveLayers();
	}

	public override void EndClip(pt clip)
	{
		// The clip state is popped and dropped without being attached to any parent.
		stateStack.Pop();
		ᜧ().ᜀ(clip);
		RestoreLayers();
	}

	public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		sprᰫ current = ᜧ().ᜏ();
		Matrix matrix = new Matrix(current.ᜋ(), current.ᜌ(), current.ᜍ(), current.ᜎ(), current.ᜏ(), current.ᜐ());
		// Matrix.Multiply prepends by default, so the new matrix applies before the existing one:
		// with a translate of (10,0) and a concatenated scale of 2, the point (1,0) maps to
		// (12,0).
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		ᜧ().ᜏ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override spr᷃ Finish
	{
		get
		{
			int num = 6;
			Log(LanvoDex.Actions.PdfNamedAction.b("", num));
			return page;
		}
	}

	public override bool CanRender
	{
		get
		{
			return true;
		}
	}

	public sprᯧ CurrentState
	{
		get
		{
			// Fill layers opened by FillPath take precedence over the state stack.
			if (activeLayers.Count > 0)
			{
				return activeLayers.Peek() as sprᯧ;
			}
			return stateStack.Peek() as sprᯧ;
		}
	}

	public override void Render(Stream output, sprᵿ options)
	{
		int num = 15;
		Log(LanvoDex.Actions.PdfNamedAction.b("", num));
	}

	internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return LineCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return LineCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return LineCap.Square;
			default:
				// Unknown caps fall back to Square.
				return LineCap.Square;
		}
	}

	internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return DashCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return DashCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				// GDI+ DashCap has no square form, so every cap except Round maps to Flat.
				return DashCap.Flat;
			default:
				return DashCap.Flat;
		}
	}

	internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
	{
		switch (lineJoin)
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

	protected override void DrawShading(wb stroke, sprᲳ path)
	{
		// While clipping, a path remembered by DrawImageObject takes this stroke's pen and width,
		// then is cleared; no new element is attached.
		if (isClipping && currentPath != null)
		{
			currentPath.ᜀ(stroke.ᜄ() as rq);
			if (currentPath.ᜀ() != null)
			{
				currentPath.ᜀ().ᜂ((float)base.ᜀ((double)ᜧ().__ne22aa5195d3e052c35b9387e()));
			}
			currentPath = null;
			return;
		}
		stroke.ᜀ((float)base.ᜀ((double)ᜧ().__ne22aa5195d3e052c35b9387e()));
		// A zero value is forced to 1, which also keeps the dash division below from dividing by
		// zero.
		if (stroke.ᜁ() == 0f)
		{
			stroke.ᜀ(1f);
		}
		rq pen = stroke.ᜄ() as rq;
		LineCap lineCap = ToGdiLineCap(ᜧ().__ndaa8f60f065c43639695d66b());
		if (ᜧ().__n6235e2d6b703075f237d6e78() != null)
		{
			int count = ᜧ().__n6235e2d6b703075f237d6e78().Length;
			// Dashing applies only with at least two entries and a second entry larger than 0.01
			// in magnitude.
			if (count > 1 && Math.Abs(ᜧ().__n6235e2d6b703075f237d6e78()[1]) > 0.01f)
			{
				pen.ᜁ(1f);
				float[] dashes = new float[count];
				// Work on a copy so the state's own dash array is left unchanged.
				Array.Copy(ᜧ().__n6235e2d6b703075f237d6e78(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// Lengths are made relative to the stroke width: a scaled dash of 6 with width
					// 2 becomes 3.
					dashes[i] = (float)base.ᜀ((double)dashes[i]) / stroke.ᜁ();
				}
				if (lineCap != LineCap.Flat)
				{
					// Non-flat caps extend each dash, so one unit moves from the gap to the dash;
					// with [3,1] this gives [4,0], which the clamp below raises to [4,1].
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}
				for (int j = 0; j < dashes.Length; j++)
				{
					if (dashes[j] < 1f)
					{
						dashes[j] = 1f;
					}
				}
				pen.ᜁ(dashes);
				pen.ᜀ(ToGdiDashCap(ᜧ().__ndaa8f60f065c43639695d66b()));
			}
		}
		pen.ᜁ(lineCap);
		pen.ᜀ(ToGdiLineJoin(ᜧ().__n9ba8e90e2376b82eff7294a5()));
		pen.ᜀ(ᜧ().__n8e460346e8391531988bbcb9());
		pen.ᜀ(lineCap);
		ElementKey element = path.ᜄ() as ElementKey;
		element.ᜀ(stroke.ᜄ() as rq);
		float alpha = ᜧ().__n72e339a6c48df2d7f70e5ceb();
		// The alpha is applied only when below 1 after taking the chain minimum, e.g. 0.5 becomes
		// (int)127.5 = 127 as the first color argument.
		MinStrokeAlpha(ref alpha);
		if (alpha != 1f)
		{
			sprᤙ imageElement = element.ᜀ().ᜌ() as sprᤙ;
			if (imageElement != null)
			{
				imageElement.ᜀ(alpha);
			}
			else
			{
				sprᨁ brushElement = element.ᜀ().ᜌ() as sprᨁ;
				if (brushElement != null)
				{
					LanvoDex.General.Render.ViewLayer.Entities.Color color = brushElement.ᜀ();
					brushElement.ᜀ(LanvoDex.General.Render.ViewLayer.Entities.Color.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
				}
			}
		}
		CurrentState.ᜁ((cf)element);
	}

	public override void PushState()
	{
		base.ᜪ();
		savedStacks.Push(activeLayers);
		// Stack.Clone is shallow, so layers already open stay visible while any pushed after this
		// call are dropped by PopState.
		activeLayers = activeLayers.Clone() as Stack;
	}

	private void SaveLayers()
	{
		savedStacks.Push(activeLayers);
		activeLayers = new Stack();
	}

	private void RestoreLayers()
	{
		// An unbalanced restore leaves activeLayers unchanged.
		if (savedStacks.Count > 0)
		{
			activeLayers = savedStacks.Pop() as Stack;
		}
	}

	public override void PopState()
	{
		base.ᜫ();
		// Layers are restored only while a graphics state remains after the base pop.
		if (ᜧ() != null)
		{
			RestoreLayers();
		}
	}

	protected override void DrawImageObject(ao image, sprᲳ path)
	{
		float alpha = ᜧ().__nf49f21b85715087a7275ff65();
		MinFillAlpha(ref alpha);
		ElementKey element = path.ᜄ() as ElementKey;
		element.ᜀ(image.ᜄ() as kj);
		// An sprᤙ element always gets the alpha, while a brush color is changed only when alpha is
		// not 1.
		sprᤙ imageElement = element.ᜈ() as sprᤙ;
		if (imageElement != null)
		{
			imageElement.ᜀ(alpha);
		}
		else
		{
			sprᨁ brushElement = element.ᜈ() as sprᨁ;
			if (brushElement != null && alpha != 1f)
			{
				LanvoDex.General.Render.ViewLayer.Entities.Color color = brushElement.ᜀ();
				brushElement.ᜀ(LanvoDex.General.Render.ViewLayer.Entities.Color.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
			}
		}
		if (isClipping)
		{
			// Remembered so that a following DrawShading puts its stroke on this element instead
			// of attaching a separate one.
			currentPath = element;
		}
		CurrentState.ᜁ((cf)element);
	}

	private void MinFillAlpha(ref float alpha)
	{
		spr᬴ state = (spr᬴)((sprủ)ᜧ()).fxe();
		// Only states reached through dxt() are compared; the caller's own value is the starting
		// point, so 0.8 with later values 0.5 and 1 gives 0.5.
		while (state.ᜌ())
		{
			state = (spr᬴)state.dxt();
			alpha = Math.Min(alpha, ((uh)state).__nf49f21b85715087a7275ff65());
		}
	}

	private void MinStrokeAlpha(ref float alpha)
	{
		spr᬴ state = (spr᬴)((sprủ)ᜧ()).fxe();
		while (state.ᜌ())
		{
			state = (spr᬴)state.dxt();
			alpha = Math.Min(alpha, ((uh)state).__n72e339a6c48df2d7f70e5ceb());
		}
	}

	protected override void CreatePath(sprᣖ text, out sprᲳ path)
	{
		spr᱓ textElement = text as spr᱓;
		textElement.ᜄ();
		// The path always comes back null, because CreateTextPath attaches the outline to
		// CurrentState directly.
		CreateTextPath(text, out path);
	}

	public override void DrawPoint(float x, float y)
	{
		int num = 19;
		Log(string.Format(LanvoDex.Actions.PdfNamedAction.b("", num), x, y));
	}

	public override void DrawBitmap(sprᭈ bitmap)
	{
		// The bitmap is placed at the origin, and its wrapping state carries the current transform
		// element; isVisible is not checked here.
		ym image = new ym(new PointF(0f, 0f), new SizeF((float)bitmap.ᜇ(), (float)bitmap.ᜆ()), ((ym)bitmap.ᜄ()).ᜉ());
		sprᯧ state = new sprᯧ();
		state.ᜀ((sprἘ)ᜧ().ᜏ().ᜄ());
		state.ᜁ((cf)image);
		CurrentState.ᜁ((cf)state);
	}

	public override void DrawTextLine(ael line)
	{
		if (!isVisible)
		{
			return;
		}
		float alpha = ᜧ().__nf49f21b85715087a7275ff65();
		MinFillAlpha(ref alpha);
		// ᜣ() is also the root height and the offset of FillPath's flip.
		line.ᜀ((cg)CurrentState, alpha, ᜣ());
	}

	protected override void FillPath(sprᲳ path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		// A null path returns before any stack is touched.
		if (path == null)
		{
			return;
		}
		sprᯧ state = new sprᯧ();
		CurrentState.ᜁ((cf)state);
		// Later draws nest inside this state until PopState or RestoreLayers drops the layer.
		activeLayers.Push(state);
		path = path.__n72e339a6c48df2d7f70e5ceb();
		path.ᜂ(ᜧ().ᜏ());
		// The matrix (1,0,0,-1,0,ᜣ()) maps y to ᜣ() - y, e.g. 100 becomes 692 when ᜣ() is 792.
		path.ᜂ(sprἕ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜣ(), ᜩ()));
		ElementKey element = path.ᜄ() as ElementKey;
		state.ᜀ(element.ᜆ());
		switch (fillMode)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
				state.ᜃ().ᜀ(FillMode.Alternate);
				return;
			case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
				state.ᜃ().ᜀ(FillMode.Winding);
				return;
			default:
				// Thrown after the state is already attached and pushed.
				throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
	}

	private void CreateTextPath(sprᣖ text, out sprᲳ path)
	{
		path = null;
		spr᱓ textElement = text as spr᱓;
		sprỞ outline = textElement.ᜄ() as sprỞ;
		// Without an outline nothing is attached.
		if (outline == null)
		{
			return;
		}
		if (isFilled)
		{
			sprᥝ.ᜂ builder = new sprᥝ.ᜂ();
			double advance = 0.0;
			sh previous = null;
			foreach (sh glyph in text.ᜀ().ᜐ())
			{
				// A run is closed when the next glyph arrives: widths 5 and 7 with ᜃ() of 1 emit
				// 6, then 8 at the end.
				if (advance > 0.0)
				{
					if (previous.ᜅ() != 32)
					{
						advance += previous.ᜃ();
					}
					else
					{
						// When previous.ᜅ() equals 32, ᜄ() is added as well; at the end below only
						// ᜄ() is added.
						advance += previous.ᜄ() + previous.ᜃ();
					}
					builder.ᜀ((sprᥝ.ᜀ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
					advance = 0.0;
				}
				advance += glyph.ᜂ().ᜁ;
				previous = glyph;
			}
			if (previous != null)
			{
				if (previous.ᜅ() != 32)
				{
					advance += previous.ᜃ();
				}
				else
				{
					advance += previous.ᜄ();
				}
				builder.ᜀ((sprᥝ.ᜀ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
				advance = 0.0;
			}
			outline.ᜀ(builder.ᜃ());
		}
		// The outline is attached whether or not isFilled is set.
		CurrentState.ᜁ((cf)outline);
	}

	public override void Dispose()
	{
		int num = 11;
		Log(LanvoDex.Actions.PdfNamedAction.b("", num));
	}

	void System.IDisposable.Dispose()
	{
		// The interface call forwards to the public override.
		Dispose();
	}

	private static void Log(string message)
	{
	}
}
