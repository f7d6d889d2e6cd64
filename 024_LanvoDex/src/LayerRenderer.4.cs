/*
 * Turns a stream of rendering calls into a tree of nested groups under one root part on a page.
 * Begin/End calls push and pop groups. Paths, images, text and rectangles are appended to
 * whichever group CurrentGroup picks. Clip groups from ApplyFillMode sit on a separate clip stack
 * that takes priority over the group stack. That clip stack is itself saved and restored on a
 * stack of stacks around groups, sections, SaveState/RestoreState and Render/Finish, so each Begin
 * needs its End and Render its Finish. Fill and stroke alpha are lowered to the minimum found
 * along a node chain before being applied.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class LayerRenderer : sprᝲ, IDisposable
{
	internal bool IsSuppressed()
	{
		return suppressed;
	}

	internal void SetSuppressed(bool value)
	{
		suppressed = value;
	}

	public bool IsClipping()
	{
		return clipping;
	}

	public void SetClipping(bool value)
	{
		clipping = value;
	}

	public bool IsPathOpen()
	{
		return pathOpen;
	}

	public void SetPathOpen(bool value)
	{
		pathOpen = value;
	}

	/// <summary>
	/// Afterwards the group stack holds two groups: the one the chained constructor gave to the
	/// root part, with this one on top.
	/// </summary>
	public LayerRenderer(sprỬ document)
		: this(document, MatrixFactory.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		groupStack.Push(new AxisPart());
	}

	public LayerRenderer(sprỬ document, IGraphicsState state)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, document, state)
	{
		savedStates = new Stack();
		groupStack = new Stack();
		clipStack = new Stack();
		// The document must be a PdfPageCanvas, otherwise the cast throws InvalidCastException.
		page = (PdfPageCanvas)document;
		groupStack.Push(new AxisPart());
		// The root part gets the first group as its content and is added to the page's collection,
		// so anything later appended into that group ends up on the page.
		sprὤ rootPart = new sprὤ(ᜥ(), ᜤ());
		rootPart.ᜁ(CurrentGroup());
		page.ᜀ().Add(rootPart);
		ᜩ().ᜀ(new sprᮤ(0, 0, 0));
		ᜩ().ᜁ(new sprᮤ(0, 0, 0));
	}

	public override void BeginGroup(IRenderContext context)
	{
		// A fresh clip stack keeps clips from the enclosing scope from capturing this group's
		// content.
		groupStack.Push(new AxisPart());
		PushClipStack();
	}

	public override void EndGroup(IRenderContext context)
	{
		// The clip stack is restored before the group is popped, so that CurrentGroup then
		// resolves to the outer clip or group and the finished group is appended there.
		PopClipStack();
		AxisPart group = groupStack.Pop() as AxisPart;
		CurrentGroup().ᜁ(group);
	}

	public override void BeginSection(IRenderContext context)
	{
		groupStack.Push(new AxisPart());
		PushClipStack();
	}

	public override void EndSection(IRenderContext context)
	{
		// Unlike EndGroup, the popped group is not attached anywhere.
		groupStack.Pop();
		ᜩ().ᜀ(context);
		PopClipStack();
	}

	public override void ConcatenateMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		IGraphicsState state = ᜩ().ᜀ();
		// Matrix.Multiply prepends by default, so the new matrix is applied before the current
		// one. For example, a current translation dx=10 combined with a scale of 2 gives elements
		// (2,0,0,2,10,0).
		Matrix matrix = new Matrix(state.ᜍ(), state.ᜎ(), state.ᜏ(), state.ᜐ(), state.ᜑ(), state.__n01485efd6a05ab365aec7ee8());
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		ᜩ().ᜀ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override sprỬ GetPage()
	{
		Trace(PdfNamedAction.b("", 17));
		return page;
	}

	public override bool IsSupported()
	{
		return true;
	}

	public AxisPart CurrentGroup()
	{
		// An active clip group takes priority, so content drawn after a clip is set goes inside
		// it.
		if (clipStack.Count > 0)
		{
			return clipStack.Peek() as AxisPart;
		}
		return groupStack.Peek() as AxisPart;
	}

	public override void SaveTo(Stream stream, sprẬ options)
	{
		Trace(PdfNamedAction.b("", 2));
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
			// GDI+ DashCap has no square member, so square caps fall back to Flat for dashes.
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

	protected override void ApplyStroke(IStrokeStyle stroke, sprῄ graphics)
	{
		// A fill just recorded its path; the stroke is attached to that same path and the path is
		// cleared, so fill and stroke end up as a single entry.
		if (hasPendingPath && currentPath != null)
		{
			currentPath.ᜀ(stroke.__n9ba8e90e2376b82eff7294a5() as spr᜕);
			if (currentPath.ᜀ() != null)
			{
				currentPath.ᜀ().ᜂ((float)base.ᜀ((double)ᜩ().ᜈ()));
			}
			currentPath = null;
			return;
		}
		stroke.ᜀ((float)base.ᜀ((double)ᜩ().ᜈ()));
		// A zero value is replaced by 1, which also keeps the dash division below from dividing by
		// zero.
		if (stroke.ᜁ() == 0f)
		{
			stroke.ᜀ(1f);
		}
		spr᜕ pen = stroke.__n9ba8e90e2376b82eff7294a5() as spr᜕;
		LineCap lineCap = ToGdiLineCap(ᜩ().ᜄ());
		if (ᜩ().ᜆ() != null)
		{
			int count = ᜩ().ᜆ().Length;
			// Dashing applies only with at least two entries and a second entry larger than 0.01
			// in magnitude.
			if (count > 1 && Math.Abs(ᜩ().ᜆ()[1]) > 0.01f)
			{
				pen.ᜁ(1f);
				float[] dashes = new float[count];
				Array.Copy(ᜩ().ᜆ(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// Each entry is scaled and then divided by stroke.ᜁ(), so the pattern is
					// expressed relative to that value.
					dashes[i] = (float)base.ᜀ((double)dashes[i]) / stroke.ᜁ();
				}
				// With non-flat caps the dash is lengthened by 1 and the gap shortened by 1. For
				// example, [3, 2] becomes [4, 1].
				if (lineCap != LineCap.Flat)
				{
					dashes[0] += 1f;
					if (dashes.Length > 1)
					{
						dashes[1] -= 1f;
					}
				}
				// Entries below 1 are raised to 1. For example, [0.5, 0.5] with a round cap
				// becomes [1.5, -0.5] and then [1.5, 1].
				for (int j = 0; j < dashes.Length; j++)
				{
					if (dashes[j] < 1f)
					{
						dashes[j] = 1f;
					}
				}
				pen.ᜁ(dashes);
				pen.ᜀ(ToGdiDashCap(ᜩ().ᜄ()));
			}
		}
		pen.ᜁ(lineCap);
		pen.ᜀ(ToGdiLineJoin(ᜩ().ᜅ()));
		pen.ᜀ(ᜩ().ᜇ());
		pen.ᜀ(lineCap);
		IGraphicsPath path = graphics.__n9ba8e90e2376b82eff7294a5() as IGraphicsPath;
		path.ᜀ(stroke.__n9ba8e90e2376b82eff7294a5() as spr᜕);
		float alpha = ᜩ().ᜊ();
		CombineStrokeAlpha(ref alpha);
		// Alpha goes to a shading fill as is. A solid colour is rebuilt with alpha*255 truncated,
		// so 0.5 gives 127.
		if (alpha != 1f)
		{
			IShadingFill shading = path.ᜀ().ᜌ() as IShadingFill;
			if (shading != null)
			{
				shading.ᜀ(alpha);
			}
			else
			{
				ISolidFill solid = path.ᜀ().ᜌ() as ISolidFill;
				if (solid != null)
				{
					ColorConverter color = solid.ᜀ();
					solid.ᜀ(ColorConverter.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜇ(), color.ᜄ()));
				}
			}
		}
		CurrentGroup().ᜁ((ChartGraphics)path);
	}

	public void Render(sprῄ graphics)
	{
		// Must be paired with Finish, which restores the clip stack saved here.
		PushClipStack();
		ᜩ().ᜀ(graphics);
	}

	public void Finish()
	{
		PopClipStack();
	}

	public override void SaveState()
	{
		base.ᜬ();
		// The current clip stack is saved and work continues on a shallow clone, so clips added
		// after this call are dropped by RestoreState.
		savedStates.Push(clipStack);
		clipStack = clipStack.Clone() as Stack;
	}

	private void PushClipStack()
	{
		savedStates.Push(clipStack);
		clipStack = new Stack();
	}

	private void PopClipStack()
	{
		// An unmatched pop leaves the current clip stack in place instead of throwing.
		if (savedStates.Count > 0)
		{
			clipStack = savedStates.Pop() as Stack;
		}
	}

	public override void RestoreState()
	{
		base.ᜭ();
		// The clip stack is restored only when ᜩ() returns non-null.
		if (ᜩ() != null)
		{
			PopClipStack();
		}
	}

	protected override void ApplyFill(IStrokeTarget target, sprῄ graphics)
	{
		float alpha = ᜩ().ᜋ();
		CombineFillAlpha(ref alpha);
		IGraphicsPath path = graphics.__n9ba8e90e2376b82eff7294a5() as IGraphicsPath;
		path.ᜀ(target.__n9ba8e90e2376b82eff7294a5() as sprᩏ);
		// A shading fill always gets the alpha, while a solid colour is rebuilt only when alpha is
		// not 1.
		IShadingFill shading = path.ᜈ() as IShadingFill;
		if (shading != null)
		{
			shading.ᜀ(alpha);
		}
		else
		{
			ISolidFill solid = path.ᜈ() as ISolidFill;
			if (solid != null && alpha != 1f)
			{
				ColorConverter color = solid.ᜀ();
				solid.ᜀ(ColorConverter.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜇ(), color.ᜄ()));
			}
		}
		if (hasPendingPath)
		{
			// The path is remembered so that the next ApplyStroke attaches its pen to it instead
			// of adding a second entry.
			currentPath = path;
		}
		CurrentGroup().ᜁ((ChartGraphics)path);
	}

	private void CombineFillAlpha(ref float alpha)
	{
		IPathIterator node = (IPathIterator)((GraphicsAccessor)ᜩ()).jex();
		// The node advances before it is read, so the starting node's value is never compared. For
		// example, 1.0 followed by nodes of 0.8 and 0.5 gives 0.5.
		while (node.__n6235e2d6b703075f237d6e78())
		{
			node = (IPathIterator)node.gvq();
			alpha = Math.Min(alpha, ((spr៌)node).ᜋ());
		}
	}

	private void CombineStrokeAlpha(ref float alpha)
	{
		IPathIterator node = (IPathIterator)((GraphicsAccessor)ᜩ()).jex();
		while (node.__n6235e2d6b703075f237d6e78())
		{
			node = (IPathIterator)node.gvq();
			alpha = Math.Min(alpha, ((spr៌)node).ᜊ());
		}
	}

	protected override void ExtractGraphics(IRenderSource source, out sprῄ graphics)
	{
		sprṉ item = source as sprṉ;
		item.__n9ba8e90e2376b82eff7294a5();
		// ExtractImageText always leaves graphics null; the image itself is appended straight to
		// the current group.
		ExtractImageText(source, out graphics);
	}

	public override void WriteCoordinate(float x, float y)
	{
		Trace(string.Format(PdfNamedAction.b("", 18), x, y));
	}

	public override void DrawImage(IImageBlock block)
	{
		// The image is represented by a rectangle at the origin sized from the block, wrapped in a
		// group carrying the current transform.
		RectangleShape bounds = new RectangleShape(new PointF(0f, 0f), new SizeF(block.ᜈ(), block.ᜇ()), ((RectangleShape)block.__n9ba8e90e2376b82eff7294a5()).ᜊ());
		AxisPart group = new AxisPart();
		group.ᜀ((ShapeTransform)ᜩ().ᜀ().__n9ba8e90e2376b82eff7294a5());
		group.ᜁ((ChartGraphics)bounds);
		CurrentGroup().ᜁ(group);
	}

	public override void DrawText(sprᴈ text)
	{
		// Text is added only while the clipping flag is set; otherwise the call adds nothing.
		if (!clipping)
		{
			return;
		}
		float alpha = ᜩ().ᜋ();
		CombineFillAlpha(ref alpha);
		text.ᜀ((sprᬺ)CurrentGroup(), alpha, ᜤ());
	}

	protected override void ApplyFillMode(sprῄ graphics, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (graphics == null)
		{
			return;
		}
		// The clip group is appended and pushed first, so content that follows nests inside it
		// until the clip stack is restored.
		AxisPart clip = new AxisPart();
		CurrentGroup().ᜁ(clip);
		clipStack.Push(clip);
		graphics = graphics.__n844e20388dd97f9e974f1348();
		graphics.ᜂ(ᜩ().ᜀ());
		graphics.ᜂ(MatrixFactory.ᜀ(1f, 0f, 0f, -1f, 0f, ᜤ(), ᜫ()));
		IGraphicsPath path = graphics.__n9ba8e90e2376b82eff7294a5() as IGraphicsPath;
		clip.ᜀ(path.ᜅ());
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			clip.ᜃ().ᜀ(FillMode.Alternate);
			return;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			clip.ᜃ().ᜀ(FillMode.Winding);
			return;
		// An unknown mode throws after the clip group has already been added and pushed.
		default:
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9));
		}
	}

	private void ExtractImageText(IRenderSource source, out sprῄ graphics)
	{
		graphics = null;
		sprṉ item = source as sprṉ;
		IImageData image = item.__n9ba8e90e2376b82eff7294a5() as IImageData;
		if (image == null)
		{
			return;
		}
		if (pathOpen)
		{
			TextBuilder builder = new TextBuilder();
			double offset = 0.0;
			ITextRun previous = null;
			// Widths accumulate and are flushed when the next run starts. For example, with ᜁ
			// values 5 and 7, ᜃ=1 and neither ᜅ() equal to 32, entries of 6 and then 8 are
			// emitted. A first run with zero width merges into the next run.
			foreach (ITextRun run in source.ᜐ())
			{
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
					builder.ᜀ((TextFont)null, (float)offset, (float)previous.ᜂ().ᜃ, 0f - (float)previous.ᜂ().ᜄ);
					offset = 0.0;
				}
				offset += run.ᜂ().ᜁ;
				previous = run;
			}
			if (previous != null)
			{
				// For the final run, a ᜅ() of 32 adds only ᜄ(), not ᜄ()+ᜃ() as inside the loop.
				if (previous.ᜅ() == 32)
				{
					offset += previous.ᜄ();
				}
				else
				{
					offset += previous.ᜃ();
				}
				builder.ᜀ((TextFont)null, (float)offset, (float)previous.ᜂ().ᜃ, 0f - (float)previous.ᜂ().ᜄ);
			}
			image.ᜀ(builder.ᜃ());
		}
		CurrentGroup().ᜁ((ChartGraphics)image);
	}

	internal void AddGroup(AxisPart group)
	{
		group.ᜀ((ShapeTransform)ᜩ().ᜀ().__n9ba8e90e2376b82eff7294a5());
		CurrentGroup().ᜁ(group);
	}

	internal void AddRectangle(RectangleShape rectangle)
	{
		AxisPart group = new AxisPart();
		group.ᜀ((ShapeTransform)ᜩ().ᜀ().__n9ba8e90e2376b82eff7294a5());
		group.ᜁ((ChartGraphics)rectangle);
		CurrentGroup().ᜁ(group);
	}

	internal void AddImage(IImageData image)
	{
		AxisPart group = new AxisPart();
		group.ᜀ((ShapeTransform)ᜩ().ᜀ().__n9ba8e90e2376b82eff7294a5());
		// Unlike AddRectangle, the wrapper group also receives the path taken from ᜩ().ᜍ().
		group.ᜀ((IGraphicsPath)ᜩ().ᜍ().__n9ba8e90e2376b82eff7294a5());
		group.ᜁ((ChartGraphics)image);
		CurrentGroup().ᜁ(group);
	}

	internal void AddPaint(spr᜕ paint, IGraphicsPath path)
	{
		path.ᜀ(paint);
		CurrentGroup().ᜁ((ChartGraphics)path);
	}

	public override void Dispose()
	{
		Trace(PdfNamedAction.b("", 17));
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	private static void Trace(string message)
	{
	}
}
