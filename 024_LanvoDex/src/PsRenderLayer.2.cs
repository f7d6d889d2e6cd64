/*
 * Builds a retained tree of `sprᷝ` groups under a root `sprᱭ` instead of drawing. Strokes, fills,
 * images, text and overlays each become a child of the current group. `jpm` holds nested groups.
 * `jpr` holds clip groups for the current nesting level, and `jpl` saves earlier `jpr` stacks
 * across group and state pushes. Stroke and fill opacity is the minimum over the chained graphics
 * states. Transforms are concatenated with a GDI+ Matrix.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class PsRenderLayer : mq, IDisposable
{
	public bool GetDrawOverlays()
	{
		return jpq;
	}

	public void SetDrawOverlays(bool A_0)
	{
		jpq = A_0;
	}

	public bool GetUseGlyphPositions()
	{
		return jpp;
	}

	public void SetUseGlyphPositions(bool A_0)
	{
		jpp = A_0;
	}

	/// <summary>
	/// Leaves two groups on `jpm`; only the lower one is attached to the root, and later content
	/// goes into the upper one.
	/// </summary>
	public PsRenderLayer(sprᰛ A_0)
		: this(A_0, sprᴛ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		jpm.Push(new sprᷝ());
	}

	/// <summary>
	/// The cast of `A_0` to `sprᜰ` throws if the target is another type. The root is sized from the
	/// two dimension getters and linked to the first group before any content is added.
	/// </summary>
	public PsRenderLayer(sprᰛ A_0, hr A_1)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, A_0, A_1)
	{
		jpl = new Stack();
		jpm = new Stack();
		jpr = new Stack();
		jps = (sprᜰ)A_0;
		jpm.Push(new sprᷝ());
		sprᱭ root = new sprᱭ((float)__n72e339a6c48df2d7f70e5ceb(), (float)__nb90eea43b1018d208bd0d121());
		root.ᜁ(GetCurrentGroup());
		jps.ᜀ().Add(root);
		__n844e20388dd97f9e974f1348().ᜀ(new cl(0, 0, 0));
		__n844e20388dd97f9e974f1348().ᜁ(new cl(0, 0, 0));
	}

	/// <summary>
	/// Begins a nested group with an empty clip stack, so clips from the outer level do not apply
	/// inside it.
	/// </summary>
	public override void ᜁ(sprᶞ A_0)
	{
		jpm.Push(new sprᷝ());
		PushGroupStack();
	}

	/// <summary>
	/// Restores the outer clip stack before popping, so the finished group is added to the parent's
	/// current group, not to one of its own clips.
	/// </summary>
	public override void ᜀ(sprᶞ A_0)
	{
		PopGroupStack();
		sprᷝ group = jpm.Pop() as sprᷝ;
		GetCurrentGroup().ᜁ(group);
	}

	/// <summary>
	/// Paired with `ᜃ(sprᶞ)`, which discards this group, so content added in between is dropped.
	/// </summary>
	public override void ᜂ(sprᶞ A_0)
	{
		jpm.Push(new sprᷝ());
		PushGroupStack();
	}

	public override void ᜃ(sprᶞ A_0)
	{
		jpm.Pop();
		__n844e20388dd97f9e974f1348().ᜀ(A_0);
		PopGroupStack();
	}

	/// <summary>
	/// `Matrix.Multiply` defaults to prepend order, so the new matrix is applied before the
	/// existing transform. The result is written back into the same state transform object.
	/// </summary>
	public override void ᜀ(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
	{
		hr transform = __n844e20388dd97f9e974f1348().ᜀ();
		Matrix matrix = new Matrix(transform.ᜌ(), transform.ᜍ(), transform.ᜎ(), transform.ᜏ(), transform.ᜐ(), transform.ᜑ());
		matrix.Multiply(new Matrix(A_0, A_1, A_2, A_3, A_4, A_5));
		float[] elements = matrix.Elements;
		__n844e20388dd97f9e974f1348().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override sprᰛ ᜈ()
	{
		Log(LanvoDex.Actions.PdfNamedAction.b("", 14));
		return jps;
	}

	public override bool ᜀ()
	{
		return true;
	}

	/// <summary>
	/// Prefers the innermost clip group. `Stack.Peek` throws if both stacks are empty.
	/// </summary>
	public sprᷝ GetCurrentGroup()
	{
		if (jpr.Count > 0)
		{
			return jpr.Peek() as sprᷝ;
		}
		return jpm.Peek() as sprᷝ;
	}

	public override void ᜀ(Stream A_0, sprᯬ A_1)
	{
		Log(LanvoDex.Actions.PdfNamedAction.b("", 0));
	}

	internal static LineCap ToLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0)
	{
		switch (A_0)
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

	/// <summary>
	/// GDI+ DashCap has no square value, so `SquareCap` and unknown values map to `Flat`.
	/// </summary>
	internal static DashCap ToDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0)
	{
		switch (A_0)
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

	internal static LineJoin ToLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin A_0)
	{
		switch (A_0)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
			return LineJoin.Miter;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
			return LineJoin.Bevel;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
			return LineJoin.Round;
		default:
			return LineJoin.Miter;
		}
	}

	/// <summary>
	/// When `jpk` is set and a fill left a pending shape in `jpt`, the stroke only sets the pen and
	/// width on that shape and clears `jpt`, so no second shape is created.
	/// </summary>
	protected override void ᜀ(sprᜊ A_0, spr᭗ A_1)
	{
		if (jpk && jpt != null)
		{
			jpt.ᜀ(A_0.ᜊ() as sprᜈ);
			if (jpt.ᜀ() != null)
			{
				jpt.ᜀ().ᜂ((float)base.ᜀ((double)__n844e20388dd97f9e974f1348().ᜈ()));
			}
			jpt = null;
			return;
		}
		A_0.ᜀ((float)base.ᜀ((double)__n844e20388dd97f9e974f1348().ᜈ()));
		// A width that scales to zero is raised to 1.
		if (A_0.ᜁ() == 0f)
		{
			A_0.ᜀ(1f);
		}
		sprᜈ pen = A_0.ᜊ() as sprᜈ;
		LineCap lineCap = ToLineCap(__n844e20388dd97f9e974f1348().ᜄ());
		// Dashing applies only when the pattern has at least two entries and the first gap exceeds
		// 0.01 in magnitude.
		if (__n844e20388dd97f9e974f1348().ᜆ() != null && __n844e20388dd97f9e974f1348().ᜆ().Length > 1 && Math.Abs(__n844e20388dd97f9e974f1348().ᜆ()[1]) > 0.01f)
		{
			pen.ᜁ(1f);
			int count = __n844e20388dd97f9e974f1348().ᜆ().Length;
			float[] dashes = new float[count];
			Array.Copy(__n844e20388dd97f9e974f1348().ᜆ(), 0, dashes, 0, count);
			for (int i = 0; i < dashes.Length; i++)
			{
				// Dash entries are divided by the pen width to express them in pen-width units.
				// For example, width 2 and scaled entries 6 and 4 give 3 and 2.
				dashes[i] = (float)base.ᜀ((double)dashes[i]) / A_0.ᜁ();
			}
			// For non-flat caps, the first dash grows by one unit and the first gap shrinks by
			// one. The example above becomes 4 and 1.
			if (lineCap != LineCap.Flat)
			{
				dashes[0] += 1f;
				if (dashes.Length > 1)
				{
					dashes[1] -= 1f;
				}
			}
			// Any entry below one pen width is raised to 1.
			for (int i = 0; i < dashes.Length; i++)
			{
				if (dashes[i] < 1f)
				{
					dashes[i] = 1f;
				}
			}
			pen.ᜁ(dashes);
			pen.ᜀ(ToDashCap(__n844e20388dd97f9e974f1348().ᜄ()));
		}
		pen.ᜁ(lineCap);
		pen.ᜀ(ToLineJoin(__n844e20388dd97f9e974f1348().ᜅ()));
		pen.ᜀ(__n844e20388dd97f9e974f1348().ᜇ());
		pen.ᜀ(lineCap);
		bo shape = A_1.ᜊ() as bo;
		shape.ᜀ(A_0.ᜊ() as sprᜈ);
		float alpha = __n844e20388dd97f9e974f1348().ᜊ();
		CombineStrokeAlpha(ref alpha);
		// The alpha goes to an opacity brush if there is one. Otherwise it is written into a solid
		// color's alpha byte: 0.5 gives `(int)127.5 = 127`.
		if (alpha != 1f)
		{
			sprᢄ opacityBrush = shape.ᜀ().ᜌ() as sprᢄ;
			if (opacityBrush != null)
			{
				opacityBrush.ᜀ(alpha);
			}
			else
			{
				sprᩣ colorBrush = shape.ᜀ().ᜌ() as sprᩣ;
				if (colorBrush != null)
				{
					sprṯ color = colorBrush.ᜀ();
					colorBrush.ᜀ(sprṯ.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
				}
			}
		}
		GetCurrentGroup().ᜁ(shape);
	}

	/// <summary>
	/// The saved stack is kept and work continues on a shallow copy. Clips pushed after this call
	/// disappear on restore, while earlier ones stay active.
	/// </summary>
	public override void ᜁ()
	{
		ᜟ();
		jpl.Push(jpr);
		jpr = (jpr.Clone() as Stack);
	}

	private void PushGroupStack()
	{
		jpl.Push(jpr);
		jpr = new Stack();
	}

	/// <summary>
	/// With nothing saved, the current clip stack is kept unchanged.
	/// </summary>
	private void PopGroupStack()
	{
		if (jpl.Count > 0)
		{
			jpr = (jpl.Pop() as Stack);
		}
	}

	public override void ᜂ()
	{
		ᜠ();
		if (__n844e20388dd97f9e974f1348() != null)
		{
			PopGroupStack();
		}
	}

	/// <summary>
	/// An opacity brush always receives the alpha, even 1. A solid color is rebuilt only when the
	/// alpha differs from 1.
	/// </summary>
	protected override void ᜀ(spr᩿ A_0, spr᭗ A_1)
	{
		float alpha = __n844e20388dd97f9e974f1348().ᜋ();
		CombineFillAlpha(ref alpha);
		bo shape = A_1.ᜊ() as bo;
		shape.ᜀ(A_0.ᜊ() as sprᤒ);
		sprᢄ opacityBrush = shape.ᜈ() as sprᢄ;
		if (opacityBrush != null)
		{
			opacityBrush.ᜀ(alpha);
		}
		else
		{
			sprᩣ colorBrush = shape.ᜈ() as sprᩣ;
			if (colorBrush != null && alpha != 1f)
			{
				sprṯ color = colorBrush.ᜀ();
				colorBrush.ᜀ(sprṯ.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
			}
		}
		// Remembers the fill so the next stroke can reuse it.
		if (jpk)
		{
			jpt = shape;
		}
		GetCurrentGroup().ᜁ(shape);
	}

	/// <summary>
	/// Takes the minimum of `A_0` and the fill alpha of each state reached through `djt`. For
	/// example, 0.8 with an outer 0.5 gives 0.5.
	/// </summary>
	private void CombineFillAlpha(ref float A_0)
	{
		spr១ state = (spr១)((spr᳷)__n844e20388dd97f9e974f1348()).fiw();
		while (state.__n9ba8e90e2376b82eff7294a5())
		{
			state = (spr១)state.djt();
			A_0 = Math.Min(A_0, ((lf)state).ᜋ());
		}
	}

	private void CombineStrokeAlpha(ref float A_0)
	{
		spr១ state = (spr១)((spr᳷)__n844e20388dd97f9e974f1348()).fiw();
		while (state.__n9ba8e90e2376b82eff7294a5())
		{
			state = (spr១)state.djt();
			A_0 = Math.Min(A_0, ((lf)state).ᜊ());
		}
	}

	protected override void ᜀ(sprḟ A_0, out spr᭗ A_1)
	{
		spr᮹ textShape = A_0 as spr᮹;
		textShape.ᜊ();
		BuildText(A_0, out A_1);
	}

	public override void ᜀ(float A_0, float A_1)
	{
		Log(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 16), A_0, A_1));
	}

	public override void ᜀ(sprᨮ A_0)
	{
		sprឪ value = new sprឪ(new PointF(0f, 0f), new SizeF((float)A_0.ᜆ(), (float)A_0.ᜅ()), ((sprឪ)A_0.ᜊ()).ᜉ());
		sprᷝ group = new sprᷝ();
		group.ᜀ(__n844e20388dd97f9e974f1348().ᜀ().ᜊ());
		group.ᜁ(value);
		GetCurrentGroup().ᜁ(group);
	}

	/// <summary>
	/// Overlays are added only when `SetDrawOverlays(true)` was called.
	/// </summary>
	public override void ᜀ(tc A_0)
	{
		if (!jpq)
		{
			return;
		}
		float alpha = __n844e20388dd97f9e974f1348().ᜋ();
		CombineFillAlpha(ref alpha);
		A_0.ᜀ(GetCurrentGroup(), alpha, __nb90eea43b1018d208bd0d121());
	}

	/// <summary>
	/// The clip group is pushed onto `jpr` before the fill mode is checked, so an unsupported mode
	/// throws with the group already in place. The second transform maps y to height − y: with
	/// height 800, y 100 becomes 700.
	/// </summary>
	protected override void ᜀ(spr᭗ A_0, LanvoDex.General.Render.ViewLayer.Entities.FillMode A_1)
	{
		if (A_0 == null)
		{
			return;
		}
		sprᷝ group = new sprᷝ();
		GetCurrentGroup().ᜁ(group);
		jpr.Push(group);
		A_0 = A_0.__nf49f21b85715087a7275ff65();
		A_0.ᜂ(__n844e20388dd97f9e974f1348().ᜀ());
		A_0.ᜂ(sprᴛ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)__nb90eea43b1018d208bd0d121(), __n7e6de8310002e8a3b1672ab1()));
		bo shape = A_0.ᜊ() as bo;
		group.ᜀ(shape.ᜆ());
		switch (A_1)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			group.ᜃ().ᜀ(FillMode.Alternate);
			break;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			group.ᜃ().ᜀ(FillMode.Winding);
			break;
		default:
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
	}

	/// <summary>
	/// When `jpp` is set, each glyph's offset is emitted when the next glyph arrives. The offset is
	/// the accumulated advance plus `ᜃ()`, or `ᜄ()` + `ᜃ()` when `ᜅ()` equals 32, with the y offset
	/// negated. A glyph whose advance is not positive gets no entry of its own. The last glyph adds
	/// only `ᜄ()` in the 32 case.
	/// </summary>
	private void BuildText(sprḟ A_0, out spr᭗ A_1)
	{
		A_1 = null;
		spr᮹ textShape = A_0 as spr᮹;
		spr᷸ glyphRun = textShape.ᜊ() as spr᷸;
		if (glyphRun == null)
		{
			return;
		}
		if (jpp)
		{
			sprᶄ.ᜂ builder = new sprᶄ.ᜂ();
			double advance = 0.0;
			sprᾢ previous = null;
			foreach (sprᾢ glyph in A_0.ᜀ().ᜐ())
			{
				if (advance > 0.0)
				{
					if (previous.ᜅ() == 32)
					{
						advance += previous.ᜄ() + previous.ᜃ();
					}
					else
					{
						advance += previous.ᜃ();
					}
					builder.ᜀ((sprᶄ.ᜀ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
					advance = 0.0;
				}
				advance += glyph.ᜂ().ᜁ;
				previous = glyph;
			}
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
				builder.ᜀ((sprᶄ.ᜀ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
				advance = 0.0;
			}
			glyphRun.ᜀ(builder.ᜃ());
		}
		GetCurrentGroup().ᜁ(glyphRun);
	}

	/// <summary>
	/// Logs only; no resources are released.
	/// </summary>
	public override void Dispose()
	{
		Log(LanvoDex.Actions.PdfNamedAction.b("", 8));
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	private static void Log(string A_0)
	{
	}
}
